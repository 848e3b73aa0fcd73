/*
 * Checks one service line of XML3 data for time clashes with other recorded services, either by
 * the same performer or on the same machine. Each clash adds a Vietnamese message to DS_Loi_XML3
 * and increments so_loi_xml3, both shared state of the partial class. Kiem_Tra_Trung_Gio filters
 * the in-memory table DuLieuDungChung.DATA_PTTT_DaLam with a DataView RowFilter and sorts each
 * match by the PHAN_LOAI of both services. Kiem_Tra_Trung_Gio_MAY queries a per-month SQL table by
 * MA_MAY and names machines through LAY_TEN_MAY. The remaining methods register services in
 * DM_DICH_VU_SU_DUNG or look up group codes from local XML files, with an HTTP API as fallback.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using static ObsaVio.HamDungChung;

namespace ObsaVio
{
    internal partial class XML_03_CHECKER
    {
        #region Method Kiem_Tra_Trung_Gio
        /// <summary>
        /// Compares this service's interval [NGAY_TH_YL, NGAY_KQ] with rows in
        /// DuLieuDungChung.DATA_PTTT_DaLam whose NGUOI_THUC_HIEN contains the same performer
        /// code(s). Rows from the same MA_LK, or with MA_NHOM '1', are excluded. The method returns
        /// nothing; it reports only by appending to DS_Loi_XML3 and so_loi_xml3. Errors at three
        /// nesting levels are handled differently: staff lookup and per-row errors are shown,
        /// filter errors are logged, and anything else is shown by the outermost catch.
        /// </summary>
        public void Kiem_Tra_Trung_Gio(
          string NGAY_TH_YL,
          string NGAY_KQ,
          string STT,
          string TEN_DICH_VU,
          string NGUOI_THUC_HIEN,
          string MA_LK,
          string MA_DV,
          string MA_NHOM
          )
        {
            try
            {
                // Check Ngày rỗng
                if (NGAY_TH_YL == "" && MA_NHOM != "13")
                {
                    // This message has no trailing "\r\n", unlike the clash messages below. The
                    // early return means no other check runs for this line. When MA_NHOM is "13",
                    // an empty date skips this error and is later excluded by the NGAY_TH_YL != ""
                    // guard.
                    DS_Loi_XML3 += xuong_dong_tab + "Dich vụ: " + MA_DV + " - " + TEN_DICH_VU +
                        " - Ngày thực hiện y lênh trống";
                    so_loi_xml3 += 1;
                    return;
                }
                // The returned code steers the whole check. "1" skips it entirely, "4" switches to
                // the equal-time filter, and "5" selects the first per-row branch below.
                string PHAN_LOAI = LAY_THONG_TIN_DM_DICH_VU_SU_DUNG(MA_DV, "PHAN_LOAI"); // Lấy thông tin phân loại tại danh mục (0 - Mặc định, 1 - Khám bệnh , 3 - Xét nghiệm , 4 - Nội soi)
                // The check runs only when the BAT_LOI_TRUNG_GIO setting is "1". Every other value
                // silently skips it.
                if (PHAN_LOAI != "1" && BAT_LOI_TRUNG_GIO == "1" && NGAY_TH_YL != "")
                {
                // HoTen and ChuCDanh are only used to label messages. They are declared at method
                // level, so a fallback value set for one matched row stays for all later rows.
                string HoTen = "";
                string ChuCDanh = "";

                using (SqlConnection tmpCon = new SqlConnection(connectionString_130))
                {
                    tmpCon.Open();

                    try
                    {
                        // The lookup uses the whole NGUOI_THUC_HIEN string as MACCHN. A multi-code
                        // value such as "A1;B2" is therefore looked up as one code. If no row is
                        // found, the names stay empty and the "Số CCHN " fallback below is used.
                        SqlCommand selectCommand = new SqlCommand("SELECT * from DM_Nhan_Vien WHERE MACCHN = @MACCHN", tmpCon);
                        selectCommand.Parameters.AddWithValue("@MACCHN", NGUOI_THUC_HIEN ?? "");
                        SqlDataReader myReader = selectCommand.ExecuteReader();

                        // Only the first matching staff row is read. CHUCDANH_NN codes 1, 3 and 5
                        // become the short titles BS, ĐD and KTV, and any other value is shown as
                        // stored.
                        if (myReader.Read())
                        {
                            HoTen = myReader["HO_TEN"].ToString();
                            ChuCDanh = myReader["CHUCDANH_NN"].ToString();
                            if (ChuCDanh == "1")
                            {
                                ChuCDanh = "BS";
                            }

                            if (ChuCDanh == "3")
                            {
                                ChuCDanh = "ĐD";
                            }
                            if (ChuCDanh == "5")
                            {
                                ChuCDanh = "KTV";
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failed staff lookup is shown to the user, but the clash check still
                        // continues with empty names.
                        Thong_bao(MA_LK + " - " + ex.Message + "\r\n" + ex.StackTrace, "Mã lỗi E4071923565");
                    }
                }

                // Both times are parsed as numbers, so a clash test is a numeric range comparison.
                // Parsing uses the current culture. An empty or non-numeric NGAY_KQ throws here
                // and is reported by the outermost catch.
                double Start_time = double.Parse(NGAY_TH_YL);
                    double End_time = double.Parse(NGAY_KQ);

                    // The four conditions together match any overlap. They cover the other row
                    // containing this start, containing this end, starting inside this interval,
                    // or ending inside it. Example with this interval [100,130]: a row [120,150]
                    // matches the END and START_TIME tests, a row [90,200] matches START, and a
                    // row [130,160] matches because every bound is inclusive.
                    string SQLDICH_VU_SU_DUNG_START = $"(NGAY_TH_YL <= '{Start_time}' AND '{Start_time}' <= NGAY_KQ)";
                    string SQLDICH_VU_SU_DUNG_END = $"(NGAY_TH_YL <= '{End_time}' AND '{End_time}' <= NGAY_KQ)";
                    string SQLNGAY_KQ_START_TIME = $"('{Start_time}' <= NGAY_TH_YL AND NGAY_TH_YL <= '{End_time}')";
                    string SQLNGAY_KQ_END_TIME = $"('{Start_time}' <= NGAY_KQ AND NGAY_KQ <= '{End_time}')";

                    string SQLNGUOI_THUC_HIEN;

                    // With several codes, every code must appear in the row. "A1; B2" becomes
                    // NGUOI_THUC_HIEN LIKE '%A1%' AND NGUOI_THUC_HIEN LIKE '%B2%'. A null
                    // NGUOI_THUC_HIEN throws on Contains and lands in the outermost catch.
                    if (NGUOI_THUC_HIEN.Contains(";"))
                    {
                        var tach_nguoi_thuc_hien = NGUOI_THUC_HIEN
                            .Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                            .Select(ma => ma.Trim())
                            .Where(ma => !string.IsNullOrEmpty(ma))
                            .Select(ma => $"NGUOI_THUC_HIEN LIKE '%{EscapeRowFilterLike(ma)}%'");

                        SQLNGUOI_THUC_HIEN = string.Join(" AND ", tach_nguoi_thuc_hien);
                    }
                    else
                    {
                        // With no performer code there is nothing to compare against, so the
                        // method ends without recording an error.
                        if (string.IsNullOrEmpty(NGUOI_THUC_HIEN))
                        {
                            return;
                        }
                        SQLNGUOI_THUC_HIEN = $"NGUOI_THUC_HIEN LIKE '%{EscapeRowFilterLike(NGUOI_THUC_HIEN)}%'";
                    }

                    // Single quotes are doubled so the MA_LK value stays one literal inside the
                    // filter expression.
                    string MA_LK_FILTER = (MA_LK ?? "").Replace("'", "''");

                    // The final filter reads: performer match AND any of the four overlaps AND a
                    // different MA_LK AND MA_NHOM not '1'. Clashes inside the same MA_LK are never
                    // reported by this method.
                    string SQLSTRING = " " + SQLNGUOI_THUC_HIEN + //Kiểm tra người thực hiện trước và sau giờ thực hiện
                        @" AND (" + SQLDICH_VU_SU_DUNG_START + " OR " + SQLDICH_VU_SU_DUNG_END + " OR " + SQLNGAY_KQ_START_TIME + " OR " + SQLNGAY_KQ_END_TIME +
                        @") AND MA_LK <> '" + MA_LK_FILTER + @"' AND MA_NHOM <> '1'";

                    if (PHAN_LOAI == "4") // Nếu là dịch vụ nội soi, chỉ kiểm tra với y lệnh và kết quả trùng nhau.
                    {
                        // For PHAN_LOAI "4" the overlap test is replaced by exact equality of the
                        // start or end value. A row [100,200] against this [100,130] matches on
                        // start, but a row [110,120] does not.
                        SQLSTRING = $@" {SQLNGUOI_THUC_HIEN}  AND (NGAY_TH_YL = {Start_time} OR NGAY_KQ = {End_time}) AND MA_LK <> '{MA_LK_FILTER}' AND MA_NHOM <> '1'";

                    }

                    try
                    {
                        // Tạo DataView để lọc dữ liệu từ DATA_PTTT_DaLam mà không cần SQL
                        DataView XML3 = new DataView(DuLieuDungChung.DATA_PTTT_DaLam);
                        // A RowFilter that cannot be parsed throws here. It is caught by the
                        // handler at 312, which logs it through save_loi_phan_mem instead of
                        // showing it.
                        XML3.RowFilter = SQLSTRING;
                    
                        // Kiểm tra DataView có hợp lệ hay không
                        if (XML3 != null && XML3.Table != null && XML3.Table.Columns.Count > 0)
                        {

                            // Chuyển các dòng lọc được thành DataTable mới
                            DataTable XML3_LOC = XML3.ToTable();
                            // The rows were already copied into XML3_LOC by ToTable, so the view
                            // is no longer needed.
                            XML3.Dispose();
                            XML3 = null;

                            int count_temp = XML3_LOC.Rows.Count;
                            if (count_temp > 0)
                            {
                                // Duyệt qua các dòng trong DataTable kết quả
                                foreach (DataRow item in XML3_LOC.Rows)
                                {

                                    try
                                    {

                                        // The matched row's own category decides which of the
                                        // three branches below applies. These branches are
                                        // mutually exclusive for one row. The first needs this
                                        // PHAN_LOAI to be "5" and the other not "4", the second
                                        // needs this PHAN_LOAI not "5" and the other not "4", and
                                        // the third needs the other to be "4".
                                        string PHAN_LOAI_SQL = LAY_THONG_TIN_DM_DICH_VU_SU_DUNG(item["MA_DICH_VU"].ToString(), "PHAN_LOAI");
                                        // When this service is category "5", only identical start
                                        // text and identical end text are reported. A row matching
                                        // both produces two messages and adds 2 to so_loi_xml3.
                                        if (PHAN_LOAI == "5" && PHAN_LOAI_SQL != "1" && PHAN_LOAI_SQL != "3" && PHAN_LOAI_SQL != "4")
                                        {
                                            // Equality here compares the raw input string with the
                                            // row's text, not the parsed numbers. Values such as
                                            // "100" and "100.0" would not count as equal.
                                            if (NGAY_TH_YL == item["NGAY_TH_YL"].ToString())
                                            {
                                                if (ChuCDanh == "")
                                                {
                                                    ChuCDanh = "Số CCHN ";
                                                }

                                                if (HoTen == "")
                                                {
                                                    HoTen = NGUOI_THUC_HIEN;
                                                }
                                                DS_Loi_XML3 += xuong_dong_tab + "Dich vụ: " + MA_DV + " - " + TEN_DICH_VU + " - [" + chuyen_doi_ngay(NGAY_TH_YL) + 
                                                    " - " + chuyen_doi_ngay(NGAY_KQ) + "] (" + STT + @") có thời gian bắt đầu thực hiện cùng lúc 
      dịch vụ: " + item["MA_DICH_VU"].ToString() + " " + item["TEN_DICH_VU"].ToString() + " - [" + chuyen_doi_ngay(item["NGAY_TH_YL"].ToString()) + 
      " - " + chuyen_doi_ngay(item["NGAY_KQ"].ToString()) + "] cho BN: " + item["MA_LK"].ToString() + " Do nhóm " + ChuCDanh + ": " + HoTen + " thực hiện (Nhóm 5)\r\n";

                                                so_loi_xml3 += 1;
                                                THEM_PHAN_LOAI_DV(item["MA_DICH_VU"].ToString(), item["TEN_DICH_VU"].ToString(), item["MA_NHOM"].ToString());
                                            }
                                            // This branch uses ChuCDanh and HoTen as they stand.
                                            // If the start branch never ran, they can still be
                                            // empty. Unlike the start branch, it does not call
                                            // THEM_PHAN_LOAI_DV.
                                            if (NGAY_KQ == item["NGAY_KQ"].ToString())
                                            {
                                                DS_Loi_XML3 += xuong_dong_tab + "Dich vụ: " + MA_DV + " - " + TEN_DICH_VU + " - [" + chuyen_doi_ngay(NGAY_TH_YL) + 
                                                    " - " + chuyen_doi_ngay(NGAY_KQ) + @"] (" + STT + @") có thời gian kết thúc thực hiện cùng lúc 
      dịch vụ: " + item["MA_DICH_VU"].ToString() + " " + item["TEN_DICH_VU"].ToString() + " - [" + chuyen_doi_ngay(item["NGAY_TH_YL"].ToString()) + 
      " - " + chuyen_doi_ngay(item["NGAY_KQ"].ToString()) + "] cho BN: " + item["MA_LK"].ToString() +" Do nhóm " + ChuCDanh + ": " + HoTen + " thực hiện(Nhóm 5)\r\n";

                                                so_loi_xml3 += 1;
                                            }
                                        }
                                        // When neither service is in categories 1, 3, 4 or 5, any
                                        // overlap found by the filter counts as a clash.
                                        // CHO_PHEP_DE_GIO then decides whether touching boundaries
                                        // are reported.
                                        if(PHAN_LOAI != "5" && PHAN_LOAI_SQL != "1" && PHAN_LOAI_SQL != "3" && PHAN_LOAI_SQL != "4" && PHAN_LOAI_SQL != "5")
                                        {
                                            if (ChuCDanh == "")
                                            {
                                                ChuCDanh = "Số CCHN ";
                                            }

                                            if (HoTen == "")
                                            {
                                                HoTen = NGUOI_THUC_HIEN;
                                            }
                                            if (CHO_PHEP_DE_GIO != "1")
                                            {
                                                // For MA_CSKCB "38726" the message names the patient
                                                // from the row's hoten column instead of MA_LK. If
                                                // that column is missing, the lookup throws and the
                                                // row is reported by the handler at 300.
                                                if (MA_CSKCB == "38726")
                                                {
                                                    DS_Loi_XML3 += xuong_dong_tab + "Dich vụ: " + MA_DV + " - " + TEN_DICH_VU + " - [" + chuyen_doi_ngay(NGAY_TH_YL) + 
                                                        " - " + chuyen_doi_ngay(NGAY_KQ) + @"] (" + STT + @") trùng giờ thực hiện 
      dịch vụ: " + item["MA_DICH_VU"].ToString() + " " + item["TEN_DICH_VU"].ToString() + " - [" + chuyen_doi_ngay(item["NGAY_TH_YL"].ToString()) +
                                                        " - " + chuyen_doi_ngay(item["NGAY_KQ"].ToString()) + "] cho BN: " + item["hoten"].ToString() + " Do " + ChuCDanh + ": " + HoTen + " thực hiện " + PHAN_LOAI + "\r\n";
                                                }
                                                else
                                                {
                                                    DS_Loi_XML3 += xuong_dong_tab + "Dich vụ: " + MA_DV + " - " + TEN_DICH_VU + " - [" + chuyen_doi_ngay(NGAY_TH_YL) +
                                                        " - " + chuyen_doi_ngay(NGAY_KQ) + @"] (" + STT + @") trùng giờ thực hiện 
      dịch vụ: " + item["MA_DICH_VU"].ToString() + " " + item["TEN_DICH_VU"].ToString() + " - [" + chuyen_doi_ngay(item["NGAY_TH_YL"].ToString()) +
                                                        " - " + chuyen_doi_ngay(item["NGAY_KQ"].ToString()) + "] cho BN: " + item["MA_LK"].ToString() + " Do " + ChuCDanh + ": " + HoTen + " thực hiện " + PHAN_LOAI + "\r\n";
                                                }
                                                so_loi_xml3 += 1;
                                                // The other row's service is added to
                                                // DM_DICH_VU_SU_DUNG with category '0' if it is not
                                                // already listed there.
                                                THEM_PHAN_LOAI_DV(item["MA_DICH_VU"].ToString(), item["TEN_DICH_VU"].ToString(), item["MA_NHOM"].ToString());

                                            }
                                            else
                                            {
                                                // When CHO_PHEP_DE_GIO is "1", one service ending
                                                // exactly when the other starts is allowed. With
                                                // this [100,130], a row [130,160] is skipped because
                                                // NGAY_KQ equals its NGAY_TH_YL, while a row
                                                // [120,150] is still reported.
                                                if(NGAY_TH_YL != item["NGAY_KQ"].ToString() && NGAY_KQ != item["NGAY_TH_YL"].ToString())
                                                {
                                                    if (MA_CSKCB == "38726")
                                                    {
                                                        DS_Loi_XML3 += xuong_dong_tab + "Dich vụ: " + MA_DV + " - " + TEN_DICH_VU + " - [" + chuyen_doi_ngay(NGAY_TH_YL) + " - " + chuyen_doi_ngay(NGAY_KQ) + 
                                                            @"] (" + STT + @") trùng giờ thực hiện 
      dịch vụ: " + item["MA_DICH_VU"].ToString() + " " + item["TEN_DICH_VU"].ToString() + " - [" + chuyen_doi_ngay(item["NGAY_TH_YL"].ToString()) +
                                                        " - " + chuyen_doi_ngay(item["NGAY_KQ"].ToString()) + "] cho BN: " + item["hoten"].ToString() + " Do " + ChuCDanh + ": " + HoTen + " thực hiện\r\n";
                                                    }
                                                    else
                                                    {
                                                        DS_Loi_XML3 += xuong_dong_tab + "Dich vụ: " + MA_DV + " - " + TEN_DICH_VU + " - [" + chuyen_doi_ngay(NGAY_TH_YL) + " - " + chuyen_doi_ngay(NGAY_KQ) + 
                                                            @"] (" + STT + @") trùng giờ thực hiện 
      dịch vụ: " + item["MA_DICH_VU"].ToString() + " " + item["TEN_DICH_VU"].ToString() + " - [" + chuyen_doi_ngay(item["NGAY_TH_YL"].ToString()) +
                                                        " - " + chuyen_doi_ngay(item["NGAY_KQ"].ToString()) + "] cho BN: " + item["MA_LK"].ToString() + " Do " + ChuCDanh + ": " + HoTen + " thực hiện\r\n";
                                                    }
                                                    so_loi_xml3 += 1;
                                                    THEM_PHAN_LOAI_DV(item["MA_DICH_VU"].ToString(), item["TEN_DICH_VU"].ToString(), item["MA_NHOM"].ToString());
                                                }
                                            }
                                        
                                        }
                                        // When the other service is category "4", only an
                                        // identical start or an identical end counts, whatever
                                        // category this service has. A row can still add two
                                        // messages, one for each.
                                        if(PHAN_LOAI_SQL == "4") // Pahn loaị nội soi chỉ kiểm tra trek với viejc trung giờ y lệnh và trung giờ kết quả của các dịch vụ nội soi
                                        {
                                            if (NGAY_TH_YL == item["NGAY_TH_YL"].ToString())
                                            {
                                                if (ChuCDanh == "")
                                                {
                                                    ChuCDanh = "Số CCHN ";
                                                }

                                                if (HoTen == "")
                                                {
                                                    HoTen = NGUOI_THUC_HIEN;
                                                }
                                                if (MA_CSKCB == "38726")
                                                {
                                                    DS_Loi_XML3 += xuong_dong_tab + "Dich vụ: " + MA_DV + " - " + TEN_DICH_VU + " - [" + chuyen_doi_ngay(NGAY_TH_YL) + 
                                                        " - " + chuyen_doi_ngay(NGAY_KQ) + "] (" + STT + @") có thời gian bắt đầu thực hiện cùng lúc 
      dịch vụ: " + item["MA_DICH_VU"].ToString() + " " + item["TEN_DICH_VU"].ToString() + " - [" + chuyen_doi_ngay(item["NGAY_TH_YL"].ToString()) +
                                                        " - " + chuyen_doi_ngay(item["NGAY_KQ"].ToString()) + "] cho BN: " + item["hoten"].ToString() + " Do " + ChuCDanh + ": " + HoTen + " thực hiện (Nhóm 5)\r\n";
                                                }
                                                else
                                                {
                                                    DS_Loi_XML3 += xuong_dong_tab + "Dich vụ: " + MA_DV + " - " + TEN_DICH_VU + " - [" + chuyen_doi_ngay(NGAY_TH_YL) +
                                                        " - " + chuyen_doi_ngay(NGAY_KQ) + "] (" + STT + @") có thời gian bắt đầu thực hiện cùng lúc 
      dịch vụ: " + item["MA_DICH_VU"].ToString() + " " + item["TEN_DICH_VU"].ToString() + " - [" + chuyen_doi_ngay(item["NGAY_TH_YL"].ToString()) +
                                                        " - " + chuyen_doi_ngay(item["NGAY_KQ"].ToString()) + "] cho BN: " + item["MA_LK"].ToString() + " Do " + ChuCDanh + ": " + HoTen + " thực hiện (Nhóm 5)\r\n";
                                                }
                                                so_loi_xml3 += 1;
                                                THEM_PHAN_LOAI_DV(item["MA_DICH_VU"].ToString(), item["TEN_DICH_VU"].ToString(), item["MA_NHOM"].ToString());
                                            }
                                            if (NGAY_KQ == item["NGAY_KQ"].ToString())
                                            {
                                                if (ChuCDanh == "")
                                                {
                                                    ChuCDanh = "Số CCHN ";
                                                }

                                                if (HoTen == "")
                                                {
                                                    HoTen = NGUOI_THUC_HIEN;
                                                }
                                                if (MA_CSKCB == "38726")
                                                {
                                                    DS_Loi_XML3 += xuong_dong_tab + "Dich vụ: " + MA_DV + " - " + TEN_DICH_VU + " - [" + chuyen_doi_ngay(NGAY_TH_YL) +
                                                        " - " + chuyen_doi_ngay(NGAY_KQ) + @"] (" + STT + @") có thời gian kết thúc thực hiện cùng lúc 
      dịch vụ: " + item["MA_DICH_VU"].ToString() + " " + item["TEN_DICH_VU"].ToString() + " - [" + chuyen_doi_ngay(item["NGAY_TH_YL"].ToString()) +
                                                        " - " + chuyen_doi_ngay(item["NGAY_KQ"].ToString()) + "] cho BN: " + item["hoten"].ToString() + " Do " + ChuCDanh + ": " + HoTen + " thực hiện(Nhóm 5)\r\n";
                                                }
                                                else
                                                {
                                                    DS_Loi_XML3 += xuong_dong_tab + "Dich vụ: " + MA_DV + " - " + TEN_DICH_VU + " - [" + chuyen_doi_ngay(NGAY_TH_YL) +
                                                        " - " + chuyen_doi_ngay(NGAY_KQ) + @"] (" + STT + @") có thời gian kết thúc thực hiện cùng lúc 
      dịch vụ: " + item["MA_DICH_VU"].ToString() + " " + item["TEN_DICH_VU"].ToString() + " - [" + chuyen_doi_ngay(item["NGAY_TH_YL"].ToString()) +
                                                        " - " + chuyen_doi_ngay(item["NGAY_KQ"].ToString()) + "] cho BN: " + item["MA_LK"].ToString() + " Do " + ChuCDanh + ": " + HoTen + " thực hiện(Nhóm 5)\r\n";
                                                }

                                                so_loi_xml3 += 1;
                                                THEM_PHAN_LOAI_DV(item["MA_DICH_VU"].ToString(), item["TEN_DICH_VU"].ToString(), item["MA_NHOM"].ToString());
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        // A failure on one matched row is shown together with the
                                        // filter text, and the loop continues with the next row.
                                        Thong_bao(MA_LK + " - " + ex.Message + "\r\n" + ex.StackTrace, "Mã lỗi E407210810: [" + SQLSTRING + "]");
                                    }
                                }
                            }
                        }
                        else
                        {
                        // This runs only when DATA_PTTT_DaLam has no columns. The null-conditional
                        // call makes it silent if no handler is attached.
                        BaoLoi?.Invoke("Dữ liệu đầu vào không hợp lệ hoặc thiếu cột.");
                        }
                    }
                    catch (Exception ex)
                    {
                        save_loi_phan_mem(MA_LK + " - " + ex.ToString() + " - \r\nMã lỗi XML_03_CHECKER E407192350: [" + SQLSTRING + "]");
                    }

                }
            }
            catch (Exception ex) 
            {
                Thong_bao(MA_LK + " - " + ex.Message + "\r\n" + ex.StackTrace, "Mã lỗi E48242202");
            }
        }
        #endregion
        /// <summary>
        /// Makes a value match literally inside a RowFilter LIKE pattern. The wildcard and bracket
        /// characters are wrapped in brackets, and quotes are doubled to keep the string literal
        /// closed. Example: "A*1'" becomes "A[*]1''". A null value throws at value.Length.
        /// </summary>
        private static string EscapeRowFilterLike(string value)
        {
            var sb = new System.Text.StringBuilder(value.Length);
            foreach (char c in value)
            {
                switch (c)
                {
                    case '*':
                    case '%':
                    case '[':
                    case ']':
                        sb.Append('[').Append(c).Append(']');
                        break;
                    case '\'':
                        sb.Append("''");
                        break;
                    default:
                        sb.Append(c);
                        break;
                }
            }
            return sb.ToString();
        }
        /// <summary>
        /// Reports every row in the start month's PTTT_Da_Lam table that uses the same non-empty
        /// MA_MAY under a different MA_LK and whose interval overlaps this one. Unlike
        /// Kiem_Tra_Trung_Gio, it runs a parameterised SQL query and does not look at categories or
        /// performers.
        /// </summary>
        public void Kiem_Tra_Trung_Gio_MAY(
        string NGAY_TH_YL,
        string NGAY_KQ,
        string STT,
        string TEN_DICH_VU,
        string MA_LK,
        string MA_DV,
        string MA_MAY)
        {
            try
            {
                if (string.IsNullOrEmpty(NGAY_TH_YL))
                {
                    // The message carries the code M0002 to tell it apart from the empty-date
                    // message in Kiem_Tra_Trung_Gio.
                    DS_Loi_XML3 += xuong_dong_tab + "Dịch vụ: " + MA_DV + " - " + TEN_DICH_VU +
                        " - Ngày thực hiện y lệnh trống (Code M0002)";
                    so_loi_xml3 += 1;
                    return;
                }

                // Xác định tháng và năm từ NGAY_TH_YL
                DateTime tmp_date = DateTime.ParseExact(NGAY_TH_YL, "yyyyMMddHHmm", System.Globalization.CultureInfo.InvariantCulture);
                // NGAY_TH_YL must be exactly yyyyMMddHHmm, or ParseExact throws and the catch at
                // 433 reports it. Only the start's year and month choose the table, so a service
                // running into the next month is checked against the start month only.
                string tmp_thang = tmp_date.ToString("MM");
                string tmp_nam = tmp_date.ToString("yyyy");

                // Bảng tạm theo tháng và năm
                string tableName = "PTTT_Da_Lam_" + tmp_nam + "_" + tmp_thang;

                // Khoảng thời gian dịch vụ
                string startTime = "CONVERT(FLOAT, @NGAY_TH_YL)";
                // The bounds stay SQL parameter expressions, and the conversion to FLOAT happens
                // in SQL Server on both the parameters and the columns. The same numeric interval
                // test as in Kiem_Tra_Trung_Gio is then applied.
                string endTime = "CONVERT(FLOAT, @NGAY_KQ)";
                string overlapStart = "(CONVERT(FLOAT, NGAY_TH_YL) <= " + startTime + " AND " + startTime + " <= CONVERT(FLOAT, NGAY_KQ))";
                string overlapEnd = "(CONVERT(FLOAT, NGAY_TH_YL) <= " + endTime + " AND " + endTime + " <= CONVERT(FLOAT, NGAY_KQ))";
                string inRangeStart = "(" + startTime + " <= CONVERT(FLOAT, NGAY_TH_YL) AND CONVERT(FLOAT, NGAY_TH_YL) <= " + endTime + ")";
                string inRangeEnd = "(" + startTime + " <= CONVERT(FLOAT, NGAY_KQ) AND CONVERT(FLOAT, NGAY_KQ) <= " + endTime + ")";

                // In mode "2" all bounds become strict, so intervals that only share an endpoint
                // no longer match. With this [100,130], a row [130,160] matches in the default
                // mode but not in mode "2".
                if (BAT_TRUNG_MAY_LAM == "2") // Nếu là chế độ chặn cứng (2), không cho trùng cả biên
                {
                    overlapStart = "(CONVERT(FLOAT, NGAY_TH_YL) < " + startTime + " AND " + startTime + " < CONVERT(FLOAT, NGAY_KQ))";
                    overlapEnd = "(CONVERT(FLOAT, NGAY_TH_YL) < " + endTime + " AND " + endTime + " < CONVERT(FLOAT, NGAY_KQ))";
                    inRangeStart = "(" + startTime + " < CONVERT(FLOAT, NGAY_TH_YL) AND CONVERT(FLOAT, NGAY_TH_YL) < " + endTime + ")";
                    inRangeEnd = "(" + startTime + " < CONVERT(FLOAT, NGAY_KQ) AND CONVERT(FLOAT, NGAY_KQ) < " + endTime + ")";
                }

                // SQLSTRING
                string SQLSTRING = @"
            SELECT * FROM " + tableName + @"
            WHERE MA_MAY = @MA_MAY
              AND MA_MAY IS NOT NULL AND MA_MAY <> ''
              AND (" + overlapStart + " OR " + overlapEnd + " OR " + inRangeStart + " OR " + inRangeEnd + @")
              AND MA_LK <> @MA_LK";

                // --- Thực thi ---
                using (SqlConnection tmpCon = new SqlConnection(connectionString_130))
                {
                    tmpCon.Open();
                    SqlCommand tmpCmd = new SqlCommand(SQLSTRING, tmpCon);
                    tmpCmd.Parameters.AddWithValue("@NGAY_TH_YL", NGAY_TH_YL);
                    tmpCmd.Parameters.AddWithValue("@NGAY_KQ", NGAY_KQ ?? "");
                    tmpCmd.Parameters.AddWithValue("@MA_MAY", MA_MAY ?? "");
                    tmpCmd.Parameters.AddWithValue("@MA_LK", MA_LK ?? "");
                    // The complete command text, with parameter values, is written out through
                    // save_loi_phan_mem every time this check runs.
                    save_loi_phan_mem(GetFullSqlCommand(tmpCmd));
                    SqlDataAdapter tmpDA = new SqlDataAdapter(tmpCmd);
                    DataTable XML3_LOC = new DataTable();
                    tmpDA.Fill(XML3_LOC);

                    // Blocks the calling thread for 200 ms after the query finishes and before any
                    // row is processed.
                    Thread.Sleep(200);
                    // Each matching row adds one message and one count. LAY_TEN_MAY opens its own
                    // connection for every row.
                    foreach (DataRow item in XML3_LOC.Rows)
                    {
                        string TEN_MAY = LAY_TEN_MAY(item["MA_MAY"].ToString());
                        string MA_DICH_VU_TRUNG = item["MA_DICH_VU"].ToString();
                        string TEN_DICH_VU_TRUNG = item["TEN_DICH_VU"].ToString();
                        string MA_LK_TRUNG = item["MA_LK"].ToString();
                        string gio_dv1_bd = chuyen_doi_ngay(NGAY_TH_YL);
                        string gio_dv1_kt = chuyen_doi_ngay(NGAY_KQ);
                        string gio_dv2_bd = chuyen_doi_ngay(item["NGAY_TH_YL"].ToString());
                        string gio_dv2_kt = chuyen_doi_ngay(item["NGAY_KQ"].ToString());

                        DS_Loi_XML3 += xuong_dong_tab + "Dịch vụ: " + MA_DV + " - " + TEN_DICH_VU + " - [" + gio_dv1_bd + " - " + gio_dv1_kt + @"] (STT " + STT + @") bị trùng giờ với
      dịch vụ: " + MA_DICH_VU_TRUNG + " " + TEN_DICH_VU_TRUNG + " - [" + gio_dv2_bd + " - " + gio_dv2_kt + @"] cho BN: " + MA_LK_TRUNG + @" tại máy: " + TEN_MAY + "\r\n";


                        so_loi_xml3 += 1;
                    }
                }
            }
            catch (Exception ex)
            {
                Thong_bao(MA_LK + " - " + ex.Message + "\r\n" + ex.StackTrace, "Mã lỗi E_MAY407210810");
            }
        }

        /// <summary>
        /// Returns the TEN_TB of the first DM_THIET_BI_AX row for the machine code. With no row it
        /// returns "Máy không rõ (code)". On any error it returns an error text instead of
        /// throwing, so that text shows up as the machine name in clash messages.
        /// </summary>
        public string LAY_TEN_MAY(string MA_MAY)
        {
            try
            {
                using (SqlConnection con = new SqlConnection(connectionString_130))
                {
                    string sql = @"SELECT TEN_TB FROM DM_THIET_BI_AX WHERE MA_MAY = @MA_MAY";
                    using (SqlCommand cmd = new SqlCommand(sql, con))
                    {
                        cmd.Parameters.AddWithValue("@MA_MAY", MA_MAY);
                        con.Open();
                        object result = cmd.ExecuteScalar();
                        return result != null ? result.ToString() : "Máy không rõ (" + MA_MAY + ")";
                    }
                }
            }
            catch (Exception ex)
            {
                return "Lỗi lấy tên máy: " + ex.Message;
            }
        }
        /// <summary>
        /// Adds a service to DM_DICH_VU_SU_DUNG with PHAN_LOAI '0' only when no row with that MA_DV
        /// exists yet. A blank code or name does nothing. Failures to open the connection or run
        /// the existence check propagate to the caller; in Kiem_Tra_Trung_Gio that is the per-row
        /// catch at 300. An insert failure is only shown to the user.
        /// </summary>
        public void THEM_PHAN_LOAI_DV(string MA_DV, string TEN_DV, string MA_NHOM)
        {
            if (string.IsNullOrWhiteSpace(MA_DV) || string.IsNullOrWhiteSpace(TEN_DV))
                return;

            string sqlCheck = @"SELECT 1 FROM DM_DICH_VU_SU_DUNG WHERE MA_DV = @MA_DV";
            string sqlInsert = @"INSERT INTO DM_DICH_VU_SU_DUNG (MA_DV, TEN_DV, PHAN_LOAI, MA_NHOM) VALUES (@MA_DV, @TEN_DV, '0', @MA_NHOM)";

            using (SqlConnection conn = new SqlConnection(connectionString_130))
            {
                conn.Open();

                using (SqlCommand cmdCheck = new SqlCommand(sqlCheck, conn))
                {
                    cmdCheck.Parameters.AddWithValue("@MA_DV", MA_DV);
                    object exists = cmdCheck.ExecuteScalar();
                    if (exists != null)
                        return;
                }

                using (SqlCommand cmdInsert = new SqlCommand(sqlInsert, conn))
                {
                    cmdInsert.Parameters.AddWithValue("@MA_DV", MA_DV);
                    cmdInsert.Parameters.AddWithValue("@TEN_DV", TEN_DV);
                    cmdInsert.Parameters.AddWithValue("@MA_NHOM", MA_NHOM);
                    try
                    {
                        cmdInsert.ExecuteNonQuery();
                    }
                    catch (Exception ex)
                    {
                        Thong_bao(ex.Message + "\r\n" + sqlInsert, "Mã lỗi E57102056");
                    }
                }
            }
        }


        /// <summary>
        /// Finds the group code first in DM_MA_NHOM_5937.xml, under root DANH_MUC_MA_NHOM, where
        /// each entry holds MA and MANHOM children. The first entry whose MA equals maDichVu wins.
        /// If the file cannot be read or has no match, the API is asked instead. An empty result
        /// means neither source gave a code.
        /// </summary>
        public async Task<string> LAY_MA_NHOM_5937(string maDichVu)
        { if (string.IsNullOrWhiteSpace(maDichVu)) return "";
            string ma_nhom = "";

            try
            {
                var doc = new XmlDocument();
                doc.Load("DM_MA_NHOM_5937.xml");
                foreach (XmlNode item in doc.ChildNodes)
                {
                    if (item.Name == "DANH_MUC_MA_NHOM")
                    {
                        foreach (XmlNode item_dm in item.ChildNodes)
                        {
                            // The codes are reset for every entry. If an entry repeats MA or
                            // MANHOM, the last occurrence is the one compared and returned.
                            string ma_dv = "", ma_nhom_dv = "";


                            // Lặp qua các node con trong item_dm để lấy MA và MANHOM
                            foreach (XmlNode chiTiet in item_dm.ChildNodes)
                            {
                                if (chiTiet.Name == "MA")
                                    ma_dv = chiTiet.InnerText;
                                else if (chiTiet.Name == "MANHOM")
                                    ma_nhom_dv = chiTiet.InnerText;

                            }

                            // Kiểm tra nếu maDichVu khớp với ma_dv
                            if (maDichVu == ma_dv)
                            {
                                ma_nhom = ma_nhom_dv;

                                return ma_nhom;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A read error is shown, but the lookup still falls through to the API.
                HamDungChung.ShowE(ex.Message + "\r\n" + ex.StackTrace + " - Lỗi đọc XML - Mã lỗi E5937");
            }
            // Trường hợp XML không thể đọc hoặc không tìm thấy dịch vụ, gọi API
            try
            {
                int soLanThu = 0;
                string ketQua = "";
                // Up to 5 attempts are made while the result stays empty. A response containing an
                // "error" key, or lacking Ma_nhom_5937, counts as empty and triggers another
                // attempt.
                while (soLanThu < 5 && string.IsNullOrEmpty(ketQua)) // Thử tối đa 5 lần nếu chưa có kết quả
                {
                    string url = System.Configuration.ConfigurationManager.AppSettings["dichvu.example"] + $"API/ThongTinDichVu.php?ma_dich_vu={maDichVu}";
                    using (var request = new HttpRequestMessage(HttpMethod.Get, url))
                    {
                        // Tạo CancellationTokenSource với 5 giây timeout
                        using (var cts = new CancellationTokenSource(TimeSpan.FromSeconds(5)))
                        {
                            // Each attempt is cancelled after 5 seconds. Cancellation, a
                            // non-success status or invalid JSON throws straight to the catch at
                            // 579, which ends all further attempts.
                            using (var response = await httpClient.SendAsync(request, cts.Token)) // Gửi yêu cầu với timeout cancel
                            { 
                                response.EnsureSuccessStatusCode();  // Kiểm tra nếu yêu cầu thành công

                                // Đọc nội dung phản hồi từ API
                                string jsonText = await response.Content.ReadAsStringAsync();

                                // Sử dụng JObject để parse JSON
                                JObject json = JObject.Parse(jsonText);

                                // Kiểm tra trong phản hồi JSON có lỗi hay không
                                if (!json.TryGetValue("error", out _))  // Không có lỗi trong phản hồi
                                { 
                                    ketQua = json["Ma_nhom_5937"]?.ToString() ?? ""; // Lấy mã nhóm từ phản hồi
                                }
                            }
                        }
                    }
                    soLanThu++;
                    // The 50 ms pause happens only after the first two empty attempts. Attempts 3
                    // to 5 follow each other immediately.
                    if (string.IsNullOrEmpty(ketQua) && soLanThu < 3)  // Nếu không lấy được kết quả và số lần thử còn dưới 3
                    {
                        await Task.Delay(50);  // Chờ 50ms trước khi thử lại
                    }
                }
                return ketQua;  // Trả về kết quả 
            }
            catch (Exception ex)
            {
                // An API failure is counted as an XML3 error for the current record, as well as
                // being logged. The method then returns an empty code.
                DS_Loi_XML3 += xuong_dong_tab + "\r\n         Không thể lấy dữ liệu từ API cho dịch vụ " + maDichVu + "\r\n";
                so_loi_xml3 += 1;
                save_loi_phan_mem("Không thể lấy dữ liệu từ API: https://dichvu.example/API/ThongTinDichVu.php?ma_dich_vu=" + maDichVu + "\r\n" + ex.Message + "\r\n" + ex.StackTrace);
                return "";
            }
        }

        /// <summary>
        /// Returns MA_NHOM_DVKT from the first DM_NHOM element, at any depth of
        /// DM_MA_NHOM_DICH_VU.xml, whose MA_DVKT equals MA_DV. The file is loaded again on every
        /// call. A missing file, malformed XML or any other error is shown to the user, and the
        /// result is then an empty string, the same as when nothing matches.
        /// </summary>
        public static string Lay_Ma_Nhom_Dich_vu(string MA_DV)
        {
            string macVuAn = "";

            // Kiểm tra xem file XML có tồn tại hay không
            try
            {
                XDocument xdoc = XDocument.Load("DM_MA_NHOM_DICH_VU.xml");

                // Tìm phần tử có chứa mã dịch vụ trong danh mục nhóm
                var dmNhom = xdoc.Descendants("DM_NHOM")
                    .FirstOrDefault(nhom => nhom.Element("MA_DVKT")?.Value == MA_DV);

                if (dmNhom != null)
                {
                    macVuAn = dmNhom.Element("MA_NHOM_DVKT")?.Value ?? "";
                }
            }
            catch (System.IO.FileNotFoundException)
            {
                HamDungChung.ShowE("Tệp 'DM_MA_NHOM_DICH_VU.xml' không tìm thấy.");
            }
            catch (XmlException ex)
            {
                HamDungChung.ShowE("Lỗi định dạng XML: " + ex.Message);
            }
            catch (Exception ex)
            {
                HamDungChung.ShowE(ex.Message + "\r\n" + ex.StackTrace + " - Mã lỗi E55102308");
            }

            return macVuAn;
        }
    }
}
