/*
 * Windows Forms code for the claim-checking window. It saves the error log and shuts the helper
 * launcher down when the window closes, and strips stray separator characters from saved claim
 * XML. It splits a whole claim XML into one XML fragment per mapped table and hands each to the
 * shared in-memory store, skipping tables that already hold rows. It also sums hospital amounts
 * for chosen groups through a parameterised query, stores the unlock key in the configuration
 * table as it is typed, and posts the program name and version to a server when the version label
 * is Alt-clicked.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml.Linq;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Security.AccessControl;
using System.Security.Principal;
using Newtonsoft.Json.Linq;

namespace ElveDor
{
    public partial class ElveDor : Form
    {
        // Closing form
        private void ElveDor_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Luu log ra file
            try
            {
                // The old log file is deleted first, so opening it in Append mode starts an empty
                // file and only the current log box contents remain. Deleting a file that does not
                // exist does not throw.
                var textFilePath = "Log_loi.txt";
                File.Delete(textFilePath);
                using (FileStream fileStream = new FileStream(textFilePath, FileMode.Append)) // Use FileMode.Append to add to the file
                {
                    // Create a StreamWriter to write to the file
                    using (StreamWriter writer = new StreamWriter(fileStream, Encoding.UTF8))
                    {
                        // Write the content
                        writer.WriteLine(richTextBox_log_loi.Text);
                    }
                }
            }
            catch (Exception ex)
            {
                AutoClosingMessageBox.Show("Lỗi lưu vào Log E002: " + ex.Message + "\r\n" + ex.StackTrace, "Lỗi lưu Log_loi.txt", 1000);
            }
            // Kill launcher
            try
            {
                // Every running process with this name is killed, and each kill waits for exit so
                // the executable is no longer locked when the delete below runs.
                Process[] processes = Process.GetProcessesByName("Check_ixdavo");
                if (processes.Length > 0)
                {
                    foreach (Process proc in processes)
                    {
                        if (!proc.HasExited)
                        {
                            proc.Kill();
                            proc.WaitForExit();
                        }
                    }
                }
                if (File.Exists("Check_ixdavo.exe"))
                {
                    try
                    {
                        File.Delete("Check_ixdavo.exe");
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("Lỗi xoá Check_ixdavo.exe: " + ex.Message + "\r\n" + ex.StackTrace);
                    }
                }
            }
            catch (Exception ex)
            {
                save_loi_phan_mem("Lỗi xử lý Check_ixdavo: " + ex.Message + "\r\n" + ex.StackTrace);
            }
            // The process always ends here with exit code 1, even when the log save or the cleanup
            // above failed.
            Environment.Exit(1);
        }
        /// <summary>
        /// Removes the FS control character (code 28) and its two XML entity spellings from
        /// Temp_XML\{xml}.xml and writes the cleaned text back, then reads MA_CSKCB from the
        /// record's _XML1 file if that file exists. A file read or write error is shown to the
        /// user, but the MA_CSKCB lookup still runs afterwards.
        /// </summary>
        public void XoaKyTuLaTrongXML_OLD(string xml)
        {
            string xmlFilePath = "Temp_XML\\" + xml + ".xml"; // Thay đổi đường dẫn này thành đường dẫn thực tế của tệp XML của bạn

            try
            {
                // Đọc nội dung của tệp XML
                string xmlContent = File.ReadAllText(xmlFilePath, Encoding.UTF8);

                // Loại bỏ ký tự 'FS' (File Separator) khỏi nội dung XML
                char fsChar = (char)28;  //Thêm vì xml tích hợp bị dính 3 ký tự: 'u0001c' hoặc '&#x001C;' hoặc &#x1C;
                string cleanedXmlContent = xmlContent.Replace(fsChar.ToString(), "").Replace("&#x1C;", "");
                cleanedXmlContent = cleanedXmlContent.Replace("&#x001C;", "");
                cleanedXmlContent = cleanedXmlContent.Replace("&#x1C;", "");

                // Ghi lại nội dung XML đã được xử lý vào tệp XML
                File.WriteAllText(xmlFilePath, cleanedXmlContent, Encoding.UTF8);
                // Lưu vào file để gửi đi
                // Đường dẫn để lưu tệp mới
                string filePath1 = Path.Combine(Path.GetDirectoryName(xmlFilePath), xml + ".xml");

                // Ghi nội dung mới vào tệp mới
                File.WriteAllText(filePath1, cleanedXmlContent, Encoding.UTF8);

            }
            catch (Exception ex)
            {
                ObsaVio.HamDungChung.ShowE("Lỗi khi xử lý file: " + ex.Message + "\r\n" + ex.StackTrace);
            }
            // Lấy dữ liệu các biến để dùng chung
            if (File.Exists("Temp_XML\\" + ObsaVio.HamDungChung.DocMaHoSo() + "_XML1.xml"))
            {
                Dictionary<string, string> data = Doc_XML("Temp_XML\\" + ObsaVio.HamDungChung.DocMaHoSo() + "_XML1.xml");
                // MA_CSKCB becomes an empty string when the XML1 data has no such key.
                MA_CSKCB = data.ContainsKey("MA_CSKCB") ? data["MA_CSKCB"] : "";
            }
        }
        //Check online update
        private async void lbl_ver_Click(object sender, EventArgs e)
        {
            // Kiểm tra nếu giữ Alt khi click
            if ((ModifierKeys & Keys.Alt) == Keys.Alt)
            {
                string password = Microsoft.VisualBasic.Interaction.InputBox("Nhập mật khẩu để cập nhật:", "Xác thực", "");

                // Thay đổi mật khẩu dev24 dev17
                if (password != "dev" + DateTime.Now.ToString("HH"))
                {
                    MessageBox.Show("❌ Mật khẩu không đúng.", "Lỗi");
                    return;
                }
                // The form's Name is sent as the program name, and the ver field is sent as the
                // version.
                string tenPhanMem = this.Name;

                bool result = await UpdateVersionOnServer(tenPhanMem, ver);

                if (result)
                    MessageBox.Show($"✅ Cập nhật version thành công: {ver}", "Thông báo");
                else
                    MessageBox.Show("❌ Cập nhật version thất bại. Kiểm tra kết nối hoặc server.", "Lỗi");
            }
            else
            {
                MessageBox.Show(
                    "Nhấn giữ Alt và click để cập nhật version.",
                    "Thông báo"
                );
            }
        }
        /// <summary>
        /// Posts TenPhanMem and PhienBan as form-encoded fields and shows the raw response body.
        /// </summary>
        private async Task<bool> UpdateVersionOnServer(string tenPhanMem, string phienBan)
        {
            using (var client = new HttpClient())
            {
                var values = new Dictionary<string, string>
    {
        { "TenPhanMem", tenPhanMem },
        { "PhienBan", phienBan }
    };

                var content = new FormUrlEncodedContent(values);

                try
                {
                    var response = await client.PostAsync(System.Configuration.ConfigurationManager.AppSettings["ixdavo.example"] + "API/UpdateVersion.php", content);
                    var responseString = await response.Content.ReadAsStringAsync();
                    MessageBox.Show(responseString);
                    // Success is a plain text match, so the body must contain "success":true with
                    // no space after the colon; {"success": true} counts as failure. An HTTP error
                    // status does not throw here, so only the body decides the result.
                    return responseString.Contains("\"success\":true");
                }
                catch
                {
                    // Network errors and every other exception are reported as failure instead of
                    // being raised to the click handler.
                    return false;
                }
            }
        }
        private void txt_key_unlock_TextChanged(object sender, EventArgs e)
        {
            // The key is written to the database on every non-empty text change, so typing a
            // ten-character key issues ten updates, and the final one stores the full key.
            // Clearing the box leaves the stored key as it was.
            if (txt_key_unlock.Text != "")
            {
                // Cập nhật key vào database
                string sql = "UPDATE CAUHINH SET cau_hinh = '" + txt_key_unlock.Text.Replace("'", "''") + "' WHERE ten_cau_hinh = 'ma_mo_khoa_phan_mem'";
                ObsaVio.HamDungChung.ExecuteSqlCommand(connectionString_130, sql);
            }
        }

        /// <summary>
        /// Luu, tach XML ra tung bang luu vao Ram
        /// </summary>
        /// <param name="xmlRaw"></param>
        private void Luu_XML_Vao_RAM(string xmlRaw)
        {
            // Splits the whole claim XML into one fragment per table known to the shared storage
            // map and passes each fragment to LuuXmlVaoRam.
            save_loi_phan_mem("[Form] Bắt đầu XuLyXmlTong.");
            try
            {
                XDocument xDoc = XDocument.Parse(xmlRaw);
                save_loi_phan_mem("[Form] Đã phân tích XML tổng thể thành công.");

                // BƯỚC 1: Xác định chính xác TÊN CÁC NODE CẤP 2 mà Form này quan tâm,
                // dựa trên những gì tồn tại CẢ TRONG XML VÀ TRONG MAP CỦA Xml_RAM_Storage.
                // Điều này giúp Form và Storage có một "hợp đồng" rõ ràng về những bảng nào được thao tác.
                // Giả sử Xml_RAM_Storage._bangNodeMap là một Dictionary<string, string> 
                // chứa Key = Tên bảng, Value = Tên node trong XML

                var tenNodeCapHaiQuanTam = xDoc.Descendants()
                                                 .Select(e => e.Name.LocalName)
                                                 .Distinct(StringComparer.OrdinalIgnoreCase)
                                                 .Where(nodeName => ObsaVio.Xml_RAM_Storage._bangNodeMap.ContainsValue(nodeName))
                                                 .ToList();

                if (!tenNodeCapHaiQuanTam.Any())
                {
                    save_loi_phan_mem("[Form] Không tìm thấy bất kỳ node XML nào đã ánh xạ trong tệp XML này. Không có bảng nào được nạp.");
                    ObsaVio.HamDungChung.ShowE("Tệp XML không chứa bất kỳ cấu trúc dữ liệu nào được định nghĩa trong ứng dụng. Không có bảng nào được nạp. Không tìm thấy dữ liệu");
                    return; // Thoát nếu không tìm thấy gì để xử lý
                }

                // BƯỚC 2: Lặp qua danh sách các NODE CẤP 2 MÀ FORM QUAN TÂM và ĐÃ ĐƯỢC TÌM THẤY TRONG XML
                foreach (var foundNodeName in tenNodeCapHaiQuanTam)
                {
                    // Lấy TÊN BẢNG từ tên node bằng cách tra ngược lại Map
                    // Đơn giản, vì ta đã đảm bảo foundNodeName có trong _bangNodeMap nhờ Where() ở trên
                    string tenBangPhanHoi = ObsaVio.Xml_RAM_Storage._bangNodeMap.FirstOrDefault(x => x.Value.Equals(foundNodeName, StringComparison.OrdinalIgnoreCase)).Key;

                    if (string.IsNullOrEmpty(tenBangPhanHoi))
                    {
                        // Trường hợp này rất hiếm xảy ra nếu logic lọc ở trên đúng,
                        // nhưng vẫn là một kiểm tra an toàn.
                        save_loi_phan_mem($"[Form] Lỗi nội bộ: Không tìm thấy ánh xạ cho node '{foundNodeName}' mặc dù đã lọc. Bỏ qua.");
                        continue;
                    }

                    save_loi_phan_mem($"[Form] Đang xử lý bảng: {tenBangPhanHoi} (node: {foundNodeName}).");

                    // BƯỚC 3: KIỂM TRA CHẶT CHẼ: Bảng này đã có dữ liệu trong RAM chưa?
                    // Dùng LayBangTuRam để kiểm tra và lấy DataTable.
                    if (_xmlStorage.LayBangTuRam(tenBangPhanHoi) != null && _xmlStorage.LayBangTuRam(tenBangPhanHoi).Rows.Count > 0)
                    {
                        save_loi_phan_mem($"[Form] Bảng {tenBangPhanHoi} đã có dữ liệu trong RAM. Bỏ qua nạp lại.");
                        continue; // Bỏ qua bảng này và chuyển sang bảng tiếp theo
                    }

                    // BƯỚC 4: Tìm TẤT CẢ các phần tử có tên node này trong XML.
                    var nodesToSave = xDoc.Descendants(foundNodeName).ToList();
                    save_loi_phan_mem($"[Form] Tìm thấy {nodesToSave.Count} phần tử <{foundNodeName}> trong XML gốc.");

                    // BƯỚC 5: Tạo một XElement tạm bao bọc tất cả các phần tử con của node chính đó.
                    // Name của XElement tạm này là tùy ý, ví dụ "TempRootForTable".
                    XElement xElementTempToSave = new XElement("TempRootForTable", nodesToSave);
                    string xmlContentToSaveInRamAsString = xElementTempToSave.ToString(); 

                    save_loi_phan_mem($"[Form] Đã ghi XML con của {tenBangPhanHoi} vào file {tenBangPhanHoi}_ParsedXml_*.txt.");

                    // BƯỚC 6: Gọi hàm LuuXmlVaoRam.
                    _xmlStorage.LuuXmlVaoRam(xmlContentToSaveInRamAsString, tenBangPhanHoi); // TOÀN BỘ LOG CHI TIẾT NẰM TRONG HÀM NÀY
                }

                save_loi_phan_mem("[Form] Kết thúc XuLyXmlTong.");
            }
            catch (Exception ex)
            {
                // Parse errors and storage errors are logged and shown. Tables stored before the
                // failure remain in memory.
                save_loi_phan_mem($"[Form] **LỖI** khi phân tích XML tổng thể trong XuLyXmlTong: {ex.Message}");
                ObsaVio.HamDungChung.ShowE($"Lỗi khi phân tích XML tổng thể: {ex.Message} - Lỗi Xử lý XML");
            }
        }
        /// <summary>
        /// Tính tổng tiền
        /// </summary>
        /// <param name="XML"></param>
        /// <param name="MA_NHOM"></param>
        /// <returns></returns>
        public string Tinh_tien_33601(string XML, string MA_NHOM)
        {
            string tien = "";
            // Turns a list such as "'01', '02'" into the values 01 and 02 by trimming spaces and
            // single quotes around each item. A null or empty MA_NHOM gives one empty value.
            string[] dsNhom = (MA_NHOM ?? "").Split(',').Select(s => s.Trim().Trim('\'').Trim()).ToArray();
            // Each value gets its own parameter, @nhom0, @nhom1 and so on, so the IN list grows
            // with the number of groups.
            string[] tenThamSo = dsNhom.Select((s, i) => "@nhom" + i).ToArray();
            // The table name cannot be passed as a parameter, so it is bracket-quoted by
            // QuoteTenBang before being placed in the query text.
            string sqlInvoice = "SELECT SUM(THANH_TIEN_BV) AS TIEN FROM " + QuoteTenBang(XML) + " WHERE MA_NHOM IN (" + string.Join(", ", tenThamSo) + ")";
            SqlConnection conn = new SqlConnection(connectionString_130);
            SqlCommand cmd = new SqlCommand(sqlInvoice, conn);
            for (int i = 0; i < dsNhom.Length; i++)
            {
                cmd.Parameters.AddWithValue(tenThamSo[i], dsNhom[i]);
            }
            try
            {
                conn.Open();
                using (SqlDataReader rdInvoice = cmd.ExecuteReader())
                {
                if (rdInvoice.Read())
                {
                    // SUM over no matching rows gives NULL, and DBNull.ToString() returns an empty
                    // string, so "" means either no rows or a failed query.
                    tien = rdInvoice["TIEN"].ToString();
                }
                }
                conn.Close();
            }
            catch
            {
            }
            finally
            {
                cmd.Dispose();
                conn.Dispose();
            }
            return tien;
        }

        /// <summary>
        /// Quotes each dot-separated part of a table name on its own after removing any existing
        /// brackets. For example, "dbo.[XML2]" becomes "[dbo].[XML2]", and a closing bracket inside
        /// a part is doubled by QuoteIdentifier.
        /// </summary>
        private static string QuoteTenBang(string tenBang)
        {
            using (var builder = new SqlCommandBuilder())
            {
                return string.Join(".", (tenBang ?? "").Split('.')
                    .Select(p => builder.QuoteIdentifier(p.Trim().TrimStart('[').TrimEnd(']'))));
            }
        }

        /// <summary>
        /// Standard form cleanup that releases the designer-created components container before the
        /// base form is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
