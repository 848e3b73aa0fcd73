using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;

namespace ObsaVio
{
    public class Xml_RAM_Storage
    {
        // Lưu trữ tạm thời các XML từ XML01 đến XML15
        private Dictionary<string, DataTable> _xmlTables = new Dictionary<string, DataTable>();

        /// <summary>
        /// Ghi log lỗi phần mềm ra console.
        /// </summary>
        private void save_loi_phan_mem(string log)
        {
            Console.WriteLine("LOG ERROR: " + log);
        }

        // Ánh xạ tên bảng XML (XML02, XML03, ...) đến tên node gốc trong file XML
        public static readonly Dictionary<string, string> _bangNodeMap = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "XML01", "TONG_HOP" },
            { "XML02", "CHI_TIET_THUOC" },
            { "XML03", "CHI_TIET_DVKT" },
            { "XML04", "CHI_TIET_CLS" },
            { "XML05", "CHI_TIET_DIEN_BIEN_BENH" },
            { "XML06", "HO_SO_BENH_AN_CHAM_SOC_VA_DIEU_TRI_HIV_AIDS" },
            { "XML07", "CHI_TIEU_DU_LIEU_GIAY_RA_VIEN" },
            { "XML08", "CHI_TIEU_DU_LIEU_TOM_TAT_HO_SO_BENH_AN" },
            { "XML09", "DU_LIEU_GIAY_CHUNG_SINH" },
            { "XML10", "CHI_TIEU_DU_LIEU_GIAY_NGHI_DUONG_THAI" },
            { "XML11", "CHI_TIEU_DU_LIEU_GIAY_CHUNG_NHAN_NGHI_VIEC_HUONG_BAO_HIEM_XA_HOI" },
            { "XML12", "Giamdinhykhoa" },
            { "XML13", "CHI_TIEU_GIAYCHUYENTUYEN" },
            { "XML14", "CHI_TIEU_GIAYHEN_KHAMLAI" },
            { "XML15", "CHITIET_DIEUTRI_BENHLAO" }
        };

        public void LuuXmlVaoRam(string noiDungXmlCon, string tenBangXMLxx)
        {
            // Phương thức này LUÔN nạp dữ liệu từ 'noiDungXmlCon' vào 'this._xmlTables[tenBangXMLxx]',
            // GHI ĐÈ lên dữ liệu cũ.
            // Giả định: `noiDungXmlCon` là một XML *con* hợp lệ (ví dụ: chỉ chứa <XML0><FILE1><CHI_TIET_DVKT>...</CHI_TIET_DVKT></FILE1></XML0>)
            // `tenBangXMLxx` là tên bảng để lưu (ví dụ: "XML03")

            save_loi_phan_mem($"Bắt đầu LuuXmlVaoRam cho bảng: {tenBangXMLxx}");
            try
            {
                // 1. Kiểm tra tính hợp lệ của tên bảng
                if (!_bangNodeMap.ContainsKey(tenBangXMLxx))
                {
                    save_loi_phan_mem($"Lỗi: Tên bảng '{tenBangXMLxx}' không hợp lệ hoặc không có trong danh sách ánh xạ.");
                    throw new ArgumentException($"Tên bảng '{tenBangXMLxx}' không hợp lệ hoặc không có trong danh sách ánh xạ.");
                }

                string nodeDongCanTim = _bangNodeMap[tenBangXMLxx];
                save_loi_phan_mem($"Nạp XML con cho bảng {tenBangXMLxx}, node: {nodeDongCanTim}");

                // 2. Phân tích 'noiDungXmlCon'
                XDocument xDoc = XDocument.Parse(noiDungXmlCon);

                // 3. Lấy các phần tử dòng từ XML
                var dsNodeDong = xDoc.Descendants(nodeDongCanTim).ToList();

                if (!dsNodeDong.Any())
                {
                    save_loi_phan_mem($"Không có dòng nào cho bảng {tenBangXMLxx} (node '{nodeDongCanTim}') trong XML đã truyền. Bỏ qua.");
                    return; // Không tạo bảng nếu không có dữ liệu
                }

                // 4. Lấy cấu trúc cột từ dòng đầu tiên
                var firstNode = dsNodeDong.First();
                List<string> cacTenCot = firstNode.Elements().Select(e => e.Name.LocalName).Distinct().ToList();

                // 5. Lấy hoặc Tạo DataTable trong RAM
                DataTable dtXML;
                if (_xmlTables.ContainsKey(tenBangXMLxx))
                {
                    // Bảng đã tồn tại: Lấy ra và XÓA SẠCH dữ liệu cũ (giữ cấu trúc)
                    dtXML = _xmlTables[tenBangXMLxx];
                    dtXML.Clear();
                    foreach (string tenCot in cacTenCot.Where(c => !dtXML.Columns.Contains(c)))
                    {
                        dtXML.Columns.Add(tenCot, typeof(string)); // Bổ sung cột mới, tất cả là string
                    }
                    save_loi_phan_mem($"Đã xóa dữ liệu cũ của bảng {tenBangXMLxx} trước khi nạp lại.");
                }
                else
                {
                    // Bảng chưa tồn tại: Tạo mới cấu trúc
                    dtXML = new DataTable(tenBangXMLxx);
                    foreach (string tenCot in cacTenCot.Distinct())
                    {
                        dtXML.Columns.Add(tenCot, typeof(string)); // Tất cả là string
                    }
                    _xmlTables[tenBangXMLxx] = dtXML;
                }

                // 6. Điền dữ liệu
                foreach (XElement dongNode in dsNodeDong)
                {
                    DataRow dr = dtXML.NewRow();
                    foreach (string tenCot in cacTenCot.Distinct())
                    {
                        dr[tenCot] = (dongNode.Element(tenCot) != null)
                                     ? dongNode.Element(tenCot).Value.Trim()
                                     : string.Empty;
                    }
                    dtXML.Rows.Add(dr);
                }

            }
            catch (Exception ex)
            {
                save_loi_phan_mem($"**LỖI** LuuXmlVaoRam cho bảng '{tenBangXMLxx}': {ex.Message}");
            }
        }

        public DataTable LayBangTuRam(string tenBang)
        {
            if (_xmlTables.ContainsKey(tenBang))
            {
                return _xmlTables[tenBang];
            }
            else
            {
                return null;
            }
        }

        public Dictionary<string, DataTable> LayTatCaBang()
        {
            return _xmlTables;
        }

        // Phương thức tĩnh:
        // Tìm tên bảng dựa trên tên node
        public static string GetTableNameByNodeName(string nodeName)
        {
            // Dùng StringComparer.OrdinalIgnoreCase để so khớp không phân biệt
            // hoa thường, chính xác cho cả "CHI_TIET_DVKT"
            return _bangNodeMap
                .FirstOrDefault(x => x.Value.Equals(nodeName, StringComparison.OrdinalIgnoreCase))
                .Key;
        }

        public string Lay_gia_tri_xml1(string tenCotCanLay)
        {
            save_loi_phan_mem($"[Form] Bắt đầu Lay_gia_tri_xml1: Lấy giá trị cột '{tenCotCanLay}' từ hàng đầu tiên.");
            try
            {
                // 2. Lấy DataTable 'XML01' từ RAM
                DataTable dtXML01 = this.LayBangTuRam("XML01");

                // 3. Kiểm tra
                if (dtXML01 == null || dtXML01.Rows.Count == 0)
                {
                    save_loi_phan_mem("[Form] Lỗi: Bảng 'XML01' không tồn tại hoặc không có dữ liệu trong RAM.");
                    return null;
                }

                // 4. Kiểm tra cột có tồn tại không
                if (!dtXML01.Columns.Contains(tenCotCanLay))
                {
                    save_loi_phan_mem($"[Form] Lỗi: Bảng 'XML01' không chứa cột '{tenCotCanLay}'.");
                    return null;
                }

                // 5. Lấy hàng đầu tiên (index 0)
                DataRow firstRow = dtXML01.Rows[0];

                // 6. Lấy giá trị và trả về
                string giaTri = firstRow.Field<string>(tenCotCanLay);
                save_loi_phan_mem($"[Form] Đã tìm thấy giá trị '{tenCotCanLay}' = '{giaTri}' từ hàng đầu tiên của 'XML01'.");
                return giaTri;
            }
            catch (Exception ex)
            {
                save_loi_phan_mem($"[Form] Lỗi khi lấy giá trị từ XML01: {ex.Message}");
                return null;
            }
        }

        // ===================== XML3 RAM STORAGE =====================
        // Lưu DataTable XML3 đã đọc vào RAM một lần duy nhất,
        // tái sử dụng trong toàn bộ phiên chương trình, tránh đọc đĩa nhiều lần.

        private static readonly Dictionary<string, DataTable> _xmlRamTables = new Dictionary<string, DataTable>();

        /// <summary>
        /// Lưu DataTable XML3 vào RAM (ghi đè nếu đã có).
        /// </summary>
        public static void LuuXML3(DataTable dt)
        {
            _xmlRamTables["XML3"] = dt;
        }

        /// <summary>
        /// Lấy DataTable XML3 từ RAM. Trả về null nếu chưa được nạp.
        /// </summary>
        public static DataTable LayXML3()
        {
            return _xmlRamTables.ContainsKey("XML3") ? _xmlRamTables["XML3"] : null;
        }

        /// <summary>
        /// Kiểm tra xem XML3 đã được nạp vào RAM chưa.
        /// </summary>
        public static bool DaCoXML3()
        {
            return _xmlRamTables.ContainsKey("XML3") && _xmlRamTables["XML3"] != null && _xmlRamTables["XML3"].Rows.Count > 0;
        }

        /// <summary>
        /// Xóa XML3 khỏi RAM (gọi khi cần reset trước khi xử lý hồ sơ mới).
        /// </summary>
        public static void XoaXML3()
        {
            if (_xmlRamTables.ContainsKey("XML3")) _xmlRamTables.Remove("XML3");
        }

        /// <summary>
        /// Xóa toàn bộ dữ liệu XML trong RAM.
        /// </summary>
        public static void ClearTatCa()
        {
            _xmlRamTables.Clear();
        }
    }
}
