namespace ElveDor
{
    partial class Bao_Cao
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Bao_Cao));
            this.btn_nap_baocao = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.txt_server_130 = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.txt_username_130 = new System.Windows.Forms.TextBox();
            this.txt_password_130 = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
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
            this.dataGridView_bao_cao_3360 = new System.Windows.Forms.DataGridView();
            this.STT = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.MA_BN = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.HO_TEN = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.NGAY_SINH = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.GIOI_TINH = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DIA_CHI = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.MA_THE = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.MA_DKBD = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.GT_THE_TU = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.GT_THE_DEN = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.MA_BENH = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.MA_BENHKHAC = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.MA_LYDO_VVIEN = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.MA_NOI_CHUYEN = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.NGAY_VAO = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.NGAY_RA = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.SO_NGAY_DTRI = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.KET_QUA_DTRI = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.TINH_TRANG_RV = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.T_TONGCHI = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.T_XN = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.T_CDHA = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.T_THUOC = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.T_MAU = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.T_PTTT = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.T_VTYT = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.T_DVKT_TYLE = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.T_THUOC_TYLE = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.T_VTYT_TYLE = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.T_KHAM = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.T_GIUONG = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.T_VCHUYEN = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.T_BNTT = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.T_BHTT = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.T_NGOAIDS = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.MA_KHOA = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.NAM_QT = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.THANG_QT = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.MA_KHUVUC = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.MA_LOAIKCB = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.MA_CSKCB = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.T_NGUONKHAC = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.label77 = new System.Windows.Forms.Label();
            this.dateTimePicker_den_ngay = new System.Windows.Forms.DateTimePicker();
            this.dateTimePicker_tu_ngay = new System.Windows.Forms.DateTimePicker();
            this.cbo_ngay_xem = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.btn_xuat_excel = new System.Windows.Forms.Button();
            this.cbo_loai_bao_cao = new System.Windows.Forms.ComboBox();
            this.label8 = new System.Windows.Forms.Label();
            this.dataGridView_bao_cao_xml = new System.Windows.Forms.DataGridView();
            this.STT_xml = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ma_lk_xml = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ma_giao_dich = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.txt_ma_hs = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.chk_not_in = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_bao_cao_3360)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_bao_cao_xml)).BeginInit();
            this.SuspendLayout();
            // 
            // btn_nap_baocao
            // 
            this.btn_nap_baocao.Location = new System.Drawing.Point(993, 69);
            this.btn_nap_baocao.Name = "btn_nap_baocao";
            this.btn_nap_baocao.Size = new System.Drawing.Size(75, 23);
            this.btn_nap_baocao.TabIndex = 0;
            this.btn_nap_baocao.Text = "Nạp dữ liệu";
            this.btn_nap_baocao.UseVisualStyleBackColor = true;
            this.btn_nap_baocao.Click += new System.EventHandler(this.btn_nap_baocao_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(604, 603);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(81, 13);
            this.label3.TabIndex = 158;
            this.label3.Text = "Tên dữ liệu 130";
            this.label3.Visible = false;
            // 
            // txt_server_130
            // 
            this.txt_server_130.Location = new System.Drawing.Point(119, 599);
            this.txt_server_130.Name = "txt_server_130";
            this.txt_server_130.Size = new System.Drawing.Size(150, 20);
            this.txt_server_130.TabIndex = 152;
            this.txt_server_130.Visible = false;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(290, 602);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(55, 13);
            this.label4.TabIndex = 156;
            this.label4.Text = "Username";
            this.label4.Visible = false;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(431, 602);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(53, 13);
            this.label5.TabIndex = 155;
            this.label5.Text = "Password";
            this.label5.Visible = false;
            // 
            // txt_username_130
            // 
            this.txt_username_130.Location = new System.Drawing.Point(348, 599);
            this.txt_username_130.Name = "txt_username_130";
            this.txt_username_130.Size = new System.Drawing.Size(68, 20);
            this.txt_username_130.TabIndex = 153;
            this.txt_username_130.Visible = false;
            // 
            // txt_password_130
            // 
            this.txt_password_130.Location = new System.Drawing.Point(485, 599);
            this.txt_password_130.Name = "txt_password_130";
            this.txt_password_130.PasswordChar = '*';
            this.txt_password_130.Size = new System.Drawing.Size(106, 20);
            this.txt_password_130.TabIndex = 154;
            this.txt_password_130.Visible = false;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(44, 607);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(69, 13);
            this.label6.TabIndex = 157;
            this.label6.Text = "Máy chủ 130";
            this.label6.Visible = false;
            // 
            // cbo_phien_ban_his
            // 
            this.cbo_phien_ban_his.FormattingEnabled = true;
            this.cbo_phien_ban_his.Items.AddRange(new object[] {
            "3.0",
            "6.0",
            "Khác"});
            this.cbo_phien_ban_his.Location = new System.Drawing.Point(890, 571);
            this.cbo_phien_ban_his.Name = "cbo_phien_ban_his";
            this.cbo_phien_ban_his.Size = new System.Drawing.Size(56, 21);
            this.cbo_phien_ban_his.TabIndex = 151;
            this.cbo_phien_ban_his.Visible = false;
            // 
            // cbo_data_130
            // 
            this.cbo_data_130.FormattingEnabled = true;
            this.cbo_data_130.Location = new System.Drawing.Point(687, 599);
            this.cbo_data_130.Name = "cbo_data_130";
            this.cbo_data_130.Size = new System.Drawing.Size(170, 21);
            this.cbo_data_130.TabIndex = 150;
            this.cbo_data_130.Visible = false;
            // 
            // label42
            // 
            this.label42.AutoSize = true;
            this.label42.Location = new System.Drawing.Point(863, 574);
            this.label42.Name = "label42";
            this.label42.Size = new System.Drawing.Size(25, 13);
            this.label42.TabIndex = 149;
            this.label42.Text = "HIS";
            this.label42.Visible = false;
            // 
            // label23
            // 
            this.label23.AutoSize = true;
            this.label23.Location = new System.Drawing.Point(604, 575);
            this.label23.Name = "label23";
            this.label23.Size = new System.Drawing.Size(81, 13);
            this.label23.TabIndex = 148;
            this.label23.Text = "Tên dữ liệu HIS";
            this.label23.Visible = false;
            // 
            // cbo_data_his
            // 
            this.cbo_data_his.FormattingEnabled = true;
            this.cbo_data_his.Location = new System.Drawing.Point(687, 571);
            this.cbo_data_his.Name = "cbo_data_his";
            this.cbo_data_his.Size = new System.Drawing.Size(170, 21);
            this.cbo_data_his.TabIndex = 141;
            this.cbo_data_his.Visible = false;
            // 
            // txt_server_his
            // 
            this.txt_server_his.Location = new System.Drawing.Point(119, 571);
            this.txt_server_his.Name = "txt_server_his";
            this.txt_server_his.Size = new System.Drawing.Size(150, 20);
            this.txt_server_his.TabIndex = 142;
            this.txt_server_his.Visible = false;
            // 
            // label29
            // 
            this.label29.AutoSize = true;
            this.label29.Location = new System.Drawing.Point(290, 574);
            this.label29.Name = "label29";
            this.label29.Size = new System.Drawing.Size(55, 13);
            this.label29.TabIndex = 146;
            this.label29.Text = "Username";
            this.label29.Visible = false;
            // 
            // label19
            // 
            this.label19.AutoSize = true;
            this.label19.Location = new System.Drawing.Point(431, 574);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(53, 13);
            this.label19.TabIndex = 145;
            this.label19.Text = "Password";
            this.label19.Visible = false;
            // 
            // txt_username_his
            // 
            this.txt_username_his.Location = new System.Drawing.Point(348, 571);
            this.txt_username_his.Name = "txt_username_his";
            this.txt_username_his.Size = new System.Drawing.Size(68, 20);
            this.txt_username_his.TabIndex = 143;
            this.txt_username_his.Visible = false;
            // 
            // txt_password_his
            // 
            this.txt_password_his.Location = new System.Drawing.Point(485, 571);
            this.txt_password_his.Name = "txt_password_his";
            this.txt_password_his.PasswordChar = '*';
            this.txt_password_his.Size = new System.Drawing.Size(106, 20);
            this.txt_password_his.TabIndex = 144;
            this.txt_password_his.Visible = false;
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(44, 579);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(72, 13);
            this.label17.TabIndex = 147;
            this.label17.Text = "Máy chủ HIS:";
            this.label17.Visible = false;
            // 
            // dataGridView_bao_cao_3360
            // 
            this.dataGridView_bao_cao_3360.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridView_bao_cao_3360.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView_bao_cao_3360.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.STT,
            this.MA_BN,
            this.HO_TEN,
            this.NGAY_SINH,
            this.GIOI_TINH,
            this.DIA_CHI,
            this.MA_THE,
            this.MA_DKBD,
            this.GT_THE_TU,
            this.GT_THE_DEN,
            this.MA_BENH,
            this.MA_BENHKHAC,
            this.MA_LYDO_VVIEN,
            this.MA_NOI_CHUYEN,
            this.NGAY_VAO,
            this.NGAY_RA,
            this.SO_NGAY_DTRI,
            this.KET_QUA_DTRI,
            this.TINH_TRANG_RV,
            this.T_TONGCHI,
            this.T_XN,
            this.T_CDHA,
            this.T_THUOC,
            this.T_MAU,
            this.T_PTTT,
            this.T_VTYT,
            this.T_DVKT_TYLE,
            this.T_THUOC_TYLE,
            this.T_VTYT_TYLE,
            this.T_KHAM,
            this.T_GIUONG,
            this.T_VCHUYEN,
            this.T_BNTT,
            this.T_BHTT,
            this.T_NGOAIDS,
            this.MA_KHOA,
            this.NAM_QT,
            this.THANG_QT,
            this.MA_KHUVUC,
            this.MA_LOAIKCB,
            this.MA_CSKCB,
            this.T_NGUONKHAC});
            this.dataGridView_bao_cao_3360.Location = new System.Drawing.Point(2, 95);
            this.dataGridView_bao_cao_3360.Name = "dataGridView_bao_cao_3360";
            this.dataGridView_bao_cao_3360.Size = new System.Drawing.Size(1151, 545);
            this.dataGridView_bao_cao_3360.TabIndex = 159;
            // 
            // STT
            // 
            this.STT.DataPropertyName = "STT";
            this.STT.HeaderText = "STT";
            this.STT.Name = "STT";
            // 
            // MA_BN
            // 
            this.MA_BN.DataPropertyName = "MA_BN";
            this.MA_BN.HeaderText = "MA_BN";
            this.MA_BN.Name = "MA_BN";
            // 
            // HO_TEN
            // 
            this.HO_TEN.DataPropertyName = "HO_TEN";
            this.HO_TEN.HeaderText = "HO_TEN";
            this.HO_TEN.Name = "HO_TEN";
            // 
            // NGAY_SINH
            // 
            this.NGAY_SINH.DataPropertyName = "NGAY_SINH";
            this.NGAY_SINH.HeaderText = "NGAY_SINH";
            this.NGAY_SINH.Name = "NGAY_SINH";
            // 
            // GIOI_TINH
            // 
            this.GIOI_TINH.DataPropertyName = "GIOI_TINH";
            this.GIOI_TINH.HeaderText = "GIOI_TINH";
            this.GIOI_TINH.Name = "GIOI_TINH";
            // 
            // DIA_CHI
            // 
            this.DIA_CHI.DataPropertyName = "DIA_CHI";
            this.DIA_CHI.HeaderText = "DIA_CHI";
            this.DIA_CHI.Name = "DIA_CHI";
            // 
            // MA_THE
            // 
            this.MA_THE.DataPropertyName = "MA_THE";
            this.MA_THE.HeaderText = "MA_THE";
            this.MA_THE.Name = "MA_THE";
            // 
            // MA_DKBD
            // 
            this.MA_DKBD.DataPropertyName = "MA_DKBD";
            this.MA_DKBD.HeaderText = "MA_DKBD";
            this.MA_DKBD.Name = "MA_DKBD";
            // 
            // GT_THE_TU
            // 
            this.GT_THE_TU.DataPropertyName = "GT_THE_TU";
            this.GT_THE_TU.HeaderText = "GT_THE_TU";
            this.GT_THE_TU.Name = "GT_THE_TU";
            // 
            // GT_THE_DEN
            // 
            this.GT_THE_DEN.DataPropertyName = "GT_THE_DEN";
            this.GT_THE_DEN.HeaderText = "GT_THE_DEN";
            this.GT_THE_DEN.Name = "GT_THE_DEN";
            // 
            // MA_BENH
            // 
            this.MA_BENH.DataPropertyName = "MA_BENH";
            this.MA_BENH.HeaderText = "MA_BENH";
            this.MA_BENH.Name = "MA_BENH";
            // 
            // MA_BENHKHAC
            // 
            this.MA_BENHKHAC.DataPropertyName = "MA_BENHKHAC";
            this.MA_BENHKHAC.HeaderText = "MA_BENHKHAC";
            this.MA_BENHKHAC.Name = "MA_BENHKHAC";
            // 
            // MA_LYDO_VVIEN
            // 
            this.MA_LYDO_VVIEN.DataPropertyName = "MA_LYDO_VVIEN";
            this.MA_LYDO_VVIEN.HeaderText = "MA_LYDO_VVIEN";
            this.MA_LYDO_VVIEN.Name = "MA_LYDO_VVIEN";
            // 
            // MA_NOI_CHUYEN
            // 
            this.MA_NOI_CHUYEN.DataPropertyName = "MA_NOI_CHUYEN";
            this.MA_NOI_CHUYEN.HeaderText = "MA_NOI_CHUYEN";
            this.MA_NOI_CHUYEN.Name = "MA_NOI_CHUYEN";
            // 
            // NGAY_VAO
            // 
            this.NGAY_VAO.DataPropertyName = "NGAY_VAO";
            this.NGAY_VAO.HeaderText = "NGAY_VAO";
            this.NGAY_VAO.Name = "NGAY_VAO";
            // 
            // NGAY_RA
            // 
            this.NGAY_RA.DataPropertyName = "NGAY_RA";
            this.NGAY_RA.HeaderText = "NGAY_RA";
            this.NGAY_RA.Name = "NGAY_RA";
            // 
            // SO_NGAY_DTRI
            // 
            this.SO_NGAY_DTRI.DataPropertyName = "SO_NGAY_DTRI";
            this.SO_NGAY_DTRI.HeaderText = "SO_NGAY_DTRI";
            this.SO_NGAY_DTRI.Name = "SO_NGAY_DTRI";
            // 
            // KET_QUA_DTRI
            // 
            this.KET_QUA_DTRI.DataPropertyName = "KET_QUA_DTRI";
            this.KET_QUA_DTRI.HeaderText = "KET_QUA_DTRI";
            this.KET_QUA_DTRI.Name = "KET_QUA_DTRI";
            // 
            // TINH_TRANG_RV
            // 
            this.TINH_TRANG_RV.DataPropertyName = "TINH_TRANG_RV";
            this.TINH_TRANG_RV.HeaderText = "TINH_TRANG_RV";
            this.TINH_TRANG_RV.Name = "TINH_TRANG_RV";
            // 
            // T_TONGCHI
            // 
            this.T_TONGCHI.DataPropertyName = "T_TONGCHI";
            this.T_TONGCHI.HeaderText = "T_TONGCHI";
            this.T_TONGCHI.Name = "T_TONGCHI";
            // 
            // T_XN
            // 
            this.T_XN.DataPropertyName = "T_XN";
            this.T_XN.HeaderText = "T_XN";
            this.T_XN.Name = "T_XN";
            // 
            // T_CDHA
            // 
            this.T_CDHA.DataPropertyName = "T_CDHA";
            this.T_CDHA.HeaderText = "T_CDHA";
            this.T_CDHA.Name = "T_CDHA";
            // 
            // T_THUOC
            // 
            this.T_THUOC.DataPropertyName = "T_THUOC";
            this.T_THUOC.HeaderText = "T_THUOC";
            this.T_THUOC.Name = "T_THUOC";
            // 
            // T_MAU
            // 
            this.T_MAU.DataPropertyName = "T_MAU";
            this.T_MAU.HeaderText = "T_MAU";
            this.T_MAU.Name = "T_MAU";
            // 
            // T_PTTT
            // 
            this.T_PTTT.DataPropertyName = "T_PTTT";
            this.T_PTTT.HeaderText = "T_PTTT";
            this.T_PTTT.Name = "T_PTTT";
            // 
            // T_VTYT
            // 
            this.T_VTYT.DataPropertyName = "T_VTYT";
            this.T_VTYT.HeaderText = "T_VTYT";
            this.T_VTYT.Name = "T_VTYT";
            // 
            // T_DVKT_TYLE
            // 
            this.T_DVKT_TYLE.DataPropertyName = "T_DVKT_TYLE";
            this.T_DVKT_TYLE.HeaderText = "T_DVKT_TYLE";
            this.T_DVKT_TYLE.Name = "T_DVKT_TYLE";
            // 
            // T_THUOC_TYLE
            // 
            this.T_THUOC_TYLE.DataPropertyName = "T_THUOC_TYLE";
            this.T_THUOC_TYLE.HeaderText = "T_THUOC_TYLE";
            this.T_THUOC_TYLE.Name = "T_THUOC_TYLE";
            // 
            // T_VTYT_TYLE
            // 
            this.T_VTYT_TYLE.DataPropertyName = "T_VTYT_TYLE";
            this.T_VTYT_TYLE.HeaderText = "T_VTYT_TYLE";
            this.T_VTYT_TYLE.Name = "T_VTYT_TYLE";
            // 
            // T_KHAM
            // 
            this.T_KHAM.DataPropertyName = "T_KHAM";
            this.T_KHAM.HeaderText = "T_KHAM";
            this.T_KHAM.Name = "T_KHAM";
            // 
            // T_GIUONG
            // 
            this.T_GIUONG.DataPropertyName = "T_GIUONG";
            this.T_GIUONG.HeaderText = "T_GIUONG";
            this.T_GIUONG.Name = "T_GIUONG";
            // 
            // T_VCHUYEN
            // 
            this.T_VCHUYEN.DataPropertyName = "T_VCHUYEN";
            this.T_VCHUYEN.HeaderText = "T_VCHUYEN";
            this.T_VCHUYEN.Name = "T_VCHUYEN";
            // 
            // T_BNTT
            // 
            this.T_BNTT.DataPropertyName = "T_BNTT";
            this.T_BNTT.HeaderText = "T_BNTT";
            this.T_BNTT.Name = "T_BNTT";
            // 
            // T_BHTT
            // 
            this.T_BHTT.DataPropertyName = "T_BHTT";
            this.T_BHTT.HeaderText = "T_BHTT";
            this.T_BHTT.Name = "T_BHTT";
            // 
            // T_NGOAIDS
            // 
            this.T_NGOAIDS.DataPropertyName = "T_NGOAIDS";
            this.T_NGOAIDS.HeaderText = "T_NGOAIDS";
            this.T_NGOAIDS.Name = "T_NGOAIDS";
            // 
            // MA_KHOA
            // 
            this.MA_KHOA.DataPropertyName = "MA_KHOA";
            this.MA_KHOA.HeaderText = "MA_KHOA";
            this.MA_KHOA.Name = "MA_KHOA";
            // 
            // NAM_QT
            // 
            this.NAM_QT.DataPropertyName = "NAM_QT";
            this.NAM_QT.HeaderText = "NAM_QT";
            this.NAM_QT.Name = "NAM_QT";
            // 
            // THANG_QT
            // 
            this.THANG_QT.DataPropertyName = "THANG_QT";
            this.THANG_QT.HeaderText = "THANG_QT";
            this.THANG_QT.Name = "THANG_QT";
            // 
            // MA_KHUVUC
            // 
            this.MA_KHUVUC.DataPropertyName = "MA_KHUVUC";
            this.MA_KHUVUC.HeaderText = "MA_KHUVUC";
            this.MA_KHUVUC.Name = "MA_KHUVUC";
            // 
            // MA_LOAIKCB
            // 
            this.MA_LOAIKCB.DataPropertyName = "MA_LOAIKCB";
            this.MA_LOAIKCB.HeaderText = "MA_LOAIKCB";
            this.MA_LOAIKCB.Name = "MA_LOAIKCB";
            // 
            // MA_CSKCB
            // 
            this.MA_CSKCB.DataPropertyName = "MA_CSKCB";
            this.MA_CSKCB.HeaderText = "MA_CSKCB";
            this.MA_CSKCB.Name = "MA_CSKCB";
            // 
            // T_NGUONKHAC
            // 
            this.T_NGUONKHAC.DataPropertyName = "T_NGUONKHAC";
            this.T_NGUONKHAC.HeaderText = "T_NGUONKHAC";
            this.T_NGUONKHAC.Name = "T_NGUONKHAC";
            // 
            // label77
            // 
            this.label77.AutoSize = true;
            this.label77.Location = new System.Drawing.Point(207, 55);
            this.label77.Name = "label77";
            this.label77.Size = new System.Drawing.Size(74, 13);
            this.label77.TabIndex = 161;
            this.label77.Text = "Lấy ngày theo";
            // 
            // dateTimePicker_den_ngay
            // 
            this.dateTimePicker_den_ngay.CustomFormat = "dd/MM/yyyy";
            this.dateTimePicker_den_ngay.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dateTimePicker_den_ngay.Location = new System.Drawing.Point(438, 71);
            this.dateTimePicker_den_ngay.MaxDate = new System.DateTime(2050, 12, 31, 0, 0, 0, 0);
            this.dateTimePicker_den_ngay.MinDate = new System.DateTime(2020, 1, 1, 0, 0, 0, 0);
            this.dateTimePicker_den_ngay.Name = "dateTimePicker_den_ngay";
            this.dateTimePicker_den_ngay.Size = new System.Drawing.Size(97, 20);
            this.dateTimePicker_den_ngay.TabIndex = 160;
            this.dateTimePicker_den_ngay.Value = new System.DateTime(2021, 3, 9, 0, 0, 0, 0);
            // 
            // dateTimePicker_tu_ngay
            // 
            this.dateTimePicker_tu_ngay.CustomFormat = "dd/MM/yyyy";
            this.dateTimePicker_tu_ngay.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dateTimePicker_tu_ngay.Location = new System.Drawing.Point(335, 71);
            this.dateTimePicker_tu_ngay.MaxDate = new System.DateTime(2050, 12, 31, 0, 0, 0, 0);
            this.dateTimePicker_tu_ngay.MinDate = new System.DateTime(2020, 1, 1, 0, 0, 0, 0);
            this.dateTimePicker_tu_ngay.Name = "dateTimePicker_tu_ngay";
            this.dateTimePicker_tu_ngay.Size = new System.Drawing.Size(97, 20);
            this.dateTimePicker_tu_ngay.TabIndex = 160;
            this.dateTimePicker_tu_ngay.Value = new System.DateTime(2021, 3, 9, 0, 0, 0, 0);
            // 
            // cbo_ngay_xem
            // 
            this.cbo_ngay_xem.FormattingEnabled = true;
            this.cbo_ngay_xem.Items.AddRange(new object[] {
            "Ngày thanh toán",
            "Ngày ra viện",
            "Ngày vào viện"});
            this.cbo_ngay_xem.Location = new System.Drawing.Point(208, 70);
            this.cbo_ngay_xem.Name = "cbo_ngay_xem";
            this.cbo_ngay_xem.Size = new System.Drawing.Size(121, 21);
            this.cbo_ngay_xem.TabIndex = 162;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(332, 55);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(46, 13);
            this.label1.TabIndex = 161;
            this.label1.Text = "Từ ngày";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(435, 55);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(53, 13);
            this.label2.TabIndex = 161;
            this.label2.Text = "Đến ngày";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label7.ForeColor = System.Drawing.Color.Blue;
            this.label7.Location = new System.Drawing.Point(448, 9);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(256, 25);
            this.label7.TabIndex = 161;
            this.label7.Text = "BÁO CÁO 79-80 (3360)";
            // 
            // btn_xuat_excel
            // 
            this.btn_xuat_excel.Location = new System.Drawing.Point(1078, 69);
            this.btn_xuat_excel.Name = "btn_xuat_excel";
            this.btn_xuat_excel.Size = new System.Drawing.Size(75, 23);
            this.btn_xuat_excel.TabIndex = 0;
            this.btn_xuat_excel.Text = "Xuất Excel";
            this.btn_xuat_excel.UseVisualStyleBackColor = true;
            this.btn_xuat_excel.Click += new System.EventHandler(this.btn_xuat_excel_Click);
            // 
            // cbo_loai_bao_cao
            // 
            this.cbo_loai_bao_cao.FormattingEnabled = true;
            this.cbo_loai_bao_cao.Items.AddRange(new object[] {
            "Báo cáo 3360",
            "Báo cáo đẩy XML",
            "HS đã thanh toán chưa gửi"});
            this.cbo_loai_bao_cao.Location = new System.Drawing.Point(2, 70);
            this.cbo_loai_bao_cao.Name = "cbo_loai_bao_cao";
            this.cbo_loai_bao_cao.Size = new System.Drawing.Size(200, 21);
            this.cbo_loai_bao_cao.TabIndex = 163;
            this.cbo_loai_bao_cao.SelectedIndexChanged += new System.EventHandler(this.cbo_loai_bao_cao_SelectedIndexChanged);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(-1, 55);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(69, 13);
            this.label8.TabIndex = 161;
            this.label8.Text = "Loại báo cáo";
            // 
            // dataGridView_bao_cao_xml
            // 
            this.dataGridView_bao_cao_xml.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridView_bao_cao_xml.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView_bao_cao_xml.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.STT_xml,
            this.ma_lk_xml,
            this.ma_giao_dich});
            this.dataGridView_bao_cao_xml.Location = new System.Drawing.Point(2, 95);
            this.dataGridView_bao_cao_xml.Name = "dataGridView_bao_cao_xml";
            this.dataGridView_bao_cao_xml.Size = new System.Drawing.Size(1151, 543);
            this.dataGridView_bao_cao_xml.TabIndex = 164;
            // 
            // STT_xml
            // 
            this.STT_xml.DataPropertyName = "stt";
            this.STT_xml.HeaderText = "STT";
            this.STT_xml.Name = "STT_xml";
            this.STT_xml.Width = 40;
            // 
            // ma_lk_xml
            // 
            this.ma_lk_xml.DataPropertyName = "ma_lk";
            this.ma_lk_xml.HeaderText = "Mã LK";
            this.ma_lk_xml.Name = "ma_lk_xml";
            this.ma_lk_xml.Width = 90;
            // 
            // ma_giao_dich
            // 
            this.ma_giao_dich.DataPropertyName = "ma_giao_dich";
            this.ma_giao_dich.HeaderText = "Mã giao dịch";
            this.ma_giao_dich.Name = "ma_giao_dich";
            this.ma_giao_dich.Width = 350;
            // 
            // txt_ma_hs
            // 
            this.txt_ma_hs.Location = new System.Drawing.Point(871, 71);
            this.txt_ma_hs.Name = "txt_ma_hs";
            this.txt_ma_hs.Size = new System.Drawing.Size(116, 20);
            this.txt_ma_hs.TabIndex = 165;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(868, 55);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(51, 13);
            this.label9.TabIndex = 161;
            this.label9.Text = "Mã hồ sơ";
            // 
            // chk_not_in
            // 
            this.chk_not_in.AutoSize = true;
            this.chk_not_in.Location = new System.Drawing.Point(993, 53);
            this.chk_not_in.Name = "chk_not_in";
            this.chk_not_in.Size = new System.Drawing.Size(63, 17);
            this.chk_not_in.TabIndex = 168;
            this.chk_not_in.Text = "NOT IN";
            this.chk_not_in.UseVisualStyleBackColor = true;
            // 
            // Bao_Cao
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1154, 641);
            this.Controls.Add(this.chk_not_in);
            this.Controls.Add(this.txt_ma_hs);
            this.Controls.Add(this.dataGridView_bao_cao_xml);
            this.Controls.Add(this.cbo_loai_bao_cao);
            this.Controls.Add(this.cbo_ngay_xem);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.label77);
            this.Controls.Add(this.dateTimePicker_tu_ngay);
            this.Controls.Add(this.dateTimePicker_den_ngay);
            this.Controls.Add(this.dataGridView_bao_cao_3360);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.txt_server_130);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.txt_username_130);
            this.Controls.Add(this.txt_password_130);
            this.Controls.Add(this.label6);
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
            this.Controls.Add(this.btn_xuat_excel);
            this.Controls.Add(this.btn_nap_baocao);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(1170, 680);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(1170, 680);
            this.Name = "Bao_Cao";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "BÁO CÁO";
            this.Load += new System.EventHandler(this.Bao_Cao_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_bao_cao_3360)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_bao_cao_xml)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button btn_nap_baocao;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox txt_server_130;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox txt_username_130;
        private System.Windows.Forms.TextBox txt_password_130;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.ComboBox cbo_phien_ban_his;
        private System.Windows.Forms.ComboBox cbo_data_130;
        private System.Windows.Forms.Label label42;
        private System.Windows.Forms.Label label23;
        private System.Windows.Forms.ComboBox cbo_data_his;
        private System.Windows.Forms.TextBox txt_server_his;
        private System.Windows.Forms.Label label29;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.TextBox txt_username_his;
        private System.Windows.Forms.TextBox txt_password_his;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.DataGridView dataGridView_bao_cao_3360;
        private string connectionString_130 = "";
        private string connectionString_HIS = "";
        private System.Data.SqlClient.SqlConnection Connection_130 = new System.Data.SqlClient.SqlConnection();
        private System.Data.SqlClient.SqlConnection Connection_HIS = new System.Data.SqlClient.SqlConnection();
        private System.Windows.Forms.DataGridViewTextBoxColumn STT;
        private System.Windows.Forms.DataGridViewTextBoxColumn MA_BN;
        private System.Windows.Forms.DataGridViewTextBoxColumn HO_TEN;
        private System.Windows.Forms.DataGridViewTextBoxColumn NGAY_SINH;
        private System.Windows.Forms.DataGridViewTextBoxColumn GIOI_TINH;
        private System.Windows.Forms.DataGridViewTextBoxColumn DIA_CHI;
        private System.Windows.Forms.DataGridViewTextBoxColumn MA_THE;
        private System.Windows.Forms.DataGridViewTextBoxColumn MA_DKBD;
        private System.Windows.Forms.DataGridViewTextBoxColumn GT_THE_TU;
        private System.Windows.Forms.DataGridViewTextBoxColumn GT_THE_DEN;
        private System.Windows.Forms.DataGridViewTextBoxColumn MA_BENH;
        private System.Windows.Forms.DataGridViewTextBoxColumn MA_BENHKHAC;
        private System.Windows.Forms.DataGridViewTextBoxColumn MA_LYDO_VVIEN;
        private System.Windows.Forms.DataGridViewTextBoxColumn MA_NOI_CHUYEN;
        private System.Windows.Forms.DataGridViewTextBoxColumn NGAY_VAO;
        private System.Windows.Forms.DataGridViewTextBoxColumn NGAY_RA;
        private System.Windows.Forms.DataGridViewTextBoxColumn SO_NGAY_DTRI;
        private System.Windows.Forms.DataGridViewTextBoxColumn KET_QUA_DTRI;
        private System.Windows.Forms.DataGridViewTextBoxColumn TINH_TRANG_RV;
        private System.Windows.Forms.DataGridViewTextBoxColumn T_TONGCHI;
        private System.Windows.Forms.DataGridViewTextBoxColumn T_XN;
        private System.Windows.Forms.DataGridViewTextBoxColumn T_CDHA;
        private System.Windows.Forms.DataGridViewTextBoxColumn T_THUOC;
        private System.Windows.Forms.DataGridViewTextBoxColumn T_MAU;
        private System.Windows.Forms.DataGridViewTextBoxColumn T_PTTT;
        private System.Windows.Forms.DataGridViewTextBoxColumn T_VTYT;
        private System.Windows.Forms.DataGridViewTextBoxColumn T_DVKT_TYLE;
        private System.Windows.Forms.DataGridViewTextBoxColumn T_THUOC_TYLE;
        private System.Windows.Forms.DataGridViewTextBoxColumn T_VTYT_TYLE;
        private System.Windows.Forms.DataGridViewTextBoxColumn T_KHAM;
        private System.Windows.Forms.DataGridViewTextBoxColumn T_GIUONG;
        private System.Windows.Forms.DataGridViewTextBoxColumn T_VCHUYEN;
        private System.Windows.Forms.DataGridViewTextBoxColumn T_BNTT;
        private System.Windows.Forms.DataGridViewTextBoxColumn T_BHTT;
        private System.Windows.Forms.DataGridViewTextBoxColumn T_NGOAIDS;
        private System.Windows.Forms.DataGridViewTextBoxColumn MA_KHOA;
        private System.Windows.Forms.DataGridViewTextBoxColumn NAM_QT;
        private System.Windows.Forms.DataGridViewTextBoxColumn THANG_QT;
        private System.Windows.Forms.DataGridViewTextBoxColumn MA_KHUVUC;
        private System.Windows.Forms.DataGridViewTextBoxColumn MA_LOAIKCB;
        private System.Windows.Forms.DataGridViewTextBoxColumn MA_CSKCB;
        private System.Windows.Forms.DataGridViewTextBoxColumn T_NGUONKHAC;
        private System.Windows.Forms.Label label77;
        private System.Windows.Forms.DateTimePicker dateTimePicker_den_ngay;
        private System.Windows.Forms.DateTimePicker dateTimePicker_tu_ngay;
        private System.Windows.Forms.ComboBox cbo_ngay_xem;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Button btn_xuat_excel;
        private System.Windows.Forms.ComboBox cbo_loai_bao_cao;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.DataGridView dataGridView_bao_cao_xml;
        private System.Windows.Forms.TextBox txt_ma_hs;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.DataGridViewTextBoxColumn STT_xml;
        private System.Windows.Forms.DataGridViewTextBoxColumn ma_lk_xml;
        private System.Windows.Forms.DataGridViewTextBoxColumn ma_giao_dich;
        private System.Windows.Forms.CheckBox chk_not_in;
    }
}
