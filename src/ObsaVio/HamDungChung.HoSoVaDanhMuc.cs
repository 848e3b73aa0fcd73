/*
 * Shared static helpers for record checking: reading the connection string from config.sys,
 * reading settings from CAUHINH, running SQL with deadlock retry and file logging, reading the
 * current record's temporary XML tables, signing and packaging XML, catalogue lookups in XML files
 * and SQL tables, code-to-text maps and number or date normalisers. Database helpers open a fresh
 * connection per call from GetConnectionString, so config.sys is read again each time. The
 * record-file helpers depend on DocMaHoSo, which gives the current record code from
 * Temp_XML\MaHoSo.txt. Failures reach the user through ShowE message boxes or the GuiThongBao
 * event, and are logged under ERROR\<yyyyMMdd>\<sender>.
 */
namespace ObsaVio
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Security.Cryptography;
    using System.Security.Cryptography.X509Certificates;
    using System.Security.Cryptography.Xml;
    using System.Text;
    using System.Text.Json;
    using System.Threading.Tasks;
    using System.Windows.Forms;
    using System.Xml;
    using System.Xml.Linq;
    using System.Xml.Serialization;
    using Newtonsoft.Json;
    using LoadConfig;
    using System.Data.SqlClient;
    using System.Net.NetworkInformation;
    using System.Management;
    using System.Threading;
    using Microsoft.VisualBasic.FileIO;
    using System.Media;
    using Microsoft.VisualBasic.Logging;
    using Microsoft.VisualBasic.Devices;
using ElveDor;

    public partial class HamDungChung
    {
        /// <summary>
        /// Set only as a side effect of GetConnectStringHIS, when CAUHINH has a phien_ban_HIS row.
        /// XuatLaiXML_V6 therefore calls that method first and only then reads the field.
        /// </summary>
        public static string ver_his;
        /// <summary>
        /// Filled on the first GetMaBenhPL2 call and reused for the life of the process, so edits
        /// to MaBenhPL2.xml take effect only after a restart.
        /// </summary>
        private static Dictionary<string, string> _maBenhPL2Cache;
        /// <summary>
        /// The Caller* parameters are filled automatically at each call site, so callers pass only
        /// the message and the caption names the calling member and line, for example "Lỗi tại dòng
        /// 42 trong hàm LayDuLieu_XML0".
        /// </summary>
        public static void ShowE(string message,[CallerLineNumber] int lineNumber = 0,[CallerMemberName] string memberName = "",[CallerFilePath] string filePath = "")
        {
            string thongTin = $"Lỗi tại dòng {lineNumber} trong hàm {memberName}";
            MessageBox.Show(message, thongTin, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        /// <summary>
        /// Raised with (text, kind). The kinds raised here are "ThongBao", from ThongBao, and
        /// "STOP", from the SQL runners and LayDuLieu_XML1_New. With no subscriber the ?. call does
        /// nothing, and the text survives only in whatever log the caller also wrote.
        /// </summary>
        public static event Action<string, string> GuiThongBao;
        /// <summary>
        /// Sends the message to any subscriber first, then appends the code and text to a log named
        /// after NoiGui. The same NoiGui is passed as both the logger's folder name and its sender.
        /// </summary>
        public static void ThongBao(string noi_dung, string NoiGui, string MaLoi)
        {
            GuiVeMain("Nơi gủi: " + NoiGui + " - Mã lỗi: " + MaLoi + " \r\n " + noi_dung, "ThongBao");
            SaveLogger saveLogger = new SaveLogger(AppDomain.CurrentDomain.BaseDirectory, NoiGui);
            saveLogger.SaveLoiPhanMem(MaLoi + " \r\n " + noi_dung, NoiGui, NoiGui);
        }
        private static void GuiVeMain(string NoiDung, string PhanLoai)
        {
            GuiThongBao?.Invoke(NoiDung, PhanLoai);
        }
        public class VersionData
        {
            public int Id { get; set; }
            public string TenPhanMem { get; set; }
            public string PhienBan { get; set; }
        }
        /// <summary>
        /// Asks the update service, whose base address comes from app settings, about this program
        /// name with the name escaped. It returns data only when the JSON has success = true and
        /// all three fields. A network error, an unparsable body, a missing property or success =
        /// false all end in null, so a null result does not say which of these happened.
        /// </summary>
        public static VersionData CheckVer(string tenPhanMem)
        {
            try
            {
                using (HttpClient client = new HttpClient())
                {
                    // Encode giá trị tham số để tránh lỗi URL
                    string url = System.Configuration.ConfigurationManager.AppSettings["updates.example"] + $"API/CheckVer.php?TenPhanMem={Uri.EscapeDataString(tenPhanMem)}";
                    // .Result blocks the calling thread until the response arrives; called from a
                    // form, the window stays unresponsive for that long.
                    string resp = client.GetStringAsync(url).Result;

                    using (var doc = JsonDocument.Parse(resp))
                    {
                        var root = doc.RootElement;
                        // GetProperty throws KeyNotFoundException when "success" is absent; the
                        // empty catch turns that into a null result as well.
                        bool success = root.GetProperty("success").GetBoolean();
                        if (success)
                        {
                            return new VersionData
                            {
                                Id = root.GetProperty("id").GetInt32(),
                                TenPhanMem = root.GetProperty("TenPhanMem").GetString(),
                                PhienBan = root.GetProperty("PhienBan").GetString()
                            };
                        }
                    } // using var doc
                }     // using client
            }
            catch
            {
            }
            return null; // Lỗi hoặc không có phần mềm
        }

        /// <summary>
        /// Ham lay cau hinh
        /// </summary>
        /// <param name="tenCauHinh"></param>
        /// <returns></returns>
        public static string LayCauHinh(string tenCauHinh)
        {
            // Stays null when no row matches or the value is NULL, so callers can tell an unset
            // setting from an empty one. There is no catch, so connection and query errors
            // propagate to the caller.
            string cauHinh = null;

            // With duplicate names, TOP 1 without ORDER BY returns whichever matching row the
            // server reads first.
            string query = "SELECT TOP 1 cau_hinh FROM CAUHINH WHERE ten_cau_hinh = @ten_cau_hinh";

            using (SqlConnection connection = new SqlConnection(GetConnectionString()))
            {
                using (SqlCommand command = new SqlCommand(query, connection))
                {
                    command.Parameters.AddWithValue("@ten_cau_hinh", tenCauHinh);

                    connection.Open();
                    var result = command.ExecuteScalar();

                    if (result != null && result != DBNull.Value)
                    {
                        cauHinh = result.ToString();
                    }
                }
            }

            return cauHinh;
        }
        #region Ham ky XML

        /// <summary>
        /// Ký trực tiếp XML và thêm chữ ký vào phần tử CHUKYDONVI.
        /// </summary>
        /// <param name="xmlDoc">Tài liệu XML cần ký.</param>
        /// <param name="serialToken">Số serial của Token.</param>
        public static void KyXMLVaoCHUKYDONVI(XmlDocument xmlDoc, string serialToken)
        {
            // Signs the whole document as an enveloped XML-DSig signature with the certificate
            // whose serial matches, then places the Signature element inside CHUKYDONVI. The steps
            // must stay in this order: build the reference, KeyInfo and Object, compute, and only
            // then clear and fill CHUKYDONVI.
            try
            {
                // 1. Lấy node CHUKYDONVI hoặc tạo node mới
                XmlElement chukydonvi = xmlDoc.GetElementsByTagName("CHUKYDONVI").Item(0) as XmlElement;
                // A CHUKYDONVI element added here exists before signing, so it is part of the
                // signed content, empty at that moment.
                if (chukydonvi == null)
                {
                    chukydonvi = xmlDoc.CreateElement("CHUKYDONVI");
                    xmlDoc.DocumentElement.AppendChild(chukydonvi);
                }

                // 2. Lấy chứng thư số
                X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
                // Only the current user's personal store is searched. The serial is compared
                // case-insensitively, so "0a1b" and "0A1B" select the same certificate.
                store.Open(OpenFlags.ReadOnly);

                // The first certificate with that serial wins. A missing one raises the exception
                // below, which the catch turns into a ShowE message.
                X509Certificate2 cert = store.Certificates
                    .OfType<X509Certificate2>()
                    .FirstOrDefault(c => c.SerialNumber.Equals(serialToken, StringComparison.OrdinalIgnoreCase));

                if (cert == null)
                    throw new Exception("Không tìm thấy chứng thư số với serial: " + serialToken);

                // For a certificate without an RSA private key this is null. The missing key then
                // fails at ComputeSignature and lands in the catch.
                RSA privateKey = cert.GetRSAPrivateKey();

                SignedXml signedXml = new SignedXml(xmlDoc);
                signedXml.SigningKey = privateKey;

                Reference reference = new Reference();
                // An empty Uri references the whole document. The enveloped transform leaves the
                // Signature element out of the digest, which is what lets it be placed inside that
                // same document afterwards.
                reference.Uri = "";
                reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());
                // The digest over the referenced content is SHA-256.
                reference.DigestMethod = "http://www.w3.org/2001/04/xmlenc#sha256";
                signedXml.AddReference(reference);

                // 4. Chuẩn bị KeyInfo
                KeyInfo keyInfo = new KeyInfo();
                // KeyInfo carries the certificate and its subject name, so a verifier can take the
                // public key from the signature itself.
                KeyInfoX509Data keyInfoData = new KeyInfoX509Data(cert);
                keyInfoData.AddSubjectName(cert.Subject);
                keyInfo.AddClause(keyInfoData);
                signedXml.KeyInfo = keyInfo;

                // 5. Tạo DataObject chứa SignatureProperties
                System.Security.Cryptography.Xml.DataObject dataObject = new System.Security.Cryptography.Xml.DataObject();
                XmlDocument tempDoc = new XmlDocument();
                // Built in a scratch document with no namespace. Only the wrapper's children go
                // into Data below, so the output Object holds the SignatureProperty element
                // directly, without a SignatureProperties wrapper.
                XmlElement signaturePropertiesElem = tempDoc.CreateElement("SignatureProperties", "");
                XmlElement signaturePropertyElem = tempDoc.CreateElement("SignatureProperty", "");
                signaturePropertyElem.SetAttribute("Id", "SignatureProperty-" + Guid.NewGuid().ToString("N"));
                // GetAttribute returns "" when CHUKYDONVI has no Id, in which case Target is just
                // "#".
                signaturePropertyElem.SetAttribute("Target", "#" + chukydonvi.GetAttribute("Id"));

                XmlElement signingTimeElem = tempDoc.CreateElement("SigningTime", "");
                // The signing time is UTC, written in the yyyy-MM-ddTHH:mm:ss pattern with a
                // literal Z.
                signingTimeElem.InnerText = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ");
                signaturePropertyElem.AppendChild(signingTimeElem);

                signaturePropertiesElem.AppendChild(signaturePropertyElem);
                // Data takes the node list of the wrapper's children, which here is the single
                // SignatureProperty element.
                dataObject.Data = signaturePropertiesElem.ChildNodes;
                // New GUIDs on every call, so signing the same document twice gives different
                // Object and property ids.
                dataObject.Id = "Object-CHUKYDONVI-" + Guid.NewGuid().ToString("N");
                signedXml.AddObject(dataObject);

                // 6. Tính toán chữ ký
                signedXml.ComputeSignature();
                XmlElement signatureElement = signedXml.GetXml();

                // 7. Gắn chữ ký vào node CHUKYDONVI
                chukydonvi.RemoveAll();
                // The RemoveAll just before this line clears CHUKYDONVI's children and its
                // attributes, Id included. A previous signature is therefore replaced, not
                // stacked, and then the signature is imported into xmlDoc before it is appended.
                chukydonvi.AppendChild(xmlDoc.ImportNode(signatureElement, true));
            }
            catch (Exception ex)
            {
                // Errors are only shown. The caller gets no return value or exception and may
                // continue with a document that is unsigned or holds an empty CHUKYDONVI.
                ShowE("⚠️ Lỗi ký CHUKYDONVI: " + ex.Message);
            }
        }
        /// <summary>
        /// Same steps and output as KyXMLVaoCHUKYDONVI. The key actually given to SignedXml is
        /// again the one from cert.GetRSAPrivateKey.
        /// </summary>
        public static void KyXMLVaoCHUKYDONVI2(XmlDocument xmlDoc, string serialToken, string pinToken)
        {
            try
            {
                //1. Lấy node CHUKYDONVI hoặc tạo node mới
                XmlElement chukydonvi = xmlDoc.GetElementsByTagName("CHUKYDONVI").Item(0) as XmlElement;
                if (chukydonvi == null)
                {
                    chukydonvi = xmlDoc.CreateElement("CHUKYDONVI");
                    xmlDoc.DocumentElement.AppendChild(chukydonvi);
                }

                // 2. Lấy chứng thư số
                X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
                // The store is opened ReadWrite here, where the first version uses ReadOnly; the
                // certificate lookup by serial is unchanged.
                store.Open(OpenFlags.ReadWrite);

                X509Certificate2 cert = store.Certificates
                    .OfType<X509Certificate2>()
                    .FirstOrDefault(c => c.SerialNumber.Equals(serialToken, StringComparison.OrdinalIgnoreCase));

                if (cert == null)
                    throw new Exception("Không tìm thấy chứng thư số với serial: " + serialToken);

                RSACryptoServiceProvider rsa = (RSACryptoServiceProvider)cert.PrivateKey;
                rsa = new RSACryptoServiceProvider();
                //3. Tạo SignedXml
                SignedXml signedXml = new SignedXml(xmlDoc);
                // SigningKey comes from GetRSAPrivateKey; the rsa local above does not feed into
                // the signature.
                signedXml.SigningKey = cert.GetRSAPrivateKey();
                //4. Tham chiếu đến node gốc
                Reference reference = new Reference();
                reference.Uri = "";
                reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());
                reference.DigestMethod = "http://www.w3.org/2001/04/xmlenc#sha256";
                signedXml.AddReference(reference);
                //5. Chuẩn bị KeyInfo
                KeyInfo keyInfo = new KeyInfo();
                KeyInfoX509Data keyInfoData = new KeyInfoX509Data(cert);
                keyInfoData.AddSubjectName(cert.Subject);
                keyInfo.AddClause(keyInfoData);
                signedXml.KeyInfo = keyInfo;
                // 5. Tạo DataObject chứa SignatureProperties
                System.Security.Cryptography.Xml.DataObject dataObject = new System.Security.Cryptography.Xml.DataObject();
                XmlDocument tempDoc = new XmlDocument();
                XmlElement signaturePropertiesElem = tempDoc.CreateElement("SignatureProperties", "");
                XmlElement signaturePropertyElem = tempDoc.CreateElement("SignatureProperty", "");
                signaturePropertyElem.SetAttribute("Id", "SignatureProperty-" + Guid.NewGuid().ToString("N"));
                signaturePropertyElem.SetAttribute("Target", "#" + chukydonvi.GetAttribute("Id"));

                XmlElement signingTimeElem = tempDoc.CreateElement("SigningTime", "");
                signingTimeElem.InnerText = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ");
                signaturePropertyElem.AppendChild(signingTimeElem);

                signaturePropertiesElem.AppendChild(signaturePropertyElem);
                dataObject.Data = signaturePropertiesElem.ChildNodes;
                dataObject.Id = "Object-CHUKYDONVI-" + Guid.NewGuid().ToString("N");
                signedXml.AddObject(dataObject);
                //6. Tính toán chữ ký
                signedXml.ComputeSignature();
                // 7. Gắn chữ ký vào node CHUKYDONVI
                XmlElement signatureElement = signedXml.GetXml();
                chukydonvi.RemoveAll();
                chukydonvi.AppendChild(xmlDoc.ImportNode(signatureElement, true));
            }
            catch (Exception ex)
            {
                ShowE("⚠️ Lỗi ký CHUKYDONVI: " + ex.Message);
            }
        }
        #endregion

        /// <summary>
        /// The dictionary is rebuilt on every call. The key is the group number as text: "4" gives
        /// "Thuốc", while "5", "9" or " 4" give "Không tồn tại". A null stt makes ContainsKey throw
        /// ArgumentNullException.
        /// </summary>
        public static string GetTenNhomBySTT(string stt)
        {
            Dictionary<string, string> danhSachNhom = new Dictionary<string, string>
            {
                { "1", "Xét nghiệm" },
                { "2", "Chẩn đoán hình ảnh" },
                { "3", "Thăm dò chức năng" },
                { "4", "Thuốc" },  
                { "7", "Máu" }, 
                { "8", "Phẫu thuật" }, 
                { "10", "Vật tư y tế" }, 
                { "12", "Vận chuyển" }, 
                { "13", "Khám bệnh" }, 
                { "14", "Ngày giường bệnh ban ngày" }, 
                { "15", "Ngày giường bệnh điều trị nội trú" }, 
                { "16", "Ngày giường lưu" }, 
                { "17", "Chế phẩm máu" }, 
                { "18", "Thủ thuật" },
            };

            return danhSachNhom.ContainsKey(stt) ? danhSachNhom[stt] : "Không tồn tại";
        }
        /// <summary>
        /// Returns the last ';'-separated piece. count equals words.Length - 1, so the loop visits
        /// every index and keeps the final one: "K01;K02;K03" gives "K03", "K01" gives "K01", and
        /// "K01;" gives "". A null argument throws in the foreach.
        /// </summary>
        public static string Lay_ma_khoa_rv(string ma_khoa)
        {
            char ch = ';';//character that you are trying to count
            int count = 0;
            string ma_khoa_rv = "";
            foreach (var chr in ma_khoa)
            {
                if (chr == ch)
                {
                    count++;
                }
            }
            string[] words = ma_khoa.Split(';');
            int i = 0;
            while (i <= count)
            {
                try
                {
                    ma_khoa_rv = words[i];
                }
                catch (Exception)
                {
                }
                i++;
            }
            return ma_khoa_rv;
        }
        /// <summary>
        /// Lưu data manager vào file csv
        /// </summary>
        /// <param name="dv"></param>
        /// <param name="filePath"></param>
        public static void SaveDataViewToCsv(DataView dv, string filePath)
        {
            // The error folder is relative to the current directory, for example
            // ERROR\<yyyyMMdd>\HAM_TEST. It is created on every call, even when no error follows.
            string Ngayhientai = DateTime.Now.ToString("yyyyMMdd");
            string DuongdanError = Path.Combine("ERROR", Ngayhientai, "HAM_TEST");
            if (!Directory.Exists(DuongdanError)) Directory.CreateDirectory(DuongdanError);
            string TenFileLuu_txt = "SQL_" + DateTime.Now.ToString("HHmmssfff") + ".txt";
            try
            {
                // A null view is not thrown to the caller; the general catch writes its message to
                // the error log.
                if (dv == null || dv.Table == null)
                    throw new ArgumentNullException("DataView hoặc DataTable bị null.");

                // append is false, so an existing file is overwritten. StreamWriter with
                // Encoding.UTF8 writes a byte-order mark first.
                using (StreamWriter sw = new StreamWriter(filePath, false, Encoding.UTF8))
                {
                    // Ghi tiêu đề
                    for (int i = 0; i < dv.Table.Columns.Count; i++)
                    {
                        // Header names are written bare, while data cells are always quoted with
                        // inner quotes doubled: He said "hi" becomes "He said ""hi""". DBNull
                        // cells become "".
                        sw.Write(dv.Table.Columns[i].ColumnName);
                        if (i < dv.Table.Columns.Count - 1)
                            sw.Write(",");
                    }
                    sw.WriteLine();

                    // Ghi dữ liệu
                    foreach (DataRowView row in dv)
                    {
                        for (int i = 0; i < dv.Table.Columns.Count; i++)
                        {
                            string cell = row.Row[i]?.ToString().Replace("\"", "\"\"");
                            sw.Write($"\"{cell}\"");
                            if (i < dv.Table.Columns.Count - 1)
                                sw.Write(",");
                        }
                        sw.WriteLine();
                    }
                }
            }
            catch (IOException ex)
            {
                // All three catches write the same text to the same time-stamped file, so the log
                // does not show which kind of error occurred.
                SaveLogger.SaveStringToTXT(DuongdanError, TenFileLuu_txt, "Lỗi IO khi lưu CSV: " + ex.Message);
            }
            catch (KeyNotFoundException ex)
            {
                SaveLogger.SaveStringToTXT(DuongdanError, TenFileLuu_txt, "Lỗi IO khi lưu CSV: " + ex.Message);
            }
            catch (Exception ex)
            {
                SaveLogger.SaveStringToTXT(DuongdanError, TenFileLuu_txt, "Lỗi IO khi lưu CSV: " + ex.Message);
            }
        }
        /// <summary>
        /// Hamf lay ngày trong tuần
        /// </summary>
        /// <param name="ngaythangnam"></param>
        /// <returns></returns>
        public static string Lay_thu_trong_tuan(string ngaythangnam)
        {
            // Reads fixed positions: characters 0-3 are the year, 4-5 the month and 6-7 the day.
            // Longer input such as yyyyMMddHHmm works, because everything after position 8 is
            // ignored. Input shorter than 8 characters, non-digits or an impossible date throw to
            // the caller.
            int year = int.Parse(ngaythangnam.Substring(0, 4));
            int month = int.Parse(ngaythangnam.Substring(4, 2));
            int day = int.Parse(ngaythangnam.Substring(6, 2));
            DateTime date = new DateTime(year, month, day);
            switch (date.DayOfWeek)
            {
                case DayOfWeek.Monday:
                    return "T2";

                case DayOfWeek.Tuesday:
                    return "T3";

                case DayOfWeek.Wednesday:
                    return "T4";

                case DayOfWeek.Thursday:
                    return "T5";

                case DayOfWeek.Friday:
                    return "T6";

                case DayOfWeek.Saturday:
                    return "T7";

                case DayOfWeek.Sunday:
                    return "CN";
                default:
                    return "";
            }
        }
        /// <summary>
        /// Ham ket noi his
        /// </summary>
        /// <returns></returns>
        public static string GetConnectStringHIS()
        {
            // Filled from CAUHINH rows by exact name. A name with no row stays "", giving
            // fragments such as "Data Source=;" in the result.
            string sever = "";
            string user = "";
            string pass = "";
            string data = "";
            string mystrSQLCONNECT = GetConnectionString();
            try
            {
                string query = "SELECT * FROM CAUHINH ";
                using (SqlConnection conn = new SqlConnection(mystrSQLCONNECT))
                {
                    SqlCommand cmd = new SqlCommand(query, conn);
                    conn.Open();
                    using (SqlDataAdapter da = new SqlDataAdapter(cmd))
                    {
                        DataTable dt = new DataTable();
                        da.Fill(dt);
                        // Every call spends an extra 200 ms here after the fill.
                        Thread.Sleep(200);
                        foreach (DataRow dr in dt.Rows)
                            try
                            {
                                if (dr["ten_cau_hinh"].ToString() == "SERVER_HIS")
                                {
                                    sever = dr["cau_hinh"].ToString();
                                }
                                else if (dr["ten_cau_hinh"].ToString() == "USERNAME_HIS")
                                {
                                    user = dr["cau_hinh"].ToString();
                                }
                                else if (dr["ten_cau_hinh"].ToString() == "PASSWORD_HIS")
                                {
                                    pass = dr["cau_hinh"].ToString();
                                }
                                else if (dr["ten_cau_hinh"].ToString() == "DATA_HIS")
                                {
                                    data = dr["cau_hinh"].ToString();
                                }
                                else if (dr["ten_cau_hinh"].ToString() == "phien_ban_HIS")
                                {
                                    // Side effect: the HIS version is stored in the static field
                                    // for XuatLaiXML_V6.
                                    ver_his = dr["cau_hinh"].ToString();
                                }
                            }
                            catch (Exception)
                            {
                            }
                    }
                }
                string mystrSQLCONNECTHIS = "Data Source=" + sever + ";Initial Catalog=" + data + ";User ID=" + user + ";Password=" + pass + ";";
                return mystrSQLCONNECTHIS;
            }
            catch (Exception)
            {
                // Any failure yields null, including an unreadable config.sys, which leaves
                // mystrSQLCONNECT null so Open throws.
                return null;
            }
        }
        /// <summary>
        /// Hàm xuất lại XML cho version 6.0
        /// </summary>
        /// <param name="file"></param>
        public static void XuatLaiXML_V6(string file)
        {
            // Called for two results: the HIS connection string and, as a side effect, ver_his,
            // which is tested next.
            var mystrSQLCONNECTHIS = HamDungChung.GetConnectStringHIS();
            // Only the exact text "6.0" does anything; any other value, null included, makes the
            // method do nothing.
            if (ver_his == "6.0")
            {
                string makcb = "";
                //Lấy mã khám chữa bệnh bên 4750
                string query1 = "SELECT MA_LK FROM XML_LIST WHERE FILE_NAME = @FileName";
                // MA_LK for this file name is looked up in the program's own database; the HIS
                // update follows only when a value is found.
                using (SqlConnection connection1 = new SqlConnection(GetConnectionString()))
                {
                    using (SqlCommand command = new SqlCommand(query1, connection1))
                    {
                        // Sử dụng tham số để tránh lỗi SQL Injection
                        command.Parameters.AddWithValue("@FileName", file);

                        connection1.Open();

                        // Sử dụng ExecuteScalar để lấy giá trị trực tiếp
                        object result = command.ExecuteScalar();
                        connection1.Close();
                        // Kiểm tra nếu có giá trị trả về
                        if (result != null && result != DBNull.Value)
                        {
                            makcb = result.ToString(); // Gán giá trị mã hồ sơ
                        }
                    }
                }

                //Tìm mã hồ sơ trong data his và xuất lại xml
                if (makcb != "")
                {
                    // Single quotes are doubled because makcb is spliced into SQL text, not passed
                    // as a parameter.
                    string makcbSql = makcb.Replace("'", "''");
                    string sql_11 = $"UPDATE thanhtoanrv SET ngayxuatxml = null WHERE makcb= '{makcbSql}' ";
                    // A file name containing "CHECKIN" (case-sensitive) queues a check-in row
                    // instead of clearing ngayxuatxml.
                    if (file.IndexOf("CHECKIN") != -1)
                    {
                        sql_11 = $"insert into xml130chocheckin(makcb, ngaycheckin, noicheckin) SELECT makcb, ngaydk, iddoituongkcb FROM dangky WHERE makcb = '{makcbSql}'";
                    }
                    // The bool result is ignored; a failed statement is known only from the
                    // ERROR\<yyyyMMdd>\HamDungChung log and the "STOP" event.
                    HamDungChung.ExecuteSqlCommand(mystrSQLCONNECTHIS, sql_11, "HamDungChung");
                }
            }
        }
        /// <summary>
        /// Hàm lọc tên dịch vụ từ mã DV trong thông tư 2010
        /// </summary>
        /// <param name="maDv"></param>
        /// <returns></returns>
        public static string LayTenDichVu2010(string maDv)
        {
            // DM_2010.xml is loaded from the current directory on every call. The first CHI_TIET
            // whose MA_DV equals maDv exactly supplies TEN_DV. The result is null when no entry
            // matches or the entry has no TEN_DV, and a missing file throws.
            XDocument doc = XDocument.Load(@"DM_2010.xml");
            XElement chiTiet = doc.Descendants("CHI_TIET")
                                  .FirstOrDefault(x => (string)x.Element("MA_DV") == maDv);

            return chiTiet != null ? (string)chiTiet.Element("TEN_DV") : null;
        }
        /// <summary>
        /// Chuẩn hóa ngày tháng XML
        /// </summary>
        /// <param name="ngayGio"></param>
        /// <returns></returns>
        public static long NgayGioStringSangSo(string ngayGio)
        {
            // Keeps digits only and requires exactly 12 of them. Input written as yyyy-MM-dd HH:mm
            // reduces to yyyyMMddHHmm and parses, while a value with seconds has 14 digits and
            // throws. Because the digits run from most to least significant, a larger number
            // always means a later time.
            if (string.IsNullOrWhiteSpace(ngayGio))
                throw new ArgumentException("Chuỗi ngày giờ không được rỗng");

            // Loại bỏ tất cả ký tự không phải chữ số
            string digits = new string(ngayGio.Where(char.IsDigit).ToArray());

            if (digits.Length != 12)
                throw new FormatException("Chuỗi ngày giờ không đúng định dạng yyyyMMddHHmm");

            if (!long.TryParse(digits, out long result))
                throw new FormatException("Chuỗi ngày giờ không chuyển được sang số");

            return result;
        }
        #region Kiểm tra mã bệnh chính từ BYT xuống ICD-10
        /// <summary>
        /// Hàm kểm tra mã bệnh chính
        /// </summary>
        /// <param name="Ma_benh_tim"></param>
        /// <returns></returns>
        public static string GetICDCode_ICD10(string Ma_benh_tim)
        {
            // Returns the strings "True" or "False", not a bool. The match is exact and
            // case-sensitive against untrimmed InnerText. break leaves only the innermost loop,
            // but ketqua stays "True" once set.
            string ketqua = "False";
            //Kiểm tra nhưng bệnh của BYT cấp sẽ không phải mã ICD10
            //Đọc danh sách bệnh từ file MA_BENH_ICD10
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load("MA_BENH_ICD10.xml");
                foreach (XmlNode node in xmlDoc.ChildNodes)
                {
                    if (node.Name == "Danh_Muc_Ma_Benh_ICD10")
                    {
                        foreach (XmlNode node1 in node.ChildNodes)
                        {
                            foreach (XmlNode node2 in node1.ChildNodes)
                            {
                                if (node2.Name == "MA")
                                {
                                    if (Ma_benh_tim == node2.InnerText)
                                    {
                                        ketqua = "True";
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // After a load or parse error the user is notified and the method still returns
                // "False", the same as when no code matches.
                HamDungChung.ThongBao(ex.Message, "HamDungChung", "Mã lỗi GetICDCode_ICD10:");
            }
            return ketqua;
        }
        #endregion
        /// <summary>
        /// Lấy mã, hạng, giá quy trình kỹ thuật
        /// </summary>
        /// <param name="tenCot"></param>
        /// <param name="MA_DV"></param>
        /// <returns></returns>
        public static string LayGiaTriCotDM_TT39(string tenCot, string MA_DV)
        {
            string ketQua = "";
            // The column name is spliced in brackets with ']' doubled; MA_DV goes in as a
            // parameter. ExecuteScalar gives the first row's value: no row gives "", and DBNull
            // also gives "" because its ToString is empty. Errors are written only to the console
            // and return "".
            string query = $"SELECT [{tenCot?.Replace("]", "]]")}] FROM DM_TT39 WHERE MA_DV = @MA_DV";

            using (SqlConnection conn = new SqlConnection(GetConnectionString()))
            {
                try
                {
                    conn.Open();
                    using (SqlCommand cmd = new SqlCommand(query, conn))
                    {
                        cmd.Parameters.AddWithValue("@MA_DV", MA_DV);
                        var result = cmd.ExecuteScalar();
                        ketQua = result != null ? result.ToString() : "";
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Lỗi truy vấn: " + ex.Message);
                }
            }

            return ketQua;
        }
        /// <summary>
        /// Hàm này sẽ phân giải các tham số và trả về chuỗi SQL hoàn chỉnh
        /// </summary>
        /// <param name="cmd"></param>
        /// <returns></returns>
        public static string GetFullSqlCommand(SqlCommand cmd)
        {
            // Produces SQL text with parameter values inlined, for logging or for
            // ExecuteSqlCommand. Replace works on plain text, so a parameter whose name is the
            // start of another's also rewrites the front of that longer name when it is processed
            // first.
            string commandText = cmd.CommandText;

            foreach (SqlParameter param in cmd.Parameters)
            {
                string valueString = "";

                if (param.Value == null || param.Value == DBNull.Value)
                {
                    valueString = "NULL";
                }
                else if (param.DbType == DbType.String || param.DbType == DbType.DateTime)
                {
                    // Only DbType String and DateTime are quoted. AddWithValue with a string sets
                    // String, so Lay_TT_DCHC's values come out as 'text'. Other values use
                    // ToString under the current culture.
                    valueString = "'" + param.Value.ToString().Replace("'", "''") + "'";
                }
                else
                {
                    valueString = param.Value.ToString();
                }

                // Replaces every occurrence of the parameter name anywhere in the text, including
                // inside string literals.
                commandText = commandText.Replace(param.ParameterName, valueString);
            }

            return commandText;
        }


        /// <summary>
        /// Hàm ghi lỗi vào file log khi xóa bản ghi, xếp lại stt, sửa dữ liệu vv...
        /// </summary>
        /// <param name="connectionString"></param>
        /// <param name="sql"></param>
        /// <returns></returns>
        public static bool ExecuteSqlCommand(string connectionString, string sql, string noi_gui = "",[CallerMemberName] string memberName = "",[CallerFilePath] string sourceFilePath = "",[CallerLineNumber] int sourceLineNumber = 0)
        {
            // Up to three attempts, retrying only on SQL Server deadlock (1205) with 100 ms
            // between them. Deadlock, deadlock, success returns true after about 200 ms; three
            // deadlocks log "Deadlock" and return false. Any other error logs "Exception", raises
            // "STOP" and returns false at once.
            int maxRetries = 3; // Số lần thử lại tối đa
            int delay = 100; // Thời gian chờ giữa các lần thử lại (ms)
            int retryCount = 1; // Bắt đầu từ lần đầu tiên

            while (retryCount <= maxRetries) // Lặp lại tối đa 3 lần
            {
                try
                {
                    // Each attempt uses a fresh connection, so a retry never reuses the connection
                    // chosen as deadlock victim.
                    using (SqlConnection conn = new SqlConnection(connectionString))
                    {
                        conn.Open();

                        using (SqlCommand cmd = new SqlCommand(sql, conn))
                        {
                            cmd.CommandTimeout = 120; // Thiết lập timeout
                            cmd.ExecuteNonQuery();
                        }
                    }
                    return true; // Thoát nếu thành công
                }
                catch (SqlException ex) when (ex.Number == 1205) // Deadlock error
                {
                    // Nếu đang DeadLock thì ghi log lỗi Deadlock vào thư mục, đây
                    if (retryCount == maxRetries)
                    {
                        // The log carries the caller's member, file and line, taken automatically
                        // at the call site of ExecuteSqlCommand.
                        GhiLog(sql, noi_gui, ex, memberName, sourceFilePath, sourceLineNumber,"Deadlock");
                        return false;
                    }
                    Thread.Sleep(delay);
                    retryCount++;
                }
                catch (Exception ex)
                {
                    GhiLog(sql, noi_gui, ex, memberName, sourceFilePath, sourceLineNumber, "Exception");
                    GuiThongBao?.Invoke(sql, "STOP");
                    return false;
                }
            }
            return false; // Trả về false nếu sau 3 lần vẫn không thành công
        }
        // Tách ghi log thành hàm riêng
        private static void GhiLog(string sql, string noi_gui, Exception ex, string memberName, string sourceFilePath, int sourceLineNumber, string loai_loi)
        {
            string Ngayhientai = DateTime.Now.ToString("yyyyMMdd");
            // Written under ERROR\<yyyyMMdd>\<noi_gui>, relative to the current directory. The
            // file name is the time to the millisecond, for example SQL_142501123.txt.
            string DuongdanError = Path.Combine("ERROR", Ngayhientai, noi_gui);
            if (!Directory.Exists(DuongdanError)) Directory.CreateDirectory(DuongdanError);
            string TenFileLuu_txt = "SQL_" + DateTime.Now.ToString("HHmmssfff") + ".txt";
            string noiDung = $"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}]\r\n" +
                    $"Loại lỗi: {loai_loi}\r\n" +
                    $"Caller: {memberName} (File: {Path.GetFileName(sourceFilePath)}, Line: {sourceLineNumber})\r\n" +
                    $"SQL: {sql}\r\n" +
                    $"Error: {ex}\r\n";
            SaveLogger.SaveStringToTXT(DuongdanError, TenFileLuu_txt, noiDung);
        }
        /// <summary>
        /// Ghi lỗi chi tiết nếu có lỗi trong quá trình thực thi SQL
        /// </summary>
        /// <param name="connectionString"></param>
        /// <param name="sql"></param>
        /// <param name="noi_gui"></param>
        /// <returns></returns>
        public static bool ExecuteSqlCommand2(string connectionString, string sql, string noi_gui)
        {
            // Same retry rule as ExecuteSqlCommand (three attempts, deadlock only). The log has no
            // caller details: a final deadlock stores the SQL with the full exception, any other
            // error the SQL with message and stack trace, and the latter also raises "STOP".
            int maxRetries = 3; // Số lần thử lại tối đa
            int delay = 100; // Thời gian chờ giữa các lần thử lại (ms)
            int retryCount = 1; // Bắt đầu từ lần đầu tiên

            while (retryCount <= maxRetries) // Lặp lại tối đa 3 lần
            {
                try
                {
                    using (SqlConnection conn = new SqlConnection(connectionString))
                    {
                        conn.Open();

                        using (SqlCommand cmd = new SqlCommand(sql, conn))
                        {
                            cmd.CommandTimeout = 120; // Thiết lập timeout
                            cmd.ExecuteNonQuery();
                        }
                    }
                    return true; // Thoát nếu thành công
                }
                catch (SqlException ex) when (ex.Number == 1205) // Deadlock error
                {
                    // Nếu đang DeadLock thì ghi log lỗi Deadlock vào thư mục, đây
                    if (retryCount == maxRetries)
                    {
                        string Ngayhientai = DateTime.Now.ToString("yyyyMMdd");
                        string DuongdanError = Path.Combine("ERROR", Ngayhientai, noi_gui);
                        if (!Directory.Exists(DuongdanError)) Directory.CreateDirectory(DuongdanError);
                        string TenFileLuu_txt = "SQL_" + DateTime.Now.ToString("HHmmssfff") + ".txt";
                        SaveLogger.SaveStringToTXT(DuongdanError, TenFileLuu_txt, sql + "\r\n" + ex.ToString());
                        return false;
                    }
                    Thread.Sleep(delay);
                    retryCount++;
                }
                catch (Exception ex)
                {
                    //Ghi lỗi vào thông báo lỗi
                    string Ngayhientai = DateTime.Now.ToString("yyyyMMdd");
                    // Builds the same ERROR\<yyyyMMdd>\<noi_gui> path as the deadlock branch, so
                    // both kinds of log end up in one folder.
                    string DuongdanError = Path.Combine("ERROR", Ngayhientai, noi_gui);
                    if (!Directory.Exists(DuongdanError)) Directory.CreateDirectory(DuongdanError);
                    string TenFileLuu_txt = "SQL_" + DateTime.Now.ToString("HHmmssfff") + ".txt";
                    SaveLogger.SaveStringToTXT(DuongdanError, TenFileLuu_txt, sql + "\r\nLỗi SQL: " + ex.Message + "\nNơi gọi: " + ex.StackTrace);
                    GuiThongBao?.Invoke(sql, "STOP");
                    return false;
                }
            }
            return false; // Trả về false nếu sau 3 lần vẫn không thành công
        }
        /// <summary>
        /// Ham thực hiện câu lệnh SQL
        /// </summary>
        /// <param name="connectionString"></param>
        /// <param name="sql"></param>
        /// <returns></returns>
        public static bool ExecuteSqlCommand1(string connectionString, string sql, string noi_gui)
        {
            // Single attempt with no retry and no "STOP" event. Any error, deadlock included, is
            // logged with the SQL and returns false.
            try
            {
                using (SqlConnection conn = new SqlConnection(connectionString))
                {
                    conn.Open();
                    using (SqlCommand cmd = new SqlCommand(sql, conn))
                    {
                        cmd.CommandTimeout = 120; // Tăng timeout từ 30 giây đến 120 giây
                        cmd.ExecuteNonQuery();
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                //Ghi lỗi vào thông báo lỗi
                string Ngayhientai = DateTime.Now.ToString("yyyyMMdd");
                string DuongdanError = Path.Combine("ERROR", Ngayhientai, noi_gui);
                if (!Directory.Exists(DuongdanError)) Directory.CreateDirectory(DuongdanError);
                string TenFileLuu_txt = "SQL_" + DateTime.Now.ToString("HHmmssfff") + ".txt";
                SaveLogger.SaveStringToTXT(DuongdanError, TenFileLuu_txt, sql + "\r\n" + ex.ToString());
                return false;
            }
        }
        //LẤy dữ liệu xml và thông tin dữ liệu xml
        /// <summary>
        /// Ham doc ma ho so
        /// </summary>
        /// <returns></returns>
        public static string DocMaHoSo()
        {
            // Relative to the current directory. A missing file, an empty file and a read error
            // are all retried, up to three tries one second apart, so a caller can wait about
            // three seconds before getting "". Each read error also shows a blocking message box.
            string MaHoSoPath = "Temp_XML\\MaHoSo.txt";
            const int maxRetries = 3;
            for (int i = 1; i <= maxRetries; i++)
            {
                try
                {
                    if (File.Exists(MaHoSoPath))
                    {
                        string maHoSo = File.ReadAllText(MaHoSoPath, Encoding.UTF8).Trim();

                        if (!string.IsNullOrEmpty(maHoSo))
                            return maHoSo;
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show($"Lỗi khi đọc mã hồ sơ (lần {i}): {ex.Message}", "Lỗi", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                Thread.Sleep(1000); // Đợi trước khi thử lại
            }
            return string.Empty;
        }
        /// <summary>
        /// Hàm lấy dữ liệu từ file oxml1
        /// </summary>
        /// <param name="tenCot"></param>
        /// <returns></returns>
        public static async Task<string> LayDuLieu_XML1(string tenCot)
        {
            // With no record code the path becomes Temp_XML\_XML1.xml. The file is awaited for up
            // to three seconds on top of DocMaHoSo's own wait. The first matching child of any
            // TONG_HOP is trimmed, and a missing element gives "".
            string path = $"Temp_XML\\{DocMaHoSo()}_XML1.xml";
            int lan_thu = 0;
            // bắt đầu vòng lặp nếu k tìm thấy file Đợi 3 lần, mỗi lần 1s
            while (lan_thu < 3)
            {
                if (File.Exists(path))
                {
                    XDocument doc = XDocument.Load(path);
                    string value = doc.Descendants("TONG_HOP")
                         .Elements(tenCot)
                         .FirstOrDefault()
                         ?.Value.Trim();

                    return value ?? "";
                }
                lan_thu++;
                await Task.Delay(1000); // Đợi 1 giây
            }
            return "";
        }
        /// <summary>
        /// Hàm lấy dữ liệu từ file xml1 có hoặc không có chuẩn dạng số
        /// </summary>
        /// <param name="tenCot"></param>
        /// <param name="normalizeNumber"></param>
        /// <returns></returns>
        public static string LayDuLieu_XML1_New(string tenCot, bool normalizeNumber = false)
        {
            // Does not wait for the file; when it is missing, "STOP" is raised and "" is returned.
            // A load error for an existing but broken file propagates to the caller.
            string fileXML1 = "Temp_XML\\" + DocMaHoSo() + "_XML1.xml";
            if (!File.Exists(fileXML1))
            {
                GuiThongBao?.Invoke("Không tìm thấy file XML1.xml", "STOP");
                return "";
            }
            XDocument doc = XDocument.Load(fileXML1);
            string result = doc.Descendants("TONG_HOP")
                     .Elements(tenCot)
                     .FirstOrDefault()
                     ?.Value.Trim();

            if (string.IsNullOrEmpty(result))
                return "";


            // Turns comma decimals into dot decimals: "1.234,56" becomes "1234.56" (dots dropped
            // as thousands separators), "12,5" becomes "12.5", and "1234.56" stays unchanged.
            if (normalizeNumber)
            {
                // Chuyển đổi dấu thập phân nếu có
                if (result.Contains(",") && result.Contains("."))
                {
                    result = result.Replace(".", "").Replace(",", ".");
                }
                else if (result.Contains(","))
                {
                    result = result.Replace(",", ".");
                }
            }

            return result;
        }
        /// <summary>
        /// Hàm lấy dữ liệu từ file XML1 (báo lỗi nếu không có file)
        /// </summary>
        /// <param name="tenCot"></param>
        /// <returns></returns>
        public static string LayDuLieu_XML1_oldo(string tenCot)
        {
            // Unlike LayDuLieu_XML1_New, a missing file throws FileNotFoundException to the caller
            // instead of raising an event.
            string fileXML1 = "Temp_XML\\" + DocMaHoSo() + "_XML1.xml";
            if (!File.Exists(fileXML1))
                throw new FileNotFoundException("Không tìm thấy file XML1.xml", fileXML1);
            XDocument doc = XDocument.Load(fileXML1);
            string result = doc.Descendants("TONG_HOP")
                     .Elements(tenCot)
                     .FirstOrDefault()
                     ?.Value.Trim();

            return result ?? "";
        }

        /// <summary>
        /// Hàm lấy dữ liệu từ file XML checkin
        /// </summary>
        /// <param name="tagName"></param>
        /// <returns></returns>
        public static string LayDuLieu_XML0(string tagName)
        {
            try
            {
                // Fixed path, with no record code. The first element with this name anywhere in
                // the tree is used, and its text is trimmed. A missing file or element gives "",
                // the file case also showing an error box.
                string xml0CheckinPath = "Temp_XML\\XML_CHECKIN.xml";
                XDocument doc = XDocument.Load(xml0CheckinPath);
                var element = doc.Descendants(tagName).FirstOrDefault();
                if (element != null)
                {
                    return element.Value.Trim();
                }
            }
            catch (Exception ex)
            {
                ShowE("Lỗi đọc XML0_Checkin: " + ex.Message);
            }

            return string.Empty;
        }

        /// <summary>
        /// Hàm chuẩn hóa tiền dạng string từ nhiều kiểu dữ liệu đầu vào
        /// </summary>
        public static string CHUAN_TIEN_STRING(object du_lieu, int soThapPhan = 2)
        {
            // Accepts decimal, double, int or string. Other numeric types such as long or float
            // are rejected. Strings parse with invariant culture and NumberStyles.Any, so
            // "1,234.5" reads as 1234.5 with the comma taken as a thousands separator. Failures
            // come back as text starting "LỖI: " rather than as an exception, so callers must
            // check the text.
            try
            {
                decimal gia_tri;

                // Chấp nhận nhiều kiểu đầu vào
                if (du_lieu is decimal)
                    gia_tri = (decimal)du_lieu;
                else if (du_lieu is double)
                    gia_tri = Convert.ToDecimal((double)du_lieu);
                else if (du_lieu is int)
                    gia_tri = Convert.ToDecimal((int)du_lieu);
                else if (du_lieu is string)
                {
                    if (!decimal.TryParse((string)du_lieu, NumberStyles.Any, CultureInfo.InvariantCulture, out gia_tri))
                    {
                        throw new FormatException("Không thể chuyển chuỗi sang số hợp lệ.");
                    }
                }
                else
                {
                    throw new ArgumentException("Kiểu dữ liệu không được hỗ trợ.");
                }

                // Làm tròn đúng 2 chữ số thập phân
                gia_tri = Math.Round(gia_tri, soThapPhan, MidpointRounding.AwayFromZero);

                // Trả về dạng chuỗi với dấu "." ngăn cách phần thập phân
                string format = "0." + new string('0', soThapPhan);
                // Rounding is away from zero before formatting: 2.345 with two decimals gives
                // "2.35", and 7 gives "7.00".
                return gia_tri.ToString(format, CultureInfo.InvariantCulture);
            }
            catch (Exception ex)
            {
                return "LỖI: " + ex.Message;
            }
        }

        /// <summary>
        /// Hàm chuẩn hóa tiền dạng decimal từ nhiều kiểu dữ liệu đầu vào
        /// </summary>
        public static decimal CHUAN_TIEN_DECIMAL(object du_lieu, int soThapPhan = 2)
        {
            // Parses and rounds exactly as CHUAN_TIEN_STRING does, but returns a decimal.
            try
            {
                decimal gia_tri;

                // Chấp nhận nhiều kiểu đầu vào
                if (du_lieu is decimal)
                    gia_tri = (decimal)du_lieu;
                else if (du_lieu is double)
                    gia_tri = Convert.ToDecimal((double)du_lieu);
                else if (du_lieu is int)
                    gia_tri = Convert.ToDecimal((int)du_lieu);
                else if (du_lieu is string)
                {
                    if (!decimal.TryParse((string)du_lieu, NumberStyles.Any, CultureInfo.InvariantCulture, out gia_tri))
                        throw new FormatException("Không thể chuyển chuỗi sang số.");
                }
                else
                {
                    throw new ArgumentException("Kiểu dữ liệu không hỗ trợ.");
                }

                // Làm tròn và trả về decimal
                return Math.Round(gia_tri, soThapPhan, MidpointRounding.AwayFromZero);
            }
            catch
            {
                // Every failure, whether a bad string, an unsupported type or null, returns 0,
                // which cannot be told apart from a real zero.
                return 0;
            }
        }

        /// <summary>
        /// Hàm đưa giá trị về dạng 3 chữ số thập phân
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static string LamTronTien3ChuSoThapPhan(string input)
        {
            if (string.IsNullOrWhiteSpace(input))
                return "0.000";

            input = input.Trim();

            // Tự động xử lý dấu chấm và phẩy
            if (input.Contains(".") && input.Contains(","))
                input = input.Replace(".", "").Replace(",", "."); // 1.234,5678 => 1234.5678
            else if (input.Contains(","))
                input = input.Replace(",", "."); // 1234,5678 => 1234.5678
            else if (input.Contains(".") && input.Split('.').Length > 1 && input.Split('.')[1].Length > 3)
                input = input.Replace(".", ""); // trường hợp lạ: 49054.0000 => 490540000

            // Parses under invariant culture after the separator rewrite: "1.234,5678" becomes
            // 1234.568 and "1234,5" becomes "1234.500". An unparsable value falls through to
            // "0.000".
            if (decimal.TryParse(input, NumberStyles.Any, CultureInfo.InvariantCulture, out var value))
            {
                // Math.Round without a mode rounds halves to even: 0.0005 gives "0.000" and 0.0015
                // gives "0.002", unlike the away-from-zero rounding in the CHUAN_* helpers.
                return Math.Round(value, 3).ToString("0.000", CultureInfo.InvariantCulture);
            }

            return "0.000"; // fallback an toàn
        }
        /// <summary>
        /// Hàm chuẩn hóa số lượng (dạng int hoặc decimal)
        /// </summary>
        /// <param name="du_lieu">Giá trị đầu vào (chuỗi, số, decimal...)</param>
        /// <param name="soThapPhanToiDa">Số chữ số thập phân tối đa có thể (thường là 2)</param>
        /// <returns>Chuỗi đã chuẩn hóa</returns>
        public static string CHUAN_SO_LUONG(object du_lieu, int soThapPhanToiDa = 2)
        {
            // Input is read and rounded as in CHUAN_TIEN_STRING, with rounding away from zero.
            // Whole results print with no decimals and others keep up to soThapPhanToiDa digits:
            // 3.00 gives "3", 2.50 gives "2.5", and 1.005 gives "1.01".
            try
            {
                decimal gia_tri;

                if (du_lieu is decimal)
                    gia_tri = (decimal)du_lieu;
                else if (du_lieu is double)
                    gia_tri = Convert.ToDecimal((double)du_lieu);
                else if (du_lieu is int)
                    gia_tri = Convert.ToDecimal((int)du_lieu);
                else if (du_lieu is string)
                {
                    if (!decimal.TryParse((string)du_lieu, NumberStyles.Any, CultureInfo.InvariantCulture, out gia_tri))
                        throw new FormatException("Không thể chuyển chuỗi sang số.");
                }
                else
                {
                    throw new ArgumentException("Kiểu dữ liệu không hỗ trợ.");
                }

                // Làm tròn đến 2 chữ số thập phân tối đa
                gia_tri = Math.Round(gia_tri, soThapPhanToiDa, MidpointRounding.AwayFromZero);

                // Nếu là số nguyên thì bỏ phần thập phân
                if (gia_tri == Math.Truncate(gia_tri))
                {
                    // A whole value outside the int range makes this cast throw OverflowException,
                    // which the catch returns as "LỖI: ...".
                    int so_nguyen = (int)gia_tri;
                    return so_nguyen.ToString(CultureInfo.InvariantCulture);
                }

                // Nếu là số thập phân thật thì giữ tối đa 2 chữ số
                return gia_tri.ToString("0." + new string('#', soThapPhanToiDa), CultureInfo.InvariantCulture);
            }
            catch (Exception ex)
            {
                return "LỖI: " + ex.Message;
            }
        }
        /// <summary>
        /// Hàm chuẩn hóa số lượng (dạng double)
        /// </summary>
        /// <param name="du_lieu">Giá trị đầu vào (chuỗi, số, decimal...)</param>
        /// <param name="soThapPhanToiDa">Số chữ số thập phân tối đa có thể (thường là 2)</param>
        /// <returns>Số đã chuẩn hóa</returns>
        public static double CHUAN_SO_LUONG_DOUBLE(object du_lieu, int soThapPhanToiDa = 2)
        {
            // Same parsing and rounding as CHUAN_SO_LUONG, returned as a double. Any failure
            // returns 0.0.
            try
            {
                decimal gia_tri;

                if (du_lieu is decimal)
                    gia_tri = (decimal)du_lieu;
                else if (du_lieu is double)
                    gia_tri = Convert.ToDecimal((double)du_lieu);
                else if (du_lieu is int)
                    gia_tri = Convert.ToDecimal((int)du_lieu);
                else if (du_lieu is string)
                {
                    if (!decimal.TryParse((string)du_lieu, NumberStyles.Any, CultureInfo.InvariantCulture, out gia_tri))
                        throw new FormatException("Không thể chuyển chuỗi sang số.");
                }
                else
                {
                    throw new ArgumentException("Kiểu dữ liệu không hỗ trợ.");
                }

                // Làm tròn đến 2 chữ số thập phân tối đa
                gia_tri = Math.Round(gia_tri, soThapPhanToiDa, MidpointRounding.AwayFromZero);

                return (double)gia_tri;


            }
            catch
            {
                return 0.0;
            }
        }
        /// <summary>
        /// Hàm chuyển đổi ngày tháng 
        /// Chuyển ngày tháng từ chuỗi số định dạng yyyyMMddHHmm
        /// sang dạng dễ đọc HH:mm dd/MM/yyyy
        /// </summary>
        /// <param name="ngay"></param>
        /// <returns></returns>
        public static string chuyen_doi_ngay(string ngay)
        {
            // Turns yyyyMMddHHmm into HH:mm dd/MM/yyyy. Empty or unparsable input comes back
            // unchanged. Null gets past the empty-string test, ParseExact throws, and the catch
            // returns null.
            try
            {
                if (ngay != "")
                {

                    ngay = DateTime.ParseExact(ngay, "yyyyMMddHHmm", CultureInfo.InvariantCulture).ToString("HH:mm dd/MM/yyyy");
                }
            }
            catch (Exception)
            {
            }
            return ngay;
        }
        //ham lay connectstring
        /// <summary>
        /// Hàm lấy connectstring
        /// </summary>
        /// <returns></returns>
        public static string GetConnectionString()
        {
            try
            {
                string path = "config.sys";
                string[] lines = System.IO.File.ReadAllLines(path);
                // Fewer than four lines returns null without any message, unlike read or decode
                // errors, which go through ThongBao.
                if (lines.Length < 4) return null;
                var config = new Load_Config();
                string server = config.unlock_config(lines[0]);
                string user = config.unlock_config(lines[1]);
                string pass = config.unlock_config(lines[2]);
                string database = config.unlock_config(lines[3]);
                // The values are inserted as they are. Every database helper here calls this
                // method per use, so a change to config.sys applies to the next call.
                return $"Data Source={server};Initial Catalog={database};User ID={user};Password={pass};";
            }
            catch (Exception ex)
            {
                ThongBao($"Lỗi đọc cấu hình: {ex.Message}", "HamDungChung", "GetConnectionString");
                return null;
            }
        }
        /// <summary>
        /// Hàm lấy thông tin địa chính hành chính
        /// </summary>
        /// <param name="madvhc"></param>
        /// <returns></returns>
        public static string Lay_TT_DCHC(string madvhc)
        {
            // Looks in DM_DVHC first and falls back to dvhc_data.xml. A code found only in the XML
            // is written into DM_DVHC so the next call finds it in the table. Database errors in
            // the first step propagate; XML errors are swallowed and return "".
            string tendvhc = "";
            string query = "SELECT * FROM DM_DVHC WHERE MA_DVHC=@MaDVHC";
            using (SqlConnection sqlConnection = new SqlConnection(GetConnectionString()))
            {
                SqlCommand sqlCommand = new SqlCommand(query, sqlConnection);
                sqlCommand.Parameters.AddWithValue("@MaDVHC", madvhc ?? "");
                sqlConnection.Open();
                // Only the first matching row is read.
                using (SqlDataReader myReader = sqlCommand.ExecuteReader())
                {
                    if (myReader.Read())
                    {
                        tendvhc = myReader["TEN_DVHC"].ToString();
                    }
                }
            }
            // Empty text means the code was not in the table, or its TEN_DVHC is blank, and both
            // cases trigger the XML fallback.
            if (tendvhc == "")
            {
                try
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.Load("dvhc_data.xml");
                    foreach (XmlNode node in xmlDoc.ChildNodes)
                    {
                        if (node.Name == "DonViHanhChinhVietNam")
                        {
                            foreach (XmlNode node1 in node.ChildNodes)
                            {
                                string ma_dvhc = "";
                                string ten_dvhc = "";
                                foreach (XmlNode node2 in node1.ChildNodes)
                                {
                                    if (node2.Name == "MaDVHC")
                                    {
                                        ma_dvhc = node2.InnerText;
                                    }
                                    if (node2.Name == "Ten")
                                    {
                                        ten_dvhc = node2.InnerText;
                                    }
                                }
                                // There is no break, so the scan continues after a match. A later
                                // unit with the same code overwrites tendvhc and writes the row
                                // again.
                                if (ma_dvhc == madvhc)
                                {
                                    tendvhc = ten_dvhc;
                                    using (SqlConnection connection = new SqlConnection(GetConnectionString()))
                                    {
                                        SqlCommand cmd = new SqlCommand(
                                            @"
                                        DELETE FROM DM_DVHC WHERE MA_DVHC = @MaDVHC;
                                        INSERT INTO DM_DVHC (MA_DVHC, TEN_DVHC) VALUES (@MaDVHC, @Ten_DVHC);
                                    ", connection);
                                        cmd.Parameters.AddWithValue("@MaDVHC", ma_dvhc);
                                        cmd.Parameters.AddWithValue("@Ten_DVHC", tendvhc);
                                        // The command object is never executed. Its parameters are
                                        // inlined as text by GetFullSqlCommand, and the DELETE
                                        // plus INSERT run through ExecuteSqlCommand's retry and
                                        // log path under sender XML_01_CHECKER.
                                        HamDungChung.ExecuteSqlCommand(GetConnectionString(), GetFullSqlCommand(cmd), "XML_01_CHECKER");
                                    }
                                    //Cập nhật dữ cho lần sau cho lần sau
                                }
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            return tendvhc;
        }

        /// <summary>
        /// Lấy thông tin danh mục bệnh chính phụ theo mã bệnh
        /// </summary>
        /// <param name="Ma_benh_tim"></param>
        /// <returns></returns>
        public static string GetMaBenhPL2(string Ma_benh_tim)
        {
            // Loads lazily. The dictionary is assigned before the file is read, so if Load throws,
            // later calls find an empty dictionary and answer "Không tồn tại" without trying the
            // file again.
            try
            {
                // Lần đầu tiên tải & parse XML vào Dictionary
                if (_maBenhPL2Cache == null)
                {
                    _maBenhPL2Cache = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase); // Không phân biệt hoa thường
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.Load("MaBenhPL2.xml");

                    foreach (XmlNode node in xmlDoc.ChildNodes)
                    {
                        if (node.Name == "Danh_Muc_Ma_Benh_PL2")
                        {
                            foreach (XmlNode node1 in node.ChildNodes)
                            {
                                string ma = "";
                                string tenBenh = "";

                                foreach (XmlNode node2 in node1.ChildNodes)
                                {
                                    if (node2.Name == "MA")
                                        ma = node2.InnerText.Trim();
                                    else if (node2.Name == "TenBenh")
                                        tenBenh = node2.InnerText.Trim();
                                }

                                // Entries without a code are skipped. Duplicate codes keep the
                                // last name, and lookups ignore case, so "a00" finds "A00".
                                if (!string.IsNullOrEmpty(ma))
                                    _maBenhPL2Cache[ma] = tenBenh;
                            }
                        }
                    }
                }

                // Tra trong Dictionary (tra cứu nhanh)
                if (_maBenhPL2Cache.TryGetValue(Ma_benh_tim, out string ketqua))
                    return ketqua;

                // A null Ma_benh_tim makes TryGetValue throw, which comes back through the catch
                // as "Lỗi đọc XML: ...", not as "Không tồn tại".
                return "Không tồn tại";
            }
            catch (Exception ex)
            {
                return "Lỗi đọc XML: " + ex.Message;
            }
        }

        /// <summary>
        /// Hàm chạy kiểm tra là cơ chế tải lại hồ sơ này
        /// </summary>
        /// <param name="Connectstring_4750"></param>
        /// <param name="makcb"></param>
        public static void ChayLaiHoSo(string Connectstring_4750, string makcb)
        {
            // Quotes in makcb are doubled before splicing. The statement only clears NGAY_KIEM_TRA
            // on the CHECKOUT row of that MA_LK, so the record will be checked again.
            string query = $"UPDATE XML_LIST SET NGAY_KIEM_TRA = NULL WHERE MA_LK = '{makcb?.Replace("'", "''")}' AND LOAI_HS = 'CHECKOUT'";
            AutoClosingMessageBox.Show("Chạy lại hồ sơ: " + makcb, "Sai số ngày điều trị", 2000);
            HamDungChung.ExecuteSqlCommand(Connectstring_4750, query, "HamDungChung");
        }

        /// <summary>
        /// check xem có phải là mã bệnh yhct đng k
        /// Nếu có trả về True, nếu không trả về False
        /// </summary>
        /// <param name="Ma_benh_tim"></param>
        /// <returns></returns>
        public static string GetICDCode_YHCT(string Ma_benh_tim)
        {
            // Same search as GetICDCode_ICD10 over MA_BENH_YHCT.xml, returning "True" or "False"
            // as text, but errors are silently reported as "False".
            string ketqua = "False";
            //Đọc danh sách bệnh từ file MA_BENH_YHCT
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load("MA_BENH_YHCT.xml");
                foreach (XmlNode node in xmlDoc.ChildNodes)
                {
                    if (node.Name == "Danh_Muc_Ma_Benh_YHCT")
                    {
                        foreach (XmlNode node1 in node.ChildNodes)
                        {
                            foreach (XmlNode node2 in node1.ChildNodes)
                            {
                                if (node2.Name == "MA")
                                {
                                    if (Ma_benh_tim == node2.InnerText)
                                    {
                                        ketqua = "True";
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return ketqua;
        }

        public static string Lay_CSKCB(string Ma_cskcb)
        {
            // Only tells whether the code exists ("True" or "False"); Lay_CSKCB1 returns the name.
            // The match is exact against untrimmed text, and errors are shown in a box and give
            // "False".
            string ketqua = "False";
            //Đọc danh mục cơ sở KCB từ file DM_CSKCB
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load("DM_CSKCB.xml");
                foreach (XmlNode node in xmlDoc.ChildNodes)
                {
                    if (node.Name == "Danh_Muc_CS_KCB")
                    {
                        foreach (XmlNode node1 in node.ChildNodes)
                        {
                            foreach (XmlNode node2 in node1.ChildNodes)
                            {
                                if (node2.Name == "MA_CSKCB")
                                {
                                    if (Ma_cskcb == node2.InnerText)
                                    {
                                        ketqua = "True";
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ShowE(ex.ToString() + "\r\nMã lỗi E48162245");
            }
            return ketqua;
        }

        public static string GetKetQuaDieuTri(string KET_QUA_DTRI)
        {
            // Codes are single-digit strings. "1" and any unlisted value, null included, give "".
            switch (KET_QUA_DTRI)
            {
                case "2":
                    return "Đỡ";
                case "3":
                    return "Không thay đổi";
                case "4":
                    return "Nặng hơn";
                case "5":
                    return "Tử vong";
                case "6":
                    return "Tiên lượng nặng xin về";
                case "7":
                    return "Chưa xác định";
                default:
                    return "";
            }
        }
        public static string GetKetQuaDieuTriShort(string KET_QUA_DTRI)
        {
            // Returns the same texts as GetKetQuaDieuTri for every code.
            switch (KET_QUA_DTRI)
            {
                case "2":
                    return "Đỡ";
                case "3":
                    return "Không thay đổi";
                case "4":
                    return "Nặng hơn";
                case "5":
                    return "Tử vong";
                case "6":
                    return "Tiên lượng nặng xin về";
                case "7":
                    return "Chưa xác định";
                default:
                    return "";
            }
        }
        public static string GetLoaiRaVien(string MA_LOAI_RV)
        {
            // The default covers "1", every unknown code and null, all shown as "Ra viện".
            switch (MA_LOAI_RV)
            {
                case "2":
                    return "Chuyển viện theo yêu cầu chuyên môn";
                case "3":
                    return "Trốn viện";
                case "4":
                    return "Xin ra viện";
                case "5":
                    return "Chuyển viện theo yêu cầu người bệnh";
                default:
                    return "Ra viện";
            }
        }
        public static string GetLoaiRaVienShort(string MA_LOAI_RV)
        {
            // Differs from GetLoaiRaVien only for "2" and "5", which become short labels carrying
            // the code.
            switch (MA_LOAI_RV)
            {
                case "2":
                    return "Chuyển viện 2";
                case "3":
                    return "Trốn viện";
                case "4":
                    return "Xin ra viện";
                case "5":
                    return "Chuyển viện 5";
                default:
                    return "Ra viện";
            }
        }
        public static string GetLoaiKCB(string ma_loai_kcb)
        {
            // Codes must be two digits with a leading zero: "1" or "1 " give "".
            switch (ma_loai_kcb)
            {
                case "01": return "Khám bệnh";
                case "02": return "Điều trị ngoại trú";
                case "03": return "Điều trị nội trú";
                case "04": return "Điều trị nội trú ban ngày";
                case "05": return "Điều trị ngoại trú các bệnh mạn tính dài ngày (05)";
                case "06": return "Điều trị lưu tại Trạm Y tế tuyến xã, Phòng khám đa khoa khu vực";
                case "07": return "Nhận thuốc theo hẹn (không khám bệnh)";
                case "08": return "Điều trị ngoại trú các bệnh mạn tính dài ngày (08)";
                case "09": return "Điều trị nội trú dưới 04 (bốn) giờ";
                case "10": return "Các trường hợp khác";
                default: return "";
            }
        }
        public static string GetLoaiDoiTuongKCB(string ma_doi_tuong)
        {
            // Exact text match: codes such as "1.8" or "3.2" that are not listed get the fallback
            // text, never an exception.
            switch (ma_doi_tuong)
            {
                case "1.1":
                    return "Đến KCB đúng cơ sở KCB nơi đăng ký KCB BHYT ban đầu";
                case "1.2":
                    return "Tự đến KCB tại cơ sở KCB cấp ban đầu (trạm y tế, y học gia đình, trạm quân - dân y, TTYT huyện, y tế cơ quan, đơn vị, tổ chức...) trừ trường hợp đúng nơi đăng ký ban đầu";
                case "1.3":
                    return "Đến KCB có phiếu chuyển cơ sở KCB (bao gồm phiếu chuyển có giá trị 1 năm)";
                case "1.4":
                    return "KCB khi thay đổi nơi lưu trú, nơi cư trú theo quy định tại Điều 4 Thông tư 01/2025/TT-BYT";
                case "1.5":
                    return "Đến KCB theo phiếu hẹn khám lại theo Điều 11 Thông tư 01/2025/TT-BYT";
                case "1.6":
                    return "Người hiến bộ phận cơ thể cần điều trị ngay sau khi hiến";
                case "1.7":
                    return "Trẻ sơ sinh phải điều trị ngay sau khi sinh ra";
                case "1.11":
                    return "Tự đến KCB tại cơ sở KCB cấp ban đầu còn lại không thuộc 1.2 (trừ đúng nơi đăng ký KCB ban đầu)";
                case "1.12":
                    return "Tự đến KCB ngoại trú tại cơ sở KCB cấp cơ bản <50 điểm hoặc tạm xếp cấp cơ bản (trừ trường hợp cơ bản trước 01/01/2025 đã xác định là tuyến tỉnh/trung ương)";
                case "1.13":
                    return "Tự đến KCB ngoại trú tại cơ sở KCB cấp cơ bản đạt 50-70 điểm (trừ bệnh thuộc Phụ lục II TT 01/2025/TT-BYT)";
                case "1.14":
                    return "Tự đến KCB ngoại trú tại cơ sở KCB cấp cơ bản đã được xác định là tuyến tỉnh/trung ương trước 01/01/2025 (trừ bệnh thuộc PL II)";
                case "1.15":
                    return "Tự đến KCB nội trú tại cơ sở KCB cấp cơ bản";
                case "1.16":
                    return "Tự đến KCB tại cơ sở KCB cấp cơ bản với bệnh thuộc PL II TT 01/2025/TT-BYT";
                case "1.17":
                    return "Tự đến KCB tại cơ sở KCB cấp chuyên sâu với bệnh thuộc PL I TT 01/2025/TT-BYT";
                case "1.18":
                    return "Tự đến KCB ngoại trú tại cơ sở KCB chuyên sâu đã xác định tuyến tỉnh trước 01/01/2025 (trừ bệnh thuộc PL I)";
                case "2":
                    return "Cấp cứu";
                case "3.1":
                    return "Tự đến KCB tại cơ sở KCB chuyên sâu đã xác định tuyến trung ương trước 01/01/2025 (trừ mã 1.17)";
                case "3.3":
                    return "Tự đến KCB tại cơ sở KCB cấp cơ bản/chuyên sâu đã xác định tuyến huyện trước 01/01/2025";
                case "3.6":
                    return "Người DTTS, hộ nghèo, xã đảo, huyện đảo, vùng khó khăn... khi KCB nội trú tại cơ sở KCB chuyên sâu";
                case "7":
                    return "Lĩnh thuốc theo giấy hẹn trong dịch bệnh, bất khả kháng hoặc nguyên nhân khác";
                case "7.1":
                    return "Người bệnh đến cơ sở KCB lĩnh thuốc";
                case "7.2":
                    return "Người bệnh ủy quyền người khác đến KCB lĩnh thuốc";
                case "7.3":
                    return "Cơ sở KCB chuyển thuốc cho cơ sở KCB khác";
                case "7.4":
                    return "Cơ sở KCB chuyển thuốc đến người bệnh";
                case "8":
                    return "Thu hồi đề nghị thanh toán";
                case "9":
                    return "Người bệnh không KCB BHYT";
                default:
                    return "Không xác định mã đối tượng KCB";
            }
        }
        //Di chuyển file

        /// <summary>
        /// Ham Xoa file neu ton tai
        /// </summary>
        /// <param name="path"></param>
        /// <param name="maxRetries"></param>
        /// <param name="delayMilliseconds"></param>
        /// <returns></returns>
        public static async Task<bool> XoaFileNeuTonTaiAsync(string path, int maxRetries = 50, int delayMilliseconds = 100)
        {
            // Returns true when the file is gone or never existed. After Delete it polls up to
            // maxRetries × delayMilliseconds, by default 50 × 100 ms = 5 s, and returns false if
            // the file is still there. An exception goes through ThongBao and returns false.
            try
            {
                if (File.Exists(path))
                {
                    File.Delete(path);

                    // Đợi đến khi thực sự xóa xong (hoặc timeout)
                    int retry = 0;
                    // File.Delete can return while the file is still listed, for example when
                    // another process holds it open; the poll waits for it to really disappear.
                    while (File.Exists(path) && retry < maxRetries)
                    {
                        await Task.Delay(delayMilliseconds);
                        retry++;
                    }

                    return !File.Exists(path); // Trả về true nếu đã xóa
                }
                return true; // không có file để xóa vẫn tính là thành công
            }
            catch (Exception ex)
            {
                ThongBao($"Lỗi khi xóa file {path}: {ex.Message}", "HamDungChung", "Lỗi E407010704");
                return false;
            }
        }

        /// <summary>
        /// Hàm di chuyển file
        /// </summary>
        /// <param name="duongDanThuMuc"></param>
        /// <param name="tenFile"></param>
        /// <returns></returns>
        public static async Task<bool> DiChuyenFile(string duongDanThuMuc, string tenFile)
        {
            string fileGoc = Path.Combine(duongDanThuMuc, "CHUA KIEM TRA", tenFile);
            string fileDich = Path.Combine(duongDanThuMuc, "LOI", tenFile);
            try
            {
                // Kiểm tra file gốc có tồn tại không
                if (!File.Exists(fileGoc))
                    return false;
                // Xóa file trùng tên ở thư mục đích và chờ đến khi xóa xong
                bool daXoa = await XoaFileNeuTonTaiAsync(fileDich);
                // Clearing the destination first is required because File.Move throws when the
                // target file already exists.
                if (!daXoa)
                    return false;
                // Di chuyển file
                File.Move(fileGoc, fileDich);
                // Đợi đến khi file gốc thực sự đã mất khỏi vị trí cũ (để đảm bảo đã move xong)
                int dem = 0;
                while (File.Exists(fileGoc) && dem < 50)
                {
                    await Task.Delay(100); // Đợi tiếp
                    dem++;
                }
                // Nếu file gốc đã không còn thì nghĩa là đã di chuyển thành công
                return !File.Exists(fileGoc);
            }
            catch (Exception ex)
            {
                ThongBao($"Lỗi khi di chuyển file: {ex.Message}", "HamDungChung", "Lỗi E407010705");
                return false;
            }
        }

        /// <summary>
        /// Row 0 lists the plain letters. Each later row i holds the accented forms of letter
        /// VietNamChar[0][i-1]: row 1 maps to 'a', row 2 to 'A', row 11 (đ) to 'd', and row 14 to
        /// 'Y'. Row order and row 0 must stay aligned for Bo_dau.
        /// </summary>
        public static readonly string[] VietNamChar = new string[]
        {
            "aAeEoOuUiIdDyY",
            "áàạảãâấầậẩẫăắằặẳẵ",
            "ÁÀẠẢÃÂẤẦẬẨẪĂẮẰẶẲẴ",
            "éèẹẻẽêếềệểễ",
            "ÉÈẸẺẼÊẾỀỆỂỄ",
            "óòọỏõôốồộổỗơớờợởỡ",
            "ÓÒỌỎÕÔỐỒỘỔỖƠỚỜỢỞỠ",
            "úùụủũưứừựửữ",
            "ÚÙỤỦŨƯỨỪỰỬỮ",
            "íìịỉĩ",
            "ÍÌỊỈĨ",
            "đ",
            "Đ",
            "ýỳỵỷỹ",
            "ÝỲỴỶỸ"
        };

        /// <summary>
        /// Các lệnh điều khiển theo từng file XML
        /// </summary>
        public static class LenhDieuKhien
        {
            // Static variables for commands
            public static string Lenh_XML2 { get; set; } = "";
            public static string Lenh_XML3 { get; set; } = "";
            public static string Lenh_XML4 { get; set; } = "";
            public static string Lenh_XML5 { get; set; } = "";
            public static string Lenh_XML9 { get; set; } = "";
        }

        // Khóa dùng khi ghi log ra file
        private static readonly object lockObj = new object();

        /// <summary>
        /// Hàm tách XML3 thành các file nhỏ theo mã nhóm
        /// </summary>
        public static void TachVaLuuTheoNhom()
        {
            // Reads the current record's XML3 and writes one file per MA_NHOM, NHOM_<code>.xml,
            // under Temp_XML//XML3, overwriting files of the same name. Files from earlier records
            // whose groups are absent now stay in the folder. A blank MA_NHOM gives NHOM_.xml, and
            // every error is swallowed.
            string xmlFilePath = @"Temp_XML//" + DocMaHoSo() + "_XML3.xml";
            string outputFolder = @"Temp_XML//XML3";

            try
            {
                if (!File.Exists(xmlFilePath))
                {
                    Console.WriteLine("Không tìm thấy file XML đầu vào.");
                    return;
                }

                // Đảm bảo thư mục đầu ra tồn tại
                Directory.CreateDirectory(outputFolder);

                // Đọc file XML
                XDocument doc = XDocument.Load(xmlFilePath);

                // Lấy tất cả CHI_TIET_DVKT có MA_NHOM
                var chiTietList = doc.Descendants("CHI_TIET_DVKT")
                    .Where(x => x.Element("MA_NHOM") != null);

                // Nhóm theo MA_NHOM
                var grouped = chiTietList
                    .GroupBy(x => x.Element("MA_NHOM")?.Value.Trim())
                    .OrderBy(g => g.Key);

                // Keys are ordered as strings, so "10" comes before "2". The grouped elements
                // already have a parent, so adding them to the new document copies them and leaves
                // the source unchanged.
                foreach (var group in grouped)
                {
                    string maNhom = group.Key;
                    string fileName = $"NHOM_{maNhom}.xml";
                    string filePath = Path.Combine(outputFolder, fileName);

                    // Tạo document mới chỉ chứa nhóm đó cho CHI_TIET_DVKT
                    XDocument newDoc = new XDocument(
                        new XElement("CHITIEU_CHITIET_DVKT_VTYT",
                            new XElement("DSACH_CHI_TIET_DVKT",
                                group
                            )
                        )
                    );

                    newDoc.Save(filePath);
                }
            }
            catch (Exception)
            {

            }
        }

        public class XMLFullCreator
        {
            /// <summary>
            /// Wraps every &lt;code&gt;_XML*.xml file of the current record as a Base64 FILEHOSO
            /// inside one HOSO. It then inserts the raw text of CHUKYDONVI.txt right after
            /// THONGTINHOSO and writes UTF-8 to fileOutput. A missing CHUKYDONVI.txt or folder ends
            /// in ShowE with no output file.
            /// </summary>
            public static void TaoFileXMLFull(string thuMucXML, string fileOutput, string maCSKCB)
            {
                try
                {
                    XElement giamdinhhs = new XElement("GIAMDINHHS",
                        new XElement("THONGTINDONVI",
                            new XElement("MACSKCB", maCSKCB)
                        ),
                        new XElement("THONGTINHOSO",
                            new XElement("NGAYLAP", DateTime.Now.ToString("yyyyMMdd")),
                            new XElement("SOLUONGHOSO", "1"),
                            new XElement("DANHSACHHOSO",
                                new XElement("HOSO")
                            )
                        )
                    );

                    // Lấy các bảng của hồ sơ đang kiểm tra: <MA>_XML*.xml
                    string[] xmlFiles = Directory.GetFiles(thuMucXML, DocMaHoSo() + "_XML*.xml");

                    XElement hosoNode = giamdinhhs
                        .Element("THONGTINHOSO")?
                        .Element("DANHSACHHOSO")?
                        .Element("HOSO");

                    foreach (string file in xmlFiles)
                    {
                        string fileName = Path.GetFileNameWithoutExtension(file);
                        // Keeps the text after the last underscore before XML: "ABC_XML1" gives
                        // "XML1", and "A_B_XML10" gives "XML10".
                        fileName = fileName.Substring(fileName.LastIndexOf("_XML") + 1);
                        // The raw bytes are encoded. Because every four Base64 characters encode
                        // three bytes, dropping the first four characters removes exactly the
                        // three-byte prefix and leaves the rest valid.
                        string base64 = Convert.ToBase64String(File.ReadAllBytes(file));

                        // Loại bỏ "77u/" (BOM) ở đầu chuỗi base64
                        if (base64.StartsWith("77u/"))
                            base64 = base64.Substring(4);

                        hosoNode.Add(new XElement("FILEHOSO",
                            new XElement("LOAIHOSO", fileName.ToUpper()), // Ví dụ: XML1 → XML1
                            new XElement("NOIDUNGFILE", base64)
                        ));
                    }
                    // Đọc nội dung raw từ CHUKYDONVI.txt
                    string chuKyRaw = File.ReadAllText(Path.Combine(thuMucXML, "CHUKYDONVI.txt"), Encoding.UTF8);
                    // Tạo nội dung file XML hoàn chính
                    string xmlContent = giamdinhhs.ToString(); // chưa có chữ ký
                    // Splicing by text inserts the signature exactly as stored rather than escaped
                    // as element content. The tree holds one THONGTINHOSO and the file contents
                    // are Base64, so only one closing tag is matched.
                    string finalXmlContent = xmlContent.Replace("</THONGTINHOSO>", "</THONGTINHOSO>" + Environment.NewLine + chuKyRaw);
                    File.WriteAllText(fileOutput, finalXmlContent, Encoding.UTF8);
                }
                catch (Exception ex)
                {
                    ShowE("❌ Lỗi khi tạo file XML full: " + ex.Message + "\r\n" + ex.StackTrace);
                }
            }
        }

        /// <summary>
        /// Hàm bỏ dấu
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string Bo_dau(string str)
        {
            // Starts at row 1 because row 0 holds the replacement letters. Every accented
            // character becomes its plain letter, so "Đường" gives "Duong". A null str throws
            // NullReferenceException.
            for (int i = 1; i < VietNamChar.Length; i++)
            {
                for (int j = 0; j < VietNamChar[i].Length; j++)
                    str = str.Replace(VietNamChar[i][j], VietNamChar[0][i - 1]);
            }
            return str;
        }

        /// <summary>
        /// Hàm ghi log lỗi ra file txt
        /// </summary>
        /// <param name="DuongDanLuu"></param>
        /// <param name="TenFileLuu_txt"></param>
        /// <param name="noiDungLuu"></param>
        public static void GhiLogLoi_TXT_File(string DuongDanLuu, string TenFileLuu_txt, string noiDungLuu)
        {
            try
            {
                // The path is based on the application's base directory, unlike the ERROR folders,
                // which are relative to the current directory.
                string rootDir = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, DuongDanLuu);
                Directory.CreateDirectory(rootDir);
                string filePath = Path.Combine(rootDir, TenFileLuu_txt);
                string log = noiDungLuu ?? "";
                // lockObj keeps appends from threads of this process from interleaving within one
                // file.
                lock (lockObj)
                {
                    File.AppendAllText(filePath, log + Environment.NewLine);
                }
            }
            catch (Exception ex)
            {
                ThongBao($"Lỗi khi ghi log: {ex.Message}", "HamDungChung", "E5841112");
            }
        }

        /// <summary>
        /// Hàm mã hóa MD5
        /// </summary>
        /// <param name="noidung"></param>
        /// <returns></returns>
        public static string Ma_Hoa_MD5(string noidung)
        {
            MD5CryptoServiceProvider x = new MD5CryptoServiceProvider();
            // ASCII encoding turns every non-ASCII character into '?', so "Đ" and "?" hash alike.
            // The result is 32 upper-case hex characters.
            byte[] bs = System.Text.Encoding.ASCII.GetBytes(noidung);
            bs = x.ComputeHash(bs);
            System.Text.StringBuilder s = new System.Text.StringBuilder();
            foreach (byte b in bs)
            {
                s.Append(b.ToString("X2"));
            }
            return s.ToString();
        }

        /// <summary>
        /// Hàm lấy ra IP công cộng của máy tính
        /// </summary>
        /// <returns></returns>
        public static string GetPublicIP()
        {
            try
            {
                using (WebClient wc = new WebClient())
                {
                    // The service address comes from app settings; a missing key or any network
                    // error returns "Không xác định".
                    return wc.DownloadString(System.Configuration.ConfigurationManager.AppSettings["api.ipify.org"]).Trim();
                }
            }
            catch
            {
                return "Không xác định";
            }
        }

        public static string Lay_CSKCB1(string Ma_cskcb)
        {
            // Returns the name of the first unit whose MA_CSKCB equals Ma_cskcb exactly, otherwise
            // "False". Load errors go through ThongBao and also return "False".
            string ketqua = "False";
            string ma_bv = "";
            //Đọc danh mục cơ sở KCB từ file DM_CSKCB
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load("DM_CSKCB.xml");
                foreach (XmlNode node in xmlDoc.ChildNodes)
                {
                    if (node.Name == "Danh_Muc_CS_KCB")
                    {
                        foreach (XmlNode node1 in node.ChildNodes)
                        {
                            string ten_bv = "";
                            foreach (XmlNode node2 in node1.ChildNodes)
                            {
                                if (node2.Name == "MA_CSKCB")
                                {
                                    ma_bv = node2.InnerText;
                                }
                                if (node2.Name == "TEN_CSKCB")
                                {
                                    ten_bv = node2.InnerText;
                                }
                            }
                            // The break leaves the loop over units, so the first matching unit's
                            // name is kept.
                            if (Ma_cskcb == ma_bv)
                            {
                                ketqua = ten_bv;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ThongBao(ex.Message, "HamDungChung", "Mã lỗi E48162245");
            }
            return ketqua;
        }
    }
}
