/*
 * Gathers the error logs for the current txt_ma_lk value into one text and records the result on
 * screen and in the database. XUAT_LOI_XML resets sixteen header and count pairs, fills each from
 * a text file under Temp_XML through SaveLogger.DocLogXML_TuFilePath, then appends the form fields
 * lech_tien, loi_tien_3360, loi_dinh_dang and loi_checkin_the, plus any matching
 * DS_THE_BHYT_CHECKIN row. When the combined text is non-empty it may call GUI_HS_WEB_SERVICE,
 * moves the source file into a LOI folder, prepends a summary to richTextBox_log_loi and builds a
 * delete-then-insert batch for DS_HS_LOI; otherwise it logs an OK entry. In both cases it stamps
 * XML_LIST with the check time in one SQL batch. Kiem_Tra_Ky_So sets trang_thai_ky, which the
 * summary line shows, from whether a CHUKYDONVI element has content.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text.Json;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Data.SqlClient;
using static ObsaVio.HamDungChung;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Xml.Linq;
using System.Xml.Serialization;
using System.Xml.Schema;
using ObsaVio;
using ObsaVio.Properties;
using LoadConfig;
using Microsoft.VisualBasic;
using Control = System.Windows.Forms.Control;

namespace ElveDor
{
    public partial class ElveDor : Form
    {
        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal, and turns
        /// null into an empty string; for example O'Neil becomes O''Neil.
        /// </summary>
        private static string SqlText(string value)
        {
            return (value ?? "").Replace("'", "''");
        }

        /// <summary>
        /// Callers cannot await this method, so the only completion signal it gives is
        /// chk_HoanThanhKiemTra being checked at the very end. Most work is inside one try, so a
        /// failure partway through is logged and the rest of that block is skipped.
        /// </summary>
        public async void XUAT_LOI_XML() // XML0
        {
            // lastLoggedMaLK is set before the first await, so a second call for the same value
            // arriving during any later Task.Delay returns here instead of writing the result
            // twice.
            if (txt_ma_lk.Text == lastLoggedMaLK)
                return; // hồ sơ đã được ghi → bỏ
            lastLoggedMaLK = txt_ma_lk.Text;
            TrangThaiKiemTra = "Đang thống kê lỗi " + LOAI_HS;
            // Yields briefly after TrangThaiKiemTra is set, letting the message loop run before
            // the synchronous file reads that follow.
            await Task.Delay(10);
            try
            {
                // Each section starts as a header line with its count at zero; the header survives
                // only if that section's file exists, otherwise the branch below clears it so an
                // absent section adds nothing to all_loi.
                loi_XML00 = "\r\n***** XML0 - Chỉ tiêu trạng thái KCB *****";
                so_loi_XML00 = 0;
                loi_XML01 = "\r\n***** XML1 - Chỉ tiêu tổng hợp KCB *****";
                so_loi_XML01 = 0;
                loi_XML02 = "\r\n\r\n***** XML2 - Chỉ tiêu chi tiết thuốc *****";
                so_loi_XML02 = 0;
                loi_XML03 = "\r\n\r\n***** XML3 - Chỉ tiêu chi tiết DVKT & VTYT *****";
                so_loi_XML03 = 0;
                loi_XML04 = "\r\n\r\n***** XML4 - Chỉ tiêu chi tiết DV CLS *****";
                so_loi_XML04 = 0;
                loi_XML05 = "\r\n\r\n***** XML5 - Chỉ tiêu diễn biến lâm sàng *****";
                so_loi_XML05 = 0;
                loi_XML06 = "\r\n\r\n***** XML6 - Chỉ tiêu HSBA & chăm sóc HIV/AIDS *****";
                so_loi_XML06 = 0;
                loi_XML07 = "\r\n\r\n***** XML7 - Chỉ tiêu dữ liệu giấy ra viện *****";
                so_loi_XML07 = 0;
                loi_XML08 = "\r\n\r\n***** XML8 - Chỉ tiêu dữ liệu tóm tắt HSBA *****";
                so_loi_XML08 = 0;
                loi_XML09 = "\r\n\r\n***** XML9 - Chỉ tiêu dữ liệu giấy chứng sinh *****";
                so_loi_XML09 = 0;
                loi_XML10 = "\r\n\r\n***** XML10 - Chỉ tiêu dữ liệu giấy chứng nhận nghỉ dưỡng thai *****";
                so_loi_XML10 = 0;
                loi_XML11 = "\r\n\r\n***** XML11 - Chỉ tiêu dữ liệu giấy chứng nhận nghỉ việc hưởng BHXH *****";
                so_loi_XML11 = 0;
                loi_XML12 = "\r\n\r\n***** XML12 - Chỉ tiêu dữ liệu giám định y khoa *****";
                so_loi_XML12 = 0;
                loi_XML13 = "\r\n\r\n***** XML13 - Chỉ tiêu dữ liệu giấy chuyển tuyến khám bệnh, chữa bệnh bảo hiểm y tế *****";
                so_loi_XML13 = 0;
                loi_XML14 = "\r\n\r\n***** XML14 - Chỉ tiêu dữ liệu giấy hẹn khám lại *****";
                so_loi_XML14 = 0;
                loi_XML15 = "\r\n\r\n***** XML15 - Chỉ tiêu thông tin quản lý điều trị bệnh lao *****";
                so_loi_XML15 = 0;
                so_loi_checkin = 0;

                // Các file XML hỗ trợ
                string pathXML00 = @"Temp_XML\XML0.txt";
                // Unlike every other section, the XML0 file has a fixed name without the MA_LK
                // prefix.
                if (File.Exists(pathXML00))
                {
                    (int sl00, List<string> ct00) = ObsaVio.SaveLogger.DocLogXML_TuFilePath(pathXML00);
                    so_loi_XML00 = sl00;
                    // The count comes from the reader, not from counting lines here. For example,
                    // a result of 2 with lines a and b gives the header, then (Số lỗi: 2), then a
                    // and b on separate lines.
                    loi_XML00 += $"(Số lỗi: {so_loi_XML00.ToString()})\r\n" + string.Join(Environment.NewLine, ct00);
                }
                else
                {
                    so_loi_XML00 = 0;
                    // Clearing to empty also drops the header set above, so the missing section
                    // disappears from the combined text entirely.
                    loi_XML00 = string.Empty;
                }
                // From here on, each section file is MA_LK followed by _XMLn.txt, relative to the
                // working directory; each block repeats the same read-or-clear pattern for its own
                // section.
                string pathXML01 = @"Temp_XML\" + MA_LK + "_XML1.txt";
                if (File.Exists(pathXML01))
                {
                    (int sl01, List<string> ct01) = ObsaVio.SaveLogger.DocLogXML_TuFilePath(pathXML01);
                    so_loi_XML01 = sl01;
                    loi_XML01 += $"(Số lỗi: {so_loi_XML01.ToString()})\r\n" + string.Join(Environment.NewLine, ct01);
                }
                else
                {
                    so_loi_XML01 = 0;
                    loi_XML01 = string.Empty;
                }
                string pathXML02 = @"Temp_XML\" + MA_LK + "_XML2.txt";
                if (File.Exists(pathXML02))
                {
                    (int sl02, List<string> ct02) = ObsaVio.SaveLogger.DocLogXML_TuFilePath(pathXML02);
                    so_loi_XML02 = sl02;
                    loi_XML02 += $"(Số lỗi: {so_loi_XML02.ToString()})\r\n" + string.Join(Environment.NewLine, ct02);
                }
                else
                {
                    so_loi_XML02 = 0;
                    loi_XML02 = string.Empty;
                }
                string pathXML03 = @"Temp_XML\" + MA_LK + "_XML3.txt";
                if (File.Exists(pathXML03))
                {
                    (int sl03, List<string> ct03) = ObsaVio.SaveLogger.DocLogXML_TuFilePath(pathXML03);
                    so_loi_XML03 = sl03;
                    loi_XML03 += $"(Số lỗi: {so_loi_XML03.ToString()})\r\n" + string.Join(Environment.NewLine, ct03);
                }
                else
                {
                    so_loi_XML03 = 0;
                    loi_XML03 = string.Empty;
                }
                string pathXML04 = @"Temp_XML\" + MA_LK + "_XML4.txt";
                if (File.Exists(pathXML04))
                {
                    (int sl04, List<string> ct04) = ObsaVio.SaveLogger.DocLogXML_TuFilePath(pathXML04);
                    so_loi_XML04 = sl04;
                    loi_XML04 += $"(Số lỗi: {so_loi_XML04.ToString()})\r\n" + string.Join(Environment.NewLine, ct04);
                }
                else
                {
                    so_loi_XML04 = 0;
                    loi_XML04 = string.Empty;
                }
                string pathXML05 = @"Temp_XML\" + MA_LK + "_XML5.txt";
                if (File.Exists(pathXML05))
                {
                    (int sl05, List<string> ct05) = ObsaVio.SaveLogger.DocLogXML_TuFilePath(pathXML05);
                    so_loi_XML05 = sl05;
                    loi_XML05 += $"(Số lỗi: {so_loi_XML05.ToString()})\r\n" + string.Join(Environment.NewLine, ct05);
                }
                else
                {
                    so_loi_XML05 = 0;
                    loi_XML05 = string.Empty;
                }
                string pathXML06 = @"Temp_XML\" + MA_LK + "_XML6.txt";
                if (File.Exists(pathXML06))
                {
                    (int sl06, List<string> ct06) = ObsaVio.SaveLogger.DocLogXML_TuFilePath(pathXML06);
                    so_loi_XML06 = sl06;
                    loi_XML06 += $"(Số lỗi: {so_loi_XML06.ToString()})\r\n" + string.Join(Environment.NewLine, ct06);
                }
                else
                {
                    so_loi_XML06 = 0;
                    loi_XML06 = string.Empty;
                }
                string pathXML07 = @"Temp_XML\" + MA_LK + "_XML7.txt";
                if (File.Exists(pathXML07))
                {
                    (int sl07, List<string> ct07) = ObsaVio.SaveLogger.DocLogXML_TuFilePath(pathXML07);
                    so_loi_XML07 = sl07;
                    loi_XML07 += $"(Số lỗi: {so_loi_XML07.ToString()})\r\n" + string.Join(Environment.NewLine, ct07);
                }
                else
                {
                    so_loi_XML07 = 0;
                    loi_XML07 = string.Empty;
                }
                string pathXML08 = @"Temp_XML\" + MA_LK + "_XML8.txt";
                if (File.Exists(pathXML08))
                {
                    (int sl08, List<string> ct08) = ObsaVio.SaveLogger.DocLogXML_TuFilePath(pathXML08);
                    so_loi_XML08 = sl08;
                    loi_XML08 += $"(Số lỗi: {so_loi_XML08.ToString()})\r\n" + string.Join(Environment.NewLine, ct08);
                }
                else
                {
                    so_loi_XML08 = 0;
                    loi_XML08 = string.Empty;
                }
                string pathXML09 = @"Temp_XML\" + MA_LK + "_XML9.txt";
                if (File.Exists(pathXML09))
                {
                    (int sl09, List<string> ct09) = ObsaVio.SaveLogger.DocLogXML_TuFilePath(pathXML09);
                    so_loi_XML09 = sl09;
                    loi_XML09 += $"(Số lỗi: {so_loi_XML09.ToString()})\r\n" + string.Join(Environment.NewLine, ct09);
                }
                else
                {
                    so_loi_XML09 = 0;
                    loi_XML09 = string.Empty;
                }
                string pathXML10 = @"Temp_XML\" + MA_LK + "_XML10.txt";
                if (File.Exists(pathXML10))
                {
                    (int sl10, List<string> ct10) = ObsaVio.SaveLogger.DocLogXML_TuFilePath(pathXML10);
                    so_loi_XML10 = sl10;
                    loi_XML10 += $"(Số lỗi: {so_loi_XML10.ToString()})\r\n" + string.Join(Environment.NewLine, ct10);
                }
                else
                {
                    so_loi_XML10 = 0;
                    loi_XML10 = string.Empty;
                }
                string pathXML11 = @"Temp_XML\" + MA_LK + "_XML11.txt";
                if (File.Exists(pathXML11))
                {
                    (int sl11, List<string> ct11) = ObsaVio.SaveLogger.DocLogXML_TuFilePath(pathXML11);
                    so_loi_XML11 = sl11;
                    loi_XML11 += $"(Số lỗi: {so_loi_XML11.ToString()})\r\n" + string.Join(Environment.NewLine, ct11);
                }
                else
                {
                    so_loi_XML11 = 0;
                    loi_XML11 = string.Empty;
                }
                string pathXML12 = @"Temp_XML\" + MA_LK + "_XML12.txt";
                if (File.Exists(pathXML12))
                {
                    (int sl12, List<string> ct12) = ObsaVio.SaveLogger.DocLogXML_TuFilePath(pathXML12);
                    so_loi_XML12 = sl12;
                    loi_XML12 += $"(Số lỗi: {so_loi_XML12.ToString()})\r\n" + string.Join(Environment.NewLine, ct12);
                }
                else
                {
                    so_loi_XML12 = 0;
                    loi_XML12 = string.Empty;
                }
                string pathXML13 = @"Temp_XML\" + MA_LK + "_XML13.txt";
                if (File.Exists(pathXML13))
                {
                    (int sl13, List<string> ct13) = ObsaVio.SaveLogger.DocLogXML_TuFilePath(pathXML13);
                    so_loi_XML13 = sl13;
                    loi_XML13 += $"(Số lỗi: {so_loi_XML13.ToString()})\r\n" + string.Join(Environment.NewLine, ct13);
                }
                else
                {
                    so_loi_XML13 = 0;
                    loi_XML13 = string.Empty;
                }
                string pathXML14 = @"Temp_XML\" + MA_LK + "_XML14.txt";
                if (File.Exists(pathXML14))
                {
                    (int sl14, List<string> ct14) = ObsaVio.SaveLogger.DocLogXML_TuFilePath(pathXML14);
                    so_loi_XML14 = sl14;
                    loi_XML14 += $"(Số lỗi: {so_loi_XML14.ToString()})\r\n" + string.Join(Environment.NewLine, ct14);
                }
                else
                {
                    so_loi_XML14 = 0;
                    loi_XML14 = string.Empty;
                }
                string pathXML15 = @"Temp_XML\" + MA_LK + "_XML15.txt";
                if (File.Exists(pathXML15))
                {
                    (int sl15, List<string> ct15) = ObsaVio.SaveLogger.DocLogXML_TuFilePath(pathXML15);
                    so_loi_XML15 = sl15;
                    loi_XML15 += $"(Số lỗi: {so_loi_XML15.ToString()})\r\n" + string.Join(Environment.NewLine, ct15);
                }
                else
                {
                    so_loi_XML15 = 0;
                    loi_XML15 = string.Empty;
                }

                // The check-in result file is read asynchronously; control comes back here only
                // after DocFileCheckinAsync finishes, and daDocFile is read after that.
                string pathCheckin = @"Temp_XML\KetQuaCheckIn.txt";
                if (File.Exists(pathCheckin))
                {
                    // Đợi hàm async đọc file hoàn thành
                    await DocFileCheckinAsync(pathCheckin);

                    // A message is set only when reading failed and the pairing matches: CHECKOUT
                    // with Kiem_Tra_TT_The_BHYT "1" or "2", or CHECKIN with "1" or "3". Any other
                    // pairing leaves loi_checkin_the as it was.
                    if (!daDocFile) // File có dữ liệu nhưng không đọc được
                    {
                        if (LOAI_HS == "CHECKOUT" && (Kiem_Tra_TT_The_BHYT == "1" || Kiem_Tra_TT_The_BHYT == "2"))
                        {
                            loi_checkin_the = xuong_dong_tab + "Không có thông tin file KetQuaCheckIn.txt - " + Kiem_Tra_TT_The_BHYT + " - " + LOAI_HS;
                        }
                        if (LOAI_HS == "CHECKIN" && (Kiem_Tra_TT_The_BHYT == "1" || Kiem_Tra_TT_The_BHYT == "3"))
                        {
                            loi_checkin_the = xuong_dong_tab + "Không có thông tin file KetQuaCheckIn.txt - " + Kiem_Tra_TT_The_BHYT + " - " + LOAI_HS;
                        }
                    }
                }
                else
                {
                    so_loi_checkin = 0;
                    loi_checkin_the = string.Empty;
                }
                // so_loi_checkin was reset to zero at the start, so a message set above survives
                // only if something during the awaited read raised the count above zero; otherwise
                // it is cleared here.
                if (so_loi_checkin == 0)
                {
                    loi_checkin_the = string.Empty;
                }

                // The order here is the order the sections appear in the stored log and on screen.
                string all_loi = loi_XML00 + loi_XML01 + loi_XML02 + loi_XML03 + loi_XML04 + loi_XML05 + loi_XML06 + loi_XML07 + loi_XML08 + loi_XML09 + loi_XML10 + loi_XML11 + loi_XML12 + loi_XML13 + loi_XML14 + loi_XML15 + lech_tien + loi_tien_3360 + loi_dinh_dang + loi_checkin_the;

                // Thông tin thẻ BHYT
                string SQL_THONG_TIN_THE_BHYT = "SELECT * FROM DS_THE_BHYT_CHECKIN WHERE " +
                              "MA_LK= @MA_LK" + // 1  GIÁ TRỊ KHÔNG RỖNG
                              " AND (trung <> '' OR sai_hoten <>'' OR sai_kcbbd<>'' OR sai_gioi<>'' OR sai_han_tu<>'' OR sai_han_den<>'')";
                // The query is parameterized and matches only rows where at least one mismatch
                // column is non-empty, so a row that is clean in every column adds nothing.
                string loi_ttthe_bhyt = string.Empty;
                SqlConnection Connection_ttt = new SqlConnection(connectionString_130);
                SqlCommand cmd = new SqlCommand(SQL_THONG_TIN_THE_BHYT, Connection_ttt);
                cmd.Parameters.AddWithValue("@MA_LK", txt_ma_lk.Text);
                // Open sits outside the inner try, so a connection failure skips to the outer
                // catch and none of the saving below runs.
                Connection_ttt.Open();
                try
                {
                    SqlDataReader dr = cmd.ExecuteReader();
                    // Only the first matching row is used; further rows for the same MA_LK are
                    // ignored.
                    if (dr.Read())
                    {
                        string thong_tin_the = dr["ketqua"].ToString();
                        loi_ttthe_bhyt = "\r\n\r\n         * CÓ LỖI KHI KIỂM TRA THÔNG TIN THẺ BHYT " + txt_ma_the.Text + " - " + txt_ngay_sinh.Text + " *\r\n";
                        string tlv = dr["trung"].ToString();
                        // The ($) prefix marks trung, sai_kcbbd and sai_gioi lines but not the
                        // name or validity-range lines; its presence anywhere in all_loi later
                        // blocks the web-service call.
                        if (tlv != "") { loi_ttthe_bhyt += "        ($)" + tlv + "\r\n"; }
                        string sai_hoten = dr["sai_hoten"].ToString();
                        if (sai_hoten != "") { loi_ttthe_bhyt += "        " + sai_hoten + "\r\n"; }
                        string sai_kcbbd = dr["sai_kcbbd"].ToString();
                        if (sai_kcbbd != "") { loi_ttthe_bhyt += "        ($)" + sai_kcbbd + "\r\n"; }
                        string sai_gioi = dr["sai_gioi"].ToString();
                        if (sai_gioi != "") { loi_ttthe_bhyt += "        ($)" + sai_gioi + "\r\n"; }
                        string sai_han_tu = dr["sai_han_tu"].ToString();
                        if (sai_han_tu != "") { loi_ttthe_bhyt += "        " + sai_han_tu + "\r\n"; }
                        string sai_han_den = dr["sai_han_den"].ToString();
                        if (sai_han_den != "") { loi_ttthe_bhyt += "        " + sai_han_den + "\r\n"; }
                        // The ketqua column is appended after the per-column lines, with no line
                        // break added before it.
                        loi_ttthe_bhyt += thong_tin_the;
                    }
                }
                catch (Exception exx)
                {
                    // A reader failure is logged and processing continues with whatever
                    // loi_ttthe_bhyt held at that point.
                    save_loi_phan_mem("E55220742 " + exx.Message + "\r\n" + exx.StackTrace); // log lỗi
                }
                // Close runs after both the success path and the catch above, so the connection is
                // released before any file moves.
                Connection_ttt.Close();
                all_loi += loi_ttthe_bhyt;

                string luu_log = "";

                string s_ngaytt = "";
                string s_now = "";
                // Any non-empty text counts here, including a section header whose file reported
                // zero errors; such an item still gets a DS_HS_LOI row with SO_LOI 0 even though
                // nothing is added to the screen log.
                if (all_loi.Length > 0)
                {
                    // Chuyển hồ sơ đánh dấu giá có lỗi
                    if (TL_Gui_HS_qua_WEB_SERVICE == "2" && all_loi.IndexOf("($)") == -1)
                    {
                        GUI_HS_WEB_SERVICE("3", lbl_file_name.Text);
                    }
                    // Chuyển hồ sơ bị lỗi sang thư mục lỗi - WindowsFormsApp1 / CheckIn ( lịch sử )
                    if (LOAI_HS == "CHECKIN")
                    {
                        try
                        {
                            // For CHECKIN the source folder is under txt_path_checkin_his but the
                            // LOI destination is under txt_path_checkin_vas. The delete comes
                            // first because File.Move throws when the destination already exists,
                            // while File.Delete on a missing file does not.
                            if (File.Exists(txt_path_checkin_his.Text + "CHUA KIEM TRA\\" + txt_file_path.Text))
                            {
                                File.Delete(txt_path_checkin_vas.Text + "LOI\\" + txt_file_path.Text);
                                File.Move(txt_path_checkin_his.Text + "CHUA KIEM TRA\\" + txt_file_path.Text, txt_path_checkin_vas.Text + "LOI\\" + txt_file_path.Text);
                                await Task.Delay(100);
                                Application.DoEvents();
                                // Polls every 10 ms until the source path no longer exists, so
                                // later steps run only after the move is visible.
                                while (File.Exists(txt_path_checkin_his.Text + "CHUA KIEM TRA\\" + txt_file_path.Text))
                                {
                                    await Task.Delay(10);
                                }
                            }
                        }
                        catch (Exception e407010702) { Thong_bao(e407010702.Message + "\r\n" + e407010702.StackTrace, "Mã lỗi E407010702"); }

                        // Ghi log lỗi

                        try
                        {
                            // The exact format expects day, month, four-digit year, hours and
                            // minutes separated as dd/MM/yyyy HH:mm and rewrites it as yyyy-MM-dd
                            // HH:mm:ss; a mismatch shows a message and leaves s_ngaytt empty.
                            s_ngaytt = DateTime.ParseExact(txt_ngay_rv.Text, "dd/MM/yyyy HH:mm", CultureInfo.InvariantCulture).ToString("yyyy-MM-dd HH:mm:ss");
                        }
                        catch (Exception e407211102) { Thong_bao(e407211102.Message + "\r\n" + e407211102.StackTrace, "Mã lỗi E407211102"); }
                        try
                        {
                            s_now = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                        }
                        catch (Exception e407211101) { Thong_bao(e407211101.Message + "\r\n" + e407211101.StackTrace, "Mã lỗi E407211101"); }
                    }
                    if (LOAI_HS == "CHECKOUT")
                    {
                        try
                        {
                            // For CHECKOUT both folders sit under txt_path_checkout_his, and the
                            // file name comes from lbl_file_name instead of txt_file_path.
                            if (File.Exists(txt_path_checkout_his.Text + "CHUA KIEM TRA\\" + lbl_file_name.Text))
                            {
                                File.Delete(txt_path_checkout_his.Text + "LOI\\" + lbl_file_name.Text);
                                File.Move(txt_path_checkout_his.Text + "CHUA KIEM TRA\\" + lbl_file_name.Text, txt_path_checkout_his.Text + "LOI\\" + lbl_file_name.Text);
                                await Task.Delay(100);
                                while (File.Exists(txt_path_checkout_his.Text + "CHUA KIEM TRA\\" + lbl_file_name.Text))
                                {
                                    await Task.Delay(10);
                                }
                            }

                        }
                        catch (Exception e407010703) { Thong_bao(e407010703.Message + "\r\n" + e407010703.StackTrace, "Mã lỗi E407010703"); }
                    }
                    // Ghi log lỗi
                    try
                    {
                        // TryParse uses the current culture and does not throw; when it fails,
                        // s_ngaytt is empty and the NGAY_RV value written below becomes an empty
                        // quoted string.
                        if (DateTime.TryParse(txt_ngay_rv.Text, out var ngayKT))
                            s_ngaytt = ngayKT.ToString("yyyy-MM-dd HH:mm:ss");
                        else
                            s_ngaytt = "";

                    }
                    catch (Exception e407211103) { Thong_bao(txt_ngay_rv.Text + " - " + e407211103.Message + "\r\n" + e407211103.StackTrace, "Mã lỗi E407211103"); }
                    try
                    {
                        s_now = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    }
                    catch (Exception e407211104) { Thong_bao(e407211104.Message + "\r\n" + e407211104.StackTrace, "Mã lỗi E407211104"); }
                    string kq_dt = GetKetQuaDieuTriShort(KET_QUA_DTRI);
                    string loai_rv = GetLoaiRaVienShort(MA_LOAI_RV);
                    // The suffix appears only when txt_ma_the is empty, so any item with a card
                    // value gets no label.
                    string doi_tuong = " - Viện phí";
                    if (txt_ma_the.Text != "")
                    {
                        doi_tuong = string.Empty;
                    }
                    int tong_loi = 0;
                    if (all_loi != string.Empty)
                    {
                        // tong_loi adds the sixteen section counts only; check-in and card-lookup
                        // messages never raise it. For example counts of 2 for XML1, 1 for XML3
                        // and 0 elsewhere give 3.
                        tong_loi = so_loi_XML01 + so_loi_XML02 + so_loi_XML03 + so_loi_XML04 + so_loi_XML05 + so_loi_XML06 + so_loi_XML07 + so_loi_XML08 + so_loi_XML09 + so_loi_XML10 + so_loi_XML11 + so_loi_XML12 + so_loi_XML13 + so_loi_XML14 + so_loi_XML15;
                        tong_loi = tong_loi + so_loi_XML00;
                        if (tong_loi > 0)
                        {
                            // The new block is prepended, so the newest item stays at the top, and
                            // hs_loi grows only when tong_loi is above zero.
                            richTextBox_log_loi.Text = "\r\n-------------------------------------------------------------------------\r\n Hồ sơ: " + txt_ma_lk.Text + " - " + txt_ho_ten.Text + " [" + txt_ngay_rv.Text + "]" + doi_tuong
                        + " - " + kq_dt + "." + loai_rv + "\r\n Loại hình KCB:  " + txt_ten_loai_kcb.Text
                        + " - " + txt_ten_khoa_his.Text + " (" + trang_thai_ky + ") - Tổng lỗi: " + tong_loi + all_loi + HIEN_CHU_KY + richTextBox_log_loi.Text;
                            hs_loi++;
                        }
                    }
                    label_loi.Text = "Số hồ sơ lỗi: " + hs_loi;
                    // Deleting first keeps at most one DS_HS_LOI row per MA_LK and LOAI_HS when an
                    // item is checked again.
                    string xoa_loi = " DELETE DS_HS_LOI WHERE MA_LK = '" + SqlText(txt_ma_lk.Text) + "' AND LOAI_HS = N'" + SqlText(LOAI_HS) + "'";
                    string ten_loai_kcb = txt_ma_loai_kcb.Text + "-" + GetLoaiKCB(txt_ma_loai_kcb.Text);
                    // all_loi goes into the INSERT without SqlText, so its quotes are doubled
                    // here; from this line on it holds SQL-escaped text, not display text.
                    all_loi = all_loi.Replace("'", "''");
                    // The LOI value starts with an identifying line of MA_LK, name, card, result
                    // and discharge codes, followed by the escaped error text; NGAY gets the
                    // current time and SO_LOI gets tong_loi.
                    luu_log = xoa_loi + " INSERT INTO DS_HS_LOI (MA_LK,NGAY,LOI,NGAY_RV,khoa,LOAI_HS,SO_LOI) VALUES ('" + SqlText(txt_ma_lk.Text) + "','" + s_now + "',"
                    + "N'" + SqlText(txt_ma_lk.Text) + " - " + SqlText(txt_ho_ten.Text) + " - " + SqlText(txt_ma_the.Text) + " - KQ.ĐT [" + SqlText(KET_QUA_DTRI) + "-" + SqlText(kq_dt) + "], H.thức RV [" + SqlText(MA_LOAI_RV) + "-" + SqlText(loai_rv) + "]\r\n"
                    + all_loi
                    + "','" + s_ngaytt + "',"
                    + "N'" + SqlText(txt_ten_khoa_his.Text) + "',N'" + SqlText(LOAI_HS) + "','" + tong_loi + "')";
                    if (all_loi == "")
                    {
                        luu_log = xoa_loi;
                    }
                }
                else // Ghi log OK
                {
                    // The newest OK entry is prepended and the whole accumulated text is passed to
                    // GhiLogOK each time, so it grows with every clean item.
                    LOG_OK = txt_ma_lk.Text + " [" + txt_ngay_rv.Text + "] - " + LOAI_HS + "\r\n\r\n" + LOG_OK;
                    GhiLogOK(LOG_OK);
                    sl_ok++;
                    TrangThaiKiemTra = "Đã thống kê lỗi " + LOAI_HS;
                }

                // Đã kiểm tra
                string sql_da_kt = " UPDATE XML_LIST SET NGAY_KIEM_TRA ='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "'"
                    + " WHERE MA_LK = '" + SqlText(txt_ma_lk.Text) + "' AND FILE_NAME ='" + SqlText(lbl_file_name.Text) + "' AND LOAI_HS = 'CHECKOUT'";
                // The update always filters on LOAI_HS 'CHECKOUT' whatever the current LOAI_HS is.
                // On the OK path luu_log is empty, so only the update runs; otherwise the delete
                // and insert go in the same call.
                HamDungChung.ExecuteSqlCommand(connectionString_130, sql_da_kt + luu_log);
                // The Status file is removed only after the database call has returned; a failure
                // to delete is shown but does not stop the method.
                if (File.Exists(@"ERROR//Status.txt"))
                {
                    try
                    {
                        File.Delete(@"ERROR//Status.txt");
                    }
                    catch (Exception e003) { HamDungChung.ShowE(e003.Message + "\r\n" + e003.StackTrace + " - Lỗi lưu Status E003"); }
                }
            }
            catch (Exception ex) { save_loi_phan_mem("Xuất lỗi XML " + LOAI_HS + " - E55220744 " + ex.Message + "\r\n" + ex.StackTrace); }

            // This runs outside the try, so it also runs after a logged failure; only the early
            // return at the guard skips it.
            chk_HoanThanhKiemTra.Checked = true;
            // When label24 contains the text tất, the fetch flag is cleared and label5 is set to
            // A4.
            if (label24.Text.Contains("tất"))
            {
                DangLayDuLieu = false;
                label5.Text = "A4";
            }
        }

        /// <summary>
        /// Sets trang_thai_ky to one of five texts: no XML content, no CHUKYDONVI, not signed,
        /// signed, or read error. XUAT_LOI_XML shows whatever value this method last set.
        /// </summary>
        private void Kiem_Tra_Ky_So()
        {
             try
            {
                string xml = richTextBox_xml_full.Text?.Trim();
                // Text without any angle bracket is rejected before parsing, so plain non-XML text
                // does not reach XDocument.Parse.
                if (string.IsNullOrWhiteSpace(xml) || !xml.Contains("<"))
                {
                    trang_thai_ky = "Không có nội dung XML để kiểm tra.";
                    return;
                }

                // Parse XML
                XDocument doc = XDocument.Parse(xml);

                // Tìm bất kỳ element nào chứa CHUKYDONVI (ở mọi cấp)
                var chuKyElement = doc.Descendants("CHUKYDONVI").FirstOrDefault();

                // The name is matched with no namespace, so a CHUKYDONVI element that sits inside
                // a declared default namespace would not be found and ends here.
                if (chuKyElement == null)
                {
                    trang_thai_ky = "KHÔNG TỒN TẠI CHUKYDONVI";
                    return;
                }

                // Value joins all text inside the element, including nested elements; content that
                // is only whitespace counts as not signed.
                string content = chuKyElement.Value;

                if (string.IsNullOrWhiteSpace(content))
                    trang_thai_ky = "Chưa ký số";
                else
                    trang_thai_ky = "Đã ký số";
            }
            catch (Exception ex)
            {
                // Any parse error is shown to the user and recorded in trang_thai_ky, so the
                // summary line states that reading failed instead of keeping an older status.
                Thong_bao("LỖI ĐỌC XML: " + ex.Message+"\r\n"+ex.StackTrace,"Kiem_Tra_Ky_So");
                trang_thai_ky = "Lỗi đọc XML";
            }
        }
    }
}
