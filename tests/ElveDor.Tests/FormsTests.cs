/*
 * Drives the program's forms in-process. Each test builds a fresh database and seeds rows with raw
 * SQL. It then shows a form, sets controls found by name, clicks buttons with PerformClick, and
 * checks labels, grids and the database afterwards. Find, Sql and Scalar are the shared helpers.
 * NewDatabaseWithCapNhatTables adds CapNhat's tables for the forms that read them. The last test
 * calls the main form's private menu handlers by reflection, twice each.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ObsaVio;
using Xunit;

namespace ElveDor.Tests
{
    /// <summary>The forms the main form's menus open, each doing its job against the stand-ins.</summary>
    public class FormsTests
    {
        static T Find<T>(Control form, string name) where T : Control
        {
            // Searches the whole control tree, nested containers included. Single throws when the
            // name is missing or found twice, so a renamed control fails the test at once.
            return (T)form.Controls.Find(name, true).Single();
        }

        static void Sql(string cs, string sql)
        {
            // Each call opens and disposes its own connection, so seeding shares no connection
            // with the form under test.
            using (var conn = new SqlConnection(cs))
            {
                conn.Open();
                new SqlCommand(sql, conn).ExecuteNonQuery();
            }
        }

        static object Scalar(string cs, string sql)
        {
            using (var conn = new SqlConnection(cs))
            {
                conn.Open();
                // Returns ExecuteScalar's value as is: a boxed int for COUNT(*), or null when no
                // row matches.
                return new SqlCommand(sql, conn).ExecuteScalar();
            }
        }

        /// <summary>A new database with the tables CapNhat makes (CHAM_CONG, DM_TT_CAP_NHAT, DM_TAI_KHOAN_BH, ...).</summary>
        static string NewDatabaseWithCapNhatTables()
        {
            string cs = StandIns.NewDatabase();
            var capNhat = new CapNhat();
            // Only GetConnectionString and then tao_moi_table are called on this CapNhat, not Run.
            // Only the table-creation step is used here.
            capNhat.GetConnectionString();
            capNhat.tao_moi_table();
            return cs;
        }

        [Fact]
        public void RunSqlShowsTheRowsTheCountOrTheError()
        {
            // The connection string is not kept, because the form is expected to reach this
            // database on its own.
            StandIns.NewDatabase();
            using (var form = new RUN_SQL())
            {
                // Show runs the form's load code, which the controls' contents depend on.
                form.Show();
                var sql = Find<TextBox>(form, "txt_sql");
                var ketQua = Find<Label>(form, "lbl_ket_qua");
                var chay = Find<Button>(form, "btn_chay_sql");

                sql.Text = "SELECT ten_cau_hinh, cau_hinh FROM CAUHINH WHERE ten_cau_hinh LIKE 'THU_MUC%'";
                chay.PerformClick();
                // Four THU_MUC settings are expected. A SELECT reports the row count, while the
                // UPDATE below reports rows affected for the same four rows.
                Assert.Equal("Số dòng: 4", ketQua.Text);
                Assert.Equal(4, Find<DataGridView>(form, "dataGridView_ket_qua").Rows.Count);

                sql.Text = "UPDATE CAUHINH SET ghi_chu = N'đã sửa' WHERE ten_cau_hinh LIKE 'THU_MUC%'";
                chay.PerformClick();
                Assert.Equal("Số dòng bị ảnh hưởng: 4", ketQua.Text);

                sql.Text = "SELECT * FROM BANG_KHONG_CO";
                chay.PerformClick();
                // On an error the label starts with "Lỗi: " and carries the server's message,
                // which names the missing table.
                Assert.StartsWith("Lỗi: ", ketQua.Text);
                Assert.Contains("BANG_KHONG_CO", ketQua.Text);
            }
        }

        [Fact]
        public void QuanLyChamCongSavesAnEditAnAddedRowAndADeletedRow()
        {
            string cs = NewDatabaseWithCapNhatTables();
            // Two rows are seeded so that the edit and the delete below each hit a different row.
            Sql(cs, "INSERT INTO CHAM_CONG (manv, hoten, calam) VALUES ('NV01', N'Nguyễn Thử A', 'S'), ('NV02', N'Trần Thử B', 'C')");
            using (var form = new QuanLyChamCong())
            {
                form.Show();
                // The grid's DataSource is a DataTable. Changing it directly leaves the same row
                // states that editing in the grid would.
                var bang = (DataTable)Find<DataGridView>(form, "dataGridView_cham_cong").DataSource;
                Assert.Equal(2, bang.Rows.Count);
                bang.Rows[0]["hoten"] = "Nguyễn Thử Sửa";
                bang.Rows[1].Delete();
                DataRow moi = bang.NewRow();
                moi["manv"] = "NV03";
                moi["hoten"] = "Lê Thử C";
                bang.Rows.Add(moi);
                Find<Button>(form, "btn_luu").PerformClick();
                // One modified, one deleted and one added row make the three the label must count.
                Assert.StartsWith("Đã lưu 3 dòng", Find<Label>(form, "lbl_so_dong").Text);
            }
            Assert.Equal("Nguyễn Thử Sửa", Scalar(cs, "SELECT hoten FROM CHAM_CONG WHERE manv = 'NV01'"));
            // The deleted row must be gone from the table, not just hidden in the grid.
            Assert.Equal(0, (int)Scalar(cs, "SELECT COUNT(*) FROM CHAM_CONG WHERE manv = 'NV02'"));
            Assert.Equal("Lê Thử C", Scalar(cs, "SELECT hoten FROM CHAM_CONG WHERE manv = 'NV03'"));
        }

        [Fact]
        public void DanhMucShowsThePickedMappedCatalogueAndFiltersIt()
        {
            string cs = StandIns.NewDatabase();
            Sql(cs, "INSERT INTO DM_DICH_VU_AX (ID, STT, MA_DICH_VU, TEN_DICH_VU) VALUES (1, '1', '18.0001.0001', N'Siêu âm ổ bụng'), " +
                    "(2, '2', '22.0120.1370', N'Tổng phân tích tế bào máu'), (3, '3', '02.1900.0001', N'Điện tim thường')");
            using (var form = new Danh_Muc())
            {
                form.Show();
                var luoi = Find<DataGridView>(form, "dataGridView_danh_muc");
                // Choosing this item must load the three rows seeded into DM_DICH_VU_AX.
                Find<ComboBox>(form, "cbo_loai_dm").SelectedItem = "Dịch vụ";
                Assert.Equal(3, luoi.Rows.Count);
                // Setting Text filters without any click. The lowercase "siêu" still matches only
                // the first row's name, so the filter ignores case. The label then shows
                // shown/total as 1/3.
                Find<TextBox>(form, "txt_tim").Text = "siêu";
                Assert.Equal("18.0001.0001", luoi.Rows.Cast<DataGridViewRow>().Single().Cells["MA_DICH_VU"].Value);
                Assert.Equal("Số dòng: 1/3", Find<Label>(form, "lbl_so_dong").Text);
            }
        }

        [Fact]
        public void DanhMuc130ShowsTheCommonCatalogueFilesAndTables()
        {
            string cs = StandIns.NewDatabase();
            // The file goes to the working directory, where the form is expected to look for it.
            // Its two entries are in this order.
            File.WriteAllText("DM_CSKCB.xml", "<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n<Danh_Muc_CS_KCB>" +
                "<CS_KCB><MA_CSKCB>79999</MA_CSKCB><TEN_CSKCB>Bệnh viện Thử A</TEN_CSKCB></CS_KCB>" +
                "<CS_KCB><MA_CSKCB>79998</MA_CSKCB><TEN_CSKCB>Trung tâm Thử B</TEN_CSKCB></CS_KCB></Danh_Muc_CS_KCB>");
            Sql(cs, "INSERT INTO DM_QUOC_GIA (MA_QUOC_GIA) VALUES ('VNM')");
            using (var form = new Danh_muc_130())
            {
                form.Show();
                var chon = Find<ComboBox>(form, "cbo_danh_muc");
                var luoi = Find<DataGridView>(form, "dataGridView_danh_muc");
                chon.SelectedItem = "Cơ sở KCB (DM_CSKCB.xml)";
                // Grid rows must keep the file's order.
                Assert.Equal(new[] { "79999", "79998" }, luoi.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["MA_CSKCB"].Value));
                chon.SelectedItem = "Quốc gia (DM_QUOC_GIA)";
                Assert.Equal("VNM", luoi.Rows[0].Cells["MA_QUOC_GIA"].Value);
                // No file is written for this item, so the label must show the not-found message
                // instead of rows.
                chon.SelectedItem = "Mã bệnh YHCT (MA_BENH_YHCT.xml)";
                Assert.Equal("Không tìm thấy file MA_BENH_YHCT.xml", Find<Label>(form, "lbl_so_dong").Text);
            }
        }

        [Fact]
        public void ThongTinPhanMemShowsTheVersionAndTheChangeLogNewestFirst()
        {
            string cs = NewDatabaseWithCapNhatTables();
            // The dates are stored as dd/MM/yyyy text. The later entry must come first even though
            // it sorts lower as a string, so plain descending text order would not pass.
            Sql(cs, "INSERT INTO DM_TT_CAP_NHAT (NGAY, GHI_CHU) VALUES ('21/07/2024 22:00', N'Bắt lỗi trùng giờ'), ('12/08/2024 15:00', N'Kiểm tra mã bệnh YHCT')");
            using (var form = new Thong_Tin_Phan_Mem("2.5.1"))
            {
                form.Show();
                Assert.Equal("Phiên bản: 2.5.1", Find<Label>(form, "lbl_phien_ban").Text);
                // Each line is date, two spaces, note, then CRLF, including after the last line.
                Assert.Equal("12/08/2024 15:00  Kiểm tra mã bệnh YHCT\r\n21/07/2024 22:00  Bắt lỗi trùng giờ\r\n", Find<TextBox>(form, "txt_cap_nhat").Text);
            }
        }

        [Fact]
        public void ChayLaiCheckinV6AsksTheHisToExportTheTickedCheckinAgain()
        {
            string cs = StandIns.NewDatabase();
            Sql(cs, "INSERT INTO XML_LIST (MA_LK, FILE_NAME, LOAI_HS) VALUES ('KCB0001', 'KCB0001_CHECKIN.xml', 'CHECKIN'), " +
                    "('KCB0002', 'KCB0002_CHECKIN.xml', 'CHECKIN'), ('KCB0002', 'KCB0002_CHECKOUT.xml', 'CHECKOUT')");
            // A second database; the form is expected to add a row to xml130chocheckin there.
            string his = StandIns.ConnectionString("HIS");
            string dem = "SELECT COUNT(*) FROM xml130chocheckin WHERE makcb = 'KCB0002'";
            // The count is taken first, so the final check is relative to whatever the HIS
            // database already holds.
            int truoc = (int)Scalar(his, dem);
            using (var form = new Chay_lai_Checkin_V6(cs))
            {
                form.Show();
                // KCB0002 has both a CHECKIN and a CHECKOUT file, and only the CHECKIN row may be
                // loaded.
                Find<TextBox>(form, "txt_ma_lk").Text = "KCB0002";
                Find<Button>(form, "btn_nap").PerformClick();
                var luoi = Find<DataGridView>(form, "dataGridView_checkin");
                Assert.Equal("KCB0002_CHECKIN.xml", luoi.Rows.Cast<DataGridViewRow>().Single().Cells["FILE_NAME"].Value);
                Find<Button>(form, "btn_chay_lai").PerformClick();
                Assert.Equal("Đã chạy lại checkin 1 hồ sơ", Find<Label>(form, "lbl_ket_qua").Text);
            }
            // Exactly one new row for the resent case.
            Assert.Equal(truoc + 1, (int)Scalar(his, dem));
        }

        [Fact]
        public void KiemTraTheBhytByHandLoadsTheSettingsAndOfficersAndChecksTheCardAtTheGateway()
        {
            string cs = NewDatabaseWithCapNhatTables();
            Sql(cs, "INSERT INTO DM_TAI_KHOAN_BH (HO_TEN, SO_CCCD, MAT_KHAU, GHI_CHU) VALUES (N'Lê Thị Mẫu', '079000000001', '', '1')");
            var truoc = SynchronizationContext.Current;
            // The previous context is saved and restored in finally. With a
            // WindowsFormsSynchronizationContext installed, awaits inside the form resume on this
            // thread, where the DoEvents loop below pumps them.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            try
            {
                using (var form = new Kiem_Tra_T_Tin_The_BH("THU_CONG"))
                {
                    form.Show();
                    // The user and officer boxes are filled when the form is shown, the officer
                    // from the row seeded above.
                    Assert.Equal("79999_BV", Find<TextBox>(form, "txt_user_BV").Text);
                    Assert.Equal("Lê Thị Mẫu", Find<ComboBox>(form, "cbo_ho_ten_CB").Text);
                    Assert.Equal("079000000001", Find<TextBox>(form, "txt_CCCD_CB").Text);

                    // A card the web stand-in knows (stubs/WebServer/data/cards.json), for a stay that overlaps no earlier one.
                    Find<TextBox>(form, "txt_MA_LK").Text = "LK_TAY_1";
                    Find<TextBox>(form, "txt_ma_the").Text = "GD4797900000001";
                    Find<TextBox>(form, "txt_ho_ten").Text = "NGUYỄN VĂN THỬ";
                    Find<TextBox>(form, "txt_ngay_sinh").Text = "15/03/1980";
                    Find<TextBox>(form, "txt_gioi_tinh").Text = "Nam";
                    Find<TextBox>(form, "txt_noi_kbd").Text = "79999";
                    Find<TextBox>(form, "txt_hantu").Text = "01/01/2025";
                    Find<TextBox>(form, "txt_handen").Text = "31/12/2099";
                    Find<TextBox>(form, "txt_ngay_vv").Text = "202506010800";
                    Find<TextBox>(form, "txt_ngay_rv").Text = "202506011000";
                    var loi = Find<TextBox>(form, "txt_loi");
                    Find<Button>(form, "btn_checkin").PerformClick();
                    // Polls for up to 60 seconds, pumping messages every 20 ms until txt_loi gets
                    // text. The check completes only after the click returns.
                    for (DateTime het = DateTime.Now.AddSeconds(60); loi.Text == "" && DateTime.Now < het;)
                    {
                        Application.DoEvents();
                        Thread.Sleep(20);
                    }
                    Assert.Contains("000 - Thẻ hợp lệ", loi.Text);
                    // The grid's placeholder row for new entries is excluded; two history rows are
                    // expected.
                    Assert.Equal(2, Find<DataGridView>(form, "dataGridView_lichsu_kcb").Rows.Cast<DataGridViewRow>().Count(r => !r.IsNewRow));
                    // The check must leave the form open.
                    Assert.False(form.IsDisposed);
                }
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(truoc);
            }
            // After the check, the card number must be stored against the MA_LK typed above.
            Assert.Equal("GD4797900000001", Scalar(cs, "SELECT mathe FROM DS_THE_BHYT_CHECKIN WHERE MA_LK = 'LK_TAY_1'"));
        }

        [Fact]
        public void MenusOpenEachFormOnceInItsOwnTab()
        {
            NewDatabaseWithCapNhatTables();
            // global:: is needed because, inside namespace ElveDor.Tests, a bare ElveDor names the
            // namespace rather than the form class.
            using (var main = new global::ElveDor.ElveDor())
            {
                var tabs = Find<TabControl>(main, "tabControl_130");
                // Each tuple is a private handler name, the tab page it must fill and the form
                // type that page must hold.
                var menus = new[]
                {
                    Tuple.Create("quảnLýChấmCôngToolStripMenuItem_Click", "tabPage_Cham_cong", typeof(QuanLyChamCong)),
                    Tuple.Create("đẩyLạiCheckinMLV60ToolStripMenuItem_Click", "tabPage_Run_Checkin", typeof(Chay_lai_Checkin_V6)),
                    Tuple.Create("kiểmTraThôngTinThẻBHYTToolStripMenuItem_Click", "tabPage_kiem_tra_TT_the", typeof(Kiem_Tra_T_Tin_The_BH)),
                    Tuple.Create("danhMụcToolStripMenuItem_Click", "tabPage_Danh_muc_da_AX", typeof(Danh_Muc)),
                    Tuple.Create("danhMụcDùngDùngChungToolStripMenuItem_Click", "tabPage_Danh_Muc_dung_chung", typeof(Danh_muc_130)),
                    Tuple.Create("rUNSQLToolStripMenuItem_Click", "tabPage_Run_SQL", typeof(RUN_SQL)),
                };
                foreach (var menu in menus)
                {
                    var handler = typeof(global::ElveDor.ElveDor).GetMethod(menu.Item1, BindingFlags.Instance | BindingFlags.NonPublic);
                    // Each handler is invoked twice with a null sender. The page must still hold
                    // exactly one control, so a second click must reuse the tab instead of adding
                    // another form.
                    handler.Invoke(main, new object[] { null, EventArgs.Empty });
                    handler.Invoke(main, new object[] { null, EventArgs.Empty });
                    var page = tabs.TabPages.Cast<TabPage>().Single(t => t.Name == menu.Item2);
                    Assert.IsType(menu.Item3, page.Controls.Cast<Control>().Single());
                    // The handler must also select the page it filled.
                    Assert.Same(page, tabs.SelectedTab);
                }
            }
        }
    }
}
