/*
 * Loads a catalogue spreadsheet into the grid and writes its rows into the SQL Server table chosen
 * in cbo_loai_dm, with one INSERT per row. The user picks a workbook with btn_from_excel_Click,
 * and Nap_excel fills dataGridView_dm_nap from its first worksheet. btn_luu_dm_Click then walks
 * the grid rows, reads cells by column name, and runs a parameterised insert through Them_tham_so
 * on connectionString_130. For 'Thuốc' rows it also collects UPDATE text for the tender table and
 * puts it on the clipboard at the end. label1_Click and btn_fix_don_gia_Click rewrite decimal
 * commas in stored prices to points, and Thong_bao with save_loi_phan_mem report errors on screen
 * and in log files.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Spire.Xls;
using System.IO;

namespace ElveDor
{
    public partial class NapDanhMuc : Form
    {
        /// <summary>
        /// These controls sit in groupBox_khai_dm. btn_luu_dm_Click writes many of the text boxes
        /// and combos below as per-row holders while importing, so after a run they show values
        /// from the last row it processed.
        /// </summary>
        private GroupBox groupBox_khai_dm;
        private CheckBox chk_auto_load_mahh;
        private DateTimePicker date_ngay_het_han;
        private Button btn_tim_thuoc;
        private ComboBox cbo_duongdung;
        private ComboBox cbo_sl_bs_thuchien;
        private Label label60;
        private ComboBox cbo_nhom_thau;
        private TextBox txt_ten_thuoc;
        private ComboBox cbo_goi_thau;
        private ComboBox cbo_dvt;
        private Button btn_luu_sua_dm;
        private Button btn_tim_dm;
        private TextBox txt_mahh;
        private TextBox txt_gia_bh;
        private TextBox txt_gia;
        private TextBox txt_ten_cot_ma_thuoc;
        private TextBox txt_ten_cot_ma_dv;
        private TextBox txt_mn_9324;
        private TextBox textBox1;
        private TextBox txt_ten;
        private TextBox txt_ma_benh;
        private TextBox txt_ttthau;
        private TextBox txt_so_qd;
        private TextBox txt_so_dk;
        private TextBox txt_ham_luong;
        private TextBox txt_cong_bo;
        private TextBox txt_ma;
        private Label label33;
        private Label label32;
        private Label label37;
        private Label label26;
        private Label label49;
        private Label label24;
        private Label label14;
        private Label lbl_ten;
        private Label label36;
        private Label label38;
        private Label label45;
        private Label lbl_nhom_thau;
        private Label label57;
        private Label label35;
        private Label label43;
        private Label label34;
        private Label label31;
        private Label label61;
        private Label lbl_ma;
        private Label lbl_loai;
        private ComboBox cbo_loai_dm;
        private Button btn_them_dm;
        private DataGridView dataGridView_dm_nap;
        private Button btn_luu_dm;
        private Button btn_from_excel;
        private TextBox txt_excel_path;
        private Label label5;
		/// <summary>
		/// One dialog instance lives as long as the form, so its filter and last chosen file carry
		/// over between clicks.
		/// </summary>
		System.Windows.Forms.OpenFileDialog openfile = new System.Windows.Forms.OpenFileDialog();
        /// <summary>
        /// Set only by the constructor. Every database action in the form opens a connection with
        /// this string.
        /// </summary>
        string connectionString_130 = "";
        private Label label1;
        /// <summary>
        /// Folder of the running executable. save_loi_phan_mem builds its ERROR log folders under
        /// it.
        /// </summary>
        string Folder_Path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location).ToString();
        private Button btn_fix_don_gia;

        /// <summary>
        /// Takes the connection string used by every import and price rewrite in the form.
        /// </summary>
        public NapDanhMuc(string connect)
        {
            this.connectionString_130 = connect;
            this.InitializeComponent();
        }

        /// <summary>
        /// Lets the user choose a workbook, then loads it into the grid. Nap_excel runs even when
        /// the dialog is cancelled, so it reloads whatever path is already in txt_excel_path, or
        /// does nothing if that box is empty.
        /// </summary>
        private void btn_from_excel_Click(object sender, EventArgs e)
        {
            openfile.Filter = "Excel files (*.xls*)|*.xls*|All files (*.*)|*.*";
            if (openfile.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                txt_excel_path.Text = openfile.FileName;
            }
            Nap_excel();
        }

        /// <summary>
        /// Reads only the first worksheet at txt_excel_path with Spire.XLS and binds it to the grid
        /// as a DataTable. The grid's column names come from that table, and btn_luu_dm_Click looks
        /// cells up by those names, so the sheet must supply the names the chosen catalogue type
        /// reads.
        /// </summary>
        public void Nap_excel()
        {
            // With an empty path nothing is loaded, and the grid keeps its previous contents.
            if (txt_excel_path.Text != "")
            {
                Spire.Xls.Workbook wb = new Spire.Xls.Workbook();
                wb.LoadFromFile(txt_excel_path.Text);
                Spire.Xls.Worksheet _sheet = wb.Worksheets[0];

                // The worksheet is cast to the concrete XlsWorksheet type to reach
                // ExportDataTable.
                DataTable table = (_sheet as Spire.Xls.Core.Spreadsheet.XlsWorksheet).ExportDataTable();

                // Replaces whatever the grid showed before, and the grid generates its columns
                // from the table.
                dataGridView_dm_nap.DataSource = table;
            }
        }

        /// <summary>
        /// Alternative loader through OLE DB. It tries the ACE 12.0 provider first, and on any
        /// failure retries with the Jet 4.0 provider. The user sees an error only when both
        /// attempts fail.
        /// </summary>
        public void Nap_excel1()
        {
            try
            {
                OleDbConnection conn = new OleDbConnection(
                                       @"Provider=Microsoft.ACE.OLEDB.12.0;Data Source='" + txt_excel_path.Text + "';Extended Properties='Excel 12.0;HDR=YES;';");
                conn.Open();
                // The schema rows list the workbook's sheets. Each TABLE_NAME is collected with
                // any line breaks removed.
                DataTable dtExcelSheetName = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null);
                string[] excelSheets = new string[dtExcelSheetName.Rows.Count];
                int i = 0;

                foreach (DataRow row in dtExcelSheetName.Rows)
                {
                    excelSheets[i] = row["TABLE_NAME"].ToString().Replace("\r\n", "");
                    i++;
                }
                // Only the first entry is read. An empty list throws here, which in the ACE
                // attempt drops into the Jet fallback.
                string value = excelSheets[0];
                // The name is wrapped in brackets so that names with spaces or '$' form a valid
                // table reference.
                OleDbDataAdapter adp = new OleDbDataAdapter("select * from [" + value + "]", conn);
                //khai báo DataSet
                DataSet ds = new DataSet();
                //Đổ dữ liệu vào ds
                adp.Fill(ds);
                dataGridView_dm_nap.DataSource = ds.Tables[0];
                //đóng kết nối
                conn.Close();
            }
            catch
            {
                try
                {
                    OleDbConnection conn = new OleDbConnection(
                                           @"provider=Microsoft.Jet.OLEDB.4.0;Data Source='" + txt_excel_path.Text + "';Extended Properties=Excel 8.0;");

                    conn.Open();
                    DataTable dtExcelSheetName = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null);
                    string[] excelSheets = new string[dtExcelSheetName.Rows.Count];
                    int i = 0;

                    foreach (DataRow row in dtExcelSheetName.Rows)
                    {
                        excelSheets[i] = row["TABLE_NAME"].ToString().Replace("\r\n", "");
                        i++;
                    }
                    string value = excelSheets[0];
                    OleDbDataAdapter adp = new OleDbDataAdapter("select * from [" + value + "]", conn);
                    //khai báo DataSet
                    DataSet ds = new DataSet();
                    //Đổ dữ liệu vào ds
                    adp.Fill(ds);
                    dataGridView_dm_nap.DataSource = ds.Tables[0];
                    //đóng kết nối
                    conn.Close();
                }
                catch (Exception er)
                {
                    // Reached only when both providers fail, so the message carries the Jet
                    // attempt's error.
                    MessageBox.Show("Hãy kiểm tra lại thông tin dữ liệu! \r\n" + er.Message, "*LỖI NHẬP DỮ LIỆU*", MessageBoxButtons.OK, MessageBoxIcon.Error);

                }
            }

        }

        /// <summary>
        /// Shows the text prefixed with the form name, with ma as the caption, and writes the same
        /// text to the error log.
        /// </summary>
        public void Thong_bao(string noi_dung, string ma)
        {
            MessageBox.Show("NapDanhMuc: " + noi_dung, ma);
            save_loi_phan_mem(ma + "\r\n NapDanhMuc: " + noi_dung);
        }

        /// <summary>
        /// Appends the log text in UTF-8 to ERROR\&lt;yyyyMMdd&gt;\&lt;form
        /// name&gt;_&lt;HHmmss&gt;.txt under the executable folder. Each day gets its own folder,
        /// and messages written within the same second share one file; an error at 14:03:07, for
        /// example, goes to NapDanhMuc_140307.txt.
        /// </summary>
        public void save_loi_phan_mem(string log)
        {
            string Ngay_lam_viec = System.DateTime.Now.ToString("yyyyMMdd");
            string Gio_lam_viec = System.DateTime.Now.ToString("HHmmss");
            string path = Folder_Path + "\\ERROR\\" + Ngay_lam_viec + "\\";
            // The day folder is created on first use. CreateDirectory also creates the ERROR
            // folder if it is missing.
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            try
            {
                string name_form = this.GetType().Name;
                // FileMode.Append creates the file if needed and always writes at its end.
                FileStream fs = new FileStream(path + name_form + "_" + Gio_lam_viec + ".txt", FileMode.Append);
                StreamWriter write = new StreamWriter(fs, System.Text.Encoding.UTF8);
                write.Write(name_form + " - " + log);
                write.Flush();
                write.Close();
            }
            catch (Exception er)
            {
                MessageBox.Show("NapDanhMuc: " + er.Message, "Mã lỗi E1L4G:");
            }
        }

        /// <summary>
        /// Removes the title-bar buttons and clears the caption, including the 'NẠP DANH MỤC' title
        /// that the designer sets.
        /// </summary>
        private void NapDanhMuc_Load(object sender, EventArgs e)
        {
            ControlBox = false;
            Text = string.Empty;
        }

        /// <summary>
        /// Imports every data row of the grid into the table that matches cbo_loai_dm, reading each
        /// row's cells by column name and inserting them with one parameterised command. A failed
        /// insert is reported and the loop moves on. For 'Thuốc', 'Vật tư', 'Trang thiết bị', 'Khoa
        /// phòng' and 'Máu - Chế phẩm', an exception while reading a row (a missing column or an
        /// unparsable price) escapes to the outer catch and stops the whole import.
        /// </summary>
        private void btn_luu_dm_Click(object sender, EventArgs e)
        {
            // Holds the statement being built, so the error messages can show it.
            string cau_lenh = "";
            try
            {
                // An empty type stops the import before any connection is made.
                if (cbo_loai_dm.Text == "")
                {
                    MessageBox.Show("Bạn chưa chọn loại danh mục", "THÔNG BÁO", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                // One connection object serves every row; it is closed and reopened around each
                // insert.
                SqlConnection conn = new SqlConnection(connectionString_130);
                // Index of the last row to import. The grid keeps a trailing blank row for new
                // entries. With 5 data rows, Rows.Count is 6 and so_dong is 4, so the loop runs i
                // = 0..4, and the message below reports Count - 1 = 5.
                int so_dong = dataGridView_dm_nap.Rows.Count - 2;
                MessageBox.Show("Thực hiện nạp danh mục " + (dataGridView_dm_nap.Rows.Count - 1) + " dòng danh mục " + cbo_loai_dm.Text, "THÔNG BÁO");

                // Collects the tender UPDATE statements built for 'Thuốc' rows. It stays empty for
                // every other type.
                string ma_tt = "";
                for (int i = 0; i <= so_dong; i++)//duyệt từng dòng
                {
                    // Lets the window repaint and handle input between rows during a long import.
                    Application.DoEvents();

                    if (cbo_loai_dm.Text == "Dịch vụ")
                    {
                        // Stage marker. The error message and the log report it to show how far
                        // the row got before it failed.
                        int vitri = 0;
                        try
                        {
                            // Source of the random suffix used in the generated ID.
                            Random rd = new Random();
                            int randomNumber = rd.Next(1000, 9999);
                            vitri = 1;
                            txt_mahh.Text = dataGridView_dm_nap.Rows[i].Cells["STT"].Value.ToString();
                            txt_ma.Text = dataGridView_dm_nap.Rows[i].Cells["MA_TUONG_DUONG"].Value.ToString();
                            vitri = 2;
                            // Each apostrophe becomes four here. Bo_nhan_doi_nhay later collapses
                            // each pair, so one apostrophe in the sheet reaches the parameter as
                            // two.
                            txt_ten.Text = dataGridView_dm_nap.Rows[i].Cells["TEN_DVKT_PHEDUYET"].Value.ToString().Replace("'", "''''");
                            vitri = 3;
                            string gia = dataGridView_dm_nap.Rows[i].Cells["DON_GIA"].Value.ToString();
                            vitri = 4;
                            txt_so_qd.Text = dataGridView_dm_nap.Rows[i].Cells["QUYET_DINH"].Value.ToString();
                            vitri = 5;
                            txt_ten_cot_ma_dv.Text = "";
                            txt_ma_benh.Text = "";
                            txt_cong_bo.Text = dataGridView_dm_nap.Rows[i].Cells["TUNGAY"].Value.ToString();
                            vitri = 6;
                            txt_so_dk.Text = dataGridView_dm_nap.Rows[i].Cells["DENNGAY"].Value.ToString();
                            vitri = 7;
                            // The ID is six date digits, then the row index, then a four-digit
                            // random number. Row 12 with random 4821, for example, gives the date
                            // digits followed by '124821'. Neither part is padded, so ID lengths
                            // vary.
                            txt_ttthau.Text = DateTime.Now.ToString("yyMMdd") + i.ToString() + randomNumber.ToString();
                            vitri = 8;
                            // Default used when DON_GIA cannot be parsed. The parse error is
                            // swallowed and the row is still inserted with this value.
                            txt_gia_bh.Text = "0.000";
                            try
                            {
                                // decimal.Parse uses the current culture, and the price is rounded
                                // to 2 places with ties to even, then printed with 3 decimals.
                                // With '.' as the separator, '12345.678' becomes 12345.68 and then
                                // '12345.680'. The printed separator also follows the culture, so
                                // on a comma culture the stored price contains a comma, which the
                                // price-fix handlers rewrite.
                                txt_gia_bh.Text = string.Format("{0:###0.000}", Math.Round(decimal.Parse(gia), 2));
                                vitri = 9;
                            }
                            catch
                            {

                            }

                            string lenh_1 = "INSERT INTO DM_DICH_VU_AX(STT,MA_DICH_VU,TEN_DICH_VU,DON_GIA,QUY_TRINH,CSKCB_CGKT,CSKCB_CLS,TUNGAY,DENNGAY,ID) ";
                            string lenh_2 = "VALUES(@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9)";
                            // Values are listed in column order because Them_tham_so binds them to
                            // @p0..@p9 by position. CSKCB_CGKT and CSKCB_CLS get the empty strings
                            // set above.
                            string[] gia_tri = { txt_mahh.Text, txt_ma.Text, Bo_nhan_doi_nhay(txt_ten.Text), txt_gia_bh.Text, txt_so_qd.Text, txt_ten_cot_ma_dv.Text, txt_ma_benh.Text, txt_cong_bo.Text, txt_so_dk.Text, txt_ttthau.Text };
                            cau_lenh = lenh_1 + lenh_2;
                            vitri = 10;
                            try
                            {
                                vitri = 12;
                                // Closing first makes Open valid even when a failure on an earlier
                                // row left the connection open.
                                conn.Close();
                                conn.Open();
                                vitri = 13;
                                SqlCommand cmd = new SqlCommand(cau_lenh, conn);
                                Them_tham_so(cmd, gia_tri);
                                vitri = 14;
                                // The INSERT runs when the command executes; no result rows are
                                // read.
                                SqlDataReader dr = cmd.ExecuteReader();
                                vitri = 15;
                                conn.Close();
                            }
                            catch (Exception er)
                            {
                                // Insert failures are only shown, and the loop continues with the
                                // next row.
                                MessageBox.Show("Lỗi E02144: " + er.Message + "\r\n" + er.StackTrace + "\r\n" + connectionString_130, "Thông báo");
                            }
                        }

                        catch (Exception er)
                        {
                            // Reading or formatting failures for a service row are shown with the
                            // stage number and logged, then the next row is processed.
                            MessageBox.Show("Lỗi E.DV013: " + er.Message + " Vị trí = " + vitri.ToString() + "\r\n" + cau_lenh, "Thông báo");
                            save_loi_phan_mem("Lỗi E.DV013 vitri = " + vitri.ToString() + "\r\n" + er.TargetSite + "\r\n" + er.Message);
                        }
                    }


                    // Drug rows: every column read below must exist in the sheet. If one is
                    // missing, the indexer throws and the outer catch ends the import.
                    if (cbo_loai_dm.Text == "Thuốc")
                    {
                        string sTT = dataGridView_dm_nap.Rows[i].Cells["STT"].Value.ToString();
                        string MA_THUOC = dataGridView_dm_nap.Rows[i].Cells["MA_THUOC"].Value.ToString();
                        string TEN_HOAT_CHAT = dataGridView_dm_nap.Rows[i].Cells["TEN_HOAT_CHAT"].Value.ToString().Replace("'", "''''");
                        string TEN_THUOC = dataGridView_dm_nap.Rows[i].Cells["TEN_THUOC"].Value.ToString().Replace("'", "''''");
                        string DON_VI_TINH = dataGridView_dm_nap.Rows[i].Cells["DON_VI_TINH"].Value.ToString();
                        string HAM_LUONG = dataGridView_dm_nap.Rows[i].Cells["HAM_LUONG"].Value.ToString();
                        string DUONG_DUNG = dataGridView_dm_nap.Rows[i].Cells["DUONG_DUNG"].Value.ToString();
                        string MA_DUONG_DUNG = dataGridView_dm_nap.Rows[i].Cells["MA_DUONG_DUNG"].Value.ToString();
                        string DANG_BAO_CHE = dataGridView_dm_nap.Rows[i].Cells["DANG_BAO_CHE"].Value.ToString();
                        string SO_DANG_KY = dataGridView_dm_nap.Rows[i].Cells["SO_DANG_KY"].Value.ToString();
                        string SO_LUONG = dataGridView_dm_nap.Rows[i].Cells["SO_LUONG"].Value.ToString();
                        string DON_GIA = dataGridView_dm_nap.Rows[i].Cells["DON_GIA"].Value.ToString();
                        string DON_GIA_BH = dataGridView_dm_nap.Rows[i].Cells["DON_GIA_BH"].Value.ToString();
                        string QUY_CACH = dataGridView_dm_nap.Rows[i].Cells["QUY_CACH"].Value.ToString();
                        string NHA_SX = dataGridView_dm_nap.Rows[i].Cells["NHA_SX"].Value.ToString().Replace("'", "''''");
                        string NUOC_SX = dataGridView_dm_nap.Rows[i].Cells["NUOC_SX"].Value.ToString().Replace("'", "''''");
                        string NHA_THAU = dataGridView_dm_nap.Rows[i].Cells["NHA_THAU"].Value.ToString().Replace("'", "''''");
                        string TT_THAU = dataGridView_dm_nap.Rows[i].Cells["TT_THAU"].Value.ToString();
                        string TU_NGAY = dataGridView_dm_nap.Rows[i].Cells["TU_NGAY"].Value.ToString();
                        string DEN_NGAY = dataGridView_dm_nap.Rows[i].Cells["DEN_NGAY"].Value.ToString();
                        string MA_CSKCB = dataGridView_dm_nap.Rows[i].Cells["MA_CSKCB"].Value.ToString();
                        string LOAI_THUOC = dataGridView_dm_nap.Rows[i].Cells["LOAI_THUOC"].Value.ToString();
                        string LOAI_THAU = dataGridView_dm_nap.Rows[i].Cells["LOAI_THAU"].Value.ToString();
                        string HT_THAU = dataGridView_dm_nap.Rows[i].Cells["HT_THAU"].Value.ToString();
                        string MA_DVKT = dataGridView_dm_nap.Rows[i].Cells["MA_DVKT"].Value.ToString();
                        string TCCL = dataGridView_dm_nap.Rows[i].Cells["TCCL"].Value.ToString();
                        string BO_PHAN_VT = dataGridView_dm_nap.Rows[i].Cells["BO_PHAN_VT"].Value.ToString().Replace("'", "''''");
                        string TEN_KHOA_HOC = dataGridView_dm_nap.Rows[i].Cells["TEN_KHOA_HOC"].Value.ToString().Replace("'", "''''");
                        string NGUON_GOC = dataGridView_dm_nap.Rows[i].Cells["NGUON_GOC"].Value.ToString().Replace("'", "''''");
                        string PP_CHEBIEN = dataGridView_dm_nap.Rows[i].Cells["PP_CHEBIEN"].Value.ToString().Replace("'", "''''");
                        string MA_DL_NHAP = dataGridView_dm_nap.Rows[i].Cells["MA_DL_NHAP"].Value.ToString();
                        string MA_DL_CB = dataGridView_dm_nap.Rows[i].Cells["MA_DL_CB"].Value.ToString();
                        string TLHH_CB = dataGridView_dm_nap.Rows[i].Cells["TLHH_CB"].Value.ToString();
                        string TLHH_BQ = dataGridView_dm_nap.Rows[i].Cells["TLHH_BQ"].Value.ToString();
                        string DENNGAY = dataGridView_dm_nap.Rows[i].Cells["DENNGAY"].Value.ToString();
                        string ID = dataGridView_dm_nap.Rows[i].Cells["ID"].Value.ToString();
                        // Strips the year and facility suffixes from the tender info by removing
                        // ';2018' through ';2024' and ';' plus the first two characters of
                        // MA_CSKCB. For example, 'QD1;G1;N2;2023;79' with MA_CSKCB '79001' gives
                        // 'QD1;G1;N2'. A MA_CSKCB shorter than two characters throws and ends the
                        // import.
                        string _NCTT = TT_THAU.Replace(";2018", "").Replace(";2019", "").Replace(";2020", "").Replace(";2021", "").Replace(";2022", "").Replace(";2023", "").Replace(";2024", "").Replace(";" + MA_CSKCB.Substring(0, 2), "");

                        // Added for every drug row, even when TT_THAU is empty. It matches the
                        // tender row by the stripped tender info, registration number, code and
                        // name, and stores the full TT_THAU in TTThau130. The values are written
                        // straight into the SQL text, and each statement simply follows the
                        // previous one with no separator.
                        ma_tt += "UPDATE dmttthuocvattutheongay SET TTThau130 = N'" + TT_THAU + "' WHERE TTThau = N'" + _NCTT + "' AND sodangky = '" + SO_DANG_KY + "' AND mabhyt = '" + MA_THUOC + "' AND tenbhyt = N'" + TEN_THUOC + "'";
                        txt_ma.Text = MA_THUOC;
                        txt_ten.Text = TEN_THUOC;

                        // Rows with empty tender info are not inserted; they only add their UPDATE
                        // to ma_tt.
                        if (TT_THAU != "")
                        {
                            // TT_THAU must have at least three ';'-separated parts, which go to
                            // txt_so_qd, cbo_goi_thau and cbo_nhom_thau. Fewer parts throw and
                            // stop the whole import.
                            string[] _thau = TT_THAU.Split(';') ;
                            txt_so_qd.Text = _thau[0];
                            cbo_goi_thau.Text = _thau[1];
                            cbo_nhom_thau.Text = _thau[2];

                            txt_cong_bo.Text = dataGridView_dm_nap.Rows[i].Cells["TU_NGAY"].Value.ToString();

                            // Both prices are parsed in the current culture, rounded to 2 places
                            // and printed with 3 decimals. An unparsable price throws and stops
                            // the import. These formatted values, not the raw cells, are inserted
                            // as DON_GIA and DON_GIA_BH.
                            txt_gia.Text = string.Format("{0:###0.000}", Math.Round(decimal.Parse(DON_GIA), 2));
                            txt_gia_bh.Text = string.Format("{0:###0.000}", Math.Round(decimal.Parse(DON_GIA_BH), 2));
                            // LOAI_THUOC codes 1 to 3 map to the type name stored in
                            // TEN_LOAI_THUOC. Any other code leaves whatever txt_ma_benh already
                            // held.
                            if (LOAI_THUOC == "1") txt_ma_benh.Text = "Tân dược";
                            if (LOAI_THUOC == "2") txt_ma_benh.Text = "Chế phẩm";
                            if (LOAI_THUOC == "3") txt_ma_benh.Text = "Vị thuốc";
                            txt_mahh.Text = i.ToString();
                            string lenh_1 = "INSERT INTO DM_THUOC_AX(STT, MA_THUOC, TEN_HOAT_CHAT, TEN_THUOC, DON_VI_TINH, HAM_LUONG, DUONG_DUNG, MA_DUONG_DUNG, DANG_BAO_CHE, SO_DANG_KY, SO_LUONG, DON_GIA, DON_GIA_BH, QUY_CACH, NHA_SX, NUOC_SX, NHA_THAU, TT_THAU, TU_NGAY, DEN_NGAY, MA_CSKCB, LOAI_THUOC, LOAI_THAU, HT_THAU, MA_DVKT, TCCL, BO_PHAN_VT, TEN_KHOA_HOC, NGUON_GOC, PP_CHEBIEN, MA_DL_NHAP, MA_DL_CB, TLHH_CB, TLHH_BQ, DENNGAY, ID,TEN_LOAI_THUOC ) ";
                            string lenh_2 = "VALUES(@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, @p13, @p14, @p15, @p16, @p17, @p18, @p19, @p20, @p21, @p22, @p23, @p24, @p25, @p26, @p27, @p28, @p29, @p30, @p31, @p32, @p33, @p34, @p35, @p36)";
                            // 37 values bound to @p0..@p36 in column order. Bo_nhan_doi_nhay turns
                            // each quadrupled apostrophe in the text fields into a pair.
                            string[] gia_tri = { sTT, MA_THUOC, Bo_nhan_doi_nhay(TEN_HOAT_CHAT), Bo_nhan_doi_nhay(TEN_THUOC), DON_VI_TINH, HAM_LUONG, DUONG_DUNG, MA_DUONG_DUNG, DANG_BAO_CHE, SO_DANG_KY, SO_LUONG, txt_gia.Text, txt_gia_bh.Text, QUY_CACH,
                                Bo_nhan_doi_nhay(NHA_SX), Bo_nhan_doi_nhay(NUOC_SX), Bo_nhan_doi_nhay(NHA_THAU), TT_THAU, TU_NGAY, DEN_NGAY, MA_CSKCB,
                                LOAI_THUOC, LOAI_THAU, HT_THAU, MA_DVKT, TCCL, Bo_nhan_doi_nhay(BO_PHAN_VT), Bo_nhan_doi_nhay(TEN_KHOA_HOC), Bo_nhan_doi_nhay(NGUON_GOC), Bo_nhan_doi_nhay(PP_CHEBIEN), MA_DL_NHAP, MA_DL_CB, TLHH_CB, TLHH_BQ, DENNGAY, ID, txt_ma_benh.Text };
                            cau_lenh = lenh_1 + lenh_2;
                            // Added to the same batch. It inserts a dot after the first two
                            // characters of any code that starts with '40' and has no dot, across
                            // the whole table. '40123' has length 5, so SUBSTRING(MA_THUOC, 3, 3)
                            // is '123' and the code becomes '40.123'.
                            cau_lenh += @" UPDATE DM_THUOC_AX
                                            SET MA_THUOC = LEFT(MA_THUOC, 2) + '.' + SUBSTRING(MA_THUOC, 3, LEN(MA_THUOC) - 2)
                                            WHERE LEFT(MA_THUOC, 2) = '40' AND CHARINDEX('.', MA_THUOC) = 0";
                            try
                            {
                                conn.Close();
                                conn.Open();
                                SqlCommand cmd = new SqlCommand(cau_lenh, conn);
                                Them_tham_so(cmd, gia_tri);
                                SqlDataReader dr = cmd.ExecuteReader();
                                conn.Close();
                            }
                            catch (Exception er)
                            {
                                // Errors whose message contains 'The statement has been
                                // terminated' are ignored silently. Any other error is shown and
                                // logged together with the full batch text.
                                if (er.Message.IndexOf("The statement has been terminated") == -1)
                                {
                                    Thong_bao(cau_lenh + "\r\n" + er.Message, "E_T001");
                                }
                            }
                        }
                    }
                    // Supply rows: every column read below must exist. A missing column or an
                    // unparsable price throws and stops the import.
                    if (cbo_loai_dm.Text == "Vật tư")
                    {
                        string sTT = dataGridView_dm_nap.Rows[i].Cells["STT"].Value.ToString();
                        string MA_VAT_TU = dataGridView_dm_nap.Rows[i].Cells["MA_VAT_TU"].Value.ToString();
                        string NHOM_VAT_TU = dataGridView_dm_nap.Rows[i].Cells["NHOM_VAT_TU"].Value.ToString();
                        string TEN_VAT_TU = dataGridView_dm_nap.Rows[i].Cells["TEN_VAT_TU"].Value.ToString();
                        string MA_HIEU = dataGridView_dm_nap.Rows[i].Cells["MA_HIEU"].Value.ToString();
                        string QUY_CACH = dataGridView_dm_nap.Rows[i].Cells["QUY_CACH"].Value.ToString();
                        string HANG_SX = dataGridView_dm_nap.Rows[i].Cells["HANG_SX"].Value.ToString();
                        string NUOC_SX = dataGridView_dm_nap.Rows[i].Cells["NUOC_SX"].Value.ToString();
                        string DON_VI_TINH = dataGridView_dm_nap.Rows[i].Cells["DON_VI_TINH"].Value.ToString();
                        string DON_GIA = dataGridView_dm_nap.Rows[i].Cells["DON_GIA"].Value.ToString();
                        string DON_GIA_BH = dataGridView_dm_nap.Rows[i].Cells["DON_GIA_BH"].Value.ToString();
                        string TYLE_TT_BH = dataGridView_dm_nap.Rows[i].Cells["TYLE_TT_BH"].Value.ToString();
                        string SO_LUONG = dataGridView_dm_nap.Rows[i].Cells["SO_LUONG"].Value.ToString();
                        string DINH_MUC = dataGridView_dm_nap.Rows[i].Cells["DINH_MUC"].Value.ToString();
                        string NHA_THAU = dataGridView_dm_nap.Rows[i].Cells["NHA_THAU"].Value.ToString();
                        string TT_THAU = dataGridView_dm_nap.Rows[i].Cells["TT_THAU"].Value.ToString();
                        string TU_NGAY = dataGridView_dm_nap.Rows[i].Cells["TU_NGAY"].Value.ToString();
                        string DEN_NGAY_HD = dataGridView_dm_nap.Rows[i].Cells["DEN_NGAY_HD"].Value.ToString();
                        string MA_CSKCB = dataGridView_dm_nap.Rows[i].Cells["MA_CSKCB"].Value.ToString();
                        string LOAI_THAU = dataGridView_dm_nap.Rows[i].Cells["LOAI_THAU"].Value.ToString();
                        string HT_THAU = dataGridView_dm_nap.Rows[i].Cells["HT_THAU"].Value.ToString();
                        string DENNGAY = dataGridView_dm_nap.Rows[i].Cells["DENNGAY"].Value.ToString();
                        string ID = dataGridView_dm_nap.Rows[i].Cells["ID"].Value.ToString();
                        txt_ttthau.Text = MA_VAT_TU;
                        txt_ten.Text = TEN_VAT_TU;
                        txt_mn_9324.Text = "10";
                        cbo_dvt.Text = DON_VI_TINH;
                        txt_ma.Text = MA_VAT_TU;
                        // txt_gia is only displayed. The raw DON_GIA cell text is inserted
                        // unchanged, while DON_GIA_BH goes in with 2-place rounding and 3
                        // decimals.
                        txt_gia.Text = string.Format("{0:###0.000}", Math.Round(decimal.Parse(DON_GIA), 2));
                        txt_gia_bh.Text = string.Format("{0:###0.000}", Math.Round(decimal.Parse(DON_GIA_BH), 2));
                        // The codes map to the text stored in TEN_LOAI_THAU and TEN_HT_THAU. Codes
                        // not listed give an empty string.
                        string loai_thau = "";
                        if (LOAI_THAU == "1") loai_thau = "Thầu tập trung";
                        if (LOAI_THAU == "2") loai_thau = "Thầu riêng tại cơ sở KCB";
                        string ht_thau = "";
                        if (HT_THAU == "1") ht_thau = "Đấu thầu rộng rãi";
                        if (HT_THAU == "2") ht_thau = "Đấu thầu hạn chế";
                        if (HT_THAU == "3") ht_thau = "Chỉ định thầu";
                        if (HT_THAU == "4") ht_thau = "Chào hành cạnh tranh";
                        if (HT_THAU == "5") ht_thau = "Mua sắm trực tiếp";
                        if (HT_THAU == "6") ht_thau = "Khác";


                        string lenh_1 = "INSERT INTO DM_VAT_TU_AX(STT, MA_VAT_TU, NHOM_VAT_TU, TEN_VAT_TU, MA_HIEU, QUY_CACH, HANG_SX, NUOC_SX, DON_VI_TINH, DON_GIA, DON_GIA_BH, TYLE_TT_BH, SO_LUONG, DINH_MUC, NHA_THAU, TT_THAU, TU_NGAY, DEN_NGAY_HD, MA_CSKCB, LOAI_THAU, HT_THAU, DENNGAY, ID, TEN_LOAI_THAU, TEN_HT_THAU) ";
                        string lenh_2 = "VALUES(@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, @p13, @p14, @p15, @p16, @p17, @p18, @p19, @p20, @p21, @p22, @p23, @p24 )";
                        // 25 values for @p0..@p24, in the column order of the INSERT above.
                        string[] gia_tri = { sTT, MA_VAT_TU, NHOM_VAT_TU, TEN_VAT_TU, MA_HIEU, QUY_CACH, HANG_SX, NUOC_SX, DON_VI_TINH, DON_GIA, txt_gia_bh.Text, TYLE_TT_BH, SO_LUONG, DINH_MUC, NHA_THAU, TT_THAU, TU_NGAY, DEN_NGAY_HD, MA_CSKCB, LOAI_THAU, HT_THAU, DENNGAY, ID, loai_thau, ht_thau };
                        cau_lenh = lenh_1 + lenh_2;


                        try
                        {
                            conn.Close();
                            conn.Open();
                            SqlCommand cmd = new SqlCommand(cau_lenh, conn);
                            Them_tham_so(cmd, gia_tri);
                            SqlDataReader dr = cmd.ExecuteReader();
                            conn.Close();
                        }
                        catch (Exception er)
                        {
                            // A failed insert shows the statement and error with the row index as
                            // the caption, and the loop continues.
                            MessageBox.Show(cau_lenh + " - " + er.Message, i.ToString());
                        }
                    }
                    // Staff rows are wrapped in their own try, so a missing or bad cell is
                    // reported and the next row is tried.
                    if (cbo_loai_dm.Text == "Nhân viên")
                    {
                        try
                        {
                            txt_mahh.Text = dataGridView_dm_nap.Rows[i].Cells["stt"].Value.ToString();
                            string MA_LOAI_KCB = dataGridView_dm_nap.Rows[i].Cells["MA_LOAI_KCB"].Value.ToString();
                            txt_ma.Text = dataGridView_dm_nap.Rows[i].Cells["MA_KHOA"].Value.ToString();
                            string TEN_KHOA = dataGridView_dm_nap.Rows[i].Cells["TEN_KHOA"].Value.ToString();
                            txt_ttthau.Text = dataGridView_dm_nap.Rows[i].Cells["MA_BHXH"].Value.ToString();
                            txt_ten.Text = dataGridView_dm_nap.Rows[i].Cells["HO_TEN"].Value.ToString();
                            txt_ttthau.Text = dataGridView_dm_nap.Rows[i].Cells["MA_BHXH"].Value.ToString();
                            txt_so_dk.Text = dataGridView_dm_nap.Rows[i].Cells["GIOI_TINH"].Value.ToString();
                            txt_ten_cot_ma_thuoc.Text = dataGridView_dm_nap.Rows[i].Cells["CHUCDANH_NN"].Value.ToString();
                            txt_ten_cot_ma_dv.Text = dataGridView_dm_nap.Rows[i].Cells["VI_TRI"].Value.ToString();
                            txt_ten_thuoc.Text = dataGridView_dm_nap.Rows[i].Cells["MACCHN"].Value.ToString();
                            string NGAYCAP_CCHN = dataGridView_dm_nap.Rows[i].Cells["NGAYCAP_CCHN"].Value.ToString();
                            txt_gia.Text = NGAYCAP_CCHN;
                            // Keeps the raw text when it is shorter than 10 characters or its
                            // first 10 characters do not parse in the current culture. Otherwise
                            // it stores the date as yyyyMMdd.
                            try
                            {
                                txt_gia.Text = DateTime.Parse(NGAYCAP_CCHN.Substring(0, 10)).ToString("yyyyMMdd");
                            }
                            catch
                            { }
                            txt_gia_bh.Text = dataGridView_dm_nap.Rows[i].Cells["NOICAP_CCHN"].Value.ToString();
                            txt_mn_9324.Text = dataGridView_dm_nap.Rows[i].Cells["PHAMVI_CM"].Value.ToString();
                            string PHAMVI_CMBS = dataGridView_dm_nap.Rows[i].Cells["PHAMVI_CMBS"].Value.ToString();
                            txt_ham_luong.Text = dataGridView_dm_nap.Rows[i].Cells["DVKT_KHAC"].Value.ToString();
                            string VB_PHANCONG = dataGridView_dm_nap.Rows[i].Cells["VB_PHANCONG"].Value.ToString();
                            string THOIGIAN_DK = dataGridView_dm_nap.Rows[i].Cells["THOIGIAN_DK"].Value.ToString();
                            string THOIGIAN_NGAY = dataGridView_dm_nap.Rows[i].Cells["THOIGIAN_NGAY"].Value.ToString();
                            string THOIGIAN_TUAN = dataGridView_dm_nap.Rows[i].Cells["THOIGIAN_TUAN"].Value.ToString();
                            string CSKCB_KHAC = dataGridView_dm_nap.Rows[i].Cells["CSKCB_KHAC"].Value.ToString();
                            string CSKCB_CGKT = dataGridView_dm_nap.Rows[i].Cells["CSKCB_CGKT"].Value.ToString();
                            string QD_CGKT = dataGridView_dm_nap.Rows[i].Cells["QD_CGKT"].Value.ToString();
                            // The start date may be in a column named TU_NGAY or TUNGAY. A lookup
                            // on an absent column throws and is ignored, and when both columns
                            // exist the TUNGAY value wins.
                            string TU_NGAY = "";
                            try
                            {
                                TU_NGAY = dataGridView_dm_nap.Rows[i].Cells["TU_NGAY"].Value.ToString();
                            }
                            catch { }
                            try
                            {
                                TU_NGAY = dataGridView_dm_nap.Rows[i].Cells["TUNGAY"].Value.ToString();
                            }
                            catch { }




                            // Same pattern for DEN_NGAY and DENNGAY.
                            string DEN_NGAY = "";
                            try
                            {
                                DEN_NGAY = dataGridView_dm_nap.Rows[i].Cells["DEN_NGAY"].Value.ToString();
                            }
                            catch { }
                            try
                            {
                                DEN_NGAY = dataGridView_dm_nap.Rows[i].Cells["DENNGAY"].Value.ToString();
                            }
                            catch { }

                            // ID stays empty when the sheet has no ID column.
                            string ID = "";
                            try
                            {
                                ID = dataGridView_dm_nap.Rows[i].Cells["ID"].Value.ToString();
                            }
                            catch { }
                            try
                            {
                                txt_cong_bo.Text = DateTime.Parse(dataGridView_dm_nap.Rows[i].Cells["NGAY_SINH"].Value.ToString()).ToString("yyyyMMdd HH:mm:ss");
                            }
                            catch
                            { }
                            // An empty MA_BHXH stops the whole loop. This row and all later rows
                            // are not inserted, and the completion message below is not shown.
                            if (txt_ttthau.Text == "")
                            {
                                MessageBox.Show(txt_ten.Text + " - Mã BHXH trống ", "Lỗi");
                                break;
                            }
                            string lenh_1 = " INSERT INTO DM_Nhan_Vien(STT,MA_LOAI_KCB,MA_KHOA,TEN_KHOA,MA_BHXH,HO_TEN,GIOI_TINH,CHUCDANH_NN,VI_TRI,MACCHN,NGAYCAP_CCHN,NOICAP_CCHN,PHAMVI_CM,PHAMVI_CMBS,DVKT_KHAC,VB_PHANCONG,THOIGIAN_DK,THOIGIAN_NGAY,THOIGIAN_TUAN,CSKCB_KHAC,CSKCB_CGKT,QD_CGKT,TU_NGAY,DEN_NGAY,ID) ";
                            string lenh_2 = "VALUES(@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, @p13, @p14, @p15, @p16, @p17, @p18, @p19, @p20, @p21, @p22, @p23, @p24)";
                            // Values for @p0..@p24 follow the INSERT column order. NGAYCAP_CCHN
                            // takes the reformatted date from txt_gia.
                            string[] gia_tri = { txt_mahh.Text, MA_LOAI_KCB, txt_ma.Text, TEN_KHOA, txt_ttthau.Text, txt_ten.Text, txt_so_dk.Text, txt_ten_cot_ma_thuoc.Text, txt_ten_cot_ma_dv.Text, txt_ten_thuoc.Text, txt_gia.Text, txt_gia_bh.Text, txt_mn_9324.Text, PHAMVI_CMBS, txt_ham_luong.Text, VB_PHANCONG, THOIGIAN_DK, THOIGIAN_NGAY, THOIGIAN_TUAN, CSKCB_KHAC, CSKCB_CGKT, QD_CGKT, TU_NGAY, DEN_NGAY, ID };
                            cau_lenh = lenh_1 + lenh_2;
                            try
                            {
                                conn.Close();
                                conn.Open();
                                SqlCommand cmd = new SqlCommand(cau_lenh, conn);
                                Them_tham_so(cmd, gia_tri);
                                SqlDataReader dr = cmd.ExecuteReader();
                                conn.Close();
                            }
                            catch (Exception er)
                            {
                                MessageBox.Show("Lỗi E02144: " + er.Message, "Thông báo");
                                // The failing statement is copied to the clipboard before the next
                                // message.
                                Clipboard.SetText(cau_lenh);
                                MessageBox.Show("Lỗi E02144: " + connectionString_130, "Thông báo");
                            }
                        }
                        catch (Exception er)
                        {
                            MessageBox.Show(cau_lenh + " - " + er.Message, i.ToString());
                        }
                    }
                    // Equipment rows are inserted exactly as read, with no formatting. A missing
                    // column throws and stops the import.
                    if (cbo_loai_dm.Text == "Trang thiết bị")
                    {
                        string STT = dataGridView_dm_nap.Rows[i].Cells["STT"].Value.ToString();
                        string TEN_TB = dataGridView_dm_nap.Rows[i].Cells["TEN_TB"].Value.ToString();
                        string KY_HIEU = dataGridView_dm_nap.Rows[i].Cells["KY_HIEU"].Value.ToString();
                        string CONGTY_SX = dataGridView_dm_nap.Rows[i].Cells["CONGTY_SX"].Value.ToString();
                        string NUOC_SX = dataGridView_dm_nap.Rows[i].Cells["NUOC_SX"].Value.ToString();
                        string NAM_SX = dataGridView_dm_nap.Rows[i].Cells["NAM_SX"].Value.ToString();
                        string NAM_SD = dataGridView_dm_nap.Rows[i].Cells["NAM_SD"].Value.ToString();
                        string MA_MAY = dataGridView_dm_nap.Rows[i].Cells["MA_MAY"].Value.ToString();
                        string SO_LUU_HANH = dataGridView_dm_nap.Rows[i].Cells["SO_LUU_HANH"].Value.ToString();
                        string HD_TU = dataGridView_dm_nap.Rows[i].Cells["HD_TU"].Value.ToString();
                        string HD_DEN = dataGridView_dm_nap.Rows[i].Cells["HD_DEN"].Value.ToString();
                        string TU_NGAY = dataGridView_dm_nap.Rows[i].Cells["TU_NGAY"].Value.ToString();
                        string DEN_NGAY = dataGridView_dm_nap.Rows[i].Cells["DEN_NGAY"].Value.ToString();
                        string ID = dataGridView_dm_nap.Rows[i].Cells["ID"].Value.ToString();
                        txt_ttthau.Text = STT;
                        txt_ten.Text = TEN_TB;

                        string lenh_1 = "INSERT INTO DM_THIET_BI_AX(STT, TEN_TB, KY_HIEU, CONGTY_SX, NUOC_SX, NAM_SX, NAM_SD, MA_MAY, SO_LUU_HANH, HD_TU, HD_DEN, TU_NGAY, DEN_NGAY, ID) ";
                        string lenh_2 = "VALUES(@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, @p13)";
                        string[] gia_tri = { STT, TEN_TB, KY_HIEU, CONGTY_SX, NUOC_SX, NAM_SX, NAM_SD, MA_MAY, SO_LUU_HANH, HD_TU, HD_DEN, TU_NGAY, DEN_NGAY, ID };
                        cau_lenh = lenh_1 + lenh_2;

                        try
                        {
                            conn.Close();
                            conn.Open();
                            SqlCommand cmd = new SqlCommand(cau_lenh, conn);
                            Them_tham_so(cmd, gia_tri);
                            SqlDataReader dr = cmd.ExecuteReader();
                            conn.Close();
                        }
                        catch (Exception er)
                        {
                            MessageBox.Show(cau_lenh + " - " + er.Message, i.ToString());
                        }
                    }
                    // Department rows carry only STT, MA and TEN.
                    if (cbo_loai_dm.Text == "Khoa phòng")
                    {
                        string STT = dataGridView_dm_nap.Rows[i].Cells["STT"].Value.ToString();
                        string MA = dataGridView_dm_nap.Rows[i].Cells["MA"].Value.ToString();
                        string TEN = dataGridView_dm_nap.Rows[i].Cells["TEN"].Value.ToString();
                        txt_ttthau.Text = STT; ;
                        txt_ma.Text = MA;
                        txt_ten.Text = TEN;

                        string lenh_1 = "INSERT INTO DM_KHOA_AX(STT, MA, TEN) ";
                        string lenh_2 = "VALUES(@p0, @p1, @p2)";
                        string[] gia_tri = { STT, MA, TEN };
                        cau_lenh = lenh_1 + lenh_2;

                        try
                        {
                            conn.Close();
                            conn.Open();
                            SqlCommand cmd = new SqlCommand(cau_lenh, conn);
                            Them_tham_so(cmd, gia_tri);
                            SqlDataReader dr = cmd.ExecuteReader();
                            conn.Close();
                        }
                        catch (Exception er)
                        {
                            MessageBox.Show(cau_lenh + " - " + er.Message, i.ToString());
                        }
                    }
                    // Blood-product rows add THETICH and GIATOIDA, inserted as text straight from
                    // the sheet.
                    if (cbo_loai_dm.Text == "Máu - Chế phẩm")
                    {
                        string STT = dataGridView_dm_nap.Rows[i].Cells["STT"].Value.ToString();
                        string MA = dataGridView_dm_nap.Rows[i].Cells["MA"].Value.ToString();
                        string TEN = dataGridView_dm_nap.Rows[i].Cells["TEN"].Value.ToString();
                        string THETICH = dataGridView_dm_nap.Rows[i].Cells["THETICH"].Value.ToString();
                        string GIATOIDA = dataGridView_dm_nap.Rows[i].Cells["GIATOIDA"].Value.ToString();

                        txt_ttthau.Text = STT; ;
                        txt_ma.Text = MA;
                        txt_ten.Text = TEN;

                        string lenh_1 = "INSERT INTO DM_MAU_CHE_PHAM(STT, MA, TEN,THETICH,GIATOIDA) ";
                        string lenh_2 = "VALUES(@p0, @p1, @p2, @p3, @p4)";
                        string[] gia_tri = { STT, MA, TEN, THETICH, GIATOIDA };
                        cau_lenh = lenh_1 + lenh_2;

                        try
                        {
                            conn.Close();
                            conn.Open();
                            SqlCommand cmd = new SqlCommand(cau_lenh, conn);
                            Them_tham_so(cmd, gia_tri);
                            SqlDataReader dr = cmd.ExecuteReader();
                            conn.Close();
                        }
                        catch (Exception er)
                        {
                            MessageBox.Show(cau_lenh + " - " + er.Message, i.ToString());
                        }
                    }
                    // Shown after the last row whether or not its inserts succeeded. 'Bệnh ICD10'
                    // has no branch above, so its rows insert nothing, yet this message still
                    // appears.
                    if (i == so_dong)
                    {
                        MessageBox.Show("Nap danh mục " + cbo_loai_dm.Text + " thành công", "Thông báo");
                    }
                }
                // The collected UPDATE text goes to the clipboard for the user to run separately; only 'Thuốc' collects
                // any, and an empty text would throw.
                if (ma_tt != "")
                {
                    MessageBox.Show("Chạy SQL cập nhật DM", "Thông báo");
                    Clipboard.SetText(ma_tt);
                }
            }
            catch (Exception er)
            {
                // An exception that escapes the per-row handlers ends the import here. It is shown
                // twice: once directly, and once through Thong_bao, which also logs it.
                MessageBox.Show(er.Message, "LỖI");
                Thong_bao(er.Message, "LỖI");
            }
        }

        private static void Them_tham_so(SqlCommand cmd, string[] gia_tri)
        {
            for (int k = 0; k < gia_tri.Length; k++)
            {
                cmd.Parameters.AddWithValue("@p" + k, gia_tri[k]);
            }
        }

        /// <summary>
        /// Collapses each pair of apostrophes into one. After the four-apostrophe Replace in
        /// btn_luu_dm_Click, 'a'b' arrives as 'a''''b' and leaves as 'a''b'.
        /// </summary>
        private static string Bo_nhan_doi_nhay(string s)
        {
            return s.Replace("''", "'");
        }

		/// <summary>
		/// Clicking the label rewrites every comma in DM_DICH_VU_AX.DON_GIA to a point, whatever
		/// type is selected, so '12,5' becomes '12.5'. The count shown is the number of rows
		/// changed.
		/// </summary>
		private void label1_Click(object sender, EventArgs e)
        {
            try
            {
                using (SqlConnection connection = new SqlConnection(connectionString_130))
                {
                    connection.Open();

                    // The LIKE filter limits the update, and so the reported count, to rows that
                    // contain a comma.
                    string updateQuery = @"
                UPDATE DM_DICH_VU_AX
                SET don_gia = REPLACE(DON_GIA, ',', '.')
                WHERE DON_GIA LIKE '%,%'";

                    using (SqlCommand command = new SqlCommand(updateQuery, connection))
                    {
                        int rowsAffected = command.ExecuteNonQuery();
                        MessageBox.Show(string.Format("Đã cập nhật {0} dòng.", rowsAffected), "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Lỗi: " + ex.Message, "Lỗi", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
		/// <summary>
		/// The same comma-to-point rewrite, with the table chosen by cbo_loai_dm. 'Thuốc' fixes
		/// DON_GIA in DM_THUOC_AX, and 'Vật tư' fixes DON_GIA and DON_GIA_BH in DM_VAT_TU_AX. Every
		/// other choice, an empty one included, falls back to DM_DICH_VU_AX.
		/// </summary>
		private void btn_fix_don_gia_Click(object sender, EventArgs e)
        {
            string Str_Query = "";
            if (cbo_loai_dm.Text == "Thuốc")
            {
                Str_Query = "UPDATE [DM_THUOC_AX] SET [DON_GIA] = REPLACE([DON_GIA], ',', '.') WHERE [DON_GIA] LIKE '%,%';";
            }
            else if (cbo_loai_dm.Text == "Vật tư")
            {
                Str_Query = "UPDATE [DM_VAT_TU_AX] SET [DON_GIA] = REPLACE([DON_GIA], ',', '.') WHERE [DON_GIA] LIKE '%,%';";
                // Two statements run in one batch, and ExecuteNonQuery returns their combined row
                // count. If 3 DON_GIA rows and 2 DON_GIA_BH rows change, the message reports 5.
                Str_Query = Str_Query + " UPDATE [DM_VAT_TU_AX] SET [DON_GIA_BH] = REPLACE([DON_GIA_BH], ',', '.') WHERE [DON_GIA_BH] LIKE '%,%';";
            }
            else
            {
                Str_Query = "UPDATE [DM_DICH_VU_AX] SET [DON_GIA] = REPLACE([DON_GIA], ',', '.') WHERE [DON_GIA] LIKE '%,%';";
            }

            try
            {
                // The using blocks close the connection even when the update fails.
                using (SqlConnection connection = new SqlConnection(connectionString_130))
                {
                    connection.Open();

                    using (SqlCommand command = new SqlCommand(Str_Query, connection))
                    {
                        int rowsAffected = command.ExecuteNonQuery();
                        MessageBox.Show(string.Format("Đã cập nhật {0} dòng.", rowsAffected), "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors here are only shown, not logged.
                MessageBox.Show("Lỗi: " + ex.Message, "Lỗi", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
	}

}
