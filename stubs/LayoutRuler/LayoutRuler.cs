// Stands in for the LayoutRuler control: a pixel ruler along the top (Horizontal) or left edge of a layout surface,
// counting from StartMargin pixels in, with a tick every 10 pixels and a number every 100.
using System.Drawing;
using System.Windows.Forms;

namespace Evmenia.DranoNo.Windows.WinForms
{
    public class LayoutRuler : UserControl
    {
        private bool horizontal = true;
        private int startMargin;

        public LayoutRuler()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
        }

        public bool Horizontal { get { return horizontal; } set { horizontal = value; Invalidate(); } }
        public int StartMargin { get { return startMargin; } set { startMargin = value; Invalidate(); } }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            int length = horizontal ? ClientSize.Width : ClientSize.Height;
            int depth = horizontal ? ClientSize.Height : ClientSize.Width;
            using (Font font = new Font(Font.FontFamily, 6.5f))
            {
                for (int p = 0; startMargin + p < length; p += 10)
                {
                    int at = startMargin + p;
                    int tick = p % 100 == 0 ? depth : p % 50 == 0 ? depth / 2 : depth / 4;
                    if (horizontal)
                    {
                        g.DrawLine(SystemPens.ControlDark, at, depth - tick, at, depth);
                    }
                    else
                    {
                        g.DrawLine(SystemPens.ControlDark, depth - tick, at, depth, at);
                    }
                    if (p % 100 == 0 && p > 0)
                    {
                        g.DrawString(p.ToString(), font, SystemBrushes.ControlText, horizontal ? at + 1 : 0, horizontal ? 0 : at + 1);
                    }
                }
            }
        }
    }
}
