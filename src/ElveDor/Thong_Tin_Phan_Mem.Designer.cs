namespace ElveDor
{
    partial class Thong_Tin_Phan_Mem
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
            this.lbl_phien_ban = new System.Windows.Forms.Label();
            this.txt_cap_nhat = new System.Windows.Forms.TextBox();
            this.btn_dong = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lbl_phien_ban
            // 
            this.lbl_phien_ban.AutoSize = true;
            this.lbl_phien_ban.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold);
            this.lbl_phien_ban.Location = new System.Drawing.Point(12, 12);
            this.lbl_phien_ban.Name = "lbl_phien_ban";
            this.lbl_phien_ban.Size = new System.Drawing.Size(0, 16);
            this.lbl_phien_ban.TabIndex = 0;
            // 
            // txt_cap_nhat
            // 
            this.txt_cap_nhat.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txt_cap_nhat.Location = new System.Drawing.Point(12, 38);
            this.txt_cap_nhat.Multiline = true;
            this.txt_cap_nhat.Name = "txt_cap_nhat";
            this.txt_cap_nhat.ReadOnly = true;
            this.txt_cap_nhat.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txt_cap_nhat.Size = new System.Drawing.Size(560, 280);
            this.txt_cap_nhat.TabIndex = 1;
            this.txt_cap_nhat.TabStop = false;
            // 
            // btn_dong
            // 
            this.btn_dong.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btn_dong.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btn_dong.Location = new System.Drawing.Point(492, 326);
            this.btn_dong.Name = "btn_dong";
            this.btn_dong.Size = new System.Drawing.Size(80, 26);
            this.btn_dong.TabIndex = 2;
            this.btn_dong.Text = "Đóng";
            this.btn_dong.UseVisualStyleBackColor = true;
            this.btn_dong.Click += new System.EventHandler(this.btn_dong_Click);
            // 
            // Thong_Tin_Phan_Mem
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btn_dong;
            this.ClientSize = new System.Drawing.Size(584, 361);
            this.Controls.Add(this.btn_dong);
            this.Controls.Add(this.txt_cap_nhat);
            this.Controls.Add(this.lbl_phien_ban);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Thong_Tin_Phan_Mem";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Thông tin phần mềm";
            this.Load += new System.EventHandler(this.Thong_Tin_Phan_Mem_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lbl_phien_ban;
        private System.Windows.Forms.TextBox txt_cap_nhat;
        private System.Windows.Forms.Button btn_dong;
    }
}
