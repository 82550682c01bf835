/*
 * Prints express label pages, one page per ExpressTemplateContent, on a custom paper size with
 * zero margins. Print selects a named printer or the user's default through SetPrinter, which also
 * loads per-printer left and top offsets in centimetres. The PrintPage handler then draws every
 * label of the current page, converting centimetre positions minus those offsets into points, and
 * advances pageIndex until every entry is printed. Barcode labels go through DrawCodebar as
 * Code128B, and other labels are drawn as text, bounded by a rectangle when the label has a width.
 */
using Cobainsoft.Windows.Forms;
using Evmenia.DranoNo.Windows.Entities;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using ThoughtWorks.QRCode.Codec;

namespace Evmenia.DranoNo.Windows.Reports
{
    /// <summary>
    /// 自定义打印文档
    /// </summary>
    internal class CustomPrintDocument
    {
        private string title = "快递单";
        /// <summary>
        /// Index into contentList of the page that the next PrintPage call draws. Print resets it,
        /// so an instance can print again.
        /// </summary>
        private int pageIndex = 0;
        private List<ExpressTemplateContent> contentList;
        private float cmWidth;
        private float cmHeight;
        /// <summary>
        /// cmLeft and cmTop are filled by SetPrinter before printing and subtracted from every
        /// label position.
        /// </summary>
        private float cmLeft;
        private float cmTop;

        /// <summary>  
        /// 初始化自定义打印文档
        /// </summary>  
        /// <param name="title">文档标题</param>
        /// <param name="contentList">文档内容</param>
        public CustomPrintDocument(string title, List<ExpressTemplateContent> contentList, float cmWidth, float cmHeight)
        {
            // A null title keeps the default document name.
            if (title != null)
            {
                this.title = title;
            }
            this.contentList = contentList;
            this.cmWidth = cmWidth;
            this.cmHeight = cmHeight;
        }

        /// <summary>  
        /// 打印
        /// </summary>  
        /// <param name="printer"></param>
        /// <returns></returns>
        public bool Print(string printer)
        {
            this.pageIndex = 0;
            // With nothing to print it returns false without touching any printer.
            if (contentList == null || contentList.Count == 0)
            {
                return false;
            }

            PrintDocument printDoc = new PrintDocument();
            bool printerExisting = false;
            // A null printer falls back to the user's saved default. SetPrinter treats an empty
            // name as a request for the system default.
            if (printer != null)
            {
                printerExisting = this.SetPrinter(printDoc, printer);
            }
            else
            {
                printerExisting = this.SetPrinter(printDoc, UserSetting.DefaultPrinter);
            }

            if (printerExisting == false)
            {
                return false;
            }

            Margins mg = new Margins();
            mg.Top = 0;
            mg.Left = 0;
            mg.Bottom = 0;
            mg.Right = 0;
            // PaperSize takes hundredths of an inch, so the centimetres are scaled by 100 before
            // CMToIN, and Math.Ceiling rounds up so the truncation to int never shrinks the paper.
            PaperSize paperSize = new PaperSize(string.Format("快递单_{0}x{1}", cmWidth, cmHeight),
                (int)Math.Ceiling(DPIUtil.CMToIN(cmWidth * 100)),
                (int)Math.Ceiling(DPIUtil.CMToIN(cmHeight * 100)));
            printDoc.DefaultPageSettings.PaperSize = paperSize;
            printDoc.DefaultPageSettings.Margins = mg;
            printDoc.DocumentName = title;
            // PrintDocument.Print raises PrintPage once per page. Exceptions thrown while printing
            // are caught below, shown to the user, and turned into false.
            printDoc.PrintPage += new PrintPageEventHandler(this.PrintPage);
            try
            {
                printDoc.Print();
            }
            catch (Exception e)
            {
                MessageBox.Show("打印“" + title + "”时发生错误：" + e.Message);
                return false;
            }
            return true;
        }

        /// <summary>  
        /// 打印
        /// </summary>  
        /// <returns></returns>
        public bool Print()
        {
            // Same as Print(null), which uses the user's default printer.
            return Print(null);
        }

        private bool SetPrinter(PrintDocument printDoc, string printer)
        {
            // A new PrintDocument's PrinterName is the system default printer. If that is empty
            // too, no printer is available and printing stops with a message.
            if (printer.Length <= 0)
            {
                printer = printDoc.PrinterSettings.PrinterName;
            }

            if (printer.Length <= 0)
            {
                MessageBox.Show("打印失败，请先锁定一台打印机");
                return false;
            }

            printDoc.PrinterSettings.PrinterName = printer;
            // Offsets are looked up per printer name, so each printer can carry its own alignment
            // correction.
            cmLeft = UserSetting.ExpressExcursionLeft(printer);
            cmTop = UserSetting.ExpressExcursionTop(printer);
            return true;
        }

        /// <summary>  
        /// 打印页面内容
        /// </summary>  
        /// <param name="sender"></param>
        /// <param name="ev"></param>
        private void PrintPage(object sender, PrintPageEventArgs ev)
        {
            SolidBrush solidBrush = new SolidBrush(Color.Black);
            // Drawn in points, not in screen pixels on the printer's default unit: Mono's printer
            // graphics places text in points whatever the page unit.
            ev.Graphics.PageUnit = GraphicsUnit.Point;
            // Draws the labels of the current page only.
            foreach (ExpressLabel item in contentList[pageIndex].LabelSet)
            {
                // Its font in World units, which a page in points draws at its size (Mono scales a Point font again there).
                item.Font = new Font(item.Font.FontFamily, item.Font.Size, item.Font.Style, GraphicsUnit.World, item.Font.GdiCharSet);
                // Centimetres minus the printer offset are converted to inches and multiplied by
                // 72 to give points, matching the page unit. For example, X = 2.5 with cmLeft =
                // 0.5 places the label 2 cm, converted to points, from the left edge.
                PointF point = new PointF(DPIUtil.CMToIN(item.X - cmLeft) * 72,
                    DPIUtil.CMToIN(item.Y - cmTop) * 72);
                // A label with no width is drawn from a point without a bounding box; a positive
                // width clips and wraps its text inside a rectangle.
                if (item.Width <= 0)
                {
                    if (item.IsCodebar)
                    {
                        DrawCodebar(ev, solidBrush, item, point);
                    }
                    else
                    {
                        // Single-line ware explanations join their lines with " / ". The result is
                        // written back to item.Text, so a repeat print sees the already joined
                        // text.
                        if (item.IsSingleLine && item.Name != null && item.Name.StartsWith("OrderWareExplain"))
                        {
                            item.Text = item.Text.Trim().Replace("\n", " / ").Replace("\r", string.Empty);
                        }
                        ev.Graphics.DrawString(item.Text, item.Font, solidBrush, point);
                    }
                }
                else
                {
                    if (item.IsCodebar)
                    {
                        DrawCodebar(ev, solidBrush, item, point);
                    }
                    else
                    {
                        // Line breaks are removed from fields whose names end in Address, so the
                        // text wraps inside the box as one paragraph.
                        if (item.Name != null && item.Name.EndsWith("Address"))
                        {
                            item.Text = item.Text.Trim().Replace("\n", string.Empty).Replace("\r", string.Empty);
                        }

                        if (item.IsSingleLine && item.Name != null && item.Name.StartsWith("OrderWareExplain"))
                        {
                            item.Text = item.Text.Trim().Replace("\n", " / ").Replace("\r", string.Empty);
                        }
                        // The box size is converted from centimetres to points in the same way as
                        // the position.
                        SizeF sizeF = new SizeF(DPIUtil.CMToIN(item.Width) * 72, DPIUtil.CMToIN(item.Height) * 72);
                        RectangleF rectF = new RectangleF(point, sizeF);
                        StringFormat stringFormat = StringFormat.GenericDefault;
                        // Text that overflows the rectangle is cut at a word boundary and ends
                        // with an ellipsis.
                        stringFormat.Trimming = StringTrimming.EllipsisWord;

                        ev.Graphics.DrawString(item.Text, item.Font, solidBrush, rectF, stringFormat);
                    }
                }
            }

            // For three pages the handler runs with pageIndex 0, 1 and 2; after the third call
            // pageIndex is 3, HasMorePages becomes false and the job ends.
            pageIndex++;
            ev.HasMorePages = pageIndex < contentList.Count;
        }

        /// <summary>
        /// Renders label.Text as a Code128B barcode at point, in points. Text that is empty or only
        /// whitespace is replaced by an error string drawn in the label's font.
        /// </summary>
        public static void DrawCodebar(PrintPageEventArgs ev, SolidBrush brush, ExpressLabel label,
            PointF point)
        {
            if (label.Text.Trim().Length > 0)
            {
                BarcodeControl barcodeControl = new Cobainsoft.Windows.Forms.BarcodeControl();
                barcodeControl.Data = label.Text.Trim();
                barcodeControl.BarcodeType = Cobainsoft.Windows.Forms.BarcodeType.Code128B;
                barcodeControl.HorizontalAlignment = Cobainsoft.Windows.Forms.BarcodeHorizontalAlignment.Center;
                barcodeControl.InvalidDataAction = Cobainsoft.Windows.Forms.InvalidDataAction.Exception;
                barcodeControl.Caption = null;
                barcodeControl.CopyRight = null;
                // Unless both a height and a width are set, the fixed 200 by 45 size is used.
                if (label.Height > 0 && label.Width > 0)
                {
                    // Centimetres are converted to points and truncated to int for the control
                    // size.
                    barcodeControl.Size = new Size((int)(DPIUtil.CMToIN(label.Width) * 72), (int)(DPIUtil.CMToIN(label.Height) * 72));
                }
                else
                {
                    barcodeControl.Size = new Size(200, 45);
                }

                Rectangle rect = barcodeControl.ClientRectangle;
                // The control's client rectangle is moved to the label's position on the page
                // before drawing.
                rect = new Rectangle(rect.X + (int)point.X, rect.Y + (int)point.Y, rect.Width, rect.Height);
                barcodeControl.Draw(ev.Graphics, rect, GraphicsUnit.Point, 1f, Cobainsoft.Windows.Forms.BarcodeDrawFlags.None, null);
            }
            else
            {
                ev.Graphics.DrawString("条码值错误", label.Font, brush, point);
            }
        }
    }
}
