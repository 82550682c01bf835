/*
 * Prints one shipping label per ExpressMessage, each on its own page sized from the static width
 * and height fields. The constructor stores the message list, adds the first receiver's name to
 * the title and loads the JSON display options. Print picks a printer, sets up a PrintDocument and
 * starts it. The document then calls PrintPage once per page; it draws the message at pageIndex
 * and advances the index. Each label has an upper and a lower part: frame lines are drawn in
 * millimetres, text in points through DPIUtil.MMToPt, and the QR code in pixels.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using Evmenia.DranoNo.Windows;
using System.Windows.Forms;
using System.IO;
using Cobainsoft.Windows.Forms;
using Jayrock.Json;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Properties;

namespace Evmenia.DranoNo.Windows.Reports
{
    /// <summary>
    /// The fields shared by every page are the static layout sizes, the pens, brushes and fonts,
    /// the options, and pageIndex, which Print resets and PrintPage advances.
    /// </summary>
    class CustomPrintYTO
    {
        private bool preview = false;

        /// <summary>
        /// The FastReport forms show the report instead of printing it.
        /// </summary>
        public bool Preview
        {
            get { return preview; }
            set { preview = value; }
        }

        #region 单据尺寸与边距
        /// <summary>
        /// 纸张宽度
        /// </summary>
        protected static float width = 100;

        /// <summary>
        /// 纸张高度
        /// </summary>
        protected static float height = 150;

        /// <summary>
        /// 纸张边距
        /// </summary>
        protected static float margin = 0f;

        /// <summary>
        /// 纸张右边距（因为打印机误差存在，需设置右边距）
        /// </summary>
        protected static float marginRight = 3f;

        /// <summary>
        /// 纸张顶边距（因为打印机误差存在，需设置顶边距）
        /// </summary>
        protected static float marginTop = 1f;

        /// <summary>
        /// 内补白
        /// </summary>
        protected static float paddingLeft = 0.6f;

        /// <summary>
        /// 内补白
        /// </summary>
        protected static float paddingTop = 0.3f;

        /// <summary>
        /// 正常文字高度
        /// </summary>
        protected static float fontHeight = 3.8f;

        /// <summary>
        /// 行高
        /// </summary>
        protected static float lineHeight = 5f;

        /// <summary>
        /// The two columns split the usable width 60/40, and the 0.05 moves the border between
        /// them. With width 100 and margin 0, the left column is 59.95 and the right is 40.05. The
        /// two widths still add up to the full 100.
        /// </summary>
        protected static float leftColumnWidth = 0.6f * (width - margin * 2) - 0.05f;
        protected static float rightColumnWidth = 0.4f * (width - margin * 2) + 0.05f;

        #endregion
        #region 颜色+笔画+字体
        /// <summary>
        /// 画笔
        /// </summary>
        protected Pen pen = new Pen(Color.Black, 0.3f);

        /// <summary>
        /// This thicker pen outlines the upper and lower frames. The thinner pen draws the lines
        /// inside them. Both widths are in the millimetre page unit that is active whenever frames
        /// are drawn.
        /// </summary>
        protected Pen pen1 = new Pen(Color.Black, 0.5f);

        /// <summary>
        /// 画刷
        /// </summary>
        protected SolidBrush brush = new SolidBrush(Color.Black);

        /// <summary>
        /// This light gray brush is used only for the hint text in the delegate signature box.
        /// </summary>
        protected SolidBrush brushGray = new SolidBrush(Color.FromArgb(221, 221, 221));

        // In World units, which a page in points draws at their size (Mono scales a Point font again there).
        protected Font font6 = new Font("微软雅黑", 6, GraphicsUnit.World);
        protected Font font7 = new Font("微软雅黑", 7, GraphicsUnit.World);
        protected Font font8 = new Font("微软雅黑", 8, GraphicsUnit.World);
        protected Font font9 = new Font("微软雅黑", 9, GraphicsUnit.World);
        protected Font font10 = new Font("微软雅黑", 10, GraphicsUnit.World);
        protected Font font12 = new Font("微软雅黑", 12, GraphicsUnit.World);
        protected Font font16 = new Font("微软雅黑", 16, GraphicsUnit.World);
        protected Font fontBig = new Font("黑体", 38, FontStyle.Bold, GraphicsUnit.World);
        protected Font fontMid = new Font("黑体", 24, FontStyle.Bold, GraphicsUnit.World);

        #endregion

        /// <summary>
        /// This is the index into contentList of the message for the next page. Print sets it to 0
        /// and PrintPage advances it once per page.
        /// </summary>
        protected int pageIndex;
        protected List<ExpressMessage> contentList;
        protected string title = "圆通电子面单";
        /// <summary>
        /// These options are parsed from UserSetting.YTOELogisticsOption by LoadOptions. They
        /// control the goods text, the buyer message, the memo and the logo block.
        /// </summary>
        protected JsonObject options;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="contentList"></param>
        public CustomPrintYTO(List<ExpressMessage> contentList)
        {
            this.contentList = contentList;
            // contentList must be non-null and hold at least one item, because its first element
            // is read here. An empty list throws here, before Print can return false.
            this.title += "-" + contentList[0].ReceiverName;
            // Options are loaded once, here. Settings changed later do not affect an instance that
            // already exists.
            this.LoadOptions();
        }

        /// <summary>
        /// 打印
        /// </summary>
        public virtual bool Print(string printer)
        {
            // The index is reset on every call, so the same instance can print the whole list
            // again.
            this.pageIndex = 0;
            if (contentList == null || contentList.Count == 0)
            {
                return false;
            }

            PrintDocument pd = new PrintDocument();

            bool ok = false;
            if (printer != null)
            {
                ok = SetPrinter(pd, printer);
            }
            else
            {
                // A null printer means the saved default printer is used. SetPrinter then handles
                // an empty name.
                ok = SetPrinter(pd, UserSetting.DefaultPrinter);
            }

            if (!ok)
            {
                return false;
            }

            // PaperSize only takes whole numbers, so both converted sizes are rounded up. Rounding
            // up keeps the page from being smaller than the label. The page margins are zero,
            // because the drawing code places everything itself from the top-left corner.
            pd.DefaultPageSettings.PaperSize = new PaperSize(title, (int)Math.Ceiling(DPIUtil.CMToIN(width * 10)), (int)Math.Ceiling(DPIUtil.CMToIN(height * 10)));
            pd.DefaultPageSettings.Margins = new Margins(0, 0, 0, 0);
            pd.DocumentName = title;
            // The handler is attached to a new PrintDocument on each call, so PrintPage runs once
            // for each page of this job only.
            pd.PrintPage += new PrintPageEventHandler(PrintPage);
            try
            {
                pd.Print();
            }
            catch (Exception ex)
            {
                // Any exception thrown during printing is shown to the user and reported as a
                // false result. This includes exceptions thrown while drawing a page, such as a QR
                // encoding failure.
                MessageBox.Show("打印“" + title + "”时发生错误：" + ex.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 打印
        /// </summary>
        public virtual bool Print()
        {
            return Print(null);
        }

        /// <summary>
        /// An empty name falls back to the name already set in the document's PrinterSettings. The
        /// call fails with a message only when both names are empty.
        /// </summary>
        protected bool SetPrinter(PrintDocument printDoc, string printer)
        {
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
            return true;
        }

        /// <summary>
        /// 打印回调
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="ev"></param>
        protected void PrintPage(object sender, PrintPageEventArgs ev)
        {
            // Each callback prints exactly one message. For a list of 3 messages, HasMorePages is
            // true after pages 1 and 2 and false after page 3.
            ExpressMessage form = contentList[pageIndex];
            Print(ev.Graphics, form);
            pageIndex++;
            ev.HasMorePages = pageIndex < contentList.Count;
        }

        /// <summary>
        /// 打印
        /// </summary>
        /// <param name="garphics"></param>
        /// <param name="form"></param>
        protected virtual void Print(Graphics garphics, ExpressMessage form)
        {
            // The frame of the upper part is 97 wide (100 - 3 right margin) and 79 high (82 - 3).
            // The horizontal lines fall at y = 5, 23, 38, 42.2, 50, 62.6 and 73.9 mm. Some of them
            // cover only the left or the right column.
            garphics.PageUnit = GraphicsUnit.Millimeter;
            garphics.DrawRectangle(pen1, margin, margin, width - margin * 2 - marginRight, 82 - margin * 2 - 3);

            float start = margin + lineHeight;
            //收件人
            garphics.DrawLine(pen, new PointF(margin, start), new PointF(width - margin - marginRight, start));
            start = start + 18;
            garphics.DrawLine(pen, new PointF(margin, start), new PointF(width - margin - marginRight, start));
            start = start + 15;
            garphics.DrawLine(pen, new PointF(margin, start), new PointF(width - margin - marginRight, start));
            start = start + 4.2f;
            garphics.DrawLine(pen, new PointF(margin + lineHeight, start), new PointF(width - margin - rightColumnWidth, start));
            start = start + 7.8f;
            garphics.DrawLine(pen, new PointF(margin + leftColumnWidth, start), new PointF(width - margin - marginRight, start));
            start = start + 12.6f;
            garphics.DrawLine(pen, new PointF(margin + leftColumnWidth, start), new PointF(width - margin - marginRight, start));
            start = start + 11.3f;
            garphics.DrawLine(pen, new PointF(margin + lineHeight, start), new PointF(width - margin - rightColumnWidth, start));
            // The vertical lines are drawn at x = 59.95 from y 5 to 23, at x = 5 from 23 to 79,
            // and at x = 59.95 again from 38 to 79.
            start = margin + leftColumnWidth;
            garphics.DrawLine(pen, new PointF(start, margin + lineHeight), new PointF(start, margin + lineHeight + 18));
            start = margin + lineHeight;
            garphics.DrawLine(pen, new PointF(start, margin + lineHeight + 18), new PointF(start, margin + 82 - margin * 2 - 3));
            start = margin + leftColumnWidth;
            garphics.DrawLine(pen, new PointF(start, margin + lineHeight + 18 + 15), new PointF(start, margin + 82 - margin * 2 - 3));
            // Text is drawn in points at its millimetres: Mono's printer graphics place text in
            // points whatever the page unit. The frame lines stay in millimetres.
            garphics.PageUnit = GraphicsUnit.Point;
            // The part caption is placed at x = 51.95 mm, just left of the column border, so it
            // sits in the top band.
            garphics.DrawString("上联：此联由圆通速递留存", font10, brush, DPIUtil.MMToPt(margin + leftColumnWidth - 8.0f, margin + paddingTop * 0.4f));

            //收件地

            start = margin + lineHeight + paddingTop;
            SizeF size = new SizeF(rightColumnWidth, 18);
            // The site name is centred in the right column cell, which is 40.05 wide and 18 high.
            RectangleF layout = new RectangleF(new PointF(leftColumnWidth + margin + 0.6f, start), size);
            // This one format object is reused for the rest of the page. Alignment set here stays
            // in effect until it is changed again at the address block. A copy: Mono's GenericDefault
            // is one shared object, the format of text drawn without one.
            StringFormat format = new StringFormat(StringFormat.GenericDefault);
            format.Alignment = StringAlignment.Center;
            // A site name longer than two characters uses the 24-unit font, so it fits in the
            // cell. Two characters or fewer use the 38-unit font.
            garphics.DrawString(form.ReceiverSite == null ? null : form.ReceiverSite, form.ReceiverSite != null && form.ReceiverSite.Length > 2 ? fontMid : fontBig, brush, DPIUtil.MMToPt(layout), format);

            // The three label characters are stacked in the 5 mm left strip, at y = 23.15, 27.95
            // and 32.75.
            start = margin + lineHeight + 18 + paddingTop * 0.5f;
            garphics.DrawString("收", font10, brush, DPIUtil.MMToPt(margin + paddingLeft * 0.4f, start));
            start = start + lineHeight - 0.2f;
            garphics.DrawString("件", font10, brush, DPIUtil.MMToPt(margin + paddingLeft * 0.4f, start));
            start = start + lineHeight - 0.2f;
            garphics.DrawString("人", font10, brush, DPIUtil.MMToPt(margin + paddingLeft * 0.4f, start));

            // This puts the region line at 22.5 + 0.3 = 22.8 mm. The postcode is drawn on the same
            // line at x = 72.45.
            start = margin + lineHeight * 4.5f + paddingTop;
            garphics.DrawString(string.Format("{0} - {1} - {2}", form.ReceiverProvince, form.ReceiverCity, form.ReceiverTown), font10, brush, DPIUtil.MMToPt(margin + lineHeight + paddingLeft, start));
            garphics.DrawString(String.Format("邮编：{0}", form.ReceiverZipcode), font10, brush, DPIUtil.MMToPt(margin + leftColumnWidth + lineHeight * 2.5f, start));

            start = start + lineHeight * 0.9f;
            // The address box is 93.8 wide (100 - 5 - 1.2) and 20 high, starting at y = 27.3. Long
            // addresses wrap inside it.
            size = new SizeF(width - margin * 2 - lineHeight - paddingLeft * 2, lineHeight * 4);
            layout = new RectangleF(new PointF(margin + lineHeight + paddingLeft, start), size);
            format.LineAlignment = StringAlignment.Near;
            format.Alignment = StringAlignment.Near;
            garphics.DrawString(form.ReceiverAddress, font10, brush, DPIUtil.MMToPt(layout), format);

            start = start + 5.5f;
            // The name is drawn at y = 32.8, x = 40, and the phone at x = 60. The order id goes
            // 5.5 mm lower, at 38.3.
            garphics.DrawString(form.ReceiverName, font10, brush, DPIUtil.MMToPt(margin + width * 0.4f, start));
            garphics.DrawString("电话：" + form.ReceiverMobile, font10, brush, DPIUtil.MMToPt(margin + width * 0.4f + lineHeight * 4, start));


            start = start + 5.5f;
            garphics.DrawString("订单号：" + form.OrderId, font8, brush, DPIUtil.MMToPt(margin + lineHeight + paddingLeft, start));


            // The four characters of the side label sit at y = 45.8, 51.8, 57.8 and 63.8.
            start = start + lineHeight * 1.5f;
            garphics.DrawString("详", font10, brush, DPIUtil.MMToPt(margin + paddingLeft * 0.4f, start));
            start = start + lineHeight * 1.2f;
            garphics.DrawString("细", font10, brush, DPIUtil.MMToPt(margin + paddingLeft * 0.4f, start));
            start = start + lineHeight * 1.2f;
            garphics.DrawString("内", font10, brush, DPIUtil.MMToPt(margin + paddingLeft * 0.4f, start));
            start = start + lineHeight * 1.2f;
            garphics.DrawString("容", font10, brush, DPIUtil.MMToPt(margin + paddingLeft * 0.4f, start));

            start = margin + 38;
            // The buyer message and the memo are added on new lines only when their option value
            // parses as true and the text is not empty. A missing key counts as off.
            string explain = GetWareExplain(form);
            if (options != null && options.Contains("BuyerMessage") && bool.Parse(options["BuyerMessage"].ToString()) && !string.IsNullOrEmpty(form.BuyerMessage))
            {
                explain += "\n买家留言：" + form.BuyerMessage;
            }
            if (options != null && options.Contains("Memo") && bool.Parse(options["Memo"].ToString()) && !string.IsNullOrEmpty(form.OrderNote))
            {
                explain += "\n备注：" + form.OrderNote;
            }
            // The goods text box starts at y = 43 and is 53.75 wide and 30.5 high. It ends at
            // 73.5, just above the quantity line at 74.
            size = new SizeF(leftColumnWidth - lineHeight - paddingLeft * 2, 30.5f);
            layout = new RectangleF(new PointF(margin + lineHeight + paddingLeft, start + lineHeight), size);
            garphics.DrawString(explain, font7, brush, DPIUtil.MMToPt(layout), format);

            //是否已收
            garphics.DrawString("收件人/代收人 签名", font9, brush, DPIUtil.MMToPt(margin + leftColumnWidth + paddingLeft, start));
            garphics.DrawString("证件号：", font6, brush, DPIUtil.MMToPt(margin + leftColumnWidth + paddingLeft, start + 6.5f));
            garphics.DrawString("年       月       日", font6, brush, DPIUtil.MMToPt(margin + leftColumnWidth + rightColumnWidth * 0.5f, start + 9f));
            start = start + 12;
            garphics.DrawString("代收人姓名（签名）：", font9, brush, DPIUtil.MMToPt(margin + leftColumnWidth + paddingLeft, start));
            garphics.DrawString("已由收件人允许代为签收", font7, brushGray, DPIUtil.MMToPt(margin + leftColumnWidth + 6, start + 4));
            garphics.DrawString("证件号：", font6, brush, DPIUtil.MMToPt(margin + leftColumnWidth + paddingLeft, start + 7.5f));
            garphics.DrawString("年       月       日", font6, brush, DPIUtil.MMToPt(margin + leftColumnWidth + rightColumnWidth * 0.5f, start + 9.8f));
            start = start + 12.6f;

            //隐私条款
            size = new SizeF(rightColumnWidth - marginRight, 19);
            layout = new RectangleF(new PointF(margin + leftColumnWidth + paddingLeft, start), size);
            format.Alignment = StringAlignment.Near;
            garphics.DrawString("圆通速递将快件送达收件人地址，经收件人或收件人（寄件人）允许的代收人签字，视为送达。", font8, brush, DPIUtil.MMToPt(layout), format);

            start = margin + 74f;

            garphics.DrawString("数量：" + form.OrderNum, font8, brush, DPIUtil.MMToPt(margin + lineHeight + paddingLeft, start));
            // A weight of exactly "0" prints as blank rather than as 0.
            garphics.DrawString("重量：" + (form.Weight.Equals("0") ? string.Empty : form.Weight), font8, brush, DPIUtil.MMToPt(margin + lineHeight + paddingLeft + 34, start));

            // The lower part starts at 83 mm. Its frame is 65 high (68 - 2 - 1), so it ends at
            // 148.
            start = marginTop + 82;
            garphics.PageUnit = GraphicsUnit.Millimeter;
            garphics.DrawRectangle(pen1, margin, start, width - margin * 2 - marginRight, 68 - marginTop * 2 - marginTop);
            start = start + lineHeight;
            garphics.DrawLine(pen, new PointF(margin, start), new PointF(width - margin - marginRight, start));
            start = start + 19;
            garphics.DrawLine(pen, new PointF(margin, start), new PointF(width - margin - marginRight, start));
            // The left strip line runs from y = 107 down to 148, which is height minus two top
            // margins. The short lines at 130.7 and 134.9 cover only the left column.
            float column = margin + lineHeight;
            garphics.DrawLine(pen, new PointF(column, start), new PointF(column, height - marginTop * 2));
            start = start + 19.5f;
            garphics.DrawLine(pen, new PointF(margin, start), new PointF(width - margin - marginRight, start));
            start = start + 4.2f;
            garphics.DrawLine(pen, new PointF(margin + lineHeight, start), new PointF(width - margin - rightColumnWidth, start));
            start = start + 4.2f;
            garphics.DrawLine(pen, new PointF(margin + lineHeight, start), new PointF(width - margin - rightColumnWidth, start));
            column = margin + leftColumnWidth;
            // The column border of the lower part starts at 83.5 + 5 + 19 + 19.5 = 127. The line
            // across the right column is drawn at 139.8.
            start = 83.5f + lineHeight + 19f + 19.5f;
            garphics.DrawLine(pen, new PointF(column, start), new PointF(column, height - marginTop * 2));
            start = start + 12.8f;
            garphics.DrawLine(pen, new PointF(margin + leftColumnWidth, start), new PointF(width - margin - marginRight, start));

            start = marginTop + 82;
            garphics.PageUnit = GraphicsUnit.Point;
            // The waybill code is printed with asterisks on both sides, in the top band of the
            // lower part.
            garphics.DrawString("运 单 号：*" + form.ExpressCode + "*", font9, brush, DPIUtil.MMToPt(margin + paddingLeft, start + paddingTop + 0.3f));
            garphics.DrawString("下联：此联由收件人留存", font10, brush, DPIUtil.MMToPt(margin + leftColumnWidth - 4.0f, start + paddingTop * 0.4f));
            // With PrintLogo set to true, the logo image fills a 50 by 13 mm box at (3, 91). The
            // contact lines are drawn at x = 57, y = 92 and 97.5.
            if (options != null && options.Contains("PrintLogo") && bool.Parse(options["PrintLogo"].ToString()))
            {
                size = new SizeF(50, 13);
                layout = new RectangleF(new PointF(margin + 3, start + 8), size);
                garphics.DrawImage(Resources.icon_yto_logo, DPIUtil.MMToPt(layout));
                garphics.DrawString("http://www.yto.net.cn", font10, brush, DPIUtil.MMToPt(57, start + 9));
                garphics.DrawString("021-69777888", font10, brush, DPIUtil.MMToPt(57, start + 14.5f));
            }

            // The receiver block repeats the upper part's data at lower positions. The label
            // characters start at 110, the region line at 108, the address box at 112.5 and the
            // name at 121.5.
            start = marginTop + 82 + lineHeight + 22;
            garphics.DrawString("收", font10, brush, DPIUtil.MMToPt(margin + paddingLeft * 0.4f, start));
            start = start + lineHeight - 0.2f;
            garphics.DrawString("件", font10, brush, DPIUtil.MMToPt(margin + paddingLeft * 0.4f, start));
            start = start + lineHeight - 0.2f;
            garphics.DrawString("人", font10, brush, DPIUtil.MMToPt(margin + paddingLeft * 0.4f, start));

            start = marginTop + 82 + lineHeight + 20;
            garphics.DrawString(string.Format("{0} - {1} - {2}", form.ReceiverProvince, form.ReceiverCity, form.ReceiverTown), font10, brush, DPIUtil.MMToPt(margin + lineHeight + paddingLeft, start));
            garphics.DrawString(String.Format("邮编：{0}", form.ReceiverZipcode), font10, brush, DPIUtil.MMToPt(margin + leftColumnWidth + lineHeight * 2.5f, start));

            start = start + lineHeight * 0.9f;
            size = new SizeF(width - margin * 2 - lineHeight - paddingLeft * 2, lineHeight * 4);
            layout = new RectangleF(new PointF(margin + lineHeight + paddingLeft, start), size);
            // The format still has Near alignment from the address block above, so the text is
            // drawn top-left in its box.
            garphics.DrawString(form.ReceiverAddress, font10, brush, DPIUtil.MMToPt(layout), format);

            start = start + 9f;
            garphics.DrawString(form.ReceiverName, font10, brush, DPIUtil.MMToPt(margin + width * 0.4f, start));
            garphics.DrawString("电话：" + form.ReceiverMobile, font10, brush, DPIUtil.MMToPt(margin + width * 0.4f + lineHeight * 4, start));

            start = start + 5.2f;
            garphics.DrawString("订 单 号：" + form.OrderId, font8, brush, DPIUtil.MMToPt(margin + lineHeight + paddingLeft, start));


            // The side label characters start 1 mm below the order id line, at 127.7, and step
            // down by 4.2 mm.
            garphics.DrawString("详", font10, brush, DPIUtil.MMToPt(margin + paddingLeft * 0.4f, start + 1.0f));
            garphics.DrawString("细", font10, brush, DPIUtil.MMToPt(margin + paddingLeft * 0.4f, start + 1.0f + 4.2f));
            garphics.DrawString("内", font10, brush, DPIUtil.MMToPt(margin + paddingLeft * 0.4f, start + 1.0f + 8.4f));
            garphics.DrawString("容", font10, brush, DPIUtil.MMToPt(margin + paddingLeft * 0.4f, start + 1.0f + 12.6f));

            // The sender lines are drawn at y = 130.9 and 135.4. The sender address box starts at
            // 139.6, is 53.75 wide and 15 high, so it stays left of the right column.
            start = start + 4.2f;
            garphics.DrawString("发 件 人：" + form.SenderOrgan, font8, brush, DPIUtil.MMToPt(margin + lineHeight + paddingLeft, start));
            start = start + 4.5f;
            garphics.DrawString(string.Format("发货地址：{0} - {1} - {2}", form.SenderProvince, form.SenderCity, form.SenderTown), font8, brush, DPIUtil.MMToPt(margin + lineHeight + paddingLeft, start));

            start = start + 4.2f;
            size = new SizeF(width - margin * 2 - lineHeight - paddingLeft * 2 - rightColumnWidth, lineHeight * 3);
            layout = new RectangleF(new PointF(margin + lineHeight + paddingLeft, start), size);
            garphics.DrawString(form.SenderAddress, font8, brush, DPIUtil.MMToPt(layout), format);
            start = start + 3.5f;
            // The sender phone is placed at x = 29.975, half the left column width, 3.5 mm below
            // the start of the address box.
            garphics.DrawString("电话：" + form.SenderMobile, font8, brush, DPIUtil.MMToPt(margin + leftColumnWidth * 0.5f, start));

            //隐私条款
            start = marginTop + 82 + lineHeight + 39;
            size = new SizeF(rightColumnWidth - marginRight, 11);
            layout = new RectangleF(new PointF(margin + leftColumnWidth + paddingLeft + 0.8f, start), size);
            format.Alignment = StringAlignment.Near;
            garphics.DrawString("此运单仅供圆通速递签约客户使用，相关责任义务以双方合作合同为准。", font8, brush, DPIUtil.MMToPt(layout), format);

            // The QR code is drawn last, after the page unit is switched to pixels. The point (2,
            // 26) is therefore in pixels, not millimetres.
            garphics.PageUnit = GraphicsUnit.Pixel;
            DrawCodebar(garphics, brush, form.ExpressCode, new Point(2, 26));
        }

        protected void LoadOptions()
        {
            // options is assigned before the import, so it is never null after this method, even
            // when the parse fails. Parse errors are only written to the log.
            options = new JsonObject();
            try
            {
                options.Import(new JsonTextReader(new StringReader(UserSetting.YTOELogisticsOption)));
            }
            catch (Exception ex)
            {
                Utility.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// The WareExplain option picks which goods field of the message is shown. A value like
        /// "Custom:Gift" returns the text after the 7-character prefix, here "Gift". Any other
        /// unknown value returns an empty string. With no option set, OrderWareExplain is used.
        /// Line breaks are joined, so "A\r\nB" becomes "A / B".
        /// </summary>
        protected string GetWareExplain(ExpressMessage form)
        {
            if (options != null && options.Contains("WareExplain"))
            {
                string name = options["WareExplain"].ToString();
                switch (name)
                {
                    case "OrderWareExplain":
                        return form.OrderWareExplain.Trim().Replace("\r\n", " / ");
                    case "OrderWareExplain1":
                        return form.OrderWareExplain1.Trim().Replace("\r\n", " / ");
                    case "OrderWareExplain2":
                        return form.OrderWareExplain2.Trim().Replace("\r\n", " / ");
                    case "OrderWareExplain3":
                        return form.OrderWareExplain3.Trim().Replace("\r\n", " / ");
                    case "OrderWareExplain4":
                        return form.OrderWareExplain4.Trim().Replace("\r\n", " / ");
                    case "OrderWareExplain5":
                        return form.OrderWareExplain5.Trim().Replace("\r\n", " / ");
                    case "OrderWareExplain6":
                        return form.OrderWareExplain6.Trim().Replace("\r\n", " / ");
                    case "OrderWareExplain7":
                        return form.OrderWareExplain7.Trim().Replace("\r\n", " / ");
                    case "OrderWareExplain8":
                        return form.OrderWareExplain8.Trim().Replace("\r\n", " / ");
                    case "OrderWareExplain9":
                        return form.OrderWareExplain9.Trim().Replace("\r\n", " / ");
                    case "OrderWareExplain10":
                        return form.OrderWareExplain10.Trim().Replace("\r\n", " / ");
                    default: if (name.StartsWith("Custom:")) { return name.Substring(7); }  break;
                }
                return string.Empty;
            }
            return form.OrderWareExplain.Trim().Replace("\r\n", " / ");
        }

        protected void DrawCodebar(Graphics garphics, SolidBrush brush, string expressCode, Point point)
        {
            // A non-empty code is drawn as a QR code. An empty code draws the error text at the
            // same pixel point instead.
            if (expressCode.Length > 0)
            {
                BarcodeControl barcodeControl = new BarcodeControl();
                barcodeControl.Data = expressCode;
                barcodeControl.BarcodeType = BarcodeType.QrCode;
                barcodeControl.Font = font10;
                barcodeControl.HorizontalAlignment = BarcodeHorizontalAlignment.Center;
                // Data that cannot be encoded throws here. The exception comes out of PrintPage,
                // and Print shows it as a print error.
                barcodeControl.InvalidDataAction = InvalidDataAction.ThrowException;
                barcodeControl.Caption = null;
                barcodeControl.CopyRight = null;
                barcodeControl.ShowCode39StartStop = true;
                barcodeControl.Size = new System.Drawing.Size(236, 63);

                // Only the control's client size is used, from the 236 by 63 size set above. The
                // position comes from the point passed in.
                Rectangle layout = barcodeControl.ClientRectangle;
                layout = new Rectangle(point.X, point.Y, layout.Width, layout.Height);
                barcodeControl.Draw(garphics, layout, GraphicsUnit.Inch, 0.01f, default(BarcodeDrawFlags), null);
            }
            else
            {
                garphics.DrawString("条码值错误", font10, brush, point);
            }
        }
    }
}
