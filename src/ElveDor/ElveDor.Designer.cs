namespace ElveDor
{
    public partial class ElveDor
    {
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ElveDor));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle8 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle9 = new System.Windows.Forms.DataGridViewCellStyle();
            this.tabPage_thiet_lap = new System.Windows.Forms.TabPage();
            this.cbo_loai_thiet_lap = new System.Windows.Forms.ComboBox();
            this.dataGridView_thiet_lap = new System.Windows.Forms.DataGridView();
            this.vitri = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.id = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ma_tl = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.thiet_lap = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ghi_chu = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.nhom = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.label7 = new System.Windows.Forms.Label();
            this.groupBox_config = new System.Windows.Forms.GroupBox();
            this.button1 = new System.Windows.Forms.Button();
            this.chk_xml_from_file = new System.Windows.Forms.CheckBox();
            this.cbo_server_his = new System.Windows.Forms.ComboBox();
            this.cbo_server_130 = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.txt_username_130 = new System.Windows.Forms.TextBox();
            this.txt_password_130 = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.chk_online_st = new System.Windows.Forms.CheckBox();
            this.txt_dev_pass = new System.Windows.Forms.TextBox();
            this.lbl_dotnet_ver = new System.Windows.Forms.Label();
            this.lbl_ver = new System.Windows.Forms.Label();
            this.lbl_open_date = new System.Windows.Forms.Label();
            this.cbo_phien_ban_his = new System.Windows.Forms.ComboBox();
            this.cbo_data_130 = new System.Windows.Forms.ComboBox();
            this.label42 = new System.Windows.Forms.Label();
            this.label23 = new System.Windows.Forms.Label();
            this.cbo_data_his = new System.Windows.Forms.ComboBox();
            this.btn_edit_config = new System.Windows.Forms.Button();
            this.btn_save_config = new System.Windows.Forms.Button();
            this.txt_key = new System.Windows.Forms.TextBox();
            this.txt_username_gdbh = new System.Windows.Forms.TextBox();
            this.txt_key_unlock = new System.Windows.Forms.TextBox();
            this.txt_password_gdbh = new System.Windows.Forms.TextBox();
            this.label29 = new System.Windows.Forms.Label();
            this.label_khoi_phuc = new System.Windows.Forms.Label();
            this.label19 = new System.Windows.Forms.Label();
            this.txt_path_checkout_vas = new System.Windows.Forms.TextBox();
            this.txt_username_his = new System.Windows.Forms.TextBox();
            this.txt_id_telegram = new System.Windows.Forms.TextBox();
            this.txt_token_telegram = new System.Windows.Forms.TextBox();
            this.txt_path_checkout_his = new System.Windows.Forms.TextBox();
            this.txt_path_checkin_vas = new System.Windows.Forms.TextBox();
            this.txt_password_his = new System.Windows.Forms.TextBox();
            this.txt_path_checkin_his = new System.Windows.Forms.TextBox();
            this.btn_ket_noi_130 = new System.Windows.Forms.Button();
            this.btn_ket_noi_his = new System.Windows.Forms.Button();
            this.label17 = new System.Windows.Forms.Label();
            this.label47 = new System.Windows.Forms.Label();
            this.lbl_ngay_het_han = new System.Windows.Forms.Label();
            this.label_ten_cskcb = new System.Windows.Forms.Label();
            this.txt_ban_quyen = new System.Windows.Forms.Label();
            this.label30 = new System.Windows.Forms.Label();
            this.label21 = new System.Windows.Forms.Label();
            this.label28 = new System.Windows.Forms.Label();
            this.label20 = new System.Windows.Forms.Label();
            this.label_ERROR_Path_Browse = new System.Windows.Forms.Label();
            this.label_HIS_Path_Browse = new System.Windows.Forms.Label();
            this.lbl_id_telegram = new System.Windows.Forms.Label();
            this.lbl_token_telegram = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.label_OK_Path_Browse = new System.Windows.Forms.Label();
            this.btn_luu_thiet_lap = new System.Windows.Forms.Button();
            this.lbl_ID_CPU = new System.Windows.Forms.Label();
            this.tabPage_XML = new System.Windows.Forms.TabPage();
            this.button2 = new System.Windows.Forms.Button();
            this.richTextBox_xml_full = new System.Windows.Forms.RichTextBox();
            this.richTextBox_XML = new System.Windows.Forms.RichTextBox();
            this.dataGridView_XML = new System.Windows.Forms.DataGridView();
            this.lbl_xml_type = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.Cbo_XML = new System.Windows.Forms.ComboBox();
            this.button_view_xml = new System.Windows.Forms.Button();
            this.btn_nap_xml = new System.Windows.Forms.Button();
            this.tabPage_thongbao = new System.Windows.Forms.TabPage();
            this.button_xoa_loi = new System.Windows.Forms.Button();
            this.button_xoa_ok = new System.Windows.Forms.Button();
            this.btn_thuc_hien = new System.Windows.Forms.Button();
            this.auto_stop = new System.Windows.Forms.CheckBox();
            this.label16 = new System.Windows.Forms.Label();
            this.btn_dung = new System.Windows.Forms.Button();
            this.btn_chay_lai = new System.Windows.Forms.Button();
            this.btn_gui_xml_loi = new System.Windows.Forms.Button();
            this.txt_xml_bo_loi = new System.Windows.Forms.TextBox();
            this.groupBox_log = new System.Windows.Forms.GroupBox();
            this.cbo_chon_hien_thi = new System.Windows.Forms.ComboBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.lbl_run_xml1 = new System.Windows.Forms.Label();
            this.lbl_run_xml3 = new System.Windows.Forms.Label();
            this.lbl_run_xml2 = new System.Windows.Forms.Label();
            this.lbl_run_xml5 = new System.Windows.Forms.Label();
            this.lbl_run_xml6 = new System.Windows.Forms.Label();
            this.lbl_run_xml7 = new System.Windows.Forms.Label();
            this.lbl_ma_cskcb = new System.Windows.Forms.Label();
            this.lbl_run_xml4 = new System.Windows.Forms.Label();
            this.lbl_run_xml12 = new System.Windows.Forms.Label();
            this.lbl_step_kien_count = new System.Windows.Forms.Label();
            this.lbl_run_xml11 = new System.Windows.Forms.Label();
            this.label_step_gui = new System.Windows.Forms.Label();
            this.lbl_run_xml8 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label26 = new System.Windows.Forms.Label();
            this.label24 = new System.Windows.Forms.Label();
            this.label_step_kiem_tra = new System.Windows.Forms.Label();
            this.lbl_dong_xml_con_lai = new System.Windows.Forms.Label();
            this.lbl_run_xml15 = new System.Windows.Forms.Label();
            this.lbl_run_xml13 = new System.Windows.Forms.Label();
            this.lbl_run_xml10 = new System.Windows.Forms.Label();
            this.lbl_run_xml9 = new System.Windows.Forms.Label();
            this.lbl_run_xml14 = new System.Windows.Forms.Label();
            this.lbl_checkin = new System.Windows.Forms.Label();
            this.chk_HoanThanhLuu = new System.Windows.Forms.CheckBox();
            this.chk_HoanThanhGui = new System.Windows.Forms.CheckBox();
            this.chk_HoanThanhKiemTra = new System.Windows.Forms.CheckBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.richTextBox_log_loi = new System.Windows.Forms.RichTextBox();
            this.richTextBox_log_OK = new System.Windows.Forms.RichTextBox();
            this.lbl_file_name = new System.Windows.Forms.Label();
            this.label_loi = new System.Windows.Forms.Label();
            this.lbl_so_luong = new System.Windows.Forms.Label();
            this.label_hs_gui = new System.Windows.Forms.Label();
            this.lbl_tong_so_file = new System.Windows.Forms.Label();
            this.txt_file_path = new System.Windows.Forms.TextBox();
            this.lbl_status = new System.Windows.Forms.Label();
            this.label_DangLay = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.lbl_DongHo = new System.Windows.Forms.Label();
            this.label_300 = new System.Windows.Forms.Label();
            this.lbl_DangChayKiemTra = new System.Windows.Forms.Label();
            this.txt_gioi_tinh = new System.Windows.Forms.TextBox();
            this.txt_ma_khoa_his = new System.Windows.Forms.TextBox();
            this.txt_ma_loai_kcb = new System.Windows.Forms.TextBox();
            this.txt_ten_khoa_his = new System.Windows.Forms.TextBox();
            this.txt_ten_loai_kcb = new System.Windows.Forms.TextBox();
            this.txt_ngay_tt = new System.Windows.Forms.TextBox();
            this.txt_ngay_rv = new System.Windows.Forms.TextBox();
            this.txt_ngay_vv = new System.Windows.Forms.TextBox();
            this.label22 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.label67 = new System.Windows.Forms.Label();
            this.label66 = new System.Windows.Forms.Label();
            this.txt_ngay_sinh = new System.Windows.Forms.TextBox();
            this.txt_ho_ten = new System.Windows.Forms.TextBox();
            this.txt_ma_lk = new System.Windows.Forms.TextBox();
            this.txt_ma_the = new System.Windows.Forms.TextBox();
            this.label15 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.lbl_thoi_gian_chay = new System.Windows.Forms.Label();
            this.tabControl_130 = new System.Windows.Forms.TabControl();
            this.tabPage_trang_thai = new System.Windows.Forms.TabPage();
            this.chk_auto = new System.Windows.Forms.CheckBox();
            this.txt_ten_hs_dm = new System.Windows.Forms.TextBox();
            this.txt_ma_lk_hs = new System.Windows.Forms.TextBox();
            this.btn_thuc_hien_xu_tri_hs = new System.Windows.Forms.Button();
            this.label41 = new System.Windows.Forms.Label();
            this.label40 = new System.Windows.Forms.Label();
            this.label39 = new System.Windows.Forms.Label();
            this.label_stt = new System.Windows.Forms.Label();
            this.label25 = new System.Windows.Forms.Label();
            this.label38 = new System.Windows.Forms.Label();
            this.cbo_hinh_thuc_xu_ly = new System.Windows.Forms.ComboBox();
            this.cbo_phan_loai_hs = new System.Windows.Forms.ComboBox();
            this.label37 = new System.Windows.Forms.Label();
            this.dataGridView_ds_hs_gui_loi = new System.Windows.Forms.DataGridView();
            this.btn_nap_ds_hs = new System.Windows.Forms.Button();
            this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.hệThốngToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.thiếtLậpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.chiTiếtXMLToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.nhậpDanhMụcÁnhXạToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.danhMụcToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.danhMụcDùngDùngChungToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.rUNSQLToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.cậpNhậtPhầnMềmToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.thoátPhầnMềmToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.gửiHồSơToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.trạngThàiGủiHồSơToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.kiểmTraThôngTinThẻBHYTToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.thốngKêToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.xemLỗiHồSơXMLToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.xemBáoCáoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.xemChiTiếtLỗiToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.danhSáchCheckinThẻBHYTToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.quảnLýChấmCôngToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.đếmMáyCLSToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.trợGiúpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.thôngTinVềPhầnMềmToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.websiteHỗTrợToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.đẩyLạiCheckinMLV60ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolXemGiờToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sửaFileXMLToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tạoLạiXMLToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.timer2 = new System.Windows.Forms.Timer(this.components);
            this.label_Tong_luot_checkin = new System.Windows.Forms.Label();
            this.label_so_hs_gui = new System.Windows.Forms.Label();
            this.label_so_hs_luu = new System.Windows.Forms.Label();
            this.tabPage_thiet_lap.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_thiet_lap)).BeginInit();
            this.groupBox_config.SuspendLayout();
            this.tabPage_XML.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_XML)).BeginInit();
            this.tabPage_thongbao.SuspendLayout();
            this.groupBox_log.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.tabControl_130.SuspendLayout();
            this.tabPage_trang_thai.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_ds_hs_gui_loi)).BeginInit();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabPage_thiet_lap
            // 
            this.tabPage_thiet_lap.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.tabPage_thiet_lap.Controls.Add(this.cbo_loai_thiet_lap);
            this.tabPage_thiet_lap.Controls.Add(this.dataGridView_thiet_lap);
            this.tabPage_thiet_lap.Controls.Add(this.label7);
            this.tabPage_thiet_lap.Controls.Add(this.groupBox_config);
            this.tabPage_thiet_lap.Controls.Add(this.btn_luu_thiet_lap);
            this.tabPage_thiet_lap.Controls.Add(this.lbl_ID_CPU);
            this.tabPage_thiet_lap.Location = new System.Drawing.Point(4, 22);
            this.tabPage_thiet_lap.Name = "tabPage_thiet_lap";
            this.tabPage_thiet_lap.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage_thiet_lap.Size = new System.Drawing.Size(1159, 636);
            this.tabPage_thiet_lap.TabIndex = 8;
            this.tabPage_thiet_lap.Text = "Thiết lập hệ thống";
            // 
            // cbo_loai_thiet_lap
            // 
            this.cbo_loai_thiet_lap.FormattingEnabled = true;
            this.cbo_loai_thiet_lap.Items.AddRange(new object[] {
            "Check-in",
            "XML 01",
            "XML 02",
            "XML 03",
            "XML 04",
            "XML 05",
            "XML 06",
            "XML 07",
            "XML 08",
            "XML 09",
            "XML 10",
            "XML 11",
            "XML 12",
            "XML 13",
            "XML 14",
            "XML 15",
            "Hệ thống",
            "Khác"});
            this.cbo_loai_thiet_lap.Location = new System.Drawing.Point(6, 240);
            this.cbo_loai_thiet_lap.Name = "cbo_loai_thiet_lap";
            this.cbo_loai_thiet_lap.Size = new System.Drawing.Size(100, 21);
            this.cbo_loai_thiet_lap.TabIndex = 34;
            this.cbo_loai_thiet_lap.SelectedIndexChanged += new System.EventHandler(this.cbo_loai_thiet_lap_SelectedIndexChanged);
            // 
            // dataGridView_thiet_lap
            // 
            this.dataGridView_thiet_lap.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridView_thiet_lap.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridView_thiet_lap.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView_thiet_lap.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.vitri,
            this.id,
            this.ma_tl,
            this.thiet_lap,
            this.ghi_chu,
            this.nhom});
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridView_thiet_lap.DefaultCellStyle = dataGridViewCellStyle2;
            this.dataGridView_thiet_lap.Location = new System.Drawing.Point(1, 267);
            this.dataGridView_thiet_lap.Name = "dataGridView_thiet_lap";
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridView_thiet_lap.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.dataGridView_thiet_lap.RowHeadersWidth = 51;
            this.dataGridView_thiet_lap.Size = new System.Drawing.Size(1158, 369);
            this.dataGridView_thiet_lap.TabIndex = 31;
            // 
            // vitri
            // 
            this.vitri.DataPropertyName = "vitri";
            this.vitri.HeaderText = "Vị trí";
            this.vitri.MinimumWidth = 6;
            this.vitri.Name = "vitri";
            this.vitri.Width = 70;
            // 
            // id
            // 
            this.id.DataPropertyName = "id";
            this.id.HeaderText = "ID";
            this.id.MinimumWidth = 6;
            this.id.Name = "id";
            this.id.Visible = false;
            this.id.Width = 125;
            // 
            // ma_tl
            // 
            this.ma_tl.DataPropertyName = "ten_cau_hinh";
            this.ma_tl.HeaderText = "Mã thiết lập";
            this.ma_tl.MinimumWidth = 6;
            this.ma_tl.Name = "ma_tl";
            this.ma_tl.Width = 200;
            // 
            // thiet_lap
            // 
            this.thiet_lap.DataPropertyName = "cau_hinh";
            this.thiet_lap.HeaderText = "Thiết lập";
            this.thiet_lap.MinimumWidth = 6;
            this.thiet_lap.Name = "thiet_lap";
            this.thiet_lap.Width = 80;
            // 
            // ghi_chu
            // 
            this.ghi_chu.DataPropertyName = "dien_giai";
            this.ghi_chu.HeaderText = "Ghi chú";
            this.ghi_chu.MinimumWidth = 6;
            this.ghi_chu.Name = "ghi_chu";
            this.ghi_chu.Width = 650;
            // 
            // nhom
            // 
            this.nhom.DataPropertyName = "nhom_tl";
            this.nhom.HeaderText = "Nhóm thiết lập";
            this.nhom.MinimumWidth = 6;
            this.nhom.Name = "nhom";
            this.nhom.Width = 125;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(6, 224);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(75, 13);
            this.label7.TabIndex = 22;
            this.label7.Text = "Nhóm thiết lập";
            // 
            // groupBox_config
            // 
            this.groupBox_config.Controls.Add(this.button1);
            this.groupBox_config.Controls.Add(this.chk_xml_from_file);
            this.groupBox_config.Controls.Add(this.cbo_server_his);
            this.groupBox_config.Controls.Add(this.cbo_server_130);
            this.groupBox_config.Controls.Add(this.label1);
            this.groupBox_config.Controls.Add(this.label2);
            this.groupBox_config.Controls.Add(this.label3);
            this.groupBox_config.Controls.Add(this.txt_username_130);
            this.groupBox_config.Controls.Add(this.txt_password_130);
            this.groupBox_config.Controls.Add(this.label4);
            this.groupBox_config.Controls.Add(this.checkBox1);
            this.groupBox_config.Controls.Add(this.chk_online_st);
            this.groupBox_config.Controls.Add(this.txt_dev_pass);
            this.groupBox_config.Controls.Add(this.lbl_dotnet_ver);
            this.groupBox_config.Controls.Add(this.lbl_ver);
            this.groupBox_config.Controls.Add(this.lbl_open_date);
            this.groupBox_config.Controls.Add(this.cbo_phien_ban_his);
            this.groupBox_config.Controls.Add(this.cbo_data_130);
            this.groupBox_config.Controls.Add(this.label42);
            this.groupBox_config.Controls.Add(this.label23);
            this.groupBox_config.Controls.Add(this.cbo_data_his);
            this.groupBox_config.Controls.Add(this.btn_edit_config);
            this.groupBox_config.Controls.Add(this.btn_save_config);
            this.groupBox_config.Controls.Add(this.txt_key);
            this.groupBox_config.Controls.Add(this.txt_username_gdbh);
            this.groupBox_config.Controls.Add(this.txt_key_unlock);
            this.groupBox_config.Controls.Add(this.txt_password_gdbh);
            this.groupBox_config.Controls.Add(this.label29);
            this.groupBox_config.Controls.Add(this.label_khoi_phuc);
            this.groupBox_config.Controls.Add(this.label19);
            this.groupBox_config.Controls.Add(this.txt_path_checkout_vas);
            this.groupBox_config.Controls.Add(this.txt_username_his);
            this.groupBox_config.Controls.Add(this.txt_id_telegram);
            this.groupBox_config.Controls.Add(this.txt_token_telegram);
            this.groupBox_config.Controls.Add(this.txt_path_checkout_his);
            this.groupBox_config.Controls.Add(this.txt_path_checkin_vas);
            this.groupBox_config.Controls.Add(this.txt_password_his);
            this.groupBox_config.Controls.Add(this.txt_path_checkin_his);
            this.groupBox_config.Controls.Add(this.btn_ket_noi_130);
            this.groupBox_config.Controls.Add(this.btn_ket_noi_his);
            this.groupBox_config.Controls.Add(this.label17);
            this.groupBox_config.Controls.Add(this.label47);
            this.groupBox_config.Controls.Add(this.lbl_ngay_het_han);
            this.groupBox_config.Controls.Add(this.label_ten_cskcb);
            this.groupBox_config.Controls.Add(this.txt_ban_quyen);
            this.groupBox_config.Controls.Add(this.label30);
            this.groupBox_config.Controls.Add(this.label21);
            this.groupBox_config.Controls.Add(this.label28);
            this.groupBox_config.Controls.Add(this.label20);
            this.groupBox_config.Controls.Add(this.label_ERROR_Path_Browse);
            this.groupBox_config.Controls.Add(this.label_HIS_Path_Browse);
            this.groupBox_config.Controls.Add(this.lbl_id_telegram);
            this.groupBox_config.Controls.Add(this.lbl_token_telegram);
            this.groupBox_config.Controls.Add(this.label10);
            this.groupBox_config.Controls.Add(this.label_OK_Path_Browse);
            this.groupBox_config.Location = new System.Drawing.Point(3, 6);
            this.groupBox_config.Name = "groupBox_config";
            this.groupBox_config.Size = new System.Drawing.Size(1150, 209);
            this.groupBox_config.TabIndex = 30;
            this.groupBox_config.TabStop = false;
            this.groupBox_config.Text = "Thiết lập kết nối";
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(841, 175);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(107, 23);
            this.button1.TabIndex = 47;
            this.button1.Text = "Thông tin chữ ký";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // chk_xml_from_file
            // 
            this.chk_xml_from_file.AutoSize = true;
            this.chk_xml_from_file.Location = new System.Drawing.Point(1069, 74);
            this.chk_xml_from_file.Name = "chk_xml_from_file";
            this.chk_xml_from_file.Size = new System.Drawing.Size(73, 17);
            this.chk_xml_from_file.TabIndex = 48;
            this.chk_xml_from_file.Text = "XML FILE";
            this.chk_xml_from_file.UseVisualStyleBackColor = true;
            // 
            // cbo_server_his
            // 
            this.cbo_server_his.FormattingEnabled = true;
            this.cbo_server_his.Location = new System.Drawing.Point(123, 43);
            this.cbo_server_his.Name = "cbo_server_his";
            this.cbo_server_his.Size = new System.Drawing.Size(160, 21);
            this.cbo_server_his.TabIndex = 47;
            this.cbo_server_his.Text = "copy.";
            this.cbo_server_his.TextChanged += new System.EventHandler(this.cbo_server_his_TextChanged);
            // 
            // cbo_server_130
            // 
            this.cbo_server_130.FormattingEnabled = true;
            this.cbo_server_130.Location = new System.Drawing.Point(123, 15);
            this.cbo_server_130.Name = "cbo_server_130";
            this.cbo_server_130.Size = new System.Drawing.Size(160, 21);
            this.cbo_server_130.TabIndex = 47;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(608, 21);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(81, 13);
            this.label1.TabIndex = 46;
            this.label1.Text = "Tên dữ liệu 130";
            this.label1.Click += new System.EventHandler(this.label1_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(300, 20);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(55, 13);
            this.label2.TabIndex = 44;
            this.label2.Text = "Username";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(442, 20);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(53, 13);
            this.label3.TabIndex = 43;
            this.label3.Text = "Password";
            // 
            // txt_username_130
            // 
            this.txt_username_130.Location = new System.Drawing.Point(358, 17);
            this.txt_username_130.Name = "txt_username_130";
            this.txt_username_130.Size = new System.Drawing.Size(71, 20);
            this.txt_username_130.TabIndex = 41;
            // 
            // txt_password_130
            // 
            this.txt_password_130.Location = new System.Drawing.Point(496, 17);
            this.txt_password_130.Name = "txt_password_130";
            this.txt_password_130.PasswordChar = '*';
            this.txt_password_130.Size = new System.Drawing.Size(106, 20);
            this.txt_password_130.TabIndex = 42;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(50, 20);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(69, 13);
            this.label4.TabIndex = 45;
            this.label4.Text = "Máy chủ 130";
            this.label4.Click += new System.EventHandler(this.label4_Click);
            // 
            // checkBox1
            // 
            this.checkBox1.AutoSize = true;
            this.checkBox1.Enabled = false;
            this.checkBox1.Location = new System.Drawing.Point(933, 20);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new System.Drawing.Size(15, 14);
            this.checkBox1.TabIndex = 38;
            this.checkBox1.UseVisualStyleBackColor = true;
            // 
            // chk_online_st
            // 
            this.chk_online_st.AutoSize = true;
            this.chk_online_st.Enabled = false;
            this.chk_online_st.Location = new System.Drawing.Point(933, 47);
            this.chk_online_st.Name = "chk_online_st";
            this.chk_online_st.Size = new System.Drawing.Size(15, 14);
            this.chk_online_st.TabIndex = 38;
            this.chk_online_st.UseVisualStyleBackColor = true;
            // 
            // txt_dev_pass
            // 
            this.txt_dev_pass.Location = new System.Drawing.Point(1050, 16);
            this.txt_dev_pass.Name = "txt_dev_pass";
            this.txt_dev_pass.PasswordChar = '*';
            this.txt_dev_pass.Size = new System.Drawing.Size(88, 20);
            this.txt_dev_pass.TabIndex = 37;
            this.txt_dev_pass.TextChanged += new System.EventHandler(this.txt_dev_pass_TextChanged);
            // 
            // lbl_dotnet_ver
            // 
            this.lbl_dotnet_ver.AutoSize = true;
            this.lbl_dotnet_ver.Location = new System.Drawing.Point(913, 102);
            this.lbl_dotnet_ver.Name = "lbl_dotnet_ver";
            this.lbl_dotnet_ver.Size = new System.Drawing.Size(52, 13);
            this.lbl_dotnet_ver.TabIndex = 36;
            this.lbl_dotnet_ver.Text = "DOTNET";
            // 
            // lbl_ver
            // 
            this.lbl_ver.AutoSize = true;
            this.lbl_ver.Location = new System.Drawing.Point(1022, 103);
            this.lbl_ver.Name = "lbl_ver";
            this.lbl_ver.Size = new System.Drawing.Size(38, 13);
            this.lbl_ver.TabIndex = 22;
            this.lbl_ver.Text = "lbl_ver";
            this.lbl_ver.Click += new System.EventHandler(this.lbl_ver_Click);
            // 
            // lbl_open_date
            // 
            this.lbl_open_date.AutoSize = true;
            this.lbl_open_date.Location = new System.Drawing.Point(1022, 129);
            this.lbl_open_date.Name = "lbl_open_date";
            this.lbl_open_date.Size = new System.Drawing.Size(74, 13);
            this.lbl_open_date.TabIndex = 22;
            this.lbl_open_date.Text = "lbl_open_date";
            // 
            // cbo_phien_ban_his
            // 
            this.cbo_phien_ban_his.FormattingEnabled = true;
            this.cbo_phien_ban_his.Items.AddRange(new object[] {
            "3.0",
            "6.0",
            "Khác"});
            this.cbo_phien_ban_his.Location = new System.Drawing.Point(1050, 43);
            this.cbo_phien_ban_his.Name = "cbo_phien_ban_his";
            this.cbo_phien_ban_his.Size = new System.Drawing.Size(88, 21);
            this.cbo_phien_ban_his.TabIndex = 35;
            // 
            // cbo_data_130
            // 
            this.cbo_data_130.FormattingEnabled = true;
            this.cbo_data_130.Location = new System.Drawing.Point(691, 17);
            this.cbo_data_130.Name = "cbo_data_130";
            this.cbo_data_130.Size = new System.Drawing.Size(170, 21);
            this.cbo_data_130.TabIndex = 34;
            // 
            // label42
            // 
            this.label42.AutoSize = true;
            this.label42.Location = new System.Drawing.Point(971, 46);
            this.label42.Name = "label42";
            this.label42.Size = new System.Drawing.Size(76, 13);
            this.label42.TabIndex = 25;
            this.label42.Text = "Phiên bản HIS";
            // 
            // label23
            // 
            this.label23.AutoSize = true;
            this.label23.Location = new System.Drawing.Point(608, 48);
            this.label23.Name = "label23";
            this.label23.Size = new System.Drawing.Size(81, 13);
            this.label23.TabIndex = 25;
            this.label23.Text = "Tên dữ liệu HIS";
            // 
            // cbo_data_his
            // 
            this.cbo_data_his.FormattingEnabled = true;
            this.cbo_data_his.Location = new System.Drawing.Point(691, 44);
            this.cbo_data_his.Name = "cbo_data_his";
            this.cbo_data_his.Size = new System.Drawing.Size(170, 21);
            this.cbo_data_his.TabIndex = 0;
            // 
            // btn_edit_config
            // 
            this.btn_edit_config.Image = ((System.Drawing.Image)(resources.GetObject("btn_edit_config.Image")));
            this.btn_edit_config.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btn_edit_config.Location = new System.Drawing.Point(963, 176);
            this.btn_edit_config.Name = "btn_edit_config";
            this.btn_edit_config.Size = new System.Drawing.Size(86, 24);
            this.btn_edit_config.TabIndex = 28;
            this.btn_edit_config.Text = "      Sửa Config";
            this.btn_edit_config.UseVisualStyleBackColor = true;
            this.btn_edit_config.Click += new System.EventHandler(this.btn_edit_config_Click);
            // 
            // btn_save_config
            // 
            this.btn_save_config.Image = ((System.Drawing.Image)(resources.GetObject("btn_save_config.Image")));
            this.btn_save_config.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btn_save_config.Location = new System.Drawing.Point(1059, 176);
            this.btn_save_config.Name = "btn_save_config";
            this.btn_save_config.Size = new System.Drawing.Size(87, 24);
            this.btn_save_config.TabIndex = 28;
            this.btn_save_config.Text = "     Lưu Config";
            this.btn_save_config.UseVisualStyleBackColor = true;
            this.btn_save_config.Click += new System.EventHandler(this.btn_save_config_Click);
            // 
            // txt_key
            // 
            this.txt_key.Location = new System.Drawing.Point(123, 126);
            this.txt_key.Name = "txt_key";
            this.txt_key.Size = new System.Drawing.Size(100, 20);
            this.txt_key.TabIndex = 31;
            // 
            // txt_username_gdbh
            // 
            this.txt_username_gdbh.Location = new System.Drawing.Point(123, 97);
            this.txt_username_gdbh.Name = "txt_username_gdbh";
            this.txt_username_gdbh.Size = new System.Drawing.Size(76, 20);
            this.txt_username_gdbh.TabIndex = 31;
            this.txt_username_gdbh.TextChanged += new System.EventHandler(this.txt_username_gdbh_TextChanged);
            // 
            // txt_key_unlock
            // 
            this.txt_key_unlock.Location = new System.Drawing.Point(311, 125);
            this.txt_key_unlock.Name = "txt_key_unlock";
            this.txt_key_unlock.Size = new System.Drawing.Size(431, 20);
            this.txt_key_unlock.TabIndex = 31;
            this.txt_key_unlock.TextChanged += new System.EventHandler(this.txt_key_unlock_TextChanged);
            // 
            // txt_password_gdbh
            // 
            this.txt_password_gdbh.Location = new System.Drawing.Point(266, 98);
            this.txt_password_gdbh.Name = "txt_password_gdbh";
            this.txt_password_gdbh.PasswordChar = '*';
            this.txt_password_gdbh.Size = new System.Drawing.Size(77, 20);
            this.txt_password_gdbh.TabIndex = 31;
            // 
            // label29
            // 
            this.label29.AutoSize = true;
            this.label29.Location = new System.Drawing.Point(300, 47);
            this.label29.Name = "label29";
            this.label29.Size = new System.Drawing.Size(55, 13);
            this.label29.TabIndex = 22;
            this.label29.Text = "Username";
            // 
            // label_khoi_phuc
            // 
            this.label_khoi_phuc.AutoSize = true;
            this.label_khoi_phuc.Location = new System.Drawing.Point(962, 21);
            this.label_khoi_phuc.Name = "label_khoi_phuc";
            this.label_khoi_phuc.Size = new System.Drawing.Size(85, 13);
            this.label_khoi_phuc.TabIndex = 21;
            this.label_khoi_phuc.Text = "Admin Password";
            this.label_khoi_phuc.Click += new System.EventHandler(this.label_khoi_phuc_Click);
            // 
            // label19
            // 
            this.label19.AutoSize = true;
            this.label19.Location = new System.Drawing.Point(442, 47);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(53, 13);
            this.label19.TabIndex = 21;
            this.label19.Text = "Password";
            // 
            // txt_path_checkout_vas
            // 
            this.txt_path_checkout_vas.Location = new System.Drawing.Point(887, 71);
            this.txt_path_checkout_vas.Name = "txt_path_checkout_vas";
            this.txt_path_checkout_vas.Size = new System.Drawing.Size(180, 20);
            this.txt_path_checkout_vas.TabIndex = 26;
            this.txt_path_checkout_vas.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.txt_path_checkout_vas_MouseDoubleClick);
            // 
            // txt_username_his
            // 
            this.txt_username_his.Location = new System.Drawing.Point(358, 44);
            this.txt_username_his.Name = "txt_username_his";
            this.txt_username_his.Size = new System.Drawing.Size(71, 20);
            this.txt_username_his.TabIndex = 19;
            // 
            // txt_id_telegram
            // 
            this.txt_id_telegram.Location = new System.Drawing.Point(814, 98);
            this.txt_id_telegram.Name = "txt_id_telegram";
            this.txt_id_telegram.Size = new System.Drawing.Size(89, 20);
            this.txt_id_telegram.TabIndex = 26;
            // 
            // txt_token_telegram
            // 
            this.txt_token_telegram.Location = new System.Drawing.Point(437, 99);
            this.txt_token_telegram.Name = "txt_token_telegram";
            this.txt_token_telegram.Size = new System.Drawing.Size(305, 20);
            this.txt_token_telegram.TabIndex = 26;
            // 
            // txt_path_checkout_his
            // 
            this.txt_path_checkout_his.Location = new System.Drawing.Point(660, 71);
            this.txt_path_checkout_his.Name = "txt_path_checkout_his";
            this.txt_path_checkout_his.Size = new System.Drawing.Size(195, 20);
            this.txt_path_checkout_his.TabIndex = 26;
            this.txt_path_checkout_his.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.txt_path_checkout_his_MouseDoubleClick);
            // 
            // txt_path_checkin_vas
            // 
            this.txt_path_checkin_vas.Location = new System.Drawing.Point(315, 71);
            this.txt_path_checkin_vas.Name = "txt_path_checkin_vas";
            this.txt_path_checkin_vas.Size = new System.Drawing.Size(179, 20);
            this.txt_path_checkin_vas.TabIndex = 26;
            this.txt_path_checkin_vas.Text = "copy.";
            this.txt_path_checkin_vas.TextChanged += new System.EventHandler(this.txt_path_checkin_vas_TextChanged);
            this.txt_path_checkin_vas.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.txt_path_checkin_vas_MouseDoubleClick);
            // 
            // txt_password_his
            // 
            this.txt_password_his.Location = new System.Drawing.Point(496, 44);
            this.txt_password_his.Name = "txt_password_his";
            this.txt_password_his.PasswordChar = '*';
            this.txt_password_his.Size = new System.Drawing.Size(106, 20);
            this.txt_password_his.TabIndex = 20;
            // 
            // txt_path_checkin_his
            // 
            this.txt_path_checkin_his.Location = new System.Drawing.Point(123, 71);
            this.txt_path_checkin_his.Name = "txt_path_checkin_his";
            this.txt_path_checkin_his.Size = new System.Drawing.Size(160, 20);
            this.txt_path_checkin_his.TabIndex = 26;
            this.txt_path_checkin_his.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.txt_path_xml_his_MouseDoubleClick);
            // 
            // btn_ket_noi_130
            // 
            this.btn_ket_noi_130.Image = ((System.Drawing.Image)(resources.GetObject("btn_ket_noi_130.Image")));
            this.btn_ket_noi_130.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btn_ket_noi_130.Location = new System.Drawing.Point(868, 16);
            this.btn_ket_noi_130.Name = "btn_ket_noi_130";
            this.btn_ket_noi_130.Size = new System.Drawing.Size(84, 23);
            this.btn_ket_noi_130.TabIndex = 23;
            this.btn_ket_noi_130.Text = "    Kết nối   ";
            this.btn_ket_noi_130.UseVisualStyleBackColor = true;
            this.btn_ket_noi_130.Click += new System.EventHandler(this.btn_ket_noi_130_Click);
            // 
            // btn_ket_noi_his
            // 
            this.btn_ket_noi_his.Image = ((System.Drawing.Image)(resources.GetObject("btn_ket_noi_his.Image")));
            this.btn_ket_noi_his.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btn_ket_noi_his.Location = new System.Drawing.Point(868, 43);
            this.btn_ket_noi_his.Name = "btn_ket_noi_his";
            this.btn_ket_noi_his.Size = new System.Drawing.Size(84, 23);
            this.btn_ket_noi_his.TabIndex = 23;
            this.btn_ket_noi_his.Text = "    Kết nối   ";
            this.btn_ket_noi_his.UseVisualStyleBackColor = true;
            this.btn_ket_noi_his.Click += new System.EventHandler(this.btn_ket_noi_Click);
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(49, 48);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(72, 13);
            this.label17.TabIndex = 24;
            this.label17.Text = "Máy chủ HIS:";
            this.label17.Click += new System.EventHandler(this.label17_Click);
            // 
            // label47
            // 
            this.label47.AutoSize = true;
            this.label47.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label47.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
            this.label47.Location = new System.Drawing.Point(748, 127);
            this.label47.Name = "label47";
            this.label47.Size = new System.Drawing.Size(93, 16);
            this.label47.TabIndex = 24;
            this.label47.Text = "Ngày hết hạn: ";
            // 
            // lbl_ngay_het_han
            // 
            this.lbl_ngay_het_han.AutoSize = true;
            this.lbl_ngay_het_han.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbl_ngay_het_han.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
            this.lbl_ngay_het_han.Location = new System.Drawing.Point(838, 128);
            this.lbl_ngay_het_han.Name = "lbl_ngay_het_han";
            this.lbl_ngay_het_han.Size = new System.Drawing.Size(72, 16);
            this.lbl_ngay_het_han.TabIndex = 24;
            this.lbl_ngay_het_han.Text = "01/01/2020";
            // 
            // label_ten_cskcb
            // 
            this.label_ten_cskcb.AutoSize = true;
            this.label_ten_cskcb.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label_ten_cskcb.ForeColor = System.Drawing.Color.Blue;
            this.label_ten_cskcb.Location = new System.Drawing.Point(120, 150);
            this.label_ten_cskcb.Name = "label_ten_cskcb";
            this.label_ten_cskcb.Size = new System.Drawing.Size(81, 16);
            this.label_ten_cskcb.TabIndex = 24;
            this.label_ten_cskcb.Text = "Tên đơn vị";
            this.label_ten_cskcb.TextChanged += new System.EventHandler(this.label_ten_cskcb_TextChanged);
            // 
            // txt_ban_quyen
            // 
            this.txt_ban_quyen.AutoSize = true;
            this.txt_ban_quyen.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txt_ban_quyen.ForeColor = System.Drawing.Color.Coral;
            this.txt_ban_quyen.Location = new System.Drawing.Point(748, 150);
            this.txt_ban_quyen.Name = "txt_ban_quyen";
            this.txt_ban_quyen.Size = new System.Drawing.Size(248, 16);
            this.txt_ban_quyen.TabIndex = 24;
            this.txt_ban_quyen.Text = "Bản quyển của bạn còn lại 00 ngày";
            // 
            // label30
            // 
            this.label30.AutoSize = true;
            this.label30.Location = new System.Drawing.Point(242, 129);
            this.label30.Name = "label30";
            this.label30.Size = new System.Drawing.Size(66, 13);
            this.label30.TabIndex = 24;
            this.label30.Text = "Mã mở khóa";
            this.label30.Click += new System.EventHandler(this.label30_Click);
            // 
            // label21
            // 
            this.label21.AutoSize = true;
            this.label21.Location = new System.Drawing.Point(215, 102);
            this.label21.Name = "label21";
            this.label21.Size = new System.Drawing.Size(52, 13);
            this.label21.TabIndex = 24;
            this.label21.Text = "Mật khẩu";
            // 
            // label28
            // 
            this.label28.AutoSize = true;
            this.label28.Location = new System.Drawing.Point(66, 130);
            this.label28.Name = "label28";
            this.label28.Size = new System.Drawing.Size(52, 13);
            this.label28.TabIndex = 24;
            this.label28.Text = "Mã khóa:";
            // 
            // label20
            // 
            this.label20.AutoSize = true;
            this.label20.Location = new System.Drawing.Point(18, 101);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(106, 13);
            this.label20.TabIndex = 24;
            this.label20.Text = "Tên ĐN cổng GĐBH";
            // 
            // label_ERROR_Path_Browse
            // 
            this.label_ERROR_Path_Browse.AutoSize = true;
            this.label_ERROR_Path_Browse.Location = new System.Drawing.Point(859, 75);
            this.label_ERROR_Path_Browse.Name = "label_ERROR_Path_Browse";
            this.label_ERROR_Path_Browse.Size = new System.Drawing.Size(28, 13);
            this.label_ERROR_Path_Browse.TabIndex = 24;
            this.label_ERROR_Path_Browse.Text = "VAS";
            // 
            // label_HIS_Path_Browse
            // 
            this.label_HIS_Path_Browse.AutoSize = true;
            this.label_HIS_Path_Browse.Location = new System.Drawing.Point(10, 75);
            this.label_HIS_Path_Browse.Name = "label_HIS_Path_Browse";
            this.label_HIS_Path_Browse.Size = new System.Drawing.Size(115, 13);
            this.label_HIS_Path_Browse.TabIndex = 24;
            this.label_HIS_Path_Browse.Text = "Thư mục Checkin: HIS";
            this.label_HIS_Path_Browse.Click += new System.EventHandler(this.label_HIS_Path_Browse_Click);
            // 
            // lbl_id_telegram
            // 
            this.lbl_id_telegram.AutoSize = true;
            this.lbl_id_telegram.Location = new System.Drawing.Point(752, 102);
            this.lbl_id_telegram.Name = "lbl_id_telegram";
            this.lbl_id_telegram.Size = new System.Drawing.Size(62, 13);
            this.lbl_id_telegram.TabIndex = 24;
            this.lbl_id_telegram.Text = "ID Telegam";
            // 
            // lbl_token_telegram
            // 
            this.lbl_token_telegram.AutoSize = true;
            this.lbl_token_telegram.Location = new System.Drawing.Point(356, 102);
            this.lbl_token_telegram.Name = "lbl_token_telegram";
            this.lbl_token_telegram.Size = new System.Drawing.Size(82, 13);
            this.lbl_token_telegram.TabIndex = 24;
            this.lbl_token_telegram.Text = "Token Telegam";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(540, 75);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(122, 13);
            this.label10.TabIndex = 24;
            this.label10.Text = "Thư mục Checkout: HIS";
            // 
            // label_OK_Path_Browse
            // 
            this.label_OK_Path_Browse.AutoSize = true;
            this.label_OK_Path_Browse.Location = new System.Drawing.Point(288, 75);
            this.label_OK_Path_Browse.Name = "label_OK_Path_Browse";
            this.label_OK_Path_Browse.Size = new System.Drawing.Size(28, 13);
            this.label_OK_Path_Browse.TabIndex = 24;
            this.label_OK_Path_Browse.Text = "VAS";
            // 
            // btn_luu_thiet_lap
            // 
            this.btn_luu_thiet_lap.Image = ((System.Drawing.Image)(resources.GetObject("btn_luu_thiet_lap.Image")));
            this.btn_luu_thiet_lap.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btn_luu_thiet_lap.Location = new System.Drawing.Point(108, 238);
            this.btn_luu_thiet_lap.Name = "btn_luu_thiet_lap";
            this.btn_luu_thiet_lap.Size = new System.Drawing.Size(90, 24);
            this.btn_luu_thiet_lap.TabIndex = 28;
            this.btn_luu_thiet_lap.Text = "     Lưu thiết lập";
            this.btn_luu_thiet_lap.UseVisualStyleBackColor = true;
            this.btn_luu_thiet_lap.Click += new System.EventHandler(this.btn_luu_thiet_lap_Click);
            // 
            // lbl_ID_CPU
            // 
            this.lbl_ID_CPU.AutoSize = true;
            this.lbl_ID_CPU.Location = new System.Drawing.Point(1048, 251);
            this.lbl_ID_CPU.Name = "lbl_ID_CPU";
            this.lbl_ID_CPU.Size = new System.Drawing.Size(46, 13);
            this.lbl_ID_CPU.TabIndex = 24;
            this.lbl_ID_CPU.Text = "ID_CPU";
            // 
            // tabPage_XML
            // 
            this.tabPage_XML.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.tabPage_XML.Controls.Add(this.button2);
            this.tabPage_XML.Controls.Add(this.richTextBox_xml_full);
            this.tabPage_XML.Controls.Add(this.richTextBox_XML);
            this.tabPage_XML.Controls.Add(this.dataGridView_XML);
            this.tabPage_XML.Controls.Add(this.lbl_xml_type);
            this.tabPage_XML.Controls.Add(this.label6);
            this.tabPage_XML.Controls.Add(this.Cbo_XML);
            this.tabPage_XML.Controls.Add(this.button_view_xml);
            this.tabPage_XML.Controls.Add(this.btn_nap_xml);
            this.tabPage_XML.Location = new System.Drawing.Point(4, 22);
            this.tabPage_XML.Name = "tabPage_XML";
            this.tabPage_XML.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage_XML.Size = new System.Drawing.Size(1159, 636);
            this.tabPage_XML.TabIndex = 1;
            this.tabPage_XML.Text = "XML";
            // 
            // button2
            // 
            this.button2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.button2.Location = new System.Drawing.Point(996, 10);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(78, 23);
            this.button2.TabIndex = 40;
            this.button2.Text = "Đọc file XML";
            this.button2.UseVisualStyleBackColor = true;
            // 
            // richTextBox_xml_full
            // 
            this.richTextBox_xml_full.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.richTextBox_xml_full.Location = new System.Drawing.Point(7, 40);
            this.richTextBox_xml_full.Name = "richTextBox_xml_full";
            this.richTextBox_xml_full.Size = new System.Drawing.Size(1153, 196);
            this.richTextBox_xml_full.TabIndex = 4;
            this.richTextBox_xml_full.Text = "";
            this.richTextBox_xml_full.Visible = false;
            // 
            // richTextBox_XML
            // 
            this.richTextBox_XML.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.richTextBox_XML.Location = new System.Drawing.Point(6, 40);
            this.richTextBox_XML.Name = "richTextBox_XML";
            this.richTextBox_XML.Size = new System.Drawing.Size(1153, 196);
            this.richTextBox_XML.TabIndex = 4;
            this.richTextBox_XML.Text = "";
            // 
            // dataGridView_XML
            // 
            this.dataGridView_XML.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle4.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle4.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle4.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle4.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridView_XML.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle4;
            this.dataGridView_XML.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle5.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle5.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle5.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle5.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle5.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridView_XML.DefaultCellStyle = dataGridViewCellStyle5;
            this.dataGridView_XML.Location = new System.Drawing.Point(6, 237);
            this.dataGridView_XML.Name = "dataGridView_XML";
            dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle6.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle6.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle6.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle6.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle6.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle6.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridView_XML.RowHeadersDefaultCellStyle = dataGridViewCellStyle6;
            this.dataGridView_XML.RowHeadersWidth = 51;
            this.dataGridView_XML.Size = new System.Drawing.Size(1153, 400);
            this.dataGridView_XML.TabIndex = 5;
            // 
            // lbl_xml_type
            // 
            this.lbl_xml_type.AutoSize = true;
            this.lbl_xml_type.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbl_xml_type.ForeColor = System.Drawing.Color.Blue;
            this.lbl_xml_type.Location = new System.Drawing.Point(239, 9);
            this.lbl_xml_type.Name = "lbl_xml_type";
            this.lbl_xml_type.Size = new System.Drawing.Size(37, 16);
            this.lbl_xml_type.TabIndex = 3;
            this.lbl_xml_type.Text = "XML";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(3, 10);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(29, 13);
            this.label6.TabIndex = 3;
            this.label6.Text = "XML";
            // 
            // Cbo_XML
            // 
            this.Cbo_XML.FormattingEnabled = true;
            this.Cbo_XML.Location = new System.Drawing.Point(38, 7);
            this.Cbo_XML.Name = "Cbo_XML";
            this.Cbo_XML.Size = new System.Drawing.Size(118, 21);
            this.Cbo_XML.TabIndex = 2;
            this.Cbo_XML.SelectedIndexChanged += new System.EventHandler(this.Cbo_XML_SelectedIndexChanged);
            this.Cbo_XML.MouseClick += new System.Windows.Forms.MouseEventHandler(this.Cbo_XML_MouseClick);
            // 
            // button_view_xml
            // 
            this.button_view_xml.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.button_view_xml.Image = ((System.Drawing.Image)(resources.GetObject("button_view_xml.Image")));
            this.button_view_xml.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.button_view_xml.Location = new System.Drawing.Point(1083, 10);
            this.button_view_xml.Name = "button_view_xml";
            this.button_view_xml.Size = new System.Drawing.Size(75, 24);
            this.button_view_xml.TabIndex = 39;
            this.button_view_xml.Text = "Đọc XML";
            this.button_view_xml.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.button_view_xml.UseVisualStyleBackColor = true;
            this.button_view_xml.Click += new System.EventHandler(this.button_view_xml_Click);
            // 
            // btn_nap_xml
            // 
            this.btn_nap_xml.Image = ((System.Drawing.Image)(resources.GetObject("btn_nap_xml.Image")));
            this.btn_nap_xml.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btn_nap_xml.Location = new System.Drawing.Point(162, 5);
            this.btn_nap_xml.Name = "btn_nap_xml";
            this.btn_nap_xml.Size = new System.Drawing.Size(77, 24);
            this.btn_nap_xml.TabIndex = 38;
            this.btn_nap_xml.Text = "Nạp XML";
            this.btn_nap_xml.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btn_nap_xml.UseVisualStyleBackColor = true;
            this.btn_nap_xml.Click += new System.EventHandler(this.btn_nap_xml_Click);
            // 
            // tabPage_thongbao
            // 
            this.tabPage_thongbao.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.tabPage_thongbao.Controls.Add(this.button_xoa_loi);
            this.tabPage_thongbao.Controls.Add(this.button_xoa_ok);
            this.tabPage_thongbao.Controls.Add(this.btn_thuc_hien);
            this.tabPage_thongbao.Controls.Add(this.auto_stop);
            this.tabPage_thongbao.Controls.Add(this.label16);
            this.tabPage_thongbao.Controls.Add(this.btn_dung);
            this.tabPage_thongbao.Controls.Add(this.btn_chay_lai);
            this.tabPage_thongbao.Controls.Add(this.btn_gui_xml_loi);
            this.tabPage_thongbao.Controls.Add(this.txt_xml_bo_loi);
            this.tabPage_thongbao.Controls.Add(this.groupBox_log);
            this.tabPage_thongbao.Controls.Add(this.groupBox2);
            this.tabPage_thongbao.Controls.Add(this.lbl_thoi_gian_chay);
            this.tabPage_thongbao.Location = new System.Drawing.Point(4, 22);
            this.tabPage_thongbao.Name = "tabPage_thongbao";
            this.tabPage_thongbao.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage_thongbao.Size = new System.Drawing.Size(1159, 636);
            this.tabPage_thongbao.TabIndex = 0;
            this.tabPage_thongbao.Text = "Thông báo";
            // 
            // button_xoa_loi
            // 
            this.button_xoa_loi.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.button_xoa_loi.Image = ((System.Drawing.Image)(resources.GetObject("button_xoa_loi.Image")));
            this.button_xoa_loi.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.button_xoa_loi.Location = new System.Drawing.Point(341, 609);
            this.button_xoa_loi.Name = "button_xoa_loi";
            this.button_xoa_loi.Size = new System.Drawing.Size(60, 23);
            this.button_xoa_loi.TabIndex = 35;
            this.button_xoa_loi.Text = "   Xóa";
            this.button_xoa_loi.UseVisualStyleBackColor = true;
            this.button_xoa_loi.Click += new System.EventHandler(this.button_xoa_loi_Click);
            // 
            // button_xoa_ok
            // 
            this.button_xoa_ok.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.button_xoa_ok.Image = ((System.Drawing.Image)(resources.GetObject("button_xoa_ok.Image")));
            this.button_xoa_ok.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.button_xoa_ok.Location = new System.Drawing.Point(9, 610);
            this.button_xoa_ok.Name = "button_xoa_ok";
            this.button_xoa_ok.Size = new System.Drawing.Size(60, 23);
            this.button_xoa_ok.TabIndex = 34;
            this.button_xoa_ok.Text = "   Xóa";
            this.button_xoa_ok.UseVisualStyleBackColor = true;
            this.button_xoa_ok.Click += new System.EventHandler(this.button_xoa_ok_Click);
            // 
            // btn_thuc_hien
            // 
            this.btn_thuc_hien.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom)));
            this.btn_thuc_hien.Image = ((System.Drawing.Image)(resources.GetObject("btn_thuc_hien.Image")));
            this.btn_thuc_hien.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btn_thuc_hien.Location = new System.Drawing.Point(541, 609);
            this.btn_thuc_hien.Name = "btn_thuc_hien";
            this.btn_thuc_hien.Size = new System.Drawing.Size(83, 23);
            this.btn_thuc_hien.TabIndex = 30;
            this.btn_thuc_hien.Text = "    Thực hiện";
            this.btn_thuc_hien.UseVisualStyleBackColor = true;
            this.btn_thuc_hien.Click += new System.EventHandler(this.button_thuc_hien_Click);
            // 
            // auto_stop
            // 
            this.auto_stop.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom)));
            this.auto_stop.AutoSize = true;
            this.auto_stop.Location = new System.Drawing.Point(602, 613);
            this.auto_stop.Name = "auto_stop";
            this.auto_stop.Size = new System.Drawing.Size(15, 14);
            this.auto_stop.TabIndex = 31;
            this.auto_stop.UseVisualStyleBackColor = true;
            // 
            // label16
            // 
            this.label16.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(819, 615);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(40, 13);
            this.label16.TabIndex = 27;
            this.label16.Text = "Mã HS";
            // 
            // btn_dung
            // 
            this.btn_dung.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom)));
            this.btn_dung.Image = ((System.Drawing.Image)(resources.GetObject("btn_dung.Image")));
            this.btn_dung.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btn_dung.Location = new System.Drawing.Point(544, 608);
            this.btn_dung.Name = "btn_dung";
            this.btn_dung.Size = new System.Drawing.Size(75, 23);
            this.btn_dung.TabIndex = 29;
            this.btn_dung.Text = "   Dừng";
            this.btn_dung.UseVisualStyleBackColor = true;
            this.btn_dung.Visible = false;
            this.btn_dung.Click += new System.EventHandler(this.btn_dung_Click);
            // 
            // btn_chay_lai
            // 
            this.btn_chay_lai.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btn_chay_lai.Image = ((System.Drawing.Image)(resources.GetObject("btn_chay_lai.Image")));
            this.btn_chay_lai.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btn_chay_lai.Location = new System.Drawing.Point(995, 609);
            this.btn_chay_lai.Name = "btn_chay_lai";
            this.btn_chay_lai.Size = new System.Drawing.Size(75, 23);
            this.btn_chay_lai.TabIndex = 25;
            this.btn_chay_lai.Text = "     Chạy lại";
            this.btn_chay_lai.UseVisualStyleBackColor = true;
            this.btn_chay_lai.Click += new System.EventHandler(this.btn_chay_lai_Click);
            // 
            // btn_gui_xml_loi
            // 
            this.btn_gui_xml_loi.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btn_gui_xml_loi.Image = ((System.Drawing.Image)(resources.GetObject("btn_gui_xml_loi.Image")));
            this.btn_gui_xml_loi.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btn_gui_xml_loi.Location = new System.Drawing.Point(1075, 609);
            this.btn_gui_xml_loi.Name = "btn_gui_xml_loi";
            this.btn_gui_xml_loi.Size = new System.Drawing.Size(80, 23);
            this.btn_gui_xml_loi.TabIndex = 24;
            this.btn_gui_xml_loi.Text = "     Bỏ qua lỗi";
            this.btn_gui_xml_loi.UseVisualStyleBackColor = true;
            this.btn_gui_xml_loi.Click += new System.EventHandler(this.btn_gui_xml_loi_Click);
            // 
            // txt_xml_bo_loi
            // 
            this.txt_xml_bo_loi.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.txt_xml_bo_loi.Location = new System.Drawing.Point(859, 611);
            this.txt_xml_bo_loi.Name = "txt_xml_bo_loi";
            this.txt_xml_bo_loi.Size = new System.Drawing.Size(132, 20);
            this.txt_xml_bo_loi.TabIndex = 23;
            this.txt_xml_bo_loi.TextChanged += new System.EventHandler(this.txt_xml_bo_loi_TextChanged);
            // 
            // groupBox_log
            // 
            this.groupBox_log.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox_log.BackColor = System.Drawing.SystemColors.MenuBar;
            this.groupBox_log.Controls.Add(this.label_so_hs_gui);
            this.groupBox_log.Controls.Add(this.label_so_hs_luu);
            this.groupBox_log.Controls.Add(this.label_Tong_luot_checkin);
            this.groupBox_log.Controls.Add(this.cbo_chon_hien_thi);
            this.groupBox_log.Controls.Add(this.groupBox1);
            this.groupBox_log.Controls.Add(this.chk_HoanThanhLuu);
            this.groupBox_log.Controls.Add(this.chk_HoanThanhGui);
            this.groupBox_log.Controls.Add(this.chk_HoanThanhKiemTra);
            this.groupBox_log.Controls.Add(this.tableLayoutPanel1);
            this.groupBox_log.Controls.Add(this.lbl_file_name);
            this.groupBox_log.Controls.Add(this.label_loi);
            this.groupBox_log.Controls.Add(this.lbl_so_luong);
            this.groupBox_log.Controls.Add(this.label_hs_gui);
            this.groupBox_log.Controls.Add(this.lbl_tong_so_file);
            this.groupBox_log.Controls.Add(this.txt_file_path);
            this.groupBox_log.Controls.Add(this.lbl_status);
            this.groupBox_log.Controls.Add(this.label_DangLay);
            this.groupBox_log.Location = new System.Drawing.Point(4, 73);
            this.groupBox_log.Name = "groupBox_log";
            this.groupBox_log.Size = new System.Drawing.Size(1152, 534);
            this.groupBox_log.TabIndex = 0;
            this.groupBox_log.TabStop = false;
            this.groupBox_log.Text = "KẾT QUẢ KIỂM TRA";
            // 
            // cbo_chon_hien_thi
            // 
            this.cbo_chon_hien_thi.FormattingEnabled = true;
            this.cbo_chon_hien_thi.Items.AddRange(new object[] {
            "Gửi XML thành công",
            "Gửi XML thất bại",
            "Hồ sơ kiểm tra"});
            this.cbo_chon_hien_thi.Location = new System.Drawing.Point(71, 74);
            this.cbo_chon_hien_thi.Name = "cbo_chon_hien_thi";
            this.cbo_chon_hien_thi.Size = new System.Drawing.Size(139, 21);
            this.cbo_chon_hien_thi.TabIndex = 38;
            this.cbo_chon_hien_thi.SelectedIndexChanged += new System.EventHandler(this.cbo_chon_hien_thi_SelectedIndexChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.lbl_run_xml1);
            this.groupBox1.Controls.Add(this.lbl_run_xml3);
            this.groupBox1.Controls.Add(this.lbl_run_xml2);
            this.groupBox1.Controls.Add(this.lbl_run_xml5);
            this.groupBox1.Controls.Add(this.lbl_run_xml6);
            this.groupBox1.Controls.Add(this.lbl_run_xml7);
            this.groupBox1.Controls.Add(this.lbl_ma_cskcb);
            this.groupBox1.Controls.Add(this.lbl_run_xml4);
            this.groupBox1.Controls.Add(this.lbl_run_xml12);
            this.groupBox1.Controls.Add(this.lbl_step_kien_count);
            this.groupBox1.Controls.Add(this.lbl_run_xml11);
            this.groupBox1.Controls.Add(this.label_step_gui);
            this.groupBox1.Controls.Add(this.lbl_run_xml8);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this.label26);
            this.groupBox1.Controls.Add(this.label24);
            this.groupBox1.Controls.Add(this.label_step_kiem_tra);
            this.groupBox1.Controls.Add(this.lbl_dong_xml_con_lai);
            this.groupBox1.Controls.Add(this.lbl_run_xml15);
            this.groupBox1.Controls.Add(this.lbl_run_xml13);
            this.groupBox1.Controls.Add(this.lbl_run_xml10);
            this.groupBox1.Controls.Add(this.lbl_run_xml9);
            this.groupBox1.Controls.Add(this.lbl_run_xml14);
            this.groupBox1.Controls.Add(this.lbl_checkin);
            this.groupBox1.Location = new System.Drawing.Point(753, 7);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(395, 82);
            this.groupBox1.TabIndex = 37;
            this.groupBox1.TabStop = false;
            // 
            // lbl_run_xml1
            // 
            this.lbl_run_xml1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Right)));
            this.lbl_run_xml1.AutoSize = true;
            this.lbl_run_xml1.Location = new System.Drawing.Point(36, 8);
            this.lbl_run_xml1.Name = "lbl_run_xml1";
            this.lbl_run_xml1.Size = new System.Drawing.Size(41, 13);
            this.lbl_run_xml1.TabIndex = 32;
            this.lbl_run_xml1.Tag = "";
            this.lbl_run_xml1.Text = "XML01";
            // 
            // lbl_run_xml3
            // 
            this.lbl_run_xml3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Right)));
            this.lbl_run_xml3.AutoSize = true;
            this.lbl_run_xml3.Location = new System.Drawing.Point(168, 8);
            this.lbl_run_xml3.Name = "lbl_run_xml3";
            this.lbl_run_xml3.Size = new System.Drawing.Size(41, 13);
            this.lbl_run_xml3.TabIndex = 32;
            this.lbl_run_xml3.Tag = "";
            this.lbl_run_xml3.Text = "XML03";
            // 
            // lbl_run_xml2
            // 
            this.lbl_run_xml2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Right)));
            this.lbl_run_xml2.AutoSize = true;
            this.lbl_run_xml2.Location = new System.Drawing.Point(95, 8);
            this.lbl_run_xml2.Name = "lbl_run_xml2";
            this.lbl_run_xml2.Size = new System.Drawing.Size(41, 13);
            this.lbl_run_xml2.TabIndex = 32;
            this.lbl_run_xml2.Tag = "";
            this.lbl_run_xml2.Text = "XML02";
            // 
            // lbl_run_xml5
            // 
            this.lbl_run_xml5.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Right)));
            this.lbl_run_xml5.AutoSize = true;
            this.lbl_run_xml5.Location = new System.Drawing.Point(314, 8);
            this.lbl_run_xml5.Name = "lbl_run_xml5";
            this.lbl_run_xml5.Size = new System.Drawing.Size(41, 13);
            this.lbl_run_xml5.TabIndex = 32;
            this.lbl_run_xml5.Tag = "";
            this.lbl_run_xml5.Text = "XML05";
            // 
            // lbl_run_xml6
            // 
            this.lbl_run_xml6.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Right)));
            this.lbl_run_xml6.AutoSize = true;
            this.lbl_run_xml6.Location = new System.Drawing.Point(36, 27);
            this.lbl_run_xml6.Name = "lbl_run_xml6";
            this.lbl_run_xml6.Size = new System.Drawing.Size(41, 13);
            this.lbl_run_xml6.TabIndex = 32;
            this.lbl_run_xml6.Tag = "";
            this.lbl_run_xml6.Text = "XML06";
            // 
            // lbl_run_xml7
            // 
            this.lbl_run_xml7.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Right)));
            this.lbl_run_xml7.AutoSize = true;
            this.lbl_run_xml7.Location = new System.Drawing.Point(95, 27);
            this.lbl_run_xml7.Name = "lbl_run_xml7";
            this.lbl_run_xml7.Size = new System.Drawing.Size(41, 13);
            this.lbl_run_xml7.TabIndex = 32;
            this.lbl_run_xml7.Tag = "";
            this.lbl_run_xml7.Text = "XML07";
            // 
            // lbl_ma_cskcb
            // 
            this.lbl_ma_cskcb.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Right)));
            this.lbl_ma_cskcb.AutoSize = true;
            this.lbl_ma_cskcb.Location = new System.Drawing.Point(352, 64);
            this.lbl_ma_cskcb.Name = "lbl_ma_cskcb";
            this.lbl_ma_cskcb.Size = new System.Drawing.Size(42, 13);
            this.lbl_ma_cskcb.TabIndex = 32;
            this.lbl_ma_cskcb.Tag = "";
            this.lbl_ma_cskcb.Text = "CSKCB";
            this.lbl_ma_cskcb.Visible = false;
            this.lbl_ma_cskcb.Click += new System.EventHandler(this.lbl_ma_cskcb_Click);
            // 
            // lbl_run_xml4
            // 
            this.lbl_run_xml4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Right)));
            this.lbl_run_xml4.AutoSize = true;
            this.lbl_run_xml4.Location = new System.Drawing.Point(240, 8);
            this.lbl_run_xml4.Name = "lbl_run_xml4";
            this.lbl_run_xml4.Size = new System.Drawing.Size(41, 13);
            this.lbl_run_xml4.TabIndex = 32;
            this.lbl_run_xml4.Tag = "";
            this.lbl_run_xml4.Text = "XML04";
            // 
            // lbl_run_xml12
            // 
            this.lbl_run_xml12.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Right)));
            this.lbl_run_xml12.AutoSize = true;
            this.lbl_run_xml12.Location = new System.Drawing.Point(95, 46);
            this.lbl_run_xml12.Name = "lbl_run_xml12";
            this.lbl_run_xml12.Size = new System.Drawing.Size(41, 13);
            this.lbl_run_xml12.TabIndex = 32;
            this.lbl_run_xml12.Tag = "";
            this.lbl_run_xml12.Text = "XML12";
            // 
            // lbl_step_kien_count
            // 
            this.lbl_step_kien_count.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Right)));
            this.lbl_step_kien_count.AutoSize = true;
            this.lbl_step_kien_count.Location = new System.Drawing.Point(313, 64);
            this.lbl_step_kien_count.Name = "lbl_step_kien_count";
            this.lbl_step_kien_count.Size = new System.Drawing.Size(13, 13);
            this.lbl_step_kien_count.TabIndex = 32;
            this.lbl_step_kien_count.Tag = "";
            this.lbl_step_kien_count.Text = "0";
            this.lbl_step_kien_count.Visible = false;
            this.lbl_step_kien_count.Click += new System.EventHandler(this.label_step_Click);
            this.lbl_step_kien_count.MouseClick += new System.Windows.Forms.MouseEventHandler(this.label_step_MouseClick);
            // 
            // lbl_run_xml11
            // 
            this.lbl_run_xml11.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Right)));
            this.lbl_run_xml11.AutoSize = true;
            this.lbl_run_xml11.Location = new System.Drawing.Point(37, 46);
            this.lbl_run_xml11.Name = "lbl_run_xml11";
            this.lbl_run_xml11.Size = new System.Drawing.Size(41, 13);
            this.lbl_run_xml11.TabIndex = 32;
            this.lbl_run_xml11.Tag = "";
            this.lbl_run_xml11.Text = "XML11";
            // 
            // label_step_gui
            // 
            this.label_step_gui.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Right)));
            this.label_step_gui.AutoSize = true;
            this.label_step_gui.Location = new System.Drawing.Point(1, 64);
            this.label_step_gui.Name = "label_step_gui";
            this.label_step_gui.Size = new System.Drawing.Size(13, 13);
            this.label_step_gui.TabIndex = 32;
            this.label_step_gui.Tag = "";
            this.label_step_gui.Text = "0";
            this.label_step_gui.Click += new System.EventHandler(this.label_step_Click);
            this.label_step_gui.MouseClick += new System.Windows.Forms.MouseEventHandler(this.label_step_MouseClick);
            // 
            // lbl_run_xml8
            // 
            this.lbl_run_xml8.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Right)));
            this.lbl_run_xml8.AutoSize = true;
            this.lbl_run_xml8.Location = new System.Drawing.Point(168, 27);
            this.lbl_run_xml8.Name = "lbl_run_xml8";
            this.lbl_run_xml8.Size = new System.Drawing.Size(41, 13);
            this.lbl_run_xml8.TabIndex = 32;
            this.lbl_run_xml8.Tag = "";
            this.lbl_run_xml8.Text = "XML08";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(332, 64);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(19, 13);
            this.label5.TabIndex = 32;
            this.label5.Text = "00";
            // 
            // label26
            // 
            this.label26.AutoSize = true;
            this.label26.Location = new System.Drawing.Point(1, 8);
            this.label26.Name = "label26";
            this.label26.Size = new System.Drawing.Size(13, 13);
            this.label26.TabIndex = 32;
            this.label26.Text = "0";
            // 
            // label24
            // 
            this.label24.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.label24.AutoSize = true;
            this.label24.Location = new System.Drawing.Point(141, 64);
            this.label24.Name = "label24";
            this.label24.Size = new System.Drawing.Size(93, 13);
            this.label24.TabIndex = 32;
            this.label24.Text = "Hoàn thành tất cả";
            this.label24.TextChanged += new System.EventHandler(this.lbl_thoi_gian_chay_TextChanged);
            this.label24.Click += new System.EventHandler(this.label24_Click);
            // 
            // label_step_kiem_tra
            // 
            this.label_step_kiem_tra.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.label_step_kiem_tra.AutoSize = true;
            this.label_step_kiem_tra.Location = new System.Drawing.Point(1, 27);
            this.label_step_kiem_tra.Name = "label_step_kiem_tra";
            this.label_step_kiem_tra.Size = new System.Drawing.Size(13, 13);
            this.label_step_kiem_tra.TabIndex = 32;
            this.label_step_kiem_tra.Text = "0";
            // 
            // lbl_dong_xml_con_lai
            // 
            this.lbl_dong_xml_con_lai.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lbl_dong_xml_con_lai.AutoSize = true;
            this.lbl_dong_xml_con_lai.Location = new System.Drawing.Point(1, 46);
            this.lbl_dong_xml_con_lai.Name = "lbl_dong_xml_con_lai";
            this.lbl_dong_xml_con_lai.Size = new System.Drawing.Size(13, 13);
            this.lbl_dong_xml_con_lai.TabIndex = 32;
            this.lbl_dong_xml_con_lai.Text = "0";
            // 
            // lbl_run_xml15
            // 
            this.lbl_run_xml15.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Right)));
            this.lbl_run_xml15.AutoSize = true;
            this.lbl_run_xml15.Location = new System.Drawing.Point(314, 46);
            this.lbl_run_xml15.Name = "lbl_run_xml15";
            this.lbl_run_xml15.Size = new System.Drawing.Size(41, 13);
            this.lbl_run_xml15.TabIndex = 32;
            this.lbl_run_xml15.Tag = "";
            this.lbl_run_xml15.Text = "XML15";
            // 
            // lbl_run_xml13
            // 
            this.lbl_run_xml13.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Right)));
            this.lbl_run_xml13.AutoSize = true;
            this.lbl_run_xml13.Location = new System.Drawing.Point(168, 46);
            this.lbl_run_xml13.Name = "lbl_run_xml13";
            this.lbl_run_xml13.Size = new System.Drawing.Size(41, 13);
            this.lbl_run_xml13.TabIndex = 32;
            this.lbl_run_xml13.Tag = "";
            this.lbl_run_xml13.Text = "XML13";
            // 
            // lbl_run_xml10
            // 
            this.lbl_run_xml10.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Right)));
            this.lbl_run_xml10.AutoSize = true;
            this.lbl_run_xml10.Location = new System.Drawing.Point(314, 27);
            this.lbl_run_xml10.Name = "lbl_run_xml10";
            this.lbl_run_xml10.Size = new System.Drawing.Size(41, 13);
            this.lbl_run_xml10.TabIndex = 32;
            this.lbl_run_xml10.Tag = "";
            this.lbl_run_xml10.Text = "XML10";
            // 
            // lbl_run_xml9
            // 
            this.lbl_run_xml9.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Right)));
            this.lbl_run_xml9.AutoSize = true;
            this.lbl_run_xml9.Location = new System.Drawing.Point(240, 27);
            this.lbl_run_xml9.Name = "lbl_run_xml9";
            this.lbl_run_xml9.Size = new System.Drawing.Size(41, 13);
            this.lbl_run_xml9.TabIndex = 32;
            this.lbl_run_xml9.Tag = "";
            this.lbl_run_xml9.Text = "XML09";
            // 
            // lbl_run_xml14
            // 
            this.lbl_run_xml14.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Right)));
            this.lbl_run_xml14.AutoSize = true;
            this.lbl_run_xml14.Location = new System.Drawing.Point(240, 46);
            this.lbl_run_xml14.Name = "lbl_run_xml14";
            this.lbl_run_xml14.Size = new System.Drawing.Size(41, 13);
            this.lbl_run_xml14.TabIndex = 32;
            this.lbl_run_xml14.Tag = "";
            this.lbl_run_xml14.Text = "XML14";
            // 
            // lbl_checkin
            // 
            this.lbl_checkin.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Right)));
            this.lbl_checkin.AutoSize = true;
            this.lbl_checkin.Location = new System.Drawing.Point(36, 64);
            this.lbl_checkin.Name = "lbl_checkin";
            this.lbl_checkin.Size = new System.Drawing.Size(56, 13);
            this.lbl_checkin.TabIndex = 9;
            this.lbl_checkin.Text = "CheckIn ?";
            this.lbl_checkin.Click += new System.EventHandler(this.lbl_checkin_Click);
            // 
            // chk_HoanThanhLuu
            // 
            this.chk_HoanThanhLuu.AutoSize = true;
            this.chk_HoanThanhLuu.Checked = true;
            this.chk_HoanThanhLuu.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chk_HoanThanhLuu.ForeColor = System.Drawing.Color.Red;
            this.chk_HoanThanhLuu.Location = new System.Drawing.Point(9, 54);
            this.chk_HoanThanhLuu.Name = "chk_HoanThanhLuu";
            this.chk_HoanThanhLuu.Size = new System.Drawing.Size(124, 17);
            this.chk_HoanThanhLuu.TabIndex = 36;
            this.chk_HoanThanhLuu.Text = "Hoàn thành lưu XML";
            this.chk_HoanThanhLuu.UseVisualStyleBackColor = true;
            this.chk_HoanThanhLuu.MouseDown += new System.Windows.Forms.MouseEventHandler(this.chk_HoanThanhLuu_MouseDown);
            // 
            // chk_HoanThanhGui
            // 
            this.chk_HoanThanhGui.AutoSize = true;
            this.chk_HoanThanhGui.Checked = true;
            this.chk_HoanThanhGui.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chk_HoanThanhGui.ForeColor = System.Drawing.Color.Navy;
            this.chk_HoanThanhGui.Location = new System.Drawing.Point(9, 35);
            this.chk_HoanThanhGui.Name = "chk_HoanThanhGui";
            this.chk_HoanThanhGui.Size = new System.Drawing.Size(124, 17);
            this.chk_HoanThanhGui.TabIndex = 36;
            this.chk_HoanThanhGui.Text = "Hoàn thành gửi XML";
            this.chk_HoanThanhGui.UseVisualStyleBackColor = true;
            this.chk_HoanThanhGui.MouseClick += new System.Windows.Forms.MouseEventHandler(this.chk_HoanThanhGui_MouseClick);
            // 
            // chk_HoanThanhKiemTra
            // 
            this.chk_HoanThanhKiemTra.AutoSize = true;
            this.chk_HoanThanhKiemTra.Checked = true;
            this.chk_HoanThanhKiemTra.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chk_HoanThanhKiemTra.ForeColor = System.Drawing.Color.Maroon;
            this.chk_HoanThanhKiemTra.Location = new System.Drawing.Point(9, 17);
            this.chk_HoanThanhKiemTra.Name = "chk_HoanThanhKiemTra";
            this.chk_HoanThanhKiemTra.Size = new System.Drawing.Size(122, 17);
            this.chk_HoanThanhKiemTra.TabIndex = 36;
            this.chk_HoanThanhKiemTra.Text = "Hoàn thành kiểm tra";
            this.chk_HoanThanhKiemTra.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 330F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.richTextBox_log_loi, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.richTextBox_log_OK, 0, 0);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(5, 94);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(1146, 438);
            this.tableLayoutPanel1.TabIndex = 34;
            // 
            // richTextBox_log_loi
            // 
            this.richTextBox_log_loi.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.richTextBox_log_loi.Location = new System.Drawing.Point(333, 3);
            this.richTextBox_log_loi.Name = "richTextBox_log_loi";
            this.richTextBox_log_loi.ReadOnly = true;
            this.richTextBox_log_loi.Size = new System.Drawing.Size(810, 432);
            this.richTextBox_log_loi.TabIndex = 0;
            this.richTextBox_log_loi.Text = "";
            this.richTextBox_log_loi.MouseUp += new System.Windows.Forms.MouseEventHandler(this.richTextBox_log_loi_MouseUp);
            // 
            // richTextBox_log_OK
            // 
            this.richTextBox_log_OK.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.richTextBox_log_OK.Location = new System.Drawing.Point(3, 3);
            this.richTextBox_log_OK.Name = "richTextBox_log_OK";
            this.richTextBox_log_OK.ReadOnly = true;
            this.richTextBox_log_OK.Size = new System.Drawing.Size(324, 432);
            this.richTextBox_log_OK.TabIndex = 0;
            this.richTextBox_log_OK.Text = "";
            // 
            // lbl_file_name
            // 
            this.lbl_file_name.AutoSize = true;
            this.lbl_file_name.Location = new System.Drawing.Point(530, 78);
            this.lbl_file_name.Name = "lbl_file_name";
            this.lbl_file_name.Size = new System.Drawing.Size(42, 13);
            this.lbl_file_name.TabIndex = 32;
            this.lbl_file_name.Text = "Tên file";
            this.lbl_file_name.Visible = false;
            this.lbl_file_name.TextAlignChanged += new System.EventHandler(this.lbl_file_name_TextAlignChanged);
            // 
            // label_loi
            // 
            this.label_loi.AutoSize = true;
            this.label_loi.ForeColor = System.Drawing.Color.Red;
            this.label_loi.Location = new System.Drawing.Point(337, 78);
            this.label_loi.Name = "label_loi";
            this.label_loi.Size = new System.Drawing.Size(68, 13);
            this.label_loi.TabIndex = 32;
            this.label_loi.Text = "Số hồ sơ lỗi: ";
            // 
            // lbl_so_luong
            // 
            this.lbl_so_luong.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.lbl_so_luong.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
            this.lbl_so_luong.Location = new System.Drawing.Point(213, 81);
            this.lbl_so_luong.Name = "lbl_so_luong";
            this.lbl_so_luong.Size = new System.Drawing.Size(13, 13);
            this.lbl_so_luong.TabIndex = 32;
            this.lbl_so_luong.Text = "0";
            this.lbl_so_luong.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label_hs_gui
            // 
            this.label_hs_gui.AutoSize = true;
            this.label_hs_gui.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.label_hs_gui.Location = new System.Drawing.Point(6, 80);
            this.label_hs_gui.Name = "label_hs_gui";
            this.label_hs_gui.Size = new System.Drawing.Size(64, 13);
            this.label_hs_gui.TabIndex = 32;
            this.label_hs_gui.Text = "Loại hiển thị";
            // 
            // lbl_tong_so_file
            // 
            this.lbl_tong_so_file.AutoSize = true;
            this.lbl_tong_so_file.ForeColor = System.Drawing.Color.Blue;
            this.lbl_tong_so_file.Location = new System.Drawing.Point(429, 78);
            this.lbl_tong_so_file.Name = "lbl_tong_so_file";
            this.lbl_tong_so_file.Size = new System.Drawing.Size(71, 13);
            this.lbl_tong_so_file.TabIndex = 27;
            this.lbl_tong_so_file.Text = "Tổng số XML";
            // 
            // txt_file_path
            // 
            this.txt_file_path.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txt_file_path.Location = new System.Drawing.Point(614, 73);
            this.txt_file_path.Name = "txt_file_path";
            this.txt_file_path.Size = new System.Drawing.Size(134, 20);
            this.txt_file_path.TabIndex = 28;
            this.txt_file_path.Visible = false;
            // 
            // lbl_status
            // 
            this.lbl_status.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top)));
            this.lbl_status.AutoSize = true;
            this.lbl_status.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbl_status.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.lbl_status.Location = new System.Drawing.Point(416, 10);
            this.lbl_status.Name = "lbl_status";
            this.lbl_status.Size = new System.Drawing.Size(37, 16);
            this.lbl_status.TabIndex = 27;
            this.lbl_status.Text = "XML";
            this.lbl_status.Visible = false;
            // 
            // label_DangLay
            // 
            this.label_DangLay.AutoSize = true;
            this.label_DangLay.Location = new System.Drawing.Point(245, 81);
            this.label_DangLay.Name = "label_DangLay";
            this.label_DangLay.Size = new System.Drawing.Size(13, 13);
            this.label_DangLay.TabIndex = 32;
            this.label_DangLay.Text = "0";
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox2.BackColor = System.Drawing.Color.Aqua;
            this.groupBox2.Controls.Add(this.lbl_DongHo);
            this.groupBox2.Controls.Add(this.label_300);
            this.groupBox2.Controls.Add(this.lbl_DangChayKiemTra);
            this.groupBox2.Controls.Add(this.txt_gioi_tinh);
            this.groupBox2.Controls.Add(this.txt_ma_khoa_his);
            this.groupBox2.Controls.Add(this.txt_ma_loai_kcb);
            this.groupBox2.Controls.Add(this.txt_ten_khoa_his);
            this.groupBox2.Controls.Add(this.txt_ten_loai_kcb);
            this.groupBox2.Controls.Add(this.txt_ngay_tt);
            this.groupBox2.Controls.Add(this.txt_ngay_rv);
            this.groupBox2.Controls.Add(this.txt_ngay_vv);
            this.groupBox2.Controls.Add(this.label22);
            this.groupBox2.Controls.Add(this.label9);
            this.groupBox2.Controls.Add(this.label11);
            this.groupBox2.Controls.Add(this.label14);
            this.groupBox2.Controls.Add(this.label67);
            this.groupBox2.Controls.Add(this.label66);
            this.groupBox2.Controls.Add(this.txt_ngay_sinh);
            this.groupBox2.Controls.Add(this.txt_ho_ten);
            this.groupBox2.Controls.Add(this.txt_ma_lk);
            this.groupBox2.Controls.Add(this.txt_ma_the);
            this.groupBox2.Controls.Add(this.label15);
            this.groupBox2.Controls.Add(this.label13);
            this.groupBox2.Controls.Add(this.label8);
            this.groupBox2.Controls.Add(this.label12);
            this.groupBox2.Location = new System.Drawing.Point(4, 6);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(1152, 61);
            this.groupBox2.TabIndex = 0;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "THÔNG TIN HỒ SƠ                                           ";
            // 
            // lbl_DongHo
            // 
            this.lbl_DongHo.AutoSize = true;
            this.lbl_DongHo.Location = new System.Drawing.Point(111, 0);
            this.lbl_DongHo.Name = "lbl_DongHo";
            this.lbl_DongHo.Size = new System.Drawing.Size(26, 13);
            this.lbl_DongHo.TabIndex = 32;
            this.lbl_DongHo.Text = "time";
            this.lbl_DongHo.TextChanged += new System.EventHandler(this.lbl_DongHo_TextChanged);
            // 
            // label_300
            // 
            this.label_300.AutoSize = true;
            this.label_300.Location = new System.Drawing.Point(1105, 0);
            this.label_300.Name = "label_300";
            this.label_300.Size = new System.Drawing.Size(19, 13);
            this.label_300.TabIndex = 32;
            this.label_300.Text = "00";
            // 
            // lbl_DangChayKiemTra
            // 
            this.lbl_DangChayKiemTra.AutoSize = true;
            this.lbl_DangChayKiemTra.Location = new System.Drawing.Point(1131, 0);
            this.lbl_DangChayKiemTra.Name = "lbl_DangChayKiemTra";
            this.lbl_DangChayKiemTra.Size = new System.Drawing.Size(19, 13);
            this.lbl_DangChayKiemTra.TabIndex = 32;
            this.lbl_DangChayKiemTra.Text = "00";
            this.lbl_DangChayKiemTra.TextChanged += new System.EventHandler(this.lbl_DangChayKiemTra_TextChanged);
            // 
            // txt_gioi_tinh
            // 
            this.txt_gioi_tinh.Location = new System.Drawing.Point(492, 35);
            this.txt_gioi_tinh.Name = "txt_gioi_tinh";
            this.txt_gioi_tinh.Size = new System.Drawing.Size(32, 20);
            this.txt_gioi_tinh.TabIndex = 18;
            // 
            // txt_ma_khoa_his
            // 
            this.txt_ma_khoa_his.Location = new System.Drawing.Point(897, 35);
            this.txt_ma_khoa_his.Name = "txt_ma_khoa_his";
            this.txt_ma_khoa_his.Size = new System.Drawing.Size(28, 20);
            this.txt_ma_khoa_his.TabIndex = 19;
            this.txt_ma_khoa_his.TextChanged += new System.EventHandler(this.txt_ma_khoa_his_TextChanged);
            // 
            // txt_ma_loai_kcb
            // 
            this.txt_ma_loai_kcb.Location = new System.Drawing.Point(753, 35);
            this.txt_ma_loai_kcb.Name = "txt_ma_loai_kcb";
            this.txt_ma_loai_kcb.Size = new System.Drawing.Size(28, 20);
            this.txt_ma_loai_kcb.TabIndex = 19;
            // 
            // txt_ten_khoa_his
            // 
            this.txt_ten_khoa_his.Location = new System.Drawing.Point(924, 35);
            this.txt_ten_khoa_his.Name = "txt_ten_khoa_his";
            this.txt_ten_khoa_his.Size = new System.Drawing.Size(107, 20);
            this.txt_ten_khoa_his.TabIndex = 19;
            // 
            // txt_ten_loai_kcb
            // 
            this.txt_ten_loai_kcb.Location = new System.Drawing.Point(780, 35);
            this.txt_ten_loai_kcb.Name = "txt_ten_loai_kcb";
            this.txt_ten_loai_kcb.Size = new System.Drawing.Size(107, 20);
            this.txt_ten_loai_kcb.TabIndex = 19;
            // 
            // txt_ngay_tt
            // 
            this.txt_ngay_tt.Location = new System.Drawing.Point(1043, 35);
            this.txt_ngay_tt.Name = "txt_ngay_tt";
            this.txt_ngay_tt.Size = new System.Drawing.Size(104, 20);
            this.txt_ngay_tt.TabIndex = 19;
            // 
            // txt_ngay_rv
            // 
            this.txt_ngay_rv.Location = new System.Drawing.Point(643, 35);
            this.txt_ngay_rv.Name = "txt_ngay_rv";
            this.txt_ngay_rv.Size = new System.Drawing.Size(99, 20);
            this.txt_ngay_rv.TabIndex = 19;
            // 
            // txt_ngay_vv
            // 
            this.txt_ngay_vv.Location = new System.Drawing.Point(534, 35);
            this.txt_ngay_vv.Name = "txt_ngay_vv";
            this.txt_ngay_vv.Size = new System.Drawing.Size(99, 20);
            this.txt_ngay_vv.TabIndex = 20;
            // 
            // label22
            // 
            this.label22.AutoSize = true;
            this.label22.Location = new System.Drawing.Point(490, 20);
            this.label22.Name = "label22";
            this.label22.Size = new System.Drawing.Size(29, 13);
            this.label22.TabIndex = 13;
            this.label22.Text = "GIỚI";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(894, 20);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(83, 13);
            this.label9.TabIndex = 15;
            this.label9.Text = "KHOA RA VIỆN";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(750, 20);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(55, 13);
            this.label11.TabIndex = 15;
            this.label11.Text = "LOẠI KCB";
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(1040, 20);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(111, 13);
            this.label14.TabIndex = 15;
            this.label14.Text = "NGÀY THANH TOÁN";
            // 
            // label67
            // 
            this.label67.AutoSize = true;
            this.label67.Location = new System.Drawing.Point(640, 20);
            this.label67.Name = "label67";
            this.label67.Size = new System.Drawing.Size(55, 13);
            this.label67.TabIndex = 15;
            this.label67.Text = "NGÀY RA";
            // 
            // label66
            // 
            this.label66.AutoSize = true;
            this.label66.Location = new System.Drawing.Point(531, 20);
            this.label66.Name = "label66";
            this.label66.Size = new System.Drawing.Size(62, 13);
            this.label66.TabIndex = 17;
            this.label66.Text = "NGÀY VÀO";
            // 
            // txt_ngay_sinh
            // 
            this.txt_ngay_sinh.Location = new System.Drawing.Point(384, 35);
            this.txt_ngay_sinh.Name = "txt_ngay_sinh";
            this.txt_ngay_sinh.Size = new System.Drawing.Size(97, 20);
            this.txt_ngay_sinh.TabIndex = 10;
            // 
            // txt_ho_ten
            // 
            this.txt_ho_ten.Location = new System.Drawing.Point(230, 35);
            this.txt_ho_ten.Name = "txt_ho_ten";
            this.txt_ho_ten.Size = new System.Drawing.Size(143, 20);
            this.txt_ho_ten.TabIndex = 11;
            // 
            // txt_ma_lk
            // 
            this.txt_ma_lk.Location = new System.Drawing.Point(124, 35);
            this.txt_ma_lk.Name = "txt_ma_lk";
            this.txt_ma_lk.Size = new System.Drawing.Size(97, 20);
            this.txt_ma_lk.TabIndex = 12;
            this.txt_ma_lk.TextChanged += new System.EventHandler(this.txt_ma_lk_TextChanged);
            // 
            // txt_ma_the
            // 
            this.txt_ma_the.Location = new System.Drawing.Point(9, 35);
            this.txt_ma_the.Name = "txt_ma_the";
            this.txt_ma_the.Size = new System.Drawing.Size(105, 20);
            this.txt_ma_the.TabIndex = 12;
            this.txt_ma_the.TextChanged += new System.EventHandler(this.txt_ma_the_TextChanged);
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(381, 20);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(66, 13);
            this.label15.TabIndex = 7;
            this.label15.Text = "NGÀY SINH";
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(228, 20);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(48, 13);
            this.label13.TabIndex = 8;
            this.label13.Text = "HỌ TÊN";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(121, 20);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(60, 13);
            this.label8.TabIndex = 9;
            this.label8.Text = "MÃ HÒ SƠ";
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(6, 20);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(48, 13);
            this.label12.TabIndex = 9;
            this.label12.Text = "MÃ THẺ";
            // 
            // lbl_thoi_gian_chay
            // 
            this.lbl_thoi_gian_chay.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lbl_thoi_gian_chay.AutoSize = true;
            this.lbl_thoi_gian_chay.Location = new System.Drawing.Point(403, 615);
            this.lbl_thoi_gian_chay.Name = "lbl_thoi_gian_chay";
            this.lbl_thoi_gian_chay.Size = new System.Drawing.Size(19, 13);
            this.lbl_thoi_gian_chay.TabIndex = 32;
            this.lbl_thoi_gian_chay.Text = "10";
            this.lbl_thoi_gian_chay.TextChanged += new System.EventHandler(this.lbl_thoi_gian_chay_TextChanged);
            // 
            // tabControl_130
            // 
            this.tabControl_130.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl_130.Controls.Add(this.tabPage_thongbao);
            this.tabControl_130.Controls.Add(this.tabPage_XML);
            this.tabControl_130.Controls.Add(this.tabPage_trang_thai);
            this.tabControl_130.Controls.Add(this.tabPage_thiet_lap);
            this.tabControl_130.Location = new System.Drawing.Point(0, 27);
            this.tabControl_130.Name = "tabControl_130";
            this.tabControl_130.SelectedIndex = 0;
            this.tabControl_130.Size = new System.Drawing.Size(1167, 662);
            this.tabControl_130.TabIndex = 0;
            this.tabControl_130.MouseClick += new System.Windows.Forms.MouseEventHandler(this.tabControl_130_MouseClick);
            // 
            // tabPage_trang_thai
            // 
            this.tabPage_trang_thai.Controls.Add(this.chk_auto);
            this.tabPage_trang_thai.Controls.Add(this.txt_ten_hs_dm);
            this.tabPage_trang_thai.Controls.Add(this.txt_ma_lk_hs);
            this.tabPage_trang_thai.Controls.Add(this.btn_thuc_hien_xu_tri_hs);
            this.tabPage_trang_thai.Controls.Add(this.label41);
            this.tabPage_trang_thai.Controls.Add(this.label40);
            this.tabPage_trang_thai.Controls.Add(this.label39);
            this.tabPage_trang_thai.Controls.Add(this.label_stt);
            this.tabPage_trang_thai.Controls.Add(this.label25);
            this.tabPage_trang_thai.Controls.Add(this.label38);
            this.tabPage_trang_thai.Controls.Add(this.cbo_hinh_thuc_xu_ly);
            this.tabPage_trang_thai.Controls.Add(this.cbo_phan_loai_hs);
            this.tabPage_trang_thai.Controls.Add(this.label37);
            this.tabPage_trang_thai.Controls.Add(this.dataGridView_ds_hs_gui_loi);
            this.tabPage_trang_thai.Controls.Add(this.btn_nap_ds_hs);
            this.tabPage_trang_thai.Location = new System.Drawing.Point(4, 22);
            this.tabPage_trang_thai.Name = "tabPage_trang_thai";
            this.tabPage_trang_thai.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage_trang_thai.Size = new System.Drawing.Size(1159, 636);
            this.tabPage_trang_thai.TabIndex = 10;
            this.tabPage_trang_thai.Text = "Trạng thái gửi hồ sơ";
            this.tabPage_trang_thai.UseVisualStyleBackColor = true;
            // 
            // chk_auto
            // 
            this.chk_auto.AutoSize = true;
            this.chk_auto.Location = new System.Drawing.Point(3, 31);
            this.chk_auto.Name = "chk_auto";
            this.chk_auto.Size = new System.Drawing.Size(82, 17);
            this.chk_auto.TabIndex = 42;
            this.chk_auto.Text = "Gửi tự động";
            this.chk_auto.UseVisualStyleBackColor = true;
            this.chk_auto.CheckedChanged += new System.EventHandler(this.chk_auto_CheckedChanged);
            // 
            // txt_ten_hs_dm
            // 
            this.txt_ten_hs_dm.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txt_ten_hs_dm.Location = new System.Drawing.Point(516, 67);
            this.txt_ten_hs_dm.Name = "txt_ten_hs_dm";
            this.txt_ten_hs_dm.ReadOnly = true;
            this.txt_ten_hs_dm.Size = new System.Drawing.Size(258, 20);
            this.txt_ten_hs_dm.TabIndex = 40;
            this.txt_ten_hs_dm.TextChanged += new System.EventHandler(this.txt_ten_hs_dm_TextChanged);
            // 
            // txt_ma_lk_hs
            // 
            this.txt_ma_lk_hs.Location = new System.Drawing.Point(339, 67);
            this.txt_ma_lk_hs.Name = "txt_ma_lk_hs";
            this.txt_ma_lk_hs.Size = new System.Drawing.Size(169, 20);
            this.txt_ma_lk_hs.TabIndex = 40;
            // 
            // btn_thuc_hien_xu_tri_hs
            // 
            this.btn_thuc_hien_xu_tri_hs.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btn_thuc_hien_xu_tri_hs.Enabled = false;
            this.btn_thuc_hien_xu_tri_hs.Location = new System.Drawing.Point(920, 65);
            this.btn_thuc_hien_xu_tri_hs.Name = "btn_thuc_hien_xu_tri_hs";
            this.btn_thuc_hien_xu_tri_hs.Size = new System.Drawing.Size(75, 23);
            this.btn_thuc_hien_xu_tri_hs.TabIndex = 39;
            this.btn_thuc_hien_xu_tri_hs.Text = "Thực hiện";
            this.btn_thuc_hien_xu_tri_hs.UseVisualStyleBackColor = true;
            this.btn_thuc_hien_xu_tri_hs.Click += new System.EventHandler(this.btn_thuc_hien_xu_tri_hs_Click);
            // 
            // label41
            // 
            this.label41.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label41.AutoSize = true;
            this.label41.Location = new System.Drawing.Point(778, 51);
            this.label41.Name = "label41";
            this.label41.Size = new System.Drawing.Size(33, 13);
            this.label41.TabIndex = 38;
            this.label41.Text = "Xử trí";
            // 
            // label40
            // 
            this.label40.AutoSize = true;
            this.label40.Location = new System.Drawing.Point(513, 52);
            this.label40.Name = "label40";
            this.label40.Size = new System.Drawing.Size(80, 13);
            this.label40.TabIndex = 38;
            this.label40.Text = "Tên hồ sơ XML";
            // 
            // label39
            // 
            this.label39.AutoSize = true;
            this.label39.Location = new System.Drawing.Point(336, 52);
            this.label39.Name = "label39";
            this.label39.Size = new System.Drawing.Size(59, 13);
            this.label39.TabIndex = 38;
            this.label39.Text = "Mã liên kết";
            // 
            // label_stt
            // 
            this.label_stt.AutoSize = true;
            this.label_stt.Location = new System.Drawing.Point(489, 52);
            this.label_stt.Name = "label_stt";
            this.label_stt.Size = new System.Drawing.Size(13, 13);
            this.label_stt.TabIndex = 38;
            this.label_stt.Text = "0";
            this.label_stt.Click += new System.EventHandler(this.label25_Click);
            // 
            // label25
            // 
            this.label25.AutoSize = true;
            this.label25.Location = new System.Drawing.Point(4, 6);
            this.label25.Name = "label25";
            this.label25.Size = new System.Drawing.Size(35, 13);
            this.label25.TabIndex = 38;
            this.label25.Text = "TEST";
            this.label25.Click += new System.EventHandler(this.label25_Click);
            // 
            // label38
            // 
            this.label38.AutoSize = true;
            this.label38.Location = new System.Drawing.Point(4, 52);
            this.label38.Name = "label38";
            this.label38.Size = new System.Drawing.Size(83, 13);
            this.label38.TabIndex = 38;
            this.label38.Text = "Phân loại  hồ sơ";
            // 
            // cbo_hinh_thuc_xu_ly
            // 
            this.cbo_hinh_thuc_xu_ly.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cbo_hinh_thuc_xu_ly.FormattingEnabled = true;
            this.cbo_hinh_thuc_xu_ly.Items.AddRange(new object[] {
            "Gửi lại"});
            this.cbo_hinh_thuc_xu_ly.Location = new System.Drawing.Point(780, 66);
            this.cbo_hinh_thuc_xu_ly.Name = "cbo_hinh_thuc_xu_ly";
            this.cbo_hinh_thuc_xu_ly.Size = new System.Drawing.Size(133, 21);
            this.cbo_hinh_thuc_xu_ly.TabIndex = 37;
            // 
            // cbo_phan_loai_hs
            // 
            this.cbo_phan_loai_hs.FormattingEnabled = true;
            this.cbo_phan_loai_hs.Items.AddRange(new object[] {
            "Hồ sơ chưa kiểm tra",
            "Hồ sơ đã kiểm tra",
            "Hồ sơ chưa gửi",
            "Hồ sơ đã gửi",
            "Hồ sơ gửi thất bại",
            "Hồ sơ gửi lỗi"});
            this.cbo_phan_loai_hs.Location = new System.Drawing.Point(3, 67);
            this.cbo_phan_loai_hs.Name = "cbo_phan_loai_hs";
            this.cbo_phan_loai_hs.Size = new System.Drawing.Size(219, 21);
            this.cbo_phan_loai_hs.TabIndex = 37;
            // 
            // label37
            // 
            this.label37.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top)));
            this.label37.AutoSize = true;
            this.label37.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label37.ForeColor = System.Drawing.Color.Blue;
            this.label37.Location = new System.Drawing.Point(197, 10);
            this.label37.Name = "label37";
            this.label37.Size = new System.Drawing.Size(568, 24);
            this.label37.TabIndex = 36;
            this.label37.Text = "TRẠNG THÁI GỬI HỒ SƠ QUA DỊCH VỤ WEB SERVICE API";
            // 
            // dataGridView_ds_hs_gui_loi
            // 
            dataGridViewCellStyle7.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle7.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle7.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle7.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle7.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle7.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle7.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridView_ds_hs_gui_loi.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle7;
            this.dataGridView_ds_hs_gui_loi.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle8.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle8.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle8.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle8.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle8.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle8.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle8.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridView_ds_hs_gui_loi.DefaultCellStyle = dataGridViewCellStyle8;
            this.dataGridView_ds_hs_gui_loi.Location = new System.Drawing.Point(3, 90);
            this.dataGridView_ds_hs_gui_loi.Name = "dataGridView_ds_hs_gui_loi";
            dataGridViewCellStyle9.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle9.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle9.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle9.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle9.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle9.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle9.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridView_ds_hs_gui_loi.RowHeadersDefaultCellStyle = dataGridViewCellStyle9;
            this.dataGridView_ds_hs_gui_loi.RowHeadersWidth = 51;
            this.dataGridView_ds_hs_gui_loi.Size = new System.Drawing.Size(1153, 547);
            this.dataGridView_ds_hs_gui_loi.TabIndex = 35;
            this.dataGridView_ds_hs_gui_loi.RowHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridView_ds_hs_gui_loi_RowHeaderMouseClick);
            this.dataGridView_ds_hs_gui_loi.CellMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridView_ds_hs_gui_loi_RowHeaderMouseClick); // Mono raises no RowHeaderMouseClick
            // 
            // btn_nap_ds_hs
            // 
            this.btn_nap_ds_hs.Image = ((System.Drawing.Image)(resources.GetObject("btn_nap_ds_hs.Image")));
            this.btn_nap_ds_hs.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btn_nap_ds_hs.Location = new System.Drawing.Point(228, 65);
            this.btn_nap_ds_hs.Name = "btn_nap_ds_hs";
            this.btn_nap_ds_hs.Size = new System.Drawing.Size(86, 24);
            this.btn_nap_ds_hs.TabIndex = 41;
            this.btn_nap_ds_hs.Text = "Nạp dữ liệu";
            this.btn_nap_ds_hs.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btn_nap_ds_hs.UseVisualStyleBackColor = true;
            this.btn_nap_ds_hs.Click += new System.EventHandler(this.btn_nap_ds_hs_Click);
            // 
            // timer1
            // 
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // menuStrip1
            // 
            this.menuStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.hệThốngToolStripMenuItem,
            this.gửiHồSơToolStripMenuItem,
            this.thốngKêToolStripMenuItem,
            this.trợGiúpToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Padding = new System.Windows.Forms.Padding(4, 2, 0, 2);
            this.menuStrip1.Size = new System.Drawing.Size(1166, 24);
            this.menuStrip1.TabIndex = 1;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // hệThốngToolStripMenuItem
            // 
            this.hệThốngToolStripMenuItem.BackColor = System.Drawing.Color.MediumAquamarine;
            this.hệThốngToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.thiếtLậpToolStripMenuItem,
            this.chiTiếtXMLToolStripMenuItem,
            this.nhậpDanhMụcÁnhXạToolStripMenuItem,
            this.danhMụcToolStripMenuItem,
            this.danhMụcDùngDùngChungToolStripMenuItem,
            this.rUNSQLToolStripMenuItem,
            this.cậpNhậtPhầnMềmToolStripMenuItem,
            this.thoátPhầnMềmToolStripMenuItem});
            this.hệThốngToolStripMenuItem.Name = "hệThốngToolStripMenuItem";
            this.hệThốngToolStripMenuItem.Size = new System.Drawing.Size(69, 20);
            this.hệThốngToolStripMenuItem.Text = "Hệ thống";
            // 
            // thiếtLậpToolStripMenuItem
            // 
            this.thiếtLậpToolStripMenuItem.Name = "thiếtLậpToolStripMenuItem";
            this.thiếtLậpToolStripMenuItem.Size = new System.Drawing.Size(214, 22);
            this.thiếtLậpToolStripMenuItem.Text = "Thiết lập cấu hình kiểm tra";
            this.thiếtLậpToolStripMenuItem.Click += new System.EventHandler(this.thiếtLậpToolStripMenuItem_Click);
            // 
            // chiTiếtXMLToolStripMenuItem
            // 
            this.chiTiếtXMLToolStripMenuItem.Name = "chiTiếtXMLToolStripMenuItem";
            this.chiTiếtXMLToolStripMenuItem.Size = new System.Drawing.Size(214, 22);
            this.chiTiếtXMLToolStripMenuItem.Text = "Chi tiết XML 15 bảng";
            this.chiTiếtXMLToolStripMenuItem.Click += new System.EventHandler(this.chiTiếtXMLToolStripMenuItem_Click);
            // 
            // nhậpDanhMụcÁnhXạToolStripMenuItem
            // 
            this.nhậpDanhMụcÁnhXạToolStripMenuItem.Name = "nhậpDanhMụcÁnhXạToolStripMenuItem";
            this.nhậpDanhMụcÁnhXạToolStripMenuItem.Size = new System.Drawing.Size(214, 22);
            this.nhậpDanhMụcÁnhXạToolStripMenuItem.Text = "Nhập danh mục ánh xạ";
            this.nhậpDanhMụcÁnhXạToolStripMenuItem.Click += new System.EventHandler(this.nhậpDanhMụcÁnhXạToolStripMenuItem_Click);
            // 
            // danhMụcToolStripMenuItem
            // 
            this.danhMụcToolStripMenuItem.Name = "danhMụcToolStripMenuItem";
            this.danhMụcToolStripMenuItem.Size = new System.Drawing.Size(214, 22);
            this.danhMụcToolStripMenuItem.Text = "Danh mục đã ánh xạ";
            this.danhMụcToolStripMenuItem.Click += new System.EventHandler(this.danhMụcToolStripMenuItem_Click);
            // 
            // danhMụcDùngDùngChungToolStripMenuItem
            // 
            this.danhMụcDùngDùngChungToolStripMenuItem.Name = "danhMụcDùngDùngChungToolStripMenuItem";
            this.danhMụcDùngDùngChungToolStripMenuItem.Size = new System.Drawing.Size(214, 22);
            this.danhMụcDùngDùngChungToolStripMenuItem.Text = "Danh mục dùng chung";
            this.danhMụcDùngDùngChungToolStripMenuItem.Click += new System.EventHandler(this.danhMụcDùngDùngChungToolStripMenuItem_Click);
            // 
            // rUNSQLToolStripMenuItem
            // 
            this.rUNSQLToolStripMenuItem.Name = "rUNSQLToolStripMenuItem";
            this.rUNSQLToolStripMenuItem.Size = new System.Drawing.Size(214, 22);
            this.rUNSQLToolStripMenuItem.Text = "Chạy lệnh SQL";
            this.rUNSQLToolStripMenuItem.Click += new System.EventHandler(this.rUNSQLToolStripMenuItem_Click);
            // 
            // cậpNhậtPhầnMềmToolStripMenuItem
            // 
            this.cậpNhậtPhầnMềmToolStripMenuItem.Name = "cậpNhậtPhầnMềmToolStripMenuItem";
            this.cậpNhậtPhầnMềmToolStripMenuItem.Size = new System.Drawing.Size(214, 22);
            this.cậpNhậtPhầnMềmToolStripMenuItem.Text = "Cập nhật phần mềm";
            this.cậpNhậtPhầnMềmToolStripMenuItem.Click += new System.EventHandler(this.cậpNhậtPhầnMềmToolStripMenuItem_Click);
            // 
            // thoátPhầnMềmToolStripMenuItem
            // 
            this.thoátPhầnMềmToolStripMenuItem.Name = "thoátPhầnMềmToolStripMenuItem";
            this.thoátPhầnMềmToolStripMenuItem.Size = new System.Drawing.Size(214, 22);
            this.thoátPhầnMềmToolStripMenuItem.Text = "Thoát phần mềm";
            this.thoátPhầnMềmToolStripMenuItem.Click += new System.EventHandler(this.thoátPhầnMềmToolStripMenuItem_Click);
            // 
            // gửiHồSơToolStripMenuItem
            // 
            this.gửiHồSơToolStripMenuItem.BackColor = System.Drawing.Color.Aquamarine;
            this.gửiHồSơToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.trạngThàiGủiHồSơToolStripMenuItem,
            this.kiểmTraThôngTinThẻBHYTToolStripMenuItem});
            this.gửiHồSơToolStripMenuItem.Name = "gửiHồSơToolStripMenuItem";
            this.gửiHồSơToolStripMenuItem.Size = new System.Drawing.Size(69, 20);
            this.gửiHồSơToolStripMenuItem.Text = "Gửi hồ sơ";
            // 
            // trạngThàiGủiHồSơToolStripMenuItem
            // 
            this.trạngThàiGủiHồSơToolStripMenuItem.Name = "trạngThàiGủiHồSơToolStripMenuItem";
            this.trạngThàiGủiHồSơToolStripMenuItem.Size = new System.Drawing.Size(222, 22);
            this.trạngThàiGủiHồSơToolStripMenuItem.Text = "Trạng thái gửi hồ sơ XML";
            this.trạngThàiGủiHồSơToolStripMenuItem.Click += new System.EventHandler(this.trạngTháiGửiHồSơToolStripMenuItem_Click);
            // 
            // kiểmTraThôngTinThẻBHYTToolStripMenuItem
            // 
            this.kiểmTraThôngTinThẻBHYTToolStripMenuItem.Name = "kiểmTraThôngTinThẻBHYTToolStripMenuItem";
            this.kiểmTraThôngTinThẻBHYTToolStripMenuItem.Size = new System.Drawing.Size(222, 22);
            this.kiểmTraThôngTinThẻBHYTToolStripMenuItem.Text = "Kiểm tra thông tin thẻ BHYT";
            this.kiểmTraThôngTinThẻBHYTToolStripMenuItem.Click += new System.EventHandler(this.kiểmTraThôngTinThẻBHYTToolStripMenuItem_Click);
            // 
            // thốngKêToolStripMenuItem
            // 
            this.thốngKêToolStripMenuItem.BackColor = System.Drawing.Color.MediumTurquoise;
            this.thốngKêToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.xemLỗiHồSơXMLToolStripMenuItem,
            this.xemBáoCáoToolStripMenuItem,
            this.xemChiTiếtLỗiToolStripMenuItem,
            this.danhSáchCheckinThẻBHYTToolStripMenuItem,
            this.quảnLýChấmCôngToolStripMenuItem,
            this.đếmMáyCLSToolStripMenuItem});
            this.thốngKêToolStripMenuItem.Name = "thốngKêToolStripMenuItem";
            this.thốngKêToolStripMenuItem.Size = new System.Drawing.Size(68, 20);
            this.thốngKêToolStripMenuItem.Text = "Thống kê";
            // 
            // xemLỗiHồSơXMLToolStripMenuItem
            // 
            this.xemLỗiHồSơXMLToolStripMenuItem.Name = "xemLỗiHồSơXMLToolStripMenuItem";
            this.xemLỗiHồSơXMLToolStripMenuItem.Size = new System.Drawing.Size(230, 22);
            this.xemLỗiHồSơXMLToolStripMenuItem.Text = "Xem lỗi hồ sơ XML";
            this.xemLỗiHồSơXMLToolStripMenuItem.Click += new System.EventHandler(this.xemLỗiHồSơXMLToolStripMenuItem_Click);
            // 
            // xemBáoCáoToolStripMenuItem
            // 
            this.xemBáoCáoToolStripMenuItem.Name = "xemBáoCáoToolStripMenuItem";
            this.xemBáoCáoToolStripMenuItem.Size = new System.Drawing.Size(230, 22);
            this.xemBáoCáoToolStripMenuItem.Text = "Xem báo cáo";
            this.xemBáoCáoToolStripMenuItem.Click += new System.EventHandler(this.xemBáoCáoToolStripMenuItem_Click);
            // 
            // xemChiTiếtLỗiToolStripMenuItem
            // 
            this.xemChiTiếtLỗiToolStripMenuItem.Name = "xemChiTiếtLỗiToolStripMenuItem";
            this.xemChiTiếtLỗiToolStripMenuItem.Size = new System.Drawing.Size(230, 22);
            this.xemChiTiếtLỗiToolStripMenuItem.Text = "Xem lỗi phần mềm";
            this.xemChiTiếtLỗiToolStripMenuItem.Click += new System.EventHandler(this.xemChiTiếtLỗiToolStripMenuItem_Click);
            // 
            // danhSáchCheckinThẻBHYTToolStripMenuItem
            // 
            this.danhSáchCheckinThẻBHYTToolStripMenuItem.Name = "danhSáchCheckinThẻBHYTToolStripMenuItem";
            this.danhSáchCheckinThẻBHYTToolStripMenuItem.Size = new System.Drawing.Size(230, 22);
            this.danhSáchCheckinThẻBHYTToolStripMenuItem.Text = "Danh sách Checkin thẻ BHYT ";
            this.danhSáchCheckinThẻBHYTToolStripMenuItem.Click += new System.EventHandler(this.danhSáchCheckinThẻBHYTToolStripMenuItem_Click);
            // 
            // quảnLýChấmCôngToolStripMenuItem
            // 
            this.quảnLýChấmCôngToolStripMenuItem.Name = "quảnLýChấmCôngToolStripMenuItem";
            this.quảnLýChấmCôngToolStripMenuItem.Size = new System.Drawing.Size(230, 22);
            this.quảnLýChấmCôngToolStripMenuItem.Text = "Quản lý chấm công";
            this.quảnLýChấmCôngToolStripMenuItem.Click += new System.EventHandler(this.quảnLýChấmCôngToolStripMenuItem_Click);
            // 
            // đếmMáyCLSToolStripMenuItem
            // 
            this.đếmMáyCLSToolStripMenuItem.Name = "đếmMáyCLSToolStripMenuItem";
            this.đếmMáyCLSToolStripMenuItem.Size = new System.Drawing.Size(230, 22);
            this.đếmMáyCLSToolStripMenuItem.Text = "Đếm máy CLS";
            this.đếmMáyCLSToolStripMenuItem.Click += new System.EventHandler(this.đếmMáyCLSToolStripMenuItem_Click);
            // 
            // trợGiúpToolStripMenuItem
            // 
            this.trợGiúpToolStripMenuItem.BackColor = System.Drawing.Color.Aquamarine;
            this.trợGiúpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.thôngTinVềPhầnMềmToolStripMenuItem,
            this.websiteHỗTrợToolStripMenuItem,
            this.đẩyLạiCheckinMLV60ToolStripMenuItem,
            this.toolXemGiờToolStripMenuItem,
            this.sửaFileXMLToolStripMenuItem,
            this.tạoLạiXMLToolStripMenuItem});
            this.trợGiúpToolStripMenuItem.Name = "trợGiúpToolStripMenuItem";
            this.trợGiúpToolStripMenuItem.Size = new System.Drawing.Size(62, 20);
            this.trợGiúpToolStripMenuItem.Text = "Trợ giúp";
            // 
            // thôngTinVềPhầnMềmToolStripMenuItem
            // 
            this.thôngTinVềPhầnMềmToolStripMenuItem.Name = "thôngTinVềPhầnMềmToolStripMenuItem";
            this.thôngTinVềPhầnMềmToolStripMenuItem.Size = new System.Drawing.Size(201, 22);
            this.thôngTinVềPhầnMềmToolStripMenuItem.Text = "Thông tin về phần mềm";
            this.thôngTinVềPhầnMềmToolStripMenuItem.Click += new System.EventHandler(this.thôngTinVềPhầnMềmToolStripMenuItem_Click);
            // 
            // websiteHỗTrợToolStripMenuItem
            // 
            this.websiteHỗTrợToolStripMenuItem.Name = "websiteHỗTrợToolStripMenuItem";
            this.websiteHỗTrợToolStripMenuItem.Size = new System.Drawing.Size(201, 22);
            this.websiteHỗTrợToolStripMenuItem.Text = "Website hỗ trợ";
            this.websiteHỗTrợToolStripMenuItem.Click += new System.EventHandler(this.websiteHỗTrợToolStripMenuItem_Click);
            // 
            // đẩyLạiCheckinMLV60ToolStripMenuItem
            // 
            this.đẩyLạiCheckinMLV60ToolStripMenuItem.Name = "đẩyLạiCheckinMLV60ToolStripMenuItem";
            this.đẩyLạiCheckinMLV60ToolStripMenuItem.Size = new System.Drawing.Size(201, 22);
            this.đẩyLạiCheckinMLV60ToolStripMenuItem.Text = "Đẩy lại Checkin ML V6.0";
            this.đẩyLạiCheckinMLV60ToolStripMenuItem.Click += new System.EventHandler(this.đẩyLạiCheckinMLV60ToolStripMenuItem_Click);
            // 
            // toolXemGiờToolStripMenuItem
            // 
            this.toolXemGiờToolStripMenuItem.Name = "toolXemGiờToolStripMenuItem";
            this.toolXemGiờToolStripMenuItem.Size = new System.Drawing.Size(201, 22);
            this.toolXemGiờToolStripMenuItem.Text = "Tool Xem giờ";
            this.toolXemGiờToolStripMenuItem.Click += new System.EventHandler(this.toolXemGiờToolStripMenuItem_Click);
            // 
            // sửaFileXMLToolStripMenuItem
            // 
            this.sửaFileXMLToolStripMenuItem.Name = "sửaFileXMLToolStripMenuItem";
            this.sửaFileXMLToolStripMenuItem.Size = new System.Drawing.Size(201, 22);
            this.sửaFileXMLToolStripMenuItem.Text = "Sửa file XML";
            this.sửaFileXMLToolStripMenuItem.Click += new System.EventHandler(this.sửaFileXMLToolStripMenuItem_Click);
            // 
            // tạoLạiXMLToolStripMenuItem
            // 
            this.tạoLạiXMLToolStripMenuItem.Name = "tạoLạiXMLToolStripMenuItem";
            this.tạoLạiXMLToolStripMenuItem.Size = new System.Drawing.Size(201, 22);
            this.tạoLạiXMLToolStripMenuItem.Text = "Tạo lại XML";
            this.tạoLạiXMLToolStripMenuItem.Click += new System.EventHandler(this.tạoLạiXMLToolStripMenuItem_Click);
            // 
            // timer2
            // 
            this.timer2.Tick += new System.EventHandler(this.timer2_Tick);
            // 
            // label_Tong_luot_checkin
            // 
            this.label_Tong_luot_checkin.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Right)));
            this.label_Tong_luot_checkin.AutoSize = true;
            this.label_Tong_luot_checkin.Location = new System.Drawing.Point(627, 15);
            this.label_Tong_luot_checkin.Name = "label_Tong_luot_checkin";
            this.label_Tong_luot_checkin.Size = new System.Drawing.Size(99, 13);
            this.label_Tong_luot_checkin.TabIndex = 32;
            this.label_Tong_luot_checkin.Tag = "";
            this.label_Tong_luot_checkin.Text = "Tổng lượt checkin: ";
            // 
            // label_so_hs_gui
            // 
            this.label_so_hs_gui.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Right)));
            this.label_so_hs_gui.AutoSize = true;
            this.label_so_hs_gui.Location = new System.Drawing.Point(627, 36);
            this.label_so_hs_gui.Name = "label_so_hs_gui";
            this.label_so_hs_gui.Size = new System.Drawing.Size(101, 13);
            this.label_so_hs_gui.TabIndex = 32;
            this.label_so_hs_gui.Tag = "";
            this.label_so_hs_gui.Text = "Số XML chưa gủi: 0";
            // 
            // label_so_hs_luu
            // 
            this.label_so_hs_luu.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Right)));
            this.label_so_hs_luu.AutoSize = true;
            this.label_so_hs_luu.Location = new System.Drawing.Point(627, 58);
            this.label_so_hs_luu.Name = "label_so_hs_luu";
            this.label_so_hs_luu.Size = new System.Drawing.Size(101, 13);
            this.label_so_hs_luu.TabIndex = 32;
            this.label_so_hs_luu.Tag = "";
            this.label_so_hs_luu.Text = "Số XML chưa lưu: 0";
            // 
            // ElveDor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1166, 689);
            this.Controls.Add(this.tabControl_130);
            this.Controls.Add(this.menuStrip1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStrip1;
            this.MaximumSize = new System.Drawing.Size(1182, 728);
            this.MinimumSize = new System.Drawing.Size(1020, 728);
            this.Name = "ElveDor";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "KIỂM TRA DỮ LIỆU QĐ 4750/QĐ-BYT - Hotline: 090.000.00.00 - 0900.00.0000 - Email:" +
    " support@vendor.example";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ElveDor_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ElveDor_FormClosed);
            // Mono marks the form disabled while a modal box is open and then drops its Close() and PerformClick();
            // Windows disables only the window (input stays blocked, as Mono also does), so the form stays enabled.
            this.EnabledChanged += (s, e) => this.Enabled = true;
            this.Load += new System.EventHandler(this.ElveDor_Load);
            this.tabPage_thiet_lap.ResumeLayout(false);
            this.tabPage_thiet_lap.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_thiet_lap)).EndInit();
            this.groupBox_config.ResumeLayout(false);
            this.groupBox_config.PerformLayout();
            this.tabPage_XML.ResumeLayout(false);
            this.tabPage_XML.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_XML)).EndInit();
            this.tabPage_thongbao.ResumeLayout(false);
            this.tabPage_thongbao.PerformLayout();
            this.groupBox_log.ResumeLayout(false);
            this.groupBox_log.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.tabControl_130.ResumeLayout(false);
            this.tabPage_trang_thai.ResumeLayout(false);
            this.tabPage_trang_thai.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_ds_hs_gui_loi)).EndInit();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TabPage tabPage_thiet_lap;
        private System.Windows.Forms.ComboBox cbo_loai_thiet_lap;
        private System.Windows.Forms.DataGridView dataGridView_thiet_lap;
        private System.Windows.Forms.DataGridViewTextBoxColumn vitri;
        private System.Windows.Forms.DataGridViewTextBoxColumn id;
        private System.Windows.Forms.DataGridViewTextBoxColumn ma_tl;
        private System.Windows.Forms.DataGridViewTextBoxColumn thiet_lap;
        private System.Windows.Forms.DataGridViewTextBoxColumn ghi_chu;
        private System.Windows.Forms.DataGridViewTextBoxColumn nhom;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.GroupBox groupBox_config;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.CheckBox chk_xml_from_file;
        private System.Windows.Forms.ComboBox cbo_server_his;
        private System.Windows.Forms.ComboBox cbo_server_130;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox txt_username_130;
        private System.Windows.Forms.TextBox txt_password_130;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.CheckBox checkBox1;
        private System.Windows.Forms.CheckBox chk_online_st;
        private System.Windows.Forms.TextBox txt_dev_pass;
        private System.Windows.Forms.Label lbl_dotnet_ver;
        private System.Windows.Forms.Label lbl_ver;
        private System.Windows.Forms.Label lbl_open_date;
        private System.Windows.Forms.ComboBox cbo_phien_ban_his;
        private System.Windows.Forms.ComboBox cbo_data_130;
        private System.Windows.Forms.Label label42;
        private System.Windows.Forms.Label label23;
        private System.Windows.Forms.ComboBox cbo_data_his;
        private System.Windows.Forms.Button btn_edit_config;
        private System.Windows.Forms.Button btn_save_config;
        private System.Windows.Forms.TextBox txt_key;
        private System.Windows.Forms.TextBox txt_username_gdbh;
        private System.Windows.Forms.TextBox txt_key_unlock;
        private System.Windows.Forms.TextBox txt_password_gdbh;
        private System.Windows.Forms.Label label29;
        private System.Windows.Forms.Label label_khoi_phuc;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.TextBox txt_path_checkout_vas;
        private System.Windows.Forms.TextBox txt_username_his;
        private System.Windows.Forms.TextBox txt_id_telegram;
        private System.Windows.Forms.TextBox txt_token_telegram;
        private System.Windows.Forms.TextBox txt_path_checkout_his;
        private System.Windows.Forms.TextBox txt_path_checkin_vas;
        private System.Windows.Forms.TextBox txt_password_his;
        private System.Windows.Forms.TextBox txt_path_checkin_his;
        private System.Windows.Forms.Button btn_ket_noi_130;
        private System.Windows.Forms.Button btn_ket_noi_his;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.Label label47;
        private System.Windows.Forms.Label lbl_ngay_het_han;
        private System.Windows.Forms.Label label_ten_cskcb;
        private System.Windows.Forms.Label txt_ban_quyen;
        private System.Windows.Forms.Label label30;
        private System.Windows.Forms.Label label21;
        private System.Windows.Forms.Label label28;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.Label label_ERROR_Path_Browse;
        private System.Windows.Forms.Label label_HIS_Path_Browse;
        private System.Windows.Forms.Label lbl_id_telegram;
        private System.Windows.Forms.Label lbl_token_telegram;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label_OK_Path_Browse;
        private System.Windows.Forms.Button btn_luu_thiet_lap;
        private System.Windows.Forms.Label lbl_ID_CPU;
        private System.Windows.Forms.TabPage tabPage_XML;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.RichTextBox richTextBox_xml_full;
        private System.Windows.Forms.RichTextBox richTextBox_XML;
        private System.Windows.Forms.DataGridView dataGridView_XML;
        private System.Windows.Forms.Label lbl_xml_type;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.ComboBox Cbo_XML;
        private System.Windows.Forms.Button button_view_xml;
        private System.Windows.Forms.Button btn_nap_xml;
        private System.Windows.Forms.TabPage tabPage_thongbao;
        private System.Windows.Forms.Button button_xoa_loi;
        private System.Windows.Forms.Button button_xoa_ok;
        private System.Windows.Forms.Button btn_thuc_hien;
        private System.Windows.Forms.CheckBox auto_stop;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.Button btn_dung;
        private System.Windows.Forms.Button btn_chay_lai;
        private System.Windows.Forms.Button btn_gui_xml_loi;
        private System.Windows.Forms.TextBox txt_xml_bo_loi;
        private System.Windows.Forms.GroupBox groupBox_log;
        private System.Windows.Forms.ComboBox cbo_chon_hien_thi;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label lbl_run_xml1;
        private System.Windows.Forms.Label lbl_run_xml3;
        private System.Windows.Forms.Label lbl_run_xml2;
        private System.Windows.Forms.Label lbl_run_xml5;
        private System.Windows.Forms.Label lbl_run_xml6;
        private System.Windows.Forms.Label lbl_run_xml7;
        private System.Windows.Forms.Label lbl_ma_cskcb;
        private System.Windows.Forms.Label lbl_run_xml4;
        private System.Windows.Forms.Label lbl_run_xml12;
        private System.Windows.Forms.Label lbl_step_kien_count;
        private System.Windows.Forms.Label lbl_run_xml11;
        private System.Windows.Forms.Label label_step_gui;
        private System.Windows.Forms.Label lbl_run_xml8;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label26;
        private System.Windows.Forms.Label label24;
        private System.Windows.Forms.Label label_step_kiem_tra;
        private System.Windows.Forms.Label lbl_dong_xml_con_lai;
        private System.Windows.Forms.Label lbl_run_xml15;
        private System.Windows.Forms.Label lbl_run_xml13;
        private System.Windows.Forms.Label lbl_run_xml10;
        private System.Windows.Forms.Label lbl_run_xml9;
        private System.Windows.Forms.Label lbl_run_xml14;
        private System.Windows.Forms.Label lbl_checkin;
        private System.Windows.Forms.CheckBox chk_HoanThanhLuu;
        private System.Windows.Forms.CheckBox chk_HoanThanhGui;
        private System.Windows.Forms.CheckBox chk_HoanThanhKiemTra;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.RichTextBox richTextBox_log_loi;
        private System.Windows.Forms.RichTextBox richTextBox_log_OK;
        private System.Windows.Forms.Label lbl_file_name;
        private System.Windows.Forms.Label label_loi;
        private System.Windows.Forms.Label lbl_so_luong;
        private System.Windows.Forms.Label label_hs_gui;
        private System.Windows.Forms.Label lbl_tong_so_file;
        private System.Windows.Forms.TextBox txt_file_path;
        private System.Windows.Forms.Label lbl_status;
        private System.Windows.Forms.Label label_DangLay;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label lbl_DongHo;
        private System.Windows.Forms.Label label_300;
        private System.Windows.Forms.Label lbl_DangChayKiemTra;
        private System.Windows.Forms.TextBox txt_gioi_tinh;
        private System.Windows.Forms.TextBox txt_ma_khoa_his;
        private System.Windows.Forms.TextBox txt_ma_loai_kcb;
        private System.Windows.Forms.TextBox txt_ten_khoa_his;
        private System.Windows.Forms.TextBox txt_ten_loai_kcb;
        private System.Windows.Forms.TextBox txt_ngay_tt;
        private System.Windows.Forms.TextBox txt_ngay_rv;
        private System.Windows.Forms.TextBox txt_ngay_vv;
        private System.Windows.Forms.Label label22;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.Label label67;
        private System.Windows.Forms.Label label66;
        private System.Windows.Forms.TextBox txt_ngay_sinh;
        private System.Windows.Forms.TextBox txt_ho_ten;
        private System.Windows.Forms.TextBox txt_ma_lk;
        private System.Windows.Forms.TextBox txt_ma_the;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label lbl_thoi_gian_chay;
        private System.Windows.Forms.TabControl tabControl_130;
        private System.Windows.Forms.TabPage tabPage_trang_thai;
        private System.Windows.Forms.CheckBox chk_auto;
        private System.Windows.Forms.TextBox txt_ten_hs_dm;
        private System.Windows.Forms.TextBox txt_ma_lk_hs;
        private System.Windows.Forms.Button btn_thuc_hien_xu_tri_hs;
        private System.Windows.Forms.Label label41;
        private System.Windows.Forms.Label label40;
        private System.Windows.Forms.Label label39;
        private System.Windows.Forms.Label label_stt;
        private System.Windows.Forms.Label label25;
        private System.Windows.Forms.Label label38;
        private System.Windows.Forms.ComboBox cbo_hinh_thuc_xu_ly;
        private System.Windows.Forms.ComboBox cbo_phan_loai_hs;
        private System.Windows.Forms.Label label37;
        private System.Windows.Forms.DataGridView dataGridView_ds_hs_gui_loi;
        private System.Windows.Forms.Button btn_nap_ds_hs;
        private System.ComponentModel.BackgroundWorker backgroundWorker1;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem hệThốngToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem thiếtLậpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem chiTiếtXMLToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem nhậpDanhMụcÁnhXạToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem danhMụcToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem danhMụcDùngDùngChungToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem rUNSQLToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem cậpNhậtPhầnMềmToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem thoátPhầnMềmToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem gửiHồSơToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem trạngThàiGủiHồSơToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem kiểmTraThôngTinThẻBHYTToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem thốngKêToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem xemLỗiHồSơXMLToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem xemBáoCáoToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem xemChiTiếtLỗiToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem danhSáchCheckinThẻBHYTToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem quảnLýChấmCôngToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem đếmMáyCLSToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem trợGiúpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem thôngTinVềPhầnMềmToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem websiteHỗTrợToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem đẩyLạiCheckinMLV60ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolXemGiờToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem sửaFileXMLToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem tạoLạiXMLToolStripMenuItem;
        private System.Windows.Forms.Timer timer2;
        private System.Windows.Forms.Label label_Tong_luot_checkin;
        private System.Windows.Forms.Label label_so_hs_gui;
        private System.Windows.Forms.Label label_so_hs_luu;
    }
}
