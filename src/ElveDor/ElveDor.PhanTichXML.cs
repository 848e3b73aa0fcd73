/*
 * Splits a submitted health-record XML document into files under Temp_XML, shows its patient
 * fields on the form, and records progress in the database reached through connectionString_130.
 * TachVaLuuFileXML writes the files: one XML_CHECKIN.xml for a check-in, or one decoded file per
 * FILEHOSO entry plus CHUKYDONVI.txt for a checkout. PhanTich_XML runs next and branches on the
 * record type; its checkout branch depends on XML_TO_DATA_BASE to fill txt_ma_the and txt_ngay_tt.
 * The methods share the TrangThaiKiemTra status string, the form's text boxes (txt_ma_lk above
 * all) and lbl_file_name, which keys the XML_LIST and Log_loi_XML updates. Files are written under
 * Application.StartupPath but read by relative paths, so the two match only when the working
 * directory is the startup folder.
 */
using Newtonsoft.Json;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using ObsaVio;

namespace ElveDor
{
    public partial class ElveDor : Form
    {
        /// <summary>
        /// Does nothing when richTextBox_xml_full is empty. A check-in needs
        /// Temp_XML\XML_CHECKIN.xml to exist already, and a checkout loads XML1 data through
        /// XML_TO_DATA_BASE before deciding whether to run KIEM_TRA_XML. The method is async void,
        /// so callers cannot await it; its awaited delays let the status text repaint between
        /// steps.
        /// </summary>
        public async void PhanTich_XML(string LOAI_HS)
        {
            if (richTextBox_xml_full.Text != "")
            {
                // Starts the elapsed-time counter from zero for this record.
                count_time = 0;
                TrangThaiKiemTra = "Đang phân tích hồ sơ " + LOAI_HS;
                await Task.Delay(500);
                if (LOAI_HS == "CHECKIN")
                {
                    Check_hoan_thanh("DONE_CHECKOUT");
                    try
                    {
                        lbl_run_xml1.Visible = true;
                        lbl_run_xml1.Text = "Checkin";
                        lbl_run_xml6.Visible = true;
                        lbl_run_xml6.Text = "Thiết lập: " + Kiem_Tra_TT_The_BHYT;
                        Cbo_XML.Items.Clear();
                        Cbo_XML.Items.Add("XML Check-in");
                        // This relative path resolves against the current directory, not against
                        // Application.StartupPath, which TachVaLuuFileXML uses when it writes the
                        // file.
                        string filePath = "Temp_XML\\XML_CHECKIN.xml";
                        if (File.Exists(filePath))
                        {
                            txt_ma_lk.Text = HamDungChung.LayDuLieu_XML0("MA_LK");
                            txt_ho_ten.Text = HamDungChung.LayDuLieu_XML0("HO_TEN");
                            txt_ma_the.Text = HamDungChung.LayDuLieu_XML0("MA_THE_BHYT");
                            lbl_ma_cskcb.Text = HamDungChung.LayDuLieu_XML0("MA_CSKCB");
                            TrangThaiKiemTra = "Đang phân tích hồ sơ Checkin " + HamDungChung.LayDuLieu_XML0("MA_LK");
                            await Task.Delay(1000);
                            // A check-in without a card number is not checked; the else branch
                            // closes the record in the database instead.
                            if (txt_ma_the.Text != "")
                            {
                                txt_gioi_tinh.Text = HamDungChung.LayDuLieu_XML0("GIOI_TINH");
                                // Maps the numeric sex code to a label: 1 → "Nam", 2 → "Nữ", 3 →
                                // "Chưa xác định". Any other value is shown as it came.
                                if (txt_gioi_tinh.Text == "1")
                                {
                                    txt_gioi_tinh.Text = "Nam";
                                }
                                if (txt_gioi_tinh.Text == "2")
                                {
                                    txt_gioi_tinh.Text = "Nữ";
                                }
                                if (txt_gioi_tinh.Text == "3")
                                {
                                    txt_gioi_tinh.Text = "Chưa xác định";
                                }
                                try
                                {
                                    // NGAY_SINH must be exactly 12 digits in yyyyMMddHHmm;
                                    // "198503150830" shows as "15/03/1985 08:30".
                                    txt_ngay_sinh.Text = DateTime.ParseExact(HamDungChung.LayDuLieu_XML0("NGAY_SINH"), "yyyyMMddHHmm", CultureInfo.InvariantCulture).ToString("dd/MM/yyyy HH:mm");
                                }
                                catch
                                {
                                    // When the full date does not parse, only the first four
                                    // characters (the year part) are shown. A value shorter than
                                    // four characters throws here and ends up in the outer catch.
                                    txt_ngay_sinh.Text = HamDungChung.LayDuLieu_XML0("NGAY_SINH").Substring(0, 4);
                                }
                                txt_ten_loai_kcb.Text = "CHECKIN";
                                txt_ngay_vv.Text = DateTime.ParseExact(HamDungChung.LayDuLieu_XML0("NGAY_VAO"), "yyyyMMddHHmm", CultureInfo.InvariantCulture).ToString("dd/MM/yyyy HH:mm");
                                // A check-in has no discharge date, so this field is filled from
                                // NGAY_VAO as well and both dates show the same value.
                                txt_ngay_rv.Text = DateTime.ParseExact(HamDungChung.LayDuLieu_XML0("NGAY_VAO"), "yyyyMMddHHmm", CultureInfo.InvariantCulture).ToString("dd/MM/yyyy HH:mm");
                                while (txt_ngay_rv.Text == "")
                                {
                                    await Task.Delay(10);
                                    txt_ngay_rv.Text = txt_ngay_rv.Text = DateTime.ParseExact(HamDungChung.LayDuLieu_XML0("NGAY_VAO"), "yyyyMMddHHmm", CultureInfo.InvariantCulture).ToString("dd/MM/yyyy HH:mm");
                                    HamDungChung.ShowE("txt_ngay_rv trống", 1106);
                                }
                                TrangThaiKiemTra = "Đang kiểm tra CHECKIN";
                                await Task.Delay(10);
                                Application.DoEvents();
                                // The checker reports progress through BaoCaoTienDo, which is
                                // forwarded to CapNhatTienDo_XML. Run is moved onto a thread-pool
                                // thread with Task.Run, so the form keeps pumping messages while
                                // it works.
                                var kiemTraXML = new XML_CHECKIN_CHECKER();
                                kiemTraXML.BaoCaoTienDo += (dong, loai) =>
                                {
                                    CapNhatTienDo_XML(dong, loai);
                                };
                                await Task.Run(() =>
                                {
                                    kiemTraXML.Run();
                                });
                                // Check_hoan_thanh is called only after Run has returned, because
                                // the awaited Task.Run does not resume until the checker finishes.
                                Check_hoan_thanh("CHECKIN");
                            }
                            else
                            {
                                // Without a card number the record is closed: the Log_loi_XML DONE
                                // flag is set and the XML_LIST row whose FILE_NAME equals
                                // lbl_file_name is deleted. Single quotes in the file name are
                                // doubled so the literal stays intact.
                                string sql_bo_qua = "UPDATE Log_loi_XML SET DONE = '1' DELETE XML_LIST WHERE FILE_NAME = '" + lbl_file_name.Text.Replace("'", "''") + "' ";
                                HamDungChung.ExecuteSqlCommand(connectionString_130, sql_bo_qua);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure in the check-in steps is reported through Thong_bao, and
                        // execution continues to the setting check below.
                        Thong_bao("Step = " + ex.Message + "\r\n" + ex.StackTrace, "E46251354: " + txt_ma_lk.Text);
                    }
                    // With the setting value "2", check-in is marked complete whether or not the
                    // steps above succeeded, and the completion check runs again with the flag
                    // set.
                    if (Kiem_Tra_TT_The_BHYT == "2" && LOAI_HS == "CHECKIN")
                    {
                        lbl_checkin.Text = "CheckIn✅";
                        lbl_checkin.ForeColor = Color.Blue;
                        trangThaiHoanThanh["CHECKIN"] = true;
                        Check_hoan_thanh("CHECKIN");
                    }
                }
                if (LOAI_HS == "CHECKOUT")
                {
                    try
                    {
                        // Resets the error counters and fills the card number and payment date
                        // from XML1. These two fields decide the branch below.
                        await XML_TO_DATA_BASE();
                        TrangThaiKiemTra = "Đang kiểm tra phân loại XML";
                        // Both fields are required. XML_TO_DATA_BASE clears txt_ngay_tt and sets
                        // it again only when NGAY_TTOAN parses, so a record without a valid
                        // payment date is skipped.
                        if (txt_ngay_tt.Text != "" && txt_ma_the.Text != "")
                        {
                            KIEM_TRA_XML();
                        }
                        else
                        {
                            // A skipped record is closed the same way as a check-in without a card
                            // number. The stop and run buttons are then clicked one second apart,
                            // which restarts processing through their click handlers.
                            TrangThaiKiemTra = "Bỏ qua kiểm tra hồ sơ";
                            label24.Text = "Hoàn thành tất cả";
                            string sql_bo_qua = "UPDATE Log_loi_XML set DONE = '1' DELETE XML_LIST WHERE FILE_NAME = '" + lbl_file_name.Text.Replace("'", "''") + "' ";
                            HamDungChung.ExecuteSqlCommand(connectionString_130, sql_bo_qua);
                            await Task.Delay(1000);
                            btn_dung.PerformClick();
                            await Task.Delay(1000);
                            btn_thuc_hien.PerformClick();
                        }
                    }
                    catch (Exception ex)
                    {
                        Thong_bao(txt_ma_lk.Text + ": " + ex.Message + "\r\n" + ex.StackTrace, "E46251355: ");
                    }
                }
            }
        }

        /// <summary>
        /// Writes the incoming XML to disk so that PhanTich_XML can read it. A check-in is saved
        /// whole as XML_CHECKIN.xml. A checkout is split per FILEHOSO entry, with each base64 body
        /// decoded into its own file, and the CHUKYDONVI element is saved separately. It is async
        /// void, so it returns to the caller at its first await.
        /// </summary>
        public async void TachVaLuuFileXML(string noidungxml, string loai_hs)
        {
            chk_HoanThanhKiemTra.Text = TrangThaiKiemTra;
            if (loai_hs == "CHECKIN")
            {
                string folderPath = Path.Combine(Application.StartupPath, "Temp_XML");
                string filePath = Path.Combine(folderPath, "XML_CHECKIN.xml");
                bool success = false;
                int attempts = 0;
                // Makes up to three attempts with a 2000 ms pause between them and none after the
                // last, so the total wait is at most 4 s. A parse error repeats on every attempt
                // because the input does not change.
                while (!success && attempts < 3)
                {
                    try
                    {
                        attempts++;
                        var doc = System.Xml.Linq.XDocument.Parse(noidungxml);
                        // The old file is removed first so that the size check below reads only
                        // what this attempt saved.
                        if (File.Exists(filePath)) File.Delete(filePath);
                        doc.Save(filePath);
                        // An attempt counts as a success only when the saved file exists and is
                        // non-empty.
                        if (File.Exists(filePath) && new FileInfo(filePath).Length > 0)
                        {
                            chk_HoanThanhKiemTra.Text = "Lưu file XML0 Checkin thành công";
                            await Task.Delay(100);
                            success = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        HamDungChung.ShowE(string.Format("Lỗi ghi XML lần {0}: {1}", attempts, ex.Message), 1230);
                    }
                    if (!success && attempts < 3)
                    {
                        await Task.Delay(2000);
                    }
                }
                if (!success)
                {
                    HamDungChung.ShowE("Ghi XML thất bại sau 3 lần thử.", 1241);
                }
                TrangThaiKiemTra = "Hoàn thành tách dữ liệu Checkin";
            }

            if (loai_hs == "CHECKOUT")
            {
                TrangThaiKiemTra = "Đang tách dữ liệu";
                try
                {
                    string thuMucTemp = Path.Combine(Application.StartupPath, "Temp_XML");
                    string noiDungBase64 = "";

                    var xdoc = System.Xml.Linq.XDocument.Parse(noidungxml);
                    // Every FILEHOSO element at any depth is handled; each one needs a LOAIHOSO
                    // value and a NOIDUNGFILE value.
                    var hoSos = xdoc.Descendants("FILEHOSO");

                    foreach (var hoSo in hoSos)
                    {
                        string Bang_XML = hoSo.Element("LOAIHOSO")?.Value;
                        noiDungBase64 = hoSo.Element("NOIDUNGFILE")?.Value;

                        // Entries missing either value are not written, but they still reach the
                        // label switch below.
                        if (!string.IsNullOrWhiteSpace(Bang_XML) && !string.IsNullOrWhiteSpace(noiDungBase64))
                        {
                            try
                            {
                                byte[] fileBytes = Convert.FromBase64String(noiDungBase64);
                                string fileContent = Encoding.UTF8.GetString(fileBytes);
                                // The file name is txt_ma_lk plus the entry type, for example
                                // "12345_XML1.xml". Because both parts come from the data, the
                                // full path is checked to stay inside Temp_XML before anything is
                                // written.
                                string filePath = Path.Combine(thuMucTemp, txt_ma_lk.Text + "_" + Bang_XML + ".xml");
                                if (!NamTrongThuMuc(thuMucTemp, filePath))
                                    throw new InvalidOperationException("Tên file không hợp lệ");

                                // Only IOException is retried, up to 10 times with a 200 ms
                                // synchronous sleep each time. Other exceptions go straight to the
                                // catch below and end this entry only.
                                int maxRetry = 10;
                                int attempt = 0;
                                bool saved = false;
                                while (attempt < maxRetry && !saved)
                                {
                                    try
                                    {
                                        // UTF8Encoding(false) writes the decoded text with no
                                        // byte-order mark.
                                        File.WriteAllText(filePath, fileContent, new UTF8Encoding(false));
                                        saved = true;
                                    }
                                    catch (IOException)
                                    {
                                        attempt++;
                                        System.Threading.Thread.Sleep(200);
                                    }
                                }
                                if (!saved)
                                    HamDungChung.ShowE(string.Format("Không lưu được file {0} sau {1} lần thử", Bang_XML, maxRetry), 1312);
                            }
                            catch (Exception exInner)
                            {
                                HamDungChung.ShowE("Lỗi giải mã/lưu " + Bang_XML + ": " + exInner.Message, 1316);
                            }
                        }

                        // Makes visible the run label that matches the entry type. Types outside
                        // XML1–XML15, and a null type, change nothing.
                        switch (Bang_XML)
                        {
                            case "XML1": lbl_run_xml1.Visible = true; break;
                            case "XML2": lbl_run_xml2.Visible = true; break;
                            case "XML3": lbl_run_xml3.Visible = true; break;
                            case "XML4": lbl_run_xml4.Visible = true; break;
                            case "XML5": lbl_run_xml5.Visible = true; break;
                            case "XML6": lbl_run_xml6.Visible = true; break;
                            case "XML7": lbl_run_xml7.Visible = true; break;
                            case "XML8": lbl_run_xml8.Visible = true; break;
                            case "XML9": lbl_run_xml9.Visible = true; break;
                            case "XML10": lbl_run_xml10.Visible = true; break;
                            case "XML11": lbl_run_xml11.Visible = true; break;
                            case "XML12": lbl_run_xml12.Visible = true; break;
                            case "XML13": lbl_run_xml13.Visible = true; break;
                            case "XML14": lbl_run_xml14.Visible = true; break;
                            case "XML15": lbl_run_xml15.Visible = true; break;
                        }
                    }

                    // The signature block is found by plain text search on the raw input, not
                    // through the parsed document. The tags are included: with start 10 and end
                    // 30, the length is 30 − 10 + 13 = 33, which ends just after "</CHUKYDONVI>".
                    // The block is written only when the opening tag comes before the closing one.
                    int start = noidungxml.IndexOf("<CHUKYDONVI>");
                    int end = noidungxml.IndexOf("</CHUKYDONVI>");
                    if (start >= 0 && end > start)
                    {
                        string chuKyDonVi = noidungxml.Substring(start, end - start + "</CHUKYDONVI>".Length);
                        string filePathChuKy = Path.Combine(thuMucTemp, "CHUKYDONVI.txt");
                        File.WriteAllText(filePathChuKy, chuKyDonVi, Encoding.UTF8);
                    }
                }
                catch (Exception ex)
                {
                    HamDungChung.ShowE("Lỗi khi thực hiện tách XML: " + ex.Message + "\r\n" + ex.StackTrace, 1360);
                }
                TrangThaiKiemTra = "Hoàn thành tách dữ liệu HS KCB";
            }
        }

        /// <summary>
        /// Returns true only when the full path of duongDan lies under the full path of thuMuc,
        /// ignoring case. The root gets exactly one trailing separator before comparing, so with
        /// thuMuc "C:\\App\\Temp_XML" a path in "C:\\App\\Temp_XML2" does not match, and ".."
        /// segments are resolved first by GetFullPath.
        /// </summary>
        private static bool NamTrongThuMuc(string thuMuc, string duongDan)
        {
            string goc = Path.GetFullPath(thuMuc).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(duongDan).StartsWith(goc, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Fills dataGridView_XML from the XML1 entry of a checkout, then records in DS_HS_DA_KT
        /// that this MA_LK has been checked, with the time and care type. The SQL batch in luu_ds
        /// is assembled first and sent once at the end.
        /// </summary>
        public async void XML_TO_DATAGRIDVIEW(string loai_xml)
        {
            TrangThaiKiemTra = "Đang đưa dữ liệu vào bảng";
            string LOAIHOSO = "";
            try
            {
                // Single quotes in MA_LK are doubled to keep the SQL literal intact.
                string luu_ds = " INSERT INTO DS_HS_DA_KT(MA_LK) VALUES('" + txt_ma_lk.Text.Replace("'", "''") + "')";
                string SQL_NAP_XML = "SELECT * FROM DS_HS_DA_KT WHERE MA_LK = @MA_LK";
                SqlConnection Connection_kq = new SqlConnection(connectionString_130);
                SqlCommand cmd_xml = new SqlCommand(SQL_NAP_XML, Connection_kq);
                cmd_xml.Parameters.AddWithValue("@MA_LK", txt_ma_lk.Text);
                try
                {
                    Connection_kq.Open();
                    SqlDataReader dr_xml = cmd_xml.ExecuteReader();
                    // If a DS_HS_DA_KT row already exists for this MA_LK, the insert is replaced
                    // by an update that clears the Log_loi_XML error columns. The final batch then
                    // carries no second insert for the same MA_LK.
                    if (dr_xml.Read())
                    {
                        luu_ds = "UPDATE Log_loi_XML SET LOI='',MA_LK='',SO_LOI='',TRANG_THAI='',DONE = NULL";
                    }
                    Connection_kq.Close();
                }
                catch { }
                richTextBox_XML.Text = "";
                // Columns are cleared so the grid is rebuilt from the current record only.
                dataGridView_XML.Columns.Clear();
                TrangThaiKiemTra = "Đang phân tích hồ sơ " + loai_xml;
                if (loai_xml == "CHECKOUT")
                {
                    StringReader theReader = new StringReader(richTextBox_xml_full.Text);
                    DataSet ds1 = new DataSet();
                    ds1.ReadXml(theReader);
                    // If the document has no FILEHOSO table, dt1 is null and the loop throws; the
                    // outer catch then logs the full XML text.
                    DataTable dt1 = ds1.Tables["FILEHOSO"];
                    foreach (DataRow dr1 in dt1.Rows)
                    {
                        try
                        {
                            var arr_xml = dr1.ItemArray;
                            // Reads by position, assuming the first column of FILEHOSO is the type
                            // and the second is the base64 body.
                            LOAIHOSO = arr_xml[0].ToString();
                            string NOIDUNGFILE = arr_xml[1].ToString().TrimStart();
                            // A leading "77u/" base64 group is dropped before decoding, and each
                            // single quote in the decoded text becomes four.
                            string NOIDUNGXML = Encoding.UTF8.GetString(Convert.FromBase64String(NOIDUNGFILE.StartsWith("77u/") ? NOIDUNGFILE.Substring(4) : NOIDUNGFILE)).Replace("'", "''''");
                            try
                            {
                                if (NOIDUNGXML != "")
                                {
                                    DataSet ds2 = new DataSet();
                                    StringReader stringReader = new StringReader(NOIDUNGXML);
                                    ds2.ReadXml(stringReader);
                                    TrangThaiKiemTra = "Đang tạo dữ liệu CHECKOUT";
                                    await Task.Delay(10);
                                    DataTable dt2 = ds2.Tables[0];
                                    try
                                    {
                                        // Only an XML1 entry adds columns and rows. Other types
                                        // are parsed but leave the grid unchanged.
                                        foreach (DataColumn column in ds2.Tables[0].Columns)
                                        {
                                            if (LOAIHOSO == "XML1")
                                            {
                                                dataGridView_XML.Columns.Add(column.ColumnName, column.ColumnName);
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        Thong_bao(ex.Message + "\r\n" + ex.StackTrace, "Mã lỗi E40613013");
                                    }
                                    try
                                    {
                                        foreach (DataRow dr2 in dt2.Rows)
                                        {
                                            if (LOAIHOSO == "XML1")
                                            {
                                                // Values are added by position, so they line up with
                                                // the columns created from the same table just
                                                // above.
                                                dataGridView_XML.Rows.Add(dr2.ItemArray);
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        Thong_bao(ex.Message + "\r\n" + ex.StackTrace, "Mã lỗi E407171500");
                                    }
                                }
                                else
                                {
                                    Thong_bao("Nội dung XML trống", "Mã lỗi E4070101:");
                                }
                            }
                            catch (Exception ex)
                            {
                                save_loi_phan_mem(txt_file_path.Text + " Lỗi E0166: " + ex.Message + "\r\n" + ex.StackTrace + "NỘI DUNG XML \r\n" + NOIDUNGXML);
                            }
                        }
                        catch (Exception ex)
                        {
                            Thong_bao(ex.Message + "\r\n" + ex.StackTrace, "Mã lỗi E40613016");
                        }
                    }
                }
                // The checked time and care type are appended to the same batch, so the insert or
                // reset runs before this update in one command.
                luu_ds = luu_ds + " UPDATE DS_HS_DA_KT SET ngaygio_kiem_tra = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "',Loai_KCB = N'" + txt_ten_loai_kcb.Text.Replace("'", "''") + "' WHERE MA_LK = '" + txt_ma_lk.Text.Replace("'", "''") + "'";
                HamDungChung.ExecuteSqlCommand(connectionString_130, luu_ds);
            }
            catch (Exception ex)
            {
                // A failure anywhere stops the batch from being sent; the record type reached so
                // far and the full XML are logged.
                Thong_bao(loai_xml + " - \r\n  Loại HS = " + LOAIHOSO + "\r\n" + ex.Message + "\r\n" + ex.StackTrace, "Mã lỗi E4061308");
                save_loi_phan_mem("XML_FULL = " + richTextBox_xml_full.Text);
            }
        }

        /// <summary>
        /// Loads the main XML1 fields into the form and marks the record done in Log_loi_XML.
        /// PhanTich_XML awaits it before its checkout branch. All exceptions are handled inside, so
        /// the caller continues even after a failure.
        /// </summary>
        public async Task XML_TO_DATA_BASE()
        {
            try
            {
                // dang_luu_xml is 1 while this runs and is set back to 0 only at the end of the
                // try block.
                dang_luu_xml = 1;
                // All fifteen per-table error counters start from zero for each record.
                so_loi_XML01 = 0;
                so_loi_XML02 = 0;
                so_loi_XML03 = 0;
                so_loi_XML04 = 0;
                so_loi_XML05 = 0;
                so_loi_XML06 = 0;
                so_loi_XML07 = 0;
                so_loi_XML08 = 0;
                so_loi_XML09 = 0;
                so_loi_XML10 = 0;
                so_loi_XML11 = 0;
                so_loi_XML12 = 0;
                so_loi_XML13 = 0;
                so_loi_XML14 = 0;
                so_loi_XML15 = 0;
                TrangThaiKiemTra = "Đang lưu XML01";
                string hoTen = await HamDungChung.LayDuLieu_XML1("HO_TEN");
                // Each single quote in the name becomes four before the name is shown.
                txt_ho_ten.Text = hoTen.Replace("'", "''''");
                txt_ma_the.Text = await HamDungChung.LayDuLieu_XML1("MA_THE_BHYT");
                txt_ma_loai_kcb.Text = await HamDungChung.LayDuLieu_XML1("MA_LOAI_KCB");
                KET_QUA_DTRI = await HamDungChung.LayDuLieu_XML1("KET_QUA_DTRI");
                MA_LOAI_RV = await HamDungChung.LayDuLieu_XML1("MA_LOAI_RV");
                // "1" remains the day count if the lookup throws.
                string so_ngay_dtri = "1";
                try
                {
                    so_ngay_dtri = await HamDungChung.LayDuLieu_XML1("SO_NGAY_DTRI");
                }
                catch { }
                string ma_khoa_rv = await HamDungChung.LayDuLieu_XML1("MA_KHOA");
                // A value without ";" is used as is. A list of department codes is handed to
                // Lay_ma_khoa_rv to reduce it to one.
                if (ma_khoa_rv.IndexOf(";") == -1)
                {
                    txt_ma_khoa_his.Text = ma_khoa_rv;
                }
                else
                {
                    txt_ma_khoa_his.Text = HamDungChung.Lay_ma_khoa_rv(ma_khoa_rv);
                }
                string gioi = await HamDungChung.LayDuLieu_XML1("GIOI_TINH");
                if (gioi == "1")
                {
                    txt_gioi_tinh.Text = "Nam";
                }
                if (gioi == "2")
                {
                    txt_gioi_tinh.Text = "Nữ";
                }
                if (gioi == "3")
                {
                    txt_gioi_tinh.Text = "Chưa xác định";
                }
                // Cleared first so that a payment date from the previous record cannot pass the
                // checks below when NGAY_TTOAN fails to parse.
                txt_ngay_tt.Text = "";
                try
                {
                    string ns = await HamDungChung.LayDuLieu_XML1("NGAY_SINH");
                    // Replaces every run of eight zeros, so a birth date with only a year is
                    // accepted: "198500000000" becomes "198501010000", which shows as "01/01/1985
                    // 00:00".
                    txt_ngay_sinh.Text = DateTime.ParseExact(ns.Replace("00000000", "01010000"), "yyyyMMddHHmm", CultureInfo.InvariantCulture).ToString("dd/MM/yyyy HH:mm");
                }
                catch (Exception ex)
                {
                    // A failed parse keeps the old text and records the error in the log and in
                    // richTextBox_log_loi; the same pattern follows for each date.
                    save_loi_phan_mem(ex.Message + "\r\nNgày sinh [" + txt_ngay_sinh.Text + "] \r\nMã lỗi E4761341: " + txt_ma_lk.Text + "\r\n");
                    richTextBox_log_loi.Text = richTextBox_log_loi.Text + txt_ma_lk.Text + "\r\nNgày sinh [" + txt_ngay_sinh.Text + "]\r\n" + ex.Message;
                }
                try
                {
                    txt_ngay_vv.Text = DateTime.ParseExact(await HamDungChung.LayDuLieu_XML1("NGAY_VAO"), "yyyyMMddHHmm", CultureInfo.InvariantCulture).ToString("dd/MM/yyyy HH:mm");
                }
                catch (Exception ex)
                {
                    save_loi_phan_mem(ex.Message + "\r\nNgày vào [" + txt_ngay_vv.Text + "] \r\n] \r\nMã lỗi E4761342: " + txt_ma_lk.Text + "\r\n");
                    richTextBox_log_loi.Text = richTextBox_log_loi.Text + txt_ma_lk.Text + "\r\nNgày vào [" + txt_ngay_vv.Text + "]\r\n" + ex.Message;
                }
                try
                {
                    txt_ngay_rv.Text = DateTime.ParseExact(await HamDungChung.LayDuLieu_XML1("NGAY_RA"), "yyyyMMddHHmm", CultureInfo.InvariantCulture).ToString("dd/MM/yyyy HH:mm");
                }
                catch (Exception ex)
                {
                    save_loi_phan_mem(ex.Message + "\r\nNgày ra [" + txt_ngay_rv.Text + "] \r\nMã lỗi E4761343: " + txt_ma_lk.Text + "\r\n");
                    richTextBox_log_loi.Text = richTextBox_log_loi.Text + "Mã HS: " + txt_ma_lk.Text + " không có Ngày ra [" + txt_ngay_rv.Text + "]\r\n" + ex.Message;
                    txt_xml_bo_loi.Text = txt_ma_lk.Text;
                    // A record with no valid discharge date has its CHECKOUT row removed from
                    // XML_LIST by MA_LK.
                    string xoa_hs = "DELETE XML_LIST WHERE MA_LK = '" + txt_xml_bo_loi.Text.Replace("'", "''") + "' AND LOAI_HS = 'CHECKOUT'";
                    HamDungChung.ExecuteSqlCommand(connectionString_130, xoa_hs);
                }
                try
                {
                    txt_ngay_tt.Text = DateTime.ParseExact(await HamDungChung.LayDuLieu_XML1("NGAY_TTOAN"), "yyyyMMddHHmm", CultureInfo.InvariantCulture).ToString("dd/MM/yyyy HH:mm");
                }
                catch (Exception ex)
                {
                    save_loi_phan_mem(ex.Message + "\r\nNgày T.Toán [" + txt_ngay_tt.Text + "] \r\nMã lỗi E4761344: " + txt_ma_lk.Text + "\r\n");
                    richTextBox_log_loi.Text = richTextBox_log_loi.Text + txt_ma_lk.Text + "\r\nNgày T.Toán [" + txt_ngay_tt.Text + "]\r\n" + ex.Message;
                }
                // Needs the saved XML1 file for the current record, a payment date and a card
                // number. Both text tests are always evaluated, because they are joined by &
                // rather than &&.
                if (File.Exists("Temp_XML\\" + HamDungChung.DocMaHoSo() + "_XML1.xml") && (txt_ngay_tt.Text != "") & (txt_ma_the.Text != ""))
                {
                    try
                    {
                        string MA_BENH_CHINH = await HamDungChung.LayDuLieu_XML1("MA_BENH_CHINH");
                        // Codes longer than seven characters are logged and cut to seven;
                        // "A00.0;B01" becomes "A00.0;B".
                        if (MA_BENH_CHINH.Length > 7)
                        {
                            save_loi_phan_mem("Mã bệnh chính [" + MA_BENH_CHINH + "] quá dài");
                            MA_BENH_CHINH = MA_BENH_CHINH.Substring(0, 7);
                        }
                        try
                        {
                            // Stores the card number as DOI_TUONG on the XML_LIST row for the
                            // current file name.
                            string doi_tuong = " UPDATE XML_LIST SET DOI_TUONG = N'" + txt_ma_the.Text.Replace("'", "''") + "' WHERE FILE_NAME = '" + lbl_file_name.Text.Replace("'", "''") + "'";
                            HamDungChung.ExecuteSqlCommand(connectionString_130, doi_tuong);
                        }
                        catch (Exception ex)
                        {
                            Thong_bao(ex.Message + "\r\n" + ex.StackTrace, "Mã lỗi E40613:");
                        }
                    }
                    catch (Exception ex)
                    {
                        Thong_bao(ex.Message + "\r\n" + ex.StackTrace, "Mã lỗi E4061317:");
                    }
                    // A complete record sets DONE on the Log_loi_XML rows whose XML is '1' or '0';
                    // the else branch covers only '1'.
                    string code1 = " UPDATE Log_loi_XML SET DONE = '1' WHERE XML IN ('1','0')";
                    HamDungChung.ExecuteSqlCommand(connectionString_130, code1);
                }
                else
                {
                    HamDungChung.ExecuteSqlCommand(connectionString_130, "UPDATE Log_loi_XML SET DONE = '1' WHERE XML = '1' ");
                }
                TrangThaiKiemTra = "Hoàn thành lưu XML01";
                dang_luu_xml = 0;
            }
            catch (Exception ex)
            {
                Thong_bao(ex.Message + "\r\n" + ex.StackTrace, "Mã lỗi E4061309: " + txt_ma_lk.Text);
            }
        }
    }
}
