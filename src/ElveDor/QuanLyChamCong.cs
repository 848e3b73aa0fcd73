/*
 * "Chấm công" tab: the CHAM_CONG table (made by CapNhat.tao_moi_table) in an editable grid. "Lưu" writes added,
 * changed and deleted rows back. CHAM_CONG has no primary key, so SqlCommandBuilder makes only the INSERT; the
 * UPDATE and DELETE are keyed on its identity column stt.
 */
using ObsaVio;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace ElveDor
{
    public partial class QuanLyChamCong : Form
    {
        /// <summary>
        /// Filled by the Load handler. A call to nap_cham_cong before Load runs with an empty
        /// connection string and ends in Thong_bao.
        /// </summary>
        private string connectionString_130 = "";
        private string className = "";
        /// <summary>
        /// Replaced together with dt_cham_cong on every load. luu_cham_cong relies on this pair,
        /// whose UPDATE and DELETE were built from this table's columns.
        /// </summary>
        private SqlDataAdapter adapter_cham_cong;
        private DataTable dt_cham_cong;

        public QuanLyChamCong()
        {
            InitializeComponent();
        }

        private void QuanLyChamCong_Load(object sender, EventArgs e)
        {
            this.ControlBox = false;
            this.Text = string.Empty;
            connectionString_130 = HamDungChung.GetConnectionString();
            nap_cham_cong();
        }

        private void btn_nap_Click(object sender, EventArgs e)
        {
            nap_cham_cong();
        }

        private void btn_luu_Click(object sender, EventArgs e)
        {
            luu_cham_cong();
        }

        public void nap_cham_cong()
        {
            try
            {
                // The connection is never opened here: Fill and Update open a closed connection
                // themselves and close it afterwards.
                SqlConnection conn = new SqlConnection(connectionString_130);
                adapter_cham_cong = new SqlDataAdapter("SELECT * FROM CHAM_CONG ORDER BY stt", conn);
                // Only the link to the adapter keeps the builder in use; it fills in just the
                // commands still left null there.
                new SqlCommandBuilder(adapter_cham_cong);
                dt_cham_cong = new DataTable();
                adapter_cham_cong.Fill(dt_cham_cong);

                // Builds "[col] = @col" for every column except stt; columns stt, ma_nv and ngay
                // give "[ma_nv] = @ma_nv, [ngay] = @ngay".
                string cot = "";
                SqlCommand update = new SqlCommand("", conn);
                foreach (DataColumn c in dt_cham_cong.Columns)
                {
                    if (c.ColumnName == "stt") continue;
                    cot += (cot == "" ? "" : ", ") + "[" + c.ColumnName + "] = @" + c.ColumnName;
                    // SourceColumn makes Update take each row's current value of that column for
                    // the parameter.
                    update.Parameters.Add(new SqlParameter("@" + c.ColumnName, null) { SourceColumn = c.ColumnName });
                }
                update.CommandText = "UPDATE CHAM_CONG SET " + cot + " WHERE stt = @stt";
                // The Original version matches the row as it was loaded, so the WHERE still finds
                // it after edits.
                update.Parameters.Add(new SqlParameter("@stt", SqlDbType.Int, 0, "stt") { SourceVersion = DataRowVersion.Original });
                adapter_cham_cong.UpdateCommand = update;
                adapter_cham_cong.DeleteCommand = new SqlCommand("DELETE FROM CHAM_CONG WHERE stt = @stt", conn);
                adapter_cham_cong.DeleteCommand.Parameters.Add(new SqlParameter("@stt", SqlDbType.Int, 0, "stt") { SourceVersion = DataRowVersion.Original });

                // Binding the new table rebuilds the grid columns, so the ReadOnly flag on stt
                // must be set after DataSource.
                dataGridView_cham_cong.DataSource = dt_cham_cong;
                dataGridView_cham_cong.Columns["stt"].ReadOnly = true;
                lbl_so_dong.Text = "Số dòng: " + dt_cham_cong.Rows.Count;
            }
            catch (Exception ex)
            {
                Thong_bao(ex.Message, "E-nap_cham_cong");
            }
        }

        public void luu_cham_cong()
        {
            // If no table was ever assigned, there is nothing to save and no message.
            if (dt_cham_cong == null) return;
            try
            {
                // Both calls are needed to push the cell being edited and a pending new row into
                // the DataTable. Without them the last edit is missing from Update.
                dataGridView_cham_cong.EndEdit();
                BindingContext[dt_cham_cong].EndCurrentEdit();
                // The count covers inserted, updated and deleted rows. The reload afterwards
                // brings in identity values for new rows and fresh row states.
                int so_dong = adapter_cham_cong.Update(dt_cham_cong);
                nap_cham_cong();
                // Set after the reload, because nap_cham_cong overwrites the label with the row
                // count alone.
                lbl_so_dong.Text = "Đã lưu " + so_dong + " dòng. Số dòng: " + dt_cham_cong.Rows.Count;
            }
            catch (Exception ex)
            {
                Thong_bao(ex.Message, "E-luu_cham_cong");
            }
        }

        public void save_loi_phan_mem(string log)
        {
            className = this.GetType().Name;
            SaveLogger saveLogger = new SaveLogger(AppDomain.CurrentDomain.BaseDirectory, className);
            saveLogger.SaveLoiPhanMem(log, this);
        }

        /// <summary>
        /// Shows the message box, then writes the same text, prefixed by code ma, to the log named
        /// after this form's class.
        /// </summary>
        public void Thong_bao(string noi_dung, string ma)
        {
            HamDungChung.ShowE("QuanLyChamCong: " + noi_dung + " - " + ma);
            save_loi_phan_mem(ma + "\r\n QuanLyChamCong: " + noi_dung);
        }
    }
}
