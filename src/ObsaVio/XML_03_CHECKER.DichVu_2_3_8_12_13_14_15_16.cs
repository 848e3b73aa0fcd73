/*
 * Validates each service line (every CHI_TIET_DVKT element) of the loaded XML3 claim document
 * against record rules and catalog rules. Each broken rule appends a message to the shared
 * loi_dich_vu text and increments so_loi_xml3. For every row the method sends a countdown through
 * GuiTienDo, honours a STOP command, reads every field as a string, then runs checks chosen by
 * MA_NHOM, calling helper validators and querying the DM_THIET_BI_AX and DM_DICH_VU_AX tables
 * through connectionString_130. It also builds SQL text in the shared luu_pttt and luu_giuong
 * fields (DELETE statements followed by INSERT rows for procedure and bed records) without
 * executing it. Failures are caught at several nested levels, so one bad value ends only the
 * current check or row, and the run continues.
 */
using Newtonsoft.Json.Linq;
using OfficeOpenXml;
using OfficeOpenXml.Style;

using System;
using System.Collections.Concurrent;
using System.CodeDom;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Text.Json;

using System.Windows.Forms;

using System.Xml.Linq;

using static ObsaVio.HamDungChung;



namespace ObsaVio
{
    internal partial class XML_03_CHECKER
    {

        /// <summary>
        /// Checks that a file exists at filePath_xml1, then reads its rows from filePath_xml3.
        /// Nothing shared is reset here: loi_dich_vu, so_loi_xml3, luu_pttt, luu_giuong, stt_kham
        /// and ma_dv_kham keep what they already hold, and this method only appends to them. Header
        /// values such as MA_LK_XML01, NGAY_VAO_XML01, NGAY_SINH_BN and MA_LOAI_KCB_XML01 must
        /// already be set, because the row rules compare against them.
        /// </summary>
        public void Kiem_tra_XML3_DV_2_3_8_12_13_14_15_16()
        {
            // Counts rows already taken from the document. It drives the remaining-row figure sent
            // as progress and is printed in the row-level error message.
            int so_dong_da_lam = 0;
            if (File.Exists(filePath_xml1))
            {
                // A failure while loading or enumerating the document ends the whole run and is
                // only logged through save_loi_phan_mem (E55201832). Failures inside a row are
                // caught within the loop instead, so they never reach this handler.
                try
                {
                    // Load the XML document
                    XDocument xmldoc3 = XDocument.Load(filePath_xml3);

                    // Access specific elements and attributes
                    var descendants3 = xmldoc3.Descendants("CHI_TIET_DVKT");


                    foreach (var descendant3 in descendants3)
                    {

                        // Sends the number of rows still to do, not the number done. With
                        // So_dong_xml3 = 10, the first row sends "D10", the second "D9", and so on
                        // down to "D1" for the last row.
                        string tien_do = "D" + (So_dong_xml3 - so_dong_da_lam).ToString();
                        GuiTienDo(tien_do, "XML3");
                        so_dong_da_lam++;
                        // buoc and datathamchieu3 start fresh for every row. They only appear in
                        // the row-level catch message (E4120520), where they show how far the date
                        // handling of that row got.
                        int buoc = 0;
                        string datathamchieu3 = "";

                        // STTt is declared outside the inner try so every catch handler for this
                        // row can still print the row number.
                        string STTt = "";
                        try
                        {
                            // Checked at the start of each row, after the progress message. A STOP
                            // command leaves the loop at once, but the messages and SQL text
                            // already built for earlier rows are kept.
                            if (LenhDieuKhien.Lenh_XML3 == "STOP") { break; }
                            // Casting a missing XElement to string gives null, so every field
                            // falls back to an empty string. Later rules therefore test for ""
                            // rather than null, and numeric fields stay as text until they are
                            // parsed.
                            STTt = (string)descendant3.Element("STT") ?? "";
                            string MA_LKt = (string)descendant3.Element("MA_LK") ?? "";
                            // MA_LK is a shared field, not a local. Later error messages, the
                            // overlap helpers and the DELETE statements for stored rows read it,
                            // so it must hold the key of the row being checked before any of them
                            // run.
                            MA_LK = MA_LKt;
                            string MA_DICH_VU = (string)descendant3.Element("MA_DICH_VU") ?? "";
                            string MA_PTTT_QT = (string)descendant3.Element("MA_PTTT_QT") ?? "";
                            string MA_VAT_TU = (string)descendant3.Element("MA_VAT_TU") ?? "";
                            string MA_NHOM = (string)descendant3.Element("MA_NHOM") ?? "";
                            string TEN_NHOM = (string)descendant3.Element("TEN_NHOM") ?? "";
                            string GOI_VTYT = (string)descendant3.Element("GOI_VTYT") ?? "";
                            string TEN_VAT_TU = (string)descendant3.Element("TEN_VAT_TU") ?? "";
                            string TEN_DICH_VU = (string)descendant3.Element("TEN_DICH_VU") ?? "";
                            string MA_XANG_DAU = (string)descendant3.Element("MA_XANG_DAU") ?? "";
                            string DON_VI_TINH = (string)descendant3.Element("DON_VI_TINH") ?? "";
                            string PHAM_VI = (string)descendant3.Element("PHAM_VI") ?? "";
                            string SO_LUONG = (string)descendant3.Element("SO_LUONG") ?? "";
                            string DON_GIA_BV = (string)descendant3.Element("DON_GIA_BV") ?? "";
                            string DON_GIA_BH = (string)descendant3.Element("DON_GIA_BH") ?? "";
                            string TT_THAU = (string)descendant3.Element("TT_THAU") ?? "";
                            string TYLE_TT_DV = (string)descendant3.Element("TYLE_TT_DV") ?? "";
                            string TYLE_TT_BH = (string)descendant3.Element("TYLE_TT_BH") ?? "";
                            string THANH_TIEN_BV = (string)descendant3.Element("THANH_TIEN_BV") ?? "";
                            string THANH_TIEN_BH = (string)descendant3.Element("THANH_TIEN_BH") ?? "";
                            string T_TRANTT = (string)descendant3.Element("T_TRANTT") ?? "";
                            string MUC_HUONG = (string)descendant3.Element("MUC_HUONG") ?? "";
                            string T_NGUONKHAC_NSNN = (string)descendant3.Element("T_NGUONKHAC_NSNN") ?? "";
                            string T_NGUONKHAC_VTNN = (string)descendant3.Element("T_NGUONKHAC_VTNN") ?? "";
                            string T_NGUONKHAC_VTTN = (string)descendant3.Element("T_NGUONKHAC_VTTN") ?? "";
                            string T_NGUONKHAC_CL = (string)descendant3.Element("T_NGUONKHAC_CL") ?? "";
                            string T_NGUONKHAC = (string)descendant3.Element("T_NGUONKHAC") ?? "";
                            string T_BNTT = (string)descendant3.Element("T_BNTT") ?? "";
                            string T_BNCCT = (string)descendant3.Element("T_BNCCT") ?? "";
                            string T_BHTT = (string)descendant3.Element("T_BHTT") ?? "";
                            string MA_KHOA = (string)descendant3.Element("MA_KHOA") ?? "";
                            string MA_GIUONG = (string)descendant3.Element("MA_GIUONG") ?? "";
                            string MA_BAC_SI = (string)descendant3.Element("MA_BAC_SI") ?? "";
                            string NGUOI_THUC_HIEN = (string)descendant3.Element("NGUOI_THUC_HIEN") ?? "";
                            string MA_BENH = (string)descendant3.Element("MA_BENH") ?? "";
                            string MA_BENH_YHCT = (string)descendant3.Element("MA_BENH_YHCT") ?? "";
                            string NGAY_YL = (string)descendant3.Element("NGAY_YL") ?? "";
                            string NGAY_TH_YL = (string)descendant3.Element("NGAY_TH_YL") ?? "";
                            string NGAY_KQ = (string)descendant3.Element("NGAY_KQ") ?? "";
                            string MA_PTTT = (string)descendant3.Element("MA_PTTT") ?? "";
                            string VET_THUONG_TP = (string)descendant3.Element("VET_THUONG_TP") ?? "";
                            string PP_VO_CAM = (string)descendant3.Element("PP_VO_CAM") ?? "";
                            string VI_TRI_TH_DVKT = (string)descendant3.Element("VI_TRI_TH_DVKT") ?? "";
                            string MA_MAY = (string)descendant3.Element("MA_MAY") ?? "";
                            string MA_HIEU_SP = (string)descendant3.Element("MA_HIEU_SP") ?? "";
                            string TAI_SU_DUNG = (string)descendant3.Element("TAI_SU_DUNG") ?? "";

                            // A row whose MA_LK differs from the header record's key is reported
                            // through GuiTienDo with the "STOP" tag. The row is still validated
                            // below; nothing here skips it or ends the loop.
                            if (MA_LK_XML01 != MA_LKt)
                            {
                                GuiTienDo(MA_LKt, "STOP");
                            }

                            // Any exception thrown in the rule checks lands in the handler at the
                            // end (E407072202). It abandons only the remaining checks of this row,
                            // and the loop moves on to the next row.
                            try
                            {
                                // Rows of groups 10, 18 and 1 get no checks at all. Every other
                                // group runs the main rule block. Group 13 also runs the
                                // exam-count checks placed after that block.
                                if (MA_NHOM != "10")
                                {
                                    if (MA_NHOM != "18")
                                    {
                                        if (MA_NHOM != "1")
                                        {
                                            // Registers the service code, name and group through
                                            // THEM_PHAN_LOAI_DV before any rule for the row runs.
                                            THEM_PHAN_LOAI_DV(MA_DICH_VU, TEN_DICH_VU, MA_NHOM);
                                            if (NGAY_TH_YL != "")
                                            {
                                                // The ordering doctor is checked only when an
                                                // execution time exists, because that time is passed
                                                // to Kiem_Tra_CCHN as the date of the check.
                                                // Int32.Parse throws on a non-numeric STT, which
                                                // ends this row's checks through the outer handler.
                                                Kiem_Tra_CCHN(MA_DICH_VU, MA_BAC_SI, TEN_DICH_VU, Int32.Parse(STTt), "BS chỉ định", STTt, NGAY_TH_YL, MA_NHOM);
                                            }

                                            // Both helpers are called for every row in the main
                                            // block. They run before the numeric parsing below, so
                                            // they still run when a later parse of SO_LUONG or
                                            // NGAY_YL fails.
                                            Kiem_tra_nghi_lam(STTt, NGUOI_THUC_HIEN, MA_BAC_SI, NGAY_YL, NGAY_TH_YL, MA_DICH_VU, TEN_DICH_VU, TEN_VAT_TU);
                                            BS_CHI_DINH(STTt, NGAY_YL, MA_BAC_SI, MA_DICH_VU, TEN_DICH_VU, TEN_VAT_TU, MA_NHOM);

                                            // so_luong is assigned once from SO_LUONG and reused
                                            // by the bed-group quantity check near the end of the
                                            // block.
                                            float so_luong;
                                            if (MA_DICH_VU != "")
                                            {
                                                // Only the first two characters of the code are
                                                // compared. A code of one character makes Substring
                                                // throw, which ends this row's checks.
                                                string dau_ma_dv = MA_DICH_VU.Substring(0, 2);
                                                if (dau_ma_dv == "03")
                                                {
                                                    // Services whose code starts with "03" are limited
                                                    // to patients under 16, unless the catalog value
                                                    // CHO_PHEP_NGUOI_LON for the service is "1".
                                                    string CHO_PHEP_NGUOI_LON = LAY_THONG_TIN_DM_DICH_VU_SU_DUNG(MA_DICH_VU, "CHO_PHEP_NGUOI_LON");
                                                    if (CHO_PHEP_NGUOI_LON != "1")
                                                    {
                                                        // The first estimate of age uses calendar years
                                                        // only: the current year minus the birth year,
                                                        // ignoring month and day. It is kept only when
                                                        // either date string is shorter than eight
                                                        // characters.
                                                        int YearSinh = Int32.Parse(NGAY_SINH_BN.Substring(0, 4));
                                                        int YearCurrent = Int32.Parse(DateTime.Now.ToString("yyyy"));
                                                        int tuoi = YearCurrent - YearSinh;
                                                        // With both values in yyyyMMdd form, the difference
                                                        // of the two eight-digit numbers divided by 10000
                                                        // gives completed years. A difference of exactly
                                                        // 160000 gives 16. One day before the sixteenth
                                                        // birthday the difference ends in 9999 below that
                                                        // (for example 159999), which integer-divides to 15.
                                                        if (NGAY_SINH_BN.Length >= 8 && NGAY_YL.Length >= 8)
                                                        {
                                                            tuoi = (Int32.Parse(NGAY_YL.Substring(0, 8)) - Int32.Parse(NGAY_SINH_BN.Substring(0, 8))) / 10000;
                                                        }
                                                        // An age of 16 or more is an error. The message
                                                        // shows YearSinh, the birth year, not the computed
                                                        // age.
                                                        if (tuoi >= 16)
                                                        {
                                                            loi_dich_vu += xuong_dong_tab + "STT " + STTt + " Dịch vụ [" + MA_DICH_VU + " - " + TEN_DICH_VU + "], ngày [" + chuyen_doi_ngay(NGAY_YL) + "] (DỊCH VỤ CHỈ DÙNG CHO TRẺ EM < 16t) (" + YearSinh + ") ";
                                                            so_loi_xml3++;
                                                        }
                                                    }
                                                }
                                            }

                                            // SO_LUONG is parsed with the invariant culture, so
                                            // "1.5" reads as one and a half whatever the machine
                                            // locale is. An empty or malformed quantity throws and
                                            // ends the row's checks.
                                            so_luong = float.Parse(SO_LUONG, CultureInfo.InvariantCulture);
                                            // Any quantity above 1 is an error except for groups
                                            // 13, 14, 15, 16 and 18. A fractional value such as
                                            // 1.5 also counts as above 1. Groups 14 to 16 get
                                            // their own quantity message further down.
                                            if (so_luong > 1 && MA_NHOM != "13" && MA_NHOM != "14" && MA_NHOM != "15" && MA_NHOM != "16" && MA_NHOM != "18")
                                            {
                                                loi_dich_vu += xuong_dong_tab + "STT " + STTt + " Dịch vụ [" + MA_DICH_VU + " - " + TEN_DICH_VU + "], Có số lượng (" + so_luong + ") > 1";
                                                so_loi_xml3++;
                                            }

                                            if (MA_NHOM == "1")
                                            {
                                                if (MA_DICH_VU == "")
                                                {
                                                    loi_dich_vu += xuong_dong_tab + "STT " + STTt + " Dịch vụ [" + TEN_DICH_VU + "], MA_DICH_VU không được để trống khi mã nhóm bằng 1";
                                                    so_loi_xml3++;
                                                }
                                                else
                                                {
                                                    THEM_PHAN_LOAI_DV(MA_DICH_VU, TEN_DICH_VU, MA_NHOM);
                                                }
                                            }
                                            // Both values are yyyyMMddHHmm digit strings of equal
                                            // length, so comparing them as numbers gives
                                            // chronological order. An order time earlier than the
                                            // admission time is an error.
                                            if (double.Parse(NGAY_YL) < double.Parse(NGAY_VAO_XML01))
                                            {
                                                loi_dich_vu += xuong_dong_tab + "STT " + STTt + " Dịch vụ [" + MA_DICH_VU + " - " + TEN_DICH_VU + "], Ngày y lệnh [" + chuyen_doi_ngay(NGAY_YL) + "] trước ngày vào";
                                                so_loi_xml3++;
                                            }
                                            // A non-empty bed code must be exactly four characters
                                            // long. An empty bed code is handled separately for
                                            // the bed groups below.
                                            if (MA_GIUONG != "" && MA_GIUONG.Length != 4)
                                            {
                                                loi_dich_vu += xuong_dong_tab + "STT " + STTt + " Dịch vụ [" + MA_DICH_VU + " - " + TEN_DICH_VU + "], ngày [" + chuyen_doi_ngay(NGAY_YL) + "] MA_GIUONG [" + MA_GIUONG + "] Sai định dạng";
                                                so_loi_xml3++;
                                            }
                                            // From here on MA_DICH_VU holds at most 12 characters.
                                            // The group lookup, the catalog queries, the messages
                                            // and the stored INSERT rows all use the shortened
                                            // code.
                                            if (MA_DICH_VU.Length > 12)
                                            {
                                                MA_DICH_VU = MA_DICH_VU.Substring(0, 12);
                                            }
                                            // Result blocks the current thread until the lookup
                                            // task finishes. The group it returns is compared as
                                            // text with the group declared in the XML.
                                            string MA_NHOM_5937 = LAY_MA_NHOM_5937(MA_DICH_VU).Result;
                                            if (MA_NHOM_5937 != MA_NHOM)
                                            {
                                                // A mismatch with the catalog group is ignored for
                                                // groups 12 to 15. Every other group reports both
                                                // group codes together with their names from
                                                // GetTenNhomBySTT.
                                                if (MA_NHOM != "12" && MA_NHOM != "13" && MA_NHOM != "14" && MA_NHOM != "15")
                                                {
                                                    loi_dich_vu += xuong_dong_tab + "STT " + STTt + " Dịch vụ [" + MA_DICH_VU + " - " + TEN_DICH_VU + "], ngày [" + chuyen_doi_ngay(NGAY_YL) + "] kê sai mã nhóm 5937 [XML = " + MA_NHOM + " - " + GetTenNhomBySTT(MA_NHOM) + ", Mã nhóm 5937 = " + MA_NHOM_5937 + " - " + GetTenNhomBySTT(MA_NHOM_5937) + "]";
                                                    so_loi_xml3++;
                                                }
                                                
                                            }
                                            // The machine rules apply to groups 1, 2 and 3. A code
                                            // containing any space is an error, whatever the flag
                                            // below is set to.
                                            if (MA_NHOM == "1" || MA_NHOM == "2" || MA_NHOM == "3")
                                            {
                                                if (MA_MAY.IndexOf(" ") != -1)
                                                {
                                                    loi_dich_vu += xuong_dong_tab + "STT " + STTt + " Dịch vụ [" + MA_DICH_VU + " - " + TEN_DICH_VU + "] Mã máy [" + MA_MAY + "] chứa khoảng trắng";
                                                    so_loi_xml3++;
                                                }
                                                // The remaining machine checks, including the
                                                // machine overlap check, run only when
                                                // BAT_LOI_MA_MAY_TRONG is "1".
                                                if (BAT_LOI_MA_MAY_TRONG == "1")
                                                {
                                                    if (MA_MAY == "")
                                                    {
                                                        // An empty machine code is an error only when both
                                                        // catalog values for the service differ from "0". An
                                                        // empty catalog value also differs from "0", so a
                                                        // service with no catalog entry is flagged.
                                                        string MA_MAY_LAM = LAY_THONG_TIN_DM_DICH_VU_SU_DUNG(MA_DICH_VU, "MA_MAY_LAM");
                                                        string BAT_BUOC_CO_MAY = LAY_THONG_TIN_DM_DICH_VU_SU_DUNG(MA_DICH_VU, "BAT_BUOC_CO_MAY");
                                                        if (MA_MAY_LAM != "0" && BAT_BUOC_CO_MAY != "0")
                                                        {
                                                            loi_dich_vu += xuong_dong_tab + "STT " + STTt + " Dịch vụ [" + MA_DICH_VU + " - " + TEN_DICH_VU + "] Mã máy thực hiện dịch vụ trống";
                                                            so_loi_xml3++;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // A non-empty machine code must exist in
                                                        // DM_THIET_BI_AX. The code is sent as a parameter,
                                                        // so quotes inside it need no escaping.
                                                        string sql_thiet_bi = "SELECT * FROM DM_THIET_BI_AX WHERE MA_MAY = @MA_MAY";
                                                        using (SqlConnection conn = new SqlConnection(connectionString_130))
                                                        {
                                                            conn.Open();
                                                            SqlCommand command = new SqlCommand(sql_thiet_bi, conn);
                                                            command.Parameters.AddWithValue("@MA_MAY", MA_MAY);

                                                            try
                                                            {
                                                                // If the query or the reader throws, the error is
                                                                // logged as E55201852 and the allowed-machine check
                                                                // is skipped. The format check through LayTenNhomMay
                                                                // after this block still runs.
                                                                SqlDataReader reader = command.ExecuteReader();
                                                                if (!reader.Read())
                                                                {
                                                                    loi_dich_vu += xuong_dong_tab + "STT " + STTt + " Dịch vụ [" + MA_DICH_VU + " - " + TEN_DICH_VU + "] Mã máy thực hiện [" + MA_MAY + "] chưa ánh xạ";
                                                                    so_loi_xml3++;
                                                                }
                                                                else
                                                                {

                                                                    // MA_MAY_LAM lists the machine codes allowed for the
                                                                    // service. When it is empty, any mapped machine is
                                                                    // accepted.
                                                                    string MA_MAY_LAM = LAY_THONG_TIN_DM_DICH_VU_SU_DUNG(MA_DICH_VU, "MA_MAY_LAM");
                                                                    if (!String.IsNullOrEmpty(MA_MAY_LAM))
                                                                    {
                                                                        bool kiem_tra_may = false;
                                                                        // A semicolon-separated list passes if MA_MAY
                                                                        // contains any trimmed entry as a substring. With
                                                                        // MA_MAY_LAM "XQ; CT" and MA_MAY "CT.01", the entry
                                                                        // "CT" is found, so the row passes. Empty entries
                                                                        // are dropped by RemoveEmptyEntries.
                                                                        if (MA_MAY_LAM.Contains(";"))
                                                                        {
                                                                            // Split the string by ';'
                                                                            string[] may_lams = MA_MAY_LAM.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

                                                                            foreach (string may_lam in may_lams)
                                                                            {
                                                                                // Trim the part to remove any unnecessary spaces
                                                                                if (MA_MAY.Contains(may_lam.Trim()))
                                                                                {
                                                                                    kiem_tra_may = true;
                                                                                    break;
                                                                                }
                                                                            }
                                                                        }
                                                                        else
                                                                        {
                                                                            // A single allowed value is also tested by substring
                                                                            // containment, not by equality. The value is not
                                                                            // trimmed, unlike the entries of a list.
                                                                            if (MA_MAY.IndexOf(MA_MAY_LAM) != -1)
                                                                            {
                                                                                kiem_tra_may = true;
                                                                            }
                                                                        }
                                                                        if (!kiem_tra_may)
                                                                        {
                                                                            loi_dich_vu += xuong_dong_tab + "STT " + STTt + " Dịch vụ [" + MA_DICH_VU + " - " + TEN_DICH_VU + "] Mã máy thực hiện [" + MA_MAY + "] không đúng yêu cầu chọn [" + MA_MAY_LAM + "]";
                                                                            so_loi_xml3++;
                                                                        }
                                                                    }

                                                                }
                                                            }
                                                            catch (Exception ex)
                                                            {
                                                                save_loi_phan_mem("E55201852 " + ex.Message + "\r\n" + ex.StackTrace);
                                                            }
                                                        }


                                                        // LayTenNhomMay signals a badly formed machine code
                                                        // by returning text that contains "Lỗi". That text
                                                        // is appended to the message.
                                                        string MA_MAY_nhom = LayTenNhomMay(MA_MAY);
                                                        if (MA_MAY_nhom.IndexOf("Lỗi") != -1)
                                                        {
                                                            loi_dich_vu += xuong_dong_tab + "STT " + STTt + " Dịch vụ [" + MA_DICH_VU + " - " + TEN_DICH_VU + "] Mã máy thực hiện [" + MA_MAY + "] không đúng định dạng+" + MA_MAY_nhom;
                                                            so_loi_xml3++;
                                                        }
                                                    }

                                                    // Inside groups 1 to 3, only groups 2 and 3 reach
                                                    // the machine overlap check, and only when
                                                    // BAT_TRUNG_MAY_LAM is "1" or "2". It runs even when
                                                    // MA_MAY is empty.
                                                    if (MA_NHOM != "1" && (BAT_TRUNG_MAY_LAM == "1" || BAT_TRUNG_MAY_LAM == "2"))
                                                    {
                                                        //Kiểm tra chỉ bắt thời gian trùng nhau của nhóm (1,2,3) trùng máy làm
                                                        Kiem_Tra_Trung_Gio_MAY(NGAY_TH_YL, NGAY_KQ, STTt, TEN_DICH_VU, MA_LK, MA_DICH_VU, MA_MAY);
                                                    }
                                                }
                                            }


                                            // Some services require one of a set of diagnosis
                                            // codes. The catalog value MA_BENH_YEU_CAU holds
                                            // either one code or a semicolon-separated list; an
                                            // empty value means no requirement.
                                            string MA_BENH_YEU_CAU = LAY_THONG_TIN_DM_DICH_VU_SU_DUNG(MA_DICH_VU, "MA_BENH_YEU_CAU");
                                            if (MA_BENH_YEU_CAU != "")
                                            {
                                                int dem_yeu_cau = 0;
                                                int so_ky_tu = 0;
                                                // so_ky_tu counts the semicolons in the requirement.
                                                // It only appears in the two error messages of the
                                                // loop below and does not affect the result.
                                                if (MA_BENH_YEU_CAU.IndexOf(";") != -1)
                                                {
                                                    char find = ';';
                                                    foreach (char a in MA_BENH_YEU_CAU)
                                                    {
                                                        if (a == find)
                                                        {
                                                            so_ky_tu++;
                                                        }
                                                    }
                                                    string[] ma_bệnh_yêu_cầu = MA_BENH_YEU_CAU.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                                                    int kk = 0;
                                                    // Each required code is matched by substring against
                                                    // the whole MA_BENH field. With a requirement of
                                                    // "J18;J15" and MA_BENH "J18.0;I10", "J18" is found,
                                                    // so dem_yeu_cau becomes 1 and no error is raised.
                                                    while (kk < ma_bệnh_yêu_cầu.Length)
                                                    {
                                                        try
                                                        {
                                                            string ma_benh_yc = "";
                                                            try
                                                            {
                                                                ma_benh_yc = ma_bệnh_yêu_cầu[kk];
                                                                if (MA_BENH.IndexOf(ma_benh_yc) != -1)
                                                                {
                                                                    dem_yeu_cau++;
                                                                }
                                                            }
                                                            catch (Exception ex)
                                                            {
                                                                Thong_bao(MA_LKt + " - ROW=" + STTt + " - " + ex.Message + "\r\n" + ex.StackTrace, "Mã lỗi E48242152:" + STTt + "[" + so_ky_tu.ToString() + " - " + MA_BENH + "]");
                                                            }
                                                        }
                                                        catch (Exception ex)
                                                        {
                                                            Thong_bao(MA_LKt + " - ROW=" + STTt + " - " + ex.Message + "\r\n" + ex.StackTrace, "Mã lỗi E48242153:" + STTt + "[" + so_ky_tu.ToString() + " - " + MA_BENH + "]");
                                                        }
                                                        kk++;
                                                    }
                                                }
                                                else
                                                {
                                                    // The single-code case uses the same substring rule,
                                                    // so a shorter required code also matches longer
                                                    // codes that start with it.
                                                    if (MA_BENH.IndexOf(MA_BENH_YEU_CAU) != -1)
                                                    {
                                                        dem_yeu_cau++;
                                                    }
                                                }
                                                // The error is raised only when none of the required
                                                // codes appears.
                                                if (dem_yeu_cau == 0)
                                                {
                                                    loi_dich_vu += xuong_dong_tab + "STT " + STTt + " Dịch vụ [" + MA_DICH_VU + " - " + TEN_DICH_VU + "] không có mã bệnh yêu cầu [" + MA_BENH_YEU_CAU + "]";
                                                    so_loi_xml3++;
                                                }
                                            }

                                            //bat_loi_ten_dich_vu_ax
                                            if (BAT_LOI_AX_DICHVU == "1")
                                            {

                                                // Only names containing "[" have leading and
                                                // trailing whitespace trimmed. The bracketed part
                                                // stays in the name that the catalog query compares.
                                                if (TEN_DICH_VU.IndexOf("[") != -1)
                                                {
                                                    string ten_dv_truoc_ngoac = TEN_DICH_VU.Substring(0, TEN_DICH_VU.IndexOf("["));

                                                    TEN_DICH_VU = TEN_DICH_VU.TrimEnd().TrimStart();
                                                }

                                                // The default query accepts a match on either the
                                                // plain or the TEN_TT23 name. The price may match
                                                // any of four price columns.
                                                string ket_qua_query = "SELECT * FROM DM_DICH_VU_AX WHERE MA_DICH_VU = @MA_DICH_VU AND (TEN_DICH_VU = @TEN_DICH_VU OR TEN_TT23 = @TEN_DICH_VU) AND (DON_GIA LIKE @DON_GIA OR DON_GIA_01 LIKE @DON_GIA OR DON_GIA_02 LIKE @DON_GIA OR GIA_TT23 LIKE @DON_GIA)";

                                                // For admissions on or after Ngay_Ap_Gia_Dich_Vu
                                                // (both compared as yyyyMMdd integers), the
                                                // configured columns COT_TEN_DICH_VU and
                                                // COT_GIA_DICH_VU replace the fixed alternatives.
                                                // Column names cannot be SQL parameters, so they are
                                                // joined into the query text.
                                                if (int.Parse(NGAY_VAO_XML01.Substring(0, 8)) >= int.Parse(Ngay_Ap_Gia_Dich_Vu))
                                                {
                                                    ket_qua_query = "SELECT * FROM DM_DICH_VU_AX WHERE MA_DICH_VU = @MA_DICH_VU AND ( TEN_DICH_VU = @TEN_DICH_VU OR " + COT_TEN_DICH_VU + " = @TEN_DICH_VU) AND (DON_GIA LIKE @DON_GIA OR " + COT_GIA_DICH_VU + " LIKE @DON_GIA)";
                                                }

                                                using (SqlConnection conn = new SqlConnection(connectionString_130))
                                                {
                                                    conn.Open();
                                                    SqlCommand command = new SqlCommand(ket_qua_query, conn);
                                                    command.Parameters.AddWithValue("@MA_DICH_VU", MA_DICH_VU);
                                                    command.Parameters.AddWithValue("@TEN_DICH_VU", TEN_DICH_VU);
                                                    // The price pattern drops ".000" and wraps the rest
                                                    // in wildcards. "150000.000" becomes "%150000%",
                                                    // which LIKE matches against any stored price text
                                                    // containing 150000.
                                                    command.Parameters.AddWithValue("@DON_GIA", "%" + DON_GIA_BH.Replace(".000", "") + "%");

                                                    try
                                                    {
                                                        SqlDataReader reader = command.ExecuteReader();
                                                        // When no catalog row matches, the query text is
                                                        // logged first. Bed and exam groups (13 to 16) are
                                                        // then judged by the 2010 name lookup instead of
                                                        // being flagged at once.
                                                        if (!reader.Read())
                                                        {
                                                            save_loi_phan_mem(ket_qua_query);
                                                            if (MA_NHOM == "13" || MA_NHOM == "14" || MA_NHOM == "15" || MA_NHOM == "16")
                                                            {
                                                                // For groups 13 to 16, the missing mapping is an
                                                                // error only after a fixed admission-time threshold,
                                                                // and only when LayTenDichVu2010 returns null.
                                                                // Before that threshold these groups pass.
                                                                if (NgayGioStringSangSo(NGAY_VAO_XML01) > 202508010000)
                                                                {
                                                                    string ten_dich_vu_2010 = LayTenDichVu2010(MA_DICH_VU);
                                                                    if (ten_dich_vu_2010 == null)
                                                                    {
                                                                        loi_dich_vu += xuong_dong_tab + "STT " + STTt + " Dịch vụ [" + MA_DICH_VU + " - " + TEN_DICH_VU + " - " + DON_GIA_BH + "] chưa ánh xạ";
                                                                        so_loi_xml3++;
                                                                    }
                                                                }
                                                            }
                                                            else
                                                            {
                                                                // Every other group with no matching catalog row is
                                                                // reported as unmapped, together with its declared
                                                                // price.
                                                                loi_dich_vu += xuong_dong_tab + "STT " + STTt + " Dịch vụ [" + MA_DICH_VU + " - " + TEN_DICH_VU + " - " + DON_GIA_BH + "] chưa ánh xạ";
                                                                so_loi_xml3++;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            if (int.Parse(NGAY_VAO_XML01.Substring(0, 8)) >= int.Parse(Ngay_Ap_Gia_Dich_Vu))
                                                            {
                                                                //Kiểm tra cột [TEN_DICH_VU_25] có khớp/Đúng với [TEN_DICH_VU] trong file xml hay không?
                                                                string tenDichVuTheo25 = reader[COT_TEN_DICH_VU].ToString();
                                                                // After the switch date, the XML name must equal
                                                                // either the configured-column name or the plain
                                                                // TEN_DICH_VU of the matched row. Only the
                                                                // configured-column name appears in the message.
                                                                string tenDichVuTheo25_2 = reader["TEN_DICH_VU"].ToString();
                                                                if (tenDichVuTheo25 != TEN_DICH_VU && TEN_DICH_VU != tenDichVuTheo25_2)
                                                                {
                                                                    loi_dich_vu += xuong_dong_tab + "STT " + STTt + " Dịch vụ [" + MA_DICH_VU + " - " + TEN_DICH_VU + "] Tên dịch vụ không đúng với danh mục dịch vụ đã ánh xạ [" + tenDichVuTheo25 + "]";
                                                                    so_loi_xml3++;
                                                                }
                                                            }


                                                            // The catalog DON_GIA is compared with DON_GIA_BH
                                                            // only when both parse as numbers. If either does
                                                            // not parse, no price rule is applied to this row.
                                                            string LAY_DON_GIA_TA00_2017 = reader["DON_GIA"].ToString();
                                                            // Kiểm tra xem chuỗi có thể chuyển sang số hay không
                                                            if (double.TryParse(LAY_DON_GIA_TA00_2017, NumberStyles.Any, CultureInfo.InvariantCulture, out double donGiaTA00_2017) &&
                                                        double.TryParse(DON_GIA_BH, NumberStyles.Any, CultureInfo.InvariantCulture, out double donGiaBH))
                                                            {

                                                                // Both prices are rounded to three decimals, then
                                                                // compared through LamTronTien3ChuSoThapPhan on
                                                                // their string forms. Only a difference at that
                                                                // precision leads to the further checks below.
                                                                donGiaTA00_2017 = Math.Round(donGiaTA00_2017, 3);
                                                                donGiaBH = Math.Round(donGiaBH, 3);

                                                                if (LamTronTien3ChuSoThapPhan(donGiaTA00_2017.ToString()) != LamTronTien3ChuSoThapPhan(donGiaBH.ToString()))
                                                                {
                                                                    // On a mismatch, the configured price column is
                                                                    // tried next. An empty value there is reported as a
                                                                    // missing entry rather than as a wrong price.
                                                                    string LAY_DON_GIA_TA00 = reader[COT_GIA_DICH_VU].ToString();
                                                                    if (LAY_DON_GIA_TA00 == "")
                                                                    {
                                                                        loi_dich_vu += xuong_dong_tab + "STT " + STTt + " Dịch vụ [" + MA_DICH_VU + " - " + TEN_DICH_VU + " DON_GIA_DM = " + LAY_DON_GIA_TA00_2017 + ",DON_GIA_XML = " + DON_GIA_BH + "] chưa nhập " + COT_GIA_DICH_VU + " trong danh mục dịch vụ đã ánh xạ";
                                                                        so_loi_xml3++;
                                                                    }
                                                                    else
                                                                    {
                                                                        // Commas in the catalog value are turned into dots
                                                                        // so that "150000,5" parses as 150000.5 under the
                                                                        // invariant culture. A value that still fails to
                                                                        // parse throws and is logged as E55201836.
                                                                        donGiaTA00_2017 = Math.Round(double.Parse(LAY_DON_GIA_TA00.Replace(",", "."), CultureInfo.InvariantCulture), 3);
                                                                        donGiaBH = Math.Round(double.Parse(DON_GIA_BH, CultureInfo.InvariantCulture), 3);
                                                                        // When the configured price also differs, an
                                                                        // unmapped-price error is raised, and DON_GIA_01 is
                                                                        // examined as a last alternative. An empty or
                                                                        // unequal DON_GIA_01 adds a second message.
                                                                        if (donGiaTA00_2017 != donGiaBH)
                                                                        {
                                                                            string DON_GIA_TA00_01 = reader["DON_GIA_01"].ToString();
                                                                            save_loi_phan_mem(ket_qua_query);
                                                                            loi_dich_vu += xuong_dong_tab + "STT " + STTt + " Dịch vụ [" + MA_DICH_VU + " - " + TEN_DICH_VU + " - " + DON_GIA_BH + "] chưa ánh xạ ĐG: " + LAY_DON_GIA_TA00;
                                                                            so_loi_xml3++;
                                                                            if (DON_GIA_TA00_01 == "")
                                                                            {
                                                                                loi_dich_vu += xuong_dong_tab + "STT " + STTt + " Dịch vụ [" + MA_DICH_VU + " - " + TEN_DICH_VU + "] chưa nhập DON_GIA_02 trong danh mục dịch vụ đã ánh xạ";
                                                                                so_loi_xml3++;
                                                                            }
                                                                            else
                                                                            {
                                                                                // DON_GIA_01 fails if it does not parse or if its
                                                                                // three-decimal rounding differs from the XML price.
                                                                                // Either way the query text is logged and one more
                                                                                // error is counted.
                                                                                if (!double.TryParse(DON_GIA_TA00_01.Replace(",", "."), NumberStyles.Any, CultureInfo.InvariantCulture, out double donGia01) || Math.Round(donGia01, 3) != donGiaBH)
                                                                                {
                                                                                    save_loi_phan_mem(ket_qua_query);
                                                                                    loi_dich_vu += xuong_dong_tab + "STT " + STTt + " Dịch vụ [" + MA_DICH_VU + " - " + TEN_DICH_VU + " - " + DON_GIA_BH + "] Chưa ánh xạ ĐG1";
                                                                                    so_loi_xml3++;
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }




                                                        }
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        // Any failure in the catalog mapping check is only
                                                        // logged (E55201836). The row's remaining checks
                                                        // continue after this handler.
                                                        save_loi_phan_mem("E55201836 " + ex.Message + "\r\n" + ex.StackTrace);
                                                    }
                                                }


                                            }


                                            if (MA_NHOM == "8")
                                            {
                                                // Group 8 needs PP_VO_CAM to be one of "1", "2", "3"
                                                // or "4". Any other text, including an empty value,
                                                // is reported.
                                                if (PP_VO_CAM != "1" && PP_VO_CAM != "1" && PP_VO_CAM != "2" && PP_VO_CAM != "3" && PP_VO_CAM != "4")
                                                {
                                                    loi_dich_vu += xuong_dong_tab + "STT " + STTt + " - " + TEN_DICH_VU + " - PP_VO_CAM trống khi mã nhóm = 8 [" + TEN_NHOM + "].";
                                                    so_loi_xml3++;
                                                }
                                            }

                                            //NGUOI_THUC_HIEN
                                            if (MA_NHOM == "1" || MA_NHOM == "2" || MA_NHOM == "3" || MA_NHOM == "8" || MA_NHOM == "18")
                                            {
                                                // A performer must be given for the listed groups.
                                                // The test is for an empty string only, so
                                                // whitespace counts as a value.
                                                if (NGUOI_THUC_HIEN == "")
                                                {
                                                    loi_dich_vu += xuong_dong_tab + "STT: " + STTt + " - NGUOI_THUC_HIEN Dịch vụ: [" + TEN_DICH_VU + "] Ngày [" + chuyen_doi_ngay(NGAY_YL) + "] trống khi mã nhóm = 1,2,3,8,18 [" + TEN_NHOM + "]";
                                                    so_loi_xml3++;
                                                }
                                            }
                                            // An empty service code is an error only in group 2. A
                                            // non-empty code must contain at least one dot.
                                            if (MA_DICH_VU == "")
                                            {
                                                if (MA_NHOM == "2")
                                                {
                                                    loi_dich_vu += xuong_dong_tab + "STT " + STTt + " Mã dịch vụ [" + TEN_DICH_VU + "] trống khi mã nhóm = 2 [" + TEN_NHOM + "].";
                                                    so_loi_xml3++;
                                                }
                                            }
                                            else
                                            {
                                                if (MA_DICH_VU.IndexOf(".") == -1) { loi_dich_vu += xuong_dong_tab + "STT " + STTt + " Mã dịch vụ [" + MA_DICH_VU + "] không đúng định dạng"; so_loi_xml3++; }
                                            }

                                            // Group 12 rows must carry a fuel code.
                                            if (MA_XANG_DAU == "")
                                            {
                                                if (MA_NHOM == "12")
                                                {
                                                    loi_dich_vu += xuong_dong_tab + "STT " + STTt + " Mã xăng dầu  trống khi mã nhóm = 12 [" + TEN_NHOM + "].";
                                                    so_loi_xml3++;
                                                }
                                            }
                                            // Bed groups 14 to 16 must carry a bed code.
                                            if (MA_GIUONG == "")
                                            {
                                                if (MA_NHOM == "14" || MA_NHOM == "15" || MA_NHOM == "16")
                                                {
                                                    loi_dich_vu += xuong_dong_tab + "STT " + STTt + " Mã giường trống.";
                                                    so_loi_xml3++;
                                                }
                                            }

                                            // The insurer-paid amount is compared as text, so only
                                            // the exact string "0" triggers this error.
                                            if (T_BHTT == "0")
                                            {
                                                loi_dich_vu += xuong_dong_tab + "STT " + STTt + " - " + chuyen_doi_ngay(NGAY_YL) + " [" + TEN_DICH_VU + TEN_VAT_TU + "] có chi phí BHTT = 0";
                                                so_loi_xml3++;
                                            }

                                            // The date rules and the storage of procedure rows
                                            // apply to groups 1, 2, 3, 8, 13, 14, 15, 16 and 18,
                                            // and only when an order time exists.
                                            if (MA_NHOM == "1" || MA_NHOM == "2" || MA_NHOM == "3" || MA_NHOM == "8" || MA_NHOM == "13" || MA_NHOM == "14" || MA_NHOM == "15" || MA_NHOM == "16" || MA_NHOM == "18")
                                            {
                                                if (NGAY_YL != "")
                                                {
                                                    try
                                                    {
                                                        // buoc and datathamchieu3 record progress for the
                                                        // row-level error message. A format failure in this
                                                        // block is caught by the handler at its end
                                                        // (E407072203), which also skips storing the
                                                        // procedure row.
                                                        buoc = 1;
                                                        datathamchieu3 = NGAY_YL;
                                                        //yyyyMMddHHmm
                                                        string KET_QUA_CHUYEN_DOI = DateTime.ParseExact(NGAY_YL, "yyyyMMddHHmm", CultureInfo.InvariantCulture).ToString("dd/MM/yyyy HH:mm");

                                                        try
                                                        {
                                                            // Times are compared as numbers, which follows
                                                            // chronological order because all of them share the
                                                            // twelve-digit layout.
                                                            double NGAY_YL_NUM = double.Parse(NGAY_YL);
                                                            // A result time earlier than the order time is an
                                                            // error. An empty result time skips this comparison.
                                                            if (NGAY_KQ != "")
                                                            {
                                                                double NGAY_KQ_NUM = double.Parse(NGAY_KQ);
                                                                if (NGAY_YL_NUM > NGAY_KQ_NUM)
                                                                {
                                                                    loi_dich_vu += xuong_dong_tab + "STT " + STTt + " Dịch vụ [" + MA_DICH_VU + " - " + TEN_DICH_VU + "] ngày y lệnh [" + chuyen_doi_ngay(NGAY_YL) + "] lớn hơn ngày kết quả[" + chuyen_doi_ngay(NGAY_KQ) + "]";
                                                                    so_loi_xml3++;
                                                                }

                                                            }
                                                            // With an execution time present, it is checked
                                                            // against the order time. Then the result time is
                                                            // required, and the timing rules below are applied.
                                                            if (NGAY_TH_YL != "")
                                                            {
                                                                double NGAY_TH_YL_NUM = double.Parse(NGAY_TH_YL);
                                                                buoc = 2;
                                                                string KET_QUA_CHUYEN_DOI_TH_YL = DateTime.ParseExact(NGAY_TH_YL, "yyyyMMddHHmm", CultureInfo.InvariantCulture).ToString("dd/MM/yyyy HH:mm");
                                                                if (NGAY_YL_NUM > NGAY_TH_YL_NUM)
                                                                {
                                                                    loi_dich_vu += xuong_dong_tab + "STT " + STTt + " - " + MA_DICH_VU + " - " + TEN_DICH_VU + "  Ngày y lệnh [" + KET_QUA_CHUYEN_DOI + "] lớn hơn ngày thực hiện y lệnh [" + KET_QUA_CHUYEN_DOI_TH_YL + "]";
                                                                    so_loi_xml3++;
                                                                }
                                                                // The rules in this block need both the execution
                                                                // time and the result time. An empty result time is
                                                                // reported by the else branch instead.
                                                                if (NGAY_KQ != "")
                                                                {
                                                                    buoc = 3;
                                                                    string KET_QUA_CHUYEN_DOI_NGAY_KQ = DateTime.ParseExact(NGAY_KQ, "yyyyMMddHHmm", CultureInfo.InvariantCulture).ToString("dd/MM/yyyy HH:mm");
                                                                    double NGAY_KQ_NUM = double.Parse(NGAY_KQ);
                                                                    // When execution and result fall on different
                                                                    // calendar days, the gap in minutes is measured.
                                                                    // More than 8 × 60 = 480 minutes is an error unless
                                                                    // the catalog marks the service with LAM_DAI_NGAY =
                                                                    // "1". For example, execution at 22:00 and a result
                                                                    // at 09:00 the next day gives 660 minutes, which is
                                                                    // flagged. Results on the same day are never tested
                                                                    // here.
                                                                    if (NGAY_TH_YL.Substring(0, 8) != NGAY_KQ.Substring(0, 8))
                                                                    {
                                                                        DateTime ngayBatDau = DateTime.ParseExact(NGAY_TH_YL, "yyyyMMddHHmm", CultureInfo.InvariantCulture);
                                                                        buoc = 5;
                                                                        DateTime ngayKetThuc = DateTime.ParseExact(NGAY_KQ, "yyyyMMddHHmm", CultureInfo.InvariantCulture);

                                                                        // Tính khoảng thời gian
                                                                        TimeSpan khoangThoiGian = ngayKetThuc - ngayBatDau;

                                                                        // Lấy số phút từ khoảng thời gian
                                                                        int soPhut = 0;
                                                                        try
                                                                        {
                                                                            // If this conversion throws, ShowE reports it and
                                                                            // soPhut stays 0, which passes the 480-minute test.
                                                                            soPhut = (int)khoangThoiGian.TotalMinutes;
                                                                        }
                                                                        catch { ShowE("Lỗi 766347", 1390, "Kiem_tra_XML3_DV_2_3_8_12_13_14_15_16", "E:\\Project\\ElveDor - Class\\ElveDor\\XML_03_CHECKER.cs"); }// Đổi sang số phút
                                                                        string LAM_DAI_NGAY = LAY_THONG_TIN_DM_DICH_VU_SU_DUNG(MA_DICH_VU, "LAM_DAI_NGAY");

                                                                        if (LAM_DAI_NGAY != "1")
                                                                        {
                                                                            if (soPhut > 8 * 60)
                                                                            {
                                                                                loi_dich_vu += xuong_dong_tab + "STT " + STTt + " [" + MA_DICH_VU + " - " + TEN_DICH_VU + "] Ngày thực hiện y lệnh [" + chuyen_doi_ngay(NGAY_TH_YL) + "] khác ngày lập kết quả [" + chuyen_doi_ngay(NGAY_KQ) + "]" + soPhut + " phút";
                                                                                so_loi_xml3++;
                                                                            }
                                                                        }


                                                                    }
                                                                    // An execution time later than the result time is an
                                                                    // error, independent of the day-change rule above.
                                                                    if (NGAY_TH_YL_NUM > NGAY_KQ_NUM)
                                                                    {
                                                                        loi_dich_vu += xuong_dong_tab + "STT " + STTt + " - " + MA_DICH_VU + " - " + TEN_DICH_VU + "  Ngày thực hiện y lệnh [" + KET_QUA_CHUYEN_DOI_TH_YL + "] lớn hơn ngày lập kết quả [" + KET_QUA_CHUYEN_DOI_NGAY_KQ + "]";
                                                                        so_loi_xml3++;
                                                                    }

                                                                    //Báo lỗi thời gian trùng nhau    
                                                                    if (MA_NHOM != "1")
                                                                    {
                                                                        // The concurrent-work check receives the execution
                                                                        // and result times and the performer list for every
                                                                        // group except 1.
                                                                        Kiem_Tra_Dong_Thoi(NGAY_TH_YL, NGAY_KQ, STTt, TEN_DICH_VU, MA_DICH_VU, NGUOI_THUC_HIEN);
                                                                    }
                                                                    //Bắt lỗi không đảm bảo thời gian: từ ngay_yl đến ngày kq quy định trong danh mục dịch vụ kỹ thuật x 3
                                                                    string THOI_GIAN_LAM = LAY_THONG_TIN_DM_DICH_VU_SU_DUNG(MA_DICH_VU, "THOI_GIAN_LAM");
                                                                    // THOI_GIAN_LAM is the standard duration in minutes
                                                                    // from the catalog. An empty or non-numeric value
                                                                    // makes Int32.Parse throw into the empty handler, so
                                                                    // both duration rules are skipped silently.
                                                                    try
                                                                    {
                                                                        int THOI_GIAN_LAM_N = Int32.Parse(THOI_GIAN_LAM); ;

                                                                        buoc = 6;
                                                                        var thoi_diem_th_yl = DateTime.ParseExact(NGAY_TH_YL, "yyyyMMddHHmm", CultureInfo.InvariantCulture);
                                                                        buoc = 7;
                                                                        var thoi_diem_kq = DateTime.ParseExact(NGAY_KQ, "yyyyMMddHHmm", CultureInfo.InvariantCulture);

                                                                        // Tính khoảng thời gian
                                                                        var duration2 = thoi_diem_kq - thoi_diem_th_yl;
                                                                        int SO_PHUT_LAM = 0;
                                                                        try
                                                                        {
                                                                            // One minute is added to the measured gap. Execution
                                                                            // at 08:00 with a result at 08:20 gives 21 minutes,
                                                                            // not 20.
                                                                            SO_PHUT_LAM = (int)duration2.TotalMinutes + 1;
                                                                        }
                                                                        catch { ShowE("Lỗi 766347", 1425, "Kiem_tra_XML3_DV_2_3_8_12_13_14_15_16", "E:\\Project\\ElveDor - Class\\ElveDor\\XML_03_CHECKER.cs"); }// Đổi sang số phút

                                                                        // The duration must lie between the standard and
                                                                        // three times the standard. With a standard of 30, a
                                                                        // 21-minute run is too short and a 101-minute run
                                                                        // (over 90) is too long; each adds its own message.
                                                                        if (SO_PHUT_LAM > THOI_GIAN_LAM_N * 3)
                                                                        {
                                                                            loi_dich_vu += xuong_dong_tab + "STT " + STTt + " - " + MA_DICH_VU + " - " + TEN_DICH_VU + "  Ngày thực hiện y lệnh [" + KET_QUA_CHUYEN_DOI_TH_YL + "] đến ngày lập kết quả [" + KET_QUA_CHUYEN_DOI_NGAY_KQ + "] có về hơi dài";
                                                                            so_loi_xml3++;
                                                                        }
                                                                        if (SO_PHUT_LAM < THOI_GIAN_LAM_N)
                                                                        {
                                                                            loi_dich_vu += xuong_dong_tab + "STT " + STTt + " - " + MA_DICH_VU + " - " + TEN_DICH_VU + "  Ngày thực hiện y lệnh [" + KET_QUA_CHUYEN_DOI_TH_YL + "] đến ngày lập kết quả [" + KET_QUA_CHUYEN_DOI_NGAY_KQ + "] không đảm bảo thời gian (" + SO_PHUT_LAM + "/" + THOI_GIAN_LAM_N + " phút)";
                                                                            so_loi_xml3++;
                                                                        }
                                                                    }
                                                                    catch { }
                                                                }
                                                                else
                                                                {
                                                                    // An execution time with no result time is an error
                                                                    // in every group of this block.
                                                                    loi_dich_vu += xuong_dong_tab + "STT: " + STTt + " NGAY_KQ Dịch vụ: [" + TEN_DICH_VU + "] Ngày [" + chuyen_doi_ngay(NGAY_YL) + "] trống khi mã nhóm = 1,2,3,8,18 [" + TEN_NHOM + "]\r\n";
                                                                    so_loi_xml3++;
                                                                }

                                                            }
                                                            else
                                                            {
                                                                // When NGAY_TH_YL_GIUONG is "1", an empty execution
                                                                // time is an error for every group here except 13.
                                                                if (NGAY_TH_YL_GIUONG == "1")
                                                                {
                                                                    if (MA_NHOM != "13")
                                                                    {
                                                                        loi_dich_vu += xuong_dong_tab + chuyen_doi_ngay(NGAY_YL) + " NGAY_TH_YL dịch vụ trống khi mã nhóm là: " + MA_NHOM + " - " + TEN_NHOM + " (" + STTt + ")";
                                                                        so_loi_xml3++;
                                                                    }

                                                                }
                                                            }



                                                        }
                                                        catch (Exception ex)
                                                        {
                                                            // A failure in the date comparisons is reported as
                                                            // E4862131. The practitioner checks and the storage
                                                            // step that follow still run.
                                                            Thong_bao(MA_LK + " - ROW=" + STTt + " - " + ex.Message + "\r\n" + ex.StackTrace, "Mã lỗi E4862131");
                                                        }
                                                        //kiem tra trung gio
                                                        try
                                                        {
                                                            //Kiểm tra chỉ bắt thời gian trùng nhau của nhóm (1,2,3) trùng BS làm hay BS kê
                                                            if (NGUOI_THUC_HIEN.IndexOf(";") != -1)
                                                            {
                                                                // Counts the semicolons so the loop visits every
                                                                // entry of the split list. "BS01;BS02" has one
                                                                // semicolon and two entries, so ki takes the values
                                                                // 0 and 1.
                                                                int dem_số_lượng = 0;
                                                                char tim = ';';
                                                                foreach (char a in NGUOI_THUC_HIEN)
                                                                {
                                                                    if (a == tim)
                                                                    {
                                                                        dem_số_lượng++;
                                                                    }
                                                                }
                                                                // With CHI_BAT_TRUNG_THEO_NHOM = "1", the overlap
                                                                // check runs once with the whole performer list.
                                                                // With "0", it runs once per performer inside the
                                                                // loop. Groups 1 and 15 skip it either way.
                                                                if (CHI_BAT_TRUNG_THEO_NHOM == "1" && MA_NHOM != "1" && MA_NHOM != "15")
                                                                {
                                                                    Kiem_Tra_Trung_Gio(NGAY_TH_YL, NGAY_KQ, STTt, TEN_DICH_VU, NGUOI_THUC_HIEN, MA_LK, MA_DICH_VU, MA_NHOM);
                                                                }
                                                                // Split without RemoveEmptyEntries keeps empty
                                                                // entries, so its length is always the semicolon
                                                                // count plus one. That keeps the loop index inside
                                                                // the array. A trailing semicolon therefore passes
                                                                // an empty performer to the checks.
                                                                string[] ds_nguoi_thuc_hien = NGUOI_THUC_HIEN.Split(';');
                                                                int ki = 0;
                                                                while (ki <= dem_số_lượng)
                                                                {
                                                                    try
                                                                    {
                                                                        string NGUOI_THUC_HIENx = "";
                                                                        try
                                                                        {
                                                                            NGUOI_THUC_HIENx = ds_nguoi_thuc_hien[ki];
                                                                        }
                                                                        catch (Exception ex)
                                                                        {
                                                                            Thong_bao(MA_LK + " - ROW=" + STTt + " - " + ex.Message + "\r\n" + ex.StackTrace, "Mã lỗi E407072206:" + STTt + "[" + dem_số_lượng.ToString() + " - " + NGUOI_THUC_HIEN + "]");
                                                                        }
                                                                        // Each performer's practice licence is checked
                                                                        // separately, with the execution time as the date. A
                                                                        // failure for one performer is reported (E407072205)
                                                                        // and the loop goes on to the next.
                                                                        Kiem_Tra_CCHN(MA_DICH_VU, NGUOI_THUC_HIENx, TEN_DICH_VU, Int32.Parse(STTt), "BS thực hiện", STTt, NGAY_TH_YL, MA_NHOM);
                                                                        if (CHI_BAT_TRUNG_THEO_NHOM == "0" && MA_NHOM != "1" && MA_NHOM != "15")
                                                                        {
                                                                            Kiem_Tra_Trung_Gio(NGAY_TH_YL, NGAY_KQ, STTt, TEN_DICH_VU, NGUOI_THUC_HIENx, MA_LK, MA_DICH_VU, MA_NHOM);
                                                                        }
                                                                    }
                                                                    catch (Exception ex)
                                                                    {
                                                                        Thong_bao(MA_LK + " - ROW=" + STTt + " - " + ex.Message + "\r\n" + ex.StackTrace, "Mã lỗi E407072205:" + STTt + "[" + dem_số_lượng.ToString() + " - " + NGUOI_THUC_HIEN + "]");
                                                                    }
                                                                    ki++;
                                                                }
                                                            }
                                                            else
                                                            {
                                                                // A single performer, including an empty one, is
                                                                // licence-checked directly. The overlap check
                                                                // additionally needs a result time, because the busy
                                                                // interval runs from execution to result.
                                                                Kiem_Tra_CCHN(MA_DICH_VU, NGUOI_THUC_HIEN, TEN_DICH_VU, Int32.Parse(STTt), "BS thực hiện", STTt, NGAY_TH_YL, MA_NHOM);
                                                                if (MA_NHOM != "1" && MA_NHOM != "15" && NGAY_KQ != "")
                                                                {
                                                                    try
                                                                    {
                                                                        Kiem_Tra_Trung_Gio(NGAY_TH_YL, NGAY_KQ, STTt, TEN_DICH_VU, NGUOI_THUC_HIEN, MA_LK, MA_DICH_VU, MA_NHOM);
                                                                    }
                                                                    catch (Exception ex)
                                                                    {
                                                                        Thong_bao(MA_LK + " - ROW=" + STTt + " - " + ex.Message + "\r\nNGAY_TH_YL = [" + NGAY_TH_YL + "]\r\nNGAY_KQ = [" + NGAY_KQ + "]", "Mã lỗi E4862132");
                                                                    }

                                                                }
                                                            }
                                                        }
                                                        catch (Exception ex)
                                                        {
                                                            // Any failure in the practitioner block is reported
                                                            // as E4862132. The storage step below still runs.
                                                            Thong_bao(MA_LK + " - ROW=" + STTt + " - " + ex.Message + "\r\n" + ex.StackTrace, "Mã lỗi E4862132");
                                                        }
                                                        // Procedure rows are stored only when an execution
                                                        // time exists, and never for groups 1 and 15.
                                                        if (NGAY_TH_YL != "" && MA_NHOM != "1" && MA_NHOM != "15")
                                                        {

                                                            buoc = 8;
                                                            // The target table is chosen by the execution month.
                                                            // A value that is not in yyyyMMddHHmm form throws
                                                            // here and is caught by the block handler, so no row
                                                            // is added.
                                                            string nam = DateTime.ParseExact(NGAY_TH_YL, "yyyyMMddHHmm", CultureInfo.InvariantCulture).ToString("yyyy");
                                                            buoc = 9;
                                                            string thang = DateTime.ParseExact(NGAY_TH_YL, "yyyyMMddHHmm", CultureInfo.InvariantCulture).ToString("MM");
                                                            string bang_pttt = "PTTT_Da_Lam_" + nam + "_" + thang;
                                                            string ca = "S";
                                                            // Substring(8) takes the HHmm part of the execution
                                                            // time as a number. "1330" is above 1200, so the
                                                            // shift is "C"; "1200" or earlier stays "S".
                                                            int GIO = Int32.Parse(NGAY_TH_YL.Substring(8));
                                                            if (GIO > 1200)
                                                            {
                                                                ca = "C";
                                                            }
                                                            // One DELETE per record key and monthly table is
                                                            // enough. If the same statement already appears in
                                                            // luu_pttt, it is not added again.
                                                            string lenh_xoa = "DELETE " + bang_pttt + " WHERE MA_LK = '" + SqlChuoi(MA_LK) + "'";
                                                            if (luu_pttt.IndexOf(lenh_xoa) != -1)
                                                            {
                                                                lenh_xoa = "";
                                                            }

                                                            // The DELETE is placed in front of all accumulated
                                                            // text, so it always precedes every INSERT of that
                                                            // table. Text values pass through SqlChuoi, and
                                                            // columns that may hold Vietnamese text use N''
                                                            // literals.
                                                            luu_pttt = lenh_xoa + luu_pttt + "" + "\r\n INSERT INTO " + bang_pttt + "(MA_LK,MA_DICH_VU,MA_NHOM,TEN_DICH_VU,MA_KHOA,MA_GIUONG,MA_BAC_SI,NGUOI_THUC_HIEN,MA_BENH,MA_BENH_YHCT,NGAY_YL,NGAY_TH_YL,NGAY_KQ,MA_MAY,HOTEN,ca_th) VALUES ('" + SqlChuoi(MA_LKt) + "','" + SqlChuoi(MA_DICH_VU) + "','" + SqlChuoi(MA_NHOM) + "',N'" + SqlChuoi(TEN_DICH_VU) + "','" + SqlChuoi(MA_KHOA) + "','" + SqlChuoi(MA_GIUONG) + "',N'" + SqlChuoi(MA_BAC_SI) + "',N'" + SqlChuoi(NGUOI_THUC_HIEN) + "','" + SqlChuoi(MA_BENH) + "','" + SqlChuoi(MA_BENH_YHCT) + "','" + SqlChuoi(NGAY_YL) + "','" + SqlChuoi(NGAY_TH_YL) + "','" + SqlChuoi(NGAY_KQ) + "',N'" + SqlChuoi(MA_MAY) + "',N'" + SqlChuoi(HO_TEN_BN) + "','" + ca + "')";
                                                        }

                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        Thong_bao("STT:" + STTt + " NGAY_TH_YL=" + NGAY_TH_YL + " - " + MA_LK + " - ROW=" + STTt + " - " + ex.Message + "\r\n", "Mã lỗi E407072203");
                                                    }
                                                }
                                            }


                                            // Bed groups 14 to 16 are checked against two
                                            // department and bed-code pairs that are not allowed
                                            // together.
                                            if (MA_NHOM == "14" || MA_NHOM == "15" || MA_NHOM == "16")
                                            {
                                                if (MA_KHOA == "K31" && MA_DICH_VU == "K03.NO3")
                                                {
                                                    loi_dich_vu += xuong_dong_tab + "STT " + STTt + " Dịch vụ [" + MA_DICH_VU + " - " + TEN_DICH_VU + "], ngày [" + chuyen_doi_ngay(NGAY_YL) + "] Kê giường sai chuyên khoa ";
                                                    so_loi_xml3++;
                                                }
                                                if (MA_KHOA == "K03" && MA_DICH_VU == "K31.NO3")
                                                {
                                                    loi_dich_vu += xuong_dong_tab + "STT " + STTt + " Dịch vụ [" + MA_DICH_VU + " - " + TEN_DICH_VU + "], ngày [" + chuyen_doi_ngay(NGAY_YL) + "] Kê giường sai chuyên khoa ";
                                                    so_loi_xml3++;
                                                }
                                                // Group 15 is payable only when MA_LOAI_KCB_XML01 is
                                                // "03". The checks for types "01" and "07" apply to
                                                // all three groups, so a group 15 row of type "01"
                                                // receives two messages.
                                                if (MA_NHOM == "15")
                                                {
                                                    if (MA_LOAI_KCB_XML01 != "03")
                                                    {
                                                        loi_dich_vu += xuong_dong_tab + "\r\n         [" + STTt + "] - Dịch vụ: " + TEN_DICH_VU + " Ngày y lệnh [" + chuyen_doi_ngay(NGAY_YL) + "] Không thanh toán ngày giường với hình thức khám bệnh là " + MA_LOAI_KCB_XML01 + " - " + GetLoaiKCB(MA_LOAI_KCB_XML01);
                                                        so_loi_xml3++;
                                                    }
                                                }
                                                if (MA_LOAI_KCB_XML01 == "01")
                                                {
                                                    loi_dich_vu += xuong_dong_tab + "\r\n         [" + STTt + "] - Dịch vụ: " + TEN_DICH_VU + " Ngày y lệnh [" + chuyen_doi_ngay(NGAY_YL) + "] Không thanh toán ngày giường với hình thức khám bệnh";
                                                    so_loi_xml3++;
                                                }
                                                if (MA_LOAI_KCB_XML01 == "07")
                                                {
                                                    loi_dich_vu += xuong_dong_tab + "\r\n         [" + STTt + "] - Dịch vụ: " + TEN_DICH_VU + " Ngày y lệnh [" + chuyen_doi_ngay(NGAY_YL) + "] Không thanh toán ngày giường với hình thức khám bệnh (07 - Nhận thuốc theo hẹn)";
                                                    so_loi_xml3++;
                                                }

                                                string LAY_LUU_GIUONG = "DELETE DS_GIUONG_DA_KE WHERE MA_LK = '" + SqlChuoi(MA_LK) + "'";
                                                if (luu_pttt.IndexOf(LAY_LUU_GIUONG) != -1)
                                                {
                                                    LAY_LUU_GIUONG = "";
                                                }
                                                //yyyyMMddHHmm
                                                if (NGAY_TH_YL == "")
                                                {
                                                    // An empty execution time is replaced by the order
                                                    // time before the bed row is stored. The replaced
                                                    // value also feeds Kiem_tra_giuong_ghep and the TL54
                                                    // comparison below.
                                                    NGAY_TH_YL = NGAY_YL;
                                                }
                                                // Bed rows are added to luu_giuong, with an optional
                                                // DELETE for the record placed in front, and are not
                                                // executed here. Every text value is escaped by
                                                // SqlChuoi.
                                                luu_giuong = LAY_LUU_GIUONG + luu_giuong + "" + "\r\n INSERT INTO DS_GIUONG_DA_KE (MA_LK,MA_KHOA,MA_GIUONG,NGAY_YL,NGAY_TH_YL,NGAY_KQ,MA_NHOM) VALUES ('" + SqlChuoi(MA_LKt) + "','" + SqlChuoi(MA_KHOA) + "','" + SqlChuoi(MA_GIUONG) + "','" + SqlChuoi(NGAY_YL) + "','" + SqlChuoi(NGAY_TH_YL) + "','" + SqlChuoi(NGAY_KQ) + "',N'" + SqlChuoi(MA_NHOM) + "')";

                                                // When RA_VIEN_7_8_GIO is "1", a bed charged on the
                                                // discharge day is an error if GIO_RV_NUM is below
                                                // 900. The literal 0900 is plain decimal 900 in C#.
                                                if (RA_VIEN_7_8_GIO == "1")
                                                {
                                                    // Only the yyyyMMdd part of the order time is
                                                    // compared with NGAY_RV_NUM, so the order hour does
                                                    // not matter.
                                                    double NGAY_YL_NUMx = double.Parse(NGAY_YL.Substring(0, 8));
                                                    if (GIO_RV_NUM < 0900)
                                                    {
                                                        if (NGAY_RV_NUM == NGAY_YL_NUMx)
                                                        {
                                                            loi_dich_vu += xuong_dong_tab + "\r\n         [" + STTt + "] - Dịch vụ: " + TEN_DICH_VU + " Ngày y lệnh [" + chuyen_doi_ngay(NGAY_YL) + "] Bệnh nhân ra viện trước 9H";
                                                            so_loi_xml3++;
                                                        }
                                                    }

                                                }




                                                // The shared-bed check runs for every bed-group row
                                                // and receives the department, bed and all three
                                                // times.
                                                Kiem_tra_giuong_ghep(MA_KHOA, MA_GIUONG, NGAY_YL, NGAY_TH_YL, NGAY_KQ, STTt);
                                            }
                                            //liên vụ 130-80 Ngày thực hiện và ngày kết quả giống nhau (TL54)
                                            if (NGAY_TH_YL == NGAY_KQ && NGAY_TH_YL != "" && KIEM_TRA_THUC_HIEN_KET_QUA == "1")
                                            {
                                                // When KIEM_TRA_THUC_HIEN_KET_QUA is "1", identical
                                                // non-empty execution and result times form the TL54
                                                // error.
                                                loi_dich_vu += xuong_dong_tab + "\r\n         [" + STTt + "] - Dịch vụ: " + TEN_DICH_VU + " Ngày y lệnh [" + chuyen_doi_ngay(NGAY_YL) + "] có ngày giờ thực hiện và ngày giờ kết quả trùng nhau(TL54) [" + chuyen_doi_ngay(NGAY_TH_YL) + "]";
                                                so_loi_xml3++;
                                            }

                                            // Groups 13 to 16 are checked against the 2010 catalog
                                            // only for admissions after a fixed threshold,
                                            // compared as a yyyyMMddHHmm number from
                                            // NgayGioStringSangSo.
                                            if (MA_NHOM == "13" || MA_NHOM == "14" || MA_NHOM == "15" || MA_NHOM == "16")
                                            {
                                                if (NgayGioStringSangSo(NGAY_VAO_XML01) > 202508010000)
                                                {
                                                    string ten_dich_vu_2010 = LayTenDichVu2010(MA_DICH_VU);
                                                    if (ten_dich_vu_2010 == null)
                                                    {
                                                        loi_dich_vu += xuong_dong_tab + "STT " + STTt + " Dịch vụ [ " + MA_DICH_VU + " - " + TEN_DICH_VU + "] không đúng với danh mục QĐ 2010";
                                                        so_loi_xml3++;
                                                    }
                                                    else
                                                    {
                                                        // A null lookup result means the code is missing
                                                        // from that catalog. An existing code must also
                                                        // match its catalog name exactly, but only in group
                                                        // 13.
                                                        if (ten_dich_vu_2010 != TEN_DICH_VU && MA_NHOM == "13")
                                                        {
                                                            loi_dich_vu += xuong_dong_tab + "STT " + STTt + " Dịch vụ [" + MA_DICH_VU + " - " + TEN_DICH_VU + " - " + DON_GIA_BH + "] không đúng tên QĐ 2010 (" + ten_dich_vu_2010 + ")";
                                                            so_loi_xml3++;
                                                        }
                                                    }
                                                }

                                                // Quantities above 1 are errors for groups 14 to 16,
                                                // which the general quantity rule skips. Group 13 is
                                                // counted separately below.
                                                if (so_luong > 1 && MA_NHOM != "13")
                                                {
                                                    loi_dich_vu += "\r\n        [" + STTt + "] - " + NGAY_YL + " [" + STTt + "] - Dịch vụ: " + TEN_DICH_VU + " -  Có số lượng = " + so_luong + " > 1 STT-" + STTt + "";
                                                    so_loi_xml3++;
                                                }
                                            }
                                        }

                                        // Exam rows (group 13) are tracked across all rows of the
                                        // document through the shared stt_kham and ma_dv_kham
                                        // strings.
                                        if (MA_NHOM == "13")
                                        {

                                            // STT numbers are kept as ";"-joined text. The
                                            // presence test is a substring search, so an STT
                                            // already contained in a longer one is not added
                                            // twice.
                                            if (stt_kham.IndexOf(STTt) == -1)
                                            {
                                                stt_kham += ";" + STTt;
                                            }
                                            // Codes are stored wrapped in semicolons, so ";K01;"
                                            // matches only the exact code. The second exam row
                                            // with the same code is flagged, because stt_kham
                                            // always holds a semicolon after the first row.
                                            if (ma_dv_kham.IndexOf(";" + MA_DICH_VU + ";") != -1)
                                            {
                                                if (stt_kham.IndexOf(";") != -1)
                                                {
                                                    loi_dich_vu += xuong_dong_tab + "STT " + STTt + " Dịch vụ [" + TEN_DICH_VU + "] có nhiều hơn 1 lần khám";
                                                    so_loi_xml3++;
                                                }
                                            }
                                            // The code is appended after the test, so the first
                                            // occurrence never flags itself.
                                            ma_dv_kham += ";" + MA_DICH_VU + ";";

                                            float so_luong_kham;
                                            // The quantity is parsed again here. A quantity above
                                            // 1 on an exam row means more than one visit and is an
                                            // error.
                                            so_luong_kham = float.Parse(SO_LUONG, CultureInfo.InvariantCulture);
                                            if (so_luong_kham > 1)
                                            {
                                                loi_dich_vu += xuong_dong_tab + "STT " + STTt + " Dịch vụ [" + TEN_DICH_VU + "] có " + SO_LUONG + " lần khám";
                                                so_loi_xml3++;
                                            }
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // A failure anywhere in the rule checks ends them for this row and
                                // is reported with the record key and STT (E407072202).
                                Thong_bao(MA_LK + " - ROW=" + STTt + " - " + ex.Message + "\r\n" + ex.StackTrace, "Mã lỗi E407072202:" + STTt);
                            }

                        }
                        catch (Exception ex)
                        {
                            // Catches failures before the rule block, such as field reads or
                            // GuiTienDo. The message includes the rows-done counter with buoc
                            // appended and datathamchieu3.
                            Thong_bao("StackTrace: " + ex.StackTrace + "\r\n" + MA_LK + " - STT = " + STTt + " - ROW = " + so_dong_da_lam.ToString() + buoc.ToString() + "\r\n" + datathamchieu3 + " - " + ex.Message + "\r\n" + ex.StackTrace, "Mã lỗi E4120520");
                        }

                    }
                }
                catch (Exception ex)
                {
                    // A failure at document level is only written through save_loi_phan_mem, not
                    // through Thong_bao, and ends the run.
                    save_loi_phan_mem("Mã lỗi E55201832: " + ex.Message + "\r\n" + ex.StackTrace);
                }
            }

        }

        /// <summary>
        /// Prepares text for a single-quoted SQL literal. Null becomes an empty string and every
        /// single quote is doubled, so "a'b" becomes "a''b".
        /// </summary>
        private static string SqlChuoi(string giaTri)
        {
            return (giaTri ?? "").Replace("'", "''");
        }

    }
}
