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
    }
}
