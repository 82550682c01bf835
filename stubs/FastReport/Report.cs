// Stands in for FastReport's Report. It reads the program's own plain XML templates (.frx), fills their text from
// the registered data and parameters, lays out the pages and draws them through System.Drawing.Printing
// (PrintPreviewDialog for Show, PrintDocument for PrintPrepared). Barcodes are encoded by ZXing.Net.
//
// <Report>
//   <Dictionary><Source Name="ExpressForm" Alias="快递单"><Column Name="OrderWareExplain" Alias="物件说明(自动)" /></Source></Dictionary>
//   <Page Width="210" Height="297" Margin="10">                           (all sizes in millimetres)
//     <Band Type="Title|PageHeader|Data|Summary|PageFooter" Height="8" Source="StockForm" NewPage="true">
//       <Text Left="0" Top="0" Width="40" Height="6" Font="宋体" Size="9" Bold="true" Align="Left|Center|Right"
//             VAlign="Top|Center|Bottom" Border="true" Format="0.00" HideIf="HiddenCost">单号：[StockForm.Code]</Text>
//       (Top is 0 and Height the band's unless given; Font, Size, Bold, Align, VAlign and Border default to the band's)
//       <Barcode ... Type="QR">[Product.Barcode]</Barcode>   <Picture ...>[快递单.QRCode]</Picture>   <Line ... />
//       <Band Type="Header|Data|Footer" ...>  (inside a Data band: before its rows, for each row, after its rows)
//     </Band>
//   </Page>
// </Report>
// In [...]: Source.Property(.Property), a parameter, Page#, TotalPages#, Date, Sum(Source.Property), Count(Source).
// A Data band walks its source: a registered list, or a list property of the row its parent band is on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using FastReport.Data;
using ZXing;
using ZXing.Common;

namespace FastReport
{
    public class Report : Component
    {
        private readonly Dictionary<string, IEnumerable> sources = new Dictionary<string, IEnumerable>();
        private List<List<Item>> pages;

        /// <summary>
        /// A plain list of Parameter in this stub, while FastReport's Report.Parameters is a
        /// ParameterCollection.
        /// </summary>
        public List<Parameter> Parameters { get; } = new List<Parameter>();

        internal XmlDocument Template { get; private set; }

        internal XmlElement PageElement
        {
            get { return Template.DocumentElement["Page"]; }
        }

        public void Load(string fileName)
        {
            Template = new XmlDocument();
            Template.Load(fileName);
            pages = null;
        }

        public void Save(string fileName)
        {
            Template.Save(fileName);
        }

        public void RegisterData(IEnumerable data, string name)
        {
            sources[name] = data;
            pages = null;
        }

        /// <summary>
        /// Returns nothing in this stub and always lays the pages out twice, unlike FastReport,
        /// whose Prepare returns a bool and makes a second pass only when DoublePass is set.
        /// </summary>
        public void Prepare()
        {
            // Laid out twice: the second pass knows the page count for [TotalPages#].
            pages = new Engine(this, 0).Run();
            pages = new Engine(this, pages.Count).Run();
        }

        public void Show()
        {
            Prepare();
            using (PrintDocument document = CreateDocument(null))
            using (PrintPreviewDialog dialog = new PrintPreviewDialog())
            {
                dialog.Document = document;
                dialog.Text = "打印预览";
                dialog.WindowState = FormWindowState.Maximized;
                // Mono's preview only writes "do print here" from its print button: FastReport's asks for the
                // printer and prints the prepared pages.
                foreach (ToolBar bar in dialog.Controls.OfType<ToolBar>())
                {
                    bar.ButtonClick += (s, e) =>
                    {
                        if (e.Button.ToolTipText == "Print")
                        {
                            using (PrintDialog print = new PrintDialog { PrinterSettings = new PrinterSettings() })
                            {
                                if (print.ShowDialog(dialog) == DialogResult.OK)
                                {
                                    PrintPrepared(print.PrinterSettings);
                                }
                            }
                        }
                    };
                }
                dialog.ShowDialog();
            }
        }

        public void PrintPrepared(PrinterSettings settings)
        {
            if (pages == null)
            {
                Prepare();
            }
            using (PrintDocument document = CreateDocument(settings))
            {
                document.Print();
            }
        }

        private PrintDocument CreateDocument(PrinterSettings settings)
        {
            PrintDocument document = new PrintDocument();
            if (settings != null)
            {
                document.PrinterSettings = settings;
            }
            document.OriginAtMargins = false;
            document.DefaultPageSettings.PaperSize = new PaperSize("Custom", Hundredths(Mm(PageElement, "Width", 210)), Hundredths(Mm(PageElement, "Height", 297)));
            document.DefaultPageSettings.Margins = new Margins(0, 0, 0, 0);
            int index = 0;
            document.BeginPrint += (s, e) => index = 0;
            document.PrintPage += (s, e) =>
            {
                // Drawn in points: Mono's printer graphics places text in points whatever the page unit.
                e.Graphics.PageUnit = GraphicsUnit.Point;
                foreach (Item item in pages[index])
                {
                    item.Draw(e.Graphics, 72 / 25.4f);
                }
                index++;
                e.HasMorePages = index < pages.Count;
            };
            return document;
        }

        private static int Hundredths(float mm)
        {
            return (int)Math.Round(mm / 25.4 * 100);
        }

        internal static float Mm(XmlElement element, string name, float value)
        {
            return element.HasAttribute(name) ? float.Parse(element.GetAttribute(name), CultureInfo.InvariantCulture) : value;
        }

        internal static IEnumerable<XmlElement> Children(XmlElement element, bool bands)
        {
            return element.ChildNodes.OfType<XmlElement>().Where(e => (e.Name == "Band") == bands);
        }

        internal static XmlElement Band(XmlElement parent, string type)
        {
            return Children(parent, true).FirstOrDefault(e => e.GetAttribute("Type") == type);
        }

        /// <summary>Turns the aliases of the template's dictionary in a path into source and property names.</summary>
        private string Canonical(string path)
        {
            string[] parts = path.Trim().Split('.');
            XmlElement dictionary = Template.DocumentElement["Dictionary"];
            if (dictionary != null)
            {
                foreach (XmlElement source in dictionary.GetElementsByTagName("Source"))
                {
                    if (source.GetAttribute("Alias") != parts[0] && source.GetAttribute("Name") != parts[0])
                    {
                        continue;
                    }
                    parts[0] = source.GetAttribute("Name");
                    foreach (XmlElement column in source.GetElementsByTagName("Column"))
                    {
                        for (int i = 1; i < parts.Length; i++)
                        {
                            if (column.GetAttribute("Alias") == parts[i])
                            {
                                parts[i] = column.GetAttribute("Name");
                            }
                        }
                    }
                }
            }
            return string.Join(".", parts);
        }

        private sealed class Engine
        {
            private readonly Report report;
            private readonly XmlElement page;
            private readonly int totalPages;
            private readonly float margin;
            private readonly Dictionary<string, object> rows = new Dictionary<string, object>();
            private readonly List<List<Item>> pages = new List<List<Item>>();
            private List<Item> items;
            private float y, top, bottom;

            public Engine(Report report, int totalPages)
            {
                this.report = report;
                this.totalPages = totalPages;
                page = report.PageElement;
                margin = Mm(page, "Margin", 10);
            }

            public List<List<Item>> Run()
            {
                NewPage();
                foreach (XmlElement band in Children(page, true))
                {
                    string type = band.GetAttribute("Type");
                    if (type == "Data")
                    {
                        RunData(band);
                    }
                    else if (type == "Summary")
                    {
                        Emit(band);
                    }
                }
                PlaceFooter();
                return pages;
            }

            private void NewPage()
            {
                if (items != null)
                {
                    PlaceFooter();
                }
                items = new List<Item>();
                pages.Add(items);
                y = margin;
                XmlElement title = Band(page, "Title");
                if (title != null && pages.Count == 1)
                {
                    Place(title);
                }
                XmlElement footer = Band(page, "PageFooter");
                bottom = Mm(page, "Height", 297) - margin - (footer == null ? 0 : Mm(footer, "Height", 0));
                XmlElement header = Band(page, "PageHeader");
                if (header != null)
                {
                    Place(header);
                }
                top = y;
            }

            private void PlaceFooter()
            {
                XmlElement footer = Band(page, "PageFooter");
                if (footer != null)
                {
                    y = bottom;
                    Place(footer);
                }
            }

            private void RunData(XmlElement band)
            {
                string path = report.Canonical(band.GetAttribute("Source"));
                XmlElement header = Band(band, "Header");
                int count = 0;
                foreach (object row in (IEnumerable)Walk(path, true) ?? new object[0])
                {
                    if (count == 0 && header != null)
                    {
                        Emit(header);
                    }
                    else if (count > 0 && band.GetAttribute("NewPage") == "true")
                    {
                        NewPage();
                    }
                    rows[path] = row;
                    Emit(band);
                    foreach (XmlElement child in Children(band, true).Where(e => e.GetAttribute("Type") == "Data"))
                    {
                        RunData(child);
                    }
                    count++;
                }
                rows.Remove(path);
                XmlElement footer = Band(band, "Footer");
                if (footer != null && count > 0)
                {
                    Emit(footer);
                }
            }

            private void Emit(XmlElement band)
            {
                if (y + Mm(band, "Height", 0) > bottom && y > top)
                {
                    NewPage();
                }
                Place(band);
            }

            private void Place(XmlElement band)
            {
                foreach (XmlElement element in Children(band, false))
                {
                    string hide = element.GetAttribute("HideIf");
                    if (hide.Length > 0 && Truth(Value(hide)))
                    {
                        continue;
                    }
                    RectangleF bounds = new RectangleF(margin + Mm(element, "Left", 0), y + Mm(element, "Top", 0), Mm(element, "Width", 0), Mm(element, "Height", Mm(band, "Height", 0)));
                    object content = element.Name == "Picture" ? Value(element.InnerText.Trim().Trim('[', ']')) : Fill(element.InnerText, element.GetAttribute("Format"));
                    items.Add(new Item(element, bounds, content));
                }
                y += Mm(band, "Height", 0);
            }

            private string Fill(string text, string format)
            {
                return Regex.Replace(text, @"\[([^\[\]]+)\]", m =>
                {
                    object value = Value(m.Groups[1].Value);
                    IFormattable formattable = value as IFormattable;
                    return formattable != null && format.Length > 0 ? formattable.ToString(format, CultureInfo.CurrentCulture) : Convert.ToString(value);
                });
            }

            private object Value(string expression)
            {
                expression = expression.Trim();
                Match aggregate = Regex.Match(expression, @"^(Sum|Count)\((.+)\)$");
                if (aggregate.Success)
                {
                    string path = report.Canonical(aggregate.Groups[2].Value);
                    if (aggregate.Groups[1].Value == "Count")
                    {
                        return ((IEnumerable)Walk(path, true) ?? new object[0]).Cast<object>().Count();
                    }
                    int dot = path.LastIndexOf('.');
                    IEnumerable list = (IEnumerable)Walk(path.Substring(0, dot), true) ?? new object[0];
                    return list.Cast<object>().Sum(row => Convert.ToDouble(Property(row, path.Substring(dot + 1))));
                }
                switch (expression)
                {
                    case "Page#":
                        return pages.Count;
                    case "TotalPages#":
                        return totalPages;
                    case "Date":
                        return DateTime.Now;
                }
                Parameter parameter = report.Parameters.FirstOrDefault(p => p.Name == expression);
                if (parameter != null)
                {
                    return parameter.Value;
                }
                return Walk(report.Canonical(expression), false);
            }

            /// <summary>
            /// The value at a path: from the row a Data band is on for the longest leading part of it (for a list,
            /// a part shorter than the path), else from the registered source's first row; then property by property.
            /// </summary>
            private object Walk(string path, bool list)
            {
                string[] parts = path.Split('.');
                int from;
                object value;
                for (from = list ? parts.Length - 1 : parts.Length; from > 0; from--)
                {
                    if (rows.TryGetValue(string.Join(".", parts, 0, from), out value))
                    {
                        return Follow(value, parts, from);
                    }
                }
                IEnumerable source;
                if (!report.sources.TryGetValue(parts[0], out source))
                {
                    throw new InvalidOperationException("报表引用了未注册的数据：" + path);
                }
                if (list && parts.Length == 1)
                {
                    return source;
                }
                return Follow(source.Cast<object>().FirstOrDefault(), parts, 1);
            }

            private static object Follow(object value, string[] parts, int from)
            {
                for (int i = from; i < parts.Length && value != null; i++)
                {
                    value = Property(value, parts[i]);
                }
                return value;
            }

            private static object Property(object target, string name)
            {
                for (Type type = target.GetType(); type != null; type = type.BaseType)
                {
                    PropertyInfo property = type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                    if (property != null)
                    {
                        return property.GetValue(target, null);
                    }
                }
                throw new InvalidOperationException("数据中没有字段：" + target.GetType().Name + "." + name);
            }

            private static bool Truth(object value)
            {
                bool result;
                return value is bool ? (bool)value : value != null && bool.TryParse(value.ToString(), out result) && result;
            }
        }

        /// <summary>One object placed on a page, with its filled text or picture; bounds in millimetres.</summary>
        internal sealed class Item
        {
            private readonly XmlElement element;
            private readonly RectangleF bounds;
            private readonly object content;

            public Item(XmlElement element, RectangleF bounds, object content)
            {
                this.element = element;
                this.bounds = bounds;
                this.content = content;
            }

            /// <summary>Draws at scale units of g a millimetre; a sketch shows barcodes and pictures as their text.</summary>
            public void Draw(Graphics g, float scale, bool sketch = false)
            {
                RectangleF bounds = new RectangleF(this.bounds.X * scale, this.bounds.Y * scale, this.bounds.Width * scale, this.bounds.Height * scale);
                using (Pen pen = new Pen(Color.Black, 0.2f * scale))
                // The font in g's units like the bounds: Mono scales a font in points again on a page in points.
                using (Font font = new Font(Style("Font").Length > 0 ? Style("Font") : "宋体", (Style("Size").Length > 0 ? float.Parse(Style("Size"), CultureInfo.InvariantCulture) : 9f) * scale * 25.4f / 72, Style("Bold") == "true" ? FontStyle.Bold : FontStyle.Regular, GraphicsUnit.World))
                using (StringFormat format = new StringFormat())
                {
                    format.Alignment = Align(Style("Align"), StringAlignment.Near);
                    format.LineAlignment = Align(Style("VAlign"), StringAlignment.Center);
                    string text = Convert.ToString(content);
                    if (element.Name == "Line")
                    {
                        g.DrawLine(pen, bounds.Left, bounds.Top, bounds.Right, bounds.Bottom);
                    }
                    else if (element.Name == "Text" || sketch)
                    {
                        g.DrawString(text, font, Brushes.Black, RectangleF.Inflate(bounds, -0.5f * scale, 0), format);
                    }
                    else if (element.Name == "Barcode")
                    {
                        DrawBarcode(g, bounds, text, font);
                    }
                    else if (element.Name == "Picture")
                    {
                        using (Image image = ToImage(content))
                        {
                            if (image != null)
                            {
                                g.DrawImage(image, bounds);
                            }
                        }
                    }
                    if (Style("Border") == "true" && element.Name != "Line")
                    {
                        g.DrawRectangle(pen, bounds.X, bounds.Y, bounds.Width, bounds.Height);
                    }
                }
            }

            /// <summary>A style attribute (Font, Size, Bold, Align, VAlign, Border) of the object, else of its band.</summary>
            private string Style(string name)
            {
                return element.HasAttribute(name) ? element.GetAttribute(name) : ((XmlElement)element.ParentNode).GetAttribute(name);
            }

            private static StringAlignment Align(string value, StringAlignment otherwise)
            {
                switch (value)
                {
                    case "Left":
                    case "Top":
                        return StringAlignment.Near;
                    case "Center":
                        return StringAlignment.Center;
                    case "Right":
                    case "Bottom":
                        return StringAlignment.Far;
                }
                return otherwise;
            }

            private void DrawBarcode(Graphics g, RectangleF bounds, string text, Font font)
            {
                // FastReport's Code 128 code-set marks ("&A;", "&B;", "&C;") are dropped: the encoder picks the sets.
                if (text.Length > 3 && text[0] == '&' && text[2] == ';')
                {
                    text = text.Substring(3);
                }
                if (text.Length == 0)
                {
                    return;
                }
                // Only QR and Code 128 are drawn in this stub, and any other Type is encoded as
                // Code 128, while FastReport's BarcodeObject offers many more symbologies.
                bool qr = element.GetAttribute("Type") == "QR";
                Dictionary<EncodeHintType, object> hints = new Dictionary<EncodeHintType, object> { { EncodeHintType.MARGIN, 0 } };
                if (qr)
                {
                    hints[EncodeHintType.CHARACTER_SET] = "UTF-8";
                }
                BitMatrix matrix = new MultiFormatWriter().encode(text, qr ? BarcodeFormat.QR_CODE : BarcodeFormat.CODE_128, 0, 0, hints);
                if (qr)
                {
                    float module = Math.Min(bounds.Width, bounds.Height) / matrix.Width;
                    for (int x = 0; x < matrix.Width; x++)
                    {
                        for (int y = 0; y < matrix.Height; y++)
                        {
                            if (matrix[x, y])
                            {
                                g.FillRectangle(Brushes.Black, bounds.X + x * module, bounds.Y + y * module, module, module);
                            }
                        }
                    }
                    return;
                }
                float bar = bounds.Width / matrix.Width;
                float textHeight = font.GetHeight(g);
                for (int x = 0; x < matrix.Width; x++)
                {
                    if (matrix[x, 0])
                    {
                        g.FillRectangle(Brushes.Black, bounds.X + x * bar, bounds.Y, bar, bounds.Height - textHeight);
                    }
                }
                using (StringFormat format = new StringFormat { Alignment = StringAlignment.Center })
                {
                    g.DrawString(text, font, Brushes.Black, new RectangleF(bounds.X, bounds.Bottom - textHeight, bounds.Width, textHeight), format);
                }
            }

            private static Image ToImage(object content)
            {
                byte[] bytes = content as byte[];
                if (bytes != null && bytes.Length > 0)
                {
                    using (MemoryStream stream = new MemoryStream(bytes))
                    using (Image image = Image.FromStream(stream))
                    {
                        return new Bitmap(image);
                    }
                }
                Image picture = content as Image;
                if (picture != null)
                {
                    return new Bitmap(picture);
                }
                string file = content as string;
                return !string.IsNullOrEmpty(file) && File.Exists(file) ? Image.FromFile(file) : null;
            }
        }
    }
}
