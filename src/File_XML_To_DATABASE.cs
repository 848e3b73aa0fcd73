/*
 * Loads XML files that another system drops into two folders, one for check-in files and one for
 * check-out files, stores their content in SQL Server tables, and then moves each file to a folder
 * chosen by settings. dem_file drives the work: it reads the connection string, loads the folder
 * paths and flags from CAUHINH through load_setting, and then loops, handing the first XML file of
 * each folder to kiem_tra_checkin or kiem_tra_checkout, which call XML_TO_SQL. The scanners store
 * the chosen file in the shared file_path and file_name fields, and the CHECKIN branch of
 * XML_TO_SQL reads those fields, so a scan must come before each call. Check-out files carry
 * base64 payloads, and LocKyTuLaTrongBase64 rewrites some of them before the content is stored.
 * Progress goes out through the BaoCaoTienDo event, and errors go to Thong_bao or
 * save_loi_phan_mem.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;

/// <summary>
/// One instance keeps the connection string, the folder settings and the file currently being
/// handled between calls, so its methods depend on dem_file having filled that state first.
/// </summary>
public class File_XML_To_DATABASE
{
    /// <summary>
    /// A StringWriter that reports UTF-8 as its encoding, so an XmlWriter writing into it declares
    /// utf-8 instead of the utf-16 that a plain StringWriter reports.
    /// </summary>
    public class Utf8StringWriter : StringWriter
    {
        public override Encoding Encoding => Encoding.UTF8;
    }
    /// <summary>
    /// This is null until dem_file assigns it, so load_setting and XML_TO_SQL need dem_file to have
    /// run before them.
    /// </summary>
    string connectionString_130;
    /// <summary>
    /// Guards against re-entry: XML_TO_SQL calls dem_file after a read failure, and while the outer
    /// run has this flag set, that nested call only reports and returns.
    /// </summary>
    private bool DangChayDemFile = false;
    public File_XML_To_DATABASE() { }
    /// <summary>
    /// Builds a new logger on each call, under the application base directory, and names it after
    /// the runtime type of the instance.
    /// </summary>
    public void save_loi_phan_mem(string log)
    {
        string className = this.GetType().Name;

        var logger = new ObsaVio.SaveLogger(AppDomain.CurrentDomain.BaseDirectory, className);
        logger.SaveLoiPhanMem(log, this, null);
    }

    /// <summary>
    /// Reads every CAUHINH row and assigns the value column to the field whose key matches
    /// ten_cau_hinh. Keys that match nothing are ignored, and a setting with no row keeps its
    /// earlier value. A failure on one row, for example a missing column, is reported with its own
    /// code and the loop goes on; a connection or query failure is reported once.
    /// </summary>
    public void load_setting()
    {
        try
        {
            string sqlstr = "SELECT * FROM CAUHINH";
            using (SqlConnection sqlConnect = new SqlConnection(connectionString_130))
            {
            SqlCommand sqlCmd = new SqlCommand(sqlstr, sqlConnect);
            sqlConnect.Open();
            SqlDataAdapter sqlDA = new SqlDataAdapter(sqlCmd);
            DataTable dataTbl = new DataTable();
            sqlDA.Fill(dataTbl);

            foreach (DataRow dataRow in dataTbl.Rows)
            {
                string key;
                string cau_hinh;
                string position;
                try
                {
                    key = dataRow["ten_cau_hinh"].ToString();
                    cau_hinh = dataRow["cau_hinh"].ToString();
                    position = dataRow["vitri"].ToString();

                    // If a key appears on several rows, the last row read wins, because each match
                    // overwrites the field.
                    if (key == "THU_MUC_CHECKIN_HIS") _thuMucCheckinHIS = cau_hinh;
                    if (key == "THU_MUC_CHECKIN_VAS") _thuMucCheckinVAS = cau_hinh;

                    if (key == "THU_MUC_CHECKOUT_VAS") _thuMucCheckOutVAS = cau_hinh;
                    if (key == "THU_MUC_CHECKOUT_HIS") _thuMucCheckOutHIS = cau_hinh;

                    if (key == "Luon_gui_VAS") Luon_gui_VAS = cau_hinh;
                    if (key == "Gui_HS_qua_WEB_SERVICE") TL_Gui_HS_qua_WEB_SERVICE = cau_hinh;
                }
                catch (Exception ex)
                {
                    Thong_bao(ex.Message, "Mã lỗi E4061302");
                }
            }

            sqlConnect.Close();
            }
        }
        catch (Exception ex)
        {
            Thong_bao(ex.Message, "Mã lỗi E40613015");
        }
    }
    /// <summary>
    /// Later code joins these paths to file names by plain string concatenation, so each configured
    /// folder must end with a path separator.
    /// </summary>
    private string _thuMucCheckinHIS = "";
    private string _thuMucCheckinVAS = "";

    private string _thuMucCheckOutVAS = "";
    private string _thuMucCheckOutHIS = "";

    /// <summary>
    /// A value of "1" in Luon_gui_VAS sends stored check-in files to the VAS folder. Any
    /// TL_Gui_HS_qua_WEB_SERVICE value other than "0", including the empty default, makes check-out
    /// look up accepted check-ins in XML_LIST.
    /// </summary>
    private string Luon_gui_VAS = "";
    private string TL_Gui_HS_qua_WEB_SERVICE = "";

    /// <summary>
    /// dem_file refreshes these counts on each pass before it processes a file.
    /// </summary>
    int so_luong_file_checkin = 0;
    int so_luong_file_checkout = 0;

    /// <summary>
    /// kiem_tra_checkin and kiem_tra_checkout set these fields, and XML_TO_SQL reads them for the
    /// CHECKIN read, its target paths and its error texts.
    /// </summary>
    string file_path = "", file_name = "";


    /// <summary>
    /// Every message is logged with the code in front of it and then shown through ThongBao. A text
    /// holding "Could not find file" or "Timeout expired" is logged unchanged, and one holding both
    /// is logged twice. Any other text first has one English phrase replaced by a Vietnamese
    /// explanation, and the replaced text is also what gets shown.
    /// </summary>
    public void Thong_bao(string noi_dung, string ma)
    {
        int ko_bao_loi = 0;
        if (noi_dung.IndexOf("Could not find file") != -1)
        {
            save_loi_phan_mem(ma + "\r\n XML_TO_VAS: \r\n" + noi_dung);
            ko_bao_loi = 1; ;
        }
        if (noi_dung.IndexOf("Timeout expired") != -1)
        {
            ko_bao_loi = 1;
            save_loi_phan_mem(ma + "\r\n XML_TO_VAS: \r\n" + noi_dung);
        }
        if (ko_bao_loi == 0)
        {
            noi_dung = noi_dung.Replace("Cannot create a file when that file already exists", "Không thể di chuyển file vì đã tồn tại file có tên trong thư mục đến, Hãy kiểm tra lại VAS của bạn.");
            save_loi_phan_mem(ma + "\r\n XML_TO_VAS: \r\n" + noi_dung);
        }

        ObsaVio.HamDungChung.ThongBao(noi_dung, "Gui_HS_Web_Service", ma);

    }

    // Di chuyển file với xử lý lỗi an toàn
    public void DiChuyenFile(string fileNguon, string fileDich, string maLoi)
    {
        // A missing source file does nothing and reports nothing. An exception that escapes the
        // inner handler is reported with the general prefix.
        try
        {
            // File.Move throws if the target already exists, so the target is deleted first. If
            // XoaFile cannot remove it, the move fails and is reported with the move-failure
            // prefix.
            XoaFile(fileDich);
            if (File.Exists(fileNguon))
            {
                try
                {
                    File.Move(fileNguon, fileDich);
                    // After the move, the method sleeps one second and then polls the source up to
                    // five more times at one-second intervals, calling DoEvents each time so a
                    // WinForms host keeps painting. A move therefore blocks for about one to six
                    // seconds.
                    System.Threading.Thread.Sleep(1000);
                    Application.DoEvents();

                    // Wait for file removal
                    int waitTime = 0;
                    while (File.Exists(fileNguon) && waitTime < 5)
                    {
                        System.Threading.Thread.Sleep(1000);
                        Application.DoEvents();
                        waitTime++;
                    }
                }
                catch (Exception ex)
                {
                    Thong_bao("Lỗi khi di chuyển file:\r\nTừ: " + fileNguon + "\r\nĐến: " + fileDich + "\r\n" + ex.Message, "Di chuyển thất bại - " + maLoi);
                }
            }
        }
        catch (Exception ex)
        {
            Thong_bao("Lỗi chung khi xử lý file:\r\n" + ex.Message, "Lỗi - " + maLoi);
        }
    }

    // Xoá file an toàn, không ném lỗi
    public void XoaFile(string duongDanFile)
    {
        // Never throws: a missing file does nothing. After the delete, the method waits 500 ms and
        // polls up to five more times at 500 ms, about three seconds at most. If the file still
        // exists after that, it is logged.
        try
        {
            if (File.Exists(duongDanFile))
            {
                File.Delete(duongDanFile);
                System.Threading.Thread.Sleep(500);
                Application.DoEvents();

                int checkExist = 5;
                while (File.Exists(duongDanFile) && checkExist > 0)
                {
                    System.Threading.Thread.Sleep(500);
                    Application.DoEvents();
                    checkExist--;
                }

                if (File.Exists(duongDanFile))
                {
                    save_loi_phan_mem("Không thể xoá file: " + duongDanFile);
                }
            }
        }
        catch (Exception ex)
        {
            save_loi_phan_mem("Lỗi khi xoá file: " + duongDanFile + "\r\n" + ex.Message);
        }
    }

    // Hàm chính kiểm tra file
    public void dem_file()
    {
        // Each call reloads the connection string and the settings, so changes in CAUHINH take
        // effect on the next run.
        GuiDenMain("Đang thực hiện đếm file XML", "LUU_XML");
        
        if (DangChayDemFile)
        {
            GuiDenMain("Thực hiện đếm file XML đang chạy...", "LUU_XML");
            return;
        }

        DangChayDemFile = true;
        GuiDenMain("Đang thực hiện đếm file XML...", "LUU_XML");
        
        try
        {
            connectionString_130 = ObsaVio.HamDungChung.GetConnectionString();
            load_setting();

            // Starting at int.MaxValue means the first pass can never stop on the no-progress
            // test.
            int soFileTruoc = int.MaxValue;
            while (true)
            {
                // The count is taken before a pass processes anything, so it includes the file
                // that pass is about to handle. With 2 check-in files and 1 check-out file, the
                // passes count 3, then 1, then 0: the first pass stores one file from each folder,
                // the second stores the last check-in file, and the third finds nothing and ends
                // the loop.
                int checkExist = 0;

                if (Directory.Exists(_thuMucCheckinHIS))
                {
                    string[] filesIn = Directory.GetFiles(_thuMucCheckinHIS, "*.xml");
                    so_luong_file_checkin = filesIn.Length;
                    if (so_luong_file_checkin > 0)
                    {
                        checkExist += so_luong_file_checkin;
                        kiem_tra_checkin();
                    }
                }

                if (Directory.Exists(_thuMucCheckOutHIS))
                {
                    string[] filesOut = Directory.GetFiles(_thuMucCheckOutHIS, "*.xml");
                    so_luong_file_checkout = filesOut.Length;
                    if (so_luong_file_checkout > 0)
                    {
                        checkExist += so_luong_file_checkout;
                        kiem_tra_checkout();
                    } 
                }

                if (checkExist == 0)
                {
                    GuiDenMain("Hoàn thành lưu XML còn " + checkExist.ToString() + " file chờ " + DateTime.Now.ToString(), "LUU_XML");
                    break;
                }
                // Each pass handles at most one file per folder. If a file cannot be moved away,
                // the count stays the same, for example 3 followed by 3, and this break stops what
                // would otherwise be an endless loop.
                if (checkExist >= soFileTruoc) break;
                soFileTruoc = checkExist;
            }
        }
        finally
        {
            // The flag is cleared even when an exception escapes. Such an exception still leaves
            // dem_file, and "done" is then not reported.
            DangChayDemFile = false;
        }
        
        GuiDenMain("done", "LUU_XML");
    }



    public void kiem_tra_checkin()
    {
        try
        {
            // This listing only checks that the folder can be read. On failure the method logs and
            // returns before it picks any file.
            string[] files2 = Directory.GetFiles(_thuMucCheckinHIS);
        }
        catch (Exception ex)
        {
            save_loi_phan_mem("Không đọc được thư mục: " + _thuMucCheckinHIS + "\r\n" + ex.Message);
            return;
        }

        try
        {
            string[] dir = Directory.GetFiles(_thuMucCheckinHIS, "*.xml");
            if (dir.Length == 0) return;

            // Takes whichever file GetFiles lists first, because GetFiles does not guarantee any
            // order. The choice is stored in the shared fields that XML_TO_SQL reads.
            file_path = dir[0];
            file_name = Path.GetFileName(file_path);

            // A three-letter extension in a "*.xml" search pattern also matches longer extensions
            // that start with xml, so this check keeps only names that really end in .xml.
            if (file_name.EndsWith(".xml", StringComparison.OrdinalIgnoreCase))
            {
                string destination = Path.Combine(_thuMucCheckinHIS, file_name);
                GuiDenMain("Đang lưu Checkin: " + file_name, "LUU_XML");
                XML_TO_SQL(destination, "CHECKIN");
            }
        }
        catch (Exception ex)
        {
            save_loi_phan_mem("Lỗi khi duyệt file XML: " + ex.Message);
        }
    }


    /// <summary>
    /// Works like kiem_tra_checkin on the check-out folder. An exception from the first listing is
    /// not caught here and leaves through dem_file, whose finally still clears the running flag.
    /// </summary>
    public void kiem_tra_checkout()
    {
        string[] files2 = Directory.GetFiles(_thuMucCheckOutHIS);
        try
        {
            string[] dir = Directory.GetFiles(_thuMucCheckOutHIS, "*.xml");
            if (dir.Length == 0) return;

            file_path = dir[0];
            file_name = Path.GetFileName(file_path);

            if (file_name.EndsWith(".xml", StringComparison.OrdinalIgnoreCase))
            {
                string destination = Path.Combine(_thuMucCheckOutHIS, file_name);
                GuiDenMain("Đang lưu Checkout: " + file_name, "LUU_XML");
                XML_TO_SQL(destination, "CHECKOUT");
            }
        }
        catch (Exception ex)
        {
            // Errors are logged only while file_name is non-empty.
            if (file_name != "")
            {
                save_loi_phan_mem("E4882203: " + ex.Message + "\r\n" + _thuMucCheckOutHIS + file_name + "\r\n");
            }
        }
    }


    /// <summary>
    /// Parses the whole content, selects FILEHOSO elements whose LOAIHOSO child is XML5 or XML13,
    /// and rewrites each one's NOIDUNGFILE payload. The payload is base64-decoded as UTF-8, the
    /// listed texts and non-XML characters are removed, and the result is re-encoded. A node that
    /// fails anywhere in this keeps its original payload. Content that is not well-formed makes
    /// LoadXml throw, and the exception goes to the caller.
    /// </summary>
    public static string LocKyTuLaTrongBase64(string xmlContent)
    {
        XmlDocument doc = new XmlDocument();
        // Keeps the original whitespace, so the returned OuterXml differs from the input only in
        // the rewritten payloads.
        doc.PreserveWhitespace = true;
        doc.LoadXml(xmlContent);

        XmlNodeList nodes = doc.SelectNodes("//FILEHOSO[LOAIHOSO='XML5' or LOAIHOSO='XML13']");

        foreach (XmlNode fileHoSo in nodes)
        {
            XmlNode noiDungNode = fileHoSo.SelectSingleNode("NOIDUNGFILE");
            XmlNode loaiHoSo = fileHoSo.SelectSingleNode("LOAIHOSO");
            if (noiDungNode != null && !string.IsNullOrEmpty(noiDungNode.InnerText))
            {
                try
                {
                    // The XPath predicate needs a matching LOAIHOSO child, so loaiHoSo is always
                    // found here.
                    string xml_loai = loaiHoSo.InnerText;
                    string noiDungBase64 = noiDungNode.InnerText;
                    // 1. Giải mã Base64
                    byte[] bytes = Convert.FromBase64String(noiDungBase64);
                    // Byte sequences that are not valid UTF-8 decode to replacement characters and
                    // are not rejected.
                    string decoded = Encoding.UTF8.GetString(bytes);

                    // 2. Ký tự cần xoá

                    char bad = '\u001C';
                    // Holds the raw separator character plus several literal texts:
                    // character-reference forms and one hex-literal form. The loop below removes
                    // them one at a time, in list order.
                    string[] badList = {
                        bad.ToString(),
                        "&#x1C", "&#x001C;", "0x1C","&#x0;", "&#x1;", "&#x2;", "&#x3;", "&#x4;", "&#x5;", "&#x6;", "&#x7;",
"&#x8;",         "&#xB;", "&#xC;",       "&#xE;","&#xF;"
                    };

                    string noiDungDaXuLy = decoded;

                    // 🔥 Xoá từng ký tự thông qua danh sách
                    foreach (string s in badList)
                    {
                        noiDungDaXuLy = noiDungDaXuLy.Replace(s, "");
                    }

                    // ✅ Xoá thêm ký tự không phải chuẩn XML
                    StringBuilder sb = new StringBuilder(noiDungDaXuLy.Length);
                    foreach (char c in noiDungDaXuLy)
                    {
                        // IsXmlChar also returns false for every surrogate char, so characters
                        // outside the Basic Multilingual Plane are removed along with the control
                        // characters.
                        if (XmlConvert.IsXmlChar(c))
                        {
                            sb.Append(c);
                        }
                    }
                    noiDungDaXuLy = sb.ToString();

                    // 🔁 Kiểm tra lại toàn bộ nếu còn lỗi
                    if (noiDungDaXuLy.Contains("\u001C") ||
                        noiDungDaXuLy.Contains("&#x1C") ||
                        noiDungDaXuLy.Contains("&#x001C;"))
                    {
                        // Removing one entry can join text into an entry that the loop already
                        // handled. For example, "&#x&#x1;1C" becomes "&#x1C" once "&#x1;" is
                        // removed, and that "&#x1C" is only caught by this second pass.
                        noiDungDaXuLy = noiDungDaXuLy.Replace("\u001C", "").Replace("&#x001C;", "").Replace("&#x1C", "");
                    }
                    // ✅ Kiểm tra nếu vẫn còn thì LOG LỖI
                    if (noiDungDaXuLy.Contains("\u001C") ||
                        badList.Any(m => noiDungDaXuLy.Contains(m)))
                    {
                        ObsaVio.HamDungChung.ShowE(  "Chưa sạch", 385,  "LocKyTuLaTrongBase64", "E:\\Project\\ElveDor - Class\\ElveDor\\FIle_XML_To_DATABASE.cs");
                    }

                    // 3. Mã hoá lại
                    string finalXml = new string(noiDungDaXuLy.Where(c => XmlConvert.IsXmlChar(c)).ToArray());
                    byte[] encodedBytes = Encoding.UTF8.GetBytes(finalXml);
                    // Encoding.GetBytes writes no byte-order mark, so the new payload starts
                    // directly with the content.
                    string cleanBase64 = Convert.ToBase64String(encodedBytes);

                    // 4. Gán lại
                    noiDungNode.InnerText = cleanBase64;
                }
                catch
                {
                    // Bỏ qua node lỗi
                }
            }
        }

        string cleanedXml = doc.OuterXml;


        return cleanedXml;
    }

    /// <summary>
    /// Receives a message text and a category. This class sends "LUU_XML" for status lines and
    /// "STEP" for step markers, and it raises the event on the calling thread.
    /// </summary>
    public event Action<string, string> BaoCaoTienDo;
    private void GuiDenMain(string NoiDung, string phanloai)
    {
        BaoCaoTienDo?.Invoke(NoiDung, phanloai); // Nếu ai đó đã lắng nghe event
    }
    /// <summary>
    /// Reads the file and then branches on loai_hs. CHECKIN stores the raw content under the key
    /// from TRANG_THAI_KCB. CHECKOUT stores cleaned content under the key and payment date from the
    /// XML1 payload, and may first write to the HIS database. In both branches the file is then
    /// moved out of its source folder.
    /// </summary>
    public void XML_TO_SQL(string filePath, string loai_hs)
    {
        GuiDenMain("S1", "STEP");
        string fileName = Path.GetFileName(filePath); // Lấy tên file
        string fileContent = "";

        try
        {
            fileContent = File.ReadAllText(filePath, System.Text.Encoding.UTF8);
            // Any file with GIAMDINHHS in its first 100 characters is handled as CHECKOUT,
            // whatever the caller passed in.
            if (fileContent.Substring(0, Math.Min(100, fileContent.Length)).Contains("GIAMDINHHS")) loai_hs = "CHECKOUT";
        }
        catch (Exception ex)
        {
            // An IOException, for example a locked file, keeps the file for a later pass; any
            // other read failure deletes it. The dem_file call returns at once while an outer run
            // holds the guard flag.
            if (!(ex is IOException)) XoaFile(filePath);
            save_loi_phan_mem("E482583:  " + loai_hs + "\r\n" + ex.ToString() + "\r\n" + filePath);
            dem_file();
            return;
        }

        GuiDenMain("S2", "STEP");
        if (loai_hs == "CHECKIN")
        {
            GuiDenMain("S4", "STEP");
            try
            {
                GuiDenMain("S5", "STEP");

                DataSet dataSet = new DataSet();
                GuiDenMain("01", "STEP");
                // Reads the shared file_path field, which kiem_tra_checkin set to the same file as
                // filePath.
                dataSet.ReadXml(file_path); // Đọc file XML
                GuiDenMain("02", "STEP");
                // If the table is missing, this is null and the loop below throws. The outer catch
                // then moves the file to the LOI subfolder.
                DataTable dataTable = dataSet.Tables["TRANG_THAI_KCB"];
                GuiDenMain("03", "STEP");

                string ma_lk = "";
                GuiDenMain("10", "STEP");
                foreach (DataRow row in dataTable.Rows)
                {
                    try
                    {
                        var itemArray = row.ItemArray;
                        // Only the last row's first column survives the loop. With rows "A" and
                        // "B", ma_lk ends as "B".
                        ma_lk = itemArray[0].ToString();
                    }
                    catch (Exception ex)
                    {
                        Thong_bao("\r\n" + ex.Message + "\r\n" + file_name, "E4882204");
                    }
                }
                string strSql = "";

                GuiDenMain("S6", "STEP");
                // A row here means this key already has an accepted check-in that is not listed in
                // DS_HS_LOI. strSql then stays empty: nothing is written, but the file is still
                // moved below.
                string checkSql = "SELECT * FROM XML_LIST WHERE MA_LK= @maLK AND LOAI_HS='CHECKIN' AND maKetQua='200' AND MA_LK NOT IN (SELECT MA_LK FROM DS_HS_LOI)";
                SqlConnection sqlConnect = new SqlConnection(connectionString_130);
                SqlCommand sqlCmd = new SqlCommand(checkSql, sqlConnect);
                sqlCmd.Parameters.Add("@maLK", SqlDbType.NVarChar, -1).Value = ma_lk;
                sqlConnect.Open();

                try
                {
                    SqlDataReader reader = sqlCmd.ExecuteReader();
                    if (!reader.Read())
                    {
                        // One batch replaces the XML_LIST row for this key and type, resets the
                        // key's DS_HS_DA_KT entry, and appends a LOG_GUI_XML row.
                        strSql = "DELETE XML_LIST WHERE MA_LK= @maLK AND LOAI_HS=@loaiHS INSERT INTO XML_LIST (MA_LK,NOIDUNGFILE,FILE_NAME,LOAI_HS) VALUES (@maLK,@noiDung,@fileName,@loaiHS) DELETE DS_HS_DA_KT WHERE MA_LK = @maLK INSERT INTO DS_HS_DA_KT (MA_LK) VALUES (@maLK)  INSERT INTO LOG_GUI_XML (MA_LK,LOAI_HS,FILE_NAME,NGAY_LUU) VALUES (@maLK,@loaiHS,@fileName,@ngayLuu)";
                    }
                }
                catch (Exception ex)
                {
                    // After a failed lookup strSql stays empty, so the write step is skipped.
                    Thong_bao(ex.Message, "Mã lỗi G542002");
                }
                sqlConnect.Close();

                GuiDenMain("S7", "STEP");
                try
                {
                    if (strSql != "")
                    {
                        using (SqlConnection conn = new SqlConnection(connectionString_130))
                        {
                            conn.Open();
                            using (SqlCommand cmd = new SqlCommand(strSql, conn))
                            {
                                cmd.Parameters.Add("@maLK", SqlDbType.NVarChar, -1).Value = ma_lk;
                                cmd.Parameters.Add("@loaiHS", SqlDbType.NVarChar, -1).Value = loai_hs;
                                cmd.Parameters.Add("@noiDung", SqlDbType.NVarChar, -1).Value = fileContent;
                                cmd.Parameters.Add("@fileName", SqlDbType.NVarChar, -1).Value = file_name;
                                // The format yields exactly 14 characters, which matches the
                                // declared size.
                                cmd.Parameters.Add("@ngayLuu", SqlDbType.NVarChar, 14).Value = DateTime.Now.ToString("yyyyMMddHHmmss");

                                cmd.ExecuteNonQuery();
                            }
                        }
                    }

                    // The target is built as folder plus file name, so the configured folders need
                    // trailing separators.
                    if (Luon_gui_VAS == "1")
                    {
                        if (System.IO.File.Exists(_thuMucCheckinVAS + file_name))
                        {
                            XoaFile(_thuMucCheckinVAS + file_name);
                        }
                        if (System.IO.File.Exists(file_path))
                        {
                            DiChuyenFile(file_path, _thuMucCheckinVAS + file_name, "");
                        }
                    }

                    else
                    {
                        if (System.IO.File.Exists(_thuMucCheckinHIS + "CHUA KIEM TRA\\" + file_name))
                        {
                            XoaFile(_thuMucCheckinHIS + "CHUA KIEM TRA\\" + file_name);
                        }
                        if (System.IO.File.Exists(file_path))
                        {
                            DiChuyenFile(file_path, _thuMucCheckinHIS + "CHUA KIEM TRA\\" + file_name, "");
                        }
                    }
                }
                catch (Exception ex)
                {
                    Thong_bao(strSql + "\r\n" + ex.Message + "\r\n" + _thuMucCheckinHIS + "CHUA KIEM TRA\\" + file_name, "E491830");
                }

            }
            catch (Exception ex)
            {
                Thong_bao("\r\n" + ex.Message + "\r\n" + file_name, "E4882205");
                // On a SqlException the file stays in place and is retried on a later run.
                if (!(ex is SqlException)) DiChuyenFile(file_path, _thuMucCheckinHIS + "LOI\\" + file_name, "E4882205"); // không đọc được: ra khỏi thư mục, không lặp mãi
            }

        }
        else if (loai_hs == "CHECKOUT")
        {
            try
            {
                GuiDenMain("S8", "STEP");

                string strMa_Lk = "";
                string strNgayThanhToan = "";
                DataSet dataSetCO = new DataSet();
                dataSetCO.ReadXml(filePath); // Đọc file XML
                DataTable dataTableCO = dataSetCO.Tables["FILEHOSO"];
                foreach (DataRow row in dataTableCO.Rows)
                {
                    try
                    {
                        // The first column names the payload type and the second holds base64
                        // text; a leading "77u/" is cut off before decoding. Only an XML1 payload
                        // is used, and only the first row of its first table supplies the key and
                        // the payment date.
                        string strTenFile = row[0].ToString();
                        string strFileType = row[1].ToString().TrimStart();
                        string noidung = Encoding.UTF8.GetString(Convert.FromBase64String(strFileType.StartsWith("77u/") ? strFileType.Substring(4) : strFileType));
                        if (!string.IsNullOrEmpty(noidung))
                        {
                            DataSet dseFileType = new DataSet();
                            using (var reader = new StringReader(noidung))
                            {
                                dseFileType.ReadXml(reader);
                            }
                            if (dseFileType.Tables.Count > 0)
                            {
                                DataTable t = dseFileType.Tables[0];
                                // tùy XML mà lấy cột nào
                                if (strTenFile == "XML1")
                                {
                                    strMa_Lk = t.Rows[0]["MA_LK"].ToString();
                                    strNgayThanhToan = t.Rows[0]["NGAY_TTOAN"].ToString();
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failing row is logged and skipped. If the XML1 row fails, strMa_Lk and
                        // strNgayThanhToan stay empty.
                        save_loi_phan_mem("E4882202 - " + ex.Message);
                    }
                }
                // "0" checks DS_HS_DA_KT for a non-empty Checkin_BH; any other value checks
                // XML_LIST for an accepted check-in. When nothing matches and Kiem_Tra_XML_Checkin
                // is "1", the key is pushed to the HIS database.
                string strSql = "SELECT * FROM DS_HS_DA_KT WHERE MA_LK = @maLK AND Checkin_BH <>''";
                if (TL_Gui_HS_qua_WEB_SERVICE != "0")
                {
                    strSql = "SELECT * FROM XML_LIST WHERE MA_LK = @maLK AND LOAI_HS = 'CHECKIN' AND maKetQua='200'";
                }
                int check_lk = 0;
                SqlConnection sqlConnect = new SqlConnection(connectionString_130);
                sqlConnect.Open();
                try
                {
                    SqlCommand sqlCmd = new SqlCommand(strSql, sqlConnect);
                    sqlCmd.Parameters.Add("@maLK", SqlDbType.NVarChar, -1).Value = strMa_Lk;
                    SqlDataReader reader = sqlCmd.ExecuteReader();
                    if (!reader.Read())
                    {
                        if (ObsaVio.HamDungChung.LayCauHinh("Kiem_Tra_XML_Checkin") == "1")
                        {
                            check_lk = 1;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Thong_bao(ex.ToString(), "Mã lỗi E407131415");
                }
                sqlConnect.Close();
                if (check_lk == 1)
                {
                    // The statement depends on phien_ban_his: "6.0" inserts a row built from
                    // dangky, and any other value resets the status in checkin_recall. A failure
                    // is only logged, and processing goes on.
                    string sql_tim_checkin = "UPDATE checkin_recall SET trangthai = '0' WHERE makcb = @makcb";
                    if (ObsaVio.HamDungChung.LayCauHinh("phien_ban_his") == "6.0")
                    {
                        sql_tim_checkin = "insert into xml130chocheckin(makcb, ngaycheckin, noicheckin) SELECT makcb, ngaydk, iddoituongkcb FROM dangky WHERE makcb = @makcb";
                    }
                    string connection_his_string = $"Data Source={ObsaVio.HamDungChung.LayCauHinh("SERVER_HIS")};" +
                                                     $"Initial Catalog={ObsaVio.HamDungChung.LayCauHinh("DATA_HIS")};" +
                                                     $"User ID={ObsaVio.HamDungChung.LayCauHinh("USERNAME_HIS")};" +
                                                     $"Password={ObsaVio.HamDungChung.LayCauHinh("PASSWORD_HIS")};";
                    try
                    {
                        using (SqlConnection connHis = new SqlConnection(connection_his_string))
                        {
                            connHis.Open();
                            using (SqlCommand cmdHis = new SqlCommand(sql_tim_checkin, connHis))
                            {
                                cmdHis.Parameters.Add("@makcb", SqlDbType.NVarChar, -1).Value = strMa_Lk;
                                cmdHis.ExecuteNonQuery();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        save_loi_phan_mem("Lỗi DB HIS: " + ex.Message);
                    }
                }

                // Cleaning runs on the whole file before storing. Malformed XML throws here and
                // reaches the outer catch.
                fileContent = LocKyTuLaTrongBase64(fileContent);

                // With no payment date, nothing is stored and the file goes to the NGAY_TT_TRONG
                // subfolder.
                if (!string.IsNullOrEmpty(strNgayThanhToan))
                {
                    
                    string strSql2 = @"
                                    DELETE FROM XML_LIST WHERE MA_LK = @maLK AND LOAI_HS = 'CHECKOUT';

                                    INSERT INTO XML_LIST (MA_LK, NOIDUNGFILE, FILE_NAME, LOAI_HS, NGAY_TT)
                                    VALUES (@maLK, @noiDung, @fileName, 'CHECKOUT', @ngayTT);

                                    INSERT INTO LOG_GUI_XML (MA_LK, LOAI_HS, FILE_NAME, NGAY_LUU)
                                    VALUES (@maLK, 'CHECKOUT', @fileName, @ngayLuu);
                                ";

                    try
                    {
                        using (SqlConnection conn = new SqlConnection(connectionString_130))
                        {
                            conn.Open();
                            using (SqlCommand cmd = new SqlCommand(strSql2, conn))
                            {
                                cmd.Parameters.Add("@maLK", SqlDbType.NVarChar, 50).Value = strMa_Lk;
                                cmd.Parameters.Add("@noiDung", SqlDbType.NVarChar, -1).Value = fileContent;
                                cmd.Parameters.Add("@fileName", SqlDbType.NVarChar, 255).Value = fileName;
                                cmd.Parameters.Add("@ngayTT", SqlDbType.NVarChar, 14).Value = strNgayThanhToan;
                                cmd.Parameters.Add("@ngayLuu", SqlDbType.NVarChar, 14).Value = DateTime.Now.ToString("yyyyMMddHHmmss");

                                cmd.ExecuteNonQuery();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Returning here skips the move and the "S9" step, so the file stays in
                        // place; dem_file's no-progress check then stops its loop.
                        save_loi_phan_mem("Lỗi DB: " + ex.Message);
                        return;
                    }

                    DiChuyenFile(_thuMucCheckOutHIS + fileName, _thuMucCheckOutVAS + fileName, "");
                }



                else
                {
                    DiChuyenFile(_thuMucCheckOutHIS + fileName, _thuMucCheckOutHIS + "NGAY_TT_TRONG\\" + fileName, "");
                }
            }
            catch (Exception ex)
            {
                save_loi_phan_mem("E4882206 - " + ex.Message);
                // Other failures, such as malformed XML or a missing FILEHOSO table, delete the
                // file so it is not processed again. SQL and I/O errors keep it for a retry.
                if (!(ex is SqlException) && !(ex is IOException)) XoaFile(filePath);  // Đóng giải phóng file trước
            }
            GuiDenMain("S9", "STEP");
        }

    }
}
