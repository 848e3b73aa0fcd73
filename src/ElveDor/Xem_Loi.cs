/*
 * Loads failed-check rows from DS_HS_LOI into the grid through a query built from the filter
 * controls, and lets the user mark one error as ignored or clear XML_LIST.NGAY_KIEM_TRA so records
 * are checked again. Xem_Loi_Load reads the connection string once into a shared field, and every
 * database handler relies on that having happened. A grid click copies the row's MA_LK and LOAI_HS
 * into txt_makcb_bo_loi and lbl_loai_hs, which the ignore button and F9 then use as parameters
 * before they refresh the grid through btn_nap_log.PerformClick. The copy button writes a quoted
 * list of record keys into the rich text box, and ThemThamSoDanhSach later parses that list into
 * parameters for the bulk recheck update.
 */
using OfficeOpenXml;
using OfficeOpenXml.Style;
using System;
using System.Data;
using System.IO;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Globalization;
using ObsaVio;

namespace ElveDor
{
    public partial class Xem_Loi : Form
    {
        /// <summary>
        /// Stays empty until Xem_Loi_Load fills it from HamDungChung.GetConnectionString, and every
        /// query handler reads it.
        /// </summary>
        private string connectionString = "";
        public Xem_Loi()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Builds the filter step by step, with each active control adding one AND clause to a base
        /// query that already skips rows whose LOI is empty. In month mode NGAY_RV is matched with
        /// LIKE on "year-month", so year 2024 and month 03 give '%2024-03%'.
        /// </summary>
        private void btn_nap_log_Click(object sender, EventArgs e)
        {
            SqlConnection conn = new SqlConnection(connectionString);
            SqlCommand cmdLoad = new SqlCommand();
            string sql = "SELECT * FROM DS_HS_LOI WHERE loi <>'' ";
            if (cbo_dang_xem.Text == "Xem theo tháng")
            {
                sql = sql + " AND NGAY_RV like @thang";
                cmdLoad.Parameters.AddWithValue("@thang", "%" + cbo_nam_thanh_toan.Text + "-" + cbo_thang_xem.Text + "%");
            }

            if (cbo_dang_xem.Text == "Xem theo ngày")
            {
                // The picker's date as yyyy-MM-dd, so 05/03/2024 becomes 2024-03-05 and bounds the
                // day from 00:00 to 23:59, whatever layout the short date has on this machine.
                string ngay = dateTimePicker_ngay_log.Value.ToString("yyyy-MM-dd");
                sql = sql + " AND NGAY_RV > '" + ngay + " 00:00' AND NGAY_RV < '" + ngay + " 23:59'";
            }

            if (cbo_ten_khoa_xem.Text != "")
            {
                sql = sql + " AND khoa = @khoa";
                // The value comes from lbl_ten_khoa, which holds the name part that
                // cbo_ten_khoa_xem_SelectedIndexChanged splits off, not the full "ten (ma)" text
                // of the combo.
                cmdLoad.Parameters.AddWithValue("@khoa", lbl_ten_khoa.Text);
            }

            // "Chưa sửa" keeps rows never ignored whose SO_LOI is neither empty nor '0'. "Hồ sơ
            // lỗi" applies the same SO_LOI test without looking at ngay_bo_loi, and "Tất cả" adds
            // no clause at all.
            if (cbo_loai_loi.Text == "Chưa sửa")
            {
                sql += " AND ngay_bo_loi IS NULL AND SO_LOI <>'' AND SO_LOI <>'0'";
            }

            if (cbo_loai_loi.Text == "Đã bỏ qua")
            {
                sql += " AND ngay_bo_loi IS NOT NULL";
            }

            if (cbo_loai_loi.Text == "Hồ sơ lỗi")
            {
                sql += " AND SO_LOI <>'0'  AND SO_LOI <>''";
            }

            // This clause is always added, so an empty type box gives '%%' and matches every row
            // that already passed the filters above.
            sql = sql + " AND LOI like @loai_hs";
            cmdLoad.Parameters.AddWithValue("@loai_hs", "%" + cbo_loai_hs.Text + "%");

            try
            {
                // Holding Ctrl while loading first shows the finished SQL and, on OK, copies it to
                // the clipboard. The text holds parameter names such as @khoa rather than their
                // values, and the query still runs either way.
                if (Control.ModifierKeys == Keys.Control)
                {
                    var answer_popup = MessageBox.Show(sql, "Kẹt phím Ctrl E19", MessageBoxButtons.OKCancel);
                    if (answer_popup == DialogResult.OK)
                    {
                        Clipboard.SetText(sql);
                    }
                }

                conn.Open();
                // ORDER BY is appended only here, after every filter, so all WHERE clauses come
                // before it.
                cmdLoad.CommandText = sql + " ORDER BY ngay";
                cmdLoad.Connection = conn;
                SqlDataAdapter adt = new SqlDataAdapter(cmdLoad);

                DataTable log_view = new DataTable();
                adt.Fill(log_view);
                // Designer columns pick their fields by DataPropertyName, and any other table
                // columns are added automatically, including LOAI_HS, which the cell click handler
                // reads by name.
                dataGridView_LOG.DataSource = log_view;
                conn.Close();

            }
            catch (Exception x)
            {
                MessageBox.Show("Lỗi: "+x.Message, "Lỗi thực thi E007", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                MessageBox.Show(sql);
            }
            label1.Text = dataGridView_LOG.RowCount.ToString();
            dataGridView_LOG.CurrentCell = dataGridView_LOG.Rows[0].Cells["LOg"];
        }

        private static string ThemThamSoDanhSach(SqlCommand cmd, string danhSach)
        {
            string[] ma = danhSach.Split(',');
            string[] ten = new string[ma.Length];
            for (int i = 0; i < ma.Length; i++)
            {
                ten[i] = "@ma" + i;
                cmd.Parameters.AddWithValue(ten[i], ma[i].Trim().Trim('\''));
            }
            return string.Join(",", ten);
        }

        /// <summary>
        /// Setting cbo_dang_xem to index 0 fires its SelectedIndexChanged, which shows the date
        /// picker and hides the month and year boxes. The error filter starts at "Hồ sơ lỗi".
        /// </summary>
        private void Xem_Loi_Load(object sender, EventArgs e)
        {
            ControlBox = false;
            Text = string.Empty;
            connectionString = HamDungChung.GetConnectionString();

            cbo_dang_xem.SelectedIndex = 0;
            cbo_loai_loi.SelectedIndex = 0;

            //load nút giữ alt

            ToolTip tt = new ToolTip();
            // The tooltip describes the Alt branch of Btn_bo_loi_Click.
            tt.SetToolTip(this.Btn_bo_loi, "Giữ Alt + Click để chạy kiểm tra lại hồ sơ");
        }

        /// <summary>
        /// RowCount counts the grid's new-row placeholder, so rowCount is the number of data rows,
        /// and the loop walks them from last to first. For three data rows A, B and C, RowCount is
        /// 4, rowCount is 3, and the loop gives "C;B;A". The list is built only when rowCount is
        /// above 1, so a single data row leaves it empty.
        /// </summary>
        private void btn_copy_ds_Click(object sender, EventArgs e)
        {
            DataGridView dataGridView;
            dataGridView = dataGridView_LOG;

            string danh_sach = "";
            int rowCount = dataGridView.RowCount- 1;

            if (rowCount > 1)
            {
                for (int i = rowCount-1; i >= 0; i--)
                {
                    if (danh_sach == "")
                    {
                        danh_sach = "" + dataGridView.Rows[i].Cells["makcb_log"].Value.ToString() + "";
                    }
                    else
                    {
                        danh_sach = danh_sach + ";" + dataGridView.Rows[i].Cells["makcb_log"].Value.ToString() + "";
                    }
                }

                try
                {
                    var answer = MessageBox.Show("Đã copy danh sách " + rowCount.ToString() + " bệnh nhân. Bạn hãy Paste vào HIS và xuất lại", "THÔNG BÁO", MessageBoxButtons.OKCancel);
                    if (answer == DialogResult.OK)
                    {
                       
                            Clipboard.SetText(danh_sach);


                    }
                }
                catch (Exception ex) { MessageBox.Show(ex.Message, "Lỗi"); }
            }


            // The semicolon list becomes quoted comma text, so C;B;A turns into 'C','B','A'.
            // ThemThamSoDanhSach parses this form, and lbl_chay_lai_Click reads it back from the
            // box.
            richTextBox_log.Text = "'" + danh_sach.Replace(";", "','")+"'";


            //đánh dấu chạy lại
            if (chk_chay_lai.Checked == true)
            {
                // Runs only when chk_chay_lai is ticked and the user confirms. It clears
                // NGAY_KIEM_TRA for the listed CHECKOUT records in xml_list so they are checked
                // again.
                var answer2 = MessageBox.Show("Bạn có muốn chạy kiểm tra lại danh sách không", "THÔNG BÁO", MessageBoxButtons.OKCancel);
                if (answer2 == DialogResult.OK)
                {
                    SqlConnection conn2 = new SqlConnection(connectionString);
                    conn2.Open();
                    try
                    {
                        SqlCommand cmd2 = new SqlCommand("", conn2);
                        cmd2.CommandText = "UPDATE xml_list set ngay_kiem_tra = null WHERE ma_lk in (" + ThemThamSoDanhSach(cmd2, richTextBox_log.Text) + ") AND loai_hs = 'CHECKOUT'";
                        cmd2.ExecuteNonQuery();
                    }
                    catch (Exception ex) { MessageBox.Show(ex.Message, "LỖI"); }

                    conn2.Close();
                }
            }



        }

        /// <summary>
        /// Shows the row's full LOI text and fills the two controls that the ignore actions use as
        /// parameters. A header click gives RowIndex -1, and a null cell makes ToString throw; the
        /// empty catch then leaves whatever was set before the failing line.
        /// </summary>
        private void dataGridView_log_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            richTextBox_log.Text = "";
            try
            {
                DataGridViewRow row = dataGridView_LOG.Rows[e.RowIndex];
                richTextBox_log.Text = row.Cells["log"].Value.ToString();
                txt_makcb_bo_loi.Text = row.Cells["makcb_log"].Value.ToString();
                lbl_loai_hs.Text = dataGridView_LOG.Rows[e.RowIndex].Cells["LOAI_HS"].Value.ToString();

            }
            catch { }
        }

        /// <summary>
        /// Month mode names the file after the month alone, as in "Lỗi hồ sơ 03.xlsx". Day mode
        /// parses the picker text under the current culture and formats it as dd.MM.yyyy.
        /// </summary>
        private void btn_excel_log_Click(object sender, EventArgs e)
        {
            DataGridView dataGridView;
            dataGridView = dataGridView_LOG;
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = "Excel files (*.xlsx)|*.xlsx";
            if (cbo_dang_xem.Text.Contains("tháng"))
            {
                saveFileDialog.FileName = "Lỗi hồ sơ "+ cbo_thang_xem.Text+".xlsx";
            }
            else
            {
                saveFileDialog.FileName = "Lỗi hồ sơ ngày " + DateTime.Parse(dateTimePicker_ngay_log.Text).ToString("dd.MM.yyyy") + ".xlsx";
            }

            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                ExportToExcel_UsingEPPlus(dataGridView_LOG, saveFileDialog.FileName);
            }
        }

        /// <summary>
        /// Writes header texts in row 1 and grid values from row 2 down, adding one to each index
        /// because EPPlus cells start at 1. Null cells, including those of the placeholder row,
        /// stay blank. CRLF becomes LF and wrapping is turned on, so error text with several lines
        /// stays in one cell.
        /// </summary>
        private void ExportToExcel_UsingEPPlus(DataGridView dgv, string filePath)
        {

            using (ExcelPackage excelPackage = new ExcelPackage())
            {
                ExcelWorksheet worksheet = excelPackage.Workbook.Worksheets.Add("Sheet1");

                // Header
                for (int col = 0; col < dgv.Columns.Count; col++)
                {
                    worksheet.Cells[1, col + 1].Value = dgv.Columns[col].HeaderText;
                    worksheet.Cells[1, col + 1].Style.Font.Bold = true;
                }

                // Data
                for (int row = 0; row < dgv.Rows.Count; row++)
                {
                    for (int col = 0; col < dgv.Columns.Count; col++)
                    {
                        // Lấy giá trị ô một cách an toàn
                        if (dgv[col, row].Value != null)
                        {
                            string cellValue = dgv[col, row].Value.ToString();

                            // Thay xuống dòng thành xuống dòng Excel
                            cellValue = cellValue.Replace("\r\n", "\n");

                            // Ghi giá trị vào ô Excel
                            worksheet.Cells[row + 2, col + 1].Value = cellValue;

                            // Bật WrapText để hiển thị xuống dòng
                            worksheet.Cells[row + 2, col + 1].Style.WrapText = true;
                        }
                    }
                }

                // Column widths
                worksheet.Column(1).Width = 15;
                // Widths are set by sheet position, not by grid column name.
                worksheet.Column(2).Width = 150;
                worksheet.Column(3).Width = 20;
                worksheet.Column(4).Width = 20;
                worksheet.Column(5).Width = 20;
                worksheet.Column(6).Width = 20;
                worksheet.Column(7).Width = 20;

                // Save Excel file
                FileInfo excelFile = new FileInfo(filePath);
                excelPackage.SaveAs(excelFile);
            }

            MessageBox.Show("Xuất Excel thành công!", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Normally stamps ngay_bo_loi with the current time on the row matching the selected MA_LK
        /// and LOAI_HS, which removes it from the "Chưa sửa" view. Holding only Alt switches the
        /// update to clearing NGAY_KIEM_TRA in XML_LIST; because the test is an exact match, Alt
        /// together with Ctrl or Shift takes the normal path. On success the grid reloads with the
        /// current filters.
        /// </summary>
        private void Btn_bo_loi_Click(object sender, EventArgs e)
        {
            DateTime now = DateTime.Now;
            // Kết nối cơ sở dữ liệu

            SqlConnection conn = new SqlConnection(connectionString);
            string sql = "UPDATE DS_HS_LOI set ngay_bo_loi = '" + now.ToString("yyyy-MM-dd HH:mm:ss.000") + "' WHERE MA_LK = @ma_lk AND LOAI_HS = @loai_hs";
            if (Control.ModifierKeys == Keys.Alt)
            {
                sql = "UPDATE XML_LIST set NGAY_KIEM_TRA = NULL WHERE MA_LK = @ma_lk AND LOAI_HS = @loai_hs";
            }
            
            conn.Open();
            try
            {
                SqlCommand cmd = new SqlCommand(sql, conn);
                cmd.Parameters.AddWithValue("@ma_lk", txt_makcb_bo_loi.Text);
                cmd.Parameters.AddWithValue("@loai_hs", lbl_loai_hs.Text);
                cmd.ExecuteNonQuery();
                btn_nap_log.PerformClick();
            }
            catch (Exception x)
            {
                MessageBox.Show(x.Message, "Mã lỗi E4061403");
            }
            conn.Close();
        }


        /// <summary>
        /// Runs the bulk recheck update on whatever the rich text box holds, normally the quoted
        /// list the copy button wrote there. Unlike the copy path, it asks for no confirmation.
        /// </summary>
        private void lbl_chay_lai_Click(object sender, EventArgs e)
        {


            SqlConnection conn = new SqlConnection(connectionString);

            try
            {
                conn.Open();

                SqlCommand cmd = new SqlCommand("", conn);
                cmd.CommandText = "UPDATE XML_LIST SET NGAY_KIEM_TRA = NULL WHERE MA_LK IN (" + ThemThamSoDanhSach(cmd, richTextBox_log.Text) + ") AND LOAI_HS = 'CHECKOUT'";
                cmd.ExecuteNonQuery();
                conn.Close();

            }
            catch (Exception error)
            {
                MessageBox.Show(error.Message, "Mã lỗi E4061403");
            }



        }

        /// <summary>
        /// Opens Sua_HS_HIS modally, so this window waits until that form closes.
        /// </summary>
        private void lbl_sua_HS_Click(object sender, EventArgs e)
        {
            Sua_HS_HIS form = new Sua_HS_HIS();
            form.ShowDialog();
        }

        /// <summary>
        /// The date picker and the month and year boxes share one spot, so only one set is shown at
        /// a time. Month mode preloads the current year and month in yyyy and MM form.
        /// </summary>
        private void cbo_dang_xem_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cbo_dang_xem.Text == "Xem theo ngày")
            {
                label77.Text = "Ngày thanh toán";
                dateTimePicker_ngay_log.Visible = true;
                cbo_thang_xem.Visible = false;
                cbo_nam_thanh_toan.Visible = false;
            }

            if (cbo_dang_xem.Text == "Xem theo tháng")
            {
                label77.Text = "Tháng thanh toán";
                dateTimePicker_ngay_log.Visible = false;
                cbo_thang_xem.Visible = true;
                cbo_nam_thanh_toan.Visible = true;
                cbo_nam_thanh_toan.Text = DateTime.Now.ToString("yyyy");
                cbo_thang_xem.Text = DateTime.Now.ToString("MM");
            }
        }

        /// <summary>
        /// Reloads the list every time it opens, keeping only DM_KHOA_AX rows whose ten appears as
        /// a khoa in DS_HS_LOI, each shown as "ten (ma)". Text and items are cleared first, so any
        /// earlier choice is dropped.
        /// </summary>
        private void cbo_ten_khoa_xem_DropDown(object sender, EventArgs e)
        {

            SqlConnection myConnection = new SqlConnection(connectionString);
                myConnection.Open();

                SqlCommand cmd = new SqlCommand("SELECT * FROM DM_KHOA_AX WHERE ten in (SELECT khoa FROM DS_HS_LOI)", myConnection);

                SqlDataAdapter da = new SqlDataAdapter(cmd);
                DataTable dt = new DataTable();
                da.Fill(dt);
                cbo_ten_khoa_xem.Text="";
                cbo_ten_khoa_xem.Items.Clear();
                {
                    foreach (DataRow row in dt.Rows)
                    {
                        cbo_ten_khoa_xem.Items.Add(row["ten"].ToString() + " (" + row["ma"].ToString() + ")");
                    }
                }
                myConnection.Close();

        }

        /// <summary>
        /// Splits the choice at "(". For "Noi (K01)", lbl_ten_khoa gets "Noi " and lbl_mahis gets
        /// "K01". A text without "(", such as the empty text the dropdown leaves, empties lbl_mahis.
        /// </summary>
        private void cbo_ten_khoa_xem_SelectedIndexChanged(object sender, EventArgs e)
        {

            string[] oSplit = cbo_ten_khoa_xem.Text.Split('(');
            lbl_ten_khoa.Text=oSplit[0].Replace(")","");
            lbl_mahis.Text=oSplit.Length > 1 ? oSplit[1].Replace(")","") : "";

        }

        /// <summary>
        /// After each key release, shows the current cell's value and takes its first 10 characters
        /// (all of a shorter text) as the record key, which assumes that cell starts with an MA_LK.
        /// lbl_loai_hs is not updated here.
        /// </summary>
        private void dataGridView_LOG_KeyUp(object sender, KeyEventArgs e)
        {
            if (dataGridView_LOG.CurrentCell != null)
            {
                richTextBox_log.Text = dataGridView_LOG.CurrentCell.Value?.ToString() ?? "";
                txt_makcb_bo_loi.Text = richTextBox_log.Text.Substring(0, Math.Min(10, richTextBox_log.Text.Length));
            }
        }

        /// <summary>
        /// F9 repeats Btn_bo_loi_Click, with the same Alt switch and the same reload afterwards.
        /// </summary>
        private void Xem_Loi_KeyDown(object sender, KeyEventArgs e)
        {

            if (e.KeyCode == Keys.F9)
            {
                // Kết nối cơ sở dữ liệu
                SqlConnection conn = new SqlConnection(connectionString);
                string sql = "UPDATE DS_HS_LOI set ngay_bo_loi = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.000") + "' WHERE MA_LK = @ma_lk AND LOAI_HS = @loai_hs";
                if (Control.ModifierKeys == Keys.Alt)
                {
                    sql = "UPDATE XML_LIST set NGAY_KIEM_TRA = NULL WHERE MA_LK = @ma_lk AND LOAI_HS = @loai_hs";
                }

                conn.Open();
                try
                {
                    SqlCommand cmd = new SqlCommand(sql, conn);
                    cmd.Parameters.AddWithValue("@ma_lk", txt_makcb_bo_loi.Text);
                    cmd.Parameters.AddWithValue("@loai_hs", lbl_loai_hs.Text);
                    cmd.ExecuteNonQuery();
                    btn_nap_log.PerformClick();
                }
                catch (Exception x)
                {
                    MessageBox.Show(x.Message, "Mã lỗi E4061403");
                }
                conn.Close();
            }
        }
    }
}
