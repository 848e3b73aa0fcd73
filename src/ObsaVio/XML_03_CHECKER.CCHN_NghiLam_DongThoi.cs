/*
 * Runs per-row checks on XML3 data against the staff catalogue DM_Nhan_Vien. Each problem found
 * appends one line to DS_Loi_XML3 and adds one to so_loi_xml3. Kiem_Tra_CCHN checks the
 * performer's licence, scope of practice and professional title. Kiem_tra_nghi_lam checks leave
 * days and registered weekdays for the ordering doctor and each performer. Kiem_Tra_Dong_Thoi
 * searches the in-memory dtXML3 table for rows whose time spans overlap. luu_log_loi then stores
 * the accumulated text and count and marks the XML3 pass done, so it belongs after the per-row
 * checks.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;

namespace ObsaVio
{
    internal partial class XML_03_CHECKER
    {

        /// <summary>
        /// Runs only for rows outside group 15 that have a non-empty licence code, and looks that
        /// code up in DM_Nhan_Vien. A found practitioner is checked further; an unmatched code is
        /// reported only when KIEM_TRA_AX_CCHN is "1". Catalogue updates collected in strSQL run
        /// after the checks, and luu_cham_cong is called last with the code and date.
        /// </summary>
        public void Kiem_Tra_CCHN(string MA_DICH_VU, string MA_CCHN, string TEN_DICH_VU, int xml3_row, string nhom_bs, string STT, string ngay_th, string MA_NHOM)
        {
            // Có dịch vụ mới xét tới

            if (MA_NHOM != "15") // Thuốc thanh toán ngoài không kiểm tra
            {
                if (MA_CCHN != "")
                {
                    SqlConnection con44 = new SqlConnection(connectionString_130);
                    string sqlSelect44 = "SELECT * FROM DM_Nhan_Vien WHERE MACCHN = @MACCHN";
                    string strSQL = "";
                    string dvvat = "";

                    // Open sits outside the try, so a connection failure reaches the caller and
                    // luu_cham_cong is skipped.
                    con44.Open();

                    try
                    {

                        SqlCommand command44 = new SqlCommand(sqlSelect44, con44);
                        command44.Parameters.AddWithValue("@MACCHN", MA_CCHN ?? "");
                        SqlDataReader reader44 = command44.ExecuteReader();

                        // Only the first matching staff row is read; any further rows with the
                        // same MACCHN are ignored.
                        if (reader44.Read())
                        {
                            try
                            {
                                // The detailed checks apply only to the "BS thực hiện" role with a
                                // non-empty service code. Other roles get only the lookup and the
                                // attendance call.
                                if (MA_DICH_VU != "" && nhom_bs == "BS thực hiện")
                                {


                                    string ho_ten = reader44["HO_TEN"].ToString();
                                    string phanvi_cmnvien = reader44["PHAMVI_CM"].ToString();
                                    string chucdanh_nn = reader44["CHUCDANH_NN"].ToString();
                                    string tu_ngay = reader44["TU_NGAY"].ToString();
                                    // An empty TU_NGAY is reported but does not stop the remaining
                                    // checks for this row.
                                    if (tu_ngay == "")
                                    {
                                        DS_Loi_XML3 += xuong_dong_tab + ho_ten + " - Mã CCHN " + MA_CCHN + " " + nhom_bs + " dịch vụ [" + MA_DICH_VU + " - " + TEN_DICH_VU + "] không có hiệu lực (TU_NGAY BS trống)";
                                        so_loi_xml3++;
                                    }


                                    // The first two characters of the service code are the prefix
                                    // matched against PHAMVI_CM. A code shorter than two
                                    // characters throws, is reported as badly formatted, and
                                    // leaves the prefix empty.
                                    string sokytu_MA_DICH_VU = "";
                                    try { sokytu_MA_DICH_VU = MA_DICH_VU.Substring(0, 2); }
                                    catch
                                    {
                                        DS_Loi_XML3 += xuong_dong_tab + ho_ten + " - Dịch vụ " + TEN_DICH_VU + ", Mã dịch vụ " + MA_DICH_VU + " không đúng định dạng (" + STT + ")";
                                        so_loi_xml3++;
                                    };


                                    // The services allowed outside the normal scope are DVKT_KHAC
                                    // and DV_NGOAI_PVCM joined by ';', and every later test on
                                    // this text is a substring search.
                                    string dvkt_khac = reader44["DVKT_KHAC"].ToString() + ";" + reader44["DV_NGOAI_PVCM"].ToString();

                                    // When Lay_Ma_Nhom_Dich_vu returns empty, the group falls back
                                    // to the first seven characters of the code, e.g.
                                    // "AB.1234.5678" gives "AB.1234". Codes of seven characters or
                                    // fewer are used whole.
                                    dvvat = Lay_Ma_Nhom_Dich_vu(MA_DICH_VU);
                                    if (dvvat == "")
                                    {
                                        dvvat = MA_DICH_VU.Length > 7 ? MA_DICH_VU.Substring(0, 7) : MA_DICH_VU;
                                    }




                                    if (BAT_LOI_PVCM_XML3 == "1")
                                    {
                                        // Flags only titles 1, 5 and 6 whose prefix is absent from
                                        // PHAMVI_CM and whose group is absent from the
                                        // extra-services text. With an empty prefix, IndexOf
                                        // returns 0, so the scope test counts as matched and
                                        // nothing is flagged here.
                                        if (phanvi_cmnvien.IndexOf(sokytu_MA_DICH_VU) == -1 &&
                                            dvkt_khac.IndexOf(dvvat) == -1 &&
                                           ((chucdanh_nn == "1" || chucdanh_nn == "5") || chucdanh_nn == "6")
                                           )
                                        {
                                            // 0 	Y sỹ 
                                            // 1 	Bác sỹ
                                            // 2
                                            // 3 Nha sỹ 
                                            // 4 	Lương y 
                                            // 5 	Y sỹ y học dân tộc 
                                            // 6 Kỹ thuật viên
                                            // 7 	Điều dưỡng
                                            // 8	Bác sỹ y học dân tộc
                                            // 9 	Dược sỹ 
                                            // 10 	Hộ sinh 
                                            // 11 	Kỹ thuật viên y học dân tộc


                                            if (dvkt_khac.IndexOf(sokytu_MA_DICH_VU + "A") == -1 &&
                                                dvkt_khac.IndexOf(sokytu_MA_DICH_VU + "B") == -1 &&
                                                dvkt_khac.IndexOf(sokytu_MA_DICH_VU + "C") == -1 &&
                                                dvkt_khac.IndexOf(sokytu_MA_DICH_VU + "D") == -1 &&
                                                dvkt_khac.IndexOf(sokytu_MA_DICH_VU + "Đ") == -1 &&
                                                dvkt_khac.IndexOf(sokytu_MA_DICH_VU + "E") == -1
                                                ) // Cho phép KT viên làm
                                            {


                                                // This is reached only when none of the prefix
                                                // followed by A, B, C, D, Đ or E appears in the
                                                // extra-services text; any of those exempts the
                                                // practitioner.
                                                if (dvkt_khac.IndexOf(dvvat) == -1)
                                                {
                                                    DS_Loi_XML3 += xuong_dong_tab + ho_ten + " - Mã CCHN " + MA_CCHN + " " + nhom_bs + " dịch vụ [" + MA_DICH_VU + " - " + TEN_DICH_VU + "] ngoài phạm vi phân công";
                                                    so_loi_xml3++;
                                                    // Builds an update that prepends the group code and
                                                    // ';' to DV_NGOAI_PVCM for this licence, with quotes
                                                    // doubled. Because dvkt_khac reads that column,
                                                    // later rows with the same group for this
                                                    // practitioner are not flagged again once the update
                                                    // has run. The statement is only collected here and
                                                    // is also passed to save_loi_phan_mem.
                                                    strSQL += "UPDATE DM_Nhan_Vien SET DV_NGOAI_PVCM =  '" + (dvvat ?? "").Replace("'", "''") + ";' + DV_NGOAI_PVCM WHERE MACCHN = N'" + MA_CCHN.Replace("'", "''") + "' \r\n";
                                                    save_loi_phan_mem(strSQL);
                                                }
                                            }
                                        }
                                    }
                                    // Kiểm tra CHỨC DANH NN
                                    string temp_chucdanhnn = LAY_THONG_TIN_DM_DICH_VU_SU_DUNG(MA_DICH_VU, "CHUCDANH_NN");
                                    if (temp_chucdanhnn != "")
                                    {
                                        // CHUCDANH_NN from the service catalogue is split on every
                                        // run of characters other than digits and dots, e.g. "1;
                                        // 5,6" gives 1, 5 and 6. The practitioner's title must
                                        // equal one of these parts exactly.
                                        if (!Regex.Split(temp_chucdanhnn, @"[^0-9.]+").Where(s => s != "").Contains(chucdanh_nn))
                                        {
                                            DS_Loi_XML3 += xuong_dong_tab + ho_ten + " - Mã CCHN " + MA_CCHN + " " + nhom_bs + " dịch vụ [" + MA_DICH_VU + " - " + TEN_DICH_VU + "] không đúng chức danh nghề nghiệp";
                                            so_loi_xml3++;
                                        }
                                    }
                                }
                            }
                            catch (Exception exs) { save_loi_phan_mem("E55201853 " + exs.Message + "\r\n" + exs.StackTrace); }
                        }
                        else
                        {


                            // Quyá trình kiểm tra dữ liệu XML có thể bỏ qua khoản này (Tức dược sử dụng)
                            if (KIEM_TRA_AX_CCHN == "1" && MA_NHOM != "15")
                            {

                                // The date in the message is formatted through
                                // HamDungChung.chuyen_doi_ngay.
                                DS_Loi_XML3 += xuong_dong_tab +
                                    "Mã CCHN " + MA_CCHN + " " + nhom_bs + " thực hiện dịch vụ [" +
                                    TEN_DICH_VU + " - " + HamDungChung.chuyen_doi_ngay(ngay_th) + "] không có trong danh mục người hành nghề đã ánh xạ (" + STT + ")";
                                so_loi_xml3++;
                            }


                        }

                        // Runs the collected updates through HamDungChung on connectionString_130.
                        // This also happens when the check block threw after a statement was
                        // added.
                        if (strSQL != "")
                        {
                            HamDungChung.ExecuteSqlCommand(connectionString_130, strSQL);
                        }

                    }
                    catch (Exception exx)
                    {
                        // Failures in the lookup itself are shown through Thong_bao with the
                        // record key, row, service, STT and the select text.
                        Thong_bao(MA_LK + " - ROW=" + xml3_row.ToString() + " Mã DV = " + MA_DICH_VU + ", STT = " +
                            STT + ", ngày" + HamDungChung.chuyen_doi_ngay(ngay_th) + " \r\n " + exx.Message + "\r\n" + exx.StackTrace, "Mã lỗi E407072207: [" + sqlSelect44 + "]");
                    }
                    con44.Close();

                    // Called for every row that gets this far, whether or not the licence was
                    // found or a check failed.
                    luu_cham_cong(MA_CCHN, ngay_th);

                }
            }
        }

        /// <summary>
        /// Runs the checks in order: the ordering doctor MA_BAC_SI against leave days on the order
        /// date, then the same doctor against registered weekdays when Bat_loi_THOIGIAN_TUAN is
        /// "1", then each performer in NGUOI_THUC_HIEN on the performance date. Each hit appends
        /// one message and adds one to the count.
        /// </summary>
        public void Kiem_tra_nghi_lam(string STT, string NGUOI_THUC_HIEN, string MA_BAC_SI, string NGAY_YL, string NGAY_TH_YL, string MA_DICH_VU, string TEN_DICH_VU, string TEN_VAT_TU)
        {
            // Kiểm tra bác sỹ chỉ định có nghỉ không

            if (TEN_DICH_VU == "")
            {
                // Supply rows carry no service name, so the supply name is used in the messages
                // instead.
                TEN_DICH_VU = TEN_VAT_TU;
            }
            SqlConnection con4 = new SqlConnection(connectionString_130);
            // NGAY_XIN_NGHI is matched as text: a person counts as on leave when the column
            // contains the eight-character day part anywhere.
            string sqlSelect = "SELECT HO_TEN FROM DM_Nhan_Vien WHERE MACCHN = @MACCHN AND NGAY_XIN_NGHI LIKE '%' + @NGAY + '%'";
            // Takes the first eight characters of the order date. This runs before the try, so a
            // value shorter than eight characters throws to the caller.
            string ngayYL8 = NGAY_YL.Substring(0, 8);
            con4.Open();
            try
            {

                SqlCommand command4 = new SqlCommand(sqlSelect, con4);
                command4.Parameters.AddWithValue("@MACCHN", MA_BAC_SI ?? "");
                command4.Parameters.AddWithValue("@NGAY", ngayYL8);
                SqlDataReader reader4 = command4.ExecuteReader();
                if (reader4.Read())
                {
                    string HO_TEN = reader4["HO_TEN"].ToString();

                    // An empty service code marks a supply row; it changes only the wording of the
                    // message.
                    if (MA_DICH_VU == "")
                    {
                        DS_Loi_XML3 += xuong_dong_tab + "STT " + STT + " Vật tư [" + TEN_VAT_TU + "], ngày [" + HamDungChung.chuyen_doi_ngay(NGAY_YL) + "] BS: " + HO_TEN + " chỉ định trong ngày nghỉ làm";
                    }
                    else
                    {
                        DS_Loi_XML3 += xuong_dong_tab + "STT " + STT + " Dịch vụ [" + MA_DICH_VU + " - " + TEN_DICH_VU + "], ngày [" + HamDungChung.chuyen_doi_ngay(NGAY_YL) + "] BS: " + HO_TEN + " chỉ định trong ngày nghỉ làm";
                    }

                    so_loi_xml3++;
                }
            }
            catch (Exception exxx)
            {

                // Query errors are logged and the method carries on with the next check.
                save_loi_phan_mem("E49121641\r\n" + exxx.Message + "\r\n" + exxx.StackTrace);
            }

            // The same SqlConnection is reopened for every later query. Opening an already open
            // connection throws, so it must be closed before each new Open.
            con4.Close();

            // Kiểm tra bác sỹ thực hiện dịch vụ có nghỉ không
            if (Bat_loi_THOIGIAN_TUAN == "1")
            {
                sqlSelect = "SELECT * FROM DM_Nhan_Vien WHERE MACCHN = @MACCHN";
                con4.Open();
                try
                {

                    SqlCommand command4 = new SqlCommand(sqlSelect, con4);
                    command4.Parameters.AddWithValue("@MACCHN", MA_BAC_SI ?? "");
                    SqlDataReader reader4 = command4.ExecuteReader();
                    if (reader4.Read())
                    {
                        string HO_TEN = reader4["HO_TEN"].ToString();
                        string Thoi_gian_tuan = reader4["THOIGIAN_TUAN"].ToString();
                        // The weekday label from HamDungChung.Lay_thu_trong_tuan is searched for
                        // inside THOIGIAN_TUAN. If it is not found, the order falls outside the
                        // registered weekly schedule.
                        string thu = HamDungChung.Lay_thu_trong_tuan(NGAY_YL.Substring(0, 8));

                        if (MA_DICH_VU == "")
                        {
                            if (Thoi_gian_tuan.IndexOf(thu) == -1)
                            {
                                DS_Loi_XML3 += xuong_dong_tab + "STT " + STT + " Vật tư [" + TEN_VAT_TU + "], ngày [" + thu + " " + HamDungChung.chuyen_doi_ngay(NGAY_YL) + "] BS: " + HO_TEN + " chỉ định ngoài thời gian đăng ký (" + Thoi_gian_tuan + ")";
                                so_loi_xml3++;
                            }
                        }

                        // This branch and the supply branch above differ only in wording; each
                        // adds one error when the weekday is missing.
                        if (MA_DICH_VU != "")
                        {
                            if (Thoi_gian_tuan.IndexOf(thu) == -1)
                            {
                                DS_Loi_XML3 += xuong_dong_tab + "STT " + STT + " Dịch vụ [" + MA_DICH_VU + " - " + TEN_DICH_VU + "], ngày [" + thu + " " + HamDungChung.chuyen_doi_ngay(NGAY_YL) + "] BS: " + HO_TEN + " chỉ định ngoài thời gian đăng ký (" + Thoi_gian_tuan + ")";
                                so_loi_xml3++;
                            }
                        }

                    }
                }
                catch (Exception exxx)
                {
                    save_loi_phan_mem("E49121601\r\n" + exxx.Message + "/r/n SQL = " + sqlSelect);
                }

                con4.Close();
            }


            // The performer checks use NGAY_TH_YL instead of the order date. An empty performer
            // skips them, and a value without ';' is treated as a single licence code.
            if (NGUOI_THUC_HIEN != "")
            {
                if (NGUOI_THUC_HIEN.IndexOf(";") == -1)
                {
                    sqlSelect = "SELECT HO_TEN FROM DM_Nhan_Vien WHERE MACCHN = @MACCHN AND NGAY_XIN_NGHI LIKE '%' + @NGAY + '%'";
                    // This sits outside the try, so a performance date shorter than eight
                    // characters throws to the caller.
                    string ngayTHYL8 = NGAY_TH_YL.Substring(0, 8);
                    con4.Open();
                    try
                    {

                        SqlCommand command4 = new SqlCommand(sqlSelect, con4);
                        command4.Parameters.AddWithValue("@MACCHN", NGUOI_THUC_HIEN);
                        command4.Parameters.AddWithValue("@NGAY", ngayTHYL8);
                        SqlDataReader reader4 = command4.ExecuteReader();
                        if (reader4.Read())
                        {
                            string HO_TEN = reader4["HO_TEN"].ToString();
                            DS_Loi_XML3 += xuong_dong_tab + "STT " + STT + " Dịch vụ [" + MA_DICH_VU + " - " + TEN_DICH_VU + "], ngày [" + HamDungChung.chuyen_doi_ngay(NGAY_YL) + "] " + HO_TEN + " thực hiện trong ngày nghỉ làm";
                            so_loi_xml3++;
                        }
                    }
                    catch (Exception exnl) { save_loi_phan_mem(exnl.Message + "\r\n" + exnl.StackTrace); }

                    con4.Close();

                    // Kiểm tra bác sỹ thực hiện dịch vụ có nghỉ không
                    if (Bat_loi_THOIGIAN_TUAN == "1")
                    {

                        sqlSelect = "SELECT * FROM DM_Nhan_Vien WHERE MACCHN = @MACCHN";
                        con4.Open();
                        try
                        {

                            SqlCommand command4 = new SqlCommand(sqlSelect, con4);
                            command4.Parameters.AddWithValue("@MACCHN", NGUOI_THUC_HIEN);
                            SqlDataReader reader4 = command4.ExecuteReader();
                            if (reader4.Read())
                            {
                                string HO_TEN = reader4["HO_TEN"].ToString();
                                string Thoi_gian_tuan = reader4["THOIGIAN_TUAN"].ToString();
                                string thu = HamDungChung.Lay_thu_trong_tuan(NGAY_TH_YL.Substring(0, 8));

                                if (Thoi_gian_tuan.IndexOf(thu) == -1)
                                {
                                    DS_Loi_XML3 += xuong_dong_tab + "STT " + STT + " Dịch vụ [" + MA_DICH_VU + " - " + TEN_DICH_VU + "], ngày [" + thu + " " + HamDungChung.chuyen_doi_ngay(NGAY_YL) + "] " + HO_TEN + " thực hiện dịch vụ ngoài thời gian đăng ký (" + Thoi_gian_tuan + ")";
                                    so_loi_xml3++;
                                }
                            }
                        }
                        catch (Exception exnl) { save_loi_phan_mem(exnl.Message + "\r\n" + exnl.StackTrace); }

                        con4.Close();
                    }
                }
                else
                {
                    // Counts the semicolons so the loop below runs SLmax + 1 times, matching the
                    // number of parts Split returns. For example, "A;B;C" gives SLmax 2 and three
                    // codes, while a trailing ';' adds an empty code that is still queried.
                    int SLmax = 0;
                    char chartocharcut = ';';
                    foreach (char c in NGUOI_THUC_HIEN)
                    {
                        if (c == chartocharcut)
                        {
                            SLmax += 1;
                        }
                    }

                    string[] words = NGUOI_THUC_HIEN.Split(';');
                    for (int SL = 0; SL <= SLmax; SL++)
                    {

                        try
                        {
                            string MACCHN = "";
                            try
                            {

                                MACCHN = words[SL];
                            }
                            catch (Exception ex)
                            {
                                Thong_bao(MA_LK + " - ROW=" + STT + " - " + ex.Message + "\r\n" + ex.StackTrace, "Mã lỗi E407072206:" + STT + "[" + SLmax + " - " + NGUOI_THUC_HIEN + "]");
                            }




                            // Repeats the leave-day and weekday checks of the single-performer
                            // branch for each code. Here Substring runs inside the outer try, so a
                            // short date is reported through Thong_bao for each code instead of
                            // escaping.
                            sqlSelect = "SELECT HO_TEN FROM DM_Nhan_Vien WHERE MACCHN = @MACCHN AND NGAY_XIN_NGHI LIKE '%' + @NGAY + '%'";
                            string ngayTHYL8 = NGAY_TH_YL.Substring(0, 8);
                            con4.Open();
                            try
                            {

                                SqlCommand command4 = new SqlCommand(sqlSelect, con4);
                                command4.Parameters.AddWithValue("@MACCHN", MACCHN ?? "");
                                command4.Parameters.AddWithValue("@NGAY", ngayTHYL8);
                                SqlDataReader reader4 = command4.ExecuteReader();
                                if (reader4.Read())
                                {
                                    string HO_TEN = reader4["HO_TEN"].ToString();
                                    DS_Loi_XML3 += xuong_dong_tab + "STT " + STT + " Dịch vụ [" + MA_DICH_VU + " - " + TEN_DICH_VU + "], ngày [" + HamDungChung.chuyen_doi_ngay(NGAY_YL) + "] " + HO_TEN + " thực hiện trong ngày nghỉ làm";
                                    so_loi_xml3++;
                                }
                            }
                            catch (Exception exnl) { save_loi_phan_mem(exnl.Message + "\r\n" + exnl.StackTrace); }

                            con4.Close();

                            // Kiểm tra bác sỹ thực hiện dịch vụ có nghỉ không
                            if (Bat_loi_THOIGIAN_TUAN == "1")
                            {

                                sqlSelect = "SELECT * FROM DM_Nhan_Vien WHERE MACCHN = @MACCHN";
                                con4.Open();
                                try
                                {

                                    SqlCommand command4 = new SqlCommand(sqlSelect, con4);
                                    command4.Parameters.AddWithValue("@MACCHN", MACCHN ?? "");
                                    SqlDataReader reader4 = command4.ExecuteReader();
                                    if (reader4.Read())
                                    {
                                        string HO_TEN = reader4["HO_TEN"].ToString();
                                        string Thoi_gian_tuan = reader4["THOIGIAN_TUAN"].ToString();
                                        string thu = HamDungChung.Lay_thu_trong_tuan(NGAY_TH_YL.Substring(0, 8));

                                        if (Thoi_gian_tuan.IndexOf(thu) == -1)
                                        {
                                            DS_Loi_XML3 += xuong_dong_tab + "STT " + STT + " Dịch vụ [" + MA_DICH_VU + " - " + TEN_DICH_VU + "], ngày [" + thu + " " + HamDungChung.chuyen_doi_ngay(NGAY_YL) + "] " + HO_TEN + " thực hiện dịch vụ ngoài thời gian đăng ký  (" + Thoi_gian_tuan + ")";
                                            so_loi_xml3++;
                                        }
                                    }
                                }
                                catch (Exception exnl) { save_loi_phan_mem(exnl.Message + "\r\n" + exnl.StackTrace); }

                                con4.Close();
                            }
                        }
                        catch (Exception exmacchn)
                        {
                            // An error for one code is shown and the loop continues with the next
                            // code.
                            Thong_bao(MA_LK + " - ROW=" + STT + " - " + exmacchn.Message + "\r\n" + exmacchn.StackTrace, "Mã lỗi E407072206:" + STT + "[" + SLmax + " - " + NGUOI_THUC_HIEN + "]");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Closing step of the XML3 pass. It writes the accumulated text and count to a temp file
        /// named from MA_LK and through GhiLogLoi, then stores them in Log_loi_XML and stamps
        /// TRANG_THAI_KIEM_TRA for XML '3'.
        /// </summary>
        public void luu_log_loi()
        {

            SaveLogger.Save_Log_XML_To_Temp(MA_LK + "_XML3.txt", DS_Loi_XML3, so_loi_xml3);
            GhiLogLoi(MA_NHOM_XML, DS_Loi_XML3);

            string loiTongHop = DS_Loi_XML3;
            // An empty or whitespace-only error list is stored as "OK"; the count is stored
            // unchanged.
            if (string.IsNullOrWhiteSpace(loiTongHop))
            {
                loiTongHop = "OK";
            }

            // Both updates run as one batch on one command. A failure is shown through Thong_bao
            // and does not stop the status update below.
            string updateSql = @"
            UPDATE TRANG_THAI_KIEM_TRA SET NGAY_KT = @NgayKiemTra WHERE XML = '3';
            UPDATE Log_loi_XML SET LOI = @Loi, SO_LOI = @SoLoi WHERE XML = '3';";

            using (SqlConnection connClone = new SqlConnection(connectionString_130))
            {
                connClone.Open();
                using (SqlCommand cmd = new SqlCommand(updateSql, connClone))
                {
                    cmd.Parameters.AddWithValue("@NgayKiemTra", DateTime.Now);
                    cmd.Parameters.AddWithValue("@Loi", loiTongHop);
                    cmd.Parameters.AddWithValue("@SoLoi", so_loi_xml3);
                    try
                    {
                        if (connClone.State != System.Data.ConnectionState.Open)
                            connClone.Open();
                        cmd.ExecuteNonQuery();
                    }
                    catch (Exception exc)
                    {
                        Thong_bao(exc.Message + "\r\n" + exc.StackTrace, "Mã lỗi E1K8A: Lỗi cập nhật log và trạng thái.");
                    }
                }
            }

            // TRANG_THAI is set to DONE and the "done0" progress message is sent even when the
            // update above failed.
            string strSQLTD = @"UPDATE Log_loi_XML SET TRANG_THAI = N'DONE' WHERE XML = '3'";
            HamDungChung.ExecuteSqlCommand(connectionString_130, strSQLTD);
            GuiTienDo("done0", "XML3");
        }
        /// <summary>
        /// Active only when BAT_LOI_DV_BN_DONG_THOI is "1" and this service's PHAN_LOAI is not 1, 2
        /// or 5. It reports each other dtXML3 row of group 2, 3, 8 or 18 whose span from NGAY_TH_YL
        /// to NGAY_KQ overlaps this one.
        /// </summary>
        public void Kiem_Tra_Dong_Thoi(string NGAY_TH_YL, string NGAY_KQ, string STT, string TEN_DICH_VU, string MA_DICH_VU, string MA_CCHN)
        {
            try
            {
                string tempLAY_THONG_TIN_DM_DICH_VU_SU_DUNG_PHAN_LOAI = LAY_THONG_TIN_DM_DICH_VU_SU_DUNG(MA_DICH_VU, "PHAN_LOAI");

                if (tempLAY_THONG_TIN_DM_DICH_VU_SU_DUNG_PHAN_LOAI != "1" &&
                    tempLAY_THONG_TIN_DM_DICH_VU_SU_DUNG_PHAN_LOAI != "2" &&
                    tempLAY_THONG_TIN_DM_DICH_VU_SU_DUNG_PHAN_LOAI != "5" &&
                    BAT_LOI_DV_BN_DONG_THOI == "1")
                {
                    if (dtXML3 != null)
                    {
                        // Times are compared as numbers, so they must be digit strings in the same
                        // layout. An empty or non-numeric value throws, is caught by the outer
                        // handler, and skips the whole check.
                        double ngayTH = double.Parse(NGAY_TH_YL);
                        double ngayKQ = double.Parse(NGAY_KQ);

                        // Where is evaluated lazily: the lambda runs during the foreach, so
                        // exceptions from it also surface there.
                        var filteredRows = dtXML3.AsEnumerable()
                            .Where(r =>
                            {
                                // Any row carrying this STT is skipped, so the current row is
                                // never compared with itself.
                                if (r["STT"].ToString() == STT) return false;
                                
                                string nhom = r["MA_NHOM"]?.ToString();
                                if (!(nhom == "2" || nhom == "3" || nhom == "8" || nhom == "18")) return false;

                                double nth, nkq;
                                // Other rows with an unparsable time are left out without a
                                // message.
                                if (!double.TryParse(r["NGAY_TH_YL"]?.ToString(), out nth)) return false;
                                if (!double.TryParse(r["NGAY_KQ"]?.ToString(), out nkq)) return false;

                                bool okTH = nth <= ngayTH && ngayTH <= nkq;
                                bool okKQ = nth <= ngayKQ && ngayKQ <= nkq;

                                // A row is flagged when the current span lies within the other
                                // row's span, or when the two spans overlap strictly. For example,
                                // current 800–830 against another row's 815–900 gives 815 < 830
                                // and 800 < 900, so it is flagged; spans that only touch, 800–815
                                // against 815–900, are not.
                                return (okTH && okKQ) || (nth < ngayKQ && ngayTH < nkq);
                            });

                        foreach (var row in filteredRows)
                        {
                            // An overlapping row is also skipped when its own PHAN_LOAI is 1, 2 or
                            // 5.
                            string temp2LAY_THONG_TIN_DM_DICH_VU_SU_DUNG_PHAN_LOAI = LAY_THONG_TIN_DM_DICH_VU_SU_DUNG(row["MA_DICH_VU"].ToString(), "PHAN_LOAI");
                            if (temp2LAY_THONG_TIN_DM_DICH_VU_SU_DUNG_PHAN_LOAI != "1" &&
                                temp2LAY_THONG_TIN_DM_DICH_VU_SU_DUNG_PHAN_LOAI != "2" &&
                                temp2LAY_THONG_TIN_DM_DICH_VU_SU_DUNG_PHAN_LOAI != "5")
                            {
                                try
                                {
                                    // When the other row's performer equals MA_CCHN, the message
                                    // gains a line naming that licence as the cause of the time
                                    // clash.
                                    if (MA_CCHN == row["NGUOI_THUC_HIEN"].ToString())
                                    {
                                        DS_Loi_XML3 += xuong_dong_tab +
                                            $"Dịch vụ: {tempLAY_THONG_TIN_DM_DICH_VU_SU_DUNG_PHAN_LOAI} - {MA_DICH_VU} - {TEN_DICH_VU} - [{HamDungChung.chuyen_doi_ngay(NGAY_TH_YL)} - {HamDungChung.chuyen_doi_ngay(NGAY_KQ)}] ({STT}) thực hiện đồng thời\r\n" +
                                            $"      dịch vụ: {row["TEN_DICH_VU"]} - [{HamDungChung.chuyen_doi_ngay(row["NGAY_TH_YL"].ToString())} - {HamDungChung.chuyen_doi_ngay(row["NGAY_KQ"].ToString())}] ({row["STT"]})" +
                                            xuong_dong_tab + "Kèm theo lỗi trùng giờ do MA_CCHN " + row["NGUOI_THUC_HIEN"].ToString() + " thực hiện\r\n";
                                    }
                                    else
                                    {
                                         DS_Loi_XML3 += xuong_dong_tab +
                                            $"Dịch vụ: {tempLAY_THONG_TIN_DM_DICH_VU_SU_DUNG_PHAN_LOAI} - {MA_DICH_VU} - {TEN_DICH_VU} - [{HamDungChung.chuyen_doi_ngay(NGAY_TH_YL)} - {HamDungChung.chuyen_doi_ngay(NGAY_KQ)}] ({STT}) thực hiện đồng thời\r\n" +
                                            $"      dịch vụ: {row["TEN_DICH_VU"]} - [{HamDungChung.chuyen_doi_ngay(row["NGAY_TH_YL"].ToString())} - {HamDungChung.chuyen_doi_ngay(row["NGAY_KQ"].ToString())}] ({row["STT"]})\r\n";
                                    }
                                    // One error is counted per overlapping row, and that row's
                                    // code, name and group are passed to THEM_PHAN_LOAI_DV.
                                    so_loi_xml3++;
                                    THEM_PHAN_LOAI_DV(row["MA_DICH_VU"].ToString(), row["TEN_DICH_VU"].ToString(), row["MA_NHOM"].ToString());
                                }
                                catch (Exception ex)
                                {
                                    Thong_bao(MA_LK + " - " + ex.Message + "\r\n" + ex.StackTrace, "Lỗi nội bộ khi xử lý dịch vụ đồng thời.");
                                }
                            }
                        }
                    }
                    else
                    {
                        // A null dtXML3 is reported through Thong_bao and is not counted as an
                        // XML3 error.
                        Thong_bao("Không có dữ liệu XML3 trong RAM.", "RAM Error");
                    }
                }
            }
            catch (Exception exfilter)
            {
                Thong_bao(MA_LK + " - " + exfilter.Message + "\r\n" + exfilter.StackTrace, "Mã lỗi E48242201");
            }
        }
        
    }
}
