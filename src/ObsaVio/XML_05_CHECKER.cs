/*
 * Checks one patient record's XML5 file (CHI_TIET_DIEN_BIEN_BENH entries) and stores the results
 * in SQL tables and a temp log. Run builds the file path from the record code, and CHAY_KIEM_TRA
 * calls XML_LOAD. XML_LOAD marks the check as started, then either closes a missing file as OK or
 * loads settings and calls Kiem_tra_XML5. Kiem_tra_XML5 cleans illegal characters, parses the file
 * and tests each entry, adding messages to DS_Loi_XML5 and counting them in So_loi_XML. Progress
 * goes out through BaoCaoTienDo, and when a field holds the 0x1C character, XoaKyTuLaTrongXML5
 * rewrites the file and builds a full bundle.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Data.SqlClient;
using System.Collections.Generic;

namespace ObsaVio
{
    class XML_05_CHECKER
    {
        /// <summary>
        /// Every SQL call in this class opens its own connection from this string.
        /// </summary>
        private readonly string connectionString_130;
        /// <summary>
        /// Raised only by Run, with the message and stack trace of an exception that escaped the
        /// check.
        /// </summary>
        public event Action<string> BaoLoi;
        /// <summary>
        /// DS_Loi_XML5 starts null and grows by concatenation, and THU_MUC_CHECKOUT_HIS is filled
        /// only by load_setting.
        /// </summary>
        private String MA_LK_XML01, className, MA_CSKCB, THU_MUC_CHECKOUT_HIS, DS_Loi_XML5;
        private string MA_HS = "";
        /// <summary>
        /// Each error message is prefixed with a line break and six spaces, so every message sits
        /// on its own indented line.
        /// </summary>
        private string xuong_dong_tab = "\r\n      ";
        private string pathToXML5 = "";
        /// <summary>
        /// Directory of the running assembly, used only to build the file-not-found message in
        /// Doc_XML.
        /// </summary>
        private string Folder_Path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location).ToString();
        /// <summary>
        /// NGAY_RA_str is reset to empty when it is not numeric, which turns off the discharge-date
        /// comparison.
        /// </summary>
        private string MA_LK_XML05 = "", NGAY_RA_str = "";
        /// <summary>
        /// dong_xml holds the line count of the file and drives the countdown progress values.
        /// </summary>
        int So_loi_XML = 0, dong_xml = 0;
        private double NGAY_RA_double = 0.0f;
        private DataTable dtXML5;
        /// <summary>
        /// Stores only the connection string; the file path is not known until Run reads the record
        /// code.
        /// </summary>
        public XML_05_CHECKER(string connect)
        {
            connectionString_130 = connect;
        }

        public void Run()
        {
            try
            {
                // The record code must be read first because the XML5 path is built from it.
                MA_HS = HamDungChung.DocMaHoSo();
                // Relative path, so it resolves against the process working directory.
                pathToXML5 = @"Temp_XML\" + MA_HS + "_XML5.xml";
                CHAY_KIEM_TRA();
            }
            catch (Exception ex)
            {
                // Any exception that reaches here is turned into a BaoLoi message instead of
                // propagating.
                BaoLoi?.Invoke($"Lỗi: {ex.Message}\r\n{ex.StackTrace}");
            }
        }



        /// <summary>
        /// The log line is prefixed with the MA_LK from XML1, which is awaited first; because the
        /// method is async void, callers continue without waiting for the write.
        /// </summary>
        public async void save_loi_phan_mem(string log)
        {
            SaveLogger logger = new SaveLogger(AppDomain.CurrentDomain.BaseDirectory, className);
            logger.SaveLoiPhanMem("MA_LK = " + await HamDungChung.LayDuLieu_XML1("MA_LK") + " - " + log, this, nameof(XML_05_CHECKER));
        }
        public void Thong_bao(String noi_dung, String XML)
        {
            HamDungChung.ThongBao(noi_dung, "XML_05_CHECKER", XML);
        }
        /// <summary>
        /// Reads every CAUHINH row but keeps only the THU_MUC_CHECKOUT_HIS value; each row has its
        /// own try, so a row with a missing column is skipped.
        /// </summary>
        public void load_setting()
        {
            string query = "SELECT * FROM CAUHINH";
            SqlConnection conn130 = new SqlConnection(connectionString_130);
            SqlCommand cmd = new SqlCommand(query, conn130);
            conn130.Open();
            SqlDataAdapter adapter = new SqlDataAdapter(cmd);
            DataTable dt = new DataTable();
            adapter.Fill(dt);

            System.Threading.Thread.Sleep(200);

            foreach (DataRow row in dt.Rows)
            {
                string ten_cau_hinh_Str = "";
                string vituri_Str = "";
                try
                {
                    ten_cau_hinh_Str = row["ten_cau_hinh"].ToString();
                    string cau_hinh_Str = row["cau_hinh"].ToString();
                    vituri_Str = row["vitri"].ToString();
                    if (ten_cau_hinh_Str == "THU_MUC_CHECKOUT_HIS") { THU_MUC_CHECKOUT_HIS = cau_hinh_Str; }

                }
                catch { }
            }
            conn130.Close();
        }

        /// <summary>
        /// Chạy kiểm tra mọi thao tác đưa tới
        /// </summary>
        public void CHAY_KIEM_TRA()
        {
            // className is set only here, so logging through save_loi_phan_mem uses this value
            // only after CHAY_KIEM_TRA has run.
            className = GetType().Name;
            try
            {
                XML_LOAD();
            }
            catch (Exception ex) { save_loi_phan_mem("Lỗi chạy kiểm tra XML5: " + ex.Message + "\r\n" + ex.StackTrace); }
        }
        /// <summary>
        /// A start row is written and the Log_loi_XML row is set to CHECKER before the file is
        /// looked at, so the status reflects the check even if the file is absent.
        /// </summary>
        public void XML_LOAD()
        {
            try
            {
                using (SqlConnection con130 = new SqlConnection(connectionString_130))
                {
                    con130.Open();

                    // TRANG_THAI_KIEM_TRA
                    string insertQuery = @"
                        INSERT INTO TRANG_THAI_KIEM_TRA (XML, Thread, NGAY_BD) 
                        VALUES ('5', 'XML05', @NgayBD);
                        UPDATE Log_loi_XML SET TRANG_THAI = 'CHECKER' WHERE XML = '5';
                    ";

                    using (SqlCommand cmd = new SqlCommand(insertQuery, con130))
                    {
                        // Start time comes from the local clock.
                        cmd.Parameters.AddWithValue("@NgayBD", DateTime.Now);
                        int rows = cmd.ExecuteNonQuery();
                    }
                }
                // A missing XML5 file counts as nothing to check: the row is closed as DONE/OK and
                // Done_XML progress is sent.
                if (File.Exists(pathToXML5))
                {
                    // Settings are loaded first so that THU_MUC_CHECKOUT_HIS is available if
                    // XoaKyTuLaTrongXML5 runs during the check.
                    load_setting();
                    try
                    {
                        // A failure here is only reported; Kiem_tra_XML5 still runs because it
                        // reads and parses the file on its own.
                        NapDuLieuXML5();
                    }
                    catch (Exception ex)
                    {
                        Thong_bao($"{ex.Message}\r\n{ex.StackTrace}", $"Mã lỗi E52111501");
                    }
                    // Kiem_tra_XML5 is async void, so XML_LOAD returns once the first awaited call
                    // is pending, and the check finishes later.
                    Kiem_tra_XML5();
                }
                else { CapNhatTrangThaiXMLDaXuLy(); GuiTienDo("XML5_0", "Done_XML"); }
            }
            catch (Exception ex)
            {
                Thong_bao($"Lỗi tổng: {ex.Message}\r\n{ex.StackTrace}", $"Mã lỗi E461501");

            }
        }
        /// <summary>
        /// Closes the XML5 status row as DONE with LOI = 'OK'; any SQL error is shown through
        /// Thong_bao.
        /// </summary>
        private void CapNhatTrangThaiXMLDaXuLy()
        {
            try
            {
                using (SqlConnection con130 = new SqlConnection(connectionString_130))
                {
                    con130.Open();
                    string updateQuery = "UPDATE Log_loi_XML SET TRANG_THAI = N'DONE', LOI = 'OK' WHERE XML = '5'";
                    using (SqlCommand updateCmd = new SqlCommand(updateQuery, con130))
                    {
                        updateCmd.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            { Thong_bao($"{ex.Message}\r\n{ex.StackTrace}", $"Mã lỗi E4061303:"); }
        }

        /// <summary>
        /// step records the phase reached, so the outer error message shows how far the check got.
        /// </summary>
        public async void Kiem_tra_XML5()
        {
            string step = "0";

            try
            {
                step = "1";
                MA_LK_XML01 = await HamDungChung.LayDuLieu_XML1("MA_LK");
                // A null NGAY_RA becomes empty, which later skips the date comparison.
                NGAY_RA_str = await HamDungChung.LayDuLieu_XML1("NGAY_RA") ?? "";
                // NGAY_RA and THOI_DIEM_DBLS are both yyyyMMddHHmm digit strings, so comparing
                // them as doubles gives chronological order.
                if (!double.TryParse(NGAY_RA_str, out NGAY_RA_double)) { NGAY_RA_str = ""; }


                try
                {
                    var filePath = @"Temp_XML\" + MA_HS + "_XML5.xml";

                    // Tạo logger với đường dẫn BaseDirectory và tên XML05
                    var logger = new SaveLogger(AppDomain.CurrentDomain.BaseDirectory, "XML05");

                    // Gọi hàm đếm số dòng từ XML5
                    dong_xml = logger.DemSoDongXML(filePath);
                }
                catch (Exception ex)
                {
                    save_loi_phan_mem("E55201830 - Lỗi đếm dòng XML5 " + ex.Message + "\r\n" + ex.StackTrace);

                }


                step = "1";
                SqlConnection Connection_130 = new SqlConnection(connectionString_130);
                // LOI is set to 'XML5' while the check is running and is replaced with the result
                // list at the end.
                string sql = " UPDATE Log_loi_XML SET LOI = 'XML5' WHERE XML='5'";
                SqlCommand cmd = new SqlCommand(sql, Connection_130);
                Connection_130.Open();
                try
                {
                    cmd = new SqlCommand(sql, Connection_130);
                    cmd.ExecuteNonQuery();
                }
                catch (Exception ex) { Thong_bao($"{ex.Message}\r\n{ex.StackTrace}", $"Mã lỗi E1D4G:"); }
                Connection_130.Close();
                step = "2";
                int stt = 1;
                string xmlContent = System.IO.File.ReadAllText(pathToXML5, Encoding.UTF8);
                bool foundInvalid = false;

                // Kiểm tra ký tự 0x1C nếu có thì replace
                if (xmlContent.Contains('\u001C') || xmlContent.Contains("&#x1C") || xmlContent.Contains("&#x001C;"))
                {
                    DS_Loi_XML5 += xuong_dong_tab + $"XML 5 chứa ký tự lạ (0x1C)";
                    So_loi_XML++;
                    foundInvalid = true;
                    // Only the raw character is removed here; the reference forms are removed in
                    // the cleanup block below.
                    xmlContent = xmlContent.Replace('\u001C'.ToString(), "");
                }

                // Lọc ký tự không hợp lệ theo XML Standard
                var cleaned = new string(xmlContent.Where(ch => XmlConvert.IsXmlChar(ch)).ToArray());
                if (cleaned.Length != xmlContent.Length)
                {
                    DS_Loi_XML5 += xuong_dong_tab + $"XML 5 chứa ký tự XML không hợp lệ khác ngoài 0x1C";
                    So_loi_XML++;
                    foundInvalid = true;
                }
                // Cleanup runs only when something was found, and repeating the removal does no
                // harm. Deleting the reference text stops the parser from turning it back into an
                // illegal character.
                if (foundInvalid)
                {
                    xmlContent = xmlContent.Replace('\u001C'.ToString(), "");
                    xmlContent = new string(xmlContent.Where(ch => XmlConvert.IsXmlChar(ch)).ToArray());
                    xmlContent = xmlContent.Replace("&#x1C;", "").Replace("&#x001C;", "");
                }

                // Parse XML ngay sau khi xử lý
                XDocument doc = XDocument.Parse(xmlContent);

                // Descendants finds the entries at any depth below the root.
                var listChiTiet = doc.Descendants("CHI_TIET_DIEN_BIEN_BENH");

                // tiến hành check các dong xml
                step = "3";
                foreach (var chiTiet in listChiTiet)
                {

                    try
                    {
                        // A STOP command ends the loop early, but the results gathered so far are
                        // still saved below.
                        if (HamDungChung.LenhDieuKhien.Lenh_XML5 == "STOP") break;
                        // Progress is sent as a negative count of remaining lines: with dong_xml =
                        // 10, the first entry sends "-9", the second "-8".
                        GuiTienDo("-" + (dong_xml - stt).ToString(), "XML5");
                        stt++;
                        // Overwritten on each entry, so after the loop it holds the last entry's
                        // MA_LK, which names the temp log file.
                        MA_LK_XML05 = (string)chiTiet.Element("MA_LK") ?? "";
                        String STT = (string)chiTiet.Element("STT") ?? "";
                        String DIEN_BIEN_LS = (string)chiTiet.Element("DIEN_BIEN_LS") ?? "";
                        String THOI_DIEM_DBLS = (string)chiTiet.Element("THOI_DIEM_DBLS") ?? "";
                        String NGUOI_THUC_HIEN = (string)chiTiet.Element("NGUOI_THUC_HIEN") ?? "";
                        String HOI_CHAN = (string)chiTiet.Element("HOI_CHAN") ?? "";


                        // A MA_LK that differs from XML1 is only sent to the GUI as STOP progress;
                        // it is not counted as an error.
                        if (MA_LK_XML01 != MA_LK_XML05)
                        {
                            GuiTienDo(MA_LK_XML05, "STOP"); // Bắn lên GUI
                        }
                        // When a text form of 0x1C is found in the value, it is counted as an
                        // error and the file on disk is rewritten and bundled, once for each such
                        // entry.
                        if (DIEN_BIEN_LS.IndexOf("&#x1C") != -1 || DIEN_BIEN_LS == "0x1C" || DIEN_BIEN_LS.Contains('\u001C'))
                        {
                            DS_Loi_XML5 += xuong_dong_tab + $"[3] DIEN_BIEN_LS STT: {STT} có chứa ký tự lạ";
                            So_loi_XML++;
                            XoaKyTuLaTrongXML5();
                        }
                        // The limit is on UTF-8 bytes, not characters: 1,400 characters of 3 bytes
                        // each give 4,200 bytes and are flagged. Exactly 4000 bytes is also
                        // flagged.
                        int utf8Length = System.Text.Encoding.UTF8.GetByteCount(HOI_CHAN);
                        if (utf8Length >= 4000)
                        {
                            DS_Loi_XML5 += xuong_dong_tab + $"[23] ({STT})$ HOI_CHAN chứa {utf8Length} ký tự (Số ký tự vượt quá 4000 ký tự, cổng GĐBH từ chối nhận hồ sơ)";
                            So_loi_XML++;
                        }
                        // An absent element also reads as empty because of the ?? fallback above.
                        if (THOI_DIEM_DBLS == "")
                        {
                            DS_Loi_XML5 += xuong_dong_tab + "[7] THOI_DIEM_DBLS trống";
                            So_loi_XML++;
                        }
                        if (NGUOI_THUC_HIEN == "")
                        {
                            // The date is converted even when THOI_DIEM_DBLS is empty.
                            DS_Loi_XML5 += xuong_dong_tab + "[8] NGUOI_THUC_HIEN trống (STT = " + STT + ") ngày: " + HamDungChung.chuyen_doi_ngay(THOI_DIEM_DBLS);
                            So_loi_XML++;
                        }
                        // The comparison runs only when both the entry time and the discharge time
                        // are present.
                        if (THOI_DIEM_DBLS != "" && NGAY_RA_str != "")
                        {
                            // A non-numeric value throws here; the entry's catch reports it and
                            // the remaining checks for that entry are skipped.
                            double THOI_DIEM_DBLS_double = double.Parse(THOI_DIEM_DBLS);
                            if (THOI_DIEM_DBLS_double > NGAY_RA_double)
                            {
                                // ParseExact needs exactly twelve digits in yyyyMMddHHmm form;
                                // anything else throws into the entry's catch.
                                string THOI_DIEM_DBLS_Str =
                                DateTime.ParseExact(THOI_DIEM_DBLS, "yyyyMMddHHmm", System.Globalization.CultureInfo.InvariantCulture)
                                .ToString("dd/MM/yyyy HH:mm");
                                

                                // The discharge time is added to the message as its raw digit
                                // string.
                                DS_Loi_XML5 += xuong_dong_tab + "[7] THOI_DIEM_DBLS "+ THOI_DIEM_DBLS_Str + " lớn hơn ngày ra viện " + NGAY_RA_str;
                                So_loi_XML++;
                            }
                        }
                        GuiTienDo("✅" + dong_xml.ToString(), "XML5");

                    }
                    catch (Exception ex) { Thong_bao($"{ex.Message}\r\n{ex.StackTrace}", $"Mã lỗi E1A004:"); }

                }
                GuiTienDo("✅" + dong_xml.ToString(), "XML5");
                // An empty result becomes "OK" so that the log and the LOI column are never left
                // blank.
                if (string.IsNullOrEmpty(DS_Loi_XML5)) { DS_Loi_XML5 = "OK"; }
                // With no entries, MA_LK_XML05 is still empty, and the file name becomes
                // "_XML5.txt".
                SaveLogger.Save_Log_XML_To_Temp(MA_LK_XML05 + "_XML5.txt", DS_Loi_XML5, So_loi_XML);
                SqlConnection Connection_XML05 = new SqlConnection(connectionString_130);
                // One batch holds two statements: the end time for TRANG_THAI_KIEM_TRA, and the
                // messages, DONE state and error count for Log_loi_XML.
                sql = "UPDATE TRANG_THAI_KIEM_TRA SET NGAY_KT = @NgayKT" +
                    " WHERE XML='5' UPDATE Log_loi_XML SET LOI = @Loi" +
                    ",TRANG_THAI = N'DONE', SO_LOI = @SoLoi" +
                    " WHERE XML='5'";
                cmd = new SqlCommand(sql, Connection_XML05);
                Connection_XML05.Open();
                try
                {
                    cmd = new SqlCommand(sql, Connection_XML05);
                    // The end time is sent as formatted text rather than as a DateTime.
                    cmd.Parameters.AddWithValue("@NgayKT", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                    cmd.Parameters.AddWithValue("@Loi", DS_Loi_XML5);
                    cmd.Parameters.AddWithValue("@SoLoi", So_loi_XML.ToString());
                    cmd.ExecuteNonQuery();
                }
                catch (Exception ex) { Thong_bao($"{ex.Message}\r\n SQL = " + sql, $"Mã lỗi E1L4G:"); }
                Connection_XML05.Close();
            }

            catch (Exception ex) { Thong_bao(MA_LK_XML01 + " - Step = " + step + " - " + $"{ex.Message}\r\n{ex.StackTrace}", $"Mã lỗi E52111502"); }
            // Sent after the try/catch, so the GUI gets Done_XML even when the check failed part
            // way.
            GuiTienDo("XML5_0", "Done_XML");
        }

        /// <summary>
        /// Removes only the raw 0x1C character from the file on disk, saves the result both over
        /// the original and as xml5.xml in the same folder, then builds the full bundle.
        /// </summary>
        public void XoaKyTuLaTrongXML5()
        {
            try
            {
                string text = System.IO.File.ReadAllText(pathToXML5, Encoding.UTF8);

                // Loại bỏ ký tự lạ
                string cleanedText = text.Replace(('\u001C').ToString(), "");

                // Ghi đè lên file XML5
                System.IO.File.WriteAllText(pathToXML5, cleanedText, Encoding.UTF8);

                // Ghi thêm bản xml5.xml đã sửa vào cùng thư mục
                string fixedFilePath = Path.Combine(Path.GetDirectoryName(pathToXML5), "xml5.xml");
                System.IO.File.WriteAllText(fixedFilePath, cleanedText, Encoding.UTF8);

                HamDungChung.ShowE("Đã xoá ký tự lạ khỏi file xml5.xml thành công!");
            }
            catch (Exception ex)
            {
                HamDungChung.ShowE($"Lỗi khi xử lý file: {ex.Message}\r\n{ex.StackTrace}");
            }
            // If XML1 is missing, MA_CSKCB keeps its earlier value, which starts as null.
            if (File.Exists(@"Temp_XML\" + MA_HS + "_XML1.xml"))
            {
                Dictionary<string, string> data = Doc_XML(@"Temp_XML\" + MA_HS + "_XML1.xml");

                MA_CSKCB = data.ContainsKey("MA_CSKCB") ? data["MA_CSKCB"] : "";
            }
            // Gọi sau khi lưu file xml5 đã xử lý
            XML_05_CHECKER.XMLFullCreator.TaoFileXMLFull(@"Temp_XML", THU_MUC_CHECKOUT_HIS + @"//XML_Full_" + MA_LK_XML01 + ".xml", MA_CSKCB);
        }

        /// <summary>
        /// DataSet.ReadXml infers a schema from the file, so the repeated CHI_TIET_DIEN_BIEN_BENH
        /// elements become a table of that name.
        /// </summary>
        private void NapDuLieuXML5()
        {
            // Đọc file XML5
            string xmlText = System.IO.File.ReadAllText(pathToXML5, System.Text.Encoding.UTF8);

            DataSet ds = new DataSet();
            using (System.IO.StringReader sr = new System.IO.StringReader(xmlText))
            {
                ds.ReadXml(sr);
            }

            if (ds.Tables.Contains("CHI_TIET_DIEN_BIEN_BENH"))
            {
                dtXML5 = ds.Tables["CHI_TIET_DIEN_BIEN_BENH"];
            }
            else
            {
                HamDungChung.ShowE("Không tìm thấy bảng CHI_TIET_DIEN_BIEN_BENH trong file XML5.");
            }
        }

        /// <summary>
        /// Progress events carry a value and a kind, such as a countdown string with "XML5", an
        /// MA_LK with "STOP", or "XML5_0" with "Done_XML".
        /// </summary>
        public event Action<string, string> BaoCaoTienDo;
        void GuiTienDo(string dong, string loai)
        {
            BaoCaoTienDo?.Invoke(dong, loai);
        }
        /// <summary>
        /// Builds a flat tag-to-text map of the root's direct children. A repeated tag keeps its
        /// last value, nested text is joined through XElement.Value, and a missing file gives an
        /// empty map.
        /// </summary>
        public Dictionary<string, string> Doc_XML(string path_To_XML)
        {
            var dataDict = new Dictionary<string, string>();
            if (!File.Exists(path_To_XML))
            {
                HamDungChung.ShowE("Không tìm thấy file " + Folder_Path + "\\Temp_XML\\" + path_To_XML + ".xml");
                return dataDict;
            }
            XElement root = XElement.Load(path_To_XML);

            foreach (var element in root.Elements())
            {
                string tag = element.Name.LocalName;
                string value = element.Value.Trim(); // Lấy phần văn bản trong thẻ

                dataDict[tag] = value;
            }

            return dataDict;
        }

        public static void NhanLenh(string lenh)
        {
            switch (lenh)
            {
                case "return":

                    break;
            }
        }
        /// <summary>
        /// Wraps every XML*.xml file in a folder into one GIAMDINHHS document, with each file's
        /// bytes stored as base64 under a single HOSO node.
        /// </summary>
        public class XMLFullCreator
        {
            public static void TaoFileXMLFull(string thuMucXML, string fileOutput, string maCSKCB)
            {
                try
                {
                    // Tạo cấu trúc XML cơ bản
                    XElement root = new XElement("GIAMDINHHS",
                        new XElement("THONGTINDONVI",
                            new XElement("MACSKCB", maCSKCB)
                        ),
                        new XElement("THONGTINHOSO",
                            new XElement("NGAYLAP", DateTime.Now.ToString("yyyyMMdd")),
                            new XElement("SOLUONGHOSO", "1"),
                            new XElement("DANHSACHHOSO",
                                new XElement("HOSO")
                            )
                        ),
                        new XElement("CHUKYDONVI")
                    );

                    // Tìm tất cả file bắt đầu bằng "XML" và có đuôi ".xml"
                    string[] files = Directory.GetFiles(thuMucXML, "XML*.xml");

                    // The chain cannot return null here because the elements were just created
                    // above.
                    XElement hoso = root.Element("THONGTINHOSO")
                                        ?.Element("DANHSACHHOSO")
                                        ?.Element("HOSO");

                    foreach (string file in files)
                    {
                        // The file name is upper-cased as the record type, so xml5.xml becomes
                        // XML5.
                        string tenLoai = Path.GetFileNameWithoutExtension(file); // VD: XML1
                        // Raw file bytes are encoded, so each file's own encoding and declaration
                        // are kept inside the bundle.
                        string base64 = Convert.ToBase64String(File.ReadAllBytes(file));

                        hoso.Add(
                            new XElement("FILEHOSO",
                                new XElement("LOAIHOSO", tenLoai.ToUpper()),
                                new XElement("NOIDUNGFILE", base64)
                            )
                        );
                    }

                    // Lưu file XML ra ổ đĩa
                    XDocument doc = new XDocument(new XDeclaration("1.0", "utf-8", null), root);
                    // Overwrites any existing bundle at that path; errors are written only to the
                    // console.
                    doc.Save(fileOutput, SaveOptions.None);

                    Console.WriteLine("Đã tạo file XML đầy đủ tại: " + fileOutput);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Lỗi khi tạo file XML full: " + ex.Message + "\r\n" + ex.StackTrace);
                }
            }
        }
    }
}
