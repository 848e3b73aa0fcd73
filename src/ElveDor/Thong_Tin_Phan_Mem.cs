/*
 * "Thông tin phần mềm" dialog: the running version (the main form's lbl_ver) and the change log that
 * CapNhat.Thong_tin_cap_nhat writes into DM_TT_CAP_NHAT (NGAY as dd/MM/yyyy HH:mm, GHI_CHU), newest first.
 */
using ObsaVio;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace ElveDor
{
    public partial class Thong_Tin_Phan_Mem : Form
    {
        private string className = "";

        /// <summary>
        /// The version text comes from the caller and is shown as given.
        /// </summary>
        public Thong_Tin_Phan_Mem(string version)
        {
            InitializeComponent();
            lbl_phien_ban.Text = "Phiên bản: " + version;
        }

        private void Thong_Tin_Phan_Mem_Load(object sender, EventArgs e)
        {
            nap_thong_tin_cap_nhat();
        }

        private void btn_dong_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Reads every change-log row and sorts them in memory by parsed NGAY, newest first. It
        /// then writes one line per row, NGAY and GHI_CHU joined by two spaces.
        /// </summary>
        public void nap_thong_tin_cap_nhat()
        {
            try
            {
                DataTable dt = new DataTable();
                using (SqlConnection conn = new SqlConnection(HamDungChung.GetConnectionString()))
                {
                    // There is no ORDER BY: NGAY is text in day-first form, so a text sort would
                    // order by day, not by date.
                    new SqlDataAdapter("SELECT NGAY, GHI_CHU FROM DM_TT_CAP_NHAT", conn).Fill(dt);
                }
                StringBuilder noi_dung = new StringBuilder();
                // A row whose NGAY cannot be parsed gets DateTime.MinValue and so sorts last.
                foreach (DataRow dr in dt.Rows.Cast<DataRow>().OrderByDescending(r => Doc_ngay(r["NGAY"].ToString())))
                {
                    noi_dung.Append(dr["NGAY"] + "  " + dr["GHI_CHU"] + "\r\n");
                }
                txt_cap_nhat.Text = noi_dung.ToString();
            }
            catch (Exception ex)
            {
                // On error the message takes the place of the log text, the dialog still opens,
                // and the failure is logged.
                txt_cap_nhat.Text = "Không đọc được thông tin cập nhật: " + ex.Message;
                save_loi_phan_mem("E-nap_thong_tin_cap_nhat\r\n Thong_Tin_Phan_Mem: " + ex.Message);
            }
        }

        private static DateTime Doc_ngay(string ngay)
        {
            DateTime d;
            // Tries the value with time first, then the date alone. On failure d keeps
            // DateTime.MinValue, which is what gets returned.
            DateTime.TryParseExact(ngay, new[] { "dd/MM/yyyy HH:mm", "dd/MM/yyyy" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out d);
            return d;
        }

        public void save_loi_phan_mem(string log)
        {
            className = this.GetType().Name;
            SaveLogger saveLogger = new SaveLogger(AppDomain.CurrentDomain.BaseDirectory, className);
            saveLogger.SaveLoiPhanMem(log, this);
        }
    }
}
