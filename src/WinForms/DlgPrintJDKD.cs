/*
 * Drives the label workflow for a batch of ExpressMessage items. The user reviews and edits each
 * message as a grid row, asks the remote waybill service for a delivery number per checked row,
 * prints labels through a FastReport template, or cancels numbers in the local store. The
 * constructor and Load resolve the seller nick, build `token` from the JSON option string and pick
 * the ware-explanation format from the template before the grid is filled. Create runs checkData,
 * then OrderCreate, which writes the edited cells back into each message, builds one request and
 * one waybill record per row and starts a BackgroundWorker. The worker reports one
 * JDKDOrderResponse per order to the UI thread, where successes go into `orderResponses`. Print
 * then accepts only orders found in that dictionary, and a cancel removes them from it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Evmenia.DranoNo.Windows.Entities;
using System.Text;
using System.Drawing;
using System.Drawing.Printing;
using System.ComponentModel;
using FastReport;
using FastReport.Data;
using Evmenia.DranoNo.Windows.Trans;
using Top.Api.Domain;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Dbase;

namespace Evmenia.DranoNo.Windows.WinForms
{
	/// <summary>
	/// Modal dialog; each grid row's Tag holds the ExpressMessage it was built from, and the
	/// order-id cell is the key that ties a row to worker results and to `orderResponses`.
	/// </summary>
	public class DlgPrintJDKD : BasicForm
	{
		/// <summary>
		/// Set to 1 whenever express info is saved for at least one trade, by a successful request
		/// or by a cancel; nothing here sets it back to 0. Callers read it through SuccessCount.
		/// </summary>
		private int sendSareSuccess = 0;
		/// <summary>
		/// The JSON section chosen in Load for the current seller, or the "自研授权" fallback section;
		/// Load writes a SessionKey entry only into the seller's own section.
		/// </summary>
		private Jayrock.Json.JsonObject JDKDOption;
		/// <summary>
		/// Stays null until Load finds a usable option section, and Load closes the dialog when it
		/// is still null. Every request reads its credentials, customer code and promise type from
		/// it.
		/// </summary>
		private JDKDToken token;
		private string SellerNick;
		private List<ExpressMessage> expressList = new List<ExpressMessage>();
		public List<ExpressMessage> ExpressList
		{
			get { return expressList; }
			set { expressList = value; }
		}
		/// <summary>
		/// Successful worker responses, keyed by order id and written on the UI thread; printing
		/// needs an entry here, and a cancel removes it. Re-submitting an order overwrites its
		/// entry.
		/// </summary>
		private Dictionary<string, JDKDOrderResponse> orderResponses = new Dictionary<string, JDKDOrderResponse>();
		/// <summary>
		/// OrderCreate fills this map completely on the UI thread before the worker starts, keyed
		/// by the order-id cell. The worker then adds routing data to the entries for result 100
		/// and saves them; entries are only overwritten, never removed.
		/// </summary>
		private Dictionary<string, WlbWaybillCodeV2> waybillCodeMap = new Dictionary<string, WlbWaybillCodeV2>();
		/// <summary>
		/// Key passed to the ExpressMessage indexer to fetch the goods description for column 4;
		/// ParseExplainFormat may replace this default.
		/// </summary>
		private string wareExplainFormat = "OrderWareExplain";
		/// <summary>
		/// Sent as both description and goods of every request; the option's WareKey entry
		/// overrides it.
		/// </summary>
		private String wareKey = "货物";
		/// <summary>
		/// QR code bytes cached per seller nick, so each nick's website is encoded once per dialog
		/// and not once per label.
		/// </summary>
		private Dictionary<string, byte[]> shopMailQRCodeList = new Dictionary<string, byte[]>();
		public ThreadSafeQueue<String> ExpnosQueue = new ThreadSafeQueue<String>();

		public int SuccessCount
		{
			get { return sendSareSuccess; }
			set { sendSareSuccess = value; }
		}
		/// <summary>
		/// ds must hold at least one message, because ds[0] is read. Only the first message's nick
		/// is checked: when it lacks the "JD:" prefix, the first cached status whose nick has that
		/// prefix and whose session key is longer than 10 characters is used; with none, the
		/// original nick stays.
		/// </summary>
		public DlgPrintJDKD(List<ExpressMessage> ds)
		{
			InitializeComponent();
			InitializeLastSize();
			ExpressList = ds;
			bindPrinterList();
			SellerNick = ds[0].SellerNick;
			if (!SellerNick.StartsWith("JD:"))
			{
				foreach (TaobaoStatus status in AppCache.TaobaoStatusList)
				{
					if (status.Nick.StartsWith("JD:") && status.SessionKey.Length > 10)
					{
						SellerNick = status.Nick;
						break;
					}
				}
			}
		}

		
		#region 打印机和模板选项
		/// <summary>
		/// Fills the printer list. It selects the configured default printer, or the system default
		/// when none is configured, and then lets the printer remembered under "E-JDKD" (saved by
		/// UpdatePrintStatus) take precedence.
		/// </summary>
		private void bindPrinterList()
		{
			string printerName = UserSetting.DefaultPrinter;
			// Assumes UserSetting.DefaultPrinter is non-null; an empty value falls back to the
			// printer a new PrintDocument reports.
			if (printerName.Length <= 0)
			{
				PrintDocument pd = new PrintDocument();
				printerName = pd.PrinterSettings.PrinterName;
			}
			lstPrinter.Items.Clear();
			try
			{
				for (int i = 0; i < PrinterSettings.InstalledPrinters.Count; i++)
				{
					String s = PrinterSettings.InstalledPrinters[i];
					lstPrinter.Items.Add(s);
					if (s.Equals(printerName))
					{
						lstPrinter.SelectedIndex = i;
					}
				}
				// Runs after the default is selected, so a remembered printer that is still
				// installed wins; one that is no longer installed leaves the default selected.
				if (UserSetting.ExpressTemplatePrinter.ContainsKey("E-JDKD"))
				{
					SelectedPrinter(UserSetting.ExpressTemplatePrinter["E-JDKD"]);
				}
			}
			catch (Win32Exception ex)
			{
				// A Win32Exception from enumerating printers is logged and reported, and the list
				// may stay empty, so Print will ask for a printer.
				Utility.WriteLine(ex.ToString());
				MessageBox.Show("没有可用打印机：" + ex.Message);
			}
		}

		//选择打印机
		private void SelectedPrinter(string printer)
		{
			// Exact, case-sensitive match on the item text; with no match the current selection
			// stays unchanged.
			for (int i = 0; i < lstPrinter.Items.Count; i++)
			{
				if (lstPrinter.Items[i].ToString().Equals(printer))
				{
					lstPrinter.SelectedIndex = i;
					break;
				}
			}
		}
		#endregion

		/// <summary>
		/// Turns the JSON option string into `token` and picks the template's ware format, then
		/// fills the grid. Example: if the JSON holds a key equal to SellerNick with CustomerId
		/// "C1", that section is used and gets a fresh SessionKey; otherwise the "自研授权" section
		/// supplies the customer id and whatever SessionKey it holds itself.
		/// </summary>
		private void DlgPrintJDKD_Load(object sender, EventArgs e)
		{
			if (!string.IsNullOrEmpty(UserSetting.JDELogisticsOption))
			{
				string customerId = null;
				Jayrock.Json.JsonObject jsonObject = new Jayrock.Json.JsonObject();
				try
				{
					// Any failure in this block, such as bad JSON, a section without CustomerId,
					// or a non-integer region id, lands in the catch below and shows the
					// not-configured message.
					jsonObject.Import(new Jayrock.Json.JsonTextReader(new System.IO.StringReader(UserSetting.JDELogisticsOption)));
					if (jsonObject.Contains(SellerNick))
					{
						JDKDOption = (jsonObject[SellerNick] as Jayrock.Json.JsonObject);
						JDKDOption["SessionKey"] = Utility.GetSessionKey(SellerNick);
						customerId = JDKDOption["CustomerId"].ToString();
					}
					// The fallback applies only when the seller section is absent or its
					// CustomerId is empty.
					if (string.IsNullOrEmpty(customerId) && jsonObject.Contains("自研授权"))
					{
						JDKDOption = (jsonObject["自研授权"] as Jayrock.Json.JsonObject);
						customerId = JDKDOption["CustomerId"].ToString();
					}
					if (JDKDOption != null)
					{
						// The token exists before the region ids are parsed, so a parse failure
						// further down shows the message yet keeps a partly filled token, and the
						// dialog still opens.
						token = new JDKDToken();
						token.CustomerId = customerId;
						if (JDKDOption.Contains("AppKey"))
						{
							token.AppKey = JDKDOption["AppKey"].ToString();
						}
						if (JDKDOption.Contains("AppSecret"))
						{
							token.AppSecret = JDKDOption["AppSecret"].ToString();
						}
						if (JDKDOption.Contains("SessionKey"))
						{
							token.SessionKey = JDKDOption["SessionKey"].ToString();
						}
						if (JDKDOption.Contains("TransType"))
						{
							token.TransType = JDKDOption["TransType"].ToString();
						}
						if (JDKDOption.Contains("PickMethod"))
						{
							token.PickMethod = JDKDOption["PickMethod"].ToString();
						}
						if (JDKDOption.Contains("ProvinceId"))
						{
							// Int32.Parse rather than Utility.ParseInt, so a non-numeric id throws
							// here instead of yielding a default.
							token.ProvinceId = Int32.Parse(JDKDOption["ProvinceId"].ToString());
						}
						if (JDKDOption.Contains("CityId"))
						{
							token.CityId = Int32.Parse(JDKDOption["CityId"].ToString());
						}
						if (JDKDOption.Contains("CountyId"))
						{
							token.CountyId = Int32.Parse(JDKDOption["CountyId"].ToString());
						}
						if (JDKDOption.Contains("TownId"))
						{
							token.TownId = Int32.Parse(JDKDOption["TownId"].ToString());
						}
						if (JDKDOption.Contains("WareKey"))
						{
							wareKey = JDKDOption["WareKey"].ToString();
						}
					}
				}
				catch (Exception)
				{
					MessageBox.Show("电子面单尚未配置");
				}
			}
			// With no token the dialog ends as Cancel before any row is bound.
			if (token == null)
			{
				MessageBox.Show("电子面单尚未配置");
				DialogResult = DialogResult.Cancel;
				return;
			}
			// The organization-specific template wins over the shared default; with neither file
			// present, wareExplainFormat keeps its default.
			string reportName = "rptExpressJdkd_" + Utility.Ticket.OrganId + ".frx";
			String reportFile = Application.StartupPath + "/Reports/" + reportName;
			if (System.IO.File.Exists(reportFile))
			{
				ParseExplainFormat(reportFile);
			}
			else
			{
				reportFile = Application.StartupPath + "/Reports/rptExpressJdkd.frx";
				if (System.IO.File.Exists(reportFile))
				{
					ParseExplainFormat(reportFile);
				}
			}
			BindTrades();
		}

		/// <summary>
		/// Scans the template text for a field reference "[快递单.&lt;caption&gt;]" for each candidate
		/// caption, in the dictionary's enumeration order, and keeps the first key found. Example:
		/// a template containing "[快递单.物件说明(名称+数量)]" and no earlier candidate selects
		/// OrderWareExplain5. Because the test is IndexOf &gt; 0, a match at position 0 is not
		/// counted.
		/// </summary>
		private void ParseExplainFormat(string reportFile)
		{
			Dictionary<string, string> formats = new Dictionary<string, string>();
			formats["OrderWareExplain"] = "物件说明(自动)";
			formats["OrderWareExplain1"] = "物件说明(编码+规格+数量)";
			formats["OrderWareExplain2"] = "物件说明(名称+规格+数量)";
			formats["OrderWareExplain3"] = "物件说明(编码+数量)";
			formats["OrderWareExplain4"] = "物件说明(规格+数量)";
			formats["OrderWareExplain5"] = "物件说明(名称+数量)";
			formats["OrderWareExplain6"] = "物件说明(编码+SKU本地名+数量)";
			formats["OrderWareExplain7"] = "物件说明(编码+规格+数量+货架)";
			formats["OrderWareExplain8"] = "物件说明(名称+SKU本地名+数量)";
			formats["OrderWareExplain9"] = "物件说明(编码+数量+货架)";
			string content = Utility.ReadTextFile(reportFile);
			// An empty or unreadable template leaves the format unchanged.
			if (!string.IsNullOrEmpty(content))
			{
				foreach (string key in formats.Keys)
				{
					if (content.IndexOf("[快递单." + formats[key] + "]") > 0)
					{
						wareExplainFormat = key;
						break;
					}
				}
			}
			content = null;
		}



		#region 订单操作
		/// <summary>
		/// Adds one row per message and keeps the message in Tag, so later steps can write edited
		/// cells back into it or clone it. Setting the header check box raises
		/// chkHeader1_CheckedChanged only when this changes its state.
		/// </summary>
		private void BindTrades()
		{
			grdTrades.Rows.Clear();
			foreach (ExpressMessage msg in ExpressList)
			{
				int rowIndex = grdTrades.Rows.Add(BuildListItem(msg));
				grdTrades.Rows[rowIndex].Tag = msg;
			}
			chkHeader1.Checked = true;
			grdTrades.CancelEdit(); // Mono edits the current check box cell and reads its "True" as unchecked
		}

		/// <summary>
		/// Builds the 18 cell values in the grid's column order, from colId through colMemo, so any
		/// column change in InitializeComponent must be mirrored here. The package count starts at
		/// "1". For cash-on-delivery trades the collection value is SellerCodFee when it is
		/// present, otherwise OrderPayment; any other trade type gets "0".
		/// </summary>
		private object[] BuildListItem(ExpressMessage form)
		{
			object[] item = new object[18];
			// Matches colId's TrueValue string, so new rows start checked.
			item[0] = "True";
			item[1] = "等待处理";
			item[2] = form.ExpressCode;
			item[3] = form.OrderId;
			item[4] = form[wareExplainFormat];
			item[5] = form.Weight;
			item[6] = "1";
			if ("cod".Equals(form.TradeType) || "货到付款".Equals(form.TradeType))
			{
				if (form.Trade != null && !string.IsNullOrEmpty(form.Trade.SellerCodFee))
				{
					item[7] = form.Trade.SellerCodFee;//代收货款
				}
				else
				{
					item[7] = form.OrderPayment;//代收货款
				}
			}
			else
			{
				item[7] = "0";
			}
			item[8] = form.ReceiverName;
			item[9] = form.ReceiverTel;
			item[10] = form.ReceiverMobile;
			item[11] = form.ReceiverProvince;
			item[12] = form.ReceiverCity;
			item[13] = form.ReceiverTown;
			item[14] = form.ReceiverAddress;
			item[15] = form.ReceiverZipcode;
			item[16] = form.BuyerMessage;
			item[17] = form.OrderNote;
			return item;
		}

		//获取所有勾选项
		private List<DataGridViewRow> GetCheckedRows(DataGridView grd)
		{
			// Reads EditedFormattedValue, so a check box still being edited counts by its new
			// state. bool.Parse accepts the "True"/"False" strings the column uses, and rows come
			// back in grid order.
			List<DataGridViewRow> checkedRows = new List<DataGridViewRow>();
			for (int i = 0; i < grd.Rows.Count; i++)
			{
				if (bool.Parse(grd.Rows[i].Cells[0].EditedFormattedValue.ToString()))
				{
					checkedRows.Add(grd.Rows[i]);
				}
			}
			return checkedRows;
		}

		//查找订单
		private YundaOrder FindOrder(List<YundaOrder> orders, string orderId)
		{
			// Linear search that returns the first order whose order_serial_no equals orderId, or
			// null; every order_serial_no must be non-null.
			foreach (YundaOrder order in orders)
			{
				if (order.order_serial_no.Equals(orderId))
				{
					return order;
				}
			}
			return null;
		}
		#endregion

		#region 单据创建
		//提交订单
		private void OrderCreate()
		{
			// Callers run checkData first, so the cells read below are expected to pass its rules.
			List<Jd.Api.Request.LdopWaybillReceiveRequest> orders = new List<Jd.Api.Request.LdopWaybillReceiveRequest>();
			List<DataGridViewRow> checkedRows = GetCheckedRows(grdTrades);
			if (checkedRows.Count <= 0)
			{
				MessageBox.Show("请先选择订单");
				return;
			}
			string tradeId;
			for (int i = 0; i < checkedRows.Count; i++)
			{
				//返回的订单检查一下，是否有修改。
				ExpressMessage msg = (checkedRows[i].Tag as ExpressMessage);
				// Writes the edited grid values back into the shared message, so these edits also
				// change the objects in ExpressList.
				tradeId = GetCellValue(checkedRows[i].Cells["colOrderId"]);
				// True when the order-id cell no longer equals the message's original OrderId,
				// meaning the user typed a different order id. In that case the main-number cell
				// is not sent and the platform code is fixed.
				bool haveMainNo = !msg.OrderId.Equals(tradeId);
				msg.OrderId = tradeId;
				msg.ReceiverName = GetCellValue(checkedRows[i].Cells["colName"]);
				msg.ReceiverProvince = GetCellValue(checkedRows[i].Cells["colState"]);
				msg.ReceiverCity = GetCellValue(checkedRows[i].Cells["colCity"]);
				msg.ReceiverTown = GetCellValue(checkedRows[i].Cells["colDistrict"]);
				msg.ReceiverAddress = GetCellValue(checkedRows[i].Cells["colAddress"]);
				msg.ReceiverTel = GetCellValue(checkedRows[i].Cells["colPhone"]);
				msg.ReceiverMobile = GetCellValue(checkedRows[i].Cells["colMobile"]);
				msg.ExpressCode = GetCellValue(checkedRows[i].Cells["colMainNo"]);
				msg.Weight = GetCellValue(checkedRows[i].Cells["colWeight"]);
				// GetCellValue returns null for an empty cell, and the count is passed to
				// Utility.ParseInt as it is.
				int packageCount = Utility.ParseInt(GetCellValue(checkedRows[i].Cells["colPackageCount"]));
				double collectionValue = Utility.ParseDouble(GetCellValue(checkedRows[i].Cells["colCollectionValue"]));
				// A positive value entered in the grid turns the order into cash on delivery,
				// whatever its original trade type.
				if (collectionValue > 0)
				{
					msg.TradeType = "货到付款";
					msg.OrderPayment = collectionValue.ToString();
				}

				//构建
				Jd.Api.Request.LdopWaybillReceiveRequest order = new Jd.Api.Request.LdopWaybillReceiveRequest();
				// With the order id unchanged, the main-number cell goes out in extendField3, and
				// only "JD:" sellers also send their order id as thrOrderId.
				if (!haveMainNo)
				{
					order.extendField3 = msg.ExpressCode;
					if (msg.SellerNick.StartsWith("JD:"))
					{
						order.salePlat = "0010001";
						order.thrOrderId = msg.OrderId;
					}
					else
					{
						order.salePlat = "0030001";
					}
				}
				else
				{
					order.extendField3 = null;
					order.salePlat = "0030001";
				}
				order.customerCode = token.CustomerId; //客户编码
				order.orderId = msg.OrderId;
				order.senderName = msg.SenderName;
				order.senderAddress = msg.SenderFullAddress;
				order.senderTel = msg.SenderTel;
				order.senderMobile = msg.SenderMobile;
				order.senderPostcode = msg.SenderZipcode;
				order.receiveName = msg.ReceiverName;
				// The parts are joined without separators: province "A", city "B", town "C" and
				// street "D" give "ABCD". The parts are also sent separately below.
				order.receiveAddress = msg.ReceiverProvince + msg.ReceiverCity + msg.ReceiverTown + msg.ReceiverAddress;
				order.province = msg.ReceiverProvince;
				order.city = msg.ReceiverCity;
				order.county = msg.ReceiverTown;
				order.receiveTel = msg.ReceiverTel;
				order.receiveMobile = msg.ReceiverMobile;
				order.postcode = msg.ReceiverZipcode;
				order.packageCount = packageCount; //启用多单时的包裹数	
				// Strips a "KG" suffix before parsing; unlike the guarded copy for the waybill
				// record below, this line needs Weight to be non-null.
				order.weight = Utility.ParseDouble(msg.Weight.Replace("KG", string.Empty));
				order.description = wareKey;
				order.remark = GetCellValue(checkedRows[i].Cells["colExplain1"]);
				order.goods = wareKey;
				// A missing or non-positive order quantity is sent as 1.
				order.goodsCount = Utility.ParseInt(msg.OrderNum);
				if (order.goodsCount <= 0)
				{
					order.goodsCount = 1;
				}
				order.vloumn = 0;
				if (collectionValue > 0)
				{
					// collectionValue is sent as a flag (1 or 0), and the amount itself goes in
					// collectionMoney.
					order.collectionValue = 1;
					order.collectionMoney = collectionValue;
				}
				else
				{
					order.collectionValue = 0;
				}
				// The configured TransType becomes promiseTimeType; the value the service returns
				// later is mapped to a printed name by GetPromiseTimeTypeName.
				order.promiseTimeType = Utility.ParseInt(token.TransType);

				orders.Add(order);

				// Local record for the store; WaybillCode starts as whatever went out in
				// extendField3 and is replaced by the delivery id when the request succeeds.
				WlbWaybillCodeV2 waybillCode = new WlbWaybillCodeV2();
				waybillCode.Branch = "京东直联";
				waybillCode.ProductType = "STANDARD_EXPRESS";
				waybillCode.SellerNick = msg.SellerNick;
				waybillCode.OrderId = tradeId;
				waybillCode.CP = "JDKD";
				waybillCode.WaybillCode = order.extendField3;
				waybillCode.Province = msg.ReceiverProvince;
				waybillCode.City = msg.ReceiverCity;
				waybillCode.Town = msg.ReceiverTown;
				waybillCode.Address = msg.ReceiverAddress;
				waybillCode.Mobile = msg.ReceiverMobile;
				// With no mobile number the landline is stored in its place.
				if (string.IsNullOrEmpty(waybillCode.Mobile))
				{
					waybillCode.Mobile = msg.ReceiverTel;
				}
				waybillCode.Name = msg.ReceiverName;
				if (!string.IsNullOrEmpty(msg.Weight))
				{
					waybillCode.Weight = Utility.ParseDecimal(msg.Weight.Replace("KG", string.Empty).Trim());
				}
				waybillCode.PrintConfig = GetCellValue(checkedRows[i].Cells["colExplain1"]);
				waybillCode.Memo = GetCellValue(checkedRows[i].Cells["colMemo"]);
				// Keyed by the order-id cell, the same key the worker reads back as order.orderId.
				waybillCodeMap[tradeId] = waybillCode;
			}
			if (orders.Count <= 0)
			{
				MessageBox.Show("没有可打印的订单数据");
				return;
			}
			Submit(orders);
		}

		//检查数据
		private bool checkData()
		{
			// Each rule overwrites row.ErrorText, so a row that breaks several rules shows only
			// the message of the last one; the method returns false if any checked row failed.
			bool hasError = false;
			List<DataGridViewRow> checkedRows = GetCheckedRows(grdTrades);
			for (int i = 0; i < checkedRows.Count; i++)
			{
				DataGridViewRow row = checkedRows[i];
				if (IsEmptyCell(row.Cells["colOrderId"]))
				{
					row.ErrorText = "订单编号为空";
					hasError = true;
				}
				if (IsEmptyCell(row.Cells["colPackageCount"]))
				{
					row.ErrorText = "包裹数为空";
					hasError = true;
				}
				if (Utility.ParseInt(row.Cells["colPackageCount"].Value.ToString()) <= 0)
				{
					row.ErrorText = "包裹数错误";
					hasError = true;
				}
				if (IsEmptyCell(row.Cells["colName"]))
				{
					row.ErrorText = "收件人为空";
					hasError = true;
				}
				if (IsEmptyCell(row.Cells["colState"]))
				{
					row.ErrorText = "省份/直辖市为空";
					hasError = true;
				}
				if (IsEmptyCell(row.Cells["colCity"]))
				{
					row.ErrorText = "城市为空";
					hasError = true;
				}
				if (IsEmptyCell(row.Cells["colAddress"]))
				{
					row.ErrorText = "街道地址为空";
					hasError = true;
				}
				if (IsEmptyCell(row.Cells["colPhone"]) && IsEmptyCell(row.Cells["colMobile"]))
				{
					row.ErrorText = "电话和手机号需提供一项";
					hasError = true;
				}
				else if (!IsEmptyCell(row.Cells["colMobile"]) && row.Cells["colMobile"].Value.ToString().IndexOf("**") >= 0)
				{
					// A mobile number with "**" in it is treated as masked and rejected, but only
					// when the number is present at all.
					row.ErrorText = "手机号不完整";
					hasError = true;
				}
			}
			return !hasError;
		}

		/// <summary>
		/// A cell counts as empty when its value is null or its text is empty.
		/// </summary>
		private bool IsEmptyCell(DataGridViewCell cell)
		{
			return cell.Value == null || string.IsNullOrEmpty(cell.Value.ToString());
		}

		/// <summary>
		/// Returns null, not an empty string, for a null value, so callers must allow null.
		/// </summary>
		private string GetCellValue(DataGridViewCell cell)
		{
			if (cell.Value == null)
			{
				return null;
			}
			return cell.Value.ToString();
		}

		#region 多线程
		private BackgroundWorker requestWorker;

		//提交订单
		private void Submit(List<Jd.Api.Request.LdopWaybillReceiveRequest> orders)
		{
			// CancelAsync only asks the earlier worker to stop before a new one is created. The
			// progress bar is sized to the order count, matching the i + 1 values the worker
			// reports.
			if (requestWorker != null)
			{
				requestWorker.CancelAsync();
			}
			Utility.ShowProgressBar(this, orders.Count, "正在准备...");
			requestWorker = new BackgroundWorker();
			requestWorker.WorkerSupportsCancellation = true;
			requestWorker.DoWork += new DoWorkEventHandler(requestWorker_DoWork);
			requestWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestWorker_RunWorkerCompleted);
			requestWorker.WorkerReportsProgress = true;
			requestWorker.ProgressChanged += new ProgressChangedEventHandler(requestWorker_ProgressChanged);
			requestWorker.RunWorkerAsync(orders);
		}

		//提交 工作
		void requestWorker_DoWork(object sender, DoWorkEventArgs e)
		{
			// Runs on the worker thread and sends one request per order in order. It only reads
			// `token` and `waybillCodeMap`; grid updates go through ReportProgress.
			List<Jd.Api.Request.LdopWaybillReceiveRequest> input = e.Argument as List<Jd.Api.Request.LdopWaybillReceiveRequest>;
			BackgroundWorker worker = (sender as BackgroundWorker);
			List<WlbWaybillCodeV2> waybillCodeList = new List<WlbWaybillCodeV2>();
			List<String> orderIds = new List<String>();
			for (int i = 0; i < input.Count; i++)
			{
				Jd.Api.Request.LdopWaybillReceiveRequest order = input[i];
				JdClient client = null;
				// Without an AppKey the client is built from the session key alone; otherwise key,
				// secret and session key are all passed.
				if (string.IsNullOrEmpty(token.AppKey))
				{
					client = new JdClient(token.SessionKey);
				}
				else
				{
					client = new JdClient(token.AppKey, token.AppSecret, token.SessionKey);
				}
				Jd.Api.Response.LdopWaybillReceiveResponse response = client.Request<Jd.Api.Response.LdopWaybillReceiveResponse>(order);
				JDKDOrderResponse orderResponse = new JDKDOrderResponse();
				string tid = order.orderId;
				orderResponse.orderId = tid;
				// A null or error response becomes "无法访问京东服务"; otherwise receiveorderinfoResult is
				// parsed as JSON and its resultCode picks the branch.
				if (response != null && !response.IsError)
				{
					Jayrock.Json.JsonObject json = new Jayrock.Json.JsonObject();
					try
					{
						json.Import(new Jayrock.Json.JsonTextReader(new System.IO.StringReader(response.receiveorderinfoResult)));
						string resultCode = json["resultCode"].ToString();
						if ("100".Equals(resultCode))
						{
							// On result "100" the routing data is copied into this order's waybill
							// record, and that record is queued for saving after the loop.
							orderResponse = ParseWaybillReceive(json, tid);
							if (waybillCodeMap.ContainsKey(tid))
							{
								WlbWaybillCodeV2 waybillCode = waybillCodeMap[tid];
								waybillCode.WaybillCode = orderResponse.deliveryId;
								waybillCode.ShortAddress = orderResponse.siteName;
								waybillCode.ShippingName = orderResponse.sourceSortCenterName;
								// Pairs are packed as "a,b": sourceCrossCode "12" and trolley "3"
								// are stored as "12,3". The "104" branch below splits them back.
								waybillCode.ShippingCode = orderResponse.sourceCrossCode + "," + orderResponse.sourceTabletrolleyCode;
								waybillCode.ConsigneeName = orderResponse.targetSortCenterName;
								waybillCode.ConsigneeCode = orderResponse.slideNo + "," + orderResponse.targetTabletrolleyCode;
								waybillCode.PackageCenterCode = orderResponse.road;
								// The time-limit name is stored only when aging is positive.
								if (orderResponse.aging > 0)
								{
									waybillCode.PackageCenterName = orderResponse.agingName;
								}
								waybillCodeList.Add(waybillCode);
							}
						}
						else if ("104".Equals(resultCode))
						{
							// On result "104" the order is reported as a duplicate, unless the
							// returned delivery id is already in the local store. In that case the
							// routing fields are restored from the stored record and the error is
							// cleared.
							orderResponse = ParseWaybillReceive(json, tid);
							orderResponse.error = "重复下单，请在原打单电脑重新打印";
							if (!string.IsNullOrEmpty(orderResponse.deliveryId))
							{
								WlbWaybillCodeV2 waybillCode = WlbWaybillCodeV2Manager.FindCodeByCode("JDKD", orderResponse.deliveryId);
								if (waybillCode != null)
								{
									orderResponse.error = null;
									orderResponse.siteName = waybillCode.ShortAddress;
									orderResponse.sourceSortCenterName = waybillCode.ShippingName;
									if (waybillCode.ShippingCode != null)
									{
										string[] ss = waybillCode.ShippingCode.Split(new char[] { ',' });
										// A stored pair that does not split into exactly two parts
										// leaves both fields unset.
										if (ss.Length == 2)
										{
											orderResponse.sourceCrossCode = ss[0];
											orderResponse.sourceTabletrolleyCode = ss[1];
										}
									}
									orderResponse.targetSortCenterName = waybillCode.ConsigneeName;
									if (waybillCode.ConsigneeCode != null)
									{
										string[] ss = waybillCode.ConsigneeCode.Split(new char[] { ',' });
										if (ss.Length == 2)
										{
											orderResponse.slideNo = ss[0];
											orderResponse.targetTabletrolleyCode = ss[1];
										}
									}
									orderResponse.road = waybillCode.PackageCenterCode;
									orderResponse.agingName = waybillCode.PackageCenterName;
									if (!string.IsNullOrEmpty(orderResponse.agingName))
									{
										// aging is set to 1 whenever a stored name exists, so the
										// record passes the same aging > 0 test as a fresh
										// response.
										orderResponse.aging = 1;
									}
									orderResponse.error = null;
								}
							}
						}
						else
						{
							Utility.WriteLine(response.receiveorderinfoResult);
							// Any other result code reports the service's resultMessage, and the
							// raw reply is logged.
							orderResponse.error = json["resultMessage"].ToString();
						}
					}
					catch (Exception ex)
					{
						Utility.WriteLine(ex.ToString());
						// A JSON or cast failure becomes an error that carries the raw reply text.
						orderResponse.error = "数据解析错误:" + response.receiveorderinfoResult;
					}
				}
				else
				{
					orderResponse.error = "无法访问京东服务";
				}
				// Hands the response to requestWorker_ProgressChanged on the UI thread, which
				// finds the row by orderId.
				worker.ReportProgress(i + 1, orderResponse);

				//聚石塔报送数据
				if (!string.IsNullOrEmpty(AppCache.IpAddress))
				{
					// The order id is split on commas, so a merged id adds several entries.
					// Batches go out once 90 or more ids have collected, and the call after the
					// loop sends the rest.
					orderIds.AddRange(order.orderId.Split(new char[] { ',' }));
					if (orderIds.Count >= 90)
					{
						YchSDK.SendOrder(Utility.FirstTaobaoNick, AppCache.IpAddress, HardwareInfo.GetSID(), "https://api.jd.com/routerjson", orderIds, "京东");
						orderIds.Clear();
					}
				}
			}
			YchSDK.SendOrder(Utility.FirstTaobaoNick, AppCache.IpAddress, HardwareInfo.GetSID(), "https://api.jd.com/routerjson", orderIds, "京东");
			// The batch is saved unless the ticket's organization id is one of the two listed.
			if (waybillCodeList.Count > 0 && !Utility.Ticket.OrganId.Equals("00043431")
				&& !Utility.Ticket.OrganId.Equals("00000003"))
			{
				WlbWaybillCodeV2Manager.SaveWlbWaybillCode(waybillCodeList);
				// 快手关联订单上传缓存（快递请求）
				if (Utility.IsJoinInKS())
                {
					KuaiShouUtil.LogSendOrder(waybillCodeList, "https://www.jdl.cn/");
				}
			}
			e.Result = true;
		}

		/// <summary>
		/// Builds a fresh response from the result JSON; a missing key leaves that field at its
		/// default. preSortResult must be a JSON object, because any other value becomes null
		/// through the `as` cast and throws, which DoWork turns into a parse error.
		/// </summary>
		private JDKDOrderResponse ParseWaybillReceive(Jayrock.Json.JsonObject json, string orderId)
		{
			JDKDOrderResponse response = new JDKDOrderResponse();
			response.orderId = orderId;
			if (json.Contains("deliveryId"))
			{
				response.deliveryId = json["deliveryId"].ToString();
			}
			if (json.Contains("promiseTimeType"))
			{
				response.promiseTimeType = json["promiseTimeType"].ToString();
			}
			if (json.Contains("preSortResult"))
			{
				Jayrock.Json.JsonObject preSortResult = (json["preSortResult"] as Jayrock.Json.JsonObject);
				if (preSortResult.Contains("siteId"))
				{
					response.siteId = Utility.ParseInt(preSortResult["siteId"].ToString());
				}
				if (preSortResult.Contains("siteName"))
				{
					response.siteName = preSortResult["siteName"].ToString();
				}
				if (preSortResult.Contains("road"))
				{
					response.road = preSortResult["road"].ToString();
				}
				if (preSortResult.Contains("slideNo"))
				{
					response.slideNo = preSortResult["slideNo"].ToString();
				}
				if (preSortResult.Contains("sourceSortCenterId"))
				{
					response.sourceSortCenterId = Utility.ParseInt(preSortResult["sourceSortCenterId"].ToString());
				}
				if (preSortResult.Contains("sourceSortCenterName"))
				{
					response.sourceSortCenterName = preSortResult["sourceSortCenterName"].ToString();
				}
				if (preSortResult.Contains("sourceCrossCode"))
				{
					response.sourceCrossCode = preSortResult["sourceCrossCode"].ToString();
				}
				if (preSortResult.Contains("sourceTabletrolleyCode"))
				{
					response.sourceTabletrolleyCode = preSortResult["sourceTabletrolleyCode"].ToString();
				}
				if (preSortResult.Contains("targetSortCenterId"))
				{
					response.targetSortCenterId = Utility.ParseInt(preSortResult["targetSortCenterId"].ToString());
				}
				if (preSortResult.Contains("targetSortCenterName"))
				{
					response.targetSortCenterName = preSortResult["targetSortCenterName"].ToString();
				}
				if (preSortResult.Contains("targetTabletrolleyCode"))
				{
					response.targetTabletrolleyCode = preSortResult["targetTabletrolleyCode"].ToString();
				}
				if (preSortResult.Contains("aging"))
				{
					response.aging = Utility.ParseInt(preSortResult["aging"].ToString());
				}
				if (preSortResult.Contains("agingName"))
				{
					response.agingName = preSortResult["agingName"].ToString();
				}
				if (preSortResult.Contains("siteType"))
				{
					response.siteType = Utility.ParseInt(preSortResult["siteType"].ToString());
				}
				if (preSortResult.Contains("isHideName"))
				{
					response.isHideName = Utility.ParseInt(preSortResult["isHideName"].ToString());
				}
				if (preSortResult.Contains("isHideContractNumbers"))
				{
					response.isHideContractNumbers = Utility.ParseInt(preSortResult["isHideContractNumbers"].ToString());
				}
			}
			return response;
		}

		/// <summary>
		/// Runs on the UI thread once per order. It writes the result text and colour, stores
		/// successes in orderResponses and saves the delivery id against the trade or trades.
		/// </summary>
		void requestWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			JDKDOrderResponse response = e.UserState as JDKDOrderResponse;
			DataGridViewRow row = FindRow(response.orderId);
			if (row != null)
			{
				if (!string.IsNullOrEmpty(response.error))
				{
					// The service's "Invalid access_token" text is replaced by a message asking
					// the user to authorize again.
					if ("Invalid access_token".Equals(response.error))
					{
						response.error = "授权失效，请重新授权";
					}
					row.Cells["colResult"].Value = response.error;
					row.Cells["colResult"].Style.ForeColor = System.Drawing.Color.Red;
					if ("运单号不存在".Equals(response.error))
					{
						// For "运单号不存在" the main-number cell is cleared, so the next submit sends
						// no number in extendField3.
						row.Cells["colMainNo"].Value = string.Empty;
					}
				}
				else
				{
					row.Cells["colResult"].Value = "下单成功";
					row.Cells["colMainNo"].Value = response.deliveryId;
					row.Cells["colResult"].Style.ForeColor = System.Drawing.Color.Blue;
					// Only responses without an error are stored, and only stored orders can be
					// printed.
					orderResponses[response.orderId] = response;
					if (!string.IsNullOrEmpty(response.collectionMoney))
					{
						row.Cells["colCollectionValue"].Value = response.collectionMoney;
					}
				}
				if (!string.IsNullOrEmpty(response.deliveryId))
				{
					// Runs whenever a delivery id came back, even with an error set, as for a
					// "104" reply whose number is missing from the local store. Such an order gets
					// its number saved but stays unprintable.
					row.Cells["colMainNo"].Value = response.deliveryId;
					if (row.Tag != null)
					{
						ExpressMessage msg = (row.Tag as ExpressMessage);
						msg.ExpressCode = response.deliveryId;
						if (msg.Trade != null)
						{
							//合并订单，要保存所有订单到主订单编号对应表
							if (!string.IsNullOrEmpty(msg.Trade.BuyerMemo))
							{
								// For a merged order, BuyerMemo lists the merged trade ids
								// separated by commas. Each id goes through long.Parse, gets a
								// trade row when it has none, and has the delivery id saved and
								// traced.
								string[] tids = msg.Trade.BuyerMemo.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
								long tid;
								foreach (string s in tids)
								{
									tid = long.Parse(s);
									// FindTrade returning 0 or less is taken to mean the trade is
									// not stored yet.
									if (TradeStatusManager.FindTrade(tid) <= 0)
									{
										//列表右边的订单，可能并未保存过，所以尝试保存
										TradeStatusManager.CreateTrade(msg.Trade.SellerNick, tid, msg.Trade.BuyerNick, msg.Trade.Created, msg.Trade.Modified);
									}
									TradeStatusManager.SaveExpressInfo(tid, "JDKD", response.deliveryId);
									if (Utility.IsTBTrade(msg.Trade.SellerNick))
									{
										Main.PushTBTradeTraceToQueue(tid.ToString(), msg.Trade.SellerNick, "QIMEN_ERP_CHECK");
									}
									sendSareSuccess = 1;
								}
							}
							else
							{
								if (TradeStatusManager.FindTrade(msg.Trade.Tid) <= 0)
								{
									//列表右边的订单，可能并未保存过，所以尝试保存
									TradeStatusManager.CreateTrade(msg.Trade.SellerNick, msg.Trade.Tid, msg.Trade.BuyerNick, msg.Trade.Created, msg.Trade.Modified);
								}
								TradeStatusManager.SaveExpressInfo(msg.Trade.Tid, "JDKD", response.deliveryId);
								if (Utility.IsTBTrade(msg.Trade.SellerNick))
								{
									Main.PushTBTradeTraceToQueue(msg.Trade.Tid.ToString(), msg.Trade.SellerNick, "QIMEN_ERP_CHECK");
								}
								sendSareSuccess = 1;
							}
						}
					}
				}
			}
			// The text shows the reported count, i + 1 from the worker, and not a percentage.
			Utility.SetProgressBar(this, e.ProgressPercentage, "下单中，已完成 " + e.ProgressPercentage + " 个...");
		}

		//操作完成
		void requestWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// The form may already be closed when the worker finishes, so the progress bar is left
			// alone then.
			if (this.IsDisposed)
			{
				return;
			}
			Utility.CancelProgressBar(this);
		}
		#endregion
		#endregion

		#region 取消单据
		//查找行
		private DataGridViewRow FindRow(string orderNo)
		{
			// Returns the first row whose order-id cell text equals orderNo exactly, or null. Rows
			// that share an order id all resolve to the first one, and orderNo must be non-null.
			for (int i = 0; i < grdTrades.Rows.Count; i++)
			{
				if (grdTrades.Rows[i].Cells["colOrderId"].Value != null
					&& orderNo.Equals(grdTrades.Rows[i].Cells["colOrderId"].Value.ToString()))
				{
					return grdTrades.Rows[i];
				}
			}
			return null;
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
		}

		//生成单据
		private void btnCreate_Click(object sender, EventArgs e)
		{
			// Nothing is submitted while any checked row fails validation; the failing rows show
			// their ErrorText marker.
			if (checkData())
			{
				OrderCreate();
			}
			else
			{
				MessageBox.Show("数据有误，请先排查红叹号标注的行");
			}
		}

		//取消电子面单
		private void btnCancel_Click_1(object sender, EventArgs e)
		{
			// Only checked rows with both an order id and a main number are collected, as
			// [orderId, mainNo] pairs. A row already showing "0" from an earlier cancel still
			// qualifies.
			List<DataGridViewRow> checkedRows = GetCheckedRows(grdTrades);
			if (checkedRows.Count <= 0)
			{
				MessageBox.Show("请先选择订单");
				return;
			}
			List<string[]> cancelOrderIds = new List<string[]>();
			for (int i = 0; i < checkedRows.Count; i++)
			{
				if (checkedRows[i].Cells["colOrderId"].Value != null && checkedRows[i].Cells["colMainNo"].Value != null)
				{
					cancelOrderIds.Add(new string[]{
						checkedRows[i].Cells["colOrderId"].Value.ToString(),
						checkedRows[i].Cells["colMainNo"].Value.ToString()
					});
				}
			}
			if (cancelOrderIds.Count > 0)
			{
				Cancel(cancelOrderIds);
			}
			else
			{
				MessageBox.Show("没有可取消的订单");
			}
		}

		#region 多线程
		private BackgroundWorker requestCancelWorker;

		//提交取消
		private void Cancel(List<string[]> orders)
		{
			// Same set-up as Submit, but it uses the separate requestCancelWorker.
			if (requestCancelWorker != null)
			{
				requestCancelWorker.CancelAsync();
			}
			Utility.ShowProgressBar(this, orders.Count, "正在准备...");
			requestCancelWorker = new BackgroundWorker();
			requestCancelWorker.WorkerSupportsCancellation = true;
			requestCancelWorker.DoWork += new DoWorkEventHandler(requestCancelWorker_DoWork);
			requestCancelWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestCancelWorker_RunWorkerCompleted);
			requestCancelWorker.WorkerReportsProgress = true;
			requestCancelWorker.ProgressChanged += new ProgressChangedEventHandler(requestCancelWorker_ProgressChanged);
			requestCancelWorker.RunWorkerAsync(orders);
		}

		//提交 工作
		void requestCancelWorker_DoWork(object sender, DoWorkEventArgs e)
		{
			// Makes no remote call per item. It reports each order id in turn, then marks all
			// collected main numbers as canceled in one UpdateCanceled call after the loop, so the
			// grid shows success before that store update runs.
			List<string[]> input = e.Argument as List<string[]>;
			BackgroundWorker worker = (sender as BackgroundWorker);
			List<string> gDeliveryIds = new List<string>();
			for (int i = 0; i < input.Count; i++)
			{
				gDeliveryIds.Add(input[i][1]);
				worker.ReportProgress(i + 1, input[i][0]);
			}
			if (gDeliveryIds.Count > 0)
			{
				WlbWaybillCodeV2Manager.UpdateCanceled("JDKD", gDeliveryIds);
			}
			e.Result = true;
		}

		/// <summary>
		/// Resets the row's main number and the message's ExpressCode to "0" and removes the order
		/// from orderResponses, so printing it needs a new request. For each merged trade id, or
		/// for the single trade, it saves "0" as the express info.
		/// </summary>
		void requestCancelWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			string orderId = e.UserState as string;
			DataGridViewRow row = FindRow(orderId);
			if (row != null)
			{
				row.Cells["colResult"].Value = "取消成功";
				row.Cells["colMainNo"].Value = "0";
				row.Cells["colResult"].Style.ForeColor = System.Drawing.Color.Blue;
				orderResponses.Remove(orderId);
				row.Cells["colMainNo"].Value = "0";
				if (row.Tag != null)
				{
					ExpressMessage msg = (row.Tag as ExpressMessage);
					msg.ExpressCode = "0";
					if (msg.Trade != null)
					{
						//合并订单，要保存所有订单到主订单编号对应表
						if (!string.IsNullOrEmpty(msg.Trade.BuyerMemo))
						{
							string[] tids = msg.Trade.BuyerMemo.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
							long tid;
							foreach (string s in tids)
							{
								tid = long.Parse(s);
								if (TradeStatusManager.FindTrade(tid) <= 0)
								{
									//列表右边的订单，可能并未保存过，所以尝试保存
									TradeStatusManager.CreateTrade(msg.Trade.SellerNick, tid, msg.Trade.BuyerNick, msg.Trade.Created, msg.Trade.Modified);
								}
								TradeStatusManager.SaveExpressInfo(tid, "JDKD", "0");
								sendSareSuccess = 1;
							}
						}
						else
						{
							if (TradeStatusManager.FindTrade(msg.Trade.Tid) <= 0)
							{
								//列表右边的订单，可能并未保存过，所以尝试保存
								TradeStatusManager.CreateTrade(msg.Trade.SellerNick, msg.Trade.Tid, msg.Trade.BuyerNick, msg.Trade.Created, msg.Trade.Modified);
							}
							TradeStatusManager.SaveExpressInfo(msg.Trade.Tid, "JDKD", "0");
							sendSareSuccess = 1;
						}
					}
				}
			}
			Utility.SetProgressBar(this, e.ProgressPercentage, "取消运单，已完成 " + e.ProgressPercentage + " 个...");
		}

		//操作完成
		void requestCancelWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// Same disposal guard as the submit worker's completion handler.
			if (this.IsDisposed)
			{
				return;
			}
			Utility.CancelProgressBar(this);
		}
		#endregion
		#endregion

		#region 打印
		/// <summary>
		/// Shared by the Print and Preview buttons; the sender decides which one runs. Only orders
		/// in orderResponses are printed, and each one expands into one cloned message per package.
		/// Example: main number X with package count 3 gives three labels with Extend6 1, 2, 3,
		/// Extend5 "3" and Extend9 "X-1-3-" through "X-3-3-"; a count of 0 prints nothing for that
		/// order.
		/// </summary>
		private void btnPrint_Click(object sender, EventArgs e)
		{
			List<DataGridViewRow> checkedRows = GetCheckedRows(grdTrades);
			if (checkedRows.Count <= 0)
			{
				MessageBox.Show("请先选择订单");
				return;
			}
			List<string> orderIds = new List<string>();
			for (int i = 0; i < checkedRows.Count; i++)
			{
				if (checkedRows[i].Cells["colOrderId"].Value != null)
				{
					orderIds.Add(checkedRows[i].Cells["colOrderId"].Value.ToString());
				}
			}
			if (orderIds.Count > 0)
			{
				List<ExpressMessage> ds = new List<ExpressMessage>();

				// PageNo keeps counting across all labels in this batch, not per order.
				int index = 1;
				foreach (string tid in orderIds)
				{
					if (orderResponses.ContainsKey(tid))
					{
						JDKDOrderResponse response = orderResponses[tid];
						DataGridViewRow row = FindRow(tid);
						if (row != null)
						{
							int packageCount = Utility.ParseInt(GetCellValue(row.Cells["colPackageCount"]));
							for (int i = 1; i <= packageCount; i++)
							{
								// Clones so the per-label fields do not change the row's own
								// message.
								ExpressMessage form = (row.Tag as ExpressMessage).Clone();
								form.Extend5 = packageCount.ToString();
								form.Extend6 = i.ToString();
								form.OrderId = GetCellValue(row.Cells["colOrderId"]);
								form.ExpressCode = GetCellValue(row.Cells["colMainNo"]);
								form.Extend1 = string.Format("{0}-{1}-{2}-", form.ExpressCode128CodeA, form.Extend6, form.Extend5);
								form.Extend9 = string.Format("{0}-{1}-{2}-", form.ExpressCode, form.Extend6, form.Extend5);
								form[wareExplainFormat] = GetCellValue(row.Cells["colExplain1"]);
								double weight = Utility.ParseDouble(GetCellValue(row.Cells["colWeight"]));
								// A non-positive or unparsable weight prints as "0 KG"; otherwise
								// the cell text gets a " KG" suffix.
								if (weight > 0)
								{
									form.Weight = GetCellValue(row.Cells["colWeight"]) + " KG";
								}
								else
								{
									form.Weight = "0 KG";
								}
								double collectionValue = Utility.ParseDouble(GetCellValue(row.Cells["colCollectionValue"]));
								if (collectionValue > 0)
								{
									form.TradeType = "货到付款";
									form.Extend8 = collectionValue.ToString();
									form.OrderPayment = collectionValue.ToString();
								}
								else
								{
									form.Extend8 = "0";
								}
								form.ReceiverName = GetCellValue(row.Cells["colName"]);
								form.ReceiverTel = GetCellValue(row.Cells["colPhone"]);
								form.ReceiverMobile = GetCellValue(row.Cells["colMobile"]);
								form.ReceiverProvince = GetCellValue(row.Cells["colState"]);
								form.ReceiverCity = GetCellValue(row.Cells["colCity"]);
								form.ReceiverTown = GetCellValue(row.Cells["colDistrict"]);
								form.ReceiverAddress = GetCellValue(row.Cells["colAddress"]);
								form.ReceiverZipcode = GetCellValue(row.Cells["colZipcode"]);
								form.ReceiverForepartAdd = form.ReceiverProvince + " " + form.ReceiverCity + " " + form.ReceiverTown;
								form.ReceiverFullAddress = form.ReceiverProvince + " " + form.ReceiverCity + " " + form.ReceiverTown + " " + form.ReceiverAddress;
								form.BuyerMessage = GetCellValue(row.Cells["colBuyerMessage"]);
								form.OrderNote = GetCellValue(row.Cells["colMemo"]);
								// For printing the routing pairs are joined with "-", unlike the
								// "," used in the stored waybill record.
								form.SenderSiteCode = response.sourceCrossCode + "-" + response.sourceTabletrolleyCode;
								form.SenderSite = response.sourceSortCenterName;
								form.PackageCenterCode = response.slideNo + "-" + response.targetTabletrolleyCode;
								form.PackageCenterName = response.targetSortCenterName;
								form.ReceiverSiteCode = response.road;
								form.ReceiverSite = response.siteName;
								form.Extend7 = response.road;
								form.Extend10 = GetPromiseTimeTypeName(response.promiseTimeType);
								ShopMail shopMail = AppCache.GetShopMail(form.SellerNick);
								// Website must be non-null because it is trimmed; an empty website
								// adds no QR code.
								if (shopMail != null && !string.IsNullOrEmpty(shopMail.Website.Trim()))
								{
									if (shopMailQRCodeList.ContainsKey(form.SellerNick))
									{
										form.ShopQRCode = shopMailQRCodeList[form.SellerNick];
									}
									else
									{
										shopMailQRCodeList[form.SellerNick] = Utility.GetQrCodeBytes(shopMail.Website.Trim());
										form.ShopQRCode = shopMailQRCodeList[form.SellerNick];
									}
								}
								form.PageNo = index.ToString();
								index++;
								ds.Add(form);
							}
						}
					}
					else
					{
						DataGridViewRow row = FindRow(tid);
						if (row != null)
						{
							// A checked order without a stored response is marked on its row and
							// left off the batch.
							row.Cells["colResult"].Value = "请生成面单后再打印";
							row.Cells["colResult"].Style.ForeColor = System.Drawing.Color.Red;
						}
					}
				}
				if (ds.Count <= 0)
				{
					MessageBox.Show("打印失败，无有效订单");
					return;
				}
				// Passes true only when the Preview button raised the click.
				Print(ds, sender.Equals(btnPreview));
			}
			else
			{
				MessageBox.Show("没有可打印的订单");
			}
		}

        /// <summary>
        /// Maps the promiseTimeType string returned by the service to the name printed in Extend10;
        /// any other value, null included, prints as empty.
        /// </summary>
        private string GetPromiseTimeTypeName(string p)
        {
            switch(p)
            {
				case "1": return "特惠送";
				case "2": return "特快送";
				case "4": return "城际闪送";
				case "5": return "同城当日达";
				case "6": return "次晨达";
				case "7": return "微小件";
				case "8": return "生鲜专送";
				case "16": return "生鲜速达";
				case "17": return "生鲜惠达";
				default: return string.Empty;
            }
        }

        /// <summary>
        /// DateTime.MinValue means nothing has been printed yet, so the first span is far above
        /// five hours and no repeat warning appears.
        /// </summary>
        private DateTime lastPrintAllTime = DateTime.MinValue;

		//打印
		private void Print(List<ExpressMessage> ds,bool preview)
		{
			// Needs a selected printer even for preview.
			if (lstPrinter.SelectedIndex < 0)
			{
				Utility.ShowToolTip(lstPrinter, "请选择打印机", ToolTipIcon.Error);
				return;
			}
			// The repeat warning covers only real prints of more than one label while the setting
			// is on. Example: a print 12.3 minutes ago gives ts.TotalMinutes 12.3, and the prompt
			// shows "13分钟前…". Declining aborts the print.
			if (!preview && ds.Count > 1 && UserSetting.AlertRepeatPrint)
            {
				TimeSpan ts = DateTime.Now - lastPrintAllTime;
				if (ts.TotalHours < 5 && !Utility.ShowConfirmDialog(Math.Ceiling(ts.TotalMinutes) + "分钟前已点过打印，是否再次打印？"))
				{
					return;
				}
			}

			// Uses the same template choice as Load, the organization file first and then the
			// default, so the ware format found there matches the template used here.
			string reportName = "rptExpressJdkd_" + Utility.Ticket.OrganId + ".frx";
			String reportFile = Application.StartupPath + "/Reports/" + reportName;
			if (!System.IO.File.Exists(reportFile))
			{
				reportFile = Application.StartupPath + "/Reports/rptExpressJdkd.frx";
			}
			Report report = new Report();
			if (!System.IO.File.Exists(reportFile))
			{
				MessageBox.Show("无法加载报表文件");
				return;
			}
			else
			{
				report.Load(reportFile);
			}
			// The template refers to the label list under the data source name "ExpressForm".
			report.RegisterData(ds, "ExpressForm");

			try
			{
				if (preview)
				{
					// Preview only shows the report; it updates no status, does not reset the
					// repeat timer and logs nothing.
					report.Show();
				}
				else
				{
					report.Prepare();
					PrinterSettings printerSettings = new PrinterSettings();
					printerSettings.PrinterName = lstPrinter.SelectedItem.ToString();
					report.PrintPrepared(printerSettings);
					// The timer is reset only after PrintPrepared returns without throwing.
					lastPrintAllTime = DateTime.Now;

					UpdatePrintStatus(ds);
					JdUtil.AsyncISVOrderInfoLog(ds, "6");
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show("显示报表时错误：" + ex.Message);
			}
			finally
			{
				// The report is disposed on every path, including a failed print.
				report.Dispose();
			}
		}

		/// <summary>
		/// After a real print it remembers the printer under "E-JDKD", which bindPrinterList reads
		/// back, and marks the trades and waybill numbers as printed. It then queues the printed
		/// trade ids per seller nick.
		/// </summary>
		private void UpdatePrintStatus(List<ExpressMessage> ds)
		{
			UserSetting.ExpressTemplatePrinter["E-JDKD"] = lstPrinter.SelectedItem.ToString();
			UserSetting.SaveSettingValue("ExpressTemplatePrinter", UserSetting.ExpressTemplatePrinterToString());
			WSHelper.UserSetting.LastPrintEPlatform = "OTHER:JDKD";
			WSHelper.UserSetting.SaveSettingValue("LastPrintEPlatform", WSHelper.UserSetting.LastPrintEPlatform);

			//设置打印标记
			List<string> mainNos = new List<string>();
			foreach (ExpressMessage msg in ds)
			{
				// One entry per label, so a multi-package order adds its main number once for each
				// package.
				mainNos.Add(msg.ExpressCode);
				if (msg.Trade != null && msg.Trade.Tid > 0)
				{
					SetPrintedStatus(msg.Trade.Tid, msg);
					//合并订单处理
					if (msg.Trade.BuyerMemo != null && msg.Trade.BuyerMemo.Length > 0)
					{
						// Merged ids other than the main trade id are marked as well; empty pieces
						// are skipped, and every other piece must parse as a long.
						string[] tids = msg.Trade.BuyerMemo.Split(new char[] { ',' });
						foreach (string tid in tids)
						{
							if (tid.Length > 0 && long.Parse(tid) != msg.Trade.Tid)
							{
								SetPrintedStatus(long.Parse(tid), msg);
							}
						}
					}
				}
			}
			if (mainNos.Count > 0)
			{
				//更新序列表状态
				WlbWaybillCodeV2Manager.UpdatePrinted("JDKD", mainNos, 1);
			}
            #region 缓存打印快递单的数据
            Dictionary<string, List<long>> tNickMap = new Dictionary<string, List<long>>();
			foreach (ExpressMessage msg in ds)
			{
				Trade trade = msg.Trade;
				// IndexOf(":") <= 0 keeps nicks with no colon, or a colon only at position 0, so
				// prefixed nicks such as "JD:…" are skipped.
				if (trade != null && !string.IsNullOrEmpty(trade.SellerNick) && trade.SellerNick.IndexOf(":") <= 0)
				{
					if (!tNickMap.ContainsKey(trade.SellerNick))
					{
						tNickMap[trade.SellerNick] = new List<long>();
					}
					if (msg.Trade.BuyerMemo != null && msg.Trade.BuyerMemo.Length > 0)
					{
						string[] tids = msg.Trade.BuyerMemo.Split(new char[] { ',' });
						foreach (string tid in tids)
						{
							// For a merged order the ids from BuyerMemo are queued, and the main
							// Tid only if it appears there; each label adds its ids again.
							if (tid.Length > 0) tNickMap[trade.SellerNick].Add(long.Parse(tid));
						}
					}
					else
					{
						tNickMap[trade.SellerNick].Add(trade.Tid);
					}
				}
			}
			foreach (string tNick in tNickMap.Keys)
			{
				StringBuilder sb = new StringBuilder();
				foreach (long tid in tNickMap[tNick])
				{
					if (sb.Length > 0)
					{
						sb.Append(";");
					}
					// Example: ids 11 and 12 for one nick are queued as "11;12".
					sb.Append(tid);
				}
				if (sb.Length > 0)
				{
					//调用推送打印数据融合接口
					Main.PushTBTradeTraceToQueue(sb.ToString(), tNick, "QIMEN_CP_NOTIFY");
				}
			}
            #endregion
        }
		/// <summary>
		/// Creates the trade row if FindTrade reports none, then sets the printed flag, so the flag
		/// always has a row to land on.
		/// </summary>
		private static void SetPrintedStatus(long tradeId, ExpressMessage msg)
		{
			if (TradeStatusManager.FindTrade(tradeId) <= 0)
			{
				//列表右边的订单，可能并未保存过，所以尝试保存
				TradeStatusManager.CreateTrade(msg.Trade.SellerNick, tradeId, msg.Trade.BuyerNick, msg.Trade.Created, msg.Trade.Modified);
			}
			TradeStatusManager.SetPrintedExpress(tradeId, true);
		}
		#endregion

		/// <summary>
		/// Writes "True"/"False" strings, the same TrueValue and FalseValue strings that colId and
		/// GetCheckedRows use.
		/// </summary>
		private void chkHeader1_CheckedChanged(object sender, EventArgs e)
		{
			CheckBox chk = (sender as CheckBox);
			for (int i = 0; i < grdTrades.Rows.Count; i++)
			{
				grdTrades.Rows[i].Cells[0].Value = chk.Checked.ToString();
			}
		}

		private void btnBack_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
		}

		#region 商品清单
		/// <summary>
		/// Column 4 is colExplain1, which is read-only in the grid. Its text can only change
		/// through this dialog, and it later becomes the request remark and the printed goods
		/// description.
		/// </summary>
		private void grdTrades_CellClick(object sender, DataGridViewCellEventArgs e)
		{
			if (e.RowIndex >= 0 && e.ColumnIndex >= 0)
			{
				if (e.ColumnIndex == 4)
				{
					DlgWareExplainText dlg = new DlgWareExplainText();
					dlg.Title = "商品清单";
					dlg.Content = GetCellValue(grdTrades.Rows[e.RowIndex].Cells[e.ColumnIndex]);
					if (dlg.ShowDialog(this).Equals(DialogResult.OK))
					{
						grdTrades.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = dlg.Content;
					}
				}
			}
		}


		/// <summary>
		/// Commits a check-box click at once, so its value changes without waiting for the cell to
		/// lose focus.
		/// </summary>
		private void grdTrades_CurrentCellDirtyStateChanged(object sender, EventArgs e)
		{
			DataGridView grid = (sender as DataGridView);
			if (grid.IsCurrentCellDirty)
			{
				if (grid.CurrentCell.ColumnIndex == 0)
				{
					grid.CommitEdit(DataGridViewDataErrorContexts.Commit);
				}
			}
		}
		#endregion

		#region 模板选项
		/// <summary>
		/// The first design copies the shared default to an organization-specific file, so the
		/// designer never edits the default itself.
		/// </summary>
		private void btnTemplate_Click(object sender, EventArgs e)
		{
			string reportFile = Application.StartupPath + "/Reports/rptExpressJdkd_" + Utility.Ticket.OrganId + ".frx";
			if (!System.IO.File.Exists(reportFile))
			{
				if (!System.IO.File.Exists(Application.StartupPath + "/Reports/rptExpressJdkd.frx"))
				{
					MessageBox.Show("找不到报表模板文件");
					return;
				}
				else
				{
					System.IO.File.Copy(Application.StartupPath + "/Reports/rptExpressJdkd.frx", reportFile);
				}
			}
			if (!System.IO.File.Exists(reportFile))
			{
				MessageBox.Show("无法加载报表文件：" + reportFile);
				return;
			}

			FrmCustomDesigner dlg = new FrmCustomDesigner(reportFile);
			dlg.ShowDialog(this);
		}

		private void btnRecover_Click(object sender, EventArgs e)
		{
			// Deleting the organization file is enough, because Load and Print fall back to the
			// shared default when it is missing.
			if (Utility.ShowConfirmDialog("恢复默认电子面单模板后，之前对该报表所做的修改将丢失.\n确定要恢复吗？"))
			{
				string reportFile = Application.StartupPath + "/Reports/rptExpressJdkd_" + Utility.Ticket.OrganId + ".frx";
				if (System.IO.File.Exists(reportFile))
				{
					System.IO.File.Delete(reportFile);
				}
				MessageBox.Show("恢复成功！");
			}
		}
		#endregion

		//显示行号
		private void grdTrades_RowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e)
		{
			// Draws the 1-based row number into the row header, 12 pixels from the left and 5 from
			// the top, using the row's font or the grid default.
			using (SolidBrush brush = new SolidBrush(System.Drawing.Color.Black))
			{
				string rowNo = (e.RowIndex + 1).ToString();
				e.Graphics.DrawString(rowNo, e.InheritedRowStyle.Font ?? ((DataGridView)sender).DefaultCellStyle.Font, brush, e.RowBounds.Location.X + 12, e.RowBounds.Location.Y + 5);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		/// <summary>
		/// The column order here must match the indexes in BuildListItem and the column checks in
		/// the click and check-box handlers. The Preview button shares btnPrint_Click, and
		/// btnCancel is wired to btnCancel_Click_1.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            this.grdTrades = new System.Windows.Forms.DataGridView();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.panel2 = new System.Windows.Forms.Panel();
            this.btnRecover = new System.Windows.Forms.Button();
            this.btnTemplate = new System.Windows.Forms.Button();
            this.btnPreview = new System.Windows.Forms.Button();
            this.lstPrinter = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.btnBack = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnPrint = new System.Windows.Forms.Button();
            this.btnCreate = new System.Windows.Forms.Button();
            this.chkHeader1 = new System.Windows.Forms.CheckBox();
            this.colId = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.colResult = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colMainNo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colOrderId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colExplain1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colWeight = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colPackageCount = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colCollectionValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colPhone = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colMobile = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colState = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colCity = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colDistrict = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colAddress = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colZipcode = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colBuyerMessage = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colMemo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.grdTrades)).BeginInit();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // grdTrades
            // 
            this.grdTrades.AllowUserToAddRows = false;
            this.grdTrades.AllowUserToOrderColumns = true;
            this.grdTrades.BackgroundColor = System.Drawing.Color.White;
            this.grdTrades.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grdTrades.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colId,
            this.colResult,
            this.colMainNo,
            this.colOrderId,
            this.colExplain1,
            this.colWeight,
            this.colPackageCount,
            this.colCollectionValue,
            this.colName,
            this.colPhone,
            this.colMobile,
            this.colState,
            this.colCity,
            this.colDistrict,
            this.colAddress,
            this.colZipcode,
            this.colBuyerMessage,
            this.colMemo});
            this.grdTrades.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdTrades.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.grdTrades.Location = new System.Drawing.Point(0, 49);
            this.grdTrades.Name = "grdTrades";
            this.grdTrades.RowHeadersWidth = 45;
            this.grdTrades.RowTemplate.Height = 23;
            this.grdTrades.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.grdTrades.Size = new System.Drawing.Size(1055, 469);
            this.grdTrades.TabIndex = 15;
            this.grdTrades.RowPostPaint += new System.Windows.Forms.DataGridViewRowPostPaintEventHandler(this.grdTrades_RowPostPaint);
            this.grdTrades.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.grdTrades_CellClick);
            this.grdTrades.CurrentCellDirtyStateChanged += new System.EventHandler(this.grdTrades_CurrentCellDirtyStateChanged);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.btnRecover);
            this.panel2.Controls.Add(this.btnTemplate);
            this.panel2.Controls.Add(this.btnPreview);
            this.panel2.Controls.Add(this.lstPrinter);
            this.panel2.Controls.Add(this.label5);
            this.panel2.Controls.Add(this.btnBack);
            this.panel2.Controls.Add(this.btnCancel);
            this.panel2.Controls.Add(this.btnPrint);
            this.panel2.Controls.Add(this.btnCreate);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(1055, 49);
            this.panel2.TabIndex = 17;
            // 
            // btnRecover
            // 
            this.btnRecover.Location = new System.Drawing.Point(776, 5);
            this.btnRecover.Name = "btnRecover";
            this.btnRecover.Size = new System.Drawing.Size(111, 38);
            this.btnRecover.TabIndex = 14;
            this.btnRecover.Text = "恢复模板(&R)";
            this.btnRecover.UseVisualStyleBackColor = true;
            this.btnRecover.Click += new System.EventHandler(this.btnRecover_Click);
            // 
            // btnTemplate
            // 
            this.btnTemplate.Location = new System.Drawing.Point(659, 5);
            this.btnTemplate.Name = "btnTemplate";
            this.btnTemplate.Size = new System.Drawing.Size(111, 38);
            this.btnTemplate.TabIndex = 13;
            this.btnTemplate.Text = "模板设计(&D)";
            this.btnTemplate.UseVisualStyleBackColor = true;
            this.btnTemplate.Click += new System.EventHandler(this.btnTemplate_Click);
            // 
            // btnPreview
            // 
            this.btnPreview.Location = new System.Drawing.Point(893, 5);
            this.btnPreview.Name = "btnPreview";
            this.btnPreview.Size = new System.Drawing.Size(111, 38);
            this.btnPreview.TabIndex = 12;
            this.btnPreview.Text = "打印预览(&V)";
            this.btnPreview.UseVisualStyleBackColor = true;
            this.btnPreview.Click += new System.EventHandler(this.btnPrint_Click);
            // 
            // lstPrinter
            // 
            this.lstPrinter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.lstPrinter.FormattingEnabled = true;
            this.lstPrinter.Location = new System.Drawing.Point(507, 15);
            this.lstPrinter.Name = "lstPrinter";
            this.lstPrinter.Size = new System.Drawing.Size(138, 20);
            this.lstPrinter.TabIndex = 10;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label5.Location = new System.Drawing.Point(464, 19);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(41, 12);
            this.label5.TabIndex = 11;
            this.label5.Text = "打印机";
            // 
            // btnBack
            // 
            this.btnBack.Location = new System.Drawing.Point(243, 5);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new System.Drawing.Size(85, 38);
            this.btnBack.TabIndex = 2;
            this.btnBack.Text = "返回(&B)";
            this.btnBack.UseVisualStyleBackColor = true;
            this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(126, 5);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(111, 38);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "取消电子面单(&C)";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click_1);
            // 
            // btnPrint
            // 
            this.btnPrint.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.btn_print;
            this.btnPrint.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnPrint.Location = new System.Drawing.Point(334, 5);
            this.btnPrint.Name = "btnPrint";
            this.btnPrint.Size = new System.Drawing.Size(113, 38);
            this.btnPrint.TabIndex = 2;
            this.btnPrint.Text = "打印面单(&P)";
            this.btnPrint.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnPrint.UseVisualStyleBackColor = true;
            this.btnPrint.Click += new System.EventHandler(this.btnPrint_Click);
            // 
            // btnCreate
            // 
            this.btnCreate.Location = new System.Drawing.Point(8, 5);
            this.btnCreate.Name = "btnCreate";
            this.btnCreate.Size = new System.Drawing.Size(112, 38);
            this.btnCreate.TabIndex = 1;
            this.btnCreate.Text = "生成电子面单(&E)";
            this.btnCreate.UseVisualStyleBackColor = true;
            this.btnCreate.Click += new System.EventHandler(this.btnCreate_Click);
            // 
            // chkHeader1
            // 
            this.chkHeader1.AutoSize = true;
            this.chkHeader1.Location = new System.Drawing.Point(52, 53);
            this.chkHeader1.Name = "chkHeader1";
            this.chkHeader1.Size = new System.Drawing.Size(15, 14);
            this.chkHeader1.TabIndex = 18;
            this.chkHeader1.UseVisualStyleBackColor = true;
            this.chkHeader1.CheckedChanged += new System.EventHandler(this.chkHeader1_CheckedChanged);
            // 
            // colId
            // 
            this.colId.FalseValue = "False";
            this.colId.Frozen = true;
            this.colId.HeaderText = "";
            this.colId.MinimumWidth = 25;
            this.colId.Name = "colId";
            this.colId.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.colId.TrueValue = "True";
            this.colId.Width = 25;
            // 
            // colResult
            // 
            this.colResult.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.DisplayedCells;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.WhiteSmoke;
            this.colResult.DefaultCellStyle = dataGridViewCellStyle1;
            this.colResult.Frozen = true;
            this.colResult.HeaderText = "处理结果";
            this.colResult.Name = "colResult";
            this.colResult.ReadOnly = true;
            this.colResult.Width = 78;
            // 
            // colMainNo
            // 
            this.colMainNo.Frozen = true;
            this.colMainNo.HeaderText = "运单号";
            this.colMainNo.Name = "colMainNo";
            // 
            // colOrderId
            // 
            this.colOrderId.HeaderText = "订单编号";
            this.colOrderId.Name = "colOrderId";
            // 
            // colExplain1
            // 
            this.colExplain1.HeaderText = "商品清单";
            this.colExplain1.Name = "colExplain1";
            this.colExplain1.ReadOnly = true;
            this.colExplain1.ToolTipText = "点击编辑";
            this.colExplain1.Width = 150;
            // 
            // colWeight
            // 
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.colWeight.DefaultCellStyle = dataGridViewCellStyle2;
            this.colWeight.HeaderText = "重量";
            this.colWeight.Name = "colWeight";
            this.colWeight.ToolTipText = "点击可编辑";
            this.colWeight.Width = 55;
            // 
            // colPackageCount
            // 
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.colPackageCount.DefaultCellStyle = dataGridViewCellStyle3;
            this.colPackageCount.HeaderText = "包裹数";
            this.colPackageCount.Name = "colPackageCount";
            this.colPackageCount.Width = 65;
            // 
            // colCollectionValue
            // 
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle4.ForeColor = System.Drawing.Color.Red;
            this.colCollectionValue.DefaultCellStyle = dataGridViewCellStyle4;
            this.colCollectionValue.HeaderText = "代收货款";
            this.colCollectionValue.Name = "colCollectionValue";
            this.colCollectionValue.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.colCollectionValue.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colCollectionValue.ToolTipText = "大于0表示是货到付款，要与京东订单对应";
            this.colCollectionValue.Width = 80;
            // 
            // colName
            // 
            this.colName.HeaderText = "收货人";
            this.colName.Name = "colName";
            this.colName.Width = 70;
            // 
            // colPhone
            // 
            this.colPhone.HeaderText = "固定电话";
            this.colPhone.Name = "colPhone";
            this.colPhone.Width = 80;
            // 
            // colMobile
            // 
            this.colMobile.HeaderText = "手机号码";
            this.colMobile.Name = "colMobile";
            this.colMobile.Width = 80;
            // 
            // colState
            // 
            this.colState.HeaderText = "省份/直辖市";
            this.colState.Name = "colState";
            // 
            // colCity
            // 
            this.colCity.HeaderText = "城市";
            this.colCity.Name = "colCity";
            this.colCity.Width = 80;
            // 
            // colDistrict
            // 
            this.colDistrict.HeaderText = "城区/县";
            this.colDistrict.Name = "colDistrict";
            this.colDistrict.Width = 80;
            // 
            // colAddress
            // 
            this.colAddress.HeaderText = "街道地址";
            this.colAddress.Name = "colAddress";
            this.colAddress.Width = 150;
            // 
            // colZipcode
            // 
            this.colZipcode.HeaderText = "邮编";
            this.colZipcode.Name = "colZipcode";
            this.colZipcode.Width = 60;
            // 
            // colBuyerMessage
            // 
            this.colBuyerMessage.HeaderText = "买家留言";
            this.colBuyerMessage.Name = "colBuyerMessage";
            // 
            // colMemo
            // 
            this.colMemo.HeaderText = "卖家备注";
            this.colMemo.Name = "colMemo";
            // 
            // DlgPrintJDKD
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1055, 518);
            this.Controls.Add(this.chkHeader1);
            this.Controls.Add(this.grdTrades);
            this.Controls.Add(this.panel2);
            this.Icon = global::Evmenia.DranoNo.Windows.Properties.Resources.app;
            this.MinimizeBox = false;
            this.Name = "DlgPrintJDKD";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "打印京东电子面单";
            this.Load += new System.EventHandler(this.DlgPrintJDKD_Load);
            ((System.ComponentModel.ISupportInitialize)(this.grdTrades)).EndInit();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
        #region Fields
        private System.ComponentModel.IContainer components;
		private DataGridView grdTrades;
        #endregion

        #region 控件定义
        private ToolTip toolTip1;
		private Panel panel2;
		private Button btnPrint;
		private Button btnCreate;
		private Button btnCancel;


        #endregion

        private CheckBox chkHeader1;
		private Button btnBack;
		private ComboBox lstPrinter;
		private Label label5;
		private Button btnPreview;
		private Button btnRecover;
		private Button btnTemplate;
        /// <summary>
        /// Uses "True"/"False" strings as its true and false values, so code reading these cells
        /// parses strings rather than bools.
        /// </summary>
        private DataGridViewCheckBoxColumn colId;
        private DataGridViewTextBoxColumn colResult;
		private DataGridViewTextBoxColumn colMainNo;
		private DataGridViewTextBoxColumn colOrderId;
		private DataGridViewTextBoxColumn colExplain1;
		private DataGridViewTextBoxColumn colWeight;
		private DataGridViewTextBoxColumn colPackageCount;
		private DataGridViewTextBoxColumn colCollectionValue;
		private DataGridViewTextBoxColumn colName;
		private DataGridViewTextBoxColumn colPhone;
		private DataGridViewTextBoxColumn colMobile;
		private DataGridViewTextBoxColumn colState;
		private DataGridViewTextBoxColumn colCity;
		private DataGridViewTextBoxColumn colDistrict;
		private DataGridViewTextBoxColumn colAddress;
		private DataGridViewTextBoxColumn colZipcode;
		private DataGridViewTextBoxColumn colBuyerMessage;
		private DataGridViewTextBoxColumn colMemo;
	}
}
