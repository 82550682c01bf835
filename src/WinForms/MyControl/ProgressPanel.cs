/*
 * Builds a white, single-bordered panel with a status label docked at the top and a progress bar
 * docked at the bottom, and exposes the bar's maximum and value and the label's text as plain
 * pass-through properties.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Evmenia.DranoNo.Windows.WinForms.MyControl
{
    /// <summary>
    /// A boxed progress bar with a status line, shown over a form by Utility.ShowProgressBar.
    /// </summary>
    public class ProgressPanel : Panel
    {
        private Label labStatus;
        private ProgressBar progressBar;

        public ProgressPanel()
        {
            labStatus = new Label();
            labStatus.Dock = DockStyle.Top;
            labStatus.Height = 24;
            labStatus.TextAlign = ContentAlignment.MiddleLeft;
            progressBar = new ProgressBar();
            progressBar.Dock = DockStyle.Bottom;
            progressBar.Height = 20;
            this.Controls.Add(progressBar);
            this.Controls.Add(labStatus);
            this.BorderStyle = BorderStyle.FixedSingle;
            this.BackColor = Color.White;
            this.Padding = new Padding(10);
            // The 74-pixel height holds 10 px of padding above and below, the 24 px label and the
            // 20 px bar, which leaves a small gap between label and bar inside the border.
            this.Size = new Size(360, 74);
        }

        public int Max
        {
            get { return progressBar.Maximum; }
            set { progressBar.Maximum = value; }
        }

        public int Progress
        {
            get { return progressBar.Value; }
            // ProgressBar.Value throws ArgumentOutOfRangeException outside Minimum..Maximum, so
            // callers set Max before pushing a Progress beyond the old maximum.
            set { progressBar.Value = value; }
        }

        public string StatusText
        {
            get { return labStatus.Text; }
            set { labStatus.Text = value; }
        }
    }
}
