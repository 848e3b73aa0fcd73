/*
 * Checks the detail rows of one record's XML3 file (CHI_TIET_DVKT) against that record's XML1
 * summary (TONG_HOP) and against settings and mapping tables in SQL Server, collecting readable
 * error text. Run fills in the connection string, the record code and the two Temp_XML paths, then
 * CHAY_KIEM_TRA calls XML_LOAD. XML_LOAD loads the CAUHINH flags, writes a status row, loads both
 * files (NapDuLieuXML3), and then runs ChaySongSong. ChaySongSong starts several check methods as
 * parallel tasks and waits for all of them. Those tasks write into shared string and counter
 * fields, which are merged into DS_Loi_XML3 after the wait and then logged.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace ObsaVio
{
    partial class XML_03_CHECKER
    {
        /// <summary>
        /// Set by the constructor, then replaced in Run by HamDungChung.GetConnectionString().
        /// Every SQL call in this class uses this value.
        /// </summary>
        private string connectionString_130;
        /// <summary>
        /// Directory that holds the executing assembly.
        /// </summary>
        private string Folder_Path = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);

        /// <summary>
        /// Holds the second constructor argument.
        /// </summary>
        private string MA_NHOM_XML;
        private string MA_HS = "";
        private string className = "";
        /// <summary>
        /// Final error text for XML3. Unmapped supplies are added here directly, and ChaySongSong
        /// appends the per-category buffers after the tasks finish. It becomes "OK" when nothing
        /// was found.
        /// </summary>
        private string DS_Loi_XML3 = "";
        /// <summary>
        /// A CRLF followed by six spaces. It is put in front of every error entry, so each entry
        /// starts on its own indented line.
        /// </summary>
        private string xuong_dong_tab = "\r\n      ";
        /// <summary>
        /// This flag and the ones below are filled by load_setting from CAUHINH rows with the same
        /// name. A flag stays an empty string if its row is absent. For example, the supply mapping
        /// lookup runs only when BAT_LOI_AX_VATTU is exactly "1".
        /// </summary>
        private string BAT_LOI_PVCM_XML3 = "";
        private string BAT_LOI_AX_VATTU = "";
        private string BAT_LOI_AX_DICHVU = "";
        private string KIEM_TRA_AX_CCHN = "";
        private string KIEM_TRA_THUC_HIEN_KET_QUA = "";
        private string BAT_LOI_TRUNG_GIO = "";
        private string BAT_LOI_DV_BN_DONG_THOI = "";
        private string CHO_PHEP_DE_GIO = "";
        private string BAT_LOI_GIUONG_GHEP = "";
        private string BAT_LOI_MA_MAY_TRONG = "";
        private string CHI_BAT_TRUNG_THEO_NHOM = "";
        private string Bat_loi_THOIGIAN_TUAN = "";
        private string MA_CSKCB = "";
        private string RA_VIEN_7_8_GIO = "";
        private string NGAY_TH_YL_GIUONG = "";
        private string Ngay_Ap_Gia_Dich_Vu = "";
        private string COT_TEN_DICH_VU = "";
        private string COT_GIA_DICH_VU = "";
        private string BAT_TRUNG_MAY_LAM = "";
        private string co_cham_cong = "1";

        //==============================
        private System.Data.DataTable dtXML3;
        /// <summary>
        /// Line count of the XML3 file from SaveLogger.DemSoDongXML. It drives the countdown
        /// progress messages and the final progress message.
        /// </summary>
        private int So_dong_xml3 = 0;
        private string filePath_xml3 = "";
        private string filePath_xml1 = "";
        /// <summary>
        /// Bed-day mismatch messages built in the second phase of Kiem_tra_XML3_VT. They are
        /// appended last when DS_Loi_XML3 is merged.
        /// </summary>
        private string Nhap_sai_ngay_giuong = "";
        /// <summary>
        /// Admission and discharge stamps from XML1. The bed-day check parses them as yyyyMMddHHmm.
        /// </summary>
        private string NGAY_VAO_XML01 = "";
        private string NGAY_RA_XML01 = "";
        /// <summary>
        /// Numeric yyyyMMdd part and HHmm part of the discharge stamp, split in NapDuLieuXML3.
        /// </summary>
        private double NGAY_RV_NUM = 0;
        private int GIO_RV_NUM = 0;
        private string MA_LOAI_KCB_XML01 = "";
        private string KET_QUA_DTRI = "";
        private string MA_LOAI_RV = "";
        private string HO_TEN_BN = "";
        private string NGAY_SINH_BN = "";
        private string ma_dv_kham = ""; // lấy mã dv khám đầu tiên
        private string stt_kham = ""; // lấy stt dv khám đầu tiên
        private string MA_LK_XML01 = "";
        private HttpClient httpClient = new HttpClient();
        /// <summary>
        /// Counts every error found; each failed check adds one.
        /// </summary>
        private int so_loi_xml3 = 0;
        /// <summary>
        /// Record key of the XML3 row most recently read by the supply loop. The bed-day check
        /// passes it to ChayLaiHoSo.
        /// </summary>
        private string MA_LK = "";
        /// <summary>
        /// Per-category error buffers written by the check tasks and merged in ChaySongSong.
        /// luu_pttt and luu_giuong hold SQL text that is executed as one batch after all tasks
        /// finish.
        /// </summary>
        private string loi_vat_tu = "";
        private string luu_pttt = "";
        private string luu_giuong = "";
        private string loi_dich_vu = "";
        /// <summary>
        /// Raised by Run with the message and stack trace when setup throws before the checks
        /// start.
        /// </summary>
        public event Action<string> BaoLoi;
        /// <summary>
        /// Only stores its arguments; Run later replaces the connection string.
        /// </summary>
        public XML_03_CHECKER(string connect, string manhom)
        {
            connectionString_130 = connect;
            MA_NHOM_XML = manhom;
        }

        /// <summary>
        /// The XML paths are relative, so they resolve against the process's current directory.
        /// CHAY_KIEM_TRA is async void, so anything it throws after its first await is handled in
        /// its own catch, not in this one.
        /// </summary>
        public void Run()
        {
            try
            {
                connectionString_130 = HamDungChung.GetConnectionString();
                MA_HS = HamDungChung.DocMaHoSo();
                filePath_xml3 = "Temp_XML\\" + MA_HS + "_XML3.xml";
                filePath_xml1 = "Temp_XML\\" + MA_HS + "_XML1.xml";
                CHAY_KIEM_TRA();
            }
            catch (Exception ex)
            {
                BaoLoi?.Invoke("Lỗi: " + ex.Message + "\r\n" + ex.StackTrace);
            }
        }

        public static void NhanLenh(string lenh)
        {
            if (lenh == "return")
            {
            }
        }
        /// <summary>
        /// Prefixes the MA_LK read from XML1 and writes the line through SaveLogger under
        /// className. Because the method is async void, callers continue without waiting for the
        /// write.
        /// </summary>
        public async void save_loi_phan_mem(string log)
        {
            var logger = new SaveLogger(AppDomain.CurrentDomain.BaseDirectory, className);
            logger.SaveLoiPhanMem("MA_LK = " + await HamDungChung.LayDuLieu_XML1("MA_LK") + " - " + log,this,"XML_03_CHECKER");
        }

        /// <summary>
        /// Forwards to HamDungChung.ThongBao with this class's name. Callers pass an error-code
        /// label as the second argument.
        /// </summary>
        public void Thong_bao(string noi_dung, string XML)
        {
            HamDungChung.ThongBao(noi_dung, "XML_03_CHECKER", XML);
        }

        /// <summary>
        /// className is set first so that later log entries carry the runtime type name. MA_LK is
        /// awaited from XML1 before XML_LOAD runs the rest synchronously.
        /// </summary>
        public async void CHAY_KIEM_TRA()
        {
            className = GetType().Name;
            try
            {
               MA_LK_XML01 =await HamDungChung.LayDuLieu_XML1("MA_LK");
                XML_LOAD();
            }
            catch (Exception ex)
            {
                save_loi_phan_mem("Lỗi chạy kiểm tra XML3: " + ex.Message+"\r\n"+ex.StackTrace);
            }

        }
        /// <summary>
        /// Reads every CAUHINH row. The name is trimmed but the value is not, and unknown names are
        /// ignored. If a name appears twice, the later row wins. On failure, the error is logged
        /// and any flags not yet read stay empty, which turns their checks off.
        /// </summary>
        public void load_setting()
        {
            string sql = "SELECT * FROM CAUHINH";
            try
            {
                using (SqlConnection conn = new SqlConnection(connectionString_130))
                {
                    using (SqlCommand cmd = new SqlCommand(sql, conn))
                    {
                        conn.Open();

                        using (SqlDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                string ten_cau_hinh = reader["ten_cau_hinh"].ToString().Trim();
                                string cau_hinh = reader["cau_hinh"].ToString();
                                switch (ten_cau_hinh)
                                {
                                    case "BAT_LOI_PVCM_XML3":
                                        BAT_LOI_PVCM_XML3 = cau_hinh;
                                        break;
                                    case "BAT_LOI_AX_VATTU":
                                        BAT_LOI_AX_VATTU = cau_hinh;
                                        break;
                                    case "BAT_LOI_AX_DICHVU":
                                        BAT_LOI_AX_DICHVU = cau_hinh;
                                        break;
                                    case "KIEM_TRA_THUC_HIEN_KET_QUA":
                                        KIEM_TRA_THUC_HIEN_KET_QUA = cau_hinh;
                                        break;
                                    case "KIEM_TRA_AX_CCHN":
                                        KIEM_TRA_AX_CCHN = cau_hinh;
                                        break;
                                    case "BAT_LOI_TRUNG_GIO":
                                        BAT_LOI_TRUNG_GIO = cau_hinh;
                                        break;
                                    case "BAT_LOI_DV_BN_DONG_THOI":
                                        BAT_LOI_DV_BN_DONG_THOI = cau_hinh;
                                        break;
                                    case "CHO_PHEP_DE_GIO":
                                        CHO_PHEP_DE_GIO = cau_hinh;
                                        break;
                                    case "BAT_LOI_GIUONG_GHEP":
                                        BAT_LOI_GIUONG_GHEP = cau_hinh;
                                        break;
                                    case "BAT_LOI_MA_MAY_TRONG":
                                        BAT_LOI_MA_MAY_TRONG = cau_hinh;
                                        break;
                                    case "CHI_BAT_TRUNG_THEO_NHOM":
                                        CHI_BAT_TRUNG_THEO_NHOM = cau_hinh;
                                        break;
                                    case "Bat_loi_THOIGIAN_TUAN":
                                        Bat_loi_THOIGIAN_TUAN = cau_hinh;
                                        break;
                                    case "RA_VIEN_7_8_GIO":
                                        RA_VIEN_7_8_GIO = cau_hinh;
                                        break;
                                    case "NGAY_TH_YL_GIUONG":
                                        NGAY_TH_YL_GIUONG = cau_hinh;
                                        break;
                                    case "Ngay_Ap_Gia_Dich_Vu":
                                        Ngay_Ap_Gia_Dich_Vu = cau_hinh;
                                        break;
                                    case "COT_TEN_DICH_VU":
                                        COT_TEN_DICH_VU = cau_hinh;
                                        break;
                                    case "COT_GIA_DICH_VU":
                                        COT_GIA_DICH_VU = cau_hinh;
                                        break;
                                    case "BAT_TRUNG_MAY_LAM":
                                        BAT_TRUNG_MAY_LAM = cau_hinh;
                                        break;


                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                save_loi_phan_mem("E55201850 " + ex.Message + "\r\n" + ex.StackTrace);
            }
        }

        /// <summary>
        /// Builds a one-row table from the child elements of the first TONG_HOP element, with every
        /// column typed as string and every value trimmed. Without a TONG_HOP element it returns a
        /// table with no rows. If loading fails, it sends a STOP progress message and returns
        /// whatever was built, so callers check Rows.Count.
        /// </summary>
        public System.Data.DataTable DocXML01(string filePath)
        {
            System.Data.DataTable dt = new System.Data.DataTable("TONG_HOP");

            try
            {
                var doc = System.Xml.Linq.XDocument.Load(filePath);
                var tongHop = doc.Descendants("TONG_HOP").FirstOrDefault();

                if (tongHop != null)
                {
                    foreach (var element in tongHop.Elements())
                    {
                        string columnName = element.Name.LocalName;
                        // A repeated child name would make Columns.Add throw; here the repeat
                        // reuses the column and its later value overwrites the earlier one.
                        if (!dt.Columns.Contains(columnName))
                        {
                            dt.Columns.Add(columnName, typeof(string));
                        }
                    }
                    var row = dt.NewRow();
                    foreach (var element in tongHop.Elements())
                    {
                        row[element.Name.LocalName] = element.Value.Trim();
                    }
                    dt.Rows.Add(row);
                }
            }
            catch (Exception)
            {
                GuiTienDo("Lỗi khi đọc XML01", "STOP");
            }
            return dt;
        }

        /// <summary>
        /// Order matters: settings are loaded first because the checks read the flags, and the
        /// status row is written before any file work. The final XML3_0 message is skipped only
        /// when loading fails or the outer catch fires.
        /// </summary>
        public void XML_LOAD()
        {
            load_setting();
            try
            {
                // ghi lại trạng thái
                using (SqlConnection conn = new SqlConnection(connectionString_130))
                {
                    conn.Open();
                    // One batch inserts the start-time row and switches the XML 3 log entry to
                    // CHECKER.
                    string sql = @"
                        INSERT INTO TRANG_THAI_KIEM_TRA (XML, Thread, NGAY_BD) 
                        VALUES ('3', 'XML03', @NgayBD);
                        UPDATE Log_loi_XML SET TRANG_THAI = 'CHECKER' WHERE XML = '3';
                    ";
                    using (SqlCommand cmd = new SqlCommand(sql, conn))
                    {
                        cmd.Parameters.AddWithValue("@NgayBD", DateTime.Now);
                        int rows = cmd.ExecuteNonQuery();                       
                    }
                }
                // If there is no XML3 file for this record, the log entry is marked DONE with LOI
                // = 'OK' and no checks run.
                if (System.IO.File.Exists(filePath_xml3))
                {
                    GuiTienDo("XML3_1", "Done_XML");
                    try
                    {
                        string xmlRaw = System.IO.File.ReadAllText(filePath_xml3);
                        NapDuLieuXML3();
                    }
                    catch (Exception ex)
                    {
                        // A loading failure is reported with its code, a TachXML progress message
                        // is sent, and the method returns before the checks and before XML3_0.
                        Thong_bao(ex.Message + "\r\n" + ex.StackTrace, "Mã lỗi E52111501");
                        GuiTienDo("XML3", "TachXML");
                        return;
                    }
                    try
                    {
                        // Check failures have their own catch, so the XML3_0 progress message
                        // still goes out after them.
                        ChaySongSong();
                    }
                    catch (Exception ex)
                    {
                        Thong_bao(ex.Message + "\r\n" + ex.StackTrace, "Mã lỗi E52111502");
                    }
                }
                else
                {
                    string sql = "UPDATE Log_loi_XML SET TRANG_THAI = N'DONE', LOI = 'OK' WHERE XML = '3'";
                    HamDungChung.ExecuteSqlCommand(connectionString_130, sql, "XML_03_CHECKER", "XML_LOAD", "E:\\Project\\ElveDor - Class\\ElveDor\\XML_03_CHECKER.cs", 286);
                }                
                GuiTienDo("XML3_0", "Done_XML");
            }
            catch (Exception ex)
            {
                Thong_bao("Lỗi tổng: " + ex.Message + "\r\n" + ex.StackTrace, "Mã lỗi E461501");
            }
        }

        /// <summary>
        /// Reads the file as UTF-8 and lets DataSet infer the schema. If the CHI_TIET_DVKT table is
        /// missing, it shows an error but still goes on to read XML1, and dtXML3 keeps its earlier
        /// value.
        /// </summary>
        private void NapDuLieuXML3()
        {
            string xmlRaw = File.ReadAllText(filePath_xml3, Encoding.UTF8);

            // 5. Nạp vào DataSet
            DataSet ds = new DataSet();
            using (StringReader reader = new StringReader(xmlRaw))
            {
                ds.ReadXml(reader);
            }

            // 6. Gán vào dtXML3
            if (ds.Tables.Contains("CHI_TIET_DVKT"))
            {
                dtXML3 = ds.Tables["CHI_TIET_DVKT"];
            }
            else
            {
                HamDungChung.ShowE("Không tìm thấy bảng CHI_TIET_DVKT trong file XML3.", 318, "NapDuLieuXML3", "E:\\Project\\ElveDor - Class\\ElveDor\\XML_03_CHECKER.cs");
            }
            DataTable dtXml1 = DocXML01(filePath_xml1);
            if(dtXml1.Rows.Count> 0)
            {
                DataRow row = dtXml1.Rows[0];
                NGAY_VAO_XML01 = row["NGAY_VAO"].ToString();
                NGAY_RA_XML01 = row["NGAY_RA"].ToString();
                // Needs at least eight digits. A short or non-numeric NGAY_RA throws, and XML_LOAD
                // reports that as a loading failure. A 12-character stamp splits into its yyyyMMdd
                // number and its HHmm value.
                NGAY_RV_NUM = double.Parse(NGAY_RA_XML01.Substring(0, 8));
                GIO_RV_NUM = int.Parse(NGAY_RA_XML01.Substring(8));
                MA_CSKCB = row["MA_CSKCB"].ToString();
                HO_TEN_BN = row["HO_TEN"].ToString();
                MA_LOAI_KCB_XML01 = row["MA_LOAI_KCB"].ToString();
                KET_QUA_DTRI = row["KET_QUA_DTRI"].ToString();
                MA_LOAI_RV = row["MA_LOAI_RV"].ToString();
                NGAY_SINH_BN = row["NGAY_SINH"].ToString();
            }

            // Called after the XML1 fields are set.
            HamDungChung.TachVaLuuTheoNhom();
        }


        /// <summary>
        /// Counts lines, decides whether the supply check is needed, runs the checks in parallel,
        /// and blocks until they finish. Only then does it merge the buffers, run the stored SQL
        /// and log the result.
        /// </summary>
        public void ChaySongSong()
        {
            try
            {
                SaveLogger logger = new SaveLogger(AppDomain.CurrentDomain.BaseDirectory, "XML03");
                So_dong_xml3 = logger.DemSoDongXML(filePath_xml3);
            }
            catch (Exception ex)
            {
                save_loi_phan_mem("E55201830 - Lỗi đếm dòng XML3 " + ex.Message + "\r\n" + ex.StackTrace);
            }

            int checkCount = 0;
            if (System.IO.File.Exists(filePath_xml3))
            {
                // Counts rows whose MA_NHOM child is exactly "10". A row without that child casts
                // to null and is not counted.
                var doc = System.Xml.Linq.XDocument.Load(filePath_xml3);
                checkCount = doc.Descendants("CHI_TIET_DVKT").Count(x => (string)x.Element("MA_NHOM") == "10");
            }
            // Kiem_tra_XML3_VT holds both the group 10 supply checks and the bed-day check for
            // MA_LOAI_KCB "03". It is started only if one of those can apply.
            if (checkCount > 0 || MA_LOAI_KCB_XML01 == "03")
            {
                Task task_1 = Task.Run(() => Kiem_tra_XML3_DV_1());
                Task task_vt = Task.Run(() => Kiem_tra_XML3_VT());
                Task task2_3 = Task.Run(() => Kiem_tra_XML3_DV_2_3_8_12_13_14_15_16());
                Task task_18 = Task.Run(() => Kiem_tra_XML3_DV_18());
                // Wait blocks the calling thread. An exception escaping a task comes out as an
                // AggregateException and is reported by XML_LOAD with E52111502.
                Task.WhenAll(task_1, task_vt, task2_3,task_18).Wait();
            }
            else
            {
                Task task_1 = Task.Run(() => Kiem_tra_XML3_DV_1());
                Task task2_3 = Task.Run(() => Kiem_tra_XML3_DV_2_3_8_12_13_14_15_16());
                Task task_18 = Task.Run(() => Kiem_tra_XML3_DV_18());
                Task.WhenAll(task_1, task2_3, task_18).Wait();
            }

            string sql;

            // Merge order is direct entries first, then supplies, services and bed-day messages.
            // This runs only after every task has stopped writing.
            DS_Loi_XML3 = DS_Loi_XML3+ loi_vat_tu+ loi_dich_vu + Nhap_sai_ngay_giuong;

            // Clears the shared control command once all loops are done. The supply loop breaks
            // when it reads STOP.
            HamDungChung.LenhDieuKhien.Lenh_XML3 = "";

            if (DS_Loi_XML3 == "")
                DS_Loi_XML3 = "OK";

            // Both fragments are SQL text gathered by the tasks; an empty result means there is
            // nothing to run.
            sql = luu_pttt + luu_giuong;

            if (sql != "")
            {
                HamDungChung.ExecuteSqlCommand(connectionString_130, sql, "XML_03_CHECKER", "ChaySongSong", "E:\\Project\\ElveDor - Class\\ElveDor\\XML_03_CHECKER.cs", 403);
            }

            // Called after DS_Loi_XML3 is final, so it sees either "OK" or the full text.
            luu_log_loi();
            GuiTienDo("✅" + So_dong_xml3.ToString(), "XML3");
            
        }

        /// <summary>
        /// Runs in two phases. First come per-row checks on MA_NHOM "10" rows: prescriber, work-day
        /// and prescribing checks, order date against admission, bid info format and, optionally,
        /// the mapping lookup. Then, for MA_LOAI_KCB "03", bed-days billed are compared with
        /// bed-days allowed. Nothing runs when the XML1 file is missing.
        /// </summary>
        public void Kiem_tra_XML3_VT()
        {
            string filePath = $"Temp_XML\\\\{MA_HS}_XML3.xml";
            int ROW = 0;
            if (System.IO.File.Exists(filePath_xml1))
            {
                try
                {
                    if (!System.IO.File.Exists(filePath))
                    {
                        HamDungChung.ShowE("Không tìm thấy file " + filePath + " - E583101", 438, "Kiem_tra_XML3_VT", "E:\\Project\\ElveDor - Class\\ElveDor\\XML_03_CHECKER.cs");
                        return;
                    }

                    var doc = System.Xml.Linq.XDocument.Load(filePath);
                    var chiTietDVKTList = doc.Descendants("CHI_TIET_DVKT");
                    foreach (var item in chiTietDVKTList)
                    {
                        // Progress counts down from the line count. With So_dong_xml3 = 120, the
                        // third row sends "D118".
                        string data_gui = "D" + (So_dong_xml3-ROW).ToString();
                        GuiTienDo(data_gui, "XML3");
                        ROW++;

                        int ht = 0;
                        string s_sqlVT = "";


                        string STT = "";
                        try
                        {
                            // STOP only ends the row loop; the bed-day phase below still runs.
                            if (HamDungChung.LenhDieuKhien.Lenh_XML3 == "STOP") 
                                break;

                            // Each missing element becomes "" through ??, so the comparisons below
                            // never see null.
                            STT = (string)item.Element("STT") ?? "";
                            string MA_LK = (string)item.Element("MA_LK") ?? "";
                            this.MA_LK = MA_LK;
                            string MA_DICH_VU = (string)item.Element("MA_DICH_VU") ?? "";
                            string MA_PTTT_QT = (string)item.Element("MA_PTTT_QT") ?? "";
                            string MA_VAT_TU = (string)item.Element("MA_VAT_TU") ?? "";
                            string MA_NHOM = (string)item.Element("MA_NHOM") ?? "";
                            string TEN_NHOM = (string)item.Element("TEN_NHOM") ?? "";
                            string GOI_VTYT = (string)item.Element("GOI_VTYT") ?? "";
                            string TEN_VAT_TU = (string)item.Element("TEN_VAT_TU") ?? "";
                            string TEN_DICH_VU = (string)item.Element("TEN_DICH_VU") ?? "";
                            string MA_XANG_DAU = (string)item.Element("MA_XANG_DAU") ?? "";
                            string DON_VI_TINH = (string)item.Element("DON_VI_TINH") ?? "";
                            string PHAM_VI = (string)item.Element("PHAM_VI") ?? "";
                            string SO_LUONG = (string)item.Element("SO_LUONG") ?? "";
                            string DON_GIA_BV = (string)item.Element("DON_GIA_BV") ?? "";
                            string DON_GIA_BH = (string)item.Element("DON_GIA_BH") ?? "";
                            string TT_THAU = (string)item.Element("TT_THAU") ?? "";
                            string TYLE_TT_DV = (string)item.Element("TYLE_TT_DV") ?? "";
                            string TYLE_TT_BH = (string)item.Element("TYLE_TT_BH") ?? "";
                            string THANH_TIEN_BV = (string)item.Element("THANH_TIEN_BV") ?? "";
                            string THANH_TIEN_BH = (string)item.Element("THANH_TIEN_BH") ?? "";
                            string T_TRANTT = (string)item.Element("T_TRANTT") ?? "";
                            string MUC_HUONG = (string)item.Element("MUC_HUONG") ?? "";
                            string T_NGUONKHAC_NSNN = (string)item.Element("T_NGUONKHAC_NSNN") ?? "";
                            string T_NGUONKHAC_VTNN = (string)item.Element("T_NGUONKHAC_VTNN") ?? "";
                            string T_NGUONKHAC_VTTN = (string)item.Element("T_NGUONKHAC_VTTN") ?? "";
                            string T_NGUONKHAC_CL = (string)item.Element("T_NGUONKHAC_CL") ?? "";
                            string T_NGUONKHAC = (string)item.Element("T_NGUONKHAC") ?? "";
                            string T_BNTT = (string)item.Element("T_BNTT") ?? "";
                            string T_BNCCT = (string)item.Element("T_BNCCT") ?? "";
                            string T_BHTT = (string)item.Element("T_BHTT") ?? "";
                            string MA_KHOA = (string)item.Element("MA_KHOA") ?? "";
                            string MA_GIUONG = (string)item.Element("MA_GIUONG") ?? "";
                            string MA_BAC_SI = (string)item.Element("MA_BAC_SI") ?? "";
                            string NGUOI_THUC_HIEN = (string)item.Element("NGUOI_THUC_HIEN") ?? "";
                            string MA_BENH = (string)item.Element("MA_BENH") ?? "";
                            string MA_BENH_YHCT = (string)item.Element("MA_BENH_YHCT") ?? "";
                            string NGAY_YL = (string)item.Element("NGAY_YL") ?? "";
                            string NGAY_TH_YL = (string)item.Element("NGAY_TH_YL") ?? "";
                            string NGAY_KQ = (string)item.Element("NGAY_KQ") ?? "";
                            string MA_PTTT = (string)item.Element("MA_PTTT") ?? "";
                            string VET_THUONG_TP = (string)item.Element("VET_THUONG_TP") ?? "";
                            string PP_VO_CAM = (string)item.Element("PP_VO_CAM") ?? "";
                            string VI_TRI_TH_DVKT = (string)item.Element("VI_TRI_TH_DVKT") ?? "";
                            string MA_MAY = (string)item.Element("MA_MAY") ?? "";
                            string MA_HIEU_SP = (string)item.Element("MA_HIEU_SP") ?? "";
                            string TAI_SU_DUNG = (string)item.Element("TAI_SU_DUNG") ?? "";

                            try
                            {
                                if (MA_NHOM == "10")
                                {
                                    if (NGAY_TH_YL != "")
                                    {
                                        // The prescriber check runs only when an execution time
                                        // exists. int.Parse throws on an empty STT; the inner
                                        // catch reports it and skips the remaining checks for that
                                        // row.
                                        Kiem_Tra_CCHN(MA_DICH_VU, MA_BAC_SI, TEN_DICH_VU, int.Parse(STT), "BS chỉ định", STT, NGAY_TH_YL, MA_NHOM);
                                    }
                                    Kiem_tra_nghi_lam(STT, NGUOI_THUC_HIEN, MA_BAC_SI, NGAY_YL, NGAY_TH_YL, MA_DICH_VU, TEN_DICH_VU, TEN_VAT_TU);
                                    BS_CHI_DINH(STT, NGAY_YL, MA_BAC_SI, MA_DICH_VU, TEN_DICH_VU, TEN_VAT_TU, MA_NHOM);
                                    // Both values are 12-digit yyyyMMddHHmm stamps, so numeric
                                    // order equals time order. An empty NGAY_YL throws and skips
                                    // the rest of the row.
                                    if (double.Parse(NGAY_YL) < double.Parse(NGAY_VAO_XML01))
                                    {
                                        loi_vat_tu += xuong_dong_tab + "STT " + STT + " [" + TEN_VAT_TU + "]  Ngày y lệnh trước ngày vào";
                                        so_loi_xml3++;
                                    }

                                    // An empty bid info gives one error. A non-empty value must
                                    // contain ";202" or it gets a format error, and only values
                                    // that pass go on to the lookup.
                                    if (TT_THAU == "")
                                    {
                                        loi_vat_tu += xuong_dong_tab + "STT " + STT + " [" + TEN_VAT_TU + "]" + "  Thông tin thầu trống.";
                                        so_loi_xml3++;
                                    }
                                    if (TT_THAU != "" && TT_THAU.IndexOf(";202") == -1)
                                    {
                                        loi_vat_tu += xuong_dong_tab + "STT " + STT + " [" + TEN_VAT_TU + "]" + " Thông tin thầu [" + TT_THAU + "] sai định dạng.";
                                        so_loi_xml3++;
                                    }
                                    else if (TT_THAU != "")
                                    {
                                        // Opens one connection per matching row, only when the
                                        // flag is "1".
                                        if (BAT_LOI_AX_VATTU == "1")
                                        {
                                            // A row matches only if code, name, unit and bid info
                                            // all match and either the hospital price or the
                                            // insurance price matches.
                                            string sql = "SELECT * FROM DM_VAT_TU_AX WHERE MA_VAT_TU = @MaVatTu AND TEN_VAT_TU = @TenVatTu" +
                                                " AND DON_VI_TINH = @DonViTinh AND TT_THAU = @TtThau AND (DON_GIA = @DonGia OR DON_GIA_BH = @DonGiaBh)";
                                            using (SqlConnection conn = new SqlConnection(connectionString_130))
                                            {
                                                conn.Open();
                                                try
                                                {


                                                    SqlCommand cmd = new SqlCommand(sql, conn);
                                                    cmd.Parameters.AddWithValue("@MaVatTu", MA_VAT_TU);
                                                    cmd.Parameters.AddWithValue("@TenVatTu", TEN_VAT_TU);
                                                    cmd.Parameters.AddWithValue("@DonViTinh", DON_VI_TINH);
                                                    // Replaces the look-alike Latin capital Eth with
                                                    // Vietnamese D-stroke, so both spellings compare
                                                    // against the stored form.
                                                    cmd.Parameters.AddWithValue("@TtThau", TT_THAU.Replace("Ð", "Đ"));
                                                    cmd.Parameters.AddWithValue("@DonGia", DON_GIA_BV);
                                                    cmd.Parameters.AddWithValue("@DonGiaBh", DON_GIA_BH);
                                                    SqlDataReader dr = cmd.ExecuteReader();

                                                    // When no mapping row is found, the query text goes
                                                    // to the software log and the error goes straight
                                                    // into DS_Loi_XML3 rather than loi_vat_tu.
                                                    if (!dr.Read())
                                                    {
                                                        save_loi_phan_mem(sql);
                                                        DS_Loi_XML3 += xuong_dong_tab + "STT " + STT + " Vật tư [" + MA_VAT_TU + " - " + TEN_VAT_TU + " - " + TT_THAU + "] chưa ánh xạ";
                                                        so_loi_xml3++;
                                                    }
                                                }
                                                catch (Exception ex)
                                                {
                                                    Thong_bao(MA_LK + " - ROW=" + STT + " - " + ex.Message + "\r\n" + ex.StackTrace, "Mã lỗi E55201833:" + STT);
                                                }

                                            }
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                Thong_bao(MA_LK + " - ROW=" + STT + " - " + ex.Message + "\r\n" + ex.StackTrace, "Mã lỗi E407072201:" + STT);
                            }


                        }
                        catch (Exception ex)
                        {
                            Thong_bao("StackTrace: " + ex.StackTrace + "\r\n" + MA_LK + " - STT = " + STT + " - ROW = " + ROW + ht + "\r\n" + s_sqlVT + " - " + ex.Message + "\r\n" + ex.StackTrace, "Mã lỗi E4120520");
                        }
                    }
                }
                catch (Exception ex)
                {
                    save_loi_phan_mem("Mã lỗi E55201832: " + ex.Message + "\r\n" + ex.StackTrace);
                }


                // Reads the file again into a DataSet. If the table or the MA_NHOM column is
                // missing, it logs and returns before any bed-day comparison.
                if (MA_LOAI_KCB_XML01 == "03")
                {
                    try
                    {
                        double tongSoLuongGiuong = 0;
                        System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo("vi-VN");
                        string dsSTT = "";
                        DataTable dt = null;

                        try
                        {
                            DataSet dss = new DataSet();
                            dss.ReadXml(filePath);

                            if (dss.Tables.Contains("CHI_TIET_DVKT"))
                            {
                                dt = dss.Tables["CHI_TIET_DVKT"];
                            }
                            else
                            {
                                HamDungChung.ShowE("Không tìm thấy bảng dữ liệu CHI_TIET_DVKT trong XML", 607, "Kiem_tra_XML3_VT", "E:\\Project\\ElveDor - Class\\ElveDor\\XML_03_CHECKER.cs");
                                return;
                            }
                        }
                        catch (Exception ex)
                        {
                            save_loi_phan_mem("Lỗi đọc file xml3.xml: " + ex.Message + "\r\n" + ex.StackTrace);
                            return;
                        }

                        if (dt.Columns.Contains("MA_NHOM"))
                        {
                            try
                            {
                                // Collects the non-empty STT values of group 15 rows into a
                                // comma-separated list.
                                DataRow[] foundRows = dt.Select("MA_NHOM = '15'");
                                List<string> sttList = new List<string>();

                                foreach (DataRow row in foundRows)
                                {
                                    string stt = row["STT"]?.ToString()?.Trim();
                                    if (!string.IsNullOrEmpty(stt))
                                    {
                                        sttList.Add(stt);
                                    }
                                }

                                dsSTT = string.Join(",", sttList);
                            }
                            catch (Exception ex)
                            {
                                save_loi_phan_mem($"Lỗi đọc XML03 (lấy STT): {ex.Message}\r\n{ex.StackTrace} \r\n Số dòng XML3 = {ROW}");
                            }


                            try
                            {
                                // Adds up SO_LUONG over group 15 rows. A dot is turned into a
                                // comma and parsed with vi-VN, where the comma is the decimal
                                // separator, so "1.5" gives 1.5. Values that fail to parse are
                                // skipped.
                                DataRow[] foundRows = dt.Select("MA_NHOM = '15'");
                                foreach (DataRow row in foundRows)
                                {
                                    string soLuongStr = row["SO_LUONG"]?.ToString()?.Trim();
                                    if (!string.IsNullOrEmpty(soLuongStr))
                                    {
                                        soLuongStr = soLuongStr.Replace(".", ",");
                                        if (double.TryParse(soLuongStr, System.Globalization.NumberStyles.Any, culture, out double so))
                                        {
                                            tongSoLuongGiuong += so;
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                save_loi_phan_mem($"Lỗi đọc XML03 (tính giường): {ex.Message}\r\n{ex.StackTrace} \r\n Số dòng XML3 = {ROW}");
                            }
                        }
                        else
                        {
                            save_loi_phan_mem("Bảng CHI_TIET_DVKT không có cột MA_NHOM, không thể lọc dữ liệu.");
                            return;
                        }

                        // ParseExact needs exactly twelve digits in yyyyMMddHHmm form. Any other
                        // value throws, and the outer catch logs it as a general bed-day error.
                        DateTime ngayVao = DateTime.ParseExact(NGAY_VAO_XML01, "yyyyMMddHHmm", System.Globalization.CultureInfo.InvariantCulture);
                        DateTime ngayRa = DateTime.ParseExact(NGAY_RA_XML01, "yyyyMMddHHmm", System.Globalization.CultureInfo.InvariantCulture);

                        TimeSpan khoang = ngayRa - ngayVao;
                        // Whole minutes of treatment. Admission at 08:00 and discharge at 07:00
                        // the next day gives 1380, which is under 1440, so more than one bed-day
                        // is an error.
                        int soPhutDieuTri = (int)khoang.TotalMinutes;

                        if (soPhutDieuTri < 1440 && tongSoLuongGiuong > 1)
                        {
                            loi_dich_vu += string.Format("{0} CHÚ Ý: Thanh toán ngày giường sai quy định, thời gian điều trị < 24 giờ chỉ được phép kê 01 ngày giường, bạn đang kê {1} ngày giường (khoản 1c Điều 6 Thông tư 22/2023/TT-BYT)", xuong_dong_tab, tongSoLuongGiuong);
                            so_loi_xml3++;
                        }

                        // From 24 hours on, the allowed count is the calendar-day difference with
                        // the times dropped. For example, 23:00 on day 1 to 01:00 on day 3 is 26
                        // hours and gives 2 days. One day is added only when KET_QUA_DTRI is 3, 4
                        // or 5 and MA_LOAI_RV is 2, 4 or 5.
                        if (soPhutDieuTri >= 1440)
                        {
                            // Parse lại thành ngày không có giờ
                            DateTime ngayVaoDate = DateTime.ParseExact(NGAY_VAO_XML01.Substring(0, 8), "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                            DateTime ngayRaDate = DateTime.ParseExact(NGAY_RA_XML01.Substring(0, 8), "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);

                            double tongSoNgayGiuong = (ngayRaDate - ngayVaoDate).Days;

                            bool tinhNgayRaVien = (KET_QUA_DTRI == "3" || KET_QUA_DTRI == "4" || KET_QUA_DTRI == "5") &&
                                (MA_LOAI_RV == "2" || MA_LOAI_RV == "4" || MA_LOAI_RV == "5");

                            if (tinhNgayRaVien) tongSoNgayGiuong += 1;

                            // Exact comparison of doubles: a fractional total such as 2.5 never
                            // equals a whole day count, so it is reported.
                            if (tongSoLuongGiuong != tongSoNgayGiuong)
                            {

                                string ketQuaDieuTriTen = HamDungChung.GetKetQuaDieuTriShort(KET_QUA_DTRI);
                                string loaiRaVienTen = HamDungChung.GetLoaiRaVienShort(MA_LOAI_RV);
                                string tinhRaVienStr = tinhNgayRaVien ? "CÓ" : "KHÔNG";

                                string s_sqlVT = "\r\n " + xuong_dong_tab + " === $ === CHÚ Ý: Thanh toán ngày giường sai quy định khoản 1 Điều 6 Thông tư 22/2023/TT-BYT" +
                                          xuong_dong_tab + " Kết quả điều trị: " + KET_QUA_DTRI + " - " + ketQuaDieuTriTen +
                                          ", Hình thức ra viện: " + MA_LOAI_RV + " - " + loaiRaVienTen + " - " + tinhRaVienStr + " tính giường ngày ra viện" +
                                          xuong_dong_tab + " Thời gian điều trị [" + HamDungChung.chuyen_doi_ngay(NGAY_VAO_XML01) + " - " + HamDungChung.chuyen_doi_ngay(NGAY_RA_XML01) + "]" +
                                          string.Format("{0}Số ngày giường được phép kê: {1:N0}, đang kê: {2:N0}", xuong_dong_tab, tongSoNgayGiuong, tongSoLuongGiuong);


                                // Gán lỗi
                                Nhap_sai_ngay_giuong += s_sqlVT;

                                so_loi_xml3++;

                                // Nếu lệch quá lớn thì yêu cầu chạy lại
                                if (Math.Abs(tongSoLuongGiuong - tongSoNgayGiuong) > 3)
                                {
                                    HamDungChung.ChayLaiHoSo(connectionString_130, MA_LK);
                                    GuiTienDo(MA_LK, "STOP");
                                }
                            }

                        }
                    }
                    catch (Exception ex)
                    {
                        save_loi_phan_mem("Lỗi chung khi xử lý giường bệnh: " + ex.Message + "\r\n" + ex.StackTrace);
                    }
                }

            }

        }
    }
}
