/*
 * Each call builds a fresh dialog: a label filling the form and a right-to-left bar of buttons
 * chosen by ButtonResults. Setting DialogResult, either by a button or by the optional timer,
 * closes the modal form and becomes the return value. Both short overloads pass a timeout of 0, so
 * they never close on their own.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Dorvitec.Core
{
    /// <summary>
    /// A message box that can close itself: after timeoutMs (when above 0) it closes and returns
    /// the given result; a button closes it at once with that button's result.
    /// </summary>
    public static class MessageBoxEx
    {
        public static DialogResult Show(string text)
        {
            return Show(null, text, "", 0, MessageBoxButtons.OK, DialogResult.OK, MessageBoxIcon.None);
        }

        public static DialogResult Show(IWin32Window owner, string text, string caption)
        {
            return Show(owner, text, caption, 0, MessageBoxButtons.OK, DialogResult.OK, MessageBoxIcon.None);
        }

        public static DialogResult Show(IWin32Window owner, string text, string caption, int timeoutMs,
            MessageBoxButtons buttons, DialogResult timeoutResult, MessageBoxIcon icon)
        {
            using (var form = new Form { Text = caption, FormBorderStyle = FormBorderStyle.FixedDialog, MinimizeBox = false, MaximizeBox = false, ShowInTaskbar = false })
            {
                // CenterParent is used only when there is an owner to centre on.
                form.StartPosition = owner == null ? FormStartPosition.CenterScreen : FormStartPosition.CenterParent;
                form.ClientSize = new Size(360, 130);
                form.Controls.Add(new Label { Text = text, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter, Name = "text" });
                var bar = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
                form.Controls.Add(bar);
                // The bar flows right to left, so the arrays are listed last-first. { Cancel, OK }
                // reads "OK Cancel" on screen. The first entry also becomes the AcceptButton, for
                // example Cancel for OKCancel.
                foreach (var result in ButtonResults(buttons))
                {
                    // The caption is the enum name, such as "Yes" or "Retry".
                    var button = new Button { Text = result.ToString(), DialogResult = result };
                    bar.Controls.Add(button);
                    if (form.AcceptButton == null) form.AcceptButton = button;
                }
                if (timeoutMs > 0)
                {
                    var timer = new Timer { Interval = timeoutMs };
                    // Setting DialogResult on a modal form closes it. The timer stops first so the
                    // tick acts only once.
                    timer.Tick += (s, e) => { timer.Stop(); form.DialogResult = timeoutResult; };
                    // The timer starts on Shown, so the timeout counts from when the dialog
                    // appears.
                    form.Shown += (s, e) => timer.Start();
                    // The timer is disposed however the form closes, whether by a button or by the
                    // timeout.
                    form.FormClosed += (s, e) => timer.Dispose();
                }
                // ShowDialog does not dispose the form when it closes, so the using block does.
                return form.ShowDialog(owner);
            }
        }

        static DialogResult[] ButtonResults(MessageBoxButtons buttons)
        {
            switch (buttons)
            {
                case MessageBoxButtons.OKCancel: return new[] { DialogResult.Cancel, DialogResult.OK };
                case MessageBoxButtons.YesNo: return new[] { DialogResult.No, DialogResult.Yes };
                case MessageBoxButtons.YesNoCancel: return new[] { DialogResult.Cancel, DialogResult.No, DialogResult.Yes };
                case MessageBoxButtons.RetryCancel: return new[] { DialogResult.Cancel, DialogResult.Retry };
                case MessageBoxButtons.AbortRetryIgnore: return new[] { DialogResult.Ignore, DialogResult.Retry, DialogResult.Abort };
                // OK and any other value fall back to a single OK button.
                default: return new[] { DialogResult.OK };
            }
        }
    }
}
