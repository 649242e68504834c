/*
 * Shows a fixed-size dialog with a status label and a progress bar, and lets other threads update
 * it by posting work to the UI thread. Closing the window sets a flag that worker code can poll to
 * stop. Status, progress and close requests are queued without waiting, and their exceptions are
 * swallowed, while Error waits until the message box is dismissed.
 */
using System;
using System.Drawing;
using System.Security.Cryptography;
using System.Web.Script.Serialization;
using System.Windows.Forms;

namespace VrLauncher
{
    internal class Entry
    {
        public string P;
        public string H;
        public long S;
    }

    internal class LauncherForm : Form
    {
        public Label Status;
        public ProgressBar Bar;
        /// <summary>
        /// Volatile because the UI thread writes it while a worker thread reads it.
        /// </summary>
        public volatile bool Cancelled = false;

        public LauncherForm()
        {
            Text = "Valhalla Helper";
            ClientSize = new Size(480, 118);
            StartPosition = FormStartPosition.CenterScreen;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            Status = new Label();
            Status.SetBounds(16, 16, 448, 40);
            Status.Text = "Подготовка…";
            Bar = new ProgressBar();
            Bar.SetBounds(16, 64, 448, 22);
            // Progress scales its fraction by 1000 to match this maximum, giving steps of 0.1%.
            Bar.Maximum = 1000;
            Controls.Add(Status);
            Controls.Add(Bar);
            FormClosing += delegate(Object sender, FormClosingEventArgs e)
            {
                Cancelled = true;
            };
        }

        public void Say(string text)
        {
            // Skips the update once the form is disposed; the catch covers a form that closes
            // between this check and BeginInvoke.
            if (IsDisposed) return;
            try
            {
                BeginInvoke((MethodInvoker)delegate { Status.Text = text; });
            }
            catch { }
        }

        // Update the progress bar from any thread; fraction 0..1.
        public void Progress(double fraction)
        {
            if (IsDisposed) return;
            // Clamps out-of-range input, for example 0.375 gives 375, 1.2 gives 1000 and -0.5
            // gives 0.
            int value = (int)Math.Max(0, Math.Min(1000, fraction * 1000));
            try
            {
                BeginInvoke((MethodInvoker)delegate { Bar.Value = value; });
            }
            catch { }
        }

        public void CloseSafe()
        {
            try
            {
                BeginInvoke((MethodInvoker)delegate { Close(); });
            }
            catch { }
        }

        public void Error(string text)
        {
            try
            {
                // Invoke, unlike BeginInvoke, blocks the calling thread until the message box is
                // closed.
                Invoke((MethodInvoker)delegate
                {
                    MessageBox.Show(this, text, "Valhalla Helper",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                });
            }
            catch { }
        }
    }
}
