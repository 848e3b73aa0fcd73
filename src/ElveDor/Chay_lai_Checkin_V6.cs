/*
 * "Chạy lại checkin" tab: lists the check-in records of XML_LIST (LOAI_HS = 'CHECKIN'), optionally only the MA_LK
 * codes typed in txt_ma_lk, and for each ticked row asks the HIS to export the check-in again through
 * HamDungChung.XuatLaiXML_V6(FILE_NAME), which works only for HIS version 6.0 (CAUHINH phien_ban_HIS).
 */
using ObsaVio;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace ElveDor
{
    public partial class Chay_lai_Checkin_V6 : Form
    {
        /// <summary>
        /// Connection string from the constructor, used only by nap_ds_checkin to query XML_LIST.
        /// </summary>
        private string connectionString_130 = "";
        private string className = "";
        /// <summary>
        /// Table from the latest nap_ds_checkin that chay_lai_checkin walks; it stays null until
        /// the first successful load, and each load replaces it, so ticks made before a reload are
        /// lost.
        /// </summary>
        private DataTable dt_checkin;

        public Chay_lai_Checkin_V6(string connectionString)
        {
            connectionString_130 = connectionString;
            InitializeComponent();
        }

        private void Chay_lai_Checkin_V6_Load(object sender, EventArgs e)
        {
            // With ControlBox off and an empty caption, the form draws no title bar.
            this.ControlBox = false;
            this.Text = string.Empty;
        }

        private void btn_nap_Click(object sender, EventArgs e)
        {
            nap_ds_checkin();
        }

        private void btn_chay_lai_Click(object sender, EventArgs e)
        {
            chay_lai_checkin();
        }

        public void nap_ds_checkin()
        {
            // Splits on semicolon, comma, space, CR and LF and drops empty pieces, so "A, B;;C"
            // gives three codes; blank text gives none, and then no MA_LK filter is added.
            string[] ds_ma = txt_ma_lk.Text.Split(new[] { ';', ',', ' ', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            try
            {
                using (SqlConnection conn = new SqlConnection(connectionString_130))
                using (SqlCommand cmd = new SqlCommand("", conn))
                {
                    string sql = "SELECT MA_LK, FILE_NAME, NGAY_KIEM_TRA, maKetQua, thongDiep FROM XML_LIST WHERE LOAI_HS = 'CHECKIN'";
                    if (ds_ma.Length > 0)
                    {
                        string tham_so = "";
                        for (int i = 0; i < ds_ma.Length; i++)
                        {
                            // One parameter per code: for three codes tham_so is "@ma_lk0,
                            // @ma_lk1, @ma_lk2", and each value is bound through cmd.Parameters
                            // rather than written into the SQL text.
                            tham_so += (i == 0 ? "" : ", ") + "@ma_lk" + i;
                            cmd.Parameters.AddWithValue("@ma_lk" + i, ds_ma[i]);
                        }
                        sql += " AND MA_LK IN (" + tham_so + ")";
                    }
                    cmd.CommandText = sql + " ORDER BY MA_LK";
                    dt_checkin = new DataTable();
                    // Fill opens and closes the connection itself.
                    new SqlDataAdapter(cmd).Fill(dt_checkin);
                }
                // CHON is added after the fill, so it is not part of the query, and SetOrdinal(0)
                // makes it the grid's first column.
                dt_checkin.Columns.Add("CHON", typeof(bool)).SetOrdinal(0);
                // Chọn sẵn khi người dùng đã nhập mã LK; nạp tất cả thì để người dùng tự chọn.
                foreach (DataRow dr in dt_checkin.Rows) dr["CHON"] = ds_ma.Length > 0;
                dataGridView_checkin.DataSource = dt_checkin;
                // Only the CHON checkbox column can be edited in the grid.
                foreach (DataGridViewColumn cot in dataGridView_checkin.Columns) cot.ReadOnly = cot.Name != "CHON";
                lbl_ket_qua.Text = "Số hồ sơ: " + dt_checkin.Rows.Count;
            }
            catch (Exception ex)
            {
                // If the query fails, the error is shown and logged, and the grid keeps its
                // previous data source.
                Thong_bao(ex.Message, "E-nap_ds_checkin");
            }
        }

        /// <summary>
        /// Gửi lại các hồ sơ được chọn sang HIS (bảng xml130chocheckin) để HIS xuất lại XML checkin.
        /// </summary>
        public void chay_lai_checkin()
        {
            // Nothing has been loaded yet, so there is nothing to send.
            if (dt_checkin == null) return;
            // Commits a checkbox still being edited, so its tick reaches dt_checkin before the
            // rows are read.
            dataGridView_checkin.EndEdit();
            // The ver_his check below reads the value HamDungChung holds after this call.
            HamDungChung.GetConnectStringHIS();
            if (HamDungChung.ver_his != "6.0")
            {
                lbl_ket_qua.Text = "Chỉ chạy lại được với HIS phiên bản 6.0 (phien_ban_HIS = " + HamDungChung.ver_his + ")";
                return;
            }
            int so_hs = 0;
            foreach (DataRow dr in dt_checkin.Rows)
            {
                // Skips rows whose CHON is false or not a bool, such as DBNull.
                if (!(dr["CHON"] is bool chon) || !chon) continue;
                try
                {
                    // Each row has its own try, so one failing record is reported and the rest
                    // still run; so_hs counts only the calls that returned.
                    HamDungChung.XuatLaiXML_V6(dr["FILE_NAME"].ToString());
                    so_hs++;
                }
                catch (Exception ex)
                {
                    Thong_bao(ex.Message, "E-chay_lai_checkin " + dr["MA_LK"]);
                }
            }
            // With five rows ticked and one failing, this reports 4.
            lbl_ket_qua.Text = "Đã chạy lại checkin " + so_hs + " hồ sơ";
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
            HamDungChung.ShowE("Chay_lai_Checkin_V6: " + noi_dung + " - " + ma);
            save_loi_phan_mem(ma + "\r\n Chay_lai_Checkin_V6: " + noi_dung);
        }
    }
}
