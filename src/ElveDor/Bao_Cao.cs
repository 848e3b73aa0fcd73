/*
 * Loads one of three report types into a grid and writes the visible grid to an .xlsx file. On
 * load the form takes the main connection string from HamDungChung, then reads the CAUHINH table
 * to fill the hidden HIS server fields and build a second connection string from them. The load
 * button dispatches on the report-type text: the 3360 report and the XML send log read through
 * Connection_130, and the paid-but-unsent list reads through the HIS connection. The chosen report
 * type also decides which date fields are offered and which grid is shown, and the export button
 * picks the grid by the same text.
 */
using ObsaVio;
using OfficeOpenXml;
using OfficeOpenXml.Style;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ElveDor
{
    public partial class Bao_Cao : Form
    {
        public Bao_Cao()
        {
            InitializeComponent();

        }

        /// <summary>
        /// Sets the default range to the first of the current month through today. load_setting
        /// must run here, after Connection_130 is built, because it reads CAUHINH through
        /// connectionString_130.
        /// </summary>
        private void Bao_Cao_Load(object sender, EventArgs e)
        {
            this.ControlBox = false;
            this.Text = string.Empty;
            connectionString_130 = HamDungChung.GetConnectionString();
            Connection_130 = new SqlConnection(connectionString_130);
            load_setting();
            cbo_ngay_xem.SelectedIndex = 0;
            DateTime bay_gio = DateTime.Now;
            dateTimePicker_tu_ngay.Value = new DateTime(bay_gio.Year, bay_gio.Month, 1);
            dateTimePicker_den_ngay.Value = bay_gio;
        }
        /// <summary>
        /// Copies the four HIS connection values from CAUHINH into the hidden controls and joins
        /// them into connectionString_HIS. If a name appears in several rows, the last row wins. A
        /// failing row is skipped, and any other failure is swallowed, leaving the HIS connection
        /// as it was before the call.
        /// </summary>
        public void load_setting()
        {
            try
            {
                string str = "SELECT * FROM CAUHINH";
                SqlConnection sqlcon = new SqlConnection(connectionString_130);
                SqlCommand sqlcom = new SqlCommand(str, sqlcon);
                sqlcon.Open();
                SqlDataAdapter adapter = new SqlDataAdapter(sqlcom);
                DataTable datatable = new DataTable();
                adapter.Fill(datatable);
                foreach (DataRow dr in datatable.Rows)
                {
                    string cau_hinh = "";
                    string ten_cau_hinh = "";
                    string vi_tri = "";
                    try
                    {
                        ten_cau_hinh = dr["ten_cau_hinh"].ToString();
                        cau_hinh = dr["cau_hinh"].ToString();
                        vi_tri = dr["vitri"].ToString();
                        if (ten_cau_hinh == "SERVER_HIS")
                            txt_server_his.Text = cau_hinh;
                        if (ten_cau_hinh == "USERNAME_HIS")
                            txt_username_his.Text = cau_hinh;
                        if (ten_cau_hinh == "PASSWORD_HIS")
                            txt_password_his.Text = cau_hinh;
                        if (ten_cau_hinh == "DATA_HIS")
                            cbo_data_his.Text = cau_hinh;
                    }
                    catch
                    {
                        continue;
                    }
                }
                sqlcon.Close();
                // The format fills server, database, user and password in that order. Any value
                // not found in CAUHINH stays as the text the control already held.
                connectionString_HIS = String.Format("Data Source={0};Initial Catalog={1};User ID={2};Password={3};",
                txt_server_his.Text,
                cbo_data_his.Text,
                txt_username_his.Text,
                txt_password_his.Text);
                sqlcon = new SqlConnection(connectionString_130);
                Connection_HIS = new SqlConnection(connectionString_HIS);
            }
            catch { }
        }

        /// <summary>
        /// Matches the combo text exactly. With no report type chosen, nothing loads.
        /// </summary>
        private void btn_nap_baocao_Click(object sender, EventArgs e)
        {
            if (cbo_loai_bao_cao.Text == "Báo cáo 3360")
            {
                thuc_thi_sql();
                // Runs after the grid is bound, so it rewrites the displayed cells and not the
                // stored table.
                chuan_dinh_dang();
            }
            if (cbo_loai_bao_cao.Text == "Báo cáo đẩy XML")
            {
                Lay_bao_cao_xml();
            }
            if (cbo_loai_bao_cao.Text == "HS đã thanh toán chưa gửi")
            {
                BN_CHUA_DAY();
            }
        }
        public void thuc_thi_sql()
        {
            // ROW_NUMBER gives a 1-based STT in stt order. Columns not declared in the designer,
            // such as NGAY_TTOAN, are added to the grid after the declared ones when the grid
            // generates them automatically.
            string sql = "SELECT ROW_NUMBER() OVER (order by stt) AS STT,"
                + "[MA_BN],[HO_TEN],[NGAY_SINH],[GIOI_TINH],[DIA_CHI],[MA_THE],[MA_DKBD],[GT_THE_TU],[GT_THE_DEN],[MA_BENH],[MA_BENHKHAC],[MA_LYDO_VVIEN],[MA_NOI_CHUYEN],[NGAY_VAO],[NGAY_RA],[SO_NGAY_DTRI],[KET_QUA_DTRI],[TINH_TRANG_RV],[T_TONGCHI],[T_XN],[T_CDHA],[T_THUOC],[T_MAU],[T_PTTT],[T_VTYT],[T_DVKT_TYLE],[T_THUOC_TYLE],[T_VTYT_TYLE],[T_KHAM],[T_GIUONG],[T_VCHUYEN],[T_BNTT],[T_BHTT],[T_NGOAIDS],[MA_KHOA],[NAM_QT],[THANG_QT],[MA_KHUVUC],[MA_LOAIKCB],[MA_CSKCB],[T_NGUONKHAC],[NGAY_TTOAN],[Oxy],[T_DICHLOC],[T_THUOC_UNG_THU] FROM DS_3360 WHERE MA_THE <> '' ";

            // The date columns hold yyyyMMddHHmm values compared as numbers. The picker shows only
            // the date, so the start bound ends in 0000 and the end bound has 2359 appended. For
            // example, 01/03/2021 to 09/03/2021 gives 202103010000 to 202103092359. If no date
            // field is chosen, only the MA_THE filter applies.
            if (cbo_ngay_xem.Text == "Ngày vào viện")
            {
                sql = sql + "AND CONVERT(float, NGAY_VAO) >= "
                          + "'" + dateTimePicker_tu_ngay.Value.ToString("yyyyMMddHHmm") + "' "
                          + "AND CONVERT(float, NGAY_VAO) <= "
                          + "'" + dateTimePicker_den_ngay.Value.ToString("yyyyMMdd") + "2359'";
            }

            if (cbo_ngay_xem.Text == "Ngày ra viện")
            {
                sql = sql + "AND CONVERT(float, NGAY_RA) >= "
                          + "'" + dateTimePicker_tu_ngay.Value.ToString("yyyyMMddHHmm") + "' "
                          + "AND CONVERT(float, NGAY_RA) <= "
                          + "'" + dateTimePicker_den_ngay.Value.ToString("yyyyMMdd") + "2359'";
            }

            if (cbo_ngay_xem.Text == "Ngày thanh toán")
            {
                sql = sql + "AND CONVERT(float, NGAY_TTOAN) >= "
                          + "'" + dateTimePicker_tu_ngay.Value.ToString("yyyyMMddHHmm") + "' "
                          + "AND CONVERT(float, NGAY_TTOAN) <= "
                          + "'" + dateTimePicker_den_ngay.Value.ToString("yyyyMMdd") + "2359'";
            }

            try
            {
                Connection_130.Open();
                SqlCommand cmd = new SqlCommand(sql, Connection_130);
                SqlDataAdapter adapters = new SqlDataAdapter(cmd);
                SqlCommandBuilder builder = new SqlCommandBuilder(adapters);
                DataSet ds = new DataSet();
                adapters.Fill(ds, "Stores");
                DataTable data = ds.Tables["Stores"];
                dataGridView_bao_cao_3360.DataSource = ds.Tables["Stores"];
            }
            catch (Exception e)
            {
                MessageBox.Show("Lỗi: " + e.Message, "Lỗi thực thi E001", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            Connection_130.Close();
        }
        //báo cáo bệnh nhân thanh toán chưa đẩy
        private void BN_CHUA_DAY()
        {
            try
            {

                using (SqlConnection conn = new SqlConnection(connectionString_HIS))
                {
                    conn.Open();

                    // Lấy thời gian mặc định từ DateTimePicker
                    DateTime tuNgay = dateTimePicker_tu_ngay.Value.Date; // 00:00:00
                    // The range runs from the start of the first day to the end of the last day,
                    // because BETWEEN includes both bounds.
                    DateTime denNgay = dateTimePicker_den_ngay.Value.Date.AddDays(1).AddMilliseconds(-1); // 23:59:59.999

                    // Lists paid rows with a non-zero insured amount whose makcb has no CHECKOUT
                    // entry with a transaction code in XML_LIST of the GiamDinh4750 database on
                    // the same server. makcb is repeated as MA_LK beside all source columns.
                    string sql = @"
                SELECT 
                    ROW_NUMBER() OVER (ORDER BY makcb) AS STT,
                    makcb AS MA_LK,
                    *
                FROM 
                    thanhtoanrv
                WHERE 
                    datt = 1
                    AND ngaytt BETWEEN @TuNgay AND @DenNgay
                    AND tongtienbhpt <> 0
                    AND makcb NOT IN (
                        SELECT ma_lk
                        FROM [GiamDinh4750].dbo.XML_LIST
                        WHERE maGiaoDich <> ''
                          AND LOAI_HS = 'CHECKOUT'
                    );";

                    using (SqlCommand cmd = new SqlCommand(sql, conn))
                    {
                        cmd.Parameters.AddWithValue("@TuNgay", tuNgay);
                        cmd.Parameters.AddWithValue("@DenNgay", denNgay);

                        SqlDataAdapter adapter = new SqlDataAdapter(cmd);
                        DataTable dt = new DataTable();
                        adapter.Fill(dt);

                        // Gán kết quả vào DataGridView
                        dataGridView_bao_cao_xml.DataSource = dt;
                    }
                }
            }
            catch (Exception e)
            {
                MessageBox.Show("Lỗi: " + e.Message, "Lỗi thực thi E001", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        public void Lay_bao_cao_xml()
        {
            // The finally block closes it only when it is still open,
            // so each path leaves the shared connection closed.
            try
            {
                Connection_130.Open();
                // The two SUBSTRING chains assume 12-character yyyyMMddHHmm text. For example,
                // 202103091530 is shown as 2021/03/09 15:30.
                string sqlxml = @"
            SELECT 
                ROW_NUMBER() OVER (ORDER BY NGAY_LUU) AS STT,
                MA_LK,
                MA_GIAO_DICH,
                LOAI_HS AS [Loại hồ sơ],
                FILE_NAME AS [Tên file XML],
                LEFT(NGAY_LUU, 4) + '/' + SUBSTRING(NGAY_LUU, 5, 2) + '/' + SUBSTRING(NGAY_LUU, 7, 2) + ' ' + SUBSTRING(NGAY_LUU, 9, 2) + ':' + RIGHT(NGAY_LUU, 2) AS [Ngày tạo],
                LEFT(NGAY_GUI, 4) + '/' + SUBSTRING(NGAY_GUI, 5, 2) + '/' + SUBSTRING(NGAY_GUI, 7, 2) + ' ' + SUBSTRING(NGAY_GUI, 9, 2) + ':' + RIGHT(NGAY_GUI, 2) AS [Ngày gửi],
                NGAY_THANH_TOAN,
                MA_THE_BHYT
            FROM LOG_GUI_XML
            WHERE MA_LK <> ''";

                string maHS = txt_ma_hs.Text.Trim();
                bool coMaHS = !string.IsNullOrEmpty(maHS);
                // Each code becomes its own parameter. For example, "A1; B2\nC3" becomes
                // "A1','B2','C3", which splits into three codes and yields
                // "@ma_lk0,@ma_lk1,@ma_lk2". A trailing newline adds an empty code.
                string[] dsMaLK = coMaHS ? FormatMaLK(maHS).Split(new[] { "','" }, StringSplitOptions.None) : new string[0];
                string dsThamSo = string.Join(",", dsMaLK.Select((ma, k) => "@ma_lk" + k));
                // In NOT IN mode the query is replaced entirely: it returns only the listed codes
                // that are in XML_LIST but absent from LOG_GUI_XML, and no date filter applies.
                if (chk_not_in.Checked && coMaHS)
                {
                    // Tìm MA_LK trong XML_LIST nhưng chưa có trong LOG_GUI_XML
                    sqlxml = @"
                SELECT MA_LK
                FROM XML_LIST
                WHERE MA_LK IN (" + dsThamSo + @")
                  AND MA_LK NOT IN (SELECT MA_LK FROM LOG_GUI_XML)";
                }
                else
                {
                    // Những truy vấn bình thường
                    if (coMaHS)
                    {
                        sqlxml += " AND MA_LK IN (" + dsThamSo + ")";
                    }

                    // Both bounds are exclusive string comparisons on the 12-character text. From
                    // 01/03 to 09/03 this matches values after 202103010000 and before
                    // 202103092359.
                    string tuNgay = dateTimePicker_tu_ngay.Value.ToString("yyyyMMdd");
                    string denNgay = dateTimePicker_den_ngay.Value.ToString("yyyyMMdd");

                    // When the text is neither "Ngày tạo" nor "Ngày gửi", the query has no date
                    // filter and no ORDER BY.
                    if (cbo_ngay_xem.Text == "Ngày tạo")
                    {
                        sqlxml += " AND NGAY_LUU > '" + tuNgay + "0000' AND NGAY_LUU < '" + denNgay + "2359' ORDER BY NGAY_LUU";
                    }
                    else if (cbo_ngay_xem.Text == "Ngày gửi")
                    {
                        sqlxml += " AND NGAY_GUI > '" + tuNgay + "0000' AND NGAY_GUI < '" + denNgay + "2359' ORDER BY NGAY_GUI";
                    }
                }

                SqlCommand cmdxml = new SqlCommand(sqlxml, Connection_130);
                // Adds one value for each placeholder built above. With no codes entered the array
                // is empty and no parameters are added.
                for (int k = 0; k < dsMaLK.Length; k++)
                    cmdxml.Parameters.AddWithValue("@ma_lk" + k, dsMaLK[k]);
                SqlDataAdapter adapterxml = new SqlDataAdapter(cmdxml);
                SqlCommandBuilder builder = new SqlCommandBuilder(adapterxml);
                DataSet ds = new DataSet();
                adapterxml.Fill(ds, "Stores");
                dataGridView_bao_cao_xml.DataSource = ds.Tables["Stores"];
            }
            catch (Exception e)
            {
                save_loi_phan_mem("Lỗi: " + e.Message + "\n" + e.StackTrace);
                MessageBox.Show("Lỗi: " + e.Message + "\n" + e.StackTrace, "Lỗi thực thi E001", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                if (Connection_130.State == ConnectionState.Open) Connection_130.Close();
            }
        }
        /// <summary>
        /// Passes the text to SaveLogger with the program's base directory and the name BAO_CAO.
        /// </summary>
        public void save_loi_phan_mem(string log)
        {
            SaveLogger logger = new SaveLogger(AppDomain.CurrentDomain.BaseDirectory, "BAO_CAO");
            logger.SaveLoiPhanMem(log, this, null);
        }
        /// <summary>
        /// Turns free-form input into codes joined by "','", which Lay_bao_cao_xml then splits
        /// apart. All spaces are removed, and CRLF is replaced before a lone LF so a Windows line
        /// break yields a single separator.
        /// </summary>
        private string FormatMaLK(string raw)
        {
            return raw
                .Replace(" ", "")
                .Replace("\r\n", "','")
                .Replace("\n", "','")
                .Replace(";", "','");
        }
        public void chuan_dinh_dang()
        {
            int num_row = dataGridView_bao_cao_3360.RowCount;
            string stt = "";
            // Stops at RowCount - 2 to skip the grid's last row, the empty new-row placeholder. In
            // a grid showing 5 data rows, RowCount is 6 and i runs from 0 to 4.
            for (int i = 0; i <= num_row - 2; i++)
            {
                try
                {
                    // A null cell throws here. The catch then reports the STT of the last row that
                    // was read and stops the loop, leaving the later rows unchanged.
                    stt = dataGridView_bao_cao_3360.Rows[i].Cells["STT"].Value.ToString();
                    string maloaikcb = dataGridView_bao_cao_3360.Rows[i].Cells["MA_LOAIKCB"].Value.ToString();
                    // Only the codes 01, 02 and 03 lose their leading zero. Any other value is
                    // written back unchanged.
                    if (maloaikcb == "01")
                        maloaikcb = "1";
                    if (maloaikcb == "02")
                        maloaikcb = "2";
                    if (maloaikcb == "03")
                        maloaikcb = "3";
                    dataGridView_bao_cao_3360.Rows[i].Cells["MA_LOAIKCB"].Value = maloaikcb;
                }
                catch (Exception e)
                {
                    MessageBox.Show("Lỗi STT " + stt + e.Message, "Lỗi CDD001");
                    return;
                }
            }
        }

        private void btn_xuat_excel_Click(object sender, EventArgs e)
        {
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Filter = "Excel files (*.xlsx)|*.xlsx";
            // The default name is the report type plus the date, for example "Báo cáo
            // 3360_09.03.2021.xlsx".
            sfd.FileName = cbo_loai_bao_cao.Text + "_" + DateTime.Now.ToString("dd.MM.yyyy") + ".xlsx";
            if (sfd.ShowDialog() == DialogResult.OK)
            {
                // Every report type other than 3360 exports the XML grid, which is also where the
                // paid-but-unsent list is loaded.
                if (cbo_loai_bao_cao.Text.Contains("3360"))
                {
                    ExportToExcel_UsingEPPlus(dataGridView_bao_cao_3360, sfd.FileName);
                }
                else
                {
                    ExportToExcel_UsingEPPlus(dataGridView_bao_cao_xml, sfd.FileName);
                }
            }
        }

        private void ExportToExcel_UsingEPPlus(DataGridView dgv, string filePath)
        {

            using (ExcelPackage pkg = new ExcelPackage())
            {
                var sheet = pkg.Workbook.Worksheets.Add("Sheet1");

                // Header
                for (int c = 0; c < dgv.Columns.Count; c++)
                {
                    sheet.Cells[1, c + 1].Value = dgv.Columns[c].HeaderText;
                    sheet.Cells[1, c + 1].Style.Font.Bold = true;
                    sheet.Cells[1, c + 1].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
                }

                // Data
                for (int r = 0; r < dgv.Rows.Count; r++)
                {
                    for (int c = 0; c < dgv.Columns.Count; c++)
                    {
                        var value = dgv[c, r].Value;
                        if (value == null) continue;

                        // Columns 30 to 32 of the 3360 layout are T_KHAM, T_GIUONG and T_VCHUYEN.
                        // Text that does not parse becomes 0, so these columns are always numeric.
                        if (c + 1 >= 30 && c + 1 <= 32) // Cột 30-32 là số
                        {
                            double numberValue;
                            if (double.TryParse(value.ToString(), out numberValue))
                            {
                                sheet.Cells[r + 2, c + 1].Value = numberValue;
                            }
                            else
                            {
                                sheet.Cells[r + 2, c + 1].Value = 0;
                            }
                        }
                        else
                        {
                            // Any other text that parses as a number is stored as a number, except codes
                            // with a leading zero (MA_CSKCB 01001, MA_KHOA 01), which stay text. Other
                            // text keeps its line breaks as single LF characters.
                            double numberValue;
                            string text = value.ToString();
                            if (double.TryParse(text, out numberValue) && !(text.Length > 1 && text[0] == '0' && text[1] != '.'))
                                sheet.Cells[r + 2, c + 1].Value = numberValue;
                            else
                                sheet.Cells[r + 2, c + 1].Value = value.ToString().Replace("\r\n", "\n");
                        }
                        sheet.Cells[r + 2, c + 1].Style.WrapText = true;
                    }
                }
                //Sửa sang định dạng tiền
                for (int colNum = 20; colNum <= 35; colNum++)
                {
                    // Positions 20 to 35 follow the 3360 column order, from T_TONGCHI to
                    // T_NGOAIDS. The same positions are formatted when the XML grid is exported.
                    sheet.Column(colNum).Style.Numberformat.Format = "#,##0.00";
                }
                //Định dạng bình thường
                sheet.Column(15).Style.Numberformat.Format = "0";
                // Positions 15 and 16 are NGAY_VAO and NGAY_RA in the 3360 order. The "0" format
                // shows a value such as 202103091530 as a whole number.
                sheet.Column(16).Style.Numberformat.Format = "0";

                // Auto-fit width
                for (int c = 0; c < dgv.Columns.Count; c++)
                {
                    double maxLength = 0;
                    for (int r = 0; r < dgv.Rows.Count; r++)
                    {
                        if (dgv[c, r].Value != null)
                        {
                            string cellText = dgv[c, r].Value.ToString();
                            // For positions 19 to 25, a value that parses is measured by its
                            // number text, so "1500.00" counts as 4 characters.
                            if (c + 1 >= 19 && c + 1 <= 25)
                            {
                                double numberValue;
                                if (double.TryParse(cellText, out numberValue))
                                {
                                    string formatted = numberValue.ToString();
                                    if (formatted.Length > maxLength) maxLength = formatted.Length;
                                }
                            }
                            else
                            {
                                if (cellText.Length > maxLength) maxLength = cellText.Length;
                            }
                        }
                    }
                    // The width is (longest + 2) × 1.2, capped at 80. A 10-character longest value
                    // gives 14.4, and an empty column gives 2.4.
                    double width = maxLength + 2;
                    width = width * 1.2;

                    if (width > 80) width = 80;
                    sheet.Column(c + 1).Width = width;
                }

                FileInfo excelFile = new FileInfo(filePath);
                pkg.SaveAs(excelFile);
            }

            DialogResult result = MessageBox.Show(
               "Xuất Excel thành công!\nBạn có muốn mở file vừa tạo không?",
               "Thông báo",
               MessageBoxButtons.YesNo,
               MessageBoxIcon.Question
           );

            if (result == DialogResult.Yes)
            {
                // Shell execution opens the file with the application registered for .xlsx.
                Process.Start(new ProcessStartInfo(filePath) { UseShellExecute = true });
            }
        }

        /// <summary>
        /// Releases a COM wrapper and then forces a garbage collection whether or not the release
        /// succeeded. A failure is shown in a message box.
        /// </summary>
        private void ReleaseObject(object obj)
        {
            try
            {
                Marshal.ReleaseComObject(obj);
                obj = null;
            }
            catch (Exception ex)
            {
                obj = null;
                MessageBox.Show("Exception Occured while releasing object " + ex.ToString());
            }
            finally
            {
                GC.Collect();
            }
        }

        /// <summary>
        /// Rebuilds the date-field list for the new report type. The 3360 list has no default
        /// selection, so its query has no date filter until a field is picked. The third report
        /// type leaves the list empty and shows the XML grid, which it loads.
        /// </summary>
        private void cbo_loai_bao_cao_SelectedIndexChanged(object sender, EventArgs e)
        {
            cbo_ngay_xem.Text = "";
            cbo_ngay_xem.Items.Clear();
            if (cbo_loai_bao_cao.Text == "Báo cáo 3360")
            {
                label1.Text = "Từ ngày";
                dateTimePicker_den_ngay.Visible = true;
                cbo_ngay_xem.Items.Add("Ngày thanh toán");
                cbo_ngay_xem.Items.Add("Ngày ra viện");
                cbo_ngay_xem.Items.Add("Ngày vào viện");
                dataGridView_bao_cao_3360.Visible = true;
                dataGridView_bao_cao_xml.Visible = false;

            }
            if (cbo_loai_bao_cao.Text == "HS đã thanh toán chưa gửi")
            {
                dataGridView_bao_cao_3360.Visible = false;
                dataGridView_bao_cao_xml.Visible = true;
            }
            if (cbo_loai_bao_cao.Text == "Báo cáo đẩy XML")
            {
                cbo_ngay_xem.Items.Add("Ngày tạo");
                cbo_ngay_xem.Items.Add("Ngày gửi");
                cbo_ngay_xem.Text = "Ngày tạo";
                dataGridView_bao_cao_3360.Visible = false;
                dataGridView_bao_cao_xml.Visible = true;
            }
        }
    }
}
