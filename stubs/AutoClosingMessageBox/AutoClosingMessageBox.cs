// Stand-in for the AutoClosingMessageBox library (not served by the package registry):
// a message box that closes by itself after the timeout, with only the Show overloads the program calls.
namespace System.Windows.Forms
{
    public class AutoClosingMessageBox
    {
        public static DialogResult Show(string text, string caption, int timeout)
        {
            return Show(text, caption, timeout, MessageBoxButtons.OK, DialogResult.None);
        }

        public static DialogResult Show(string text, string caption, int timeout, MessageBoxButtons buttons, DialogResult defaultResult)
        {
            DialogResult result = defaultResult;
            using (Form owner = new Form { ShowInTaskbar = false, StartPosition = FormStartPosition.CenterScreen, Size = new Drawing.Size(1, 1), Opacity = 0 })
            using (Timer timer = new Timer { Interval = timeout })
            {
                bool timedOut = false;
                timer.Tick += (s, e) => { timer.Stop(); timedOut = true; owner.Close(); };
                owner.Shown += (s, e) =>
                {
                    timer.Start();
                    result = MessageBox.Show(owner, text, caption, buttons);
                    if (timedOut) result = defaultResult;
                    timer.Stop();
                    owner.Close();
                };
                owner.ShowDialog();
            }
            return result;
        }
    }
}
