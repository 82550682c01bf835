// Stands in for the RoundPanel control: a Panel with rounded corners (RoundRadius), added to the form's container.
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Evmenia.DranoNo.Windows.WinForms
{
    public class RoundPanel : Panel
    {
        private int roundRadius;

        public RoundPanel(IContainer container)
        {
            container.Add(this);
        }

        public int RoundRadius { get { return roundRadius; } set { roundRadius = value; UpdateRegion(); } }

        protected override void OnSizeChanged(System.EventArgs e)
        {
            base.OnSizeChanged(e);
            UpdateRegion();
        }

        private void UpdateRegion()
        {
            int d = 2 * roundRadius;
            if (d <= 0 || Width < d || Height < d)
            {
                Region = null;
                return;
            }
            using (GraphicsPath path = new GraphicsPath())
            {
                path.AddArc(0, 0, d, d, 180, 90);
                path.AddArc(Width - d, 0, d, d, 270, 90);
                path.AddArc(Width - d, Height - d, d, d, 0, 90);
                path.AddArc(0, Height - d, d, d, 90, 90);
                path.CloseFigure();
                Region = new Region(path);
            }
        }
    }
}
