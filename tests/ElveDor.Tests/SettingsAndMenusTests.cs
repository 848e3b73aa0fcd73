using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using ObsaVio;
using Xunit;
using static ElveDor.Tests.MainFormAccess;

namespace ElveDor.Tests
{
    /// <summary>The settings tab, the XML viewer tab and the main form's menus, each through its own handler.</summary>
    public class SettingsAndMenusTests
    {
        // ---------- the settings tab ----------

        [Fact]
        public void SaveConfigWritesConfigSysTheSettingsRowsAndTheFolders()
        {
            string cs = StandIns.NewDatabase();
            string db = new SqlConnectionStringBuilder(cs).InitialCatalog;
            File.Delete("config.sys");
            string his = "XML_HIS\\CHECKOUT\\";   // the schema's folder settings: relative, two levels
            using (var form = NewForm(cs))
            {
                Text(form, "cbo_server_130", StandIns.Server); Text(form, "txt_username_130", "sa");
                Text(form, "txt_password_130", "sa"); Text(form, "cbo_data_130", db);
                Text(form, "cbo_server_his", StandIns.Server); Text(form, "cbo_data_his", "HIS");
                Text(form, "txt_path_checkout_his", his);
                Text(form, "txt_path_checkin_his", "XML_HIS\\CHECKIN\\");
                Text(form, "txt_path_checkin_vas", "XML_VAS\\CHECKIN\\");
                Text(form, "txt_path_checkout_vas", "XML_VAS\\CHECKOUT\\");
                var seen = Answering(() => Call(form, "btn_save_config_Click", null, EventArgs.Empty));
                Assert.Contains(seen, s => s.Contains("Cập nhật thành công"));
            }
            Assert.Equal(cs, HamDungChung.GetConnectionString());
            Assert.Equal("HIS", Setting(cs, "DATA_HIS"));
            Assert.Equal(his, Setting(cs, "THU_MUC_CHECKOUT_HIS"));
            foreach (string folder in new[] { "XML_VAS/CHECKIN", "XML_VAS/CHECKOUT", "XML_HIS/CHECKIN/LOI", "XML_HIS/CHECKOUT/CHUA KIEM TRA" })
                Assert.True(Directory.Exists(folder), folder);
        }

        [Fact]
        public void ConnectButtonsLogInAndListTheServersDatabases()
        {
            string cs = StandIns.NewDatabase();
            using (var form = NewForm(cs))
            {
                foreach (string side in new[] { "130", "his" })
                {
                    Text(form, "cbo_server_" + side, StandIns.Server); Text(form, "txt_username_" + side, "sa"); Text(form, "txt_password_" + side, "sa");
                }
                var seen = Answering(() =>
                {
                    Call(form, "btn_ket_noi_130_Click", null, EventArgs.Empty);
                    Call(form, "btn_ket_noi_Click", null, EventArgs.Empty);
                });
                Assert.Equal(2, seen.Count(s => s.Contains("KẾT NỐI THÀNH CÔNG")));
                Assert.Contains(new SqlConnectionStringBuilder(cs).InitialCatalog, Names(Field<ComboBox>(form, "cbo_data_130")));
                Assert.Contains("HIS", Names(Field<ComboBox>(form, "cbo_data_his")));
            }
        }

        [Fact]
        public void ServerPickersOfferThisMachine()
        {
            using (var form = new global::ElveDor.ElveDor())
            {
                Call(form, "label4_Click", null, EventArgs.Empty);
                Call(form, "label17_Click", null, EventArgs.Empty);
                Assert.Contains(Environment.MachineName, Field<ComboBox>(form, "cbo_server_130").Items.Cast<object>().Select(x => x.ToString()));
                Assert.Contains(Environment.MachineName, Field<ComboBox>(form, "cbo_server_his").Items.Cast<object>().Select(x => x.ToString()));
            }
        }

        [Fact]
        public void SettingsGridShowsAGroupSavesAnEditAndDevShowsHiddenRows()
        {
            string cs = StandIns.NewDatabase();
            string group = "Hệ thống";
            Execute(cs, "UPDATE CAUHINH SET HIDE = '1' WHERE ten_cau_hinh = 'USERNAME_HIS'");
            using (var form = NewForm(cs))
            {
                var grid = Field<DataGridView>(form, "dataGridView_thiet_lap");
                Text(form, "cbo_loai_thiet_lap", group);
                Call(form, "cbo_loai_thiet_lap_SelectedIndexChanged", null, EventArgs.Empty);
                var table = Field<DataTable>(form, "TL_Table");
                Assert.Same(table, grid.DataSource);
                int shown = table.Rows.Count;
                Assert.True(shown > 0);
                string name = table.Rows[0]["ten_cau_hinh"].ToString();
                table.Rows[0]["cau_hinh"] = "giá trị mới";
                Call(form, "btn_luu_thiet_lap_Click", null, EventArgs.Empty);
                Assert.Equal("giá trị mới", Setting(cs, name));

                Text(form, "txt_dev_pass", "dev");
                Call(form, "cbo_loai_thiet_lap_SelectedIndexChanged", null, EventArgs.Empty);
                Assert.Equal(shown + 1, ((DataTable)grid.DataSource).Rows.Count);
            }
        }

        [Fact]
        public void CertificateListSaysWhenTheMachineHasNone()
        {
            using (var form = new global::ElveDor.ElveDor())
            {
                var seen = Answering(() => Call(form, "button1_Click", null, EventArgs.Empty));
                Assert.Single(seen);
                Assert.True(seen[0].Contains("Không tìm thấy chữ ký số") || seen[0].Contains("Tìm thấy chứng thư số"), seen[0]);
            }
        }

        [Fact]
        public void PublishedVersionIsWhatTheUpdateCheckReads()
        {
            using (var form = new global::ElveDor.ElveDor())
            {
                string name = form.Name;
                string ver = "9.8.7." + DateTime.Now.ToString("HHmmss");
                bool ok = false;
                var seen = Answering(() => ok = Wait(Call<System.Threading.Tasks.Task<bool>>(form, "UpdateVersionOnServer", name, ver)));
                Assert.True(ok, string.Join("|", seen));

                Text(form, "lbl_ver", ver);   // the running version is the published one: nothing to download
                Answering(() => Call(form, "Check_update"));
                Assert.Equal(ver, Field<string>(form, "new_ver"));
            }
        }

        [Fact]
        public void UpdateCheckWithNothingPublishedDoesNothing()
        {
            using (var form = new global::ElveDor.ElveDor())
            {
                form.Name = "ChuaCoPhienBan" + Guid.NewGuid().ToString("N").Substring(0, 6);
                var context = new CatchingContext();   // where an async void method's exception goes
                var old = SynchronizationContext.Current;
                SynchronizationContext.SetSynchronizationContext(context);
                List<string> seen;
                try { seen = Answering(() => { Call(form, "Check_update"); Pump(500); }); }
                finally { SynchronizationContext.SetSynchronizationContext(old); }
                Assert.Null(context.Error);
                Assert.Empty(seen);
                Assert.Equal("", Field<string>(form, "new_ver"));
            }
        }

        [Fact]
        public void OnlineKeyIsRefusedAndTheLicenceStaysExpired()
        {
            string cs = StandIns.NewDatabase();
            using (var form = NewForm(cs))
            {
                Execute(cs, KeyRows);
                Text(form, "txt_username_gdbh", "79999_BV");
                var seen = Answering(() => { Call(form, "get_key_online"); Pump(3000); });
                Assert.Equal("", Setting(cs, "ma_mo_khoa_phan_mem"));
                Assert.Equal("", Field<TextBox>(form, "txt_key_unlock").Text);

                seen = Answering(() => Call(form, "Check_key"));
                Assert.Contains(seen, s => s.Contains("Thời hạn bảo trì phần mềm đã hết"));
                Assert.False(Field<MenuStrip>(form, "menuStrip1").Visible);
                Assert.Equal(0, Field<int>(form, "so_ngay_key"));
            }
        }

        [Fact]
        public void UnlockKeyBoxStoresWhatIsTyped()
        {
            string cs = StandIns.NewDatabase();
            Execute(cs, KeyRows);
            using (var form = NewForm(cs))
            {
                Text(form, "txt_key_unlock", "MO-KHOA-'1'");
                Assert.Equal("MO-KHOA-'1'", Setting(cs, "ma_mo_khoa_phan_mem"));
            }
        }

        // ---------- the XML viewer tab ----------

        [Fact]
        public void OpenedClaimFileFillsTheGridAndTheTablePicker()
        {
            string cs = StandIns.NewDatabase();
            string file = Path.Combine(StandIns.TestFolder, "Data", "HoSo_GIAMDINHHS.xml");
            using (var form = NewForm(cs))
            {
                Answering(() => Call(form, "button_view_xml_Click", null, EventArgs.Empty), f => OpenFile(f, file));
                Pump(500);
                Assert.Contains("GIAMDINHHS", Field<RichTextBox>(form, "richTextBox_xml_full").Text);
                var grid = Field<DataGridView>(form, "dataGridView_XML");
                Assert.Contains("MA_LK", grid.Columns.Cast<DataGridViewColumn>().Select(c => c.Name));
                Assert.Equal("LK_XEM_01", grid.Rows[0].Cells["MA_LK"].Value);
                var items = Field<ComboBox>(form, "Cbo_XML").Items.Cast<object>().Select(x => x.ToString()).ToList();
                Assert.Contains("XML 02", items);
            }
        }

        [Fact]
        public void NapXmlShowsTheFirstQueuedRecord()
        {
            string cs = StandIns.NewDatabase();
            Execute(cs, "INSERT INTO XML_LIST (MA_LK, FILE_NAME, LOAI_HS, noidungfile) VALUES ('LK1', 'a.xml', 'CHECKOUT', N'<GIAMDINHHS>nội dung</GIAMDINHHS>')");
            using (var form = NewForm(cs))
            {
                Call(form, "btn_nap_xml_Click", null, EventArgs.Empty);
                Assert.Equal("<GIAMDINHHS>nội dung</GIAMDINHHS>", Field<RichTextBox>(form, "richTextBox_xml_full").Text);
            }
        }

        [Fact]
        public void TablePickerListsAndShowsTheSplitTablesOfTheCurrentRecord()
        {
            string cs = StandIns.NewDatabase();
            StandIns.UseStartupFolder();   // the picker looks in the program's folder
            SplitRecord("LK_CHON_01");
            using (var form = NewForm(cs))
            {
                var picker = Field<ComboBox>(form, "Cbo_XML");
                Call(form, "Cbo_XML_MouseClick", null, null);
                Assert.Equal(new[] { "XML1", "XML2" }, picker.Items.Cast<object>().Select(x => x.ToString()));

                picker.SelectedIndex = 1;   // XML2: one row per drug
                var grid = Field<DataGridView>(form, "dataGridView_XML");
                Assert.Equal("THUOC_A", ((DataTable)grid.DataSource).Rows[0]["MA_THUOC"]);
                Assert.Contains("CHITIEU_CHITIET_THUOC", Field<RichTextBox>(form, "richTextBox_XML").Text);

                picker.Items.Clear(); picker.Items.Add("XML 01");   // the spelling the "Mở file" button lists
                picker.SelectedIndex = 0;
                Assert.Equal("LK_CHON_01", ((DataTable)grid.DataSource).Rows[0]["MA_LK"]);
            }
        }

        // ---------- menus ----------

        [Fact]
        public void TaoLaiXmlBuildsTheFullFileFromTheSplitTables()
        {
            string cs = StandIns.NewDatabase();
            SplitRecord("LK_TAO_LAI");
            string outDir = Path.Combine(Environment.CurrentDirectory, "CHECKOUT_HIS") + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(outDir);
            using (var form = NewForm(cs))
            {
                Text(form, "txt_path_checkout_his", outDir);
                var seen = Answering(() => Call(form, "tạoLạiXMLToolStripMenuItem_Click", null, EventArgs.Empty));
                Assert.Empty(seen);
            }
            string full = Directory.GetFiles(outDir, "XML_Full_LK_TAO_LAI_*.xml").Single();
            var doc = XDocument.Load(full);
            Assert.Equal("79999", doc.Descendants("MACSKCB").Single().Value);
            var tables = doc.Descendants("FILEHOSO").ToDictionary(f => f.Element("LOAIHOSO").Value,
                f => Encoding.UTF8.GetString(Convert.FromBase64String(f.Element("NOIDUNGFILE").Value)));
            Assert.Equal(new[] { "XML1", "XML2" }, tables.Keys.OrderBy(k => k));
            Assert.Contains("THUOC_A", tables["XML2"]);
            Assert.NotNull(doc.Descendants("CHUKYDONVI").SingleOrDefault());
        }

        [Fact]
        public void ToolMenusDownloadTheirPrograms()
        {
            string dir = Path.Combine(Path.GetTempPath(), "elvedor_tools_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            using (var form = new global::ElveDor.ElveDor())
            {
                SetField(form, "Folder_Path", dir);
                Call(form, "toolXemGiờToolStripMenuItem_Click", null, EventArgs.Empty);
                Call(form, "sửaFileXMLToolStripMenuItem_Click", null, EventArgs.Empty);
                for (int i = 0; i < 50 && !(Done(dir, "Xem_gio.exe") && Done(dir, "Doc_XML_4750.exe")); i++) Pump(100);
            }
            Assert.True(Done(dir, "Xem_gio.exe"));
            Assert.True(Done(dir, "Doc_XML_4750.exe"));
        }

        [Fact]
        public void ConnectivityTestReachesTheInsuranceSite()
        {
            using (var form = new global::ElveDor.ElveDor())
            {
                var seen = Answering(() => Call(form, "label25_Click", null, EventArgs.Empty));
                Assert.Single(seen);
                Assert.Contains("Kết nối thành công", seen[0]);
            }
        }

        [Fact]
        public void ErrorLogMenuNamesTheFolderWhenNoExplorerCanOpenIt()
        {
            string dir = Path.Combine(Path.GetTempPath(), "elvedor_err_" + Guid.NewGuid().ToString("N"));
            using (var form = new global::ElveDor.ElveDor())
            {
                SetField(form, "Folder_Path", dir);
                var seen = Answering(() => Call(form, "xemChiTiếtLỗiToolStripMenuItem_Click", null, EventArgs.Empty));
                Assert.Single(seen);
                Assert.Contains(dir + "\\ERROR", seen[0]);
            }
        }

        // Not run here: exit ends the process (Environment.Exit); the factory reset and the Alt-click of the version
        // need the Alt key held (both tried by hand in the running program).

        // ---------- helpers ----------

        class CatchingContext : SynchronizationContext
        {
            public Exception Error;
            public override void Post(SendOrPostCallback d, object state)
            {
                try { d(state); } catch (Exception ex) { Error = ex; }
            }
        }

        /// <summary>The two key rows as an installation has them (empty); the schema leaves them out.</summary>
        const string KeyRows = "INSERT INTO CAUHINH (nhom_tl, ten_cau_hinh, cau_hinh, Hide) VALUES (N'Hệ thống', 'ma_khoa_phan_mem', '', '1'), (N'Hệ thống', 'ma_mo_khoa_phan_mem', '', '1')";

        static global::ElveDor.ElveDor NewForm(string cs)
        {
            var form = new global::ElveDor.ElveDor();
            SetField(form, "connectionString_130", cs);
            return form;
        }

        /// <summary>A claim record split as the checking loop leaves it: Temp_XML\MaHoSo.txt, &lt;MA&gt;_XMLn.xml, CHUKYDONVI.txt.</summary>
        static void SplitRecord(string maLk)
        {
            if (Directory.Exists("Temp_XML")) Directory.Delete("Temp_XML", true);
            Directory.CreateDirectory("Temp_XML");
            File.WriteAllText(Path.Combine("Temp_XML", "MaHoSo.txt"), maLk);
            File.WriteAllText(Path.Combine("Temp_XML", maLk + "_XML1.xml"),
                "<TONG_HOP><MA_LK>" + maLk + "</MA_LK><MA_CSKCB>79999</MA_CSKCB><HO_TEN>NGUYỄN VĂN THỬ</HO_TEN></TONG_HOP>");
            File.WriteAllText(Path.Combine("Temp_XML", maLk + "_XML2.xml"),
                "<CHITIEU_CHITIET_THUOC><DSACH_CHI_TIET_THUOC><CHI_TIET_THUOC><MA_LK>" + maLk + "</MA_LK><MA_THUOC>THUOC_A</MA_THUOC></CHI_TIET_THUOC>" +
                "<CHI_TIET_THUOC><MA_LK>" + maLk + "</MA_LK><MA_THUOC>THUOC_B</MA_THUOC></CHI_TIET_THUOC></DSACH_CHI_TIET_THUOC></CHITIEU_CHITIET_THUOC>");
            File.WriteAllText(Path.Combine("Temp_XML", "XML_CHECKIN.xml"), "<CHI_TIEU_TRANG_THAI_KCB/>");
            File.WriteAllText(Path.Combine("Temp_XML", "CHUKYDONVI.txt"), "<CHUKYDONVI>chữ ký</CHUKYDONVI>");
        }

        static bool Done(string dir, string name)
        {
            var f = new FileInfo(Path.Combine(dir, name));
            return f.Exists && f.Length > 0;
        }

        /// <summary>Runs the action while answering each modal box it opens (OK, or the given answer); returns each box's text.</summary>
        static List<string> Answering(Action action, Func<Form, bool> answer = null)
        {
            var seen = new List<string>();
            var answered = new HashSet<Form>();
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal && !answered.Contains(f)).ToList())
                {
                    answered.Add(f);
                    string text = f.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(f) as string;
                    seen.Add(f.Text + ": " + text);
                    if (answer != null && answer(f)) continue;
                    var ok = All(f).OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == "OK");
                    if (ok != null) ok.PerformClick(); else f.Close();
                }
            };
            timer.Start();
            try { action(); Pump(200); }
            finally { timer.Stop(); timer.Dispose(); }
            return seen;
        }

        /// <summary>Answers Mono's open-file box with a file: its name box gets the path, then "Open".</summary>
        static bool OpenFile(Form f, string file)
        {
            var name = All(f).OfType<ComboBox>().FirstOrDefault(c => c.DropDownStyle == ComboBoxStyle.DropDown && c.GetType() == typeof(ComboBox));
            var open = All(f).OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == "Open");
            if (name == null || open == null) return false;
            name.Text = file;
            open.PerformClick();
            return true;
        }

        static IEnumerable<Control> All(Control c)
        {
            foreach (Control child in c.Controls)
            {
                yield return child;
                foreach (Control x in All(child)) yield return x;
            }
        }

        static void Pump(int ms)
        {
            var end = DateTime.Now.AddMilliseconds(ms);
            while (DateTime.Now < end) { Application.DoEvents(); Thread.Sleep(10); }
        }

        static T Wait<T>(System.Threading.Tasks.Task<T> task)
        {
            for (int i = 0; i < 1000 && !task.IsCompleted; i++) Pump(10);
            return task.Result;
        }

        static IEnumerable<string> Names(ComboBox box)
        {
            return ((DataTable)box.DataSource).Rows.Cast<DataRow>().Select(r => r["name"].ToString());
        }

        static string Setting(string cs, string name)
        {
            using (var conn = new SqlConnection(cs))
            using (var cmd = new SqlCommand("SELECT cau_hinh FROM CAUHINH WHERE ten_cau_hinh = @n", conn))
            {
                cmd.Parameters.AddWithValue("@n", name);
                conn.Open();
                return (cmd.ExecuteScalar() ?? "").ToString();
            }
        }
    }
}
