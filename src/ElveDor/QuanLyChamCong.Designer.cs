namespace ElveDor
{
    partial class QuanLyChamCong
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
            this.panel_lenh = new System.Windows.Forms.Panel();
            this.btn_nap = new System.Windows.Forms.Button();
            this.btn_luu = new System.Windows.Forms.Button();
            this.lbl_so_dong = new System.Windows.Forms.Label();
            this.dataGridView_cham_cong = new System.Windows.Forms.DataGridView();
            this.panel_lenh.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_cham_cong)).BeginInit();
            this.SuspendLayout();
            // 
            // panel_lenh
            // 
            this.panel_lenh.Controls.Add(this.lbl_so_dong);
            this.panel_lenh.Controls.Add(this.btn_luu);
            this.panel_lenh.Controls.Add(this.btn_nap);
            this.panel_lenh.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel_lenh.Name = "panel_lenh";
            this.panel_lenh.Size = new System.Drawing.Size(984, 34);
            this.panel_lenh.TabIndex = 0;
            // 
            // btn_nap
            // 
            this.btn_nap.Location = new System.Drawing.Point(3, 4);
            this.btn_nap.Name = "btn_nap";
            this.btn_nap.Size = new System.Drawing.Size(80, 26);
            this.btn_nap.TabIndex = 0;
            this.btn_nap.Text = "Nạp";
            this.btn_nap.UseVisualStyleBackColor = true;
            this.btn_nap.Click += new System.EventHandler(this.btn_nap_Click);
            // 
            // btn_luu
            // 
            this.btn_luu.Location = new System.Drawing.Point(89, 4);
            this.btn_luu.Name = "btn_luu";
            this.btn_luu.Size = new System.Drawing.Size(80, 26);
            this.btn_luu.TabIndex = 1;
            this.btn_luu.Text = "Lưu";
            this.btn_luu.UseVisualStyleBackColor = true;
            this.btn_luu.Click += new System.EventHandler(this.btn_luu_Click);
            // 
            // lbl_so_dong
            // 
            this.lbl_so_dong.AutoSize = true;
            this.lbl_so_dong.Location = new System.Drawing.Point(181, 10);
            this.lbl_so_dong.Name = "lbl_so_dong";
            this.lbl_so_dong.Size = new System.Drawing.Size(0, 13);
            this.lbl_so_dong.TabIndex = 2;
            // 
            // dataGridView_cham_cong
            // 
            this.dataGridView_cham_cong.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView_cham_cong.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridView_cham_cong.Name = "dataGridView_cham_cong";
            this.dataGridView_cham_cong.TabIndex = 1;
            // 
            // QuanLyChamCong
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(984, 561);
            this.Controls.Add(this.dataGridView_cham_cong);
            this.Controls.Add(this.panel_lenh);
            this.Name = "QuanLyChamCong";
            this.Text = "Chấm công";
            this.Load += new System.EventHandler(this.QuanLyChamCong_Load);
            this.panel_lenh.ResumeLayout(false);
            this.panel_lenh.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_cham_cong)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panel_lenh;
        private System.Windows.Forms.Button btn_nap;
        private System.Windows.Forms.Button btn_luu;
        private System.Windows.Forms.Label lbl_so_dong;
        private System.Windows.Forms.DataGridView dataGridView_cham_cong;
    }
}
