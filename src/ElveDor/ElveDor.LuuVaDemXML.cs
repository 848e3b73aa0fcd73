/*
 * Saves the checked record and keeps the save and send queues counted. LUU_3360 reads header
 * fields through SafeGet, works out group totals from XML2 and XML3 with Tinh_tien_3360_FromXML,
 * warns when they stray from T_TONGCHI_BV by more than 1, and replaces the record's DS_3360 row
 * with one parameterized delete-and-insert. dung sets stop commands on LenhDieuKhien, calls
 * ChayLaiHoSo, and saves the error log box to Log_loi.txt. Kiem_Tra_Ky_Tu_La looks for control
 * characters and their escaped forms in XML5 and XML13 and passes hits to XoaKyTuLaTrongXML, which
 * strips them, rewrites the file and builds an XML_Full file. Dem_XML_Chua_Luu counts waiting XML
 * files and starts LUU_FILE_XML behind the isLuuFileXmlRunning flag. DemSoXmlChuaGuiWebservice
 * counts LOG_GUI_XML rows that have no MA_GIAO_DICH.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Drawing.Printing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using Microsoft.VisualBasic;
using static ObsaVio.HamDungChung;
using System.Net.Http;
using Microsoft.Win32;
using System.Management;
using System.Net.Http.Headers;
using System.Data.SqlClient;
using Newtonsoft.Json;

namespace ElveDor
{
    public partial class ElveDor : Form
    {
        /// <summary>
        /// MA_BN is filled from XML1's MA_LK. If that lookup throws, the error is saved through
        /// save_loi_phan_mem, MA_BN stays "", and the save is skipped.
        /// </summary>
        public async void LUU_3360()
        {
            loi_tien_3360 = "";
            string code = "";
            string MA_BN = "";
            string path2 = @"Temp_XML\" + DocMaHoSo() + "_XML2.xml";   //Thuốc
            string path3 = @"Temp_XML\" + DocMaHoSo() + "_XML3.xml";   //CLS và XQ/CT/MRI/SA, TDCN, Phẫu thuật thủ thuật
            try
            {
                MA_BN = await LayDuLieu_XML1("MA_LK");
            }
            catch (Exception ex)
            {
                save_loi_phan_mem("Lỗi khi lưu 3360 E55200822 - Lỗi lấy MA_BN: " + ex.Message + "\r\n" + ex.StackTrace);
            }

            if (MA_BN != "")
            {
                try
                {
                    // ✅ Lấy toàn bộ dữ liệu bằng hàm SafeGet()
                    string HO_TEN = SafeGet("HO_TEN", -1); ;            // string
                    // Substring trims fields to fixed widths: NGAY_SINH to 8 characters (a
                    // 12-digit date-time keeps only its day part), MA_THE_BHYT to 15, MA_DKBD to
                    // 5, the two card dates to 8 and MA_DOITUONG_KCB to 1. A shorter value throws
                    // ArgumentOutOfRangeException, which the catch below reports, and no row is
                    // written.
                    string NGAY_SINH = SafeGet("NGAY_SINH", -1).Substring(0, 8); ;       // string
                    string GIOI_TINH = SafeGet("GIOI_TINH", -1);    // int
                    string DIA_CHI = SafeGet("DIA_CHI", -1); ;
                    string MA_THE_BHYT = SafeGet("MA_THE_BHYT", -1).Substring(0, 15);  // string
                    string MA_DKBD = SafeGet("MA_DKBD", -1).Substring(0, 5);     // string
                    string GT_THE_TU = SafeGet("GT_THE_TU", -1).Substring(0, 8);          // string / datetime
                    string GT_THE_DEN = SafeGet("GT_THE_DEN", -1).Substring(0, 8);       // string / datetime
                    string MA_BENH_CHINH = SafeGet("MA_BENH_CHINH", -1); // string
                    string MA_BENH_KT = SafeGet("MA_BENH_KT", -1);      // string
                    string MA_DOITUONG_KCB = SafeGet("MA_DOITUONG_KCB", -1).Substring(0, 1); // string/int
                    string MA_NOI_DI = SafeGet("MA_NOI_DI", -1);        // string
                    string NGAY_VAO = SafeGet("NGAY_VAO", -1);          // datetime
                    string NGAY_RA = SafeGet("NGAY_RA", -1);            // datetime
                    string SO_NGAY_DTRI = SafeGet("SO_NGAY_DTRI", -1);   // int
                    string KET_QUA_DTRI = SafeGet("KET_QUA_DTRI", -1);   // string
                    string TINH_TRANG_RV = SafeGet("TINH_TRANG_RV", -1); // string
                    string NGAY_TTOAN = SafeGet("NGAY_TTOAN", -1);      // datetime
                    string T_TONGCHI_BV = SafeGet("T_TONGCHI_BV", -1);  // double
                    // Group codes per column: from XML3, XN uses 1, CDHA 2 and 3, PTTT 8 and 18,
                    // VCHUYEN 12, KHAM 13, GIUONG 14 to 16. From XML2, THUOC uses 4 and MAU uses 7
                    // and 17. T_VTYT is taken from XML1 instead.
                    string T_XN = Tinh_tien_3360_FromXML(path3, "'1'"); // double
                    string T_CDHA = Tinh_tien_3360_FromXML(path3, "'2','3'"); // double
                    string T_THUOC = Tinh_tien_3360_FromXML(path2, "'4'"); // double
                    string T_MAU = Tinh_tien_3360_FromXML(path2, "'7','17'"); // double
                    string T_PTTT = Tinh_tien_3360_FromXML(path3, "'8','18'"); // double
                    string T_VTYT = SafeGet("T_VTYT", -1); // double
                    string T_VCHUYEN = Tinh_tien_3360_FromXML(path3, "'12'"); // double
                    string T_KHAM = Tinh_tien_3360_FromXML(path3, "'13'"); // double
                    string T_GIUONG = Tinh_tien_3360_FromXML(path3, "'14','15','16'"); // double
                    // The three ratio columns are always stored as "0".
                    string T_DVKT_TYLE = "0"; // double
                    string T_THUOC_TYLE = "0"; // double
                    string T_VTYT_TYLE = "0"; // double
                    string T_BNTT = SafeGet("T_BNTT", -1); // double
                    string T_BNCCT = SafeGet("T_BNCCT", -1); // double
                    // The stored T_BNTT is T_BNTT plus T_BNCCT: 20000 and 5000 give "25000".
                    // double.Parse throws on empty or non-numeric text, which ends in the catch
                    // with no row written.
                    double t_bntt_double = double.Parse(T_BNTT, System.Globalization.CultureInfo.InvariantCulture) + double.Parse(T_BNCCT, System.Globalization.CultureInfo.InvariantCulture);
                    T_BNTT = t_bntt_double.ToString(System.Globalization.CultureInfo.InvariantCulture);

                    string T_BHTT = SafeGet("T_BHTT", -1); // double
                    string T_NGUONKHAC = SafeGet("T_NGUONKHAC", -1); // double
                    string T_BHTT_GDV = SafeGet("T_BHTT_GDV", -1); // double
                    string NAM_QT = SafeGet("NAM_QT", -1); // string/int
                    string THANG_QT = SafeGet("THANG_QT", -1); // string/int
                    string MA_LOAI_KCB = SafeGet("MA_LOAI_KCB", -1);
                    string MA_KHOA = SafeGet("MA_KHOA", -1); //Mã của nơi lập bảng kê (Đơn vị có con dấu)
                    string MA_CSKCB = SafeGet("MA_CSKCB", -1);
                    string MA_KHUVUC = SafeGet("MA_KHUVUC", -1);
                    // 🔍 Kiểm tra tổng hợp tiền trước khi lưu
                    double tongchi = ParseDoubleSafe(T_TONGCHI_BV);
                    // The nine detail columns are compared with T_TONGCHI_BV using a tolerance of
                    // 1. A total of 500000 against parts of 499999.5 gives a diff of 0.5 and no
                    // warning; parts of 499998 give a diff of 2 and a warning. The warning only
                    // fills loi_tien_3360 and does not stop the save.
                    double sumDetail = ParseDoubleSafe(T_XN) + ParseDoubleSafe(T_CDHA) + ParseDoubleSafe(T_THUOC) +
                        ParseDoubleSafe(T_MAU) + ParseDoubleSafe(T_PTTT) + ParseDoubleSafe(T_VTYT) +
                        ParseDoubleSafe(T_VCHUYEN) + ParseDoubleSafe(T_KHAM) + ParseDoubleSafe(T_GIUONG);

                    double diff = Math.Abs(tongchi - sumDetail);

                    if (diff > 1)
                    {
                        loi_tien_3360 = $"⚠️ Cảnh báo: T_TONGCHI_BV = {tongchi:F2}, " +
                            $"nhưng tổng các khoản = {sumDetail:F2}. " +
                            $"Chênh lệch = {diff:F2}";
                    }

                    // =====================================================
                    // ✅ Xóa và chèn dữ liệu mới vào bảng DS_3360
                    // =====================================================
                    string[] thamSo = {
                        MA_BN, HO_TEN, NGAY_SINH, GIOI_TINH, DIA_CHI, MA_THE_BHYT,
                        MA_DKBD, GT_THE_TU, GT_THE_DEN, MA_BENH_CHINH, MA_BENH_KT, MA_DOITUONG_KCB,
                        MA_NOI_DI, NGAY_VAO, NGAY_RA, SO_NGAY_DTRI, KET_QUA_DTRI, TINH_TRANG_RV,
                        NGAY_TTOAN, T_TONGCHI_BV, T_XN, T_CDHA, T_THUOC, T_MAU, T_PTTT,
                        T_VTYT, T_DVKT_TYLE, T_THUOC_TYLE, T_VTYT_TYLE, T_KHAM, T_GIUONG,
                        T_VCHUYEN, T_BNTT, T_BHTT, T_BHTT_GDV, MA_KHOA, NAM_QT, THANG_QT,
                        MA_KHUVUC, MA_LOAI_KCB, MA_CSKCB, T_NGUONKHAC
                    };

                    // The delete and the insert run as one batch and share @p0, the MA_BN. thamSo
                    // holds 42 values whose order must match the 42 insert columns one for one.
                    // Some columns take differently named sources: MA_BENH_KT goes into
                    // MA_BENHKHAC, MA_DOITUONG_KCB into MA_LYDO_VVIEN, MA_NOI_DI into
                    // MA_NOI_CHUYEN, and T_BHTT_GDV into T_NGOAIDS.
                    string delete = "DELETE DS_3360 WHERE MA_BN = @p0 ";
                    string insert = "INSERT INTO DS_3360(MA_BN, HO_TEN, NGAY_SINH, GIOI_TINH, DIA_CHI, MA_THE, " +
                    "MA_DKBD, GT_THE_TU, GT_THE_DEN, MA_BENH, MA_BENHKHAC, MA_LYDO_VVIEN, MA_NOI_CHUYEN, " +
                    "NGAY_VAO, NGAY_RA, SO_NGAY_DTRI, KET_QUA_DTRI, TINH_TRANG_RV, NGAY_TTOAN, T_TONGCHI, " +
                    "T_XN, T_CDHA, T_THUOC, T_MAU, T_PTTT, T_VTYT, T_DVKT_TYLE, T_THUOC_TYLE, T_VTYT_TYLE, " +
                    "T_KHAM, T_GIUONG, T_VCHUYEN, T_BNTT, T_BHTT, T_NGOAIDS, MA_KHOA, NAM_QT, THANG_QT," +
                    "MA_KHUVUC, MA_LOAIKCB, MA_CSKCB, T_NGUONKHAC)";

                    // Builds " VALUES(@p0, @p1, ..., @p41)" from the positions in thamSo, so
                    // adding a value means adding its column at the same position.
                    string value = " VALUES(" + string.Join(", ", thamSo.Select((v, k) => "@p" + k)) + ")";

                    code = delete + insert + value;
                    if(code != "")
                    {
                        using (var conn = new SqlConnection(connectionString_130))
                        using (var cmd = new SqlCommand(code, conn))
                        {
                            for (int i = 0; i < thamSo.Length; i++)
                            {
                                // A null value is sent as an empty string. AddWithValue types each
                                // parameter from its string value.
                                cmd.Parameters.AddWithValue("@p" + i, thamSo[i] ?? "");
                            }
                            conn.Open();
                            cmd.ExecuteNonQuery();
                        }
                    }

                    // For each FILE_NAME and LOAI_HS pair, keeps only the row with the highest ID.
                    // For example, rows with IDs 5, 9 and 12 for the same pair lose 5 and 9.
                    string LOG_GUI_XML = "DELETE FROM LOG_GUI_XML WHERE ID NOT IN (SELECT MAX(ID) FROM LOG_GUI_XML GROUP BY FILE_NAME, LOAI_HS);";
                    ExecuteSqlCommand(connectionString_130, LOG_GUI_XML, "LOG_GUI_XML", "LUU_3360", @"E:\Project\ElveDor - Class\ElveDor\KiemTraDuLieu.cs", 2817);
                }
                catch(Exception ex)
                {
                    Thong_bao(MA_LK + " - Loại HS : " + LOAI_HS + " - Lỗi E47141530 " + "\r\n SQL = " + code + "\r\n : EX = (" + ex.ToString() + ")\r\n" + ex.StackTrace, "Lỗi khi lưu 3360");
                }
            }
        }

        /// <summary>
        /// Stop commands are set for XML2, XML3, XML4, XML5 and XML9. An empty loi skips the saved
        /// error message. ChayLaiHoSo is called first with MA_LK and, at the end, possibly again
        /// with the text box value.
        /// </summary>
        public void dung(string loi)
        {

            ChayLaiHoSo(MA_LK);
            LenhDieuKhien.Lenh_XML2 = "STOP";
            LenhDieuKhien.Lenh_XML3 = "STOP";
            LenhDieuKhien.Lenh_XML4 = "STOP";
            LenhDieuKhien.Lenh_XML5 = "STOP";
            LenhDieuKhien.Lenh_XML9 = "STOP";
            if (loi != "")
            {
                save_loi_phan_mem("Dừng phần mềm do lỗi "+loi);
            }
            string noiDungLog = "";

            // When called off the UI thread, the log text is read and the buttons are switched
            // inside Invoke. Invoke waits for the delegate, so noiDungLog is filled before it is
            // used below.
            if (richTextBox_log_loi.InvokeRequired)
            {
                richTextBox_log_loi.Invoke((MethodInvoker)(() =>
                {
                    noiDungLog = richTextBox_log_loi.Text; // Lưu vào biến an toàn

                    btn_thuc_hien.Visible = true;
                    btn_dung.Visible = false;
                    lbl_status.Text = "ĐANG DỪNG KIỂM TRA";
                }));
            }
            else
            {
                noiDungLog = richTextBox_log_loi.Text;

                btn_thuc_hien.Visible = true;
                btn_dung.Visible = false;
                lbl_status.Text = "ĐANG DỪNG KIỂM TRA";
            }

            // Only logs longer than 20 characters are written. Deleting first, then appending,
            // leaves Log_loi.txt holding just this log; a write failure shows a message that
            // closes after 2 seconds.
            if (!string.IsNullOrEmpty(noiDungLog) && noiDungLog.Length > 20)
            {
                try
                {
                    File.Delete("Log_loi.txt");

                    using (FileStream fs = new FileStream("Log_loi.txt", FileMode.Append))
                    using (StreamWriter log = new StreamWriter(fs, Encoding.UTF8))
                    {
                        log.Write(noiDungLog);
                    }
                }
                catch(Exception ex)
                {
                    AutoClosingMessageBox.Show(ex.Message+"\r\n" + ex.StackTrace,"Lỗi lưu vào Log E005", 2000, MessageBoxButtons.OK, DialogResult.None);
                }
            }




            // Skipped when label24 already shows the all-done text or when txt_ma_lk is empty.
            if (!label24.Text.Contains("✅ Hoàn thành tất cả"))
            {
                if (txt_ma_lk.Text != "")
                {
                    ChayLaiHoSo(txt_ma_lk.Text);
                }
            }
        }

        /// <summary>
        /// XML5 is scanned for the raw 0x1C character and a list of escaped control-character
        /// forms. XML13 is scanned for the raw character and the &amp;#x1C and &amp;#x001C; forms.
        /// A hit is reported through ShowE, adds a heading and message to loi_dinh_dang, and hands
        /// the file to XoaKyTuLaTrongXML.
        /// </summary>
        public void Kiem_Tra_Ky_Tu_La()
        {
            chk_HoanThanhKiemTra.Text = "Kiểm tra ký tự lạ";
            string path = @"Temp_XML\" + DocMaHoSo() + "_XML5.xml";
            string path2 = @"Temp_XML\" + DocMaHoSo() + "_XML13.xml";
            lbl_step_kien_count.Text = "K5";
            if (File.Exists(path))
            {
                string xml = "XML5";
                string ten_xml = "\r\n\r\n* XML5 - Chỉ tiêu diễn biến lâm sàng";

                // Đọc nội dung file
                string noi_dung = File.ReadAllText(path, Encoding.UTF8);

                // Kiểm tra sự tồn tại của ký tự lạ
                char ky_tu_la = '\x1C'; // Ký tự lạ

                // Danh sách các chuỗi cần kiểm tra (chứa trong chuỗi văn bản)
                string[] danh_sach_ky_tu = {
                    "&#x1C", "&#x001C;", "0x1C", "&#x0;", "&#x1;", "&#x2;", "&#x3;", "&#x4;",
                    "&#x5;", "&#x6;", "&#x7;", "&#x8;", "&#xB;", "&#xC;", "&#xE;", "&#xF;"
                };

                bool loi = noi_dung.Contains(ky_tu_la) ||
                           danh_sach_ky_tu.Any(m => noi_dung.Contains(m));

                if (loi)
                {
                    ShowE(DocMaHoSo(), 2914, "Kiem_Tra_Ky_Tu_La", @"E:\Project\ElveDor - Class\ElveDor\KiemTraDuLieu.cs");
                    loi_dinh_dang += ten_xml + "\r\n    " + "~~~ !!!---  Lỗi định dạng trong file XML " + txt_ma_lk.Text + " - Có ký tự lạ [&#x1C;] trong " + xml + " --- !!! ~~~ \r\n";
                    XoaKyTuLaTrongXML(xml);
                }
            }
            if (File.Exists(path2))
            {
                chk_HoanThanhKiemTra.Text = "Kiểm tra ký tự lạ 2";
                string xml = "XML13";
                string ten_xml = "\r\n\r\n* XML13 - Chỉ tiêu dữ liệu giám định y khoa";
                string noi_dung = File.ReadAllText(path2, Encoding.UTF8);
                if (noi_dung.IndexOf("&#x1C") != -1 || noi_dung == "0x1C" || noi_dung.Contains('\x1C')
                    || noi_dung.Contains("&#x1C") || noi_dung.Contains("&#x001C;"))
                {
                    ShowE(DocMaHoSo(), 2932, "Kiem_Tra_Ky_Tu_La", @"E:\Project\ElveDor - Class\ElveDor\KiemTraDuLieu.cs");


                    loi_dinh_dang += ten_xml + "\r\n    " + "~~~ !!!---  Lỗi định dạng trong file XML " + txt_ma_lk.Text + " - Có ký tự lạ [&#x1C;] trong " + xml + " --- !!! ~~~ \r\n";
                    XoaKyTuLaTrongXML(xml);
                }
            }
        }

        /// <summary>
        /// Four steps. Listed tokens are removed with a plain Replace. Then every character
        /// XmlConvert.IsXmlChar rejects is dropped. The result is re-scanned for the 0x1C forms and
        /// for any character outside tab, LF, CR, 0x20–0xD7FF and 0xE000–0xFFFD. The file is
        /// rewritten only when that re-scan finds nothing.
        /// </summary>
        public void XoaKyTuLaTrongXML(string xml)
        {
            string path = @"Temp_XML\" + DocMaHoSo() + "_" + xml + ".xml";

            try
            {
                string content = File.ReadAllText(path, Encoding.UTF8);

                // 1️⃣ Loại bỏ ký tự lạ (0x1C) và dạng chuỗi XML (&#x1C; &#x001C; 0x1C)
                string[] badTokens = {
                    "\x1C", "&#x1C", "&#x001C;", "0x1C", "&#x0;","&#x1;", "&#x2;", "&#x3;",
                    "&#x4;", "&#x5;", "&#x6;", "&#x7;", "&#x8;", "&#xB;", "&#xC;", "&#xE;", "&#xF;"
                };

                foreach (var token in badTokens)
                {
                    content = content.Replace(token, "");
                }

                // 2️⃣ Loại bỏ các ký tự điều khiển (<0x20) trừ \t \n \r (nếu cần)
                var sanitized = new StringBuilder(content.Length);
                foreach (char ch in content)
                {
                    if (XmlConvert.IsXmlChar(ch))
                        sanitized.Append(ch);
                }
                content = sanitized.ToString();

                // 3️⃣ Kiểm tra lại để chắc chắn không còn ký tự lạ
                bool stillBad = content.Contains("\x1C")
                                || content.Contains("&#x1C;")
                                || content.Contains("&#x001C;")
                                || content.Contains("&#x1C")
                                || content.Contains("0x1C");

                foreach (char c in content)
                {
                    bool hopLe = c == '\t' || c == '\n' || c == '\r' ||
                                 (c >= 0x20 && c <= 0xD7FF) ||
                                 (c >= 0xE000 && c <= 0xFFFD);
                    if (!hopLe)
                    {
                        stillBad = true;
                        break;
                    }
                }


                // Whether or not the file was rewritten, execution goes on to build the XML_Full
                // file. Only an exception, through the return in the catch, skips that step.
                if (stillBad)
                {
                    ShowE("⚠️ Vẫn còn ký tự lạ trong file: " + path, 2993, "XoaKyTuLaTrongXML", @"E:\Project\ElveDor - Class\ElveDor\KiemTraDuLieu.cs");
                }
                else
                {
                    // 4️⃣ Nếu an toàn → ghi lại file
                    File.WriteAllText(path, content, Encoding.UTF8);
                }
            }
            catch (Exception ex)
            {
                ShowE($"Lỗi khi xử lý file: {ex.Message}\r\n"+ex.StackTrace, 3000, "XoaKyTuLaTrongXML", @"E:\Project\ElveDor - Class\ElveDor\KiemTraDuLieu.cs");
                return;
            }

            // MA_CSKCB is refreshed from XML1 through Doc_XML and becomes "" when the key is
            // absent.
            string path2 = @"Temp_XML\" + DocMaHoSo() + "_XML1.xml";
            if (File.Exists(path2))
            {
                var data = Doc_XML(path2);
                MA_CSKCB = data.ContainsKey("MA_CSKCB") ? data["MA_CSKCB"] : "";
            }

            // The folder text is joined directly to the name, so txt_path_checkout_his must end
            // with a separator. MA_LK "ABC" at 14:05:09 gives "XML_Full_ABC_140509.xml". This
            // lands in the folder Dem_XML_Chua_Luu counts.
            string path_xml_full = txt_path_checkout_his.Text + @"XML_Full_" + MA_LK + "_" + DateTime.Now.ToString("HHmmss") + ".xml";
            XMLFullCreator.TaoFileXMLFull(
                 thuMucXML: "Temp_XML",
                 fileOutput: path_xml_full,
                 maCSKCB: MA_CSKCB
             );
        }

        /// <summary>
        /// label_step_kiem_tra moves through Đ1, Đ2 and then CD, so a stuck label shows where the
        /// count stopped. A missing folder counts as 0. Only top-level *.xml files are counted. For
        /// example, 3 check-in files plus 2 check-out files give 5: the save box is unchecked,
        /// labelled "XML chưa đọc: 5", and LUU_FILE_XML is started. A count of 0 checks the box and
        /// shows SL_HS_Da_Luu.
        /// </summary>
        public async void Dem_XML_Chua_Luu()
        {
            this.Invoke((MethodInvoker)(() => { chk_HoanThanhLuu.Checked = false; }));

            try
            {
                label_step_kiem_tra.Text = "Đ1";
                int so_luong_file_checkin = 0;
                int so_luong_file_checkout = 0;

                // Lấy số lượng file XML trong thư mục Checkin_His và Checkout_His
                if (Directory.Exists(txt_path_checkin_his.Text))
                {
                    so_luong_file_checkin = Directory.GetFiles(txt_path_checkin_his.Text, "*.xml").Length;
                }
                if (Directory.Exists(txt_path_checkout_his.Text))
                {
                    so_luong_file_checkout = Directory.GetFiles(txt_path_checkout_his.Text, "*.xml").Length;
                }

                label_step_kiem_tra.Text = "Đ2";

                // Tổng số file chưa đọc = File ở Checkin + File ở Checkout
                tong_hs_moi = so_luong_file_checkin + so_luong_file_checkout;

                // Kiểm tra trực tiếp tổng số file
                if (tong_hs_moi > 0)
                {
                    // Nếu còn file -> Đang chạy / Chưa xong
                    chk_HoanThanhLuu.Checked = false;
                    chk_HoanThanhGui.Checked = false; // Tương tự cho phần Gửi
                    chk_HoanThanhLuu.Text = $"XML chưa đọc: {tong_hs_moi}";

                    // Vẫn gọi hàm xử lý đọc file
                    LUU_FILE_XML();
                }
                else
                {
                    // Hết sạch file -> Hoàn thành
                    chk_HoanThanhLuu.Checked = true;
                    chk_HoanThanhLuu.Text = "Hoàn thành lưu " + SL_HS_Da_Luu.ToString() + " XML: " + DateTime.Now;
                }

                label_so_hs_luu.Text = "Số XML chưa lưu: " + tong_hs_moi.ToString();

                // Đợi 0.5 giây cho UI mượt mà
                await Task.Delay(500);
            }
            catch (Exception ex)
            {
                Thong_bao("Lỗi khi đếm file XML: " + ex.Message + "\r\n" + ex.StackTrace, "E4102800");
            }

            this.Invoke((MethodInvoker)(() => { label_step_kiem_tra.Text = "CD"; }));
        }

        public void DemSoXmlChuaGuiWebservice()
        {
            // Runs only while Cho5Giay is 0. A failed integer parse keeps the previous
            // SL_XML_Chua_Gui, and any exception is ignored, leaving label_step_kiem_tra at the
            // last step marker (G3 or G4) it reached.
            if (Cho5Giay == 0)
            {
                // A row counts as unsent when MA_GIAO_DICH is NULL or empty.
                string sql = @"SELECT COUNT(*) AS sl 
                   FROM LOG_GUI_XML 
                   WHERE MA_GIAO_DICH IS NULL OR MA_GIAO_DICH = ''";

                try
                {
                    label_step_kiem_tra.Text = "G3";
                    using (var conn = new SqlConnection(connectionString_130))
                    {
                        using (var cmd = new SqlCommand(sql, conn))
                        {
                            conn.Open();
                            object result = cmd.ExecuteScalar();

                            if (result != null && int.TryParse(result.ToString(), out int count))
                            {
                                SL_XML_Chua_Gui = count;
                            }
                        }
                    }

                    label_step_kiem_tra.Text = "G4";
                    if (SL_XML_Chua_Gui > 0)
                    {
                        chk_HoanThanhGui.Checked = false;
                    }
                    else
                    {
                        chk_HoanThanhGui.Checked = true;
                    }
                    label_so_hs_gui.Text = "Số XML chưa gửi: " + SL_XML_Chua_Gui.ToString();
                    label_step_kiem_tra.Text = "G5";
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// isLuuFileXmlRunning lets only one save start at a time. It is set before Task.Run and
        /// cleared in the finally after dem_file ends, so a call made while a save is running
        /// returns at once. If building File_XML_To_DATABASE throws, the flag is cleared and a
        /// message box shows the error. The status text, with one dot and then two, shows how far
        /// the start got.
        /// </summary>
        private void LUU_FILE_XML()
        {
            chk_HoanThanhLuu.Text = "Đang mở chức năng lưu XML.";
            if (isLuuFileXmlRunning) return;

            isLuuFileXmlRunning = true;
            chk_HoanThanhLuu.Text = "Đang mở chức năng lưu XML..";
            try
            {
                // 🔴 Khởi chạy hàm trên thread riêng
                try
                {
                    var file_xml_to_database = new File_XML_To_DATABASE();
                    file_xml_to_database.BaoCaoTienDo += (dong, loai) =>
                    {
                        CapNhatTienDo_XML(dong, loai);
                    };

                    Task.Run(() =>
                    {
                        try
                        {
                            file_xml_to_database.dem_file(); // Đây là hàm lưu file → Trả dữ liệu qua biến toàn cục
                        }
                        finally
                        {
                            isLuuFileXmlRunning = false; // ✅ Mở lại sau khi xong
                        }
                    });
                }
                catch (Exception ex)
                {
                    isLuuFileXmlRunning = false;
                    MessageBox.Show(ex.Message + "\r\n" + ex.StackTrace, "LƯU FILE XML");
                }
            }
            catch // khi đã chạy, Task.Run mở lại cờ sau dem_file
            {
                isLuuFileXmlRunning = false;
            }
        }
    }
}
