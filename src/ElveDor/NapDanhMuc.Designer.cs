namespace ElveDor {
	partial class NapDanhMuc {
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NapDanhMuc));
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
			this.groupBox_khai_dm = new System.Windows.Forms.GroupBox();
			this.chk_auto_load_mahh = new System.Windows.Forms.CheckBox();
			this.date_ngay_het_han = new System.Windows.Forms.DateTimePicker();
			this.btn_tim_thuoc = new System.Windows.Forms.Button();
			this.cbo_duongdung = new System.Windows.Forms.ComboBox();
			this.cbo_sl_bs_thuchien = new System.Windows.Forms.ComboBox();
			this.label60 = new System.Windows.Forms.Label();
			this.cbo_nhom_thau = new System.Windows.Forms.ComboBox();
			this.txt_ten_thuoc = new System.Windows.Forms.TextBox();
			this.cbo_goi_thau = new System.Windows.Forms.ComboBox();
			this.cbo_dvt = new System.Windows.Forms.ComboBox();
			this.btn_luu_sua_dm = new System.Windows.Forms.Button();
			this.btn_tim_dm = new System.Windows.Forms.Button();
			this.txt_mahh = new System.Windows.Forms.TextBox();
			this.txt_gia_bh = new System.Windows.Forms.TextBox();
			this.txt_gia = new System.Windows.Forms.TextBox();
			this.txt_ten_cot_ma_thuoc = new System.Windows.Forms.TextBox();
			this.txt_ten_cot_ma_dv = new System.Windows.Forms.TextBox();
			this.txt_mn_9324 = new System.Windows.Forms.TextBox();
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.txt_ten = new System.Windows.Forms.TextBox();
			this.txt_ma_benh = new System.Windows.Forms.TextBox();
			this.txt_ttthau = new System.Windows.Forms.TextBox();
			this.txt_so_qd = new System.Windows.Forms.TextBox();
			this.txt_so_dk = new System.Windows.Forms.TextBox();
			this.txt_ham_luong = new System.Windows.Forms.TextBox();
			this.txt_cong_bo = new System.Windows.Forms.TextBox();
			this.txt_ma = new System.Windows.Forms.TextBox();
			this.label33 = new System.Windows.Forms.Label();
			this.label32 = new System.Windows.Forms.Label();
			this.label37 = new System.Windows.Forms.Label();
			this.label26 = new System.Windows.Forms.Label();
			this.label49 = new System.Windows.Forms.Label();
			this.label24 = new System.Windows.Forms.Label();
			this.label14 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.lbl_ten = new System.Windows.Forms.Label();
			this.label36 = new System.Windows.Forms.Label();
			this.label38 = new System.Windows.Forms.Label();
			this.label45 = new System.Windows.Forms.Label();
			this.lbl_nhom_thau = new System.Windows.Forms.Label();
			this.label57 = new System.Windows.Forms.Label();
			this.label35 = new System.Windows.Forms.Label();
			this.label43 = new System.Windows.Forms.Label();
			this.label34 = new System.Windows.Forms.Label();
			this.label31 = new System.Windows.Forms.Label();
			this.label61 = new System.Windows.Forms.Label();
			this.lbl_ma = new System.Windows.Forms.Label();
			this.lbl_loai = new System.Windows.Forms.Label();
			this.cbo_loai_dm = new System.Windows.Forms.ComboBox();
			this.btn_them_dm = new System.Windows.Forms.Button();
			this.dataGridView_dm_nap = new System.Windows.Forms.DataGridView();
			this.btn_luu_dm = new System.Windows.Forms.Button();
			this.btn_from_excel = new System.Windows.Forms.Button();
			this.txt_excel_path = new System.Windows.Forms.TextBox();
			this.label5 = new System.Windows.Forms.Label();
			this.btn_fix_don_gia = new System.Windows.Forms.Button();
			this.groupBox_khai_dm.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dataGridView_dm_nap)).BeginInit();
			this.SuspendLayout();
			// 
			// groupBox_khai_dm
			// 
			this.groupBox_khai_dm.Controls.Add(this.chk_auto_load_mahh);
			this.groupBox_khai_dm.Controls.Add(this.date_ngay_het_han);
			this.groupBox_khai_dm.Controls.Add(this.btn_tim_thuoc);
			this.groupBox_khai_dm.Controls.Add(this.cbo_duongdung);
			this.groupBox_khai_dm.Controls.Add(this.cbo_sl_bs_thuchien);
			this.groupBox_khai_dm.Controls.Add(this.label60);
			this.groupBox_khai_dm.Controls.Add(this.cbo_nhom_thau);
			this.groupBox_khai_dm.Controls.Add(this.txt_ten_thuoc);
			this.groupBox_khai_dm.Controls.Add(this.cbo_goi_thau);
			this.groupBox_khai_dm.Controls.Add(this.cbo_dvt);
			this.groupBox_khai_dm.Controls.Add(this.btn_luu_sua_dm);
			this.groupBox_khai_dm.Controls.Add(this.btn_tim_dm);
			this.groupBox_khai_dm.Controls.Add(this.txt_mahh);
			this.groupBox_khai_dm.Controls.Add(this.txt_gia_bh);
			this.groupBox_khai_dm.Controls.Add(this.txt_gia);
			this.groupBox_khai_dm.Controls.Add(this.txt_ten_cot_ma_thuoc);
			this.groupBox_khai_dm.Controls.Add(this.txt_ten_cot_ma_dv);
			this.groupBox_khai_dm.Controls.Add(this.txt_mn_9324);
			this.groupBox_khai_dm.Controls.Add(this.textBox1);
			this.groupBox_khai_dm.Controls.Add(this.txt_ten);
			this.groupBox_khai_dm.Controls.Add(this.txt_ma_benh);
			this.groupBox_khai_dm.Controls.Add(this.txt_ttthau);
			this.groupBox_khai_dm.Controls.Add(this.txt_so_qd);
			this.groupBox_khai_dm.Controls.Add(this.txt_so_dk);
			this.groupBox_khai_dm.Controls.Add(this.txt_ham_luong);
			this.groupBox_khai_dm.Controls.Add(this.txt_cong_bo);
			this.groupBox_khai_dm.Controls.Add(this.txt_ma);
			this.groupBox_khai_dm.Controls.Add(this.label33);
			this.groupBox_khai_dm.Controls.Add(this.label32);
			this.groupBox_khai_dm.Controls.Add(this.label37);
			this.groupBox_khai_dm.Controls.Add(this.label26);
			this.groupBox_khai_dm.Controls.Add(this.label49);
			this.groupBox_khai_dm.Controls.Add(this.label24);
			this.groupBox_khai_dm.Controls.Add(this.label14);
			this.groupBox_khai_dm.Controls.Add(this.label1);
			this.groupBox_khai_dm.Controls.Add(this.lbl_ten);
			this.groupBox_khai_dm.Controls.Add(this.label36);
			this.groupBox_khai_dm.Controls.Add(this.label38);
			this.groupBox_khai_dm.Controls.Add(this.label45);
			this.groupBox_khai_dm.Controls.Add(this.lbl_nhom_thau);
			this.groupBox_khai_dm.Controls.Add(this.label57);
			this.groupBox_khai_dm.Controls.Add(this.label35);
			this.groupBox_khai_dm.Controls.Add(this.label43);
			this.groupBox_khai_dm.Controls.Add(this.label34);
			this.groupBox_khai_dm.Controls.Add(this.label31);
			this.groupBox_khai_dm.Controls.Add(this.label61);
			this.groupBox_khai_dm.Controls.Add(this.lbl_ma);
			this.groupBox_khai_dm.Controls.Add(this.lbl_loai);
			this.groupBox_khai_dm.Controls.Add(this.cbo_loai_dm);
			this.groupBox_khai_dm.Controls.Add(this.btn_them_dm);
			this.groupBox_khai_dm.Location = new System.Drawing.Point(1, -2);
			this.groupBox_khai_dm.Name = "groupBox_khai_dm";
			this.groupBox_khai_dm.Size = new System.Drawing.Size(1153, 151);
			this.groupBox_khai_dm.TabIndex = 32;
			this.groupBox_khai_dm.TabStop = false;
			// 
			// chk_auto_load_mahh
			// 
			this.chk_auto_load_mahh.AutoSize = true;
			this.chk_auto_load_mahh.Location = new System.Drawing.Point(126, 12);
			this.chk_auto_load_mahh.Name = "chk_auto_load_mahh";
			this.chk_auto_load_mahh.Size = new System.Drawing.Size(60, 17);
			this.chk_auto_load_mahh.TabIndex = 8;
			this.chk_auto_load_mahh.Text = "Mã HH";
			this.chk_auto_load_mahh.UseVisualStyleBackColor = true;
			// 
			// date_ngay_het_han
			// 
			this.date_ngay_het_han.Format = System.Windows.Forms.DateTimePickerFormat.Short;
			this.date_ngay_het_han.Location = new System.Drawing.Point(959, 29);
			this.date_ngay_het_han.Name = "date_ngay_het_han";
			this.date_ngay_het_han.Size = new System.Drawing.Size(97, 20);
			this.date_ngay_het_han.TabIndex = 7;
			// 
			// btn_tim_thuoc
			// 
			this.btn_tim_thuoc.Enabled = false;
			this.btn_tim_thuoc.Image = ((System.Drawing.Image)(resources.GetObject("btn_tim_thuoc.Image")));
			this.btn_tim_thuoc.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btn_tim_thuoc.Location = new System.Drawing.Point(229, 115);
			this.btn_tim_thuoc.Name = "btn_tim_thuoc";
			this.btn_tim_thuoc.Size = new System.Drawing.Size(75, 23);
			this.btn_tim_thuoc.TabIndex = 32;
			this.btn_tim_thuoc.Text = "   Tìm";
			this.btn_tim_thuoc.UseVisualStyleBackColor = true;
			// 
			// cbo_duongdung
			// 
			this.cbo_duongdung.FormattingEnabled = true;
			this.cbo_duongdung.Items.AddRange(new object[] {
            "Áp ngoài da",
            "Áp sát khối u",
            "Bình khí lỏng hoặc nén",
            "Bình khí nén",
            "Bôi",
            "Bôi trực tràng",
            "Bột đông khô để pha hỗn dịch",
            "Bột hít",
            "Cấy vào khối u",
            "Chiếu ngoài",
            "Dán trên da",
            "Dạng hít",
            "Đánh tưa lưỡi",
            "Đặt",
            "Đặt âm đạo",
            "Đặt dưới lưỡi",
            "Đặt hậu môn",
            "Đặt tử cung",
            "Dung dịch",
            "Dung dịch rửa",
            "Dung dịch thẩm phân",
            "Dùng ngoài",
            "Đường hô hấp",
            "Hỗn dịch",
            "Khí dung",
            "Ngậm",
            "Ngậm dưới lưỡi",
            "Nhai",
            "Nhỏ mắt",
            "Nhỏ mũi",
            "Nhỏ tai",
            "Phun",
            "Phun mù",
            "Thuốc mắt",
            "Thuốc mũi",
            "Thụt",
            "Thụt hậu môn - trực tràng",
            "Tiêm",
            "Tiêm bắp",
            "Tiêm động mạch khối u",
            "Tiêm dưới da",
            "Tiêm nội nhãn cầu",
            "Tiêm tĩnh mạch",
            "Tiêm trong da",
            "Tiêm trong dịch kính của mắt",
            "Tiêm truyền",
            "Tiêm truyền tĩnh mạch",
            "Tiêm vào các khoang của cơ thể",
            "Tiêm vào khoang tự nhiên",
            "Tiêm vào khối u",
            "Tiêm vào ổ khớp",
            "Tra mắt",
            "Truyền tĩnh mạch",
            "Túi",
            "Uống",
            "Xịt",
            "Xịt họng",
            "Xịt mũi",
            "Xịt ngoài da"});
			this.cbo_duongdung.Location = new System.Drawing.Point(499, 74);
			this.cbo_duongdung.Name = "cbo_duongdung";
			this.cbo_duongdung.Size = new System.Drawing.Size(77, 21);
			this.cbo_duongdung.TabIndex = 6;
			// 
			// cbo_sl_bs_thuchien
			// 
			this.cbo_sl_bs_thuchien.FormattingEnabled = true;
			this.cbo_sl_bs_thuchien.Items.AddRange(new object[] {
            "1",
            "2",
            "3",
            "4",
            "5"});
			this.cbo_sl_bs_thuchien.Location = new System.Drawing.Point(1064, 74);
			this.cbo_sl_bs_thuchien.Name = "cbo_sl_bs_thuchien";
			this.cbo_sl_bs_thuchien.Size = new System.Drawing.Size(81, 21);
			this.cbo_sl_bs_thuchien.TabIndex = 6;
			// 
			// label60
			// 
			this.label60.AutoSize = true;
			this.label60.Location = new System.Drawing.Point(5, 101);
			this.label60.Name = "label60";
			this.label60.Size = new System.Drawing.Size(26, 13);
			this.label60.TabIndex = 2;
			this.label60.Text = "Tên";
			// 
			// cbo_nhom_thau
			// 
			this.cbo_nhom_thau.FormattingEnabled = true;
			this.cbo_nhom_thau.Items.AddRange(new object[] {
            "N1",
            "N2",
            "N3",
            "N4",
            "N5"});
			this.cbo_nhom_thau.Location = new System.Drawing.Point(987, 74);
			this.cbo_nhom_thau.Name = "cbo_nhom_thau";
			this.cbo_nhom_thau.Size = new System.Drawing.Size(68, 21);
			this.cbo_nhom_thau.TabIndex = 6;
			// 
			// txt_ten_thuoc
			// 
			this.txt_ten_thuoc.Location = new System.Drawing.Point(5, 117);
			this.txt_ten_thuoc.Name = "txt_ten_thuoc";
			this.txt_ten_thuoc.Size = new System.Drawing.Size(210, 20);
			this.txt_ten_thuoc.TabIndex = 3;
			// 
			// cbo_goi_thau
			// 
			this.cbo_goi_thau.FormattingEnabled = true;
			this.cbo_goi_thau.Items.AddRange(new object[] {
            "G1",
            "G2",
            "G3",
            "G4",
            "G5"});
			this.cbo_goi_thau.Location = new System.Drawing.Point(931, 74);
			this.cbo_goi_thau.Name = "cbo_goi_thau";
			this.cbo_goi_thau.Size = new System.Drawing.Size(44, 21);
			this.cbo_goi_thau.TabIndex = 6;
			// 
			// cbo_dvt
			// 
			this.cbo_dvt.FormattingEnabled = true;
			this.cbo_dvt.Items.AddRange(new object[] {
            "ĐV",
            "Bình",
            "Bình xịt",
            "Bình/Lọ",
            "Bộ",
            "Bong",
            "Cái",
            "Can",
            "Chai",
            "Chiếc",
            "Cuộn",
            "Đôi",
            "Gói",
            "Gói kép",
            "Bơm tiêm",
            "Hệ thống",
            "Hộp",
            "Kg",
            "Gam",
            "Khoanh",
            "Lần",
            "Lit",
            "Lá",
            "Lạng",
            "Lọ",
            "ml",
            "Ống",
            "Test",
            "Kit",
            "Thùng",
            "Tờ",
            "Túi",
            "Túi (Gói )",
            "Túi PE",
            "Tuýp",
            "Tuýp/ Lọ",
            "Viên"});
			this.cbo_dvt.Location = new System.Drawing.Point(365, 74);
			this.cbo_dvt.Name = "cbo_dvt";
			this.cbo_dvt.Size = new System.Drawing.Size(67, 21);
			this.cbo_dvt.TabIndex = 6;
			// 
			// btn_luu_sua_dm
			// 
			this.btn_luu_sua_dm.Image = ((System.Drawing.Image)(resources.GetObject("btn_luu_sua_dm.Image")));
			this.btn_luu_sua_dm.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btn_luu_sua_dm.Location = new System.Drawing.Point(983, 114);
			this.btn_luu_sua_dm.Name = "btn_luu_sua_dm";
			this.btn_luu_sua_dm.Size = new System.Drawing.Size(75, 23);
			this.btn_luu_sua_dm.TabIndex = 4;
			this.btn_luu_sua_dm.Text = "    Lưu sửa";
			this.btn_luu_sua_dm.UseVisualStyleBackColor = true;
			// 
			// btn_tim_dm
			// 
			this.btn_tim_dm.Image = ((System.Drawing.Image)(resources.GetObject("btn_tim_dm.Image")));
			this.btn_tim_dm.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btn_tim_dm.Location = new System.Drawing.Point(897, 114);
			this.btn_tim_dm.Name = "btn_tim_dm";
			this.btn_tim_dm.Size = new System.Drawing.Size(75, 23);
			this.btn_tim_dm.TabIndex = 4;
			this.btn_tim_dm.Text = "    Tìm HIS";
			this.btn_tim_dm.UseVisualStyleBackColor = true;
			// 
			// txt_mahh
			// 
			this.txt_mahh.Location = new System.Drawing.Point(126, 29);
			this.txt_mahh.Name = "txt_mahh";
			this.txt_mahh.Size = new System.Drawing.Size(55, 20);
			this.txt_mahh.TabIndex = 3;
			// 
			// txt_gia_bh
			// 
			this.txt_gia_bh.Location = new System.Drawing.Point(272, 74);
			this.txt_gia_bh.Name = "txt_gia_bh";
			this.txt_gia_bh.Size = new System.Drawing.Size(83, 20);
			this.txt_gia_bh.TabIndex = 3;
			// 
			// txt_gia
			// 
			this.txt_gia.Location = new System.Drawing.Point(177, 74);
			this.txt_gia.Name = "txt_gia";
			this.txt_gia.Size = new System.Drawing.Size(88, 20);
			this.txt_gia.TabIndex = 3;
			// 
			// txt_ten_cot_ma_thuoc
			// 
			this.txt_ten_cot_ma_thuoc.Location = new System.Drawing.Point(95, 74);
			this.txt_ten_cot_ma_thuoc.Name = "txt_ten_cot_ma_thuoc";
			this.txt_ten_cot_ma_thuoc.Size = new System.Drawing.Size(74, 20);
			this.txt_ten_cot_ma_thuoc.TabIndex = 3;
			// 
			// txt_ten_cot_ma_dv
			// 
			this.txt_ten_cot_ma_dv.Location = new System.Drawing.Point(5, 74);
			this.txt_ten_cot_ma_dv.Name = "txt_ten_cot_ma_dv";
			this.txt_ten_cot_ma_dv.Size = new System.Drawing.Size(83, 20);
			this.txt_ten_cot_ma_dv.TabIndex = 3;
			// 
			// txt_mn_9324
			// 
			this.txt_mn_9324.Location = new System.Drawing.Point(444, 74);
			this.txt_mn_9324.Name = "txt_mn_9324";
			this.txt_mn_9324.Size = new System.Drawing.Size(46, 20);
			this.txt_mn_9324.TabIndex = 3;
			// 
			// textBox1
			// 
			this.textBox1.Enabled = false;
			this.textBox1.Location = new System.Drawing.Point(320, 116);
			this.textBox1.Name = "textBox1";
			this.textBox1.Size = new System.Drawing.Size(568, 20);
			this.textBox1.TabIndex = 3;
			// 
			// txt_ten
			// 
			this.txt_ten.Location = new System.Drawing.Point(283, 29);
			this.txt_ten.Name = "txt_ten";
			this.txt_ten.Size = new System.Drawing.Size(491, 20);
			this.txt_ten.TabIndex = 3;
			// 
			// txt_ma_benh
			// 
			this.txt_ma_benh.Location = new System.Drawing.Point(1063, 29);
			this.txt_ma_benh.Name = "txt_ma_benh";
			this.txt_ma_benh.Size = new System.Drawing.Size(81, 20);
			this.txt_ma_benh.TabIndex = 3;
			// 
			// txt_ttthau
			// 
			this.txt_ttthau.Location = new System.Drawing.Point(690, 74);
			this.txt_ttthau.Name = "txt_ttthau";
			this.txt_ttthau.Size = new System.Drawing.Size(128, 20);
			this.txt_ttthau.TabIndex = 3;
			// 
			// txt_so_qd
			// 
			this.txt_so_qd.Location = new System.Drawing.Point(827, 74);
			this.txt_so_qd.Name = "txt_so_qd";
			this.txt_so_qd.Size = new System.Drawing.Size(94, 20);
			this.txt_so_qd.TabIndex = 3;
			// 
			// txt_so_dk
			// 
			this.txt_so_dk.Location = new System.Drawing.Point(857, 29);
			this.txt_so_dk.Name = "txt_so_dk";
			this.txt_so_dk.Size = new System.Drawing.Size(96, 20);
			this.txt_so_dk.TabIndex = 3;
			// 
			// txt_ham_luong
			// 
			this.txt_ham_luong.Location = new System.Drawing.Point(584, 74);
			this.txt_ham_luong.Name = "txt_ham_luong";
			this.txt_ham_luong.Size = new System.Drawing.Size(89, 20);
			this.txt_ham_luong.TabIndex = 3;
			// 
			// txt_cong_bo
			// 
			this.txt_cong_bo.Location = new System.Drawing.Point(781, 29);
			this.txt_cong_bo.Name = "txt_cong_bo";
			this.txt_cong_bo.Size = new System.Drawing.Size(68, 20);
			this.txt_cong_bo.TabIndex = 3;
			// 
			// txt_ma
			// 
			this.txt_ma.Location = new System.Drawing.Point(193, 29);
			this.txt_ma.Name = "txt_ma";
			this.txt_ma.Size = new System.Drawing.Size(81, 20);
			this.txt_ma.TabIndex = 3;
			// 
			// label33
			// 
			this.label33.AutoSize = true;
			this.label33.Location = new System.Drawing.Point(497, 59);
			this.label33.Name = "label33";
			this.label33.Size = new System.Drawing.Size(66, 13);
			this.label33.TabIndex = 2;
			this.label33.Text = "Đường dùng";
			// 
			// label32
			// 
			this.label32.AutoSize = true;
			this.label32.Location = new System.Drawing.Point(362, 59);
			this.label32.Name = "label32";
			this.label32.Size = new System.Drawing.Size(60, 13);
			this.label32.TabIndex = 2;
			this.label32.Text = "Đơn vị tính";
			// 
			// label37
			// 
			this.label37.AutoSize = true;
			this.label37.Location = new System.Drawing.Point(269, 59);
			this.label37.Name = "label37";
			this.label37.Size = new System.Drawing.Size(41, 13);
			this.label37.TabIndex = 2;
			this.label37.Text = "Giá BH";
			// 
			// label26
			// 
			this.label26.AutoSize = true;
			this.label26.Location = new System.Drawing.Point(175, 59);
			this.label26.Name = "label26";
			this.label26.Size = new System.Drawing.Size(50, 13);
			this.label26.TabIndex = 2;
			this.label26.Text = "Giá nhập";
			// 
			// label49
			// 
			this.label49.AutoSize = true;
			this.label49.Location = new System.Drawing.Point(93, 58);
			this.label49.Name = "label49";
			this.label49.Size = new System.Drawing.Size(70, 13);
			this.label49.TabIndex = 2;
			this.label49.Text = "Cột mã thuốc";
			// 
			// label24
			// 
			this.label24.AutoSize = true;
			this.label24.Location = new System.Drawing.Point(2, 59);
			this.label24.Name = "label24";
			this.label24.Size = new System.Drawing.Size(79, 13);
			this.label24.TabIndex = 2;
			this.label24.Text = "Tên cột mã DV";
			// 
			// label14
			// 
			this.label14.AutoSize = true;
			this.label14.Location = new System.Drawing.Point(441, 59);
			this.label14.Name = "label14";
			this.label14.Size = new System.Drawing.Size(49, 13);
			this.label14.TabIndex = 2;
			this.label14.Text = "Mã 9324";
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(623, 16);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(150, 13);
			this.label1.TabIndex = 2;
			this.label1.Text = "Đổi dấu phẩy thành dấu chấm";
			this.label1.Click += new System.EventHandler(this.label1_Click);
			// 
			// lbl_ten
			// 
			this.lbl_ten.AutoSize = true;
			this.lbl_ten.Location = new System.Drawing.Point(279, 14);
			this.lbl_ten.Name = "lbl_ten";
			this.lbl_ten.Size = new System.Drawing.Size(26, 13);
			this.lbl_ten.TabIndex = 2;
			this.lbl_ten.Text = "Tên";
			// 
			// label36
			// 
			this.label36.AutoSize = true;
			this.label36.Location = new System.Drawing.Point(1061, 14);
			this.label36.Name = "label36";
			this.label36.Size = new System.Drawing.Size(49, 13);
			this.label36.TabIndex = 2;
			this.label36.Text = "Mã bệnh";
			// 
			// label38
			// 
			this.label38.AutoSize = true;
			this.label38.Location = new System.Drawing.Point(956, 14);
			this.label38.Name = "label38";
			this.label38.Size = new System.Drawing.Size(71, 13);
			this.label38.TabIndex = 2;
			this.label38.Text = "Ngày hết hạn";
			// 
			// label45
			// 
			this.label45.AutoSize = true;
			this.label45.Location = new System.Drawing.Point(1061, 59);
			this.label45.Name = "label45";
			this.label45.Size = new System.Drawing.Size(66, 13);
			this.label45.TabIndex = 2;
			this.label45.Text = "Số lượng BS";
			// 
			// lbl_nhom_thau
			// 
			this.lbl_nhom_thau.AutoSize = true;
			this.lbl_nhom_thau.Location = new System.Drawing.Point(984, 59);
			this.lbl_nhom_thau.Name = "lbl_nhom_thau";
			this.lbl_nhom_thau.Size = new System.Drawing.Size(59, 13);
			this.lbl_nhom_thau.TabIndex = 2;
			this.lbl_nhom_thau.Text = "Nhóm thầu";
			// 
			// label57
			// 
			this.label57.AutoSize = true;
			this.label57.Location = new System.Drawing.Point(687, 59);
			this.label57.Name = "label57";
			this.label57.Size = new System.Drawing.Size(76, 13);
			this.label57.TabIndex = 2;
			this.label57.Text = "Thông tin thầu";
			// 
			// label35
			// 
			this.label35.AutoSize = true;
			this.label35.Location = new System.Drawing.Point(824, 59);
			this.label35.Name = "label35";
			this.label35.Size = new System.Drawing.Size(73, 13);
			this.label35.TabIndex = 2;
			this.label35.Text = "Số quyết định";
			// 
			// label43
			// 
			this.label43.AutoSize = true;
			this.label43.Location = new System.Drawing.Point(928, 59);
			this.label43.Name = "label43";
			this.label43.Size = new System.Drawing.Size(47, 13);
			this.label43.TabIndex = 2;
			this.label43.Text = "Gói thầu";
			// 
			// label34
			// 
			this.label34.AutoSize = true;
			this.label34.Location = new System.Drawing.Point(854, 14);
			this.label34.Name = "label34";
			this.label34.Size = new System.Drawing.Size(62, 13);
			this.label34.TabIndex = 2;
			this.label34.Text = "Số đăng ký";
			// 
			// label31
			// 
			this.label31.AutoSize = true;
			this.label31.Location = new System.Drawing.Point(581, 59);
			this.label31.Name = "label31";
			this.label31.Size = new System.Drawing.Size(58, 13);
			this.label31.TabIndex = 2;
			this.label31.Text = "Hàm lượng";
			// 
			// label61
			// 
			this.label61.AutoSize = true;
			this.label61.Location = new System.Drawing.Point(779, 14);
			this.label61.Name = "label61";
			this.label61.Size = new System.Drawing.Size(72, 13);
			this.label61.TabIndex = 2;
			this.label61.Text = "Ngày hiệu lực";
			// 
			// lbl_ma
			// 
			this.lbl_ma.AutoSize = true;
			this.lbl_ma.Location = new System.Drawing.Point(191, 14);
			this.lbl_ma.Name = "lbl_ma";
			this.lbl_ma.Size = new System.Drawing.Size(47, 13);
			this.lbl_ma.TabIndex = 2;
			this.lbl_ma.Text = "Mã HH1";
			// 
			// lbl_loai
			// 
			this.lbl_loai.AutoSize = true;
			this.lbl_loai.Location = new System.Drawing.Point(2, 14);
			this.lbl_loai.Name = "lbl_loai";
			this.lbl_loai.Size = new System.Drawing.Size(77, 13);
			this.lbl_loai.TabIndex = 2;
			this.lbl_loai.Text = "Loại danh mục";
			// 
			// cbo_loai_dm
			// 
			this.cbo_loai_dm.FormattingEnabled = true;
			this.cbo_loai_dm.Items.AddRange(new object[] {
            "Dịch vụ",
            "Thuốc",
            "Vật tư",
            "Nhân viên",
            "Máu - Chế phẩm",
            "Trang thiết bị",
            "Khoa phòng",
            "Bệnh ICD10"});
			this.cbo_loai_dm.Location = new System.Drawing.Point(5, 29);
			this.cbo_loai_dm.Name = "cbo_loai_dm";
			this.cbo_loai_dm.Size = new System.Drawing.Size(114, 21);
			this.cbo_loai_dm.TabIndex = 1;
			// 
			// btn_them_dm
			// 
			this.btn_them_dm.Image = ((System.Drawing.Image)(resources.GetObject("btn_them_dm.Image")));
			this.btn_them_dm.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btn_them_dm.Location = new System.Drawing.Point(1069, 114);
			this.btn_them_dm.Name = "btn_them_dm";
			this.btn_them_dm.Size = new System.Drawing.Size(78, 23);
			this.btn_them_dm.TabIndex = 0;
			this.btn_them_dm.Text = "Thêm mới";
			this.btn_them_dm.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.btn_them_dm.UseVisualStyleBackColor = true;
			// 
			// dataGridView_dm_nap
			// 
			dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
			dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			this.dataGridView_dm_nap.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
			this.dataGridView_dm_nap.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
			dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
			dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
			this.dataGridView_dm_nap.DefaultCellStyle = dataGridViewCellStyle2;
			this.dataGridView_dm_nap.Location = new System.Drawing.Point(1, 186);
			this.dataGridView_dm_nap.Name = "dataGridView_dm_nap";
			this.dataGridView_dm_nap.RowHeadersWidth = 51;
			this.dataGridView_dm_nap.ShowRowErrors = false;
			this.dataGridView_dm_nap.Size = new System.Drawing.Size(1153, 452);
			this.dataGridView_dm_nap.TabIndex = 100;
			// 
			// btn_luu_dm
			// 
			this.btn_luu_dm.Image = ((System.Drawing.Image)(resources.GetObject("btn_luu_dm.Image")));
			this.btn_luu_dm.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btn_luu_dm.Location = new System.Drawing.Point(978, 157);
			this.btn_luu_dm.Name = "btn_luu_dm";
			this.btn_luu_dm.Size = new System.Drawing.Size(102, 23);
			this.btn_luu_dm.TabIndex = 35;
			this.btn_luu_dm.Text = "Lưu danh sách";
			this.btn_luu_dm.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.btn_luu_dm.UseVisualStyleBackColor = true;
			this.btn_luu_dm.Click += new System.EventHandler(this.btn_luu_dm_Click);
			// 
			// btn_from_excel
			// 
			this.btn_from_excel.Image = ((System.Drawing.Image)(resources.GetObject("btn_from_excel.Image")));
			this.btn_from_excel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btn_from_excel.Location = new System.Drawing.Point(888, 157);
			this.btn_from_excel.Name = "btn_from_excel";
			this.btn_from_excel.Size = new System.Drawing.Size(83, 23);
			this.btn_from_excel.TabIndex = 36;
			this.btn_from_excel.Text = "Nạp Excel";
			this.btn_from_excel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.btn_from_excel.UseVisualStyleBackColor = true;
			this.btn_from_excel.Click += new System.EventHandler(this.btn_from_excel_Click);
			// 
			// txt_excel_path
			// 
			this.txt_excel_path.Location = new System.Drawing.Point(97, 159);
			this.txt_excel_path.Name = "txt_excel_path";
			this.txt_excel_path.Size = new System.Drawing.Size(785, 20);
			this.txt_excel_path.TabIndex = 34;
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(3, 162);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(92, 13);
			this.label5.TabIndex = 2;
			this.label5.Text = "Thư mục chứa file";
			// 
			// btn_fix_don_gia
			// 
			this.btn_fix_don_gia.Location = new System.Drawing.Point(1084, 157);
			this.btn_fix_don_gia.Name = "btn_fix_don_gia";
			this.btn_fix_don_gia.Size = new System.Drawing.Size(67, 23);
			this.btn_fix_don_gia.TabIndex = 101;
			this.btn_fix_don_gia.Text = "Fix đơn giá";
			this.btn_fix_don_gia.UseVisualStyleBackColor = true;
			this.btn_fix_don_gia.Click += new System.EventHandler(this.btn_fix_don_gia_Click);
			// 
			// NapDanhMuc
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(1154, 641);
			this.ControlBox = false;
			this.Controls.Add(this.btn_fix_don_gia);
			this.Controls.Add(this.dataGridView_dm_nap);
			this.Controls.Add(this.btn_luu_dm);
			this.Controls.Add(this.btn_from_excel);
			this.Controls.Add(this.txt_excel_path);
			this.Controls.Add(this.groupBox_khai_dm);
			this.Controls.Add(this.label5);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MaximumSize = new System.Drawing.Size(1170, 680);
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(1170, 680);
			this.Name = "NapDanhMuc";
			this.ShowIcon = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "NẠP DANH MỤC";
			this.Load += new System.EventHandler(this.NapDanhMuc_Load);
			this.groupBox_khai_dm.ResumeLayout(false);
			this.groupBox_khai_dm.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.dataGridView_dm_nap)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion
	}
}
