namespace ElveDor
{
    partial class Xem_Loi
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
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Xem_Loi));
            this.label64 = new System.Windows.Forms.Label();
            this.txt_makcb_bo_loi = new System.Windows.Forms.TextBox();
            this.Btn_bo_loi = new System.Windows.Forms.Button();
            this.cbo_thang_xem = new System.Windows.Forms.ComboBox();
            this.cbo_dang_xem = new System.Windows.Forms.ComboBox();
            this.btn_excel_log = new System.Windows.Forms.Button();
            this.btn_copy_ds = new System.Windows.Forms.Button();
            this.cbo_ten_khoa_xem = new System.Windows.Forms.ComboBox();
            this.cbo_loai_loi = new System.Windows.Forms.ComboBox();
            this.lbl_mahis = new System.Windows.Forms.Label();
            this.label63 = new System.Windows.Forms.Label();
            this.lbl_info = new System.Windows.Forms.Label();
            this.lbl_ver_5 = new System.Windows.Forms.Label();
            this.label84 = new System.Windows.Forms.Label();
            this.label77 = new System.Windows.Forms.Label();
            this.dataGridView_LOG = new System.Windows.Forms.DataGridView();
            this.ngay_log = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.makcb_log = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.khoa = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.log = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ngay_bo_loi = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dngay = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.btn_nap_log = new System.Windows.Forms.Button();
            this.richTextBox_log = new System.Windows.Forms.RichTextBox();
            this.cbo_loai_hs = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.lbl_chay_lai = new System.Windows.Forms.Label();
            this.lbl_sua_HS = new System.Windows.Forms.Label();
            this.lbl_ten_khoa = new System.Windows.Forms.Label();
            this.cbo_nam_thanh_toan = new System.Windows.Forms.ComboBox();
            this.dateTimePicker_ngay_log = new System.Windows.Forms.DateTimePicker();
            this.lbl_loai_hs = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.chk_chay_lai = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_LOG)).BeginInit();
            this.SuspendLayout();
            // 
            // label64
            // 
            this.label64.AutoSize = true;
            this.label64.Location = new System.Drawing.Point(2, 9);
            this.label64.Name = "label64";
            this.label64.Size = new System.Drawing.Size(52, 13);
            this.label64.TabIndex = 114;
            this.label64.Text = "Xem theo";
            // 
            // txt_makcb_bo_loi
            // 
            this.txt_makcb_bo_loi.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.txt_makcb_bo_loi.Location = new System.Drawing.Point(983, 27);
            this.txt_makcb_bo_loi.Name = "txt_makcb_bo_loi";
            this.txt_makcb_bo_loi.Size = new System.Drawing.Size(81, 20);
            this.txt_makcb_bo_loi.TabIndex = 113;
            // 
            // Btn_bo_loi
            // 
            this.Btn_bo_loi.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.Btn_bo_loi.Location = new System.Drawing.Point(1066, 25);
            this.Btn_bo_loi.Name = "Btn_bo_loi";
            this.Btn_bo_loi.Size = new System.Drawing.Size(83, 23);
            this.Btn_bo_loi.TabIndex = 112;
            this.Btn_bo_loi.Text = "Bỏ qua lỗi (F4)";
            this.Btn_bo_loi.UseVisualStyleBackColor = true;
            this.Btn_bo_loi.Click += new System.EventHandler(this.Btn_bo_loi_Click);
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
            this.cbo_thang_xem.Location = new System.Drawing.Point(109, 26);
            this.cbo_thang_xem.Name = "cbo_thang_xem";
            this.cbo_thang_xem.Size = new System.Drawing.Size(46, 21);
            this.cbo_thang_xem.TabIndex = 111;
            this.cbo_thang_xem.Visible = false;
            // 
            // cbo_dang_xem
            // 
            this.cbo_dang_xem.FormattingEnabled = true;
            this.cbo_dang_xem.Items.AddRange(new object[] {
            "Xem theo ngày",
            "Xem theo tháng"});
            this.cbo_dang_xem.Location = new System.Drawing.Point(3, 26);
            this.cbo_dang_xem.Name = "cbo_dang_xem";
            this.cbo_dang_xem.Size = new System.Drawing.Size(103, 21);
            this.cbo_dang_xem.TabIndex = 110;
            this.cbo_dang_xem.SelectedIndexChanged += new System.EventHandler(this.cbo_dang_xem_SelectedIndexChanged);
            // 
            // btn_excel_log
            // 
            this.btn_excel_log.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btn_excel_log.Location = new System.Drawing.Point(826, 25);
            this.btn_excel_log.Name = "btn_excel_log";
            this.btn_excel_log.Size = new System.Drawing.Size(66, 23);
            this.btn_excel_log.TabIndex = 108;
            this.btn_excel_log.Text = "Xuất Excel";
            this.btn_excel_log.UseVisualStyleBackColor = true;
            this.btn_excel_log.Click += new System.EventHandler(this.btn_excel_log_Click);
            // 
            // btn_copy_ds
            // 
            this.btn_copy_ds.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btn_copy_ds.Location = new System.Drawing.Point(895, 25);
            this.btn_copy_ds.Name = "btn_copy_ds";
            this.btn_copy_ds.Size = new System.Drawing.Size(85, 23);
            this.btn_copy_ds.TabIndex = 109;
            this.btn_copy_ds.Text = "Lấy danh sách";
            this.btn_copy_ds.UseVisualStyleBackColor = true;
            this.btn_copy_ds.Click += new System.EventHandler(this.btn_copy_ds_Click);
            // 
            // cbo_ten_khoa_xem
            // 
            this.cbo_ten_khoa_xem.FormattingEnabled = true;
            this.cbo_ten_khoa_xem.Items.AddRange(new object[] {
            "Lỗi chưa sửa",
            "Lỗi bỏ qua",
            "Tất cả"});
            this.cbo_ten_khoa_xem.Location = new System.Drawing.Point(208, 26);
            this.cbo_ten_khoa_xem.Name = "cbo_ten_khoa_xem";
            this.cbo_ten_khoa_xem.Size = new System.Drawing.Size(157, 21);
            this.cbo_ten_khoa_xem.TabIndex = 106;
            this.cbo_ten_khoa_xem.DropDown += new System.EventHandler(this.cbo_ten_khoa_xem_DropDown);
            this.cbo_ten_khoa_xem.SelectedIndexChanged += new System.EventHandler(this.cbo_ten_khoa_xem_SelectedIndexChanged);
            // 
            // cbo_loai_loi
            // 
            this.cbo_loai_loi.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cbo_loai_loi.FormattingEnabled = true;
            this.cbo_loai_loi.Items.AddRange(new object[] {
            "Hồ sơ lỗi",
            "Chưa sửa",
            "Đã bỏ qua",
            "Tất cả"});
            this.cbo_loai_loi.Location = new System.Drawing.Point(682, 26);
            this.cbo_loai_loi.Name = "cbo_loai_loi";
            this.cbo_loai_loi.Size = new System.Drawing.Size(93, 21);
            this.cbo_loai_loi.TabIndex = 107;
            // 
            // lbl_mahis
            // 
            this.lbl_mahis.AutoSize = true;
            this.lbl_mahis.Location = new System.Drawing.Point(274, 10);
            this.lbl_mahis.Name = "lbl_mahis";
            this.lbl_mahis.Size = new System.Drawing.Size(34, 13);
            this.lbl_mahis.TabIndex = 100;
            this.lbl_mahis.Text = "mahis";
            this.lbl_mahis.Visible = false;
            // 
            // label63
            // 
            this.label63.AutoSize = true;
            this.label63.Location = new System.Drawing.Point(207, 10);
            this.label63.Name = "label63";
            this.label63.Size = new System.Drawing.Size(67, 13);
            this.label63.TabIndex = 101;
            this.label63.Text = "Khoa ra viện";
            // 
            // lbl_info
            // 
            this.lbl_info.AutoSize = true;
            this.lbl_info.Location = new System.Drawing.Point(813, 35);
            this.lbl_info.Name = "lbl_info";
            this.lbl_info.Size = new System.Drawing.Size(0, 13);
            this.lbl_info.TabIndex = 102;
            // 
            // lbl_ver_5
            // 
            this.lbl_ver_5.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lbl_ver_5.AutoSize = true;
            this.lbl_ver_5.Location = new System.Drawing.Point(980, 10);
            this.lbl_ver_5.Name = "lbl_ver_5";
            this.lbl_ver_5.Size = new System.Drawing.Size(74, 13);
            this.lbl_ver_5.TabIndex = 103;
            this.lbl_ver_5.Text = "Mã KCB bỏ lỗi";
            // 
            // label84
            // 
            this.label84.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label84.AutoSize = true;
            this.label84.Location = new System.Drawing.Point(680, 10);
            this.label84.Name = "label84";
            this.label84.Size = new System.Drawing.Size(40, 13);
            this.label84.TabIndex = 104;
            this.label84.Text = "Loại lỗi";
            // 
            // label77
            // 
            this.label77.AutoSize = true;
            this.label77.Location = new System.Drawing.Point(108, 9);
            this.label77.Name = "label77";
            this.label77.Size = new System.Drawing.Size(86, 13);
            this.label77.TabIndex = 105;
            this.label77.Text = "Ngày thanh toán";
            // 
            // dataGridView_LOG
            // 
            this.dataGridView_LOG.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridView_LOG.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridView_LOG.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView_LOG.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ngay_log,
            this.makcb_log,
            this.khoa,
            this.log,
            this.ngay_bo_loi,
            this.dngay});
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridView_LOG.DefaultCellStyle = dataGridViewCellStyle2;
            this.dataGridView_LOG.Location = new System.Drawing.Point(2, 53);
            this.dataGridView_LOG.Name = "dataGridView_LOG";
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridView_LOG.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.dataGridView_LOG.RowHeadersWidth = 51;
            this.dataGridView_LOG.Size = new System.Drawing.Size(1147, 264);
            this.dataGridView_LOG.TabIndex = 99;
            this.dataGridView_LOG.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView_log_CellClick);
            this.dataGridView_LOG.KeyUp += new System.Windows.Forms.KeyEventHandler(this.dataGridView_LOG_KeyUp);
            // 
            // ngay_log
            // 
            this.ngay_log.DataPropertyName = "ngay_rv";
            this.ngay_log.HeaderText = "Ngày RV";
            this.ngay_log.MinimumWidth = 6;
            this.ngay_log.Name = "ngay_log";
            // 
            // makcb_log
            // 
            this.makcb_log.DataPropertyName = "MA_LK";
            this.makcb_log.HeaderText = "Mã KCB";
            this.makcb_log.MinimumWidth = 6;
            this.makcb_log.Name = "makcb_log";
            this.makcb_log.Width = 90;
            // 
            // khoa
            // 
            this.khoa.DataPropertyName = "khoa";
            this.khoa.HeaderText = "Khoa RV";
            this.khoa.Name = "khoa";
            // 
            // log
            // 
            this.log.DataPropertyName = "LOI";
            this.log.HeaderText = "Nội dung";
            this.log.MinimumWidth = 6;
            this.log.Name = "log";
            this.log.Width = 600;
            // 
            // ngay_bo_loi
            // 
            this.ngay_bo_loi.DataPropertyName = "ngay_bo_loi";
            this.ngay_bo_loi.HeaderText = "Ngày bỏ lỗi";
            this.ngay_bo_loi.Name = "ngay_bo_loi";
            // 
            // dngay
            // 
            this.dngay.DataPropertyName = "ngay";
            this.dngay.HeaderText = "Ngày kiểm tra";
            this.dngay.Name = "dngay";
            // 
            // btn_nap_log
            // 
            this.btn_nap_log.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btn_nap_log.Location = new System.Drawing.Point(778, 25);
            this.btn_nap_log.Name = "btn_nap_log";
            this.btn_nap_log.Size = new System.Drawing.Size(43, 23);
            this.btn_nap_log.TabIndex = 97;
            this.btn_nap_log.Text = "Nạp";
            this.btn_nap_log.UseVisualStyleBackColor = true;
            this.btn_nap_log.Click += new System.EventHandler(this.btn_nap_log_Click);
            // 
            // richTextBox_log
            // 
            this.richTextBox_log.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.richTextBox_log.Location = new System.Drawing.Point(3, 316);
            this.richTextBox_log.Name = "richTextBox_log";
            this.richTextBox_log.Size = new System.Drawing.Size(1147, 314);
            this.richTextBox_log.TabIndex = 115;
            this.richTextBox_log.Text = "";
            // 
            // cbo_loai_hs
            // 
            this.cbo_loai_hs.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.cbo_loai_hs.FormattingEnabled = true;
            this.cbo_loai_hs.Items.AddRange(new object[] {
            "Checkin",
            "Checkout",
            "Chi tiết thuốc",
            "Vật tư",
            "Trùng",
            "Đồng thời"});
            this.cbo_loai_hs.Location = new System.Drawing.Point(368, 26);
            this.cbo_loai_hs.Name = "cbo_loai_hs";
            this.cbo_loai_hs.Size = new System.Drawing.Size(310, 21);
            this.cbo_loai_hs.TabIndex = 107;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(365, 10);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(47, 13);
            this.label2.TabIndex = 103;
            this.label2.Text = "Có chứa";
            // 
            // lbl_chay_lai
            // 
            this.lbl_chay_lai.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lbl_chay_lai.AutoSize = true;
            this.lbl_chay_lai.Location = new System.Drawing.Point(635, 10);
            this.lbl_chay_lai.Name = "lbl_chay_lai";
            this.lbl_chay_lai.Size = new System.Drawing.Size(44, 13);
            this.lbl_chay_lai.TabIndex = 104;
            this.lbl_chay_lai.Text = "Chạy lại";
            this.lbl_chay_lai.Click += new System.EventHandler(this.lbl_chay_lai_Click);
            // 
            // lbl_sua_HS
            // 
            this.lbl_sua_HS.AutoSize = true;
            this.lbl_sua_HS.Location = new System.Drawing.Point(892, 10);
            this.lbl_sua_HS.Name = "lbl_sua_HS";
            this.lbl_sua_HS.Size = new System.Drawing.Size(44, 13);
            this.lbl_sua_HS.TabIndex = 114;
            this.lbl_sua_HS.Text = "Sửa HS";
            this.lbl_sua_HS.Click += new System.EventHandler(this.lbl_sua_HS_Click);
            // 
            // lbl_ten_khoa
            // 
            this.lbl_ten_khoa.AutoSize = true;
            this.lbl_ten_khoa.Location = new System.Drawing.Point(418, 10);
            this.lbl_ten_khoa.Name = "lbl_ten_khoa";
            this.lbl_ten_khoa.Size = new System.Drawing.Size(32, 13);
            this.lbl_ten_khoa.TabIndex = 103;
            this.lbl_ten_khoa.Text = "Khoa";
            this.lbl_ten_khoa.Visible = false;
            // 
            // cbo_nam_thanh_toan
            // 
            this.cbo_nam_thanh_toan.FormattingEnabled = true;
            this.cbo_nam_thanh_toan.Items.AddRange(new object[] {
            "2024",
            "2025"});
            this.cbo_nam_thanh_toan.Location = new System.Drawing.Point(156, 26);
            this.cbo_nam_thanh_toan.Name = "cbo_nam_thanh_toan";
            this.cbo_nam_thanh_toan.Size = new System.Drawing.Size(50, 21);
            this.cbo_nam_thanh_toan.TabIndex = 111;
            this.cbo_nam_thanh_toan.Visible = false;
            // 
            // dateTimePicker_ngay_log
            // 
            this.dateTimePicker_ngay_log.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dateTimePicker_ngay_log.Location = new System.Drawing.Point(109, 27);
            this.dateTimePicker_ngay_log.Name = "dateTimePicker_ngay_log";
            this.dateTimePicker_ngay_log.Size = new System.Drawing.Size(97, 20);
            this.dateTimePicker_ngay_log.TabIndex = 116;
            // 
            // lbl_loai_hs
            // 
            this.lbl_loai_hs.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lbl_loai_hs.AutoSize = true;
            this.lbl_loai_hs.Location = new System.Drawing.Point(1063, 9);
            this.lbl_loai_hs.Name = "lbl_loai_hs";
            this.lbl_loai_hs.Size = new System.Drawing.Size(27, 13);
            this.lbl_loai_hs.TabIndex = 103;
            this.lbl_loai_hs.Text = "type";
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(780, 10);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(0, 13);
            this.label1.TabIndex = 104;
            // 
            // chk_chay_lai
            // 
            this.chk_chay_lai.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.chk_chay_lai.AutoSize = true;
            this.chk_chay_lai.Location = new System.Drawing.Point(966, 10);
            this.chk_chay_lai.Name = "chk_chay_lai";
            this.chk_chay_lai.Size = new System.Drawing.Size(15, 14);
            this.chk_chay_lai.TabIndex = 117;
            this.chk_chay_lai.UseVisualStyleBackColor = true;
            // 
            // Xem_Loi
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1154, 641);
            this.Controls.Add(this.chk_chay_lai);
            this.Controls.Add(this.dateTimePicker_ngay_log);
            this.Controls.Add(this.richTextBox_log);
            this.Controls.Add(this.lbl_sua_HS);
            this.Controls.Add(this.label64);
            this.Controls.Add(this.txt_makcb_bo_loi);
            this.Controls.Add(this.Btn_bo_loi);
            this.Controls.Add(this.cbo_nam_thanh_toan);
            this.Controls.Add(this.cbo_thang_xem);
            this.Controls.Add(this.cbo_dang_xem);
            this.Controls.Add(this.btn_excel_log);
            this.Controls.Add(this.btn_copy_ds);
            this.Controls.Add(this.cbo_ten_khoa_xem);
            this.Controls.Add(this.cbo_loai_hs);
            this.Controls.Add(this.cbo_loai_loi);
            this.Controls.Add(this.lbl_mahis);
            this.Controls.Add(this.label63);
            this.Controls.Add(this.lbl_info);
            this.Controls.Add(this.lbl_ten_khoa);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.lbl_loai_hs);
            this.Controls.Add(this.lbl_ver_5);
            this.Controls.Add(this.lbl_chay_lai);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label84);
            this.Controls.Add(this.label77);
            this.Controls.Add(this.dataGridView_LOG);
            this.Controls.Add(this.btn_nap_log);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(1170, 680);
            this.MinimumSize = new System.Drawing.Size(1020, 680);
            this.Name = "Xem_Loi";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "XEM LỖI";
            this.Load += new System.EventHandler(this.Xem_Loi_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Xem_Loi_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_LOG)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        
        private System.Windows.Forms.Label label64;
        private System.Windows.Forms.TextBox txt_makcb_bo_loi;
        private System.Windows.Forms.Button Btn_bo_loi;
        private System.Windows.Forms.ComboBox cbo_thang_xem;
        private System.Windows.Forms.ComboBox cbo_dang_xem;
        private System.Windows.Forms.Button btn_excel_log;
        private System.Windows.Forms.Button btn_copy_ds;
        private System.Windows.Forms.ComboBox cbo_ten_khoa_xem;
        private System.Windows.Forms.ComboBox cbo_loai_loi;
        private System.Windows.Forms.Label lbl_mahis;
        private System.Windows.Forms.Label label63;
        private System.Windows.Forms.Label lbl_info;
        private System.Windows.Forms.Label lbl_ver_5;
        private System.Windows.Forms.Label label84;
        private System.Windows.Forms.Label label77;
        private System.Windows.Forms.DataGridView dataGridView_LOG;
        private System.Windows.Forms.Button btn_nap_log;
        private System.Windows.Forms.RichTextBox richTextBox_log;
        private System.Windows.Forms.ComboBox cbo_loai_hs;
        private System.Windows.Forms.DataGridViewTextBoxColumn ngay_log;
        private System.Windows.Forms.DataGridViewTextBoxColumn makcb_log;
        private System.Windows.Forms.DataGridViewTextBoxColumn khoa;
        private System.Windows.Forms.DataGridViewTextBoxColumn log;
        private System.Windows.Forms.DataGridViewTextBoxColumn ngay_bo_loi;
        private System.Windows.Forms.DataGridViewTextBoxColumn dngay;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label lbl_chay_lai;
        private System.Windows.Forms.Label lbl_sua_HS;
        private System.Windows.Forms.Label lbl_ten_khoa;
        private System.Windows.Forms.ComboBox cbo_nam_thanh_toan;
        private System.Windows.Forms.DateTimePicker dateTimePicker_ngay_log;
        private System.Windows.Forms.Label lbl_loai_hs;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox chk_chay_lai;
    }
}
