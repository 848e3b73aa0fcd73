namespace ElveDor
{
    partial class Sua_HS_HIS
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.txt_ma_kcb = new System.Windows.Forms.TextBox();
            this.cbo_noi_dung = new System.Windows.Forms.ComboBox();
            this.btn_luu = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.txt_hoten = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.txt_server_130 = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.txt_username_130 = new System.Windows.Forms.TextBox();
            this.txt_password_130 = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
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
            this.richTextBox_sql = new System.Windows.Forms.RichTextBox();
            this.txt_ma = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.txt_ngayhenkham = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btn_xoa_tt_hs = new System.Windows.Forms.Button();
            this.cbo_hinh_thuc = new System.Windows.Forms.ComboBox();
            this.label10 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.txt_ma_lk_01 = new System.Windows.Forms.TextBox();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // txt_ma_kcb
            // 
            this.txt_ma_kcb.Location = new System.Drawing.Point(11, 149);
            this.txt_ma_kcb.Name = "txt_ma_kcb";
            this.txt_ma_kcb.Size = new System.Drawing.Size(82, 20);
            this.txt_ma_kcb.TabIndex = 1;
            this.txt_ma_kcb.TextChanged += new System.EventHandler(this.txt_ma_kcb_TextChanged);
            // 
            // cbo_noi_dung
            // 
            this.cbo_noi_dung.FormattingEnabled = true;
            this.cbo_noi_dung.Items.AddRange(new object[] {
            "Cập nhật hình thức ra viện",
            "Ngày y lệnh lớn hơn ngày thực hiện y lệnh (Dịch vụ)",
            "Ngày y lệnh lớn hơn ngày thực hiện y lệnh (Thuốc)",
            "Đơn thuốc thiếu ngày dùng thuốc",
            "Lý do vào viện không được để trống",
            "Lý do vào nội trú trống khi mã loại KCB là 03 (Điều trị nội trú)",
            "Điều trị ngoại trú các bệnh mạn tính dài ngày (05)] không có số ngày",
            "Ngày vào nội trú trống khi mã loại KCB là 03 (Điều trị nội trú)",
            "Ngày hẹn khám lại trước ngày ra viện"});
            this.cbo_noi_dung.Location = new System.Drawing.Point(237, 148);
            this.cbo_noi_dung.Name = "cbo_noi_dung";
            this.cbo_noi_dung.Size = new System.Drawing.Size(428, 21);
            this.cbo_noi_dung.TabIndex = 2;
            this.cbo_noi_dung.SelectedIndexChanged += new System.EventHandler(this.cbo_noi_dung_SelectedIndexChanged);
            // 
            // btn_luu
            // 
            this.btn_luu.Location = new System.Drawing.Point(723, 196);
            this.btn_luu.Name = "btn_luu";
            this.btn_luu.Size = new System.Drawing.Size(75, 23);
            this.btn_luu.TabIndex = 0;
            this.btn_luu.Text = "Lưu";
            this.btn_luu.UseVisualStyleBackColor = true;
            this.btn_luu.Click += new System.EventHandler(this.btn_luu_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 131);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(46, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "Mã KCB";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(234, 132);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(89, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "Nộ dung cần sửa";
            // 
            // txt_hoten
            // 
            this.txt_hoten.Location = new System.Drawing.Point(99, 149);
            this.txt_hoten.Name = "txt_hoten";
            this.txt_hoten.Size = new System.Drawing.Size(129, 20);
            this.txt_hoten.TabIndex = 1;
            this.txt_hoten.TextChanged += new System.EventHandler(this.txt_hoten_TextChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(96, 131);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(39, 13);
            this.label3.TabIndex = 3;
            this.label3.Text = "Họ tên";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(369, 410);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(81, 13);
            this.label4.TabIndex = 158;
            this.label4.Text = "Tên dữ liệu 130";
            // 
            // txt_server_130
            // 
            this.txt_server_130.Location = new System.Drawing.Point(12, 424);
            this.txt_server_130.Name = "txt_server_130";
            this.txt_server_130.Size = new System.Drawing.Size(150, 20);
            this.txt_server_130.TabIndex = 152;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(174, 408);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(55, 13);
            this.label5.TabIndex = 156;
            this.label5.Text = "Username";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(253, 408);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(53, 13);
            this.label6.TabIndex = 155;
            this.label6.Text = "Password";
            // 
            // txt_username_130
            // 
            this.txt_username_130.Location = new System.Drawing.Point(177, 424);
            this.txt_username_130.Name = "txt_username_130";
            this.txt_username_130.Size = new System.Drawing.Size(68, 20);
            this.txt_username_130.TabIndex = 153;
            // 
            // txt_password_130
            // 
            this.txt_password_130.Location = new System.Drawing.Point(256, 424);
            this.txt_password_130.Name = "txt_password_130";
            this.txt_password_130.PasswordChar = '*';
            this.txt_password_130.Size = new System.Drawing.Size(106, 20);
            this.txt_password_130.TabIndex = 154;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(9, 408);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(69, 13);
            this.label7.TabIndex = 157;
            this.label7.Text = "Máy chủ 130";
            // 
            // cbo_phien_ban_his
            // 
            this.cbo_phien_ban_his.FormattingEnabled = true;
            this.cbo_phien_ban_his.Items.AddRange(new object[] {
            "3.0",
            "6.0",
            "Khác"});
            this.cbo_phien_ban_his.Location = new System.Drawing.Point(555, 385);
            this.cbo_phien_ban_his.Name = "cbo_phien_ban_his";
            this.cbo_phien_ban_his.Size = new System.Drawing.Size(56, 21);
            this.cbo_phien_ban_his.TabIndex = 151;
            // 
            // cbo_data_130
            // 
            this.cbo_data_130.FormattingEnabled = true;
            this.cbo_data_130.Location = new System.Drawing.Point(372, 424);
            this.cbo_data_130.Name = "cbo_data_130";
            this.cbo_data_130.Size = new System.Drawing.Size(170, 21);
            this.cbo_data_130.TabIndex = 150;
            // 
            // label42
            // 
            this.label42.AutoSize = true;
            this.label42.Location = new System.Drawing.Point(552, 369);
            this.label42.Name = "label42";
            this.label42.Size = new System.Drawing.Size(25, 13);
            this.label42.TabIndex = 149;
            this.label42.Text = "HIS";
            // 
            // label23
            // 
            this.label23.AutoSize = true;
            this.label23.Location = new System.Drawing.Point(369, 369);
            this.label23.Name = "label23";
            this.label23.Size = new System.Drawing.Size(81, 13);
            this.label23.TabIndex = 148;
            this.label23.Text = "Tên dữ liệu HIS";
            // 
            // cbo_data_his
            // 
            this.cbo_data_his.FormattingEnabled = true;
            this.cbo_data_his.Location = new System.Drawing.Point(372, 385);
            this.cbo_data_his.Name = "cbo_data_his";
            this.cbo_data_his.Size = new System.Drawing.Size(170, 21);
            this.cbo_data_his.TabIndex = 141;
            // 
            // txt_server_his
            // 
            this.txt_server_his.Location = new System.Drawing.Point(12, 385);
            this.txt_server_his.Name = "txt_server_his";
            this.txt_server_his.Size = new System.Drawing.Size(150, 20);
            this.txt_server_his.TabIndex = 142;
            // 
            // label29
            // 
            this.label29.AutoSize = true;
            this.label29.Location = new System.Drawing.Point(174, 369);
            this.label29.Name = "label29";
            this.label29.Size = new System.Drawing.Size(55, 13);
            this.label29.TabIndex = 146;
            this.label29.Text = "Username";
            // 
            // label19
            // 
            this.label19.AutoSize = true;
            this.label19.Location = new System.Drawing.Point(253, 369);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(53, 13);
            this.label19.TabIndex = 145;
            this.label19.Text = "Password";
            // 
            // txt_username_his
            // 
            this.txt_username_his.Location = new System.Drawing.Point(177, 385);
            this.txt_username_his.Name = "txt_username_his";
            this.txt_username_his.Size = new System.Drawing.Size(68, 20);
            this.txt_username_his.TabIndex = 143;
            // 
            // txt_password_his
            // 
            this.txt_password_his.Location = new System.Drawing.Point(256, 385);
            this.txt_password_his.Name = "txt_password_his";
            this.txt_password_his.PasswordChar = '*';
            this.txt_password_his.Size = new System.Drawing.Size(106, 20);
            this.txt_password_his.TabIndex = 144;
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(9, 369);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(72, 13);
            this.label17.TabIndex = 147;
            this.label17.Text = "Máy chủ HIS:";
            // 
            // richTextBox_sql
            // 
            this.richTextBox_sql.Location = new System.Drawing.Point(15, 83);
            this.richTextBox_sql.Name = "richTextBox_sql";
            this.richTextBox_sql.Size = new System.Drawing.Size(792, 221);
            this.richTextBox_sql.TabIndex = 159;
            this.richTextBox_sql.Text = "";
            // 
            // txt_ma
            // 
            this.txt_ma.Location = new System.Drawing.Point(671, 150);
            this.txt_ma.Name = "txt_ma";
            this.txt_ma.Size = new System.Drawing.Size(129, 20);
            this.txt_ma.TabIndex = 1;
            this.txt_ma.TextChanged += new System.EventHandler(this.txt_ma_TextChanged);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(671, 134);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(22, 13);
            this.label8.TabIndex = 3;
            this.label8.Text = "Mã";
            // 
            // txt_ngayhenkham
            // 
            this.txt_ngayhenkham.Location = new System.Drawing.Point(8, 188);
            this.txt_ngayhenkham.Name = "txt_ngayhenkham";
            this.txt_ngayhenkham.Size = new System.Drawing.Size(129, 20);
            this.txt_ngayhenkham.TabIndex = 1;
            this.txt_ngayhenkham.TextChanged += new System.EventHandler(this.txt_ma_TextChanged);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(8, 172);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(95, 13);
            this.label9.TabIndex = 3;
            this.label9.Text = "Ngày hẹn khám lại";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.btn_xoa_tt_hs);
            this.groupBox1.Controls.Add(this.cbo_hinh_thuc);
            this.groupBox1.Controls.Add(this.label10);
            this.groupBox1.Controls.Add(this.label11);
            this.groupBox1.Controls.Add(this.txt_ma_lk_01);
            this.groupBox1.Location = new System.Drawing.Point(6, 13);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(794, 70);
            this.groupBox1.TabIndex = 160;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Xoá thông tin hồ sơ đã kiểm tra";
            // 
            // btn_xoa_tt_hs
            // 
            this.btn_xoa_tt_hs.Location = new System.Drawing.Point(717, 42);
            this.btn_xoa_tt_hs.Name = "btn_xoa_tt_hs";
            this.btn_xoa_tt_hs.Size = new System.Drawing.Size(75, 23);
            this.btn_xoa_tt_hs.TabIndex = 4;
            this.btn_xoa_tt_hs.Text = "Thực hiện";
            this.btn_xoa_tt_hs.UseVisualStyleBackColor = true;
            this.btn_xoa_tt_hs.Click += new System.EventHandler(this.btn_xoa_tt_hs_Click);
            // 
            // cbo_hinh_thuc
            // 
            this.cbo_hinh_thuc.FormattingEnabled = true;
            this.cbo_hinh_thuc.Items.AddRange(new object[] {
            "Xoá thông tin Checkin thẻ BHYT để thực hiện Checkin lại",
            "Xoá mọi thông tin liên quan đến bảng XML0 - Bảng Checkin",
            "Xoá mọi thông tin liên quan đến hồ sơ KCB - Checkout "});
            this.cbo_hinh_thuc.Location = new System.Drawing.Point(129, 43);
            this.cbo_hinh_thuc.Name = "cbo_hinh_thuc";
            this.cbo_hinh_thuc.Size = new System.Drawing.Size(582, 21);
            this.cbo_hinh_thuc.TabIndex = 0;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(126, 27);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(86, 13);
            this.label10.TabIndex = 3;
            this.label10.Text = "Chọn chức năng";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(6, 26);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(87, 13);
            this.label11.TabIndex = 3;
            this.label11.Text = "Mã KCB, MA_LK";
            // 
            // txt_ma_lk_01
            // 
            this.txt_ma_lk_01.Location = new System.Drawing.Point(5, 44);
            this.txt_ma_lk_01.Name = "txt_ma_lk_01";
            this.txt_ma_lk_01.Size = new System.Drawing.Size(121, 20);
            this.txt_ma_lk_01.TabIndex = 1;
            this.txt_ma_lk_01.TextChanged += new System.EventHandler(this.txt_ma_kcb_TextChanged);
            // 
            // Sua_HS_HIS
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(804, 450);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.richTextBox_sql);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.txt_server_130);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.txt_username_130);
            this.Controls.Add(this.txt_password_130);
            this.Controls.Add(this.label7);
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
            this.Controls.Add(this.label9);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txt_ngayhenkham);
            this.Controls.Add(this.cbo_noi_dung);
            this.Controls.Add(this.txt_ma);
            this.Controls.Add(this.txt_hoten);
            this.Controls.Add(this.txt_ma_kcb);
            this.Controls.Add(this.btn_luu);
            this.Name = "Sua_HS_HIS";
            this.Text = "HỖ TRỢ SỬA HỒ SƠ";
            this.Load += new System.EventHandler(this.Sua_HS_HIS_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.TextBox txt_ma_kcb;
        private System.Windows.Forms.ComboBox cbo_noi_dung;
        private System.Windows.Forms.Button btn_luu;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txt_hoten;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox txt_server_130;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox txt_username_130;
        private System.Windows.Forms.TextBox txt_password_130;
        private System.Windows.Forms.Label label7;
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
        private System.Windows.Forms.RichTextBox richTextBox_sql;
        private System.Windows.Forms.TextBox txt_ma;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.TextBox txt_ngayhenkham;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button btn_xoa_tt_hs;
        private System.Windows.Forms.ComboBox cbo_hinh_thuc;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.TextBox txt_ma_lk_01;
    }
}
