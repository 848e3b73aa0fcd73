/*
 * "Danh mục đã ánh xạ" tab: shows one of the mapped catalogues that NapDanhMuc imports (DM_DICH_VU_AX, DM_THUOC_AX,
 * DM_VAT_TU_AX, DM_Nhan_Vien, DM_MAU_CHE_PHAM, DM_THIET_BI_AX, DM_KHOA_AX), picked by the same names as NapDanhMuc's
 * cbo_loai_dm, and filters its rows by a text found in any column.
 */
using ObsaVio;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Windows.Forms;

namespace ElveDor
{
    public partial class Danh_Muc : Form
    {
        private string connectionString_130 = "";
        private string className = "";
        /// <summary>
        /// Last catalogue loaded; it stays null until a catalogue is picked, and loc_danh_muc
        /// filters its DefaultView.
        /// </summary>
        private DataTable dt_danh_muc;

        /// <summary>
        /// Maps the combo text to a table name; only these tables can be queried, because
        /// nap_danh_muc looks up cbo_loai_dm.Text here.
        /// </summary>
        private static readonly Dictionary<string, string> Bang_danh_muc = new Dictionary<string, string>
        {
            { "Dịch vụ", "DM_DICH_VU_AX" },
            { "Thuốc", "DM_THUOC_AX" },
            { "Vật tư", "DM_VAT_TU_AX" },
            { "Nhân viên", "DM_Nhan_Vien" },
            { "Máu - Chế phẩm", "DM_MAU_CHE_PHAM" },
            { "Trang thiết bị", "DM_THIET_BI_AX" },
            { "Khoa phòng", "DM_KHOA_AX" },
        };

        public Danh_Muc()
        {
            InitializeComponent();
            cbo_loai_dm.Items.AddRange(Bang_danh_muc.Keys.ToArray());
        }

        private void Danh_Muc_Load(object sender, EventArgs e)
        {
            this.ControlBox = false;
            this.Text = string.Empty;
            // The connection string is set at Load, not in the constructor.
            connectionString_130 = HamDungChung.GetConnectionString();
        }

        private void cbo_loai_dm_SelectedIndexChanged(object sender, EventArgs e)
        {
            nap_danh_muc();
        }

        private void txt_tim_TextChanged(object sender, EventArgs e)
        {
            loc_danh_muc();
        }

        public void nap_danh_muc()
        {
            string bang;
            // Text not in the map leaves the grid unchanged.
            if (!Bang_danh_muc.TryGetValue(cbo_loai_dm.Text, out bang)) return;
            try
            {
                using (SqlConnection conn = new SqlConnection(connectionString_130))
                {
                    // Fill opens and closes the connection itself.
                    SqlDataAdapter adapter = new SqlDataAdapter("SELECT * FROM " + bang, conn);
                    dt_danh_muc = new DataTable();
                    adapter.Fill(dt_danh_muc);
                }
                // Binding to DefaultView lets RowFilter hide rows without querying again.
                dataGridView_danh_muc.DataSource = dt_danh_muc.DefaultView;
                // Applies the current search text to the newly loaded table.
                loc_danh_muc();
            }
            catch (Exception ex)
            {
                Thong_bao(ex.Message, "E-nap_danh_muc " + bang);
            }
        }

        /// <summary>
        /// Giữ lại các dòng có chứa txt_tim ở bất kỳ cột nào (không phân biệt hoa thường).
        /// </summary>
        public void loc_danh_muc()
        {
            // Typing before any catalogue is loaded does nothing.
            if (dt_danh_muc == null) return;
            string tim = txt_tim.Text.Trim();
            string loc = "";
            // A blank search sets RowFilter to "", which shows every row.
            if (tim != "")
            {
                string gia_tri = "";
                // Escapes for a DataColumn LIKE expression: *, %, [ and ] are wrapped in brackets
                // and a quote is doubled, so "50%" becomes "50[%]".
                foreach (char c in tim)
                    gia_tri += (c == '*' || c == '%' || c == '[' || c == ']') ? "[" + c + "]" : c == '\'' ? "''" : c.ToString();
                foreach (DataColumn cot in dt_danh_muc.Columns)
                    loc += (loc == "" ? "" : " OR ") + "CONVERT([" + cot.ColumnName + "], 'System.String') LIKE '%" + gia_tri + "%'";
            }
            dt_danh_muc.DefaultView.RowFilter = loc;
            // Shows visible rows over total rows, such as 12/340.
            lbl_so_dong.Text = "Số dòng: " + dt_danh_muc.DefaultView.Count + "/" + dt_danh_muc.Rows.Count;
        }

        public void save_loi_phan_mem(string log)
        {
            // The logger is rooted at the program's base directory and named after the runtime
            // type.
            className = this.GetType().Name;
            SaveLogger saveLogger = new SaveLogger(AppDomain.CurrentDomain.BaseDirectory, className);
            saveLogger.SaveLoiPhanMem(log, this);
        }

        public void Thong_bao(string noi_dung, string ma)
        {
            // Shows the message with the code ma, then writes the same text to the log.
            HamDungChung.ShowE("Danh_Muc: " + noi_dung + " - " + ma);
            save_loi_phan_mem(ma + "\r\n Danh_Muc: " + noi_dung);
        }
    }
}
