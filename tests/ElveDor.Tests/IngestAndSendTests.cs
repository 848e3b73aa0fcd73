/*
 * Checks that claim files dropped into the hospital folders get stored, queued and moved on, and
 * that queued records are sent and resent. Each test gets a fresh database from
 * StandIns.NewDatabase. Folders points the four folder settings at folders under the working
 * folder. Files are copied in with Drop, or queued rows are inserted directly with Queue. Worker
 * code runs either through the form's private members, reached by reflection through
 * MainFormAccess, or directly on a pool thread through Run. WaitFor then pumps this thread's
 * messages until the effect shows in SQL, on disk or on a form control.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using ObsaVio;
using Xunit;
using static ElveDor.Tests.MainFormAccess;

namespace ElveDor.Tests
{
    /// <summary>
    /// Claim files from the hospital system's folders into XML_LIST/LOG_GUI_XML (LUU_FILE_XML → File_XML_To_DATABASE),
    /// sending them to the gateway stand-in (Gui_HS_Web_Service), and the send-status tab's resend.
    /// </summary>
    public class IngestAndSendTests
    {
        // ---------- ingest ----------

        [Fact]
        public void FilesInTheHisFoldersAreStoredQueuedAndMovedOn()
        {
            // Each test makes its own database, so rows left by one test cannot satisfy another's
            // assertions.
            string cs = StandIns.NewDatabase();
            // Folders also writes each folder into its CAUHINH setting, so the code under test
            // reads these same paths.
            var dirs = Folders(cs);
            Drop("checkout_ok.xml", dirs["THU_MUC_CHECKOUT_HIS"]);
            Drop("checkin.xml", dirs["THU_MUC_CHECKIN_HIS"]);
            using (var form = NewForm(cs))
            {
                // The flag is checked on the very next line, so this call has to return while the
                // ingest is still running.
                Call(form, "LUU_FILE_XML");
                Assert.True(Field<bool>(form, "isLuuFileXmlRunning"));   // held while dem_file runs
                Assert.True(WaitFor(() => !Field<bool>(form, "isLuuFileXmlRunning"), 30000));
                // The check box text is set from the worker through the form's handle. It only
                // changes once WaitFor pumps messages, which is why it is awaited separately from
                // the flag.
                Assert.True(WaitFor(() => Field<CheckBox>(form, "chk_HoanThanhLuu").Text == "done", 5000));
                // Two files were dropped, one into each HIS folder, so two files were saved.
                Assert.Equal(2, Field<int>(form, "SL_HS_Da_Luu"));   // the files saved, not the runs
            }
            Assert.Equal("CHECKOUT|checkout_ok.xml|202503101015", Scalar(cs, "SELECT LOAI_HS + '|' + FILE_NAME + '|' + NGAY_TT FROM XML_LIST WHERE MA_LK = 'KCB0001' AND LOAI_HS = 'CHECKOUT'"));
            Assert.Contains("<GIAMDINHHS>", Scalar(cs, "SELECT NOIDUNGFILE FROM XML_LIST WHERE FILE_NAME = 'checkout_ok.xml'"));
            Assert.Equal("checkin.xml", Scalar(cs, "SELECT FILE_NAME FROM XML_LIST WHERE MA_LK = 'KCB0001' AND LOAI_HS = 'CHECKIN'"));
            // Both files belong to KCB0001. Each one leaves a LOG_GUI_XML row with no transaction
            // code yet, which gives the count of 2.
            Assert.Equal("2", Scalar(cs, "SELECT COUNT(*) FROM LOG_GUI_XML WHERE MA_LK = 'KCB0001' AND (MA_GIAO_DICH IS NULL OR MA_GIAO_DICH = '')"));
            // Folders ends each path with a separator, so the plain concatenation on the next line
            // forms a valid file path.
            Assert.Empty(Directory.GetFiles(dirs["THU_MUC_CHECKOUT_HIS"], "*.xml"));
            Assert.True(File.Exists(dirs["THU_MUC_CHECKOUT_VAS"] + "checkout_ok.xml"));
            // The check-in file is not moved to the VAS folder like the checkout. The test expects
            // it in the CHUA KIEM TRA subfolder of its own HIS folder.
            Assert.True(File.Exists(Path.Combine(dirs["THU_MUC_CHECKIN_HIS"], "CHUA KIEM TRA", "checkin.xml")));
        }

        [Fact]
        public void CheckoutWithoutASuccessfulCheckinAsksHis60ForTheCheckinAgain()
        {
            string cs = StandIns.NewDatabase();
            var dirs = Folders(cs);
            // SetSetting only UPDATEs existing rows and would do nothing for a missing one. This
            // setting has to be INSERTed instead.
            Execute(cs, "INSERT INTO CAUHINH (nhom_tl, ten_cau_hinh, cau_hinh, vitri, Hide, loai_tl) VALUES (N'XML 01', 'Kiem_Tra_XML_Checkin', '1', '003', '0', 'PhamMem')");
            SetSetting(cs, "Gui_HS_qua_WEB_SERVICE", "1");   // a successful check-in is then the gateway's maKetQua 200
            // Rows in the HIS table xml130chocheckin for this MA_LK count how many times the HIS
            // was asked for the check-in.
            string his = StandIns.ConnectionString("HIS"), count = "SELECT COUNT(*) FROM xml130chocheckin WHERE makcb = 'KCB0001'";
            // The count is read first so the assertions compare against whatever the HIS database
            // already holds, rather than against zero.
            int before = int.Parse(Scalar(his, count));

            // One ingest instance serves both runs, so the only thing that differs between them is
            // the XML_LIST row added in between.
            var ingest = new File_XML_To_DATABASE();
            Drop("checkout_ok.xml", dirs["THU_MUC_CHECKOUT_HIS"]);
            Run(ingest.dem_file);
            // The first run finds no accepted check-in for KCB0001, so it adds exactly one
            // request.
            Assert.Equal(before + 1, int.Parse(Scalar(his, count)));

            // once the gateway has taken the check-in (maKetQua 200) the HIS is not asked again
            Execute(cs, "INSERT INTO XML_LIST (MA_LK, FILE_NAME, LOAI_HS, maKetQua) VALUES ('KCB0001', 'checkin.xml', 'CHECKIN', '200')");
            // Drop overwrites, so the same checkout file can be dropped again after the first run
            // moved it away.
            Drop("checkout_ok.xml", dirs["THU_MUC_CHECKOUT_HIS"]);
            Run(ingest.dem_file);
            Assert.Equal(before + 1, int.Parse(Scalar(his, count)));
            // Ingesting the same file twice still leaves a single XML_LIST row for it.
            Assert.Equal("1", Scalar(cs, "SELECT COUNT(*) FROM XML_LIST WHERE FILE_NAME = 'checkout_ok.xml'"));
        }

        [Fact]
        public void UnreadableCheckinFileGoesToLoiAndTheNextFileIsStillStored()
        {
            string cs = StandIns.NewDatabase();
            var dirs = Folders(cs);
            // The file has no TRANG_THAI_KCB element, and its name sorts before checkin.xml.
            File.WriteAllText(dirs["THU_MUC_CHECKIN_HIS"] + "a_hong.xml",
                "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<CHI_TIEU_TRANG_THAI_KCB><DSACH_TRANG_THAI_KCB /></CHI_TIEU_TRANG_THAI_KCB>\n<!-- không có TRANG_THAI_KCB -->");
            Drop("checkin.xml", dirs["THU_MUC_CHECKIN_HIS"]);
            Run(new File_XML_To_DATABASE().dem_file);
            // The unreadable file ends up in the LOI subfolder that Folders created.
            Assert.True(File.Exists(Path.Combine(dirs["THU_MUC_CHECKIN_HIS"], "LOI", "a_hong.xml")));
            // No XML file is left at the top of the folder, so checkin.xml was handled after the
            // failure too.
            Assert.Empty(Directory.GetFiles(dirs["THU_MUC_CHECKIN_HIS"], "*.xml"));
            Assert.Equal("checkin.xml", Scalar(cs, "SELECT FILE_NAME FROM XML_LIST WHERE LOAI_HS = 'CHECKIN'"));
        }

        [Fact]
        public void ShortCheckinFileIsStored()
        {
            string cs = StandIns.NewDatabase();
            var dirs = Folders(cs);
            // A check-in reduced to one TRANG_THAI_KCB with only MA_LK, with no XML declaration
            // and no other fields.
            File.WriteAllText(dirs["THU_MUC_CHECKIN_HIS"] + "ngan.xml", "<DS><TRANG_THAI_KCB><MA_LK>KCB0009</MA_LK></TRANG_THAI_KCB></DS>");
            Run(new File_XML_To_DATABASE().dem_file);
            Assert.Equal("ngan.xml", Scalar(cs, "SELECT FILE_NAME FROM XML_LIST WHERE MA_LK = 'KCB0009' AND LOAI_HS = 'CHECKIN'"));
            Assert.True(File.Exists(Path.Combine(dirs["THU_MUC_CHECKIN_HIS"], "CHUA KIEM TRA", "ngan.xml")));
        }

        // ---------- send ----------

        [Fact]
        public void AutoSendGetsATransactionCodeForEachQueuedRecord()
        {
            // The records are queued by a real ingest run here rather than by Queue, so the send
            // works on rows exactly as ingest writes them.
            string cs = StandIns.NewDatabase();
            var dirs = Folders(cs);
            Drop("checkout_ok.xml", dirs["THU_MUC_CHECKOUT_HIS"]);
            Drop("checkin.xml", dirs["THU_MUC_CHECKIN_HIS"]);
            Run(new File_XML_To_DATABASE().dem_file);
            // Sending through the web service is switched on only after the ingest has finished.
            SetSetting(cs, "Gui_HS_qua_WEB_SERVICE", "1");
            using (var form = NewForm(cs))
            {
                // Mode "Auto" with an empty file name. The test expects this to send every queued
                // record.
                form.GUI_HS_WEB_SERVICE("Auto", "");
                Assert.True(WaitFor(() => !Field<bool>(form, "Gui_WEB_Service_isRunning"), 60000));
            }
            foreach (string file in new[] { "checkout_ok.xml", "checkin.xml" })
            {
                // The file names come from the fixed array above, so the concatenated SQL only
                // ever holds these two names.
                Assert.Equal("200", Scalar(cs, "SELECT maKetQua FROM XML_LIST WHERE FILE_NAME = '" + file + "'"));
                string code = Scalar(cs, "SELECT maGiaoDich FROM XML_LIST WHERE FILE_NAME = '" + file + "'");
                Assert.NotEqual("", code);
                // The transaction code stored in XML_LIST must also appear in the queue row in
                // LOG_GUI_XML.
                Assert.Equal(code, Scalar(cs, "SELECT MA_GIAO_DICH FROM LOG_GUI_XML WHERE FILE_NAME = '" + file + "'"));
                // NGAY_GUI has 12 characters, the same length as the NGAY_TT value Queue writes.
                Assert.Equal(12, Scalar(cs, "SELECT NGAY_GUI FROM LOG_GUI_XML WHERE FILE_NAME = '" + file + "'").Length);
            }
        }

        [Fact]
        public void SettingZeroSendsNothing()
        {
            string cs = StandIns.NewDatabase();
            // Queue resets the sender's shared list, so nothing left by an earlier test is still
            // marked in flight.
            Queue(cs, "checkout_ok.xml", "KCB0001");
            SetSetting(cs, "Gui_HS_qua_WEB_SERVICE", "0");
            // The sender runs directly on a pool thread here, with no form involved.
            Run(new Gui_HS_Web_Service("Auto", "").ThucHien);
            // WaitFor returns false when no code appears within 3 seconds. ISNULL turns an unsent
            // row's NULL into "", so "no code" reads as "".
            Assert.False(WaitFor(() => Scalar(cs, "SELECT ISNULL(maGiaoDich, '') FROM XML_LIST WHERE FILE_NAME = 'checkout_ok.xml'") != "", 3000));
        }

        [Fact]
        public void ResendFromTheStatusTabSendsTheChosenRecordOrAll()
        {
            string cs = StandIns.NewDatabase();
            Queue(cs, "checkout_ok.xml", "KCB0001");
            // Same sample content, but a different MA_LK and file name, so the two records can be
            // told apart by FILE_NAME.
            Queue(cs, "checkout_ok.xml", "KCB0003", "checkout_ok_2.xml");
            SetSetting(cs, "Gui_HS_qua_WEB_SERVICE", "1");
            // The first send gives both records a code. The resend is judged by whether that code
            // changes.
            Run(new Gui_HS_Web_Service("Auto", "").ThucHien);
            Func<string, string> code = file => Scalar(cs, "SELECT maGiaoDich FROM XML_LIST WHERE FILE_NAME = '" + file + "'");
            string first = code("checkout_ok.xml"), other = code("checkout_ok_2.xml");
            Assert.NotEqual("", first);
            Assert.NotEqual("", other);
            using (var form = NewForm(cs))
            {
                // Setting the combo's Text picks the category the list is loaded for, just as
                // typing it would.
                Text(form, "cbo_phan_loai_hs", "Hồ sơ đã gửi");
                Call(form, "btn_nap_ds_hs_Click", null, EventArgs.Empty);
                var grid = Field<DataGridView>(form, "dataGridView_ds_hs_gui_loi");
                // Finds the checkout_ok.xml row by its FILE_NAME cell. First throws if the grid
                // has no such row.
                int row = grid.Rows.Cast<DataGridViewRow>().First(r => "checkout_ok.xml".Equals(r.Cells["FILE_NAME"].Value)).Index;
                // A click on the row's cell, as Mono's grid raises it (it raises no row-header click).
                typeof(DataGridView).GetMethod("OnCellMouseClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(grid,
                    new object[] { new DataGridViewCellMouseEventArgs(0, row, 0, 0, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0)) });
                // Clicking the row copies its file name into txt_ten_hs_dm, which the action
                // button then works on.
                Assert.Equal("checkout_ok.xml", Field<TextBox>(form, "txt_ten_hs_dm").Text);
                Text(form, "cbo_hinh_thuc_xu_ly", "Gửi lại");
                Call(form, "btn_thuc_hien_xu_tri_hs_Click", null, EventArgs.Empty);
                // A new code alone is not enough: the sender must also be idle before the other
                // record is compared.
                Assert.True(WaitFor(() => code("checkout_ok.xml") != first && !Field<bool>(form, "Gui_WEB_Service_isRunning"), 30000));
                Assert.Equal(other, code("checkout_ok_2.xml"));   // only the chosen record
                string second = code("checkout_ok.xml");
                // The queue row in LOG_GUI_XML follows the new code too.
                Assert.Equal(second, Scalar(cs, "SELECT MA_GIAO_DICH FROM LOG_GUI_XML WHERE FILE_NAME = 'checkout_ok.xml'"));

                Field<CheckBox>(form, "chk_auto").Checked = true;   // every listed record, after a box that says how many
                // Call blocks inside the modal count box. That box's message loop still dispatches
                // this thread's WinForms timer ticks, so the timer can close it.
                var closer = new System.Windows.Forms.Timer { Interval = 100 };
                closer.Tick += (s, e) => CloseBoxes();
                closer.Start();
                Call(form, "btn_thuc_hien_xu_tri_hs_Click", null, EventArgs.Empty);
                // The timer is stopped as soon as Call returns, so it cannot close boxes that
                // later steps expect to see.
                closer.Stop();
                // With chk_auto set, both records must get codes different from the ones they had
                // before this step.
                Assert.True(WaitFor(() => code("checkout_ok.xml") != second && code("checkout_ok_2.xml") != other, 30000));
                Assert.True(WaitFor(() => !Field<bool>(form, "Gui_WEB_Service_isRunning"), 30000));
            }
        }

        [Fact]
        public void ManualSendOfAnUnsentRecordMarksItsQueueRowSent()
        {
            string cs = StandIns.NewDatabase();
            Queue(cs, "checkout_ok.xml", "KCB0001");
            SetSetting(cs, "Gui_HS_qua_WEB_SERVICE", "1");
            using (var form = NewForm(cs))
            {
                Text(form, "txt_xml_bo_loi", "KCB0001");   // "Bỏ qua lỗi" sends by MA_LK
                // The handler runs on the test thread, and the send it starts is awaited through
                // the shared running flag.
                Call(form, "btn_gui_xml_loi_Click", null, EventArgs.Empty);
                Assert.True(WaitFor(() => !Field<bool>(form, "Gui_WEB_Service_isRunning"), 30000));
            }
            string code = Scalar(cs, "SELECT maGiaoDich FROM XML_LIST WHERE FILE_NAME = 'checkout_ok.xml'");
            // The send gives the record a non-empty code in XML_LIST.
            Assert.NotEqual("", code);
            // The same code must appear in the record's LOG_GUI_XML row.
            Assert.Equal(code, Scalar(cs, "SELECT MA_GIAO_DICH FROM LOG_GUI_XML WHERE FILE_NAME = 'checkout_ok.xml'"));
        }

        // ---------- refusals ----------

        [Fact]
        public void WrongGatewayPasswordIsRecordedAsASendError()
        {
            string cs = StandIns.NewDatabase();
            Queue(cs, "checkout_ok.xml", "KCB0001");
            SetSetting(cs, "Gui_HS_qua_WEB_SERVICE", "1");
            SetSetting(cs, "mat_khau_dang_nhap_cong", "SaiMatKhau");
            // The sender is given "5" and the file name, and runs to completion on a pool thread.
            Run(new Gui_HS_Web_Service("5", "checkout_ok.xml").ThucHien);
            // The refusal text is stored with the record in LOI_GUI_XML.
            Assert.Contains("Unauthorized", Scalar(cs, "SELECT LOI_GUI_XML FROM XML_LIST WHERE FILE_NAME = 'checkout_ok.xml'"));
            // A refused send must leave no transaction code.
            Assert.Equal("", Scalar(cs, "SELECT ISNULL(maGiaoDich, '') FROM XML_LIST WHERE FILE_NAME = 'checkout_ok.xml'"));
        }

        [Fact]
        public void MalformedClaimIsRefusedWith501AndHisExportsItAgain()
        {
            string cs = StandIns.NewDatabase();
            string his = StandIns.ConnectionString("HIS");
            // ngayxuatxml is set first in the HIS database, so the test can see it being cleared.
            Execute(his, "UPDATE thanhtoanrv SET ngayxuatxml = '2025-03-15T14:05:00' WHERE makcb = 'KCB0002'");
            Queue(cs, "checkout_malformed.xml", "KCB0002");
            SetSetting(cs, "Gui_HS_qua_WEB_SERVICE", "1");
            Run(new Gui_HS_Web_Service("5", "checkout_malformed.xml").ThucHien);
            // A refused malformed claim is taken out of XML_LIST altogether.
            Assert.Equal("0", Scalar(cs, "SELECT COUNT(*) FROM XML_LIST WHERE FILE_NAME = 'checkout_malformed.xml'"));
            // CONVERT style 120 gives the time as text when the column is set. ISNULL turns NULL
            // into "", and "" is what the test expects after the HIS is asked to export again.
            Assert.Equal("", Scalar(his, "SELECT ISNULL(CONVERT(nvarchar(30), ngayxuatxml, 120), '') FROM thanhtoanrv WHERE makcb = 'KCB0002'"));
        }

        // ---------- helpers ----------

        /// <summary>The four HIS/VAS folder settings as absolute folders in the working folder, made as the settings tab makes them.</summary>
        static Dictionary<string, string> Folders(string cs)
        {
            // Maps each setting name to its folder path, which always ends with a separator.
            var dirs = new Dictionary<string, string>();
            foreach (string key in new[] { "THU_MUC_CHECKIN_HIS", "THU_MUC_CHECKIN_VAS", "THU_MUC_CHECKOUT_HIS", "THU_MUC_CHECKOUT_VAS" })
            {
                // The trailing separator lets callers append a file name with plain string
                // concatenation.
                string dir = Path.Combine(Environment.CurrentDirectory, key) + Path.DirectorySeparatorChar;
                Directory.CreateDirectory(dir);
                SetSetting(cs, key, dir);
                dirs[key] = dir;
            }
            // Only the two HIS folders get the LOI, CHUA KIEM TRA and NGAY_TT_TRONG subfolders.
            // The VAS folders get none.
            foreach (string sub in new[] { "LOI", "CHUA KIEM TRA", "NGAY_TT_TRONG" })
            {
                Directory.CreateDirectory(Path.Combine(dirs["THU_MUC_CHECKIN_HIS"], sub));
                Directory.CreateDirectory(Path.Combine(dirs["THU_MUC_CHECKOUT_HIS"], sub));
            }
            return dirs;
        }

        static void Drop(string dataFile, string folder)
        {
            // Copies a sample from the Data folder next to the tests. Overwrite is on, so a file
            // can be dropped again.
            File.Copy(Path.Combine(StandIns.TestFolder, "Data", dataFile), Path.Combine(folder, dataFile), true);
        }

        /// <summary>A record queued as the ingest leaves it (XML_LIST + LOG_GUI_XML).</summary>
        static void Queue(string cs, string dataFile, string maLk, string fileName = null)
        {
            // Both INSERTs run as one command on one connection, so the XML_LIST row and its
            // LOG_GUI_XML row are written together.
            using (var conn = new SqlConnection(cs))
            using (var cmd = new SqlCommand("INSERT INTO XML_LIST (MA_LK, NOIDUNGFILE, FILE_NAME, LOAI_HS, NGAY_TT) VALUES (@m, @n, @f, 'CHECKOUT', '202503101015'); " +
                "INSERT INTO LOG_GUI_XML (MA_LK, LOAI_HS, FILE_NAME, NGAY_LUU) VALUES (@m, 'CHECKOUT', @f, @l)", conn))
            {
                cmd.Parameters.AddWithValue("@m", maLk);
                cmd.Parameters.AddWithValue("@n", File.ReadAllText(Path.Combine(StandIns.TestFolder, "Data", dataFile)));
                // Without fileName the stored name is the sample's own name. Passing one lets two
                // records share one sample.
                cmd.Parameters.AddWithValue("@f", fileName ?? dataFile);
                // NGAY_LUU is 14 digits, from the year down to the second.
                cmd.Parameters.AddWithValue("@l", DateTime.Now.ToString("yyyyMMddHHmmss"));
                conn.Open();
                cmd.ExecuteNonQuery();
            }
            Gui_HS_Web_Service.NhanLenh("XoaDanhSach");   // the sender's list of files in flight is shared by every instance
            Gui_HS_Web_Service.NhanLenh("START");
        }

        /// <summary>Runs worker code off the test thread (as the form does, through Task.Run), with a time limit.</summary>
        static void Run(Action action)
        {
            // Wait returns false on timeout, which fails the assertion. An exception in the action
            // reaches the test wrapped in an AggregateException from Wait.
            Assert.True(Task.Run(action).Wait(60000), "timed out");
        }

        static global::ElveDor.ElveDor NewForm(string cs)
        {
            // The form is created on the test thread, so that thread is the one WaitFor must pump.
            var form = new global::ElveDor.ElveDor();
            // The form's database is set through its field, with no settings file read.
            SetField(form, "connectionString_130", cs);
            IntPtr handle = form.Handle;   // progress from worker threads is marshalled to this thread
            // Every new form starts with the sender's shared list reset and the START command
            // sent.
            Gui_HS_Web_Service.NhanLenh("XoaDanhSach");
            Gui_HS_Web_Service.NhanLenh("START");
            return form;
        }

        /// <summary>Pumps this thread's messages until the condition holds, closing any modal box that opens meanwhile.</summary>
        static bool WaitFor(Func<bool> done, int ms)
        {
            // Based on wall-clock time. The condition is checked again once the deadline has
            // passed.
            var end = DateTime.Now.AddMilliseconds(ms);
            while (DateTime.Now < end)
            {
                // A modal box opened by the code under test would otherwise block progress. It is
                // closed before each check.
                CloseBoxes();
                if (done()) return true;
                // DoEvents dispatches updates that workers marshalled to this thread. Without it,
                // form fields and controls would never change.
                Application.DoEvents();
                Thread.Sleep(20);
            }
            // A final check, so a condition that became true during the last sleep still counts.
            return done();
        }

        static void CloseBoxes()
        {
            // ToList takes a snapshot first, because closing a form removes it from
            // Application.OpenForms during the loop.
            foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList()) f.Close();
        }

        static void SetSetting(string cs, string name, string value)
        {
            // Only an UPDATE. A setting with no CAUHINH row is left missing and nothing reports
            // it.
            using (var conn = new SqlConnection(cs))
            using (var cmd = new SqlCommand("UPDATE CAUHINH SET cau_hinh = @v WHERE ten_cau_hinh = @n", conn))
            {
                cmd.Parameters.AddWithValue("@v", value);
                cmd.Parameters.AddWithValue("@n", name);
                conn.Open();
                cmd.ExecuteNonQuery();
            }
        }
    }
}
