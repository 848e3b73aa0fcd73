/*
 * Reads one check-in record from an XML file, checks its fields against a fixed list of rules, and
 * writes the outcome to SQL Server tables. Run loads the connection string, calls CHAY_KIEM_TRA,
 * and then raises HoanThanh, or raises BaoLoi if an exception escapes. CHAY_KIEM_TRA may open a
 * card-check window on a separate thread, depending on Kiem_Tra_TT_The_BHYT, and then calls
 * kien_tra_Checkin. Progress pairs go out through BaoCaoTienDo before and after the check.
 * kien_tra_Checkin builds error text and an error count, clears earlier result rows, records the
 * check-in in DS_HS_DA_KT, and updates Log_loi_XML and XML_LIST.
 */
using System;
using System.Data.SqlClient;
using System.Linq;
using System.Threading;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Net.Http;
using System.Security;
using System.IO;
using System.Reflection;

namespace ObsaVio
{
    class XML_CHECKIN_CHECKER
    {
        /// <summary>
        /// Has no initializer and is set only in Run, so calling CHAY_KIEM_TRA or kien_tra_Checkin
        /// directly leaves every SQL step without a connection string.
        /// </summary>
        private string connectionString_130;
        public event Action<string> BaoLoi;
        /// <summary>
        /// HoanThanh is raised only after CHAY_KIEM_TRA returns without throwing; an exception from
        /// the check goes to BaoLoi instead, with only its message and a "Lỗi: " prefix.
        /// </summary>
        public event Action<string> HoanThanh;

        public void Run()
        {
            try
            {
                // Must run before the check, because every database call in kien_tra_Checkin uses
                // this value.
                connectionString_130 = HamDungChung.GetConnectionString();
                CHAY_KIEM_TRA();
                HoanThanh?.Invoke("Hoàn thành kiểm tra.");
            }
            catch (Exception ex)
            {
                BaoLoi?.Invoke("Lỗi: " + ex.Message);
            }
        }

        public void CHAY_KIEM_TRA()
        {
            // Start signal. The two end signals are sent in the finally below, so a listener
            // receives them even when the check throws.
            GuiTienDo("XML0_1", "Done_XML");

            // Only "1" or "3" opens the card-check window; any other value, including the initial
            // empty string, skips it.
            if (Kiem_Tra_TT_The_BHYT == "1" || Kiem_Tra_TT_The_BHYT == "3")
            {
                try
                {
                    // The form runs on its own thread, so ShowDialog does not block the check; the
                    // dialog and the XML check run at the same time.
                    Thread thread = new Thread(() =>
                    {
                        ElveDor.Kiem_Tra_T_Tin_The_BH formKiemTraThe = new ElveDor.Kiem_Tra_T_Tin_The_BH("CHECKIN");
                        formKiemTraThe.ShowDialog();
                        formKiemTraThe.Hide();
                    });
                    thread.Start();
                    // A background thread does not keep the process alive after the foreground
                    // threads finish.
                    thread.IsBackground = true;
                }
                catch (Exception ex)
                {
                    // Catches only failures in creating or starting the thread; exceptions thrown
                    // inside the form run on the other thread and never reach this catch.
                    Thong_bao(ex.Message + "\r\n", "Mã lỗi E406211001");
                }
            }

            try
            {
                // The finally block sends the end signals, and the exception still propagates to
                // Run.
                kien_tra_Checkin();
            }
            finally
            {
                GuiTienDo("done", "XML0");
                GuiTienDo("XML0_0", "Done_XML");
            }
        }

        /// <summary>
        /// Directory of the running assembly, computed when the instance is created.
        /// </summary>
        private string Folder_Path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location).ToString();
        /// <summary>
        /// By the end of kien_tra_Checkin, holds either the collected error lines or "OK"; this is
        /// the text written to Log_loi_XML.LOI.
        /// </summary>
        private string DS_Loi_XML0 = "";
        /// <summary>
        /// A line break followed by six spaces, used to indent MA_LK under the CHECKIN header.
        /// </summary>
        private string xuong_dong_tab = "\r\n      ";
        private string Kiem_Tra_TT_The_BHYT = "";

        #region kiem tra chinh

        /// <summary>
        /// Reads the record, runs each rule in order, and appends a message to ERROR_XML for every
        /// failed rule. It then runs three SQL batches in sequence: clear old results, record the
        /// check-in, and store the error summary. Any exception is logged and rethrown.
        /// </summary>
        public void kien_tra_Checkin()
        {
            string MA_LK = "";
            string STT = "";
            string MA_BN = "";
            string HO_TEN = "";
            string SO_CCCD = "";
            string NGAY_SINH = "";
            string GIOI_TINH = "";
            string MA_THE_BHYT = "";
            string MA_DKBD = "";
            string GT_THE_TU = "";
            string GT_THE_DEN = "";
            string MA_DOITUONG_KCB = "";
            string NGAY_VAO = "";
            string NGAY_VAO_NOI_TRU = "";
            string LY_DO_VNT = "";
            string MA_LY_DO_VNT = "";
            string MA_LOAI_KCB = "";
            string MA_CSKCB = "";
            string MA_DICH_VU = "";
            string TEN_DICH_VU = "";
            string MA_THUOC = "";
            string TEN_THUOC = "";
            string MA_VAT_TU = "";
            string TEN_VAT_TU = "";
            string NGAY_YL = "";
            // Goes up by one for each failed rule. A record with no service, drug or supply code
            // therefore adds 3, because that condition is tested three times.
            int SO_LOI = 0;

            try
            {
                // A relative path, resolved against the process working directory rather than
                // Folder_Path.
                string xmlPath = Path.Combine("Temp_XML", "XML_CHECKIN.xml");
                if (!File.Exists(xmlPath))
                {
                    // If the file is missing, the method returns before any database write;
                    // CHAY_KIEM_TRA still sends the end signals and Run still raises HoanThanh.
                    HamDungChung.ShowE("Không tìm thấy file XML_CHECKIN.xml");
                    return;
                }

                try
                {
                    XDocument doc = XDocument.Load(xmlPath);
                    // Only the first TRANG_THAI_KCB element is used. If there is none, or a child
                    // element is absent, the field stays "" and the rules still run, possibly
                    // against an empty MA_LK.
                    XElement dongSu = doc.Descendants("TRANG_THAI_KCB").FirstOrDefault();

                    if (dongSu != null)
                    {
                        MA_LK = dongSu.Element("MA_LK")?.Value ?? "";
                        STT = dongSu.Element("STT")?.Value ?? "";
                        MA_BN = dongSu.Element("MA_BN")?.Value ?? "";
                        HO_TEN = dongSu.Element("HO_TEN")?.Value ?? "";
                        SO_CCCD = dongSu.Element("SO_CCCD")?.Value ?? "";
                        NGAY_SINH = dongSu.Element("NGAY_SINH")?.Value ?? "";
                        GIOI_TINH = dongSu.Element("GIOI_TINH")?.Value ?? "";
                        MA_THE_BHYT = dongSu.Element("MA_THE_BHYT")?.Value ?? "";
                        MA_DKBD = dongSu.Element("MA_DKBD")?.Value ?? "";
                        GT_THE_TU = dongSu.Element("GT_THE_TU")?.Value ?? "";
                        GT_THE_DEN = dongSu.Element("GT_THE_DEN")?.Value ?? "";
                        MA_DOITUONG_KCB = dongSu.Element("MA_DOITUONG_KCB")?.Value ?? "";
                        NGAY_VAO = dongSu.Element("NGAY_VAO")?.Value ?? "";
                        NGAY_VAO_NOI_TRU = dongSu.Element("NGAY_VAO_NOI_TRU")?.Value ?? "";
                        LY_DO_VNT = dongSu.Element("LY_DO_VNT")?.Value ?? "";
                        MA_LY_DO_VNT = dongSu.Element("MA_LY_DO_VNT")?.Value ?? "";
                        MA_LOAI_KCB = dongSu.Element("MA_LOAI_KCB")?.Value ?? "";
                        MA_CSKCB  = dongSu.Element("MA_CSKCB")?.Value ?? "";
                        MA_DICH_VU = dongSu.Element("MA_DICH_VU")?.Value ?? "";
                        TEN_DICH_VU = dongSu.Element("TEN_DICH_VU")?.Value ?? "";
                        MA_THUOC = dongSu.Element("MA_THUOC")?.Value ?? "";
                        TEN_THUOC = dongSu.Element("TEN_THUOC")?.Value ?? "";
                        MA_VAT_TU = dongSu.Element("MA_VAT_TU")?.Value ?? "";
                        TEN_VAT_TU = dongSu.Element("TEN_VAT_TU")?.Value ?? "";
                        NGAY_YL = dongSu.Element("NGAY_YL")?.Value ?? "";
                    }
                }
                catch (Exception ex)
                {
                    // A parse failure also returns before any database write.
                    HamDungChung.ShowE("Lỗi đọc XML_CHECKIN.xml: " + ex.Message);
                    return;
                }

                string LOI_1 = "";

                string ERROR_XML = "";

                // =============Luu Xml 0==============

                if (SO_CCCD != "" && SO_CCCD.Length != 8 && SO_CCCD.Length != 9 && SO_CCCD.Length != 12)
                {
                    // An empty SO_CCCD passes; a non-empty one must be 8, 9 or 12 characters long,
                    // so a 10-character value is flagged.
                    ERROR_XML += "SO_CCCD [" + SO_CCCD + "] không đúng định dạng \r\n";
                    SO_LOI += 1;
                }

                if (MA_DOITUONG_KCB == "")
                {
                    ERROR_XML += "[11] - MA_DOITUONG_KCB trống \r\n";
                    SO_LOI += 1;
                }

                if (NGAY_VAO == "")
                {
                    ERROR_XML += "[12] - NGAY_VAO trống \r\n";
                    SO_LOI += 1;
                }

                // The single & still evaluates both operands, but the result is the same as &&.
                // LY_DO_VNT is required only when NGAY_VAO_NOI_TRU is present.
                if (LY_DO_VNT == "" & NGAY_VAO_NOI_TRU != "")
                {
                    ERROR_XML += "LY_DO_VNT trống \r\n";
                    SO_LOI += 1;
                }

                if (MA_LOAI_KCB == "")
                {
                    ERROR_XML += "[14] - MA_LOAI_KCB trống \r\n";
                    SO_LOI += 1;
                }

                // A value of "10" is rejected even though it is not empty.
                if (MA_LOAI_KCB == "10")
                {
                    ERROR_XML += "[14] - MA_LOAI_KCB 10 (Các trưởng hợp khác) chưa được phép sử dụng\r\n";
                    SO_LOI += 1;
                }

                // This test repeats for [18] and [20], so one record with all three codes empty
                // yields three messages and three counts.
                if (MA_DICH_VU == "" & MA_THUOC == "" & MA_VAT_TU == "")
                {
                    ERROR_XML += "[16]($) - MA_DICH_VU trống \r\n";
                    SO_LOI += 1;
                }

                // A name is required only when its code is filled; the same pattern applies to
                // drugs and supplies below.
                if (TEN_DICH_VU == "" & MA_DICH_VU != "")
                {
                    ERROR_XML += "[17] - TEN_DICH_VU trống \r\n";
                    SO_LOI += 1;
                }

                if (MA_DICH_VU == "" & MA_THUOC == "" & MA_VAT_TU == "")
                {
                    ERROR_XML += "[18]($) - MA_THUOC trống \r\n";
                    SO_LOI += 1;
                }

                if (TEN_THUOC == "" & MA_THUOC != "")
                {
                    ERROR_XML += "[19] - TEN_THUOC trống \r\n";
                    SO_LOI += 1;
                }


                if (MA_DICH_VU == "" & MA_THUOC == "" & MA_VAT_TU == "")
                {
                    ERROR_XML += "[20]($) - MA_VAT_TU trống \r\n";
                    SO_LOI += 1;
                }

                if (TEN_VAT_TU == "" & MA_VAT_TU != "")
                {
                    ERROR_XML += "[21] - TEN_VAT_TU trống \r\n";
                    SO_LOI += 1;
                }

                if (NGAY_YL == "")
                {
                    ERROR_XML += "[22]($) - NGAY_YL trống \r\n";
                    SO_LOI += 1;
                }

                // Only the upper length is checked, so an empty card code passes here.
                if (MA_THE_BHYT.Length > 15)
                {
                    ERROR_XML += "[22] - MA_THE_BHYT ["+MA_THE_BHYT+"] sai định dạng \r\n";
                    SO_LOI += 1;
                }

                if (MA_LY_DO_VNT.Length > 10)
                {
                    ERROR_XML += "MA_LY_DO_VNT > 10 ký tự (" + MA_LY_DO_VNT.Length.ToString() + " ký tự) \r\n";
                    SO_LOI += 1;
                }

                if (ERROR_XML != "" && MA_THE_BHYT != "")
                {
                    DS_Loi_XML0 = "=============CHECKIN=============" + xuong_dong_tab + MA_LK + "\r\n" + ERROR_XML + xuong_dong_tab + DS_Loi_XML0;
                }

                // Removes earlier result rows for this MA_LK whose LOAI_HS is CHECKIN or empty,
                // from both DS_HS_OK and DS_HS_LOI. SqlText doubles single quotes inside the
                // literal.
                string deleteQuery = "DELETE FROM DS_HS_OK WHERE MA_LK = '" + SqlText(MA_LK) + "' AND (LOAI_HS = 'CHECKIN' OR LOAI_HS = ''); DELETE FROM DS_HS_LOI WHERE MA_LK = '" + SqlText(MA_LK) + "' AND (LOAI_HS = 'CHECKIN' OR LOAI_HS = '');";
                HamDungChung.ExecuteSqlCommand(connectionString_130, deleteQuery, "XML_CHECKIN_CHECKER", "kien_tra_Checkin");

                string upd_nv = "";


                // Check existence in DS_HS_DA_KT
                string checkQuery_DA_KT = "SELECT * FROM DS_HS_DA_KT WHERE MA_LK = @MA_LK";
                // True when the parameterized SELECT returns at least one row.
                bool recordExists_DA_KT = false;
                using (SqlConnection con = new SqlConnection(connectionString_130))
                using (SqlCommand cmd = new SqlCommand(checkQuery_DA_KT, con))
                {
                    cmd.Parameters.AddWithValue("@MA_LK", MA_LK);
                    con.Open();
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        recordExists_DA_KT = reader.Read();
                    }
                }

                // For an existing row, always sets Checkin_BH and Loai_KCB. It adds
                // NGAY_VAO_NOI_TRU when one is given. When there is no card code it also sets
                // Checkin_VP, so such a row gets both timestamps.
                if (recordExists_DA_KT)
                {
                    upd_nv = String.Format(
                        @"UPDATE DS_HS_DA_KT 
                SET Checkin_BH = '{0:yyyy-MM-dd HH:mm:ss}', 
                    Loai_KCB = '{1}' 
                WHERE MA_LK = '{2}';",
                DateTime.Now, SqlText(MA_LOAI_KCB), SqlText(MA_LK));

                    if (!string.IsNullOrWhiteSpace(NGAY_VAO_NOI_TRU))
                    {
                        upd_nv += @"UPDATE DS_HS_DA_KT 
                    SET NGAY_VAO_NOI_TRU = '" + SqlText(NGAY_VAO_NOI_TRU) + @"' 
                    WHERE MA_LK = '" + SqlText(MA_LK) + "';";
                    }

                    if (string.IsNullOrWhiteSpace(MA_THE_BHYT))
                    {
                        upd_nv += String.Format(
                            @"UPDATE DS_HS_DA_KT 
                     SET Checkin_VP = '{0:yyyy-MM-dd HH:mm:ss}' 
                     WHERE MA_LK = '{1}';",
                            DateTime.Now, SqlText(MA_LK));
                    }
                }
                else
                {
                    // A new row gets Checkin_VP when the card code is blank or whitespace, and
                    // Checkin_BH otherwise.
                    if (string.IsNullOrWhiteSpace(MA_THE_BHYT))
                    {
                        upd_nv = String.Format(
                            @"INSERT INTO DS_HS_DA_KT (MA_LK, Checkin_VP, Loai_KCB) 
                    VALUES ('{0}', '{1:yyyy-MM-dd HH:mm:ss}', '{2}');",
                            SqlText(MA_LK), DateTime.Now, SqlText(MA_LOAI_KCB));
                    }
                    else
                    {
                        upd_nv = String.Format(
                            @"INSERT INTO DS_HS_DA_KT (MA_LK, Checkin_BH, Loai_KCB) 
                    VALUES ('{0}', '{1:yyyy-MM-dd HH:mm:ss}', '{2}');",
                            SqlText(MA_LK), DateTime.Now, SqlText(MA_LOAI_KCB));
                    }
                }
                HamDungChung.ExecuteSqlCommand(connectionString_130, upd_nv, "XML_CHECKIN_CHECKER", "kien_tra_Checkin");


                // =============Luu XML 0==============


                string Xóa_bảng_ho_so_kiem_tra = "DELETE FROM DS_HS_DA_KT WHERE MA_LK = '" + SqlText(MA_LK) + "';";
                // When errors exist, the final batch also deletes the DS_HS_DA_KT row just written
                // and clears maKetQua for this CHECKIN entry.
                string Update_XML_LIST = "UPDATE XML_LIST SET maKetQua='' WHERE MA_LK = '" + SqlText(MA_LK) + "' AND LOAI_HS = 'CHECKIN';";

                // An empty ERROR_XML means every rule passed. In that case both extra statements
                // become "" and drop out of the batch.
                if (string.IsNullOrWhiteSpace(ERROR_XML))
                {
                    ERROR_XML = "OK";
                    Xóa_bảng_ho_so_kiem_tra = "";
                    Update_XML_LIST = "";
                }

                DS_Loi_XML0 = ERROR_XML;

                // The first UPDATE has no WHERE, so it sets TRANG_THAI, DONE and MA_LK on every
                // Log_loi_XML row; LOI and SO_LOI go only to the row where XML = '0'. The N prefix
                // keeps the Vietnamese text as Unicode.
                string updateQuery_0 = $@"
                    UPDATE Log_loi_XML 
                    SET TRANG_THAI = N'DONE', DONE = 0, MA_LK = '{SqlText(MA_LK)}';

                    UPDATE Log_loi_XML 
                    SET LOI = N'{SqlText(DS_Loi_XML0)}', SO_LOI = '{SO_LOI}' 
                    WHERE XML = '0';

                    UPDATE XML_LIST 
                    SET NGAY_KIEM_TRA = '{DateTime.Now:yyyy-MM-dd HH:mm:ss}' 
                    WHERE MA_LK = '{SqlText(MA_LK)}' AND LOAI_HS = 'CHECKIN';

                    {Xóa_bảng_ho_so_kiem_tra}
                    {Update_XML_LIST}
                ";
                HamDungChung.ExecuteSqlCommand(connectionString_130, updateQuery_0, "XML_CHECKIN_CHECKER", "kien_tra_Checkin");

            }
            catch (Exception ex)
            {
                // Writes the message and stack trace through SaveLogger; the bare throw keeps the
                // original stack for CHAY_KIEM_TRA's finally and Run's catch.
                save_loi_phan_mem("Lỗi: " + ex.Message + "\n\nChi tiết: " + ex.StackTrace);
                throw;
            }
        }

        private static string SqlText(string value)
        {
            // Doubles each single quote so the value stays inside a '...' literal, so O'Neil
            // becomes O''Neil; null becomes "".
            return value == null ? "" : value.Replace("'", "''");
        }
        #endregion

        #region Báo cáo tiến độ và lệnh điều khiển

        /// <summary>
        /// Sự kiện báo cáo tiến độ cho form cha.
        /// dong: dòng trừ lỗi, loai: loại trừ lỗi
        /// </summary>
        public event Action<string, string> BaoCaoTienDo;

        /// <summary>
        /// Gửi báo cáo tiến độ đến form cha.
        /// </summary>
        private void GuiTienDo(string dong, string loai)
        {
            // With no subscriber, the null-conditional call does nothing.
            BaoCaoTienDo?.Invoke(dong, loai);
        }

        #region Gọi hàm xong nên bỏ qua đoạn dưới này


        /// <summary>
        /// Nhận và xử lý lệnh từ form cha.
        /// Gọi hàm này từ bên ngoài để cấp lệnh cho class.
        /// </summary>
        /// <param name="lenh">Lệnh từ form cha (return)</param>
        public static void NhanLenh(string lenh)
        {
            switch (lenh)
            {

                case "return":

                    break;
            }
        }

        #endregion

        #endregion

        public void save_loi_phan_mem(string log)
        {
            // A new logger is created on each call, rooted at the application base directory under
            // the name "Kiem_Tra_XML01", and the current instance is passed to it.
            SaveLogger logger = new SaveLogger(AppDomain.CurrentDomain.BaseDirectory, "Kiem_Tra_XML01");
            logger.SaveLoiPhanMem(log, this, null);
        }

        /// <summary>
        /// Hiển thị thông báo lỗi
        /// </summary>
        /// <param name="noi_dung">Nội dung lỗi</param>
        /// <param name="XML">Mã XML liên quan</param>
        public void Thong_bao(string noi_dung, string XML)
        {
            // Forwards to HamDungChung.ThongBao with this class name as the source; the XML
            // argument carries a code such as "Mã lỗi E406211001".
            HamDungChung.ThongBao(noi_dung, "XML_CHECKIN_CHECKER", XML);
        }
    }
}
