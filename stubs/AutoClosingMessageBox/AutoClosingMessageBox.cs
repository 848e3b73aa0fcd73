// Stand-in for the AutoClosingMessageBox library (not served by the package registry):
// a message box that closes by itself after the timeout, with only the Show overloads the program calls.
using System.Drawing;

namespace System.Windows.Forms
{
    public class AutoClosingMessageBox
    {
        public static DialogResult Show(string text, string caption, int timeout)
        {
            return Show(text, caption, timeout, MessageBoxButtons.OK, DialogResult.None);
        }

        /// <summary>Shows the box until a button is pressed or timeout milliseconds pass; then it answers defaultResult.</summary>
        public static DialogResult Show(string text, string caption, int timeout, MessageBoxButtons buttons, DialogResult defaultResult)
        {
            using (Form box = new Form { Text = caption, StartPosition = FormStartPosition.CenterScreen, FormBorderStyle = FormBorderStyle.FixedDialog,
                MinimizeBox = false, MaximizeBox = false, ShowInTaskbar = false, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink })
            using (Timer timer = new Timer { Interval = Math.Max(timeout, 1) })
            {
                FlowLayoutPanel panel = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true, Padding = new Padding(12) };
                panel.Controls.Add(new Label { Text = text, AutoSize = true, MaximumSize = new Size(700, 0) });
                FlowLayoutPanel buttonPanel = new FlowLayoutPanel { AutoSize = true };
                DialogResult[] results = buttons == MessageBoxButtons.OKCancel ? new[] { DialogResult.OK, DialogResult.Cancel }
                    : buttons == MessageBoxButtons.YesNo ? new[] { DialogResult.Yes, DialogResult.No }
                    : buttons == MessageBoxButtons.YesNoCancel ? new[] { DialogResult.Yes, DialogResult.No, DialogResult.Cancel }
                    : new[] { DialogResult.OK };
                foreach (DialogResult result in results)
                    buttonPanel.Controls.Add(new Button { Text = result.ToString(), DialogResult = result });
                panel.Controls.Add(buttonPanel);
                box.Controls.Add(panel);
                bool timedOut = false;
                // Not Close(): Mono ignores it while another modal box covers this one; this ends the box at its timeout anyway.
                timer.Tick += (s, e) => { timer.Stop(); timedOut = true; box.DialogResult = DialogResult.Cancel; box.Hide(); };
                box.Shown += (s, e) => timer.Start();
                DialogResult answer = box.ShowDialog();
                return timedOut ? defaultResult : answer;
            }
        }
    }
}
