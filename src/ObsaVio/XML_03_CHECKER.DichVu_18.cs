/*
 * Runs the group-18 service checks on the CHI_TIET_DVKT rows of the XML3 document. Each failed
 * rule appends a message to loi_dich_vu and increments so_loi_xml3. For every row whose MA_NHOM is
 * "18", the method checks age limits, dates, bed code, catalogue group, required diagnoses and
 * catalogue mapping and price through SQL lookups. It then checks date order and durations and the
 * licences and overlaps of the performers. It queues DELETE/INSERT text into luu_pttt for a
 * monthly table. The work depends on class state (MA_LK, NGAY_SINH_BN, NGAY_VAO_XML01,
 * configuration flags) and on the catalogue helpers it calls. Progress goes out through GuiTienDo
 * before each row, and a "STOP" value in HamDungChung.LenhDieuKhien.Lenh_XML3 ends the loop. Two
 * helpers follow: one doubles single quotes for SQL text, and one looks up a staff name or title
 * by MACCHN.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Xml.Linq;

namespace ObsaVio
{
    internal partial class XML_03_CHECKER
    {
        /// <summary>
        /// KIỂM TRA DỊCH VỤ_18
        /// </summary>
        public void Kiem_tra_XML3_DV_18()
        {
            // Counts the rows taken from the document so far. It drives the countdown label sent
            // to GuiTienDo and is also printed in the outer per-row error message.
            int so_dong_da_lam = 0;
            // Nothing below runs unless File.Exists reports the path in filePath_xml1 as present.
            // The document itself is then read from filePath_xml3.
            if (File.Exists(filePath_xml1))
            {
                // A failure to load or walk the document lands in the final catch and is only
                // written through save_loi_phan_mem, so the user sees no message for it.
                try
                {
                    // XDocument.Load reads and parses the whole file into memory before any row is
                    // checked.
                    XDocument xDocument = XDocument.Load(filePath_xml3);
                    // Descendants matches CHI_TIET_DVKT elements at any depth and yields them in
                    // document order, lazily, as the foreach walks them.
                    IEnumerable<XElement> dsChiTietDvkt = xDocument.Descendants("CHI_TIET_DVKT");
                    foreach (XElement chiTiet in dsChiTietDvkt)
                    {
                        // The label counts down from So_dong_xml3. With So_dong_xml3 = 50, the
                        // first row sends "T50" and the second "T49". Rows of every group are
                        // counted, not only group 18.
                        string tien_do = "T" + (So_dong_xml3 - so_dong_da_lam);
                        GuiTienDo(tien_do, "XML3");
                        so_dong_da_lam++;
                        // buoc and du_lieu_tham_chieu record how far the date parsing got and
                        // which date value was being read. The outer catch prints both so a
                        // failing row can be traced.
                        int buoc = 0;
                        string du_lieu_tham_chieu = "";
                        string STTt = "";
                        try
                        {
                            // The stop request is read once per row, after progress was sent.
                            // break leaves the foreach, so the rows not yet reached are never
                            // checked.
                            if (HamDungChung.LenhDieuKhien.Lenh_XML3 == "STOP")
                            {
                                break;
                            }
                            // The explicit string conversion of an XElement gives null when the
                            // child element is absent, and ?? turns that into "". Every field
                            // below is therefore a non-null string, and a missing tag reads the
                            // same as an empty one.
                            STTt = (string)chiTiet.Element("STT") ?? "";
                            string MA_LKt = (string)chiTiet.Element("MA_LK") ?? "";
                            // Sets the class-level MA_LK to this row's value. Later error
                            // messages, Kiem_Tra_Trung_Gio and the DELETE statement read that
                            // field, and it keeps the last row's value after the loop.
                            MA_LK = MA_LKt;
                            string MA_DICH_VU = (string)chiTiet.Element("MA_DICH_VU") ?? "";
                            string MA_PTTT_QT = (string)chiTiet.Element("MA_PTTT_QT") ?? "";
                            string MA_VAT_TU = (string)chiTiet.Element("MA_VAT_TU") ?? "";
                            string MA_NHOM = (string)chiTiet.Element("MA_NHOM") ?? "";
                            string TEN_NHOM = (string)chiTiet.Element("TEN_NHOM") ?? "";
                            string GOI_VTYT = (string)chiTiet.Element("GOI_VTYT") ?? "";
                            string TEN_VAT_TU = (string)chiTiet.Element("TEN_VAT_TU") ?? "";
                            string TEN_DICH_VU = (string)chiTiet.Element("TEN_DICH_VU") ?? "";
                            string MA_XANG_DAU = (string)chiTiet.Element("MA_XANG_DAU") ?? "";
                            string DON_VI_TINH = (string)chiTiet.Element("DON_VI_TINH") ?? "";
                            string PHAM_VI = (string)chiTiet.Element("PHAM_VI") ?? "";
                            string SO_LUONG = (string)chiTiet.Element("SO_LUONG") ?? "";
                            string DON_GIA_BV = (string)chiTiet.Element("DON_GIA_BV") ?? "";
                            string DON_GIA_BH = (string)chiTiet.Element("DON_GIA_BH") ?? "";
                            string TT_THAU = (string)chiTiet.Element("TT_THAU") ?? "";
                            string TYLE_TT_DV = (string)chiTiet.Element("TYLE_TT_DV") ?? "";
                            string TYLE_TT_BH = (string)chiTiet.Element("TYLE_TT_BH") ?? "";
                            string THANH_TIEN_BV = (string)chiTiet.Element("THANH_TIEN_BV") ?? "";
                            string THANH_TIEN_BH = (string)chiTiet.Element("THANH_TIEN_BH") ?? "";
                            string T_TRANTT = (string)chiTiet.Element("T_TRANTT") ?? "";
                            string MUC_HUONG = (string)chiTiet.Element("MUC_HUONG") ?? "";
                            string T_NGUONKHAC_NSNN = (string)chiTiet.Element("T_NGUONKHAC_NSNN") ?? "";
                            string T_NGUONKHAC_VTNN = (string)chiTiet.Element("T_NGUONKHAC_VTNN") ?? "";
                            string T_NGUONKHAC_VTTN = (string)chiTiet.Element("T_NGUONKHAC_VTTN") ?? "";
                            string T_NGUONKHAC_CL = (string)chiTiet.Element("T_NGUONKHAC_CL") ?? "";
                            string T_NGUONKHAC = (string)chiTiet.Element("T_NGUONKHAC") ?? "";
                            string T_BNTT = (string)chiTiet.Element("T_BNTT") ?? "";
                            string T_BNCCT = (string)chiTiet.Element("T_BNCCT") ?? "";
                            string T_BHTT = (string)chiTiet.Element("T_BHTT") ?? "";
                            string MA_KHOA = (string)chiTiet.Element("MA_KHOA") ?? "";
                            string MA_GIUONG = (string)chiTiet.Element("MA_GIUONG") ?? "";
                            string MA_BAC_SI = (string)chiTiet.Element("MA_BAC_SI") ?? "";
                            string NGUOI_THUC_HIEN = (string)chiTiet.Element("NGUOI_THUC_HIEN") ?? "";
                            string MA_BENH = (string)chiTiet.Element("MA_BENH") ?? "";
                            string MA_BENH_YHCT = (string)chiTiet.Element("MA_BENH_YHCT") ?? "";
                            string NGAY_YL = (string)chiTiet.Element("NGAY_YL") ?? "";
                            string NGAY_TH_YL = (string)chiTiet.Element("NGAY_TH_YL") ?? "";
                            string NGAY_KQ = (string)chiTiet.Element("NGAY_KQ") ?? "";
                            string MA_PTTT = (string)chiTiet.Element("MA_PTTT") ?? "";
                            string VET_THUONG_TP = (string)chiTiet.Element("VET_THUONG_TP") ?? "";
                            string PP_VO_CAM = (string)chiTiet.Element("PP_VO_CAM") ?? "";
                            string VI_TRI_TH_DVKT = (string)chiTiet.Element("VI_TRI_TH_DVKT") ?? "";
                            string MA_MAY = (string)chiTiet.Element("MA_MAY") ?? "";
                            string MA_HIEU_SP = (string)chiTiet.Element("MA_HIEU_SP") ?? "";
                            string TAI_SU_DUNG = (string)chiTiet.Element("TAI_SU_DUNG") ?? "";
                            try
                            {
                                // Only group "18" rows go through the checks below. Other rows
                                // skip straight to the next element after being counted for
                                // progress.
                                if (!(MA_NHOM == "18"))
                                {
                                    continue;
                                }
                                // Records the service's classification for every group-18 row
                                // before any rule is applied.
                                THEM_PHAN_LOAI_DV(MA_DICH_VU, TEN_DICH_VU, MA_NHOM);
                                // The prescriber's licence is checked only when an execution time
                                // exists. int.Parse(STTt) throws on an empty or non-numeric STT,
                                // and the ex8 handler then ends all checks for this row.
                                if (NGAY_TH_YL != "")
                                {
                                    Kiem_Tra_CCHN(MA_DICH_VU, MA_BAC_SI, TEN_DICH_VU, int.Parse(STTt), "BS chỉ định", STTt, NGAY_TH_YL, MA_NHOM);
                                }
                                // The off-duty check and the prescriber check run for every
                                // group-18 row, whatever the dates hold.
                                Kiem_tra_nghi_lam(STTt, NGUOI_THUC_HIEN, MA_BAC_SI, NGAY_YL, NGAY_TH_YL, MA_DICH_VU, TEN_DICH_VU, TEN_VAT_TU);
                                BS_CHI_DINH(STTt, NGAY_YL, MA_BAC_SI, MA_DICH_VU, TEN_DICH_VU, TEN_VAT_TU, MA_NHOM);
                                // Codes starting with "03" may be limited to patients under 16.
                                // Substring(0, 2) throws for a one-character code, which ends the
                                // row's checks through the ex8 handler.
                                if (MA_DICH_VU != "")
                                {
                                    string dau_ma_dv = MA_DICH_VU.Substring(0, 2);
                                    if (dau_ma_dv == "03")
                                    {
                                        // The catalogue column CHO_PHEP_NGUOI_LON lifts the age
                                        // limit only when it reads exactly "1". An empty or
                                        // missing value keeps the limit in force.
                                        string CHO_PHEP_NGUOI_LON = LAY_THONG_TIN_DM_DICH_VU_SU_DUNG(MA_DICH_VU, "CHO_PHEP_NGUOI_LON");
                                        if (CHO_PHEP_NGUOI_LON != "1")
                                        {
                                            // The first estimate is the difference in calendar
                                            // years against today, and NGAY_SINH_BN must begin
                                            // with four digits or the parse throws. When both
                                            // dates have eight or more characters, the estimate is
                                            // replaced by completed years at the order date.
                                            int nam_sinh = int.Parse(NGAY_SINH_BN.Substring(0, 4));
                                            int nam_hien_tai = int.Parse(DateTime.Now.ToString("yyyy"));
                                            int tuoi = nam_hien_tai - nam_sinh;
                                            if (NGAY_SINH_BN.Length >= 8 && NGAY_YL.Length >= 8)
                                            {
                                                // Subtracting yyyyMMdd numbers and dividing by 10000
                                                // gives whole years. For example, 20240614 −
                                                // 20080615 = 159999 gives 15, while 20240615 −
                                                // 20080615 = 160000 gives 16.
                                                tuoi = (int.Parse(NGAY_YL.Substring(0, 8)) - int.Parse(NGAY_SINH_BN.Substring(0, 8))) / 10000;
                                            }
                                            // Age 16 and above is reported. The message carries
                                            // the birth year, not the computed age.
                                            if (tuoi >= 16)
                                            {
                                                loi_dich_vu = loi_dich_vu + xuong_dong_tab + "STT " + STTt + " Dịch vụ [" + MA_DICH_VU + " - " + TEN_DICH_VU + "], ngày [" + HamDungChung.chuyen_doi_ngay(NGAY_YL) + "] (DỊCH VỤ CHỈ DÙNG CHO TRẺ EM < 16t) (" + nam_sinh.ToString() + ") ";
                                                so_loi_xml3++;
                                            }
                                        }
                                    }
                                }
                                // Parsing with the invariant culture reads "2.5" as 2.5 on any
                                // machine locale. An empty or non-numeric SO_LUONG throws, and the
                                // ex8 handler ends this row's checks.
                                float so_luong = float.Parse(SO_LUONG, CultureInfo.InvariantCulture);
                                if (so_luong > 1f && MA_NHOM != "14" && MA_NHOM != "15" && MA_NHOM != "16" && MA_NHOM != "18")
                                {
                                    loi_dich_vu = loi_dich_vu + xuong_dong_tab + "STT " + STTt + " Dịch vụ [" + MA_DICH_VU + " - " + TEN_DICH_VU + "], Có số lượng (" + so_luong.ToString() + ") > 1";
                                    so_loi_xml3++;
                                }
                                // Both values are yyyyMMddHHmm digit strings, so the numeric order
                                // is the chronological order. An empty NGAY_YL throws here and
                                // stops the row's remaining checks.
                                if (double.Parse(NGAY_YL) < double.Parse(NGAY_VAO_XML01))
                                {
                                    loi_dich_vu = loi_dich_vu + xuong_dong_tab + "STT " + STTt + " Dịch vụ [" + MA_DICH_VU + " - " + TEN_DICH_VU + "], Ngày y lệnh [" + HamDungChung.chuyen_doi_ngay(NGAY_YL) + "] trước ngày vào";
                                    so_loi_xml3++;
                                }
                                // A bed code is optional, but when present it must be exactly four
                                // characters long.
                                if (!(MA_GIUONG == "") && MA_GIUONG.Length != 4)
                                {
                                    loi_dich_vu = loi_dich_vu + xuong_dong_tab + "STT " + STTt + " Dịch vụ [" + MA_DICH_VU + " - " + TEN_DICH_VU + "], ngày [" + HamDungChung.chuyen_doi_ngay(NGAY_YL) + "] MA_GIUONG [" + MA_GIUONG + "] Sai định dạng";
                                    so_loi_xml3++;
                                }
                                // The code is cut to 12 characters before the group, diagnosis,
                                // mapping and duration lookups. The age lookup above used the
                                // uncut code, and messages and the queued INSERT use the cut one.
                                if (MA_DICH_VU.Length > 12)
                                {
                                    MA_DICH_VU = MA_DICH_VU.Substring(0, 12);
                                }
                                // .Result blocks this thread until the asynchronous lookup
                                // finishes. A fault in that task surfaces as an exception caught
                                // by the ex8 handler.
                                string MA_NHOM_5937 = LAY_MA_NHOM_5937(MA_DICH_VU).Result;
                                // A group that differs from the catalogue's group is reported,
                                // except when the XML group is 12, 13, 14 or 15.
                                if (MA_NHOM_5937 != MA_NHOM && MA_NHOM != "12" && MA_NHOM != "13" && MA_NHOM != "14" && MA_NHOM != "15")
                                {
                                    loi_dich_vu = loi_dich_vu + xuong_dong_tab + "STT " + STTt + " Dịch vụ [" + MA_DICH_VU + " - " + TEN_DICH_VU + "], ngày [" + HamDungChung.chuyen_doi_ngay(NGAY_YL) + "] kê sai mã nhóm 5937 [XML = " + MA_NHOM + " - " + HamDungChung.GetTenNhomBySTT(MA_NHOM) + ", Mã nhóm 5937 = " + MA_NHOM_5937 + " - " + HamDungChung.GetTenNhomBySTT(MA_NHOM_5937) + "]";
                                    so_loi_xml3++;
                                }
                                // MA_BENH_YEU_CAU may list several codes separated by ';'. The
                                // rule passes when any one of them occurs as a substring of
                                // MA_BENH, and an empty catalogue value turns the check off.
                                string MA_BENH_YEU_CAU = LAY_THONG_TIN_DM_DICH_VU_SU_DUNG(MA_DICH_VU, "MA_BENH_YEU_CAU");
                                if (MA_BENH_YEU_CAU != "")
                                {
                                    int dem_yeu_cau = 0;
                                    int so_dau_cham_phay = 0;
                                    if (MA_BENH_YEU_CAU.IndexOf(";") != -1)
                                    {
                                        char dau_cham_phay = ';';
                                        // Splitting on ';' gives one more piece than the number of
                                        // semicolons, so counting semicolons below yields the
                                        // highest valid index.
                                        string[] ds_ma_benh_yeu_cau = MA_BENH_YEU_CAU.Split(';');
                                        string chuoi_dem = MA_BENH_YEU_CAU;
                                        foreach (char ky_tu in chuoi_dem)
                                        {
                                            if (ky_tu == dau_cham_phay)
                                            {
                                                so_dau_cham_phay++;
                                            }
                                        }
                                        ds_ma_benh_yeu_cau = MA_BENH_YEU_CAU.Split(';');
                                        int j = 0;
                                        // The loop runs so_dau_cham_phay + 1 times, matching the
                                        // split length. For "J18;J20" against MA_BENH "J20.9;I10",
                                        // piece 0 is not found and piece 1 is, so dem_yeu_cau
                                        // becomes 1 and no error is raised.
                                        for (; j <= so_dau_cham_phay; j++)
                                        {
                                            try
                                            {
                                                string ma_benh_yeu_cau = "";
                                                try
                                                {
                                                    ma_benh_yeu_cau = ds_ma_benh_yeu_cau[j];
                                                    // Empty pieces, as from a trailing ';', are skipped
                                                    // so they cannot match every diagnosis string.
                                                    if (ma_benh_yeu_cau != "" && MA_BENH.IndexOf(ma_benh_yeu_cau) != -1)
                                                    {
                                                        dem_yeu_cau++;
                                                    }
                                                }
                                                catch (Exception exception)
                                                {
                                                    // A failure on one piece is reported through
                                                    // Thong_bao, and the loop moves on to the next
                                                    // piece.
                                                    Thong_bao(MA_LKt + " - ROW=" + STTt + " - " + exception.Message + "\r\n" + exception.StackTrace, "Mã lỗi E48242152:" + STTt + "[" + so_dau_cham_phay + " - " + MA_BENH + "]");
                                                }
                                            }
                                            catch (Exception exception2)
                                            {
                                                Thong_bao(MA_LKt + " - ROW=" + STTt + " - " + exception2.Message + "\r\n" + exception2.StackTrace, "Mã lỗi E48242153:" + STTt + "[" + so_dau_cham_phay + " - " + MA_BENH + "]");
                                            }
                                        }
                                    }
                                    else if (MA_BENH.IndexOf(MA_BENH_YEU_CAU) != -1)
                                    {
                                        // With a single required code the match is also by
                                        // substring, so "K29" is satisfied by "K29.7".
                                        dem_yeu_cau++;
                                    }
                                    if (dem_yeu_cau == 0)
                                    {
                                        // Reported only when no required code matched.
                                        loi_dich_vu = loi_dich_vu + xuong_dong_tab + "STT " + STTt + " Dịch vụ [" + MA_DICH_VU + " - " + TEN_DICH_VU + "] không có mã bệnh yêu cầu [" + MA_BENH_YEU_CAU + "]";
                                        so_loi_xml3++;
                                    }
                                }
                                // The mapping and price checks against DM_DICH_VU_AX run only when
                                // BAT_LOI_AX_DICHVU is "1".
                                if (BAT_LOI_AX_DICHVU == "1")
                                {
                                    if (TEN_DICH_VU.IndexOf("[") != -1)
                                    {
                                        // Whitespace is trimmed only when the name contains '['.
                                        // Other names are compared exactly as written in the XML.
                                        TEN_DICH_VU = TEN_DICH_VU.TrimEnd().TrimStart();
                                    }
                                    // The default query needs an exact code and a name equal to
                                    // TEN_DICH_VU or TEN_TT23. The price is matched as a LIKE
                                    // pattern against four price columns.
                                    string cmdText = "SELECT * FROM DM_DICH_VU_AX WHERE MA_DICH_VU = @MA_DICH_VU AND (TEN_DICH_VU = @TEN_DICH_VU OR TEN_TT23 = @TEN_DICH_VU) AND (DON_GIA LIKE @DON_GIA OR DON_GIA_01 LIKE @DON_GIA OR DON_GIA_02 LIKE @DON_GIA OR GIA_TT23 LIKE @DON_GIA)";
                                    // Admissions on or after Ngay_Ap_Gia_Dich_Vu (compared as
                                    // yyyyMMdd integers) switch to the configured columns
                                    // COT_TEN_DICH_VU and COT_GIA_DICH_VU. Those column names are
                                    // written into the SQL text, not passed as parameters.
                                    if (int.Parse(NGAY_VAO_XML01.Substring(0, 8)) >= int.Parse(Ngay_Ap_Gia_Dich_Vu))
                                    {
                                        cmdText = "SELECT * FROM DM_DICH_VU_AX WHERE MA_DICH_VU = @MA_DICH_VU AND ( TEN_DICH_VU = @TEN_DICH_VU OR " + COT_TEN_DICH_VU + " = @TEN_DICH_VU) AND (DON_GIA LIKE @DON_GIA OR " + COT_GIA_DICH_VU + " LIKE @DON_GIA)";
                                    }
                                    // The using block disposes the connection, which also closes
                                    // the reader opened on it.
                                    using (SqlConnection sqlConnection = new SqlConnection(connectionString_130))
                                    {
                                        SqlCommand sqlCommand = new SqlCommand(cmdText, sqlConnection);
                                        sqlCommand.Parameters.AddWithValue("@MA_DICH_VU", MA_DICH_VU);
                                        sqlCommand.Parameters.AddWithValue("@TEN_DICH_VU", TEN_DICH_VU);
                                        // ".000" is removed and the price wrapped in %. For
                                        // example, "45000.000" becomes "%45000%", so any stored
                                        // price whose text contains 45000 satisfies the query.
                                        sqlCommand.Parameters.AddWithValue("@DON_GIA", "%" + DON_GIA_BH.Replace(".000", "") + "%");
                                        // The connection is opened outside the inner try. A
                                        // connection failure is therefore handled by the ex8
                                        // handler, which ends the row's checks.
                                        sqlConnection.Open();
                                        try
                                        {
                                            SqlDataReader sqlDataReader = sqlCommand.ExecuteReader();
                                            // No matching mapping row is reported as unmapped, and
                                            // the query text is saved through save_loi_phan_mem.
                                            // When a row is found, only the first one is examined.
                                            if (!sqlDataReader.Read())
                                            {
                                                save_loi_phan_mem(cmdText);
                                                loi_dich_vu = loi_dich_vu + xuong_dong_tab + "STT " + STTt + " Dịch vụ [" + MA_DICH_VU + " - " + TEN_DICH_VU + " - " + DON_GIA_BH + "] chưa ánh xạ";
                                                so_loi_xml3++;
                                            }
                                            else
                                            {
                                                // Under the newer price regime, the name in the
                                                // configured name column must equal the XML name
                                                // exactly, after the optional trim above.
                                                if (int.Parse(NGAY_VAO_XML01.Substring(0, 8)) >= int.Parse(Ngay_Ap_Gia_Dich_Vu))
                                                {
                                                    string ten_dich_vu_dm = sqlDataReader[COT_TEN_DICH_VU].ToString();
                                                    if (ten_dich_vu_dm != TEN_DICH_VU)
                                                    {
                                                        loi_dich_vu = loi_dich_vu + xuong_dong_tab + "STT " + STTt + " Dịch vụ [" + MA_DICH_VU + " - " + TEN_DICH_VU + "] Tên dịch vụ không đúng với danh mục dịch vụ đã ánh xạ [" + ten_dich_vu_dm + "]";
                                                        so_loi_xml3++;
                                                    }
                                                }
                                                string don_gia_dm = sqlDataReader["DON_GIA"].ToString();
                                                // The price check runs only when both DON_GIA and
                                                // DON_GIA_BH parse as numbers. Both are rounded to
                                                // three decimals before comparing, so tiny floating
                                                // differences do not count.
                                                if (double.TryParse(don_gia_dm, NumberStyles.Any, CultureInfo.InvariantCulture, out var don_gia_dm_so) && double.TryParse(DON_GIA_BH, NumberStyles.Any, CultureInfo.InvariantCulture, out var don_gia_xml_so))
                                                {
                                                    don_gia_dm_so = Math.Round(don_gia_dm_so, 3);
                                                    don_gia_xml_so = Math.Round(don_gia_xml_so, 3);
                                                    if (don_gia_dm_so != don_gia_xml_so)
                                                    {
                                                        // When the base price differs, the configured price
                                                        // column is tried next. An empty value there is
                                                        // reported as not entered.
                                                        string gia_cot_cau_hinh = sqlDataReader[COT_GIA_DICH_VU].ToString();
                                                        if (gia_cot_cau_hinh == "")
                                                        {
                                                            loi_dich_vu = loi_dich_vu + xuong_dong_tab + "STT " + STTt + " Dịch vụ [" + MA_DICH_VU + " - " + TEN_DICH_VU + " DON_GIA_DM = " + don_gia_dm + ",DON_GIA_XML = " + DON_GIA_BH + "] chưa nhập " + COT_GIA_DICH_VU + " trong danh mục dịch vụ đã ánh xạ";
                                                            so_loi_xml3++;
                                                        }
                                                        else
                                                        {
                                                            // Commas become dots, so "45000,5" reads as 45000.5.
                                                            // A value that still does not parse throws and goes
                                                            // to the catch below, which only writes to the
                                                            // software log.
                                                            don_gia_dm_so = Math.Round(double.Parse(gia_cot_cau_hinh.Replace(",", "."), CultureInfo.InvariantCulture), 3);
                                                            don_gia_xml_so = Math.Round(double.Parse(DON_GIA_BH, CultureInfo.InvariantCulture), 3);
                                                            if (don_gia_dm_so != don_gia_xml_so)
                                                            {
                                                                // The row is reported once the configured price also
                                                                // fails to match. DON_GIA_01 is then read as the
                                                                // last candidate: an empty value adds a second
                                                                // error, and a value that also differs adds a third.
                                                                string don_gia_01 = sqlDataReader["DON_GIA_01"].ToString();
                                                                save_loi_phan_mem(cmdText);
                                                                loi_dich_vu = loi_dich_vu + xuong_dong_tab + "STT " + STTt + " Dịch vụ [" + MA_DICH_VU + " - " + TEN_DICH_VU + " - " + DON_GIA_BH + "] chưa ánh xạ ĐG: " + gia_cot_cau_hinh;
                                                                so_loi_xml3++;
                                                                if (don_gia_01 == "")
                                                                {
                                                                    loi_dich_vu = loi_dich_vu + xuong_dong_tab + "STT " + STTt + " Dịch vụ [" + MA_DICH_VU + " - " + TEN_DICH_VU + "] chưa nhập DON_GIA_02 trong danh mục dịch vụ đã ánh xạ";
                                                                    so_loi_xml3++;
                                                                }
                                                                else if (!(double.TryParse(don_gia_01.Replace(",", "."), NumberStyles.Any, CultureInfo.InvariantCulture, out var gia01) && Math.Round(gia01, 3) == don_gia_xml_so))
                                                                {
                                                                    save_loi_phan_mem(cmdText);
                                                                    loi_dich_vu = loi_dich_vu + xuong_dong_tab + "STT " + STTt + " Dịch vụ [" + MA_DICH_VU + " - " + TEN_DICH_VU + " - " + DON_GIA_BH + "] Chưa ánh xạ ĐG1";
                                                                    so_loi_xml3++;
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            // Any error while reading or comparing the mapping
                                            // result is written only to the software log with its
                                            // code. The user gets no message, and the row
                                            // continues with the checks below.
                                            save_loi_phan_mem("E55201836 " + ex.Message + "\r\n" + ex.StackTrace);
                                        }
                                    }
                                }
                                // Groups 1, 2, 3, 8 and 18 must name a performer.
                                if ((MA_NHOM == "1" || MA_NHOM == "2" || MA_NHOM == "3" || MA_NHOM == "8" || MA_NHOM == "18") && NGUOI_THUC_HIEN == "")
                                {
                                    loi_dich_vu = loi_dich_vu + xuong_dong_tab + "STT: " + STTt + " - NGUOI_THUC_HIEN Dịch vụ: [" + TEN_DICH_VU + "] Ngày [" + HamDungChung.chuyen_doi_ngay(NGAY_YL) + "] trống khi mã nhóm = 1,2,3,8,18 [" + TEN_NHOM + "]";
                                    so_loi_xml3++;
                                }
                                // The comparison is against the exact text "0", so a value written
                                // as "0.00" is not caught here.
                                if (T_BHTT == "0")
                                {
                                    loi_dich_vu = loi_dich_vu + xuong_dong_tab + "STT " + STTt + " - " + HamDungChung.chuyen_doi_ngay(NGAY_YL) + " [" + TEN_DICH_VU + TEN_VAT_TU + "] có chi phí BHTT = 0";
                                    so_loi_xml3++;
                                }
                                // The date and performer block applies to groups 1, 2, 3, 8, 15
                                // and 18 and needs a non-empty order date.
                                if ((MA_NHOM == "1" || MA_NHOM == "2" || MA_NHOM == "3" || MA_NHOM == "8" || MA_NHOM == "15" || MA_NHOM == "18") && !(NGAY_YL == ""))
                                {
                                    try
                                    {
                                        buoc = 1;
                                        du_lieu_tham_chieu = NGAY_YL;
                                        // ParseExact with yyyyMMddHHmm rejects anything other than
                                        // 12 digits forming a valid date. A failure goes to the
                                        // ex7 handler, which skips the whole block, including the
                                        // performer checks and the queued INSERT.
                                        string ngay_yl_hien_thi = DateTime.ParseExact(NGAY_YL, "yyyyMMddHHmm", CultureInfo.InvariantCulture).ToString("dd/MM/yyyy HH:mm");
                                        try
                                        {
                                            // Dates are compared as numbers from here on, which
                                            // works because all three use the same 12-digit
                                            // layout.
                                            double ngay_yl_so = double.Parse(NGAY_YL);
                                            if (NGAY_KQ != "")
                                            {
                                                double ngay_kq_so = double.Parse(NGAY_KQ);
                                                if (ngay_yl_so > ngay_kq_so)
                                                {
                                                    loi_dich_vu = loi_dich_vu + xuong_dong_tab + "STT " + STTt + " Dịch vụ [" + MA_DICH_VU + " - " + TEN_DICH_VU + "] ngày y lệnh [" + HamDungChung.chuyen_doi_ngay(NGAY_YL) + "] lớn hơn ngày kết quả[" + HamDungChung.chuyen_doi_ngay(NGAY_KQ) + "]";
                                                    so_loi_xml3++;
                                                }
                                            }
                                            // With an execution time, the ordering and duration
                                            // rules run. Without one, the missing time is reported
                                            // only when NGAY_TH_YL_GIUONG is "1" and the group is
                                            // not 13.
                                            if (NGAY_TH_YL != "")
                                            {
                                                double ngay_th_yl_so = double.Parse(NGAY_TH_YL);
                                                buoc = 2;
                                                string ngay_th_yl_hien_thi = DateTime.ParseExact(NGAY_TH_YL, "yyyyMMddHHmm", CultureInfo.InvariantCulture).ToString("dd/MM/yyyy HH:mm");
                                                if (ngay_yl_so > ngay_th_yl_so)
                                                {
                                                    loi_dich_vu = loi_dich_vu + xuong_dong_tab + "STT " + STTt + " - " + MA_DICH_VU + " - " + TEN_DICH_VU + "  Ngày y lệnh [" + ngay_yl_hien_thi + "] lớn hơn ngày thực hiện y lệnh [" + ngay_th_yl_hien_thi + "]";
                                                    so_loi_xml3++;
                                                }
                                                if (NGAY_KQ != "")
                                                {
                                                    buoc = 3;
                                                    string ngay_kq_hien_thi = DateTime.ParseExact(NGAY_KQ, "yyyyMMddHHmm", CultureInfo.InvariantCulture).ToString("dd/MM/yyyy HH:mm");
                                                    double ngay_kq_so = double.Parse(NGAY_KQ);
                                                    // When execution and result fall on different
                                                    // calendar days, more than 480 minutes between them
                                                    // is reported unless the catalogue marks the service
                                                    // LAM_DAI_NGAY = "1". For example, 202406142300 to
                                                    // 202406150730 is 510 minutes and is reported, while
                                                    // 202406150600 gives 420 and is not.
                                                    if (NGAY_TH_YL.Substring(0, 8) != NGAY_KQ.Substring(0, 8))
                                                    {
                                                        DateTime thoi_diem_th_yl = DateTime.ParseExact(NGAY_TH_YL, "yyyyMMddHHmm", CultureInfo.InvariantCulture);
                                                        buoc = 5;
                                                        DateTime thoi_diem_kq = DateTime.ParseExact(NGAY_KQ, "yyyyMMddHHmm", CultureInfo.InvariantCulture);
                                                        TimeSpan khoang_thoi_gian = thoi_diem_kq - thoi_diem_th_yl;
                                                        int so_phut = 0;
                                                        try
                                                        {
                                                            // The minutes are truncated toward zero by the int
                                                            // cast. If the cast throws, ShowE shows a message
                                                            // and so_phut stays 0.
                                                            so_phut = (int)khoang_thoi_gian.TotalMinutes;
                                                        }
                                                        catch
                                                        {
                                                            HamDungChung.ShowE("Lỗi 766347");
                                                        }
                                                        string LAM_DAI_NGAY = LAY_THONG_TIN_DM_DICH_VU_SU_DUNG(MA_DICH_VU, "LAM_DAI_NGAY");
                                                        if (LAM_DAI_NGAY != "1" && so_phut > 480)
                                                        {
                                                            loi_dich_vu = loi_dich_vu + xuong_dong_tab + "STT " + STTt + " - " + MA_DICH_VU + " - " + TEN_DICH_VU + "  Ngày thực hiện y lệnh [" + HamDungChung.chuyen_doi_ngay(NGAY_TH_YL) + "] khác ngày lập kết quả [" + HamDungChung.chuyen_doi_ngay(NGAY_KQ) + "]" + so_phut + " phút";
                                                            so_loi_xml3++;
                                                        }
                                                    }
                                                    if (ngay_th_yl_so > ngay_kq_so)
                                                    {
                                                        loi_dich_vu = loi_dich_vu + xuong_dong_tab + "STT " + STTt + " - " + MA_DICH_VU + " - " + TEN_DICH_VU + "  Ngày thực hiện y lệnh [" + ngay_th_yl_hien_thi + "] lớn hơn ngày lập kết quả [" + ngay_kq_hien_thi + "]";
                                                        so_loi_xml3++;
                                                    }
                                                    // The concurrent-work check runs for every group
                                                    // except 1.
                                                    if (MA_NHOM != "1")
                                                    {
                                                        Kiem_Tra_Dong_Thoi(NGAY_TH_YL, NGAY_KQ, STTt, TEN_DICH_VU, MA_DICH_VU, NGUOI_THUC_HIEN);
                                                    }
                                                    // THOI_GIAN_LAM is the catalogue duration in
                                                    // minutes. If it is empty or not an integer,
                                                    // int.Parse throws and the empty catch skips both
                                                    // duration rules without any message.
                                                    string THOI_GIAN_LAM = LAY_THONG_TIN_DM_DICH_VU_SU_DUNG(MA_DICH_VU, "THOI_GIAN_LAM");
                                                    try
                                                    {
                                                        int thoi_gian_lam_so = int.Parse(THOI_GIAN_LAM);
                                                        buoc = 6;
                                                        DateTime thoi_diem_th_yl = DateTime.ParseExact(NGAY_TH_YL, "yyyyMMddHHmm", CultureInfo.InvariantCulture);
                                                        buoc = 7;
                                                        DateTime thoi_diem_kq = DateTime.ParseExact(NGAY_KQ, "yyyyMMddHHmm", CultureInfo.InvariantCulture);
                                                        int so_phut_lam = 0;
                                                        TimeSpan khoang_thoi_gian = thoi_diem_kq - thoi_diem_th_yl;
                                                        try
                                                        {
                                                            // The + 1 counts both end minutes. With
                                                            // THOI_GIAN_LAM = 30, 0800 to 0815 gives 16, which
                                                            // is below 30 and reported as too short. 0800 to
                                                            // 0935 gives 96, which is above 90 (three times 30)
                                                            // and reported as too long.
                                                            so_phut_lam = (int)khoang_thoi_gian.TotalMinutes + 1;
                                                        }
                                                        catch
                                                        {
                                                            HamDungChung.ShowE("Lỗi 766347");
                                                        }
                                                        if (so_phut_lam > thoi_gian_lam_so * 3)
                                                        {
                                                            loi_dich_vu = loi_dich_vu + xuong_dong_tab + "STT " + STTt + " - " + MA_DICH_VU + " - " + TEN_DICH_VU + "  Ngày thực hiện y lệnh [" + ngay_th_yl_hien_thi + "] đến ngày lập kết quả [" + ngay_kq_hien_thi + "] có về hơi dài";
                                                            so_loi_xml3++;
                                                        }
                                                        if (so_phut_lam < thoi_gian_lam_so)
                                                        {
                                                            loi_dich_vu = loi_dich_vu + xuong_dong_tab + "STT " + STTt + " - " + MA_DICH_VU + " - " + TEN_DICH_VU + "  Ngày thực hiện y lệnh [" + ngay_th_yl_hien_thi + "] đến ngày lập kết quả [" + ngay_kq_hien_thi + "] có về hơi ít (" + so_phut_lam + " phút)";
                                                            so_loi_xml3++;
                                                        }
                                                    }
                                                    catch
                                                    {
                                                    }
                                                }
                                                else
                                                {
                                                    // A missing result date is reported when the
                                                    // execution time exists. This message alone ends
                                                    // with a line break.
                                                    loi_dich_vu = loi_dich_vu + xuong_dong_tab + "STT: " + STTt + " NGAY_KQ Dịch vụ: [" + TEN_DICH_VU + "] Ngày [" + HamDungChung.chuyen_doi_ngay(NGAY_YL) + "] trống khi mã nhóm = 1,2,3,8,18 [" + TEN_NHOM + "]\r\n";
                                                    so_loi_xml3++;
                                                }
                                            }
                                            else if (NGAY_TH_YL_GIUONG == "1" && MA_NHOM != "13")
                                            {
                                                loi_dich_vu = loi_dich_vu + xuong_dong_tab + HamDungChung.chuyen_doi_ngay(NGAY_YL) + " NGAY_TH_YL dịch vụ trống khi mã nhóm là: " + MA_NHOM + " - " + TEN_NHOM + " (" + STTt + ")";
                                                so_loi_xml3++;
                                            }
                                        }
                                        catch (Exception ex2)
                                        {
                                            // Errors in the ordering and duration rules are
                                            // reported here, and the performer checks below still
                                            // run.
                                            Thong_bao(MA_LK + " - ROW=" + STTt + " - " + ex2.Message + "\r\n" + ex2.StackTrace, "Mã lỗi E4862131");
                                        }
                                        try
                                        {
                                            // NGUOI_THUC_HIEN may list several performers
                                            // separated by ';'. Each one gets a licence check; the
                                            // overlap check runs once for the whole list when
                                            // CHI_BAT_TRUNG_THEO_NHOM is "1", or once per person
                                            // when it is "0". Groups 1 and 15 never get the
                                            // overlap check.
                                            if (NGUOI_THUC_HIEN.IndexOf(";") != -1)
                                            {
                                                int so_dau_cham_phay_nth = 0;
                                                char dau_cham_phay_nth = ';';
                                                string[] ds_nguoi_thuc_hien = NGUOI_THUC_HIEN.Split(';');
                                                string chuoi_dem_nth = NGUOI_THUC_HIEN;
                                                foreach (char ky_tu_nth in chuoi_dem_nth)
                                                {
                                                    if (ky_tu_nth == dau_cham_phay_nth)
                                                    {
                                                        so_dau_cham_phay_nth++;
                                                    }
                                                }
                                                if (CHI_BAT_TRUNG_THEO_NHOM == "1" && MA_NHOM != "1" && MA_NHOM != "15")
                                                {
                                                    Kiem_Tra_Trung_Gio(NGAY_TH_YL, NGAY_KQ, STTt, TEN_DICH_VU, NGUOI_THUC_HIEN, MA_LK, MA_DICH_VU, MA_NHOM);
                                                }
                                                ds_nguoi_thuc_hien = NGUOI_THUC_HIEN.Split(';');
                                                int k = 0;
                                                // The loop runs once more than the number of
                                                // semicolons, which equals the split length.
                                                for (; k <= so_dau_cham_phay_nth; k++)
                                                {
                                                    try
                                                    {
                                                        string mot_nguoi_thuc_hien = "";
                                                        try
                                                        {
                                                            mot_nguoi_thuc_hien = ds_nguoi_thuc_hien[k];
                                                        }
                                                        catch (Exception ex3)
                                                        {
                                                            // An index failure leaves mot_nguoi_thuc_hien empty
                                                            // and is reported. The licence check below then
                                                            // still runs with the empty value.
                                                            Thong_bao(MA_LK + " - ROW=" + STTt + " - " + ex3.Message + "\r\n" + ex3.StackTrace, "Mã lỗi E407072206:" + STTt + "[" + so_dau_cham_phay_nth + " - " + NGUOI_THUC_HIEN + "]");
                                                        }
                                                        Kiem_Tra_CCHN(MA_DICH_VU, mot_nguoi_thuc_hien, TEN_DICH_VU, int.Parse(STTt), "BS thực hiện", STTt, NGAY_TH_YL, MA_NHOM);
                                                        if (CHI_BAT_TRUNG_THEO_NHOM == "0" && MA_NHOM != "1" && MA_NHOM != "15")
                                                        {
                                                            Kiem_Tra_Trung_Gio(NGAY_TH_YL, NGAY_KQ, STTt, TEN_DICH_VU, mot_nguoi_thuc_hien, MA_LK, MA_DICH_VU, MA_NHOM);
                                                        }
                                                    }
                                                    catch (Exception ex4)
                                                    {
                                                        Thong_bao(MA_LK + " - ROW=" + STTt + " - " + ex4.Message + "\r\n" + ex4.StackTrace, "Mã lỗi E407072205:" + STTt + "[" + so_dau_cham_phay_nth + " - " + NGUOI_THUC_HIEN + "]");
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // With a single performer, the overlap check also
                                                // needs a result date. It runs whatever
                                                // CHI_BAT_TRUNG_THEO_NHOM holds, as long as the
                                                // group is not 1 or 15.
                                                Kiem_Tra_CCHN(MA_DICH_VU, NGUOI_THUC_HIEN, TEN_DICH_VU, int.Parse(STTt), "BS thực hiện", STTt, NGAY_TH_YL, MA_NHOM);
                                                if (MA_NHOM != "1" && MA_NHOM != "15" && NGAY_KQ != "")
                                                {
                                                    try
                                                    {
                                                        Kiem_Tra_Trung_Gio(NGAY_TH_YL, NGAY_KQ, STTt, TEN_DICH_VU, NGUOI_THUC_HIEN, MA_LK, MA_DICH_VU, MA_NHOM);
                                                    }
                                                    catch (Exception ex5)
                                                    {
                                                        Thong_bao(MA_LK + " - ROW=" + STTt + " - " + ex5.Message + "\r\nNGAY_TH_YL = [" + NGAY_TH_YL + "]\r\nNGAY_KQ = [" + NGAY_KQ + "]", "Mã lỗi E4862132");
                                                    }
                                                }
                                            }
                                        }
                                        catch (Exception ex6)
                                        {
                                            Thong_bao(MA_LK + " - ROW=" + STTt + " - " + ex6.Message + "\r\n" + ex6.StackTrace, "Mã lỗi E4862132");
                                        }
                                        // Rows with an execution time, outside groups 1 and 15,
                                        // are queued for a table named by the execution year and
                                        // month. For example, 202406141330 goes to
                                        // PTTT_Da_Lam_2024_06.
                                        if (!(NGAY_TH_YL == "") && MA_NHOM != "1" && MA_NHOM != "15")
                                        {
                                            buoc = 8;
                                            string nam = DateTime.ParseExact(NGAY_TH_YL, "yyyyMMddHHmm", CultureInfo.InvariantCulture).ToString("yyyy");
                                            buoc = 9;
                                            string thang = DateTime.ParseExact(NGAY_TH_YL, "yyyyMMddHHmm", CultureInfo.InvariantCulture).ToString("MM");
                                            string bang_pttt = "PTTT_Da_Lam_" + nam + "_" + thang;
                                            string ca = "S";
                                            // Substring(8) takes the HHmm part as a number. 1330
                                            // is above 1200, so the shift becomes "C"; anything up
                                            // to 1200 stays "S".
                                            int gio = int.Parse(NGAY_TH_YL.Substring(8));
                                            if (gio > 1200)
                                            {
                                                ca = "C";
                                            }
                                            // The DELETE for this record is added only when the
                                            // identical statement is not already in luu_pttt.
                                            // Several rows of one record in one month therefore
                                            // give a single DELETE, placed in front of everything
                                            // queued so far.
                                            string lenh_xoa = "DELETE " + bang_pttt + " WHERE MA_LK = '" + Thoat_dau_nhay(MA_LK) + "'";
                                            if (luu_pttt.IndexOf(lenh_xoa) != -1)
                                            {
                                                lenh_xoa = "";
                                            }
                                            // Text values go through Thoat_dau_nhay before being
                                            // placed between quotes. The N prefix marks columns
                                            // that carry Unicode text such as names.
                                            luu_pttt = lenh_xoa + luu_pttt + "\r\n INSERT INTO " + bang_pttt + "(MA_LK,MA_DICH_VU,MA_NHOM,TEN_DICH_VU,MA_KHOA,MA_GIUONG,MA_BAC_SI,NGUOI_THUC_HIEN,MA_BENH,MA_BENH_YHCT,NGAY_YL,NGAY_TH_YL,NGAY_KQ,MA_MAY,HOTEN,ca_th) VALUES ('" + Thoat_dau_nhay(MA_LKt) + "','" + Thoat_dau_nhay(MA_DICH_VU) + "','" + Thoat_dau_nhay(MA_NHOM) + "',N'" + Thoat_dau_nhay(TEN_DICH_VU) + "','" + Thoat_dau_nhay(MA_KHOA) + "','" + Thoat_dau_nhay(MA_GIUONG) + "',N'" + Thoat_dau_nhay(MA_BAC_SI) + "',N'" + Thoat_dau_nhay(NGUOI_THUC_HIEN) + "','" + Thoat_dau_nhay(MA_BENH) + "','" + Thoat_dau_nhay(MA_BENH_YHCT) + "','" + Thoat_dau_nhay(NGAY_YL) + "','" + Thoat_dau_nhay(NGAY_TH_YL) + "','" + Thoat_dau_nhay(NGAY_KQ) + "',N'" + Thoat_dau_nhay(MA_MAY) + "',N'" + Thoat_dau_nhay(HO_TEN_BN) + "','" + ca + "')";
                                        }
                                    }
                                    catch (Exception ex7)
                                    {
                                        Thong_bao("STT:" + STTt + " NGAY_TH_YL=" + NGAY_TH_YL + " - " + MA_LK + " - ROW=" + STTt + " - " + ex7.Message + "\r\n", "Mã lỗi E407072203");
                                    }
                                }
                                // Identical execution and result timestamps are reported when
                                // KIEM_TRA_THUC_HIEN_KET_QUA is "1". This runs for any group-18
                                // row, outside the date block.
                                if (NGAY_TH_YL == NGAY_KQ && !(NGAY_TH_YL == "") && KIEM_TRA_THUC_HIEN_KET_QUA == "1")
                                {
                                    loi_dich_vu = loi_dich_vu + xuong_dong_tab + "\r\n         [" + STTt + "] - Dịch vụ: " + TEN_DICH_VU + " Ngày y lệnh [" + HamDungChung.chuyen_doi_ngay(NGAY_YL) + "] có ngày giờ thực hiện và ngày giờ kết quả trùng nhau(TL54) [" + HamDungChung.chuyen_doi_ngay(NGAY_TH_YL) + "]";
                                    so_loi_xml3++;
                                }
                            }
                            catch (Exception ex8)
                            {
                                // Any exception not handled deeper stops the remaining checks for
                                // this row only, and the loop continues with the next element.
                                Thong_bao(MA_LK + " - ROW=" + STTt + " - " + ex8.Message + "\r\n" + ex8.StackTrace, "Mã lỗi E407072202:" + STTt);
                            }
                        }
                        catch (Exception ex9)
                        {
                            // The string concatenation appends so_dong_da_lam and buoc as text.
                            // Row 3 at step 2 therefore prints "32".
                            Thong_bao("StackTrace: " + ex9.StackTrace + "\r\n" + MA_LK + " - STT = " + STTt + " - ROW = " + so_dong_da_lam + buoc + "\r\n" + du_lieu_tham_chieu + " - " + ex9.Message + "\r\n" + ex9.StackTrace, "Mã lỗi E4120520");
                        }
                    }
                }
                catch (Exception ex10)
                {
                    // Load or enumeration failures end the whole check and are written only to the
                    // software log.
                    save_loi_phan_mem("Mã lỗi E55201832: " + ex10.Message + "\r\n" + ex10.StackTrace);
                }
            }
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a SQL string literal; for example,
        /// a'b becomes a''b. Null gives "".
        /// </summary>
        private static string Thoat_dau_nhay(string giaTri)
        {
            return giaTri == null ? "" : giaTri.Replace("'", "''");
        }

        /// <summary>
        /// Looks up a staff member by MACCHN and returns HO_TEN or CHUCDANH_NN according to
        /// Thong_tin_can_lay. Any other request, no match or a query error returns "".
        /// </summary>
        public string LAY_THONG_TIN_NHAN_VIEN(string MA_CCHN, string Thong_tin_can_lay)
        {
            string ket_qua = "";
            string HO_TEN = "";
            string CHUCDANH_NN = "";
            string cmdText = "SELECT * FROM DM_Nhan_Vien  WHERE MACCHN = @MACCHN";
            // The connection is closed explicitly after the read. Open is outside the try, so a
            // connection failure propagates to the caller.
            SqlConnection sqlConnection = new SqlConnection(connectionString_130);
            SqlCommand sqlCommand = new SqlCommand(cmdText, sqlConnection);
            // A null MA_CCHN is sent as "", which matches only staff stored with an empty MACCHN.
            sqlCommand.Parameters.AddWithValue("@MACCHN", MA_CCHN ?? "");
            sqlConnection.Open();
            try
            {
                SqlDataReader sqlDataReader = sqlCommand.ExecuteReader();
                // Only the first matching row is read. Further matches are ignored.
                if (sqlDataReader.Read())
                {
                    HO_TEN = sqlDataReader["HO_TEN"].ToString();
                    CHUCDANH_NN = sqlDataReader["CHUCDANH_NN"].ToString();
                }
            }
            catch (Exception ex)
            {
                // Query errors are shown through Thong_bao together with the SQL text, and the
                // method then returns "".
                Thong_bao(ex.Message + "\r\n[" + cmdText + "]", "Mã lỗi E407282303");
            }
            sqlConnection.Close();
            // Exactly one of these two branches can apply, since the request is compared against
            // two distinct literal values.
            if (Thong_tin_can_lay == "HO_TEN")
            {
                ket_qua = HO_TEN;
            }
            if (Thong_tin_can_lay == "CHUCDANH_NN")
            {
                ket_qua = CHUCDANH_NN;
            }
            return ket_qua;
        }
    }
}
