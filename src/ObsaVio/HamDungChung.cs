/*
 * Static helpers that share no state, so each call stands alone. One group works with SQL Server:
 * it checks whether a login opens a connection (the main connection string is built in
 * HamDungChung.HoSoVaDanhMuc.cs from config.sys). Another group shapes Windows Forms controls. It adds a label with
 * a text box to a panel, walks a control tree to bold captions, and forces every item of a checked
 * list box to checked. The rest read free physical memory through WMI and copy a file to a
 * timestamped name beside it, logging each outcome.
 */
using Newtonsoft.Json;
using System;
using System.Data.SqlClient;
using System.Drawing;
using System.IO;
using System.Management;
using System.Runtime.Remoting.Contexts;
using System.Windows.Forms;

namespace ObsaVio
{
    public partial class HamDungChung
    {
        /// <summary>
        /// Returns true only when a connection to the master database opens with the given server
        /// and credentials. The using block closes it at once. Any exception, such as a login
        /// failure, timeout or unknown host, is swallowed and yields false.
        /// </summary>
        public static bool CheckServerIP(string server, string username, string password)
        {
            bool ipValid = false;
            try
            {
                string connectionString = @"Server=" + server + ";Database=MASTER;User Id=" + username + "; Password=" + password + "";
                using (SqlConnection connection = new SqlConnection(connectionString))
                    connection.Open();
                ipValid = true;
            }
            catch 
            {
                ipValid = false;
            }
            return ipValid;
        }
        /// <summary>
        /// The label goes 15 pixels above the text box at the same x. For example, y = 100 puts the
        /// label at 85 and the text box at 100.
        /// </summary>
        public static void AddTextBoxAndLabel(Panel panel, string labelName, string textboxName, string labelText, int x, int y, Size textboxSize)
        {
            // Tạo một Label mới
            var label = new System.Windows.Forms.Label
            {
                Name = labelName,
                Text = labelText,
                Location = new System.Drawing.Point(x, y - 15) // Đặt vị trí Label phía trên TextBox một chút
            };

            // Tạo một TextBox mới
            var textBox = new System.Windows.Forms.TextBox
            {
                Name = textboxName,
                Size = textboxSize, // Kích thước TextBox
                Location = new System.Drawing.Point(x, y) // Đặt vị trí TextBox ngay dưới Label
            };

            // Thêm các điều khiển vào Panel theo đúng thứ tự
            panel.Controls.Add(label);
            panel.Controls.Add(textBox);
            // The last BringToFront call wins, so the text box sits above the label wherever the
            // two overlap.
            label.BringToFront();
            // Đưa TextBox lên trên cùng (sẽ hiển thị phía trên Label)
            textBox.BringToFront();
        }
        // Hàm này kiểm tra RAM
        public static double GetAvailableRAM_GB()
        {
            // Win32_OperatingSystem reports FreePhysicalMemory in kilobytes, so dividing by
            // 1024*1024 gives gigabytes. For example, 8,388,608 KB gives 8.0.
            ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT FreePhysicalMemory FROM Win32_OperatingSystem");

            // Only the first returned instance is used. If the query returns none, the result is
            // 0.
            foreach (ManagementObject os in searcher.Get()) { return Convert.ToDouble(os["FreePhysicalMemory"]) / (1024 * 1024); } return 0;
        }
        /// <summary>
        /// Walks depth-first, finishing a container's children before the container itself is
        /// tested. Only labels, buttons, check boxes and radio buttons are bolded. A failing font
        /// change is ignored so the walk continues.
        /// </summary>
        public static void PromoteCaptionToLabel(Control parent)
        {
            foreach (Control ctrl in parent.Controls)
            {
                // Nếu là Panel hoặc Control chứa → đệ quy vào trong
                if (ctrl.Controls.Count > 0)
                {
                    PromoteCaptionToLabel(ctrl);
                }

                // Nếu control có hỗ trợ Font và có Text
                if (ctrl is Label || ctrl is Button || ctrl is CheckBox || ctrl is RadioButton)
                {
                    try
                    {
                        Font f = ctrl.Font;
                        ctrl.Font = new Font(f, FontStyle.Bold);
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// Only unchecked items are changed, so all items end up checked. An empty list does
        /// nothing.
        /// </summary>
        public static void KeepAllCheckBoxesChecked(CheckedListBox checkedListBox)
        {
            for (int i = 0; i < checkedListBox.Items.Count; i++)
            {
                if (!checkedListBox.GetItemChecked(i))
                {
                    checkedListBox.SetItemChecked(i, true); // Tự động đánh dấu lại
                }
            }
        }
        /// <summary>
        /// Copies the file next to the original with a yyyyMMdd_HHmmss stamp before the extension,
        /// so report.xml becomes report_&lt;stamp&gt;.xml. It returns that path. A missing file or
        /// any exception is logged and returns null. Because overwrite is true, two backups in the
        /// same second replace each other.
        /// </summary>
        public static string BackupFile(string sourcePath)
        {
            try
            {
                if (!File.Exists(sourcePath))
                {
                    Log.Warning($"File không tồn tại: {sourcePath}");
                    return null;
                }

                string folder = Path.GetDirectoryName(sourcePath);
                string fileName = Path.GetFileName(sourcePath);
                string timestamp = DateTime.Now.ToString("yyyyMMdd_HHmmss");
                string backupName = $"{Path.GetFileNameWithoutExtension(fileName)}_{timestamp}{Path.GetExtension(fileName)}";
                string backupPath = Path.Combine(folder, backupName);

                File.Copy(sourcePath, backupPath, true);
                Log.Info($"Đã backup file: {sourcePath} → {backupPath}");
                return backupPath;
            }
            catch (Exception ex)
            {
                Log.Error($"[BackupFile] Lỗi: {ex.Message}");
                return null;
            }
        }
    }
}
