/*
 * Shows health-insurance check-in records in one grid through two paths that build SQL from the
 * form's controls and bind the result. The first path reloads one day's list, either from
 * DS_THE_BHYT_CHECKIN or from XML_3360. The second path filters DS_THE_BHYT_CHECKIN by period and
 * error type. Both open a fresh connection from the connection string passed to the constructor.
 * The period selector's change handler only switches which date inputs are shown; the filter
 * button reads them later.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace ObsaVio
{
    public partial class Danh_Sach_Checkin_The_BHYT : Form
    {
        private string connectionString = "";

        /// <summary>
        /// The connection string is stored before the controls are built, and every query later
        /// opens its own connection from it.
        /// </summary>
        public Danh_Sach_Checkin_The_BHYT(string connect)
        {
            connectionString = connect;
            InitializeComponent();
        }

        private void Danh_Sach_Checkin_The_BHYT_Load(object sender, EventArgs e)
        {
            // The window keeps no title text and no control-box buttons.
            this.ControlBox = false;
            this.Text = String.Empty;
        }

        /// <summary>
        /// Public, so it can be called from outside the form as well as by the load button.
        /// </summary>
        public void nap_ds_checkin()
        {
            SqlConnection conn = new SqlConnection(connectionString);
            try
            {
                // The picker's text is reparsed and formatted as yyyyMMdd for a prefix match, so
                // 05/03/2025 becomes ngay_tt LIKE '20250305%'.
                string str = "SELECT ROW_NUMBER() OVER (order by mathe) AS STT,* FROM DS_THE_BHYT_CHECKIN WHERE ngay_tt LIKE '" + DateTime.Parse(dateTimePicker_ngay_checkin.Text).ToString("yyyyMMdd") + "%'";
                // This replaces the whole query and reads XML_3360 instead, aliasing its columns
                // to the names the grid columns bind to (mathe, hoten, namsinh, mandkbd, ngay_vv
                // and others). The nested stuff calls turn '202503051430' into '20250305 1430' and
                // then '20250305 14:30' before converting to datetime.
                if (chk_nap_3360.Checked == true)
                { str = "SELECT ROW_NUMBER() OVER (order by ma_the) AS STT,MA_LK makcb,convert(DATE, SUBSTRING(NGAY_TTOAN, 1, 8),103) AS ngay_tt,ma_the mathe,HO_TEN hoten,SUBSTRING(NGAY_SINH, 1, 4) AS namsinh,GIOI_TINH gioi,MA_DKBD mandkbd, convert(DATE, GT_THE_TU, 103) han_the_tu,convert(DATE, GT_THE_DEN,103) han_the_den,convert(datetime, stuff(stuff(ngay_vao, 9, 0, ' '), 12, 0, ':')) AS ngay_vv,convert(datetime, stuff(stuff(ngay_ra, 9, 0, ' '), 12, 0, ':')) AS ngay_rv FROM XML_3360 WHERE NGAY_TTOAN LIKE '" + DateTime.Parse(dateTimePicker_ngay_checkin.Text).ToString("yyyyMMdd") + "%'"; }
                // Appended to whichever of the two queries was chosen, so it must stay after the
                // branch above.
                if (chk_chua_checkin.Checked == true)
                { str = str + " AND ketqua IS NULL"; }
                // Holding Ctrl while loading offers to copy the final SQL text to the clipboard.
                if (Control.ModifierKeys == Keys.Control)
                {
                    if (MessageBox.Show("Kẹt phím Ctrl", "OK để copy E12", MessageBoxButtons.OKCancel) == DialogResult.OK)
                    { Clipboard.SetText(str); }
                }
                conn.Open();
                SqlDataAdapter qr_e12 = new SqlDataAdapter(str, conn);
                DataTable dt_e12 = new DataTable();
                qr_e12.Fill(dt_e12);
                dataGridView_Checkin.DataSource = dt_e12;
                conn.Close();

            }
            catch (Exception ex)
            {
                conn.Close();
                MessageBox.Show("\r\n Lỗi mã E004: " + ex.Message, "E49397");
            }
        }

        private void btn_nap_checkin_Click(object sender, EventArgs e)
        {
            nap_ds_checkin();
        }

        /// <summary>
        /// Builds one query from a fixed base plus fragments for the period, the error type and the
        /// record code. It then binds the result read-only to the grid.
        /// </summary>
        private void button_nap_loi_checkin_Click(object sender, EventArgs e)
        {
            // The trailing space lets the first date fragment start directly with AND.
            string chuoi_cau_lenh = "SELECT ROW_NUMBER() OVER (order by mathe) AS STT,* FROM DS_THE_BHYT_CHECKIN WHERE MA_LK <>'' ";
            string _ngay = DateTime.Parse(dateTimePicker_xem_checkin.Text).ToString("yyyyMMdd");
            if (cbo_dang_xem_checkin.Text == "Xem theo ngày")
            {
                if (cbo_ngay_theo.Text == "Ngày vào viện")
                {
                    chuoi_cau_lenh = chuoi_cau_lenh + "AND ngay_vv LIKE N'" + _ngay + "%'";
                }
                if (cbo_ngay_theo.Text == "Ngày ra viện")
                {
                    chuoi_cau_lenh = chuoi_cau_lenh + "AND ngay_rv LIKE N'" + _ngay + "%'";
                }
                if (cbo_ngay_theo.Text == "Ngày Checkin")
                {
                    // Check-in dates are matched as dd/MM/yyyy text rather than yyyyMMdd, so
                    // 05/03/2025 gives ngay_checkin LIKE N'%05/03/2025%'.
                    _ngay = DateTime.Parse(dateTimePicker_xem_checkin.Text).ToString("dd/MM/yyyy");
                    chuoi_cau_lenh = chuoi_cau_lenh + "AND ngay_checkin LIKE N'%" + _ngay + "%'";
                }
            }
            if (cbo_dang_xem_checkin.Text == "Xem theo tháng")
            {
                if (cbo_ngay_theo.Text == "Ngày vào viện")
                {
                    // With @nam 2025 and @thang 03, this matches ngay_vv beginning '202503'.
                    chuoi_cau_lenh = chuoi_cau_lenh + "AND ngay_vv LIKE @nam + @thang + N'%'";
                }
                if (cbo_ngay_theo.Text == "Ngày ra viện")
                {
                    chuoi_cau_lenh = chuoi_cau_lenh + "AND ngay_rv LIKE @nam + @thang + N'%'";
                }
                if (cbo_ngay_theo.Text == "Ngày Checkin")
                {
                    // The same month in the check-in text form becomes the pattern '%/03/2025%'.
                    chuoi_cau_lenh = chuoi_cau_lenh + "AND ngay_checkin LIKE N'%/' + @thang + N'/' + @nam + N'%'";
                }
            }
            if (cbo_dang_xem_checkin.Text == "Xem theo năm")
            {
                if (cbo_ngay_theo.Text == "Ngày vào viện")
                {
                    chuoi_cau_lenh = chuoi_cau_lenh + "AND ngay_vv LIKE @nam + N'%'";
                }
                if (cbo_ngay_theo.Text == "Ngày ra viện")
                {
                    chuoi_cau_lenh = chuoi_cau_lenh + "AND ngay_rv LIKE @nam + N'%'";
                }
                if (cbo_ngay_theo.Text == "Ngày Checkin")
                {
                    chuoi_cau_lenh = chuoi_cau_lenh + "AND ngay_checkin LIKE N'%/' + @nam + N' %'";
                }
            }
            // The error-type fragments are independent ifs. For "Tất cả", or any period text not
            // listed, no date fragment is added.
            if (cbo_dang_loi_checkin.Text == "Trùng liên viện")
            {
                chuoi_cau_lenh = chuoi_cau_lenh + " AND (trung <> '')";
            }
            if (cbo_dang_loi_checkin.Text == "Sai nơi KCB ban đầu")
            {
                chuoi_cau_lenh = chuoi_cau_lenh + " AND (sai_kcbbd <>'')";
            }
            if (cbo_dang_loi_checkin.Text == "Sai giới tính")
            {
                chuoi_cau_lenh = chuoi_cau_lenh + " AND (sai_gioi <>'')";
            }
            if (cbo_dang_loi_checkin.Text == "Sai họ tên")
            {
                chuoi_cau_lenh = chuoi_cau_lenh + " AND (sai_hoten <>'' )";
            }
            if (cbo_dang_loi_checkin.Text == "Sai hạn thẻ")
            {
                // A card-validity error is either a start-date flag or an end-date flag.
                chuoi_cau_lenh = chuoi_cau_lenh + " AND (sai_han_tu <>'' OR sai_han_den <>'')";
            }
            if (cbo_dang_loi_checkin.Text == "Hs Checkin có lỗi")
            {
                chuoi_cau_lenh = chuoi_cau_lenh + " AND (trung <> '' OR sai_hoten <>'' OR sai_kcbbd <>'' OR sai_gioi <>''  OR sai_han_tu <>'' OR sai_han_den <>'')";
            }
            // This tests ketqua = '', while the reload path's "not checked in" option tests IS
            // NULL.
            if (cbo_dang_loi_checkin.Text == "Hs chưa Checkin")
            {
                chuoi_cau_lenh = chuoi_cau_lenh + " AND ketqua = ''";
            }
            if (ma_kcb_checkin.Text != "")
            {
                chuoi_cau_lenh = chuoi_cau_lenh + "AND MA_LK = @ma_lk";
            }

            // textBox1 is hidden until "dev" is typed into the record-code box.
            textBox1.Text = chuoi_cau_lenh;
            SqlConnection conn = new SqlConnection(connectionString);
            if (chuoi_cau_lenh != "")
            {
                try
                {
                    conn.Open();
                    SqlCommand myAcceptCmd = new SqlCommand(chuoi_cau_lenh, conn);
                    // All three parameters are added every time, whatever fragments the text
                    // contains. An empty month in year mode therefore adds nothing to @nam +
                    // @thang.
                    myAcceptCmd.Parameters.AddWithValue("@nam", cbo_nam_xem.Text ?? "");
                    myAcceptCmd.Parameters.AddWithValue("@thang", cbo_thang_xem.Text ?? "");
                    myAcceptCmd.Parameters.AddWithValue("@ma_lk", ma_kcb_checkin.Text ?? "");
                    SqlDataAdapter myAcceptSda = new SqlDataAdapter(myAcceptCmd);
                    SqlCommandBuilder myAcceptCmdBdr = new SqlCommandBuilder(myAcceptSda);
                    DataSet ds = new DataSet();
                    // The result is filled into a table named "Stores" and bound directly to the
                    // grid.
                    myAcceptSda.Fill(ds, "Stores");
                    DataTable dt = ds.Tables["Stores"];
                    dataGridView_Checkin.DataSource = ds.Tables["Stores"];
                    conn.Close();
                    dataGridView_Checkin.ReadOnly = true;
                }
                catch (Exception xe)
                {
                    conn.Close();
                    MessageBox.Show("Lỗi: " + xe.Message, "Lỗi thực thi E001", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
        }

        /// <summary>
        /// Only shows, hides and presets the date inputs that the filter button reads.
        /// </summary>
        private void cbo_dang_xem_checkin_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cbo_dang_xem_checkin.Text.IndexOf("Xem theo ngày") != -1)
            {
                label_ngay.Visible = true;
                dateTimePicker_xem_checkin.Enabled = false;
                dateTimePicker_xem_checkin.Visible = true;
                cbo_nam_xem.Visible = false;
                cbo_thang_xem.Visible = false;
            }
            if (cbo_dang_xem_checkin.Text == "Xem theo tháng")
            {
                // Month mode presets the current year and month, for example "2025" and "03".
                cbo_nam_xem.Text = DateTime.Now.ToString("yyyy");
                cbo_thang_xem.Text = DateTime.Now.ToString("MM");
                label_ngay.Visible = true;
                label_ngay.Text = "Năm/tháng";
                dateTimePicker_xem_checkin.Visible = false;
                cbo_nam_xem.Visible = true;
                cbo_thang_xem.Visible = true;
                cbo_thang_xem.Enabled = true;
            }
            // The else pairs only with this year test. Day, month and "Tất cả" therefore all end
            // with the date picker enabled, including after the day branch disabled it.
            if (cbo_dang_xem_checkin.Text == "Xem theo năm")
            {
                cbo_nam_xem.Text = DateTime.Now.ToString("yyyy");
                cbo_thang_xem.Text = "";
                label_ngay.Visible = true;
                label_ngay.Text = "Năm";
                dateTimePicker_xem_checkin.Visible = false;
                cbo_nam_xem.Visible = true;
                cbo_thang_xem.Visible = true;
                cbo_thang_xem.Enabled = false;
            }
            else
            {
                dateTimePicker_xem_checkin.Enabled = true;
            }
        }

        private void btn_checkin_ds_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Typing exactly "dev" clears the box and reveals textBox1, which holds the last built SQL
        /// text.
        /// </summary>
        private void ma_kcb_checkin_TextChanged(object sender, EventArgs e)
        {
            if (ma_kcb_checkin.Text == "dev")
            {
                ma_kcb_checkin.Text = "";
                textBox1.Visible = true;
            }
        }
    }
}
