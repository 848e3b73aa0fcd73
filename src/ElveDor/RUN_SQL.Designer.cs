namespace ElveDor
{
    partial class RUN_SQL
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
            this.txt_sql = new System.Windows.Forms.TextBox();
            this.panel_lenh = new System.Windows.Forms.Panel();
            this.btn_chay_sql = new System.Windows.Forms.Button();
            this.lbl_ket_qua = new System.Windows.Forms.Label();
            this.dataGridView_ket_qua = new System.Windows.Forms.DataGridView();
            this.panel_lenh.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_ket_qua)).BeginInit();
            this.SuspendLayout();
            // 
            // txt_sql
            // 
            this.txt_sql.Dock = System.Windows.Forms.DockStyle.Top;
            this.txt_sql.Font = new System.Drawing.Font("Courier New", 10F);
            this.txt_sql.Multiline = true;
            this.txt_sql.Name = "txt_sql";
            this.txt_sql.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txt_sql.Size = new System.Drawing.Size(984, 160);
            this.txt_sql.TabIndex = 0;
            this.txt_sql.WordWrap = false;
            this.txt_sql.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txt_sql_KeyDown);
            // 
            // panel_lenh
            // 
            this.panel_lenh.Controls.Add(this.lbl_ket_qua);
            this.panel_lenh.Controls.Add(this.btn_chay_sql);
            this.panel_lenh.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel_lenh.Name = "panel_lenh";
            this.panel_lenh.Size = new System.Drawing.Size(984, 34);
            this.panel_lenh.TabIndex = 1;
            // 
            // btn_chay_sql
            // 
            this.btn_chay_sql.Location = new System.Drawing.Point(3, 4);
            this.btn_chay_sql.Name = "btn_chay_sql";
            this.btn_chay_sql.Size = new System.Drawing.Size(110, 26);
            this.btn_chay_sql.TabIndex = 0;
            this.btn_chay_sql.Text = "Chạy lệnh (F5)";
            this.btn_chay_sql.UseVisualStyleBackColor = true;
            this.btn_chay_sql.Click += new System.EventHandler(this.btn_chay_sql_Click);
            // 
            // lbl_ket_qua
            // 
            this.lbl_ket_qua.AutoSize = true;
            this.lbl_ket_qua.Location = new System.Drawing.Point(125, 10);
            this.lbl_ket_qua.Name = "lbl_ket_qua";
            this.lbl_ket_qua.Size = new System.Drawing.Size(0, 13);
            this.lbl_ket_qua.TabIndex = 1;
            // 
            // dataGridView_ket_qua
            // 
            this.dataGridView_ket_qua.AllowUserToAddRows = false;
            this.dataGridView_ket_qua.AllowUserToDeleteRows = false;
            this.dataGridView_ket_qua.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.DisplayedCells;
            this.dataGridView_ket_qua.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView_ket_qua.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridView_ket_qua.Name = "dataGridView_ket_qua";
            this.dataGridView_ket_qua.ReadOnly = true;
            this.dataGridView_ket_qua.TabIndex = 2;
            // 
            // RUN_SQL
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(984, 561);
            this.Controls.Add(this.dataGridView_ket_qua);
            this.Controls.Add(this.panel_lenh);
            this.Controls.Add(this.txt_sql);
            this.Name = "RUN_SQL";
            this.Text = "Chạy lệnh SQL";
            this.Load += new System.EventHandler(this.RUN_SQL_Load);
            this.panel_lenh.ResumeLayout(false);
            this.panel_lenh.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_ket_qua)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TextBox txt_sql;
        private System.Windows.Forms.Panel panel_lenh;
        private System.Windows.Forms.Button btn_chay_sql;
        private System.Windows.Forms.Label lbl_ket_qua;
        private System.Windows.Forms.DataGridView dataGridView_ket_qua;
    }
}
