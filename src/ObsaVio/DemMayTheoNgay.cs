/*
 * A form that lists the machines in one month's result table and counts their results per day. The
 * load button reads the distinct ma_may values from PTTT_Da_Lam_{year}_{MM}. It rebuilds the grid
 * with a code column, one column per day of that month, and one row per machine. The count button
 * queries the same table grouped by machine and day, then writes the counts into those rows by
 * column name. Counting therefore relies on the load having run for the same month, because it
 * only fills existing rows and day columns.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Windows.Forms;
using ObsaVio;

namespace ObsaVio
{
    public class DemMayTheoNgay : Form
    {
        private DataGridView dataGridView_May_CLS;
        private ComboBox cboThang, cboNam;
        private Button btnNap, btnDem;
        private Label label4;
        private TextBox txt_server_130;
        private Label label5;
        private Label label6;
        private TextBox txt_username_130;
        private TextBox txt_password_130;
        private Label label7;
        private ComboBox cbo_phien_ban_his;
        private ComboBox cbo_data_130;
        private Label label42;
        private Label label23;
        private ComboBox cbo_data_his;
        private TextBox txt_server_his;
        private Label label29;
        private Label label19;
        private TextBox txt_username_his;
        private TextBox txt_password_his;
        private Label label17;
        private Label label1;
        /// <summary>
        /// Set once in the constructor; each button opens its own short-lived connection with it.
        /// </summary>
        private string connectionString_130 = "";
        private IContainer components = null;
        public DemMayTheoNgay()
        {
            InitializeComponent();
            connectionString_130 = HamDungChung.GetConnectionString();

            this.Load += DemMayTheoNgay_Load;
        }

        private void DemMayTheoNgay_Load(object sender, EventArgs e)
        {
            // Months are two-digit strings 01–12. Years run 2020–2030, since Range(2020, 11)
            // yields eleven values.
            cboThang.Items.AddRange(Enumerable.Range(1, 12).Select(x => x.ToString("00")).ToArray());
            cboNam.Items.AddRange(Enumerable.Range(2020, 11).Select(x => x.ToString()).ToArray());
            cboThang.SelectedIndex = DateTime.Now.Month - 1;
            cboNam.SelectedItem = DateTime.Now.Year.ToString();
        }

        private void btnNap_Click(object sender, EventArgs e)
        {
            if (cboThang.SelectedItem == null || cboNam.SelectedItem == null)
            {
                MessageBox.Show("Vui lòng chọn tháng và năm.");
                return;
            }

            int thang = int.Parse(cboThang.SelectedItem.ToString());
            int nam = int.Parse(cboNam.SelectedItem.ToString());
            // The number of days sets the day columns. For example, February 2024 gives 29.
            int soNgay = DateTime.DaysInMonth(nam, thang);
            // Month 3 of 2025 gives PTTT_Da_Lam_2025_03.
            string tenBang = $"PTTT_Da_Lam_{nam}_{thang:00}";

            List<string> dsMay = new List<string>();
            try
            {
                using (SqlConnection conn = new SqlConnection(connectionString_130))
                {
                    conn.Open();

                    // A month with no such table raises an exception here. The catch below shows
                    // it with the table name and leaves the grid unchanged.
                    string sql = $"SELECT DISTINCT ma_may FROM {tenBang}";
                    SqlCommand cmd = new SqlCommand(sql, conn);

                    SqlDataReader reader = cmd.ExecuteReader();
                    while (reader.Read())
                        dsMay.Add(reader.GetString(0));
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Không thể truy vấn bảng " + tenBang + ": " + ex.Message, "Lỗi", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // Columns are rebuilt on every load, so moving from a 31-day to a 30-day month drops
            // day31.
            dataGridView_May_CLS.Columns.Clear();
            dataGridView_May_CLS.Columns.Add("ma_may", "Mã Máy");
            dataGridView_May_CLS.Columns["ma_may"].Width = 100;

            for (int ngay = 1; ngay <= soNgay; ngay++)
            {
                // The count pass looks up cells by these day1..dayN names.
                string colName = $"day{ngay}";
                var col = new DataGridViewTextBoxColumn()
                {
                    Name = colName,
                    HeaderText = ngay.ToString(),
                    Width = 30,
                    SortMode = DataGridViewColumnSortMode.NotSortable
                };
                dataGridView_May_CLS.Columns.Add(col);
            }

            // One row per machine, in the order the reader returned them. The query has no ORDER
            // BY.
            dataGridView_May_CLS.Rows.Clear();
            foreach (string maMay in dsMay)
            {
                dataGridView_May_CLS.Rows.Add(maMay);
            }
        }

        private void btnDem_Click(object sender, EventArgs e)
        {
            if (cboThang.SelectedItem == null || cboNam.SelectedItem == null)
            {
                MessageBox.Show("Vui lòng chọn tháng và năm.");
                return;
            }

            int thang = int.Parse(cboThang.SelectedItem.ToString());
            int nam = int.Parse(cboNam.SelectedItem.ToString());
            int soNgay = DateTime.DaysInMonth(nam, thang);
            string tenBang = $"PTTT_Da_Lam_{nam}_{thang:00}";

            Dictionary<string, int[]> dict = new Dictionary<string, int[]>();

            try
            {
                using (SqlConnection conn = new SqlConnection(connectionString_130))
                {
                    conn.Open();

                    // The first eight characters of Ngay_kq are parsed with style 112 (yyyymmdd),
                    // and DAY takes the day number. For example, '20250307…' gives 7. A prefix
                    // that does not parse fails the whole query, which lands in the catch.
                    string sql = $@"
                        SELECT ma_may, 
                               DAY(CONVERT(datetime, LEFT(Ngay_kq, 8), 112)) AS ngay,
                               COUNT(*) AS so_lan
                        FROM {tenBang}
                        GROUP BY ma_may, DAY(CONVERT(datetime, LEFT(Ngay_kq, 8), 112))";

                    SqlCommand cmd = new SqlCommand(sql, conn);

                    SqlDataReader reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        string may = reader.GetString(0);
                        int ngay = reader.GetInt32(1);
                        int soLan = reader.GetInt32(2);

                        // Each array has soNgay + 1 slots so the day number is the index, leaving
                        // index 0 unused. For example, a 30-day month gives length 31.
                        if (!dict.ContainsKey(may)) dict[may] = new int[soNgay + 1];
                        dict[may][ngay] = soLan;
                    }
                }
            }
            catch (Exception ex)
            {
                // On failure nothing is written, so the grid keeps whatever it showed before.
                MessageBox.Show("Lỗi khi đọc dữ liệu bảng " + tenBang + ": " + ex.Message, "Lỗi", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            foreach (DataGridViewRow row in dataGridView_May_CLS.Rows)
            {
                // Skips the grid's placeholder row for new entries and rows with a blank machine
                // code.
                if (row.IsNewRow) continue;

                string maMayCell = row.Cells["ma_may"].Value?.ToString();
                if (string.IsNullOrWhiteSpace(maMayCell))
                {
                    continue;
                }

                string maMay = maMayCell;
                for (int ngay = 1; ngay <= soNgay; ngay++)
                {
                    if (!dataGridView_May_CLS.Columns.Contains($"day{ngay}")) continue;
                    // Days with no results, and machines absent from the query, show an empty cell
                    // instead of 0. Counts for machines not in the grid are never shown.
                    if (dict.ContainsKey(maMay) && dict[maMay][ngay] > 0)
                        row.Cells[$"day{ngay}"].Value = dict[maMay][ngay];
                    else
                        row.Cells[$"day{ngay}"].Value = "";
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the form. The grid is anchored on all sides below the top row of controls. The
        /// server, credential and database controls are created hidden. Both buttons are wired to
        /// their handlers here.
        /// </summary>
        private void InitializeComponent()
        {
            this.dataGridView_May_CLS = new System.Windows.Forms.DataGridView();
            this.cboThang = new System.Windows.Forms.ComboBox();
            this.cboNam = new System.Windows.Forms.ComboBox();
            this.btnNap = new System.Windows.Forms.Button();
            this.btnDem = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.txt_server_130 = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.txt_username_130 = new System.Windows.Forms.TextBox();
            this.txt_password_130 = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.cbo_phien_ban_his = new System.Windows.Forms.ComboBox();
            this.cbo_data_130 = new System.Windows.Forms.ComboBox();
            this.label42 = new System.Windows.Forms.Label();
            this.label23 = new System.Windows.Forms.Label();
            this.cbo_data_his = new System.Windows.Forms.ComboBox();
            this.txt_server_his = new System.Windows.Forms.TextBox();
            this.label29 = new System.Windows.Forms.Label();
            this.label19 = new System.Windows.Forms.Label();
            this.txt_username_his = new System.Windows.Forms.TextBox();
            this.txt_password_his = new System.Windows.Forms.TextBox();
            this.label17 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_May_CLS)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridView_May_CLS
            // 
            this.dataGridView_May_CLS.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridView_May_CLS.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView_May_CLS.Location = new System.Drawing.Point(1, 49);
            this.dataGridView_May_CLS.Name = "dataGridView_May_CLS";
            this.dataGridView_May_CLS.Size = new System.Drawing.Size(799, 402);
            this.dataGridView_May_CLS.TabIndex = 0;
            // 
            // cboThang
            // 
            this.cboThang.FormattingEnabled = true;
            this.cboThang.Location = new System.Drawing.Point(63, 22);
            this.cboThang.Name = "cboThang";
            this.cboThang.Size = new System.Drawing.Size(121, 21);
            this.cboThang.TabIndex = 1;
            // 
            // cboNam
            // 
            this.cboNam.FormattingEnabled = true;
            this.cboNam.Location = new System.Drawing.Point(181, 22);
            this.cboNam.Name = "cboNam";
            this.cboNam.Size = new System.Drawing.Size(121, 21);
            this.cboNam.TabIndex = 1;
            // 
            // btnNap
            // 
            this.btnNap.Location = new System.Drawing.Point(309, 20);
            this.btnNap.Name = "btnNap";
            this.btnNap.Size = new System.Drawing.Size(75, 23);
            this.btnNap.TabIndex = 2;
            this.btnNap.Text = "Nạp";
            this.btnNap.UseVisualStyleBackColor = true;
            this.btnNap.Click += new System.EventHandler(this.btnNap_Click);
            // 
            // btnDem
            // 
            this.btnDem.Location = new System.Drawing.Point(390, 20);
            this.btnDem.Name = "btnDem";
            this.btnDem.Size = new System.Drawing.Size(75, 23);
            this.btnDem.TabIndex = 2;
            this.btnDem.Text = "Đếm";
            this.btnDem.UseVisualStyleBackColor = true;
            this.btnDem.Click += new System.EventHandler(this.btnDem_Click);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(367, 404);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(81, 13);
            this.label4.TabIndex = 194;
            this.label4.Text = "Tên dữ liệu 130";
            this.label4.Visible = false;
            // 
            // txt_server_130
            // 
            this.txt_server_130.Location = new System.Drawing.Point(10, 418);
            this.txt_server_130.Name = "txt_server_130";
            this.txt_server_130.Size = new System.Drawing.Size(150, 20);
            this.txt_server_130.TabIndex = 188;
            this.txt_server_130.Visible = false;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(172, 402);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(55, 13);
            this.label5.TabIndex = 192;
            this.label5.Text = "Username";
            this.label5.Visible = false;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(251, 402);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(53, 13);
            this.label6.TabIndex = 191;
            this.label6.Text = "Password";
            this.label6.Visible = false;
            // 
            // txt_username_130
            // 
            this.txt_username_130.Location = new System.Drawing.Point(175, 418);
            this.txt_username_130.Name = "txt_username_130";
            this.txt_username_130.Size = new System.Drawing.Size(68, 20);
            this.txt_username_130.TabIndex = 189;
            this.txt_username_130.Visible = false;
            // 
            // txt_password_130
            // 
            this.txt_password_130.Location = new System.Drawing.Point(254, 418);
            this.txt_password_130.Name = "txt_password_130";
            this.txt_password_130.PasswordChar = '*';
            this.txt_password_130.Size = new System.Drawing.Size(106, 20);
            this.txt_password_130.TabIndex = 190;
            this.txt_password_130.Visible = false;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(7, 402);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(69, 13);
            this.label7.TabIndex = 193;
            this.label7.Text = "Máy chủ 130";
            this.label7.Visible = false;
            // 
            // cbo_phien_ban_his
            // 
            this.cbo_phien_ban_his.FormattingEnabled = true;
            this.cbo_phien_ban_his.Items.AddRange(new object[] {
            "3.0",
            "6.0",
            "Khác"});
            this.cbo_phien_ban_his.Location = new System.Drawing.Point(553, 379);
            this.cbo_phien_ban_his.Name = "cbo_phien_ban_his";
            this.cbo_phien_ban_his.Size = new System.Drawing.Size(56, 21);
            this.cbo_phien_ban_his.TabIndex = 187;
            this.cbo_phien_ban_his.Visible = false;
            // 
            // cbo_data_130
            // 
            this.cbo_data_130.FormattingEnabled = true;
            this.cbo_data_130.Location = new System.Drawing.Point(370, 418);
            this.cbo_data_130.Name = "cbo_data_130";
            this.cbo_data_130.Size = new System.Drawing.Size(170, 21);
            this.cbo_data_130.TabIndex = 186;
            this.cbo_data_130.Visible = false;
            // 
            // label42
            // 
            this.label42.AutoSize = true;
            this.label42.Location = new System.Drawing.Point(550, 363);
            this.label42.Name = "label42";
            this.label42.Size = new System.Drawing.Size(25, 13);
            this.label42.TabIndex = 185;
            this.label42.Text = "HIS";
            this.label42.Visible = false;
            // 
            // label23
            // 
            this.label23.AutoSize = true;
            this.label23.Location = new System.Drawing.Point(367, 363);
            this.label23.Name = "label23";
            this.label23.Size = new System.Drawing.Size(81, 13);
            this.label23.TabIndex = 184;
            this.label23.Text = "Tên dữ liệu HIS";
            this.label23.Visible = false;
            // 
            // cbo_data_his
            // 
            this.cbo_data_his.FormattingEnabled = true;
            this.cbo_data_his.Location = new System.Drawing.Point(370, 379);
            this.cbo_data_his.Name = "cbo_data_his";
            this.cbo_data_his.Size = new System.Drawing.Size(170, 21);
            this.cbo_data_his.TabIndex = 177;
            this.cbo_data_his.Visible = false;
            // 
            // txt_server_his
            // 
            this.txt_server_his.Location = new System.Drawing.Point(10, 379);
            this.txt_server_his.Name = "txt_server_his";
            this.txt_server_his.Size = new System.Drawing.Size(150, 20);
            this.txt_server_his.TabIndex = 178;
            this.txt_server_his.Visible = false;
            // 
            // label29
            // 
            this.label29.AutoSize = true;
            this.label29.Location = new System.Drawing.Point(172, 363);
            this.label29.Name = "label29";
            this.label29.Size = new System.Drawing.Size(55, 13);
            this.label29.TabIndex = 182;
            this.label29.Text = "Username";
            this.label29.Visible = false;
            // 
            // label19
            // 
            this.label19.AutoSize = true;
            this.label19.Location = new System.Drawing.Point(251, 363);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(53, 13);
            this.label19.TabIndex = 181;
            this.label19.Text = "Password";
            this.label19.Visible = false;
            // 
            // txt_username_his
            // 
            this.txt_username_his.Location = new System.Drawing.Point(175, 379);
            this.txt_username_his.Name = "txt_username_his";
            this.txt_username_his.Size = new System.Drawing.Size(68, 20);
            this.txt_username_his.TabIndex = 179;
            this.txt_username_his.Visible = false;
            // 
            // txt_password_his
            // 
            this.txt_password_his.Location = new System.Drawing.Point(254, 379);
            this.txt_password_his.Name = "txt_password_his";
            this.txt_password_his.PasswordChar = '*';
            this.txt_password_his.Size = new System.Drawing.Size(106, 20);
            this.txt_password_his.TabIndex = 180;
            this.txt_password_his.Visible = false;
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(7, 363);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(72, 13);
            this.label17.TabIndex = 183;
            this.label17.Text = "Máy chủ HIS:";
            this.label17.Visible = false;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(1, 26);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(60, 13);
            this.label1.TabIndex = 195;
            this.label1.Text = "Tháng xem";
            // 
            // DemMayTheoNgay
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.ControlBox = false;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.txt_server_130);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.txt_username_130);
            this.Controls.Add(this.txt_password_130);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.cbo_phien_ban_his);
            this.Controls.Add(this.cbo_data_130);
            this.Controls.Add(this.label42);
            this.Controls.Add(this.label23);
            this.Controls.Add(this.cbo_data_his);
            this.Controls.Add(this.txt_server_his);
            this.Controls.Add(this.label29);
            this.Controls.Add(this.label19);
            this.Controls.Add(this.txt_username_his);
            this.Controls.Add(this.txt_password_his);
            this.Controls.Add(this.label17);
            this.Controls.Add(this.btnDem);
            this.Controls.Add(this.btnNap);
            this.Controls.Add(this.cboNam);
            this.Controls.Add(this.cboThang);
            this.Controls.Add(this.dataGridView_May_CLS);
            this.Name = "DemMayTheoNgay";
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_May_CLS)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
