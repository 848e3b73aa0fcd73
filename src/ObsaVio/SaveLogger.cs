/*
 * Writes diagnostic text to disk and reads some of it back. Error entries go into a dated folder
 * tree under the base folder given to the constructor, and error-count files go into a relative
 * Temp_XML folder. Plain text goes into a folder beside the executable. Files written by
 * Save_Log_XML_To_Temp hold a count header line followed by the content, and DocLogXML_TuFilePath
 * parses that layout back into a count and a list of non-blank lines. DemSoDongXML counts detail
 * elements in an XML file, with the element names chosen by the source string stored at
 * construction. The three writers catch every exception, so failures show only as missing files or
 * a false result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;

namespace ObsaVio
{
    public class SaveLogger
    {
        private readonly string _baseFolder;

        /// <summary>
        /// Selects which element pair DemSoDongXML counts; any value other than "XML02" to "XML05"
        /// leaves the count at 0.
        /// </summary>
        private readonly string _logSource;

        public SaveLogger(string folderPath , string logSource)
        {
            _baseFolder = folderPath;
            _logSource = logSource;
        }


        public void SaveLoiPhanMem(string log, object caller = null, string customClassName = null)
        {
            try
            {
                // Date and time come from separate DateTime.Now reads, so a call spanning midnight
                // can put a 000000 file into the previous day's folder.
                string dateFolder = DateTime.Now.ToString("yyyyMMdd");
                string timeFile = DateTime.Now.ToString("HHmmss");

                // Ưu tiên: nếu có class tùy chỉnh, dùng nó
                string className = !string.IsNullOrEmpty(customClassName)
                    ? customClassName
                    : (caller != null ? caller.GetType().Name : "Unknown");

                // Resulting layout is base\ERROR\yyyyMMdd\className\HHmmss.txt.
                string fullFolderPath = Path.Combine(_baseFolder, "ERROR", dateFolder, className);
                if (!Directory.Exists(fullFolderPath))
                    Directory.CreateDirectory(fullFolderPath);

                // Names have one-second resolution, so two errors for the same class at 14:03:07
                // both append to 140307.txt.
                string fileName = timeFile + ".txt";
                string filePath = Path.Combine(fullFolderPath, fileName);

                string content = $"[{DateTime.Now:HH:mm:ss}] - {className} - {log}\n";
                File.AppendAllText(filePath, content, Encoding.UTF8);
            }
            catch
            {
                // Nếu lỗi thì bỏ qua
            }
        }


        //ghi log ra file txt
        public static void Save_Log_XML_To_Temp(string fileName, string logContent, int soLoi)
        {
            try
            {
                // Nothing is written unless there is at least one error and the content is longer
                // than five characters, so an older file of that name stays untouched.
                if (soLoi > 0 && !string.IsNullOrWhiteSpace(logContent)  && logContent.Length > 5)
                {
                    // Relative path, resolved against the process's current directory rather than
                    // the executable folder used by SaveStringToTXT.
                    string tempDir = "Temp_XML";
                    if (!Directory.Exists(tempDir))
                        Directory.CreateDirectory(tempDir);

                    string filePath = Path.Combine(tempDir, fileName);

                    // For fileName "A.xml" with soLoi 3, the header line is "SoLoiA:3".
                    var lines = new List<string>
                {
                    $"SoLoi{Path.GetFileNameWithoutExtension(fileName)}:{soLoi}",
                    logContent
                };

                    // Overwrites any existing file rather than appending.
                    File.WriteAllLines(filePath, lines, Encoding.UTF8);
                }
            }
            catch
            {
                // Bỏ qua lỗi khi ghi log tạm
            }
        }


        public static (int soLoi, List<string> logList) DocLogXML_TuFilePath(string filePath)
        {
            // A missing file yields a zero count and an empty list; other read errors are not
            // caught here and reach the caller.
            if (!File.Exists(filePath))
                return (0, new List<string>());

                var lines = File.ReadAllLines(filePath);
                int soLoi = 0;

                if (lines.Length > 0 && lines[0].Contains(":"))
                {
                    var parts = lines[0].Split(':');
                    // Needs exactly one colon: "SoLoiA:3" splits into two parts and gives 3, while
                    // a header with a second colon leaves the count at 0.
                    if (parts.Length == 2 && int.TryParse(parts[1].Trim(), out int loi))
                    {
                        soLoi = loi;
                    }
                }
                // The first line is always skipped as the header, even when it did not parse.
                var logList = lines.Skip(1).Where(x => !string.IsNullOrWhiteSpace(x)).ToList();

                return (soLoi, logList);
         }





        public int DemSoDongXML(string pathToXml)
        {
            // Đếm số dòng XML theo số lượng CHI_TIET_THUOC
            int jLenh = 0;
            // The checks are independent ifs, but since _logSource equals at most one value, at
            // most one branch runs.
            if (_logSource == "XML02")
            {
                if (!File.Exists(pathToXml))
                    throw new FileNotFoundException("Không tìm thấy file XML: " + pathToXml);

                var doc = XDocument.Load(pathToXml);
                // Descendants finds list containers at any depth and Elements counts only their
                // direct children, so several containers are summed.
                jLenh = doc.Descendants("DSACH_CHI_TIET_THUOC").Elements("CHI_TIET_THUOC").Count();
            }

            // Đếm số dòng XML theo số lượng CHI_TIET_DVKT
            if (_logSource == "XML03")
            {
                if (!File.Exists(pathToXml))
                    throw new FileNotFoundException("Không tìm thấy file XML: " + pathToXml);

                var doc = XDocument.Load(pathToXml);
                jLenh = doc.Descendants("DSACH_CHI_TIET_DVKT").Elements("CHI_TIET_DVKT").Count();
            }

            // Đếm số dòng XML theo số lượng CHI_TIET_CLS
            if (_logSource == "XML04")
            {
                if (!File.Exists(pathToXml))
                    throw new FileNotFoundException("Không tìm thấy file XML: " + pathToXml);

                var doc = XDocument.Load(pathToXml);
                jLenh = doc.Descendants("DSACH_CHI_TIET_CLS").Elements("CHI_TIET_CLS").Count();
            }


            // Đếm số dòng XML theo số lượng CHI_TIET_DIEN_BIEN_BENH
            if (_logSource == "XML05")
            {
                if (!File.Exists(pathToXml))
                    throw new FileNotFoundException("Không tìm thấy file XML: " + pathToXml);

                // Read as raw text so that characters rejected by the XML parser can be stripped
                // before parsing.
                var raw = File.ReadAllText(pathToXml, Encoding.UTF8);

                // Loại bỏ ký tự <chèn> trước khi parse
                raw = raw.Replace(((char)0x1C).ToString(), ""); // ký tự thật
                raw = raw.Replace("&#x1C;", "").Replace("&#x001C;", ""); // ký tự escape

                // IsXmlChar rejects a lone surrogate, so characters outside the Basic Multilingual
                // Plane are removed along with control characters.
                raw = new string(raw.Where(ch => System.Xml.XmlConvert.IsXmlChar(ch)).ToArray());


                // Also strips the literal text "0x1C" wherever it appears, including inside
                // element values.
                var doc = XDocument.Parse(raw.Replace("0x1C", ""));
               
                jLenh = doc.Descendants("DSACH_CHI_TIET_DIEN_BIEN_BENH").Elements("CHI_TIET_DIEN_BIEN_BENH").Count();

            }

            return jLenh;
        }


        
        public  static bool SaveStringToTXT(string ThuMuc, string TenFile, string NoiDung)
        {
            try
            {
                // Anchored to the executable folder, so the result does not depend on the current
                // directory.
                string appPath = Path.Combine(Application.StartupPath, ThuMuc);
                if (!Directory.Exists(appPath))
                {
                    Directory.CreateDirectory(appPath);// Tạo thư mục nếu chưa tồn tại
                }

                string duongDanFile = Path.Combine(appPath, TenFile);
                File.WriteAllText(duongDanFile, NoiDung);

                // Kiểm tra lại tối đa 5 lần
                int kiemTraLai = 5;
                // Polls up to five times at one-second intervals, blocking the calling thread for
                // at most about five seconds.
                while (!File.Exists(duongDanFile) && kiemTraLai > 0)
                {
                    System.Threading.Thread.Sleep(1000);
                    kiemTraLai--;
                }

                if (!File.Exists(duongDanFile))
                {
                    return false;
                }
                return true;
            }
            catch (Exception)
            {
                // Any failure, such as an invalid name or a denied write, returns false.
                return false;
            }
        }
    }
}
