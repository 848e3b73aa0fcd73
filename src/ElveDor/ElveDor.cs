/*
 * Checks the maintenance expiry date, downloads an unlock key and program updates, saves
 * connection and folder settings to the CAUHINH table, and drives the loop that checks stored XML
 * records one at a time. Lay_du_lieu_XML alternates between two phases: a five-second wait that
 * counts unchecked XML_LIST rows into sl_file_sql, and later calls that take one row, write its
 * MA_LK to Temp_XML\MaHoSo.txt, split its XML and pass it to PhanTich_XML. Form fields such as
 * connectionString_130, sl_file_sql, Cho5Giay, file_local and Gui_WEB_Service_isRunning carry
 * state from one call to the next. update_config_sql rebuilds connectionString_130 from the form,
 * and the SQL calls in the other methods use that field. get_key_online stores a downloaded key
 * and then calls load_setting.
 */
using ObsaVio;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Data;
using System.Data.SqlClient;
using System.Threading.Tasks;
using System.Text;
using System.Xml;
using System.Diagnostics;
using HamDungChung = ObsaVio.HamDungChung;
using System.Net.Http;
using System.Management;
using System.Windows.Forms;
namespace ElveDor
{
    public partial class ElveDor : Form
    {
        /// <summary>
        /// Reads the expiry date from lbl_ngay_het_han. If that date has arrived, it stops checking
        /// and hides the menu. Otherwise it shows the menu and stores the remaining days in
        /// so_ngay_key and the license text.
        /// </summary>
        public void Check_key()
        {
            string checkDateStr = lbl_ngay_het_han.Text.Trim();
            DateTime expireDate;

            // TryParseExact tries these patterns with the invariant culture. "05/03/2026" matches
            // the first pattern as 5 March. US-style text with a time, such as "3/5/2026 2:00:00
            // PM", matches one of the later patterns.
            string[] possibleFormats = new string[]
                {
                    "dd/MM/yyyy",        // Định dạng tiếng Việt
                    "M/d/yyyy h:mm:ss tt",
                    "M/d/yyyy h:mm tt",
                    "MM/dd/yyyy hh:mm tt"
                };
            // The whole trimmed string must match one pattern exactly. Any other extra text fails
            // the parse and leads to the early return below.
            bool isParsedSuccessfully = DateTime.TryParseExact(checkDateStr, possibleFormats, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out expireDate);

            // --- DỪNG LẠI TẠI ĐÂY NẾU KHÔNG ĐỌC ĐƯỢC NGÀY ---
            if (!isParsedSuccessfully)
            {
                MessageBox.Show(
                    "Không thể đọc được ngày hết hạn trong cấu hình.\nVui lòng kiểm tra định dạng ngày.", "Lỗi định dạng ngày");
                return; // Thoát hàm ngay lập tức
            }

            // Only the date parts are compared, and the test is >=. On the expiry day itself the
            // license already counts as expired, so a count of 0 days is never shown.
            if (DateTime.Today >= expireDate.Date)
            {
                MessageBox.Show(
                    $"Thời hạn bảo trì phần mềm đã hết ngày {expireDate:dd/MM/yyyy}.\nLiên hệ 090.123.45.67 để gia hạn bảo trì.\nXin trân trọng cảm ơn!", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // PerformClick runs the stop button's click handler, which halts any checking in
                // progress before the menu is hidden.
                btn_dung.PerformClick();
                menuStrip1.Visible = false;
            }
            else
            {
                // Invoke runs the delegate on the thread that owns the form and waits for it to
                // finish.
                this.Invoke(new MethodInvoker(() =>
                {
                    menuStrip1.Visible = true;
                }));
                // With expiry on 10 January and today 1 January, the difference is 9 days, and 9
                // goes to so_ngay_key and the label.
                TimeSpan difference = expireDate.Date - DateTime.Today;
                int tong_Ngay = difference.Days;

                so_ngay_key = tong_Ngay;
                txt_ban_quyen.Text = $"Bản quyền của bạn còn lại {tong_Ngay} ngày";
            }
        }

        /// <summary>
        /// Downloads a .lic file named after the portal username, stores its first line as
        /// ma_mo_khoa_phan_mem in cauhinh, deletes the file and calls load_setting. Because it is
        /// async void, callers cannot await it or catch its exceptions.
        /// </summary>
        public async void get_key_online()
        {
            using (WebClient client = new WebClient())
            {
                String Folder_Path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location).ToString();
                // The username "abc_BV" gives the address "<server>KeyOnline/abc.lic". The base
                // address from appSettings is joined by plain concatenation, so it must end with a
                // slash.
                string url_key = System.Configuration.ConfigurationManager.AppSettings["app-server.example"] + "KeyOnline/" + txt_username_gdbh.Text.Replace("_BV", "") + ".lic";
                string filePath_key = Folder_Path + @"\Data_library.lic";
                try
                {
                    // The old file is deleted first because the loop below waits only for the file
                    // to exist. A leftover copy would end the wait at once and return the stale
                    // key. File.Delete does not throw when the file is missing.
                    File.Delete(filePath_key);
                    // DownloadFileAsync returns at once, so the polling loop, checking every 100
                    // ms, is what waits for the file.
                    client.DownloadFileAsync(new System.Uri(url_key), filePath_key);
                    while (!File.Exists(filePath_key))
                    {
                        await Task.Delay(100);
                    }
                }
                catch
                {

                }
                // Any error from the delete, the download start or the wait is swallowed by the
                // empty catch. This existence check alone decides between storing the key and
                // showing the connection error.
                if (File.Exists(filePath_key))
                {
                    await Task.Delay(100);
                    try
                    {
                        string[] allLines_key = File.ReadAllLines(filePath_key);
                        if (!(allLines_key.Length < 0))
                        {
                            // Only the first line of the downloaded file is used as the key.
                            string new_key = allLines_key[0];
                            await Task.Delay(100);
                            try
                            {
                                // Single quotes in the key are doubled so the value stays one SQL
                                // string literal. For example, ab'c is written as 'ab''c'.
                                string set_key = $"UPDATE cauhinh SET cau_hinh = '{new_key.Replace("'", "''")}' WHERE ten_cau_hinh = 'ma_mo_khoa_phan_mem'";
                                HamDungChung.ExecuteSqlCommand(connectionString_130, set_key, "KiemTraDuLieu", "get_key_online", @"E:\Project\ElveDor - Class\ElveDor\KiemTraDuLieu.cs", 332);
                                // The downloaded file is removed only after the update call
                                // returns. load_setting then runs so the form picks up the stored
                                // values again.
                                File.Delete(Folder_Path + @"\Data_library.lic");
                                load_setting();
                            }
                            catch (Exception ex)
                            {
                                // This catch covers failures of the SQL update, the delete and
                                // load_setting.
                                MessageBox.Show(ex.Message + "\r\n" + ex.StackTrace, "Lỗi cập nhật", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                        }
                    }
                    catch (Exception) { }
                }
                else
                {
                    MessageBox.Show("Lỗi kết nối máy chủ app-server.example", "Thông báo");
                }
            }
        }
        /// <summary>
        /// Writes the HIS connection, folder paths, portal login and key fields from the form into
        /// CAUHINH, then creates the working folders those paths need.
        /// </summary>
        public void update_config_sql()
        {
            // One batch of thirteen UPDATE statements, each matched by ten_cau_hinh, with every
            // value passed as a parameter. A name that has no row in CAUHINH is simply left out;
            // nothing is inserted.
            string sqlUpdateCauHinh =
                "UPDATE CAUHINH SET cau_hinh = @SERVER_HIS WHERE ten_cau_hinh = 'SERVER_HIS' " +
                "UPDATE CAUHINH SET cau_hinh = @USERNAME_HIS WHERE ten_cau_hinh = 'USERNAME_HIS' " +
                "UPDATE CAUHINH SET cau_hinh = @PASSWORD_HIS WHERE ten_cau_hinh = 'PASSWORD_HIS' " +
                "UPDATE CAUHINH SET cau_hinh = @DATA_HIS WHERE ten_cau_hinh = 'DATA_HIS' " +
                "UPDATE CAUHINH SET cau_hinh = @phien_ban_HIS WHERE ten_cau_hinh = 'phien_ban_HIS' " +
                "UPDATE CAUHINH SET cau_hinh = @THU_MUC_CHECKIN_HIS WHERE ten_cau_hinh = 'THU_MUC_CHECKIN_HIS' " +
                "UPDATE CAUHINH SET cau_hinh = @THU_MUC_CHECKIN_VAS WHERE ten_cau_hinh = 'THU_MUC_CHECKIN_VAS' " +
                "UPDATE CAUHINH SET cau_hinh = @THU_MUC_CHECKOUT_VAS WHERE ten_cau_hinh = 'THU_MUC_CHECKOUT_VAS' " +
                "UPDATE CAUHINH SET cau_hinh = @THU_MUC_CHECKOUT_HIS WHERE ten_cau_hinh = 'THU_MUC_CHECKOUT_HIS' " +
                "UPDATE CAUHINH SET cau_hinh = @ten_dang_nhap_cong WHERE ten_cau_hinh = 'ten_dang_nhap_cong' " +
                "UPDATE CAUHINH SET cau_hinh = @mat_khau_dang_nhap_cong WHERE ten_cau_hinh = 'mat_khau_dang_nhap_cong' " +
                "UPDATE CAUHINH SET cau_hinh = @ma_khoa_phan_mem WHERE ten_cau_hinh = 'ma_khoa_phan_mem' " +
                "UPDATE CAUHINH SET cau_hinh = @ma_mo_khoa_phan_mem WHERE ten_cau_hinh = 'ma_mo_khoa_phan_mem' ";

            // The field is reassigned from the form before the connection opens. Later methods
            // that use connectionString_130 get these values even if the update below fails.
            connectionString_130 = string.Format("Data Source={0};Initial Catalog={1};User ID={2};" + "Password={3};", cbo_server_130.Text, cbo_data_130.Text, txt_username_130.Text, txt_password_130.Text);
          

            using (SqlConnection conn = new SqlConnection(connectionString_130))
            {
                try
                {
                    conn.Open();

                    SqlCommand cmd = new SqlCommand(sqlUpdateCauHinh, conn);
                    cmd.Parameters.AddWithValue("@SERVER_HIS", cbo_server_his.Text);
                    cmd.Parameters.AddWithValue("@USERNAME_HIS", txt_username_his.Text);
                    cmd.Parameters.AddWithValue("@PASSWORD_HIS", txt_password_his.Text);
                    cmd.Parameters.AddWithValue("@DATA_HIS", cbo_data_his.Text);
                    cmd.Parameters.AddWithValue("@phien_ban_HIS", cbo_phien_ban_his.Text);
                    cmd.Parameters.AddWithValue("@THU_MUC_CHECKIN_HIS", txt_path_checkin_his.Text);
                    cmd.Parameters.AddWithValue("@THU_MUC_CHECKIN_VAS", txt_path_checkin_vas.Text);
                    cmd.Parameters.AddWithValue("@THU_MUC_CHECKOUT_VAS", txt_path_checkout_vas.Text);
                    cmd.Parameters.AddWithValue("@THU_MUC_CHECKOUT_HIS", txt_path_checkout_his.Text);
                    cmd.Parameters.AddWithValue("@ten_dang_nhap_cong", txt_username_gdbh.Text);
                    cmd.Parameters.AddWithValue("@mat_khau_dang_nhap_cong", txt_password_gdbh.Text);
                    cmd.Parameters.AddWithValue("@ma_khoa_phan_mem", txt_key.Text);
                    cmd.Parameters.AddWithValue("@ma_mo_khoa_phan_mem", txt_key_unlock.Text);
                    // Executing the command runs every statement in the batch. The success message
                    // appears whenever no exception was thrown, whether or not any rows matched.
                    SqlDataReader reader = cmd.ExecuteReader();
                    conn.Close();
                    MessageBox.Show("Cập nhật thành công", "CẬP NHẬT THÀNH CÔNG", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Cập nhật thất bại. Lỗi: " + ex.Message + "\r\n" + ex.StackTrace, "LỖI CẬP NHẬT",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            // Folder creation runs whether or not the database update succeeded. CreateDirectory
            // also creates any missing parent folders.
            if (!Directory.Exists(txt_path_checkin_vas.Text)) //tạo thư mục vas
            {
                Directory.CreateDirectory(txt_path_checkin_vas.Text);
            }
            // Subfolder names are appended with no separator, so the HIS folder paths need a
            // trailing backslash. For example, "D:\In\" gives "D:\In\LOI", but "D:\In" gives
            // "D:\InLOI".
            if (!Directory.Exists(txt_path_checkin_his.Text + "LOI"))
            {
                Directory.CreateDirectory(txt_path_checkin_his.Text + "LOI");
            }
            if (!Directory.Exists(txt_path_checkin_his.Text + "CHUA KIEM TRA"))
            {
                Directory.CreateDirectory(txt_path_checkin_his.Text + "CHUA KIEM TRA");
            }
            if (!Directory.Exists(txt_path_checkout_vas.Text))
            {
                Directory.CreateDirectory(txt_path_checkout_vas.Text);
            }

            if (!Directory.Exists(txt_path_checkout_his.Text + "LOI"))
            {
                Directory.CreateDirectory(txt_path_checkout_his.Text + "LOI");
            }
            if (!Directory.Exists(txt_path_checkout_his.Text + "CHUA KIEM TRA"))
            {
                Directory.CreateDirectory(txt_path_checkout_his.Text + "CHUA KIEM TRA");
            }
            // Only the checkout HIS folder also gets the NGAY_TT_TRONG subfolder.
            if (!Directory.Exists(txt_path_checkout_his.Text + "NGAY_TT_TRONG"))
            {
                Directory.CreateDirectory(txt_path_checkout_his.Text + "NGAY_TT_TRONG");
            }
        }


        /// <summary>
        /// Asks HamDungChung.CheckVer for the newest published version for this form's name. When
        /// that version is not empty and differs from lbl_ver, it downloads Update.exe and
        /// Check_ixdavo.exe, writes Program.txt, starts both programs and closes the form.
        /// </summary>
        public async void Check_update()
        {
            HamDungChung.VersionData version = HamDungChung.CheckVer(this.Name);
            if (version == null) return; // chưa có phiên bản nào được công bố hoặc mất kết nối
            new_ver = version.PhienBan;

            // Both Ctrl and Alt must be held at the moment this line runs to skip the update;
            // holding only one of them does not skip it.
            bool isCtrlAltPressed = (Control.ModifierKeys & Keys.Control) == Keys.Control &&
                                    (Control.ModifierKeys & Keys.Alt) == Keys.Alt;

            if (isCtrlAltPressed)
            {
                MessageBox.Show("Đang bỏ qua kiểm tra cập nhật vì giữ Ctrl + Alt.", "Thông báo");
            }
            else if (lbl_ver.Text != new_ver && new_ver != "")
            {
                // 1. DOWNLOAD FILE
                try
                {
                    using (WebClient client = new WebClient())
                    {
                        // Folder_Path here is the form's field, not the local variable of the same
                        // name in get_key_online. DownloadFile blocks until the file is fully
                        // written.
                        client.DownloadFile(System.Configuration.ConfigurationManager.AppSettings["app-server.example"] + "UPDATE/Update.exe", Path.Combine(Folder_Path, "Update.exe"));
                    }
                    using (WebClient client = new WebClient())
                    {
                        client.DownloadFile(System.Configuration.ConfigurationManager.AppSettings["app-server.example"] + "UPDATE/Check_ixdavo.exe", Path.Combine(Folder_Path, "Check_ixdavo.exe"));
                    }
                }
                catch (Exception ex)
                {
                    // A failure in either download returns before anything is started. A file from
                    // the first download may be left in the folder.
                    MessageBox.Show("Lỗi mất kết nối hoặc tải file thất bại:\n" + ex.Message, "LỖI CẬP NHẬT");
                    return;
                }

                // 2. GHI FILE PROGRAM.TXT (Cấu trúc riêng cho KiemTraDuLieu)
                try
                {
                    string programFile = Path.Combine(Folder_Path, "Program.txt");
                    // Program.txt is overwritten with "ElveDor.exe" in UTF-8. If this write fails,
                    // the error is only shown and the update still continues.
                    File.WriteAllText(programFile, "ElveDor.exe", Encoding.UTF8);
                   
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message + "\r\n" + ex.StackTrace);
                }

                // 3. THỰC THI CÁC TIẾN TRÌNH TIẾP THEO
                
                await Task.Delay(2000);                

                // Kiểm tra và bật Check_ixdavo.exe
                string checkExePath = Path.Combine(Folder_Path, "Check_ixdavo.exe");
                // Check_ixdavo is started only when no process with that name (without ".exe") is
                // running, so a second copy is not launched. Update.exe is started on every
                // update.
                string checkExeName = Path.GetFileNameWithoutExtension(checkExePath);
                Process[] running = Process.GetProcessesByName(checkExeName);
                if (running.Length == 0)
                {
                    Process.Start(checkExePath);
                }

                // Bật Update.exe
                string updateExePath = Path.Combine(Folder_Path, "Update.exe");
                Process.Start(updateExePath);
                // The message shows the new and the current version before the form closes itself.
                System.Windows.Forms.AutoClosingMessageBox.Show("Cập nhật phiên bản mới:  " + new_ver + "\r\nTừ phiên bản: " + lbl_ver.Text, "CẬP NHẬT PHẦN MỀM",
                    8000, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.DialogResult.None);
                // 4. ĐÓNG WINDOW LẠI
                this.Close();
            }
        }

        /// <summary>
        /// For each name in the list, finds running processes with that name and calls
        /// CloseMainWindow on them. This sends a close request to the program's main window rather
        /// than killing the process.
        /// </summary>
        public async void Thoat_Form_kiem_tra()
        {
            string[] DanhSach = { "Kiem_Tra_XML_0_Checkin", "Kiem_Tra_XML01", "Kiem_Tra_XML02", "Kiem_Tra_XML03",
            "Kiem_Tra_XML04", "Kiem_Tra_XML05", "Kiem_Tra_XML06", "Kiem_Tra_XML07", "Kiem_Tra_XML08", "Kiem_Tra_XML09", 
            "Kiem_Tra_XML10", "Kiem_Tra_XML11", "Kiem_Tra_XML12", "Kiem_Tra_XML13", "Kiem_Tra_XML14", "Kiem_Tra_XML15", "Gui_HS_Web_Service", "XML_TO_VAS" };
            for (int i = 0; i < DanhSach.Length; i++)
            {
                string ten_thread = DanhSach[i];
                int count = 0;
                try
                {
                    // None of the listed names contains ".exe", so Replace leaves them unchanged.
                    // GetProcessesByName matches the process name without its extension.
                    Process[] programes = Process.GetProcessesByName(ten_thread.Replace(".exe", ""));
                    if (programes.Length > 0)
                    {
                        foreach (Process proceses in programes)
                        {
                            if (proceses.ProcessName == ten_thread.Replace(".exe", ""))
                            {
                                proceses.CloseMainWindow();
                            }
                        }
                        while (programes.Length == 0)
                        {
                            await Task.Delay(100);
                            count++;
                        }
                    }
                    count = 0;
                }
                catch (Exception ex)
                {
                    // An error for one name is reported through Thong_bao, and the loop continues
                    // with the next name.
                    Thong_bao("Lỗi: E4891620: " + ex.Message + "\r\n" + ex.StackTrace, "Thông báo");
                }
            }
        }

        /// <summary>
        /// Starts timer1 with a 1000 ms interval, loads settings if config.sys exists, shows the
        /// saved error log, swaps the start and stop buttons, clears TRANG_THAI in Log_loi_XML,
        /// counts unsaved XML and removes ERROR/Status.txt.
        /// </summary>
        public void thuchien()
        {
            timer1.Interval = 1000;
            timer1.Start();
            // These relative file names resolve against the current working directory, not
            // necessarily the program's folder.
            if (File.Exists("config.sys"))
            {
                load_setting();
            }
            
            #region bắt đầu kiểm tra

            if (File.Exists("Log_loi.txt"))
            {
                try
                {
                    // The log box is filled only if it still exists and is not disposed. An empty
                    // log file leaves the existing text in place, because Clear runs only when
                    // there are lines.
                    if (richTextBox_log_loi != null && !richTextBox_log_loi.IsDisposed)
                    {
                        string[] lines = File.ReadAllLines("Log_loi.txt");
                        if (lines.Length > 0)
                        {
                            richTextBox_log_loi.Clear(); // xóa nội dung cũ nếu cần

                            foreach (string line in lines)
                            {
                                richTextBox_log_loi.AppendText(line + Environment.NewLine);
                            }
                        }
                    }
                }
                catch (IOException ex)
                {
                    MessageBox.Show("Không thể đọc file Log_loi.txt (đang bị khóa hoặc mở nơi khác):\n" + ex.Message,
                        "Lỗi đọc file log", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Lỗi khi đọc Log_loi.txt:\n" + ex.Message, "Lỗi", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }


            // Hiding the start button and showing the stop button makes the two buttons act as a
            // toggle while checking runs.
            this.Invoke(new MethodInvoker(() =>
            {
                btn_thuc_hien.Visible = false;
            }));

            this.Invoke(new MethodInvoker(() =>
            {
                btn_dung.Visible = true;
            }));

            // There is no WHERE clause, so every row of Log_loi_XML gets an empty TRANG_THAI.
            string update_HUY = "UPDATE Log_loi_XML SET TRANG_THAI = ''";
            HamDungChung.ExecuteSqlCommand(connectionString_130, update_HUY, "KiemTraDuLieu", "thuchien", @"E:\Project\ElveDor - Class\ElveDor\KiemTraDuLieu.cs", 682);
            Dem_XML_Chua_Luu();
            if (File.Exists("ERROR//Status.txt"))
            {
                try
                {
                    // If the delete fails, the error goes to HamDungChung.ShowE and the method
                    // carries on.
                    File.Delete("ERROR//Status.txt");
                }
                catch (Exception ex)
                {
                    HamDungChung.ShowE(ex.Message + "\r\n" + ex.StackTrace + " - Lỗi lưu Status E004", 693, "thuchien", @"E:\Project\ElveDor - Class\ElveDor\KiemTraDuLieu.cs");
                }
            }

            #endregion
        }

        /// <summary>
        /// Walks the files in the HIS check-in folder, using file_local as a cursor in which -2
        /// means "start again from the first file". Names without ".xml" are skipped by moving the
        /// cursor and calling the method again. When an .xml file exists, the cursor is reset to -2
        /// and a time stamp is stored in now.
        /// </summary>
        public async void check_file()
        {
            int so_luong_file = so_luong_file_checkin + so_luong_file_checkout;           
            lbl_tong_so_file.Text = "Tổng số file XML còn lại: " + so_luong_file.ToString();
            // The file list is scanned only when the combined check-in and check-out counts are at
            // least 1.
            if (so_luong_file >= 1)
            {               
                try
                {
                    if (file_local == -2)
                    {
                        
                        file_local = 0;
                    }
                   
                    string[] fileArray = Directory.GetFiles(txt_path_checkin_his.Text);
                    // When the cursor runs past the last file, it is set back to -2 so the next
                    // call starts over.
                    if (file_local >= fileArray.Length)
                    {
                        file_local = -2;
                        return;
                    }
                    txt_file_path.Text = fileArray[file_local];
                    // IndexOf is case-sensitive and matches anywhere in the path. "a.XML" is
                    // skipped, while "a.xml.bak" is accepted.
                    int xml_file = txt_file_path.Text.IndexOf(".xml");
                    if (xml_file == -1)
                    {
                        file_local++;
                         
                        // Each skipped file adds one more nested call. That call is async void, so
                        // this call does not wait for it.
                        check_file();
                    }
                    else
                    {
                        if (txt_file_path.Text != "")
                        {
                            try
                            {
                                if (File.Exists(txt_file_path.Text))
                                {
                                    file_local = -2;
                                    now = DateTime.Now.ToString("(HH-mm-ss)");
                                } 
                            }
                            catch (Exception)
                            {
                                try
                                {
                                    // The moved file is named from the checkout VAS folder,
                                    // "file_sai_dinh_dang" and the stored time, for example
                                    // "...file_sai_dinh_dang(14-05-09).xml". The folder text needs
                                    // a trailing separator for this to land inside it.
                                    string destinationFile = txt_path_checkout_vas.Text + "file_sai_dinh_dang" + now  + ".xml";
                                    File.Move(txt_file_path.Text, destinationFile);
                                    await Task.Delay(100);

                                }
                                catch (Exception){}
                              
                            }
                        }                        
                    }
                }
                catch (Exception ex2)
                {
                    Thong_bao("Lỗi check file mã E4: " + ex2.Message + "\r\n" + txt_file_path.Text, "Mã lỗi E4061369:");
                }
            }
        }

        /// <summary>
        /// Runs Gui_HS_Web_Service.ThucHien on a thread-pool task. While Gui_WEB_Service_isRunning
        /// is set, later calls return at once instead of starting a second run.
        /// </summary>
        public void GUI_HS_WEB_SERVICE(string local, string file_name)
        {
            if (Gui_WEB_Service_isRunning) return;
            Gui_WEB_Service_isRunning = true;
            Gui_HS_Web_Service GuiXML = new Gui_HS_Web_Service(local, file_name);

            // Đăng ký Event để cập nhật UI tiến độ
            GuiXML.BaoCaoTienDo += (dong, loai) =>
            {
                // Each BaoCaoTienDo event passes its line and kind straight to CapNhatTienDo_XML.
                CapNhatTienDo_XML(dong, loai);
            };

            // Gọi hàm chạy logic chính
            Task.Run(() => {
                // The finally block clears the busy flag whether ThucHien returns or throws, so a
                // failed run does not block every later call.
                try
                {
                    GuiXML.ThucHien();
                }
                finally
                {
                    // QUAN TRỌNG: Dù thành công hay văng Exception, phải giải phóng cờ bận rộn
                    Gui_WEB_Service_isRunning = false;
                }
            });

        }

        /// <summary>
        /// Works in two phases. If Cho5Giay is 0, no rows are counted yet (sl_file_sql &lt;= 0) and
        /// SQL is reachable, it waits five seconds with a countdown and then counts the unchecked
        /// rows. Otherwise it takes the next unchecked row and checks it.
        /// </summary>
        public async void Lay_du_lieu_XML()
        {
            DanhSachStop = "";
            if (Cho5Giay == 0 && sl_file_sql <= 0 && KiemTraKetNoi_SQL(connectionString_130))
            {
                // Cho5Giay stays at 5 during the countdown, so a call that arrives meanwhile goes
                // to the other branch instead of starting a second count.
                Cho5Giay = 5;
                label_step_kiem_tra.Text = "1S";
                await Task.Delay(1000);
                label_step_kiem_tra.Text = "2S";
                await Task.Delay(1000);
                label_step_kiem_tra.Text = "3S";
                await Task.Delay(1000);
                label_step_kiem_tra.Text = "4S";
                await Task.Delay(1000);
                label_step_kiem_tra.Text = "5S";
                await Task.Delay(1000);
                using (SqlConnection conn = new SqlConnection(connectionString_130))
                {
                    // A row counts as pending when MA_LK is not empty and NGAY_KIEM_TRA is still
                    // NULL.
                    string countSql = $@"SELECT COUNT(*) AS SL FROM XML_LIST WHERE MA_LK <> '' AND NGAY_KIEM_TRA IS NULL";

                    try
                    {
                        conn.Open();
                        using (SqlCommand cmd = new SqlCommand(countSql, conn))
                        using (SqlDataReader reader = cmd.ExecuteReader())
                        {
                            if (reader.Read())
                                sl_file_sql = Convert.ToInt32(reader["SL"]);
                            // When rows are pending and label24 still contains "tất",
                            // DangLayDuLieu is cleared and label5 is set to "A2".
                            if (sl_file_sql > 0 && label24.Text.Contains("tất"))
                            {
                                DangLayDuLieu = false;
                                label5.Text = "A2";
                            }
                        }

                    }
                    catch (Exception bnb)
                    {
                        Exception ex = bnb;

                        Thong_bao(countSql + " - " + ex.Message + "\r\n", "Mã lỗi E4061361:");
                    }
                    lbl_tong_so_file.Text = "Tổng số HS chưa kiểm tra: " + sl_file_sql.ToString();
                }                
                // Cho5Giay is reset even after a failed count. A later call with sl_file_sql still
                // at 0 therefore counts again.
                Cho5Giay = 0;
            }
            else
            {
                // In the fetch branch, the method pauses one second and resets the status labels
                // before reading a row.
                await Task.Delay(1000);
                ResetTrangThaiLabel();

                richTextBox_xml_full.Text = "";

                label_step_kiem_tra.Text = "W1";

                if (sl_file_sql > 0)
                {
                    LOAI_HS = "";
                    lbl_tong_so_file.Text = "Tổng số HS chưa kiểm tra: " + sl_file_sql.ToString();
                    // The ORDER BY puts CHECKIN rows first, then sorts the remaining rows by the
                    // LOAI_HS text.
                    string sqlXML = @"SELECT TOP 1 * FROM XML_LIST WHERE MA_LK<> '' AND NGAY_KIEM_TRA IS NULL ORDER BY CASE WHEN LOAI_HS = 'CHECKIN' THEN 0 ELSE 1 END, LOAI_HS; ";
                    string maLkBoLoi = null;

                    // A code in txt_xml_bo_loi replaces the query with one for that MA_LK's
                    // unchecked CHECKOUT row. The box is cleared at once, so this applies to a
                    // single fetch only.
                    if (!string.IsNullOrEmpty(txt_xml_bo_loi.Text))
                    {
                        sqlXML = "SELECT TOP 1 * FROM XML_LIST WHERE MA_LK = @MA_LK AND NGAY_KIEM_TRA IS NULL AND LOAI_HS = 'CHECKOUT'";
                        maLkBoLoi = txt_xml_bo_loi.Text;
                        txt_xml_bo_loi.Text = "";
                    }

                    using (SqlConnection conn = new SqlConnection(connectionString_130))
                    using (SqlCommand cmd = new SqlCommand(sqlXML, conn))
                    {
                        if (maLkBoLoi != null)
                        {
                            cmd.Parameters.AddWithValue("@MA_LK", maLkBoLoi);
                        }
                        TrangThaiKiemTra = "Đang lấy dữ liệu..";
                       
                        try
                        {
                            label_step_kiem_tra.Text = "W3";

                            conn.Open();
                            using (SqlDataReader dr = cmd.ExecuteReader())
                            {
                                label_step_kiem_tra.Text = "W4";

                                if (dr.Read())
                                {
                                    chk_HoanThanhKiemTra.Checked = false;
                                    label_step_kiem_tra.Text = "W5";

                                    string fileName = dr["FILE_NAME"].ToString();
                                    TrangThaiKiemTra = "Đang đọc hồ sơ" + fileName;

                                    string noiDungXML = dr["NOIDUNGFILE"].ToString();
                                    MA_LK = dr["MA_LK"].ToString();
                                    LOAI_HS = dr["LOAI_HS"].ToString();
                                    lbl_file_name.Text = fileName;
                                    txt_ma_lk.Text = MA_LK;

                                    string folderTemp = Path.Combine(Application.StartupPath, "Temp_XML");

                                    // Temp_XML under the program folder is deleted and recreated
                                    // for each record, so no split files from the previous record
                                    // remain.
                                    if (Directory.Exists(folderTemp))
                                    {
                                        Directory.Delete(folderTemp, true); // xoá hết thư mục + file bên trong
                                    }

                                    // tạo lại thư mục
                                    Directory.CreateDirectory(folderTemp);

                                    string filePath = Path.Combine(folderTemp, $"MaHoSo.txt");
                                    // MaHoSo.txt holds the current MA_LK; the XML1 check below
                                    // reads it back through HamDungChung.DocMaHoSo.
                                    File.WriteAllText(filePath, MA_LK, Encoding.UTF8);

                                    richTextBox_xml_full.Text = noiDungXML;
                                    TrangThaiKiemTra = "Hoàn thành đọc hồ sơ";
                                    TachVaLuuFileXML(noiDungXML, LOAI_HS);
                                    label24.Text = "Đang lấy dữ liệu";
                                    Kiem_Tra_Ky_Tu_La();
                                    ClearThongTinBenhNhan();


                                    // If this record's XML1 file exists and its MA_CSKCB is not
                                    // found in ma_cs_cho_phep, checking stops and the form closes.
                                    // The test is a substring search, so with an allowed list of
                                    // "01001;01002" the code "01001" passes.
                                    if (File.Exists("Temp_XML\\" +
                                        HamDungChung.DocMaHoSo() + "_XML1.xml") == true && 
                                        ma_cs_cho_phep.IndexOf(await HamDungChung.LayDuLieu_XML1("MA_CSKCB")) == -1)
                                        {
                                        dung("MA_CSKCB_CHUA_DANG_KY"); // DỪNG KIỂM TRA
                                        MessageBox.Show("Lỗi CSKCB [" + await HamDungChung.LayDuLieu_XML1("MA_CSKCB") + "] chưa đăng ký, liên hệ 090.123.45.67 - 0912.34.56789 để đăng ký", "Thông báo"); 
                                        this.Close();
                                    }
                                    
                                    // This loop waits until the text box shows content, but only
                                    // when the record's XML is not empty.
                                    while (richTextBox_xml_full.Text == "" && noiDungXML != "") { await Task.Delay(50); }
                                   
                                    lbl_step_kien_count.Text = "B2";
                                    if (!string.IsNullOrEmpty(LOAI_HS))
                                    {
                                        // If IsDangChayTrenMayKhac reports another machine on this
                                        // file, checking stops and the user is asked. Choosing OK
                                        // records this machine's CPU id and restarts checking.
                                        // Otherwise the CPU id is recorded and PhanTich_XML
                                        // analyses the record.
                                        if (IsDangChayTrenMayKhac(fileName, out string cpu_khac))
                                        {
                                            btn_dung.PerformClick();
                                            if (MessageBox.Show("Mã HS: " + fileName + "\n\nĐang được máy khác kiểm tra (" + cpu_khac + ")\nBạn có muốn chuyển về máy này không?",
                                                "CẢNH BÁO", MessageBoxButtons.OKCancel) == DialogResult.OK)
                                            {
                                                CapNhatCPUChay(fileName, lbl_ID_CPU.Text); btn_thuc_hien.PerformClick();
                                            }
                                        }
                                        else
                                        {
                                            CapNhatCPUChay(fileName, lbl_ID_CPU.Text);
                                             
                                            PhanTich_XML(LOAI_HS); 
                                        }
                                    }
                                }
                                else
                                {
                                    // When no row is returned, the method exits here before the
                                    // counter is decremented.
                                    DangLayDuLieu = false;
                                    label5.Text = "A3";
                                    return;
                                }
                            }
                            label_step_kiem_tra.Text = "A8";
                        }
                        catch (Exception ex)
                        {
                            lbl_step_kien_count.Text = "C2";
                            Thong_bao(ex.Message + "\r\n" + ex.StackTrace, "E46251353: " + txt_ma_lk.Text);
                        }
                    }

                    // The counter goes down once for each fetch attempt that reaches this point,
                    // including attempts that threw. When it drops to 0, the next call counts the
                    // rows again.
                    sl_file_sql--;
                    lbl_tong_so_file.Text = "Tổng số HS chưa kiểm tra: " + sl_file_sql.ToString();
                }

            }
            

        }
        
        /// <summary>
        /// Clears the patient and visit fields so data from the previous record is not shown with
        /// the next one.
        /// </summary>
        private void ClearThongTinBenhNhan()
        {
            chk_HoanThanhKiemTra.Text = "Đang giải phóng bộ nhớ";
            txt_ma_the.Text = "";
            txt_ho_ten.Text = "";
            txt_ngay_sinh.Text = "";
            txt_gioi_tinh.Text = "";
            txt_ngay_vv.Text = "";
            txt_ngay_rv.Text = "";
            txt_ma_loai_kcb.Text = "";
            txt_ten_loai_kcb.Text = "";
            txt_ma_khoa_his.Text = "";
            txt_ten_khoa_his.Text = "";
            txt_ngay_tt.Text = "";
            lbl_ma_cskcb.Text = "";
        }

        /// <summary>
        /// Builds a table with one string column for each distinct child name and a single row of
        /// their inner texts. A null node gives an empty table. With repeated names the last value
        /// wins, so &lt;A&gt;1&lt;/A&gt;&lt;A&gt;2&lt;/A&gt; gives A = "2".
        /// </summary>
        public static System.Data.DataTable XmlToSingleRowDataTable(XmlNode node)
        {
            System.Data.DataTable dt = new System.Data.DataTable("XML_SINGLE_ROW");
            if (node == null) return dt;

            foreach (XmlNode child in node.ChildNodes)
            {
                if (!dt.Columns.Contains(child.Name)) dt.Columns.Add(child.Name, typeof(string));
            }
            System.Data.DataRow newRow = dt.NewRow();
            foreach (XmlNode child in node.ChildNodes)
            {
                newRow[child.Name] = child.InnerText;
            }
            dt.Rows.Add(newRow);
            return dt;
        }

        /// <summary>
        /// Tries up to six times, 100 ms apart (about 600 ms in all), for the check-in log file to
        /// appear. Once it exists, it reads the error count and details with
        /// SaveLogger.DocLogXML_TuFilePath, sets so_loi_checkin, appends the count and details to
        /// loi_checkin_the, sets daDocFile and breaks out. If the file never appears, these fields
        /// are left unchanged.
        /// </summary>
        private async Task DocFileCheckinAsync(string pathCheckin)
        {
            string noidung = "";
            int soLanThuLai = 0;

            while (string.IsNullOrEmpty(noidung) && soLanThuLai < 6)
            {
                if (File.Exists(pathCheckin))
                {
                    var (slck, ctck) = SaveLogger.DocLogXML_TuFilePath(pathCheckin);
                    so_loi_checkin = slck;
                    loi_checkin_the = loi_checkin_the + xuong_dong_tab + "(Số lỗi: " + slck + ")\r\n" + string.Join(Environment.NewLine, ctck);

                    daDocFile = true;
                    break; // có nội dung thì thoát khỏi vòng lặp
                }

                await Task.Delay(100); // chờ 0.1 giây và thử lại
                soLanThuLai++;
            }
        }
    }
}
