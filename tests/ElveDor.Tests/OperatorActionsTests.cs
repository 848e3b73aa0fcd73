/*
 * Drives the operator's buttons on the main form the way a user would. It borrows the single UI
 * thread, reflection helpers, Pump and Boxes from PipelineTests. Each test opens a shown form over
 * one XML_LIST row that is already marked checked. Handlers are queued with BeginInvoke and run
 * while Pump spins the message loop. Pump clicks OK on every message box and records its title and
 * text in Boxes. Effects are read back from XML_LIST, the form's controls, static command state
 * and the Log_loi.txt file.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ObsaVio;
using Xunit;
using static ElveDor.Tests.PipelineTests;

namespace ElveDor.Tests
{
    /// <summary>What the operator does on the main tab: Chạy lại, Dừng, the log buttons, the log chooser, picking from the log.</summary>
    public class OperatorActionsTests
    {
        /// <summary>
        /// The row gets an NGAY_KIEM_TRA value, so a requeue shows up as that column becoming NULL.
        /// </summary>
        static global::ElveDor.ElveDor NewForm(string cs, string maLkDaKiemTra)
        {
            using (var conn = new SqlConnection(cs))
            {
                conn.Open();
                var cmd = new SqlCommand("INSERT INTO XML_LIST (MA_LK, FILE_NAME, LOAI_HS, NGAY_KIEM_TRA) VALUES (@MA_LK, @MA_LK + '.xml', 'CHECKOUT', '2026-12-18 08:00')", conn);
                cmd.Parameters.AddWithValue("@MA_LK", maLkDaKiemTra);
                cmd.ExecuteNonQuery();
            }
            var form = new global::ElveDor.ElveDor();
            // Shows the form, which creates its handle, so BeginInvoke can queue work to it.
            form.Show();
            ((Timer)Field(form, "timer2")).Stop();
            return form;
        }

        static int Count(string cs, string maLk, string condition)
        {
            using (var conn = new SqlConnection(cs))
            {
                conn.Open();
                // condition is appended to the SQL as it stands, so it must be empty or start with
                // " AND".
                var cmd = new SqlCommand("SELECT COUNT(*) FROM XML_LIST WHERE MA_LK = @MA_LK" + condition, conn);
                cmd.Parameters.AddWithValue("@MA_LK", maLk);
                return (int)cmd.ExecuteScalar();
            }
        }

        static bool Requeued(string cs, string maLk)
        {
            // Exactly one row for the MA_LK must have its NGAY_KIEM_TRA cleared.
            return Count(cs, maLk, " AND NGAY_KIEM_TRA IS NULL") == 1;
        }

        /// <summary>Clicks as the user does: the click runs from the message loop, so its boxes are closed by Pump.</summary>
        static void Click(Form form, string handler)
        {
            // BeginInvoke returns at once. The handler runs later inside Pump's message loop,
            // where its message boxes can be recorded and closed. A direct call would block on the
            // first box.
            form.BeginInvoke((Action)(() => Call(form, handler, null, EventArgs.Empty)));
        }

        [Fact]
        public void ChayLaiRequeuesTheRecordInTheBoxAndSaysWhenTheBoxIsEmpty()
        {
            OnUiThread(() =>
            {
                string cs = StandIns.NewDatabase();
                using (var form = NewForm(cs, "LK_CL_01"))
                {
                    // Boxes is shared by every test on the UI thread, so it is emptied before each
                    // click it is checked against.
                    Boxes.Clear();
                    Click(form, "btn_chay_lai_Click");
                    // With an empty text box the click must show a box and requeue nothing.
                    Assert.True(Pump(() => Boxes.Count > 0, 10));
                    Assert.False(Requeued(cs, "LK_CL_01"));

                    ((TextBox)Field(form, "txt_xml_bo_loi")).Text = "LK_CL_01";
                    Click(form, "btn_chay_lai_Click");
                    // With the MA_LK in the box, the row must get its NGAY_KIEM_TRA cleared.
                    Assert.True(Pump(() => Requeued(cs, "LK_CL_01"), 15));
                }
            });
        }

        /// <summary>Holds Alt down for Control.ModifierKeys (Mono's X11 keyboard state; VK_MENU is 0x12).</summary>
        static void HoldAlt(bool down)
        {
            // Reaches Mono's internal X11 keyboard state by reflection. The next two lines get the
            // static Keyboard object and its key state table.
            Type x11 = typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUIX11");
            object keyboard = x11.GetField("Keyboard", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            var state = (byte[])keyboard.GetType().GetField("key_state_table", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(keyboard);
            // The high bit, 0x80, marks the key as down in a key state table. Zero releases it.
            state[0x12] = (byte)(down ? 0x80 : 0);
        }

        [Fact]
        public void AltClickOnBoQuaLoiDropsTheRecordOnceConfirmed()
        {
            OnUiThread(() =>
            {
                string cs = StandIns.NewDatabase();
                using (var form = NewForm(cs, "LK_BQ_01"))
                {
                    ((TextBox)Field(form, "txt_xml_bo_loi")).Text = "LK_BQ_01";
                    Boxes.Clear();
                    HoldAlt(true);
                    try
                    {
                        Click(form, "btn_gui_xml_loi_Click");
                        // On failure the message lists every box seen, to show which step was
                        // reached.
                        Assert.True(Pump(() => Boxes.Any(b => b.StartsWith("THÔNG BÁO")), 15), string.Join(" | ", Boxes));
                    }
                    finally { HoldAlt(false); }
                    // The first box is a warning, and Pump answering it with OK confirms the drop.
                    Assert.StartsWith("CẢNH BÁO", Boxes[0]);
                    // Confirming the drop leaves no XML_LIST row for the MA_LK.
                    Assert.Equal(0, Count(cs, "LK_BQ_01", ""));
                }
            });
        }

        [Fact]
        public void DungStopsTheCheckersSavesTheErrorLogAndRequeuesTheCurrentRecord()
        {
            OnUiThread(() =>
            {
                string cs = StandIns.NewDatabase();
                using (var form = NewForm(cs, "LK_DG_01"))
                {
                    // MA_LK, txt_ma_lk, the error log text and a running timer1 set the form up as
                    // if LK_DG_01 were being checked.
                    SetField(form, "MA_LK", "LK_DG_01");
                    ((TextBox)Field(form, "txt_ma_lk")).Text = "LK_DG_01";
                    ((RichTextBox)Field(form, "richTextBox_log_loi")).Text = "Hồ sơ: LK_LOI_99 - Tổng lỗi: 2";
                    ((Timer)Field(form, "timer1")).Start();
                    Click(form, "btn_dung_Click");
                    Assert.True(Pump(() => ((Label)Field(form, "lbl_status")).Text == "ĐANG DỪNG KIỂM TRA", 15));
                    Assert.False(((Timer)Field(form, "timer1")).Enabled);
                    Assert.True(((Button)Field(form, "btn_thuc_hien")).Visible);
                    // The stop is passed on through the static HamDungChung.LenhDieuKhien state,
                    // which the checkers share.
                    Assert.Equal("STOP", HamDungChung.LenhDieuKhien.Lenh_XML3);
                    Assert.True(Pump(() => Requeued(cs, "LK_DG_01"), 15));
                    // Log_loi.txt is a relative path, so it lives in the current folder. It must
                    // hold the error log text written before the stop.
                    Assert.Contains("LK_LOI_99", File.ReadAllText("Log_loi.txt"));
                }
            });
        }

        [Fact]
        public void LogChooserShowsEachLogAndTheClearButtonsEmptyThem()
        {
            OnUiThread(() =>
            {
                using (var form = NewForm(StandIns.NewDatabase(), "LK_LG_01"))
                {
                    var logOk = (RichTextBox)Field(form, "richTextBox_log_OK");
                    var chooser = (ComboBox)Field(form, "cbo_chon_hien_thi");
                    // Adds one send success and one send error to the form's progress.
                    form.CapNhatTienDo_XML("LK_GUI_OK đã gửi", "GUI_XML_OK");
                    form.CapNhatTienDo_XML("LK_GUI_LOI gửi lỗi", "GUI_XML_LOI");
                    // LOG_OK is written directly, so the checking log differs from both send logs.
                    SetField(form, "LOG_OK", "LK_KT_OK không lỗi");
                    // Index 1 shows the send errors and index 2 shows LOG_OK, all in the same
                    // richTextBox_log_OK.
                    chooser.SelectedIndex = 1;
                    Assert.Contains("LK_GUI_LOI", logOk.Text);
                    chooser.SelectedIndex = 2;
                    Assert.Equal("LK_KT_OK không lỗi", logOk.Text);
                    chooser.SelectedIndex = 0;
                    Assert.Contains("LK_GUI_OK", logOk.Text);
                    // Index 0 shows only the send successes.
                    Assert.DoesNotContain("LK_GUI_LOI", logOk.Text);

                    Call(form, "button_xoa_ok_Click", null, EventArgs.Empty);
                    Assert.Equal("", logOk.Text);
                    // Clearing empties the LOG_OK field as well as the box, so choosing index 2
                    // again would show nothing.
                    Assert.Equal("", Field(form, "LOG_OK"));

                    var logLoi = (RichTextBox)Field(form, "richTextBox_log_loi");
                    logLoi.Text = "Hồ sơ: LK_LOI_98 - Tổng lỗi: 1";
                    // The file is written first, so the test can show that the clear button
                    // empties Log_loi.txt too.
                    File.WriteAllText("Log_loi.txt", logLoi.Text);
                    Call(form, "button_xoa_loi_Click", null, EventArgs.Empty);
                    Assert.Equal("", logLoi.Text);
                    Assert.DoesNotContain("LK_LOI_98", File.ReadAllText("Log_loi.txt"));
                }
            });
        }

        [Fact]
        public void RightClickOnAFileNameInTheErrorLogPicksItForTheButtons()
        {
            OnUiThread(() =>
            {
                using (var form = NewForm(StandIns.NewDatabase(), "LK_PK_01"))
                {
                    var log = (RichTextBox)Field(form, "richTextBox_log_loi");
                    log.Text = "Không đọc được file KCB0009.xml";
                    // The file name is selected in the log, as a user would before right-clicking.
                    log.Select(log.Text.IndexOf("KCB0009.xml"), "KCB0009.xml".Length);
                    // The handler is called directly with the log as sender and a right-button
                    // MouseEventArgs.
                    Call(form, "richTextBox_log_loi_MouseUp", log, new MouseEventArgs(MouseButtons.Right, 1, 0, 0, 0));
                    Assert.Equal("KCB0009.xml", ((TextBox)Field(form, "txt_xml_bo_loi")).Text);
                    // Picking a file name also turns on btn_chay_lai.
                    Assert.True(((Button)Field(form, "btn_chay_lai")).Enabled);
                }
            });
        }
    }
}
