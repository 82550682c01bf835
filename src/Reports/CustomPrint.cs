/*
 * Prints express waybills for a list of ExpressMessage records in two ways.
 * CustomPrintYTOExtend180 appends optional buyer-message and memo lines to each record's goods
 * text, then hands the list to a FastReport template, preferring an organisation-specific file.
 * CustomPrintSF drives a PrintDocument itself: Print sets the printer and a paper size from width
 * and Height, and each PrintPage event draws the next record, advancing a shared pageIndex until
 * the list runs out. Frame lines are drawn in millimetres and text and barcodes in points, so the
 * page unit is switched back and forth within one label.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using Evmenia.DranoNo.Windows.Entities;
using System.Windows.Forms;
using System.Collections.Generic;
using Jayrock.Json;
using System.Drawing.Imaging;
using Cobainsoft.Windows.Forms;
using Evmenia.DranoNo.Windows;
using FastReport;
using Evmenia.DranoNo.Windows.Reports.WLB;

namespace Evmenia.DranoNo.Windows.Reports
{
	#region 圆通180标准
	internal class CustomPrintYTOExtend180 : CustomPrintYTO
	{
		/// <summary>
		/// Rewrites OrderWareExplain on every passed message, so the caller's objects change. The
		/// base's GetWareExplain result gains a buyer-message line or a memo line only when that
		/// option is present, parses as true and the message field is non-empty; Boolean.Parse
		/// throws on any value other than true or false.
		/// </summary>
		public CustomPrintYTOExtend180(List<ExpressMessage> contentList)
			: base(contentList)
		{
			this.contentList = contentList;

			foreach (ExpressMessage em in contentList)
			{
				string explain = GetWareExplain(em);
				// With options null nothing is appended and the base text is stored unchanged.
				if(options!=null)
				{
					if (options.Contains("BuyerMessage") && Boolean.Parse(options["BuyerMessage"].ToString()) && !String.IsNullOrEmpty(em.BuyerMessage))
					{
						explain += "\n买家留言：" + em.BuyerMessage;
					}
					if (options.Contains("Memo") && Boolean.Parse(options["Memo"].ToString()) && !String.IsNullOrEmpty(em.OrderNote))
					{
						explain += "\n备注：" + em.OrderNote;
					}
				}
				em.OrderWareExplain = explain;
			}
		}

		// 报表文件（130 面单换用自己的文件）
		protected virtual string ReportFile
		{
			get { return "rptExpressYtoOfficial180.frx"; }
		}

		#region 打印
		/// <summary>
		/// 打印
		/// </summary>
		/// <returns>打印成功返回true</returns>
		public override bool Print(string printer)
		{
			if (contentList == null || contentList.Count == 0)
			{
				return false;
			}
			string reportFile1 = ReportFile;
			// Inserts the OrganId before the extension, e.g. rptExpressYtoOfficial180.frx with
			// OrganId 12 becomes rptExpressYtoOfficial180_12.frx; if that file is absent, the
			// generic name under Reports is tried instead.
			string reportFile = reportFile1.Replace(".frx", "_" + Utility.Ticket.OrganId + ".frx");
			//检查是否存在组织专属模板
			string path = Application.StartupPath + @"/Reports/" + reportFile;
			if (!System.IO.File.Exists(path))
			{
				path = Application.StartupPath + @"/Reports/" + reportFile1;
			}

			Report report = new Report();
			// When neither template exists, the user is told and false is returned before any data
			// is registered.
			if (System.IO.File.Exists(path))
			{
				report.Load(path);
			}
			else
			{
				MessageBox.Show("无法加载报表文件");
				return false;
			}
			// The template reads the records through this data source name.
			report.RegisterData(contentList, "ExpressForm");
			try
			{
				// Preview opens a viewer instead of printing; otherwise the report is prepared
				// first, because PrintPrepared prints an already prepared report, and is then sent
				// to the named printer.
				if (Preview)
				{
					report.Show();
				}
				else
				{
					report.Prepare();
					PrinterSettings settings = new PrinterSettings();
					settings.PrinterName = printer;
					report.PrintPrepared(settings);
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show("显示报表时错误：" + ex.Message);
				return false;
			}
			finally
			{
				// Runs on every path, including after an error message was shown.
				report.Dispose();
			}
			return true;
		}
		#endregion
	}
	#endregion

	#region 顺丰宽幅打印
	internal class CustomPrintSF
	{
		/// <summary>
		/// Records to print, one label page per element, in list order.
		/// </summary>
		protected List<ExpressMessage> contentList;
		/// <summary>
		/// Account appended after the payment method on sender-pays and third-party-pays labels.
		/// </summary>
		protected string sfaccount;
		/// <summary>
		/// Parsed from UserSetting.SFELogisticsOption; only the WareExplain key is read in this
		/// class.
		/// </summary>
		protected JsonObject options;
		/// <summary>
		/// Index of the record the next PrintPage event draws; Print resets it so a reused instance
		/// starts at the first record.
		/// </summary>
		private int pageIndex = 0;
		/// <summary>
		/// Page height in millimetres; derived classes override it for longer paper.
		/// </summary>
		protected virtual float Height
		{
			get
			{
				return 150;
			}
		}
		/// <summary>
		/// Layout values in millimetres: a 100 mm label with a 2 mm margin, so frame lines run from
		/// x 2 to 98.
		/// </summary>
		protected float width = 100;
		protected float margin = 2;
		protected float paddingLeft = 3;
		protected float paddingTop = 0.6f;
		protected float fontHeight = 3.8f;

		/// <summary>
		/// pen draws the thin frame lines; pen1 is 1 mm wide once the unit is millimetres and draws
		/// the two thick separators.
		/// </summary>
		protected Pen pen = new Pen(Color.Black, 0.08f);
		protected Pen pen1 = new Pen(Color.Black, 1);
		protected SolidBrush brush = new SolidBrush(Color.Black);
		// In World units, which a page in points draws at their size (Mono scales a Point font again there).
		protected Font font7 = new Font("微软雅黑", 7,GraphicsUnit.World);
		protected Font font28 = new Font("微软雅黑", 28, GraphicsUnit.World);
		protected Font font16 = new Font("微软雅黑", 16, GraphicsUnit.World);
		protected Font font10 = new Font("微软雅黑", 10, GraphicsUnit.World);
		protected Font font12 = new Font("微软雅黑", 12,GraphicsUnit.World);
		/// <summary>
		/// The constructor appends the first receiver's name; the result names both the paper size
		/// and the print job.
		/// </summary>
		protected string title = "顺丰电子面单";

		/// <summary>
		/// Needs at least one record, since the title reads the first element before anything
		/// checks the list.
		/// </summary>
		public CustomPrintSF(List<ExpressMessage> contentList, string sfaccount)
		{
			this.contentList = contentList;
			this.sfaccount = sfaccount;
			title += "-" + contentList[0].ReceiverName;
			LoadOptions();
		}
		protected void LoadOptions()
		{
			// Created before parsing so options is non-null afterwards; a parse failure is only
			// logged, and lookups then see whatever keys were read, falling back to defaults.
			options = new JsonObject();
			try
			{
				options.Import(new JsonTextReader(new System.IO.StringReader(UserSetting.SFELogisticsOption)));
			}
			catch (Exception exp)
			{
				Utility.WriteLine(exp.ToString());
			}
		}

		public bool Print(string printer)
		{
			pageIndex = 0;
			if (contentList == null || contentList.Count == 0)
			{
				return false;
			}

			// A null printer selects UserSetting.DefaultPrinter; an empty name in either case goes
			// through SetPrinter's fallback.
			PrintDocument printDoc = new PrintDocument();
			bool success = false;
			if (printer != null)
			{
				success = SetPrinter(printDoc, printer);
			}
			else
			{
				success = SetPrinter(printDoc, UserSetting.DefaultPrinter);
			}
			if (!success)
			{
				return false;
			}
			// PaperSize takes hundredths of an inch. Millimetres times 10 pass through CMToIN,
			// which yields that unit if it divides by 2.54: 100 mm gives 1000, then 393.7, rounded
			// up to 394; a Height of 150 gives 591.
			printDoc.DefaultPageSettings.PaperSize = new PaperSize(title, (int)Math.Ceiling(DPIUtil.CMToIN(width * 10)), (int)Math.Ceiling(DPIUtil.CMToIN(Height * 10)));
			printDoc.DefaultPageSettings.Margins = new Margins(0, 0, 0, 0);
			printDoc.DocumentName = title;
			// PrintDocument.Print calls this handler synchronously, once per page, until
			// HasMorePages is false.
			printDoc.PrintPage += new PrintPageEventHandler(PrintPage);
			try
			{
				printDoc.Print();
			}
			catch (Exception ex)
			{
				MessageBox.Show("打印“" + title + "”时发生错误：" + ex.Message);
				return false;
			}
			return true;
		}

		public bool Print()
		{
			return this.Print(null);
		}

		private bool SetPrinter(PrintDocument printDoc, string printer)
		{
			// An empty name falls back to the name the new PrintDocument already holds; if that is
			// empty too, the user is asked to lock a printer and false is returned.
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

		private void PrintPage(object sender, PrintPageEventArgs ev)
		{
			// Draws one record per event and asks for another page while records remain, e.g.
			// three records draw indices 0, 1 and 2, and the third sets HasMorePages to false.
			ExpressMessage em = contentList[pageIndex];
			Print(ev.Graphics, em);
			pageIndex++;
			ev.HasMorePages = (pageIndex < contentList.Count);
		}

		/// <summary>
		/// Draws one 100 mm wide label: a top panel from y 2 to 87 with sender, receiver,
		/// destination, service type, payment and the main barcode, and a footer box from y 93 to
		/// 148 repeating sender and receiver with the order id, goods text and a smaller barcode.
		/// Positions are millimetres from the page corner.
		/// </summary>
		protected virtual void Print(Graphics garphics, ExpressMessage form)
		{
			garphics.PageUnit = GraphicsUnit.Millimeter;
			// The horizontal lines fall at y 12, 23.5, 40 and 71; the two thick ones are moved up
			// by half of pen1's width so their lower edge sits on that y.
			garphics.DrawRectangle(pen, margin, margin, width - margin * 2, 85);
			float currentY = 10 + margin;
			garphics.DrawLine(pen, new PointF(margin, currentY), new PointF(width - margin, currentY));
			currentY += 11.5f;
			garphics.DrawLine(pen, new PointF(margin, currentY), new PointF(width - margin, currentY));
			currentY += 16.5f;
			garphics.DrawLine(pen1, new PointF(margin, currentY - pen1.Width / 2), new PointF(width - margin, currentY - pen1.Width / 2));
			currentY += 31;
			garphics.DrawLine(pen1, new PointF(margin, currentY - pen1.Width / 2), new PointF(width - margin, currentY - pen1.Width / 2));

			// The right column begins 27 mm from the right edge, at x 71, from y 12 to 71; the
			// short lines at y 60 and 65.5 mark off the receiver and courier signature cells.
			float currentX = width - margin - 27;
			garphics.DrawLine(pen, new PointF(currentX, margin + 10), new PointF(currentX, margin + 69));
			garphics.DrawLine(pen, new PointF(currentX, margin + 58), new PointF(width - margin, margin + 58));
			garphics.DrawLine(pen, new PointF(currentX, margin + 63.5f), new PointF(width - margin, margin + 63.5f));

			// Text is drawn in points at its millimetres: Mono's printer graphics place text in
			// points whatever the page unit. The frame lines stay in millimetres.
			garphics.PageUnit = GraphicsUnit.Point;
			garphics.DrawString("1/1", font10, brush, DPIUtil.MMToPt(margin + 60, margin + 3));
			// The large E appears only for express_type 3, which GetExpressType maps to this name.
			if ("电商特惠".Equals(GetExpressType(form.ExtendData)))
			{
				garphics.DrawString("E", font28, brush, DPIUtil.MMToPt(margin + 85, margin - 1.5f));
			}


			currentY = margin + 10 + paddingTop;
			garphics.DrawString("寄件：" + form.SenderName, font7, brush, DPIUtil.MMToPt(margin + paddingLeft, currentY));
			garphics.DrawString(form.SenderMobile + " " + form.SenderTel, font7, brush, DPIUtil.MMToPt(margin + paddingLeft + 30, currentY));
			// Right-column text starts at x 71.6; paddingTop serves as the horizontal inset here.
			currentX = width - margin - 27 + paddingTop;
			garphics.DrawString("原寄地", font7, brush, DPIUtil.MMToPt(currentX, currentY));
			garphics.DrawString(form.SenderSite, font16, brush, DPIUtil.MMToPt(currentX + paddingLeft, currentY + fontHeight));
			currentY += fontHeight;
			// Sender address box is 63 x 8 mm; EllipsisWord cuts text that does not fit at a word
			// boundary and ends it with an ellipsis.
			SizeF size = new SizeF(69 - paddingLeft * 2, 8);
			RectangleF senderAddress = new RectangleF(new PointF(margin + paddingLeft, currentY), size);
			StringFormat format = StringFormat.GenericDefault;
			format.Trimming = StringTrimming.EllipsisWord;

			garphics.DrawString(form.SenderFullAddress, font7, brush, DPIUtil.MMToPt(senderAddress), format);

			currentY = margin + 21.5f + paddingTop;
			garphics.DrawString("收件：" + form.ReceiverName, font7, brush, DPIUtil.MMToPt(margin + paddingLeft, currentY));
			garphics.DrawString(form.ReceiverMobile + " " + form.ReceiverTel, font7, brush, DPIUtil.MMToPt(margin + paddingLeft + 30, currentY));
			garphics.DrawString("目的地", font7, brush, DPIUtil.MMToPt(currentX, currentY));
			garphics.DrawString(form.ReceiverSite, font28, brush, DPIUtil.MMToPt(currentX, currentY + fontHeight - paddingTop));
			currentY += fontHeight;
			// Receiver address gets the same 63 mm width but 15 mm of height, starting at y 27.9.
			size = new SizeF(69 - paddingLeft * 2, 15);
			RectangleF receiverAddress = new RectangleF(new PointF(margin + paddingLeft, currentY), size);
			format = StringFormat.GenericDefault;
			format.Trimming = StringTrimming.EllipsisWord;

			garphics.DrawString(form.ReceiverFullAddress, font7, brush, DPIUtil.MMToPt(receiverAddress), format);

			// Service label at y 40.6, the type name 4.4 mm lower, and the weight another 7.6 mm
			// down at x 83.6.
			currentY = margin + 38 + paddingTop;
			garphics.DrawString("业务类型", font7, brush, DPIUtil.MMToPt(currentX, currentY));
			currentY += (fontHeight + paddingTop);
			garphics.DrawString(GetExpressType(form.ExtendData), font16, brush, DPIUtil.MMToPt(currentX, currentY));

			currentY += fontHeight * 2;
			garphics.DrawString(form.Weight, font12, brush, DPIUtil.MMToPt(currentX + margin + 10, currentY));

			currentY = margin + 59;
			garphics.DrawString("收件人", font7, brush, DPIUtil.MMToPt(currentX, currentY));
			currentY = margin + 64.4f;
			garphics.DrawString("派件人", font7, brush, DPIUtil.MMToPt(currentX, currentY));

			// Payment line at y 72.6; the insured-value and COD lines, when those services exist,
			// follow 0.9 and 1.8 line heights lower (about 3.4 and 6.8 mm).
			currentY = margin + 70 + paddingTop;
			garphics.DrawString("付款方式：" + GetPayMethod(form.ExtendData, sfaccount), font7, brush, DPIUtil.MMToPt(margin + paddingLeft, currentY));
			SFAddedService service = GetAddedService(form.ExtendData, "INSURE");
			if (service != null)
			{
				garphics.DrawString("保价声明值：" + service.value + "元", font7, brush, DPIUtil.MMToPt(margin + paddingLeft, currentY + fontHeight * 0.9f));
			}
			service = GetAddedService(form.ExtendData, "COD");
			if (service != null)
			{
				garphics.DrawString("代收货款金额：" + service.value + "元\t卡号：" + service.value1, font7, brush, DPIUtil.MMToPt(margin + paddingLeft, currentY + fontHeight * 2 * 0.9f));
			}
			// The order note is set in italic in a 63 x 15 mm box starting at y 77.
			Font fontItalic = new Font("微软雅黑", 7, FontStyle.Italic, GraphicsUnit.World);
			size = new SizeF(69 - paddingLeft * 2, 15);
			RectangleF orderNote = new RectangleF(new PointF(margin + paddingLeft, (currentY + fontHeight + paddingTop)), size);
			format = StringFormat.GenericDefault;
			format.Trimming = StringTrimming.EllipsisWord;

			garphics.DrawString(form.OrderNote, fontItalic, brush, DPIUtil.MMToPt(orderNote), format);

			// Signature and date prompts sit in the right column at y 77 and 82.6.
			currentY += fontHeight + paddingTop;
			garphics.DrawString("收方签署：", font7, brush, DPIUtil.MMToPt(currentX, currentY));
			currentY += fontHeight + paddingTop * 3;
			garphics.DrawString("日期：          月      日", font7, brush, DPIUtil.MMToPt(currentX, currentY));

			// Footer layout: box from y 93 to 148, lines at 111.5, 122 and 126.5, and a divider at
			// x 60 down to y 122, leaving the right cell for sender and order id.
			int footBoxStartY = 85;

			currentY = margin + footBoxStartY + 6;
			garphics.PageUnit = GraphicsUnit.Millimeter;
			garphics.DrawRectangle(pen, margin, currentY, width - margin * 2, 55);
			currentY += 18.5f;
			garphics.DrawLine(pen, new PointF(margin, currentY), new PointF(width - margin, currentY));
			currentY += 10.5f;
			garphics.DrawLine(pen, new PointF(margin, currentY), new PointF(width - margin, currentY));
			currentY += 4.5f;
			garphics.DrawLine(pen, new PointF(margin, currentY), new PointF(width - margin, currentY));

			currentX = width - margin - 38;
			garphics.DrawLine(pen, new PointF(currentX, margin + footBoxStartY + 6), new PointF(currentX, margin + 120));

			currentY = margin + footBoxStartY + 6 + paddingTop;
			garphics.PageUnit = GraphicsUnit.Point;
			garphics.DrawString("寄件：" + form.SenderName, font7, brush, DPIUtil.MMToPt(currentX + margin, currentY));
			currentY += fontHeight;
			garphics.DrawString(form.SenderMobile + " " + form.SenderTel, font7, brush, DPIUtil.MMToPt(currentX + margin, currentY));
			currentY += fontHeight;
			size = new SizeF(38 - margin, 15);
			RectangleF sAddress = new RectangleF(new PointF(currentX + margin, currentY), size);
			format = StringFormat.GenericDefault;
			format.Trimming = StringTrimming.EllipsisWord;
			garphics.DrawString(form.SenderFullAddress, font7, brush, DPIUtil.MMToPt(sAddress), format);

			// Receiver text starts at y 112.2, just below the 111.5 line; its 55 mm address box
			// ends at the divider at x 60.
			currentY = margin + footBoxStartY + 6 + 18.5f + paddingTop + 0.1f;
			garphics.DrawString("收件：" + form.ReceiverName, font7, brush, DPIUtil.MMToPt(margin + paddingLeft, currentY));
			garphics.DrawString(form.ReceiverMobile + " " + form.ReceiverTel, font7, brush, DPIUtil.MMToPt(margin + paddingLeft + 20, currentY));
			currentY += fontHeight - 0.5f;
			size = new SizeF(58 - paddingLeft, 15);
			receiverAddress = new RectangleF(new PointF(margin + paddingLeft, currentY), size);
			format = StringFormat.GenericDefault;
			format.Trimming = StringTrimming.EllipsisWord;

			garphics.DrawString(form.ReceiverFullAddress, font7, brush, DPIUtil.MMToPt(receiverAddress), format);

			currentY = margin + footBoxStartY + 6 + 18.5f + paddingTop + 0.1f;
			garphics.DrawString("订单号：", font7, brush, DPIUtil.MMToPt(currentX + margin, currentY));
			currentY += fontHeight;
			garphics.DrawString(form.OrderId, font7, brush, DPIUtil.MMToPt(currentX + margin, currentY));

			// Column headings at y 122.8 between the 122 and 126.5 lines; the goods text fills a
			// 93 x 21.5 mm box from y 127.9.
			currentY = margin + footBoxStartY + 6 + 18.5f + 10.5f + paddingTop + 0.2f;
			garphics.DrawString("    托寄物                        SKU                          数量                     备注", font7, brush, DPIUtil.MMToPt(margin + paddingLeft, currentY));
			currentY += 4.5f + paddingTop;
			size = new SizeF(96f - paddingLeft, 21.5f);
			RectangleF rect = new RectangleF(new PointF(margin + paddingLeft, currentY), size);
			format = StringFormat.GenericDefault;
			format.Trimming = StringTrimming.EllipsisWord;
			garphics.DrawString(GetWareExplain(form), font7, brush, DPIUtil.MMToPt(rect), format);

			// Barcodes are placed in pixels through DPIUtil.CMToPx, so mm positions are scaled by
			// 0.1 to cm. For example, (2 + 3 + 1) * 0.1 = 0.6 cm across and (2 + 38 + 10) * 0.1 =
			// 5 cm down. The page stays in points, where Mono prints the numbers under them at font7's size (on a page
			// in pixels it drops them).
			garphics.PageUnit = GraphicsUnit.Point;
			ExpressLabel label = new ExpressLabel();
			label.Text = form.ExpressCode;
			label.Width = 6.5F;
			label.Height = 1.7F;
			label.Font = font7;
			DrawCodebar(garphics, brush, label, new Point(DPIUtil.CMToPx((margin + paddingLeft + 1) * .1F), DPIUtil.CMToPx((margin + 38 + 10) * .1F)));

			// Footer barcode: 5.5 x 1.5 cm at 0.5 cm across and (2 + 85 + 6 + 7) * 0.1 = 10 cm
			// down.
			label.Width = 5.5F;
			label.Height = 1.5F;
			label.Font = font7;
			DrawCodebar(garphics, brush, label, new Point(DPIUtil.CMToPx((margin + paddingLeft + 0) * .1F), DPIUtil.CMToPx((margin + footBoxStartY + 6 + 7) * .1F)));
		}
		/// <summary>
		/// Picks the goods text from the WareExplain option: a field name selects that
		/// OrderWareExplain variant, trimmed; a value such as Custom:Shoes returns Shoes as fixed
		/// text; any other value gives an empty string. With no such option, or options null,
		/// OrderWareExplain is used.
		/// </summary>
		protected string GetWareExplain(ExpressMessage form)
		{
			if (options != null && options.Contains("WareExplain"))
			{
				string explain = options["WareExplain"].ToString();
				switch (explain)
				{
					case "OrderWareExplain":
						return form.OrderWareExplain.Trim();
					case "OrderWareExplain1":
						return form.OrderWareExplain1.Trim();
					case "OrderWareExplain2":
						return form.OrderWareExplain2.Trim();
					case "OrderWareExplain3":
						return form.OrderWareExplain3.Trim();
					case "OrderWareExplain4":
						return form.OrderWareExplain4.Trim();
					case "OrderWareExplain5":
						return form.OrderWareExplain5.Trim();
					case "OrderWareExplain6":
						return form.OrderWareExplain6.Trim();
					case "OrderWareExplain7":
						return form.OrderWareExplain7.Trim();
					case "OrderWareExplain8":
						return form.OrderWareExplain8.Trim();
					case "OrderWareExplain9":
						return form.OrderWareExplain9.Trim();
					case "OrderWareExplain10":
						return form.OrderWareExplain10.Trim();
					case "OrderWareExplain11":
						return form.OrderWareExplain11.Trim();
					default:
						if (explain.StartsWith("Custom:"))
						{
							return explain.Substring(7);
						}
						break;
				}
				//还是要返回默认值
				return String.Empty;
			}
			return form.OrderWareExplain.Trim();
		}

		/// <summary>
		/// Maps ExtendData's express_type to a display name, e.g. 3 gives 电商特惠; unknown codes give
		/// an empty string. ExtendData must be a Dictionary&lt;string, object&gt; holding that key,
		/// or the lookup throws.
		/// </summary>
		private string GetExpressType(object data)
		{
			Dictionary<string, object> dict = data as Dictionary<string, object>;
			switch (dict["express_type"].ToString())
			{
				case "1":
					return "标准快递";
				case "2":
					return "顺丰标快陆运";
				case "3":
					return "电商特惠";
				case "7":
					return "电商速配";
				case "28":
					return "电商专配";
				case "13":
					return "物流普运";
				default:
					break;
			}
			return String.Empty;
		}

		/// <summary>
		/// Maps pay_method 1, 2 or 3 to sender, receiver or third-party payment; 1 and 3 append the
		/// account after a tab, and other codes give an empty string.
		/// </summary>
		private string GetPayMethod(object data, string account)
		{
			Dictionary<string, object> dict = data as Dictionary<string, object>;
			switch (dict["pay_method"].ToString())
			{
				case "1":
					return "寄方付\t月结账号：" + account;
				case "2":
					return "收方付";
				case "3":
					return "第三方付\t月结账号：" + account;
				default:
					break;
			}
			return String.Empty;
		}

		/// <summary>
		/// Returns the first added service whose name matches exactly, e.g. INSURE or COD; null
		/// when ExtendData has no addeds entry, it is not a List&lt;SFAddedService&gt;, or nothing
		/// matches.
		/// </summary>
		private SFAddedService GetAddedService(object data, string name)
		{
			Dictionary<string, object> dict = data as Dictionary<string, object>;
			if (dict.ContainsKey("addeds"))
			{
				List<SFAddedService> addeds = dict["addeds"] as List<SFAddedService>;
				if (addeds != null)
				{
					foreach (SFAddedService service in addeds)
					{
						if (name.Equals(service.name))
						{
							return service;
						}
					}
				}
			}
			return null;
		}

		#region 打印条码
		/// <summary>
		/// Draws a Code 128 barcode at the given pixel point. Blank or whitespace text prints a
		/// placeholder instead. Unless both Height and Width are above zero, a fixed 200 x 45 px
		/// size is used.
		/// </summary>
		public static void DrawCodebar(Graphics garphics, SolidBrush brush, ExpressLabel label, Point point)
		{
			// Surrounding whitespace is trimmed for both the emptiness test and the encoded data.
			if (label.Text.Trim().Length > 0)
			{
				BarcodeControl barcode = new BarcodeControl();
				barcode.Data = label.Text.Trim();
				barcode.BarcodeType = BarcodeType.CODE128;
				barcode.Font = label.Font;
				barcode.HorizontalAlignment = BarcodeHorizontalAlignment.Center;
				barcode.InvalidDataAction = InvalidDataAction.ShowException;
				barcode.Caption = null;
				barcode.CopyRight = null;
				if (label.Height > 0 && label.Width > 0)
				{
					// Width and Height are centimetres, e.g. the main label's 6.5 x 1.7 cm,
					// converted to pixels by CMToPx.
					barcode.Size = new Size(DPIUtil.CMToPx(label.Width), DPIUtil.CMToPx(label.Height));
				}
				else
				{
					barcode.Size = new Size(200, 45);
				}
				Rectangle rect = barcode.ClientRectangle;
				// Only the control's size is kept; the position comes from the caller's point.
				rect = new Rectangle(point.X, point.Y, rect.Width, rect.Height);
				barcode.Draw(garphics, rect, GraphicsUnit.Inch, 0.01f, 0, null);
			}
			else
			{
				garphics.DrawString("条码值错误", label.Font, brush, point);
			}
		}
		#endregion
	}
	#endregion

	internal class CustomPrintSFExtend210 : CustomPrintSF
	{
		/// <summary>
		/// A 210 mm page leaves room for a second footer copy below the base layout.
		/// </summary>
		protected override float Height
		{
			get
			{
				return 210;
			}
		}
		public CustomPrintSFExtend210(List<ExpressMessage> contentList, string sfaccount)
			: base(contentList, sfaccount)
		{
		}
		protected override void Print(Graphics garphics, ExpressMessage form)
		{
			// The base method leaves PageUnit at Point after its barcodes, so it must be set back
			// to mm before drawing more.
			base.Print(garphics, form);
			// The second footer repeats the base one 60 mm lower: box from y 153 to 208, divider
			// down to y 182, and one barcode at (2 + 145 + 6 + 9) * 0.1 = 16.2 cm down.
			garphics.PageUnit = GraphicsUnit.Millimeter;
			int footBoxStartY = 145;

			float currentY = margin + footBoxStartY + 6;
			garphics.DrawRectangle(pen, margin, currentY, width - margin * 2, 55);
			currentY += 18.5f;
			garphics.DrawLine(pen, new PointF(margin, currentY), new PointF(width - margin, currentY));
			currentY += 10.5f;
			garphics.DrawLine(pen, new PointF(margin, currentY), new PointF(width - margin, currentY));
			currentY += 4.5f;
			garphics.DrawLine(pen, new PointF(margin, currentY), new PointF(width - margin, currentY));

			float currentX = width - margin - 38;
			garphics.DrawLine(pen, new PointF(currentX, margin + footBoxStartY + 6), new PointF(currentX, margin + 180));

			currentY = margin + footBoxStartY + 6 + paddingTop;
			garphics.PageUnit = GraphicsUnit.Point;
			garphics.DrawString("寄件：" + form.SenderName, font7, brush, DPIUtil.MMToPt(currentX + margin, currentY));
			currentY += fontHeight;
			garphics.DrawString(form.SenderMobile + " " + form.SenderTel, font7, brush, DPIUtil.MMToPt(currentX + margin, currentY));
			currentY += fontHeight;
			SizeF size = new SizeF(38 - margin, 15);
			RectangleF sAddress = new RectangleF(new PointF(currentX + margin, currentY), size);
			StringFormat format = StringFormat.GenericDefault;
			format.Trimming = StringTrimming.EllipsisWord;
			garphics.DrawString(form.SenderFullAddress, font7, brush, DPIUtil.MMToPt(sAddress), format);

			currentY = margin + footBoxStartY + 6 + 18.5f + paddingTop + 0.1f;
			garphics.DrawString("收件：" + form.ReceiverName, font7, brush, DPIUtil.MMToPt(margin + paddingLeft, currentY));
			garphics.DrawString(form.ReceiverMobile + " " + form.ReceiverTel, font7, brush, DPIUtil.MMToPt(margin + paddingLeft + 20, currentY));
			currentY += fontHeight - 0.5f;
			size = new SizeF(58 - paddingLeft, 15);
			RectangleF receiverAddress = new RectangleF(new PointF(margin + paddingLeft, currentY), size);
			format = StringFormat.GenericDefault;
			format.Trimming = StringTrimming.EllipsisWord;

			garphics.DrawString(form.ReceiverFullAddress, font7, brush, DPIUtil.MMToPt(receiverAddress), format);

			currentY = margin + footBoxStartY + 6 + 18.5f + paddingTop + 0.1f;
			garphics.DrawString("订单号：", font7, brush, DPIUtil.MMToPt(currentX + margin, currentY));
			currentY += fontHeight;
			garphics.DrawString(form.OrderId, font7, brush, DPIUtil.MMToPt(currentX + margin, currentY));

			currentY = margin + footBoxStartY + 6 + 18.5f + 10.5f + paddingTop + 0.2f;
			garphics.DrawString("    托寄物                        SKU                          数量                     备注", font7, brush, DPIUtil.MMToPt(margin + paddingLeft, currentY));
			currentY += 4.5f + paddingTop;
			size = new SizeF(96f - paddingLeft, 21.5f);
			RectangleF rect = new RectangleF(new PointF(margin + paddingLeft, currentY), size);
			format = StringFormat.GenericDefault;
			format.Trimming = StringTrimming.EllipsisWord;
			garphics.DrawString(GetWareExplain(form), font7, brush, DPIUtil.MMToPt(rect), format);

			garphics.PageUnit = GraphicsUnit.Point;
			ExpressLabel label = new ExpressLabel();
			label.Text = form.ExpressCode;
			label.Width = 5.5F;
			label.Height = 1.5F;
			label.Font = font7;
			DrawCodebar(garphics, brush, label, new Point(DPIUtil.CMToPx((margin + paddingLeft + 0) * .1F), DPIUtil.CMToPx((margin + footBoxStartY + 6 + 9) * .1F)));
		}
	}

	namespace WLB
	{
		#region EMS
		/// <summary>
		/// CpCode and Name are both the fixed value EMS.
		/// </summary>
		public class WlbEMS : WlbBase
		{
			public override string CpCode
			{
				get
				{
					return "EMS";
				}
			}

			public override string Name
			{
				get
				{
					return "EMS";
				}
			}
			/// <summary>
			/// 获取模板文件
			/// </summary>
			public override string GetReportFile(bool useTYMB180)
			{
				// useTYMB180 selects the .cnt template; otherwise the FastReport .frx file is
				// used.
				return useTYMB180 ? "rptExpressEms.cnt" : "rptExpressEms.frx";
			}

			/// <summary>
			/// 重设数据
			/// </summary>
			public override ExpressMessage ReBuildForm(ExpressMessage form)
			{
				// The form is returned unchanged, as the same instance.
				return form;
			}
		}
		#endregion
	}
}
