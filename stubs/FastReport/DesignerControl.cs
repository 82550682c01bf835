// Stands in for FastReport's report designer: shows a template's page with its bands and objects. An object is
// moved by dragging it and its text is changed by a double click; the changes go into the loaded template, which
// Report.Save writes back.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

namespace FastReport.Design
{
    public class DesignerControl : ScrollableControl
    {
        private const float Zoom = 4f;
        private const int Gap = 20;
        private readonly Report report;
        private readonly List<Placed> objects = new List<Placed>();
        private readonly List<Placed> bands = new List<Placed>();
        private Placed selected;
        private PointF grab;

        /// <summary>
        /// Takes its report through the constructor in this stub, while FastReport's
        /// DesignerControl is created empty and given a report through its Report property.
        /// </summary>
        public DesignerControl(Report report)
        {
            this.report = report;
            DoubleBuffered = true;
            AutoScroll = true;
            BackColor = Color.Gray;
            Arrange();
        }

        public bool Modified { get; set; }

        private XmlElement Page
        {
            get { return report.PageElement; }
        }

        /// <summary>Stacks the bands as they print: a Data band's Header, the band, its nested bands, its Footer.</summary>
        private void Arrange()
        {
            objects.Clear();
            bands.Clear();
            float y = Report.Mm(Page, "Margin", 10);
            foreach (XmlElement band in Report.Children(Page, true))
            {
                y = Arrange(band, y);
            }
            AutoScrollMinSize = new Size((int)(Report.Mm(Page, "Width", 210) * Zoom) + 2 * Gap, (int)(Math.Max(Report.Mm(Page, "Height", 297), y) * Zoom) + 2 * Gap);
        }

        private float Arrange(XmlElement band, float y)
        {
            XmlElement header = Report.Band(band, "Header");
            if (header != null)
            {
                y = Arrange(header, y);
            }
            float margin = Report.Mm(Page, "Margin", 10);
            float height = Report.Mm(band, "Height", 0);
            bands.Add(new Placed(band, y, new RectangleF(margin, y, Report.Mm(Page, "Width", 210) - 2 * margin, height)));
            foreach (XmlElement element in Report.Children(band, false))
            {
                objects.Add(new Placed(element, y, new RectangleF(margin + Report.Mm(element, "Left", 0), y + Report.Mm(element, "Top", 0), Report.Mm(element, "Width", 0), Report.Mm(element, "Height", height))));
            }
            y += height;
            foreach (XmlElement child in Report.Children(band, true).Where(e => e.GetAttribute("Type") != "Header"))
            {
                y = Arrange(child, y);
            }
            return y;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            g.TranslateTransform(AutoScrollPosition.X + Gap, AutoScrollPosition.Y + Gap);
            g.FillRectangle(Brushes.White, 0, 0, Report.Mm(Page, "Width", 210) * Zoom, Report.Mm(Page, "Height", 297) * Zoom);
            using (Pen pen = new Pen(Color.LightGray) { DashStyle = System.Drawing.Drawing2D.DashStyle.Dash })
            using (Font font = new Font(Font.FontFamily, 6f, GraphicsUnit.Point))
            {
                foreach (Placed band in bands)
                {
                    g.DrawRectangle(pen, band.Bounds.X * Zoom, band.Bounds.Y * Zoom, band.Bounds.Width * Zoom, band.Bounds.Height * Zoom);
                    g.DrawString(band.Element.GetAttribute("Type") + " " + band.Element.GetAttribute("Source"), font, Brushes.Gray, 0, band.Bounds.Y * Zoom);
                }
                foreach (Placed item in objects)
                {
                    new Report.Item(item.Element, item.Bounds, item.Element.InnerText).Draw(g, Zoom, true);
                    pen.Color = item == selected ? Color.Blue : Color.Silver;
                    g.DrawRectangle(pen, item.Bounds.X * Zoom, item.Bounds.Y * Zoom, item.Bounds.Width * Zoom, item.Bounds.Height * Zoom);
                }
            }
        }

        private PointF ToMm(Point point)
        {
            return new PointF((point.X - AutoScrollPosition.X - Gap) / Zoom, (point.Y - AutoScrollPosition.Y - Gap) / Zoom);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            PointF point = ToMm(e.Location);
            // Only objects can be picked here, and they can only be moved or have their text
            // edited. Bands cannot be selected, sizes cannot be changed, and nothing can be added
            // or removed, all of which FastReport's designer allows.
            selected = objects.LastOrDefault(o => o.Bounds.Contains(point));
            if (selected != null)
            {
                grab = new PointF(point.X - selected.Bounds.X, point.Y - selected.Bounds.Y);
            }
            Invalidate();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (selected == null || e.Button != MouseButtons.Left)
            {
                return;
            }
            PointF point = ToMm(e.Location);
            float left = (float)Math.Round((point.X - grab.X - Report.Mm(Page, "Margin", 10)) * 2) / 2;
            float top = (float)Math.Round((point.Y - grab.Y - selected.BandTop) * 2) / 2;
            if (left == Report.Mm(selected.Element, "Left", 0) && top == Report.Mm(selected.Element, "Top", 0))
            {
                return;
            }
            selected.Element.SetAttribute("Left", left.ToString(System.Globalization.CultureInfo.InvariantCulture));
            selected.Element.SetAttribute("Top", top.ToString(System.Globalization.CultureInfo.InvariantCulture));
            Changed();
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            if (selected == null || selected.Element.Name == "Line")
            {
                return;
            }
            using (Form form = new Form())
            using (TextBox box = new TextBox { Multiline = true, Dock = DockStyle.Fill, Text = selected.Element.InnerText, ScrollBars = ScrollBars.Vertical })
            using (Button ok = new Button { Text = "确定", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK })
            {
                form.Text = "修改文字";
                form.StartPosition = FormStartPosition.CenterParent;
                form.Size = new Size(420, 220);
                form.Controls.Add(box);
                form.Controls.Add(ok);
                if (form.ShowDialog(this) == DialogResult.OK && box.Text != selected.Element.InnerText)
                {
                    selected.Element.InnerText = box.Text;
                    Changed();
                }
            }
        }

        private void Changed()
        {
            Modified = true;
            XmlElement element = selected.Element;
            Arrange();
            selected = objects.First(o => o.Element == element);
            Invalidate();
        }

        private sealed class Placed
        {
            public Placed(XmlElement element, float bandTop, RectangleF bounds)
            {
                Element = element;
                BandTop = bandTop;
                Bounds = bounds;
            }

            public XmlElement Element { get; }

            public float BandTop { get; }

            public RectangleF Bounds { get; }
        }
    }
}
