/*
 * "Danh mục dùng chung 4750" tab: shows one of the common catalogues the checkers read: the XML files beside the
 * program that CapNhat.Download fetches (read by HamDungChung and XML_03_CHECKER) and the catalogue tables of the
 * program's database read by XML_01_CHECKER, XML_6_To_15_CHECKER and HamDungChung.
 */
using ObsaVio;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.IO;
using System.Windows.Forms;

namespace ElveDor
{
    public partial class Danh_muc_130 : Form
    {
        private string connectionString_130 = "";
        private string className = "";

        /// <summary>
        /// Values ending in .xml are file names; all others are table names. The files are read by
        /// relative path, and Program.Main sets the current directory to the base directory, so
        /// they resolve beside the program.
        /// </summary>
        private static readonly Dictionary<string, string> Nguon_danh_muc = new Dictionary<string, string>
        {
            { "Mã bệnh ICD-10 (MA_BENH_ICD10.xml)", "MA_BENH_ICD10.xml" },
            { "Mã bệnh YHCT (MA_BENH_YHCT.xml)", "MA_BENH_YHCT.xml" },
            { "Mã bệnh phụ lục 2 (MaBenhPL2.xml)", "MaBenhPL2.xml" },
            { "Cơ sở KCB (DM_CSKCB.xml)", "DM_CSKCB.xml" },
            { "Đơn vị hành chính (dvhc_data.xml)", "dvhc_data.xml" },
            { "Dịch vụ kỹ thuật 2010 (DM_2010.xml)", "DM_2010.xml" },
            { "Mã nhóm 5937 (DM_MA_NHOM_5937.xml)", "DM_MA_NHOM_5937.xml" },
            { "Nhóm dịch vụ (DM_MA_NHOM_DICH_VU.xml)", "DM_MA_NHOM_DICH_VU.xml" },
            { "Đơn vị hành chính (DM_DVHC)", "DM_DVHC" },
            { "Quốc gia (DM_QUOC_GIA)", "DM_QUOC_GIA" },
            { "Nghề nghiệp (DM_Nghe)", "DM_Nghe" },
            { "Dịch vụ TT39 (DM_TT39)", "DM_TT39" },
            { "Phác đồ HIV/AIDS (DM_PHAC_DO_DIEU_TRI_HIV_AIDS)", "DM_PHAC_DO_DIEU_TRI_HIV_AIDS" },
        };

        public Danh_muc_130()
        {
            InitializeComponent();
            // Only these display names can be picked, since the combo is a DropDownList.
            cbo_danh_muc.Items.AddRange(Nguon_danh_muc.Keys.ToArray());
        }

        private void Danh_muc_130_Load(object sender, EventArgs e)
        {
            this.ControlBox = false;
            this.Text = string.Empty;
            // The connection string is set at Load and is used only for table sources.
            connectionString_130 = HamDungChung.GetConnectionString();
        }

        private void cbo_danh_muc_SelectedIndexChanged(object sender, EventArgs e)
        {
            nap_danh_muc();
        }

        public void nap_danh_muc()
        {
            string nguon;
            // Text not in the map leaves the grid unchanged.
            if (!Nguon_danh_muc.TryGetValue(cbo_danh_muc.Text, out nguon)) return;
            // Starts empty, so an XML file with no tables shows an empty grid and 0 rows.
            DataTable dt = new DataTable();
            try
            {
                // The suffix alone decides between reading a file and querying a table.
                if (nguon.EndsWith(".xml"))
                {
                    // A missing file clears the grid and shows its name in the label, with no
                    // error dialog and no log entry.
                    if (!File.Exists(nguon))
                    {
                        dataGridView_danh_muc.DataSource = null;
                        lbl_so_dong.Text = "Không tìm thấy file " + nguon;
                        return;
                    }
                    DataSet ds = new DataSet();
                    // ReadXml infers the schema; only the first table is shown, and any further
                    // tables inferred from nested elements are ignored.
                    ds.ReadXml(nguon);
                    if (ds.Tables.Count > 0) dt = ds.Tables[0];
                }
                else
                {
                    using (SqlConnection conn = new SqlConnection(connectionString_130))
                    {
                        // Fill opens and closes the connection itself.
                        new SqlDataAdapter("SELECT * FROM " + nguon, conn).Fill(dt);
                    }
                }
                // The table is bound directly; there is no search filter here.
                dataGridView_danh_muc.DataSource = dt;
                lbl_so_dong.Text = "Số dòng: " + dt.Rows.Count;
            }
            catch (Exception ex)
            {
                // After a failure the grid keeps the catalogue shown before.
                Thong_bao(ex.Message, "E-nap_danh_muc " + nguon);
            }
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
            HamDungChung.ShowE("Danh_muc_130: " + noi_dung + " - " + ma);
            save_loi_phan_mem(ma + "\r\n Danh_muc_130: " + noi_dung);
        }
    }
}
