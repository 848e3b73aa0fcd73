/*
 * "Chạy lệnh SQL" tab: runs the typed SQL on the program's own database (connection from config.sys through
 * HamDungChung.GetConnectionString) and shows the first result set in the grid, or the number of rows the
 * statement changed, or the server's error message.
 */
using ObsaVio;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Windows.Forms;

namespace ElveDor
{
    public partial class RUN_SQL : Form
    {
        private string connectionString_130 = "";
        private string className = "";

        public RUN_SQL()
        {
            InitializeComponent();
        }

        private void RUN_SQL_Load(object sender, EventArgs e)
        {
            this.ControlBox = false;
            this.Text = string.Empty;
            connectionString_130 = HamDungChung.GetConnectionString();
        }

        private void btn_chay_sql_Click(object sender, EventArgs e)
        {
            Chay_sql();
        }

        private void txt_sql_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F5)
            {
                Chay_sql();
            }
        }

        /// <summary>
        /// Chạy lệnh trong txt_sql (hoặc đoạn đang chọn). Kết quả đầu tiên có cột thì hiện lên lưới,
        /// không có thì hiện số dòng bị ảnh hưởng; lỗi của máy chủ hiện ở lbl_ket_qua.
        /// </summary>
        public void Chay_sql()
        {
            string sql = txt_sql.SelectionLength > 0 ? txt_sql.SelectedText : txt_sql.Text;
            if (sql.Trim() == "") return;
            lbl_ket_qua.ForeColor = Color.Black;
            try
            {
                using (SqlConnection conn = new SqlConnection(connectionString_130))
                using (SqlCommand cmd = new SqlCommand(sql, conn))
                {
                    cmd.CommandTimeout = 120;
                    conn.Open();
                    DataTable dt = new DataTable();
                    int so_dong;
                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        while (dr.FieldCount == 0 && dr.NextResult()) { }
                        bool co_ket_qua = dr.FieldCount > 0;
                        if (co_ket_qua) dt.Load(dr);
                        dr.Close();
                        so_dong = co_ket_qua ? dt.Rows.Count : dr.RecordsAffected;
                        lbl_ket_qua.Text = co_ket_qua ? "Số dòng: " + so_dong : "Số dòng bị ảnh hưởng: " + so_dong;
                    }
                    dataGridView_ket_qua.DataSource = dt;
                }
            }
            catch (SqlException ex)
            {
                dataGridView_ket_qua.DataSource = null;
                lbl_ket_qua.ForeColor = Color.Red;
                lbl_ket_qua.Text = "Lỗi: " + ex.Message;
            }
            catch (Exception ex)
            {
                Thong_bao(ex.Message, "E-RUN_SQL");
            }
        }

        public void save_loi_phan_mem(string log)
        {
            className = this.GetType().Name;
            SaveLogger saveLogger = new SaveLogger(AppDomain.CurrentDomain.BaseDirectory, className);
            saveLogger.SaveLoiPhanMem(log, this);
        }

        public void Thong_bao(string noi_dung, string ma)
        {
            HamDungChung.ShowE("RUN_SQL: " + noi_dung + " - " + ma);
            save_loi_phan_mem(ma + "\r\n RUN_SQL: " + noi_dung);
        }
    }
}
