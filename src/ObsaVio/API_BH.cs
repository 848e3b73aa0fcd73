/*
 * Nested classes hold the values exchanged with the insurance gateway: a session answer wrapping
 * an access token, the body for sending a record file, a card-check request and the card-history
 * answer with its two lists. No attributes rename the properties, so any serializer sees the names
 * exactly as written, mixed case included. The only behaviour is GiaiThichMaThe, a pure
 * string-to-text map with no state and no calls to the other classes.
 */
using System;
using System.Collections.Generic;

namespace ObsaVio
{
    /// <summary>Requests and answers of the insurance gateway (token, send XML, card history).</summary>
    public class API_BH
    {
        /// <summary>
        /// Token set returned by a session request. expires_in is typed DateTime, so the answer's
        /// value must be readable as a date rather than as a number of seconds.
        /// </summary>
        public class APIKey
        {
            public string access_token { get; set; }
            public string id_token { get; set; }
            public string token_type { get; set; }
            public DateTime expires_in { get; set; }
        }

        /// <summary>
        /// Session answer: maKetQua is the result code as text; APIKey is the nested token object
        /// and stays null if the answer carries none.
        /// </summary>
        public class KQPhienLamViec
        {
            public string maKetQua { get; set; }
            public APIKey APIKey { get; set; }
        }

        public class API_GUI_XML
        {
            public string username { get; set; }
            public string loaiHoSo { get; set; }
            public string maTinh { get; set; }
            public string maCSKCB { get; set; }
            public string fileHS { get; set; }

            /// <summary>
            /// Fills every field in declaration order, so the argument order must match: username,
            /// loaiHoSo, maTinh, maCSKCB, then fileHS, which carries the file content as a string.
            /// </summary>
            public API_GUI_XML(string username, string loaiHoSo, string maTinh, string maCSKCB, string fileHS)
            {
                this.username = username;
                this.loaiHoSo = loaiHoSo;
                this.maTinh = maTinh;
                this.maCSKCB = maCSKCB;
                this.fileHS = fileHS;
            }
        }

        public class KQGuiHoSo
        {
            public string maKetQua { get; set; }
            public string thongDiep { get; set; }
            public string maGiaoDich { get; set; }
            public string thoiGianTiepNhan { get; set; }
        }

        public class ApiTheBHYT2024
        {
            public string maThe { get; set; }
            public string hoTen { get; set; }
            public string ngaySinh { get; set; }
            public string hoTenCb { get; set; }
            public string cccdCb { get; set; }

            /// <summary>
            /// Takes the five card-check values in declaration order; hoTenCb and cccdCb come last,
            /// after the card holder's own three values.
            /// </summary>
            public ApiTheBHYT2024(string maThe, string hoTen, string ngaySinh, string hoTenCb, string cccdCb)
            {
                this.maThe = maThe;
                this.hoTen = hoTen;
                this.ngaySinh = ngaySinh;
                this.hoTenCb = hoTenCb;
                this.cccdCb = cccdCb;
            }
        }

        /// <summary>
        /// One history entry. Every field is a string, the dates included, so no date format is
        /// checked when an answer is read into it.
        /// </summary>
        public class LichSuKCB
        {
            public string maHoSo { get; set; }
            public string maCSKCB { get; set; }
            public string ngayVao { get; set; }
            public string ngayRa { get; set; }
            public string tenBenh { get; set; }
            public string tinhTrang { get; set; }
            public string kqDieuTri { get; set; }
            public string lyDoVV { get; set; }
            /// <summary>
            /// TEMP1 to TEMP5 are plain string slots with no logic attached to them.
            /// </summary>
            public string TEMP1 { get; set; }
            public string TEMP2 { get; set; }
            public string TEMP3 { get; set; }
            public string TEMP4 { get; set; }
            public string TEMP5 { get; set; }
        }

        /// <summary>
        /// One entry of the check history, also all strings; maLoi is kept as text, like maKetQua
        /// elsewhere.
        /// </summary>
        public class LichSuKT
        {
            public string userKT { get; set; }
            public string thoiGianKT { get; set; }
            public string thongBao { get; set; }
            public string maLoi { get; set; }
        }

        /// <summary>
        /// The card-history answer: the holder's fields plus two lists. Nothing here creates the
        /// lists, so a consumer must handle null before iterating them.
        /// </summary>
        public class KQLichSuKCB
        {
            public string maKetQua { get; set; }
            public string ghiChu { get; set; }
            public string hoTen { get; set; }
            public string gioiTinh { get; set; }
            public string maDKBD { get; set; }
            public string maDKBDMoi { get; set; }
            public string gtTheTu { get; set; }
            public string gtTheDen { get; set; }
            public string gtTheTuMoi { get; set; }
            public string gtTheDenMoi { get; set; }
            public List<LichSuKCB> dsLichSuKCB2018 { get; set; }
            public List<LichSuKT> dsLichSuKT2018 { get; set; }
        }

        /// <summary>Mã kết quả kiểm tra thẻ của cổng giám định thành lời.</summary>
        public static string GiaiThichMaThe(string maKetQua)
        {
            // Exact, case-sensitive match on three-character codes: "000" maps to the valid-card
            // text, while "0" or "4" fall to the default. A null code also reaches the default,
            // and because null concatenates as empty it yields " - Mã kết quả chưa xác định".
            switch (maKetQua)
            {
                case "000": return "000 - Thẻ hợp lệ";
                case "004": return "004 - Thẻ cũ còn giá trị sử dụng";
                case "010": return "010 - Thẻ hết giá trị sử dụng";
                case "050": return "050 - Không tìm thấy thông tin thẻ";
                case "051": return "051 - Mã thẻ không đúng";
                case "060": return "060 - Sai họ tên";
                case "070": return "070 - Sai ngày sinh";
                case "101": return "101 - Lỗi kết nối cổng giám định";
                // An unknown code is echoed back in front of the fallback text, so the caller
                // still sees which code arrived.
                default: return maKetQua + " - Mã kết quả chưa xác định";
            }
        }
    }
}
