namespace ElveDor
{
    partial class Chay_lai_Checkin_V6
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
            this.label1 = new System.Windows.Forms.Label();
            this.txt_ma_lk = new System.Windows.Forms.TextBox();
            this.btn_nap = new System.Windows.Forms.Button();
            this.btn_chay_lai = new System.Windows.Forms.Button();
            this.lbl_ket_qua = new System.Windows.Forms.Label();
            this.dataGridView_checkin = new System.Windows.Forms.DataGridView();
            this.panel_lenh.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_checkin)).BeginInit();
            this.SuspendLayout();
            // 
            // panel_lenh
            // 
            this.panel_lenh.Controls.Add(this.lbl_ket_qua);
            this.panel_lenh.Controls.Add(this.btn_chay_lai);
            this.panel_lenh.Controls.Add(this.btn_nap);
            this.panel_lenh.Controls.Add(this.txt_ma_lk);
            this.panel_lenh.Controls.Add(this.label1);
            this.panel_lenh.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel_lenh.Name = "panel_lenh";
            this.panel_lenh.Size = new System.Drawing.Size(984, 34);
            this.panel_lenh.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 10);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(43, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Mã LK:";
            // 
            // txt_ma_lk
            // 
            this.txt_ma_lk.Location = new System.Drawing.Point(52, 6);
            this.txt_ma_lk.Name = "txt_ma_lk";
            this.txt_ma_lk.Size = new System.Drawing.Size(300, 20);
            this.txt_ma_lk.TabIndex = 1;
            // 
            // btn_nap
            // 
            this.btn_nap.Location = new System.Drawing.Point(358, 4);
            this.btn_nap.Name = "btn_nap";
            this.btn_nap.Size = new System.Drawing.Size(80, 26);
            this.btn_nap.TabIndex = 2;
            this.btn_nap.Text = "Nạp";
            this.btn_nap.UseVisualStyleBackColor = true;
            this.btn_nap.Click += new System.EventHandler(this.btn_nap_Click);
            // 
            // btn_chay_lai
            // 
            this.btn_chay_lai.Location = new System.Drawing.Point(444, 4);
            this.btn_chay_lai.Name = "btn_chay_lai";
            this.btn_chay_lai.Size = new System.Drawing.Size(120, 26);
            this.btn_chay_lai.TabIndex = 3;
            this.btn_chay_lai.Text = "Chạy lại checkin";
            this.btn_chay_lai.UseVisualStyleBackColor = true;
            this.btn_chay_lai.Click += new System.EventHandler(this.btn_chay_lai_Click);
            // 
            // lbl_ket_qua
            // 
            this.lbl_ket_qua.AutoSize = true;
            this.lbl_ket_qua.Location = new System.Drawing.Point(576, 10);
            this.lbl_ket_qua.Name = "lbl_ket_qua";
            this.lbl_ket_qua.Size = new System.Drawing.Size(0, 13);
            this.lbl_ket_qua.TabIndex = 4;
            // 
            // dataGridView_checkin
            // 
            this.dataGridView_checkin.AllowUserToAddRows = false;
            this.dataGridView_checkin.AllowUserToDeleteRows = false;
            this.dataGridView_checkin.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.DisplayedCells;
            this.dataGridView_checkin.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView_checkin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridView_checkin.Name = "dataGridView_checkin";
            this.dataGridView_checkin.TabIndex = 1;
            // 
            // Chay_lai_Checkin_V6
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(984, 561);
            this.Controls.Add(this.dataGridView_checkin);
            this.Controls.Add(this.panel_lenh);
            this.Name = "Chay_lai_Checkin_V6";
            this.Text = "Chạy lại checkin";
            this.Load += new System.EventHandler(this.Chay_lai_Checkin_V6_Load);
            this.panel_lenh.ResumeLayout(false);
            this.panel_lenh.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_checkin)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panel_lenh;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txt_ma_lk;
        private System.Windows.Forms.Button btn_nap;
        private System.Windows.Forms.Button btn_chay_lai;
        private System.Windows.Forms.Label lbl_ket_qua;
        private System.Windows.Forms.DataGridView dataGridView_checkin;
    }
}
