/*
 * Tests that open each secondary form the way the main form's menu does, or build it directly, and
 * drive it by reflection: private controls are read with Get and Ctl, and event handlers are
 * called with Call and Click instead of real clicks. Every test starts from the fresh database
 * that StandIns.NewDatabase returns, seeds rows with Exec, and checks grids, database values read
 * back with Scalar, and exported workbooks. While a handler blocks on a modal box, Boxes answers
 * it from a UI timer. The card-check tests run the check on a worker task and read its progress
 * lines under a lock.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using ObsaVio;
using OfficeOpenXml;
using Xunit;

namespace ElveDor.Tests
{
    /// <summary>
    /// The secondary forms' jobs, each opened from the main form's menu as the program opens it, against the SQL Server
    /// stand-in (the program's database and the HIS database) and the web stand-in (the insurance gateway).
    /// </summary>
    public class SecondaryFormsTests
    {
        /// <summary>
        /// Instance members of any visibility. Get adds DeclaredOnly so that each level of the
        /// class hierarchy is searched on its own.
        /// </summary>
        private const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>
        /// Walks from the runtime type up through its base types, because GetField on a derived
        /// type does not return private fields declared in a base class.
        /// </summary>
        private static object Get(object o, string name)
        {
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, All | BindingFlags.DeclaredOnly);
                if (f != null) return f.GetValue(o);
            }
            // No level declares the field. The exception names the runtime type and the field, so
            // a renamed control fails with that name instead of a null cast later on.
            throw new MissingFieldException(o.GetType().Name, name);
        }

        /// <summary>
        /// A control of another type than T fails here with InvalidCastException.
        /// </summary>
        private static T Ctl<T>(object o, string name) { return (T)Get(o, name); }

        /// <summary>
        /// Looks the method up by name alone on the runtime type. An overloaded name makes
        /// GetMethod throw AmbiguousMatchException, and a missing one fails at Invoke with
        /// NullReferenceException. A void method returns null.
        /// </summary>
        private static object Call(object o, string name, params object[] args)
        {
            return o.GetType().GetMethod(name, All).Invoke(o, args);
        }

        /// <summary>
        /// Passes a null sender and EventArgs.Empty, which fits the (object, EventArgs) signature
        /// of the WinForms handlers it targets.
        /// </summary>
        private static void Click(object o, string handler) { Call(o, handler, null, EventArgs.Empty); }

        /// <summary>
        /// Opens a new connection for each statement and returns the number of rows affected.
        /// Nothing stays open between the test's setup and the form's own queries.
        /// </summary>
        private static int Exec(string cs, string sql)
        {
            using (var conn = new SqlConnection(cs))
            {
                conn.Open();
                return new SqlCommand(sql, conn).ExecuteNonQuery();
            }
        }

        /// <summary>
        /// ExecuteScalar gives the first column of the first row as a boxed value, so assertions
        /// must match the column's type, such as an int for COUNT(*) or a string for text columns.
        /// The result is null when the query returns no row.
        /// </summary>
        private static object Scalar(string cs, string sql)
        {
            using (var conn = new SqlConnection(cs))
            {
                conn.Open();
                return new SqlCommand(sql, conn).ExecuteScalar();
            }
        }

        /// <summary>
        /// The main form shown as its Load leaves it for the menus (only the connection string: its Load's start-up work,
        /// CapNhat and the checking timer, is left out), then the menu item's handler, which shows the form in a tab.
        /// </summary>
        private static T OpenFromMenu<T>(global::ElveDor.ElveDor main, string menuHandler) where T : Form
        {
            // A delegate with the same target and method compares equal to the one attached to
            // Load, so this removes the form's ElveDor_Load before Show can raise it.
            main.Load -= (EventHandler)Delegate.CreateDelegate(typeof(EventHandler), main, "ElveDor_Load");
            // Sets the connection string that Load would have set, because the menu handlers and
            // the forms they open read it.
            main.GetType().GetField("connectionString_130", All).SetValue(main, HamDungChung.GetConnectionString());
            main.Show();
            Click(main, menuHandler);
            // The menu handler places the form inside a tab, so Find searches the whole control
            // tree. Single fails if the menu opened no form of type T, or more than one.
            return Find<T>(main).Single();
        }

        /// <summary>
        /// Depth-first and lazy: each control is yielded before the controls it contains.
        /// </summary>
        private static IEnumerable<T> Find<T>(Control root)
        {
            foreach (Control c in root.Controls)
            {
                if (c is T t) yield return t;
                foreach (T inner in Find<T>(c)) yield return inner;
            }
        }

        /// <summary>
        /// Answers the modal boxes the code under test opens (message boxes, a modal form) from a UI timer: presses the first
        /// button named in answers, otherwise closes the window. Seen keeps "caption|text" of each.
        /// </summary>
        private sealed class Boxes : IDisposable
        {
            /// <summary>
            /// A form that has a msgbox_text field is recorded as "caption|text". Any other modal
            /// form is recorded as "caption|TypeName".
            /// </summary>
            public readonly List<string> Seen = new List<string>();
            /// <summary>
            /// A WinForms timer ticks through the message loop of the UI thread. ShowDialog runs
            /// its own nested loop, so the timer keeps firing while the handler under test is
            /// blocked on a box.
            /// </summary>
            private readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
            private readonly string[] answers;
            /// <summary>
            /// Called only for modal forms that have no msgbox_text field, and before they are
            /// closed. A test uses it to capture the form that was opened.
            /// </summary>
            public Action<Form> OnModalForm;

            public Boxes(params string[] answers)
            {
                this.answers = answers;
                timer.Tick += (s, e) =>
                {
                    // Copies the collection first, because closing a form changes
                    // Application.OpenForms during the loop. A native MessageBox is not a Form, so
                    // it never shows up here.
                    foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
                    {
                        // Skips the main form and every other non-modal window.
                        if (!f.Modal || f.IsDisposed) continue;
                        FieldInfo text = f.GetType().GetField("msgbox_text", All);
                        Seen.Add(f.Text + "|" + (text != null ? text.GetValue(f) : f.GetType().Name));
                        if (text == null) OnModalForm?.Invoke(f);
                        // Takes the first button, in Find's order, whose Text is one of the
                        // answers.
                        Button b = Find<Button>(f).FirstOrDefault(x => answers.Contains(x.Text));
                        // Only message-box forms with a matching button get a click. Everything
                        // else is closed, which ends its ShowDialog with DialogResult.Cancel.
                        if (text != null && b != null) b.PerformClick(); else f.Close();
                    }
                };
                timer.Start();
            }

            /// <summary>
            /// Stops the timer. Boxes shown after the using block are no longer answered.
            /// </summary>
            public void Dispose() { timer.Dispose(); }
        }

        /// <summary>
        /// Polls until the condition holds or the time runs out. It never throws on a timeout, so
        /// the caller's next assertion reports the failure.
        /// </summary>
        private static void Wait(Func<bool> until, int seconds)
        {
            var sw = Stopwatch.StartNew();
            while (!until() && sw.Elapsed.TotalSeconds < seconds)
            {
                // Pumps messages while waiting, so the Boxes timer and the form's own timers and
                // invokes keep running on this thread.
                Application.DoEvents();
                Thread.Sleep(50);
            }
        }

        [Fact]
        public void BaoCaoLoadsEachReportTypeAndTheExportKeepsLeadingZeros()
        {
            string cs = StandIns.NewDatabase();
            // MA_BN and MA_CSKCB have leading zeros that the export must keep. NGAY_RA
            // 202503101000 is the value the date filters below are tested against.
            Exec(cs, "INSERT INTO DS_3360 (MA_BN, HO_TEN, MA_THE, NGAY_VAO, NGAY_RA, NGAY_TTOAN, MA_LOAIKCB, MA_CSKCB, MA_KHOA, T_TONGCHI) " +
                "VALUES ('0012345', N'Nguyễn Văn Thử', 'GD4797900000001', '202503100800', '202503101000', '202503101015', '01', '01001', '01', '152000')");
            string now = DateTime.Now.ToString("yyyyMMddHHmm");
            // NGAY_LUU gets seconds "00" appended to the current yyyyMMddHHmm, and NGAY_GUI keeps
            // the 12-character form.
            Exec(cs, "INSERT INTO LOG_GUI_XML (MA_LK, MA_GIAO_DICH, LOAI_HS, FILE_NAME, NGAY_LUU, NGAY_GUI) VALUES ('KCB0001', 'GD-1', 'CHECKOUT', 'KCB0001.xml', '" + now + "00', '" + now + "')");
            using (var main = new global::ElveDor.ElveDor())
            {
                var bc = OpenFromMenu<Bao_Cao>(main, "xemBáoCáoToolStripMenuItem_Click");
                var loai = Ctl<ComboBox>(bc, "cbo_loai_bao_cao");
                var grid3360 = Ctl<DataGridView>(bc, "dataGridView_bao_cao_3360");
                var gridXml = Ctl<DataGridView>(bc, "dataGridView_bao_cao_xml");

                loai.SelectedItem = "Báo cáo 3360";
                Click(bc, "btn_nap_baocao_Click");
                Assert.True(grid3360.Visible);
                Assert.Equal("01001", grid3360.Rows[0].Cells["MA_CSKCB"].Value);
                string file = Path.Combine(Environment.CurrentDirectory, "bao_cao_3360.xlsx");
                // Any Form-based box the export shows is answered with its No button, or closed if
                // it has none.
                using (var boxes = new Boxes("No"))
                    Call(bc, "ExportToExcel_UsingEPPlus", grid3360, file);
                using (var pkg = new ExcelPackage(new FileInfo(file)))
                {
                    var sheet = pkg.Workbook.Worksheets[1];
                    // Looks the column up by its header text in row 1 rather than by position.
                    // Single fails if the header is missing or appears twice.
                    int col = Enumerable.Range(1, sheet.Dimension.End.Column).Single(c => sheet.Cells[1, c].Text == "MA_CSKCB");
                    Assert.Equal("01001", sheet.Cells[2, col].Value);
                    int ma = Enumerable.Range(1, sheet.Dimension.End.Column).Single(c => sheet.Cells[1, c].Text == "MA_BN");
                    Assert.Equal("0012345", sheet.Cells[2, ma].Value);
                    int tong = Enumerable.Range(1, sheet.Dimension.End.Column).Single(c => sheet.Cells[1, c].Text == "T_TONGCHI");
                    // The codes come back as text with their zeros kept, while T_TONGCHI '152000'
                    // is stored as the number 152000 (a double).
                    Assert.Equal(152000d, sheet.Cells[2, tong].Value);
                }

                loai.SelectedItem = "Báo cáo đẩy XML";
                Click(bc, "btn_nap_baocao_Click");
                Assert.True(gridXml.Visible);
                Assert.Equal("GD-1", gridXml.Rows[0].Cells["MA_GIAO_DICH"].Value);

                loai.SelectedItem = "Báo cáo 3360";
                loai.SelectedItem = "HS đã thanh toán chưa gửi";
                Ctl<DateTimePicker>(bc, "dateTimePicker_tu_ngay").Value = new DateTime(2025, 3, 1);
                Ctl<DateTimePicker>(bc, "dateTimePicker_den_ngay").Value = new DateTime(2025, 3, 31);
                using (var boxes = new Boxes("OK"))
                {
                    Click(bc, "btn_nap_baocao_Click");
                    // Loading this list must show no Form-based box at all.
                    Assert.Empty(boxes.Seen);
                }
                Assert.True(gridXml.Visible);
                // Only the XML grid stays visible after the switch. The 3360 grid is hidden.
                Assert.False(grid3360.Visible);
                Assert.Contains("KCB0002", gridXml.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["ma_lk_xml"].Value as string));

                // The 3360 date filters compare CONVERT(float, NGAY_RA) with a quoted yyyyMMddHHmm bound: as numbers.
                loai.SelectedItem = "Báo cáo 3360";
                Ctl<ComboBox>(bc, "cbo_ngay_xem").SelectedItem = "Ngày ra viện";
                Ctl<DateTimePicker>(bc, "dateTimePicker_tu_ngay").Value = new DateTime(2025, 3, 1);
                Ctl<DateTimePicker>(bc, "dateTimePicker_den_ngay").Value = new DateTime(2025, 3, 10);
                Click(bc, "btn_nap_baocao_Click");
                // NGAY_RA 202503101000 lies between 1 and 10 March, so the row is listed.
                Assert.Equal("0012345", grid3360.Rows[0].Cells["MA_BN"].Value);
                Ctl<DateTimePicker>(bc, "dateTimePicker_tu_ngay").Value = new DateTime(2025, 3, 11);
                Ctl<DateTimePicker>(bc, "dateTimePicker_den_ngay").Value = new DateTime(2025, 3, 31);
                Click(bc, "btn_nap_baocao_Click");
                // With 11 to 31 March the same row is filtered out. Only the grid's placeholder
                // row for new entries may remain.
                Assert.DoesNotContain(grid3360.Rows.Cast<DataGridViewRow>(), r => !r.IsNewRow);
            }
        }

        [Fact]
        public void NapDanhMucLoadsAnXlsxSavesTheCatalogueAndFixesPrices()
        {
            string cs = StandIns.NewDatabase();
            string file = Path.Combine(Environment.CurrentDirectory, "dich_vu.xlsx");
            using (var pkg = new ExcelPackage())
            {
                var sheet = pkg.Workbook.Worksheets.Add("DV");
                string[] head = { "STT", "MA_TUONG_DUONG", "TEN_DVKT_PHEDUYET", "DON_GIA", "QUYET_DINH", "TUNGAY", "DENNGAY" };
                string[] row = { "1", "01.0001.0001", "Khám Nội", "34500", "QĐ 01/2025", "20250101", "" };
                // The header goes in row 1 and the single data row in row 2, and every cell is
                // written as a string, DON_GIA "34500" included.
                for (int c = 0; c < head.Length; c++) { sheet.Cells[1, c + 1].Value = head[c]; sheet.Cells[2, c + 1].Value = row[c]; }
                pkg.SaveAs(new FileInfo(file));
            }
            using (var main = new global::ElveDor.ElveDor())
            {
                var nap = OpenFromMenu<NapDanhMuc>(main, "nhậpDanhMụcÁnhXạToolStripMenuItem_Click");
                Ctl<TextBox>(nap, "txt_excel_path").Text = file;
                nap.Nap_excel();
                var grid = Ctl<DataGridView>(nap, "dataGridView_dm_nap");
                Assert.Equal("Khám Nội", grid.Rows[0].Cells["TEN_DVKT_PHEDUYET"].Value);

                // The catalogue type has to be chosen before saving, because it decides which
                // catalogue is saved, and the checks below read DM_DICH_VU_AX.
                Ctl<ComboBox>(nap, "cbo_loai_dm").SelectedItem = "Dịch vụ";
                using (var boxes = new Boxes("OK"))
                {
                    Click(nap, "btn_luu_dm_Click");
                    Assert.DoesNotContain(boxes.Seen, s => s.StartsWith("LỖI") || s.Contains("Lỗi"));
                }
                // The price entered as "34500" is stored as the text "34500.000".
                Assert.Equal("34500.000", Scalar(cs, "SELECT DON_GIA FROM DM_DICH_VU_AX WHERE MA_DICH_VU = '01.0001.0001'"));

                // Puts a comma decimal into every row so that the fix has exactly one row to
                // change.
                Exec(cs, "UPDATE DM_DICH_VU_AX SET DON_GIA = '34500,5'");
                using (var boxes = new Boxes("OK"))
                {
                    Click(nap, "btn_fix_don_gia_Click");
                    Assert.Contains(boxes.Seen, s => s.Contains("Đã cập nhật 1 dòng."));
                }
                // The fix turns "34500,5" into "34500.5" and reports the one row it changed.
                Assert.Equal("34500.5", Scalar(cs, "SELECT DON_GIA FROM DM_DICH_VU_AX"));
            }
        }

        [Fact]
        public void XemLoiLoadsFiltersCopiesExportsSkipsRerunsAndOpensSuaHsHis()
        {
            string cs = StandIns.NewDatabase();
            // The error rows are dated today.
            string ngay = DateTime.Today.ToString("yyyy-MM-dd");
            // The department catalogue is what the filter combo is filled from, shown as "Khoa Nội
            // (K01)".
            Exec(cs, "INSERT INTO DM_KHOA_AX (STT, MA, TEN) VALUES ('1', 'K01', N'Khoa Nội'), ('2', 'K02', N'Khoa Ngoại')");
            // KCB0001 and KCB0003 belong to Khoa Nội and KCB0002 to Khoa Ngoại, which gives the
            // filtered result checked below.
            Exec(cs, "INSERT INTO DS_HS_LOI (MA_LK, NGAY, LOI, NGAY_RV, khoa, LOAI_HS, SO_LOI) VALUES " +
                "('KCB0001', '" + ngay + " 08:00:00', N'KCB0001 - lỗi Checkout XML3', '" + ngay + " 10:15', N'Khoa Nội', 'CHECKOUT', 1), " +
                "('KCB0002', '" + ngay + " 09:00:00', N'KCB0002 - lỗi Checkout XML2', '" + ngay + " 11:00', N'Khoa Ngoại', 'CHECKOUT', 2), " +
                "('KCB0003', '" + ngay + " 09:30:00', N'KCB0003 - lỗi Checkout XML1', '" + ngay + " 11:30', N'Khoa Nội', 'CHECKOUT', 1)");
            // Each record starts with a check date, so a cleared NGAY_KIEM_TRA marks exactly the
            // records sent for a rerun.
            Exec(cs, "INSERT INTO XML_LIST (MA_LK, LOAI_HS, NGAY_KIEM_TRA) VALUES ('KCB0001', 'CHECKOUT', '20250310'), ('KCB0002', 'CHECKOUT', '20250310'), ('KCB0003', 'CHECKOUT', '20250310')");
            using (var main = new global::ElveDor.ElveDor())
            {
                var xl = OpenFromMenu<Xem_Loi>(main, "xemLỗiHồSơXMLToolStripMenuItem_Click");
                var grid = Ctl<DataGridView>(xl, "dataGridView_LOG");
                // Reads the record codes of the listed rows, skipping the placeholder row.
                Func<string[]> shown = () => grid.Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow).Select(r => (string)r.Cells["makcb_log"].Value).ToArray();
                using (var boxes = new Boxes("OK"))
                {
                    Click(xl, "btn_nap_log_Click");
                    Assert.Equal(new[] { "KCB0001", "KCB0002", "KCB0003" }, shown());

                    var khoa = Ctl<ComboBox>(xl, "cbo_ten_khoa_xem");
                    // The DropDown handler fills the combo, so the item can only be selected after
                    // it runs.
                    Call(xl, "cbo_ten_khoa_xem_DropDown", null, EventArgs.Empty);
                    khoa.SelectedItem = "Khoa Nội (K01)";
                    Click(xl, "btn_nap_log_Click");
                    Assert.Equal(new[] { "KCB0001", "KCB0003" }, shown());
                    Call(xl, "cbo_ten_khoa_xem_DropDown", null, EventArgs.Empty);   // opened again: the choice is dropped
                    Call(xl, "cbo_ten_khoa_xem_SelectedIndexChanged", null, EventArgs.Empty);
                    khoa.SelectedItem = "Khoa Nội (K01)";

                    grid.CurrentCell = grid.Rows[0].Cells["makcb_log"];   // an arrow key on a record code shorter than 10
                    Call(xl, "dataGridView_LOG_KeyUp", grid, new KeyEventArgs(Keys.Down));
                    Assert.Equal("KCB0001", Ctl<TextBox>(xl, "txt_makcb_bo_loi").Text);

                    // With the rerun box checked, copying the list also clears NGAY_KIEM_TRA for
                    // the listed records.
                    Ctl<CheckBox>(xl, "chk_chay_lai").Checked = true;
                    Click(xl, "btn_copy_ds_Click");
                    // The codes are joined with ';' in the order KCB0003 then KCB0001, and the
                    // count confirms that only these two records were reset.
                    Assert.Equal("KCB0003;KCB0001", Clipboard.GetText());
                    Assert.Equal(2, (int)Scalar(cs, "SELECT COUNT(*) FROM XML_LIST WHERE NGAY_KIEM_TRA IS NULL"));

                    string file = Path.Combine(Environment.CurrentDirectory, "loi.xlsx");
                    Call(xl, "ExportToExcel_UsingEPPlus", grid, file);
                    using (var pkg = new ExcelPackage(new FileInfo(file)))
                        Assert.Equal("KCB0003 - lỗi Checkout XML1", pkg.Workbook.Worksheets[1].Cells[3, grid.Columns["log"].Index + 1].Value);

                    // Clicking cell (0,0) picks the first row's record, KCB0001, which the button
                    // then stamps with ngay_bo_loi.
                    Call(xl, "dataGridView_log_CellClick", grid, new DataGridViewCellEventArgs(0, 0));
                    Click(xl, "Btn_bo_loi_Click");
                    Assert.NotNull(Scalar(cs, "SELECT ngay_bo_loi FROM DS_HS_LOI WHERE MA_LK = 'KCB0001'"));

                    // Every record gets a check date again, so the rerun below must clear only the
                    // one it names.
                    Exec(cs, "UPDATE XML_LIST SET NGAY_KIEM_TRA = '20250311'");
                    Ctl<RichTextBox>(xl, "richTextBox_log").Text = "'KCB0002'";
                    // The rich text box holds a quoted code list, and only KCB0002 loses its check
                    // date.
                    Click(xl, "lbl_chay_lai_Click");
                    Assert.Equal("KCB0002", Scalar(cs, "SELECT MA_LK FROM XML_LIST WHERE NGAY_KIEM_TRA IS NULL"));

                    Sua_HS_HIS opened = null;
                    // Sua_HS_HIS opens modally and has no msgbox_text field, so it is captured
                    // here before Boxes closes it.
                    boxes.OnModalForm = f => opened = f as Sua_HS_HIS;
                    Click(xl, "lbl_sua_HS_Click");
                    Assert.NotNull(opened);
                    // The opened form's HIS connection string points at the HIS catalogue.
                    Assert.Contains("Initial Catalog=HIS;", (string)Get(opened, "connectionString_HIS"));
                    Assert.DoesNotContain(boxes.Seen, s => s.StartsWith("Lỗi") || s.StartsWith("Mã lỗi"));
                }
            }
        }

        [Fact]
        public void SuaHsHisBuildsEachFixRunsItOnTheHisDatabaseAndDeletesTheRecordState()
        {
            string cs = StandIns.NewDatabase();
            string his = StandIns.ConnectionString("HIS");
            // A fresh code each run keeps the rows in the HIS database apart between runs. The
            // code is "T" plus 10 hex characters, and the receipt number is "DT" followed by the
            // same code.
            string makcb = "T" + Guid.NewGuid().ToString("N").Substring(0, 10), phieu = "DT" + makcb;
            Exec(his, "INSERT INTO dangky (makcb, hoten, ngaydk, iddoituongkcb, ngayhen, trieuchung) VALUES ('" + makcb + "', N'Bệnh Nhân Thử Ba', '2025-03-12T08:00:00', 1, '2025-03-19T08:00:00', N'')");
            // The discharge row starts with mahtr '02', so a change to '01' can be seen. The
            // prescription row below starts with no day counts.
            Exec(his, "INSERT INTO raviennt (makcb, mahtr, maloaikcb130, songaydieutri) VALUES ('" + makcb + "', '02', '03', NULL)");
            Exec(his, "INSERT INTO thanhtoan (sophieu, makcb, ngay, gio, ngayylenh) VALUES ('" + phieu + "', '" + makcb + "', '2025-03-12T00:00:00', '1900-01-01T09:00:00', '2025-03-12T09:10:00')");
            Exec(his, "INSERT INTO donthuoc (sophieu, songaydung, songayuong) VALUES ('" + phieu + "', NULL, NULL)");
            // One record code in two states, CHECKOUT and CHECKIN, so that the delete can be seen
            // to remove only the Checkout one.
            Exec(cs, "INSERT INTO XML_LIST (MA_LK, LOAI_HS) VALUES ('" + makcb + "', 'CHECKOUT'), ('" + makcb + "', 'CHECKIN')");
            Exec(cs, "INSERT INTO DS_HS_LOI (MA_LK, LOI, LOAI_HS, SO_LOI) VALUES ('" + makcb + "', N'lỗi', 'CHECKOUT', 1)");
            using (var form = new Sua_HS_HIS())
            using (var boxes = new Boxes("OK"))
            {
                form.Show();
                // Setting the code alone makes the form fill in the patient's name from dangky.
                Ctl<TextBox>(form, "txt_ma_kcb").Text = makcb;
                Assert.Equal("Bệnh Nhân Thử Ba", Ctl<TextBox>(form, "txt_hoten").Text);
                var noiDung = Ctl<ComboBox>(form, "cbo_noi_dung");
                var sql = Ctl<RichTextBox>(form, "richTextBox_sql");
                // Every fix the combo offers must build SQL that takes the record code as the
                // @makcb parameter.
                foreach (string fix in noiDung.Items.Cast<string>())
                {
                    noiDung.SelectedItem = fix;
                    Assert.Contains("@makcb", sql.Text);   // the typed values go in as parameters
                }

                noiDung.SelectedItem = "Cập nhật hình thức ra viện";
                Click(form, "btn_luu_Click");
                Assert.Equal("01", Scalar(his, "SELECT mahtr FROM raviennt WHERE makcb = '" + makcb + "'"));

                noiDung.SelectedItem = "Đơn thuốc thiếu ngày dùng thuốc";
                // The typed day count goes into songaydung, which then reads back as the int 5.
                Ctl<TextBox>(form, "txt_ma").Text = "5";
                Click(form, "btn_luu_Click");
                Assert.Equal(5, Scalar(his, "SELECT songaydung FROM donthuoc WHERE sophieu = '" + phieu + "'"));

                string maNhay = "O'" + makcb;   // a record code with a quote
                // The quote is doubled only inside this test's literal SQL. The form receives the
                // raw code.
                Exec(his, "INSERT INTO raviennt (makcb, mahtr) VALUES ('" + maNhay.Replace("'", "''") + "', '02')");
                Ctl<TextBox>(form, "txt_ma_kcb").Text = maNhay;
                noiDung.SelectedItem = "Cập nhật hình thức ra viện";
                Click(form, "btn_luu_Click");
                Assert.Equal("01", Scalar(his, "SELECT mahtr FROM raviennt WHERE makcb = '" + maNhay.Replace("'", "''") + "'"));
                // The three saves above each show one success box.
                Assert.Equal(3, boxes.Seen.Count(s => s.StartsWith("CẬP NHẬT THÀNH CÔNG")));

                Ctl<TextBox>(form, "txt_ma_lk_01").Text = makcb;
                // The item text, trailing space included, must match the combo entry exactly.
                Ctl<ComboBox>(form, "cbo_hinh_thuc").SelectedItem = "Xoá mọi thông tin liên quan đến hồ sơ KCB - Checkout ";
                Click(form, "btn_xoa_tt_hs_Click");
                Assert.Equal("CHECKIN", Scalar(cs, "SELECT LOAI_HS FROM XML_LIST WHERE MA_LK = '" + makcb + "'"));
                // Deleting the Checkout state leaves the CHECKIN row in XML_LIST and empties
                // DS_HS_LOI.
                Assert.Equal(0, (int)Scalar(cs, "SELECT COUNT(*) FROM DS_HS_LOI"));
                Assert.Contains(boxes.Seen, s => s.Contains("THỰC HIỆN CHỨC NĂNG THÀNH CÔNG"));
            }
        }

        private static void MakeCapNhatTables()
        {
            // The connection string must be read before the tables are created and the columns
            // added, and this order is what gives the card-check tests their tables.
            var capNhat = new CapNhat();
            capNhat.GetConnectionString();
            capNhat.tao_moi_table();
            capNhat.them_cot_du_lieu();
        }

        [Fact]
        public void DanhSachCheckinListsReloadsErrorsAndFiltersByCheckinDate()
        {
            string cs = StandIns.NewDatabase();
            MakeCapNhatTables();
            // ngay_checkin is stored as "dd/MM/yyyy HH:mm:ss" text. KCB0001 was checked in on
            // 10/03 with a wrong sex, and KCB0002 on 15/03.
            Exec(cs, "INSERT INTO DS_THE_BHYT_CHECKIN (MA_LK, ngay_tt, mathe, hoten, ngay_vv, ngay_rv, ketqua, ngay_checkin, sai_gioi) VALUES " +
                "('KCB0001', '202503101015', 'GD4797900000001', N'NGUYỄN VĂN THỬ', '202503100800', '202503101000', N'Thẻ còn giá trị sử dụng', '10/03/2025 10:20:00', N'Sai giới tính'), " +
                "('KCB0002', '202503151400', 'HT3797900000002', N'TRẦN THỊ MẪU', '202503110930', '202503151330', N'Thẻ còn giá trị sử dụng', '15/03/2025 14:05:00', N'')");
            // Gives KCB0002 the wrong-name error that the year view filters on at the end.
            Exec(cs, "UPDATE DS_THE_BHYT_CHECKIN SET sai_hoten = N'Sai họ tên' WHERE MA_LK = 'KCB0002'");
            using (var main = new global::ElveDor.ElveDor())
            using (var boxes = new Boxes("OK"))
            {
                var ds = OpenFromMenu<Danh_Sach_Checkin_The_BHYT>(main, "danhSáchCheckinThẻBHYTToolStripMenuItem_Click");
                var grid = Ctl<DataGridView>(ds, "dataGridView_Checkin");
                Func<string[]> shown = () => grid.Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow).Select(r => (string)r.Cells["MA_LK"].Value).ToArray();

                Ctl<DateTimePicker>(ds, "dateTimePicker_ngay_checkin").Value = new DateTime(2025, 3, 15);
                ds.nap_ds_checkin();
                // The list for 15/03 holds only KCB0002.
                Assert.Equal(new[] { "KCB0002" }, shown());

                Ctl<DateTimePicker>(ds, "dateTimePicker_xem_checkin").Value = new DateTime(2025, 3, 10);
                Ctl<ComboBox>(ds, "cbo_dang_xem_checkin").SelectedItem = "Xem theo ngày";
                Ctl<ComboBox>(ds, "cbo_ngay_theo").SelectedItem = "Ngày Checkin";
                Click(ds, "button_nap_loi_checkin_Click");
                // The day view, filtered on the check-in date 10/03, gives only KCB0001.
                Assert.Equal(new[] { "KCB0001" }, shown());

                Ctl<ComboBox>(ds, "cbo_dang_xem_checkin").SelectedItem = "Xem theo tháng";
                Ctl<ComboBox>(ds, "cbo_nam_xem").Text = "2025";
                Ctl<ComboBox>(ds, "cbo_thang_xem").Text = "03";
                Click(ds, "button_nap_loi_checkin_Click");
                // The month 03/2025 holds both records. They are sorted here because the grid's
                // order is not what is under test.
                Assert.Equal(new[] { "KCB0001", "KCB0002" }, shown().OrderBy(x => x));

                Ctl<ComboBox>(ds, "cbo_dang_xem_checkin").SelectedItem = "Xem theo năm";
                Ctl<ComboBox>(ds, "cbo_nam_xem").Text = "2025";
                Ctl<ComboBox>(ds, "cbo_dang_loi_checkin").SelectedItem = "Sai họ tên";
                Click(ds, "button_nap_loi_checkin_Click");
                // The year 2025 with the "Sai họ tên" error type leaves only KCB0002.
                Assert.Equal(new[] { "KCB0002" }, shown());
                Assert.Empty(boxes.Seen);
            }
        }

        [Fact]
        public void DemMayTheoNgayCountsResultsPerMachinePerDay()
        {
            string cs = StandIns.NewDatabase();
            // The table is named for March 2025, the month and year chosen on the form below.
            Exec(cs, "CREATE TABLE PTTT_Da_Lam_2025_03 (MA_LK nvarchar(50) NULL, ma_may nvarchar(50) NULL, Ngay_kq nvarchar(12) NULL)");
            // XQ.01 has two results on the 10th and one on the 11th, and SA.02 has one on the
            // 10th.
            Exec(cs, "INSERT INTO PTTT_Da_Lam_2025_03 (MA_LK, ma_may, Ngay_kq) VALUES ('KCB0001', 'XQ.01', '202503100900'), " +
                "('KCB0002', 'XQ.01', '202503101000'), ('KCB0003', 'XQ.01', '202503110800'), ('KCB0004', 'SA.02', '202503100930')");
            using (var main = new global::ElveDor.ElveDor())
            using (var boxes = new Boxes("OK"))
            {
                var dem = OpenFromMenu<DemMayTheoNgay>(main, "đếmMáyCLSToolStripMenuItem_Click");
                Ctl<ComboBox>(dem, "cboThang").SelectedItem = "03";
                Ctl<ComboBox>(dem, "cboNam").SelectedItem = "2025";
                // Loads the month first, then counts, in that order.
                Click(dem, "btnNap_Click");
                Click(dem, "btnDem_Click");
                var rows = Ctl<DataGridView>(dem, "dataGridView_May_CLS").Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow)
                    .ToDictionary(r => (string)r.Cells["ma_may"].Value);
                Assert.Equal(2, rows["XQ.01"].Cells["day10"].Value);
                Assert.Equal(1, rows["XQ.01"].Cells["day11"].Value);
                Assert.Equal(1, rows["SA.02"].Cells["day10"].Value);
                // A day with no results is left as an empty string, not 0.
                Assert.Equal("", rows["SA.02"].Cells["day11"].Value);
                Assert.Empty(boxes.Seen);
            }
        }

        /// <summary>The claim's XML1 where the checking loop leaves it for the card check (Temp_XML\MaHoSo.txt names it).</summary>
        private static void WriteXml1(string maLk)
        {
            // The path is relative to the current directory. MaHoSo.txt names the record whose
            // XML1 file is written next to it.
            Directory.CreateDirectory("Temp_XML");
            File.WriteAllText("Temp_XML\\MaHoSo.txt", maLk);
            File.WriteAllText("Temp_XML\\" + maLk + "_XML1.xml",
                "<?xml version=\"1.0\" encoding=\"utf-8\"?><GIAMDINHHS><TONG_HOP><MA_LK>" + maLk + "</MA_LK><HO_TEN>NGUYỄN VĂN THỬ</HO_TEN>" +
                "<SO_CCCD>079080000001</SO_CCCD><NGAY_SINH>198003150000</NGAY_SINH><GIOI_TINH>1</GIOI_TINH><MA_THE_BHYT>GD4797900000001</MA_THE_BHYT>" +
                "<MA_DKBD>79999</MA_DKBD><GT_THE_TU>20250101</GT_THE_TU><GT_THE_DEN>20991231</GT_THE_DEN><MA_DOITUONG_KCB>1.1</MA_DOITUONG_KCB>" +
                "<NGAY_VAO>202503100800</NGAY_VAO><NGAY_RA>202503101000</NGAY_RA><NGAY_TTOAN>202503101015</NGAY_TTOAN><MA_CSKCB>79999</MA_CSKCB>" +
                "<MA_KHOA>K01</MA_KHOA></TONG_HOP></GIAMDINHHS>");
        }

        /// <summary>The check's last steps: "Checkin ✅", the final write of KetQuaCheckIn.txt, then "done".</summary>
        private static bool Finished(List<string> progress)
        {
            // Progress lines come in from the worker task, so each read takes the same lock the
            // handler takes when it adds a line.
            lock (progress) return progress.Contains("Checkin ✅") && progress[progress.Count - 1] == "done";
        }

        private static Kiem_Tra_T_Tin_The_BH RunCheckout(List<string> progress)
        {
            // Built on the test thread. Only CHAY_KIEM_TRA runs on the thread pool, and Wait keeps
            // pumping messages meanwhile.
            var check = new Kiem_Tra_T_Tin_The_BH("CHECKOUT");
            check.BaoCaoTienDo += (dong, loai) => { lock (progress) progress.Add(dong); };
            Task run = Task.Run(() => check.CHAY_KIEM_TRA());
            // The task may end, or the 30 seconds run out, before the last steps are reported, so
            // callers then wait on Finished as well.
            Wait(() => run.IsCompleted, 30);
            return check;
        }

        [Fact]
        public void CardCheckInTheBackgroundStoresTheGatewaysCardHistory()
        {
            string cs = StandIns.NewDatabase();
            MakeCapNhatTables();
            // Turns on the card check that CHAY_KIEM_TRA runs.
            Exec(cs, "UPDATE CAUHINH SET cau_hinh = '2' WHERE ten_cau_hinh = 'Kiem_Tra_TT_The_BHYT'");
            // The account whose ID number the check stores with the result (CCCD_CB).
            Exec(cs, "INSERT INTO DM_TAI_KHOAN_BH (HO_TEN, SO_CCCD, MAT_KHAU, GHI_CHU, MA_KHOA) VALUES (N'Lê Thị Mẫu', '079190000009', '', '1', 'ALL')");
            WriteXml1("KCBTHE01");
            var progress = new List<string>();
            Kiem_Tra_T_Tin_The_BH check;
            using (var boxes = new Boxes("OK"))
            {
                check = RunCheckout(progress);
                Wait(() => Finished(progress), 30);
                Assert.Empty(boxes.Seen);
            }

            Assert.StartsWith("Thẻ còn giá trị sử dụng", (string)Scalar(cs, "SELECT ketqua FROM DS_THE_BHYT_CHECKIN WHERE MA_LK = 'KCBTHE01'"));
            Assert.StartsWith(DateTime.Now.ToString("dd/MM/yyyy"), (string)Scalar(cs, "SELECT ngay_checkin FROM DS_THE_BHYT_CHECKIN WHERE MA_LK = 'KCBTHE01'"));
            Assert.Equal("079190000009", Scalar(cs, "SELECT CCCD_CB FROM DS_THE_BHYT_CHECKIN WHERE MA_LK = 'KCBTHE01'"));
            var history = Ctl<DataGridView>(check, "dataGridView_lichsu_kcb");
            // The card history the gateway returned is shown in the check's grid, in order.
            Assert.Equal(new[] { "900001", "900002" }, history.Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow).Select(r => (string)r.Cells["maHoSo"].Value));
            // The daily check-in counter for today is 1 after one check.
            Assert.Equal(1, (int)Scalar(cs, "SELECT SoLuong FROM Log_Checkin_Theo_Ngay WHERE Ngay = '" + DateTime.Now.ToString("yyyyMMdd") + "'"));
            Assert.StartsWith("SoLoiCheckin:0", File.ReadAllText(Path.Combine(Application.StartupPath, "Temp_XML", "KetQuaCheckIn.txt")));
        }

        [Fact]
        public void CardCheckTriesTheTokenTenTimesThenReportsNoAnswer()
        {
            string cs = StandIns.NewDatabase();
            MakeCapNhatTables();
            Exec(cs, "UPDATE CAUHINH SET cau_hinh = '2' WHERE ten_cau_hinh = 'Kiem_Tra_TT_The_BHYT'");
            // A wrong gateway password, so no token is ever issued.
            Exec(cs, "UPDATE CAUHINH SET cau_hinh = 'SaiMatKhau' WHERE ten_cau_hinh = 'mat_khau_dang_nhap_cong'");
            Exec(cs, "INSERT INTO DM_TAI_KHOAN_BH (HO_TEN, SO_CCCD, MAT_KHAU, GHI_CHU, MA_KHOA) VALUES (N'Lê Thị Mẫu', '079190000009', '', '1', 'ALL')");
            WriteXml1("KCBTHE02");
            var progress = new List<string>();
            using (var boxes = new Boxes("OK"))
            {
                RunCheckout(progress);
                Wait(() => Finished(progress), 40);
                Assert.Empty(boxes.Seen);
            }

            // One "Response3" line is reported for each token attempt, ten in all, before the
            // check gives up.
            lock (progress) Assert.Equal(10, progress.Count(p => p == "Response3"));
            Assert.Contains("Không nhận được phản hồi từ cổng BH", File.ReadAllText(Path.Combine(Application.StartupPath, "Temp_XML", "KetQuaCheckIn.txt")));
            // With no answer from the gateway, no card result is stored.
            Assert.Equal(0, (int)Scalar(cs, "SELECT COUNT(*) FROM DS_THE_BHYT_CHECKIN"));
        }
    }
}
