using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using ObsaVio;
using Form = System.Windows.Forms.Form;


namespace ElveDor
{
    public partial class ElveDor : Form
    {
        public class XMLFullCreator_old
        {
            public static void TaoFileXMLFull(string thuMucXML, string fileOutput, string maCSKCB)
            {
                try
                {
                    // Tạo phần tử XML gốc
                    XElement giamdinhHS = new XElement("GIAMDINHHS",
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
                        new XElement("CHUKYDONVI") // Dự phòng, chưa dùng ở đây
                    );

                    // Lấy tất cả file XML bắt đầu bằng XML*.xml
                    var tenFileXml = Directory.GetFiles(thuMucXML, "XML*.xml");
                    var hoSoNode = giamdinhHS.Element("THONGTINHOSO")?.Element("DANHSACHHOSO")?.Element("HOSO");

                    foreach (var filePath in tenFileXml)
                    {
                        string tenFile = Path.GetFileNameWithoutExtension(filePath);
                        string base64 = Convert.ToBase64String(File.ReadAllBytes(filePath));

                        if (base64.StartsWith("77u/"))
                            base64 = base64.Substring(4);

                        hoSoNode.Add(new XElement("FILEHOSO",
                            new XElement("LOAIHOSO", tenFile.ToUpper()),
                            new XElement("NOIDUNGFILE", base64)
                        ));
                    }

                    // Tạo tài liệu XML từ phần tử gốc
                    var document = new XDocument(new XDeclaration("1.0", "utf-8", null), giamdinhHS);

                    // Đường dẫn file CHUKYDONVI.txt
                    string pathChuKy = Path.Combine(thuMucXML, "CHUKYDONVI.txt");
                    HamDungChung.ShowE(pathChuKy);

                    // Kiểm tra nếu có file CHUKYDONVI.txt → ghép thay node và ký
                    if (File.Exists(pathChuKy))
                    {
                        HamDungChung.ShowE($"✅ Tìm thấy file CHUKYDONVI.txt, sẽ ký trước khi lưu.");

                        // Đọc nội dung chuỗi XML đã ký
                        string signedXml = File.ReadAllText(pathChuKy, Encoding.UTF8);

                        // Tìm node CHUKYDONVI
                        var chuKyNode = giamdinhHS.Element("CHUKYDONVI");
                        if (chuKyNode == null)
                        {
                            chuKyNode = new XElement("CHUKYDONVI");
                            giamdinhHS.Add(chuKyNode);
                        }
                        chuKyNode.RemoveNodes(); // Xóa nội dung cũ nếu có
                        // Thêm nội dung đã ký → ảnh hưởng nội dung được ký (phải đúng thời điểm)
                        chuKyNode.Add(XElement.Parse(signedXml));

                        // Tạo lại XmlDocument để xuất đúng kiểu
                        XmlDocument xmlDoc = new XmlDocument();
                        using (XmlReader reader = giamdinhHS.CreateReader())
                        {
                            xmlDoc.Load(reader);
                        }

                        // ✅ Lưu file từ XmlDocument
                        xmlDoc.Save(fileOutput);
                    }
                    else
                    {
                        HamDungChung.ShowE($"⚠️ Không tìm thấy file CHUKYDONVI.txt, sẽ lưu XML mà không ký.");

                        // Nếu không có file ký → lưu bình thường bằng LINQ
                        document.Save(fileOutput, SaveOptions.None);
                    }

                    HamDungChung.ShowE("✅ Đã lưu file XML Full: " + fileOutput);

                    if (File.Exists(fileOutput))
                    {
                        HamDungChung.ShowE("✅ Đã tạo thành công file XML Full: " + fileOutput);
                    }
                    else
                    {
                        HamDungChung.ShowE("❌ Không tìm thấy file XML Full sau khi tạo: " + fileOutput);
                    }
                }
                catch (Exception ex)
                {
                    HamDungChung.ShowE($"Lỗi khi tạo file XML full: {ex.Message}\r\n{ex.StackTrace}");
                }
            }

        }

    }
}
