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
            int i = 0;
            if (File.Exists(filePath_xml1))
            {
                try
                {
                    XDocument xDocument = XDocument.Load(filePath_xml3);
                    IEnumerable<XElement> enumerable = xDocument.Descendants("CHI_TIET_DVKT");
                    foreach (XElement item in enumerable)
                    {
                        string text = "T" + (So_dong_xml3 - i);
                        GuiTienDo(text, "XML3");
                        i++;
                        int num = 0;
                        string text2 = "";
                        string text3 = "";
                        try
                        {
                            if (HamDungChung.LenhDieuKhien.Lenh_XML3 == "STOP")
                            {
                                break;
                            }
                            text3 = (string)item.Element("STT") ?? "";
                            string text4 = (string)item.Element("MA_LK") ?? "";
                            MA_LK = text4;
                            string text5 = (string)item.Element("MA_DICH_VU") ?? "";
                            string text6 = (string)item.Element("MA_PTTT_QT") ?? "";
                            string text7 = (string)item.Element("MA_VAT_TU") ?? "";
                            string text8 = (string)item.Element("MA_NHOM") ?? "";
                            string text9 = (string)item.Element("TEN_NHOM") ?? "";
                            string text10 = (string)item.Element("GOI_VTYT") ?? "";
                            string text11 = (string)item.Element("TEN_VAT_TU") ?? "";
                            string text12 = (string)item.Element("TEN_DICH_VU") ?? "";
                            string text13 = (string)item.Element("MA_XANG_DAU") ?? "";
                            string text14 = (string)item.Element("DON_VI_TINH") ?? "";
                            string text15 = (string)item.Element("PHAM_VI") ?? "";
                            string text16 = (string)item.Element("SO_LUONG") ?? "";
                            string text17 = (string)item.Element("DON_GIA_BV") ?? "";
                            string text18 = (string)item.Element("DON_GIA_BH") ?? "";
                            string text19 = (string)item.Element("TT_THAU") ?? "";
                            string text20 = (string)item.Element("TYLE_TT_DV") ?? "";
                            string text21 = (string)item.Element("TYLE_TT_BH") ?? "";
                            string text22 = (string)item.Element("THANH_TIEN_BV") ?? "";
                            string text23 = (string)item.Element("THANH_TIEN_BH") ?? "";
                            string text24 = (string)item.Element("T_TRANTT") ?? "";
                            string text25 = (string)item.Element("MUC_HUONG") ?? "";
                            string text26 = (string)item.Element("T_NGUONKHAC_NSNN") ?? "";
                            string text27 = (string)item.Element("T_NGUONKHAC_VTNN") ?? "";
                            string text28 = (string)item.Element("T_NGUONKHAC_VTTN") ?? "";
                            string text29 = (string)item.Element("T_NGUONKHAC_CL") ?? "";
                            string text30 = (string)item.Element("T_NGUONKHAC") ?? "";
                            string text31 = (string)item.Element("T_BNTT") ?? "";
                            string text32 = (string)item.Element("T_BNCCT") ?? "";
                            string text33 = (string)item.Element("T_BHTT") ?? "";
                            string text34 = (string)item.Element("MA_KHOA") ?? "";
                            string text35 = (string)item.Element("MA_GIUONG") ?? "";
                            string text36 = (string)item.Element("MA_BAC_SI") ?? "";
                            string text37 = (string)item.Element("NGUOI_THUC_HIEN") ?? "";
                            string text38 = (string)item.Element("MA_BENH") ?? "";
                            string text39 = (string)item.Element("MA_BENH_YHCT") ?? "";
                            string text40 = (string)item.Element("NGAY_YL") ?? "";
                            string text41 = (string)item.Element("NGAY_TH_YL") ?? "";
                            string text42 = (string)item.Element("NGAY_KQ") ?? "";
                            string text43 = (string)item.Element("MA_PTTT") ?? "";
                            string text44 = (string)item.Element("VET_THUONG_TP") ?? "";
                            string text45 = (string)item.Element("PP_VO_CAM") ?? "";
                            string text46 = (string)item.Element("VI_TRI_TH_DVKT") ?? "";
                            string text47 = (string)item.Element("MA_MAY") ?? "";
                            string text48 = (string)item.Element("MA_HIEU_SP") ?? "";
                            string text49 = (string)item.Element("TAI_SU_DUNG") ?? "";
                            try
                            {
                                if (!(text8 == "18"))
                                {
                                    continue;
                                }
                                THEM_PHAN_LOAI_DV(text5, text12, text8);
                                if (text41 != "")
                                {
                                    Kiem_Tra_CCHN(text5, text36, text12, int.Parse(text3), "BS chỉ định", text3, text41, text8);
                                }
                                Kiem_tra_nghi_lam(text3, text37, text36, text40, text41, text5, text12, text11);
                                BS_CHI_DINH(text3, text40, text36, text5, text12, text11, text8);
                                if (text5 != "")
                                {
                                    string text50 = text5.Substring(0, 2);
                                    if (text50 == "03")
                                    {
                                        string text51 = LAY_THONG_TIN_DM_DICH_VU_SU_DUNG(text5, "CHO_PHEP_NGUOI_LON");
                                        if (text51 != "1")
                                        {
                                            int num2 = int.Parse(NGAY_SINH_BN.Substring(0, 4));
                                            int num3 = int.Parse(DateTime.Now.ToString("yyyy"));
                                            int tuoi = num3 - num2;
                                            if (NGAY_SINH_BN.Length >= 8 && text40.Length >= 8)
                                            {
                                                tuoi = (int.Parse(text40.Substring(0, 8)) - int.Parse(NGAY_SINH_BN.Substring(0, 8))) / 10000;
                                            }
                                            if (tuoi >= 16)
                                            {
                                                loi_dich_vu = loi_dich_vu + xuong_dong_tab + "STT " + text3 + " Dịch vụ [" + text5 + " - " + text12 + "], ngày [" + HamDungChung.chuyen_doi_ngay(text40) + "] (DỊCH VỤ CHỈ DÙNG CHO TRẺ EM < 16t) (" + num2.ToString() + ") ";
                                                so_loi_xml3++;
                                            }
                                        }
                                    }
                                }
                                float num5 = float.Parse(text16, CultureInfo.InvariantCulture);
                                if (num5 > 1f && text8 != "14" && text8 != "15" && text8 != "16" && text8 != "18")
                                {
                                    loi_dich_vu = loi_dich_vu + xuong_dong_tab + "STT " + text3 + " Dịch vụ [" + text5 + " - " + text12 + "], Có số lượng (" + num5.ToString() + ") > 1";
                                    so_loi_xml3++;
                                }
                                if (double.Parse(text40) < double.Parse(NGAY_VAO_XML01))
                                {
                                    loi_dich_vu = loi_dich_vu + xuong_dong_tab + "STT " + text3 + " Dịch vụ [" + text5 + " - " + text12 + "], Ngày y lệnh [" + HamDungChung.chuyen_doi_ngay(text40) + "] trước ngày vào";
                                    so_loi_xml3++;
                                }
                                if (!(text35 == "") && text35.Length != 4)
                                {
                                    loi_dich_vu = loi_dich_vu + xuong_dong_tab + "STT " + text3 + " Dịch vụ [" + text5 + " - " + text12 + "], ngày [" + HamDungChung.chuyen_doi_ngay(text40) + "] MA_GIUONG [" + text35 + "] Sai định dạng";
                                    so_loi_xml3++;
                                }
                                if (text5.Length > 12)
                                {
                                    text5 = text5.Substring(0, 12);
                                }
                                string text52 = LAY_MA_NHOM_5937(text5).Result;
                                if (text52 != text8 && text8 != "12" && text8 != "13" && text8 != "14" && text8 != "15")
                                {
                                    loi_dich_vu = loi_dich_vu + xuong_dong_tab + "STT " + text3 + " Dịch vụ [" + text5 + " - " + text12 + "], ngày [" + HamDungChung.chuyen_doi_ngay(text40) + "] kê sai mã nhóm 5937 [XML = " + text8 + " - " + HamDungChung.GetTenNhomBySTT(text8) + ", Mã nhóm 5937 = " + text52 + " - " + HamDungChung.GetTenNhomBySTT(text52) + "]";
                                    so_loi_xml3++;
                                }
                                string text53 = LAY_THONG_TIN_DM_DICH_VU_SU_DUNG(text5, "MA_BENH_YEU_CAU");
                                if (text53 != "")
                                {
                                    int num6 = 0;
                                    int num7 = 0;
                                    if (text53.IndexOf(";") != -1)
                                    {
                                        char c = ';';
                                        string[] array = text53.Split(';');
                                        string text54 = text53;
                                        foreach (char c2 in text54)
                                        {
                                            if (c2 == c)
                                            {
                                                num7++;
                                            }
                                        }
                                        array = text53.Split(';');
                                        int j = 0;
                                        for (; j <= num7; j++)
                                        {
                                            try
                                            {
                                                string text55 = "";
                                                try
                                                {
                                                    text55 = array[j];
                                                    if (text55 != "" && text38.IndexOf(text55) != -1)
                                                    {
                                                        num6++;
                                                    }
                                                }
                                                catch (Exception exception)
                                                {
                                                    Thong_bao(text4 + " - ROW=" + text3 + " - " + exception.Message + "\r\n" + exception.StackTrace, "Mã lỗi E48242152:" + text3 + "[" + num7 + " - " + text38 + "]");
                                                }
                                            }
                                            catch (Exception exception2)
                                            {
                                                Thong_bao(text4 + " - ROW=" + text3 + " - " + exception2.Message + "\r\n" + exception2.StackTrace, "Mã lỗi E48242153:" + text3 + "[" + num7 + " - " + text38 + "]");
                                            }
                                        }
                                    }
                                    else if (text38.IndexOf(text53) != -1)
                                    {
                                        num6++;
                                    }
                                    if (num6 == 0)
                                    {
                                        loi_dich_vu = loi_dich_vu + xuong_dong_tab + "STT " + text3 + " Dịch vụ [" + text5 + " - " + text12 + "] không có mã bệnh yêu cầu [" + text53 + "]";
                                        so_loi_xml3++;
                                    }
                                }
                                if (BAT_LOI_AX_DICHVU == "1")
                                {
                                    if (text12.IndexOf("[") != -1)
                                    {
                                        text12 = text12.TrimEnd().TrimStart();
                                    }
                                    string cmdText = "SELECT * FROM DM_DICH_VU_AX WHERE MA_DICH_VU = @MA_DICH_VU AND (TEN_DICH_VU = @TEN_DICH_VU OR TEN_TT23 = @TEN_DICH_VU) AND (DON_GIA LIKE @DON_GIA OR DON_GIA_01 LIKE @DON_GIA OR DON_GIA_02 LIKE @DON_GIA OR GIA_TT23 LIKE @DON_GIA)";
                                    if (int.Parse(NGAY_VAO_XML01.Substring(0, 8)) >= int.Parse(Ngay_Ap_Gia_Dich_Vu))
                                    {
                                        cmdText = "SELECT * FROM DM_DICH_VU_AX WHERE MA_DICH_VU = @MA_DICH_VU AND ( TEN_DICH_VU = @TEN_DICH_VU OR " + COT_TEN_DICH_VU + " = @TEN_DICH_VU) AND (DON_GIA LIKE @DON_GIA OR " + COT_GIA_DICH_VU + " LIKE @DON_GIA)";
                                    }
                                    using (SqlConnection sqlConnection = new SqlConnection(connectionString_130))
                                    {
                                        SqlCommand sqlCommand = new SqlCommand(cmdText, sqlConnection);
                                        sqlCommand.Parameters.AddWithValue("@MA_DICH_VU", text5);
                                        sqlCommand.Parameters.AddWithValue("@TEN_DICH_VU", text12);
                                        sqlCommand.Parameters.AddWithValue("@DON_GIA", "%" + text18.Replace(".000", "") + "%");
                                        sqlConnection.Open();
                                        try
                                        {
                                            SqlDataReader sqlDataReader = sqlCommand.ExecuteReader();
                                            if (!sqlDataReader.Read())
                                            {
                                                save_loi_phan_mem(cmdText);
                                                loi_dich_vu = loi_dich_vu + xuong_dong_tab + "STT " + text3 + " Dịch vụ [" + text5 + " - " + text12 + " - " + text18 + "] chưa ánh xạ";
                                                so_loi_xml3++;
                                            }
                                            else
                                            {
                                                if (int.Parse(NGAY_VAO_XML01.Substring(0, 8)) >= int.Parse(Ngay_Ap_Gia_Dich_Vu))
                                                {
                                                    string text56 = sqlDataReader[COT_TEN_DICH_VU].ToString();
                                                    if (text56 != text12)
                                                    {
                                                        loi_dich_vu = loi_dich_vu + xuong_dong_tab + "STT " + text3 + " Dịch vụ [" + text5 + " - " + text12 + "] Tên dịch vụ không đúng với danh mục dịch vụ đã ánh xạ [" + text56 + "]";
                                                        so_loi_xml3++;
                                                    }
                                                }
                                                string text57 = sqlDataReader["DON_GIA"].ToString();
                                                if (double.TryParse(text57, NumberStyles.Any, CultureInfo.InvariantCulture, out var result) && double.TryParse(text18, NumberStyles.Any, CultureInfo.InvariantCulture, out var result2))
                                                {
                                                    result = Math.Round(result, 3);
                                                    result2 = Math.Round(result2, 3);
                                                    if (result != result2)
                                                    {
                                                        string text58 = sqlDataReader[COT_GIA_DICH_VU].ToString();
                                                        if (text58 == "")
                                                        {
                                                            loi_dich_vu = loi_dich_vu + xuong_dong_tab + "STT " + text3 + " Dịch vụ [" + text5 + " - " + text12 + " DON_GIA_DM = " + text57 + ",DON_GIA_XML = " + text18 + "] chưa nhập " + COT_GIA_DICH_VU + " trong danh mục dịch vụ đã ánh xạ";
                                                            so_loi_xml3++;
                                                        }
                                                        else
                                                        {
                                                            result = Math.Round(double.Parse(text58.Replace(",", "."), CultureInfo.InvariantCulture), 3);
                                                            result2 = Math.Round(double.Parse(text18, CultureInfo.InvariantCulture), 3);
                                                            if (result != result2)
                                                            {
                                                                string text59 = sqlDataReader["DON_GIA_01"].ToString();
                                                                save_loi_phan_mem(cmdText);
                                                                loi_dich_vu = loi_dich_vu + xuong_dong_tab + "STT " + text3 + " Dịch vụ [" + text5 + " - " + text12 + " - " + text18 + "] chưa ánh xạ ĐG: " + text58;
                                                                so_loi_xml3++;
                                                                if (text59 == "")
                                                                {
                                                                    loi_dich_vu = loi_dich_vu + xuong_dong_tab + "STT " + text3 + " Dịch vụ [" + text5 + " - " + text12 + "] chưa nhập DON_GIA_02 trong danh mục dịch vụ đã ánh xạ";
                                                                    so_loi_xml3++;
                                                                }
                                                                else if (!(double.TryParse(text59.Replace(",", "."), NumberStyles.Any, CultureInfo.InvariantCulture, out var gia01) && Math.Round(gia01, 3) == result2))
                                                                {
                                                                    save_loi_phan_mem(cmdText);
                                                                    loi_dich_vu = loi_dich_vu + xuong_dong_tab + "STT " + text3 + " Dịch vụ [" + text5 + " - " + text12 + " - " + text18 + "] Chưa ánh xạ ĐG1";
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
                                            save_loi_phan_mem("E55201836 " + ex.Message + "\r\n" + ex.StackTrace);
                                        }
                                    }
                                }
                                if ((text8 == "1" || text8 == "2" || text8 == "3" || text8 == "8" || text8 == "18") && text37 == "")
                                {
                                    loi_dich_vu = loi_dich_vu + xuong_dong_tab + "STT: " + text3 + " - NGUOI_THUC_HIEN Dịch vụ: [" + text12 + "] Ngày [" + HamDungChung.chuyen_doi_ngay(text40) + "] trống khi mã nhóm = 1,2,3,8,18 [" + text9 + "]";
                                    so_loi_xml3++;
                                }
                                if (text33 == "0")
                                {
                                    loi_dich_vu = loi_dich_vu + xuong_dong_tab + "STT " + text3 + " - " + HamDungChung.chuyen_doi_ngay(text40) + " [" + text12 + text11 + "] có chi phí BHTT = 0";
                                    so_loi_xml3++;
                                }
                                if ((text8 == "1" || text8 == "2" || text8 == "3" || text8 == "8" || text8 == "15" || text8 == "18") && !(text40 == ""))
                                {
                                    try
                                    {
                                        num = 1;
                                        text2 = text40;
                                        string text60 = DateTime.ParseExact(text40, "yyyyMMddHHmm", CultureInfo.InvariantCulture).ToString("dd/MM/yyyy HH:mm");
                                        try
                                        {
                                            double num8 = double.Parse(text40);
                                            if (text42 != "")
                                            {
                                                double num9 = double.Parse(text42);
                                                if (num8 > num9)
                                                {
                                                    loi_dich_vu = loi_dich_vu + xuong_dong_tab + "STT " + text3 + " Dịch vụ [" + text5 + " - " + text12 + "] ngày y lệnh [" + HamDungChung.chuyen_doi_ngay(text40) + "] lớn hơn ngày kết quả[" + HamDungChung.chuyen_doi_ngay(text42) + "]";
                                                    so_loi_xml3++;
                                                }
                                            }
                                            if (text41 != "")
                                            {
                                                double num10 = double.Parse(text41);
                                                num = 2;
                                                string text61 = DateTime.ParseExact(text41, "yyyyMMddHHmm", CultureInfo.InvariantCulture).ToString("dd/MM/yyyy HH:mm");
                                                if (num8 > num10)
                                                {
                                                    loi_dich_vu = loi_dich_vu + xuong_dong_tab + "STT " + text3 + " - " + text5 + " - " + text12 + "  Ngày y lệnh [" + text60 + "] lớn hơn ngày thực hiện y lệnh [" + text61 + "]";
                                                    so_loi_xml3++;
                                                }
                                                if (text42 != "")
                                                {
                                                    num = 3;
                                                    string text62 = DateTime.ParseExact(text42, "yyyyMMddHHmm", CultureInfo.InvariantCulture).ToString("dd/MM/yyyy HH:mm");
                                                    double num11 = double.Parse(text42);
                                                    if (text41.Substring(0, 8) != text42.Substring(0, 8))
                                                    {
                                                        DateTime d = DateTime.ParseExact(text41, "yyyyMMddHHmm", CultureInfo.InvariantCulture);
                                                        num = 5;
                                                        DateTime dateTime = DateTime.ParseExact(text42, "yyyyMMddHHmm", CultureInfo.InvariantCulture);
                                                        TimeSpan timeSpan = dateTime - d;
                                                        int num12 = 0;
                                                        try
                                                        {
                                                            num12 = (int)timeSpan.TotalMinutes;
                                                        }
                                                        catch
                                                        {
                                                            HamDungChung.ShowE("Lỗi 766347");
                                                        }
                                                        string text63 = LAY_THONG_TIN_DM_DICH_VU_SU_DUNG(text5, "LAM_DAI_NGAY");
                                                        if (text63 != "1" && num12 > 480)
                                                        {
                                                            loi_dich_vu = loi_dich_vu + xuong_dong_tab + "STT " + text3 + " - " + text5 + " - " + text12 + "  Ngày thực hiện y lệnh [" + HamDungChung.chuyen_doi_ngay(text41) + "] khác ngày lập kết quả [" + HamDungChung.chuyen_doi_ngay(text42) + "]" + num12 + " phút";
                                                            so_loi_xml3++;
                                                        }
                                                    }
                                                    if (num10 > num11)
                                                    {
                                                        loi_dich_vu = loi_dich_vu + xuong_dong_tab + "STT " + text3 + " - " + text5 + " - " + text12 + "  Ngày thực hiện y lệnh [" + text61 + "] lớn hơn ngày lập kết quả [" + text62 + "]";
                                                        so_loi_xml3++;
                                                    }
                                                    if (text8 != "1")
                                                    {
                                                        Kiem_Tra_Dong_Thoi(text41, text42, text3, text12, text5, text37);
                                                    }
                                                    string text64 = LAY_THONG_TIN_DM_DICH_VU_SU_DUNG(text5, "THOI_GIAN_LAM");
                                                    try
                                                    {
                                                        int num13 = int.Parse(text64);
                                                        num = 6;
                                                        DateTime dateTime2 = DateTime.ParseExact(text41, "yyyyMMddHHmm", CultureInfo.InvariantCulture);
                                                        num = 7;
                                                        DateTime dateTime3 = DateTime.ParseExact(text42, "yyyyMMddHHmm", CultureInfo.InvariantCulture);
                                                        int num14 = 0;
                                                        TimeSpan timeSpan2 = dateTime3 - dateTime2;
                                                        try
                                                        {
                                                            num14 = (int)timeSpan2.TotalMinutes + 1;
                                                        }
                                                        catch
                                                        {
                                                            HamDungChung.ShowE("Lỗi 766347");
                                                        }
                                                        if (num14 > num13 * 3)
                                                        {
                                                            loi_dich_vu = loi_dich_vu + xuong_dong_tab + "STT " + text3 + " - " + text5 + " - " + text12 + "  Ngày thực hiện y lệnh [" + text61 + "] đến ngày lập kết quả [" + text62 + "] có về hơi dài";
                                                            so_loi_xml3++;
                                                        }
                                                        if (num14 < num13)
                                                        {
                                                            loi_dich_vu = loi_dich_vu + xuong_dong_tab + "STT " + text3 + " - " + text5 + " - " + text12 + "  Ngày thực hiện y lệnh [" + text61 + "] đến ngày lập kết quả [" + text62 + "] có về hơi ít (" + num14 + " phút)";
                                                            so_loi_xml3++;
                                                        }
                                                    }
                                                    catch
                                                    {
                                                    }
                                                }
                                                else
                                                {
                                                    loi_dich_vu = loi_dich_vu + xuong_dong_tab + "STT: " + text3 + " NGAY_KQ Dịch vụ: [" + text12 + "] Ngày [" + HamDungChung.chuyen_doi_ngay(text40) + "] trống khi mã nhóm = 1,2,3,8,18 [" + text9 + "]\r\n";
                                                    so_loi_xml3++;
                                                }
                                            }
                                            else if (NGAY_TH_YL_GIUONG == "1" && text8 != "13")
                                            {
                                                loi_dich_vu = loi_dich_vu + xuong_dong_tab + HamDungChung.chuyen_doi_ngay(text40) + " NGAY_TH_YL dịch vụ trống khi mã nhóm là: " + text8 + " - " + text9 + " (" + text3 + ")";
                                                so_loi_xml3++;
                                            }
                                        }
                                        catch (Exception ex2)
                                        {
                                            Thong_bao(MA_LK + " - ROW=" + text3 + " - " + ex2.Message + "\r\n" + ex2.StackTrace, "Mã lỗi E4862131");
                                        }
                                        try
                                        {
                                            if (text37.IndexOf(";") != -1)
                                            {
                                                int num15 = 0;
                                                char c3 = ';';
                                                string[] array2 = text37.Split(';');
                                                string text65 = text37;
                                                foreach (char c4 in text65)
                                                {
                                                    if (c4 == c3)
                                                    {
                                                        num15++;
                                                    }
                                                }
                                                if (CHI_BAT_TRUNG_THEO_NHOM == "1" && text8 != "1" && text8 != "15")
                                                {
                                                    Kiem_Tra_Trung_Gio(text41, text42, text3, text12, text37, MA_LK, text5, text8);
                                                }
                                                array2 = text37.Split(';');
                                                int k = 0;
                                                for (; k <= num15; k++)
                                                {
                                                    try
                                                    {
                                                        string text66 = "";
                                                        try
                                                        {
                                                            text66 = array2[k];
                                                        }
                                                        catch (Exception ex3)
                                                        {
                                                            Thong_bao(MA_LK + " - ROW=" + text3 + " - " + ex3.Message + "\r\n" + ex3.StackTrace, "Mã lỗi E407072206:" + text3 + "[" + num15 + " - " + text37 + "]");
                                                        }
                                                        Kiem_Tra_CCHN(text5, text66, text12, int.Parse(text3), "BS thực hiện", text3, text41, text8);
                                                        if (CHI_BAT_TRUNG_THEO_NHOM == "0" && text8 != "1" && text8 != "15")
                                                        {
                                                            Kiem_Tra_Trung_Gio(text41, text42, text3, text12, text66, MA_LK, text5, text8);
                                                        }
                                                    }
                                                    catch (Exception ex4)
                                                    {
                                                        Thong_bao(MA_LK + " - ROW=" + text3 + " - " + ex4.Message + "\r\n" + ex4.StackTrace, "Mã lỗi E407072205:" + text3 + "[" + num15 + " - " + text37 + "]");
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                Kiem_Tra_CCHN(text5, text37, text12, int.Parse(text3), "BS thực hiện", text3, text41, text8);
                                                if (text8 != "1" && text8 != "15" && text42 != "")
                                                {
                                                    try
                                                    {
                                                        Kiem_Tra_Trung_Gio(text41, text42, text3, text12, text37, MA_LK, text5, text8);
                                                    }
                                                    catch (Exception ex5)
                                                    {
                                                        Thong_bao(MA_LK + " - ROW=" + text3 + " - " + ex5.Message + "\r\nNGAY_TH_YL = [" + text41 + "]\r\nNGAY_KQ = [" + text42 + "]", "Mã lỗi E4862132");
                                                    }
                                                }
                                            }
                                        }
                                        catch (Exception ex6)
                                        {
                                            Thong_bao(MA_LK + " - ROW=" + text3 + " - " + ex6.Message + "\r\n" + ex6.StackTrace, "Mã lỗi E4862132");
                                        }
                                        if (!(text41 == "") && text8 != "1" && text8 != "15")
                                        {
                                            num = 8;
                                            string text67 = DateTime.ParseExact(text41, "yyyyMMddHHmm", CultureInfo.InvariantCulture).ToString("yyyy");
                                            num = 9;
                                            string text68 = DateTime.ParseExact(text41, "yyyyMMddHHmm", CultureInfo.InvariantCulture).ToString("MM");
                                            string text69 = "PTTT_Da_Lam_" + text67 + "_" + text68;
                                            string text70 = "S";
                                            int num16 = int.Parse(text41.Substring(8));
                                            if (num16 > 1200)
                                            {
                                                text70 = "C";
                                            }
                                            string text71 = "DELETE " + text69 + " WHERE MA_LK = '" + Thoat_dau_nhay(MA_LK) + "'";
                                            if (luu_pttt.IndexOf(text71) != -1)
                                            {
                                                text71 = "";
                                            }
                                            luu_pttt = text71 + luu_pttt + "\r\n INSERT INTO " + text69 + "(MA_LK,MA_DICH_VU,MA_NHOM,TEN_DICH_VU,MA_KHOA,MA_GIUONG,MA_BAC_SI,NGUOI_THUC_HIEN,MA_BENH,MA_BENH_YHCT,NGAY_YL,NGAY_TH_YL,NGAY_KQ,MA_MAY,HOTEN,ca_th) VALUES ('" + Thoat_dau_nhay(text4) + "','" + Thoat_dau_nhay(text5) + "','" + Thoat_dau_nhay(text8) + "',N'" + Thoat_dau_nhay(text12) + "','" + Thoat_dau_nhay(text34) + "','" + Thoat_dau_nhay(text35) + "',N'" + Thoat_dau_nhay(text36) + "',N'" + Thoat_dau_nhay(text37) + "','" + Thoat_dau_nhay(text38) + "','" + Thoat_dau_nhay(text39) + "','" + Thoat_dau_nhay(text40) + "','" + Thoat_dau_nhay(text41) + "','" + Thoat_dau_nhay(text42) + "',N'" + Thoat_dau_nhay(text47) + "',N'" + Thoat_dau_nhay(HO_TEN_BN) + "','" + text70 + "')";
                                        }
                                    }
                                    catch (Exception ex7)
                                    {
                                        Thong_bao("STT:" + text3 + " NGAY_TH_YL=" + text41 + " - " + MA_LK + " - ROW=" + text3 + " - " + ex7.Message + "\r\n", "Mã lỗi E407072203");
                                    }
                                }
                                if (text41 == text42 && !(text41 == "") && KIEM_TRA_THUC_HIEN_KET_QUA == "1")
                                {
                                    loi_dich_vu = loi_dich_vu + xuong_dong_tab + "\r\n         [" + text3 + "] - Dịch vụ: " + text12 + " Ngày y lệnh [" + HamDungChung.chuyen_doi_ngay(text40) + "] có ngày giờ thực hiện và ngày giờ kết quả trùng nhau(TL54) [" + HamDungChung.chuyen_doi_ngay(text41) + "]";
                                    so_loi_xml3++;
                                }
                            }
                            catch (Exception ex8)
                            {
                                Thong_bao(MA_LK + " - ROW=" + text3 + " - " + ex8.Message + "\r\n" + ex8.StackTrace, "Mã lỗi E407072202:" + text3);
                            }
                        }
                        catch (Exception ex9)
                        {
                            Thong_bao("StackTrace: " + ex9.StackTrace + "\r\n" + MA_LK + " - STT = " + text3 + " - ROW = " + i + num + "\r\n" + text2 + " - " + ex9.Message + "\r\n" + ex9.StackTrace, "Mã lỗi E4120520");
                        }
                    }
                }
                catch (Exception ex10)
                {
                    save_loi_phan_mem("Mã lỗi E55201832: " + ex10.Message + "\r\n" + ex10.StackTrace);
                }
            }
        }

        private static string Thoat_dau_nhay(string giaTri)
        {
            return giaTri == null ? "" : giaTri.Replace("'", "''");
        }

        public string LAY_THONG_TIN_NHAN_VIEN(string MA_CCHN, string Thong_tin_can_lay)
        {
            string result = "";
            string text = "";
            string text2 = "";
            string cmdText = "SELECT * FROM DM_Nhan_Vien  WHERE MACCHN = @MACCHN";
            SqlConnection sqlConnection = new SqlConnection(connectionString_130);
            SqlCommand sqlCommand = new SqlCommand(cmdText, sqlConnection);
            sqlCommand.Parameters.AddWithValue("@MACCHN", MA_CCHN ?? "");
            sqlConnection.Open();
            try
            {
                SqlDataReader sqlDataReader = sqlCommand.ExecuteReader();
                if (sqlDataReader.Read())
                {
                    text = sqlDataReader["HO_TEN"].ToString();
                    text2 = sqlDataReader["CHUCDANH_NN"].ToString();
                }
            }
            catch (Exception ex)
            {
                Thong_bao(ex.Message + "\r\n[" + cmdText + "]", "Mã lỗi E407282303");
            }
            sqlConnection.Close();
            if (Thong_tin_can_lay == "HO_TEN")
            {
                result = text;
            }
            if (Thong_tin_can_lay == "CHUCDANH_NN")
            {
                result = text2;
            }
            return result;
        }
    }
}
