/*
 * Checks the technical-service detail records in the XML3 file Temp_XML\XML3\NHOM_1.xml, one
 * CHI_TIET_DVKT element at a time. Each rule violation is added as a text line to loi_dich_vu, and
 * so_loi_xml3 goes up by one. For every record the method sends a countdown progress label and
 * obeys a STOP command. It then copies each child element into a string, with missing elements
 * becoming empty, and runs the checks only when MA_NHOM is "1". The checks compare the record with
 * class state set elsewhere (birth date, NGAY_VAO_XML01, option flags, configured column names),
 * with catalogue values from LAY_THONG_TIN_DM_DICH_VU_SU_DUNG, and with the mapping tables
 * DM_THIET_BI_AX and DM_DICH_VU_AX queried through connectionString_130. Nested try blocks report
 * most exceptions through Thong_bao or save_loi_phan_mem and let the loop go on to the next
 * record.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace ObsaVio
{
    /// <summary>
    /// XML3 (Chi tiết chỉ định) Dịch vụ kỹ thuật
    /// </summary>
    internal partial class XML_03_CHECKER
    {
        #region Kiem tra XML3

        /// <summary>
        /// Doubles every single quote so the value can sit between quotes in a T-SQL string
        /// literal, and turns null into an empty string. Example: a'b becomes a''b. It is used
        /// where values are concatenated into the SQL text kept in luu_pttt rather than passed as
        /// parameters.
        /// </summary>
        private static string Chuoi_SQL(string giaTri)
        {
            return (giaTri ?? "").Replace("'", "''");
        }

        /// <summary>
        /// Runs the whole XML3 service check and returns nothing. Results go into the shared
        /// loi_dich_vu text and the so_loi_xml3 counter, which this method adds to but never
        /// resets, so the totals include whatever earlier checks left there. It also overwrites
        /// this.MA_LK with each record's MA_LK, so the last record's value remains when it
        /// finishes.
        /// </summary>
        public void Kiem_tra_XML3_DV_1()
        {
            // Counts the records already visited. It drives the countdown label and appears in the
            // record-level error message.
            int ROW = 0;
            // The path is relative, so it resolves against the process's current directory. If the
            // file is not there, the method returns without reporting anything.
            string UrlXML = "Temp_XML" + "\\" + "XML3" + "\\" + "NHOM_1.xml";
            if (System.IO.File.Exists(UrlXML) == true)
            {
                try
                {
                    // A failure to load or parse the file goes to the outermost catch, which logs
                    // it and ends the check before any record is examined.
                    XDocument doc = XDocument.Load(UrlXML);
                    // Descendants finds CHI_TIET_DVKT at any depth, in document order, so records
                    // need not be direct children of the root.
                    IEnumerable<XElement> childList = doc.Descendants("CHI_TIET_DVKT");

                    foreach (var record in childList)
                    {
                        // The label counts down from So_dong_xml3. With So_dong_xml3 = 5 the first
                        // record sends X5 and the second X4, because ROW is still 0 on the first
                        // pass and only goes up after the label is built.
                        string So_Thu_Tu = "X" + (So_dong_xml3 - ROW).ToString();
                        // Progress is sent before the STOP test and outside the per-record try. An
                        // exception here therefore escapes to the outermost catch and ends the
                        // loop.
                        GuiTienDo(So_Thu_Tu, "XML3");
                        ROW = ROW + 1;

                        // BUOC_DANG_KIEM_TRA and EXP_MAU_TIN are reset for each record and printed
                        // by the record-level catch next to the error.
                        int BUOC_DANG_KIEM_TRA = 0;
                        string EXP_MAU_TIN = "";

                        // STT is declared outside the try so the catch blocks can still put the
                        // record's STT into their messages when reading fields fails.
                        string STT = "";

                        try
                        {
                            // The STOP command is checked once per record, before any field is
                            // read. STOP leaves the loop at once, so this record and all later
                            // ones go unchecked, although this record's progress label was already
                            // sent.
                            if (HamDungChung.LenhDieuKhien.Lenh_XML3 == "STOP")
                            {
                                break;
                            }
                            #region Nguồn KCB

                            // The explicit string conversion of XElement gives null for a missing
                            // element, and ?? turns that into an empty string. An element that
                            // exists but has no text also gives an empty string, so later code
                            // cannot tell the two cases apart.
                            STT = (string)record.Element("STT") ?? "";
                            string MA_LK = (string)record.Element("MA_LK") ?? "";
                            // MA_LK is copied into the instance field so helper methods and
                            // messages that read this.MA_LK refer to the record being checked.
                            this.MA_LK = MA_LK;
                            string MA_DICH_VU = (string)record.Element("MA_DICH_VU") ?? "";
                            string MA_PTTT_QT = (string)record.Element("MA_PTTT_QT") ?? "";
                            string MA_VAT_TU = (string)record.Element("MA_VAT_TU") ?? "";
                            string MA_NHOM = (string)record.Element("MA_NHOM") ?? "";
                            string TEN_NHOM = (string)record.Element("TEN_NHOM") ?? "";
                            string GOI_VTYT = (string)record.Element("GOI_VTYT") ?? "";
                            string TEN_VAT_TU = (string)record.Element("TEN_VAT_TU") ?? "";
                            string TEN_DICH_VU = (string)record.Element("TEN_DICH_VU") ?? "";
                            string MA_XANG_DAU = (string)record.Element("MA_XANG_DAU") ?? "";
                            string DON_VI_TINH = (string)record.Element("DON_VI_TINH") ?? "";
                            string PHAM_VI = (string)record.Element("PHAM_VI") ?? "";
                            string SO_LUONG = (string)record.Element("SO_LUONG") ?? "";
                            string DON_GIA_BV = (string)record.Element("DON_GIA_BV") ?? "";
                            string DON_GIA_BH = (string)record.Element("DON_GIA_BH") ?? "";
                            string TT_THAU = (string)record.Element("TT_THAU") ?? "";
                            string TYLE_TT_DV = (string)record.Element("TYLE_TT_DV") ?? "";
                            string TYLE_TT_BH = (string)record.Element("TYLE_TT_BH") ?? "";
                            string THANH_TIEN_BV = (string)record.Element("THANH_TIEN_BV") ?? "";
                            string THANH_TIEN_BH = (string)record.Element("THANH_TIEN_BH") ?? "";
                            string T_TRANTT = (string)record.Element("T_TRANTT") ?? "";
                            string MUC_HUONG = (string)record.Element("MUC_HUONG") ?? "";
                            string T_NGUONKHAC_NSNN = (string)record.Element("T_NGUONKHAC_NSNN") ?? "";
                            string T_NGUONKHAC_VTNN = (string)record.Element("T_NGUONKHAC_VTNN") ?? "";
                            string T_NGUONKHAC_VTTN = (string)record.Element("T_NGUONKHAC_VTTN") ?? "";
                            string T_NGUONKHAC_CL = (string)record.Element("T_NGUONKHAC_CL") ?? "";
                            string T_NGUONKHAC = (string)record.Element("T_NGUONKHAC") ?? "";
                            string T_BNTT = (string)record.Element("T_BNTT") ?? "";
                            string T_BNCCT = (string)record.Element("T_BNCCT") ?? "";
                            string T_BHTT = (string)record.Element("T_BHTT") ?? "";
                            string MA_KHOA = (string)record.Element("MA_KHOA") ?? ""; // OPTION    Mã khoa thực hiện của chi phí, theo mẫu C80-BHYT, thông tư 46/2020/TT-BYT
                            string MA_GIUONG = (string)record.Element("MA_GIUONG") ?? ""; //Mã giường bệnh nơi bệnh nhân điều trị, áp dụng trong trường hợp điều trị nội trú. Theo mẫu C80-BHYT, thông tư 46/2020/TT-BYT
                            string MA_BAC_SI = (string)record.Element("MA_BAC_SI") ?? ""; //Mã số người khám bệnh, chữa bệnh do cơ sở khám bệnh, chữa bệnh cấp
                            string NGUOI_THUC_HIEN = (string)record.Element("NGUOI_THUC_HIEN") ?? ""; //Mã số người khám bệnh, chữa bệnh do cơ sở khám bệnh, chữa bệnh cấp
                            string MA_BENH = (string)record.Element("MA_BENH") ?? "";  //Mã bệnh chính theo ICD của kết luận đối với dịch vụ khám, GU, Nhuộm

                            string MA_BENH_YHCT = (string)record.Element("MA_BENH_YHCT") ?? "";
                            string NGAY_YL = (string)record.Element("NGAY_YL") ?? "";
                            string NGAY_TH_YL = (string)record.Element("NGAY_TH_YL") ?? "";
                            string NGAY_KQ = (string)record.Element("NGAY_KQ") ?? "";
                            string MA_PTTT = (string)record.Element("MA_PTTT") ?? "";
                            string VET_THUONG_TP = (string)record.Element("VET_THUONG_TP") ?? "";
                            string PP_VO_CAM = (string)record.Element("PP_VO_CAM") ?? "";
                            string VI_TRI_TH_DVKT = (string)record.Element("VI_TRI_TH_DVKT") ?? "";
                            string MA_MAY = (string)record.Element("MA_MAY") ?? "";
                            string MA_HIEU_SP = (string)record.Element("MA_HIEU_SP") ?? "";
                            string TAI_SU_DUNG = (string)record.Element("TAI_SU_DUNG") ?? "";
                            #endregion

                            // Every check below sits in this try. An exception from any of them,
                            // such as parsing an empty or malformed number or date, skips only the
                            // remaining checks of this record and is reported by the matching
                            // catch.
                            try
                            {
                                // Only records with group code 1 are checked. Other records get
                                // only the progress report and the field reads.
                                if (MA_NHOM == "1")
                                {
                                    // The service code, name and group go to THEM_PHAN_LOAI_DV
                                    // before any validation, so the call also happens for records
                                    // that later fail checks.
                                    THEM_PHAN_LOAI_DV(MA_DICH_VU, TEN_DICH_VU, MA_NHOM);
                                    // The prescribing doctor's practice check runs only when the
                                    // execution time is present. STT is passed both as an int and
                                    // as text. int.Parse throws for a non-numeric STT, which stops
                                    // all remaining checks for the record.
                                    if (NGAY_TH_YL != "")
                                    {
                                        Kiem_Tra_CCHN(MA_DICH_VU, MA_BAC_SI, TEN_DICH_VU, int.Parse(STT), "BS chỉ định", STT, NGAY_TH_YL, MA_NHOM);
                                    }
                                    // Kiem_tra_nghi_lam and BS_CHI_DINH receive the record's
                                    // people, times and service identity. Nothing comes back to
                                    // this method from them.
                                    Kiem_tra_nghi_lam(STT, NGUOI_THUC_HIEN, MA_BAC_SI, NGAY_YL, NGAY_TH_YL, MA_DICH_VU, TEN_DICH_VU, TEN_VAT_TU);
                                    BS_CHI_DINH(STT, NGAY_YL, MA_BAC_SI, MA_DICH_VU, TEN_DICH_VU, TEN_VAT_TU, MA_NHOM);
                                    #region Kiem tra tuoi BN neu DV ghi CHO_PHEP_NGUOI_LON=1 thi so voi danh muc
                                    // Age rule for services whose code starts with 03. The
                                    // empty-code guard is needed because Substring(0, 2) throws on
                                    // codes shorter than two characters. A one-character code
                                    // still throws and ends this record's checks.
                                    if (MA_DICH_VU != "")
                                    {
                                        string sub_MA_DICH_VU = MA_DICH_VU.Substring(0, 2);
                                        if (sub_MA_DICH_VU == "03")
                                        {
                                            // Any catalogue value other than "1", including an
                                            // empty one, applies the under-16 rule to this
                                            // service.
                                            string _CHO_PHEP_NGUOI_LON = LAY_THONG_TIN_DM_DICH_VU_SU_DUNG(MA_DICH_VU, "CHO_PHEP_NGUOI_LON");
                                            if (_CHO_PHEP_NGUOI_LON != "1")
                                            {
                                                // The first estimate is the number of calendar years
                                                // between the birth year and today. It needs
                                                // NGAY_SINH_BN to start with four digits; otherwise
                                                // int.Parse throws and the record's checks stop.
                                                int Nam_bn = int.Parse(NGAY_SINH_BN.Substring(0, 4));
                                                int Nam_hien_tai = int.Parse(DateTime.Now.ToString("yyyy"));
                                                int Nam_tuoi = Nam_hien_tai - Nam_bn;
                                                // When both dates have at least the yyyyMMdd part,
                                                // the exact age at the order date replaces the
                                                // estimate. Subtracting the eight-digit numbers and
                                                // dividing by 10000 drops the month and day parts.
                                                // Example: 20240115 - 20080120 = 159995, and 159995
                                                // / 10000 = 15, so the patient is under 16 even
                                                // though the years differ by 16.
                                                if (NGAY_SINH_BN.Length >= 8 && NGAY_YL.Length >= 8)
                                                {
                                                    Nam_tuoi = (int.Parse(NGAY_YL.Substring(0, 8)) - int.Parse(NGAY_SINH_BN.Substring(0, 8))) / 10000;
                                                }
                                                if (Nam_tuoi >= 16)
                                                {
                                                    // The value in parentheses is Nam_bn, the birth
                                                    // year.
                                                    loi_dich_vu = loi_dich_vu + xuong_dong_tab + "STT " + STT + " Dịch vụ [" + MA_DICH_VU + " - " + TEN_DICH_VU + "], ngày [" + HamDungChung.chuyen_doi_ngay(NGAY_YL) + "] (DỊCH VỤ CHỈ DÙNG CHO TRẺ EM < 16t) (" + Nam_bn + ") ";
                                                    so_loi_xml3++;
                                                }
                                            }
                                        }
                                    }
                                    #endregion
                                    // SO_LUONG is parsed with the invariant culture, so a dot is
                                    // the decimal separator. An empty or non-numeric quantity
                                    // throws and ends this record's checks.
                                    float float_SL;
                                    float_SL = float.Parse(SO_LUONG, System.Globalization.CultureInfo.InvariantCulture);

                                    // A quantity above 1 is reported unless the group is one of
                                    // the listed exceptions. A fractional value such as 1.5 also
                                    // counts as above 1.
                                    if (float_SL > 1 && MA_NHOM != "14" && MA_NHOM != "15" && MA_NHOM != "16" && MA_NHOM != "18")
                                    {
                                        loi_dich_vu = loi_dich_vu + xuong_dong_tab + "STT " + STT + " Dịch vụ [" + MA_DICH_VU + " - " + TEN_DICH_VU + "], Có số lượng (" + float_SL + ") > 1";
                                        so_loi_xml3++;
                                    }

                                    if (MA_NHOM == "1")
                                    {
                                        // An empty service code can reach this point because the
                                        // age rule above skips it.
                                        if (MA_DICH_VU == "")
                                        {
                                            loi_dich_vu = loi_dich_vu + xuong_dong_tab + "STT " + STT + " Dịch vụ [" + TEN_DICH_VU + "], MA_DICH_VU không được để trống khi mã nhóm bằng 1";
                                            so_loi_xml3++;
                                        }
                                        else
                                        {
                                            THEM_PHAN_LOAI_DV(MA_DICH_VU, TEN_DICH_VU, MA_NHOM);
                                        }
                                    }

                                    // Both values are compared as numbers. This gives time order
                                    // only while both use the same yyyyMMddHHmm layout, for
                                    // example 202401150900 < 202401151030. An empty NGAY_YL throws
                                    // here and ends the record's checks.
                                    if (double.Parse(NGAY_YL) < double.Parse(NGAY_VAO_XML01))
                                    {
                                        loi_dich_vu = loi_dich_vu + xuong_dong_tab + "STT " + STT + " Dịch vụ [" + MA_DICH_VU + " - " + TEN_DICH_VU + "], Ngày y lệnh [" + HamDungChung.chuyen_doi_ngay(NGAY_YL) + "] trước ngày vào";
                                        so_loi_xml3++;
                                    }
                                    // Codes longer than 12 characters are cut to their first 12
                                    // before the group lookup. The shortened code is also what
                                    // later messages, catalogue lookups and mapping queries use.
                                    if (MA_DICH_VU.Length > 12)
                                    {
                                        MA_DICH_VU = MA_DICH_VU.Substring(0, 12);
                                    }
                                    // Result blocks the thread until LAY_MA_NHOM_5937 finishes. A
                                    // faulted task throws here, wrapped in an AggregateException,
                                    // and ends the record's checks.
                                    string Ma_nhom_2017 = LAY_MA_NHOM_5937(MA_DICH_VU).Result;
                                    // The looked-up group must equal the XML group. XML groups 12
                                    // to 15 are never compared.
                                    if (Ma_nhom_2017 != MA_NHOM && MA_NHOM != "12" && MA_NHOM != "13" && MA_NHOM != "14" && MA_NHOM != "15")
                                    {
                                        loi_dich_vu = loi_dich_vu + xuong_dong_tab + "STT " + STT + " Dịch vụ [" + MA_DICH_VU + " - " + TEN_DICH_VU + "], ngày [" + HamDungChung.chuyen_doi_ngay(NGAY_YL) + "] kê sai mã nhóm 5937 [XML = " + MA_NHOM + " - " + HamDungChung.GetTenNhomBySTT(MA_NHOM) + ", Mã nhóm 5937 = " + Ma_nhom_2017 + " - " + HamDungChung.GetTenNhomBySTT(Ma_nhom_2017) + "]";
                                        so_loi_xml3++;
                                    }

                                    if (MA_NHOM == "1" || MA_NHOM == "2" || MA_NHOM == "3")
                                    {
                                        // A machine code containing a space is reported. An empty
                                        // code passes this test.
                                        if (MA_MAY.IndexOf(" ") != -1)
                                        {
                                            loi_dich_vu = loi_dich_vu + xuong_dong_tab + "STT " + STT + " Dịch vụ [" + MA_DICH_VU + " - " + TEN_DICH_VU + "] Mã máy [" + MA_MAY + "] chứa khoảng trắng";
                                            so_loi_xml3++;
                                        }
                                    }

                                    #region KIỂM TRA MÃ MÁY TRỐNG NẾU CÓ
                                    if (MA_NHOM == "1" || MA_NHOM == "2" || MA_NHOM == "3")
                                    { // Kiem tra mã máy trống
                                        // The machine checks run only when the option
                                        // BAT_LOI_MA_MAY_TRONG is "1".
                                        if (BAT_LOI_MA_MAY_TRONG == "1")
                                        {
                                            if (MA_MAY == "")
                                            {
                                                // Kiem tra thông tin tham chiếu danh mục sử dụng
                                                string MA_MAY_LAM = LAY_THONG_TIN_DM_DICH_VU_SU_DUNG(MA_DICH_VU, "MA_MAY_LAM");
                                                string BAT_BUOC_CO_MAY = LAY_THONG_TIN_DM_DICH_VU_SU_DUNG(MA_DICH_VU, "BAT_BUOC_CO_MAY");
                                                // An empty machine code is an error unless the
                                                // catalogue excuses it. Only a "0" in MA_MAY_LAM or
                                                // BAT_BUOC_CO_MAY does that, so an empty catalogue
                                                // value still counts as requiring a machine.
                                                if (MA_MAY_LAM != "0" && BAT_BUOC_CO_MAY != "0")
                                                {
                                                    loi_dich_vu = loi_dich_vu + xuong_dong_tab + "STT " + STT + " Dịch vụ [" + MA_DICH_VU + " - " + TEN_DICH_VU + "] Mã máy thực hiện dịch vụ trống";
                                                    so_loi_xml3++;
                                                }
                                            }
                                            else
                                            {
                                                #region Kiểm tra thiết bị phải là đã ánh xạ
                                                // A non-empty machine code must exist in
                                                // DM_THIET_BI_AX. The code is sent as a parameter,
                                                // and the using block closes the connection when it
                                                // ends.
                                                using (SqlConnection conn = new SqlConnection(
                                                    connectionString_130))
                                                {
                                                    // Open sits outside the inner try. A connection
                                                    // failure is therefore not logged here; it ends the
                                                    // record's checks through the record-level catch.
                                                    conn.Open();
                                                    string sql = "SELECT * FROM DM_THIET_BI_AX WHERE MA_MAY = @MA_MAY";
                                                    SqlCommand cmd = new SqlCommand(sql, conn);
                                                    cmd.Parameters.AddWithValue("@MA_MAY", MA_MAY);
                                                    try
                                                    {
                                                        SqlDataReader reader = cmd.ExecuteReader();
                                                        // Only whether a first row exists matters. No
                                                        // columns of DM_THIET_BI_AX are read.
                                                        if (!reader.Read())
                                                        {
                                                            loi_dich_vu = loi_dich_vu + xuong_dong_tab + "STT " + STT + " Dịch vụ [" + MA_DICH_VU + " - " + TEN_DICH_VU + "] Mã máy thực hiện [" + MA_MAY + "] chưa ánh xạ";
                                                            so_loi_xml3++;
                                                        }
                                                        else
                                                        {
                                                            // For a mapped machine, the catalogue field
                                                            // MA_MAY_LAM lists the acceptable machine codes,
                                                            // either one value or several separated by
                                                            // semicolons. An empty value accepts any machine.
                                                            string _MA_MAY_LAM = LAY_THONG_TIN_DM_DICH_VU_SU_DUNG(MA_DICH_VU, "MA_MAY_LAM");
                                                            if (!string.IsNullOrEmpty(_MA_MAY_LAM))
                                                            {
                                                                bool found = false;
                                                                // Matching is by substring, not equality. With
                                                                // MA_MAY_LAM = "AB;CD", a machine code "XCD1" passes
                                                                // because it contains CD. RemoveEmptyEntries drops
                                                                // empty pieces and each piece is trimmed, so "AB;
                                                                // CD;" behaves like "AB;CD".
                                                                if (_MA_MAY_LAM.Contains(";"))
                                                                {
                                                                    string[] parts = _MA_MAY_LAM.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                                                                    foreach (string part in parts)
                                                                    {
                                                                        if (MA_MAY.Contains(part.Trim()))
                                                                        {
                                                                            found = true;
                                                                            break;
                                                                        }
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    // Without a semicolon, the whole catalogue value
                                                                    // must appear somewhere inside MA_MAY.
                                                                    if (MA_MAY.IndexOf(_MA_MAY_LAM) != -1)
                                                                    {
                                                                        found = true;
                                                                    }
                                                                }
                                                                if (!found)
                                                                {
                                                                    loi_dich_vu = loi_dich_vu + xuong_dong_tab + "STT " + STT + " Dịch vụ [" + MA_DICH_VU + " - " + TEN_DICH_VU + "] Mã máy thực hiện [" + MA_MAY + "] không đúng yêu cầu chọn [" + _MA_MAY_LAM + "]";
                                                                    so_loi_xml3++;
                                                                }
                                                            }
                                                        }
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        // Query and reader failures are logged and
                                                        // swallowed, so the record goes on with the
                                                        // remaining checks.
                                                        save_loi_phan_mem("E55201852 " + ex.Message + "\r\n" + ex.StackTrace);
                                                    }
                                                }
                                                #endregion
                                                // This runs for every non-empty machine code,
                                                // whether or not the mapping check above passed. The
                                                // returned text is searched for the marker word; if
                                                // it is found, the text is added to the message.
                                                string TEN_NHOM_MAY = LayTenNhomMay(MA_MAY);
                                                if (TEN_NHOM_MAY.IndexOf("Lỗi") != -1)
                                                {
                                                    loi_dich_vu = loi_dich_vu + xuong_dong_tab + "STT " + STT + " Dịch vụ [" + MA_DICH_VU + " - " + TEN_DICH_VU + "] Mã máy thực hiện [" + MA_MAY + "] không đúng định dạng+" + TEN_NHOM_MAY;
                                                    so_loi_xml3++;
                                                }
                                            }
                                            if (MA_NHOM != "1")
                                            {
                                                if (BAT_TRUNG_MAY_LAM == "1" || BAT_TRUNG_MAY_LAM == "2")
                                                {
                                                    Kiem_Tra_Trung_Gio_MAY(NGAY_TH_YL, NGAY_KQ, STT, TEN_DICH_VU, MA_LK, MA_DICH_VU, MA_MAY);
                                                }
                                            }
                                        }
                                    }
                                    #endregion

                                    // Required-diagnosis rule. The catalogue's MA_BENH_YEU_CAU
                                    // holds one code or several separated by semicolons, and at
                                    // least one must appear as a substring of the record's
                                    // MA_BENH. An empty catalogue value turns the rule off.
                                    string _MA_BENH_YEU_CAU = LAY_THONG_TIN_DM_DICH_VU_SU_DUNG(MA_DICH_VU, "MA_BENH_YEU_CAU");
                                    if (_MA_BENH_YEU_CAU != "")
                                    {
                                        int SO_LAN_TIM_THAY = 0;
                                        int SO_DAU_PHAY = 0;
                                        // Split gives one more element than there are semicolons,
                                        // so counting them first keeps ixy inside words. For
                                        // example, "A;B" has one semicolon and two words, at
                                        // indexes 0 and 1. Empty words, such as one left by a
                                        // trailing semicolon, are skipped so they cannot match
                                        // every MA_BENH.
                                        if (_MA_BENH_YEU_CAU.IndexOf(";") != -1)
                                        {
                                            char character = ';';
                                            foreach (char c in _MA_BENH_YEU_CAU)
                                                if (c == character)
                                                    SO_DAU_PHAY++;
                                            string[] words = _MA_BENH_YEU_CAU.Split(new char[] { ';' });

                                            for (int ixy = 0; ixy <= SO_DAU_PHAY; ixy++)
                                            {
                                                try
                                                {
                                                    string a = "";
                                                    try
                                                    {
                                                        a = words[ixy];
                                                        if (a != "" && MA_BENH.IndexOf(a) != -1)
                                                        {
                                                            SO_LAN_TIM_THAY++;
                                                        }
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        Thong_bao(MA_LK + " - ROW=" + STT + " - " + ex.Message + "\r\n" + ex.StackTrace, "Mã lỗi E48242152:" + STT + "[" + SO_DAU_PHAY + " - " + MA_BENH + "]");
                                                    }
                                                }
                                                catch (Exception ex)
                                                {
                                                    Thong_bao(MA_LK + " - ROW=" + STT + " - " + ex.Message + "\r\n" + ex.StackTrace, "Mã lỗi E48242153:" + STT + "[" + SO_DAU_PHAY + " - " + MA_BENH + "]");
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // A single code is matched by substring. A required
                                            // A12 is satisfied by MA_BENH "A12.5;B20".
                                            if (MA_BENH.IndexOf(_MA_BENH_YEU_CAU) != -1)
                                            {
                                                SO_LAN_TIM_THAY++;
                                            }
                                        }



                                        // The error is reported only when no listed code was
                                        // found.
                                        if (SO_LAN_TIM_THAY == 0)
                                        {
                                            loi_dich_vu = loi_dich_vu + xuong_dong_tab + "STT " + STT + " Dịch vụ [" + MA_DICH_VU + " - " + TEN_DICH_VU + "] không có mã bệnh yêu cầu [" + _MA_BENH_YEU_CAU + "]";
                                            so_loi_xml3++;
                                        }
                                    }
                                    // Mapping and price check, turned on when BAT_LOI_AX_DICHVU is
                                    // "1".
                                    if (BAT_LOI_AX_DICHVU == "1")
                                    {
                                        // Text from the first [ onward is dropped and the
                                        // surrounding spaces trimmed, so "Name [x]" becomes
                                        // "Name". Every later message for this record uses the
                                        // shortened name.
                                        if (TEN_DICH_VU.IndexOf("[") != -1)
                                        {
                                            TEN_DICH_VU = TEN_DICH_VU.Substring(0, TEN_DICH_VU.IndexOf("["));
                                            TEN_DICH_VU = TEN_DICH_VU.TrimEnd().TrimStart();
                                        }
                                        // The price is searched by substring with LIKE, so a
                                        // trailing .000 is removed first. 150000.000 becomes
                                        // 150000, which matches a catalogue price stored as 150000
                                        // and also any longer price that contains those digits.
                                        string DON_GIA_TIM = DON_GIA_BH.Replace(".000", "");
                                        // The default query matches the code, a name in
                                        // TEN_DICH_VU or TEN_TT23, and the price as a substring of
                                        // any of the four price columns. All values are passed as
                                        // parameters.
                                        string sql = "SELECT * FROM DM_DICH_VU_AX WHERE MA_DICH_VU = @MA_DICH_VU " +
                                           "AND (TEN_DICH_VU = @TEN_DICH_VU OR TEN_TT23 = @TEN_DICH_VU) " +
                                           "AND (DON_GIA LIKE N'%' + @DON_GIA + N'%' OR DON_GIA_01 LIKE N'%' + @DON_GIA + N'%' OR DON_GIA_02 LIKE N'%' + @DON_GIA + N'%' OR GIA_TT23 LIKE N'%' + @DON_GIA + N'%')";


                                        // Nếu ngày ghi hồ sơ lúc chưa xóa lịch sử nhỏ hơn mã ap_gia mới thì kiểm tra với giá cũ
                                        if (int.Parse(NGAY_VAO_XML01.Substring(0, 8)) >= int.Parse(Ngay_Ap_Gia_Dich_Vu))
                                        {
                                            // From Ngay_Ap_Gia_Dich_Vu onward, comparing the first
                                            // eight digits of NGAY_VAO_XML01 as yyyyMMdd numbers,
                                            // the other name and price columns come from
                                            // COT_TEN_DICH_VU and COT_GIA_DICH_VU. Column names
                                            // cannot be SQL parameters, so they are joined into
                                            // the text. A non-numeric Ngay_Ap_Gia_Dich_Vu, or a
                                            // NGAY_VAO_XML01 shorter than eight characters, throws
                                            // and ends the record's checks.
                                            sql = "SELECT * FROM DM_DICH_VU_AX WHERE MA_DICH_VU = @MA_DICH_VU " +
                                                    "AND ( TEN_DICH_VU = @TEN_DICH_VU OR " + COT_TEN_DICH_VU + " = @TEN_DICH_VU) " +
                                                    "AND (DON_GIA LIKE N'%' + @DON_GIA + N'%' OR " + COT_GIA_DICH_VU + " LIKE N'%' + @DON_GIA + N'%')";
                                        }

                                        using (SqlConnection conn = new SqlConnection(connectionString_130))
                                        {
                                            SqlCommand cmd2 = new SqlCommand(sql, conn);
                                            cmd2.Parameters.AddWithValue("@MA_DICH_VU", MA_DICH_VU);
                                            cmd2.Parameters.AddWithValue("@TEN_DICH_VU", TEN_DICH_VU);
                                            cmd2.Parameters.AddWithValue("@DON_GIA", DON_GIA_TIM);
                                            // The connection opens outside the try. An open
                                            // failure therefore ends the record's checks instead
                                            // of being logged below.
                                            conn.Open();
                                            try
                                            {
                                                SqlDataReader reader = cmd2.ExecuteReader();
                                                // No matching row means this code, name and price
                                                // combination is not mapped. The SQL text, which
                                                // does not contain the parameter values, is written
                                                // to the log.
                                                if (!reader.Read())
                                                {
                                                    save_loi_phan_mem(sql);
                                                    loi_dich_vu = loi_dich_vu + xuong_dong_tab + "STT " + STT + " Dịch vụ [" + MA_DICH_VU + " - " + TEN_DICH_VU + " - " + DON_GIA_BH + "] chưa ánh xạ";
                                                    so_loi_xml3++;
                                                }
                                                else
                                                {
                                                    // This uses the same date test that chose the query,
                                                    // so the name is checked against the configured
                                                    // column the query used. A row can match on
                                                    // TEN_DICH_VU and still be reported when that column
                                                    // holds a different name.
                                                    if (int.Parse(NGAY_VAO_XML01.Substring(0, 8)) >= int.Parse(Ngay_Ap_Gia_Dich_Vu))
                                                    {
                                                        string ten_tt01 = reader[COT_TEN_DICH_VU].ToString();
                                                        string ten_tt_xang = reader[COT_TEN_DICH_VU].ToString();
                                                        if (ten_tt01 != TEN_DICH_VU)
                                                        {
                                                            loi_dich_vu = loi_dich_vu + xuong_dong_tab + "STT " + STT + " Dịch vụ [" + MA_DICH_VU + " - " + TEN_DICH_VU + "] Tên dịch vụ không đúng với danh mục dịch vụ đã ánh xạ [" + ten_tt01 + "]";
                                                            so_loi_xml3++;
                                                        }
                                                    }
                                                    // Only the first returned row is compared. The price
                                                    // tests move from the base DON_GIA column to the
                                                    // configured column and then to DON_GIA_01,
                                                    // reporting at each step only while the price still
                                                    // differs. If DON_GIA or DON_GIA_BH cannot be
                                                    // parsed, no price is compared at all.
                                                    string DON_GIA = reader["DON_GIA"].ToString();
                                                    double DON_GIA_1, DON_GIA_2;
                                                    if (double.TryParse(DON_GIA, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out DON_GIA_1) &&
                                                      double.TryParse(DON_GIA_BH, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out DON_GIA_2))
                                                    {
                                                        // Rounding to three decimals makes 12.3456 and
                                                        // 12.346 equal, so differences below a thousandth
                                                        // are ignored.
                                                        DON_GIA_1 = Math.Round(DON_GIA_1, 3);
                                                        DON_GIA_2 = Math.Round(DON_GIA_2, 3);
                                                        if (DON_GIA_1 != DON_GIA_2)
                                                        {
                                                            // The base price differs, so the configured column
                                                            // is tried next. An empty value there is itself an
                                                            // error.
                                                            string DON_GIA_AX = reader[COT_GIA_DICH_VU].ToString();
                                                            if (DON_GIA_AX == "")
                                                            {
                                                                loi_dich_vu = loi_dich_vu + xuong_dong_tab + "STT " + STT + " Dịch vụ [" + MA_DICH_VU + " - " + TEN_DICH_VU + " DON_GIA_DM = " + DON_GIA + ",DON_GIA_XML = " + DON_GIA_BH + "] chưa nhập " + COT_GIA_DICH_VU + " trong danh mục dịch vụ đã ánh xạ";
                                                                so_loi_xml3++;
                                                            }
                                                            else
                                                            {
                                                                // Commas become dots before parsing, so 1234,5 reads
                                                                // as 1234.5. A value with both separators, such as
                                                                // 1,234.5, becomes 1.234.5, fails to parse, and goes
                                                                // to the query catch, so no later price message is
                                                                // produced for this record.
                                                                DON_GIA_1 = Math.Round(double.Parse(DON_GIA_AX.Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture), 3);
                                                                DON_GIA_2 = Math.Round(double.Parse(DON_GIA_BH, System.Globalization.CultureInfo.InvariantCulture), 3);
                                                                if (DON_GIA_1 != DON_GIA_2)
                                                                {
                                                                    // The configured price also differs. An error is
                                                                    // always counted at this point, and DON_GIA_01 is
                                                                    // checked as the last alternative.
                                                                    string DON_GIA_p1_AX = reader["DON_GIA_01"].ToString();
                                                                    save_loi_phan_mem(sql);
                                                                    loi_dich_vu = loi_dich_vu + xuong_dong_tab + "STT " + STT + " Dịch vụ [" + MA_DICH_VU + " - " + TEN_DICH_VU + " - " + DON_GIA_BH + "] chưa ánh xạ ĐG: " + DON_GIA_AX + "";
                                                                    so_loi_xml3++;
                                                                    if (DON_GIA_p1_AX == "")
                                                                    {
                                                                        loi_dich_vu = loi_dich_vu + xuong_dong_tab + "STT " + STT + " Dịch vụ [" + MA_DICH_VU + " - " + TEN_DICH_VU + "] chưa nhập DON_GIA_02 trong danh mục dịch vụ đã ánh xạ";
                                                                        so_loi_xml3++;
                                                                    }
                                                                    else
                                                                    {
                                                                        // DON_GIA_01 is reported when it cannot be parsed or
                                                                        // when, after rounding, it differs from the XML
                                                                        // price.
                                                                        if (!double.TryParse(DON_GIA_p1_AX.Replace(",", "."), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out double donGia01) || Math.Round(donGia01, 3) != DON_GIA_2)
                                                                        {
                                                                            save_loi_phan_mem(sql);
                                                                            loi_dich_vu = loi_dich_vu + xuong_dong_tab + "STT " + STT + " Dịch vụ [" + MA_DICH_VU + " - " + TEN_DICH_VU + " - " + DON_GIA_BH + "] Chưa ánh xạ ĐG1";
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
                                                // Failures while reading or converting the row are
                                                // logged, and the record moves on to the checks
                                                // below.
                                                save_loi_phan_mem("E55201836 " + ex.Message + "\r\n" + ex.StackTrace);
                                            }
                                        }
                                    }
                                    // An empty NGUOI_THUC_HIEN is reported for the group codes
                                    // tested here.
                                    if ((MA_NHOM == "1" || MA_NHOM == "2" || MA_NHOM == "2" || MA_NHOM == "8" || MA_NHOM == "18") && NGUOI_THUC_HIEN == "")
                                    {
                                        loi_dich_vu = loi_dich_vu + xuong_dong_tab + "STT: " + STT + " - NGUOI_THUC_HIEN Dịch vụ: [" + TEN_DICH_VU + "] Ngày [" + HamDungChung.chuyen_doi_ngay(NGAY_YL) + "] trống khi mã nhóm = 1,2,3,8,18 [" + TEN_NHOM + "]";
                                        so_loi_xml3++;
                                    }
                                    if (MA_DICH_VU == "")
                                    {
                                        if (MA_NHOM == "1")
                                        {
                                            loi_dich_vu = loi_dich_vu + xuong_dong_tab + "STT " + STT + " Mã dịch vụ [" + TEN_DICH_VU + "] trống khi mã nhóm = 1 [" + TEN_NHOM + "].";
                                            so_loi_xml3++;
                                        }
                                    }
                                    else
                                    {
                                        // A non-empty service code must contain at least one dot.
                                        if (MA_DICH_VU.IndexOf(".") == -1)
                                        {
                                            loi_dich_vu = loi_dich_vu + xuong_dong_tab + "STT " + STT + " Mã dịch vụ [" + MA_DICH_VU + "] không đúng định dạng";
                                            so_loi_xml3++;
                                        }
                                    }
                                    // This is a text comparison, so only the exact value "0" is
                                    // reported. "0.00" or an empty T_BHTT is not.
                                    if (T_BHTT == "0")
                                    {
                                        loi_dich_vu = loi_dich_vu + xuong_dong_tab + "STT " + STT + " - " + HamDungChung.chuyen_doi_ngay(NGAY_YL) + " [" + TEN_DICH_VU + TEN_VAT_TU + "] có chi phí BHTT = 0";
                                        so_loi_xml3++;
                                    }
                                    // The date and performer checks need an order time. ParseExact
                                    // below also checks its layout: anything other than exactly
                                    // yyyyMMddHHmm throws, and the catch of this block skips every
                                    // date and performer check for the record. The same-time check
                                    // after this block still runs.
                                    if ((MA_NHOM == "1" || MA_NHOM == "2" || MA_NHOM == "3" || MA_NHOM == "8" || MA_NHOM == "15" || MA_NHOM == "18") && NGAY_YL != "")
                                    {
                                        try
                                        {
                                            // Sử dụng ParseExact để chuyển đổi chuỗi thành DateTime
                                            BUOC_DANG_KIEM_TRA = 1;
                                            EXP_MAU_TIN = NGAY_YL;
                                            // TEMP_DATE is only the dd/MM/yyyy HH:mm display form
                                            // used in a message.
                                            string TEMP_DATE = DateTime.ParseExact(NGAY_YL, "yyyyMMddHHmm", System.Globalization.CultureInfo.InvariantCulture).ToString("dd/MM/yyyy HH:mm");
                                            try
                                            {
                                                // Dates are compared as 12-digit numbers, which
                                                // follows time order when all of them use
                                                // yyyyMMddHHmm.
                                                double NGAY_YL_1 = double.Parse(NGAY_YL);
                                                if (NGAY_KQ != "")
                                                {
                                                    double NGAY_KQ_0 = double.Parse(NGAY_KQ);
                                                    // An order time later than the result time is
                                                    // reported. Equal times are allowed.
                                                    if (NGAY_YL_1 > NGAY_KQ_0)
                                                    {
                                                        loi_dich_vu = loi_dich_vu + xuong_dong_tab + "STT " + STT + " Dịch vụ [" + MA_DICH_VU + " - " + TEN_DICH_VU + "] ngày y lệnh [" + HamDungChung.chuyen_doi_ngay(NGAY_YL) + "] lớn hơn ngày kết quả[" + HamDungChung.chuyen_doi_ngay(NGAY_KQ) + "]";
                                                        so_loi_xml3++;
                                                    }
                                                }

                                                if (NGAY_TH_YL != "")
                                                {
                                                    // NGAY_TH_YL is also converted with ParseExact. A
                                                    // wrong layout throws here, skips the later date
                                                    // checks through this inner block's catch, and
                                                    // leaves the performer checks to run.
                                                    double NGAY_TH_YL_1 = double.Parse(NGAY_TH_YL);
                                                    BUOC_DANG_KIEM_TRA = 2;
                                                    string NGAY_TH_YL_2 = DateTime.ParseExact(NGAY_TH_YL, "yyyyMMddHHmm", System.Globalization.CultureInfo.InvariantCulture).ToString("dd/MM/yyyy HH:mm");
                                                    if (NGAY_YL_1 > NGAY_TH_YL_1)
                                                    {
                                                        loi_dich_vu = loi_dich_vu + xuong_dong_tab + "STT " + STT + " - " + MA_DICH_VU + " - " + TEN_DICH_VU + "  Ngày y lệnh [" + TEMP_DATE + "] lớn hơn ngày thực hiện y lệnh [" + NGAY_TH_YL_2 + "]";
                                                        so_loi_xml3++;
                                                    }

                                                    if (NGAY_KQ != "")
                                                    {
                                                        BUOC_DANG_KIEM_TRA = 3;
                                                        string NGAY_KQ_2 = DateTime.ParseExact(NGAY_KQ, "yyyyMMddHHmm", System.Globalization.CultureInfo.InvariantCulture).ToString("dd/MM/yyyy HH:mm");
                                                        double NGAY_KQ_1 = double.Parse(NGAY_KQ);

                                                        // Execution and result on different calendar days
                                                        // are accepted for up to 480 minutes, unless the
                                                        // catalogue sets LAM_DAI_NGAY to "1". Example:
                                                        // 202401152300 to 202401160830 is 570 minutes and is
                                                        // reported; 202401152300 to 202401160500 is 360
                                                        // minutes and passes.
                                                        if (NGAY_TH_YL.Substring(0, 8) != NGAY_KQ.Substring(0, 8))
                                                        {
                                                            DateTime TH_Date, KQ_Date;
                                                            TH_Date = DateTime.ParseExact(NGAY_TH_YL, "yyyyMMddHHmm", System.Globalization.CultureInfo.InvariantCulture);
                                                            BUOC_DANG_KIEM_TRA = 5;

                                                            KQ_Date = DateTime.ParseExact(NGAY_KQ, "yyyyMMddHHmm", System.Globalization.CultureInfo.InvariantCulture);
                                                            TimeSpan difference = KQ_Date - TH_Date;

                                                            // If the conversion throws, Total_Minutes stays 0
                                                            // and the 480-minute rule cannot fire.
                                                            int Total_Minutes = 0;
                                                            try
                                                            {
                                                                Total_Minutes = (int)difference.TotalMinutes;
                                                            }
                                                            catch
                                                            {
                                                                HamDungChung.ShowE("Lỗi 766347", 2169, "Kiem_tra_XML3_DV_1", "E:\\Project\\ElveDor - Class\\ElveDor\\XML_03_CHECKER.cs");
                                                            }

                                                            string LAM_DAI_NGAY = LAY_THONG_TIN_DM_DICH_VU_SU_DUNG(MA_DICH_VU, "LAM_DAI_NGAY");
                                                            if (LAM_DAI_NGAY != "1" && Total_Minutes > 480)
                                                            {
                                                                loi_dich_vu = loi_dich_vu + xuong_dong_tab + "STT " + STT + " - " + MA_DICH_VU + " - " + TEN_DICH_VU + "  Ngày thực hiện y lệnh [" + HamDungChung.chuyen_doi_ngay(NGAY_TH_YL) + "] khác ngày lập kết quả [" + HamDungChung.chuyen_doi_ngay(NGAY_KQ) + "]" + Total_Minutes + " phút";
                                                                so_loi_xml3++;
                                                            }
                                                        }
                                                        // This comparison runs even when both times fall on
                                                        // the same day. Equal times pass.
                                                        if (NGAY_TH_YL_1 > NGAY_KQ_1)
                                                        {
                                                            loi_dich_vu = loi_dich_vu + xuong_dong_tab + "STT " + STT + " - " + MA_DICH_VU + " - " + TEN_DICH_VU + "  Ngày thực hiện y lệnh [" + NGAY_TH_YL_2 + "] lớn hơn ngày lập kết quả [" + NGAY_KQ_2 + "]";
                                                            so_loi_xml3++;
                                                        }
                                                        if (MA_NHOM != "1")
                                                        {
                                                            Kiem_Tra_Dong_Thoi(NGAY_TH_YL, NGAY_KQ, STT, TEN_DICH_VU, MA_DICH_VU, NGUOI_THUC_HIEN);
                                                        }

                                                        // THOI_GIAN_LAM is compared with the span in
                                                        // minutes. An empty or non-integer value makes
                                                        // int.Parse throw, and the empty catch then skips
                                                        // both duration checks without a message.
                                                        string THOI_GIAN_LAM = LAY_THONG_TIN_DM_DICH_VU_SU_DUNG(MA_DICH_VU, "THOI_GIAN_LAM");
                                                        try    // bắt lỗi ngoại lệ int.
                                                        {
                                                            int THOI_GIAN_LAM_1 = int.Parse(THOI_GIAN_LAM);
                                                            BUOC_DANG_KIEM_TRA = 6;
                                                            DateTime TH_Date = DateTime.ParseExact(NGAY_TH_YL, "yyyyMMddHHmm", System.Globalization.CultureInfo.InvariantCulture);
                                                            BUOC_DANG_KIEM_TRA = 7;
                                                            DateTime KQ_Date = DateTime.ParseExact(NGAY_KQ, "yyyyMMddHHmm", System.Globalization.CultureInfo.InvariantCulture);

                                                            int Total_Minutes = 0;
                                                            TimeSpan difference = KQ_Date - TH_Date;
                                                            try    // bắt lỗi ngoại lệ
                                                            {
                                                                // One minute is added so that both ends are counted:
                                                                // 0900 to 0920 gives 21.
                                                                Total_Minutes = (int)difference.TotalMinutes + 1;
                                                            }
                                                            catch
                                                            {
                                                                HamDungChung.ShowE("Lỗi 766347", 2198, "Kiem_tra_XML3_DV_1", "E:\\Project\\ElveDor - Class\\ElveDor\\XML_03_CHECKER.cs");
                                                            }

                                                            // Kiểm tra khoảng thời gian so với thời gian lam
                                                            if (Total_Minutes > THOI_GIAN_LAM_1 * 3)
                                                            {
                                                                loi_dich_vu = loi_dich_vu + xuong_dong_tab + "STT " + STT + " - " + MA_DICH_VU + " - " + TEN_DICH_VU + "  Ngày thực hiện y lệnh [" + NGAY_TH_YL_2 + "] đến ngày lập kết quả [" + NGAY_KQ_2 + "] có về hơi dài";
                                                                so_loi_xml3++;
                                                            }
                                                            // With THOI_GIAN_LAM = 30, a span of 21 is reported
                                                            // as too short by this test, and 121 is reported as
                                                            // too long because it exceeds 90, three times the
                                                            // expected value. Spans from 30 to 90 pass.
                                                            if (Total_Minutes < THOI_GIAN_LAM_1)
                                                            {
                                                                loi_dich_vu = loi_dich_vu + xuong_dong_tab + "STT " + STT + " - " + MA_DICH_VU + " - " + TEN_DICH_VU + "  Ngày thực hiện y lệnh [" + NGAY_TH_YL_2 + "] đến ngày lập kết quả [" + NGAY_KQ_2 + "] có về hơi ít (" + Total_Minutes + " phút)";
                                                                so_loi_xml3++;
                                                            }
                                                        }
                                                        catch
                                                        {
                                                            // ignored
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // An execution time with an empty result time is an
                                                        // error. This message ends with its own line break.
                                                        loi_dich_vu = loi_dich_vu + xuong_dong_tab + "STT: " + STT + " NGAY_KQ Dịch vụ: [" + TEN_DICH_VU + "] Ngày [" + HamDungChung.chuyen_doi_ngay(NGAY_YL) + "] trống khi mã nhóm = 1,2,3,8,18 [" + TEN_NHOM + "]\r\n";
                                                        so_loi_xml3++;
                                                    }
                                                }
                                                else
                                                {
                                                    // An empty execution time is reported only when the
                                                    // option NGAY_TH_YL_GIUONG is "1" and the group is
                                                    // not 13.
                                                    if (NGAY_TH_YL_GIUONG == "1" && MA_NHOM != "13")
                                                    {
                                                        loi_dich_vu = loi_dich_vu + xuong_dong_tab + HamDungChung.chuyen_doi_ngay(NGAY_YL) + " NGAY_TH_YL dịch vụ trống khi mã nhóm là: " + MA_NHOM + " - " + TEN_NHOM + " (" + STT + ")";
                                                        so_loi_xml3++;
                                                    }
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                // Date failures in this inner block are shown
                                                // through Thong_bao, and the performer checks below
                                                // still run.
                                                Thong_bao(this.MA_LK + " - ROW=" + STT + " - " + ex.Message + "\r\n" + ex.StackTrace, "Mã lỗi E4862131");
                                            }
                                            try
                                            {
                                                // NGUOI_THUC_HIEN can list several performers
                                                // separated by semicolons. Each one goes to
                                                // Kiem_Tra_CCHN with the performer role label. As in
                                                // the diagnosis loop, counting the semicolons first
                                                // keeps the index inside the split array, and a
                                                // failure for one performer is reported without
                                                // stopping the others.
                                                if (NGUOI_THUC_HIEN.IndexOf(";") != -1)
                                                {
                                                    int SO_DAU_PHAY = 0;
                                                    char character = ';';
                                                    foreach (char c in NGUOI_THUC_HIEN)
                                                        if (c == character)
                                                            SO_DAU_PHAY++;
                                                    if (CHI_BAT_TRUNG_THEO_NHOM == "1" && MA_NHOM != "1" && MA_NHOM != "15")
                                                    {
                                                        Kiem_Tra_Trung_Gio(NGAY_TH_YL, NGAY_KQ, STT, TEN_DICH_VU, NGUOI_THUC_HIEN, MA_LK, MA_DICH_VU, MA_NHOM);
                                                    }
                                                    string[] words2 = NGUOI_THUC_HIEN.Split(new char[] { ';' });

                                                    for (int ixy = 0; ixy <= SO_DAU_PHAY; ixy++)
                                                    {
                                                        try
                                                        {
                                                            string a = "";
                                                            try
                                                            {
                                                                a = words2[ixy];
                                                            }
                                                            catch (Exception ex)
                                                            {
                                                                Thong_bao(this.MA_LK + " - ROW=" + STT + " - " + ex.Message + "\r\n" + ex.StackTrace, "Mã lỗi E407072206:" + STT + "[" + SO_DAU_PHAY + " - " + NGUOI_THUC_HIEN + "]");
                                                            }

                                                            // An empty entry left by a doubled or trailing
                                                            // semicolon is passed on as an empty code.
                                                            // int.Parse(STT) throws for a non-numeric STT, and
                                                            // that is caught for each performer separately.
                                                            Kiem_Tra_CCHN(MA_DICH_VU, a, TEN_DICH_VU, int.Parse(STT), "BS thực hiện", STT, NGAY_TH_YL, MA_NHOM);
                                                            if (CHI_BAT_TRUNG_THEO_NHOM == "0" && MA_NHOM != "1" && MA_NHOM != "15")
                                                            {
                                                                Kiem_Tra_Trung_Gio(NGAY_TH_YL, NGAY_KQ, STT, TEN_DICH_VU, a, MA_LK, MA_DICH_VU, MA_NHOM);
                                                            }
                                                        }
                                                        catch (Exception ex)
                                                        {
                                                            Thong_bao(this.MA_LK + " - ROW=" + STT + " - " + ex.Message + "\r\n" + ex.StackTrace, "Mã lỗi E407072205:" + STT + "[" + SO_DAU_PHAY + " - " + NGUOI_THUC_HIEN + "]");
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // A single performer, possibly empty, goes to the
                                                    // same practice check.
                                                    Kiem_Tra_CCHN(MA_DICH_VU, NGUOI_THUC_HIEN, TEN_DICH_VU, int.Parse(STT), "BS thực hiện", STT, NGAY_TH_YL, MA_NHOM);
                                                    if (MA_NHOM != "1" && MA_NHOM != "15" && NGAY_KQ != "")
                                                    {
                                                        try
                                                        {
                                                            Kiem_Tra_Trung_Gio(NGAY_TH_YL, NGAY_KQ, STT, TEN_DICH_VU, NGUOI_THUC_HIEN, MA_LK, MA_DICH_VU, MA_NHOM);
                                                        }
                                                        catch (Exception ex)
                                                        {
                                                            Thong_bao(this.MA_LK + " - ROW=" + STT + " - " + ex.Message + "\r\nNGAY_TH_YL = [" + NGAY_TH_YL + "]\r\nNGAY_KQ = [" + NGAY_KQ + "]", "Mã lỗi E4862132");
                                                        }
                                                    }
                                                }


                                            }
                                            catch (Exception ex)
                                            {
                                                // Any other failure in the performer checks is
                                                // reported. The date findings already added are
                                                // kept.
                                                Thong_bao(this.MA_LK + " - ROW=" + STT + " - " + ex.Message + "\r\n" + ex.StackTrace, "Mã lỗi E4862132");
                                            }

                                            if (NGAY_TH_YL != "" && MA_NHOM != "1" && MA_NHOM != "15")
                                            {
                                                BUOC_DANG_KIEM_TRA = 8;
                                                string NAM = DateTime.ParseExact(NGAY_TH_YL, "yyyyMMddHHmm", System.Globalization.CultureInfo.InvariantCulture).ToString("yyyy");
                                                BUOC_DANG_KIEM_TRA = 9;
                                                string THANG = DateTime.ParseExact(NGAY_TH_YL, "yyyyMMddHHmm", System.Globalization.CultureInfo.InvariantCulture).ToString("MM");
                                                string Ten_bang_PTTT = "PTTT_Da_Lam_" + NAM + "_" + THANG;
                                                string CA = "S";
                                                int NGAY_TH_YL_int = int.Parse(NGAY_TH_YL.Substring(8));

                                                if (NGAY_TH_YL_int > 1200)
                                                {
                                                    CA = "C";
                                                }
                                                string EXP_leafdelete2 = "DELETE " + Ten_bang_PTTT + " WHERE MA_LK = '" + Chuoi_SQL(this.MA_LK) + "'";
                                                if (this.luu_pttt.IndexOf(EXP_leafdelete2) != -1)
                                                {
                                                    EXP_leafdelete2 = "";
                                                }
                                                this.luu_pttt = EXP_leafdelete2 + this.luu_pttt + "\r\n INSERT INTO " + Ten_bang_PTTT + "(MA_LK,MA_DICH_VU,MA_NHOM,TEN_DICH_VU,MA_KHOA,MA_GIUONG,MA_BAC_SI,NGUOI_THUC_HIEN,MA_BENH,MA_BENH_YHCT,NGAY_YL,NGAY_TH_YL,NGAY_KQ,MA_MAY,HOTEN,ca_th)";
                                                this.luu_pttt = this.luu_pttt + " VALUES ('" + Chuoi_SQL(MA_LK) + "','" + Chuoi_SQL(MA_DICH_VU) + "','" + Chuoi_SQL(MA_NHOM) + "',N'" + Chuoi_SQL(TEN_DICH_VU) + "','" + Chuoi_SQL(MA_KHOA) + "','" + Chuoi_SQL(MA_GIUONG) + "',N'" + Chuoi_SQL(MA_BAC_SI) + "',N'" + Chuoi_SQL(NGUOI_THUC_HIEN) + "','" + Chuoi_SQL(MA_BENH) + "','" + Chuoi_SQL(MA_BENH_YHCT) + "','" + Chuoi_SQL(NGAY_YL) + "','" + Chuoi_SQL(NGAY_TH_YL) + "','" + Chuoi_SQL(NGAY_KQ) + "',N'" + Chuoi_SQL(MA_MAY) + "',N'" + Chuoi_SQL(HO_TEN_BN) + "','" + CA + "')";
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            // Reached mainly when NGAY_YL fails ParseExact. The
                                            // message includes NGAY_TH_YL for context.
                                            Thong_bao("STT:" + STT + " NGAY_TH_YL=" + NGAY_TH_YL + " - " + this.MA_LK + " - ROW=" + STT + " - " + ex.Message + "\r\n", "Mã lỗi E407072203");
                                        }
                                    }

                                    // When the option KIEM_TRA_THUC_HIEN_KET_QUA is "1", identical
                                    // non-empty execution and result times are reported. The raw
                                    // text is compared, so the two must match to the minute. This
                                    // test sits outside the date block and runs even when that
                                    // block failed.
                                    if (NGAY_TH_YL == NGAY_KQ && NGAY_TH_YL != "" && KIEM_TRA_THUC_HIEN_KET_QUA == "1")
                                    {
                                        loi_dich_vu = loi_dich_vu + xuong_dong_tab + "\r\n         [" + STT + "] - Dịch vụ: " + TEN_DICH_VU + " Ngày y lệnh [" + HamDungChung.chuyen_doi_ngay(NGAY_YL) + "] có ngày giờ thực hiện và ngày giờ kết quả trùng nhau(TL54) [" + HamDungChung.chuyen_doi_ngay(NGAY_TH_YL) + "]";
                                        so_loi_xml3++;
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // Catches any failure from the checks of a group-1 record.
                                // Findings already added stay in loi_dich_vu, and the loop
                                // continues with the next record.
                                Thong_bao(this.MA_LK + " - ROW=" + STT + " - " + ex.Message + "\r\n" + ex.StackTrace, "Mã lỗi E407072202:" + STT);
                            }
                        }
                        catch (Exception ex)
                        {
                            // Catches failures between the STOP test and the checks, mainly while
                            // reading fields, and reports STT, ROW and the current step.
                            Thong_bao("StackTrace: " + ex.StackTrace + "\r\n" + MA_LK + " - STT = " + STT + " - ROW = " + ROW.ToString() + BUOC_DANG_KIEM_TRA.ToString() + "\r\n" + EXP_MAU_TIN + " - " + ex.Message + "\r\n" + ex.StackTrace, "Mã lỗi E4120520");
                        }
                    }

                }
                catch (Exception ex)
                {
                    // Only failures outside the per-record handlers reach here, such as loading
                    // the file or sending progress. They are logged and the method ends.
                    save_loi_phan_mem("Mã lỗi E55201832: " + ex.Message + "\r\n" + ex.StackTrace);
                }
            }
        }
        #endregion
    }
}
