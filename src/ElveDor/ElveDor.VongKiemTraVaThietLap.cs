/*
 * Drives the form's once-per-event supervision loop and the handlers of its status labels,
 * settings grid, connection and config buttons. The main text-changed handler counts pending XML
 * rows and starts a new fetch when all three completion boxes are ticked. On fixed wall-clock
 * seconds it re-saves a stuck file, checks the key, launches the web-service sender and checks for
 * updates. A watchdog counter restarts the current record when files stay pending too long. The
 * flags DangLayDuLieu, dang_chay_kiem_tra, count_time and TrangThaiKiemTra are shared with other
 * handlers. The TL_* fields let the settings grid loaded by
 * cbo_loai_thiet_lap_SelectedIndexChanged be written back by btn_luu_thiet_lap_Click, so that
 * loader must run first.
 */
using Newtonsoft.Json;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Xml.Linq;
using System.Xml.Schema;
using System.Xml.Serialization;
using static ObsaVio.HamDungChung;

namespace ElveDor
{
    public partial class ElveDor : Form
    {
        /// <summary>
        /// Runs on every change of the label's text and acts partly on the current wall-clock
        /// second, so each branch fires only on events that land on that second. Being async void,
        /// it hands control back to the message loop at each await, and a later text change can
        /// start another run while this one is still waiting.
        /// </summary>
        private async void lbl_DangChayKiemTra_TextChanged(object sender, EventArgs e)
        {
            label_DangLay.Text = "Chờ lấy dữ liệu";
            // While a fetch is in progress, the watchdog counter is pinned at 1, so the count
            // toward the 120 limit further down only grows on events where no fetch is running.
            if (DangLayDuLieu)
            {
                label_DangLay.Text = "Đang lấy dữ liệu";
                dang_chay_kiem_tra = 1;
            }
            await Task.Delay(100);
            // Sums the seventeen per-table pending counters, ChuaKT0 to ChuaKT15 plus ChuaKT_ck,
            // into the total that is shown and later compared with "0".
            SoDongChuaKiemTra = ChuaKT0 + ChuaKT1 + ChuaKT2 + ChuaKT3 + ChuaKT4 + ChuaKT5 + ChuaKT6 + ChuaKT7 + ChuaKT8 + ChuaKT9 +
            ChuaKT10 + ChuaKT11 + ChuaKT12 + ChuaKT13 + ChuaKT14 + ChuaKT15 + ChuaKT_ck;
            lbl_dong_xml_con_lai.Text = SoDongChuaKiemTra.ToString();
            // A new fetch is considered only when the check, send and save boxes are all ticked.
            if (chk_HoanThanhKiemTra.Checked == true && chk_HoanThanhGui.Checked == true && chk_HoanThanhLuu.Checked == true)
            {
                File.Delete("ERROR//Restart.txt");
                if (KiemTraKetNoi_SQL(connectionString_130))
                {
                    // The flag is set before Lay_du_lieu_XML is called, so an overlapping run of
                    // this handler sees it as true and does not start a second fetch.
                    if (DangLayDuLieu == false)
                    {
                        DangLayDuLieu = true;
                        Lay_du_lieu_XML();
                    }
                }
                else
                {
                    chk_HoanThanhKiemTra.Text = "Không kết nối được SQL Server. Chờ 30 giây để thử lại...";
                    // Đếm ngược 30 giây
                    for (int i = 30; i >= 0; i--)
                    {
                        chk_HoanThanhKiemTra.Text = $"⚠️ Mất kết nối SQL. Thử lại sau {i} giây...";
                        await Task.Delay(1000);
                    }
                }
            }
            else
            {
                // Compares the displayed text, not the number, so only a total of exactly zero
                // ticks the check box.
                if (lbl_dong_xml_con_lai.Text == "0") chk_HoanThanhKiemTra.Checked = true;
                // Odd seconds paint the box blue and even seconds paint it red, which makes it
                // blink while checking is unfinished.
                if (DateTime.Now.Second % 2 == 1)
                {
                    chk_HoanThanhKiemTra.ForeColor = Color.Blue;
                }
                else
                {
                    chk_HoanThanhKiemTra.ForeColor = Color.Red;
                }
            }
            // Unsent files are recounted only while the send box is unticked.
            if (chk_HoanThanhGui.Checked)
            {

            }
            else
            {
                DemSoXmlChuaGuiWebservice();
            }
            try
            {
                // True on seconds 05, 15, 25, 35, 45 and 55, so this block runs at most once in
                // each ten-second slot.
                if (DateTime.Now.ToString("ss").ToString() == "05"
                    || DateTime.Now.ToString("ss").ToString() == "15"
                    || DateTime.Now.ToString("ss").ToString() == "25"
                    || DateTime.Now.ToString("ss").ToString() == "35"
                    || DateTime.Now.ToString("ss").ToString() == "45"
                    || DateTime.Now.ToString("ss").ToString() == "55"
                    )
                {
                    // If the same .xml name is still in the save box ten seconds after the
                    // previous slot, the save is treated as stalled and LUU_FILE_XML is called
                    // again. The name is then recorded for the next comparison.
                    if (Name_file_read_old == chk_HoanThanhLuu.Text && Name_file_read_old.Contains(".xml"))
                    {
                        LUU_FILE_XML();
                    }
                    Name_file_read_old = chk_HoanThanhLuu.Text;
                    if (chk_HoanThanhLuu.Checked == true && chk_HoanThanhGui.Checked == true && chk_HoanThanhKiemTra.Checked == true)
                    {
                        // When everything is done and label24 reports completion, DangLayDuLieu is
                        // cleared, which lets the fetch branch above start the next round.
                        if (label24.Text.Contains("tất"))
                        {
                            label_step_kiem_tra.Text = "ST";
                            DangLayDuLieu = false;
                        }
                    }

                    // Below 10 remaining key days, the remaining-days banner is prepended to the
                    // error log in every ten-second slot. For example, so_ngay_key = 5 adds a
                    // banner each slot. Below 1 the run is also stopped through btn_dung before
                    // the key is fetched, the settings are reloaded and the key is checked again.
                    if (so_ngay_key < 10)
                    {
                        if (so_ngay_key < 1)
                        {
                            btn_dung.PerformClick();
                            richTextBox_log_loi.Text = "\r\n\r\n                  $$$$$$$$$$$$$ THỜI HẠN BẢO TRÌ PHẦN MỀM ĐÃ HẾT $$$$$$$$$$$$$\r\n\r\n" + richTextBox_log_loi.Text;
                            get_key_online();
                            load_setting();
                            Check_key();
                        }
                        else
                        {
                            richTextBox_log_loi.Text = "\r\n\r\n                  $$$$$$$$$$$$$ THỜI HẠN BẢO TRÌ PHẦN MỀM CÒN LẠI " + so_ngay_key.ToString() + " NGÀY $$$$$$$$$$$$$\r\n\r\n" + richTextBox_log_loi.Text;
                            get_key_online();
                            load_setting();
                            Check_key();
                        }
                    }
                }
                // Runs at second 01 only when sending via web service is enabled ("1"), no SQL
                // files are pending and the state text is exactly "Đợi lệnh mới".
                if (DateTime.Now.ToString("ss").ToString() == "01" && TL_Gui_HS_qua_WEB_SERVICE == "1" && sl_file_sql == 0 && TrangThaiKiemTra == "Đợi lệnh mới")
                {
                    string[] list_xml_checkin = Directory.GetFiles(txt_path_checkin_his.Text, "*.xml");
                    so_luong_file_checkin = list_xml_checkin.Length;
                    string[] list_xml_checkout = Directory.GetFiles(txt_path_checkout_his.Text, "*.xml");
                    int so_luong_file_checkout = list_xml_checkout.Length;
                    // The total of both folders decides whether the sender is needed. For example,
                    // 2 check-in and 3 check-out files give 5.
                    int sl_xml_cho = so_luong_file_checkin + so_luong_file_checkout;
                    if (sl_xml_cho > 0)
                    {
                        if (TL_Gui_HS_qua_WEB_SERVICE == "1" && SL_HS_Moi_Kiem_Tra > 0)
                        {
                            // SL_HS_Moi_Kiem_Tra is reset before launching, so the sender starts
                            // once per batch of newly checked records and not at every second 01.
                            SL_HS_Moi_Kiem_Tra = 0;
                            string exePath = Path.Combine(Folder_Path, "Gui_HS_Web_Service.exe");
                            if (!File.Exists(exePath))
                            {
                                // When the executable is absent, it is downloaded in the
                                // background. The completion handler logs a download error, or
                                // else waits 5 seconds on a one-shot WinForms timer and then
                                // starts the file.
                                try
                                {
                                    WebClient client = new WebClient();
                                    client.DownloadFileCompleted += (sender2, args2) =>
                                    {
                                        if (args2.Error != null)
                                            save_loi_phan_mem(args2.Error.Message);
                                        else
                                        {
                                            // Chờ thêm 5 giây
                                            var timerStartExe = new System.Windows.Forms.Timer();
                                            timerStartExe.Interval = 5000; // 5 giây sau khi tải xong
                                            timerStartExe.Tick += (sender3, args3) =>
                                            {
                                                timerStartExe.Stop();
                                                Process.Start(exePath); // Bắt đầu chương trình sau 5 giây
                                            };
                                            timerStartExe.Start();
                                        }
                                    };
                                    // The URL is an app-settings value followed by a fixed
                                    // relative path. The return ends this run right after the
                                    // download is queued, which skips the update check, status,
                                    // watchdog and restart steps for this event.
                                    client.DownloadFileAsync(new Uri(System.Configuration.ConfigurationManager.AppSettings["update-server.example"] + "UPDATE/Gui_HS_Web_Service.exe"), exePath);
                                    return;
                                }
                                catch (Exception ex)
                                {
                                    save_loi_phan_mem(ex.Message + "\r\n" + ex.StackTrace);
                                }
                            }
                            else
                            {
                                // An existing executable is started at once, and the return
                                // likewise skips the rest of the handler for this event.
                                Process.Start(exePath);
                                return;
                            }
                        }
                        // The first tab is selected only when the sender was not launched: either
                        // there were no new records, or the download could not be started.
                        tabControl_130.SelectedIndex = 0;
                    }
                }
                // "mmss" holds 4 digits, so "010" matches at second 10 of minutes 00, 10, 20, 30,
                // 40 and 50 (12:20:10 gives "2010"), and during seconds 00 to 09 of minute 01
                // ("0105"). The 2-second wait comes before Check_update.
                if (DateTime.Now.ToString("mmss").ToString().Contains("010"))
                {
                    await Task.Delay(2000);
                    Check_update();
                }
                // Even seconds show a status text and odd seconds clear it, which makes the label
                // blink.
                if (Int32.Parse(DateTime.Now.ToString("ss")) % 2 == 0)
                {
                    if (dang_luu_xml == 1)
                    {
                        lbl_status.Text = "Đang đọc XML";
                    }
                    if (dang_kiem_tra_xml == 1)
                    {
                    }
                    if (dang_luu_xml == 0 && dang_kiem_tra_xml == 0)
                    {
                        // When the running version differs from new_ver, the status label is
                        // hidden. Nothing in this handler makes it visible again.
                        if (lbl_ver.Text != new_ver)
                        {
                            lbl_status.Visible = false;
                        }
                        else
                        {
                            lbl_status.Text = "Đang chờ file XML";
                        }
                    }

                }
                else
                {
                    lbl_status.Text = "";
                }
                // TrangThaiKiemTra is copied into the check box text, replacing any countdown or
                // other text set earlier in this run.
                chk_HoanThanhKiemTra.Text = TrangThaiKiemTra;
                if (DateTime.Now.ToString("HHmmss") == "000000")
                {
                }
            }
            catch (Exception ex)
            {
                save_loi_phan_mem("Lỗi: " + ex.ToString());
            }

            // count_time grows on each event whose state text is not "Đợi lệnh mới". Once it
            // reaches a Max_time below 30, the limit is raised to 30.
            if (chk_HoanThanhKiemTra.Text != "Đợi lệnh mới")
            {
                count_time++;
                if (count_time >= Max_time && Max_time < 30)
                {
                    Max_time = 30;
                }
                if (count_time >= Max_time && Max_time < 30 && !string.IsNullOrWhiteSpace(txt_ma_lk.Text))
                {
                    if (txt_ma_the.Text == "1")
                    {
                        string noi_dung = "Hỗ sơ: " + txt_ma_lk.Text + " không đúng định dạng, đề nghị gửi lại hỗ sơ";

                        if (!richTextBox_log_loi.Text.Contains(noi_dung))
                        {
                            richTextBox_log_loi.Text = "\r\n-------------------------------------------------------------------------\r\n ========>>> " + noi_dung + " - " + LOAI_HS + " <<<========\r\n" + richTextBox_log_loi.Text;
                        }
                        string xoa_hs = "DELETE XML_LIST WHERE MA_LK = @MA_LK AND LOAI_HS = @LOAI_HS";
                        try
                        {
                            using (SqlConnection connection = new SqlConnection(connectionString_130))
                            {
                                connection.Open();
                                using (SqlCommand cmd = new SqlCommand(xoa_hs, connection))
                                {
                                    cmd.Parameters.AddWithValue("@MA_LK", txt_ma_lk.Text);
                                    cmd.Parameters.AddWithValue("@LOAI_HS", LOAI_HS ?? "");
                                    cmd.ExecuteNonQuery();
                                }
                            }
                        }
                        catch (Exception bob)
                        {
                            MessageBox.Show("Cập nhật thất bại. Lỗi: " + bob.Message + "\r\n" + bob.StackTrace, "LỖI CẬP NHẬT", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }

                    txt_xml_bo_loi.Text = txt_ma_lk.Text;
                    save_loi_phan_mem("Restart A1 : " + txt_ma_lk.Text + " - count_time = " + count_time + " - Max_time = " + Max_time);
                    txt_ma_lk.Text = "";
                }
            }

            // While SQL files are pending, the restart counter grows by one per event. With the
            // reset at the top, it reaches 121 only after 121 consecutive events with files
            // pending and no fetch in progress.
            if (sl_file_sql > 0)
            {
                dang_chay_kiem_tra++;
            }
            if (dang_chay_kiem_tra > 120)
            {
                // The counter is cleared first, so a failing restart does not run again on the
                // very next event.
                dang_chay_kiem_tra = 0;

                try
                {
                    // The record MA_LK is rerun, the state is set back to "Đợi lệnh mới" and the
                    // run is stopped with code "05". A failure inside ChayLaiHoSo skips everything
                    // after it. Failures in the stop and logging steps are caught by the inner
                    // handler and logged separately.
                    ChayLaiHoSo(MA_LK);
                    save_loi_phan_mem("ChayLai_1");
                    TrangThaiKiemTra = "Đợi lệnh mới";
                    try
                    {
                        dung("05");
                        Luu_richTextBox_log_loi(" >>>> E5: Chạy lại hồ sơ: " + MA_LK);
                        string path = "Log_loi.txt";
                        try
                        {
                            // The log file is deleted and then opened in append mode, so it ends
                            // up holding only the current contents of the error box, written as
                            // UTF-8.
                            File.Delete(path);
                            using (FileStream fs = new FileStream(path, FileMode.Append))
                            using (var writer = new StreamWriter(fs, Encoding.UTF8))
                            {
                                writer.WriteLine(richTextBox_log_loi.Text);
                            }
                        }
                        catch (Exception ex)
                        {
                            AutoClosingMessageBox.Show("Lỗi lưu vào Log E002: " + ex.Message + "\r\n" + ex.StackTrace, "Lỗi lưu Log_loi.txt", 1000);
                        }
                        // After a 5-second notice, thuchien starts processing again.
                        AutoClosingMessageBox.Show("Lỗi E5 > 120. Chạy lại HS" + MA_LK + " ", "Thông báo", 5000);
                        thuchien();
                    }
                    catch (Exception ex)
                    {
                        save_loi_phan_mem("Lỗi dung: " + ex.Message);
                    }
                }
                catch (Exception ex)
                {
                    save_loi_phan_mem("Lỗi ChayLaiHoSo: " + ex.Message);
                }
            }
            if (label24.Text.Contains("Hoàn thành tất cả"))
            {
                // Once everything is complete, data is released on seconds 09, 19, 29, 39, 49 and
                // 59.
                if (DateTime.Now.Second % 10 == 9)
                {
                    GiaiPhongDuLieu();
                }
            }
        }
        /// <summary>
        /// Builds one line per entry of trangThaiHoanThanh showing whether that XML is finished,
        /// and puts Kiem_Tra_TT_The_BHYT in the caption. An empty dictionary shows only the header
        /// line.
        /// </summary>
        private void label24_Click(object sender, EventArgs e)
        {
            StringBuilder message = new StringBuilder("📄 Trạng thái hoàn thành các XML:\n");
            foreach (var item in trangThaiHoanThanh)
            {
                string trangThai = item.Value ? "✅ Đã hoàn thành" : "❌ Chưa hoàn thành";
                message.AppendLine($"{item.Key}: {trangThai}");
            }
            MessageBox.Show(message.ToString(), "Trạng thái XML, TL=" + Kiem_Tra_TT_The_BHYT, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        private void label_step_MouseClick(object sender, MouseEventArgs e)
        {
            // Sends the "XoaDanhSach" command to the web-service sender.
            ObsaVio.Gui_HS_Web_Service.NhanLenh("XoaDanhSach");
        }

        /// <summary>
        /// Shows the same completion list as label24_Click, without the extra caption value.
        /// </summary>
        private void lbl_ma_cskcb_Click(object sender, EventArgs e)
        {
            StringBuilder message = new StringBuilder("📄 Trạng thái hoàn thành các XML:\n");
            foreach (var item in trangThaiHoanThanh)
            {
                string trangThai = item.Value ? "✅ Đã hoàn thành" : "❌ Chưa hoàn thành";
                message.AppendLine($"{item.Key}: {trangThai}");
            }
            MessageBox.Show(message.ToString(), "Trạng thái XML", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        private void label_ten_cskcb_TextChanged(object sender, EventArgs e)
        {
            // Any text containing "chưa" raises a message box, and it does so again on every later
            // change that still contains it.
            if (label_ten_cskcb.Text.IndexOf("chưa") != -1)
            {
                MessageBox.Show(label_ten_cskcb.Text, "THÔNG BÁO");
            }
        }

        /// <summary>
        /// Acts only while start_time equals 2. It reloads the settings and key and calls
        /// End_Task("Restart"). It then either waits for the ICD-10 test or asks the user before
        /// clicking the run button.
        /// </summary>
        private async void lbl_thoi_gian_chay_TextChanged(object sender, EventArgs e)
        {
            if (start_time == 2)
            {
                load_setting();
                get_key_online();
                End_Task("Restart");
                bool canRun = false;
                string ten_benh = "False";
                int step = 1;
                if(Tu_dong_chay == "1")
                {
                    // step starts at 1 and rises before each try, so there are at most 10
                    // one-second attempts (step 2 to 11). After the tenth "False", a notice is
                    // shown and the result is forced to "True", so the automatic path still runs.
                    // A result other than "True" or "False" ends the loop and leaves canRun false.
                    while (ten_benh == "False" && step <= 10)
                    {
                        step++;
                        await Task.Delay(1000);
                        ten_benh = TEST_DOWNLOAD_ICD10("V36");
                        if (step > 10 && ten_benh == "False")
                        {
                            MessageBox.Show("Đang cập nhật thư viện", "Thông báo");
                            ten_benh = "True";
                        }
                    }
                    canRun = ten_benh == "True";
                } else
                {
                    DialogResult dialog = MessageBox.Show("BẠN CÓ MUỐN PHẦN MỀM CHẠY KIỂM TRA HỒ SƠ LUÔN KHÔNG?", "CHẠY PHẦN MỀM", MessageBoxButtons.OKCancel);
                    if (dialog == DialogResult.OK)
                        canRun = true;
                }
                if (canRun)
                {
                    btn_thuc_hien.PerformClick();
                }
            }

        }
        private void lbl_checkin_Click(object sender, EventArgs e)
        {
            // The "LỖI: " prefix is stripped and spaces are trimmed, so "LỖI: 12 " becomes "12".
            string maLoi = lbl_checkin.Text.Replace("LỖI: ", "").Trim();
            if (string.IsNullOrEmpty(maLoi))
            {
                MessageBox.Show("Vui lòng nhập mã lỗi!");
                return;
            }

            // A relative name, so the file is looked up in the process's current directory.
            string filePath = "MA_LOI_CHECKIN.xml";

            if (!File.Exists(filePath))
            {
                MessageBox.Show("E57311041 Không tìm thấy file mã lỗi.");
                return;
            }

            try
            {
                XDocument doc = XDocument.Load(filePath);
                // Takes the first CHI_TIET element anywhere in the document whose MA_KQ text
                // exactly equals the code, and shows its MO_TA.
                var chiTiet = doc.Descendants("CHI_TIET")
                                 .FirstOrDefault(x => (string)x.Element("MA_KQ") == maLoi);

                if (chiTiet != null)
                {
                    string moTa = (string)chiTiet.Element("MO_TA");
                    MessageBox.Show(moTa);
                }
                else
                {
                    MessageBox.Show("Không tìm thấy mô tả cho mã lỗi: " + maLoi);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Lỗi khi đọc file XML: " + ex.Message + "\r\n" + ex.StackTrace);
            }
        }
        private void label_step_Click(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Loads the cauhinh rows of the selected group, ordered by vitri, into the settings grid.
        /// The command, adapter, builder, data set and table are kept in the TL_* fields so that
        /// btn_luu_thiet_lap_Click can write edits back.
        /// </summary>
        private void cbo_loai_thiet_lap_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Hidden rows are filtered out unless the dev field holds "dev". Because HIDE <> '1'
            // is not true for NULL in SQL, rows with a NULL HIDE are also left out.
            string sua_cau_hinh = "AND HIDE <> '1' ";
            if(txt_dev_pass.Text == "dev")
            {
                sua_cau_hinh = "";
            }
            string queryString = "SELECT vitri,nhom_tl,ten_cau_hinh,cau_hinh,dien_giai,ID,ghi_chu,bat_buoc FROM cauhinh WHERE nhom_tl = @nhom_tl "+ sua_cau_hinh + " ORDER BY vitri";
            SqlConnection thisConnection = new SqlConnection(connectionString_130);
            try
            {
                thisConnection.Open();
                // Tạo Command, Adapter, Builder sau khi mở kết nối
                TL_Command = new SqlCommand(queryString, thisConnection);
                TL_Command.Parameters.AddWithValue("@nhom_tl", cbo_loai_thiet_lap.Text);
                TL_Adapter = new SqlDataAdapter(TL_Command);
                // The command builder derives the UPDATE, INSERT and DELETE commands from this
                // SELECT, which Update uses later.
                TL_Builder = new SqlCommandBuilder(TL_Adapter);
                TL_Ds = new DataSet();
                TL_Adapter.Fill(TL_Ds, "Stores");
                Thread.Sleep(200);
                TL_Table = TL_Ds.Tables["Stores"];
                thisConnection.Close();
                dataGridView_thiet_lap.DataSource = TL_Ds.Tables["Stores"];
                // Columns 0, 1, 2, 4, 5 and 6 (vitri, nhom_tl, ten_cau_hinh, dien_giai, ID,
                // ghi_chu) are locked. Only cau_hinh (column 3) and bat_buoc (column 7) remain
                // editable.
                dataGridView_thiet_lap.Columns[0].ReadOnly = true;
                dataGridView_thiet_lap.Columns[1].ReadOnly = true;
                dataGridView_thiet_lap.Columns[2].ReadOnly = true;
                dataGridView_thiet_lap.Columns[4].ReadOnly = true;
                dataGridView_thiet_lap.Columns[5].ReadOnly = true;
                dataGridView_thiet_lap.Columns[6].ReadOnly = true;

            }
            catch (Exception ex)
            {
                thisConnection.Close();
                Thong_bao(ex.Message + "\r\n", "Mã lỗi E4061372:");
            }
        }
        private void btn_sua_thiet_lap_Click(object sender, EventArgs e)
        {
        }
        private void btn_luu_thiet_lap_Click(object sender, EventArgs e)
        {
            try
            {
                // Writes the grid's added, changed and deleted rows through the adapter built by
                // the group loader. The adapter opens and closes its connection itself, and any
                // failure is shown with code E4061374.
                TL_Adapter.Update(TL_Table);
            }
            catch (Exception ex)
            {
                Thong_bao(ex.Message + "\r\n", "Mã lỗi E4061374:");
            }
        }
        private void btn_ket_noi_Click(object sender, EventArgs e)
        {
            // The checks run in order: all three fields empty, then server, then user name, then
            // password. Only the first one that fails is reported.
            if (txt_username_his.Text.Length == 0 && txt_password_his.Text.Length == 0 && cbo_server_his.Text.Length == 0)
                MessageBox.Show("Bạn chưa nhập thông tin đăng nhập. Hãy nhập vào để tiếp tục!", "LỖI ĐĂNG NHẬP", MessageBoxButtons.OK, MessageBoxIcon.Error);
            else if (cbo_server_his.Text.Length == 0)
                MessageBox.Show("Bạn chưa nhập tên máy chủ hoặc IP. Hãy nhập vào để tiếp tục!", "LỖI ĐĂNG NHẬP", MessageBoxButtons.OK, MessageBoxIcon.Error);
            else if (txt_username_his.Text.Length == 0)
                MessageBox.Show("Bạn chưa nhập tên đăng nhập.Hãy nhập vào để tiếp tục!", "LỖI ĐĂNG NHẬP", MessageBoxButtons.OK, MessageBoxIcon.Error);
            else if (txt_password_his.Text.Length == 0)
                MessageBox.Show("Bạn chưa nhập mật khẩu. Hãy nhập vào để tiếp tục!", "LỖI ĐĂNG NHẬP", MessageBoxButtons.OK, MessageBoxIcon.Error);
            else
            {
                // With an empty Initial Catalog the login connects to its default database, which
                // is enough to test the credentials and list databases.
                string sConnection = string.Format("Data Source={0};Initial Catalog='';User ID={1};Password={2};", cbo_server_his.Text, txt_username_his.Text, txt_password_his.Text);
                using (SqlConnection l_SQLConnection = new SqlConnection(sConnection))
                {
                    try
                    {
                        l_SQLConnection.Open();
                        MessageBox.Show("KẾT NỐI THÀNH CÔNG ĐẾN MÁY CHỦ: " + cbo_server_his.Text, "KẾT NỐI THÀNH CÔNG", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        l_SQLConnection.Close();
                        // A second connection reads every database name from
                        // master.dbo.sysdatabases into the HIS database combo box. A failure here
                        // is reported separately from a failed login.
                        string query = "SELECT name FROM master.dbo.sysdatabases";
                        using (SqlConnection conn2 = new SqlConnection(sConnection))
                        {
                            try
                            {
                                conn2.Open();
                                SqlCommand cmd = new SqlCommand(query, conn2);
                                SqlDataReader read = cmd.ExecuteReader();
                                DataTable drow = new DataTable();
                                // The "name" column is added first, and Load fills it by matching
                                // the reader's column name.
                                drow.Columns.Add("name", typeof(string));
                                drow.Load(read);
                                cbo_data_his.ValueMember = "name";
                                cbo_data_his.DataSource = drow;
                                conn2.Close();
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show("Không lấy được danh sách cơ sở dữ liệu: " + ex.Message, "LỖI", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // Any failure to open the first connection is reported only as a generic
                        // login error.
                        MessageBox.Show("Hãy kiểm tra lại thông tin đăng nhập!", "*LỖI ĐĂNG NHẬP*", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }
        /// <summary>
        /// Does the same checks and database listing as btn_ket_noi_Click, but with the _130 server
        /// fields, and fills cbo_data_130.
        /// </summary>
        private void btn_ket_noi_130_Click(object sender, EventArgs e)
        {
            if (txt_username_130.Text.Length == 0 && txt_password_130.Text.Length == 0 && cbo_server_130.Text.Length == 0)
                MessageBox.Show("Bạn chưa nhập thông tin đăng nhập. Hãy nhập vào để tiếp tục!", "LỖI ĐĂNG NHẬP", MessageBoxButtons.OK, MessageBoxIcon.Error);
            else if (cbo_server_130.Text.Length == 0)
                MessageBox.Show("Bạn chưa nhập tên máy chủ hoặc IP. Hãy nhập vào để tiếp tục!", "LỖI ĐĂNG NHẬP", MessageBoxButtons.OK, MessageBoxIcon.Error);
            else if (txt_username_130.Text.Length == 0)
                MessageBox.Show("Bạn chưa nhập tên đăng nhập.Hãy nhập vào để tiếp tục!", "LỖI ĐĂNG NHẬP", MessageBoxButtons.OK, MessageBoxIcon.Error);
            else if (txt_password_130.Text.Length == 0)
                MessageBox.Show("Bạn chưa nhập mật khẩu. Hãy nhập vào để tiếp tục!", "LỖI ĐĂNG NHẬP", MessageBoxButtons.OK, MessageBoxIcon.Error);
            else
            {
                string sConnection = string.Format("Data Source={0};Initial Catalog='';User ID={1};Password={2};", cbo_server_130.Text, txt_username_130.Text, txt_password_130.Text);
                using (SqlConnection l_SQLConnection = new SqlConnection(sConnection))
                {
                    try
                    {
                        l_SQLConnection.Open();
                        MessageBox.Show("KẾT NỐI THÀNH CÔNG ĐẾN MÁY CHỦ: " + cbo_server_130.Text, "KẾT NỐI THÀNH CÔNG", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        l_SQLConnection.Close();
                        string query = "SELECT name FROM master.dbo.sysdatabases";
                        using (SqlConnection conn2 = new SqlConnection(sConnection))
                        {
                            try
                            {
                                conn2.Open();
                                SqlCommand cmd = new SqlCommand(query, conn2);
                                SqlDataReader read = cmd.ExecuteReader();
                                DataTable drow = new DataTable();
                                drow.Columns.Add("name", typeof(string));
                                drow.Load(read);
                                cbo_data_130.ValueMember = "name";
                                cbo_data_130.DataSource = drow;
                                conn2.Close();
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show("Không lấy được danh sách cơ sở dữ liệu: " + ex.Message, "LỖI", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                        }
                    }
                    catch (Exception)
                    {
                        MessageBox.Show("Hãy kiểm tra lại thông tin đăng nhập!", "*LỖI ĐĂNG NHẬP*", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }
        private void btn_nap_xml_Click(object sender, EventArgs e)
        {
            // TOP 1 without ORDER BY does not define which row is returned. If the table is empty,
            // the text box is left unchanged.
            string queryString = "SELECT top 1 * FROM XML_LIST";
            SqlConnection thisConnection = new SqlConnection(connectionString_130);
            SqlCommand cmd = new SqlCommand(queryString, thisConnection);
            try
            {
                thisConnection.Open();
                SqlDataReader reader = cmd.ExecuteReader();
                if (reader.Read())
                {
                    richTextBox_xml_full.Text = reader["noidungfile"].ToString();
                }
                thisConnection.Close();
            }
            catch (Exception ex)
            {
                thisConnection.Close();
                MessageBox.Show("Không nạp được XML: " + ex.Message, "LỖI", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// Rewrites config.sys as four lines, each produced by Save_config with its line number:
        /// server, user name, password and database, in that order. update_config_sql runs
        /// afterwards even if writing the file failed.
        /// </summary>
        private void btn_save_config_Click(object sender, EventArgs e)
        {
            LoadConfig.Load_Config Load_Config_X = new LoadConfig.Load_Config();
            string fileName = "config.sys";
            try
            {
                {
                    try
                    {
                        // The old file is removed first so that the append below starts from an
                        // empty file. A missing file or any other error here is ignored.
                        string[] lines = File.ReadAllLines(fileName);
                        File.Delete(fileName);
                    }
                    catch { }
                }
                string setdatasource = Load_Config_X.Save_config(cbo_server_130.Text, "1");        //dong 1 setdatasource
                string setuid = Load_Config_X.Save_config(txt_username_130.Text, "2");           //dong 2 setuid
                string setpwd = Load_Config_X.Save_config(txt_password_130.Text, "3");          //dong 3 setpwd
                string setdatabase = Load_Config_X.Save_config(cbo_data_130.Text, "4");             //dong 4 setdatabase
                string[] lines_1 = new string[] { setdatasource, setuid, setpwd, setdatabase };

                var fs = new FileStream(fileName, FileMode.Append);
                var m_streamWriter = new StreamWriter(fs, Encoding.UTF8);
                // Writes the four lines in their fixed order, since each value's position in the
                // file is its line number.
                for (int i = 0; i <= 3; i++)
                {
                    m_streamWriter.WriteLine(lines_1[i]);
                    m_streamWriter.Flush();
                }
                m_streamWriter.Close();
                MessageBox.Show("Lưu Config thành công", "THÔNG BÁO", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                ObsaVio.HamDungChung.ShowE(ex.Message + "\r\n" + ex.StackTrace + " - E401010001", 5517, "btn_save_config_Click", "E:\\Project\\ElveDor - Class\\ElveDor\\KiemTraDuLieu.cs");
            }
            update_config_sql();
        }
        /// <summary>
        /// Stops timer1 before calling dung with an empty code. The watchdog restart uses "05"
        /// instead.
        /// </summary>
        private void btn_dung_Click(object sender, EventArgs e)
        {
            timer1.Stop();
            dung("");
        }
        /// <summary>
        /// Lists the certificates in the current user's personal store that have a private key and
        /// whose validity period includes the current local time. The report goes to the clipboard
        /// and a message box.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            StringBuilder log = new StringBuilder();
            bool found = false;

            using (X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser))
            {
                store.Open(OpenFlags.ReadOnly); // Mono chưa có kho "My" thì OpenExistingOnly ném lỗi
                foreach (var cert in store.Certificates)
                {
                    // NotBefore and NotAfter are in local time, so they are compared with
                    // DateTime.Now.
                    if (cert.HasPrivateKey && DateTime.Now >= cert.NotBefore && DateTime.Now <= cert.NotAfter)
                    {
                        log.AppendLine("Tìm thấy chứng thư số:");
                        log.AppendLine(" - Chủ sở hữu: " + cert.Subject);
                        log.AppendLine(" - Serial: " + cert.SerialNumber);
                        log.AppendLine($" - Hết hạn: {cert.NotAfter}");
                        log.AppendLine(new string('-', 40));
                        found = true;
                    }
                }
            }

            // If no certificate qualifies, a single line saying none were found is added, so the
            // text passed to the clipboard is never empty.
            if (!found)
            {
                log.AppendLine("❌ Không tìm thấy chữ ký số nào trên máy.");
            }
            Clipboard.SetText(log.ToString());
            MessageBox.Show(log.ToString());
        }
        private void btn_edit_config_Click(object sender, EventArgs e)
        {
        }
    }
}
