/*
 * Checks one XML1 record field by field and stores the resulting error list in the local database.
 * Run takes the connection string and MA_HS and reports "XML0" done. XML_TO_dataGridView then
 * writes a start row and calls load_setting, which fills the switch fields and
 * connectionString_HIS from CAUHINH. Only after that does it call Kiem_tra_XML1, whose checks read
 * those fields. Kiem_tra_XML1 waits for Temp_XML\{MA_HS}_XML1.xml, flattens it with Doc_XML1, adds
 * each failed rule to one text and one counter, and writes both to Log_loi_XML. Progress and stop
 * signals go out through BaoCaoTienDo, and step records the section reached so error messages can
 * show it.
 */
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml.Linq;

namespace ObsaVio
{
    /// <summary>
    /// One instance handles one record per Run. Its fields carry state between the calls, so
    /// load_setting has to fill the switch fields before Kiem_tra_XML1 reads them.
    /// </summary>
    public class XML_01_CHECKER
    {
        /// <summary>
        /// Every local lookup and write uses this string. Run sets it from
        /// HamDungChung.GetConnectionString, and set_config can build it from config.sys.
        /// </summary>
        private string connectionString_130;
        /// <summary>
        /// The switch fields from here down start with these defaults and are overwritten by
        /// load_setting when CAUHINH has a row whose ten_cau_hinh matches. The checks compare them
        /// with exact strings such as "1", so any other value, including an empty one, turns the
        /// matching check off.
        /// </summary>
        private string Kiem_tra_MA_TTDV = "";
        private string BAT_LOI_TRAI_TUYEN = "";
        /// <summary>
        /// With the default "0", the checkin test queries DS_HS_DA_KT. Any other value makes it
        /// query XML_LIST for a CHECKIN row with maKetQua '200'.
        /// </summary>
        private string TL_Gui_HS_qua_WEB_SERVICE = "0";
        private string Kiem_Tra_XML_Checkin = "";
        private string MA_LOAI_KCB_CAM_SU_DUNG = "";
        private string LY_DO_VAO_VIEN = "";
        /// <summary>
        /// The default "1" means a MA_TTDV that is not 10 characters long is counted as an error
        /// whenever Kiem_tra_MA_TTDV is "1".
        /// </summary>
        private string Dinh_Dang_MA_TTDV = "1";
        private string Dinh_Dang_File_XML = "";
        /// <summary>
        /// load_setting builds this from the four *_his fields after reading CAUHINH. It is used
        /// only for the command that pushes a checkin again.
        /// </summary>
        private string connectionString_HIS = "";

        /// <summary>
        /// These stay null until load_setting finds their CAUHINH rows. string.Format renders a
        /// null argument as empty text in connectionString_HIS.
        /// </summary>
        private string server_his;
        private string data_his;
        private string username_his;
        private string password_his;

        /// <summary>
        /// Only set_config fills these, from the first four lines of config.sys.
        /// </summary>
        private string server_130;
        private string username_130;
        private string password_130;
        private string data_130;
        /// <summary>
        /// When this is "3", MAHUYEN_CU_TRU becomes a required field in Kiem_tra_XML1.
        /// </summary>
        private string Cap_Dia_Chi;

        /// <summary>
        /// The value "6.0" selects the insert into xml130chocheckin instead of the update of
        /// checkin_recall when a checkin is pushed again.
        /// </summary>
        private string phien_ban_his;
        /// <summary>
        /// Every error line starts with this CRLF plus six spaces. As a result the stored error
        /// text begins with a line break and each rule sits on its own indented line.
        /// </summary>
        private string xuong_dong_tab = "\r\n      ";
        /// <summary>
        /// Set from the MA_LK tag of the XML. It then keys the LOG_GUI_XML, DS_HS_DA_KT, XML_LIST
        /// and HIS statements, and it names the result file.
        /// </summary>
        private string MA_LK = "";
        /// <summary>
        /// Names the input file, so Kiem_tra_XML1 reads Temp_XML\{MA_HS}_XML1.xml relative to the
        /// current directory.
        /// </summary>
        private string MA_HS = "";
        /// <summary>
        /// Holds the final error text, or "OK" when no rule failed, once Kiem_tra_XML1 reaches its
        /// end.
        /// </summary>
        private string DS_Loi_XML1;
        private string Folder_Path = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location).ToString();

        /// <summary>
        /// Raised only by Run, and only when something throws outside its inner try, such as
        /// reading the connection string or MA_HS.
        /// </summary>
        public event Action<string> BaoLoi;

        /// <summary>
        /// Entry point. The connection string and MA_HS must be read before XML_TO_dataGridView,
        /// because the status insert and the file path both depend on them.
        /// </summary>
        public void Run()
        {
            try
            {
                // Every later SQL call uses this string. If it throws here, nothing else runs and
                // the failure goes out through BaoLoi.
                connectionString_130 = HamDungChung.GetConnectionString() ;
                MA_HS = HamDungChung.DocMaHoSo();

                try
                {
                    // Signals "XML0" before any check starts. The matching "XML1" signal is sent
                    // only at the very end of Kiem_tra_XML1.
                    GuiVeMain("done", "XML0");
                    XML_TO_dataGridView();
                }
                catch (Exception ex6)
                {
                    // XML_TO_dataGridView catches the failures of load_setting and Kiem_tra_XML1
                    // itself, so this handler mainly sees a failure of the status insert.
                    save_loi_phan_mem("Lỗi chạy kiểm tra XML1: " + ex6.Message);
                }
            }
            catch (Exception ex)
            {
                // Failures here are reported to the subscriber instead of being written to the log
                // file.
                BaoLoi?.Invoke("Lỗi: " + ex.Message);
            }
        }

        /// <summary>
        /// Backing value for step. It starts at 0 and is reset by the assignments in Kiem_tra_XML1.
        /// </summary>
        int _step = 0;
        /// <summary>
        /// Records which section of Kiem_tra_XML1 is running, using values from 30 up to 510. They
        /// do not always rise (for example 30 is followed by 0, and 230 is set inside loops before
        /// 200). The value is read only by the ShowE messages in XML_TO_dataGridView, so a failure
        /// report names the last section reached.
        /// </summary>
        public int step
        {
            get
            {
                return _step;
            }
            set
            {
                if (_step != value)
                {
                    _step = value;
                }
            }
        }

        /// <summary>
        /// Another way to build connectionString_130. The first four lines of config.sys are passed
        /// one by one to unlock_config and taken in the order server, user name, password,
        /// database. Run in this class does not call it.
        /// </summary>
        public void set_config()
        {
            LoadConfig.Load_Config File_Config = new LoadConfig.Load_Config();
            try
            {
                // A bare file name like this resolves against the process's current directory, not
                // the executable's folder.
                string Path_File = "config.sys";
                string[] Load_File1 = File.ReadAllLines(Path_File);
                // Lines after the fourth are ignored. If the file has fewer than four lines, the
                // missing parts stay null and show up empty in the formatted connection string.
                for (int Dong = 0; Dong < Load_File1.Length; Dong++)
                {
                    if (Dong == 0)
                        server_130 = File_Config.unlock_config(Load_File1[Dong]);

                    if (Dong == 1)
                        username_130 = File_Config.unlock_config(Load_File1[Dong]);

                    if (Dong == 2)
                        password_130 = File_Config.unlock_config(Load_File1[Dong]);

                    if (Dong == 3)
                        data_130 = File_Config.unlock_config(Load_File1[Dong]);
                }
                // Assigned only after the loop finishes. Any exception from reading or unlocking
                // is swallowed below, which leaves the previous connection string in place.
                connectionString_130 =
                            string.Format(
                                "Data Source={0};Initial Catalog={1};User ID={2};Password={3};",
                                server_130, data_130, username_130, password_130);
            }
            catch
            {

            }

        }

        /// <summary>
        /// Reads every CAUHINH row and copies cau_hinh into whichever field matches ten_cau_hinh,
        /// then builds connectionString_HIS. If a name appears in several rows, the last row read
        /// wins. A row that throws is skipped without stopping the others.
        /// </summary>
        public void load_setting()
        {
            string SQL_NAP_XML = "SELECT * FROM CAUHINH";
            SqlConnection conn = new SqlConnection(connectionString_130);
            SqlCommand cmd = new SqlCommand(SQL_NAP_XML, conn);
            // The connection is opened before Fill and closed in the finally block, so it is
            // released even when Fill throws. An exception from Open itself reaches
            // XML_TO_dataGridView, which shows it and carries on with the default switch values.
            conn.Open();

            SqlDataAdapter adapter = new SqlDataAdapter(cmd);
            DataTable dataSet_CAUHINH = new DataTable();
            try
            {
                adapter.Fill(dataSet_CAUHINH);
            }
            finally
            {
                conn.Close();
            }
            System.Threading.Thread.Sleep(200);

            if (dataSet_CAUHINH.Rows.Count > 0)
            {
                foreach (DataRow row in dataSet_CAUHINH.Rows)
                {
                    string ten_cau_hinh = "";
                    string vitri = "";

                    try
                    {
                        // If a column is missing, the indexer throws, the empty catch below skips
                        // the rest of this row, and the loop moves on.
                        ten_cau_hinh = row["ten_cau_hinh"].ToString();
                        string cau_hinh = row["cau_hinh"].ToString();
                        vitri = row["vitri"].ToString();

                        // Matching is exact and case-sensitive, so a differently cased
                        // ten_cau_hinh leaves its field at the default.
                        if (ten_cau_hinh == "Kiem_tra_MA_TTDV")
                        {
                            Kiem_tra_MA_TTDV = cau_hinh;
                        }
                        if (ten_cau_hinh == "SERVER_HIS")
                        {
                            server_his = cau_hinh;
                        }
                        if (ten_cau_hinh == "USERNAME_HIS")
                        {
                            username_his = cau_hinh;
                        }
                        if (ten_cau_hinh == "PASSWORD_HIS")
                        {
                            password_his = cau_hinh;
                        }
                        if (ten_cau_hinh == "DATA_HIS")
                        {
                            data_his = cau_hinh;
                        }
                        if (ten_cau_hinh == "BAT_LOI_TRAI_TUYEN")
                        {
                            BAT_LOI_TRAI_TUYEN = cau_hinh;
                        }
                        if (ten_cau_hinh == "Gui_HS_qua_WEB_SERVICE")
                        {
                            TL_Gui_HS_qua_WEB_SERVICE = cau_hinh;
                        }
                        if (ten_cau_hinh == "Kiem_Tra_XML_Checkin")
                        {
                            Kiem_Tra_XML_Checkin = cau_hinh;
                        }

                        if (ten_cau_hinh == "LY_DO_VAO_VIEN")
                        {
                            LY_DO_VAO_VIEN = cau_hinh;
                        }

                        if (ten_cau_hinh == "Dinh_Dang_MA_TTDV")
                        {
                            Dinh_Dang_MA_TTDV = cau_hinh;
                        }
                        if (ten_cau_hinh == "Dinh_Dang_File_XML")
                        {
                            Dinh_Dang_File_XML = cau_hinh;
                        }
                        if (ten_cau_hinh == "Dinh_Dang_File_XML")
                        {
                            Dinh_Dang_File_XML = cau_hinh;
                        }
                        if (ten_cau_hinh == "phien_ban_HIS")
                        {
                            phien_ban_his = cau_hinh;
                        }
                        if (ten_cau_hinh == "Cap_Dia_Chi")
                        {
                            Cap_Dia_Chi = cau_hinh;
                        }
                        if (ten_cau_hinh == "MA_LOAI_KCB_CAM_SU_DUNG")
                        {
                            MA_LOAI_KCB_CAM_SU_DUNG = cau_hinh;
                        }
                    }
                    catch
                    {

                    }
                }
            }


            conn.Close();
            // Built even when no HIS rows were found. In that case each missing piece is null and
            // formats as empty text.
            connectionString_HIS =
                        string.Format(
                            "Data Source={0};Initial Catalog={1};User ID={2};Password={3};",
                            server_his, data_his, username_his, password_his);

        }

        public static void NhanLenh(string lenh)
        {

            if (lenh == "return")
            {

            }
        }

        /// <summary>
        /// Sends a non-fatal message labelled with this class name and the caller's tag.
        /// Kiem_tra_XML1 uses it for lookup and date failures that should not stop the rest of the
        /// checks.
        /// </summary>
        public void Thong_bao(string noi_dung, string XML)
        {
            HamDungChung.ThongBao(noi_dung, "XML_01_CHECKER", XML);
        }

        /// <summary>
        /// Creates a new SaveLogger for each call, rooted at the application base directory under
        /// the name Kiem_Tra_XML01, and passes this instance along with the text.
        /// </summary>
        public void save_loi_phan_mem(string log)
        {
            var logger = new SaveLogger(AppDomain.CurrentDomain.BaseDirectory, "Kiem_Tra_XML01");
            logger.SaveLoiPhanMem(log, this);
        }

        /// <summary>
        /// Records the start of a check, loads the switches, then runs the checks. Each of the two
        /// steps has its own handler, so a failed load_setting still lets the checks run with the
        /// default switch values.
        /// </summary>
        public void XML_TO_dataGridView()
        {
            using (SqlConnection conn = new SqlConnection(connectionString_130))
            {
                // This batch inserts a TRANG_THAI_KIEM_TRA row with the start time and marks the
                // XML '1' row of Log_loi_XML as CHECKER. Kiem_tra_XML1 later fills NGAY_KT and
                // sets that Log_loi_XML row to DONE.
                SqlCommand cmdTrangThai = new SqlCommand("INSERT INTO TRANG_THAI_KIEM_TRA (XML, Thread, NGAY_BD) VALUES ('1', 'XML01', @NgayBD); UPDATE Log_loi_XML SET TRANG_THAI = 'CHECKER' WHERE XML = '1';", conn);
                // The command object is used only to bind @NgayBD. The text returned by
                // GetFullSqlCommand is what actually runs, through ExecuteSqlCommand on the
                // connection string.
                cmdTrangThai.Parameters.AddWithValue("@NgayBD", DateTime.Now);
                HamDungChung.ExecuteSqlCommand(connectionString_130, HamDungChung.GetFullSqlCommand(cmdTrangThai), "XML_01_CHECKER");

                try
                {
                    load_setting();
                }
                catch (Exception ex)
                {
                    // Shows step together with the message. Because load_setting does not change
                    // step, this is whatever value step held before.
                    HamDungChung.ShowE("Step = " + step + "\r\n" + ex.Message + "\r\nMã lỗi E407131412");
                }

                try
                {
                    Kiem_tra_XML1();
                }
                catch (Exception ex)
                {
                    // When the checks throw, the full exception and the last step are shown. In
                    // that case the final Log_loi_XML update, the DONE status and the "XML1"
                    // signal at the end of Kiem_tra_XML1 are never reached.
                    HamDungChung.ShowE("Step = " + step + "\r\n" + ex.ToString() + "\r\nMã lỗi E407131414");
                }

            }
        }

        // Hàm kiểm tra số CCCD hoặc số hộ chiếu
        public static bool KiemTraSoCCCD(string soCccd)
        {
            // Accepts exactly 9 or exactly 12 digits, so "012345678901" passes and "0123456789"
            // (10 digits) does not. In .NET, \d also matches non-ASCII decimal digits. An empty
            // string fails every pattern, which is why the caller skips it.
            bool isCccdValid = Regex.IsMatch(soCccd, @"^\d{9}$") || Regex.IsMatch(soCccd, @"^\d{12}$");
            if (isCccdValid == true) return true;

            // Kiểm tra hộ chiếu: 8-9 ký tự, bắt đầu bằng 1 ký tự in hoa và còn lại 7-8 ký tự số
            bool isPassportValid = Regex.IsMatch(soCccd, @"^[A-Z]{1}\d{7,8}$");
            // The passport rule needs one uppercase letter followed by 7 or 8 digits, so
            // "A1234567" passes and "a1234567" fails.
            if (isPassportValid == true) return true;

            return false;
        }

        /// <summary>
        /// Runs every XML1 rule in a fixed order. Each failure adds a line to loi_XML1 and one to
        /// so_loi_xml1, and at the end the text and count are written to Log_loi_XML and a temp
        /// file. load_setting must already have run, because the switch fields and
        /// connectionString_HIS come from it.
        /// </summary>
        public void Kiem_tra_XML1()
        {
            // The file is polled up to three times, one second apart. Its text is read only to
            // confirm it exists and is not empty; Doc_XML1 loads it again from the path to parse
            // it.
            int lan_thu = 0;
            string noiDungXML1 = "";
            string pathToXML1 = "Temp_XML\\" + MA_HS + "_XML1.xml";

            // Theo dõi file XML1
            while (lan_thu < 3 && string.IsNullOrEmpty(noiDungXML1))
            {
                if (File.Exists(pathToXML1))
                {
                    // The break leaves the loop even when the file is empty. The empty text then
                    // triggers the stop below instead of another try.
                    noiDungXML1 = File.ReadAllText(pathToXML1, Encoding.UTF8);
                    break;
                }

                lan_thu++;
                System.Threading.Thread.Sleep(1000);
            }


            if (string.IsNullOrEmpty(noiDungXML1))
            {
                // This return leaves Log_loi_XML marked CHECKER and the start row without NGAY_KT,
                // and no "XML1" signal is sent.
                GuiVeMain("XML_01_CHECKER Không thấy XML1 " + MA_HS + " sau 3 lần thử", "STOP");
                return;
            }

            // This single connection object is shared by every lookup below. Each block opens it
            // and closes it again, so a block must leave it closed before the next one calls Open.
            SqlConnection Connection_130 = new SqlConnection(connectionString_130);
            int so_loi_xml1 = 0;
            // The current local time is written as twelve digits (year, month, day, hour, minute)
            // and parsed as a number, so a later time compares as a larger value. NGAY_TTOAN is
            // compared against it in the same form.
            double thoi_gian_hien_tai = double.Parse(DateTime.Now.ToString("yyyyMMddHHmm"));
            string loi_XML1 = "";

            // Gọi hàm với đường dẫn tới tệp XML
            Dictionary<string, string> duLieu = Doc_XML1(pathToXML1);
            // A missing MA_LK tag gives an empty key. The statements below then match no
            // LOG_GUI_XML row.
            MA_LK = duLieu.ContainsKey("MA_LK") ? duLieu["MA_LK"] : "";

            // Writes the placeholder N'XML01' and this record's MA_LK before any check runs, so
            // the status row already names the record while checking is in progress. The final
            // update replaces LOI with the real error text.
            string sql = "UPDATE Log_loi_XML SET LOI = N'XML01', MA_LK = '" + MA_LK.Replace("'", "''") + "' WHERE XML = '1'";
            HamDungChung.ExecuteSqlCommand(connectionString_130, sql, "2500046766");

            // Every field falls back to "" when its tag is absent, so a missing tag and an empty
            // tag look the same to the checks. KET_QUA_DTRI is the exception, because it is tested
            // separately with ContainsKey.
            string MA_BN = duLieu.ContainsKey("MA_BN") ? duLieu["MA_BN"] : "";
            string HO_TEN = duLieu.ContainsKey("HO_TEN") ? duLieu["HO_TEN"] : "";
            string SO_CCCD = duLieu.ContainsKey("SO_CCCD") ? duLieu["SO_CCCD"] : "";
            string NGAY_SINH = duLieu.ContainsKey("NGAY_SINH") ? duLieu["NGAY_SINH"] : "";
            string GIOI_TINH = duLieu.ContainsKey("GIOI_TINH") ? duLieu["GIOI_TINH"] : "";
            string NHOM_MAU = duLieu.ContainsKey("NHOM_MAU") ? duLieu["NHOM_MAU"] : "";
            string MA_QUOCTICH = duLieu.ContainsKey("MA_QUOCTICH") ? duLieu["MA_QUOCTICH"] : "";
            string MA_DANTOC = duLieu.ContainsKey("MA_DANTOC") ? duLieu["MA_DANTOC"] : "";
            string MA_NGHE_NGHIEP = duLieu.ContainsKey("MA_NGHE_NGHIEP") ? duLieu["MA_NGHE_NGHIEP"] : "";
            string DIA_CHI = duLieu.ContainsKey("DIA_CHI") ? duLieu["DIA_CHI"] : "";
            string MATINH_CU_TRU = duLieu.ContainsKey("MATINH_CU_TRU") ? duLieu["MATINH_CU_TRU"] : "";
            string MAHUYEN_CU_TRU = duLieu.ContainsKey("MAHUYEN_CU_TRU") ? duLieu["MAHUYEN_CU_TRU"] : "";
            string MAXA_CU_TRU = duLieu.ContainsKey("MAXA_CU_TRU") ? duLieu["MAXA_CU_TRU"] : "";
            string DIEN_THOAI = duLieu.ContainsKey("DIEN_THOAI") ? duLieu["DIEN_THOAI"] : "";
            string MA_THE_BHYT = duLieu.ContainsKey("MA_THE_BHYT") ? duLieu["MA_THE_BHYT"] : "";
            string MA_DKBD = duLieu.ContainsKey("MA_DKBD") ? duLieu["MA_DKBD"] : "";
            string GT_THE_TU = duLieu.ContainsKey("GT_THE_TU") ? duLieu["GT_THE_TU"] : "";
            string GT_THE_DEN = duLieu.ContainsKey("GT_THE_DEN") ? duLieu["GT_THE_DEN"] : "";
            string NGAY_MIEN_CCT = duLieu.ContainsKey("NGAY_MIEN_CCT") ? duLieu["NGAY_MIEN_CCT"] : "";
            string LY_DO_VV = duLieu.ContainsKey("LY_DO_VV") ? duLieu["LY_DO_VV"] : "";
            string LY_DO_VNT = duLieu.ContainsKey("LY_DO_VNT") ? duLieu["LY_DO_VNT"] : "";
            string MA_LY_DO_VNT = duLieu.ContainsKey("MA_LY_DO_VNT") ? duLieu["MA_LY_DO_VNT"] : "";
            string CHAN_DOAN_VAO = duLieu.ContainsKey("CHAN_DOAN_VAO") ? duLieu["CHAN_DOAN_VAO"] : "";
            string CHAN_DOAN_RV = duLieu.ContainsKey("CHAN_DOAN_RV") ? duLieu["CHAN_DOAN_RV"] : "";
            string MA_BENH_CHINH = duLieu.ContainsKey("MA_BENH_CHINH") ? duLieu["MA_BENH_CHINH"] : "";
            string MA_BENH_KT = duLieu.ContainsKey("MA_BENH_KT") ? duLieu["MA_BENH_KT"] : "";
            string MA_BENH_YHCT = duLieu.ContainsKey("MA_BENH_YHCT") ? duLieu["MA_BENH_YHCT"] : "";
            string MA_PTTT_QT = duLieu.ContainsKey("MA_PTTT_QT") ? duLieu["MA_PTTT_QT"] : "";
            string MA_DOITUONG_KCB = duLieu.ContainsKey("MA_DOITUONG_KCB") ? duLieu["MA_DOITUONG_KCB"] : "";
            string MA_NOI_DI = duLieu.ContainsKey("MA_NOI_DI") ? duLieu["MA_NOI_DI"] : "";
            string MA_NOI_DEN = duLieu.ContainsKey("MA_NOI_DEN") ? duLieu["MA_NOI_DEN"] : "";
            string MA_TAI_NAN = duLieu.ContainsKey("MA_TAI_NAN") ? duLieu["MA_TAI_NAN"] : "";
            string NGAY_VAO = duLieu.ContainsKey("NGAY_VAO") ? duLieu["NGAY_VAO"] : "";
            string NGAY_VAO_NOI_TRU = duLieu.ContainsKey("NGAY_VAO_NOI_TRU") ? duLieu["NGAY_VAO_NOI_TRU"] : "";
            string NGAY_RA = duLieu.ContainsKey("NGAY_RA") ? duLieu["NGAY_RA"] : "";
            string GIAY_CHUYEN_TUYEN = duLieu.ContainsKey("GIAY_CHUYEN_TUYEN") ? duLieu["GIAY_CHUYEN_TUYEN"] : "";
            string SO_NGAY_DTRI = duLieu.ContainsKey("SO_NGAY_DTRI") ? duLieu["SO_NGAY_DTRI"] : "";
            string PP_DIEU_TRI = duLieu.ContainsKey("PP_DIEU_TRI") ? duLieu["PP_DIEU_TRI"] : "";
            string KET_QUA_DTRI = duLieu.ContainsKey("KET_QUA_DTRI") ? duLieu["KET_QUA_DTRI"] : "";
            string MA_LOAI_RV = duLieu.ContainsKey("MA_LOAI_RV") ? duLieu["MA_LOAI_RV"] : "";
            string GHI_CHU = duLieu.ContainsKey("GHI_CHU") ? duLieu["GHI_CHU"] : "";
            string NGAY_TTOAN = duLieu.ContainsKey("NGAY_TTOAN") ? duLieu["NGAY_TTOAN"] : "";
            string T_THUOC = duLieu.ContainsKey("T_THUOC") ? duLieu["T_THUOC"] : "";
            string T_VTYT = duLieu.ContainsKey("T_VTYT") ? duLieu["T_VTYT"] : "";
            string T_TONGCHI_BV = duLieu.ContainsKey("T_TONGCHI_BV") ? duLieu["T_TONGCHI_BV"] : "";
            string T_TONGCHI_BH = duLieu.ContainsKey("T_TONGCHI_BH") ? duLieu["T_TONGCHI_BH"] : "";
            string T_BNTT = duLieu.ContainsKey("T_BNTT") ? duLieu["T_BNTT"] : "";
            string T_BNCCT = duLieu.ContainsKey("T_BNCCT") ? duLieu["T_BNCCT"] : "";
            string T_BHTT = duLieu.ContainsKey("T_BHTT") ? duLieu["T_BHTT"] : "";
            string T_NGUONKHAC = duLieu.ContainsKey("T_NGUONKHAC") ? duLieu["T_NGUONKHAC"] : "";
            string T_BHTT_GDV = duLieu.ContainsKey("T_BHTT_GDV") ? duLieu["T_BHTT_GDV"] : "";
            string NAM_QT = duLieu.ContainsKey("NAM_QT") ? duLieu["NAM_QT"] : "";
            string THANG_QT = duLieu.ContainsKey("THANG_QT") ? duLieu["THANG_QT"] : "";
            string MA_LOAI_KCB = duLieu.ContainsKey("MA_LOAI_KCB") ? duLieu["MA_LOAI_KCB"] : "";
            string MA_KHOA = duLieu.ContainsKey("MA_KHOA") ? duLieu["MA_KHOA"] : "";
            string MA_CSKCB = duLieu.ContainsKey("MA_CSKCB") ? duLieu["MA_CSKCB"] : "";
            string MA_KHUVUC = duLieu.ContainsKey("MA_KHUVUC") ? duLieu["MA_KHUVUC"] : "";
            string CAN_NANG = duLieu.ContainsKey("CAN_NANG") ? duLieu["CAN_NANG"] : "";
            string CAN_NANG_CON = duLieu.ContainsKey("CAN_NANG_CON") ? duLieu["CAN_NANG_CON"] : "";
            string NAM_NAM_LIEN_TUC = duLieu.ContainsKey("NAM_NAM_LIEN_TUC") ? duLieu["NAM_NAM_LIEN_TUC"] : "";
            string NGAY_TAI_KHAM = duLieu.ContainsKey("NGAY_TAI_KHAM") ? duLieu["NGAY_TAI_KHAM"] : "";
            string MA_HSBA = duLieu.ContainsKey("MA_HSBA") ? duLieu["MA_HSBA"] : "";
            string MA_TTDV = duLieu.ContainsKey("MA_TTDV") ? duLieu["MA_TTDV"] : "";


            step = 30;
            // These two descriptions appear only inside error messages and do not decide any
            // check.
            string loai_kcb = HamDungChung.GetLoaiKCB(MA_LOAI_KCB);
            string doi_tuong_kcb = HamDungChung.GetLoaiDoiTuongKCB(MA_DOITUONG_KCB);

            // bổ sung Ngày thanh toán vào để tính thời gian làm hồ sơ
            string ma_the_dau = MA_THE_BHYT.Length > 15 ? MA_THE_BHYT.Substring(0, 15) : MA_THE_BHYT;
            // Stores at most the first 15 characters of MA_THE_BHYT along with the raw NGAY_TTOAN
            // for this MA_LK, doubling single quotes so the literals stay intact. For
            // "AB1234567890123;CD1234567890123" only "AB1234567890123" is kept.
            string code_kcb = "UPDATE LOG_GUI_XML SET MA_THE_BHYT = '" + ma_the_dau.Replace("'", "''") + "', NGAY_THANH_TOAN = '" + NGAY_TTOAN.Replace("'", "''") + "' WHERE MA_LK='" + MA_LK.Replace("'", "''") + "'";
            HamDungChung.ExecuteSqlCommand(connectionString_130, code_kcb, "XML_01_CHECKER");

            // A missing tag is counted here. The empty-value check for KET_QUA_DTRI further down
            // then skips the missing case, so it is counted only once.
            if (!duLieu.ContainsKey("KET_QUA_DTRI"))
            {
                loi_XML1 += xuong_dong_tab + "(*) KET_QUA_DTRI [" + KET_QUA_DTRI + "] không tồn tại, kiểm tra lại định dạng XML";
                so_loi_xml1++;
            }

            // Lay_CSKCB's result is compared with the text "False", so any other result, including
            // an empty one, counts as found.
            if (MA_NOI_DEN != "" && HamDungChung.Lay_CSKCB(MA_NOI_DEN) == "False")
            {
                loi_XML1 += xuong_dong_tab + "(*) MA_NOI_DEN [" + MA_NOI_DEN + "] không tồn tại";
                so_loi_xml1++;
            }
            step = 0;
            // The dates are compared only when both values have at least 8 characters, and only
            // their first 8 are read as yyyyMMdd, so the time of day is ignored. Text that is not
            // a valid date makes ParseExact throw, which ends the whole check.
            if (NGAY_TTOAN.Length >= 8 && NGAY_RA.Length >= 8)
            {
                DateTime D_ngaytt = DateTime.ParseExact(NGAY_TTOAN.Substring(0, 8), "yyyyMMdd", CultureInfo.InvariantCulture);
                DateTime D_ngayrv = DateTime.ParseExact(NGAY_RA.Substring(0, 8), "yyyyMMdd", CultureInfo.InvariantCulture);
                // Only MA_LOAI_KCB "01" requires the discharge day and the payment day to be the
                // same.
                if (D_ngayrv != D_ngaytt && MA_LOAI_KCB == "01")
                {
                    loi_XML1 += xuong_dong_tab + "\r\n        Bệnh nhân khám bệnh có ngày ra khác ngày thanh toán";
                    so_loi_xml1++;
                }
            }
            step = 50;

            // For MA_LOAI_RV "2" or "5", MA_NOI_DEN must be present and 5 characters long. The
            // general MA_NOI_DEN checks further down apply as well.
            if (MA_LOAI_RV == "2" || MA_LOAI_RV == "5")
            {
                if (MA_NOI_DEN == "")
                {
                    loi_XML1 += xuong_dong_tab + "[33]($) - MA_NOI_DEN không được để trống khi hình thức ra viện là chuyển viện: " + MA_LOAI_RV;
                    so_loi_xml1++;
                }
                else
                {
                    if (MA_NOI_DEN.Length != 5)
                    {
                        loi_XML1 += xuong_dong_tab + "[33]($) - MA_NOI_DEN [" + MA_NOI_DEN + "] không đúng cấu trúc. Cổng GĐBH không nhận hồ sơ";
                        so_loi_xml1++;
                    }
                }
            }

            if (MA_NOI_DI != "" && HamDungChung.Lay_CSKCB(MA_NOI_DI) == "False")
            {
                loi_XML1 += xuong_dong_tab + "($) MA_NOI_DI [" + MA_NOI_DI + "] không tồn tại. Cổng GĐBH không nhận hồ sơ";
                so_loi_xml1++;
            }

            if (MA_CSKCB != "" && HamDungChung.Lay_CSKCB(MA_CSKCB) == "False")
            {
                loi_XML1 += xuong_dong_tab + "($) MA_CSKCB [" + MA_CSKCB + "] không tồn tại. Cổng GĐBH không nhận hồ sơ";
                so_loi_xml1++;
            }

            // Đưa công tắc loại mã MA_LOAI_KCB_CAM_SU_DUNG
            if (MA_LOAI_KCB != "" && MA_LOAI_KCB_CAM_SU_DUNG.Split(';').Any(x => x.Trim() == MA_LOAI_KCB))
            {
                loi_XML1 += xuong_dong_tab + "($) Mã loại KCB [" + MA_LOAI_KCB + "] Không cho phép sử dụng tại đơn vị. Cổng GĐBH không nhận hồ sơ";
                so_loi_xml1++;

            }


            // For these types of care, MA_DOITUONG_KCB must be one of the ten listed codes. For
            // example, "02" with "3.1" fails. "09" also falls in the next group, so it is checked
            // against both rules.
            if (MA_LOAI_KCB == "01" || MA_LOAI_KCB == "02" || MA_LOAI_KCB == "05" || MA_LOAI_KCB == "06" || MA_LOAI_KCB == "07" || MA_LOAI_KCB == "08" || MA_LOAI_KCB == "09")
            {
                if (MA_DOITUONG_KCB != "1.1" &&
                MA_DOITUONG_KCB != "1.2" &&
                MA_DOITUONG_KCB != "1.3" &&
                MA_DOITUONG_KCB != "1.4" &&
                MA_DOITUONG_KCB != "1.5" &&
                MA_DOITUONG_KCB != "1.12" &&
                MA_DOITUONG_KCB != "1.13" &&
                MA_DOITUONG_KCB != "1.14" &&
                MA_DOITUONG_KCB != "1.16" &&
                MA_DOITUONG_KCB != "1.18")
                {
                    loi_XML1 += xuong_dong_tab + "($) Mã loại KCB = " + MA_LOAI_KCB + " (" + loai_kcb + ") không phù hợp với đối tượng KCB = " + MA_DOITUONG_KCB + " (" + doi_tuong_kcb + ")";
                    so_loi_xml1++;
                }
            }

            // Types 03, 04 and 09 each need LY_DO_VNT and NGAY_VAO_NOI_TRU. These types also
            // reject 1.12, 1.13, 1.14 and 1.18, so "09" with "1.12" passes the list above but
            // fails here.
            if (MA_LOAI_KCB == "03" || MA_LOAI_KCB == "04" || MA_LOAI_KCB == "09")
            {
                if (LY_DO_VNT == "" && (MA_LOAI_KCB == "03"))
                {
                    loi_XML1 += xuong_dong_tab + "($) Lý do vào nội trú trống khi mã loại KCB là 03 (Điều trị nội trú) Cổng GĐBH không nhận hồ sơ";
                    so_loi_xml1++;
                }

                if (NGAY_VAO_NOI_TRU == "" && (MA_LOAI_KCB == "03"))
                {
                    loi_XML1 += xuong_dong_tab + "($) Ngày vào nội trú trống khi mã loại KCB là 03 (Điều trị nội trú) Cổng GĐBH không nhận hồ sơ";
                    so_loi_xml1++;
                }

                if (LY_DO_VNT == "" && (MA_LOAI_KCB == "04"))
                {
                    loi_XML1 += xuong_dong_tab + "($) Lý do vào nội trú trống khi mã loại KCB là 04 (Điều trị nội trú ban ngày) Cổng GĐBH không nhận hồ sơ";
                    so_loi_xml1++;
                }

                if (NGAY_VAO_NOI_TRU == "" && (MA_LOAI_KCB == "04"))
                {
                    loi_XML1 += xuong_dong_tab + "($) Ngày vào nội trú trống khi mã loại KCB là 04 (Điều trị nội trú ban ngày) Cổng GĐBH không nhận hồ sơ";
                    so_loi_xml1++;
                }


                if (LY_DO_VNT == "" && (MA_LOAI_KCB == "09"))
                {
                    loi_XML1 += xuong_dong_tab + "($) Lý do vào nội trú trống khi mã loại KCB là 09 (Điều trị nội trú dưới 04 (bốn) giờ.) Cổng GĐBH không nhận hồ sơ";
                    so_loi_xml1++;
                }

                else if (LY_DO_VNT == "" && (MA_LOAI_KCB == "09"))
                {
                    loi_XML1 += xuong_dong_tab + "($) Lý do vào nội trú trống khi mã loại KCB là 09 (Điều trị nội trú dưới 04 (bốn) giờ.) Cổng GĐBH không nhận hồ sơ";
                    so_loi_xml1++;
                }

                if (NGAY_VAO_NOI_TRU == "" && (MA_LOAI_KCB == "09"))
                {
                    loi_XML1 += xuong_dong_tab + "($) Ngày vào nội trú trống khi mã loại KCB là 09 (Điều trị nội trú dưới 04 (bốn) giờ) Cổng GĐBH không nhận hồ sơ";
                    so_loi_xml1++;
                }
                if (MA_DOITUONG_KCB == "1.12" || MA_DOITUONG_KCB == "1.13" || MA_DOITUONG_KCB == "1.14" || MA_DOITUONG_KCB == "1.18")
                {
                    loi_XML1 += xuong_dong_tab + "($) Mã loại KCB = " + MA_LOAI_KCB + " (" + loai_kcb + ") không phù hợp với đối tượng KCB = " + MA_DOITUONG_KCB + " (" + doi_tuong_kcb + ") ";
                    so_loi_xml1++;
                }
            }


            // An empty SO_CCCD is allowed, and only a non-empty value has to match KiemTraSoCCCD.
            if (KiemTraSoCCCD(SO_CCCD) == false && SO_CCCD != "")
            {
                loi_XML1 += xuong_dong_tab + "[33]($) - SO_CCCD [" + SO_CCCD + "] SO_CCCD số CCCD hoặc hộ chiếu không đúng định dạng. CCCD phải có 9,12 ký tự số hoặc hộ chiếu 8-9 ký tự bắt đầu là chữ in hoa và 7-8 ký tự số ở sau (Cổng GĐBH không nhận hồ sơ)";
                so_loi_xml1++;
            }


            // A non-empty MA_NOI_DEN must be exactly 5 characters, and a 5-character value must
            // also parse as an int. So "12A45" fails the parse check.
            if (MA_NOI_DEN.Length != 5 && MA_NOI_DEN != "")
            {
                loi_XML1 += xuong_dong_tab + "[33]($) - MA_NOI_DEN [" + MA_NOI_DEN + "] không tồn tại. Cổng GĐBH không nhận hồ sơ";
                so_loi_xml1++;
            }
            if (MA_NOI_DEN.Length == 5)
            {
                try
                {
                    int ma_noi_den_test = int.Parse(MA_NOI_DEN);
                }
                catch
                {
                    loi_XML1 += xuong_dong_tab + "[33]($) - MA_NOI_DEN [" + MA_NOI_DEN + "] không đúng cấu trúc. Cổng GĐBH không nhận hồ sơ";
                    so_loi_xml1++;
                }
            }
            if (NGAY_SINH == "")
            {
                loi_XML1 += xuong_dong_tab + "[6]($) - NGAY_SINH không được để trống. Cổng GĐBH không nhận hồ sơ";
                so_loi_xml1++;
            }

            // Only the exact strings "1", "2" and "3" pass, so a missing tag (read as "") is an
            // error. The 'O' disease-code checks further down treat every value except "2" as not
            // female.
            if (GIOI_TINH != "1" && GIOI_TINH != "2" && GIOI_TINH != "3")
            {
                loi_XML1 += xuong_dong_tab + "[7]($) - GIOI_TINH (" + GIOI_TINH + ") phải điền 1 hoặc 2 hoặc 3. Cổng GĐBH không nhận hồ sơ";
                so_loi_xml1++;
            }

            if (MA_QUOCTICH == "")
            {
                loi_XML1 += xuong_dong_tab + "[9]($) - MA_QUOCTICH không được để trống. Cổng GĐBH không nhận hồ sơ";
                so_loi_xml1++;
            }

            // Card codes of 15 characters or fewer pass untouched. A longer value must contain
            // ';', so several card codes joined together are accepted.
            if (MA_THE_BHYT != "" && MA_THE_BHYT.Length > 15)
            {
                if (MA_THE_BHYT.IndexOf(";") == -1)
                {
                    loi_XML1 += xuong_dong_tab + "[17]($) - MA_THE_BHYT [" + MA_THE_BHYT + "] không đúng định dạng. Cổng GĐBH không nhận hồ sơ";
                    so_loi_xml1++;
                }
            }

            if (MA_DKBD == "")
            {
                loi_XML1 += xuong_dong_tab + "[18]($) - MA_DKBD không được để trống. Cổng GĐBH không nhận hồ sơ";
                so_loi_xml1++;
            }

            step = 80;
            if (MA_QUOCTICH != "")
            {
                // Checked against DM_QUOC_GIA with a parameter. The first row read is enough to
                // count the code as known.
                Connection_130.Open();
                string code = "SELECT MA_QUOC_GIA FROM DM_QUOC_GIA WHERE MA_QUOC_GIA = @MA_QUOCTICH";
                SqlCommand cmd_qt = new SqlCommand(code, Connection_130);
                cmd_qt.Parameters.AddWithValue("@MA_QUOCTICH", MA_QUOCTICH);
                SqlDataReader dr_qt = cmd_qt.ExecuteReader();
                if (!dr_qt.Read())
                {
                    loi_XML1 += xuong_dong_tab + "[9]($) - MA_QUOCTICH [" + MA_QUOCTICH + "] không tồn tại. Cổng GĐBH không nhận hồ sơ";
                    so_loi_xml1++;
                }
                Connection_130.Close();
            }

            if (MA_DANTOC == "")
            {
                loi_XML1 += xuong_dong_tab + "[10]($) - MA_DANTOC không được để trống. Cổng GĐBH không nhận hồ sơ";
                so_loi_xml1++;

            }

            if (MA_NGHE_NGHIEP == "")
            {
                loi_XML1 += xuong_dong_tab + "[11]($) - MA_NGHE_NGHIEP không được để trống. Cổng GĐBH không nhận hồ sơ";
                so_loi_xml1++;
            }

            // "00000" skips the DM_Nghe lookup. Every other non-empty code must match a Ma_cap_5
            // row.
            if (MA_NGHE_NGHIEP != "" && MA_NGHE_NGHIEP != "00000")
            {
                Connection_130.Open();
                string code = "SELECT * FROM DM_Nghe WHERE Ma_cap_5 = @MA_NGHE_NGHIEP";
                SqlCommand cmd_nghe = new SqlCommand(code, Connection_130);
                cmd_nghe.Parameters.AddWithValue("@MA_NGHE_NGHIEP", MA_NGHE_NGHIEP);
                SqlDataReader dr_nghe = cmd_nghe.ExecuteReader();
                if (!dr_nghe.Read())
                {
                    loi_XML1 += xuong_dong_tab + "[11]($) - MA_NGHE_NGHIEP [" + MA_NGHE_NGHIEP + "] không tồn tại. Cổng GĐBH không nhận hồ sơ";
                    so_loi_xml1++;
                }
                Connection_130.Close();
            }

            step = 90;
            if (DIA_CHI == "")
            {
                loi_XML1 += xuong_dong_tab + "[12]($) - DIA_CHI không được để trống. Cổng GĐBH không nhận hồ sơ";
                so_loi_xml1++;
            }

            if (MATINH_CU_TRU == "")
            {
                loi_XML1 += xuong_dong_tab + "[13]($) - MATINH_CU_TRU không được để trống. Cổng GĐBH không nhận hồ sơ";
                so_loi_xml1++;
            }

            // MAHUYEN_CU_TRU is required only when Cap_Dia_Chi is "3". MATINH_CU_TRU and
            // MAXA_CU_TRU are always required.
            if (MAHUYEN_CU_TRU == "" && Cap_Dia_Chi == "3")
            {
                loi_XML1 += xuong_dong_tab + "[14]($) - MAHUYEN_CU_TRU không được để trống. Cổng GĐBH không nhận hồ sơ";
                so_loi_xml1++;
            }

            if (MAXA_CU_TRU == "")
            {
                loi_XML1 += xuong_dong_tab + "[15]($) - MAXA_CU_TRU không được để trống. Cổng GĐBH không nhận hồ sơ";
                so_loi_xml1++;
            }

            // Only whether this count is zero matters. For example, "123" has no letters, so it
            // stays 0 unless the LY_DO_VAO_VIEN config is "1", which adds one. "Sốt" counts 3, or
            // 6 with config "2", and passes either way. So config "1" accepts any non-empty
            // reason, and any other value needs at least one letter.
            int DIEU_KIEN_LY_DO_VV_TRONG = 0;

            foreach (char c in LY_DO_VV)
            {
                if (char.IsLetter(c)) DIEU_KIEN_LY_DO_VV_TRONG++;
            }

            if (LY_DO_VV != "")
            {
                if (LY_DO_VAO_VIEN == "1")
                {
                    DIEU_KIEN_LY_DO_VV_TRONG++;
                }

                if (LY_DO_VAO_VIEN == "2")
                {
                    foreach (char c in LY_DO_VV)
                    {
                        if (char.IsLetter(c)) DIEU_KIEN_LY_DO_VV_TRONG++;
                    }
                }


            }
            else
            {
                // An empty reason always ends at zero, whatever the config, so it gets the
                // empty-reason message.
                DIEU_KIEN_LY_DO_VV_TRONG = 0;
            }



            if (DIEU_KIEN_LY_DO_VV_TRONG == 0)
            {
                if (LY_DO_VV == "")
                {
                    loi_XML1 += xuong_dong_tab + "[21]($) Lý do vào viện không được để trống [" + LY_DO_VV + "] Cổng GĐBH không nhận hồ sơ";
                }
                else
                {
                    loi_XML1 += xuong_dong_tab + "[21]($) Lý do vào viện hiện tại là [" + LY_DO_VV + "] không đạt yêu cầu";
                }


                // Each branch adds exactly one to the counter, whichever message was added.
                so_loi_xml1++;
            }

            step = 100;
            if (CHAN_DOAN_VAO == "")
            {
                loi_XML1 += xuong_dong_tab + "[25]($) Chẩn đoán vào viện không được để trống. Cổng GĐBH không nhận hồ sơ";
                so_loi_xml1++;
            }

            if (CHAN_DOAN_RV == "")
            {
                loi_XML1 += xuong_dong_tab + "[26]($) CHAN_DOAN_RV không được để trống. Cổng GĐBH không nhận hồ sơ";
                so_loi_xml1++;
            }

            if (MA_BENH_CHINH == "")
            {
                loi_XML1 += xuong_dong_tab + "[27]($) MA_BENH_CHINH không được để trống. Cổng GĐBH không nhận hồ sơ";
                so_loi_xml1++;
            }

            if (MA_DOITUONG_KCB == "")
            {
                loi_XML1 += xuong_dong_tab + "[30]($) MA_DOITUONG_KCB không được để trống. Cổng GĐBH không nhận hồ sơ";
                so_loi_xml1++;
            }
            else
            {
                // Any non-empty code outside this fixed list is rejected, even when the earlier
                // per-type lists did not look at it.
                var arrDoiTuong = new[] {
                "1.1","1.2","1.3","1.4","1.5","1.6","1.7","1.11","1.12","1.13","1.14","1.15","1.16","1.17","1.18","2","3.1","3.3","3.6","7","7.1","7.2","7.3","7.4","8","9"};
                if (!arrDoiTuong.Contains(MA_DOITUONG_KCB))
                {
                    loi_XML1 += xuong_dong_tab + "[30]($) MA_DOITUONG_KCB [" + MA_DOITUONG_KCB + "] không tồn tại trong danh mục BH cho phép. Cổng GĐBH từ chối nhận hồ sơ";
                    so_loi_xml1++;
                }

            }
            // The second operand is evaluated only when GetLoaiDoiTuongKCB returns empty. It
            // parses NGAY_RA as a number and compares it with a fixed threshold. A NGAY_RA that
            // does not parse makes float.Parse throw and ends the check.
            if (HamDungChung.GetLoaiDoiTuongKCB(MA_DOITUONG_KCB) == "" && float.Parse(NGAY_RA) > 202508160000)
            {
                if (MA_DOITUONG_KCB == "1.1" && MA_CSKCB != MA_DKBD) // Đối tượng 1.1 phải đúng cơ sở ban đầu
                {
                    loi_XML1 += xuong_dong_tab + "[30]($) MA_DOITUONG_KCB [" + MA_DOITUONG_KCB + "] không đúng cơ sở khám bệnh, chữa bệnh ban đầu.";
                    so_loi_xml1++;
                }
            }
            // When MA_CSKCB equals MA_DKBD, the code must be 1.1. For example, both "01001" with
            // "1.2" fails. Two empty values are also equal, so they trigger this rule.
            if (MA_DOITUONG_KCB != "1.1" && MA_CSKCB == MA_DKBD)
            {
                loi_XML1 += xuong_dong_tab + "[30]($) MA_DOITUONG_KCB [" + MA_DOITUONG_KCB + "] bệnh nhân đăng ký KCB ban đầu tại CSKCB sử dụng mã 1.1";
                so_loi_xml1++;
            }

            // 1.7 and 3.1 are always counted as errors here, whatever the other fields hold.
            if (MA_DOITUONG_KCB == "1.7" || MA_DOITUONG_KCB == "3.1")
            {
                loi_XML1 += xuong_dong_tab + "[30]($) MA_DOITUONG_KCB [" + MA_DOITUONG_KCB + "] Chỉ sử dụng cho cơ sở KCB cấp chuyên sâu";
                so_loi_xml1++;
            }

            if (MA_DOITUONG_KCB == "1.16")
            {
                // The full MA_BENH_CHINH is tried first, then its first three characters. For
                // "E11.9" these are "E11.9" and "E11". It is an error only if GetMaBenhPL2 returns
                // the not-found text for both.
                string ma_benh_pl2 = MA_BENH_CHINH.Length > 3 ? MA_BENH_CHINH.Substring(0, 3) : MA_BENH_CHINH;
                if (HamDungChung.GetMaBenhPL2(MA_BENH_CHINH) == "Không tồn tại" && HamDungChung.GetMaBenhPL2(ma_benh_pl2) == "Không tồn tại")
                {
                    loi_XML1 += xuong_dong_tab + "[30]($) MA_DOITUONG_KCB " + MA_DOITUONG_KCB + " sử dụng mã bệnh (" + ma_benh_pl2 + ") Không nằm trong danh mục bệnh thuộc Phụ lục 2 Thông tư 01/2025/TT-BYT";
                    so_loi_xml1++;
                }
            }

            // Code 9 must not come with a card number.
            if (MA_DOITUONG_KCB == "9" && MA_THE_BHYT != "")
            {
                loi_XML1 += xuong_dong_tab + "[30]($) MA_DOITUONG_KCB [" + MA_DOITUONG_KCB + "] Chỉ sử dụng cho bệnh nhân thu phí";
                so_loi_xml1++;
            }

            if (SO_NGAY_DTRI == "")
            {
                loi_XML1 += xuong_dong_tab + "[39]($) SO_NGAY_DTRI không được để trống. Cổng GĐBH không nhận hồ sơ";
                so_loi_xml1++;
            }

            // A present but empty tag is an error. A non-empty value must be one of "1" to "7".
            // The missing-tag case was already counted earlier.
            if (KET_QUA_DTRI == "" && duLieu.ContainsKey("KET_QUA_DTRI"))
            {
                loi_XML1 += xuong_dong_tab + "[41]($) KET_QUA_DTRI không được để trống. Cổng GĐBH không nhận hồ sơ";
                so_loi_xml1++;
            }
            else if (KET_QUA_DTRI != "")
            {
                if (KET_QUA_DTRI != "1" && KET_QUA_DTRI != "2" && KET_QUA_DTRI != "3" && KET_QUA_DTRI != "4" && KET_QUA_DTRI != "5" && KET_QUA_DTRI != "6" && KET_QUA_DTRI != "7")
                {
                    loi_XML1 += xuong_dong_tab + "[41]($) KET_QUA_DTRI [" + KET_QUA_DTRI + "] không tồn tại. Cổng GĐBH không nhận hồ sơ";
                    so_loi_xml1++;
                }
            }

            if (NGAY_TTOAN == "")
            {
                loi_XML1 += xuong_dong_tab + "[44]($) NGAY_TTOAN không được để trống.";
                so_loi_xml1++;

            }

            step = 110;
            if (NGAY_TTOAN != "")
            {
                // NGAY_TTOAN is parsed as a number in the current culture and compared with the
                // current time built above. A value that is not numeric throws and ends the check.
                double NGAY_TTOAN_double = double.Parse(NGAY_TTOAN);
                if (NGAY_TTOAN_double > thoi_gian_hien_tai)
                {
                    loi_XML1 += xuong_dong_tab + "[44](*) NGAY_TTOAN lớn hơn thời gian hiện tại.";
                    so_loi_xml1++;
                }
            }

            if (T_THUOC == "")
            {
                loi_XML1 += xuong_dong_tab + "[45]($) T_THUOC không được để trống.";
                so_loi_xml1++;
            }

            if (T_VTYT == "")
            {
                loi_XML1 += xuong_dong_tab + "[46]($) T_VTYT không được để trống.";
                so_loi_xml1++;
            }


            if (CAN_NANG == "")
            {
                loi_XML1 += xuong_dong_tab + "[60]($) CAN_NANG không được để trống.";
                so_loi_xml1++;
            }
            else
            {
                try
                {
                    // Parsing follows the current culture's decimal separator. Only an exact zero
                    // is rejected, and text that does not parse is reported as non-numeric.
                    double can = double.Parse(CAN_NANG);
                    if (can == 0)
                    {
                        loi_XML1 += xuong_dong_tab + "[60]($) CAN_NANG phải >0. Cổng GĐBH không nhận hồ sơ";
                        so_loi_xml1++;
                    }
                }
                catch
                {
                    loi_XML1 += xuong_dong_tab + "[60]($) CAN_NANG phải để dạng số. Cổng GĐBH không nhận hồ sơ";
                    so_loi_xml1++;
                }
            }

            step = 120;
            if (MA_HSBA == "")
            {
                loi_XML1 += xuong_dong_tab + "[64]($) MA_HSBA không được để trống. Cổng GĐBH không nhận hồ sơ";
                so_loi_xml1++;
            }

            step = 130;
            // Numbers of 15 or more characters are rejected outright. Shorter non-empty ones must
            // parse as a float, so "0912345678" passes and "091-234" fails. An empty phone number
            // is allowed.
            if (DIEN_THOAI.Length >= 15)
            {
                loi_XML1 += xuong_dong_tab + "($) Số điện thoại [" + DIEN_THOAI + "] không đúng định dạng.";
                so_loi_xml1++;
            }
            else if (DIEN_THOAI != "")
            {
                try
                {
                    float sdt = float.Parse(DIEN_THOAI);
                }
                catch
                {
                    loi_XML1 += xuong_dong_tab + "($) Số điện thoại [" + DIEN_THOAI + "] không đúng định dạng.";
                    so_loi_xml1++;
                }
            }

            step = 140;
            // The head-of-unit code is checked only when Kiem_tra_MA_TTDV is "1". A 10-character
            // code is looked up in DM_Nhan_Vien. Any other length is an error only when
            // Dinh_Dang_MA_TTDV is "1", with separate messages for empty and wrong values.
            if (Kiem_tra_MA_TTDV == "1")
            {
                if (MA_TTDV.Length == 10)
                {
                    try
                    {
                        Connection_130.Open();
                        string code = "SELECT * FROM DM_Nhan_Vien WHERE MA_BHXH = @MA_TTDV";
                        // With Dinh_Dang_File_XML "3176", the code is matched against MACCHN
                        // instead of MA_BHXH.
                        if (Dinh_Dang_File_XML == "3176")
                        {
                            code = "SELECT * FROM DM_Nhan_Vien WHERE MACCHN = @MA_TTDV";
                        }

                        SqlCommand cmd_ttdv = new SqlCommand(code, Connection_130);
                        cmd_ttdv.Parameters.AddWithValue("@MA_TTDV", MA_TTDV);
                        SqlDataReader dr_ttdv = cmd_ttdv.ExecuteReader();
                        if (dr_ttdv.Read())
                        {
                            // VI_TRI passes if it contains the character '1', '3' or '4' anywhere.
                            // So "2;3" passes and "2;5" fails.
                            if (dr_ttdv["VI_TRI"].ToString().IndexOf("1") == -1 &&
                                dr_ttdv["VI_TRI"].ToString().IndexOf("3") == -1 &&
                                dr_ttdv["VI_TRI"].ToString().IndexOf("4") == -1)
                            {
                                loi_XML1 += xuong_dong_tab + "Bác sĩ: " + dr_ttdv["HO_TEN"].ToString() + " - " + MA_TTDV + " không phải là thủ trưởng đơn vị";
                                so_loi_xml1++;
                            }
                        }
                        else
                        {
                            loi_XML1 += xuong_dong_tab + "($) Mã Thủ trưởng đơn vị " + MA_TTDV + " chưa khai báo.";
                            so_loi_xml1++;
                        }
                        Connection_130.Close();
                    }
                    catch (Exception ex)
                    {
                        // A database failure here is reported through Thong_bao and is not counted
                        // as a record error. The finally block closes the connection for the next
                        // lookup.
                        Thong_bao(ex.Message, "Mã lỗi E47503176:");
                    }
                    finally
                    {
                        Connection_130.Close();
                    }

                }
                else if (Dinh_Dang_MA_TTDV == "1")
                {
                    if (MA_TTDV == "")
                    {
                        loi_XML1 += xuong_dong_tab + "($) Mã Thủ trưởng đơn vị " + MA_TTDV + " trống. Cổng GĐBH không nhận hồ sơ";
                    }
                    else
                    {
                        loi_XML1 += xuong_dong_tab + "($) Mã Thủ trưởng đơn vị " + MA_TTDV + " không đúng. Cổng GĐBH không nhận hồ sơ";
                    }
                    so_loi_xml1++;
                }
            }

            step = 150;

            // The province code must be exactly 2 characters and Lay_TT_DCHC must return a
            // non-empty name for it. An unknown code is also written to the software log file.
            if (MATINH_CU_TRU.Length != 2)
            {
                loi_XML1 += xuong_dong_tab + "[13]($) MATINH_CU_TRU: " + MATINH_CU_TRU + " không đúng định dạng. Cổng GĐBH không nhận hồ sơ";
                so_loi_xml1++;
            }
            else
            {
                string Ten_Tinh = HamDungChung.Lay_TT_DCHC(MATINH_CU_TRU);
                if (Ten_Tinh == "")
                {
                    loi_XML1 += xuong_dong_tab + "($) Mã tỉnh " + MATINH_CU_TRU + " không tồn tại trong danh mục. Cổng GĐBH không nhận hồ sơ";
                    so_loi_xml1++;
                    save_loi_phan_mem(xuong_dong_tab + "($) Mã xã " + MATINH_CU_TRU + " không tồn tại, Cổng GĐBH không nhận hồ sơ" + "\r\n\r\n");
                }
            }

            if (Cap_Dia_Chi == "3")
            {
            }

            // The ward code must be exactly 5 characters and known to Lay_TT_DCHC. An unknown code
            // is also saved to the software log.
            if (MAXA_CU_TRU.Length != 5)
            {
                loi_XML1 += xuong_dong_tab + "[14]($) MAXA_CU_TRU: " + MAXA_CU_TRU + " không đúng định dạng. Cổng GĐBH không nhận hồ sơ";
                so_loi_xml1++;
            }
            else
            {
                string Ten_Xa = HamDungChung.Lay_TT_DCHC(MAXA_CU_TRU);
                if (Ten_Xa == "")
                {
                    loi_XML1 += xuong_dong_tab + "($) Mã xã " + MAXA_CU_TRU + " không tồn tại trong danh mục. Cổng GĐBH không nhận hồ sơ";
                    so_loi_xml1++;
                    save_loi_phan_mem(xuong_dong_tab + "($) Mã xã " + MAXA_CU_TRU + " không tồn tại. Cổng GĐBH không nhận hồ sơ" + "\r\n\r\n");
                }
            }

            step = 160;
            // For type 03, the expected number of days is the calendar-day difference between the
            // first 8 characters of NGAY_VAO and NGAY_RA, plus one. So entering on day 1 and
            // leaving on day 5 of the same month gives 4 + 1 = 5, and SO_NGAY_DTRI must be "5".
            if (MA_LOAI_KCB == "03")
            {
                try
                {
                    int so_ngay_dt_xml = int.Parse(SO_NGAY_DTRI);
                    DateTime ngayvao = DateTime.ParseExact(NGAY_VAO.Substring(0, 8), "yyyyMMdd", CultureInfo.InvariantCulture);
                    DateTime ngayra = DateTime.ParseExact(NGAY_RA.Substring(0, 8), "yyyyMMdd", CultureInfo.InvariantCulture);
                    TimeSpan Time = ngayra - ngayvao;
                    // The "dd" format of a TimeSpan writes the whole-day part with at least two
                    // digits, and parsing it back gives the day count as an int.
                    int so_ngay_dt = int.Parse(Time.ToString("dd"));
                    string ngaydt = "";
                    ngaydt = "[" + HamDungChung.chuyen_doi_ngay(NGAY_VAO) + " - " + HamDungChung.chuyen_doi_ngay(NGAY_RA) + "]";
                    so_ngay_dt = so_ngay_dt + 1;
                    if (so_ngay_dt != so_ngay_dt_xml)
                    {
                        loi_XML1 += xuong_dong_tab + "Nhập sai số ngày điều trị [" + SO_NGAY_DTRI + "] số ngày điều trị đúng [" + so_ngay_dt + "] " + ngaydt;
                        so_loi_xml1++;
                    }
                }
                catch (Exception ex)
                {
                    // An unparsable day count or date is reported through Thong_bao and not
                    // counted, and the checks continue.
                    Thong_bao(ex.Message, "Lỗi khi tính ngày điều trị");
                }

            }

            // These types must send exactly "0". Types 02 to 06 and 08, handled below, must send
            // anything other than "0".
            if (MA_LOAI_KCB == "01" || MA_LOAI_KCB == "07" || MA_LOAI_KCB == "09")
            {
                if (SO_NGAY_DTRI != "0")
                {
                    loi_XML1 += xuong_dong_tab + "[39]($) SO_NGAY_DTRI phải = 0 (bằng không)  khi MA_LOAI_KCB = [" + MA_LOAI_KCB + "]";
                    so_loi_xml1++;
                }
            }


            step = 170;

            // When BAT_LOI_TRAI_TUYEN is "1", outpatient-type records (01, 05, 08, 09) using one
            // of these four codes are rejected.
            string[] MaDoiTuongNgoaiTru = new string[] { "1.13", "1.14", "1.18", "3.1" };
            if (
                (MA_LOAI_KCB == "01" || MA_LOAI_KCB == "05" || MA_LOAI_KCB == "08" || MA_LOAI_KCB == "09")
                && MaDoiTuongNgoaiTru.Contains(MA_DOITUONG_KCB) == true
                && BAT_LOI_TRAI_TUYEN == "1")
            {
                loi_XML1 += xuong_dong_tab + "($) Hồ sơ khám bệnh chữa bệnh ngoại trú (MA_LOAI_KCB = " + MA_LOAI_KCB + ") gửi trái tuyến (MA_DOITUONG_KCB = " + MA_DOITUONG_KCB + ") Cổng GĐBH không nhận hồ sơ";
                so_loi_xml1++;
            }

            // Under the same switch, type 02 rejects "3" and any code containing "3.", such as
            // "3.6".
            if (MA_LOAI_KCB == "02" && (MA_DOITUONG_KCB == "3" || MA_DOITUONG_KCB.IndexOf("3.") != -1) && BAT_LOI_TRAI_TUYEN == "1")
            {
                loi_XML1 += xuong_dong_tab + "($) Hồ sơ điều trị ngoại trú (MA_LOAI_KCB = 02) gửi trái tuyến (MA_DOITUONG_KCB = " + MA_DOITUONG_KCB + ") Cổng GĐBH không nhận hồ sơ";
                so_loi_xml1++;
            }

            if (MA_LOAI_KCB == "02" || MA_LOAI_KCB == "03" || MA_LOAI_KCB == "04" || MA_LOAI_KCB == "05" || MA_LOAI_KCB == "06" || MA_LOAI_KCB == "08")
            {
                // Only the literal "0" triggers this. An empty SO_NGAY_DTRI was already counted as
                // missing.
                if (SO_NGAY_DTRI == "0")
                {
                    loi_XML1 += xuong_dong_tab + "[38]($) SO_NGAY_DTRI phải > 0 khi MA_LOAI_KCB = " + MA_LOAI_KCB + " [" + loai_kcb + "] Cổng GĐBH không nhận hồ sơ";
                    so_loi_xml1++;
                }
            }

            step = 180;
            // Kiểm tra MA_BENH_CHINH  
            if (MA_BENH_CHINH != "")
            {
                // A single code is cached in DM_MA_BENH_SU_DUNG. If it is unknown, a row is
                // inserted. If CHO_PHEP is not "1", it is checked with GetICDCode_ICD10, and a
                // passing code is then marked CHO_PHEP '1' so later runs skip that check.
                if (MA_BENH_CHINH.IndexOf(";") == -1)
                {

                    string sql_them_benh = "";
                    string cho_phep = "";
                    string SQL_MA_BENH = "SELECT * FROM DM_MA_BENH_SU_DUNG WHERE MA_BENH = @MA_BENH AND PHAN_LOAI = 'BENH_CHINH'";
                    SqlCommand cmd = new SqlCommand(SQL_MA_BENH, Connection_130);
                    cmd.Parameters.AddWithValue("@MA_BENH", MA_BENH_CHINH);
                    try
                    {
                        Connection_130.Open();
                        SqlDataReader dr = cmd.ExecuteReader();
                        // A failed lookup is swallowed, which leaves cho_phep empty. The code is
                        // then treated as unchecked and sent to GetICDCode_ICD10.
                        if (!dr.Read())
                        {
                            // Bổ sung mã bệnh mới
                            sql_them_benh = "INSERT INTO DM_MA_BENH_SU_DUNG (MA_BENH, PHAN_LOAI) VALUES('" + MA_BENH_CHINH.Replace("'", "''") + "','BENH_CHINH')";
                        }
                        else
                        {
                            cho_phep = dr["CHO_PHEP"].ToString();
                        }
                        Connection_130.Close();
                    }
                    catch
                    {

                    }

                    // The insert runs before the CHO_PHEP update below, so a code seen for the
                    // first time is already in the table when it gets marked.
                    if (sql_them_benh != "")
                        HamDungChung.ExecuteSqlCommand(connectionString_130, sql_them_benh, "XML_01_CHECKER");


                    Connection_130.Close();
                    // Kết thúc bổ sung mã bệnh mới
                    step = 190;
                    if (cho_phep != "1")
                    {
                        if (HamDungChung.GetICDCode_ICD10(MA_BENH_CHINH) != "True")
                        {
                            loi_XML1 += xuong_dong_tab + "[27]($) MA_BENH_CHINH [" + MA_BENH_CHINH + "] không tồn tại trong danh mục bệnh ICD-10. Cổng GĐBH không nhận hồ sơ";
                            so_loi_xml1++;
                        }
                        else
                        {
                            // This UPDATE matches on MA_BENH only, so every PHAN_LOAI row with
                            // this code is marked.
                            string MB_ChoPhep = "UPDATE DM_MA_BENH_SU_DUNG SET CHO_PHEP = '1' WHERE MA_BENH = '" + MA_BENH_CHINH.Replace("'", "''") + "'";
                            HamDungChung.ExecuteSqlCommand(connectionString_130, MB_ChoPhep, "XML_01_CHECKER");
                        }
                    }



                }



                // Codes are separated by ';'. Eleven separators mean 12 codes, which is allowed.
                // Twelve separators mean 13 codes, which is reported with the count of separators
                // plus one.
                if (MA_BENH_CHINH.IndexOf(";") != -1)
                {
                    int sl_benh = 0;
                    char charToCount = ';';

                    foreach (char c in MA_BENH_CHINH)
                    {
                        if (c == charToCount)
                        {
                            sl_benh++;
                        }
                    }
                    if (sl_benh <= 11)
                    {

                    }
                    else
                    {
                        sl_benh = sl_benh + 1;
                        loi_XML1 += xuong_dong_tab + "[27]($)[" + MA_BENH_CHINH + "] MA_BENH_CHINH có nhiều hơn 12 mã bệnh (" + sl_benh + " mã bệnh) Cổng GĐBH không nhận hồ sơ";
                        so_loi_xml1++;
                    }

                    string sql_them_benh = "";

                    // Each part is checked on its own. The inserts for unknown codes are collected
                    // into one batch and run after the loop.
                    string[] arrListStr = MA_BENH_CHINH.Split(';');
                    int iii = 0;
                    while (iii < arrListStr.Length)
                    {

                        // An exception for one code is swallowed so the remaining codes are still
                        // checked.
                        try
                        {
                            string ma_benh = "";
                            string cho_phep = "";
                            try
                            {
                                ma_benh = arrListStr[iii];
                            }
                            catch (Exception ex)
                            {
                                Thong_bao(MA_BENH_CHINH + " - " + ex?.ToString(), "E48111601: " + MA_LK);
                            }

                            // Kiểm tra mã bệnh phần gửi lên không xuất hiện O nếu bệnh nhân là nam
                            if (ma_benh.IndexOf("O") != -1)
                            {
                                if (GIOI_TINH != "2")
                                {
                                    loi_XML1 += xuong_dong_tab + "($) Mã bệnh chính [" + ma_benh + "] không sử dụng cho bệnh nhân Nam";
                                    so_loi_xml1++;
                                }

                            }

                            string SQL_MA_BENH = "SELECT * FROM DM_MA_BENH_SU_DUNG WHERE MA_BENH = @MA_BENH AND PHAN_LOAI = 'BENH_KEM_THEO'";
                            SqlCommand cmd = new SqlCommand(SQL_MA_BENH, Connection_130);
                            cmd.Parameters.AddWithValue("@MA_BENH", ma_benh);
                            try
                            {
                                Connection_130.Open();
                                SqlDataReader dr = cmd.ExecuteReader();
                                if (!dr.Read())
                                {
                                    // Bổ sung mã bệnh mới
                                    sql_them_benh = sql_them_benh + " INSERT INTO DM_MA_BENH_SU_DUNG (MA_BENH, PHAN_LOAI) VALUES('" + ma_benh.Replace("'", "''") + "','BENH_KEM_THEO') ";
                                }
                                else
                                {
                                    cho_phep = dr["CHO_PHEP"].ToString();
                                }
                                Connection_130.Close();
                            }
                            catch
                            {

                            }
                            Connection_130.Close();

                            step = 230;
                            if (cho_phep != "1")
                            {
                                if (HamDungChung.GetICDCode_ICD10(ma_benh) != "True")
                                {
                                    loi_XML1 += xuong_dong_tab + "[27]($) MA_BENH_KT [" + ma_benh + "] không tồn tại trong danh mục bệnh ICD-10. Cổng GĐBH không nhận hồ sơ";
                                    so_loi_xml1++;

                                }
                                else
                                {
                                    string MB_ChoPhep = "UPDATE DM_MA_BENH_SU_DUNG SET CHO_PHEP = '1' WHERE MA_BENH = '" + ma_benh.Replace("'", "''") + "'";
                                    HamDungChung.ExecuteSqlCommand(connectionString_130, MB_ChoPhep, "XML_01_CHECKER");
                                }
                            }



                        }
                        catch
                        {

                        }
                        iii = iii + 1;
                    }

                    step = 240;
                    // All collected INSERT statements run as one batch, separated by spaces.
                    if (sql_them_benh != "")
                        HamDungChung.ExecuteSqlCommand(connectionString_130, sql_them_benh, "XML_01_CHECKER");



                }





            }

            step = 200;
            // Follows the same pattern as MA_BENH_CHINH: a single code is cached and checked, and
            // a list is split and checked code by code. Here the 'O' rule is also applied to a
            // single code.
            if (MA_BENH_KT != "")
            {
                if (MA_BENH_KT.IndexOf(";") == -1)
                {
                    // Kiểm tra mã bệnh phần gửi lên không xuất hiện O nếu bệnh nhân là nam
                    if (MA_BENH_KT.IndexOf("O") != -1)
                    {
                        if (GIOI_TINH != "2")
                        {
                            loi_XML1 += xuong_dong_tab + "($) Mã bệnh kèm theo [" + MA_BENH_KT + "] không sử dụng cho bệnh nhân Nam";
                            so_loi_xml1++;
                        }

                    }
                    string sql_them_benh = "";
                    string cho_phep = "";
                    string SQL_MA_BENH = "SELECT * FROM DM_MA_BENH_SU_DUNG WHERE MA_BENH = @MA_BENH AND PHAN_LOAI = 'BENH_KEM_THEO'";
                    SqlCommand cmd = new SqlCommand(SQL_MA_BENH, Connection_130);
                    cmd.Parameters.AddWithValue("@MA_BENH", MA_BENH_KT);
                    try
                    {
                        Connection_130.Open();
                        SqlDataReader dr = cmd.ExecuteReader();
                        if (!dr.Read())
                        {
                            // Bổ sung mã bệnh mới
                            sql_them_benh = "INSERT INTO DM_MA_BENH_SU_DUNG (MA_BENH, PHAN_LOAI) VALUES('" + MA_BENH_KT.Replace("'", "''") + "','BENH_KEM_THEO')";
                        }
                        else
                        {
                            cho_phep = dr["CHO_PHEP"].ToString();
                        }
                        Connection_130.Close();
                    }
                    catch
                    {

                    }
                    Connection_130.Close();
                    if (sql_them_benh != "")
                        HamDungChung.ExecuteSqlCommand(connectionString_130, sql_them_benh, "XML_01_CHECKER");

                    if (cho_phep != "1")
                    {
                        if (HamDungChung.GetICDCode_ICD10(MA_BENH_KT) != "True")
                        {
                            loi_XML1 += xuong_dong_tab + "[27]($) MA_BENH_KT [" + MA_BENH_KT + "] không tồn tại trong danh mục bệnh ICD-10. Cổng GĐBH không nhận hồ sơ";
                            so_loi_xml1++;
                        }
                        else
                        {
                            string MB_ChoPhep = "UPDATE DM_MA_BENH_SU_DUNG SET CHO_PHEP = '1' WHERE MA_BENH = '" + MA_BENH_KT.Replace("'", "''") + "'";
                            HamDungChung.ExecuteSqlCommand(connectionString_130, MB_ChoPhep, "XML_01_CHECKER");
                        }

                    }


                }

                step = 210;
                if (MA_BENH_KT.IndexOf(";") != -1)
                {
                    int sl_benh = 0;
                    char charToCount = ';';

                    foreach (char c in MA_BENH_KT)
                    {
                        if (c == charToCount)
                        {
                            sl_benh++;
                        }
                    }
                    // Same limit as for the main diagnosis. More than 11 separators, meaning more
                    // than 12 codes, is an error.
                    if (sl_benh <= 11)
                    {

                    }
                    else
                    {
                        sl_benh = sl_benh + 1;
                        loi_XML1 += xuong_dong_tab + "[27]($)[" + MA_BENH_KT + "] MA_BENH_KT có nhiều hơn 12 mã bệnh (" + sl_benh + " mã bệnh) Cổng GĐBH không nhận hồ sơ";
                        so_loi_xml1++;
                    }

                    string sql_them_benh = "";

                    string[] arrListStr = MA_BENH_KT.Split(';');
                    int iii = 0;
                    while (iii < arrListStr.Length)
                    {

                        try
                        {
                            string ma_benh = "";
                            string cho_phep = "";
                            try
                            {
                                ma_benh = arrListStr[iii];
                            }
                            catch (Exception ex)
                            {
                                Thong_bao(MA_BENH_KT + " - " + ex?.ToString(), "E48111601: " + MA_LK);
                            }

                            // Kiểm tra mã bệnh phần gửi lên không xuất hiện O nếu bệnh nhân là nam
                            if (ma_benh.IndexOf("O") != -1)
                            {
                                if (GIOI_TINH != "2")
                                {
                                    loi_XML1 += xuong_dong_tab + "($) Mã bệnh kèm theo [" + ma_benh + "] không sử dụng cho bệnh nhân Nam";
                                    so_loi_xml1++;
                                }

                            }
                            string SQL_MA_BENH = "SELECT * FROM DM_MA_BENH_SU_DUNG WHERE MA_BENH = @MA_BENH AND PHAN_LOAI = 'BENH_KEM_THEO'";
                            SqlCommand cmd = new SqlCommand(SQL_MA_BENH, Connection_130);
                            cmd.Parameters.AddWithValue("@MA_BENH", ma_benh);
                            try
                            {
                                Connection_130.Open();
                                SqlDataReader dr = cmd.ExecuteReader();
                                if (!dr.Read())
                                {
                                    // Bổ sung mã bệnh mới
                                    sql_them_benh = sql_them_benh + " INSERT INTO DM_MA_BENH_SU_DUNG (MA_BENH, PHAN_LOAI) VALUES('" + ma_benh.Replace("'", "''") + "','BENH_KEM_THEO') ";
                                }
                                else
                                {
                                    cho_phep = dr["CHO_PHEP"].ToString();
                                }
                                Connection_130.Close();
                            }
                            catch
                            {

                            }
                            Connection_130.Close();
                            step = 230;
                            if (cho_phep != "1")
                            {
                                if (HamDungChung.GetICDCode_ICD10(ma_benh) != "True")
                                {
                                    loi_XML1 += xuong_dong_tab + "[27]($) MA_BENH_KT [" + ma_benh + "] không tồn tại trong danh mục bệnh ICD-10. Cổng GĐBH không nhận hồ sơ";
                                    so_loi_xml1++;

                                }
                                else
                                {
                                    string MB_ChoPhep = "UPDATE DM_MA_BENH_SU_DUNG SET CHO_PHEP = '1' WHERE MA_BENH = '" + ma_benh.Replace("'", "''") + "'";
                                    HamDungChung.ExecuteSqlCommand(connectionString_130, MB_ChoPhep, "XML_01_CHECKER");
                                }
                            }



                        }
                        catch
                        {

                        }
                        iii = iii + 1;
                    }

                    step = 240;
                    if (sql_them_benh != "")
                        HamDungChung.ExecuteSqlCommand(connectionString_130, sql_them_benh, "XML_01_CHECKER");



                }

            }

            step = 250;
            if (MA_BENH_YHCT != "")
            {
                // Traditional-medicine codes are checked with GetICDCode_YHCT. Unlike the ICD-10
                // branches, a passing code is never marked CHO_PHEP '1', so it is checked again on
                // every run.
                if (MA_BENH_YHCT.IndexOf(";") == -1)
                {
                    string sql_them_benh = "";
                    string cho_phep = "";
                    string SQL_MA_BENH = "SELECT * FROM DM_MA_BENH_SU_DUNG WHERE MA_BENH = @MA_BENH AND PHAN_LOAI = 'BENH_YHCT'";
                    SqlCommand cmd = new SqlCommand(SQL_MA_BENH, Connection_130);
                    cmd.Parameters.AddWithValue("@MA_BENH", MA_BENH_YHCT);
                    try
                    {
                        Connection_130.Open();
                        SqlDataReader dr = cmd.ExecuteReader();
                        if (!dr.Read())
                        {
                            // Bổ sung mã bệnh mới
                            sql_them_benh = "INSERT INTO DM_MA_BENH_SU_DUNG (MA_BENH, PHAN_LOAI) VALUES('" + MA_BENH_YHCT.Replace("'", "''") + "','BENH_YHCT')";
                        }
                        else
                        {
                            cho_phep = dr["CHO_PHEP"].ToString();
                        }
                        Connection_130.Close();
                    }
                    catch
                    {

                    }
                    Connection_130.Close();

                    if (sql_them_benh != "")
                        HamDungChung.ExecuteSqlCommand(connectionString_130, sql_them_benh, "XML_01_CHECKER");

                    if (cho_phep != "1")
                    {
                        if (HamDungChung.GetICDCode_YHCT(MA_BENH_YHCT) != "True")
                        {
                            loi_XML1 += xuong_dong_tab + "[27]($) MA_BENH_YHCT [" + MA_BENH_YHCT + "] không tồn tại trong danh mục bệnh YHCT. Cổng GĐBH không nhận hồ sơ";
                            so_loi_xml1++;
                        }
                    }

                }

                step = 260;
                if (MA_BENH_YHCT.IndexOf(";") != -1)
                {
                    int sl_benh = 0;
                    char charToCount = ';';

                    foreach (char c in MA_BENH_YHCT)
                    {
                        if (c == charToCount)
                        {
                            sl_benh++;
                        }
                    }
                    // More than 11 separators is reported in the same way as for the other code
                    // lists.
                    if (sl_benh <= 11)
                    {

                    }
                    else
                    {
                        sl_benh = sl_benh + 1;
                        loi_XML1 += xuong_dong_tab + "($)[" + MA_BENH_YHCT + "] MA_BENH_YHCT có nhiều hơn 12 mã bệnh (" + sl_benh + " mã bệnh) Cổng GĐBH không nhận hồ sơ";
                        so_loi_xml1++;
                    }

                    string sql_them_benh = "";

                    string[] arrListStr = MA_BENH_YHCT.Split(';');
                    int iii = 0;
                    while (iii <= sl_benh)
                    {

                        try
                        {
                            string ma_benh = "";
                            string cho_phep = "";
                            try
                            {
                                ma_benh = arrListStr[iii];
                            }
                            catch (Exception ex)
                            {
                                Thong_bao(MA_BENH_YHCT + " - " + ex?.ToString(), "E48111602: " + MA_LK);
                            }

                            string SQL_MA_BENH = "SELECT * FROM DM_MA_BENH_SU_DUNG WHERE MA_BENH = @MA_BENH AND PHAN_LOAI = 'BENH_YHCT'";
                            SqlCommand cmd = new SqlCommand(SQL_MA_BENH, Connection_130);
                            cmd.Parameters.AddWithValue("@MA_BENH", ma_benh);
                            try
                            {
                                Connection_130.Open();
                                SqlDataReader dr = cmd.ExecuteReader();
                                if (!dr.Read())
                                {
                                    // Bổ sung mã bệnh mới
                                    sql_them_benh = sql_them_benh + " INSERT INTO DM_MA_BENH_SU_DUNG (MA_BENH, PHAN_LOAI) VALUES('" + ma_benh.Replace("'", "''") + "','BENH_YHCT') ";
                                }
                                else
                                {
                                    cho_phep = dr["CHO_PHEP"].ToString();
                                }
                                Connection_130.Close();
                            }
                            catch
                            {

                            }
                            Connection_130.Close();

                            if (cho_phep != "1")
                            {
                                if (HamDungChung.GetICDCode_YHCT(ma_benh) != "True")
                                {
                                    loi_XML1 += xuong_dong_tab + "[27]($) MA_BENH_YHCT [" + ma_benh + "] không tồn tại trong danh mục bệnh YHCT. Cổng GĐBH không nhận hồ sơ";
                                    so_loi_xml1++;
                                }

                            }



                        }
                        catch
                        {

                        }
                        iii = iii + 1;
                    }

                    step = 270;
                    if (sql_them_benh != "")
                        HamDungChung.ExecuteSqlCommand(connectionString_130, sql_them_benh, "XML_01_CHECKER");



                }

            }

            step = 280;
            // An empty MA_KHOA contains no ';', so it takes this branch and is looked up as an
            // empty code.
            if (MA_KHOA.IndexOf(";") == -1)
            {
                string SQL_NAP_XML = "SELECT * FROM DM_KHOA_AX WHERE MA= @MA_KHOA";
                SqlCommand cmd = new SqlCommand(SQL_NAP_XML, Connection_130);
                cmd.Parameters.AddWithValue("@MA_KHOA", MA_KHOA);
                try
                {
                    Connection_130.Open();
                    SqlDataReader dr = cmd.ExecuteReader();
                    if (!dr.Read())
                    {
                        loi_XML1 += xuong_dong_tab + "[56] MA_KHOA [" + MA_KHOA + "] chưa khai báo.";
                        so_loi_xml1++;
                    }
                    Connection_130.Close();
                }
                catch
                {

                }
                Connection_130.Close();
            }

            step = 290;
            // Each ';'-separated department code must exist in DM_KHOA_AX, and one error is
            // counted for each missing part.
            if (MA_KHOA.IndexOf(";") != -1)
            {
                int sl_khoa = 0;
                char charToCount = ';';

                foreach (char c in MA_KHOA)
                {
                    if (c == charToCount)
                    {
                        sl_khoa++;
                    }
                }
                string ma_khoa = "";
                string[] arrListStr = MA_KHOA.Split(';');
                int iii = 0;
                while (iii < arrListStr.Length)
                {
                    try
                    {
                        try
                        {
                            ma_khoa = arrListStr[iii];
                            string SQL_NAP_XML = "SELECT * FROM DM_KHOA_AX WHERE MA= @MA_KHOA";
                            SqlCommand cmd = new SqlCommand(SQL_NAP_XML, Connection_130);
                            cmd.Parameters.AddWithValue("@MA_KHOA", ma_khoa);
                            Connection_130.Open();
                            try
                            {
                                SqlDataReader dr = cmd.ExecuteReader();
                                if (!dr.Read())
                                {
                                    loi_XML1 += xuong_dong_tab + "[56] MA_KHOA [" + ma_khoa + "] chưa khai báo.";
                                    so_loi_xml1++;
                                }
                            }
                            catch
                            {

                            }
                            Connection_130.Close();
                        }
                        catch (Exception ex)
                        {
                            Thong_bao(MA_KHOA + " - " + ex?.ToString(), "E48111601: " + MA_LK);
                        }



                    }
                    catch
                    {

                    }
                    iii = iii + 1;
                }
            }

            step = 300;
            // Kiểm tra hồ sơ CHECKOUT đã gửi Checkin chưa???
            string kt_checkin = "SELECT * FROM DS_HS_DA_KT WHERE MA_LK = @MA_LK AND Checkin_BH <>''";

            // The checkin source depends on TL_Gui_HS_qua_WEB_SERVICE. Either way, finding no row
            // is an error only when Kiem_Tra_XML_Checkin is "1".
            if (TL_Gui_HS_qua_WEB_SERVICE != "0")
            {
                kt_checkin = "SELECT * FROM XML_LIST WHERE MA_LK = @MA_LK AND LOAI_HS = 'CHECKIN' AND maKetQua='200'";
            }

            int chua_checkin = 0;
            Connection_130.Open();
            try
            {
                SqlCommand cmd_checkin = new SqlCommand(kt_checkin, Connection_130);
                cmd_checkin.Parameters.AddWithValue("@MA_LK", MA_LK);
                SqlDataReader dr_checkin = cmd_checkin.ExecuteReader();
                if (!dr_checkin.Read() && Kiem_Tra_XML_Checkin == "1")
                {
                    loi_XML1 += xuong_dong_tab + "Hồ sơ Checkout chưa gửi Checkin";
                    so_loi_xml1++;
                    // This flag, together with the same-day test below, decides whether the
                    // checkin is pushed again to the HIS database.
                    chua_checkin = 1;
                }

            }
            catch (Exception ex)
            {
                Thong_bao(ex.Message + "\r\n" + code_kcb, "Mã lỗi E407131415");
            }
            Connection_130.Close();
            // Kiểm tra hồ sơ CHECKOUT đã gửi Checkin chưa??? Cuối


            // Bắt đầu kiểm tra hôm nay đã đẩy dữ liệu từ 130 sang HIS chưa

            step = 301;
            int da_day_hom_nay = 0;
            // Finds a CHECKIN entry in LOG_GUI_XML whose ngay_gui text begins with today's
            // yyyyMMdd.
            string sql_da_day = "SELECT * FROM LOG_GUI_XML where MA_LK = @MA_LK AND LOAI_HS = 'CHECKIN' AND ngay_gui like '" + DateTime.Now.ToString("yyyyMMdd") + "%'";
            Connection_130.Open();
            try
            {
                SqlCommand cmd_checkin = new SqlCommand(sql_da_day, Connection_130);
                cmd_checkin.Parameters.AddWithValue("@MA_LK", MA_LK);
                SqlDataReader dr_checkin = cmd_checkin.ExecuteReader();
                if (dr_checkin.Read())
                {
                    da_day_hom_nay = 1;
                }

            }
            catch (Exception ex)
            {
                Thong_bao(ex.Message + "\r\n" + code_kcb, "Mã lỗi E5631032");
            }
            Connection_130.Close();

            // Kết thúc kiểm tra hôm nay đã đẩy dữ liệu từ 130 sang HIS chưa

            step = 302;

            // The push happens only when the checkin is missing and none was logged today, which
            // limits it to once per day. It runs on connectionString_HIS, so it needs the HIS
            // settings that load_setting loads.
            if (chua_checkin == 1 && da_day_hom_nay == 0)
            {
                step = 303;
                string code = "UPDATE checkin_recall SET trangthai = '0' WHERE makcb = '" + MA_LK.Replace("'", "''") + "'";
                if (phien_ban_his == "6.0")
                {
                    code = "insert into xml130chocheckin(makcb, ngaycheckin, noicheckin) SELECT makcb, ngaydk, iddoituongkcb FROM dangky WHERE makcb = '" + MA_LK.Replace("'", "''") + "'";
                }
                // The note is added to the error text without increasing the counter.
                loi_XML1 = loi_XML1 + " (Đã đẩy lại checkin)";
                HamDungChung.ExecuteSqlCommand(connectionString_HIS, code, "XML_01_CHECKER");
            }
            step = 500;

            // "OK" replaces the empty text, so readers of LOI can tell a clean record from a row
            // that was never filled.
            if (loi_XML1 == "")
            {
                loi_XML1 = "OK";
            }

            DS_Loi_XML1 = loi_XML1;

            // Writes the result text and count to a file named after MA_LK, so a record without
            // MA_LK produces "_XML1.txt".
            SaveLogger.Save_Log_XML_To_Temp(MA_LK + "_XML1.txt", DS_Loi_XML1, so_loi_xml1);

            // One batch sets NGAY_KT on every TRANG_THAI_KIEM_TRA row with XML '1', then stores
            // the error text (quotes doubled) and the count on the Log_loi_XML status row.
            sql = "UPDATE TRANG_THAI_KIEM_TRA SET NGAY_KT ='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "' WHERE XML='1' " +
                "UPDATE Log_loi_XML SET LOI = N'" + DS_Loi_XML1.Replace("'", "''") + "',SO_LOI = '" + so_loi_xml1.ToString() + "' WHERE XML='1'";
            HamDungChung.ExecuteSqlCommand(connectionString_130, sql, "XML_01_CHECKER");
            step = 510;

            // Marks both the '1' and '0' status rows DONE. Only after this is the "XML1" done
            // signal sent.
            sql = "UPDATE Log_loi_XML SET TRANG_THAI = N'DONE' WHERE XML IN ('1','0')";

            HamDungChung.ExecuteSqlCommand(connectionString_130, sql, "XML_01_CHECKER");

            // kết thúc kiểm tra
            GuiVeMain("done", "XML1");
        }


        /// <summary>
        /// Maps the local name of each direct child of the root to its Value, which joins the text
        /// of all its descendants. Namespaces are dropped, and a repeated tag keeps its last value.
        /// A missing file sends STOP and returns an empty map. Malformed XML makes XElement.Load
        /// throw.
        /// </summary>
        public Dictionary<string, string> Doc_XML1(string pathToXML1)
        {
            Dictionary<string, string> duLieu = new Dictionary<string, string>();
            if (!File.Exists(pathToXML1))
            {
                GuiVeMain("XML_01_CHECKER Không thấy XML1", "STOP");
                return duLieu;
            }

            XElement doc = XElement.Load(pathToXML1);
            foreach (XElement element in doc.Elements())
            {
                string tag = element.Name.LocalName;
                string text = element.Value;
                duLieu[tag] = text;
            }

            return duLieu;
        }

        /// <summary>
        /// Carries (text, category) pairs: "done" with "XML0" or "XML1", or a message with "STOP".
        /// </summary>
        public event Action<string, string> BaoCaoTienDo;

        /// <summary>
        /// Does nothing when there are no subscribers, so a run without a listener still finishes
        /// its database writes.
        /// </summary>
        void GuiVeMain(string dong, string PhanLoai)
        {
            BaoCaoTienDo?.Invoke(dong, PhanLoai);
        }

    }
}
