/*
 * Prints express waybill pages that are taller than the base layout by extendHeight, with an item
 * table and order notes in the extra area. Print(string) picks the named or default printer, sizes
 * a zero-margin page from width and height + extendHeight, subscribes this.PrintPage and prints,
 * turning any exception into a message box and false. The overridden Print(Graphics,
 * ExpressMessage) draws one message as the upper copy, the lower copy, the extension block and
 * then two barcodes. PageUnit alternates between Millimeter for frames and lines and Point for
 * text and images placed through DPIUtil.MMToPt, so each call's unit is set by the last PageUnit
 * assignment before it.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Drawing;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Properties;

namespace Evmenia.DranoNo.Windows.Reports
{
    class CustomPrintYTOExtend : CustomPrintYTO
    {
        /// <summary>
        /// Extra height, in the same unit as the base height, added only to the paper size in
        /// Print(string); the extension block is drawn from marginTop * 2 + height down into this
        /// space. Because the field is static, a change applies to every instance.
        /// </summary>
        protected static float extendHeight = 100;
        /// <summary>
        /// Needs a list with at least one message: title gets "-" plus the first message's
        /// ReceiverName, so an empty list throws ArgumentOutOfRangeException here, before
        /// Print(string) can return false for it.
        /// </summary>
        public CustomPrintYTOExtend(List<ExpressMessage> contentList) : base(contentList)
        {
            this.contentList = contentList;
            title = title + "-" + contentList[0].ReceiverName;
        }

        //进行打印
        public override bool Print(string printer)
        {
            pageIndex = 0;
            // With no messages, nothing is printed and false is returned; pageIndex has already
            // been reset by then.
            if (contentList == null || contentList.Count == 0)
            {
                return false;
            }
            PrintDocument pd = new PrintDocument();
            Boolean bl = false;
            // A null printer name falls back to UserSetting.DefaultPrinter; when SetPrinter
            // reports false, the job is abandoned with false and no message box.
            if (printer != null)
            {
                bl = SetPrinter(pd, printer);
            }
            else
            {
                bl = SetPrinter(pd, UserSetting.DefaultPrinter);
            }

            if (!bl)
            {
                return false;
            }
            // PaperSize takes hundredths of an inch: width and height + extendHeight are each
            // multiplied by 10, converted by DPIUtil.CMToIN and rounded up, so a converted 393.2
            // becomes 394.
            pd.DefaultPageSettings.PaperSize = new PaperSize(title,
                (int)Math.Ceiling(DPIUtil.CMToIN(width * 10)), 
                (int)Math.Ceiling(DPIUtil.CMToIN((height + extendHeight) * 10)));
            // Margins are set to zero; every offset in the drawing method already adds margin or
            // marginTop itself.
            pd.DefaultPageSettings.Margins = new Margins(0, 0, 0, 0);
            pd.DocumentName = title;
            // The handler must be attached before pd.Print(), which raises PrintPage while it
            // runs; without it a blank page is printed.
            pd.PrintPage += new PrintPageEventHandler(this.PrintPage);
            // Any exception during printing is caught, shown with the title in a message box and
            // reported as false instead of propagating.
            try
            {
                pd.Print();
            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show("打印“" + title + "”时发生错误：" + e.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Lays out one message on a single page in three stacked blocks: the upper copy in the top
        /// 82 mm, the lower copy from marginTop + 82 and the extension from marginTop * 2 + height.
        /// Order text then goes at a fixed 239 mm, and the two barcodes are drawn last.
        /// </summary>
        protected override void Print(System.Drawing.Graphics garphics, Evmenia.DranoNo.Windows.Entities.ExpressMessage form)
        {
                garphics.PageUnit = System.Drawing.GraphicsUnit.Millimeter;
                // The upper frame is 82 - margin * 2 - 3 mm tall, so its bottom edge is margin +
                // 82 - margin * 2 - 3, the end point used by the vertical lines below; its width
                // leaves marginRight free on the right.
                garphics.DrawRectangle(pen1, margin, margin, width - margin * 2 - marginRight,
                     82 - margin * 2 - 3); //上部外边框
                
                float currY = margin + lineHeight;

                // 上部Logo下边线
                garphics.DrawLine(pen, new PointF(margin, currY), new PointF(width - margin - marginRight, currY));
                // currY steps down through the upper grid: each increment is the height of the row
                // above the next divider, for example 18 mm for the address row and 15 mm for the
                // receiver row.
                currY += 18;
                // 大地址下边线
                garphics.DrawLine(pen, new PointF(margin, currY), new PointF(width - margin - marginRight, currY));
                currY += 15;
                // 收件人部分下边线
                garphics.DrawLine(pen, new PointF(margin, currY), new PointF(width - margin - marginRight, currY));

                // 订单号下边线
                currY += 4.2f;
                // This shorter divider runs from margin + lineHeight, right of the narrow label
                // column, to rightColumnWidth before the right edge; the two dividers after it
                // start at margin + leftColumnWidth and span only the right side.
                garphics.DrawLine(pen, new PointF(margin + lineHeight, currY), new PointF(width - margin - rightColumnWidth, currY));
                // 签名区分割线
                currY += 7.8f;
                garphics.DrawLine(pen, new PointF(margin + leftColumnWidth, currY), new PointF(width - margin - marginRight, currY));
                // 代收人区下边线
                currY += 12.6f;
                garphics.DrawLine(pen, new PointF(margin + leftColumnWidth, currY), new PointF(width - margin - marginRight, currY));
                // 内件下边线
                currY += 11.3f;
                garphics.DrawLine(pen, new PointF(margin + lineHeight, currY), new PointF(width - margin - rightColumnWidth, currY));
                // 大地址左侧竖线
                float currX = margin + leftColumnWidth;
                // This vertical line spans exactly the 18 mm address row, from margin + lineHeight
                // to 18 mm lower.
                garphics.DrawLine(pen, new PointF(currX, margin + lineHeight), new PointF(currX, margin + lineHeight + 18));
                // 收件人与详细内容字样右侧竖线
                currX = margin + lineHeight;
                garphics.DrawLine(pen, new PointF(currX, margin + lineHeight + 18), new PointF(currX, margin + 82 - margin * 2 - 3));
                // 详细内容右侧竖线
                currX = margin + leftColumnWidth;
                // Starts at margin + lineHeight + 18 + 15, the receiver block's lower divider, so
                // the right column is split off only below that block.
                garphics.DrawLine(pen, new PointF(currX, margin + lineHeight + 18 + 15),
                    new PointF(currX, margin + 82 - margin * 2 - 3));

                /* 上联标题 */
                // Text is drawn in points at its millimetres: Mono's printer graphics place text
                // in points whatever the page unit. The frame lines stay in millimetres.
                garphics.PageUnit = GraphicsUnit.Point;
                // The upper title sits 8 mm left of the column boundary and 0.4 * paddingTop below
                // the frame top.
                garphics.DrawString("上联：此联由圆通速递留存", font10, brush, DPIUtil.MMToPt(margin + leftColumnWidth - 8, margin + paddingTop * 0.4f));

                // 大地址
                currY = margin + lineHeight + paddingTop;
                // The site box covers the right column across the 18 mm address row, so the
                // centred text stays inside the frame drawn above.
                SizeF resizeSite = new SizeF(rightColumnWidth, 18);
                RectangleF drawRectSite = new RectangleF(new PointF(leftColumnWidth + margin + 0.6f, currY), resizeSite);
                // A copy: Mono's GenericDefault is one shared object, the format of text drawn without one.
                StringFormat strFormatSite = new StringFormat(StringFormat.GenericDefault);
                strFormatSite.Alignment = StringAlignment.Center;
                // Texts longer than 2 characters use fontMid, while null, empty or 1 to 2
                // character ones use fontBig: a 2-character site gets fontBig and a 3-character
                // one gets fontMid.
                garphics.DrawString(form.ReceiverSite, !string.IsNullOrEmpty(form.ReceiverSite) && (form.ReceiverSite.Length > 2) ? fontMid : fontBig, brush, DPIUtil.MMToPt(drawRectSite), strFormatSite); 
                // currY restarts just below the address row; the three label characters then stack
                // lineHeight - 0.2 mm apart to form a vertical label.
                currY = margin + lineHeight + 18 + paddingTop * 0.5f;
                // 收件人字样
                garphics.DrawString("收", font10, brush, DPIUtil.MMToPt(margin + paddingLeft * 0.4f, currY));
                currY += lineHeight - 0.2f;
                garphics.DrawString("件", font10, brush, DPIUtil.MMToPt(margin + paddingLeft * 0.4f, currY));
                currY += lineHeight - 0.2f;
                garphics.DrawString("人", font10, brush, DPIUtil.MMToPt(margin + paddingLeft * 0.4f, currY));

                // 省市地区
                currY = margin + lineHeight * 4.5f + paddingTop;
                garphics.DrawString(form.ReceiverProvince + " - " + 
                        form.ReceiverCity + " - " + form.ReceiverTown, font10, brush,
                        DPIUtil.MMToPt(margin + lineHeight + paddingLeft, currY));
                // 邮编
                garphics.DrawString("邮编：" + form.ReceiverZipcode, font10, brush,
                        DPIUtil.MMToPt(margin + leftColumnWidth + lineHeight * 2.5f, currY));

                // 详细地址
                currY += lineHeight * 0.9f;
                // The address box spans the full width minus the margins, the label column and the
                // padding, and it is lineHeight * 4 tall, so longer text wraps inside it.
                SizeF resize = new SizeF(width - margin * 2 - lineHeight - paddingLeft * 2, lineHeight * 4);
                RectangleF drawRect = new RectangleF(new PointF(margin + lineHeight + paddingLeft, currY), resize);
                // From here on strFormatSite is left- and top-aligned; every later boxed
                // DrawString reuses this same instance, so these alignment settings carry over.
                strFormatSite.LineAlignment = StringAlignment.Near;
                strFormatSite.Alignment = StringAlignment.Near;
                garphics.DrawString(form.ReceiverAddress, font10, brush, DPIUtil.MMToPt(drawRect), strFormatSite);

                // 收件人姓名
                currY += 5.5f;
                // Name and phone sit at a fixed 0.4 * width, independent of where the address text
                // ends.
                garphics.DrawString(form.ReceiverName, font10, brush,
                        DPIUtil.MMToPt(margin + width * 0.4f, currY));
                // 收件人电话
                garphics.DrawString("电话：" + form.ReceiverMobile, font10, brush,
                        DPIUtil.MMToPt(margin + width * 0.4f + lineHeight * 4, currY));

                // 订单号
                currY += 5.5f;
                garphics.DrawString("订单号：" + form.OrderId, font8, brush,
                        DPIUtil.MMToPt(margin + lineHeight + paddingLeft, currY));
                // 详细内容
                currY += lineHeight * 1.5f;
                // The four-character detail label uses steps of lineHeight * 1.2, wider than the
                // receiver label's steps of lineHeight - 0.2.
                garphics.DrawString("详", font10, brush, DPIUtil.MMToPt(margin + paddingLeft * 0.4f, currY));
                currY += lineHeight * 1.2f;
                garphics.DrawString("细", font10, brush, DPIUtil.MMToPt(margin + paddingLeft * 0.4f, currY));
                currY += lineHeight * 1.2f;
                garphics.DrawString("内", font10, brush, DPIUtil.MMToPt(margin + paddingLeft * 0.4f, currY));
                currY += lineHeight * 1.2f;
                garphics.DrawString("容", font10, brush, DPIUtil.MMToPt(margin + paddingLeft * 0.4f, currY));

                // 内件
                currY = margin + 38;
                // currY is reset to a fixed margin + 38 rather than carried on, so the contents
                // text and the signature texts start from the same row.
                resize = new SizeF(leftColumnWidth - lineHeight - paddingLeft * 2, 30.5f);
                drawRect = new RectangleF(new PointF(margin + lineHeight + paddingLeft, currY + lineHeight), resize);
                garphics.DrawString("内件：普通货物，已验视", font8, brush, DPIUtil.MMToPt(drawRect), strFormatSite);
                // 收件人/代收人
                garphics.DrawString("收件人/代收人 签名", font9, brush, 
                        DPIUtil.MMToPt(margin + leftColumnWidth + paddingLeft, currY));
                // 收件人证件号
                garphics.DrawString("证件号：", font6, brush, 
                        DPIUtil.MMToPt(margin + leftColumnWidth + paddingLeft, currY + 6.5f));
                // 收件人签名时间
                garphics.DrawString("年       月       日", font6, brush, 
                        DPIUtil.MMToPt(margin + leftColumnWidth + rightColumnWidth * 0.5f, currY + 9));

                // The proxy signature block starts 12 mm below the receiver block; its grey note,
                // id line and date line are offset from this row.
                currY += 12;
                // 代收人
                garphics.DrawString("代收人姓名（签名）：", font9, brush,
                        DPIUtil.MMToPt(margin + leftColumnWidth + paddingLeft, currY));
                garphics.DrawString("已由收件人允许代为签收", font7, brushGray,
                        DPIUtil.MMToPt(margin + leftColumnWidth + 6, currY + 4));
                // 代收人证件号
                garphics.DrawString("证件号：", font6, brush,
                        DPIUtil.MMToPt(margin + leftColumnWidth + paddingLeft, currY + 7.5f));
                // 代收人签名时间
                garphics.DrawString("年       月       日", font6, brush,
                        DPIUtil.MMToPt(margin + leftColumnWidth + rightColumnWidth * 0.5f, currY + 9.8f));
                
                currY += 12.6f;
                // 免责条款
                resize = new SizeF(rightColumnWidth - marginRight, 19);
                drawRect = new RectangleF(new PointF(margin + leftColumnWidth + paddingLeft, currY), resize);
                strFormatSite.Alignment = StringAlignment.Near;
                garphics.DrawString("圆通速递将快件送达收件人地址，经收件人或收件人（寄件人）允许的代收人签字，视为送达。", font8, brush, DPIUtil.MMToPt(drawRect), strFormatSite);

                // 快递数量
                currY = margin + 74;
                // Quantity and weight use a fixed row at margin + 74; a Weight equal to the string
                // "0" prints as blank and any other value prints as is, 34 mm further right.
                garphics.DrawString("数量：" + form.OrderNum, font8, brush,
                        DPIUtil.MMToPt(margin + lineHeight + paddingLeft, currY));
                // 快递重量
                garphics.DrawString("重量：" + (form.Weight.Equals("0") ? string.Empty : form.Weight), font8, brush,
                        DPIUtil.MMToPt(margin + lineHeight + paddingLeft + 34, currY));

                //*************下部分开始************//
                currY = marginTop + 82;
                // 下部外边框
                garphics.PageUnit = GraphicsUnit.Millimeter;
                // PageUnit is switched back to Millimeter first, otherwise these lengths would be
                // read as points; the lower frame is 68 - marginTop * 3 mm tall.
                garphics.DrawRectangle(pen1, margin, currY, width - margin * 2 - marginRight, 68 - marginTop * 2 - marginTop); 
                // 下部Logo下边线
                currY += lineHeight;
                garphics.DrawLine(pen, new PointF(margin, currY), new PointF(width - margin - marginRight, currY));
                // 收件人部分上边线
                currY += 19;
                garphics.DrawLine(pen, new PointF(margin, currY), new PointF(width - margin - marginRight, currY)); 

                // 收件人部分左侧边线
                currX = margin + lineHeight;
                // Vertical lines in the lower copy run down to height - marginTop * 2 rather than
                // to the frame's bottom edge.
                garphics.DrawLine(pen, new PointF(currX, currY), new PointF(currX, height - marginTop * 2));
                // 收件人部分下边线
                currY += 19.5f;
                garphics.DrawLine(pen, new PointF(margin, currY), new PointF(width - margin - marginRight, currY));
                // 订单号下边线
                currY += 4.2f;
                garphics.DrawLine(pen, new PointF(margin + lineHeight, currY),
                    new PointF(width - margin - rightColumnWidth, currY));

                // 发件人下边线
                currY += 4.2f;
                garphics.DrawLine(pen, new PointF(margin + lineHeight, currY),
                    new PointF(width - margin - rightColumnWidth, currY));
                // 详细内容右侧竖线
                currX = margin + leftColumnWidth;
                // currY is rebuilt from the literal 83.5 instead of marginTop + 82, so it equals
                // the running value from the dividers above only when marginTop is 1.5.
                currY = 83.5f + lineHeight + 19 + 19.5f;
                garphics.DrawLine(pen, new PointF(currX, currY), new PointF(currX, height - marginTop * 2));
                // 详细内容右侧分割线
                currY += 12.8f;
                garphics.DrawLine(pen, new PointF(margin + leftColumnWidth, currY), new PointF(width - margin - marginRight, currY));

                /* 运单号与下联标题 */
                currY = marginTop + 82;
                garphics.PageUnit = GraphicsUnit.Point;
                garphics.DrawString("运 单 号：*" + form.ExpressCode + "*", font9, brush,
                        DPIUtil.MMToPt(margin + paddingLeft, currY + paddingTop + 0.3f));

                garphics.DrawString("下联：此联由收件人留存", font10, brush, 
                    DPIUtil.MMToPt(margin + leftColumnWidth - 4, currY + paddingTop * 0.4f));
                // 官网Logo和网址
                if (options != null && options.Contains("PrintLogo") && bool.Parse(options["PrintLogo"].ToString()))
                {
                    resize = new SizeF(50, 13);
                    drawRect = new RectangleF(new PointF(margin + 3, currY + 8), resize);
                    garphics.DrawImage(Resources.icon_yto_logo, DPIUtil.MMToPt(drawRect));
                    garphics.DrawString("http://www.yto.net.cn", font10, brush, DPIUtil.MMToPt(57, currY + 9));
                    garphics.DrawString("021-69777888", font10, brush, DPIUtil.MMToPt(57, currY + 14.5f));
                }
                /* 下联详细内容 */
                // 收件人字样
                currY = marginTop + 82 + lineHeight + 22; 
                // The label stack starts at lineHeight + 22, 2 mm below the province row at
                // lineHeight + 20.
                garphics.DrawString("收", font10, brush, DPIUtil.MMToPt(margin + paddingLeft * 0.4f, currY));
                currY += lineHeight - 0.2f;
                garphics.DrawString("件", font10, brush, DPIUtil.MMToPt(margin + paddingLeft * 0.4f, currY));
                currY += lineHeight - 0.2f;
                garphics.DrawString("人", font10, brush, DPIUtil.MMToPt(margin + paddingLeft * 0.4f, currY));

                // 省市地区
                currY = marginTop + 82 + lineHeight + 20; 
                garphics.DrawString(form.ReceiverProvince + " - " + 
                        form.ReceiverCity + " - " + form.ReceiverTown, font10, brush,
                        DPIUtil.MMToPt(margin + lineHeight + paddingLeft, currY));
                // 邮编
                garphics.DrawString("邮编：" + form.ReceiverZipcode, font10, brush,
                        DPIUtil.MMToPt(margin + leftColumnWidth + lineHeight * 2.5f, currY));

                // 详细地址
                currY += lineHeight * 0.9f; 
                resize = new SizeF(width - margin * 2 - lineHeight - paddingLeft * 2, lineHeight * 4);
                drawRect = new RectangleF(new PointF(margin + lineHeight + paddingLeft, currY), resize);
                garphics.DrawString(form.ReceiverAddress, font10, brush, DPIUtil.MMToPt(drawRect), strFormatSite);

                // 收件人姓名
                currY += 9;
                // The name row is 9 mm below the address start here, compared with 5.5 mm in the
                // upper copy.
                garphics.DrawString(form.ReceiverName, font10, brush,
                        DPIUtil.MMToPt(margin + width * 0.4f, currY));
                // 收件人手机
                garphics.DrawString("电话：" + form.ReceiverMobile, font10, brush,
                        DPIUtil.MMToPt(margin + width * 0.4f + lineHeight * 4, currY));

                // 订单号
                currY += 5.2f;
                garphics.DrawString("订 单 号：" + form.OrderId, font8, brush,
                        DPIUtil.MMToPt(margin + lineHeight + paddingLeft, currY));

                //详细内容
                garphics.DrawString("详", font10, brush, DPIUtil.MMToPt(margin + paddingLeft * 0.4f, currY + 1));
                // The label characters are 4.2 mm apart starting from currY + 1, the same step as
                // the sender rows that follow.
                garphics.DrawString("细", font10, brush, DPIUtil.MMToPt(margin + paddingLeft * 0.4f, currY + 1 + 4.2f));
                garphics.DrawString("内", font10, brush, DPIUtil.MMToPt(margin + paddingLeft * 0.4f, currY + 1 + 8.4f));
                garphics.DrawString("容", font10, brush, DPIUtil.MMToPt(margin + paddingLeft * 0.4f, currY + 1 + 12.6f));
                // 发件人
                currY += 4.2f;
                garphics.DrawString("发 件 人：" + form.SenderOrgan, font8, brush,
                        DPIUtil.MMToPt(margin + lineHeight + paddingLeft, currY));
                currY += 4.5f;
                garphics.DrawString("发货地址：" + form.SenderProvince + " - " +
                        form.SenderCity + " - " + form.SenderTown, font8, brush,
                        DPIUtil.MMToPt(margin + lineHeight + paddingLeft, currY));
                currY += 4.2f;
                // The sender address box excludes rightColumnWidth and is lineHeight * 3 tall, so
                // it wraps within the left column; the phone follows only 3.5 mm below its top.
                resize = new SizeF(width - margin * 2 - lineHeight - paddingLeft * 2 - rightColumnWidth, lineHeight * 3);
                drawRect = new RectangleF(new PointF(margin + lineHeight + paddingLeft, currY), resize);
                garphics.DrawString(form.SenderAddress, font8, brush, DPIUtil.MMToPt(drawRect), strFormatSite);
                currY += 3.5f;
                garphics.DrawString("电话：" + form.SenderMobile, font8, brush,
                        DPIUtil.MMToPt(margin + leftColumnWidth * 0.5f, currY));

                // The lower terms box is fixed at lineHeight + 39 below the lower copy's top, in
                // the right column, and is 11 mm tall.
                currY = marginTop + 82 + lineHeight + 39;
                resize = new SizeF(rightColumnWidth - marginRight, 11);
                drawRect = new RectangleF(new PointF(margin + leftColumnWidth + paddingLeft + 0.8f, currY), resize);
                strFormatSite.Alignment = StringAlignment.Near;
                garphics.DrawString("此运单仅供圆通速递签约客户使用，相关责任义务以双方合作合同为准。",
                     font8, brush, DPIUtil.MMToPt(drawRect), strFormatSite); 

                // The extension starts at marginTop * 2 + height, past the base layout; it fits on
                // the paper only because Print(string) enlarged the page by extendHeight.
                currY = marginTop * 2 + height;
                // 先画个框
                garphics.PageUnit = GraphicsUnit.Millimeter;
                // The frame is 90 - margin * 2 - 4 mm tall; the two separators below cut only its
                // 5 mm header row into code, name and quantity columns at 22 and 85 mm from
                // margin.
                garphics.DrawRectangle(pen1, margin, currY, width - margin * 2 - marginRight, 90 - margin * 2 - 4);
                // 分割
                currX = margin + 22;
                garphics.DrawLine(pen, new PointF(currX, currY), new PointF(currX, currY + 5)); 
                currX = margin + 85;
                garphics.DrawLine(pen, new PointF(currX, currY), new PointF(currX, currY + 5)); 

                garphics.PageUnit = GraphicsUnit.Point;
                garphics.DrawString("编码", font8, brush, DPIUtil.MMToPt(margin + 8, currY + paddingTop + 0.3f));
                garphics.DrawString("产品名称", font8, brush,
                        DPIUtil.MMToPt(margin + 49, currY + paddingTop + 0.3f));
                garphics.DrawString("数量", font8, brush, DPIUtil.MMToPt(margin + 88, currY + paddingTop + 0.3f));
                currY += 5;
                // Back to Millimeter for the header's lower line, then to Point for the rows,
                // because each switch changes how later coordinates are read.
                garphics.PageUnit = GraphicsUnit.Millimeter;
                garphics.DrawLine(pen, new PointF(margin, currY),
                    new PointF(width - margin - marginRight, currY));

                garphics.PageUnit = GraphicsUnit.Point;
                // Rows are drawn only when ExtendData is non-null, and it must then hold a
                // List<TakelistItem>: the as cast yields null for any other type, and the foreach
                // then throws.
                if (form.ExtendData != null)
                {
                    currY += 0.5f;
                    List<TakelistItem> skuItems = form.ExtendData as List<TakelistItem>;
                    foreach (TakelistItem item in skuItems)
                    {
                        // The code column shows SkuCode, or Code when SkuCode is null or empty;
                        // the name column joins Name and SkuName with a space.
                        garphics.DrawString(string.IsNullOrEmpty(item.SkuCode) ? item.Code : item.SkuCode, font8, brush, DPIUtil.MMToPt(margin + 1, currY));
                        garphics.DrawString(item.Name + " " + item.SkuName, font8, brush,
                                DPIUtil.MMToPt(margin + 23, currY));
                        garphics.DrawString(item.Num.ToString(), font8, brush,
                                DPIUtil.MMToPt(margin + 87, currY));
                        // Rows are 4 mm apart with no cap on their count: 10 items use 40 mm below
                        // the header.
                        currY += 4;
                    }
                }


                // currY jumps to a fixed 239 mm, independent of the margins and of how many item
                // rows were drawn.
                currY = 239;
            garphics.DrawString("订单号：" + form.OrderId, font8, brush, DPIUtil.MMToPt(50, currY));
            garphics.DrawString("实付款：" + form.OrderPayment + "元  运费：" + form.OrderPostFee + "元",
                       font8, brush, DPIUtil.MMToPt(50, currY + 4.5f));
            resize = new SizeF(width - paddingLeft * 2 - marginRight, 20);
            // The note box starts 12.4 mm above that row, at 226.6 mm; it is 20 mm tall and spans
            // the width minus padding and marginRight.
            drawRect = new RectangleF(new PointF(margin + 1.0f, currY - 5.4f - 7), resize);
            // A null or empty buyer message or seller note prints the literal 无 instead, and "\n"
            // moves the message and note onto a second line.
            garphics.DrawString(form.SellerNick + "    买家昵称：" + form.OrderNick + "\n买家留言：" + (!string.IsNullOrEmpty(form.BuyerMessage) ? form.BuyerMessage : "无") + "  卖家备注：" + (!string.IsNullOrEmpty(form.OrderNote) ? form.OrderNote : "无"),
                        font8, brush, DPIUtil.MMToPt(drawRect), strFormatSite);
            // 切换到点单位 (on a page in pixels Mono prints no number under the lower barcode)
            garphics.PageUnit = GraphicsUnit.Point;
            // This must come after every millimetre-based call, because the PageUnit change
            // affects all later drawing. The barcode positions are in hundredths of an inch:
            // the upper one is at y 26 and the lower one at y 942.
            DrawCodebar(garphics, brush, form.ExpressCode, new Point(2, 26));
            // Both barcodes encode ExpressCode: the upper one through the inherited DrawCodebar
            // and the lower one through DrawCodebar1 below, each at a fixed origin.
            DrawCodebar1(garphics, brush, form.ExpressCode, new Point(2, 942));
        }

        #region 画条形码
        /// <summary>
        /// 画条形码
        /// </summary>
        /// <param name="garphics"></param>
        /// <param name="brush"></param>
        protected void DrawCodebar1(System.Drawing.Graphics garphics, System.Drawing.SolidBrush brush, string expressCode, Point point)
        {
            // An empty code draws an error caption at point instead of a barcode; a null code
            // throws on Length.
            if (expressCode.Length > 0)
            {
                // A new BarcodeControl is created on each call and used only to render; it is
                // never added to a form.
                Cobainsoft.Windows.Forms.BarcodeControl bc = new Cobainsoft.Windows.Forms.BarcodeControl();
                bc.Data = expressCode;
                bc.BarcodeType = Cobainsoft.Windows.Forms.BarcodeType.EAN128;
                bc.Font = font8; 
                bc.HorizontalAlignment = Cobainsoft.Windows.Forms.BarcodeHorizontalAlignment.Center;
                bc.InvalidDataAction = Cobainsoft.Windows.Forms.InvalidDataAction.Default;
                bc.Caption = null;
                bc.CopyRight = null;
                bc.ShowCode39StartStop = true;
                bc.Size = new System.Drawing.Size(180, 40);
                System.Drawing.Rectangle rect = bc.ClientRectangle;
                // Only the origin comes from point; the width and height come from the control's
                // client rectangle, which follows the 180 by 40 Size set above.
                rect = new Rectangle(point.X, point.Y, rect.Width, rect.Height);
                bc.Draw(garphics, rect, System.Drawing.GraphicsUnit.Inch, 0.01f, Cobainsoft.Windows.Forms.BarcodeDrawFlags.Default, null);
            }
            else
            {
                garphics.DrawString("条码值错误", font10, brush, point);
            }
        }
        #endregion
    }
}
