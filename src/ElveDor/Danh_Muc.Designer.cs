namespace ElveDor
{
    partial class Danh_Muc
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
            this.panel_loc = new System.Windows.Forms.Panel();
            this.cbo_loai_dm = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.txt_tim = new System.Windows.Forms.TextBox();
            this.lbl_so_dong = new System.Windows.Forms.Label();
            this.dataGridView_danh_muc = new System.Windows.Forms.DataGridView();
            this.panel_loc.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_danh_muc)).BeginInit();
            this.SuspendLayout();
            // 
            // panel_loc
            // 
            this.panel_loc.Controls.Add(this.lbl_so_dong);
            this.panel_loc.Controls.Add(this.txt_tim);
            this.panel_loc.Controls.Add(this.label1);
            this.panel_loc.Controls.Add(this.cbo_loai_dm);
            this.panel_loc.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel_loc.Name = "panel_loc";
            this.panel_loc.Size = new System.Drawing.Size(984, 34);
            this.panel_loc.TabIndex = 0;
            // 
            // cbo_loai_dm
            // 
            this.cbo_loai_dm.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbo_loai_dm.FormattingEnabled = true;
            this.cbo_loai_dm.Location = new System.Drawing.Point(3, 6);
            this.cbo_loai_dm.Name = "cbo_loai_dm";
            this.cbo_loai_dm.Size = new System.Drawing.Size(160, 21);
            this.cbo_loai_dm.TabIndex = 0;
            this.cbo_loai_dm.SelectedIndexChanged += new System.EventHandler(this.cbo_loai_dm_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(175, 10);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(27, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Tìm:";
            // 
            // txt_tim
            // 
            this.txt_tim.Location = new System.Drawing.Point(208, 6);
            this.txt_tim.Name = "txt_tim";
            this.txt_tim.Size = new System.Drawing.Size(250, 20);
            this.txt_tim.TabIndex = 2;
            this.txt_tim.TextChanged += new System.EventHandler(this.txt_tim_TextChanged);
            // 
            // lbl_so_dong
            // 
            this.lbl_so_dong.AutoSize = true;
            this.lbl_so_dong.Location = new System.Drawing.Point(470, 10);
            this.lbl_so_dong.Name = "lbl_so_dong";
            this.lbl_so_dong.Size = new System.Drawing.Size(0, 13);
            this.lbl_so_dong.TabIndex = 3;
            // 
            // dataGridView_danh_muc
            // 
            this.dataGridView_danh_muc.AllowUserToAddRows = false;
            this.dataGridView_danh_muc.AllowUserToDeleteRows = false;
            this.dataGridView_danh_muc.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.DisplayedCells;
            this.dataGridView_danh_muc.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView_danh_muc.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridView_danh_muc.Name = "dataGridView_danh_muc";
            this.dataGridView_danh_muc.ReadOnly = true;
            this.dataGridView_danh_muc.TabIndex = 1;
            // 
            // Danh_Muc
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(984, 561);
            this.Controls.Add(this.dataGridView_danh_muc);
            this.Controls.Add(this.panel_loc);
            this.Name = "Danh_Muc";
            this.Text = "Danh mục đã ánh xạ";
            this.Load += new System.EventHandler(this.Danh_Muc_Load);
            this.panel_loc.ResumeLayout(false);
            this.panel_loc.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_danh_muc)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panel_loc;
        private System.Windows.Forms.ComboBox cbo_loai_dm;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txt_tim;
        private System.Windows.Forms.Label lbl_so_dong;
        private System.Windows.Forms.DataGridView dataGridView_danh_muc;
    }
}
