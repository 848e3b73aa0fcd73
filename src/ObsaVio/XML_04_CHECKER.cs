/*
 * Validates the CHI_TIET_CLS entries of one record's XML4 file against its XML1 link code and
 * settings read from the CAUHINH table, and stores the outcome in SQL Server. Run reads the record
 * code, builds the Temp_XML path and starts CHAY_KIEM_TRA, which fetches MA_LK from XML1 and hands
 * over to XML_LOAD. XML_LOAD marks the check as started, loads settings, fills dtXML4 and calls
 * Kiem_tra_XML4. Kiem_tra_XML4 walks the entries, appending messages to DS_Loi_XML4 and counting
 * them in so_loi_xml4, then writes both to a temp file and to Log_loi_XML. Progress and stop
 * signals leave through the BaoCaoTienDo event.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices.ComTypes;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml.Linq;

namespace ObsaVio
{
    internal class XML_04_CHECKER
    {
        private readonly string connectionString_130; // Biến lưu chuỗi kết nối
        /// <summary>
        /// Raised only by Run, with the message of an exception thrown before CHAY_KIEM_TRA reaches
        /// its first await.
        /// </summary>
        public event Action<string> BaoLoi;
        string className = "";
        /// <summary>
        /// Setting flags: the matching check runs only when the value is exactly "1", and they stay
        /// empty unless a CAUHINH row with that ten_cau_hinh is read.
        /// </summary>
        string Kiem_tra_ma_bs_doc_kq = "";
        string Kiem_tra_MA_CHI_SO_XML4 = "";
        private string MA_LK_XML01;
        /// <summary>
        /// Overwritten by every entry, so after the loop it holds the last entry's MA_LK, which
        /// names the temp result file.
        /// </summary>
        private string MA_LK_XML04 = "";
        string MA_HS = "";
        private string pathToXML4 = "";
        /// <summary>
        /// Message list; it starts null, and string concatenation treats null as empty, so the
        /// first append needs no setup. It and so_loi_xml4 are not reset inside this class, so they
        /// start from their initial values only on a new instance.
        /// </summary>
        private string DS_Loi_XML4;
        /// <summary>
        /// Carriage return, line feed and six spaces, put before each message so every message sits
        /// on its own indented line.
        /// </summary>
        private string xuong_dong_tab = "\r\n      ";
        int so_loi_xml4 = 0;
        /// <summary>
        /// Count returned by DemSoDongXML for the XML4 file, used as the total in the progress
        /// countdown.
        /// </summary>
        int dong_xml = 0;
        private DataTable dtXML4;
        /// <summary>
        /// Directory of the running assembly; it only appears in Doc_XML1's message, while the
        /// Temp_XML paths elsewhere are relative and resolve against the process's current
        /// directory.
        /// </summary>
        string Folder_Path = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location).ToString();
        public XML_04_CHECKER(string connect) // Constructor để nhận chuỗi kết nối
        {
            connectionString_130 = connect; // Lưu trữ chuỗi kết nối vào biến
        }
        public void Run()
        {
            try
            {
                MA_HS = HamDungChung.DocMaHoSo();
                // Same relative path that XML_LOAD and NapDuLieuXML4 rebuild from MA_HS.
                pathToXML4 = @"Temp_XML\" + MA_HS + "_XML4.xml";
                // CHAY_KIEM_TRA is async void, so the catch below sees only exceptions thrown
                // before its first await.
                CHAY_KIEM_TRA();
            }
            catch (Exception ex)
            {
                BaoLoi?.Invoke("Lỗi: " + ex.Message);
            }
        }
        public async void CHAY_KIEM_TRA()
        {
            // Set here first, so save_loi_phan_mem called earlier would log under an empty class
            // name.
            this.className = this.GetType().Name;
            try
            {
                MA_LK_XML01 = await HamDungChung.LayDuLieu_XML1("MA_LK");
                // Runs only after MA_LK_XML01 is known, because Kiem_tra_XML4 compares every
                // entry's MA_LK against it.
                XML_LOAD();
            }
            catch (Exception ex)
            {
                save_loi_phan_mem("Lỗi chạy kiểm tra XML4: " + ex.Message);
            }
        }
        public void save_loi_phan_mem(string log)
        {
            SaveLogger logSaver = new SaveLogger(AppDomain.CurrentDomain.BaseDirectory, className);
            logSaver.SaveLoiPhanMem($"MA_LK = {MA_LK_XML01} - " + log, this, "XML4_CHECK");
        }
        public void Thong_bao(string noi_dung, string XML)
        {
            HamDungChung.ThongBao(noi_dung, "XML_04_CHECKER", XML);
        }
        public void thiet_lap_kiem_tra()
        {
            // Câu lệnh SQL truy vấn dữ liệu
            string query = "SELECT * FROM CAUHINH";
            // Tạo đối tượng kết nối
            SqlConnection connection = new SqlConnection(connectionString_130);
            // Tạo đối tượng SqlCommand với truy vấn và kết nối
            SqlCommand command = new SqlCommand(query, connection);

            // Open is outside the try, so a failed connection throws to the caller instead of
            // being logged.
            connection.Open();

            try
            {
                // Sử dụng SqlDataAdapter để lấy dữ liệu và Fill() vào DataTable
                SqlDataAdapter dataAdapter = new SqlDataAdapter(command);
                DataTable dataTable = new DataTable();
                dataAdapter.Fill(dataTable);  // Điền dữ liệu vào DataTable
                Thread.Sleep(200); // Để dữ liệu update xong
                // Duyệt qua từng dòng trong DataTable và gán giá trị cho các biến
                foreach (DataRow row in dataTable.Rows)
                {
                    string ten_cau_hinh = "";
                    string cau_hinh = "";
                    string vitri = "";
                    try
                    {
                        // A row missing one of these columns throws, and the empty catch skips
                        // just that row.
                        ten_cau_hinh = row["ten_cau_hinh"].ToString();
                        cau_hinh = row["cau_hinh"].ToString();
                        vitri = row["vitri"].ToString();

                        // Gán giá trị cho biến tạm nếu tên cấu hình đúng
                        if (ten_cau_hinh == "Kiem_tra_MA_CHI_SO_XML4")
                        {
                            // If several rows carry this name, the last one read wins.
                            Kiem_tra_MA_CHI_SO_XML4 = cau_hinh;
                        }                  
                    }
                    catch { }
                }
            }
            catch (Exception ex)
            {
                save_loi_phan_mem("E55202104 " + ex.Message);
            }
            connection.Close();  // Đóng kết nối sau khi hoàn thành
        }

        public void load_setting()
        {
            // Only rows in group 'XML 04' are read, unlike thiet_lap_kiem_tra, which reads the
            // whole table.
            string query = "SELECT * FROM CAUHINH WHERE nhom_tl = 'XML 04'";
            SqlConnection connection = new SqlConnection(connectionString_130);
            SqlCommand command = new SqlCommand(query, connection);
            connection.Open();
            try
            {
                SqlDataAdapter dataAdapter = new SqlDataAdapter(command);
                DataTable dataTable = new DataTable();
                dataAdapter.Fill(dataTable);
                Thread.Sleep(200);
                foreach (DataRow row in dataTable.Rows)
                {
                    string ten_cau_hinh = "";
                    string cau_hinh = "";
                    string vitri = "";
                    try
                    {
                        ten_cau_hinh = row["ten_cau_hinh"].ToString();
                        cau_hinh = row["cau_hinh"].ToString();
                        vitri = row["vitri"].ToString();

                        if (ten_cau_hinh == "Kiem_tra_ma_bs_doc_kq") { Kiem_tra_ma_bs_doc_kq = cau_hinh; }
                    }
                    catch { }
                }
            }
            catch (Exception ex)
            {
                save_loi_phan_mem("E55202105 " + ex.Message);
            }
            connection.Close();
        }
        public void XML_LOAD()
        {
            try
            {
                using (SqlConnection connection = new SqlConnection(connectionString_130))
                {
                    connection.Open();
                    // Inserts a start row with the current time and sets the XML 4 log row to
                    // CHECKER in one batch, before the file is even looked for.
                    string sql = @"
                        INSERT INTO TRANG_THAI_KIEM_TRA (XML, Thread, NGAY_BD) 
                        VALUES ('4', 'XML04', @NgayBD);
                        UPDATE Log_loi_XML SET TRANG_THAI = 'CHECKER' WHERE XML = '4';
                    ";

                    using (SqlCommand cmd = new SqlCommand(sql, connection))
                    {
                        cmd.Parameters.AddWithValue("@NgayBD", DateTime.Now);
                        cmd.ExecuteNonQuery();
                    }
                }

                string xmlFilePath = @"Temp_XML\" + MA_HS + "_XML4.xml";
                // With no XML4 file the record is marked DONE with LOI 'OK' and no checks run.
                if (File.Exists(xmlFilePath))
                {
                    load_setting();

                    try
                    {
                        GuiTienDo("XML4_1", "Done_XML");                      
                        NapDuLieuXML4();
                        // Kiem_tra_XML4 is async void and is not awaited. It runs synchronously
                        // until its first Task.Delay, which happens only when a file read comes
                        // back empty, and from that point control returns here.
                        Kiem_tra_XML4();
                    }
                    catch (Exception ex)
                    {
                        Thong_bao(ex.Message, "Mã lỗi E52111502");
                    }
                }
                else
                {
                    CapNhatTrangThaiXMLDaXuLy();
                }
                // Reported in both branches, once this method's own steps are done.
                GuiTienDo("XML4_0","Done_XML");
            }
            catch (Exception ex)
            {
                Thong_bao("Lỗi tổng: " + ex.Message, "Mã lỗi E461501");
            }
        }
        public async void Kiem_tra_XML4()
        {
            int lan_thu = 0;
            string noiDungXML4 = "";
            // Up to three tries one second apart; e.g. an empty read on every try ends after three
            // delays of about three seconds in all.
            while (lan_thu < 3 && String.IsNullOrEmpty(noiDungXML4))
            {
                if (File.Exists(pathToXML4)) noiDungXML4 = File.ReadAllText(pathToXML4, System.Text.Encoding.UTF8);
                if (String.IsNullOrEmpty(noiDungXML4))
                {
                    lan_thu++;
                    await Task.Delay(1000);
                }
            }
            // The STOP notice does not end the method; it still goes on to the steps below.
            if (String.IsNullOrEmpty(noiDungXML4))
            {
                GuiTienDo("XML_02_CHECKER Không thấy XML4", "STOP");
            }
            int dong_chay = 1;
            try
            {
                // Placeholder LOI value, overwritten with the real list when the loop finishes.
                string sql1 = $" UPDATE Log_loi_XML SET LOI = 'XML4' WHERE XML='4'";
                HamDungChung.ExecuteSqlCommand(connectionString_130, sql1, "XML_04_CHECKER", "Kiem_tra_XML4");
                lan_thu = 0;
                string noiDungXML1 = "";
                string pathXML1 = @"Temp_XML\" + MA_HS + "_XML1.xml";
                while (lan_thu < 3 && String.IsNullOrEmpty(noiDungXML1))
                {
                    if (File.Exists(pathXML1)) noiDungXML1 = File.ReadAllText(pathXML1, System.Text.Encoding.UTF8);
                    if (String.IsNullOrEmpty(noiDungXML1))
                    {
                        lan_thu++;
                        await Task.Delay(1000);
                    }
                }

                if (String.IsNullOrEmpty(noiDungXML1))
                {
                   GuiTienDo("XML_02_CHECKER Không thấy XML1", "STOP");
                }
                else
                {
                // load file xml 4 
                try
                {
                    var logger = new SaveLogger(AppDomain.CurrentDomain.BaseDirectory, "XML04");
                    // A counting failure is logged and dong_xml keeps its previous value, starting
                    // at 0.
                    dong_xml = logger.DemSoDongXML(pathToXML4);
                }
                catch (Exception add)
                {
                    save_loi_phan_mem("E55201830 - Lỗi đếm dòng XML4 " + add.Message);
                }
                XDocument doc = XDocument.Load(pathToXML4);
                // Descendants finds CHI_TIET_CLS elements at any depth, so the nesting of the file
                // does not matter.
                var listChiTiet = doc.Descendants("CHI_TIET_CLS");

                foreach (var chiTiet in listChiTiet)
                {
                    string STT = (string)chiTiet.Element("STT") ?? "";                                   
                    try
                    {
                        // Checked before each entry, so a STOP command ends the loop before the
                        // next entry, and the summary and save still run.
                        if (HamDungChung.LenhDieuKhien.Lenh_XML4 == "STOP") { break; }
                        MA_LK_XML04 = (string)chiTiet.Element("MA_LK") ?? "";
                        string MA_DICH_VU = (string)chiTiet.Element("MA_DICH_VU") ?? "";
                        string MA_CHI_SO = (string)chiTiet.Element("MA_CHI_SO") ?? "";
                        string TEN_CHI_SO = (string)chiTiet.Element("TEN_CHI_SO") ?? "";
                        string TEN_DICH_VU = (string)chiTiet.Element("TEN_DV") ?? "";
                        string KET_LUAN = (string)chiTiet.Element("KET_LUAN") ?? "";
                        // Looks up the service's group from the MN_5937 column of the DM_TT39
                        // list; group "2" turns on the KET_LUAN check below.
                        string MA_NHOM = HamDungChung.LayGiaTriCotDM_TT39("MN_5937", MA_DICH_VU);
                        string NGAY_KQ = (string)chiTiet.Element("NGAY_KQ") ?? "";
                        string MA_BS_DOC_KQ = (string)chiTiet.Element("MA_BS_DOC_KQ") ?? "";
                        // A mismatch only sends a STOP progress signal carrying this entry's
                        // MA_LK; the entry is still checked.
                        if (MA_LK_XML01 != MA_LK_XML04)
                        {
                            GuiTienDo(MA_LK_XML04, "STOP");
                        }

                        if (MA_DICH_VU == "")
                        {
                            DS_Loi_XML4 = DS_Loi_XML4 + xuong_dong_tab + $"STT {STT} Mã dịch vụ [{MA_CHI_SO} - {TEN_CHI_SO}] trống";
                            so_loi_xml4++;
                        }
                        else
                        {
                            // Non-empty codes shorter than 12 characters fail; e.g. a 6-character
                            // code is flagged, while a 12-character code passes whatever its
                            // content.
                            if (MA_DICH_VU.Length < 12)
                            {
                                DS_Loi_XML4 = DS_Loi_XML4 + xuong_dong_tab + $"STT {STT} Mã dịch vụ [{MA_CHI_SO} - {TEN_CHI_SO}] không đúng định dạng";
                                so_loi_xml4++;
                            }
                        }                       

                        // Needs at least two characters; e.g. a one-letter KET_LUAN in a group "2"
                        // service is flagged.
                        if (MA_NHOM == "2" && KET_LUAN.Length < 2)
                        {
                            DS_Loi_XML4 = DS_Loi_XML4 + xuong_dong_tab + $"STT {STT}($) - KQ ngày [{HamDungChung.chuyen_doi_ngay(NGAY_KQ)}] Mã dịch vụ [{MA_DICH_VU} - {TEN_DICH_VU}] Kết luận trống [{KET_LUAN}] Cổng GĐBH không nhận hồ sơ";
                            so_loi_xml4++;
                        }

                        if (MA_CHI_SO == "" && Kiem_tra_MA_CHI_SO_XML4 == "1")
                        {
                            DS_Loi_XML4 = DS_Loi_XML4 + xuong_dong_tab + $"STT {STT} ({MA_DICH_VU} - {TEN_CHI_SO}) Mã chỉ số trống \r\n";
                            so_loi_xml4++;
                        }

                        if (MA_BS_DOC_KQ == "" )
                        {
                            DS_Loi_XML4 = DS_Loi_XML4 + xuong_dong_tab + $"STT {STT}[11] MA_BS_DOC_KQ trống.";
                            so_loi_xml4++;
                        }
                        else
                        {
                           SqlConnection Connection_BS = new SqlConnection(connectionString_130);
                            // The employee lookup runs only when the setting is "1". A match on
                            // MA_BHXH counts as declared, and no row adds a message.
                            if(Kiem_tra_ma_bs_doc_kq == "1")
                            {
                                Connection_BS.Open();

                                try
                                {
                                    SqlCommand cmd_ttdv = new SqlCommand("SELECT * FROM DM_Nhan_Vien WHERE MA_BHXH = @MA_BHXH", Connection_BS);
                                    cmd_ttdv.Parameters.AddWithValue("@MA_BHXH", MA_BS_DOC_KQ);
                                    SqlDataReader dr_ttdv = cmd_ttdv.ExecuteReader();
                                    if (dr_ttdv.Read() == false)
                                    {
                                        DS_Loi_XML4 = DS_Loi_XML4 + xuong_dong_tab + $"STT {STT} Mã bác sĩ đọc kết quả {MA_BS_DOC_KQ} chưa khai báo."; so_loi_xml4++;
                                    }

                                }
                                catch (Exception ex) { Thong_bao(ex.Message, "Mã lỗi E1A003:"); }
                                Connection_BS.Close();
                            }
                        }

                        if (NGAY_KQ == "")
                        {
                            DS_Loi_XML4 = DS_Loi_XML4 + xuong_dong_tab + $"STT {STT}[11] NGAY_KQ trống.";
                            so_loi_xml4++;
                        }
                    }
                    catch (Exception ex)
                    {
                        Thong_bao(ex.Message, "Mã lỗi E1A004 - STT " + STT);
                    }
                    // Sends the number of entries left; e.g. with dong_xml 50 the first entry
                    // reports "-49" and the second "-48".
                    GuiTienDo("-" + (dong_xml - dong_chay).ToString(), "");
                    dong_chay++;
                }
                GuiTienDo("✅" + dong_xml.ToString(), "XML4");
                SqlConnection Connection_luu = new SqlConnection(connectionString_130);
                // An empty list is stored as "OK", so both the temp file and LOI read OK when
                // there are no errors.
                if (String.IsNullOrEmpty(DS_Loi_XML4))
                {
                    DS_Loi_XML4 = "OK";
                }
                SaveLogger.Save_Log_XML_To_Temp(MA_LK_XML04 + "_XML4.txt", DS_Loi_XML4, so_loi_xml4);
                // Stamps the finish time, then stores the list with single quotes doubled, the
                // error count and DONE in one batch.
                string sql = $"UPDATE TRANG_THAI_KIEM_TRA SET NGAY_KT ='{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")}' WHERE XML='4' UPDATE Log_loi_XML SET LOI = N'" + DS_Loi_XML4.Replace("'", "''") + "',SO_LOI = '" + so_loi_xml4.ToString() + "', TRANG_THAI = N'DONE' WHERE XML='4'";
                HamDungChung.ExecuteSqlCommand(connectionString_130, sql, "XML_04_CHECKER", "Kiem_tra_XML4");
                }
        }
            catch (Exception ex)
            {
                save_loi_phan_mem("E55202103 " + ex.Message);
            }

        }
        private void CapNhatTrangThaiXMLDaXuLy()
        {
            try
            {
                using (SqlConnection connection = new SqlConnection(connectionString_130))
                {
                    connection.Open();
                    // Same final state that Kiem_tra_XML4 writes, but with no error count.
                    string query = "UPDATE Log_loi_XML SET TRANG_THAI = N'DONE', LOI = 'OK' WHERE XML = '4'";
                    using (SqlCommand command = new SqlCommand(query, connection))
                    {
                        command.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                Thong_bao(ex.Message, "Mã lỗi E4061303:");
            }
        }
        /// <summary>
        /// Reads the root's direct children into a name-to-text map with trimmed values. A repeated
        /// element name keeps the last value. A missing file shows a message and returns an empty
        /// map.
        /// </summary>
        public Dictionary<string, string> Doc_XML1(string path_To_XML)
        {
            Dictionary<string, string> ketQua = new Dictionary<string, string>();
            if (!File.Exists(path_To_XML))
            {
                HamDungChung.ShowE($"Không tìm thấy file {Folder_Path}\\Temp_XML\\{path_To_XML}.xml");
                return ketQua;
            }

            XElement root = XElement.Load(path_To_XML);

            foreach (var e in root.Elements())
            {
                string name = e.Name.LocalName;
                string value = e.Value.Trim();
                ketQua[name] = value;
            }
            return ketQua;
        }
        private void NapDuLieuXML4()
        {
            string pathFileXML = $@"Temp_XML\{MA_HS}_XML4.xml"; // đường dẫn đến file XML

            string xmlContent = File.ReadAllText(pathFileXML, System.Text.Encoding.UTF8);

           
            DataSet ds = new DataSet();
            using (StringReader sr = new StringReader(xmlContent))
            {
                // ReadXml infers tables from the element structure, so CHI_TIET_CLS becomes a
                // table only if such elements exist.
                ds.ReadXml(sr);
            }
            // Kiểm tra bảng CHI_TIET_CLS
            if (ds.Tables.Contains("CHI_TIET_CLS"))
            {
                dtXML4 = ds.Tables["CHI_TIET_CLS"];
            }
            else
            {
                // dtXML4 is then left as it was, and the caller goes on to Kiem_tra_XML4, which
                // reads the file itself.
                HamDungChung.ShowE("Không tìm thấy bảng CHI_TIET_CLS trong file XML4.");
            }
        }

        public event Action<string, string> BaoCaoTienDo;

        /// <summary>
        /// With no subscriber the progress update is dropped.
        /// </summary>
        void GuiTienDo(string dong, string loai)
        {
            BaoCaoTienDo?.Invoke(dong, loai);
        }
        public static void NhanLenh(string lenh)
        {
            if (lenh == "return") { return; }
        }
    }
}
