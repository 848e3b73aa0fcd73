namespace ElveDor
{
    partial class Danh_muc_130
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
            this.cbo_danh_muc = new System.Windows.Forms.ComboBox();
            this.lbl_so_dong = new System.Windows.Forms.Label();
            this.dataGridView_danh_muc = new System.Windows.Forms.DataGridView();
            this.panel_loc.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_danh_muc)).BeginInit();
            this.SuspendLayout();
            // 
            // panel_loc
            // 
            this.panel_loc.Controls.Add(this.lbl_so_dong);
            this.panel_loc.Controls.Add(this.cbo_danh_muc);
            this.panel_loc.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel_loc.Name = "panel_loc";
            this.panel_loc.Size = new System.Drawing.Size(984, 34);
            this.panel_loc.TabIndex = 0;
            // 
            // cbo_danh_muc
            // 
            this.cbo_danh_muc.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbo_danh_muc.FormattingEnabled = true;
            this.cbo_danh_muc.Location = new System.Drawing.Point(3, 6);
            this.cbo_danh_muc.Name = "cbo_danh_muc";
            this.cbo_danh_muc.Size = new System.Drawing.Size(330, 21);
            this.cbo_danh_muc.TabIndex = 0;
            this.cbo_danh_muc.SelectedIndexChanged += new System.EventHandler(this.cbo_danh_muc_SelectedIndexChanged);
            // 
            // lbl_so_dong
            // 
            this.lbl_so_dong.AutoSize = true;
            this.lbl_so_dong.Location = new System.Drawing.Point(345, 10);
            this.lbl_so_dong.Name = "lbl_so_dong";
            this.lbl_so_dong.Size = new System.Drawing.Size(0, 13);
            this.lbl_so_dong.TabIndex = 1;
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
            // Danh_muc_130
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(984, 561);
            this.Controls.Add(this.dataGridView_danh_muc);
            this.Controls.Add(this.panel_loc);
            this.Name = "Danh_muc_130";
            this.Text = "Danh mục dùng chung 4750";
            this.Load += new System.EventHandler(this.Danh_muc_130_Load);
            this.panel_loc.ResumeLayout(false);
            this.panel_loc.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_danh_muc)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panel_loc;
        private System.Windows.Forms.ComboBox cbo_danh_muc;
        private System.Windows.Forms.Label lbl_so_dong;
        private System.Windows.Forms.DataGridView dataGridView_danh_muc;
    }
}
