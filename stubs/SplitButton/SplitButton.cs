// Stands in for the SplitButton control (SplitButtonDemo.SplitButton): a Button with a drop-down arrow at its right.
// A click on the arrow opens the button's ContextMenuStrip below it; any other click raises ButtonClick.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SplitButtonDemo
{
    public class SplitButton : Button
    {
        private const int ArrowWidth = 18;
        private string normalImage;
        private string hoverImage;
        private string clickedImage;
        private string focusedImage;
        private string disabledImage;
        private bool onArrow;

        public SplitButton()
        {
            ImageList = new ImageList { ColorDepth = ColorDepth.Depth32Bit, ImageSize = new Size(12, 12) };
        }

        public event EventHandler ButtonClick;

        // Each key names the arrow shown in one state of the button; the arrow is drawn here under that key.
        public string NormalImage { get { return normalImage; } set { normalImage = Arrow(value, SystemColors.ControlText); } }
        public string HoverImage { get { return hoverImage; } set { hoverImage = Arrow(value, SystemColors.HotTrack); } }
        public string ClickedImage { get { return clickedImage; } set { clickedImage = Arrow(value, SystemColors.ControlText); } }
        public string FocusedImage { get { return focusedImage; } set { focusedImage = Arrow(value, SystemColors.ControlText); } }
        public string DisabledImage { get { return disabledImage; } set { disabledImage = Arrow(value, SystemColors.GrayText); } }

        private string Arrow(string key, Color color)
        {
            if (!string.IsNullOrEmpty(key) && !ImageList.Images.ContainsKey(key))
            {
                Bitmap arrow = new Bitmap(12, 12);
                using (Graphics g = Graphics.FromImage(arrow))
                using (Brush brush = new SolidBrush(color))
                {
                    g.FillPolygon(brush, new[] { new Point(2, 4), new Point(10, 4), new Point(6, 9) });
                }
                ImageList.Images.Add(key, arrow);
            }
            return key;
        }

        private void ShowImage(string key)
        {
            if (!string.IsNullOrEmpty(key) && ImageList.Images.ContainsKey(key))
            {
                ImageKey = key;
            }
        }

        private void ShowRest()
        {
            ShowImage(!Enabled ? disabledImage : Focused ? focusedImage ?? normalImage : normalImage);
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            ShowImage(hoverImage);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            ShowRest();
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            ShowRest();
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            ShowRest();
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            ShowRest();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            onArrow = e.Button == MouseButtons.Left && e.X >= Width - ArrowWidth;
            ShowImage(clickedImage);
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            ShowImage(hoverImage);
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            if (onArrow && ContextMenuStrip != null)
            {
                ContextMenuStrip.Show(this, new Point(0, Height));
            }
            else
            {
                ButtonClick?.Invoke(this, e);
            }
            onArrow = false;
        }
    }
}
