/*
 * Checks claim rows for conflicts and keeps timesheet data. Each check compares one row against
 * other records, either in the database or in the shared table DuLieuDungChung.DATA_PTTT_DaLam,
 * and skips rows whose MA_LK equals the current record's. Every conflict found adds a line to
 * DS_Loi_XML3 and raises so_loi_xml3 by one. Timesheet saving inserts one CHAM_CONG row per staff,
 * day and shift, then refreshes that row's service count. Helpers map a machine code to its group
 * name, raise a progress event and append lines to per-group log files.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using LoadConfig;
using Newtonsoft.Json.Linq;



#pragma warning disable CS8600
#pragma warning disable CS8601
#pragma warning disable CS8602
#pragma warning disable CS8604
#pragma warning disable CS8618

namespace ObsaVio
{
    partial class XML_03_CHECKER
    {
        /// <summary>
        /// Reports bed overlaps for the current record, and only when BAT_LOI_GIUONG_GHEP is "1".
        /// The date arguments are digit strings whose first 8 characters are the day and whose
        /// remainder is the time of day. Only other records that used the same department and bed
        /// on the same day are compared.
        /// </summary>
        public void Kiem_tra_giuong_ghep(string ma_khoa, string ma_giuong, string ngay_yl, string ngay_th_yl, string ngay_kq, string stt)
        {
            if (BAT_LOI_GIUONG_GHEP == "1")
            {
                // ngay_yl needs at least 8 characters. This line is outside any try, so a shorter
                // value throws to the caller.
                string ngay_ky_to = ngay_yl.Substring(0, 8);
                // In SQL Server, SUBSTRING from position 0 with length 9 returns the first 8
                // characters, so this compares day to day. MA_LK <> @ma_lk keeps the record from
                // colliding with its own beds.
                string sql = "SELECT * FROM DS_GIUONG_DA_KE WHERE @ngay_ky_to = SUBSTRING(NGAY_YL, 0, 9)"
                            + " AND MA_KHOA = @ma_khoa AND MA_GIUONG = @ma_giuong AND MA_LK <> @ma_lk";
                using (SqlConnection conn = new SqlConnection(connectionString_130))
                {
                    SqlCommand sqlCmd = new SqlCommand(sql, conn);
                    sqlCmd.Parameters.AddWithValue("@ngay_ky_to", ngay_ky_to);
                    sqlCmd.Parameters.AddWithValue("@ma_khoa", ma_khoa ?? "");
                    sqlCmd.Parameters.AddWithValue("@ma_giuong", ma_giuong ?? "");
                    sqlCmd.Parameters.AddWithValue("@ma_lk", MA_LK ?? "");
                    conn.Open();
                    try
                    {
                        SqlDataAdapter da = new SqlDataAdapter(sqlCmd);
                        DataTable dt = new DataTable();
                        da.Fill(dt);
                        Thread.Sleep(200);
                        foreach (DataRow row1 in dt.Rows)
                        {
                            try
                            {
                                string MA_LK1 = row1["MA_LK"].ToString();
                                string NGAY_TH_YL1 = row1["NGAY_TH_YL"].ToString();
                                string NGAY_KQ1 = row1["NGAY_KQ"].ToString();

                                // Substring(8) keeps only the time part, so "…1330" becomes 1330
                                // and times compare as HHmm numbers. A short or non-numeric value
                                // throws, and the empty catch below silently skips that row.
                                float gio1 = Single.Parse(ngay_th_yl.Substring(8));
                                float gio2 = Single.Parse(ngay_kq.Substring(8));
                                float gio3 = Single.Parse(NGAY_TH_YL1.Substring(8));
                                float gio4 = Single.Parse(NGAY_KQ1.Substring(8));

                                // Start check, inclusive at both ends. Example: the other record
                                // used the bed from 0800 to 1000 and this one from 0930 to 1100.
                                // Since 930 lies in [800, 1000], one "Giờ BĐ" line is added.
                                if (gio1 >= gio3 && gio1 <= gio4)
                                {
                                    DS_Loi_XML3 = DS_Loi_XML3 + xuong_dong_tab + "\r\n         (" + stt + ") Giờ BĐ giường " + ma_giuong + " kê ngày ["
                                        + HamDungChung.chuyen_doi_ngay(ngay_yl) + "] [Từ " + HamDungChung.chuyen_doi_ngay(ngay_th_yl) + " đến " + HamDungChung.chuyen_doi_ngay(ngay_kq) + "] "
                                        + xuong_dong_tab + "đã được kê cho bệnh nhân có mã [" + MA_LK1 + "] (từ " + HamDungChung.chuyen_doi_ngay(NGAY_TH_YL1) + " đến " + HamDungChung.chuyen_doi_ngay(NGAY_KQ1) + ")" + "\r\n";
                                    so_loi_xml3 += 1;
                                }

                                // Checks whether the end falls inside the other period or this
                                // period fully covers it. For 0700–1100 against 0800–1000, 700<800
                                // and 1100>1000, so a "Giờ KT" line is added. For 0830–0900 inside
                                // 0800–1000, both checks fire and two errors are counted for one
                                // row.
                                if ((gio2 >= gio3 && gio2 <= gio4) || (gio1 < gio3 && gio2 > gio4))
                                {
                                    DS_Loi_XML3 = DS_Loi_XML3 + xuong_dong_tab + "\r\n         (" + stt + ") Giờ KT giường " + ma_giuong + " kê ngày ["
                                    + HamDungChung.chuyen_doi_ngay(ngay_yl) + "] [Từ " + HamDungChung.chuyen_doi_ngay(ngay_th_yl) + " đến " + HamDungChung.chuyen_doi_ngay(ngay_kq) + "] "
                                    + xuong_dong_tab + "đã được kê cho bệnh nhân có mã [" + MA_LK1 + "] (từ " + HamDungChung.chuyen_doi_ngay(NGAY_TH_YL1) + " đến " + HamDungChung.chuyen_doi_ngay(NGAY_KQ1) + ")" + "\r\n";
                                    so_loi_xml3 += 1;
                                }
                            }
                            catch
                            {

                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Only failures of the query or Fill reach this point and are shown with
                        // the SQL text; per-row parse failures never do.
                        Thong_bao(ex.Message + "\r\n" + ex.StackTrace, "Mã lỗi E407292249: [" + sql + "]");
                    }
                    conn.Close();
                }
            }
        }

        /// <summary>
        /// Returns the nhom_tt column of the first DM_DICH_VU_SU_DUNG row whose MA_DV matches, as
        /// text. It returns "" when no row is found or the query fails. nhom_tt is spliced into the
        /// SELECT as a column name, so callers pass a column name. Each call opens its own
        /// connection.
        /// </summary>
        public string LAY_THONG_TIN_DM_DICH_VU_SU_DUNG(string MA_DV, string nhom_tt)
        {
            string kq = "";
            string sql = "SELECT " + nhom_tt + " FROM DM_DICH_VU_SU_DUNG " +
                         "WHERE MA_DV = @ma_dv";

            using (var conn = new SqlConnection(connectionString_130))
            using (var cmd = new SqlCommand(sql, conn))
            {
                cmd.Parameters.AddWithValue("@ma_dv", MA_DV ?? "");
                conn.Open();

                try
                {
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        if (reader.Read())
                            kq = reader[nhom_tt].ToString();
                    }
                }
                catch (Exception ex)
                {
                    // The error is shown, and the method still returns "".
                    Thong_bao("Lỗi: " + ex.Message + "\r\n [" + sql + "]", "Mã lỗi E5726953");
                }
                conn.Close();
            }
            return kq;
        }

        /// <summary>
        /// Runs two checks on one order. First, if the ordering staff's CHUCDANH_NN is in the list,
        /// it reports "không phải là bác sĩ". Second, it reports when the order time falls inside a
        /// timed service the same staff was performing for another record. MA_NHOM "10" names the
        /// item by TEN_VATTU, and any other group uses TEN_DICH_VU.
        /// </summary>
        public void BS_CHI_DINH(string STT, string NGAY_YL, string MA_CCHN, string MA_DICH_VU, string TEN_DICH_VU, string TEN_VATTU, string MA_NHOM)
        {
            string sql1 = "SELECT * FROM DM_Nhan_Vien WHERE MACCHN = @macchn";
            using (SqlConnection conn = new SqlConnection(connectionString_130))
            {
                conn.Open();
                try
                {
                    SqlCommand sqlCmd1 = new SqlCommand(sql1, conn);
                    sqlCmd1.Parameters.AddWithValue("@macchn", MA_CCHN ?? "");
                    SqlDataReader reader = sqlCmd1.ExecuteReader();
                    if (reader.Read())
                    {
                        string CHUCDANH_NN = reader["CHUCDANH_NN"].ToString();
                        // Matching is exact string equality, so "102.5" and "102.05" are separate
                        // entries, and a code written differently is not flagged.
                        string[] ds_chuc_danh_nn = { "101", "102", "102.04", "102.05", "102.06", "102.07", "102.5", "102.09", "102.1", "102.11", "102.14", "103", "104", "105", "106", "107", "108", "109", "110", "110.2", "110.21", "110.22", "110.23", "110.24", "111", "112", "113", "114", "115", "116", "117", "118", "119", "120", "121", "122", "123", "124", "125", "126", "127", "128", "129", "130", "131" };

                        if (CHUCDANH_NN != "1" && ds_chuc_danh_nn.Contains(CHUCDANH_NN))
                        {
                            if (MA_NHOM == "10")
                            {
                                DS_Loi_XML3 = DS_Loi_XML3 + xuong_dong_tab + "(" + STT + ") CB: " + LAY_THONG_TIN_NHAN_VIEN(MA_CCHN, "HO_TEN") + " - " + MA_CCHN + " - Chỉ định ["
                                    + TEN_VATTU + "] cho bệnh nhân lúc [" + HamDungChung.chuyen_doi_ngay(NGAY_YL) + "] không phải là bác sĩ" + "\r\n";
                            }
                            else
                            {
                                DS_Loi_XML3 = DS_Loi_XML3 + xuong_dong_tab + "(" + STT + ") CB: " + LAY_THONG_TIN_NHAN_VIEN(MA_CCHN, "HO_TEN") + " - " + MA_CCHN + " - Chỉ định ["
                                    + TEN_DICH_VU + "] cho bệnh nhân lúc [" + HamDungChung.chuyen_doi_ngay(NGAY_YL) + "]  không phải là bác sĩ" + "\r\n";
                            }
                            so_loi_xml3 += 1;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A failure here is only logged, and the timing check below still runs.
                    save_loi_phan_mem("E4122301 - " + ex.Message + "\r\n" + ex.StackTrace);
                }
                conn.Close();
            }

            try
            {
                using (SqlConnection conn = new SqlConnection(connectionString_130))
                {
                    string sql = "";
                    conn.Open();
                    try
                    {
                        // Đợi dt_PTTT_DaLam được nạp nếu chưa
                        int tongThoiGian = 5000;
                        // Polls every 100 ms for up to 5000 ms, at most 50 sleeps. This blocks the
                        // calling thread until the shared table has been assigned.
                        int moiLan = 100;
                        int daChay = 0;
                        while (DuLieuDungChung.DATA_PTTT_DaLam == null && daChay < tongThoiGian)
                        {
                            System.Threading.Thread.Sleep(moiLan);
                            daChay += moiLan;
                        }

                        // Nếu sau 5 giây vẫn null → bỏ qua, không xử lý
                        if (DuLieuDungChung.DATA_PTTT_DaLam == null || DuLieuDungChung.DATA_PTTT_DaLam.Rows.Count == 0)
                        {
                            save_loi_phan_mem("Không thể lấy dữ liệu từ dt_PTTT_DaLam, bỏ qua xử lý: " + MA_LK_XML01);
                            // Returning here still disposes the connection, because of the
                            // surrounding using. An empty table exits the same way as a null one.
                            return; // ⚠️ THOÁT LUÔN HÀM nếu không có dữ liệu
                        }

                        // NGAY_YL must be numeric or this throws to the catch that logs E4120522.
                        // Example: "202401150930" becomes 202401150930 and is formatted back into
                        // the filter as the same digits.
                        double ngay = Double.Parse(NGAY_YL);
                        // DataView filter: the performer text contains MA_CCHN, the order time
                        // lies between NGAY_TH_YL and NGAY_KQ, both times are filled, and MA_NHOM
                        // is not "15". The time is quoted, so the comparison is textual and orders
                        // correctly only when both sides have the same number of digits. Quotes
                        // are doubled for filter syntax.
                        sql = string.Format(
                    "NGUOI_THUC_HIEN LIKE '%{0}%' AND '{1}' >= NGAY_TH_YL AND '{2}' <= NGAY_KQ AND NGAY_TH_YL <>'' AND NGAY_KQ <> '' AND MA_NHOM <> '15'", 
                    (MA_CCHN ?? "").Replace("'", "''"), ngay, ngay); 

                        if (DuLieuDungChung.DATA_PTTT_DaLam != null)
                        {
                            DataView dv3 = new DataView(DuLieuDungChung.DATA_PTTT_DaLam);
                            dv3.RowFilter = sql;

                            // Table.Rows.Count counts the whole shared table, while dv3.Count
                            // counts only the rows that pass the filter.
                            if (dv3 != null && dv3.Table != null && dv3.Table.Columns.Count > 0 && dv3.Table.Rows.Count > 0 && dv3.Count > 0)
                            {
                            
                                DataTable dt = null;

                                // ToTable copies the matching rows under the lock, so the loop
                                // iterates a private table rather than a view over the shared
                                // data.
                                lock (this)
                                {
                                    if (dv3 != null && dv3.Table != null && dv3.Table.Columns.Count > 0 && dv3.Table.Rows.Count > 0 && dv3.Count > 0)
                                    {
                                        try
                                        {
                                            dt = dv3.ToTable();
                                            dv3.Dispose();
                                            dv3 = null;

                                            foreach (DataRow row in dt.Rows)
                                            {
                                                try
                                                {
                                                    string TEN_DICH_VU1 = row["TEN_DICH_VU"].ToString();
                                                    string NGAY_TH_YL = row["NGAY_TH_YL"].ToString();
                                                    string NGAY_KQ = row["NGAY_KQ"].ToString();
                                                    string MA_LK1 = row["MA_LK"].ToString();
                                                    string MA_DICH_VU_BT1 = row["MA_DICH_VU"].ToString();

                                                    // Each catalog lookup is a separate database query,
                                                    // and && stops at the first failing one. A service
                                                    // missing from the catalog returns "" for every
                                                    // column, and "" passes all four tests, so such a
                                                    // service is counted.
                                                    if (LAY_THONG_TIN_DM_DICH_VU_SU_DUNG(MA_DICH_VU_BT1, "LAM_DAI_NGAY") != "1" && LAY_THONG_TIN_DM_DICH_VU_SU_DUNG(MA_DICH_VU_BT1, "TOAN_THOI_GIAN") != "0" && LAY_THONG_TIN_DM_DICH_VU_SU_DUNG(MA_DICH_VU_BT1, "PHAN_LOAI") != "5" && LAY_THONG_TIN_DM_DICH_VU_SU_DUNG(MA_DICH_VU_BT1, "PHAN_LOAI") != "1")
                                                        if (MA_LK != MA_LK1)
                                                        {
                                                            // An empty code only triggers a message, and
                                                            // processing goes on. With an empty code the LIKE
                                                            // '%%' filter matches any performer.
                                                            if (MA_CCHN == "") { HamDungChung.ShowE($"Mã BS trống", 4119, "BS_CHI_DINH", @"E:\Project\ElveDor - Class\ElveDor\XML_03_CHECKER.cs"); }
                                                            if (MA_NHOM == "10")
                                                            {
                                                                DS_Loi_XML3 = DS_Loi_XML3 + xuong_dong_tab + "(" + STT + ") BS: " + LAY_THONG_TIN_NHAN_VIEN(MA_CCHN, "HO_TEN") + " - " + MA_CCHN + " - Chỉ định ["
                                                            + TEN_VATTU + "] cho bệnh nhân lúc [" + HamDungChung.chuyen_doi_ngay(NGAY_YL) + "] nằm trong khung giờ thực hiện dịch vụ " + xuong_dong_tab + "[" + TEN_DICH_VU1 + "] từ ["
                                                            + HamDungChung.chuyen_doi_ngay(NGAY_TH_YL) + "] đến [" + HamDungChung.chuyen_doi_ngay(NGAY_KQ) + "] " +
                                                            $"cho bệnh nhân {MA_LK1}) [{LAY_THONG_TIN_DM_DICH_VU_SU_DUNG(MA_DICH_VU_BT1, "PHAN_LOAI")}]\r\n";
                                                            }
                                                            else
                                                            {
                                                                DS_Loi_XML3 = DS_Loi_XML3 + xuong_dong_tab + "(" + STT + ") BS: " + LAY_THONG_TIN_NHAN_VIEN(MA_CCHN, "HO_TEN") + " - " + MA_CCHN + " - Chỉ định ["
                                                            + TEN_DICH_VU + "] cho bệnh nhân lúc [" + HamDungChung.chuyen_doi_ngay(NGAY_YL) + "] nằm trong khung giờ thực hiện dịch vụ " + xuong_dong_tab + "[" + TEN_DICH_VU1 + "] từ ["
                                                            + HamDungChung.chuyen_doi_ngay(NGAY_TH_YL) + "] đến [" + HamDungChung.chuyen_doi_ngay(NGAY_KQ) + "] " +
                                                            $"cho bệnh nhân {MA_LK1}) [{LAY_THONG_TIN_DM_DICH_VU_SU_DUNG(MA_DICH_VU_BT1, "PHAN_LOAI")}]\r\n";
                                                            }
                                                            so_loi_xml3 += 1;
                                                        }
                                                }
                                                catch (Exception ex)
                                                {
                                                    // A failing row is logged with the record and filter
                                                    // text, and the loop moves to the next row.
                                                    save_loi_phan_mem("E4102602 - " + MA_LK + "\r\n" + ex.Message + "\r\n" + $"SQL={sql}\r\n");
                                                }
                                            }
                                        }
                                        catch (NullReferenceException)
                                        {

                                        }
                                    }
                                }
                            }

                        }
                    }
                    catch (Exception ex)
                    {
                        save_loi_phan_mem(ex.ToString() + " \r\nMã lỗi E4120522 \r\n SQL = " + sql);
                    }
                    conn.Close();
                }

            }
            catch (Exception ex)
            {
                Thong_bao(ex.Message + "\r\n" + ex.StackTrace, "Mã lỗi E4120521");
            }
        }

        /// <summary>
        /// Records attendance when co_cham_cong is "1". It optionally reads the staff's name, title
        /// and weekly schedule, derives the shift from the hour, and inserts a CHAM_CONG row unless
        /// one exists. It then counts that staff's services in the month's PTTT table for the same
        /// day and shift, and writes the count into tong_so_dv.
        /// </summary>
        public void luu_cham_cong(string ma_cchn, string ngay_gio)
        {
            if (co_cham_cong == "1")
            {
                SqlConnection sqlConn;
                sqlConn = new SqlConnection(connectionString_130);

                string hoten = "", doituong = "", THOIGIAN_TUAN = "";
                // If this lookup is skipped or finds no staff, hoten, doituong and THOIGIAN_TUAN
                // stay "".
                if (KIEM_TRA_AX_CCHN == "1")
                {
                    string sql = "SELECT HO_TEN,CHUCDANH_NN, THOIGIAN_TUAN FROM DM_Nhan_Vien WHERE MACCHN = @macchn";

                    SqlCommand sqlCmd = new SqlCommand(sql, sqlConn);
                    sqlCmd.Parameters.AddWithValue("@macchn", ma_cchn ?? "");
                    sqlConn.Open();
                    try
                    {
                        SqlDataReader reader = sqlCmd.ExecuteReader();

                        if (reader.Read())
                        {
                            hoten = reader[0].ToString();
                            doituong = reader[1].ToString();
                            THOIGIAN_TUAN = reader[2].ToString();
                        }
                    }
                    catch (Exception ex)
                    {
                        AutoClosingMessageBox.Show(ex.Message + "\r\n" + ex.StackTrace, "Có lỗi khi kiem_tra_cchn", 2000);
                        save_loi_phan_mem("\r\n Có lỗi khi kiem_tra_cchn" + sql + " - " + ex.Message + "\r\n" + ex.StackTrace);
                    }
                    sqlConn.Close();
                }

                // ngay_gio must be exactly yyyyMMddHHmm; anything else throws FormatException to
                // the caller, since no try surrounds this.
                DateTime NOW = System.DateTime.ParseExact(ngay_gio, "yyyyMMddHHmm", CultureInfo.InvariantCulture);
                int gio = Int32.Parse(NOW.ToString("HH"));

                // DayOfWeek runs from Sunday=0 to Saturday=6, mapped to "CN" for Sunday and "2" to
                // "7" for Monday to Saturday.
                int thu1 = (int)NOW.DayOfWeek;
                string thu = "";
                if (thu1 == 0) { thu = "CN"; }
                if (thu1 == 1) { thu = "2"; }
                if (thu1 == 2) { thu = "3"; }
                if (thu1 == 3) { thu = "4"; }
                if (thu1 == 4) { thu = "5"; }
                if (thu1 == 5) { thu = "6"; }
                if (thu1 == 6) { thu = "7"; }

                int NGOAI_GIO = 0;

                // This is a substring search, so the day token anywhere in the schedule text
                // counts as a working day. An empty schedule gives -1, which sets NGOAI_GIO to 1.
                int index = THOIGIAN_TUAN.IndexOf(thu);
                if (index == -1)
                {
                    NGOAI_GIO = 1; // không tìm thấy
                }

                string ngay = NOW.ToString("dd/MM/yyyy");
                string ngay1 = NOW.ToString("dd");
                string thang = NOW.ToString("MM");
                string nam = NOW.ToString("yyyy");

                string calam = "", giobd = "", giokt = "", thoigian = "";

                // The count query reads a per-month table named PTTT_Da_Lam_<yyyy>_<MM>, taken
                // from ngay_gio.
                string TEN_BANG_PTTT_DA_LAM = "PTTT_Da_Lam_" + nam + "_" + thang;

                // The two conditions cover every hour, so exactly one runs. Hours 0–12 give
                // morning "S" (07:00–11:00), and 13–23 give afternoon "C" (13:00–17:00). A time of
                // 12:45 is therefore a morning entry.
                if (gio <= 12)
                {
                    calam = "S";
                    giobd = NOW.ToString("yyyy-MM-dd ") + "07:00";
                    giokt = NOW.ToString("yyyy-MM-dd ") + "11:00";
                    thoigian = "4"; //Vẫn hiểu là 4 giờ nhưng gọi sáng hoặc chiều  mục đích là phân biệt để call BV gọi kiểm tra
                }
                if (gio > 12)
                {
                    calam = "C";
                    giobd = NOW.ToString("yyyy-MM-dd ") + "13:00";
                    giokt = NOW.ToString("yyyy-MM-dd ") + "17:00";
                    thoigian = "4"; //Vẫn hiểu là 4 giờ nhưng gọi sáng hoặc chiều  mục đích là phân biệt để call BV gọi kiểm tra
                }

                string ma_cchn_sql = (ma_cchn ?? "").Replace("'", "''");
                string sqlInsert1 = "INSERT INTO CHAM_CONG (manv, hoten, calam, giobd, giokt, thoigian, doituong, thu, ngay, thang, nam,ngoai_gio) ";
                // Only ma_cchn, hoten and doituong come from outside this method, and their quotes
                // are doubled. The other values are date parts or constants built above.
                string sqlInsert2 = "VALUES('" + ma_cchn_sql + "',N'" + hoten.Replace("'", "''") + "',N'" + calam + "','" + giobd + "','" + giokt + "','" + thoigian + "','" + doituong.Replace("'", "''") + "','" + thu + "','" + ngay1 + "','" + thang + "','" + nam + "','" + NGOAI_GIO.ToString() + "')";

                string sqlInsert = sqlInsert1 + sqlInsert2;

                int n = 0;

                // Looks for an existing row for the same staff, day, month, year and shift, so
                // repeated calls never insert a second row. An existing row keeps its original
                // name and schedule fields.
                string sql0 = "SELECT * FROM CHAM_CONG WHERE manv = @manv AND ngay = '" + ngay1 + "' AND thang = '" + thang + "' AND nam = '" + nam + "' AND calam = N'" + calam + "'";
                sqlConn.Open();
                try
                {
                    SqlCommand sqlCmd0 = new SqlCommand(sql0, sqlConn);
                    sqlCmd0.Parameters.AddWithValue("@manv", ma_cchn ?? "");
                    SqlDataReader reader = sqlCmd0.ExecuteReader();
                    if (reader.Read())
                    {
                        n = 1;
                    }
                }
                catch (Exception ex)
                {
                    HamDungChung.ShowE(ex.Message + "\r\n" + ex.StackTrace + " - Lỗi lưu chấm công E1", 4271, "luu_cham_cong", @"E:\Project\ElveDor - Class\ElveDor\XML_03_CHECKER.cs");
                }
                sqlConn.Close();

                if (n == 0)
                {
                    // n stays 0 when the existence query fails as well, so the insert is still
                    // attempted in that case.
                    HamDungChung.ExecuteSqlCommand(connectionString_130, sqlInsert, "XML_03_CHECKER", "luu_cham_cong", @"E:\Project\ElveDor - Class\ElveDor\XML_03_CHECKER.cs", 4276);
                }
                string tongcasang = "";
                string nam1Mo = "";
                // ngay was formatted from NOW in this same pattern, so the parse succeeds. nam1Mo
                // is the yyyyMMdd prefix that the LIKE filters below use to match any time on that
                // day.
                if (DateTime.TryParseExact(ngay, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime ketQua))
                {
                    nam1Mo = ketQua.ToString("yyyyMMdd");
                }
                else
                {
                    HamDungChung.ShowE("Ngày không hợp lệ: " + ngay, 4308, "luu_cham_cong", @"E:\Project\ElveDor - Class\ElveDor\XML_03_CHECKER.cs");
                }

                // Counts the rows where the staff is MA_BAC_SI or appears in NGUOI_THUC_HIEN, on
                // the same shift and day. If the monthly table is missing, the query throws and
                // tongcasang stays "".
                string sql_count_sang = "SELECT COUNT(*) soca FROM " + TEN_BANG_PTTT_DA_LAM + " WHERE (MA_BAC_SI = @manv OR NGUOI_THUC_HIEN LIKE N'%' + @manv + N'%') AND ca_th = '" + calam + "' AND (NGAY_YL LIKE '" + nam1Mo + "%' OR NGAY_TH_YL LIKE '" + nam1Mo + "%')";
                sqlConn.Open();
                try
                {
                    SqlCommand sqlCmd0 = new SqlCommand(sql_count_sang, sqlConn);
                    sqlCmd0.Parameters.AddWithValue("@manv", ma_cchn ?? "");
                    SqlDataReader reader = sqlCmd0.ExecuteReader();
                    if (reader.Read())
                    {
                        tongcasang = reader[0].ToString();
                    }
                }
                catch (Exception ex)
                {
                    save_loi_phan_mem("Lỗi đếm ca: " + sql_count_sang + "\r\n" + ex.Message + "\r\n" + ex.StackTrace);
                    HamDungChung.ShowE(ex.Message + "\r\n" + ex.StackTrace + " - Lỗi đếm ca: " + sql_count_sang, 4333, "luu_cham_cong", @"E:\Project\ElveDor - Class\ElveDor\XML_03_CHECKER.cs");
                }
                sqlConn.Close();

                // Runs whether or not a row was inserted, so every call refreshes the count on the
                // matching row. A failed count writes ''.
                string sqlUpdate1 = "UPDATE CHAM_CONG SET tong_so_dv = '" + tongcasang.Replace("'", "''") + "' WHERE manv = N'" + ma_cchn_sql + "' AND ngay = '" + ngay1 + "' AND thang = '" + thang + "' AND nam = '" + nam + "' AND calam = '" + calam + "'";
                HamDungChung.ExecuteSqlCommand(connectionString_130, sqlUpdate1, "XML_03_CHECKER", "luu_cham_cong", @"E:\Project\ElveDor - Class\ElveDor\XML_03_CHECKER.cs", 4340);
            }
        }


        /// <summary>
        /// Maps the prefix of a machine code to its group name. Example: "xq.1.23" has two dots,
        /// its prefix becomes "XQ", and it returns "Xquang". "XQ.1" has one dot and returns the
        /// invalid message. Unknown prefixes return a message that names the code. The method never
        /// throws.
        /// </summary>
        public string LayTenNhomMay(string maMay)
        {
            if (string.IsNullOrWhiteSpace(maMay))
                return "Lỗi: Không hợp lệ";

            // Chuẩn hóa ký tự Unicode (nếu copy bị khác kiểu dấu)
            maMay = maMay.Trim().Replace('Ð', 'Đ').Replace('．', '.').Replace('‧', '.')
                         .Normalize(System.Text.NormalizationForm.FormC);

            // Kiểm tra có 2 hoặc 3 dấu chấm ASCII chuẩn
            int count = maMay.Count(c => c == '.');
            if (count != 2 && count != 3)
                return "Lỗi: Không hợp lệ";

            // Tách phần đầu để lấy nhóm máy
            string loaiMay = maMay.Split('.')[0].Trim().ToUpper();

            switch (loaiMay)
            {
                case "HH":
                    return "Huyết học";
                case "VS":
                    return "Vi sinh";
                case "SH":
                    return "Sinh hóa";
                case "SA":
                    return "Siêu âm";
                case "XQ":
                    return "Xquang";
                case "CL":
                    return "Chụp cắt lớp vi tính";
                case "MR":
                    return "Chụp MRI";
                case "PT":
                    return "Máy thực hiện phẫu thuật";
                case "TT":
                    return "Máy thực hiện thủ thuật";
                case "DN":
                    return "Máy xét nghiệm đa chức năng thì";
                case "XT":
                    return "Máy xạ trị";
                case "SP":
                    return "Máy chụp SPECT";
                case "PET":
                    return "Máy chụp PET/CT";
                case "XH":
                    return "Máy xạ hình xương";
                case "NS":
                    return "Máy nội soi";
                case "DSA":
                    return "Máy chụp mạch xóa nền DSA";
                case "ĐT":
                    return "Máy điện tim";
                default:
                    return "Mã nhóm máy [" + loaiMay + "] không có trong danh mục BHYT";
            }
        }

        /// <summary>
        /// Handlers receive a line of text and its type, called on the thread that raises the
        /// event.
        /// </summary>
        public event Action<string, string> BaoCaoTienDo;

        private void GuiTienDo(string dong, string loai)
        {
            // The null-conditional call means nothing happens when no handler is attached.
            BaoCaoTienDo?.Invoke(dong, loai);
        }
        /// <summary>
        /// Static, so appends from every checker instance and thread are serialized through one
        /// lock.
        /// </summary>
        private static readonly object lockObj = new object();
        /// <summary>
        /// Appends one line to Temp_XML\XML3\Nhom_{maNhom}.txt under the application folder,
        /// creating the folder when it is absent. A null message writes an empty line. Any failure
        /// is written to the console and never thrown.
        /// </summary>
        public static void GhiLogLoi(string maNhom, string noiDungLoi)
        {
            try
            {
                // Tạo thư mục nếu chưa tồn tại
                string thuMuc = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Temp_XML\\XML3");

                Directory.CreateDirectory(thuMuc);

                // Đường dẫn file log
                string tenFile = $"Nhom_{maNhom}.txt";
                string duongDan = Path.Combine(thuMuc, tenFile);

                // Dòng nội dung log
                string dongLog = noiDungLoi ?? "";

                // Tránh xung đột khi nhiều luồng ghi cùng lúc
                lock (lockObj)
                {
                    File.AppendAllText(duongDan, dongLog + Environment.NewLine);
                }
            }
            catch (Exception ex)
            {
                // Ghi log ra console nếu không thể ghi vào file
                Console.WriteLine("Lỗi khi ghi log: " + ex.Message);
            }



        }

    }
}
