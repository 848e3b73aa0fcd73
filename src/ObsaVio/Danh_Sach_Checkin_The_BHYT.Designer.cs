namespace ObsaVio
{
    partial class Danh_Sach_Checkin_The_BHYT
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Danh_Sach_Checkin_The_BHYT));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            this.btn_xu_ly = new System.Windows.Forms.Button();
            this.chk_nap_3360 = new System.Windows.Forms.CheckBox();
            this.ma_kcb_checkin = new System.Windows.Forms.TextBox();
            this.chk_chua_checkin = new System.Windows.Forms.CheckBox();
            this.btn_checkin_ds = new System.Windows.Forms.Button();
            this.btn_nap_checkin = new System.Windows.Forms.Button();
            this.dateTimePicker_ngay_checkin = new System.Windows.Forms.DateTimePicker();
            this.dateTimePicker_xem_checkin = new System.Windows.Forms.DateTimePicker();
            this.lbl_ngay_checkin_2 = new System.Windows.Forms.Label();
            this.lbl_t2 = new System.Windows.Forms.Label();
            this.lbl_add_2 = new System.Windows.Forms.Label();
            this.lbl_d2 = new System.Windows.Forms.Label();
            this.lbl_t1 = new System.Windows.Forms.Label();
            this.lbl_add_1 = new System.Windows.Forms.Label();
            this.lbl_d1 = new System.Windows.Forms.Label();
            this.lbl_ngay_checkin_1 = new System.Windows.Forms.Label();
            this.label55 = new System.Windows.Forms.Label();
            this.label54 = new System.Windows.Forms.Label();
            this.label59 = new System.Windows.Forms.Label();
            this.label56 = new System.Windows.Forms.Label();
            this.label58 = new System.Windows.Forms.Label();
            this.label65 = new System.Windows.Forms.Label();
            this.cbo_dang_xem_checkin = new System.Windows.Forms.ComboBox();
            this.button_nap_loi_checkin = new System.Windows.Forms.Button();
            this.dataGridView_Checkin = new System.Windows.Forms.DataGridView();
            this.stt = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.MA_LK = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ngay_tt = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.mathe_ck = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.hoten_ck = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.namsinh = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.gioi = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.mandkbd = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.han_the_tu = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.han_the_den = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ngay_vv_ck = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ngay_rv_ck = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.trung = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.sai_gioi = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.sai_kcbbd = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.sai_hoten = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.sai_han_tu = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.sai_han_den = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ketqua = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ngay_checkin = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.label53 = new System.Windows.Forms.Label();
            this.cbo_dang_loi_checkin = new System.Windows.Forms.ComboBox();
            this.label_ngay = new System.Windows.Forms.Label();
            this.cbo_thang_xem = new System.Windows.Forms.ComboBox();
            this.cbo_nam_xem = new System.Windows.Forms.ComboBox();
            this.cbo_ngay_theo = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.textBox1 = new System.Windows.Forms.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_Checkin)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // btn_xu_ly
            // 
            this.btn_xu_ly.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btn_xu_ly.Enabled = false;
            this.btn_xu_ly.Image = ((System.Drawing.Image)(resources.GetObject("btn_xu_ly.Image")));
            this.btn_xu_ly.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btn_xu_ly.Location = new System.Drawing.Point(1010, -51);
            this.btn_xu_ly.Name = "btn_xu_ly";
            this.btn_xu_ly.Size = new System.Drawing.Size(75, 23);
            this.btn_xu_ly.TabIndex = 43;
            this.btn_xu_ly.Text = "   Xử lý";
            this.btn_xu_ly.UseVisualStyleBackColor = true;
            // 
            // chk_nap_3360
            // 
            this.chk_nap_3360.AutoSize = true;
            this.chk_nap_3360.Location = new System.Drawing.Point(216, 70);
            this.chk_nap_3360.Name = "chk_nap_3360";
            this.chk_nap_3360.Size = new System.Drawing.Size(15, 14);
            this.chk_nap_3360.TabIndex = 42;
            this.chk_nap_3360.UseVisualStyleBackColor = true;
            // 
            // ma_kcb_checkin
            // 
            this.ma_kcb_checkin.Location = new System.Drawing.Point(524, 39);
            this.ma_kcb_checkin.Name = "ma_kcb_checkin";
            this.ma_kcb_checkin.Size = new System.Drawing.Size(139, 20);
            this.ma_kcb_checkin.TabIndex = 40;
            this.ma_kcb_checkin.TextChanged += new System.EventHandler(this.ma_kcb_checkin_TextChanged);
            // 
            // chk_chua_checkin
            // 
            this.chk_chua_checkin.AutoSize = true;
            this.chk_chua_checkin.Location = new System.Drawing.Point(234, 70);
            this.chk_chua_checkin.Name = "chk_chua_checkin";
            this.chk_chua_checkin.Size = new System.Drawing.Size(15, 14);
            this.chk_chua_checkin.TabIndex = 39;
            this.chk_chua_checkin.UseVisualStyleBackColor = true;
            // 
            // btn_checkin_ds
            // 
            this.btn_checkin_ds.Image = ((System.Drawing.Image)(resources.GetObject("btn_checkin_ds.Image")));
            this.btn_checkin_ds.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btn_checkin_ds.Location = new System.Drawing.Point(269, 65);
            this.btn_checkin_ds.Name = "btn_checkin_ds";
            this.btn_checkin_ds.Size = new System.Drawing.Size(71, 23);
            this.btn_checkin_ds.TabIndex = 38;
            this.btn_checkin_ds.Text = "    Checkin";
            this.btn_checkin_ds.UseVisualStyleBackColor = true;
            this.btn_checkin_ds.Click += new System.EventHandler(this.btn_checkin_ds_Click);
            // 
            // btn_nap_checkin
            // 
            this.btn_nap_checkin.Image = ((System.Drawing.Image)(resources.GetObject("btn_nap_checkin.Image")));
            this.btn_nap_checkin.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btn_nap_checkin.Location = new System.Drawing.Point(161, 65);
            this.btn_nap_checkin.Name = "btn_nap_checkin";
            this.btn_nap_checkin.Size = new System.Drawing.Size(91, 23);
            this.btn_nap_checkin.TabIndex = 37;
            this.btn_nap_checkin.Text = "Nạp             ";
            this.btn_nap_checkin.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btn_nap_checkin.UseVisualStyleBackColor = true;
            this.btn_nap_checkin.Click += new System.EventHandler(this.btn_nap_checkin_Click);
            // 
            // dateTimePicker_ngay_checkin
            // 
            this.dateTimePicker_ngay_checkin.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dateTimePicker_ngay_checkin.Location = new System.Drawing.Point(59, 67);
            this.dateTimePicker_ngay_checkin.Name = "dateTimePicker_ngay_checkin";
            this.dateTimePicker_ngay_checkin.Size = new System.Drawing.Size(97, 20);
            this.dateTimePicker_ngay_checkin.TabIndex = 36;
            // 
            // dateTimePicker_xem_checkin
            // 
            this.dateTimePicker_xem_checkin.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dateTimePicker_xem_checkin.Location = new System.Drawing.Point(298, 39);
            this.dateTimePicker_xem_checkin.Name = "dateTimePicker_xem_checkin";
            this.dateTimePicker_xem_checkin.Size = new System.Drawing.Size(97, 20);
            this.dateTimePicker_xem_checkin.TabIndex = 35;
            // 
            // lbl_ngay_checkin_2
            // 
            this.lbl_ngay_checkin_2.AutoSize = true;
            this.lbl_ngay_checkin_2.Location = new System.Drawing.Point(134, 48);
            this.lbl_ngay_checkin_2.Name = "lbl_ngay_checkin_2";
            this.lbl_ngay_checkin_2.Size = new System.Drawing.Size(65, 13);
            this.lbl_ngay_checkin_2.TabIndex = 33;
            this.lbl_ngay_checkin_2.Text = "01/01/2022";
            // 
            // lbl_t2
            // 
            this.lbl_t2.AutoSize = true;
            this.lbl_t2.Location = new System.Drawing.Point(317, 48);
            this.lbl_t2.Name = "lbl_t2";
            this.lbl_t2.Size = new System.Drawing.Size(21, 13);
            this.lbl_t2.TabIndex = 32;
            this.lbl_t2.Text = "D2";
            this.lbl_t2.Visible = false;
            // 
            // lbl_add_2
            // 
            this.lbl_add_2.AutoSize = true;
            this.lbl_add_2.Location = new System.Drawing.Point(205, 48);
            this.lbl_add_2.Name = "lbl_add_2";
            this.lbl_add_2.Size = new System.Drawing.Size(21, 13);
            this.lbl_add_2.TabIndex = 31;
            this.lbl_add_2.Text = "D2";
            this.lbl_add_2.Visible = false;
            // 
            // lbl_d2
            // 
            this.lbl_d2.AutoSize = true;
            this.lbl_d2.Location = new System.Drawing.Point(232, 48);
            this.lbl_d2.Name = "lbl_d2";
            this.lbl_d2.Size = new System.Drawing.Size(21, 13);
            this.lbl_d2.TabIndex = 30;
            this.lbl_d2.Text = "D2";
            this.lbl_d2.Visible = false;
            // 
            // lbl_t1
            // 
            this.lbl_t1.AutoSize = true;
            this.lbl_t1.Location = new System.Drawing.Point(317, 27);
            this.lbl_t1.Name = "lbl_t1";
            this.lbl_t1.Size = new System.Drawing.Size(20, 13);
            this.lbl_t1.TabIndex = 34;
            this.lbl_t1.Text = "T1";
            this.lbl_t1.Visible = false;
            // 
            // lbl_add_1
            // 
            this.lbl_add_1.AutoSize = true;
            this.lbl_add_1.Location = new System.Drawing.Point(205, 27);
            this.lbl_add_1.Name = "lbl_add_1";
            this.lbl_add_1.Size = new System.Drawing.Size(21, 13);
            this.lbl_add_1.TabIndex = 29;
            this.lbl_add_1.Text = "D1";
            this.lbl_add_1.Visible = false;
            // 
            // lbl_d1
            // 
            this.lbl_d1.AutoSize = true;
            this.lbl_d1.Location = new System.Drawing.Point(232, 27);
            this.lbl_d1.Name = "lbl_d1";
            this.lbl_d1.Size = new System.Drawing.Size(21, 13);
            this.lbl_d1.TabIndex = 28;
            this.lbl_d1.Text = "D1";
            this.lbl_d1.Visible = false;
            // 
            // lbl_ngay_checkin_1
            // 
            this.lbl_ngay_checkin_1.AutoSize = true;
            this.lbl_ngay_checkin_1.Location = new System.Drawing.Point(134, 27);
            this.lbl_ngay_checkin_1.Name = "lbl_ngay_checkin_1";
            this.lbl_ngay_checkin_1.Size = new System.Drawing.Size(65, 13);
            this.lbl_ngay_checkin_1.TabIndex = 27;
            this.lbl_ngay_checkin_1.Text = "01/01/2022";
            // 
            // label55
            // 
            this.label55.AutoSize = true;
            this.label55.Location = new System.Drawing.Point(6, 49);
            this.label55.Name = "label55";
            this.label55.Size = new System.Drawing.Size(122, 13);
            this.label55.TabIndex = 26;
            this.label55.Text = "Tự động Checkin ngày: ";
            // 
            // label54
            // 
            this.label54.AutoSize = true;
            this.label54.Location = new System.Drawing.Point(6, 26);
            this.label54.Name = "label54";
            this.label54.Size = new System.Drawing.Size(122, 13);
            this.label54.TabIndex = 25;
            this.label54.Text = "Tự động Checkin ngày: ";
            // 
            // label59
            // 
            this.label59.AutoSize = true;
            this.label59.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label59.ForeColor = System.Drawing.Color.Red;
            this.label59.Location = new System.Drawing.Point(263, 7);
            this.label59.Name = "label59";
            this.label59.Size = new System.Drawing.Size(563, 25);
            this.label59.TabIndex = 24;
            this.label59.Text = "DANH SÁCH BỆNH NHÂN LỖI THÔNG TIN CHECKIN";
            // 
            // label56
            // 
            this.label56.AutoSize = true;
            this.label56.Location = new System.Drawing.Point(6, 71);
            this.label56.Name = "label56";
            this.label56.Size = new System.Drawing.Size(53, 13);
            this.label56.TabIndex = 23;
            this.label56.Text = "Ngày nạp";
            // 
            // label58
            // 
            this.label58.AutoSize = true;
            this.label58.Location = new System.Drawing.Point(9, 22);
            this.label58.Name = "label58";
            this.label58.Size = new System.Drawing.Size(73, 13);
            this.label58.TabIndex = 22;
            this.label58.Text = "Thời gian xem";
            // 
            // label65
            // 
            this.label65.AutoSize = true;
            this.label65.Location = new System.Drawing.Point(521, 23);
            this.label65.Name = "label65";
            this.label65.Size = new System.Drawing.Size(46, 13);
            this.label65.TabIndex = 20;
            this.label65.Text = "Mã KCB";
            // 
            // cbo_dang_xem_checkin
            // 
            this.cbo_dang_xem_checkin.FormattingEnabled = true;
            this.cbo_dang_xem_checkin.Items.AddRange(new object[] {
            "Xem theo ngày",
            "Xem theo tháng",
            "Xem theo năm",
            "Tất cả"});
            this.cbo_dang_xem_checkin.Location = new System.Drawing.Point(9, 38);
            this.cbo_dang_xem_checkin.Name = "cbo_dang_xem_checkin";
            this.cbo_dang_xem_checkin.Size = new System.Drawing.Size(165, 21);
            this.cbo_dang_xem_checkin.TabIndex = 16;
            this.cbo_dang_xem_checkin.Text = "Xem theo ngày";
            this.cbo_dang_xem_checkin.SelectedIndexChanged += new System.EventHandler(this.cbo_dang_xem_checkin_SelectedIndexChanged);
            // 
            // button_nap_loi_checkin
            // 
            this.button_nap_loi_checkin.Image = ((System.Drawing.Image)(resources.GetObject("button_nap_loi_checkin.Image")));
            this.button_nap_loi_checkin.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.button_nap_loi_checkin.Location = new System.Drawing.Point(9, 63);
            this.button_nap_loi_checkin.Name = "button_nap_loi_checkin";
            this.button_nap_loi_checkin.Size = new System.Drawing.Size(75, 23);
            this.button_nap_loi_checkin.TabIndex = 18;
            this.button_nap_loi_checkin.Text = "     Nạp lỗi";
            this.button_nap_loi_checkin.UseVisualStyleBackColor = true;
            this.button_nap_loi_checkin.Click += new System.EventHandler(this.button_nap_loi_checkin_Click);
            // 
            // dataGridView_Checkin
            // 
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridView_Checkin.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridView_Checkin.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView_Checkin.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.stt,
            this.MA_LK,
            this.ngay_tt,
            this.mathe_ck,
            this.hoten_ck,
            this.namsinh,
            this.gioi,
            this.mandkbd,
            this.han_the_tu,
            this.han_the_den,
            this.ngay_vv_ck,
            this.ngay_rv_ck,
            this.trung,
            this.sai_gioi,
            this.sai_kcbbd,
            this.sai_hoten,
            this.sai_han_tu,
            this.sai_han_den,
            this.ketqua,
            this.ngay_checkin});
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridView_Checkin.DefaultCellStyle = dataGridViewCellStyle2;
            this.dataGridView_Checkin.Location = new System.Drawing.Point(3, 143);
            this.dataGridView_Checkin.Name = "dataGridView_Checkin";
            this.dataGridView_Checkin.RowHeadersWidth = 51;
            this.dataGridView_Checkin.Size = new System.Drawing.Size(1147, 493);
            this.dataGridView_Checkin.TabIndex = 15;
            // 
            // stt
            // 
            this.stt.DataPropertyName = "stt";
            this.stt.HeaderText = "STT";
            this.stt.MinimumWidth = 6;
            this.stt.Name = "stt";
            this.stt.Width = 40;
            // 
            // MA_LK
            // 
            this.MA_LK.DataPropertyName = "MA_LK";
            this.MA_LK.HeaderText = "Mã LK";
            this.MA_LK.MinimumWidth = 6;
            this.MA_LK.Name = "MA_LK";
            this.MA_LK.Width = 125;
            // 
            // ngay_tt
            // 
            this.ngay_tt.DataPropertyName = "ngay_tt";
            this.ngay_tt.HeaderText = "Ngày T.Toán";
            this.ngay_tt.MinimumWidth = 6;
            this.ngay_tt.Name = "ngay_tt";
            this.ngay_tt.Width = 125;
            // 
            // mathe_ck
            // 
            this.mathe_ck.DataPropertyName = "mathe";
            this.mathe_ck.HeaderText = "Mã thẻ";
            this.mathe_ck.MinimumWidth = 6;
            this.mathe_ck.Name = "mathe_ck";
            this.mathe_ck.Width = 125;
            // 
            // hoten_ck
            // 
            this.hoten_ck.DataPropertyName = "hoten";
            this.hoten_ck.HeaderText = "Họ tên";
            this.hoten_ck.MinimumWidth = 6;
            this.hoten_ck.Name = "hoten_ck";
            this.hoten_ck.Width = 125;
            // 
            // namsinh
            // 
            this.namsinh.DataPropertyName = "namsinh";
            this.namsinh.HeaderText = "Năm sinh";
            this.namsinh.MinimumWidth = 6;
            this.namsinh.Name = "namsinh";
            this.namsinh.Width = 80;
            // 
            // gioi
            // 
            this.gioi.DataPropertyName = "gioi";
            this.gioi.HeaderText = "Giới";
            this.gioi.MinimumWidth = 6;
            this.gioi.Name = "gioi";
            this.gioi.Width = 125;
            // 
            // mandkbd
            // 
            this.mandkbd.DataPropertyName = "mandkbd";
            this.mandkbd.HeaderText = "Nơi ĐKBĐ";
            this.mandkbd.MinimumWidth = 6;
            this.mandkbd.Name = "mandkbd";
            this.mandkbd.Width = 125;
            // 
            // han_the_tu
            // 
            this.han_the_tu.DataPropertyName = "han_the_tu";
            this.han_the_tu.HeaderText = "Hạn thẻ từ";
            this.han_the_tu.MinimumWidth = 6;
            this.han_the_tu.Name = "han_the_tu";
            this.han_the_tu.Width = 125;
            // 
            // han_the_den
            // 
            this.han_the_den.DataPropertyName = "han_the_den";
            this.han_the_den.HeaderText = "Hạn thẻ đến";
            this.han_the_den.MinimumWidth = 6;
            this.han_the_den.Name = "han_the_den";
            this.han_the_den.Width = 125;
            // 
            // ngay_vv_ck
            // 
            this.ngay_vv_ck.DataPropertyName = "ngay_vv";
            this.ngay_vv_ck.HeaderText = "Ngày VV";
            this.ngay_vv_ck.MinimumWidth = 6;
            this.ngay_vv_ck.Name = "ngay_vv_ck";
            this.ngay_vv_ck.Width = 125;
            // 
            // ngay_rv_ck
            // 
            this.ngay_rv_ck.DataPropertyName = "ngay_rv";
            this.ngay_rv_ck.HeaderText = "Ngày RV";
            this.ngay_rv_ck.MinimumWidth = 6;
            this.ngay_rv_ck.Name = "ngay_rv_ck";
            this.ngay_rv_ck.Width = 125;
            // 
            // trung
            // 
            this.trung.DataPropertyName = "trung";
            this.trung.HeaderText = "Trùng liên viện";
            this.trung.MinimumWidth = 6;
            this.trung.Name = "trung";
            this.trung.Width = 150;
            // 
            // sai_gioi
            // 
            this.sai_gioi.DataPropertyName = "sai_gioi";
            this.sai_gioi.HeaderText = "Sai giới tính";
            this.sai_gioi.MinimumWidth = 6;
            this.sai_gioi.Name = "sai_gioi";
            this.sai_gioi.Width = 125;
            // 
            // sai_kcbbd
            // 
            this.sai_kcbbd.DataPropertyName = "sai_kcbbd";
            this.sai_kcbbd.HeaderText = "Sai nơi KCBBĐ";
            this.sai_kcbbd.MinimumWidth = 6;
            this.sai_kcbbd.Name = "sai_kcbbd";
            this.sai_kcbbd.Width = 150;
            // 
            // sai_hoten
            // 
            this.sai_hoten.DataPropertyName = "sai_hoten";
            this.sai_hoten.HeaderText = "Sai họ tên";
            this.sai_hoten.MinimumWidth = 6;
            this.sai_hoten.Name = "sai_hoten";
            this.sai_hoten.Width = 125;
            // 
            // sai_han_tu
            // 
            this.sai_han_tu.DataPropertyName = "sai_han_tu";
            this.sai_han_tu.HeaderText = "Sai hạn thẻ từ";
            this.sai_han_tu.MinimumWidth = 6;
            this.sai_han_tu.Name = "sai_han_tu";
            this.sai_han_tu.Width = 150;
            // 
            // sai_han_den
            // 
            this.sai_han_den.DataPropertyName = "sai_han_den";
            this.sai_han_den.HeaderText = "Sai hạn thẻ đến";
            this.sai_han_den.MinimumWidth = 6;
            this.sai_han_den.Name = "sai_han_den";
            this.sai_han_den.Width = 150;
            // 
            // ketqua
            // 
            this.ketqua.DataPropertyName = "ketqua";
            this.ketqua.HeaderText = "Thông tin checkin";
            this.ketqua.MinimumWidth = 6;
            this.ketqua.Name = "ketqua";
            this.ketqua.Width = 200;
            // 
            // ngay_checkin
            // 
            this.ngay_checkin.DataPropertyName = "ngay_checkin";
            this.ngay_checkin.HeaderText = "Ngày Checkin";
            this.ngay_checkin.MinimumWidth = 6;
            this.ngay_checkin.Name = "ngay_checkin";
            this.ngay_checkin.Width = 150;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.cbo_ngay_theo);
            this.groupBox1.Controls.Add(this.cbo_nam_xem);
            this.groupBox1.Controls.Add(this.cbo_thang_xem);
            this.groupBox1.Controls.Add(this.label_ngay);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.label58);
            this.groupBox1.Controls.Add(this.cbo_dang_loi_checkin);
            this.groupBox1.Controls.Add(this.button_nap_loi_checkin);
            this.groupBox1.Controls.Add(this.cbo_dang_xem_checkin);
            this.groupBox1.Controls.Add(this.textBox1);
            this.groupBox1.Controls.Add(this.ma_kcb_checkin);
            this.groupBox1.Controls.Add(this.label53);
            this.groupBox1.Controls.Add(this.label65);
            this.groupBox1.Controls.Add(this.dateTimePicker_xem_checkin);
            this.groupBox1.Location = new System.Drawing.Point(3, 45);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(672, 92);
            this.groupBox1.TabIndex = 44;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "XEM LỖI THẺ BH LỖI";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.lbl_add_1);
            this.groupBox2.Controls.Add(this.label56);
            this.groupBox2.Controls.Add(this.label54);
            this.groupBox2.Controls.Add(this.chk_nap_3360);
            this.groupBox2.Controls.Add(this.label55);
            this.groupBox2.Controls.Add(this.lbl_ngay_checkin_1);
            this.groupBox2.Controls.Add(this.chk_chua_checkin);
            this.groupBox2.Controls.Add(this.lbl_d1);
            this.groupBox2.Controls.Add(this.btn_checkin_ds);
            this.groupBox2.Controls.Add(this.lbl_t1);
            this.groupBox2.Controls.Add(this.btn_nap_checkin);
            this.groupBox2.Controls.Add(this.lbl_d2);
            this.groupBox2.Controls.Add(this.dateTimePicker_ngay_checkin);
            this.groupBox2.Controls.Add(this.lbl_add_2);
            this.groupBox2.Controls.Add(this.lbl_ngay_checkin_2);
            this.groupBox2.Controls.Add(this.lbl_t2);
            this.groupBox2.Location = new System.Drawing.Point(803, 45);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(347, 92);
            this.groupBox2.TabIndex = 45;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "CHẠY LẠI CHECKIN DANH SÁCH";
            // 
            // label53
            // 
            this.label53.AutoSize = true;
            this.label53.Location = new System.Drawing.Point(398, 22);
            this.label53.Name = "label53";
            this.label53.Size = new System.Drawing.Size(51, 13);
            this.label53.TabIndex = 19;
            this.label53.Text = "Phân loại";
            // 
            // cbo_dang_loi_checkin
            // 
            this.cbo_dang_loi_checkin.FormattingEnabled = true;
            this.cbo_dang_loi_checkin.Items.AddRange(new object[] {
            "Trùng liên viện",
            "Sai nơi KCB ban đầu",
            "Sai giới tính",
            "Sai họ tên",
            "Sai hạn thẻ",
            "Hs Checkin có lỗi",
            "Hs chưa Checkin"});
            this.cbo_dang_loi_checkin.Location = new System.Drawing.Point(401, 38);
            this.cbo_dang_loi_checkin.Name = "cbo_dang_loi_checkin";
            this.cbo_dang_loi_checkin.Size = new System.Drawing.Size(117, 21);
            this.cbo_dang_loi_checkin.TabIndex = 17;
            this.cbo_dang_loi_checkin.Text = "Hs Checkin có lỗi";
            // 
            // label_ngay
            // 
            this.label_ngay.AutoSize = true;
            this.label_ngay.Location = new System.Drawing.Point(296, 23);
            this.label_ngay.Name = "label_ngay";
            this.label_ngay.Size = new System.Drawing.Size(54, 13);
            this.label_ngay.TabIndex = 22;
            this.label_ngay.Text = "Ngày xem";
            // 
            // cbo_thang_xem
            // 
            this.cbo_thang_xem.FormattingEnabled = true;
            this.cbo_thang_xem.Items.AddRange(new object[] {
            "01",
            "02",
            "03",
            "04",
            "05",
            "06",
            "07",
            "08",
            "09",
            "10",
            "11",
            "12"});
            this.cbo_thang_xem.Location = new System.Drawing.Point(354, 38);
            this.cbo_thang_xem.Name = "cbo_thang_xem";
            this.cbo_thang_xem.Size = new System.Drawing.Size(41, 21);
            this.cbo_thang_xem.TabIndex = 41;
            this.cbo_thang_xem.Visible = false;
            // 
            // cbo_nam_xem
            // 
            this.cbo_nam_xem.FormattingEnabled = true;
            this.cbo_nam_xem.Items.AddRange(new object[] {
            "2024",
            "2025",
            "2026",
            "2027",
            "2028",
            "2029",
            "2030"});
            this.cbo_nam_xem.Location = new System.Drawing.Point(298, 38);
            this.cbo_nam_xem.Name = "cbo_nam_xem";
            this.cbo_nam_xem.Size = new System.Drawing.Size(57, 21);
            this.cbo_nam_xem.TabIndex = 41;
            this.cbo_nam_xem.Visible = false;
            // 
            // cbo_ngay_theo
            // 
            this.cbo_ngay_theo.FormattingEnabled = true;
            this.cbo_ngay_theo.Items.AddRange(new object[] {
            "Ngày vào viện",
            "Ngày ra viện",
            "Ngày Checkin"});
            this.cbo_ngay_theo.Location = new System.Drawing.Point(181, 38);
            this.cbo_ngay_theo.Name = "cbo_ngay_theo";
            this.cbo_ngay_theo.Size = new System.Drawing.Size(111, 21);
            this.cbo_ngay_theo.TabIndex = 42;
            this.cbo_ngay_theo.Text = "Ngày vào viện";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(178, 22);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(77, 13);
            this.label1.TabIndex = 22;
            this.label1.Text = "Phân loại ngày";
            // 
            // textBox1
            // 
            this.textBox1.Location = new System.Drawing.Point(90, 64);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(573, 20);
            this.textBox1.TabIndex = 40;
            this.textBox1.Visible = false;
            // 
            // Danh_Sach_Checkin_The_BHYT
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1154, 641);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btn_xu_ly);
            this.Controls.Add(this.label59);
            this.Controls.Add(this.dataGridView_Checkin);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Danh_Sach_Checkin_The_BHYT";
            this.Text = "Danh_Sach_Checkin_The_BHYT";
            this.Load += new System.EventHandler(this.Danh_Sach_Checkin_The_BHYT_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_Checkin)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.Button btn_xu_ly;
        private System.Windows.Forms.CheckBox chk_nap_3360;
        private System.Windows.Forms.TextBox ma_kcb_checkin;
        private System.Windows.Forms.CheckBox chk_chua_checkin;
        private System.Windows.Forms.Button btn_checkin_ds;
        private System.Windows.Forms.Button btn_nap_checkin;
        private System.Windows.Forms.DateTimePicker dateTimePicker_ngay_checkin;
        private System.Windows.Forms.DateTimePicker dateTimePicker_xem_checkin;
        private System.Windows.Forms.Label lbl_ngay_checkin_2;
        private System.Windows.Forms.Label lbl_t2;
        private System.Windows.Forms.Label lbl_add_2;
        private System.Windows.Forms.Label lbl_d2;
        private System.Windows.Forms.Label lbl_t1;
        private System.Windows.Forms.Label lbl_add_1;
        private System.Windows.Forms.Label lbl_d1;
        private System.Windows.Forms.Label lbl_ngay_checkin_1;
        private System.Windows.Forms.Label label55;
        private System.Windows.Forms.Label label54;
        private System.Windows.Forms.Label label59;
        private System.Windows.Forms.Label label56;
        private System.Windows.Forms.Label label58;
        private System.Windows.Forms.Label label65;
        private System.Windows.Forms.ComboBox cbo_dang_xem_checkin;
        private System.Windows.Forms.Button button_nap_loi_checkin;
        private System.Windows.Forms.DataGridView dataGridView_Checkin;
        private System.Windows.Forms.DataGridViewTextBoxColumn stt;
        private System.Windows.Forms.DataGridViewTextBoxColumn MA_LK;
        private System.Windows.Forms.DataGridViewTextBoxColumn ngay_tt;
        private System.Windows.Forms.DataGridViewTextBoxColumn mathe_ck;
        private System.Windows.Forms.DataGridViewTextBoxColumn hoten_ck;
        private System.Windows.Forms.DataGridViewTextBoxColumn namsinh;
        private System.Windows.Forms.DataGridViewTextBoxColumn gioi;
        private System.Windows.Forms.DataGridViewTextBoxColumn mandkbd;
        private System.Windows.Forms.DataGridViewTextBoxColumn han_the_tu;
        private System.Windows.Forms.DataGridViewTextBoxColumn han_the_den;
        private System.Windows.Forms.DataGridViewTextBoxColumn ngay_vv_ck;
        private System.Windows.Forms.DataGridViewTextBoxColumn ngay_rv_ck;
        private System.Windows.Forms.DataGridViewTextBoxColumn trung;
        private System.Windows.Forms.DataGridViewTextBoxColumn sai_gioi;
        private System.Windows.Forms.DataGridViewTextBoxColumn sai_kcbbd;
        private System.Windows.Forms.DataGridViewTextBoxColumn sai_hoten;
        private System.Windows.Forms.DataGridViewTextBoxColumn sai_han_tu;
        private System.Windows.Forms.DataGridViewTextBoxColumn sai_han_den;
        private System.Windows.Forms.DataGridViewTextBoxColumn ketqua;
        private System.Windows.Forms.DataGridViewTextBoxColumn ngay_checkin;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.ComboBox cbo_nam_xem;
        private System.Windows.Forms.ComboBox cbo_thang_xem;
        private System.Windows.Forms.Label label_ngay;
        private System.Windows.Forms.ComboBox cbo_dang_loi_checkin;
        private System.Windows.Forms.Label label53;
        private System.Windows.Forms.ComboBox cbo_ngay_theo;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textBox1;
    }
}
