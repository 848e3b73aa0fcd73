/*
 * Checks the drug and supply rows (CHI_TIET_THUOC) of one record's XML2 file against pricing
 * formulas, format rules, SQL Server catalogs and doctors' schedules. Every finding is appended as
 * a text line to DS_Loi_XML02, and so_loi_xml2 counts them. Run resolves the connection string and
 * file paths and then starts XML_LOAD. XML_LOAD marks the run as started, loads the CAUHINH flags
 * and awaits Kiem_tra_XML2, which walks each row and calls the per-row helpers that append to the
 * same shared fields. After the loop, values taken from XML3 drive the examination-window checks,
 * and the results are written to Log_loi_XML and a temp log. Progress and stop signals leave
 * through the BaoCaoTienDo event.
 */
using OfficeOpenXml;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml.Linq;

namespace ObsaVio
{
    /// <summary>
    /// One instance holds the state of a check run in its fields: the settings, the XML3
    /// examination values, the running earliest prescription time and the accumulated error text
    /// and count. Every database helper opens its own short-lived connection from
    /// connectionString_130.
    /// </summary>
    internal class XML_02_CHECKER
    {
        /// <summary>
        /// Set by Run. Every method builds its SqlConnection from this string, so Run has to
        /// execute before any check or lookup.
        /// </summary>
        string connectionString_130;
        /// <summary>
        /// NGAY_KQ_XML3, MA_BAC_SI_XML3 and NGAY_YL_XML3 are filled by NapDuLieuXML3 from the
        /// earliest XML3 row of group "13". They stay null when no such row exists, and
        /// double.Parse on a null value in the post-loop block then throws, which is reported as
        /// E583340.
        /// </summary>
        string NGAY_KQ_XML3;
        string MA_BAC_SI_XML3;
        string NGAY_YL_XML3;
        string MA_BS_KHAM;
        /// <summary>
        /// Accumulates every error line for the record. Concatenating onto the initial null works
        /// in C#. At the end an empty value is replaced by "OK" before it is stored.
        /// </summary>
        string DS_Loi_XML02;
        /// <summary>
        /// BAT_LOI_AX_THUOC, Bat_loi_THOIGIAN_TUAN, TrungGioChanDoanBenh, TrungGioBatDauKham and
        /// TTThauCoKhoangTrang are copied verbatim from CAUHINH by load_setting. The gated checks
        /// run only when the flag equals exactly "1", so an absent setting (null) disables them.
        /// </summary>
        string BAT_LOI_AX_THUOC;
        string Bat_loi_THOIGIAN_TUAN;
        string TrungGioChanDoanBenh;
        string TrungGioBatDauKham;
        string TTThauCoKhoangTrang;
        string className = "";
        /// <summary>
        /// Compared with "1" to enable the post-loop examination-window block. The empty default
        /// keeps that block off when CAUHINH has no such row.
        /// </summary>
        string KeDonBangKetThucKham = "";
        /// <summary>
        /// Written into Lich_kham_BS through this.HO_TEN_BN. The locals of the same name inside the
        /// schedule loops shadow it and do not change it.
        /// </summary>
        string HO_TEN_BN = "";
        DataTable dtXML2;
        /// <summary>
        /// Set from XML1 at the start of Kiem_tra_XML2. The schedule queries use it to exclude the
        /// current record's own Lich_kham_BS rows.
        /// </summary>
        string MA_LK = "";
        /// <summary>
        /// Gates the two overlap queries. With its empty initial value, both the "not 02" and "not
        /// 02 and not 04" conditions hold.
        /// </summary>
        string MA_LOAI_KCB = "";
        /// <summary>
        /// Prefix for every error entry: a CRLF plus six spaces, so each finding starts on its own
        /// indented line in the log text.
        /// </summary>
        string xuong_dong_tab = "\r\n      ";
        /// <summary>
        /// Switch for luu_cham_cong. With "1", every XML2 row writes or refreshes an attendance
        /// record.
        /// </summary>
        string co_cham_cong = "1";

        string filePath_xml2 = "";
        string filePath_xml3 = "";

        /// <summary>
        /// Running minimum of NGAY_YL parsed as a double across all rows. It starts at the literal
        /// shown, and any smaller parsed value replaces it. The result becomes the
        /// first-prescription time used by the post-loop checks and saved to Lich_kham_BS.
        /// </summary>
        double GioKeDonDauTien = 205031122559;
        /// <summary>
        /// Raised only by Run, with the message of an exception thrown before XML_LOAD returns.
        /// </summary>
        public event Action<string> BaoLoi;
        /// <summary>
        /// Incremented once for each appended finding. Written as SO_LOI alongside the text and
        /// passed to the temp log.
        /// </summary>
        int so_loi_xml2 = 0;
        /// <summary>
        /// Used only in progress messages: the remaining-row display is this value minus the rows
        /// processed so far, and the final tick message shows it.
        /// </summary>
        int so_dong_xml02 = 0;
        string MA_HS = "";

        /// <summary>
        /// XML_LOAD is async void, so Run returns at its first await. Exceptions raised after that
        /// point never reach this catch.
        /// </summary>
        public void Run()
        {
            try
            {
                connectionString_130 = HamDungChung.GetConnectionString();
                MA_HS = HamDungChung.DocMaHoSo();
                // Both paths are relative, so they resolve against the process working directory
                // and depend on MA_HS from HamDungChung.DocMaHoSo.
                filePath_xml2 = "Temp_XML\\" + MA_HS + "_XML2.xml";
                filePath_xml3 = "Temp_XML\\" + MA_HS + "_XML3.xml";
                XML_LOAD();
            }
            catch (Exception ex)
            {
                BaoLoi?.Invoke("Lỗi: " + ex.Message);
            }
        }
        /// <summary>
        /// Reads every CAUHINH row and copies the cau_hinh value of six exact, case-sensitive names
        /// into fields. If a name appears twice, the later row overwrites the earlier one. A
        /// failure of Open propagates to the caller; in XML_LOAD it lands in the outer catch as
        /// E461501.
        /// </summary>
        public void load_setting()
        {
            string sql = "SELECT * FROM CAUHINH";
            using (SqlConnection connection_130 = new SqlConnection(connectionString_130))
            {
                SqlCommand cmd_setting = new SqlCommand(sql, connection_130);
                connection_130.Open();
                try
                {
                    SqlDataAdapter da_setting = new SqlDataAdapter(cmd_setting);
                    DataTable dt = new DataTable();
                    da_setting.Fill(dt);
                    // Blocks the calling thread for 200 ms after the fill, before the rows are
                    // scanned.
                    Thread.Sleep(200);
                    foreach (DataRow dr_setting in dt.Rows)
                    {
                        string ten_cau_hinh = "";
                        string vitri = "";
                        // The per-row catch swallows a missing column or a bad value, so one
                        // faulty row does not stop the remaining settings from loading.
                        try
                        {
                            ten_cau_hinh = dr_setting["ten_cau_hinh"].ToString();
                            string cau_hinh = dr_setting["cau_hinh"].ToString();
                            vitri = dr_setting["vitri"].ToString();

                            if (ten_cau_hinh == "BAT_LOI_AX_THUOC")
                            {
                                BAT_LOI_AX_THUOC = cau_hinh;
                            }
                            if (ten_cau_hinh == "Bat_loi_THOIGIAN_TUAN")
                            {
                                Bat_loi_THOIGIAN_TUAN = cau_hinh;
                            }
                            if (ten_cau_hinh == "KeDonBangKetThucKham")
                            {
                                KeDonBangKetThucKham = cau_hinh;
                            }
                            if (ten_cau_hinh == "TrungGioBatDauKham")
                            {
                                TrungGioBatDauKham = cau_hinh;
                            }
                            if (ten_cau_hinh == "TrungGioChanDoanBenh")
                            {
                                TrungGioChanDoanBenh = cau_hinh;
                            }
                            if (ten_cau_hinh == "TTThauCoKhoangTrang")
                            {
                                TTThauCoKhoangTrang = cau_hinh;
                            }
                        }
                        catch
                        {

                        }
                    }
                }
                catch (Exception e_log)
                {
                    save_loi_phan_mem("E55201702 " + e_log.Message);
                }
            }
        }
        /// <summary>
        /// async void: the write happens only after MA_LK has been awaited from XML1, so callers
        /// continue immediately and never observe logging failures. Every entry is prefixed with
        /// the record's MA_LK.
        /// </summary>
        public async void save_loi_phan_mem(string log)
        {
            SaveLogger logger = new SaveLogger(AppDomain.CurrentDomain.BaseDirectory, className);
            logger.SaveLoiPhanMem("MA_LK = " + await HamDungChung.LayDuLieu_XML1("MA_LK") + " - " + log, "XML_02_CHECKER", "XML_02_CHECKER");
        }

        /// <summary>
        /// Thin wrapper that shows a notice under the fixed source name "XML_02_CHECKER". The XML
        /// argument carries an error-code label, not an XML name.
        /// </summary>
        public void Thong_bao(string noi_dung, string XML)
        {

            HamDungChung.ThongBao(noi_dung, "XML_02_CHECKER", XML);

        }
        /// <summary>
        /// Order of steps: record the start, load settings, load the XML2 table, then await the row
        /// checks. Failures in loading XML2 are reported but do not stop Kiem_tra_XML2, which
        /// reloads the file itself. The "XML2_0" progress is sent on both the file and no-file
        /// paths, but not when the opening database step throws.
        /// </summary>
        public async void XML_LOAD()
        {
            try
            {
                using (SqlConnection connection = new SqlConnection(connectionString_130))
                {
                    connection.Open();
                    // A single batch: it adds a TRANG_THAI_KIEM_TRA row stamped with the start
                    // time and sets every Log_loi_XML row for XML '2' to CHECKER. affectedRows is
                    // the total over both statements.
                    string insertTrangThai = @"
                        INSERT INTO TRANG_THAI_KIEM_TRA (XML, Thread, NGAY_BD) 
                        VALUES ('2', 'XML02', @NgayBD);
                        UPDATE Log_loi_XML SET TRANG_THAI = 'CHECKER' WHERE XML = '2';
                    ";

                    using (SqlCommand cmd = new SqlCommand(insertTrangThai, connection))
                    {
                        cmd.Parameters.AddWithValue("@NgayBD", DateTime.Now);

                        int affectedRows = cmd.ExecuteNonQuery();
                    }
                }
                if (File.Exists(filePath_xml2))
                {
                    // Tells subscribers that XML2 exists and checking begins, before settings are
                    // read.
                    GuiTienDo("XML2_1", "Done_XML");
                    load_setting();
                    try
                    {
                        // The text is read and not used, so the call only fails early, with
                        // E52111501, when the file cannot be read.
                        string NOIDUNG_XML2 = File.ReadAllText(filePath_xml2);
                        NapDuLieuXML2();
                    }
                    catch (Exception ex)
                    {
                        Thong_bao(ex.Message + "\r\n" + ex.StackTrace, "Mã lỗi E52111501");
                    }
                    try
                    {
                        await Kiem_tra_XML2();
                    }
                    catch (Exception ex)
                    {
                        string MA_LK = await HamDungChung.LayDuLieu_XML1("MA_LK");
                        Thong_bao(MA_LK + "\r\n" + ex.Message + "\r\n" + ex.StackTrace, "Mã lỗi E52111502");
                    }
                }
                else
                {
                    // No XML2 file means there is nothing to check, so the status is closed as
                    // DONE with LOI 'OK'. Otherwise the record would stay in CHECKER.
                    CapNhatTrangThaiXMLDaXuLy();
                }
                GuiTienDo("XML2_0", "Done_XML");
            }
            catch (Exception ex)
            {
                Thong_bao("Lỗi tổng: " + ex.Message + "\r\n" + ex.StackTrace, "Mã lỗi E461501");
            }
        }
        /// <summary>
        /// Same closing update as the no-file branch of XML_TO_dataGridView. Errors go to a notice
        /// rather than to the caller.
        /// </summary>
        private void CapNhatTrangThaiXMLDaXuLy()
        {
            try
            {
                using (var connection = new SqlConnection(connectionString_130))
                {
                    connection.Open();
                    string sql = "UPDATE Log_loi_XML SET TRANG_THAI = N'DONE', LOI = 'OK' WHERE XML = '2'";
                    using (var cmd = new SqlCommand(sql, connection))
                    {
                        cmd.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                Thong_bao(ex.Message + "\r\n" + ex.StackTrace, "Mã lỗi E4061303:");
            }
        }

        /// <summary>
        /// Synchronous variant of XML_LOAD. Kiem_tra_XML2 is started without await, so this method
        /// returns while rows are still being checked. Exceptions after its first await end up in
        /// the returned Task, not in this catch. It does not call NapDuLieuXML2.
        /// </summary>
        public void XML_TO_dataGridView()
        {
            using (var connection = new SqlConnection(connectionString_130))
            {
                try
                {
                    connection.Open();
                    string sql = @"
                        INSERT INTO TRANG_THAI_KIEM_TRA (XML, Thread, NGAY_BD)
                        VALUES ('2', 'XML02', @NgayBD);

                        UPDATE Log_loi_XML 
                        SET TRANG_THAI = 'CHECKER' 
                        WHERE XML = '2';
                    ";

                    using (var cmd = new SqlCommand(sql, connection))
                    {
                        cmd.Parameters.AddWithValue("@NgayBD", DateTime.Now);
                        cmd.ExecuteNonQuery();
                    }
                }
                catch (Exception ex)
                {
                    HamDungChung.ShowE("Lỗi khi cập nhật trạng thái kiểm tra: " + ex.Message);
                }
            }

            if (File.Exists(filePath_xml2))
            {
                try
                {
                    load_setting();

                    Kiem_tra_XML2();

                }
                catch (Exception ex)
                {
                    Thong_bao(ex.Message + "\r\n" + ex.StackTrace, "E461501");
                }
            }
            else
            {
                // Opened outside the try, so a connection failure here propagates to the caller
                // instead of producing the E4061303 notice.
                SqlConnection Connection_130 = new SqlConnection(connectionString_130);
                string sql = "UPDATE Log_loi_XML SET TRANG_THAI = N'DONE',LOI='OK' WHERE XML='2'";
                SqlCommand cmd_xml = new SqlCommand(sql, Connection_130);
                Connection_130.Open();
                try
                {
                    cmd_xml = new SqlCommand(sql, Connection_130);
                    cmd_xml.ExecuteNonQuery();
                }
                catch (Exception exx)
                {
                    Thong_bao(exx.Message + "\r\n" + exx.StackTrace, "Mã lỗi E4061303:");
                }
                Connection_130.Close();
            }

        }
        /// <summary>
        /// Builds a one-row table from the first TONG_HOP element: one string column per child
        /// name, values trimmed. Duplicate child names share one column, and the later value wins.
        /// With no TONG_HOP element the table has no columns and no rows. A load failure shows an
        /// error and returns the table built so far.
        /// </summary>
        public DataTable DocXML_01(string filePath)
        {
            DataTable dt = new DataTable("TONG_HOP");
            try
            {
                XDocument doc = XDocument.Load(filePath);
                XElement root = doc.Descendants("TONG_HOP").FirstOrDefault();
                if (root == null) return dt;

                foreach (var elem in root.Elements())
                {
                    string colName = elem.Name.LocalName;
                    if (!dt.Columns.Contains(colName))
                        dt.Columns.Add(colName, typeof(string));
                }

                DataRow row = dt.NewRow();
                foreach (var elem in root.Elements())
                {
                    row[elem.Name.LocalName] = elem.Value.Trim();
                }

                dt.Rows.Add(row);
            }
            catch (Exception ex)
            {
                HamDungChung.ShowE("XML_02_CHECKER Lỗi khi đọc XML01: " + ex.Message);
            }
            return dt;
        }

        /// <summary>
        /// Main check loop for one record. It waits for the XML2 file, loads the XML3 examination
        /// values when needed, then checks each CHI_TIET_THUOC row: helper checks, money formulas,
        /// text formats, catalog mapping and order dates. After the loop come the XML3 window
        /// checks, and finally the results and DONE status are written. Row-level exceptions are
        /// caught per row, so one bad row does not stop the rest.
        /// </summary>
        public async Task Kiem_tra_XML2()
        {
            int lan_thu = 0;
            string noiDungXML2 = "";

            string MA_LK_XML1 = await HamDungChung.LayDuLieu_XML1("MA_LK");
            MA_LK = MA_LK_XML1;

            string path = "Temp_XML\\" + MA_HS + "_XML2.xml";
            string MA_LK_XML02 = "";
            // chờ tối đa 3 lần nếu không tìm lấy thấy nội dung XML2
            while (lan_thu < 3 && string.IsNullOrEmpty(noiDungXML2))
            {
                if (File.Exists(path))
                {
                    noiDungXML2 = File.ReadAllText(path, Encoding.UTF8);
                }
                if (string.IsNullOrEmpty(noiDungXML2))
                {
                    lan_thu++; // Tăng số lần đã thử
                    await Task.Delay(1000); // Delay 1 giây giữa mỗi lần thử
                }
            }
            if (string.IsNullOrEmpty(noiDungXML2))
            {
                GuiTienDo("XML_02_CHECKER Không thấy XML2", "STOP");
                return;
            }
            // One connection object serves the mapping lookups, the schedule queries and the final
            // updates. Each use opens and closes it, and a second Open while it is still open
            // throws. The strict Open/Close pairing around each query is what lets it be reused.
            SqlConnection Connection_130 = new SqlConnection(connectionString_130);

            // Sets LOI to 'XML2' while checking is under way. The final update replaces it with
            // the error text or "OK".
            string sql = " UPDATE Log_loi_XML SET LOI = 'XML2' WHERE XML='2'";
            HamDungChung.ExecuteSqlCommand(connectionString_130, sql, "XML_02_CHECKER", "Kiem_tra_XML2", "E:\\Project\\ElveDor - Class\\ElveDor\\XML_02_CHECKER.cs", 324);

            // Parsed as a double for every row with an order date. If it is empty, double.Parse
            // throws inside the row try, and the remaining checks of that row are skipped under
            // E1T4G.
            string NGAY_RA = await HamDungChung.LayDuLieu_XML1("NGAY_RA");
            // gần ngày ra viện, có tiền khám (mã nhóm = 13) thì mới cần ngày giờ khám 
            int CoTienKham = 0;

            if (File.Exists(filePath_xml3))
            {
                try
                {
                    XDocument doc3 = XDocument.Load(filePath_xml3);

                    // Counts XML3 DVKT rows whose MA_NHOM is exactly "13", with no trimming. A
                    // load or parse failure is logged and leaves the count at 0, which turns off
                    // NapDuLieuXML3 and the whole post-loop examination block.
                    CoTienKham = doc3.Descendants("CHI_TIET_DVKT")
                    .Count(x => (string)x.Element("MA_NHOM") == "13");
                }
                catch (Exception ex)
                {
                    save_loi_phan_mem("Kiem_tra_XML2 XML3: " + ex.Message);
                }
            }
            if (CoTienKham > 0)
            {
                NapDuLieuXML3();
            }

            try
            {
                DataTable dt_xml = new DataTable();

                // Reloaded with XDocument rather than read from dtXML2. Descendants matches
                // CHI_TIET_THUOC at any depth and is enumerated lazily by the loop.
                XDocument doc = XDocument.Load(filePath_xml2);
                var listChiTiet = doc.Descendants("CHI_TIET_THUOC");
                int dong_chay = 0;
                foreach (var chiTiet in listChiTiet)
                {
                    // The 10 ms await yields between rows so a STOP command in Lenh_XML2 can be
                    // seen. Breaking still runs the post-loop writes, so a stopped run stores the
                    // findings gathered so far.
                    await Task.Delay(10);
                    if (HamDungChung.LenhDieuKhien.Lenh_XML2 == "STOP")
                    {
                        break;
                    }
                    // Makes the row header (thong_tin_thuoc) appear once per row: the first
                    // finding that checks the flag keeps the header, and later ones blank it.
                    int da_in_TT_thuoc = 0;
                    try
                    {
                        dong_chay++;

                        // A missing element becomes "", not null. The value lives outside the
                        // loop, so the last row's MA_LK names the temp log file written at the
                        // end.
                        MA_LK_XML02 = (string)chiTiet.Element("MA_LK") ?? "";
                        string STT = (string)chiTiet.Element("STT") ?? "";
                        string MA_THUOC = (string)chiTiet.Element("MA_THUOC") ?? "";
                        string MA_PP_CHEBIEN = (string)chiTiet.Element("MA_PP_CHEBIEN") ?? "";
                        string MA_CSKCB_THUOC = (string)chiTiet.Element("MA_CSKCB_THUOC") ?? "";
                        string MA_NHOM = (string)chiTiet.Element("MA_NHOM") ?? "";
                        string TEN_THUOC = (string)chiTiet.Element("TEN_THUOC") ?? "";
                        string DON_VI_TINH = (string)chiTiet.Element("DON_VI_TINH") ?? "";
                        string HAM_LUONG = (string)chiTiet.Element("HAM_LUONG") ?? "";
                        string DUONG_DUNG = (string)chiTiet.Element("DUONG_DUNG") ?? "";
                        string DANG_BAO_CHE = (string)chiTiet.Element("DANG_BAO_CHE") ?? "";
                        string LIEU_DUNG = (string)chiTiet.Element("LIEU_DUNG") ?? "";
                        string CACH_DUNG = (string)chiTiet.Element("CACH_DUNG") ?? "";
                        string SO_DANG_KY = (string)chiTiet.Element("SO_DANG_KY") ?? "";
                        // Replaces the look-alike letter Ð with Đ, so both the whitespace check
                        // and the DM_THUOC_AX lookup use Đ. The trailing ?? has no effect because
                        // Replace never returns null.
                        string TT_THAU = ((string)chiTiet.Element("TT_THAU") ?? "").Replace("Ð", "Đ") ?? "";
                        string PHAM_VI = (string)chiTiet.Element("PHAM_VI") ?? "";
                        string TYLE_TT_BH = (string)chiTiet.Element("TYLE_TT_BH") ?? "";
                        string SO_LUONG = (string)chiTiet.Element("SO_LUONG") ?? "";
                        string DON_GIA = (string)chiTiet.Element("DON_GIA") ?? "";
                        string THANH_TIEN_BV = (string)chiTiet.Element("THANH_TIEN_BV") ?? "";
                        string THANH_TIEN_BH = (string)chiTiet.Element("THANH_TIEN_BH") ?? "";
                        string T_NGUONKHAC_NSNN = (string)chiTiet.Element("T_NGUONKHAC_NSNN") ?? "";
                        string T_NGUONKHAC_VTNN = (string)chiTiet.Element("T_NGUONKHAC_VTNN") ?? "";
                        string T_NGUONKHAC_VTTN = (string)chiTiet.Element("T_NGUONKHAC_VTTN") ?? "";
                        string T_NGUONKHAC_CL = (string)chiTiet.Element("T_NGUONKHAC_CL") ?? "";
                        string T_NGUONKHAC = (string)chiTiet.Element("T_NGUONKHAC") ?? "";
                        string MUC_HUONG = (string)chiTiet.Element("MUC_HUONG") ?? "";
                        string T_BNTT = (string)chiTiet.Element("T_BNTT") ?? "";

                        string T_BNCCT = (string)chiTiet.Element("T_BNCCT") ?? "";
                        string T_BHTT = (string)chiTiet.Element("T_BHTT") ?? "";
                        string MA_KHOA = (string)chiTiet.Element("MA_KHOA") ?? "";
                        string MA_BAC_SI = (string)chiTiet.Element("MA_BAC_SI") ?? "";
                        string MA_DICH_VU = (string)chiTiet.Element("MA_DICH_VU") ?? "";
                        string NGAY_YL = (string)chiTiet.Element("NGAY_YL") ?? "";
                        string NGAY_TH_YL = (string)chiTiet.Element("NGAY_TH_YL") ?? "";

                        string MA_PTTT = (string)chiTiet.Element("MA_PTTT") ?? "";
                        string NGUON_CTRA = (string)chiTiet.Element("NGUON_CTRA") ?? "";
                        string VET_THUONG_TP = (string)chiTiet.Element("VET_THUONG_TP") ?? "";

                        string MA_LK_XML01 = "";

                        MA_LK_XML01 = await HamDungChung.LayDuLieu_XML1("MA_LK");

                        // A mismatch only sends a STOP progress message. This row and the
                        // following rows are still checked.
                        if (MA_LK_XML01 != MA_LK_XML02)
                        {
                            GuiTienDo("MA_LK_XML01=" + MA_LK_XML01 + " - MA_LK_XML02=" + MA_LK_XML02 + " - Mã LK khác nhau", "STOP");
                        }



                        string bse = "-";
                        // Sends "-" followed by the remaining-row count under the "XML2" kind for
                        // the progress display.
                        GuiTienDo(bse + (so_dong_xml02 - dong_chay).ToString(), "XML2");
                        string thong_tin_thuoc = xuong_dong_tab + "STT " + STT + " - ngày " + HamDungChung.chuyen_doi_ngay(NGAY_YL) + " - thuốc [" + TEN_THUOC + " - " + MA_THUOC + "] BS kê: " + MA_BAC_SI;

                        // The limit checked is 1020 characters, a little below the 1024 quoted in
                        // the message. This entry prints the header without setting
                        // da_in_TT_thuoc.
                        if (CACH_DUNG.Length > 1020)
                        {
                            DS_Loi_XML02 = DS_Loi_XML02 + thong_tin_thuoc + xuong_dong_tab + "$ Cách dùng thuốc quá dài vượt quá 1024 ký tự (Cổng GĐBH không nhận hồ sơ)";
                            so_loi_xml2++;
                        }








                        try
                        {
                            // An empty or non-numeric NGAY_YL throws here and raises notice
                            // E4102401 for that row. The minimum simply stays unchanged, and the
                            // row continues.
                            double GioKe = Double.Parse(NGAY_YL);
                            if (GioKe < GioKeDonDauTien)
                            {
                                GioKeDonDauTien = GioKe;
                            }
                        }
                        catch (Exception ex)
                        {
                            Thong_bao(ex.Message + "\r\n" + ex.StackTrace, "Mã lỗi E4102401");
                        }

                        // kiểm tra máu
                        if (MA_NHOM == "7")
                        {
                            // Rows of group "7" must match the DM_MAU_CHE_PHAM catalog by code,
                            // name and price.
                            Kiem_Tra_Mau(STT, MA_THUOC, TEN_THUOC, NGAY_YL, DON_GIA);
                        }

                        // kiểm tra bs nghỉ làm
                        Kiem_tra_nghi_lam(STT, MA_BAC_SI, NGAY_YL, TEN_THUOC);

                        // kiểm tra bs ra vào viện
                        if (!File.Exists(filePath_xml3))
                        {
                            BS_CHI_DINH_RAM(STT, NGAY_YL, MA_BAC_SI, MA_DICH_VU, TEN_THUOC);
                        }
                        else
                        {

                            BS_CHI_DINH_RAM(STT, NGAY_YL, MA_BAC_SI, MA_DICH_VU, TEN_THUOC);
                        }

                        // lưu chấm công BS
                        luu_cham_cong(MA_BAC_SI, NGAY_YL);

                        // Each amount string is converted with HamDungChung.CHUAN_TIEN_DECIMAL
                        // using a precision argument of 2 before any formula uses it.
                        decimal THANH_TIEN_BV_NUMBER = HamDungChung.CHUAN_TIEN_DECIMAL(THANH_TIEN_BV, 2);
                        decimal SO_LUONG_NUMBER = HamDungChung.CHUAN_TIEN_DECIMAL(SO_LUONG, 2);
                        decimal DON_GIA_NUMBER = HamDungChung.CHUAN_TIEN_DECIMAL(DON_GIA, 2);
                        decimal THANH_TIEN_BH_NUMBER = HamDungChung.CHUAN_TIEN_DECIMAL(THANH_TIEN_BH, 2);
                        decimal T_BHTT_NUMBER = HamDungChung.CHUAN_TIEN_DECIMAL(T_BHTT, 2);
                        decimal T_BNCCT_NUMBER = HamDungChung.CHUAN_TIEN_DECIMAL(T_BNCCT, 2);
                        decimal T_BNTT_NUMBER = HamDungChung.CHUAN_TIEN_DECIMAL(T_BNTT, 2);
                        decimal TYLE_TT_BH_NUMBER = HamDungChung.CHUAN_TIEN_DECIMAL(TYLE_TT_BH, 2);
                        decimal T_NGUONKHAC_NUMBER = HamDungChung.CHUAN_TIEN_DECIMAL(T_NGUONKHAC, 2);
                        decimal MUC_HUONG_NUMBER = HamDungChung.CHUAN_TIEN_DECIMAL(MUC_HUONG, 2);




                        // kiểm tra CSQLDT (THANH_TIEN_BH)
                        decimal THANH_TIEN_BH_DUNG = Math.Round((SO_LUONG_NUMBER * DON_GIA_NUMBER) * (TYLE_TT_BH_NUMBER / 100), 2);
                        // Intermediate values. T_BNTT_tam_tinh = BV − BH, T_BHTT_tam_tinh = BH ×
                        // MUC_HUONG/100, and T_BNCCT_tam_tinh = BV − T_BHTT_tam_tinh. Example: BV
                        // 10000, BH 10000 and MUC_HUONG 80 give 0, 8000 and 2000.
                        decimal T_BNTT_tam_tinh = HamDungChung.CHUAN_TIEN_DECIMAL(THANH_TIEN_BV_NUMBER - THANH_TIEN_BH_NUMBER, 2);
                        decimal T_BHTT_tam_tinh = HamDungChung.CHUAN_TIEN_DECIMAL(THANH_TIEN_BH_NUMBER * (MUC_HUONG_NUMBER / 100), 2);
                        decimal T_BNCCT_tam_tinh = HamDungChung.CHUAN_TIEN_DECIMAL(THANH_TIEN_BV_NUMBER - T_BHTT_tam_tinh, 2);
                        decimal T_BNTT_DUNG = 0;  // kiểm tra khi cộng BN có BHYT 0%
                        // A zero rate short-circuits to 0 so the division by TYLE_TT_BH_NUMBER
                        // never runs with a zero divisor.
                        decimal T_BHTT_DUNG = TYLE_TT_BH_NUMBER == 0 ? 0 : HamDungChung.CHUAN_TIEN_DECIMAL(THANH_TIEN_BV_NUMBER * (MUC_HUONG_NUMBER / TYLE_TT_BH_NUMBER), 2);
                        decimal T_BNCCT_DUNG = 0;  // kiểm tra khi cộng BN có BHYT 0% 

                        // Compared as text: the decimal's printed form, with any comma turned into
                        // a dot, must equal the XML text exactly. The XML value therefore has to
                        // carry the same digits and scale that ToString produces.
                        if (THANH_TIEN_BH != THANH_TIEN_BH_DUNG.ToString().Replace(",", "."))
                        {
                            if (da_in_TT_thuoc == 0)
                            {
                                da_in_TT_thuoc = 1;
                            }
                            else
                            {
                                thong_tin_thuoc = "";
                            }
                            DS_Loi_XML02 = DS_Loi_XML02 + thong_tin_thuoc + xuong_dong_tab + " - THANH_TIEN_BH sai so với công thức tính [THANH_TIEN_BH XML= " + THANH_TIEN_BH + ", THANH_TIEN_BH đúng = " + THANH_TIEN_BH_DUNG.ToString() + "]";

                            save_loi_phan_mem("THANH_TIEN_BH = " + THANH_TIEN_BH_DUNG.ToString() + ",  SO_LUONG_NUMBER=" + SO_LUONG_NUMBER.ToString() + ", DON_GIA_NUMBER = " + DON_GIA_NUMBER.ToString() + ", TYLE_TT_BH_NUMBER = " + TYLE_TT_BH_NUMBER.ToString());
                            so_loi_xml2++;
                        }


                        // kiểm tra NGUONKHAC_NSDP (T_NGUONKHAC_NSNN)
                        if (T_NGUONKHAC_NUMBER > 0)
                        {

                            if (T_NGUONKHAC_NUMBER < T_BNTT_tam_tinh)
                            {
                                T_BNTT_DUNG = T_BNTT_tam_tinh - T_NGUONKHAC_NUMBER;
                            }
                            if (T_NGUONKHAC_NUMBER >= T_BNTT_tam_tinh)
                            {
                                T_BNTT_DUNG = 0;
                            }
                        }

                        // TYLE_TT_BH khác 100
                        if (TYLE_TT_BH != "100")
                        {
                            T_BNTT_DUNG = THANH_TIEN_BV_NUMBER - THANH_TIEN_BH_DUNG;
                        }




                        // Both sides are rounded to one decimal first. The XML text is parsed with
                        // the invariant culture, and an empty T_BNTT throws and ends the row. A
                        // finding needs both the numeric and the text comparison to differ.
                        if (Math.Round(Convert.ToDouble(T_BNTT, CultureInfo.InvariantCulture), 1) != Math.Round(Convert.ToDouble(T_BNTT_DUNG), 1))
                        {
                            if (T_BNTT != T_BNTT_DUNG.ToString().Replace(",", "."))
                            {
                                if (da_in_TT_thuoc == 0)
                                {
                                    da_in_TT_thuoc = 1;
                                }
                                else
                                {
                                    thong_tin_thuoc = "";
                                }
                                DS_Loi_XML02 = DS_Loi_XML02 + thong_tin_thuoc + xuong_dong_tab + " - T_BNTT sai so với công thức tính [T_BNTT XML= " + T_BNTT + ", T_BNTT đúng = " + T_BNTT_DUNG.ToString() + "]";
                                so_loi_xml2++;
                            }


                        }


                        // kiểm tra T_BNCCT
                        if (T_NGUONKHAC_NUMBER <= T_BNTT_tam_tinh)
                        {
                            T_BNCCT_DUNG = T_BNCCT_tam_tinh;
                        }

                        if (T_BNCCT_tam_tinh > (T_NGUONKHAC_NUMBER - T_BNTT_tam_tinh))
                        {
                            T_BNCCT_DUNG = T_BNCCT_tam_tinh - (T_NGUONKHAC_NUMBER - T_BNTT_tam_tinh);
                        }

                        if (T_BNCCT_tam_tinh <= (T_NGUONKHAC_NUMBER - T_BNTT_tam_tinh))
                        {
                            T_BNCCT_DUNG = 0;
                        }
                        // For any rate text other than "100", two overrides follow. The second one
                        // wins, leaving T_BNCCT_DUNG = expected insured amount − T_BHTT_tam_tinh.
                        // Example: expected 8000 and MUC_HUONG 80 give 8000 − 6400 = 1600.
                        if (TYLE_TT_BH != "100")
                        {
                            T_BNCCT_DUNG = THANH_TIEN_BV_NUMBER - THANH_TIEN_BH_DUNG;
                        }

                        // Thêm điều kiện cho trường hợp khi chi trả  = 0, không được chiết khấu vào BHYT chi trả
                        if (TYLE_TT_BH != "100")
                        {
                            T_BNCCT_DUNG = THANH_TIEN_BH_DUNG - T_BHTT_tam_tinh;
                        }

                        // Difference between expected and XML values. Both are parsed invariantly,
                        // and an empty T_BNCCT throws and ends the row.
                        decimal chenh = Convert.ToDecimal(T_BNCCT_DUNG, CultureInfo.InvariantCulture) - Convert.ToDecimal(T_BNCCT, CultureInfo.InvariantCulture);
                        // Math.Round on a decimal rounds to the nearest even integer, so a gap of
                        // 0.5 prints as "0" and passes, while 1.5 rounds to 2 and is flagged. An
                        // XML T_BNCCT of exactly "0" is never flagged, whatever the expected
                        // value.
                        if ((Math.Round(chenh).ToString() != "0" && T_BNCCT != "0"))
                        {


                            if (da_in_TT_thuoc == 0)
                            {
                                da_in_TT_thuoc = 1;
                            }
                            else
                            {
                                thong_tin_thuoc = "";
                            }
                            DS_Loi_XML02 = DS_Loi_XML02 + thong_tin_thuoc + xuong_dong_tab + " - T_BNCCT sai so với công thức tính [T_BNCCT XML= " + T_BNCCT + ", T_BNCCT đúng = " + Math.Round(T_BNCCT_DUNG, 2).ToString() + "] lệch = " + chenh.ToString();
                            so_loi_xml2++;
                        }

                        // NGAY_YL and NGAY_RA are both 12-digit yyyyMMddHHmm numbers, so comparing
                        // them as doubles orders them chronologically.
                        if (NGAY_YL != "")
                        {
                            double NGAY_YL_Double = double.Parse(NGAY_YL);

                            double NGAY_RA_Double = double.Parse(NGAY_RA);
                            if (NGAY_YL_Double > NGAY_RA_Double)
                            {
                                DS_Loi_XML02 = DS_Loi_XML02 + thong_tin_thuoc + xuong_dong_tab + " - Ngày y lệnh [" + HamDungChung.chuyen_doi_ngay(NGAY_YL) + "] lớn hơn ngày ra viện [" + HamDungChung.chuyen_doi_ngay(NGAY_RA) + "]";
                                so_loi_xml2++;
                            }
                        }


                        // A tab or space anywhere counts. The position suffix only names a leading
                        // or trailing space, so an inner space or a tab produces the message with
                        // no position.
                        if (!string.IsNullOrEmpty(TT_THAU) && (TT_THAU.Contains('\t') || TT_THAU.Contains(' ')))
                        {
                            if (TTThauCoKhoangTrang == "1")
                            {
                                string vitri = "";
                                bool co_o_dau = TT_THAU.StartsWith(" ");
                                bool co_o_cuoi = TT_THAU.EndsWith(" ");
                                if (co_o_dau && co_o_cuoi)
                                    vitri = " ở đầu và ở cuối";
                                else if (co_o_dau)
                                    vitri = " ở đầu";
                                else if (co_o_cuoi)
                                    vitri = " ở cuối";

                                if (da_in_TT_thuoc == 0)
                                    da_in_TT_thuoc = 1;
                                else
                                    thong_tin_thuoc = "";

                                DS_Loi_XML02 += thong_tin_thuoc + xuong_dong_tab +
                                                " - TT_THAU [" + TT_THAU + "] trên HIS có chứa khoảng trắng" + vitri;
                                so_loi_xml2++;
                            }
                        }

                        // Flags amounts with three or more characters after the first dot:
                        // "12.345" is flagged and "12.34" is not. A value with two dots is judged
                        // by the text between them.
                        try
                        {
                            if (THANH_TIEN_BV.IndexOf(".") != -1)
                            {
                                string[] arrListStr = THANH_TIEN_BV.Split('.');
                                if (arrListStr[1].Length >= 3)
                                {
                                    if (da_in_TT_thuoc == 0)
                                    {
                                        da_in_TT_thuoc = 1;
                                    }
                                    else
                                    {
                                        thong_tin_thuoc = "";
                                    }


                                    DS_Loi_XML02 = DS_Loi_XML02 + thong_tin_thuoc + xuong_dong_tab + " - THANH_TIEN_BV [" + THANH_TIEN_BV + "] sai định dạng";
                                    so_loi_xml2++;

                                }
                            }


                            if (THANH_TIEN_BH.IndexOf(".") != -1)
                            {
                                string[] arrListStr = THANH_TIEN_BH.Split('.');
                                if (arrListStr[1].Length >= 3)
                                {
                                    if (da_in_TT_thuoc == 0)
                                    {
                                        da_in_TT_thuoc = 1;
                                    }
                                    else
                                    {
                                        thong_tin_thuoc = "";
                                    }


                                    DS_Loi_XML02 = DS_Loi_XML02 + thong_tin_thuoc + xuong_dong_tab + " - THANH_TIEN_BH [" + THANH_TIEN_BH + "] sai định dạng";
                                    so_loi_xml2++;

                                }
                            }
                        }

                        catch (Exception ex)
                        {
                            Thong_bao("Kiem_Tra_XML_02: " + ex.Message + "\r\n" + ex.StackTrace, "Mã lỗi E1Y4G:");
                        }
                        // An empty MA_THUOC is an error. A non-empty code must contain at least
                        // one dot. Codes like "40.17" pass this test and are also exempt from the
                        // next two checks.
                        if (string.IsNullOrEmpty(MA_THUOC))
                        {
                            if (da_in_TT_thuoc == 0)
                            {
                                da_in_TT_thuoc = 1;
                            }
                            else
                            {
                                thong_tin_thuoc = "";
                            }

                            DS_Loi_XML02 = DS_Loi_XML02 + xuong_dong_tab + thong_tin_thuoc + " - Thuốc không có mã thuốc ($) Cổng GĐBH không nhận hồ sơ";
                            so_loi_xml2++;
                        }
                        else
                        {
                            if (MA_THUOC.IndexOf(".") == -1)
                            {
                                if (da_in_TT_thuoc == 0)
                                {
                                    da_in_TT_thuoc = 1;
                                }
                                else
                                {
                                    thong_tin_thuoc = "";
                                }
                                DS_Loi_XML02 = DS_Loi_XML02 + xuong_dong_tab + thong_tin_thuoc + " - Mã thuốc (" + MA_THUOC + ") không đúng định dạng($) Cổng GĐBH không nhận hồ sơ";
                                so_loi_xml2++;
                            }
                        }
                        // SO_DANG_KY is required except for code "40.17" and for group "7" rows,
                        // which the blood catalog check covers instead.
                        if (string.IsNullOrEmpty(SO_DANG_KY) && MA_THUOC != "40.17" && MA_NHOM != "7")
                        {
                            if (da_in_TT_thuoc == 0)
                            {
                                da_in_TT_thuoc = 1;
                            }
                            else
                            {
                                thong_tin_thuoc = "";
                            }
                            DS_Loi_XML02 = DS_Loi_XML02 + xuong_dong_tab + thong_tin_thuoc + " - SO_DANG_KY trống ($) Cổng GĐBH không nhận hồ sơ";
                            so_loi_xml2++;
                        }

                        // Group "4" rows need a TT_THAU, except code "40.17".
                        if (MA_NHOM == "4" && string.IsNullOrEmpty(TT_THAU) && MA_THUOC != "40.17")
                        {
                            if (da_in_TT_thuoc == 0)
                            {
                                da_in_TT_thuoc = 1;
                            }
                            else
                            {
                                thong_tin_thuoc = "";
                            }

                            DS_Loi_XML02 = DS_Loi_XML02 + xuong_dong_tab + thong_tin_thuoc + " -  TT_THAU trống ($) Cổng GĐBH không nhận hồ sơ";
                            so_loi_xml2++;
                        }

                        // Flags any non-empty HAM_LUONG when the unit is exactly "Gam". The
                        // comparison is case-sensitive.
                        if (DON_VI_TINH == "Gam" && HAM_LUONG != "")
                        {
                            DS_Loi_XML02 = DS_Loi_XML02 + xuong_dong_tab + "($) Thuốc [" + MA_THUOC + " - " + TEN_THUOC + " - " + TT_THAU + "] Hàm lượng [" + HAM_LUONG + "] không đúng";
                            so_loi_xml2++;
                        }
                        string SQL_THUOC = "SELECT * FROM DM_THUOC_AX WHERE MA_THUOC = @MA_THUOC AND TEN_THUOC = @TEN_THUOC AND  DON_VI_TINH = @DON_VI_TINH AND MA_DUONG_DUNG = @MA_DUONG_DUNG AND SO_DANG_KY = @SO_DANG_KY AND TT_THAU = @TT_THAU ";
                        try
                        {
                            // The mapping lookup runs only for group "4" rows that have both
                            // SO_DANG_KY and TT_THAU, and only when BAT_LOI_AX_THUOC is "1". All
                            // six columns must match exactly, and the XML DUONG_DUNG is compared
                            // with MA_DUONG_DUNG.
                            if (MA_NHOM == "4" && (!String.IsNullOrEmpty(SO_DANG_KY)) && (!String.IsNullOrEmpty(TT_THAU)) && (BAT_LOI_AX_THUOC == "1"))
                            {
                                SqlCommand cmd_thuoc = new SqlCommand(SQL_THUOC, Connection_130);
                                cmd_thuoc.Parameters.AddWithValue("@MA_THUOC", MA_THUOC);
                                cmd_thuoc.Parameters.AddWithValue("@TEN_THUOC", TEN_THUOC);
                                cmd_thuoc.Parameters.AddWithValue("@DON_VI_TINH", DON_VI_TINH);
                                cmd_thuoc.Parameters.AddWithValue("@MA_DUONG_DUNG", DUONG_DUNG);
                                cmd_thuoc.Parameters.AddWithValue("@SO_DANG_KY", SO_DANG_KY);
                                cmd_thuoc.Parameters.AddWithValue("@TT_THAU", TT_THAU);
                                // If the shared connection were still open, this Open would throw.
                                // The outer catch then reports E48050936 along with the query
                                // text.
                                Connection_130.Open();
                                try
                                {
                                    SqlDataReader dr = cmd_thuoc.ExecuteReader();
                                    if (!dr.Read())
                                    {

                                        save_loi_phan_mem("\r\n" + SQL_THUOC + "\r\n");
                                        DS_Loi_XML02 = DS_Loi_XML02 + xuong_dong_tab + "($) Thuốc [" + MA_THUOC + " - " + TEN_THUOC + " - " + TT_THAU + "] chưa ánh xạ";
                                        so_loi_xml2++;
                                    }
                                    else
                                    {




                                        // Only the first matching catalog row is read. Line
                                        // endings on both sides are turned into \n before
                                        // comparing, so CRLF and LF variants of the same strength
                                        // text count as equal.
                                        if (dr["HAM_LUONG"].ToString().Replace("\r\n", "\n").Replace("\r", "\n") != HAM_LUONG.Replace("\r\n", "\n").Replace("\r", "\n"))
                                        {
                                            DS_Loi_XML02 = DS_Loi_XML02 + xuong_dong_tab + "($) Thuốc [" + MA_THUOC + " - " + TEN_THUOC + " - " + TT_THAU + "] Hàm lượng [" + HAM_LUONG + "] không đúng [" + dr["HAM_LUONG"].ToString() + "]";
                                            so_loi_xml2++;
                                            save_loi_phan_mem(SQL_THUOC);
                                        }

                                        if (!String.IsNullOrEmpty(dr["MA_BENH_YEU_CAU"].ToString()))
                                        {
                                        }
                                        if (!String.IsNullOrEmpty(dr["MA_BENH_CAM"].ToString()))
                                        {
                                        }

                                    }
                                }
                                catch (Exception ex)
                                {
                                    save_loi_phan_mem("E55201702 " + ex.Message);
                                }
                                Connection_130.Close();

                            }
                        }
                        catch (Exception ex)
                        {
                            Thong_bao("Kiem_Tra_XML_02: " + ex.Message + "\r\n" + ex.StackTrace, "Mã lỗi E48050936 \r\n" + SQL_THUOC);
                        }



                        // kiểm tra ngày y lệnh lớn hơn ngày thực hiện y lệnh 
                        try
                        {
                            // Both dates are also parsed as exact yyyyMMddHHmm for display before
                            // the comparison. Any value of another length makes ParseExact throw,
                            // and the row gets E48050937 with no comparison.
                            if (!string.IsNullOrEmpty(NGAY_TH_YL))
                            {
                                double NGAY_YL_double = double.Parse(NGAY_YL);

                                double NGAY_TH_YL_double = double.Parse(NGAY_TH_YL);
                                string NGAY_TH_YL_Str = DateTime.ParseExact(NGAY_TH_YL, "yyyyMMddHHmm", CultureInfo.InvariantCulture).ToString("dd/MM/yyyy HH:mm");
                                string NGAY_YL_Str = DateTime.ParseExact(NGAY_YL, "yyyyMMddHHmm", CultureInfo.InvariantCulture).ToString("dd/MM/yyyy HH:mm");
                                if (NGAY_YL_double > NGAY_TH_YL_double)
                                {
                                    DS_Loi_XML02 = DS_Loi_XML02 + xuong_dong_tab + "STT " + STT + "($) Thuốc [" + MA_THUOC + " - " + TEN_THUOC + " - " + TT_THAU + "]   Ngày y lệnh [" + NGAY_YL_Str + "] lớn hơn ngày thực hiện y lệnh [" + NGAY_TH_YL_Str + "] Cổng GĐBH không nhận hồ sơ";
                                    so_loi_xml2++;
                                }

                            }
                        }
                        catch (Exception ex)
                        {
                            Thong_bao("Kiem_Tra_XML_02: " + ex.Message + "\r\nNGAY_YL [" + NGAY_YL + "]\r\nNGAY_TH_YL [" + NGAY_TH_YL + "]", "Mã lỗi E48050937");
                        }
                    }
                    catch (Exception ex)
                    {
                        Thong_bao(ex.Message + "\r\n" + ex.StackTrace, "Mã lỗi E1T4G:");
                    }
                }

                // kiểm tra ngày y lệnh dịch vụ ở XML2 nằm trong khung giờ bắt đầu, kết thúc khám ở XML3---

                if (CoTienKham > 0 && KeDonBangKetThucKham == "1")
                {
                    try
                    {
                        // A null or empty XML3 value throws here. That skips the whole block,
                        // including saving this record to Lich_kham_BS, and reports E583340.
                        double GioBatDauKham = double.Parse(NGAY_YL_XML3);

                        double GioKetThucKham = double.Parse(NGAY_KQ_XML3);
                        MA_BS_KHAM = MA_BAC_SI_XML3;

                        if (GioBatDauKham != 0)
                        {

                            // Exact equality of the earliest XML2 order time and the XML3 result
                            // time. If no NGAY_YL parsed, GioKeDonDauTien still holds its starting
                            // literal and this test does not match.
                            if (GioKeDonDauTien == GioKetThucKham)
                            {
                                DS_Loi_XML02 = DS_Loi_XML02 + xuong_dong_tab + "Giờ kê đơn bằng giờ kết thúc khám [" + HamDungChung.chuyen_doi_ngay(GioKeDonDauTien.ToString()) + "] (thời gian chẩn đoán bệnh = 0)";
                                so_loi_xml2++;
                            }

                            if (GioBatDauKham != 0)
                            {

                                // Another record (MA_LK differs) with the same doctor and an
                                // identical start time. The start time is sent as the double's
                                // text, which for a 12-digit whole number is those 12 digits. The
                                // MA_LK test in code repeats the SQL condition.
                                string SQL_BD_KHAM = "SELECT * FROM Lich_kham_BS ls JOIN DM_Nhan_Vien nv on nv.MACCHN = ls.ma_cchn WHERE MA_CCHN = @MA_CCHN AND ngaygiobdkham = @GioBatDauKham AND MA_LK <> @MA_LK";
                                Connection_130.Open();
                                try
                                {
                                    SqlCommand cmd_kt_bs = new SqlCommand(SQL_BD_KHAM, Connection_130);
                                    cmd_kt_bs.Parameters.AddWithValue("@MA_CCHN", MA_BS_KHAM ?? "");
                                    cmd_kt_bs.Parameters.AddWithValue("@GioBatDauKham", GioBatDauKham.ToString());
                                    cmd_kt_bs.Parameters.AddWithValue("@MA_LK", MA_LK);
                                    SqlDataAdapter da_kham = new SqlDataAdapter(cmd_kt_bs);
                                    DataTable dt_kham = new DataTable();
                                    da_kham.Fill(dt_kham);
                                    // Pauses 200 ms after the fill, as the other queries in this
                                    // class do.
                                    Thread.Sleep(200);

                                    int numberOfRecords = dt_kham.Rows.Count;
                                    if (numberOfRecords > 0)
                                    {
                                        foreach (DataRow dr_kham in dt_kham.Rows)
                                        {
                                            try
                                            {
                                                string HO_TEN = dr_kham["HO_TEN"].ToString();
                                                string HO_TEN_BN = dr_kham["HO_TEN_BN"].ToString();
                                                string MA_BN_TRUNG = dr_kham["MA_LK"].ToString();
                                                string MA_LOAI_KCB_TRUNG = dr_kham["MA_LOAI_KCB"].ToString();

                                                if (MA_BN_TRUNG != MA_LK)
                                                {
                                                    DS_Loi_XML02 = DS_Loi_XML02 + xuong_dong_tab + "BS: " + HO_TEN + " - có giờ bắt đầu khám [" + HamDungChung.chuyen_doi_ngay(GioBatDauKham.ToString()) + "] trùng giờ bắt đầu khám với BN: " + HO_TEN_BN + " - " + MA_BN_TRUNG + " (" + MA_LOAI_KCB_TRUNG + ")\r\n";
                                                    so_loi_xml2++;
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                save_loi_phan_mem("E4102604 - " + MA_LK + "\r\n" + ex.Message + "\r\nSQL=" + SQL_BD_KHAM + "\r\n Row = " + numberOfRecords.ToString() + "\r\n");
                                            }
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Thong_bao(ex.Message + "\r\n" + ex.StackTrace, "Mã lỗi E1T4G:");
                                }
                                Connection_130.Close();

                                //XML2 ngày y lệnh có thuộc phạm vi từ kê đơn đầu tiên đến kết thúc khám
                                if (MA_LOAI_KCB != "02")
                                {
                                    SQL_BD_KHAM = "SELECT * FROM Lich_kham_BS ls JOIN DM_Nhan_Vien nv ON nv.MACCHN = ls.ma_cchn WHERE MA_CCHN = @MA_CCHN AND ngaygiokedon <= @GioBatDauKham AND ngaygioktkham >= @GioBatDauKham AND MA_LK <> @MA_LK AND ls.MA_LOAI_KCB <> '02' AND ls.MA_LOAI_KCB <> '03'";
                                    Connection_130.Open();
                                    try
                                    {
                                        SqlCommand cmd_kt_bs = new SqlCommand(SQL_BD_KHAM, Connection_130);
                                        cmd_kt_bs.Parameters.AddWithValue("@MA_CCHN", MA_BS_KHAM ?? "");
                                        cmd_kt_bs.Parameters.AddWithValue("@GioBatDauKham", GioBatDauKham.ToString());
                                        cmd_kt_bs.Parameters.AddWithValue("@MA_LK", MA_LK);
                                        SqlDataAdapter da_kham = new SqlDataAdapter(cmd_kt_bs);
                                        DataTable dt_kham = new DataTable();
                                        da_kham.Fill(dt_kham);
                                        Thread.Sleep(200);

                                        int numberOfRecords = dt_kham.Rows.Count;
                                        if (numberOfRecords > 0)
                                        {
                                            foreach (DataRow dr_kham in dt_kham.Rows)
                                            {
                                                try
                                                {
                                                    string HO_TEN = dr_kham["HO_TEN"].ToString();
                                                    string HO_TEN_BN = dr_kham["HO_TEN_BN"].ToString();
                                                    string MA_BN_TRUNG = dr_kham["MA_LK"].ToString();
                                                    string GIO_KE_DON_BN_TRUNG = dr_kham["ngaygiokedon"].ToString();
                                                    string GIO_KT_KHAM_BN_TRUNG = dr_kham["ngaygioktkham"].ToString();
                                                    string MA_LOAI_KCB_TRUNG = dr_kham["MA_LOAI_KCB"].ToString();
                                                    DS_Loi_XML02 = DS_Loi_XML02 + xuong_dong_tab + "BS: " + HO_TEN + " - Thực hiện khám cho bệnh nhân lúc [" + HamDungChung.chuyen_doi_ngay(GioBatDauKham.ToString()) + "] " + xuong_dong_tab + "nằm trong khung giờ từ kê đơn [" + HamDungChung.chuyen_doi_ngay(GIO_KE_DON_BN_TRUNG) + "] đến kết thúc khám [" + HamDungChung.chuyen_doi_ngay(GIO_KT_KHAM_BN_TRUNG) + "] cho bệnh nhân " + HO_TEN_BN + " - " + MA_BN_TRUNG + " (" + MA_LOAI_KCB_TRUNG + ")\r\n";
                                                    so_loi_xml2++;
                                                }
                                                catch (Exception ex)
                                                {
                                                    save_loi_phan_mem("E4102602 - " + MA_LK + "\r\n" + ex.Message + "\r\nSQL=" + SQL_BD_KHAM + "\r\n Row = " + numberOfRecords.ToString() + "\r\n");
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        Thong_bao(ex.Message + "\r\n" + ex.StackTrace, "Mã lỗi E4102902 \r\n SQL = " + SQL_BD_KHAM);
                                    }
                                    Connection_130.Close();
                                }
                                // loại bỏ 02-KB
                                if (MA_LOAI_KCB != "02" && MA_LOAI_KCB != "04")
                                {
                                    // Matches when either this record's earliest prescription time
                                    // or its examination end time falls inside another record's
                                    // prescription-to-end window for the same doctor, excluding
                                    // type "03".
                                    SQL_BD_KHAM = "SELECT * FROM Lich_kham_BS ls JOIN DM_Nhan_Vien nv ON nv.MACCHN = ls.ma_cchn WHERE MA_CCHN = @MA_CCHN AND ((ngaygiokedon <= @GioKeDon AND ngaygioktkham >= @GioKeDon) OR (ngaygiokedon <= @GioKetThucKham AND ngaygioktkham >= @GioKetThucKham)) AND MA_LK <> @MA_LK AND ls.MA_LOAI_KCB <> '03'";
                                    Connection_130.Open();
                                    try
                                    {
                                        SqlCommand cmd_kt_bs = new SqlCommand(SQL_BD_KHAM, Connection_130);
                                        cmd_kt_bs.Parameters.AddWithValue("@MA_CCHN", MA_BS_KHAM ?? "");
                                        cmd_kt_bs.Parameters.AddWithValue("@GioKeDon", GioKeDonDauTien.ToString());
                                        cmd_kt_bs.Parameters.AddWithValue("@GioKetThucKham", GioKetThucKham.ToString());
                                        cmd_kt_bs.Parameters.AddWithValue("@MA_LK", MA_LK);
                                        SqlDataAdapter da_kham = new SqlDataAdapter(cmd_kt_bs);
                                        DataTable dt_kham = new DataTable();
                                        da_kham.Fill(dt_kham);
                                        Thread.Sleep(200);

                                        int numberOfRecords = dt_kham.Rows.Count;
                                        if (numberOfRecords > 0)
                                        {
                                            foreach (DataRow dr_kham in dt_kham.Rows)
                                            {
                                                try
                                                {
                                                    string HO_TEN = dr_kham["HO_TEN"].ToString();
                                                    string HO_TEN_BN = dr_kham["HO_TEN_BN"].ToString();
                                                    string MA_BN_TRUNG = dr_kham["MA_LK"].ToString();
                                                    string GIO_KE_DON_BN_TRUNG = dr_kham["ngaygiokedon"].ToString();
                                                    string GIO_KT_KHAM_BN_TRUNG = dr_kham["ngaygioktkham"].ToString();
                                                    string MA_LOAI_KCB_TRUNG = dr_kham["MA_LOAI_KCB"].ToString();
                                                    // A row is reported only when the prescription time
                                                    // precedes the end time and both share the first 8
                                                    // characters, the yyyyMMdd day. Windows that span
                                                    // two days are therefore never flagged here.
                                                    if (GioKeDonDauTien < GioKetThucKham)
                                                    {
                                                        if (GioKeDonDauTien.ToString().Substring(0, 8) == GioKetThucKham.ToString().Substring(0, 8))
                                                        {
                                                            DS_Loi_XML02 = DS_Loi_XML02 + xuong_dong_tab + "BS: " + HO_TEN + " - giờ từ kê đơn [" + HamDungChung.chuyen_doi_ngay(GioKeDonDauTien.ToString()) + "] đến kết thúc khám [" + HamDungChung.chuyen_doi_ngay(GioKetThucKham.ToString()) + "] cho bệnh nhân bệnh nhân " + xuong_dong_tab + "nằm trong khung giờ từ kê đơn [" + HamDungChung.chuyen_doi_ngay(GIO_KE_DON_BN_TRUNG) + "] đến kết thúc khám [" + HamDungChung.chuyen_doi_ngay(GIO_KT_KHAM_BN_TRUNG) + "] cho bệnh nhân: " + HO_TEN_BN + " - " + MA_BN_TRUNG + " (" + MA_LOAI_KCB_TRUNG + ")\r\n";
                                                            so_loi_xml2++;
                                                        }
                                                    }
                                                }
                                                catch (Exception ex)
                                                {
                                                    save_loi_phan_mem("E4102606 - " + MA_LK + "\r\n" + ex.Message + "\r\nSQL=" + SQL_BD_KHAM + "\r\n Row = " + numberOfRecords.ToString() + "\r\n");
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        Thong_bao(ex.Message + "\r\n" + ex.StackTrace, "Mã lỗi E4102903 \r\n SQL = " + SQL_BD_KHAM);
                                    }
                                    Connection_130.Close();
                                }
                            }
                            // lưu Lịch khám, Cận lam sàng vào bảng Lich_kham
                            string luu_lich_kham = " DELETE Lich_kham_BS WHERE MA_LK = @MA_LK INSERT INTO Lich_kham_BS(MA_LK,MA_CCHN,ngaygiobdkham,ngaygioktkham,ngaygiokedon,MA_LOAI_KCB, HO_TEN_BN) VALUES(@MA_LK, @MA_CCHN, @ngaygiobdkham, @ngaygioktkham, @ngaygiokedon, @MA_LOAI_KCB, @HO_TEN_BN)";

                            Connection_130.Open();
                            try
                            {
                                SqlCommand cmd_luu = new SqlCommand(luu_lich_kham, Connection_130);
                                cmd_luu.Parameters.AddWithValue("@MA_LK", MA_LK);
                                cmd_luu.Parameters.AddWithValue("@MA_CCHN", MA_BS_KHAM ?? "");
                                cmd_luu.Parameters.AddWithValue("@ngaygiobdkham", GioBatDauKham.ToString());
                                cmd_luu.Parameters.AddWithValue("@ngaygioktkham", GioKetThucKham.ToString());
                                cmd_luu.Parameters.AddWithValue("@ngaygiokedon", GioKeDonDauTien.ToString());
                                cmd_luu.Parameters.AddWithValue("@MA_LOAI_KCB", MA_LOAI_KCB);
                                cmd_luu.Parameters.AddWithValue("@HO_TEN_BN", this.HO_TEN_BN);
                                cmd_luu.ExecuteNonQuery();
                            }
                            catch (Exception ex)
                            {
                                HamDungChung.ShowE(ex.Message + "\r\n" + ex.StackTrace + " - E4102501");
                            }
                            Connection_130.Close();


                        }
                    }
                    catch (Exception ex)
                    {
                        Thong_bao(ex.Message + "\r\n" + ex.StackTrace, "Mã lỗi E583340:");
                    }
                }



                // An empty result is stored as "OK", so LOI "OK" together with SO_LOI 0 marks a
                // clean record.
                if (string.IsNullOrEmpty(DS_Loi_XML02))
                {
                    DS_Loi_XML02 = "OK";
                }

                // The file name uses the MA_LK of the last XML2 row. If the loop saw no rows, the
                // name is just "_XML2.txt".
                SaveLogger.Save_Log_XML_To_Temp(MA_LK_XML02 + "_XML2.txt", DS_Loi_XML02, so_loi_xml2);
                sql = "UPDATE Log_loi_XML SET LOI = @LOI,SO_LOI = @SO_LOI WHERE XML='2'";
                SqlCommand cmd_xml = new SqlCommand(sql, Connection_130);
                Connection_130.Open();
                try
                {
                    cmd_xml = new SqlCommand(sql, Connection_130);
                    cmd_xml.Parameters.AddWithValue("@LOI", DS_Loi_XML02);
                    cmd_xml.Parameters.AddWithValue("@SO_LOI", so_loi_xml2.ToString());
                    cmd_xml.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    Thong_bao(ex.Message + "\r\n" + ex.StackTrace, "Mã lỗi E1V4G:");
                }
                Connection_130.Close();




                // Stamps NGAY_KT on every TRANG_THAI_KIEM_TRA row with XML '2' and sets
                // Log_loi_XML to DONE. Both run in one batch, and the time is inlined as
                // yyyy-MM-dd HH:mm:ss text.
                sql = "UPDATE TRANG_THAI_KIEM_TRA SET NGAY_KT ='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "' WHERE XML='2' UPDATE Log_loi_XML SET TRANG_THAI = N'DONE' WHERE XML='2'";
                cmd_xml = new SqlCommand(sql, Connection_130);
                Connection_130.Open();
                try
                {
                    cmd_xml = new SqlCommand(sql, Connection_130);
                    cmd_xml.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    Thong_bao(ex.Message + "\r\n" + ex.StackTrace, "Mã lỗi E1KFG:");
                }
                Connection_130.Close();
                GuiTienDo("✅" + so_dong_xml02.ToString(), "XML2");


            }
            catch (Exception ex)
            {
                save_loi_phan_mem("E55201705 StackTrace = " + ex.StackTrace + "\r\n" + ex.Message);
            }
        }

        /// <summary>
        /// Maps the yyyyMMdd prefix to labels T2 to T7, or CN for Sunday (DayOfWeek 0). Input
        /// shorter than 8 characters or an invalid date throws. Callers search for the label inside
        /// THOIGIAN_TUAN with IndexOf.
        /// </summary>
        public static string Lay_thu_trong_tuan(string ngaythangnam)
        {
            int nam, thang, ngay;
            nam = int.Parse(ngaythangnam.Substring(0, 4));
            thang = int.Parse(ngaythangnam.Substring(4, 2));
            ngay = int.Parse(ngaythangnam.Substring(6, 2));
            DateTime d = new DateTime(nam, thang, ngay);
            int day = (int)d.DayOfWeek;
            string thu = "";
            if (day == 1)
            {
                thu = "T2";
            }
            if (day == 2)
            {
                thu = "T3";
            }
            if (day == 3)
            {
                thu = "T4";
            }
            if (day == 4)
            {
                thu = "T5";

            }
            if (day == 5)
            {
                thu = "T6";
            }
            if (day == 6)
            {
                thu = "T7";
            }
            if (day == 0)
            {
                thu = "CN";
            }
            return thu;
        }
        /// <summary>
        /// A blood item passes only if DM_MAU_CHE_PHAM has a row with the same code and name whose
        /// GIATOIDA or GIA_XML equals DON_GIA. DON_GIA is sent as the raw XML text. Open sits
        /// outside the try, so a connection failure propagates to the row catch.
        /// </summary>
        public void Kiem_Tra_Mau(string STT, string MA_MAU, string TEN_MAU, string NGAY_YL, string DON_GIA)
        {
            SqlConnection Connection_130 = new SqlConnection(connectionString_130);
            string SQL_MAU = "SELECT * FROM DM_MAU_CHE_PHAM WHERE MA = @MA AND TEN = @TEN AND (GIATOIDA = @DON_GIA OR GIA_XML = @DON_GIA)";

            Connection_130.Open();
            try
            {
                SqlCommand cmd_Mau = new SqlCommand(SQL_MAU, Connection_130);
                cmd_Mau.Parameters.AddWithValue("@MA", MA_MAU);
                cmd_Mau.Parameters.AddWithValue("@TEN", TEN_MAU);
                cmd_Mau.Parameters.AddWithValue("@DON_GIA", DON_GIA);
                SqlDataReader dr = cmd_Mau.ExecuteReader();
                if (!dr.Read())
                {
                    save_loi_phan_mem(SQL_MAU);
                    DS_Loi_XML02 = DS_Loi_XML02 + xuong_dong_tab + "STT " + STT + " Máu [Mã: " + MA_MAU + " - Tên: " + TEN_MAU + " - Giá = " + DON_GIA + "], ngày [" + HamDungChung.chuyen_doi_ngay(NGAY_YL) + "] không có trong danh mục";
                    so_loi_xml2++;
                }

            }
            catch (Exception ex)
            {
                save_loi_phan_mem("E541801\r\n" + ex.Message);
            }
            Connection_130.Close();
        }

        /// <summary>
        /// NGAY_YL shorter than 8 characters skips both checks. The first check flags the doctor
        /// when NGAY_XIN_NGHI contains the yyyyMMdd day anywhere in its text. A doctor with no
        /// DM_Nhan_Vien row produces no finding.
        /// </summary>
        public void Kiem_tra_nghi_lam(string STT, string MA_BAC_SI, string NGAY_YL, string TEN_THUOC)
        {
            SqlConnection Connection_130 = new SqlConnection(connectionString_130);
            if (NGAY_YL.Length < 8) return;
            string NGAY_YL_8 = NGAY_YL.Substring(0, 8);
            string SQL_BS = "SELECT * FROM DM_Nhan_Vien WHERE MACCHN = @MACCHN AND NGAY_XIN_NGHI LIKE '%' + @NGAY + '%'";

            Connection_130.Open();
            try
            {
                SqlCommand cmd_bs = new SqlCommand(SQL_BS, Connection_130);
                cmd_bs.Parameters.AddWithValue("@MACCHN", MA_BAC_SI);
                cmd_bs.Parameters.AddWithValue("@NGAY", NGAY_YL_8);
                SqlDataReader dr = cmd_bs.ExecuteReader();
                if (dr.Read())
                {

                    string TEN_BS = dr["HO_TEN"].ToString();

                    DS_Loi_XML02 = DS_Loi_XML02 + xuong_dong_tab + "STT " + STT + " Dịch vụ [" + TEN_THUOC + "], ngày [" + HamDungChung.chuyen_doi_ngay(NGAY_YL) + "] BS: " + TEN_BS + " chỉ định trong ngày nghỉ làm";
                    so_loi_xml2++;
                }

            }
            catch (Exception ex)
            {
                save_loi_phan_mem("E49121641\r\n" + ex.Message);
            }
            Connection_130.Close();
            // With the weekly check on, the weekday label must appear in THOIGIAN_TUAN. Example: a
            // NGAY_YL on a Wednesday gives "T4", and a THOIGIAN_TUAN of "T2,T3" lacks it, so the
            // row is flagged.
            if (Bat_loi_THOIGIAN_TUAN == "1")
            {
                SQL_BS = "SELECT * FROM DM_Nhan_Vien WHERE MACCHN = @MACCHN";

                Connection_130.Open();
                try
                {
                    SqlCommand cmd_bs = new SqlCommand(SQL_BS, Connection_130);
                    cmd_bs.Parameters.AddWithValue("@MACCHN", MA_BAC_SI);
                    SqlDataReader dr = cmd_bs.ExecuteReader();
                    if (dr.Read())
                    {

                        string TEN_BS = dr["HO_TEN"].ToString();
                        string THOIGIAN_TUAN = dr["THOIGIAN_TUAN"].ToString();
                        string thu = Lay_thu_trong_tuan(NGAY_YL.Substring(0, 8));
                        if ((THOIGIAN_TUAN.IndexOf(thu) == -1))
                        {
                            DS_Loi_XML02 = DS_Loi_XML02 + xuong_dong_tab + "STT " + STT + " Thuốc [" + TEN_THUOC + "], ngày [" + thu + " " + HamDungChung.chuyen_doi_ngay(NGAY_YL) + "] BS: " + TEN_BS + " chỉ định ngoài thời gian đăng ký (" + THOIGIAN_TUAN + ")";
                            so_loi_xml2++;
                        }
                    }

                }
                catch (Exception ex)
                {
                    save_loi_phan_mem("E49121601\r\n" + ex.Message);
                }
                Connection_130.Close();
            }
        }
        /// <summary>
        /// First flags an ordering person whose CHUCDANH_NN is not "1"; an unknown code is silent.
        /// Then, using the shared DATA_PTTT_DaLam table, it flags orders placed while the same
        /// person was recorded as performing a service for another record.
        /// </summary>
        public void BS_CHI_DINH_RAM(string STT, string NGAY_YL, string MA_CCHN, string MA_DICH_VU, string TEN_DICH_VU)
        {
            try
            {
                string sql = "SELECT * FROM DM_Nhan_Vien WHERE MACCHN = @MACCHN";
                using (SqlConnection connection = new SqlConnection(connectionString_130))
                {
                    SqlCommand cmd_bs = new SqlCommand(sql, connection);
                    cmd_bs.Parameters.AddWithValue("@MACCHN", MA_CCHN);
                    connection.Open();

                    try
                    {
                        SqlDataReader dr = cmd_bs.ExecuteReader();


                        if (dr.Read())
                        {

                            string CHUCDANH_NN = dr["CHUCDANH_NN"].ToString();
                            if (CHUCDANH_NN != "1")
                            {
                                DS_Loi_XML02 = DS_Loi_XML02 + xuong_dong_tab + "(" + STT + ") CB: " + LAY_TEN_BS(MA_CCHN) + " - " + MA_CCHN + " - Chỉ định thuốc [" + TEN_DICH_VU + "] cho bệnh nhân lúc [" + HamDungChung.chuyen_doi_ngay(NGAY_YL) + "] không phải là bác sĩ\r\n";
                                so_loi_xml2++;
                            }
                        }
                    }
                    catch (Exception ex) { save_loi_phan_mem("E55201706 " + ex.Message); }
                    connection.Close();
                }


            }
            catch (Exception ex)
            {
                save_loi_phan_mem("E4122301 - " + ex.Message);
            }

            try // cÓ sử dụng dt_PTTT_DaLam
            {
                using (SqlConnection connection_tuan_thu = new SqlConnection(connectionString_130))
                {
                    connection_tuan_thu.Open();
                    // An NGAY_YL that is not exactly yyyyMMddHHmm throws here and is reported
                    // through the outer catch as E4120521.
                    string nam = DateTime.ParseExact(NGAY_YL, "yyyyMMddHHmm", CultureInfo.InvariantCulture).ToString("yyyy");
                    string thang = DateTime.ParseExact(NGAY_YL, "yyyyMMddHHmm", CultureInfo.InvariantCulture).ToString("MM");
                    string TableName = "PTTT_Da_Lam_" + nam + "_" + thang;
                    string SQL_THU_HT = "";

                    try
                    {
                        // 📌 Chờ Thread 0 tải dữ liệu
                        int timeout = 5000;  // Timeout 5 giây
                        int sleepStep = 100;
                        int elapsed = 0;

                        // Polls every 100 ms for up to 5 seconds, blocking the caller. If the
                        // table is still null, the overlap check is skipped for this row with a
                        // log entry.
                        while (DuLieuDungChung.DATA_PTTT_DaLam == null && elapsed < timeout)
                        {
                            Thread.Sleep(sleepStep);
                            elapsed += sleepStep;
                        }

                        if (DuLieuDungChung.DATA_PTTT_DaLam == null)
                        {
                            save_loi_phan_mem("Không thể lấy dữ liệu từ dt_PTTT_DaLam, bỏ qua xử lý.");
                            return;
                        }

                        double Ngay_YL_2 = double.Parse(NGAY_YL);

                        if (DuLieuDungChung.DATA_PTTT_DaLam != null)
                        {
                            // 📌 Tạo DataView để lọc dữ liệu mà không ảnh hưởng đến `DuLieuDungChung.DATA_PTTT_DaLam`
                            DataView dv = new DataView(DuLieuDungChung.DATA_PTTT_DaLam);

                            if (dv != null)
                            {
                                // Filters rows where MA_CCHN appears anywhere in NGUOI_THUC_HIEN
                                // and the order time lies inclusively between NGAY_TH_YL and
                                // NGAY_KQ, both non-empty, excluding group "15". The values are
                                // interpolated into the filter text, not passed as parameters.
                                SQL_THU_HT = $"NGUOI_THUC_HIEN LIKE '%{MA_CCHN}%' AND '{Ngay_YL_2}' >= NGAY_TH_YL AND '{Ngay_YL_2}' <= NGAY_KQ AND NGAY_TH_YL <>'' AND NGAY_KQ <> '' AND MA_NHOM <> '15'";
                                dv.RowFilter = SQL_THU_HT;

                                // ✅ Kiểm tra TableName có hợp lệ không
                                if (dv.Table != null && dv.Table.Columns.Count > 0 && dv.Count > 0)
                                {
                                    DataTable dt_thu = null;
                                    // Locking on the instance serializes copying the filtered view
                                    // into dt_thu among callers that use the same checker object.
                                    lock (this)
                                    {
                                        if (dv != null && dv.Table != null && dv.Table.Columns.Count > 0 && dv.Table.Rows.Count > 0 && dv.Count > 0)
                                        {
                                            try
                                            {
                                                dt_thu = dv.ToTable();  // ✅ Tạo `DataTable` mới từ `DataView`
                                                dv.Dispose();
                                                dv = null;  // ✅ Giải phóng `DataView`

                                                if (dt_thu.Rows.Count > 0)
                                                {
                                                    foreach (DataRow dr_thu_ht in dt_thu.Rows)
                                                    {
                                                        try
                                                        {
                                                            string TEN_DV = dr_thu_ht["TEN_DICH_VU"].ToString();
                                                            string NGAY_TH_YL_DV = dr_thu_ht["NGAY_TH_YL"].ToString();
                                                            string NGAY_KQ_DV = dr_thu_ht["NGAY_KQ"].ToString();
                                                            string MA_LK_DV = dr_thu_ht["MA_LK"].ToString();
                                                            string MA_DICH_VU_DV = dr_thu_ht["MA_DICH_VU"].ToString();

                                                            // A performed service counts only if it belongs to
                                                            // another record and none of the exemptions apply:
                                                            // long-running flag "1", TOAN_THOI_GIAN "0", or
                                                            // PHAN_LOAI "5" or "1". The lookups return the
                                                            // service code itself when no row exists, so an
                                                            // uncatalogued code is never exempt.
                                                            if (LAY_THONG_TIN_DM_DICH_VU_SU_DUNG(MA_DICH_VU_DV, "LAM_DAI_NGAY") != "1" && TOAN_THOI_GIAN(MA_DICH_VU_DV) != "0" && LAY_PHAN_LOAI_DV(MA_DICH_VU_DV) != "5" && LAY_PHAN_LOAI_DV(MA_DICH_VU_DV) != "1" && MA_LK != MA_LK_DV)
                                                            {
                                                                DS_Loi_XML02 = DS_Loi_XML02 + xuong_dong_tab + "(" + STT + ") BS: " + LAY_TEN_BS(MA_CCHN) + " - Chỉ định [" + TEN_DICH_VU + "] cho bệnh nhân lúc [" + HamDungChung.chuyen_doi_ngay(NGAY_YL) + "] nằm trong khung giờ thực hiện dịch vụ " + xuong_dong_tab + "[" + TEN_DV + "] từ [" + HamDungChung.chuyen_doi_ngay(NGAY_TH_YL_DV) + "] đến [" + HamDungChung.chuyen_doi_ngay(NGAY_KQ_DV) + "] cho bệnh nhân " + MA_LK_DV + ") [" + LAY_PHAN_LOAI_DV(MA_DICH_VU_DV) + "]\r\n";
                                                                so_loi_xml2++;
                                                            }
                                                        }
                                                        catch (Exception ex)
                                                        {
                                                            save_loi_phan_mem("E4102602 - " + MA_LK + "\r\n" + ex.Message + "\r\nSQL=" + SQL_THU_HT + "\r\n Row = \r\n");
                                                        }
                                                    }
                                                }
                                            }
                                            catch (NullReferenceException) { }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        save_loi_phan_mem(ex.Message + "\r\n" + ex.StackTrace + " - Mã lỗi E4120523 \r\n SQL = " + SQL_THU_HT);

                    }
                }
            }
            catch (Exception ex)
            {
                Thong_bao(ex.Message + "\r\n" + ex.StackTrace, "Mã lỗi E4120521");
            }
        }
        /// <summary>
        /// Same two checks as BS_CHI_DINH_RAM, except the overlap comes from a direct query on the
        /// monthly table PTTT_Da_Lam_yyyy_MM. That query uses strict bounds, so an order exactly at
        /// NGAY_TH_YL or NGAY_KQ does not match.
        /// </summary>
        public void BS_CHI_DINH(string STT, string NGAY_YL, string MA_CCHN, string MA_DICH_VU, string TEN_DICH_VU)
        {
            try
            {
                string sql = "SELECT * FROM DM_Nhan_Vien WHERE MACCHN = @MACCHN";
                using (SqlConnection connection = new SqlConnection(connectionString_130))
                {
                    SqlCommand cmd_bs = new SqlCommand(sql, connection);
                    cmd_bs.Parameters.AddWithValue("@MACCHN", MA_CCHN);
                    connection.Open();

                    try
                    {
                        SqlDataReader dr = cmd_bs.ExecuteReader();
                        if (dr.Read())
                        {

                            string CHUCDANH_NN = dr["CHUCDANH_NN"].ToString();
                            if (CHUCDANH_NN != "1")
                            {
                                DS_Loi_XML02 = DS_Loi_XML02 + xuong_dong_tab + "(" + STT + ") CB: " + LAY_TEN_BS(MA_CCHN) + " - " + MA_CCHN + " - Chỉ định thuốc [" + TEN_DICH_VU + "] cho bệnh nhân lúc [" + HamDungChung.chuyen_doi_ngay(NGAY_YL) + "] không phải là bác sĩ\r\n";
                                so_loi_xml2++;
                            }
                        }
                    }
                    catch (Exception ex) { save_loi_phan_mem("E55201706 " + ex.Message); }
                    connection.Close();
                }


            }
            catch (Exception ex)
            {
                save_loi_phan_mem("E4122301 - " + ex.Message);
            }

            try
            {


                using (SqlConnection Connection_130 = new SqlConnection(connectionString_130))
                { 
                    Connection_130.Open();
                    string nam = DateTime.ParseExact(NGAY_YL, "yyyyMMddHHmm", CultureInfo.InvariantCulture).ToString("yyyy");
                    string thang = DateTime.ParseExact(NGAY_YL, "yyyyMMddHHmm", CultureInfo.InvariantCulture).ToString("MM");
                    // The table name is built from the parsed date, so it can only contain digits
                    // and the fixed prefix. A month without a table makes the query fail with
                    // E4120522.
                    string TableName = "PTTT_Da_Lam_" + nam + "_" + thang;
                    string sql = "SELECT * FROM " + TableName + " WHERE NGUOI_THUC_HIEN LIKE N'%' + @MACCHN + N'%' AND NGAY_TH_YL < @NGAY_YL AND NGAY_KQ > @NGAY_YL AND MA_NHOM <>'15'";
                    try
                    {
                        SqlCommand cmd_1 = new SqlCommand(sql, Connection_130);
                        cmd_1.Parameters.AddWithValue("@MACCHN", MA_CCHN);
                        cmd_1.Parameters.AddWithValue("@NGAY_YL", NGAY_YL);
                        SqlDataAdapter da_1 = new SqlDataAdapter(cmd_1);
                        DataTable dt_1 = new DataTable();
                        da_1.Fill(dt_1);
                        Thread.Sleep(200);

                        int numberOfRecords = dt_1.Rows.Count;
                        if (numberOfRecords > 0)
                        {
                            foreach (DataRow dr_1 in dt_1.Rows)
                            {
                                try
                                {
                                    string TEN_DV = dr_1["TEN_DICH_VU"].ToString();
                                    string NGAY_TH_YL_DV = dr_1["NGAY_TH_YL"].ToString();
                                    string NGAY_KQ_DV = dr_1["NGAY_KQ"].ToString();
                                    string MA_LK_DV = dr_1["MA_LK"].ToString();
                                    string MA_DICH_VU_DV = dr_1["MA_DICH_VU"].ToString();

                                    if (LAY_THONG_TIN_DM_DICH_VU_SU_DUNG(MA_DICH_VU_DV, "LAM_DAI_NGAY") != "1" && TOAN_THOI_GIAN(MA_DICH_VU_DV) != "0" && LAY_PHAN_LOAI_DV(MA_DICH_VU_DV) != "5" && LAY_PHAN_LOAI_DV(MA_DICH_VU_DV) != "1" && MA_LK != MA_LK_DV)
                                    {
                                        DS_Loi_XML02 = DS_Loi_XML02 + xuong_dong_tab + "(" + STT + ") BS: " + LAY_TEN_BS(MA_CCHN) + " - Chỉ định [" + TEN_DICH_VU + "] cho bệnh nhân lúc [" + HamDungChung.chuyen_doi_ngay(NGAY_YL) + "] nằm trong khung giờ thực hiện dịch vụ " + xuong_dong_tab + "[" + TEN_DV + "] từ [" + HamDungChung.chuyen_doi_ngay(NGAY_TH_YL_DV) + "] đến [" + HamDungChung.chuyen_doi_ngay(NGAY_KQ_DV) + "] cho bệnh nhân " + MA_LK_DV + ") [" + LAY_PHAN_LOAI_DV(MA_DICH_VU_DV) + "]\r\n";
                                        so_loi_xml2++;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    save_loi_phan_mem("E4102602 - " + MA_LK + "\r\n" + ex.Message + "\r\nSQL=" + sql + "\r\n Row = " + numberOfRecords.ToString() + "\r\n");
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Thong_bao(ex.Message, "Mã lỗi E4120522 \r\n SQL = " + sql);
                    }
                Connection_130.Close();
            }
            }
            catch (Exception ex)
            {
                Thong_bao(ex.Message, "Mã lỗi E4120521");
            }
        }

        /// <summary>
        /// Returns PHAN_LOAI from the first DS_DV_CHO_PHEP_TRUNG row for the code. When no row
        /// matches or the read fails, it returns the input code unchanged.
        /// </summary>
        public string LAY_PHAN_LOAI_DV(string MA_DV)
        {
            string sql_2 = "SELECT * FROM DS_DV_CHO_PHEP_TRUNG WHERE MA_DV = @MA_DV";
            SqlConnection Connection_130 = new SqlConnection(connectionString_130);

            SqlCommand cmd_2 = new SqlCommand(sql_2, Connection_130);
            cmd_2.Parameters.AddWithValue("@MA_DV", MA_DV);
            Connection_130.Open();

            try
            {
                SqlDataReader dr = cmd_2.ExecuteReader();
                if (dr.Read())
                {
                    MA_DV = dr["PHAN_LOAI"].ToString();

                }
            }
            catch (Exception er)
            {
                Thong_bao(er.Message + "\r\n" + er.StackTrace, "Mã lỗi E407282303: [" + sql_2 + "]");
            }
            Connection_130.Close();
            return MA_DV;
        }
        /// <summary>
        /// Returns the named column from the first DM_DICH_VU_SU_DUNG row. An unknown column name
        /// throws inside the try, raises notice E407282303 and returns the input code.
        /// </summary>
        public string LAY_THONG_TIN_DM_DICH_VU_SU_DUNG(string MA_DV, string cot_du_lieu)
        {
            string sql = "SELECT * FROM DM_DICH_VU_SU_DUNG WHERE MA_DV = @MA_DV";
            SqlConnection Connection_130 = new SqlConnection(connectionString_130);

            SqlCommand cmd = new SqlCommand(sql, Connection_130);
            cmd.Parameters.AddWithValue("@MA_DV", MA_DV);
            Connection_130.Open();

            try
            {
                SqlDataReader dr = cmd.ExecuteReader();
                if (dr.Read())
                {
                    MA_DV = dr[cot_du_lieu].ToString();

                }
            }
            catch (Exception er)
            {
                Thong_bao(er.Message + "\r\n" + er.StackTrace, "Mã lỗi E407282303: [" + sql + "]");
            }
            Connection_130.Close();
            return MA_DV;
        }
        /// <summary>
        /// Returns SO_NGUOI_THUC_HIEN from DS_DV_CHO_PHEP_TRUNG, or the input code when no row is
        /// found.
        /// </summary>
        public string LAY_SO_LUONG_CB_LAM_DV(string MA_DV)
        {
            string sql = "SELECT * FROM DS_DV_CHO_PHEP_TRUNG WHERE MA_DV = @MA_DV";
            SqlConnection Connection_130 = new SqlConnection(connectionString_130);

            SqlCommand cmd = new SqlCommand(sql, Connection_130);
            cmd.Parameters.AddWithValue("@MA_DV", MA_DV);
            Connection_130.Open();

            try
            {
                SqlDataReader dr = cmd.ExecuteReader();
                if (dr.Read())
                {
                    MA_DV = dr["SO_NGUOI_THUC_HIEN"].ToString();

                }
            }
            catch (Exception er)
            {
                Thong_bao(er.Message + "\r\n" + er.StackTrace, "Mã lỗi E407282303: [" + sql + "]");
            }
            Connection_130.Close();
            return MA_DV;
        }
        /// <summary>
        /// Returns THOI_GIAN_LAM from DS_DV_CHO_PHEP_TRUNG, or the input code when no row is found.
        /// </summary>
        public string LAY_THOI_GIAN_LAM_DV(string MA_DV)
        {
            string sql_3 = "SELECT * FROM DS_DV_CHO_PHEP_TRUNG WHERE MA_DV = @MA_DV";
            SqlConnection Connection_130 = new SqlConnection(connectionString_130);

            SqlCommand cmd_3 = new SqlCommand(sql_3, Connection_130);
            cmd_3.Parameters.AddWithValue("@MA_DV", MA_DV);
            Connection_130.Open();

            try
            {
                SqlDataReader dr = cmd_3.ExecuteReader();
                if (dr.Read())
                {
                    MA_DV = dr["THOI_GIAN_LAM"].ToString();

                }
            }
            catch (Exception er)
            {
                Thong_bao(er.Message + "\r\n" + er.StackTrace, "Mã lỗi E407282303: [" + sql_3 + "]");
            }
            Connection_130.Close();
            return MA_DV;
        }
        /// <summary>
        /// Returns TOAN_THOI_GIAN from DS_DV_CHO_PHEP_TRUNG. The fallback of returning the input
        /// code means a missing row never equals "0".
        /// </summary>
        public string TOAN_THOI_GIAN(string MA_DV)
        {
            string sql = "SELECT * FROM DS_DV_CHO_PHEP_TRUNG WHERE MA_DV = @MA_DV";
            SqlConnection Connection_130 = new SqlConnection(connectionString_130);

            SqlCommand cmd = new SqlCommand(sql, Connection_130);
            cmd.Parameters.AddWithValue("@MA_DV", MA_DV);
            Connection_130.Open();

            try
            {
                SqlDataReader dr = cmd.ExecuteReader();
                if (dr.Read())
                {
                    MA_DV = dr["TOAN_THOI_GIAN"].ToString();

                }
            }
            catch (Exception er)
            {
                Thong_bao(er.Message + "\r\n" + er.StackTrace, "Mã lỗi E407282303: [" + sql + "]");
            }
            Connection_130.Close();
            return MA_DV;
        }
        /// <summary>
        /// Returns HO_TEN, or an empty string when the code is unknown or the read fails.
        /// </summary>
        public string LAY_TEN_BS(string MA_CCHN)
        {
            string TEN_BS = "";
            string sql = "SELECT * FROM DM_Nhan_Vien WHERE MACCHN = @MACCHN";
            SqlConnection Connection_130 = new SqlConnection(connectionString_130);

            SqlCommand cmd_3 = new SqlCommand(sql, Connection_130);
            cmd_3.Parameters.AddWithValue("@MACCHN", MA_CCHN);
            Connection_130.Open();

            try
            {
                SqlDataReader dr = cmd_3.ExecuteReader();
                if (dr.Read())
                {
                    TEN_BS = dr["HO_TEN"].ToString();

                }
            }
            catch (Exception er)
            {
                Thong_bao(er.Message + "\r\n" + er.StackTrace, "Mã lỗi E407282303: [" + sql + "]");
            }
            Connection_130.Close();
            return TEN_BS;
        }
       
        /// <summary>
        /// Records one attendance row per person, day and shift, then refreshes its service count.
        /// It runs for every XML2 row, so repeated rows on the same shift only redo the count.
        /// </summary>
        public void luu_cham_cong(string ma_cchn, string ngay_gio)
        {

            if (co_cham_cong == "1")
            {
                SqlConnection Connection_130 = new SqlConnection(connectionString_130);

                string hoten = "";
                string doi_tuong = "";
                string thoigian_tuan = "";
                if (co_cham_cong == "1")
                {
                    string sql_bs = "SELECT HO_TEN,CHUCDANH_NN, THOIGIAN_TUAN FROM DM_Nhan_Vien WHERE MACCHN = @MACCHN";
                    SqlCommand cmd_bs = new SqlCommand(sql_bs, Connection_130);
                    cmd_bs.Parameters.AddWithValue("@MACCHN", ma_cchn);

                    Connection_130.Open();
                    try
                    {
                        SqlDataReader dr_bs = cmd_bs.ExecuteReader();
                        if (dr_bs.Read())
                        {
                            hoten = dr_bs[0].ToString();
                            doi_tuong = dr_bs[1].ToString();
                            thoigian_tuan = dr_bs[2].ToString();
                        }
                    }
                    catch (Exception ex)
                    {
                        AutoClosingMessageBox.Show(ex.Message + "\r\n" + ex.StackTrace, "Có lỗi khi kiem_tra_cchn", 2000);
                        save_loi_phan_mem("\r\n Có lỗi khi kiem_tra_cchn" + sql_bs + " - " + ex.Message);
                    }
                    Connection_130.Close();
                }

                // Not guarded: an ngay_gio that is not exactly yyyyMMddHHmm throws to the caller,
                // which in Kiem_tra_XML2 ends that row's checks.
                DateTime d = DateTime.ParseExact(ngay_gio, "yyyyMMddHHmm", CultureInfo.InvariantCulture);

                int GioKeDon = int.Parse(d.ToString("HH"));
                int day = (int)d.DayOfWeek;
                // Here the labels are "2" to "7" and "CN", not the "T2" style, so IndexOf also
                // finds them inside THOIGIAN_TUAN values written as "T4". An empty THOIGIAN_TUAN
                // gives -1 and marks ngoai_gio as 1.
                string thu = "";
                if (day == 0)
                {
                    thu = "CN";
                }
                if (day == 1)
                {
                    thu = "2";
                }
                if (day == 2)
                {
                    thu = "3";
                }
                if (day == 3)
                {
                    thu = "4";
                }
                if (day == 4)
                {
                    thu = "5";
                }
                if (day == 5)
                {
                    thu = "6";
                }
                if (day == 6)
                {
                    thu = "7";
                }
                int ngoai_gio = 0;
                int so_ngay_trong_tuan = thoigian_tuan.IndexOf(thu);
                if (so_ngay_trong_tuan == -1)
                {
                    ngoai_gio = 1;
                }

                string ngay = d.ToString("dd/MM/yyyy");
                string ngay_2 = d.ToString("dd");
                string thang = d.ToString("MM");
                string nam = d.ToString("yyyy");
                string ca = "";
                string start_time_ds = "";
                string end_time_ds = "";
                string thoi_gian_ds = "";
                string TableName2 = "PTTT_Da_Lam_" + nam + "_" + thang;

                // Hours 0 to 12 map to shift "S" (07:00 to 11:00) and hours 13 to 23 to shift "C"
                // (13:00 to 17:00), both recorded as 4 hours. Example: an order at 12:45 has hour
                // 12 and goes to "S".
                if (GioKeDon <= 12)
                {
                    ca = "S";
                    start_time_ds = d.ToString("yyyy-MM-dd ") + "07:00";
                    end_time_ds = d.ToString("yyyy-MM-dd ") + "11:00";
                    thoi_gian_ds = "4";
                }
                if (GioKeDon > 12)
                {
                    ca = "C";
                    start_time_ds = d.ToString("yyyy-MM-dd ") + "13:00";
                    end_time_ds = d.ToString("yyyy-MM-dd ") + "17:00";
                    thoi_gian_ds = "4";
                }


                string insert_string = "INSERT INTO CHAM_CONG (manv, hoten, calam, giobd, giokt, thoigian, doituong, thu, ngay, thang, nam,ngoai_gio) ";



                string insert_value = "VALUES(@manv, @hoten, @calam, @giobd, @giokt, @thoigian, @doituong, @thu, @ngay, @thang, @nam, @ngoai_gio)";
                string insert_cham_cong = insert_string + insert_value;

                // Checks first, so only the first XML2 row for a person, day and shift inserts
                // into CHAM_CONG.
                int da_co_cham_cong = 0;
                string select_cham_cong = "SELECT * FROM CHAM_CONG WHERE manv = @manv AND ngay = @ngay AND thang = @thang AND nam = @nam AND calam = @calam";
                Connection_130.Open();
                try
                {
                    SqlCommand cmd_3 = new SqlCommand(select_cham_cong, Connection_130);
                    cmd_3.Parameters.AddWithValue("@manv", ma_cchn);
                    cmd_3.Parameters.AddWithValue("@ngay", ngay_2);
                    cmd_3.Parameters.AddWithValue("@thang", thang);
                    cmd_3.Parameters.AddWithValue("@nam", nam);
                    cmd_3.Parameters.AddWithValue("@calam", ca);
                    SqlDataReader dr_3 = cmd_3.ExecuteReader();
                    if (dr_3.Read())
                    {
                        da_co_cham_cong = 1;

                    }
                }
                catch (Exception ex)
                {
                    save_loi_phan_mem(insert_cham_cong + "\r\nLỗi lưu chấm công: E541602" + ex.Message);
                }
                Connection_130.Close();

                if (da_co_cham_cong == 0)
                {
                    Connection_130.Open();
                    try
                    {
                        SqlCommand command_1 = new SqlCommand(insert_cham_cong, Connection_130);
                        command_1.Parameters.AddWithValue("@manv", ma_cchn);
                        command_1.Parameters.AddWithValue("@hoten", hoten);
                        command_1.Parameters.AddWithValue("@calam", ca);
                        command_1.Parameters.AddWithValue("@giobd", start_time_ds);
                        command_1.Parameters.AddWithValue("@giokt", end_time_ds);
                        command_1.Parameters.AddWithValue("@thoigian", thoi_gian_ds);
                        command_1.Parameters.AddWithValue("@doituong", doi_tuong);
                        command_1.Parameters.AddWithValue("@thu", thu);
                        command_1.Parameters.AddWithValue("@ngay", ngay_2);
                        command_1.Parameters.AddWithValue("@thang", thang);
                        command_1.Parameters.AddWithValue("@nam", nam);
                        command_1.Parameters.AddWithValue("@ngoai_gio", ngoai_gio.ToString());
                        command_1.ExecuteNonQuery();

                    }
                    catch (Exception ex)
                    {
                        save_loi_phan_mem(insert_cham_cong + "\r\n" + ex.Message);

                        HamDungChung.ShowE(ex.Message + "\r\n" + ex.StackTrace + " - Lỗi lưu chấm công E2004");
                    }
                    Connection_130.Close();
                }




                // đưếm ca
                string ca_th = "";
                // Counts the person's rows for that day and shift in the month's PTTT_Da_Lam
                // table, matching ngay_th as dd/MM/yyyy text. If the query fails, ca_th stays ""
                // and the following update writes an empty tong_so_dv.
                string sql_cong_ca = "SELECT COUNT (*) soca FROM " + TableName2 + " WHERE ma_cchn = @ma_cchn AND ngay_th = @ngay_th AND ca_th = @ca_th";
                Connection_130.Open();
                try
                {
                    SqlCommand cmd = new SqlCommand(sql_cong_ca, Connection_130);
                    cmd.Parameters.AddWithValue("@ma_cchn", ma_cchn);
                    cmd.Parameters.AddWithValue("@ngay_th", ngay);
                    cmd.Parameters.AddWithValue("@ca_th", ca);
                    SqlDataReader dr = cmd.ExecuteReader();

                    if (dr.Read())
                    {
                        ca_th = dr[0].ToString();

                    }
                }
                catch (Exception ex)
                {
                    save_loi_phan_mem("Lỗi đếm ca: " + sql_cong_ca + "\r\n" + ex.Message);
                    HamDungChung.ShowE(ex.Message + "\r\n" + ex.StackTrace + " - Lỗi đếm ca: " + sql_cong_ca);
                }
                Connection_130.Close();

                Connection_130.Open();
                try
                {
                    string update_string = "UPDATE CHAM_CONG SET tong_so_dv = @tong_so_dv WHERE manv = @manv AND ngay = @ngay AND thang = @thang AND nam = @nam AND calam = @calam";
                    SqlCommand cmd_3 = new SqlCommand(update_string, Connection_130);
                    cmd_3.Parameters.AddWithValue("@tong_so_dv", ca_th);
                    cmd_3.Parameters.AddWithValue("@manv", ma_cchn);
                    cmd_3.Parameters.AddWithValue("@ngay", ngay_2);
                    cmd_3.Parameters.AddWithValue("@thang", thang);
                    cmd_3.Parameters.AddWithValue("@nam", nam);
                    cmd_3.Parameters.AddWithValue("@calam", ca);
                    SqlDataReader dr_3 = cmd_3.ExecuteReader();
                }
                catch (Exception ex)
                {
                    HamDungChung.ShowE(ex.Message + "\r\n" + ex.StackTrace + " - Lỗi ghi ca");
                }
                Connection_130.Close();
            }
        }
        /// <summary>
        /// Lets DataSet.ReadXml infer tables from XML2 and keeps the CHI_TIET_THUOC table in
        /// dtXML2. When that table is absent, an error is shown and dtXML2 keeps its previous
        /// value.
        /// </summary>
        private void NapDuLieuXML2()
        {
            DataSet ds = new DataSet();
            ds.ReadXml(filePath_xml2);
            if (ds.Tables.Contains("CHI_TIET_THUOC"))
            {
                dtXML2 = ds.Tables["CHI_TIET_THUOC"];
            }
            else
            {
                HamDungChung.ShowE("Không tìm thấy bảng CHI_TIET_THUOC trong file XML2 " + MA_HS);
            }
        }
        private void NapDuLieuXML3()
        {
            try
            {
                if (!File.Exists(filePath_xml3))
                {
                    return;
                }

                XDocument doc = XDocument.Load(filePath_xml3);

                // Picks the group "13" row with the smallest non-empty NGAY_YL. The values are
                // compared as strings, which for fixed-width yyyyMMddHHmm text is chronological
                // order.
                var chiTiet = doc.Descendants("CHI_TIET_DVKT")
                    .Where(x => x.Element("MA_NHOM")?.Value.Trim() == "13") // Chỉ lọc MA_NHOM = 13
                    .Select(x => new
                    {
                        NGAY_YL3 = x.Element("NGAY_YL")?.Value.Trim(),
                        NGAY_KQ3 = x.Element("NGAY_KQ")?.Value.Trim(),
                        MA_BAC_SI3 = x.Element("MA_BAC_SI")?.Value.Trim()
                    })
                    .Where(x => !string.IsNullOrEmpty(x.NGAY_YL3)) // Lọc giá trị NULL hoặc rỗng
                    .OrderBy(x => x.NGAY_YL3) // Sắp xếp tăng dần
                    .FirstOrDefault(); // Lấy giá trị nhỏ nhất

                // Gán giá trị vào biến toàn cục
                if (chiTiet != null)
                {
                    NGAY_YL_XML3 = chiTiet.NGAY_YL3;
                    NGAY_KQ_XML3 = chiTiet.NGAY_KQ3;
                    MA_BAC_SI_XML3 = chiTiet.MA_BAC_SI3;

                    // Kiểm tra giá trị rỗng
                    List<string> emptyFields = new List<string>();
                    if (string.IsNullOrWhiteSpace(NGAY_YL_XML3)) emptyFields.Add("NGAY_YL");
                    if (string.IsNullOrWhiteSpace(NGAY_KQ_XML3)) emptyFields.Add("NGAY_KQ");
                    if (string.IsNullOrWhiteSpace(MA_BAC_SI_XML3)) emptyFields.Add("MA_BAC_SI");

                    // A blank NGAY_KQ or MA_BAC_SI is only warned about here. The values are still
                    // stored, and a blank NGAY_KQ later makes the post-loop parse fail.
                    if (emptyFields.Count > 0)
                    {
                        HamDungChung.ShowE("Cảnh báo: Trường sau bị rỗng: " + string.Join(", ", emptyFields));
                    }

                }
            }
            catch (Exception ex)
            {
                HamDungChung.ShowE("Lỗi: " + ex.Message + "\r\n" + ex.StackTrace);
            }
        }
        /// <summary>
        /// Carries (text, kind) pairs. The kinds sent here are "Done_XML" with "XML2_1" or
        /// "XML2_0", "XML2" for row progress, and "STOP" for a missing file or an MA_LK mismatch.
        /// </summary>
        public event Action<string, string> BaoCaoTienDo;
        /// <summary>
        /// With no subscribers the null-conditional call does nothing, so progress reporting never
        /// throws.
        /// </summary>
        private void GuiTienDo(string dong, string loai) => BaoCaoTienDo?.Invoke(dong, loai);     // IN thông tin 
        private void cbo_phien_ban_his_SelectedIndexChanged(object sender, EventArgs e)
        {

        }
    }

}
