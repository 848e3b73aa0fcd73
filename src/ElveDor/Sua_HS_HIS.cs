/*
 * Edits and clears records in two SQL Server databases: the one reached through
 * `connectionString_130` and the HIS database, whose connection string is built from settings
 * stored in the first. On load, the form gets `connectionString_130` from the shared helper and
 * calls `load_setting`, which fills the HIS server fields and builds `connectionString_HIS`; every
 * later handler depends on that having run. Picking an item in `cbo_noi_dung` or editing
 * `txt_hoten`, `txt_ma` or `txt_ngayhenkham` calls `tao_sql`, which puts a parameterised SQL
 * template in `richTextBox_sql`. The Save button calls `Chay_sql`, which checks the fields the
 * chosen item needs and runs the box's current text on HIS. Separately, `btn_xoa_tt_hs_Click` runs
 * one of three fixed DELETE batches on the 130 database, keyed by MA_LK.
 */
using Newtonsoft.Json;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Windows.Forms;
using static ObsaVio.HamDungChung;

namespace ElveDor
{
    public partial class Sua_HS_HIS : Form
    {
        public Sua_HS_HIS()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Both strings start empty and are filled only during `Sua_HS_HIS_Load`; a handler that
        /// opens a connection before then fails and shows the exception message.
        /// </summary>
        string connectionString_130 = "";
        string connectionString_HIS = "";


        /// <summary>
        /// Reads every CAUHINH row through `connectionString_130` and copies the values for the
        /// four HIS keys into the form fields; if a key appears twice, the later row wins because
        /// each match overwrites the field.
        /// </summary>
        public void load_setting()
        {
            SqlConnection connect_get_cauhinh = null;
            try
            {
                string sql_load_cauhinh = "SELECT * FROM CAUHINH";
                connect_get_cauhinh = new SqlConnection(connectionString_130);
                SqlCommand command_get_cauhinh = new SqlCommand(sql_load_cauhinh, connect_get_cauhinh);
                connect_get_cauhinh.Open();
                SqlDataAdapter da_cauhinh = new SqlDataAdapter(command_get_cauhinh);
                DataTable db_cauhinh = new DataTable();
                da_cauhinh.Fill(db_cauhinh);

                foreach (DataRow dr in db_cauhinh.Rows)
                {

                    string ten_cau_hinh = "";
                    string vi_tri = "";

                    // An exception while reading one row is swallowed, so the loop moves on to the
                    // next row.
                    try
                    {
                        ten_cau_hinh = dr["ten_cau_hinh"].ToString();
                        string cau_hinh = dr["cau_hinh"].ToString();
                        vi_tri = dr["vitri"].ToString();

                        if (ten_cau_hinh == "SERVER_HIS")
                        {
                            txt_server_his.Text = cau_hinh;
                        }
                        if (ten_cau_hinh == "USERNAME_HIS")
                        {
                            txt_username_his.Text = cau_hinh;
                        }
                        if (ten_cau_hinh == "PASSWORD_HIS")
                        {
                            txt_password_his.Text = cau_hinh;
                        }
                        if (ten_cau_hinh == "DATA_HIS")
                        {
                            cbo_data_his.Text = cau_hinh;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                connect_get_cauhinh.Close();

                // Built from the text boxes rather than the rows, so a key missing from CAUHINH
                // leaves that part at whatever the field already held, empty on first load.
                connectionString_HIS = string.Format("Data Source={0};Initial Catalog={1};User ID={2};Password={3};", txt_server_his.Text, cbo_data_his.Text, txt_username_his.Text, txt_password_his.Text);
            }
            catch (Exception ex)
            {
                // On failure `connectionString_HIS` is not reassigned and keeps its earlier value.
                if (connect_get_cauhinh != null)
                {
                    connect_get_cauhinh.Close();
                }
                MessageBox.Show(ex.Message);
            }
        }


        private void Sua_HS_HIS_Load(object sender, EventArgs e)
        {
            // Must come before `load_setting`, which queries CAUHINH with this string.
            connectionString_130 = ObsaVio.HamDungChung.GetConnectionString();
            load_setting();
           
        }

        private void Btn_tim_bn_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// `n` acts as a flag that becomes 1 only when the selected text exactly matches one of the
        /// listed items and that item's required fields are filled. Every item needs `txt_ma_kcb`;
        /// the service-date and missing-days prescription items also need `txt_ma`. For example,
        /// "Đơn thuốc thiếu ngày dùng thuốc" with `txt_ma` empty leaves `n` at 0. An empty or
        /// typed-in selection also leaves `n` at 0 and produces the missing-information message.
        /// </summary>
        public void Chay_sql()
        {
            int n = 0;

            if( cbo_noi_dung.Text== "Ngày y lệnh lớn hơn ngày thực hiện y lệnh (Dịch vụ)" && txt_ma.Text != "" && txt_ma_kcb.Text != "")
            {
                n = 1;
            }
            if (cbo_noi_dung.Text == "Cập nhật hình thức ra viện" && txt_ma_kcb.Text != "")
            {
                n = 1;
            }

            if (cbo_noi_dung.Text == "Ngày y lệnh lớn hơn ngày thực hiện y lệnh (Thuốc)" &&  txt_ma_kcb.Text != "" )
            {
                n = 1;
            }
            if (cbo_noi_dung.Text == "Đơn thuốc thiếu ngày dùng thuốc" && txt_ma_kcb.Text != "" && txt_ma.Text != "")
            {
                n = 1;
            }
            if (cbo_noi_dung.Text == "Lý do vào viện không được để trống" && txt_ma_kcb.Text != "")
            {
                n = 1;
            }
            if (cbo_noi_dung.Text == "Ngày vào nội trú trống khi mã loại KCB là 03 (Điều trị nội trú)" &&  txt_ma_kcb.Text != "")
            {
                n = 1;
            }
            if (cbo_noi_dung.Text == "Ngày hẹn khám lại trước ngày ra viện" && txt_ma_kcb.Text != "")
            {
                n = 1;
            }
            if (cbo_noi_dung.Text == "Lý do vào nội trú trống khi mã loại KCB là 03 (Điều trị nội trú)" && txt_ma_kcb.Text != "")
            {
                n = 1;
            }
            if (cbo_noi_dung.Text == "Điều trị ngoại trú các bệnh mạn tính dài ngày (05)] không có số ngày" && txt_ma_kcb.Text != "")
            {
                n = 1;
            }


            if (n == 1)
            {
                try
                {
                    // Runs the text currently in `richTextBox_sql`, so hand edits made after
                    // `tao_sql` filled it are what reach the server. All three parameters are
                    // always bound, whether or not the text uses them.
                    using (SqlConnection connection_update = new SqlConnection(connectionString_HIS))
                    {
                    connection_update.Open();

                    SqlCommand sqlcom = new SqlCommand(richTextBox_sql.Text, connection_update);
                    sqlcom.Parameters.AddWithValue("@makcb", txt_ma_kcb.Text);
                    sqlcom.Parameters.AddWithValue("@ma", txt_ma.Text);
                    sqlcom.Parameters.AddWithValue("@ngayhen", txt_ngayhenkham.Text);
                    // The reader is closed straight away; the success message depends only on no
                    // exception being thrown, not on how many rows changed.
                    SqlDataReader dataReader = sqlcom.ExecuteReader();
                    dataReader.Close();
                    connection_update.Close();
                    }
                    MessageBox.Show("Cập nhật thành công", "CẬP NHẬT THÀNH CÔNG", MessageBoxButtons.OK, MessageBoxIcon.Information);

                }
                catch (Exception ex)
                {
                    MessageBox.Show("Cập nhật thất bại. Lỗi: " + ex.Message, "LỖI CẬP NHẬT", MessageBoxButtons.OK, MessageBoxIcon.Error);

                }
               
            }
            else
            {
                MessageBox.Show("Cập nhật thất bại. Lỗi: Thiếu thông tin", "LỖI CẬP NHẬT", MessageBoxButtons.OK, MessageBoxIcon.Error);

            }
        }
        /// <summary>
        /// Clears the box first, so any selection without a template leaves it empty. For some
        /// items it also renames `label8`, the caption over `txt_ma`; items that do not set it keep
        /// the previous caption.
        /// </summary>
        public void tao_sql()
        {
            richTextBox_sql.Text = "";
            if (cbo_noi_dung.Text == "Cập nhật hình thức ra viện")
            {
                richTextBox_sql.Text = "UPDATE raviennt SET mahtr = '01' WHERE makcb = @makcb";
            }




            if (cbo_noi_dung.Text == "Ngày y lệnh lớn hơn ngày thực hiện y lệnh (Dịch vụ)")
            {
                label8.Text = "Mã dịch vụ";
                // Limited to services whose group `madv` is 16 or 17. Style 23 gives yyyy-mm-dd
                // and the first 5 characters of style 108 give hh:mm, so the two are joined into a
                // "date hh:mm" string taken from the payment row.
                richTextBox_sql.Text = @"UPDATE dalam set ngaygiobd=Convert(nvarchar(10),tt.ngay,23)+N' '+Convert(nvarchar(5),tt.gio,108) from dalam dl JOIN thanhtoanct ct on ct.idtt = dl.idtt JOIN thanhtoan tt on tt.sophieu = ct.sophieu JOIN dmchitietdichvu dm on dm.mahh = ct.mahh JOIN dmdichvu dv on dv.madv = dm.madv WHERE tt.makcb = @makcb and dv.madv in ('16', '17')" ;
            }

            if (cbo_noi_dung.Text == "Ngày y lệnh lớn hơn ngày thực hiện y lệnh (Thuốc)" )
            {
                label8.Text = "Số phiếu";
                // This template is a SELECT of up to 10 `thanhtoan` rows; `Chay_sql` closes the
                // reader without reading it.
                richTextBox_sql.Text = @"SELECT top 10 *from thanhtoan where makcb = @makcb and CONVERT(datetime, Convert(nvarchar(10),ngay,23)+N' ' + Convert(nvarchar(5), gio, 108)) > ngayylenh";
            }
            if (cbo_noi_dung.Text == "Đơn thuốc thiếu ngày dùng thuốc")
            {
                label8.Text = "Số ngày dùng thuốc";
                // The same `@ma` value goes into both day columns, and only prescriptions whose
                // `sophieu` starts with "DT" are touched.
                richTextBox_sql.Text = "UPDATE donthuoc SET songaydung = @ma,songayuong = @ma from donthuoc dt JOIN thanhtoan tt on dt.sophieu = tt.sophieu " 
                    +" where makcb = @makcb and dt.sophieu like 'DT%'";
            }
            if (cbo_noi_dung.Text == "Lý do vào viện không được để trống")
            {
                // Copies the name of the main diagnosis (`benhchinh = 1`) into `trieuchung`; `in
                // (@makcb)` matches the single bound value.
                richTextBox_sql.Text = @"update dangky set trieuchung = dm.tenbenh from chandoankhambenh cd JOIN khambenh kb on kb.makb = cd.makb JOIN dangky dk on dk.makcb = kb.makcb JOIN dmbenh dm on dm.mabenh = cd.mabenh where benhchinh = 1 AND kb.makcb in (@makcb)";
            }
            if (cbo_noi_dung.Text == "Lý do vào nội trú trống khi mã loại KCB là 03 (Điều trị nội trú)")
            {
                label8.Text = "Số phiếu";
                richTextBox_sql.Text = @"update dangkynhapvien set lydovaovien = tenbenh from dangkynhapvien dk JOIN khambenh kb on kb.makcb = dk.makcb JOIN chandoankhambenh cd on cd.makb = kb.makb JOIN dmbenh dm on dm.mabenh = cd.mabenh where dk.makcb = @makcb and benhchinh = 1";
            }
            if (cbo_noi_dung.Text == "Ngày vào nội trú trống khi mã loại KCB là 03 (Điều trị nội trú)")
            {
                label8.Text = "Số phiếu";
                richTextBox_sql.Text = @"UPDATE raviennt SET maloaikcb130 = '01' WHERE makcb= @makcb";
            }
            if (cbo_noi_dung.Text == "Ngày hẹn khám lại trước ngày ra viện")
            {
                label8.Text = "Số phiếu";
                // `@ngayhen` comes from `txt_ngayhenkham`, which `txt_ma_kcb_TextChanged` fills in
                // yyyy-MM-dd HH:mm form.
                richTextBox_sql.Text = "update dangky set ngayhen = @ngayhen where makcb= @makcb";
            }
            if (cbo_noi_dung.Text == "Điều trị ngoại trú các bệnh mạn tính dài ngày (05)] không có số ngày")
            {
                label8.Text = "Số ngày điều trị";
                richTextBox_sql.Text = "UPDATE raviennt SET songaydieutri = @ma WHERE makcb= @makcb";
            }
        }

        /// <summary>
        /// Runs on every keystroke and opens a new connection each time. The form also attaches it
        /// to `txt_ma_lk_01`, but it always looks up the text of `txt_ma_kcb`. The name is cleared
        /// first, so a code with no `dangky` row leaves it blank, while `txt_ngayhenkham` keeps its
        /// old value.
        /// </summary>
        private void txt_ma_kcb_TextChanged(object sender, EventArgs e)
        {
            txt_hoten.Text = "";
            string getDataSQL = "SELECT top 1 * FROM dangky WHERE makcb = @makcb";
            SqlConnection cnn = new SqlConnection(connectionString_HIS);
            SqlCommand cmm = new SqlCommand(getDataSQL, cnn);
            cmm.Parameters.AddWithValue("@makcb", txt_ma_kcb.Text);
            try
            {
                cnn.Open();
                SqlDataReader read_thongtin = cmm.ExecuteReader();

                if (read_thongtin.Read())
                {
                    txt_hoten.Text = read_thongtin["hoten"].ToString();
                    // A NULL `ngayhen` becomes an empty string; otherwise the value is turned into
                    // a string, parsed back and reformatted to minute precision.
                    txt_ngayhenkham.Text = read_thongtin["ngayhen"] == DBNull.Value ? "" : DateTime.Parse(read_thongtin["ngayhen"].ToString()).ToString("yyyy-MM-dd HH:mm");
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            // Placed after the catch so it runs whether or not the lookup failed.
            cnn.Close();
        }

        private void btn_luu_Click(object sender, EventArgs e)
        {
            Chay_sql();
        }

        /// <summary>
        /// Regenerating the template replaces anything typed into `richTextBox_sql` by hand.
        /// </summary>
        private void cbo_noi_dung_SelectedIndexChanged(object sender, EventArgs e)
        {
            tao_sql();
        }

        private void txt_hoten_TextChanged(object sender, EventArgs e)
        {
            tao_sql();
        }

        /// <summary>
        /// Also attached to `txt_ngayhenkham` by the form.
        /// </summary>
        private void txt_ma_TextChanged(object sender, EventArgs e)
        {
            tao_sql();
        }

        /// <summary>
        /// Checks in order: a record code is present, then a function is chosen, then the chosen
        /// text matches one of the three known options exactly.
        /// </summary>
        private void btn_xoa_tt_hs_Click(object sender, EventArgs e)
        {
            if (txt_ma_lk_01.Text != "")
            {
                if (cbo_hinh_thuc.Text == "")
                {
                    MessageBox.Show("BẠN CHƯA CHỌN CHỨC NĂNG","THÔNG BÁO");
                    cbo_hinh_thuc.Focus();
                }
                else
                {
                    string sql_xoa = "";
                    // Each supported option replaces this with a 130-database connection, so the
                    // HIS connection stays in place only when `sql_xoa` stays empty and nothing is
                    // run.
                    SqlConnection connect_xoa_tt = new SqlConnection(connectionString_HIS);

                    if(cbo_hinh_thuc.Text == "Xoá thông tin Checkin thẻ BHYT để thực hiện Checkin lại")
                    {
                        connect_xoa_tt = new SqlConnection(connectionString_130);
                        sql_xoa = "DELETE DS_THE_BHYT_CHECKIN WHERE MA_LK = @ma_lk";
                    }
                    if (cbo_hinh_thuc.Text == "Xoá mọi thông tin liên quan đến bảng XML0 - Bảng Checkin")
                    {
                        connect_xoa_tt = new SqlConnection(connectionString_130);
                        sql_xoa = "DELETE XML_LIST WHERE MA_LK = @ma_lk AND LOAI_HS = 'CHECKIN' DELETE DS_HS_LOI WHERE MA_LK = @ma_lk AND LOAI_HS = 'CHECKIN' ";
                    }
                    if (cbo_hinh_thuc.Text == "Xoá mọi thông tin liên quan đến hồ sơ KCB - Checkout ")
                    {
                        connect_xoa_tt = new SqlConnection(connectionString_130);
                        // Several DELETE statements are sent in one command; the last one matches
                        // `MA_BN`, not `MA_LK`, against the same `@ma_lk` value.
                        sql_xoa = "DELETE XML_LIST WHERE MA_LK = @ma_lk AND LOAI_HS = 'CHECKOUT' DELETE DS_HS_LOI WHERE MA_LK = @ma_lk AND LOAI_HS = 'CHECKOUT' DELETE DS_GIUONG_DA_KE WHERE MA_LK = @ma_lk DELETE Lich_kham_BS WHERE MA_LK = @ma_lk DELETE DS_3360 WHERE MA_BN = @ma_lk";
                    }

                    if (sql_xoa != "")
                    {
                        try
                        {
                            connect_xoa_tt.Open();
                            SqlCommand command_xoa = new SqlCommand(sql_xoa, connect_xoa_tt);
                            command_xoa.Parameters.AddWithValue("@ma_lk", txt_ma_lk_01.Text);
                            SqlDataReader da_xoa_tt = command_xoa.ExecuteReader();
                            MessageBox.Show("THỰC HIỆN CHỨC NĂNG THÀNH CÔNG", "THÔNG BÁO");
                        }
                        catch(Exception ex)
                        {
                            MessageBox.Show(ex.Message);
                            // On failure the batch text is copied to the clipboard so it can be
                            // run by hand.
                            Clipboard.SetText(sql_xoa);
                        }
                        // Runs on both the success path and the failure path.
                        connect_xoa_tt.Close();
                    }
                    else
                    {
                        MessageBox.Show("CHỨC NĂNG CHƯA ĐƯỢC HỖ TRỢ", "THÔNG BÁO");
                    }
                }
                    
            }
            else
            {
                MessageBox.Show("BẠN CHƯA NHẬP MÃ HỒ SƠ", "THÔNG BÁO");
                txt_ma_lk_01.Focus();
            }
        }
    }
}
