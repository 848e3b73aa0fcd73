/*
 * Runs the check of one record and the money comparison that follows it. DATA_PTTT_TO_RAM waits
 * for the record's XML1 file under Temp_XML, reads NGAY_VAO and NGAY_RA from it, hands them to
 * DuLieuDungChung, then polls until DuLieuDungChung.DATA_PTTT_DaLam has rows. KIEM_TRA_XML resets
 * the per-section error headings, clears earlier results for the MA_LK in the database, stamps
 * ERROR//Status.txt, optionally runs the card check-in checker, then starts the checkers for
 * XML1–5, XML9 and XML6–15, and ends with kiem_tra_tien and LUU_3360. Tinh_tien_3360_FromXML and
 * ParseDoubleSafe sum THANH_TIEN_BV per MA_NHOM group from XML2 or XML3. WaitForHoanThanhAsync
 * polls trangThaiHoanThanh until no entry is false or the poll budget runs out. The steps share
 * form fields and the Temp_XML files named by HamDungChung.DocMaHoSo().
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml.Linq;
using LoadConfig;
using ObsaVio;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Media;
using Newtonsoft.Json;
using System.Text.Json;
using System.Net.Http.Formatting;


namespace ElveDor
{
    public partial class ElveDor : Form
    {
        /// <summary>
        /// Declared async void, so callers cannot await it; KIEM_TRA_XML moves on as soon as the
        /// first await here yields. Any wait below therefore runs alongside the rest of that check.
        /// </summary>
        public async void DATA_PTTT_TO_RAM()
        {
            // The two polling loops each allow 10 tries of 1000 ms, about 10 seconds per wait.
            int delayMilliseconds = 1000;
            int max_time = 10;


            // The loop ends when the XML1 file appears or the tries run out. On the tenth failed
            // wait max_time reaches 0: the record key is logged, dung("1559") and thuchien() are
            // called, and the loop condition then ends the loop.
            while (!File.Exists("Temp_XML\\" + HamDungChung.DocMaHoSo() + "_XML1.xml") && max_time > 0)
            {
                await Task.Delay(delayMilliseconds);
                max_time--;
                if (max_time <= 0)
                {
                     richTextBox_log_loi.Text += $"{ txt_ma_lk.Text }\r\nKhông tìm thấy file XML1.xml";
                    dung("1559");
                    thuchien();
                }
            }

            // Both dates come from XML1 before DaNapDayDu is asked, so they are read even when the
            // data turns out to be loaded already.
            string ngay_vao_data = await HamDungChung.LayDuLieu_XML1("NGAY_VAO");
            string ngay_ra_data = await HamDungChung.LayDuLieu_XML1("NGAY_RA");
            // The procedure data is stored only when DuLieuDungChung.DaNapDayDu returns false for
            // this pair of dates.
            if (!DuLieuDungChung.DaNapDayDu(ngay_vao_data, ngay_ra_data))
            {
                try
                {
                    // ParseExact with "yyyyMMddHHmm" is a format gate. A 12-digit
                    // year-month-day-hour-minute string passes. An 8-digit day-only string throws
                    // FormatException, which stops the run with dung("1659") before
                    // Luu_PTTT_Da_Lam_vao_RAM is reached.
                    DateTime dVao = DateTime.ParseExact(ngay_vao_data, "yyyyMMddHHmm", null);
                    DateTime dRa = DateTime.ParseExact(ngay_ra_data, "yyyyMMddHHmm", null);
                    DuLieuDungChung.Luu_PTTT_Da_Lam_vao_RAM(ngay_vao_data, ngay_ra_data);
                }
                catch (FormatException)
                {
                    dung("1659");
                    thuchien();
                }
                catch (Exception)
                {
                    // Any other exception, including one thrown by Luu_PTTT_Da_Lam_vao_RAM, stops
                    // the run with the separate code "1759".
                    dung("1759");
                    thuchien();
                }
            }

            // The try budget is reset so the row wait below gets its own 10 seconds.
            max_time = 10;



            // Waits for at least one row in DATA_PTTT_DaLam. On timeout only ShowE reports it;
            // unlike the file wait, dung is not called.
            while (DuLieuDungChung.DATA_PTTT_DaLam.Rows.Count < 1 && max_time > 0)
            {
                await Task.Delay(delayMilliseconds);
                max_time--;
                if (max_time <= 0)
                {
                    HamDungChung.ShowE($"KiemTraDuLieu - Không tìm dữ liệu PTTT - E585302", 1678, "DATA_PTTT_TO_RAM", @"E:\Project\ElveDor - Class\ElveDor\KiemTraDuLieu.cs");
                }
            }
        }
        /// <summary>
        /// The whole body sits in one try, so any exception not caught by an inner block is
        /// reported through Thong_bao with code E401010101 and ends the check.
        /// </summary>
        public async void KIEM_TRA_XML()
        {
            TrangThaiKiemTra = "Thực hiện kiểm tra hồ sơ " + LOAI_HS;
            lbl_ma_cskcb.Visible = true;

            try
            {

                // Raised while this check runs.
                dang_kiem_tra_xml = 1;


                // Each loi_XMLnn is assigned just its heading, which drops any text left from the
                // previous record.
                loi_XML00 = "\r\n***** XML1 - Chỉ tiêu trạng thái KCB *****";
                loi_XML01 = "\r\n***** XML1 - Chỉ tiêu tổng hợp KCB *****";
                loi_XML02 = "\r\n\r\n***** XML2 - Chỉ tiêu chi tiết thuốc *****";
                loi_XML03 = "\r\n\r\n***** XML3 - Chỉ tiêu chi tiết DVKT & VTYT *****";
                loi_XML04 = "\r\n\r\n***** XML4 - Chỉ tiêu chi tiết DV CLS *****";
                loi_XML05 = "\r\n\r\n***** XML5 - Chỉ tiêu diễn biến lâm sàng *****";
                loi_XML06 = "\r\n\r\n***** XML6 - Chỉ tiêu HSBA & chăm sóc HIV/AIDS *****";
                loi_XML07 = "\r\n\r\n***** XML7 - Chỉ tiêu dữ liệu giấy ra viện *****";
                loi_XML08 = "\r\n\r\n***** XML8 - Chỉ tiêu dữ liệu tóm tắt HSBA *****";
                loi_XML09 = "\r\n\r\n***** XML9 - Chỉ tiêu dữ liệu giấy chứng sinh *****";
                loi_XML10 = "\r\n\r\n***** XML10 - Chỉ tiêu dữ liệu giấy chứng nhận nghỉ dưỡng thai *****";
                loi_XML11 = "\r\n\r\n***** XML11 - Chỉ tiêu dữ liệu giấy chứng nhận nghỉ việc hưởng BHXH *****";
                loi_XML12 = "\r\n\r\n***** XML12 - Chỉ tiêu dữ liệu giám định y khoa *****";
                loi_XML13 = "\r\n\r\n***** XML13 - Chỉ tiêu dữ liệu giám định y khoa *****";
                loi_XML14 = "\r\n\r\n***** XML14 - Chỉ tiêu dữ liệu giấy hẹn khám lại *****";
                loi_XML15 = "\r\n\r\n***** XML15 - Chỉ tiêu thông tin quản lý điều trị bệnh lao *****";

  

                loi_checkin_the =  "\r\n\r\n==== Trạng thái Checkin Thẻ BHYT ====";

                TrangThaiKiemTra = "Đang nạp dữ liệu hồ sơ " + LOAI_HS;
                // The short awaits after each TrangThaiKiemTra change give the UI message loop a
                // turn, so the new status can show before the next blocking step.
                await Task.Delay(10);

                // Not awaited (the method is async void), so the XML1 wait and the procedure load
                // run alongside the steps below.
                DATA_PTTT_TO_RAM();

                string MA_LK = await HamDungChung.LayDuLieu_XML1("MA_LK");

                TrangThaiKiemTra = "Đang nạp dữ liệu hồ sơ. ";
                await Task.Delay(10);

                // Doubling single quotes keeps a MA_LK that contains an apostrophe inside the SQL
                // literal; for example O'B becomes O''B. A null MA_LK stays null and is
                // interpolated as an empty string.
                string maLkSql = MA_LK?.Replace("'", "''");
                // One batch of four statements. It removes this MA_LK's OK entries whose LOAI_HS
                // is CHECKOUT or empty. It empties TRANG_THAI_KIEM_TRA entirely. It sets every
                // Log_loi_XML row to this MA_LK with SO_LOI '0', empty loi and DONE NULL. It
                // removes this MA_LK's CHECKOUT error entries.
                string sql2 = $"DELETE DS_HS_OK WHERE MA_LK = '{maLkSql}' AND (LOAI_HS = 'CHECKOUT' OR LOAI_HS = '')" +
                    $" DELETE TRANG_THAI_KIEM_TRA " +
                    $" UPDATE Log_loi_XML SET MA_LK = '{maLkSql}', SO_LOI = '0' ,loi='', DONE = NULL " +
                    $" DELETE DS_HS_LOI WHERE MA_LK = '{maLkSql}' AND LOAI_HS = 'CHECKOUT'";
                // sql2 is also passed by ref to each XuLyKiemTraXML call below.
                HamDungChung.ExecuteSqlCommand(connectionString_130, sql2, "KiemTraDuLieu", "KIEM_TRA_XML", "E:\\Project\\ElveDor - Class\\ElveDor\\KiemTraDuLieu.cs", 1723);

                txt_ten_loai_kcb.Text = HamDungChung.GetLoaiKCB(txt_ma_loai_kcb.Text);

                // 1) Xóa file Status.txt cũ nếu có
                string statusFilePath = $"ERROR//Status.txt";
                // Deleting first, then appending, leaves Status.txt holding only this check's
                // timestamp line. A failed delete is reported, and the append still runs.
                if (File.Exists(statusFilePath))
                {
                    try
                    {
                        File.Delete(statusFilePath);
                    }
                    catch (Exception ex)
                    {
                        HamDungChung.ShowE(ex.Message + "\r\n" + ex.StackTrace, 1737, "KIEM_TRA_XML", @"E:\Project\ElveDor - Class\ElveDor\KiemTraDuLieu.cs");
                    }
                }

                // 2) Mở FileStream với FileMode.Append và ghi thời điểm kiểm tra
                try
                {
                    // FileMode.Append creates the file when it is missing.
                    using (FileStream fs = new FileStream(statusFilePath, FileMode.Append))
                    {
                        StreamWriter writeFile = new StreamWriter(fs, Encoding.UTF8);
                        writeFile.WriteLine(DateTime.Now.ToString());
                        writeFile.Flush();
                        writeFile.Close();
                    }
                }
                catch (Exception ex)
                {
                    HamDungChung.ShowE(ex.Message + "\r\n" + ex.StackTrace, 1751, "KIEM_TRA_XML", @"E:\Project\ElveDor - Class\ElveDor\KiemTraDuLieu.cs");
                }


                TrangThaiKiemTra = "Đang nạp dữ liệu hồ sơ.. ";
                await Task.Delay(10);

                // Kiem_Tra_Ky_So runs before the completion flags are reset with
                // Check_hoan_thanh("reset").
                Kiem_Tra_Ky_So();

                Check_hoan_thanh("reset");

                TrangThaiKiemTra = "Đang nạp dữ liệu hồ sơ... ";
                await Task.Delay(10);

                // The check-in step runs only for setting values "1", "2" and "3". The following
                // if covers every other value, so exactly one of the two branches runs.
                if (Kiem_Tra_TT_The_BHYT == "1" || Kiem_Tra_TT_The_BHYT == "2" || Kiem_Tra_TT_The_BHYT == "3")
                {
                    // Records in Temp_XML\KetQuaCheckIn.txt whether check-in was enabled. A failed
                    // save or a missing file is only noted in richTextBox_log_loi and does not
                    // stop the check.
                    bool daLuu = SaveLogger.SaveStringToTXT("Temp_XML", "KetQuaCheckIn.txt", "Có bật Checkin - " + Kiem_Tra_TT_The_BHYT);
                    if (daLuu == false)
                    {
                        richTextBox_log_loi.Text += "\r\n1 - Không thể lưu kết quả Checkin vào file - " + Kiem_Tra_TT_The_BHYT;
                    }


                    if (!File.Exists("Temp_XML\\KetQuaCheckIn.txt"))
                    {
                        richTextBox_log_loi.Text += "\r\n1 - Không có KetQuaCheckIn.txt - " + Kiem_Tra_TT_The_BHYT;
                    }



                    try
                    {

                        // DoEvents processes pending messages so the check-in label changes can
                        // paint before the checker starts.
                        Application.DoEvents();
                        lbl_checkin.Visible = true;
                        lbl_checkin.Text = "CheckIn ?";

                        // The checker is built for "CHECKOUT". It reports progress through
                        // CapNhatTienDo_XML and errors through ShowE. It runs on the thread pool,
                        // and the await brings any exception it throws back to the catch below.
                        Kiem_Tra_T_Tin_The_BH KiemTraXML_The_BH = new Kiem_Tra_T_Tin_The_BH("CHECKOUT");
                   
                        KiemTraXML_The_BH.BaoCaoTienDo += CapNhatTienDo_XML;
                        KiemTraXML_The_BH.BaoLoi += (string msg) =>
                        {
                            HamDungChung.ShowE("CheckIn lỗi: " + msg, 1790, "KIEM_TRA_XML", @"E:\Project\ElveDor - Class\ElveDor\KiemTraDuLieu.cs");
                        };

                        await Task.Run(() => KiemTraXML_The_BH.CHAY_KIEM_TRA());
                    }
                    catch (Exception e)
                    {
                        Thong_bao(e.Message + "\r\n", "Mã lỗi E406211001");
                    }


                }



                // When check-in is off, the CHECKIN step is marked done directly, so progress
                // tracking does not wait for a checker that never started.
                if (Kiem_Tra_TT_The_BHYT != "1" && Kiem_Tra_TT_The_BHYT != "2" && Kiem_Tra_TT_The_BHYT != "3")
                {

                    bool daLuu = SaveLogger.SaveStringToTXT("Temp_XML", "KetQuaCheckIn.txt", "Không bật Checkin - " + Kiem_Tra_TT_The_BHYT);
                    if (daLuu == false)
                    {
                        richTextBox_log_loi.Text += "\r\n2 - Không thể lưu kết quả Checkin vào file - " + Kiem_Tra_TT_The_BHYT;
                    }


                    if (!File.Exists("Temp_XML\\KetQuaCheckIn.txt"))
                    {
                        richTextBox_log_loi.Text += "\r\n 2 - Không có KetQuaCheckIn.txt";
                    }

                    CapNhatTienDo_XML("done", "CHECKIN");
                    Check_hoan_thanh("0");
                }



                // Each call hands XuLyKiemTraXML a start action. That action wires the checker's
                // progress and error events and then starts kt.Run with Task.Run without awaiting
                // it, so the checkers for XML1–5 and XML9 can run at the same time.
                XuLyKiemTraXML("XML1", lbl_run_xml1, connectionString_130,
                    () => {
                        var kt = new XML_01_CHECKER();
                        kt.BaoCaoTienDo += CapNhatTienDo_XML;
                        kt.BaoLoi += (msg) => HamDungChung.ShowE(msg + " - XML1", 1825, "KIEM_TRA_XML", @"E:\Project\ElveDor - Class\ElveDor\KiemTraDuLieu.cs");

                        Task.Run(() => kt.Run());
                    }, "E4851201", "E406211001", "OK", "0", "DONE", ref sql2);

                XuLyKiemTraXML("XML2", lbl_run_xml2, connectionString_130,
                    () => {
                        var kt = new XML_02_CHECKER();
                        kt.BaoCaoTienDo += CapNhatTienDo_XML;
                        kt.BaoLoi += (msg) => HamDungChung.ShowE(msg + " - XML2", 1841, "KIEM_TRA_XML", @"E:\Project\ElveDor - Class\ElveDor\KiemTraDuLieu.cs");

                        Task.Run(() => kt.Run());
                    }, "E4851202", "E406211002", "OK", "0", "DONE", ref sql2);

                XuLyKiemTraXML("XML3", lbl_run_xml3, connectionString_130,
                    () => {
                        // XML_03_CHECKER is the only one here that takes an extra argument, "1",
                        // besides the connection string.
                        var kt = new XML_03_CHECKER(connectionString_130, "1");
                        kt.BaoCaoTienDo += CapNhatTienDo_XML;
                        kt.BaoLoi += (msg) => HamDungChung.ShowE(msg + " - XML3", 1856, "KIEM_TRA_XML", @"E:\Project\ElveDor - Class\ElveDor\KiemTraDuLieu.cs");

                        Task.Run(() => kt.Run());
                    }, "E4851203", "E406211003", "OK", "0", "DONE", ref sql2);

                XuLyKiemTraXML("XML4", lbl_run_xml4, connectionString_130,
                    () => {
                        var kt = new XML_04_CHECKER(connectionString_130);
                        kt.BaoCaoTienDo += CapNhatTienDo_XML;
                        kt.BaoLoi += (msg) => HamDungChung.ShowE(msg + " - XML4", 1869, "KIEM_TRA_XML", @"E:\Project\ElveDor - Class\ElveDor\KiemTraDuLieu.cs");

                        Task.Run(() => kt.Run());
                    }, "E4851204", "E406211004", "OK", "0", "DONE", ref sql2);

                XuLyKiemTraXML("XML5", lbl_run_xml5, connectionString_130,
                    () => {
                        var kt = new XML_05_CHECKER(connectionString_130);
                        kt.BaoCaoTienDo += CapNhatTienDo_XML;
                        kt.BaoLoi += (msg) => HamDungChung.ShowE(msg + " - XML5", 1882, "KIEM_TRA_XML", @"E:\Project\ElveDor - Class\ElveDor\KiemTraDuLieu.cs");

                        Task.Run(() => kt.Run());
                    }, "E4851205", "E406211005", "Chưa nhập diễn biến (không thấy XML5)" + xuong_dong_tab, "1", "DONE", ref sql2);

                XuLyKiemTraXML("XML9", lbl_run_xml9, connectionString_130,
                    () => {
                        var kt = new XML_09_CHECKER(connectionString_130);
                        kt.BaoCaoTienDo += CapNhatTienDo_XML;
                        kt.BaoLoi += (msg) => HamDungChung.ShowE(msg + " - XML9", 1896, "KIEM_TRA_XML", @"E:\Project\ElveDor - Class\ElveDor\KiemTraDuLieu.cs");

                        Task.Run(() => kt.Run());
                    }, "E4851209", "E406211009", "OK", "0", "DONE", ref sql2);


                TrangThaiKiemTra = "Đang lấy thông tin. ";
                await Task.Delay(10);

                try
                {

                    // This checker covers XML6 to XML15 in one run and is awaited. Only its
                    // progress event is wired, so its failures surface only as exceptions caught
                    // below.
                    var kiemTraXML = new XML_6_To_15_CHECKER(connectionString_130);

                    kiemTraXML.BaoCaoTienDo += (dong, loai) =>
                    {
                        CapNhatTienDo_XML(dong, loai);
                    };

                    await Task.Run(() => kiemTraXML.CHAY_KIEM_TRA());

                }
                catch (Exception ex)
                {
                    Thong_bao(ex.Message + "\r\n" + ex.StackTrace, "Mã lỗi E406211003");
                }


                await Task.Delay(10);

                await Task.Delay(10);

                try
                {
                    // Runs synchronously on the calling thread. Its own try blocks report file
                    // errors, so this catch sees only what escapes them.
                    kiem_tra_tien();
                }
                catch (Exception ex)
                {
                    Thong_bao(ex.Message + "\r\n" + ex.StackTrace + "\r\n", "Mã lỗi E406211017");
                }

                // LUU_3360 is async void and is not awaited, so KIEM_TRA_XML returns while the
                // save may still be running.
                LUU_3360();
            }
            catch (Exception ex)
            {
                Thong_bao(ex.Message + "\r\n" + ex.StackTrace, "E401010101");
            }
        }

        /// <summary>
        /// Returns the total as an invariant two-decimal string, or "0" when the file is missing or
        /// cannot be loaded. A path containing "XML2" sums CHI_TIET_THUOC rows, and one containing
        /// "XML3" sums CHI_TIET_DVKT rows; any other path gives "0.00". For example, with
        /// maNhomList "'2','3'", rows (MA_NHOM 2, "150000") and (3, "1.200,50") give 150000 +
        /// 1200.5, returned as "151200.50".
        /// </summary>
        public string Tinh_tien_3360_FromXML(string filePath, string maNhomList)
        {
            if (!File.Exists(filePath))
                return "0";

            try
            {
                XDocument doc = null;

                try
                {
                    doc = XDocument.Load(filePath);
                    if (doc == null || doc.Root == null)
                        return "0";
                }
                catch (Exception ex)
                {
                    // A load failure stops the run with dung("loi3360") and counts as 0 for this
                    // column.
                    dung("loi3360");
                    HamDungChung.ShowE("Không thể đọc file: " + ex.Message, 2027, "Tinh_tien_3360_FromXML", @"E:\Project\ElveDor - Class\ElveDor\KiemTraDuLieu.cs");
                    return "0";
                }

                // Quotes are stripped, then the text is split on commas and trimmed, and blanks
                // are dropped: "'7','17'" becomes the set {7, 17}. Duplicate codes collapse in the
                // HashSet.
                var maNhoms = new HashSet<string>(
                    maNhomList.Replace("'", "").Split(',').Select(s => s.Trim()).Where(s => !string.IsNullOrEmpty(s))
                );

                double tong = 0;

                // The choice is a substring test on the whole path, so a folder name containing
                // XML2 or XML3 would also select that branch.
                if (filePath.Contains("XML2"))
                {
                    var thuocTien = doc.Descendants("CHI_TIET_THUOC")
                        .Select(item => new
                        {
                            maNhom = (string)item.Element("MA_NHOM"),
                            thanhTienStr = (string)item.Element("THANH_TIEN_BV")
                        })
                        .Where(x => !string.IsNullOrEmpty(x.maNhom) && maNhoms.Contains(x.maNhom))
                        .Select(x => ParseDoubleSafe(x.thanhTienStr));
                    // Rows with no MA_NHOM, or with a code outside the set, are skipped. An empty
                    // or unparseable THANH_TIEN_BV adds 0.
                    tong = thuocTien.Sum();
                }

                if (filePath.Contains("XML3"))
                {
                    var dvktTien = doc.Descendants("CHI_TIET_DVKT")
                        .Select(item => new
                        {
                            maNhom = (string)item.Element("MA_NHOM"),
                            thanhTienStr = (string)item.Element("THANH_TIEN_BV")
                        })
                        .Where(x => !string.IsNullOrEmpty(x.maNhom) && maNhoms.Contains(x.maNhom))
                        .Select(x => ParseDoubleSafe(x.thanhTienStr));
                    tong = dvktTien.Sum();
                }

                 // InvariantCulture always writes a dot as the decimal separator, matching the
                 // parsing done by ParseDoubleSafe and double.Parse elsewhere.
                 return tong.ToString("F2", CultureInfo.InvariantCulture);
            }
            catch (Exception ex)
            {
                HamDungChung.ShowE("Lỗi đọc XML: " + ex.Message, 2072, "Tinh_tien_3360_FromXML", @"E:\Project\ElveDor - Class\ElveDor\KiemTraDuLieu.cs");
                return "0";
            }
        }

        /// <summary>
        /// Accepts both comma-decimal and dot-decimal text. "1.000.000,00" loses its dots and then
        /// its comma becomes a dot, giving 1000000. "1000000,00" and "1,5" only swap the comma,
        /// giving 1000000 and 1.5. Text with only dots, such as "1.000", is left as is and parses
        /// as 1. Null, blank or unparseable input returns 0.
        /// </summary>
        private double ParseDoubleSafe(string input)
        {
            if (string.IsNullOrWhiteSpace(input))
                return 0;

            input = input.Trim();

            // Mẫu: "1.000.000,00"
            if (input.Contains(",") && input.Contains("."))
            {
                input = input.Replace(".", "").Replace(",", ".");
            }
            // Mẫu: "1000000,00"
            else if (input.Contains(","))
            {
                input = input.Replace(",", ".");
            }

            // NumberStyles.Any also allows signs, currency symbols, thousands separators and
            // exponents.
            if (double.TryParse(input, NumberStyles.Any, CultureInfo.InvariantCulture, out var result))
            {
                return result;
            }

            return 0;
        }

        // Kiểm tra tiền
        public void kiem_tra_tien()
        {
            // Adds up THANH_TIEN_BV and THANH_TIEN_BH over the XML2 drug rows and the XML3 service
            // rows. It then reads T_TONGCHI_BV and T_TONGCHI_BH from XML1's first CHITIEU_TONG_HOP
            // and sets lech_tien when the sums differ from those totals. Each file is read in its
            // own try, so a missing or broken file leaves its sums at 0 without blocking the
            // others.
            double tongXML2 = 0;
            double tongXML2_BHYT = 0;

            double tongXML3 = 0;
            double tongXML3_BHYT = 0;

            double tong_kham_LS = 0;
            double tongBHTT = 0;


            string xmlPath2 = @"Temp_XML\" + HamDungChung.DocMaHoSo() + @"_XML2.xml";
            if (File.Exists(xmlPath2))
            {
                try
                {
                    double thanhTien = 0;
                    double thanhTienBH = 0;

                    XDocument xmlDoc = XDocument.Load(xmlPath2);
                    var chiTietThuoc = xmlDoc.Descendants("CHI_TIET_THUOC");
                    foreach (var thuoc in chiTietThuoc)
                    {
                        double thanhTienThuoc = 0;
                        double thanhTienBHThuoc = 0;

                        string thanhTien_xml2 = thuoc.Element("THANH_TIEN_BV")?.Value;
                        string thanhTienBH_xml2 = thuoc.Element("THANH_TIEN_BH")?.Value;
                        // TryParse with InvariantCulture needs a dot decimal. A value it rejects
                        // sets the out variable to 0 and adds nothing, and no error is reported.
                        if (!string.IsNullOrEmpty(thanhTien_xml2))
                            double.TryParse(thanhTien_xml2, NumberStyles.Any, CultureInfo.InvariantCulture, out thanhTienThuoc);
                        if (!string.IsNullOrEmpty(thanhTienBH_xml2))
                            double.TryParse(thanhTienBH_xml2, NumberStyles.Any, CultureInfo.InvariantCulture, out thanhTienBHThuoc);

                        thanhTien += thanhTienThuoc;
                        thanhTienBH += thanhTienBHThuoc;
                    }

                    tongXML2 = thanhTien;
                    tongXML2_BHYT = thanhTienBH;

                }
                catch (Exception ex)
                {
                    Thong_bao(txt_ma_lk.Text + " - Lỗi đọc XML2: " + ex.Message + "\r\n" + ex.StackTrace, "E406201533_XML");
                }
            }

            string xmlPath3 = @"Temp_XML\" + HamDungChung.DocMaHoSo() + @"_XML3.xml";
            if (File.Exists(xmlPath3))
            {
                try
                {
                    double thanhTien = 0;
                    double thanhTienBH = 0;

                    XDocument xmlDoc = XDocument.Load(xmlPath3);
                    // Same summing as for XML2, applied to the CHI_TIET_DVKT rows.
                    var chiTietThuoc = xmlDoc.Descendants("CHI_TIET_DVKT");
                    foreach (var thuoc in chiTietThuoc)
                    {
                        double thanhTienThuoc = 0;
                        double thanhTienBHThuoc = 0;

                        string thanhTien_xml3 = thuoc.Element("THANH_TIEN_BV")?.Value;
                        string thanhTienBH_xml3 = thuoc.Element("THANH_TIEN_BH")?.Value;
                        if (!string.IsNullOrEmpty(thanhTien_xml3))
                            double.TryParse(thanhTien_xml3, NumberStyles.Any, CultureInfo.InvariantCulture, out thanhTienThuoc);
                        if (!string.IsNullOrEmpty(thanhTienBH_xml3))
                            double.TryParse(thanhTienBH_xml3, NumberStyles.Any, CultureInfo.InvariantCulture, out thanhTienBHThuoc);

                        thanhTien += thanhTienThuoc;
                        thanhTienBH += thanhTienBHThuoc;
                    }

                    tongXML3 = thanhTien;
                    tongXML3_BHYT = thanhTienBH;

                }
                catch (Exception ex)
                {
                    Thong_bao(txt_ma_lk.Text + " - Lỗi đọc XML3: " + ex.Message + "\r\n" + ex.StackTrace, "E406201533_XML");
                }
            }

            try
            {

                // XML1 is loaded without an existence check, so a missing file lands in the catch
                // and is reported with E406201531.
                XDocument xmlDoc = XDocument.Load(@"Temp_XML\" + HamDungChung.DocMaHoSo() + @"_XML1.xml");

                var rootElement = xmlDoc;
                var chiTieuTongHopElement = rootElement.Descendants("CHITIEU_TONG_HOP").FirstOrDefault();
                if (chiTieuTongHopElement != null)
                {
                    // A missing total element defaults to "0". Non-numeric text makes double.Parse
                    // throw, which is reported the same way and leaves both totals at 0.
                    string t_tongchi_bv_text = chiTieuTongHopElement.Element("T_TONGCHI_BV")?.Value ?? "0";
                    string t_tongchi_bh_text = chiTieuTongHopElement.Element("T_TONGCHI_BH")?.Value ?? "0";

                    double t_tongchi_bv = double.Parse(t_tongchi_bv_text, CultureInfo.InvariantCulture);
                    double t_tongchi_bh = double.Parse(t_tongchi_bh_text, CultureInfo.InvariantCulture);

                    tong_kham_LS = t_tongchi_bv;
                    tongBHTT = t_tongchi_bh;
                }

            }
            catch (Exception ex)
            {
                Thong_bao(txt_ma_lk.Text + ex.Message + "\r\n" + ex.StackTrace, "E406201531: Đọc XML1.xml");
            }


            // The hospital-price check compares the default ToString forms of the two numbers and
            // is skipped when the XML1 total is 0.
            double Tong23 = tongXML2 + tongXML3;

            lech_tien = "";

            // Kiểm tra nếu không bằng và khác "0"
            if (Tong23.ToString() != tong_kham_LS.ToString() && tong_kham_LS != 0)
            {
                lech_tien = $"\r\n\r\n $$$$$$$$$ Lệch tiền $$$$$$$$$ " +
                    $"\r\n Tổng chi = {tong_kham_LS}" +
                    $"\r\n Tổng tiền XML2 = {tongXML2}" +
                    $"\r\n Tổng tiền XML3 = {tongXML3}" +
                    $"\r\n Tổng XML2+Xml3 = {Tong23}";
            }

            // Insurance-side check. For example, XML2 BH 100000 plus XML3 BH 50000 gives 150000.
            // Against a T_TONGCHI_BH of 150000 no text is set; against 160000 lech_tien lists both
            // parts and their sum.
            double Tong23_BHYT = tongXML2_BHYT + tongXML3_BHYT;

            lech_tien = "";

            // Kiểm tra nếu không bằng và khác "0"
            if ((Tong23_BHYT.ToString()) != (tongBHTT.ToString()) && tongBHTT != 0)
            {
                lech_tien = $"\r\n\r\n $$$$$$$$$ Lệch tiền $$$$$$$$$ " +
                  $"\r\n Tổng BHTT = {tongBHTT}" +
                  $"\r\n Tổng tiền BH XML2 = {tongXML2_BHYT}" +
                  $"\r\n Tổng tiền BH XML3 = {tongXML3_BHYT}" +
                  $"\r\n Tổng XML2+Xml3 = {Tong23_BHYT}";
            }
        }

        /// <summary>
        /// waited counts polls, not seconds: with the defaults, 120 polls of 1000 ms is about two
        /// minutes. Returns 0 as soon as no entry is false, so an empty dictionary returns 0 at
        /// once. Otherwise it returns the number still false when the polls run out; with three
        /// entries and one still false, it returns 1.
        /// </summary>
        private async Task<int> WaitForHoanThanhAsync(int timeoutSeconds = 120, int delayMilliseconds = 1000)
        {
            int waited = 0;

            while (waited < timeoutSeconds)
            {
                int soChuaHoanThanh = trangThaiHoanThanh.Count(x => !x.Value);

                if (soChuaHoanThanh == 0)
                    return 0;

                await Task.Delay(delayMilliseconds);
                waited++;
            }

            return trangThaiHoanThanh.Count(x => !x.Value);
        }



    }
}
