using System.Windows.Forms;
using Xunit;
using static ElveDor.Tests.PipelineTests;

namespace ElveDor.Tests
{
    public class RegistrationTests
    {
        [Fact]
        public void RefusedRegistrationShowsTheAnswerAndLeavesTheKeyAndExpiryDate()
        {
            OnUiThread(() =>
            {
                StandIns.NewDatabase();
                using (var form = new global::ElveDor.ElveDor())
                {
                    form.Show();
                    ((Timer)Field(form, "timer2")).Stop();
                    var key = (TextBox)Field(form, "txt_key");
                    var hetHan = (Label)Field(form, "lbl_ngay_het_han");
                    var tenCskcb = (Label)Field(form, "label_ten_cskcb");
                    key.Text = "KHOA_CU";
                    Boxes.Clear();
                    Call(form, "load_setting");
                    Assert.True(Pump(() => tenCskcb.Text.Contains("79999 chưa đăng ký") && Boxes.Count > 0, 30), tenCskcb.Text);
                    Assert.Contains(Boxes, b => b.StartsWith("THÔNG BÁO"));
                    Assert.Equal("KHOA_CU", key.Text);
                    Assert.Equal("01/01/2020", hetHan.Text);
                }
            });
        }

        /// <summary>
        /// The gate in the checking loop: a claim of a facility that is not registered stops the check, says so and
        /// closes the program (its FormClosed ends the process), also when the fetch goes on under the box that
        /// "Dừng" opens ("Chạy lại hồ sơ: ...").
        /// </summary>
        [Fact]
        public void ClaimOfAnUnregisteredFacilityClosesTheProgramUnderAnOpenBox()
        {
            OnUiThread(() =>
            {
                string cs = StandIns.NewDatabase();
                MainFormAccess.Execute(cs, "INSERT INTO XML_LIST (MA_LK, NOIDUNGFILE, FILE_NAME, LOAI_HS) VALUES ('LK_DK_01', '"
                    + HoSo("XML1", TongHop("LK_DK_01", "J02", "202612100800", "202612101000")) + "', 'LK_DK_01.xml', 'CHECKOUT')");
                StandIns.UseStartupFolder();
                using (var form = new global::ElveDor.ElveDor())
                {
                    form.Show();
                    ((Timer)Field(form, "timer2")).Stop();
                    bool closing = false;
                    form.FormClosing += (s, e) => { closing = true; e.Cancel = true; };   // else the program's FormClosed ends the test run
                    SetField(form, "sl_file_sql", 1);
                    Boxes.Clear();
                    Call(form, "Lay_du_lieu_XML");
                    var dung = new Timer { Interval = 10 };
                    dung.Tick += (s, e) => { dung.Stop(); AutoClosingMessageBox.Show("Chạy lại hồ sơ: LK_DK_01", "Sai số ngày điều trị", 2000); };
                    dung.Start();
                    Assert.True(Pump(() => closing, 30), string.Join(" | ", Boxes));
                    Assert.Contains(Boxes, b => b.Contains("Lỗi CSKCB [79999] chưa đăng ký"));
                }
            });
        }
    }
}
