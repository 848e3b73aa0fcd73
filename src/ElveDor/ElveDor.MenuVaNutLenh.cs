/*
 * Handles the main window's record-processing buttons and its menu bar. Record sends pass a file
 * name and a mode code to GUI_HS_WEB_SERVICE, then poll the shared flag Gui_WEB_Service_isRunning
 * every 100 ms, so each send finishes before the next grid row is taken or the list is reloaded
 * through Nap_HS_API. Other buttons clear logs, delete or rerun a record, or load an XML file into
 * the viewer. Most menu items either start or fetch a helper program, or bring up a page in
 * tabControl_130. A page is created or re-added on first use and found afterwards by its Name. The
 * update item downloads an updater, ends or removes a helper program, starts the updater and
 * closes this window.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Text;
using System.Net;
using System.Threading.Tasks;
using System.Diagnostics;
using System.Data.SqlClient;
using System.Net.Http;
using Microsoft.VisualBasic.FileIO;
using ObsaVio;
using System.Runtime.CompilerServices;
using System.Linq;
using System.Management;


namespace ElveDor
{
    public partial class ElveDor : Form
    {
        /// <summary>
        /// Does nothing unless cbo_hinh_thuc_xu_ly shows exactly "Gửi lại". With chk_auto ticked it
        /// resends every grid row in turn, one at a time. Otherwise it resends only the file name
        /// already in txt_ten_hs_dm. Either path reloads the list once sending is done.
        /// </summary>
        private async void btn_thuc_hien_xu_tri_hs_Click(object sender, EventArgs e)
        {
            string s = cbo_hinh_thuc_xu_ly.Text;
            if (s == "Gửi lại")
            {
                if (chk_auto.Checked == true)
                {
                    // Counts one row fewer than RowCount, so the loop covers indexes 0 to
                    // RowCount-2. For example, RowCount 5 gives dong 4: the message says 4 and i
                    // runs 0, 1, 2, 3.
                    Int32 dong = dataGridView_ds_hs_gui_loi.RowCount - 1;
                    AutoClosingMessageBox.Show("Thực hiện gửi lại " + dong.ToString() + " hồ sơ", "Thông báo", 2000);
                    for (var i = 0; i <= dong - 1; i++)
                    {
                        // A null MA_LK, STT or FILE_NAME cell throws here. This is outside the
                        // try, so the exception leaves the handler and stops the rest of the
                        // batch.
                        txt_ma_lk_hs.Text = dataGridView_ds_hs_gui_loi.Rows[i].Cells["MA_LK"].Value.ToString();
                        label_stt.Text = dataGridView_ds_hs_gui_loi.Rows[i].Cells["STT"].Value.ToString();
                        txt_ten_hs_dm.Text = dataGridView_ds_hs_gui_loi.Rows[i].Cells["FILE_NAME"].Value.ToString();
                        // The short await lets the UI repaint the text boxes before the row is
                        // highlighted and the send starts.
                        await Task.Delay(10);
                        dataGridView_ds_hs_gui_loi.ClearSelection();
                        dataGridView_ds_hs_gui_loi.Refresh();
                        dataGridView_ds_hs_gui_loi.Rows[i].Selected = true;
                        // The file name comes from txt_ten_hs_dm, which was set from FILE_NAME
                        // just above. So the boxes must be filled before this call.
                        GUI_HS_WEB_SERVICE("4", txt_ten_hs_dm.Text);
                        try
                        {
                            int dang_chay = 1;
                            // Waits until GUI_HS_WEB_SERVICE clears Gui_WEB_Service_isRunning.
                            // Without this wait the next row would start while the current send is
                            // still running. If the flag never clears, the loop never ends.
                            while (dang_chay > 0)
                            {
                                await Task.Delay(100);
                                dang_chay = Gui_WEB_Service_isRunning ? 1 : 0; // người gửi chạy ngay trong chương trình
                            }
                        }
                        catch (Exception ex)
                        {
                            HamDungChung.ShowE("Lỗi: E1: " + ex.Message + "\r\n" + ex.StackTrace + " - UPDATE");
                        }
                    }
                    // Reloads the list through the button's own handler, which calls Nap_HS_API.
                    // It runs once, after every row has been sent.
                    btn_nap_ds_hs.PerformClick();
                }
                else
                {
                    // Clearing the code box leaves only txt_ten_hs_dm to identify the record for
                    // the mode "5" send below.
                    txt_ma_lk_hs.Text = "";
                    GUI_HS_WEB_SERVICE("5", txt_ten_hs_dm.Text);
                    // The button stays disabled after this handler returns. Nothing in this method
                    // enables it again.
                    btn_thuc_hien_xu_tri_hs.Enabled = false;
                    try
                    {
                        int dang_chay = 1;
                        while (dang_chay > 0)
                        {
                            await Task.Delay(100);
                            dang_chay = Gui_WEB_Service_isRunning ? 1 : 0; // người gửi chạy ngay trong chương trình
                        }
                    }
                    catch (Exception ex)
                    {
                        HamDungChung.ShowE("Lỗi: E1: " + ex.Message + "\r\n" + ex.StackTrace + " - UPDATE");
                    }
                    // Runs only after the polling loop sees the send finish, so the reloaded list
                    // reflects its result.
                    Nap_HS_API();
                }
            }
        }

        private void btn_gui_xml_loi_Click(object sender, EventArgs e)
        {
            // The check is for equality with Keys.Alt, so Alt alone switches to delete mode. Alt
            // together with Shift or Ctrl falls through to the resend branch.
            if (ModifierKeys == Keys.Alt)
            {
                if (MessageBox.Show("Bạn có chắc chắn xóa hồ sơ " + txt_xml_bo_loi.Text + " không", "CẢNH BÁO", MessageBoxButtons.OKCancel) == DialogResult.OK)
                {
                    // Removes only CHECKOUT rows for the code in txt_xml_bo_loi. The code is bound
                    // as a parameter, not pasted into the SQL text.
                    string str_sql = "DELETE XML_LIST WHERE MA_LK = @MA_LK AND LOAI_HS = 'CHECKOUT'";
                    try
                    {
                        SqlConnection con1 = new SqlConnection(connectionString_130);
                        con1.Open();
                        SqlCommand com1 = new SqlCommand(str_sql, con1);
                        com1.Parameters.AddWithValue("@MA_LK", txt_xml_bo_loi.Text);
                        SqlDataReader sql_Reader1 = com1.ExecuteReader();
                        con1.Close();
                        // The success message follows whenever the command runs without an
                        // exception, even if no row matched the code.
                        MessageBox.Show("XÓA HỒ SƠ THÀNH CÔNG", "THÔNG BÁO", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    }
                    catch (Exception es)
                    {
                        MessageBox.Show("Cập nhật thất bại. Lỗi: " + es.Message + "\r\n" + es.StackTrace, "LỖI CẬP NHẬT", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    }
                }
            }
            else
            {
                // Without Alt, the same code is handed to GUI_HS_WEB_SERVICE with mode "2". This
                // call does not wait on Gui_WEB_Service_isRunning.
                GUI_HS_WEB_SERVICE("2", txt_xml_bo_loi.Text);
            }
        }

        private void btn_chay_lai_Click(object sender, EventArgs e)
        {
            // Only an exactly empty box is refused; a code made of spaces is still passed to
            // ChayLaiHoSo.
            if (txt_xml_bo_loi.Text != "")
            {
                ChayLaiHoSo(txt_xml_bo_loi.Text);
            }
            else
            {
                HamDungChung.ShowE("Mã hồ sơ để chạy lại trống");
            }
        }

        private void btn_nap_ds_hs_Click(object sender, EventArgs e)
        {
            Nap_HS_API();
        }

        private void button_xoa_ok_Click(object sender, EventArgs e)
        {
            // Resets both the visible log and the LOG_OK and LOG_XML strings, so the box is not
            // refilled from the old text.
            richTextBox_log_OK.Text = "";
            LOG_OK = "";
            LOG_XML = "";
        }

        private void button_xoa_loi_Click(object sender, EventArgs e)
        {
            richTextBox_log_loi.Text = "";
            try
            {
                // The relative path resolves against the current working directory, not
                // Folder_Path. File.Delete does not throw when the file is absent, so a first run
                // also reaches the rewrite.
                File.Delete("Log_loi.txt");
                // The file is recreated with just a blank line and the current time, marking when
                // the error log was cleared.
                FileStream fs = new FileStream("Log_loi.txt", FileMode.Append);
                StreamWriter writeFile = new StreamWriter(fs, Encoding.UTF8);
                writeFile.WriteLine("\r\n" + DateTime.Now.ToString());
                writeFile.Flush();
                writeFile.Close();
            }
            catch (Exception el)
            {
                HamDungChung.ShowE(el.Message + "\r\n" + el.StackTrace + " - Lỗi lưu vào Log E001");
            }
        }

        private void button_view_xml_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog1 = new OpenFileDialog();
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                // The item list is rebuilt for each opened file, and "XML FULL" is always the
                // first entry.
                Cbo_XML.Items.Clear();
                Cbo_XML.Items.Add("XML FULL");
                lbl_xml_type.Text = openFileDialog1.FileName;
                richTextBox_xml_full.Text = File.ReadAllText(lbl_xml_type.Text);
                // Math.Min keeps Substring in range for files shorter than 100 characters. The
                // root-tag checks below look only at this opening part.
                string str_begin = richTextBox_xml_full.Text.Substring(0, Math.Min(100, richTextBox_xml_full.Text.Length));
                // The check-in and checkout tests are independent. A file whose start contains
                // both markers fills the grid twice, once per type.
                if (str_begin.IndexOf("CHI_TIEU_TRANG_THAI_KCB") != -1)
                {
                    XML_TO_DATAGRIDVIEW("CHECKIN");
                    Cbo_XML.Items.Add("XML Check-in");
                }
                if (str_begin.IndexOf("GIAMDINHHS") != -1)
                {
                    XML_TO_DATAGRIDVIEW("CHECKOUT");
                    // Each test is a plain substring search over the whole text. "XML1" is
                    // therefore also found inside "XML10" to "XML15", so a file holding only XML12
                    // still adds "XML 01" and "XML 12".
                    if (richTextBox_xml_full.Text.IndexOf("XML1") != -1) { Cbo_XML.Items.Add("XML 01"); }
                    if (richTextBox_xml_full.Text.IndexOf("XML2") != -1) { Cbo_XML.Items.Add("XML 02"); }
                    if (richTextBox_xml_full.Text.IndexOf("XML3") != -1) { Cbo_XML.Items.Add("XML 03"); }
                    if (richTextBox_xml_full.Text.IndexOf("XML4") != -1) { Cbo_XML.Items.Add("XML 04"); }
                    if (richTextBox_xml_full.Text.IndexOf("XML5") != -1) { Cbo_XML.Items.Add("XML 05"); }
                    if (richTextBox_xml_full.Text.IndexOf("XML6") != -1) { Cbo_XML.Items.Add("XML 06"); }
                    if (richTextBox_xml_full.Text.IndexOf("XML7") != -1) { Cbo_XML.Items.Add("XML 07"); }
                    if (richTextBox_xml_full.Text.IndexOf("XML8") != -1) { Cbo_XML.Items.Add("XML 08"); }
                    if (richTextBox_xml_full.Text.IndexOf("XML9") != -1) { Cbo_XML.Items.Add("XML 09"); }
                    if (richTextBox_xml_full.Text.IndexOf("XML10") != -1) { Cbo_XML.Items.Add("XML 10"); }
                    if (richTextBox_xml_full.Text.IndexOf("XML11") != -1) { Cbo_XML.Items.Add("XML 11"); }
                    if (richTextBox_xml_full.Text.IndexOf("XML12") != -1) { Cbo_XML.Items.Add("XML 12"); }
                    if (richTextBox_xml_full.Text.IndexOf("XML13") != -1) { Cbo_XML.Items.Add("XML 13"); }
                    if (richTextBox_xml_full.Text.IndexOf("XML14") != -1) { Cbo_XML.Items.Add("XML 14"); }
                    if (richTextBox_xml_full.Text.IndexOf("XML15") != -1) { Cbo_XML.Items.Add("XML 15"); }
                }
            }

        }

        #region     THANH MENU

        private void thoátPhầnMềmToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Closing this form also raises FormClosing, whose handler below does nothing.
            this.Close();
        }

        /// <summary>
        /// Selects the attendance page if one with that Name exists. Otherwise it hosts a new
        /// QuanLyChamCong form inside a fresh TabPage.
        /// </summary>
        private void quảnLýChấmCôngToolStripMenuItem_Click(object sender, EventArgs e)
        {
            bool ExistedTab_Find = false;

            foreach (TabPage tabPage in tabControl_130.TabPages)
            {
                if (tabPage.Name == "tabPage_Cham_cong")
                {
                    tabControl_130.SelectedTab = tabPage;
                    ExistedTab_Find = true;
                }
            }

            if (!ExistedTab_Find)
            {
                TabPage tabPage = new TabPage();

                QuanLyChamCong f2 = new QuanLyChamCong();
                // Windows Forms refuses to add a top-level form as a child control, so TopLevel
                // must be false before the Controls.Add below.
                f2.TopLevel = false;

                tabControl_130.TabPages.Add(tabPage);
                tabPage.Controls.Add(f2);
                tabPage.Text = "Chấm công";
                // The Name assigned here is what the loop above and the lookup at the end search
                // for. Changing one without the others would create a duplicate page each time the
                // item is clicked.
                tabPage.Name = "tabPage_Cham_cong";

                f2.WindowState = FormWindowState.Maximized;

                if (f2.IsHandleCreated)
                {
                    tabControl_130.Focus();
                    tabControl_130.TabPages["tabPage_Cham_cong"].Show();
                    tabControl_130.TabPages["tabPage_Cham_cong"].Select();
                }
                else
                {
                    f2.Show();
                }
            }
            // Selects by Name, which covers both the found page and the one just created.
            tabControl_130.SelectedTab = tabControl_130.TabPages["tabPage_Cham_cong"];
        }

        /// <summary>
        /// Starts the helper from the working directory if it is there, ignoring launch errors. It
        /// then always starts a background download of the current copy into Folder_Path.
        /// </summary>
        private void sửaFileXMLToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (File.Exists("Doc_XML_4750.exe"))
            {
                try
                {
                    Process.Start("Doc_XML_4750.exe");
                }
                catch { }
            }
            // The launch check uses a relative path but the download goes to Folder_Path. The two
            // point to the same file only when the working directory is Folder_Path.
            string downloadPath = (Folder_Path + "\\" + "Doc_XML_4750.exe");

            try
            {
                using (WebClient client = new WebClient())
                {
                    // DownloadFileAsync returns at once, so this handler does not wait for the
                    // file. The copy launched above is the one already present; a newly downloaded
                    // copy is used on a later click. The base address is read from the application
                    // settings.
                    client.DownloadFileAsync(new Uri(System.Configuration.ConfigurationManager.AppSettings["update-server.example"] + "UPDATE/Doc_XML_4750.exe"), downloadPath);
                }
            }
            catch { }
        }

        /// <summary>
        /// Same flow as the XML editor item, applied to Xem_gio.exe: launch any local copy, then
        /// start a download of the current one.
        /// </summary>
        private void toolXemGiờToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (File.Exists("Xem_gio.exe"))
            {
                try
                {
                    Process.Start("Xem_gio.exe");
                }
                catch { }
            }
            string downloadPath = (Folder_Path + "\\" + "Xem_gio.exe");

            try
            {
                using (WebClient client = new WebClient())
                {
                    client.DownloadFileAsync(new Uri(System.Configuration.ConfigurationManager.AppSettings["update-server.example"] + "UPDATE/Xem_gio.exe"), downloadPath);
                }
            }
            catch { }
        }

        /// <summary>
        /// The XML detail page is a designer page that may have been removed from the tab control.
        /// If it is missing, it is added back rather than rebuilt.
        /// </summary>
        private void chiTiếtXMLToolStripMenuItem_Click(object sender, EventArgs e)
        {
            bool ExistedTab_Find = false;

            foreach (TabPage tabPage in tabControl_130.TabPages)
            {
                if (tabPage.Name == "tabPage_XML")
                {
                    tabControl_130.SelectedTab = tabPage;
                    ExistedTab_Find = true;
                }
            }

            if (!ExistedTab_Find)
            {
                tabControl_130.TabPages.Add(tabPage_XML);
                tabControl_130.SelectedTab = tabPage_XML;
            }

            // Relies on tabPage_XML having the Name "tabPage_XML", because the page is found here
            // by that string.
            tabControl_130.SelectedTab = tabControl_130.TabPages["tabPage_XML"];
        }

        /// <summary>
        /// Same re-add pattern as the XML detail item, for the designer page tabPage_trang_thai.
        /// </summary>
        private void trạngTháiGửiHồSơToolStripMenuItem_Click(object sender, EventArgs e)
        {
            bool ExistedTab_Find = false;

            foreach (TabPage tabPage in tabControl_130.TabPages)
            {
                if (tabPage.Name == "tabPage_trang_thai")
                {
                    tabControl_130.SelectedTab = tabPage;
                    ExistedTab_Find = true;
                }
            }

            if (!ExistedTab_Find)
            {
                tabControl_130.TabPages.Add(tabPage_trang_thai);
                tabControl_130.SelectedTab = tabPage_trang_thai;
            }

            tabControl_130.SelectedTab = tabControl_130.TabPages["tabPage_trang_thai"];
        }

        private void thôngTinVềPhầnMềmToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The dialog receives the version text currently shown in lbl_ver.
            Thong_Tin_Phan_Mem thongtin = new Thong_Tin_Phan_Mem(lbl_ver.Text);
            thongtin.ShowDialog();
        }

        /// <summary>
        /// Writes the program name for the updater, downloads Update.exe, and ends any running
        /// Check_ixdavo. If none is running, it deletes Check_ixdavo.exe instead. It then starts
        /// the updater and closes this window.
        /// </summary>
        private async void cậpNhậtPhầnMềmToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // Deleting first makes the append below write a fresh file containing only
                // "ElveDor.exe", not add to an old one.
                File.Delete(Folder_Path + "\\Program.txt");
                FileStream fs = new FileStream(Folder_Path + "\\Program.txt", FileMode.Append);
                StreamWriter writeFile = new StreamWriter(fs, Encoding.UTF8);
                writeFile.WriteLine("ElveDor.exe");
                writeFile.Flush();
                writeFile.Close();
            }
            catch (Exception exx)
            {
                HamDungChung.ShowE(exx.Message + "\r\n" + exx.StackTrace);
            }
            try
            {
                using (WebClient client = new WebClient())
                {
                    // Awaited, unlike the helper downloads. Any failure shows a connection message
                    // and returns before any process is touched.
                    await client.DownloadFileTaskAsync(new Uri(System.Configuration.ConfigurationManager.AppSettings["update-server.example"] + "UPDATE/Update.exe"), (Folder_Path + "\\Update.exe"));
                }
            }
            catch (Exception)
            {
                MessageBox.Show("Lỗi mất kết nối", "LỖI CẬP NHẬT");
                return;
            }
            // After a successful await the file normally exists already. The loop only keeps
            // waiting, in 500 ms steps, while the file is absent.
            while (!File.Exists(Folder_Path + "\\Update.exe"))
            {
                await Task.Delay(500);
            }
            try
            {
                Process[] Check_ixdavo = Process.GetProcessesByName("Check_ixdavo");
                if (Check_ixdavo.Length > 0)
                {
                    foreach (Process proc in Check_ixdavo)
                    {
                        try
                        {
                            string exePath = proc.MainModule.FileName;
                            // Only processes whose executable path contains the name are ended.
                            // Reading MainModule can throw for some processes; that is caught per
                            // process and logged, and the loop moves on.
                            if (exePath.Contains("Check_ixdavo"))
                            {
                                if (!proc.HasExited)
                                {
                                    proc.Kill();
                                    // Waiting for exit means the process is gone before the
                                    // updater starts.
                                    proc.WaitForExit(); // Ensure the process is closed
                                }
                            }

                        }
                        catch (Exception ex)
                        {
                            save_loi_phan_mem("Lỗi khi đóng tiến trình: " + ex.Message);
                        }
                    }
                }
                else
                {
                    // The file is deleted only when no Check_ixdavo process was found. When
                    // processes were ended above, the file is left in place.
                    if (File.Exists("Check_ixdavo.exe"))
                    {
                        try
                        {
                            File.Delete("Check_ixdavo.exe");
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show("Lỗi xoá Check_ixdavo.exe" + ex.Message + "\r\n" + ex.StackTrace);
                        }
                    }
                }

                AutoClosingMessageBox.Show("Thực hiện cập nhật", "Thông báo", 1000);
                // The updater is started before this form closes, and any error in this block is
                // swallowed without a message.
                Process.Start(Folder_Path + "\\Update.exe");
                this.Close();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Hosts a Chay_lai_Checkin_V6 form, given connectionString_130, on a page found or created
        /// by the Name "tabPage_Run_Checkin".
        /// </summary>
        private void đẩyLạiCheckinMLV60ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            bool ExistedTab_Find = false;

            foreach (TabPage tabPage in tabControl_130.TabPages)
            {
                if (tabPage.Name == "tabPage_Run_Checkin")
                {
                    tabControl_130.SelectedTab = tabPage;
                    ExistedTab_Find = true;
                }
            }

            if (!ExistedTab_Find)
            {
                TabPage tabPage = new TabPage();

                Chay_lai_Checkin_V6 f2 = new Chay_lai_Checkin_V6(connectionString_130);
                // Must be false before the form is added to the tab page's controls.
                f2.TopLevel = false;

                tabControl_130.TabPages.Add(tabPage);
                tabPage.Controls.Add(f2);
                tabPage.Text = "Chạy lại checkin";
                tabPage.Name = "tabPage_Run_Checkin";

                f2.WindowState = FormWindowState.Maximized;

                if (f2.IsHandleCreated)
                {
                    tabControl_130.Focus();
                    tabControl_130.TabPages["tabPage_Run_Checkin"].Show();
                    tabControl_130.TabPages["tabPage_Run_Checkin"].Select();
                }
                else
                {
                    f2.Show();
                }
            }
            tabControl_130.SelectedTab = tabControl_130.TabPages["tabPage_Run_Checkin"];
        }

        /// <summary>
        /// Same find-or-create pattern; the hosted NapDanhMuc form receives connectionString_130.
        /// </summary>
        private void nhậpDanhMụcÁnhXạToolStripMenuItem_Click(object sender, EventArgs e)
        {
            bool ExistedTab_Find = false;

            foreach (TabPage tabPage in tabControl_130.TabPages)
            {
                if (tabPage.Name == "tabPage_Nhap_danh_muc")
                {
                    tabControl_130.SelectedTab = tabPage;
                    ExistedTab_Find = true;
                }
            }

            if (!ExistedTab_Find)
            {
                TabPage tabPage = new TabPage();

                NapDanhMuc f2 = new NapDanhMuc(connectionString_130);
                // Required so the form can be placed inside the tab page.
                f2.TopLevel = false;

                tabControl_130.TabPages.Add(tabPage);
                tabPage.Controls.Add(f2);
                tabPage.Text = "Nhập danh mục ánh xạ";
                tabPage.Name = "tabPage_Nhap_danh_muc";

                f2.WindowState = FormWindowState.Maximized;

                if (f2.IsHandleCreated)
                {
                    tabControl_130.Focus();
                    tabControl_130.TabPages["tabPage_Nhap_danh_muc"].Show();
                    tabControl_130.TabPages["tabPage_Nhap_danh_muc"].Select();
                }
                else
                {
                    f2.Show();
                }
            }
            tabControl_130.SelectedTab = tabControl_130.TabPages["tabPage_Nhap_danh_muc"];
        }

        /// <summary>
        /// Same pattern for the report page. The hosted Bao_Cao form takes no constructor
        /// arguments.
        /// </summary>
        private void xemBáoCáoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            bool ExistedTab_Find = false;

            foreach (TabPage tabPage in tabControl_130.TabPages)
            {
                if (tabPage.Name == "tabPage_Bao_Cao")
                {
                    tabControl_130.SelectedTab = tabPage;
                    ExistedTab_Find = true;
                }
            }

            if (!ExistedTab_Find)
            {
                TabPage tabPage = new TabPage();

                Bao_Cao f2 = new Bao_Cao();
                f2.TopLevel = false;

                tabControl_130.TabPages.Add(tabPage);
                tabPage.Controls.Add(f2);
                tabPage.Text = "Báo cáo";
                tabPage.Name = "tabPage_Bao_Cao";

                f2.WindowState = FormWindowState.Maximized;

                if (f2.IsHandleCreated)
                {
                    tabControl_130.Focus();
                    tabControl_130.TabPages["tabPage_Bao_Cao"].Show();
                    tabControl_130.TabPages["tabPage_Bao_Cao"].Select();
                }
                else
                {
                    f2.Show();
                }
            }
            tabControl_130.SelectedTab = tabControl_130.TabPages["tabPage_Bao_Cao"];
        }

        /// <summary>
        /// Same pattern; the hosted card-check form is constructed with the literal mode
        /// "THU_CONG".
        /// </summary>
        private void kiểmTraThôngTinThẻBHYTToolStripMenuItem_Click(object sender, EventArgs e)
        {
            bool ExistedTab_Find = false;

            foreach (TabPage tabPage in tabControl_130.TabPages)
            {
                if (tabPage.Name == "tabPage_kiem_tra_TT_the")
                {
                    tabControl_130.SelectedTab = tabPage;
                    ExistedTab_Find = true;
                }
            }

            if (!ExistedTab_Find)
            {
                TabPage tabPage = new TabPage();

                // Each click that finds no existing page creates a new form instance; an existing
                // page keeps its form and state.
                Kiem_Tra_T_Tin_The_BH f2 = new Kiem_Tra_T_Tin_The_BH("THU_CONG");
                f2.TopLevel = false;

                tabControl_130.TabPages.Add(tabPage);
                tabPage.Controls.Add(f2);
                tabPage.Text = "Kiểm tra thông tin thẻ BHYT";
                tabPage.Name = "tabPage_kiem_tra_TT_the";

                f2.WindowState = FormWindowState.Maximized;

                if (f2.IsHandleCreated)
                {
                    tabControl_130.Focus();
                    tabControl_130.TabPages["tabPage_kiem_tra_TT_the"].Show();
                    tabControl_130.TabPages["tabPage_kiem_tra_TT_the"].Select();
                }
                else
                {
                    f2.Show();
                }
            }
            tabControl_130.SelectedTab = tabControl_130.TabPages["tabPage_kiem_tra_TT_the"];
        }

        /// <summary>
        /// Same pattern for the page named "tabPage_Danh_muc_da_AX", hosting a Danh_Muc form.
        /// </summary>
        private void danhMụcToolStripMenuItem_Click(object sender, EventArgs e)
        {
            bool ExistedTab_Find = false;

            foreach (TabPage tabPage in tabControl_130.TabPages)
            {
                if (tabPage.Name == "tabPage_Danh_muc_da_AX")
                {
                    tabControl_130.SelectedTab = tabPage;
                    ExistedTab_Find = true;
                }
            }

            if (!ExistedTab_Find)
            {
                TabPage tabPage = new TabPage();

                Danh_Muc f2 = new Danh_Muc();
                f2.TopLevel = false;

                tabControl_130.TabPages.Add(tabPage);
                tabPage.Controls.Add(f2);
                tabPage.Text = "Danh mục đã ánh xạ";
                tabPage.Name = "tabPage_Danh_muc_da_AX";

                f2.WindowState = FormWindowState.Maximized;

                if (f2.IsHandleCreated)
                {
                    tabControl_130.Focus();
                    tabControl_130.TabPages["tabPage_Danh_muc_da_AX"].Show();
                    tabControl_130.TabPages["tabPage_Danh_muc_da_AX"].Select();
                }
                else
                {
                    f2.Show();
                }
            }
            tabControl_130.SelectedTab = tabControl_130.TabPages["tabPage_Danh_muc_da_AX"];
        }

        /// <summary>
        /// Same pattern for the XML error list page, hosting a Xem_Loi form.
        /// </summary>
        private void xemLỗiHồSơXMLToolStripMenuItem_Click(object sender, EventArgs e)
        {
            bool ExistedTab_Find = false;

            foreach (TabPage tabPage in tabControl_130.TabPages)
            {
                if (tabPage.Name == "tabPage_DSHS_XML_Loi")
                {
                    tabControl_130.SelectedTab = tabPage;
                    ExistedTab_Find = true;
                }
            }

            if (!ExistedTab_Find)
            {
                TabPage tabPage = new TabPage();

                Xem_Loi f2 = new Xem_Loi();
                f2.TopLevel = false;

                tabControl_130.TabPages.Add(tabPage);
                tabPage.Controls.Add(f2);
                tabPage.Text = "Danh sách lỗi hồ sơ XML";
                tabPage.Name = "tabPage_DSHS_XML_Loi";

                f2.WindowState = FormWindowState.Maximized;

                if (f2.IsHandleCreated)
                {
                    tabControl_130.Focus();
                    tabControl_130.TabPages["tabPage_DSHS_XML_Loi"].Show();
                    tabControl_130.TabPages["tabPage_DSHS_XML_Loi"].Select();
                }
                else
                {
                    f2.Show();
                }
            }
            tabControl_130.SelectedTab = tabControl_130.TabPages["tabPage_DSHS_XML_Loi"];
        }

        /// <summary>
        /// Same pattern for the page named "tabPage_Danh_Muc_dung_chung", hosting a Danh_muc_130
        /// form.
        /// </summary>
        private void danhMụcDùngDùngChungToolStripMenuItem_Click(object sender, EventArgs e)
        {
            bool ExistedTab_Find = false;

            foreach (TabPage tabPage in tabControl_130.TabPages)
            {
                if (tabPage.Name == "tabPage_Danh_Muc_dung_chung")
                {
                    tabControl_130.SelectedTab = tabPage;
                    ExistedTab_Find = true;
                }
            }

            if (!ExistedTab_Find)
            {
                TabPage tabPage = new TabPage();

                Danh_muc_130 f2 = new Danh_muc_130();
                f2.TopLevel = false;

                tabControl_130.TabPages.Add(tabPage);
                tabPage.Controls.Add(f2);
                tabPage.Text = "Danh mục dùng chung 4750";
                tabPage.Name = "tabPage_Danh_Muc_dung_chung";

                f2.WindowState = FormWindowState.Maximized;

                if (f2.IsHandleCreated)
                {
                    tabControl_130.Focus();
                    tabControl_130.TabPages["tabPage_Danh_Muc_dung_chung"].Show();
                    tabControl_130.TabPages["tabPage_Danh_Muc_dung_chung"].Select();
                }
                else
                {
                    f2.Show();
                }
            }
            tabControl_130.SelectedTab = tabControl_130.TabPages["tabPage_Danh_Muc_dung_chung"];
        }

        /// <summary>
        /// Same pattern for the SQL page, hosting a RUN_SQL form.
        /// </summary>
        private void rUNSQLToolStripMenuItem_Click(object sender, EventArgs e)
        {
            bool ExistedTab_Find = false;

            foreach (TabPage tabPage in tabControl_130.TabPages)
            {
                if (tabPage.Name == "tabPage_Run_SQL")
                {
                    tabControl_130.SelectedTab = tabPage;
                    ExistedTab_Find = true;
                }
            }

            if (!ExistedTab_Find)
            {
                TabPage tabPage = new TabPage();

                RUN_SQL f2 = new RUN_SQL();
                f2.TopLevel = false;

                tabControl_130.TabPages.Add(tabPage);
                tabPage.Controls.Add(f2);
                tabPage.Text = "Chạy lệnh SQL";
                tabPage.Name = "tabPage_Run_SQL";

                f2.WindowState = FormWindowState.Maximized;

                if (f2.IsHandleCreated)
                {
                    tabControl_130.Focus();
                    tabControl_130.TabPages["tabPage_Run_SQL"].Show();
                    tabControl_130.TabPages["tabPage_Run_SQL"].Select();
                }
                else
                {
                    f2.Show();
                }
            }
            tabControl_130.SelectedTab = tabControl_130.TabPages["tabPage_Run_SQL"];
        }

        private void websiteHỗTrợToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Passes the address to the shell, which opens it with the registered handler for http
            // links.
            Process.Start("http://update-server.example");
        }

        /// <summary>
        /// Re-adds the designer settings page tabPage_thiet_lap when it is missing and selects it
        /// by its Name.
        /// </summary>
        private void thiếtLậpToolStripMenuItem_Click(object sender, EventArgs e)
        {
            bool ExistedTab_Find = false;

            foreach (TabPage tabPage in tabControl_130.TabPages)
            {
                if (tabPage.Name == "tabPage_thiet_lap")
                {
                    tabControl_130.SelectedTab = tabPage;
                    ExistedTab_Find = true;
                }
            }

            if (!ExistedTab_Find)
            {
                tabControl_130.TabPages.Add(tabPage_thiet_lap);
                tabControl_130.SelectedTab = tabPage_thiet_lap;
            }

            tabControl_130.SelectedTab = tabControl_130.TabPages["tabPage_thiet_lap"];
        }

        private void xemChiTiếtLỗiToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The yyyyMMdd format gives an eight-digit folder name under ERROR for the current
            // day.
            string date = DateTime.Now.ToString("yyyyMMdd");
            string Path_XML_ERR = Folder_Path + "\\" + "ERROR" + "\\" + date + "\\";
            // Falls back to the ERROR root when there is no folder for today. The root itself is
            // not checked before being opened.
            if (!Directory.Exists(Path_XML_ERR))
            {
                Path_XML_ERR = Folder_Path + "\\" + "ERROR";
            }
            try { Process.Start("explorer.exe", Path_XML_ERR); }
            catch (Exception ex) { MessageBox.Show(Path_XML_ERR + "\r\n" + ex.Message, "Xem lỗi phần mềm"); } // máy không có explorer.exe (Mono)
        }

        /// <summary>
        /// Same pattern; the hosted check-in list form receives connectionString_130.
        /// </summary>
        private void danhSáchCheckinThẻBHYTToolStripMenuItem_Click(object sender, EventArgs e)
        {
            bool ExistedTab_Find = false;

            foreach (TabPage tabPage in tabControl_130.TabPages)
            {
                if (tabPage.Name == "tabPage_Danh_Sach_Checkin")
                {
                    tabControl_130.SelectedTab = tabPage;
                    ExistedTab_Find = true;
                }
            }

            if (!ExistedTab_Find)
            {
                TabPage tabPage = new TabPage();

                Danh_Sach_Checkin_The_BHYT f2 = new Danh_Sach_Checkin_The_BHYT(connectionString_130);
                f2.TopLevel = false;

                tabControl_130.TabPages.Add(tabPage);
                tabPage.Controls.Add(f2);
                tabPage.Text = "Danh sách hồ sơ checkin";
                tabPage.Name = "tabPage_Danh_Sach_Checkin";

                f2.WindowState = FormWindowState.Maximized;

                if (f2.IsHandleCreated)
                {
                    tabControl_130.Focus();
                    tabControl_130.TabPages["tabPage_Danh_Sach_Checkin"].Show();
                    tabControl_130.TabPages["tabPage_Danh_Sach_Checkin"].Select();
                }
                else
                {
                    f2.Show();
                }
            }
            tabControl_130.SelectedTab = tabControl_130.TabPages["tabPage_Danh_Sach_Checkin"];
        }

        /// <summary>
        /// Same pattern for the page named "tabPage_Dem_may", hosting a DemMayTheoNgay form.
        /// </summary>
        private void đếmMáyCLSToolStripMenuItem_Click(object sender, EventArgs e)
        {
            bool ExistedTab_Find = false;

            foreach (TabPage tabPage in tabControl_130.TabPages)
            {
                if (tabPage.Name == "tabPage_Dem_may")
                {
                    tabControl_130.SelectedTab = tabPage;
                    ExistedTab_Find = true;
                }
            }

            if (!ExistedTab_Find)
            {
                TabPage tabPage = new TabPage();

                DemMayTheoNgay f2 = new DemMayTheoNgay();
                f2.TopLevel = false;

                tabControl_130.TabPages.Add(tabPage);
                tabPage.Controls.Add(f2);
                tabPage.Text = "Đếm máy CLS";
                tabPage.Name = "tabPage_Dem_may";

                f2.WindowState = FormWindowState.Maximized;

                if (f2.IsHandleCreated)
                {
                    tabControl_130.Focus();
                    tabControl_130.TabPages["tabPage_Dem_may"].Show();
                    tabControl_130.TabPages["tabPage_Dem_may"].Select();
                }
                else
                {
                    f2.Show();
                }
            }
            tabControl_130.SelectedTab = tabControl_130.TabPages["tabPage_Dem_may"];
        }

        /// <summary>
        /// Rebuilds the full XML only when the record's XML1 table file exists; otherwise it
        /// returns silently.
        /// </summary>
        private void tạoLạiXMLToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string ma_ho_so = HamDungChung.DocMaHoSo(); // các bảng tách ra là Temp_XML\<MA>_XMLn.xml
            string xml1 = Path.Combine("Temp_XML", ma_ho_so + "_XML1.xml");
            if (File.Exists(xml1))
            {
                Dictionary<string, string> dicXML1 = Doc_XML(xml1);
                // Overwrites the form's shared MA_CSKCB field, using an empty string when XML1 has
                // no such key. Other code reading MA_CSKCB sees this value afterwards.
                MA_CSKCB = dicXML1.ContainsKey("MA_CSKCB") ? dicXML1["MA_CSKCB"] : "";
                // The name is joined to txt_path_checkout_his.Text with no separator added, so the
                // box must end with one. For code ABC at 14:05:09 the file name ends
                // "XML_Full_ABC_140509.xml".
                HamDungChung.XMLFullCreator.TaoFileXMLFull("Temp_XML", txt_path_checkout_his.Text + "XML_Full_" + ma_ho_so + "_" + DateTime.Now.ToString("HHmmss") + ".xml", MA_CSKCB);
            }
        }

        /// <summary>
        /// Closing is never cancelled or delayed here, since the handler contains no code.
        /// </summary>
        private void ElveDor_FormClosing(object sender, FormClosingEventArgs e)
        {
        }
        #endregion
    }
}
