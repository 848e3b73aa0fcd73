using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ObsaVio;
using Xunit;

namespace ElveDor.Tests
{
    public class StartTests
    {
        [Fact]
        public void MainFormBuildsWithItsTabsMenusAndResources()
        {
            // On the one UI thread of the test process: Mono posts every form's awaits to the thread of the first control.
            PipelineTests.OnUiThread(() =>
            {
                using (var form = new global::ElveDor.ElveDor())
                {
                    var tabs = (TabControl)form.Controls.Find("tabControl_130", true).Single();
                    Assert.Equal(new[] { "tabPage_thongbao", "tabPage_XML", "tabPage_trang_thai", "tabPage_thiet_lap" }.OrderBy(x => x),
                        tabs.TabPages.Cast<TabPage>().Select(t => t.Name).OrderBy(x => x));
                    var menu = (MenuStrip)form.Controls.Find("menuStrip1", true).Single();
                    Assert.Equal(4, menu.Items.Count);
                    Assert.NotNull(form.Icon);
                }
            });
        }

        /// <summary>
        /// The start as a user sees it, with auto-run on (the schema's default): timer2 loads the settings and starts the
        /// checking loop while the registration answer's box is still open; with no key the licence check at the loop's
        /// first licence tick stops it again.
        /// </summary>
        [Fact]
        public void StartRunsTheCheckingLoopUntilTheLicenceCheckStopsIt()
        {
            PipelineTests.OnUiThread(() =>
            {
                StandIns.NewDatabase();
                StandIns.UseStartupFolder();
                PipelineTests.Boxes.Clear();
                using (var form = new global::ElveDor.ElveDor())
                {
                    form.Show();
                    var timer1 = (Timer)PipelineTests.Field(form, "timer1");
                    bool startedUnderBox = false;
                    Assert.True(PipelineTests.Pump(() => startedUnderBox = startedUnderBox
                        || timer1.Enabled && Application.OpenForms.Cast<Form>().Any(f => f.Text == "THÔNG BÁO"), 30, "THÔNG BÁO"));
                    Assert.True(PipelineTests.Pump(() => !timer1.Enabled, 30));
                    Assert.Contains("THỜI HẠN BẢO TRÌ PHẦN MỀM ĐÃ HẾT", ((RichTextBox)PipelineTests.Field(form, "richTextBox_log_loi")).Text);
                    Assert.True(((Button)PipelineTests.Field(form, "btn_thuc_hien")).Visible);
                    Assert.Contains(PipelineTests.Boxes, b => b.StartsWith("Thông báo"));
                }
            });
        }

        [Fact]
        public void SavedConfigIsReadBackAsTheConnectionString()
        {
            var config = new LoadConfig.Load_Config();
            string dir = Path.Combine(Path.GetTempPath(), "elvedor_cfg_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string old = Environment.CurrentDirectory;
            try
            {
                Environment.CurrentDirectory = dir;
                File.WriteAllLines("config.sys", new[] {
                    config.Save_config("127.0.0.1,1433", "1"), config.Save_config("sa", "2"),
                    config.Save_config("mật khẩu", "3"), config.Save_config("GiamDinh4750", "4") });
                Assert.DoesNotContain("GiamDinh4750", File.ReadAllText("config.sys"));
                Assert.Equal("Data Source=127.0.0.1,1433;Initial Catalog=GiamDinh4750;User ID=sa;Password=mật khẩu;",
                    HamDungChung.GetConnectionString());
            }
            finally
            {
                Environment.CurrentDirectory = old;
            }
        }
    }
}
