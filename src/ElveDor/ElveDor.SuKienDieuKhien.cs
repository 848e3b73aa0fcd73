/*
 * Handles the events of the main form: picking text out of the error log, a tab strip whose tabs
 * after the first can be closed, two timers and a clock label that drive a periodic count, save
 * and send cycle, path and server fields that fill themselves when "copy" is typed, a viewer for
 * the split XML files in the Temp_XML folder, and a few database lookups plus a full table wipe.
 * Several handlers work by setting a control's Text, which raises that control's TextChanged
 * handler in turn. The clock is the main example: timer2 writes the time into lbl_DongHo, and
 * lbl_DongHo_TextChanged then runs the elapsed-time display and the 30-second save and send
 * checks. Shared fields such as time_300, start_time, tong_hs_moi and the connectionString_130
 * database are read and written across these handlers.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.Json;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;

using DataTable = System.Data.DataTable;
using Exception = System.Exception;
using System.Data.SqlClient;
using System.Management;
using System.Text.Json.Serialization;
using Newtonsoft.Json;
using System.Security.Cryptography;
using LoadConfig;
using System.Runtime.ConstrainedExecution;
using Keys = System.Windows.Forms.Keys;
using Rectangle = System.Drawing.Rectangle;
using Microsoft.CSharp.RuntimeBinder;
using static ObsaVio.HamDungChung;
using System.Security.Policy;
using System.Xml.Serialization;
using System.Linq.Expressions;
using System.Runtime.InteropServices.Expando;





namespace ElveDor
{
    public partial class ElveDor : Form
    {
        /// <summary>
        /// On a right click, a selection that names an .xml file goes into txt_xml_bo_loi, and any
        /// other selection is copied to the clipboard.
        /// </summary>
        private void richTextBox_log_loi_MouseUp(object sender, MouseEventArgs e)
        {
            
            // The box is cleared on every mouse-up, with any button, so a stale file name never
            // stays next to a new selection. Assigning Text raises the box's TextChanged event.
            txt_xml_bo_loi.Text = "";
            
            if (e.Button == MouseButtons.Right)
            {
                
                // Lấy nội dung đã được bôi đen
                string NDCopy = "";
                try
                {


                    // Leading and trailing whitespace is trimmed, so a selection made only of
                    // spaces or line breaks becomes empty and does nothing below.
                    NDCopy = richTextBox_log_loi.SelectedText.TrimEnd().TrimStart();


                }
                catch (Exception ex)
                {
                    MessageBox.Show("E412081" + ex.Message + "\r\n" + ex.StackTrace, "Thông báo");
                }


                // Clipboard.SetText rejects an empty string, so this guard also keeps the copy
                // branch from throwing.
                if (NDCopy != "")
                {
                    if (NDCopy.IndexOf(".xml") != -1)
                    {
                        txt_xml_bo_loi.Text = NDCopy;
                        // In the summary XML mode only the bare name is kept. For example, a
                        // selected "ABC_XML1.xml" becomes "ABC_XML1".
                        if (lbl_xml_type.Text == "XML dạng: Tổng hợp")
                        {
                            txt_xml_bo_loi.Text = NDCopy.Replace(".xml", "");
                        }
                    }
                    else
                    {
                        Clipboard.SetText(NDCopy);
                        // The message is shown with the timeout argument 700 and echoes what was
                        // copied.
                        AutoClosingMessageBox.Show("Đã copy nội dung (" + NDCopy + ")", "Thông báo", 700);
                    }
                }
            }
        }
        /// <summary>
        /// Paints each tab by hand: the title in black with the form's font, and a close image on
        /// the right.
        /// </summary>
        private void tabControl_DrawItem(object sender, DrawItemEventArgs e)
        {

            try
            {
                // A new Bitmap is built from closeR on every paint call.
                Image img = new Bitmap(closeR);



                Rectangle r = e.Bounds;
                r = tabControl_130.GetTabRect(e.Index);
                // The title starts one pixel right of and below the tab's corner.
                r.Offset(1, 1);
                Brush TitleBrush = new SolidBrush(Color.Black);
                Font f = this.Font;
                string TitleText = tabControl_130.TabPages[e.Index].Text;
                e.Graphics.DrawString(TitleText, f, TitleBrush, new PointF(r.X, r.Y));

                // The test is on the selected index, not on e.Index. So while any tab other than
                // the first is selected, every tab painted gets the image, the first one included.
                if (tabControl_130.SelectedIndex >= 1)
                {
                    // The x position counts back from the tab's right edge, but the y position is
                    // absolute. For example, a tab rect at X=50 with width 100 and
                    // _imageLocation=(20,4) gives r.X=51 and an image at (51+80, 4) = (131, 4).
                    e.Graphics.DrawImage(img, new Point(
                     r.X + (tabControl_130.GetTabRect(e.Index).Width - _imageLocation.X)
                                , _imageLocation.Y));
                }
            }
            catch
            {

            }

        }

        /// <summary>
        /// Closes the selected tab when the click lands in a 16x16 box near its right edge, the
        /// same spot where tabControl_DrawItem draws the close image.
        /// </summary>
        private void tabControl_130_MouseClick(object sender, MouseEventArgs e)
        {
            // This local shadows the field of the same name. The tab rects below are read through
            // this.tabControl_130, and the selected index through the sender.
            TabControl tabControl_130 = ((TabControl)sender);
            Point p = e.Location;
            int _tabWidth = 0;

            _tabWidth = this.tabControl_130.GetTabRect(tabControl_130.SelectedIndex).Width - (_imgHitArea.X);

            Rectangle r = this.tabControl_130.GetTabRect(tabControl_130.SelectedIndex);
            // Offset moves the box relative to the tab's own corner. For example, a tab at (50,2)
            // with width 100 and _imgHitArea=(20,4) gives a hit box at (130,6), 16 pixels square.
            r.Offset(_tabWidth, _imgHitArea.Y);
            r.Width = 16;
            r.Height = 16;

            

            // Index 0 can never be closed, which matches the draw handler showing no close image
            // while the first tab is selected.
            if (this.tabControl_130.SelectedIndex >= 1)
            {
                if (r.Contains(p))
                {
                    TabPage pathTab = tabControl_130.TabPages[tabControl_130.SelectedIndex];
                    tabControl_130.TabPages.Remove(pathTab);
                }
            }
        }

        /// <summary>
        /// Each tick rewrites the clock label, and that text change drives lbl_DongHo_TextChanged,
        /// where the elapsed-time count and the 30-second jobs run.
        /// </summary>
        private void timer2_Tick(object sender, EventArgs e)
        {
            lbl_DongHo.Text = DateTime.Now.ToString();

        }

        /// <summary>
        /// Counts seconds in time_300 by watching the two-digit second change, so several ticks
        /// within the same second add only one.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
                string now_time = DateTime.Now.ToString("ss");
                // lbl_DangChayKiemTra stores the last second that was counted. If exactly a minute
                // passes between two ticks the digits match and that step is missed.
                if (lbl_DangChayKiemTra.Text != now_time)
                {
                    time_300++;
                    label_300.Text = time_300.ToString();
                    //---------------- 5 phut
                    if (time_300 > 300)
                    {
                        // The counter goes above 300 only when it reaches 301; it then restarts at
                        // 0 and the label shows the all-done text. txt_ma_lk_TextChanged also sets
                        // it to 0, so it measures seconds since that field last changed.
                        time_300 = 0;
                        label24.Text = "✅ Hoàn thành tất cả";

                    }

                    lbl_DangChayKiemTra.Text = now_time;


                }
        }

        
        /// <summary>
        /// Looks up the department name for each change of the code box, running one parameterized
        /// query per keystroke.
        /// </summary>
        private void txt_ma_khoa_his_TextChanged(object sender, EventArgs e)
        {
            string Sql = "SELECT * FROM DM_KHOA_AX WHERE MA= @MA";
            SqlConnection cnn = new SqlConnection(connectionString_130);
            SqlCommand cmd = new SqlCommand(Sql, cnn);
            cmd.Parameters.AddWithValue("@MA", txt_ma_khoa_his.Text);
            try
            {
                cnn.Open();
                SqlDataReader dr = cmd.ExecuteReader();

                // Only the first row is read. When no row matches, txt_ten_khoa_his keeps its
                // previous text and is not cleared.
                if (dr.Read() == true)
                {
                    txt_ten_khoa_his.Text = dr["TEN"].ToString();
                }
                cnn.Close();
            }
            catch
            {
                cnn.Close();

            }

        }

        private void txt_username_gdbh_TextChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Strips every space and turns the re-run button on. Typing "dev" here reveals the hidden
        /// menu strip.
        /// </summary>
        private void txt_xml_bo_loi_TextChanged(object sender, EventArgs e)
        {
            // Writing the stripped text back raises TextChanged again when spaces were removed;
            // the second pass finds none left to strip.
            txt_xml_bo_loi.Text = txt_xml_bo_loi.Text.Replace(" ", "");
            btn_chay_lai.Enabled = true;

            if (txt_xml_bo_loi.Text == "dev")
            {
                menuStrip1.Visible = true;
            }
            
        }

        private void txt_ma_lk_TextChanged(object sender, EventArgs e)
        {
            time_300 = 0;
        }


        /// <summary>
        /// The chosen folder is written to txt_path_checkin_his, with a trailing backslash so that
        /// file names can be appended directly.
        /// </summary>
        private void txt_path_xml_his_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            FolderBrowserDialog FBD = new FolderBrowserDialog();
            FBD.ShowNewFolderButton = true;
            DialogResult dr = FBD.ShowDialog();
            if (dr == System.Windows.Forms.DialogResult.OK)
            {

                txt_path_checkin_his.Text = FBD.SelectedPath + "\\";
                Environment.SpecialFolder rf = FBD.RootFolder;
            }
        }

        /// <summary>
        /// The button is only ever enabled here; clearing the name does not disable it.
        /// </summary>
        private void txt_ten_hs_dm_TextChanged(object sender, EventArgs e)
        {
            if (txt_ten_hs_dm.Text != "")
            {
                btn_thuc_hien_xu_tri_hs.Enabled = true;
            }
        }

        /// <summary>
        /// Same folder picker as the other path boxes, filling the VAS check-in path with a
        /// trailing backslash.
        /// </summary>
        private void txt_path_checkin_vas_MouseDoubleClick(object sender, MouseEventArgs e)
        {

            FolderBrowserDialog FBD = new FolderBrowserDialog();
            FBD.ShowNewFolderButton = true;
            DialogResult dr = FBD.ShowDialog();
            if (dr == System.Windows.Forms.DialogResult.OK)
            {

                txt_path_checkin_vas.Text = FBD.SelectedPath + "\\";
                Environment.SpecialFolder rf = FBD.RootFolder;
            }
        }

        

        /// <summary>
        /// Typing the keyword "copy" into the HIS server combo copies the server, user name and
        /// password from the 130 connection fields.
        /// </summary>
        private void txt_server_his_TextChanged(object sender, EventArgs e)
        {
            if (cbo_server_his.Text == "copy")
            {
                // This assignment raises the combo's TextChanged again; the new text is no longer
                // "copy", so the copy does not repeat.
                cbo_server_his.Text = cbo_server_130.Text;

                
                txt_username_his.Text = txt_username_130.Text;
                txt_password_his.Text = txt_password_130.Text;



            }

            

        }

        private void txt_dev_pass_TextChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// All five XML command flags are set to START before GiaiPhongDuLieu and thuchien run, so
        /// both calls find them in that state.
        /// </summary>
        private void button_thuc_hien_Click(object sender, EventArgs e)
        {

            LenhDieuKhien.Lenh_XML2 = "START";
            LenhDieuKhien.Lenh_XML3 = "START";
            LenhDieuKhien.Lenh_XML4 = "START";
            LenhDieuKhien.Lenh_XML5 = "START";
            LenhDieuKhien.Lenh_XML9 = "START";

            GiaiPhongDuLieu();

            thuchien();

        }

        /// <summary>
        /// Fills the HIS check-out path, with a trailing backslash.
        /// </summary>
        private void txt_path_checkout_his_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            FolderBrowserDialog FBD = new FolderBrowserDialog();
            FBD.ShowNewFolderButton = true;
            DialogResult dr = FBD.ShowDialog();
            if (dr == System.Windows.Forms.DialogResult.OK)
            {

                txt_path_checkout_his.Text = FBD.SelectedPath + "\\";
                Environment.SpecialFolder rf = FBD.RootFolder;
            }
        }

        /// <summary>
        /// Fills the VAS check-out path, with a trailing backslash.
        /// </summary>
        private void txt_path_checkout_vas_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            FolderBrowserDialog FBD = new FolderBrowserDialog();
            FBD.ShowNewFolderButton = true;
            DialogResult dr = FBD.ShowDialog();
            if (dr == System.Windows.Forms.DialogResult.OK)
            {

                txt_path_checkout_vas.Text = FBD.SelectedPath + "\\";
                Environment.SpecialFolder rf = FBD.RootFolder;
            }
        }

        /// <summary>
        /// Emptying the card-number box resets the completion state through Check_hoan_thanh.
        /// </summary>
        private void txt_ma_the_TextChanged(object sender, EventArgs e)
        {
            if (txt_ma_the.Text == "")
            {
                Check_hoan_thanh("reset");
            }
        }

        /// <summary>
        /// Typing "copy" here builds the other three folders from the HIS check-in folder by
        /// swapping text, and the matches are case-sensitive.
        /// </summary>
        private void txt_path_checkin_vas_TextChanged(object sender, EventArgs e)
        {
            if (txt_path_checkin_vas?.Text == "copy")
            {
                string thu_muc_checkin_his = txt_path_checkin_his?.Text ?? "";
                // For example, "D:\HIS\CHECKIN\" gives the VAS check-in "D:\VAS\CHECKIN\".
                string thu_muc_checkin_vas = thu_muc_checkin_his.Replace("HIS", "VAS");

                txt_path_checkin_vas.Text = thu_muc_checkin_vas;
                // Upper-case "CHECKIN" is replaced first, then "heckin", which covers "Checkin"
                // and "checkin". From the example above this gives "D:\HIS\CHECKOUT\" and
                // "D:\VAS\CHECKOUT\".
                txt_path_checkout_his.Text = thu_muc_checkin_his.Replace("CHECKIN", "CHECKOUT").Replace("heckin", "heckout");
                txt_path_checkout_vas.Text = thu_muc_checkin_vas.Replace("CHECKIN", "CHECKOUT").Replace("heckin", "heckout");
            }


        }

        private void cbo_chon_hien_thi_TabIndexChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Same "copy" keyword as txt_server_his_TextChanged: typing it pulls the server and
        /// credentials from the 130 fields.
        /// </summary>
        private void cbo_server_his_TextChanged(object sender, EventArgs e)
        {
            if (cbo_server_his.Text == "copy")
            {
                cbo_server_his.Text = cbo_server_130.Text;

                txt_username_his.Text = txt_username_130.Text;
                txt_password_his.Text = txt_password_130.Text;
            }
        }

        /// <summary>
        /// Refills the table list on every click from the XML files of the current record in
        /// Temp_XML, sorted by their numeric suffix.
        /// </summary>
        private void Cbo_XML_MouseClick(object sender, MouseEventArgs e)
        {
            string tempPath = System.IO.Path.Combine(Application.StartupPath, "Temp_XML");

            // Kiểm tra thư mục có tồn tại không trước khi đọc
            if (!Directory.Exists(tempPath)) return;

            // Lấy toàn bộ file .xml trong thư mục
            string[] files = Directory.GetFiles(tempPath, "*.xml");
            // Removing this prefix strips the current record's code. Files of other records keep
            // their prefix, fail the StartsWith("XML") check and are dropped.
            string maHoSo = DocMaHoSo() + "_"; // các bảng tách ra là <MA>_XMLn.xml

            // Xử lý lấy tên file, sắp xếp và kiểm tra định dạng
            var xmlList = files
                .Select(f => Path.GetFileNameWithoutExtension(f).Replace(maHoSo, "")) // <MA>_XML10 → XML10
                .Where(name => name.StartsWith("XML") && int.TryParse(name.Substring(3), out _)) // Phải bắt đầu bằng XML và còn số đi kèm
                .Select(name => new
                {
                    Original = name,
                    Number = int.TryParse(name.Substring(3), out int n) ? n : int.MaxValue // Trích xuất số
                })
                .OrderBy(x => x.Number) // Sắp xếp theo số (1, 2, 9, 10...)
                .Select(x => x.Original) // Lấy lại tên gốc XML#
                .ToList();

            // Đưa vào ComboBox
            Cbo_XML.Items.Clear();
            // With files 123_XML10, 123_XML2 and 123_XML1 for record 123, the list reads XML1,
            // XML2, XML10. Sorting the names as text would have put XML10 before XML2.
            Cbo_XML.Items.AddRange(xmlList.ToArray());
        }

        /// <summary>
        /// Loads the chosen table file, shows the raw XML in richTextBox_XML, and binds a grid view
        /// of it.
        /// </summary>
        private void Cbo_XML_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (Cbo_XML.SelectedItem == null) return; // Items.Clear() cũng gọi vào đây
            // For example, "XML 10" does not contain "XML 0", so only the second Replace applies
            // and it becomes "XML10".
            string selectedFile = Cbo_XML.SelectedItem.ToString().Replace("XML 0", "XML").Replace("XML ", "XML"); // "XML 01" (nút mở file) → "XML1"
            
            string filePath = Path.Combine(Application.StartupPath, "Temp_XML", DocMaHoSo() + "_" + selectedFile + ".xml");

            if (!File.Exists(filePath))
            {
                ShowE("E57311040 Không tìm thấy file: " + filePath + " " + Cbo_XML.Text);
                return;
            }


            // A missing file is reported above. Malformed XML makes LoadXml throw, and that
            // exception is not caught in this handler.
            string xmlData = File.ReadAllText(filePath);

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(xmlData);

            string tableName = "";
            XmlNode node = null;
            DataTable resultTable = new DataTable();

            // Tables holding one record (1, 7, 8, 10-14) are turned into a single-row table by
            // XmlToSingleRowDataTable. Tables holding many rows (2-6, 9, 15) are read with
            // DataSet.ReadXml, which opens the file from disk again.
            switch (selectedFile)
            {
                case "XML1":
                    richTextBox_XML.Text = xmlData;
                    node = xmlDoc.SelectSingleNode("//TONG_HOP");
                    resultTable = XmlToSingleRowDataTable(node);
                    dataGridView_XML.DataSource = resultTable;

                    break;

                    case "XML2":
                    richTextBox_XML.Text = xmlData;
                    tableName = "CHITIEU_CHITIET_THUOC";

                    DataSet dataSet13 = new DataSet();
                    dataSet13.ReadXml(filePath);
                    // DataTableCollection returns null for an unknown table name, so the last
                    // table is used instead. This relies on ReadXml having produced at least one
                    // table; with none, Count - 1 is -1 and the indexer throws.
                    dataGridView_XML.DataSource = dataSet13.Tables[tableName] ?? dataSet13.Tables[dataSet13.Tables.Count - 1]; // ReadXml lấy thẻ gốc làm DataSet: bảng các dòng là bảng cuối
                    break;

                case "XML3":
                    richTextBox_XML.Text = xmlData;
                    tableName = "CHITIEU_CHITIET_DVKT_VTYT";

                    DataSet dataSet2 = new DataSet();
                    dataSet2.ReadXml(filePath);
                    dataGridView_XML.DataSource = dataSet2.Tables[tableName] ?? dataSet2.Tables[dataSet2.Tables.Count - 1];
                    break;

                case "XML4": 
                    richTextBox_XML.Text = xmlData;
                    tableName = "CHITIEU_CHITIET_CLS";

                    DataSet dataSet3 = new DataSet();
                    dataSet3.ReadXml(filePath);
                    dataGridView_XML.DataSource = dataSet3.Tables[tableName] ?? dataSet3.Tables[dataSet3.Tables.Count - 1];
                    break;

                case "XML5": 
                    richTextBox_XML.Text = xmlData;
                    tableName = "CHITIEU_DIENBIEN_LAMSANG";

                    DataSet dataSet4 = new DataSet();
                    dataSet4.ReadXml(filePath);
                    dataGridView_XML.DataSource = dataSet4.Tables[tableName] ?? dataSet4.Tables[dataSet4.Tables.Count - 1];
                    break;

                case "XML6":
                    richTextBox_XML.Text = xmlData;
                    tableName = "HSBA_DIEUTRI_HIV";

                    DataSet dataSet5 = new DataSet();
                    dataSet5.ReadXml(filePath);
                    dataGridView_XML.DataSource = dataSet5.Tables[tableName] ?? dataSet5.Tables[dataSet5.Tables.Count - 1];

                    
                    break;

                case "XML7":
                    richTextBox_XML.Text = xmlData;

                    // From this type on, a missing named element falls back to the document's root
                    // element.
                    node = xmlDoc.SelectSingleNode("//GIAY_RAVIEN") ?? xmlDoc.DocumentElement; // tên thẻ gốc theo 4750 khác tên này
                    resultTable = XmlToSingleRowDataTable(node);

                    dataGridView_XML.DataSource = resultTable;
                    break;

                case "XML8":
                    richTextBox_XML.Text = xmlData;

                    node = xmlDoc.SelectSingleNode("//HOSO_TOMTAT") ?? xmlDoc.DocumentElement;
                    resultTable = XmlToSingleRowDataTable(node);

                    dataGridView_XML.DataSource = resultTable;
                    break;

                case "XML9":
                    richTextBox_XML.Text = xmlData;

                    tableName = "CHITIEU_KHAC";

                    DataSet dataSet10 = new DataSet();
                    dataSet10.ReadXml(filePath);
                    dataGridView_XML.DataSource = dataSet10.Tables[tableName] ?? dataSet10.Tables[dataSet10.Tables.Count - 1];
                    break;

                case "XML10":
                    richTextBox_XML.Text = xmlData;

                    node = xmlDoc.SelectSingleNode("//GIAY_NGHI_DUONG_THAI") ?? xmlDoc.DocumentElement;
                    resultTable = XmlToSingleRowDataTable(node);

                    dataGridView_XML.DataSource = resultTable;
                    break;

                case "XML11":
                    richTextBox_XML.Text = xmlData;

                    node = xmlDoc.SelectSingleNode("//GIAY_NGHI_VIEC_BHXH") ?? xmlDoc.DocumentElement;
                    resultTable = XmlToSingleRowDataTable(node);

                    dataGridView_XML.DataSource = resultTable;
                    break;

                case "XML12":
                    richTextBox_XML.Text = xmlData;

                    node = xmlDoc.SelectSingleNode("//GIAY_XN_CHE_DO_NAO") ?? xmlDoc.DocumentElement;
                    resultTable = XmlToSingleRowDataTable(node);

                    dataGridView_XML.DataSource = resultTable;
                    break;

                case "XML13":
                    richTextBox_XML.Text = xmlData;

                    node = xmlDoc.SelectSingleNode("//GIAY_CHUYEN_TUYEN") ?? xmlDoc.DocumentElement;
                    resultTable = XmlToSingleRowDataTable(node);

                    dataGridView_XML.DataSource = resultTable;
                    break;

                case "XML14":
                    richTextBox_XML.Text = xmlData;

                    node = xmlDoc.SelectSingleNode("//GIAY_HEN_KHAM_LAI") ?? xmlDoc.DocumentElement;
                    resultTable = XmlToSingleRowDataTable(node);

                    dataGridView_XML.DataSource = resultTable;
                    break;

                case "XML15":
                    richTextBox_XML.Text = xmlData;

                    tableName = "QL_DIEUTRI_LAO";

                    DataSet dataSet15 = new DataSet();
                    dataSet15.ReadXml(filePath);
                    dataGridView_XML.DataSource = dataSet15.Tables[tableName] ?? dataSet15.Tables[dataSet15.Tables.Count - 1];
                    break;

                // For an unknown name the grid and raw-text box keep their previous contents.
                default:
                    ShowE("Không hỗ trợ loại XML này.");
                    break;
            }
            
        }


        /// <summary>
        /// Switches the log box between the full, error and OK logs by combo index; any other index
        /// changes nothing.
        /// </summary>
        private void cbo_chon_hien_thi_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cbo_chon_hien_thi.SelectedIndex == 0)
            {
                GhiLogOK(LOG_XML);
                lbl_so_luong.Text = sl_xml.ToString();
            }
            else if (cbo_chon_hien_thi.SelectedIndex == 1)
            {
                GhiLogOK(LOG_LOI);
                // The error view shows the sl_xml count, the same counter as the full view, while
                // the OK view shows sl_ok.
                lbl_so_luong.Text = sl_xml.ToString();
            }
            else if (cbo_chon_hien_thi.SelectedIndex == 2)
            {
                GhiLogOK(LOG_OK);
                lbl_so_luong.Text = sl_ok.ToString();
            }
        }



        
        /// <summary>
        /// Checking or unchecking this box enables the processing button; neither state disables
        /// it.
        /// </summary>
        private void chk_auto_CheckedChanged(object sender, EventArgs e)
        {
            
            btn_thuc_hien_xu_tri_hs.Enabled = true;
            
        }

        /// <summary>
        /// Counts the XML files not yet sent, marks the step label "GB", and only then loads the
        /// XML data.
        /// </summary>
        private void chk_HoanThanhGui_MouseClick(object sender, MouseEventArgs e)
        {
            //--------- lay so luong XML chua gui webservice
            DemSoXmlChuaGuiWebservice();

            label_step_kiem_tra.Text = "GB";
            Lay_du_lieu_XML();
        }
        /// <summary>
        /// Runs on MouseDown, before the CheckBox toggles on click, so LUU_FILE_XML sees the check
        /// state from before this click.
        /// </summary>
        private void chk_HoanThanhLuu_MouseDown(object sender, MouseEventArgs e)
        {
            LUU_FILE_XML();
        }

        private void label_HIS_Path_Browse_Click(object sender, EventArgs e)
        {
            check_file();
        }

        

        /// <summary>
        /// Runs once for each clock update from timer2_Tick and shows start_time as hh:mm:ss. For
        /// example, 3725 gives 1 hour, 62 % 60 = 2 minutes and 5 seconds, so "01:02:05".
        /// </summary>
        private void lbl_DongHo_TextChanged(object sender, EventArgs e)
        {
            start_time++;
            int hours = start_time / 3600;
            int minutes = start_time / 60 % 60;
            int seconds = start_time % 60;

            lbl_thoi_gian_chay.Text = string.Format("{0:D2}:{1:D2}:{2:D2}", hours, minutes, seconds);

            //--------------- Kích hoạt sau mỗi 30 giây
            if (DateTime.Now.Second % 30 == 0)
            {
                // Unsaved files are recounted only when no new records are pending and saving was
                // already marked complete.
                if (tong_hs_moi == 0 && chk_HoanThanhLuu.Checked == true)
                {
                    Dem_XML_Chua_Luu();
                }

                SL_HS_Moi_Kiem_Tra++;

                LUU_FILE_XML();

                //----------- 3 tieu chi de hoan thanh chuong trinh valid XML
                //1. hoan thanh kiem tra
                //2. hoan thanh luu
                //3. hoan thanh gui
                if (chk_HoanThanhKiemTra.Checked == true && chk_HoanThanhLuu.Checked == true)
                {
                    chk_HoanThanhKiemTra.Text = "Hoàn thành kiểm tra XML. Đợi hồ sơ mới...";


                    // Setting values "1" and "2" send automatically. Any other value skips sending
                    // and ticks the send box directly, so the cycle counts as complete.
                    if (TL_Gui_HS_qua_WEB_SERVICE == "1" || TL_Gui_HS_qua_WEB_SERVICE == "2")
                    {
                        chk_HoanThanhGui.Text = "Hoàn thành gửi " + SL_HS_Da_Gui + " XML: " + DateTime.Now;
                        GUI_HS_WEB_SERVICE("Auto","");


                    }
                    else
                    {
                        chk_HoanThanhGui.Checked = true;
                    }
                }
            }
        }

        /// <summary>
        /// Empties every listed table in the 130 database. It needs Alt held with no other
        /// modifier, a non-empty dev-password in app settings matching txt_dev_pass, and three
        /// separate confirmations.
        /// </summary>
        private void label_khoi_phuc_Click(object sender, EventArgs e)
        {

            string mat_khau_dev = System.Configuration.ConfigurationManager.AppSettings["dev-password"];
            if (ModifierKeys == Keys.Alt && !string.IsNullOrEmpty(mat_khau_dev) && txt_dev_pass.Text == mat_khau_dev)
            {
                string sql = "";
                // The DELETE statements have no WHERE clause and run together as one batch, so
                // each listed table is emptied entirely.
                sql += @"DELETE DM_DICH_VU_AX 
DELETE DM_DICH_VU_SU_DUNG 
DELETE DM_KHOA_AX 
DELETE DM_MA_BENH_SU_DUNG 
DELETE DM_Nhan_Vien 
DELETE DM_TAI_KHOAN_BH 
DELETE DM_THIET_BI_AX 
DELETE DM_THUOC_AX 
DELETE DM_VAT_TU_AX 
DELETE DS_3360 
DELETE DS_GIUONG_DA_KE 
DELETE DS_HS_DA_KT 
DELETE DS_HS_LOI 
DELETE Lich_kham_BS 
DELETE XML_LIST 
DELETE PTTT_Da_Lam_2024_11 
DELETE PTTT_Da_Lam_2024_12 
";
                if (MessageBox.Show("BẠN CÓ MUỐN KHÔI PHỤC CÀI ĐẶT MẶC ĐỊNH KHÔNG?", "!!! WARNING !!!", MessageBoxButtons.OKCancel) == DialogResult.OK)
                {
                    if (MessageBox.Show("BẠN CÓ CHẮC CHẮN KHÔNG?", "!!! CẢNH BÁO !!!", MessageBoxButtons.OKCancel) == DialogResult.OK)
                    {
                        // The third confirmation shows the exact SQL that will run.
                        if (MessageBox.Show("TÔI XOÁ HẾT DỮ LIỆU NHÉ! \r\n" + sql, "!!! DESTROY !!!", MessageBoxButtons.OKCancel) == DialogResult.OK)
                        {
                            using (SqlConnection connection = new SqlConnection(connectionString_130))
                            {
                                try
                                {                                
                                    connection.Open();
                                    SqlCommand command = new SqlCommand(sql, connection);
                                    SqlDataReader dr = command.ExecuteReader();                                 
                                    connection.Close();
                                    MessageBox.Show("Khôi phục cài đặt gốc thành công", "THÔNG BÁO", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                }
                                catch (Exception ex)
                                {
                                    MessageBox.Show("KHÔI PHỤC THẤT BẠI. Lỗi: " + ex.Message + "\r\n" + ex.StackTrace, "LỖI KHÔI PHỤC", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                }
                            }
                        }
                    }
                }
            }
                    
                
        }

        /// <summary>
        /// Tests reachability with a HEAD request to the URL stored under this app-settings key,
        /// waiting up to 15000 ms (15 seconds).
        /// </summary>
        private void label25_Click(object sender, EventArgs e)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(System.Configuration.ConfigurationManager.AppSettings["baohiemxahoi.gov.vn"]);
            request.Timeout = 15000;
            request.Method = "HEAD";
            try
            {
                // GetResponse throws a WebException for error status codes as well as for network
                // failures, so both show up in the error box.
                using (var response = (HttpWebResponse)request.GetResponse())
                {
                    MessageBox.Show("Kết nối thành công: " + request.ToString(), "Thông báo");
                }
            }
            catch (Exception ex)
            { // that address is not reachable
                MessageBox.Show(ex.Message + "\r\n" + ex.StackTrace, "Lỗi kết nối");
            }
        }

        /// <summary>
        /// Copies the whole error log. Clipboard.SetText throws on an empty string or a busy
        /// clipboard, and the empty catch swallows both.
        /// </summary>
        private void lbl_copy_Click(object sender, EventArgs e)
        {
            try
            {
                Clipboard.SetText(richTextBox_log_loi.Text);
            }
            catch
            {

            }
        }

        /// <summary>
        /// Adds the machine name and each of its IPv4 addresses to the 130 server list. The list is
        /// not checked for duplicates, so repeated clicks add the same entries again.
        /// </summary>
        private void label4_Click(object sender, EventArgs e)
        {
            //Get Host name
            string strHostName = string.Empty;

            IPHostEntry iPHostEntry = null;

                var sHostName = System.Environment.MachineName;
                iPHostEntry = System.Net.Dns.GetHostEntry(sHostName); 
            cbo_server_130.Items.Add(sHostName);

            foreach (IPAddress address in iPHostEntry.AddressList)
            {
                // IPv6 addresses are skipped; only InterNetwork (IPv4) entries are listed.
                if (address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                {
                    cbo_server_130.Items.Add(Convert.ToString(address));
                }
            }
        }

        /// <summary>
        /// Same as label4_Click, but fills the HIS server list.
        /// </summary>
        private void label17_Click(object sender, EventArgs e)
        {
            //Get Host name
            string strHostName = string.Empty;

            IPHostEntry iPHostEntry = null;


                var sHostName = System.Environment.MachineName;
                iPHostEntry = System.Net.Dns.GetHostEntry(sHostName);

            cbo_server_his.Items.Add(sHostName);

            foreach (IPAddress address in iPHostEntry.AddressList)
            {
                if (address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                {
                    cbo_server_his.Items.Add(Convert.ToString(address));
                }
            }
        }

        /// <summary>
        /// Opens the support page through the shell's default handler.
        /// </summary>
        private void label34_Click(object sender, EventArgs e)
        {
            Process.Start("http://support-portal.example");
        }

        /// <summary>
        /// Each alignment change of the file-name label counts one check and, when no new records
        /// are pending, refreshes the count of records still unchecked.
        /// </summary>
        private void lbl_file_name_TextAlignChanged(object sender, EventArgs e)
        {

            SL_HS_Moi_Kiem_Tra++;          

            if (tong_hs_moi == 0)
            {
                // MA_LK <> '' also excludes rows whose MA_LK is NULL, because a comparison with
                // NULL is never true.
                string Sql = @"SELECT COUNT (*) AS SL FROM XML_LIST WHERE MA_LK <>'' AND NGAY_KIEM_TRA IS NULL ";
                SqlConnection cnn = new SqlConnection(connectionString_130);
                SqlCommand cmd = new SqlCommand(Sql, cnn);
                try
                {
                    cnn.Open();
                    SqlDataReader dr = cmd.ExecuteReader();

                    if (dr.Read() == true)
                    {
                        sl_file_sql = int.Parse(dr["SL"].ToString());


                    }
                    cnn.Close();
                }
                catch (Exception ex)
                {
                    cnn.Close();
                    // After a failure sl_file_sql keeps its earlier value, and the label below
                    // still shows that value.
                    Thong_bao(Sql + " - " + ex.Message + "\r\n", "Mã lỗi E4061368:");
                }

                lbl_tong_so_file.Text = "Tổng số HS chưa kiểm tra: " + sl_file_sql.ToString();
            }

        }

        
        /// <summary>
        /// Fetches the key online through get_key_online.
        /// </summary>
        private void label30_Click(object sender, EventArgs e)
        {
            get_key_online();
        }

        private void label1_Click(object sender, EventArgs e)
        {
            
        }
    }
}
