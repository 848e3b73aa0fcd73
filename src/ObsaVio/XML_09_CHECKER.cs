/*
 * Checks the birth-certificate records in an XML9 file and writes the result to SQL Server status
 * tables. Run calls CHAY_KIEM_TRA. If the file is missing, that method marks XML 9 done with "OK".
 * If the file exists, it inserts a start row, calls load_setting and runs Kiem_tra_XML09. That
 * method walks each DU_LIEU_GIAY_CHUNG_SINH element, adds one line per failed check to a shared
 * error string and counter, and then saves both to a temp text file and, through luu_log_loi, to
 * Log_loi_XML. load_setting must run before luu_log_loi, because it is what gives the shared
 * Connection_130 field its connection string.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml.Linq;

namespace ObsaVio
{
    /// <summary>
    /// Error text, error count and the last MA_LK live in instance fields, so each check method
    /// adds to the state of the one instance.
    /// </summary>
    internal class XML_09_CHECKER
    {
        /// <summary>
        /// Used by every method that opens a connection; the constructor only stores it and opens
        /// nothing.
        /// </summary>
        private readonly string connectionString_130 ;
        /// <summary>
        /// Set from each element in turn, so after the loop it holds the last element's MA_LK. It
        /// stays empty on a fresh instance whose file has no elements.
        /// </summary>
        private string MA_LK_XML09 = "";
        /// <summary>
        /// Built once, when the instance is created. As a relative path, File.Exists and
        /// XDocument.Load resolve it against the process's current directory, not against
        /// Folder_Path.
        /// </summary>
        private readonly string pathToXML9 = @"Temp_XML\" + HamDungChung.DocMaHoSo() + "_XML9.xml";
        /// <summary>
        /// Collects the error lines of all elements. No method here resets it, so a second run on
        /// the same instance adds to the earlier text.
        /// </summary>
        private string DS_Loi_XML9;
        /// <summary>
        /// Every error entry begins with CRLF plus six spaces, so the collected text starts with a
        /// line break and puts one entry on each indented line.
        /// </summary>
        private string xuong_dong_tab = "\r\n      ";
        /// <summary>
        /// Counts one per appended error line and, like the error text, is never reset here.
        /// </summary>
        private int so_loi_XML = 0;
        /// <summary>
        /// Starts without a connection string. load_setting replaces it and luu_log_loi uses it,
        /// while Kiem_tra_XML09 declares a local of the same name that hides it.
        /// </summary>
        SqlConnection Connection_130 = new SqlConnection();


        /// <summary>
        /// Only used to build the path shown in Doc_XML's not-found message.
        /// </summary>
        private string Folder_Path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location).ToString();


        public XML_09_CHECKER(string connect)
        {
            connectionString_130 = connect;

        }

        // Phương thức chạy kiểm tra
        public void Run()
        {
            // Whatever CHAY_KIEM_TRA lets escape goes to BaoLoi, such as a failed Open in the
            // missing-file branch. With no subscriber the error is dropped.
            try
            {
                // Thực hiện kiểm tra dữ liệu
                CHAY_KIEM_TRA(); // Gọi phương thức kiểm tra
            }
            catch (Exception ex)
            {
                // Báo lỗi nếu có
                BaoLoi?.Invoke("Lỗi: " + ex.Message);
            }
        }

        // Sự kiện báo lỗi để app chính có thể lắng nghe và cập nhật UI
        public event Action<string> BaoLoi;

        /// <summary>
        /// Prefixes the log text with XML1's MA_LK. Task.Run(...).Result blocks the caller until
        /// that value has been read.
        /// </summary>
        public void save_loi_phan_mem(string log)
        {
            SaveLogger logger = new SaveLogger(AppDomain.CurrentDomain.BaseDirectory, "XML_09_CHECKER");
            logger.SaveLoiPhanMem("MA_LK = " + Task.Run(() => HamDungChung.LayDuLieu_XML1("MA_LK")).Result + " - " + log, this, "XML9_CHECK");
        }
        /// <summary>
        /// Passes the message and its second argument, which callers fill with an error code, to
        /// HamDungChung.ThongBao under this class's name.
        /// </summary>
        public void Thong_bao(string noi_dung, string XML)
        {
            HamDungChung.ThongBao(noi_dung, "XML_09_CHECKER", XML);
        }

        public void load_setting()
        {
            string sql_getServer = "SELECT * FROM CAUHINH";
            // Replaces the shared field with a connection that has the real connection string.
            // luu_log_loi depends on this later.
            Connection_130 = new SqlConnection(connectionString_130);
            SqlCommand command = new SqlCommand(sql_getServer, Connection_130);
            Connection_130.Open();
            SqlDataAdapter sqlDataAdapter = new SqlDataAdapter(command);
            DataTable dataTable = new DataTable();
            sqlDataAdapter.Fill(dataTable);
            Connection_130.Close();

            Thread.Sleep(200);
            foreach (DataRow item in dataTable.Rows)
            {
                string ten_cauhinh = "";
                string vitri = "";

                // Reading a column the table lacks throws. The empty catch lets the loop go on to
                // the next row.
                try
                {
                    ten_cauhinh = item["ten_cau_hinh"].ToString();
                    string cauhinh = item["cau_hinh"].ToString();
                    vitri = item["vitri"].ToString();
                }
                catch { }
            }
        }



        public void CHAY_KIEM_TRA()
        {
            // Runs before the file check, so XML1's MA_LK is read and logged even when no XML9
            // file exists.
            save_loi_phan_mem("test");

            // Kiểm tra file có tồn tại hay không
            if (File.Exists(pathToXML9))
            {
                // Gọi hàm cập nhật trạng thái
                using (SqlConnection conn = new SqlConnection(connectionString_130))
                {
                    try
                    {
                        conn.Open();
                        // One batch does two things: it adds a new start row for XML 9 and flags
                        // its Log_loi_XML row as being checked. A failure only shows a message
                        // box, and the check still goes ahead.
                        string query = @"
                        INSERT INTO TRANG_THAI_KIEM_TRA (XML, Thread, NGAY_BD)
                        VALUES ('9', 'XML09', @NgayBD);

                        UPDATE Log_loi_XML 
                        SET TRANG_THAI = 'CHECKER' 
                        WHERE XML = '9';
                    ";

                        using (SqlCommand cmd = new SqlCommand(query, conn))
                        {
                            cmd.Parameters.AddWithValue("@NgayBD", DateTime.Now);
                            cmd.ExecuteNonQuery();
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("Lỗi khi cập nhật trạng thái kiểm tra: " + ex.Message);
                    }
                }


                // Gọi kiểm tra XML09
                try
                {
                    // load_setting runs first so the shared connection is ready when
                    // Kiem_tra_XML09 reaches luu_log_loi. If XDocument.Load throws, the error ends
                    // up here under E461509 and no final status is written.
                    load_setting();
                    Kiem_tra_XML09();
                }
                catch (Exception ex)
                {
                    Thong_bao(ex.Message, "E461509");
                }
            }
            else
            {
                // Xử lý khi file không tồn tại

                SqlConnection Conn = new SqlConnection(connectionString_130);
                // A missing file means there is nothing to check. Status goes straight to DONE
                // with LOI 'OK', and no TRANG_THAI_KIEM_TRA row is added. The Open on the next
                // line is outside the try, so its failure goes up to Run.
                string sql_update_log_XML9 = "UPDATE Log_loi_XML SET TRANG_THAI = N'DONE',LOI='OK' WHERE XML='9'";
                SqlCommand comm = new SqlCommand(sql_update_log_XML9, Conn); Conn.Open();
                try
                {
                    comm = new SqlCommand(sql_update_log_XML9, Conn); comm.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    Thong_bao(ex.Message, "Mã lỗi E4061303:");
                }
                Conn.Close();
            }

        }

        // Phương thức kiểm tra XML9 file
        public void Kiem_tra_XML09()
        {
            // The first progress signal, sent before any database work.
            GuiTienDo("XML9_1", "Done_XML");
            SqlConnection Connection_130 = new SqlConnection(connectionString_130);
            // LOI holds 'XML9' while the check runs; luu_log_loi overwrites it at the end.
            string sql = @" UPDATE Log_loi_XML SET LOI = 'XML9' WHERE XML='9'"; //  Cập nhật chuỗi log lỗi bắt đầu thành 
            SqlCommand cmd = new SqlCommand(sql, Connection_130); Connection_130.Open();
            try
            {
                cmd = new SqlCommand(sql, Connection_130); cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                Thong_bao(ex.Message, "Mã lỗi E1D4G:");
            }
            Connection_130.Close();

            int stt = 1;
            // Load the XML file
            XDocument doc = XDocument.Load(pathToXML9);

            // Descendants matches these elements at any depth. An empty result skips the loop, but
            // the file save and luu_log_loi still run and store "OK" with a count of 0 on a fresh
            // instance.
            IEnumerable<XElement> listChiTiet = doc.Descendants("DU_LIEU_GIAY_CHUNG_SINH");


            // Lặp qua từng gói tin 
            foreach (XElement chiTiet in listChiTiet)
            {
                // Read at the start of each element, so a STOP set elsewhere ends the loop before
                // the next element. Errors found so far are still saved below.
                if (HamDungChung.LenhDieuKhien.Lenh_XML9 == "STOP") { break; }

                try
                {
                    // Casting a missing element gives null, and ?? turns it into "". A missing tag
                    // and an empty tag therefore give the same "trống" error.
                    MA_LK_XML09 = (string)chiTiet.Element("MA_LK") ?? "";


                    string HO_TEN_NND = (string)chiTiet.Element("HO_TEN_NND") ?? "";
                    string NGAYSINH_NND = (string)chiTiet.Element("NGAYSINH_NND") ?? "";
                    string MA_DANTOC_NND = (string)chiTiet.Element("MA_DANTOC_NND") ?? "";
                    string SO_CCCD_NND = (string)chiTiet.Element("SO_CCCD_NND") ?? "";
                    string NGAYCAP_CCCD_NND = (string)chiTiet.Element("NGAYCAP_CCCD_NND") ?? "";
                    string NOICAP_CCCD_NND = (string)chiTiet.Element("NOICAP_CCCD_NND") ?? "";
                    string NOI_CU_TRU_NND = (string)chiTiet.Element("NOI_CU_TRU_NND") ?? "";
                    string MA_QUOCTICH = (string)chiTiet.Element("MA_QUOCTICH") ?? "";
                    string MATINH_CU_TRU = (string)chiTiet.Element("MATINH_CU_TRU") ?? "";
                    string MAHUYEN_CU_TRU = (string)chiTiet.Element("MAHUYEN_CU_TRU") ?? "";
                    string MAXA_CU_TRU = (string)chiTiet.Element("MAXA_CU_TRU") ?? "";
                    string HO_TEN_CHA = (string)chiTiet.Element("HO_TEN_CHA") ?? "";
                    string MA_THE_TAM = (string)chiTiet.Element("MA_THE_TAM") ?? "";
                    string HO_TEN_CON = (string)chiTiet.Element("HO_TEN_CON") ?? "";
                    string GIOI_TINH_CON = (string)chiTiet.Element("GIOI_TINH_CON") ?? "";
                    string SO_CON = (string)chiTiet.Element("SO_CON") ?? "";
                    string LAN_SINH = (string)chiTiet.Element("LAN_SINH") ?? "";
                    string SO_CON_SONG = (string)chiTiet.Element("SO_CON_SONG") ?? "";
                    string CAN_NANG_CON = (string)chiTiet.Element("CAN_NANG_CON") ?? "";
                    string NGAY_SINH_CON = (string)chiTiet.Element("NGAY_SINH_CON") ?? "";
                    string NOI_SINH_CON = (string)chiTiet.Element("NOI_SINH_CON") ?? "";
                    string TINH_TRANG_CON = (string)chiTiet.Element("TINH_TRANG_CON") ?? "";
                    string SINHCON_PHAUTHUAT = (string)chiTiet.Element("SINHCON_PHAUTHUAT") ?? "";
                    string SINHCON_DUOI32TUAN = (string)chiTiet.Element("SINHCON_DUOI32TUAN") ?? "";
                    string NGUOI_DO_DE = (string)chiTiet.Element("NGUOI_DO_DE") ?? "";
                    string NGUOI_GHI_PHIEU = (string)chiTiet.Element("NGUOI_GHI_PHIEU") ?? "";
                    string NGAY_CT = (string)chiTiet.Element("NGAY_CT") ?? "";
                    string SO = (string)chiTiet.Element("SO") ?? "";
                    string QUYEN_SO = (string)chiTiet.Element("QUYEN_SO") ?? "";
                    string MA_TTDV = (string)chiTiet.Element("MA_TTDV") ?? "";
                    //======================================================
                    // Kiêm tra mã liên kết xml9 vs xml 1
                    string MA_LK_XML01 = Task.Run(() => HamDungChung.LayDuLieu_XML1("MA_LK")).Result;
                    // XML1's MA_LK is fetched again for every element. A mismatch raises a STOP
                    // progress event carrying the XML9 MA_LK, but the checks below still run and
                    // the loop goes on.
                    if (MA_LK_XML01 != MA_LK_XML09)
                    {
                        // Dừng kiểm tra 
                        GuiTienDo(MA_LK_XML09, "STOP");
                    }



                    // HO_TEN_NND
                    if (HO_TEN_NND == "") { DS_Loi_XML9 += xuong_dong_tab + "[4] - HO_TEN_NND  trống"; so_loi_XML += 1; }
                    // NGAYSINH_NND
                    if (NGAYSINH_NND == "") { DS_Loi_XML9 += xuong_dong_tab + "[5] NGAYSINH_NND trống"; so_loi_XML += 1; }
                    // MA_DANTOC_NND
                    if (MA_DANTOC_NND == "") { DS_Loi_XML9 += xuong_dong_tab + "[6] MA_DANTOC_NND trống"; so_loi_XML += 1; }
                    // SO_CCCD_NND
                    if (SO_CCCD_NND == "") { DS_Loi_XML9 += xuong_dong_tab + "[7] SO_CCCD_NND trống"; so_loi_XML += 1; }
                    // NGAYCAP_CCCD_NND
                    if (NGAYCAP_CCCD_NND == "") { DS_Loi_XML9 += xuong_dong_tab + "[8] NGAYCAP_CCCD_NND trống"; so_loi_XML += 1; }
                    // NOICAP_CCCD_NND
                    if (NOICAP_CCCD_NND == "") { DS_Loi_XML9 += xuong_dong_tab + "[9] NOICAP_CCCD_NND trống"; so_loi_XML += 1; }
                    // NOI_CU_TRU_NND
                    if (NOI_CU_TRU_NND == "") { DS_Loi_XML9 += xuong_dong_tab + "[10] NOI_CU_TRU_NND trống"; so_loi_XML += 1; }
                    // MA_QUOCTICH
                    if (MA_QUOCTICH == "") { DS_Loi_XML9 += xuong_dong_tab + "[11] MA_QUOCTICH trống"; so_loi_XML += 1; }
                    // MATINH_CU_TRU
                    if (MATINH_CU_TRU == "") { DS_Loi_XML9 += xuong_dong_tab + "[12] MATINH_CU_TRU trống"; so_loi_XML += 1; }
                    // MAHUYEN_CU_TRU
                    if (MAHUYEN_CU_TRU == "") { DS_Loi_XML9 += xuong_dong_tab + "[13] MAHUYEN_CU_TRU trống"; so_loi_XML += 1; }
                    // MAXA_CU_TRU
                    if (MAXA_CU_TRU == "") { DS_Loi_XML9 += xuong_dong_tab + "[14] MAXA_CU_TRU trống"; so_loi_XML += 1; }
                    // HO_TEN_CHA
                    if (HO_TEN_CHA == "") { DS_Loi_XML9 += xuong_dong_tab + "[15] HO_TEN_CHA trống"; so_loi_XML += 1; }
                    // MA_THE_TAM
                    if (MA_THE_TAM == "")
                    {
                        // Empty MA_THE_TAM gets only the empty message; the length test applies to
                        // non-empty values.
                        DS_Loi_XML9 += xuong_dong_tab + "[16] MA_THE_TAM trống"; so_loi_XML += 1;

                    }
                    else
                    {
                        // check độ dài = 15
                        if (MA_THE_TAM.Length != 15)
                        {
                            // Only values whose length is not 15 reach this test, and a space
                            // takes the whitespace message before the format message. For example
                            // "AB 12" (5 chars) gives the whitespace line and "ABC1234567890123"
                            // (16 chars) gives the format line. Any 15-character value passes.
                            if (MA_THE_TAM.IndexOf(" ") != -1)
                            {
                                DS_Loi_XML9 += xuong_dong_tab + "[16] MA_THE_TAM [" + MA_THE_TAM + "] có chứa khoảng trắng (cách)"; so_loi_XML += 1;
                            }
                            else
                            {
                                DS_Loi_XML9 += xuong_dong_tab + "[16] MA_THE_TAM [" + MA_THE_TAM + "] sai định dạng"; so_loi_XML += 1;
                            }
                        }

                    }


                    // HO_TEN_CON
                    if (HO_TEN_CON == "") { DS_Loi_XML9 += xuong_dong_tab + "[17] HO_TEN_CON trống"; so_loi_XML += 1; }
                    // GIOI_TINH_CON
                    if (GIOI_TINH_CON == "") { DS_Loi_XML9 += xuong_dong_tab + "[18] GIOI_TINH_CON trống"; so_loi_XML += 1; }
                    // SO_CON
                    if (SO_CON == "") { DS_Loi_XML9 += xuong_dong_tab + "[19] SO_CON trống"; so_loi_XML += 1; }
                    // LAN_SINH
                    if (LAN_SINH == "") { DS_Loi_XML9 += xuong_dong_tab + "[20] LAN_SINH trống"; so_loi_XML += 1; }
                    // SO_CON_SONG
                    if (SO_CON_SONG == "") { DS_Loi_XML9 += xuong_dong_tab + "[21] SO_CON_SONG trống"; so_loi_XML += 1; }
                    // CAN_NANG_CON
                    if (CAN_NANG_CON == "") { DS_Loi_XML9 += xuong_dong_tab + "[22] CAN_NANG_CON trống"; so_loi_XML += 1; }
                    // NGAY_SINH_CON
                    if (NGAY_SINH_CON == "") { DS_Loi_XML9 += xuong_dong_tab + "[23] NGAY_SINH_CON trống"; so_loi_XML += 1; }
                    // NOI_SINH_CON
                    if (NOI_SINH_CON == "") { DS_Loi_XML9 += xuong_dong_tab + "[24] NOI_SINH_CON trống"; so_loi_XML += 1; }
                    // TINH_TRANG_CON
                    if (TINH_TRANG_CON == "") { DS_Loi_XML9 += xuong_dong_tab + "[25] TINH_TRANG_CON trống"; so_loi_XML += 1; }
                    // SINHCON_PHAUTHUAT
                    if (SINHCON_PHAUTHUAT == "") { DS_Loi_XML9 += xuong_dong_tab + "[26] SINHCON_PHAUTHUAT trống"; so_loi_XML += 1; }
                    // SINHCON_DUOI32TUAN
                    if (SINHCON_DUOI32TUAN == "") { DS_Loi_XML9 += xuong_dong_tab + "[27] SINHCON_DUOI32TUAN trống"; so_loi_XML += 1; }

                    // NGUOI_DO_DE
                    if (NGUOI_DO_DE == "") { DS_Loi_XML9 += xuong_dong_tab + "[29] NGUOI_DO_DE trống"; so_loi_XML += 1; }
                    // NGUOI_GHI_PHIEU
                    if (NGUOI_GHI_PHIEU == "") { DS_Loi_XML9 += xuong_dong_tab + "[30] NGUOI_GHI_PHIEU trống"; so_loi_XML += 1; }
                    // NGAY_CT
                    if (NGAY_CT == "") { DS_Loi_XML9 += xuong_dong_tab + "[31] NGAY_CT trống"; so_loi_XML += 1; }
                    // SO
                    if (SO == "") { DS_Loi_XML9 += xuong_dong_tab + "[32] SO trống"; so_loi_XML += 1; }
                    // QUYEN_SO
                    if (QUYEN_SO == "") { DS_Loi_XML9 += xuong_dong_tab + "[33] QUYEN_SO trống"; so_loi_XML += 1; }
                    // MA_TTDV
                    if (MA_TTDV == "") { DS_Loi_XML9 += xuong_dong_tab + "[34] MA_TTDV trống"; so_loi_XML += 1; }


                    // stt reaches this point only for elements that threw nothing, so the numbers
                    // sent count successfully checked elements.
                    GuiTienDo(stt.ToString(), "XML9");
                    stt++;


                }
                catch (Exception ex)
                {
                    // An element that throws is reported and skipped; the loop carries on with the
                    // next one.
                    Thong_bao(ex.Message, "Mã lỗi E4061303:");
                }


            }
            //   Lưu  log lỗi XML vào file txt
            SaveLogger.Save_Log_XML_To_Temp(MA_LK_XML09 + "_XML9.txt", DS_Loi_XML9, so_loi_XML);
            // The text file just saved is named from the last element's MA_LK. This call writes
            // the same text and count to Log_loi_XML through the shared connection prepared by
            // load_setting.
            luu_log_loi(); // Lưu lại vào sql

            // Last progress signal, sent after the results are stored.
            GuiTienDo("done", "XML9");


        }

        /// <summary>
        /// Writes the final status, error text and count, then the finish time. Each update opens
        /// and closes the shared connection.
        /// </summary>
        public void luu_log_loi()
        {
            // Closing first lets the Open below succeed even if the connection was left open,
            // since opening an already-open SqlConnection throws. Closing a closed one is allowed.
            Connection_130.Close();
            // With no errors, LOI stores "OK", as in the missing-file branch. With two empty
            // fields it stores two CRLF-indented lines and SO_LOI "2".
            if (string.IsNullOrEmpty(DS_Loi_XML9))
            {
                DS_Loi_XML9 = "OK";
            }

            string sql = "UPDATE Log_loi_XML SET TRANG_THAI = N'DONE' , LOI = @Loi,SO_LOI = @SoLoi WHERE XML='9'";

            SqlCommand cmd = new SqlCommand(sql, Connection_130); Connection_130.Open();
            cmd.Parameters.AddWithValue("@Loi", DS_Loi_XML9);
            cmd.Parameters.AddWithValue("@SoLoi", so_loi_XML.ToString());

            try { cmd.ExecuteNonQuery(); }
            catch (Exception ex) { Thong_bao(ex.Message, "Mã lỗi E4061304:"); }

            Connection_130.Close();

            // Matches every TRANG_THAI_KIEM_TRA row with XML '9', not only the row added in this
            // run.
            sql = "UPDATE TRANG_THAI_KIEM_TRA SET NGAY_KT = @NgayKT WHERE XML='9' ";

            cmd = new SqlCommand(sql, Connection_130); Connection_130.Open();
            // The finish time is sent as formatted text, while NGAY_BD was sent as a DateTime.
            cmd.Parameters.AddWithValue("@NgayKT", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));

            try { cmd.ExecuteNonQuery(); }
            catch (Exception ex) { Thong_bao(ex.Message, "Mã lỗi E4061305:"); }

            Connection_130.Close();
        }

      

        /// <summary>
        /// Maps each direct child of the root to its trimmed text. A repeated tag name keeps its
        /// last value, and a child's own children add their text to its Value. A missing file gives
        /// a message box and an empty dictionary.
        /// </summary>
        public Dictionary<string, string> Doc_XML(string path_To_XML)
        {
            Dictionary<string, string> Du_lieu_XML = new Dictionary<string, string>();

            if (!File.Exists(path_To_XML))
            {
                MessageBox.Show("Không tìm thấy file " + Folder_Path + @"\Temp_XML\" + path_To_XML + ".xml");
                return Du_lieu_XML;
            }
            else
            {
                // Đọc file XML
                XElement root = XElement.Load(path_To_XML);
                foreach (XElement element in root.Elements()) // Duyệt từng phần tử
                {
                    string tenTruong = element.Name.LocalName; // Lấy tên trường (MA_BN, HO_TEN...)
                    string giaTriTruong = element.Value.Trim(); // Lấy giá trị trường

                    Du_lieu_XML[tenTruong] = giaTriTruong; // Gán vào Dictionary
                }

                return Du_lieu_XML;
            }

        }




        /// <summary>
        /// Carries (dong, loai) pairs: ("XML9_1","Done_XML") at start, (MA_LK,"STOP") on a link
        /// mismatch, (count,"XML9") per element and ("done","XML9") at the end.
        /// </summary>
        public event Action<string, string> BaoCaoTienDo;

        /// <summary>
        /// Raises BaoCaoTienDo only when a handler is attached; otherwise the signal is dropped.
        /// </summary>
        private void GuiTienDo(string dong, string loai)
        {
            BaoCaoTienDo?.Invoke(dong, loai);
        }


        public static void NhanLenh(string lenh)
        {
            if (lenh == "return")
            {
            }
        }//Hàm nhận lệnh thoát
    }


}
