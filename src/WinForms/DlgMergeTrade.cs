/*
 * Shows a set of candidate trades in a checkable list, lets the user pick which ones to combine,
 * and builds one combined trade from the checked ones for printing or shipping. The caller fills
 * Trades and MergeType before showing the dialog. Load turns each trade into a row whose Tag holds
 * the trade, and OK reads the rows back, splitting them into the trades passed to MergeTrades and
 * the IDs recorded in NotMergeTradeIds. MergeTrades starts from a copy of the first trade, zeroes
 * its totals, then folds in every trade, summing fees and collapsing identical order lines into
 * one. Two check boxes save their state to UserSetting and decide which rows start checked.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using Top.Api.Domain;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Dbase;

namespace Evmenia.DranoNo.Windows.WinForms
{
    public partial class DlgMergeTrade : BasicForm
    {
        /// <summary>
        /// The three merge modes. The chosen one becomes the window title, and the send mode also
        /// becomes the OK button text. The two print modes decide which print column can turn a row
        /// blue.
        /// </summary>
        public const string MERGETYPE_PRINT_EXPRESS = "合并打印快递单";
        public const string MERGETYPE_PRINT_RECEIPT = "合并打印发货单";
        public const string MERGETYPE_SENDWARE = "合并发货";

        /// <summary>
        /// Inputs and outputs of the dialog: trades is read by Load, result is set by OK when at
        /// least one row is checked, and notMergeTradeIds collects the IDs of trades left out of
        /// the merge.
        /// </summary>
        List<Trade> trades;
        Trade result;
        List<long> notMergeTradeIds = new List<long>();

        //合并类型
        string mergeType = MERGETYPE_PRINT_EXPRESS;

        /// <summary>
        /// 待合并的交易
        /// </summary>
        public List<Trade> Trades
        {
            get { return trades; }
            set { trades = value; }
        }

        /// <summary>
        /// 合并交易结果
        /// </summary>
        public Trade Result
        {
            get { return result; }
            set { result = value; }
        }

        /// <summary>
        /// 没有被合并的交易ID列表
        /// </summary>
        public List<long> NotMergeTradeIds
        {
            get { return notMergeTradeIds; }
            set { notMergeTradeIds = value; }
        }

        /// <summary>
        /// Should be set before the dialog loads, because Load reads it for the title, the button
        /// text and the row colouring.
        /// </summary>
        public string MergeType
        {
            get { return mergeType; }
            set { mergeType = value; }
        }

        /// <summary>
        /// An image list with 1×22 images and no pictures, attached as the list's small image list,
        /// so each Details row is drawn 22 pixels tall without a visible icon.
        /// </summary>
        ImageList imgList = new ImageList();
        public DlgMergeTrade()
        {
            // Restores the two check boxes from UserSetting before wiring their CheckedChanged
            // handlers, so setting the initial state does not fire the handlers and save the
            // values again.
            InitializeComponent();
            InitializeLastSize();

            imgList.ImageSize = new System.Drawing.Size(1, 22);
            listView1.SmallImageList = imgList;

            // Shows the ignore-delivered box only for the two print modes, judged from the
            // MergeType value held when the constructor runs.
            chkIgnoreDelivered.Visible = MergeType.Equals(MERGETYPE_PRINT_EXPRESS) || MergeType.Equals(MERGETYPE_PRINT_RECEIPT);
            chkIgnoreDelivered.Checked = UserSetting.MergeTradesIgnoreDelivered;
            chkIgnoreDelivered.CheckedChanged += new EventHandler(chkIgnoreDelivered_CheckedChanged);
            chkAutoChecked.Checked = UserSetting.MergeTradesAutoChecked;
            chkAutoChecked.CheckedChanged += new EventHandler(chkAutoChecked_CheckedChanged);
        }

        /// <summary>
        /// Builds one list row per trade. Sub-items are added in the same order as the designer's
        /// column headers: ID, buyer, receiver, province plus city, pay time, products, express and
        /// receipt print state, shop, refund, status, buyer message, and the flagged seller memo.
        /// </summary>
        private void DlgMergeTrade_Load(object sender, EventArgs e)
        {
            // With no trades there is nothing to show, so the dialog closes as cancelled.
            if (this.Trades == null)
            {
                this.DialogResult = DialogResult.Cancel;
                return;
            }

            this.Text = MergeType;
            if (MERGETYPE_SENDWARE.Equals(MergeType))
            {
                btnOK.Text = MergeType;
            }
            else
            {
                btnOK.Text = "合并打印";
            }
            // Used as a set of distinct shop nicknames; only its count is read after the loop.
            Dictionary<string, bool> sellerNickList = new Dictionary<string,bool>();

            foreach (Trade trade in Trades)
            {
                ListViewItem item = new ListViewItem(trade.Tid.ToString());
                item.SubItems.Add(trade.BuyerNick);
                item.SubItems.Add(trade.ReceiverName);
                item.SubItems.Add(trade.ReceiverState + trade.ReceiverCity);
                item.SubItems.Add(trade.PayTime);

                StringBuilder products = new StringBuilder();
                for (int i = 0; i < trade.Orders.Count; i++)
                {
                    Order order = trade.Orders[i];
                    //已关闭的交易订单，如果没物流信息，就不显示了
                    if ("TRADE_CLOSED_BY_TAOBAO".Equals(order.Status)
                        || ("TRADE_CLOSED".Equals(order.Status) && !FrmImportTaobaoOrder.HasLogistics(order)))
                    {
                        continue;
                    }
                    // Each kept line goes on its own text line within the same cell.
                    if (products.Length > 0)
                    {
                        products.AppendLine();
                    }
                    string skuName = null;
                    // JD lines with no property name fall back to the outer SKU ID. All other
                    // lines go through TopUtil, which is told whether the trade type is fenxiao.
                    if ("JD".Equals(trade.TradeFrom) && order.SkuPropertiesName == null)
                    {
                        skuName = order.OuterSkuId;
                    }
                    else
                    {
                        skuName = TopUtil.GetSkuName(order.SkuPropertiesName, "fenxiao".Equals(trade.Type));
                    }
                    // Each line reads as name, SKU and quantity, so a line with Num 2 ends in
                    // "2件;".
                    products.Append(String.Format("{0} {1} {2}件;", FrmImportTaobaoOrder.GetProductNameForPrint(order.NumIid, order.Title, order.Snapshot, order.OuterIid, order.OuterSkuId), skuName, order.Num));
                }
                item.SubItems.Add(products.ToString());

                // Print state comes from the local record for this trade. With no record both
                // strings stay null and the two print cells are left blank.
                TopTradeLocal localTrade = TradeStatusManager.GetTrade(trade.Tid);

                String strPrintExressed = null;
                String strPrintReceipted = null;
                if (localTrade != null)
                {
                    if (localTrade.IsExpress > 0)
                    {
                        // A positive IsExpress marks the express slip as printed and shows its
                        // time. The leading check mark is tested further down to colour the row.
                        strPrintExressed = "√已打印(" + localTrade.ExpressTime.ToString("M月d日 HH:mm:ss") + ")";
                    }
                    else
                    {
                        strPrintExressed = "未打印";
                    }
                    if (localTrade.IsReceipt > 0)
                    {
                        strPrintReceipted = "√已打印(" + localTrade.ReceiptTime.ToString("M月d日 HH:mm:ss") + ")";
                    }
                    else
                    {
                        strPrintReceipted = "未打印";
                    }
                }

                item.SubItems.Add(strPrintExressed);
                item.SubItems.Add(strPrintReceipted);
                item.SubItems.Add(trade.SellerNick);
                //退款
                //退款状态：WAIT_SELLER_AGREE（买家已经申请退款，等待卖家同意） WAIT_BUYER_RETURN_GOODS（卖家已经同意退款，等待买家退货 ） WAIT_SELLER_CONFIRM_GOODS（买家已经退货，等待卖家确认收货） SELLER_REFUSE_BUYER（卖家拒绝退款） CLOSED（退款关闭）。SUCCESS（退款成功）
                string refundStatus = FrmImportTaobaoOrder.GetRefundStatusText(trade.Orders);
                item.SubItems.Add(refundStatus);
                item.SubItems.Add(Utility.GetOrderStatusText(trade.Status));
                item.SubItems.Add(trade.BuyerMessage);
                string flagName = string.Empty;
                // Seller flags 1 to 5 become a colour prefix before the memo, so flag 2 with memo
                // "gift" shows 黄:gift. Any other value adds no prefix.
                switch (trade.SellerFlag)
                {
                    case 1:
                        flagName = "红:";
                        break;
                    case 2:
                        flagName = "黄:";
                        break;
                    case 3:
                        flagName = "绿:";
                        break;
                    case 4:
                        flagName = "蓝:";
                        break;
                    case 5:
                        flagName = "紫:";
                        break;
                }
                item.SubItems.Add(flagName + trade.SellerMemo);
                // Rows already printed for the current print mode turn blue. The refund test runs
                // after this, so a row with any refund status other than 无 ends up red even if it
                // was blue.
                if (MERGETYPE_PRINT_EXPRESS.Equals(MergeType) && strPrintExressed != null && strPrintExressed.StartsWith("√"))
                {
                    item.ForeColor = System.Drawing.Color.Blue;
                }
                if (MERGETYPE_PRINT_RECEIPT.Equals(MergeType) && strPrintReceipted != null && strPrintReceipted.StartsWith("√"))
                {
                    item.ForeColor = System.Drawing.Color.Blue;
                }
                if (!"无".Equals(refundStatus))
                {
                    item.ForeColor = System.Drawing.Color.Red;
                }
                // Tag keeps the trade so that OK and the check box handlers can read it back from
                // the row.
                item.Tag = trade;
                // A row starts unchecked when delivered trades are ignored and this one is waiting
                // for buyer receipt, or when it is not a 3D trade and auto-check is off. For
                // example, with auto-check off a non-3D paid trade starts unchecked, while a 3D
                // trade starts checked unless it is delivered and being ignored.
                if ((UserSetting.MergeTradesIgnoreDelivered && trade.Status.Equals("WAIT_BUYER_CONFIRM_GOODS"))
                    || (!trade.Is3D && !UserSetting.MergeTradesAutoChecked))
                {
                    item.Checked = false;
                }
                else
                {
                    item.Checked = true;
                }

                listView1.Items.Add(item);
                // Assigning by index lets repeated nicknames overwrite the entry instead of
                // throwing.
                sellerNickList[trade.SellerNick] = true;
                // Every shown trade is first listed as not merged; OK rebuilds this list from the
                // check state.
                NotMergeTradeIds.Add(trade.Tid);
            }
            // Trades from more than one shop show the warning. When they all come from one shop,
            // the shop column is hidden by setting its width to zero.
            if (sellerNickList.Count > 1)
            {
                labWarning.Visible = true;
            }
            else
            {
                columnHeader9.Width = 0;
            }
        }

        /// <summary>
        /// Splits the rows by check state, merges the checked trades, and closes with OK only when
        /// the result has at least one order line and a total item count above one.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            List<Trade> tradeList = new List<Trade>();
            // Cleared so that clicking OK again after a rejected attempt does not list the same
            // IDs twice.
            NotMergeTradeIds.Clear();
            for (int i = 0; i < listView1.Items.Count; i++)
            {
                Trade trade = listView1.Items[i].Tag as Trade;
                if (listView1.Items[i].Checked)
                {
                    tradeList.Add(trade);
                }
                else
                {
                    NotMergeTradeIds.Add(trade.Tid);
                }
            }

            // With nothing checked, MergeTrades is not called at all.
            if (tradeList.Count > 0)
            {
                this.Result = MergeTrades(tradeList);
            }

            // A single checked trade with Num 1 merges into a Num of 1 and is rejected here, and
            // the dialog stays open.
            if (this.Result == null
                || this.Result.Orders.Count <= 0
                || this.Result.Num <= 1)
            {
                MessageBox.Show("请勾选要合并的交易");
                return;
            }

            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// 合并交易
        /// </summary>
        /// <param name="trades"></param>
        /// <returns></returns>
        public static Trade MergeTrades(List<Trade> trades)
        {
            Trade mergedTrade = CloneTrade(trades[0]);
            // Tid is set to zero so the loop below adopts the Tid of the first trade that has a
            // positive one.
            mergedTrade.Tid = 0;
            mergedTrade.Orders = new System.Collections.Generic.List<Order>();
            mergedTrade.BuyerMemo = string.Empty;
            mergedTrade.BuyerMessage = string.Empty;
            mergedTrade.AdjustFee = "0";
            mergedTrade.SellerMemo = string.Empty;
            mergedTrade.SellerFlag = 0;
            mergedTrade.Num = 0;
            mergedTrade.DiscountFee = "0";
            mergedTrade.PointFee = 0;
            mergedTrade.RealPointFee = 0;
            mergedTrade.SellerCodFee = "0";
            mergedTrade.TotalFee = "0";
            mergedTrade.Payment = "0";
            mergedTrade.CommissionFee = "0";
            mergedTrade.PostFee = "0";
            mergedTrade.AvailableConfirmFee = "0";
            // PD trades keep the first trade's AlipayNo; for all others it is rebuilt from every
            // trade.
            if (!"PD".Equals(mergedTrade.TradeFrom))
            {
                mergedTrade.AlipayNo = string.Empty;
            }
            mergedTrade.TradeMemo = string.Empty;

            // Maps each order line key to its combined line.
            Dictionary<string, Order> mergedOrders = new Dictionary<string, Order>();
            foreach (Trade trade in trades)
            {
                foreach (Order order in trade.Orders)
                {
                    // The key joins item ID, outer IDs, SKU ID, property name and status, so the
                    // same SKU in two statuses stays as two lines. Lines without a NumIid fall
                    // back to Iid, outer item ID and property name.
                    string orderDesc = order.NumIid.ToString() + "_" + order.OuterIid + "_" + order.OuterSkuId + "_" + order.SkuId + "_" + order.SkuPropertiesName + "_" + order.Status;
                    if (order.NumIid == 0)
                    {
                        orderDesc = order.Iid + "_" + order.OuterIid + "_" + order.SkuPropertiesName;
                    }

                    // A repeated key adds its quantity and money to the first line. For example,
                    // two lines with Num 1 and TotalFee 10 each become one line with Num 2 and
                    // TotalFee 20. Missing outer IDs are filled in from later lines.
                    if (mergedOrders.ContainsKey(orderDesc))
                    {
                        Order existOrder = mergedOrders[orderDesc];
                        existOrder.Num += order.Num;
                        existOrder.TotalFee = (Utility.ParseDouble(existOrder.TotalFee) + Utility.ParseDouble(order.TotalFee)).ToString();
                        existOrder.Payment = (Utility.ParseDouble(existOrder.Payment) + Utility.ParseDouble(order.Payment)).ToString();
                        existOrder.DiscountFee = (Utility.ParseDouble(existOrder.DiscountFee) + Utility.ParseDouble(order.DiscountFee)).ToString();
                        existOrder.AdjustFee = (Utility.ParseDouble(existOrder.AdjustFee) + Utility.ParseDouble(order.AdjustFee)).ToString();
                        existOrder.PartMjzDiscount = (Utility.ParseDouble(existOrder.PartMjzDiscount) + Utility.ParseDouble(order.PartMjzDiscount)).ToString();
                        if (order.OuterIid != null && existOrder.OuterIid == null)
                        {
                            existOrder.OuterIid = order.OuterIid;
                        }
                        if (order.OuterSkuId != null && existOrder.OuterSkuId == null)
                        {
                            existOrder.OuterSkuId = order.OuterSkuId;
                        }
                    }
                    else
                    {
                        // The first line for a key is copied into a new Order, which keeps that
                        // line's trade ID and order ID.
                        Order mergedOrder = new Order();
                        mergedOrder.Tid = trade.Tid;
                        mergedOrder.Oid = order.Oid;
                        mergedOrder.Title = order.Title;
                        mergedOrder.Price = order.Price;
                        mergedOrder.Num = order.Num;
                        mergedOrder.NumIid = order.NumIid;
                        mergedOrder.OuterIid = order.OuterIid;
                        mergedOrder.OuterSkuId = order.OuterSkuId;
                        mergedOrder.SkuId = order.SkuId;
                        mergedOrder.SkuPropertiesName = order.SkuPropertiesName;
                        mergedOrder.TotalFee = order.TotalFee;
                        mergedOrder.Payment = order.Payment;
                        mergedOrder.DiscountFee = order.DiscountFee;
                        mergedOrder.AdjustFee = order.AdjustFee;
                        mergedOrder.PartMjzDiscount = order.PartMjzDiscount;
                        mergedOrder.Status = order.Status;
                        mergedOrder.RefundId = order.RefundId;
                        mergedOrder.RefundStatus = order.RefundStatus;
                        mergedOrder.Snapshot = order.Snapshot;
                        mergedOrder.Iid = order.Iid;
                        mergedOrder.LogisticsCompany = order.LogisticsCompany;
                        mergedOrder.InvoiceNo = order.InvoiceNo;
                        mergedOrder.PicPath = order.PicPath;
                        mergedOrders[orderDesc] = mergedOrder;
                    }
                }


                if (mergedTrade.Tid <= 0)
                {
                    mergedTrade.Tid = trade.Tid;
                }
                if (mergedTrade.BuyerMemo.Length > 0)
                {
                    mergedTrade.BuyerMemo += ",";
                }
                // BuyerMemo ends as the comma-joined IDs of all merged trades, such as 101,102.
                mergedTrade.BuyerMemo += trade.Tid;
                // Null or empty messages and memos are skipped, so no blank entries appear between
                // the commas.
                if (trade.BuyerMessage != null && trade.BuyerMessage.Length > 0)
                {
                    if (mergedTrade.BuyerMessage.Length > 0)
                    {
                        mergedTrade.BuyerMessage += ",";
                    }
                    mergedTrade.BuyerMessage += trade.BuyerMessage;
                }
                if (trade.SellerMemo != null && trade.SellerMemo.Length > 0)
                {
                    if (mergedTrade.SellerMemo.Length > 0)
                    {
                        mergedTrade.SellerMemo += ",";
                    }
                    mergedTrade.SellerMemo += trade.SellerMemo;
                }
                // The first positive flag, in trade order, wins.
                if (mergedTrade.SellerFlag <= 0 && trade.SellerFlag > 0)
                {
                    mergedTrade.SellerFlag = trade.SellerFlag;
                }
                if (!"PD".Equals(trade.TradeFrom) && trade.AlipayNo != null && trade.AlipayNo.Length > 0)
                {
                    if (mergedTrade.AlipayNo.Length > 0)
                    {
                        mergedTrade.AlipayNo += ",";
                    }
                    mergedTrade.AlipayNo += trade.AlipayNo;
                }

                // For WX trades, each Oaid that differs from the first trade's is appended after a
                // comma.
                if ("WX".Equals(trade.TradeFrom) && trade.Oaid != null && trade.Oaid.Length > 0 && !trade.Oaid.Equals(trades[0].Oaid))
                {
                    mergedTrade.Oaid = mergedTrade.Oaid + "," + trade.Oaid;
                }

                if (trade.TradeMemo != null && trade.TradeMemo.Length > 0)
                {
                    if (mergedTrade.TradeMemo.Length > 0)
                    {
                        mergedTrade.TradeMemo += ",";
                    }
                    mergedTrade.TradeMemo += trade.TradeMemo;
                }
                // The invoice name and its TradeAttr are taken together from the first trade that
                // has an invoice name.
                if (string.IsNullOrEmpty(mergedTrade.InvoiceName) && !string.IsNullOrEmpty(trade.InvoiceName))
                {
                    mergedTrade.InvoiceName = trade.InvoiceName;
                    mergedTrade.TradeAttr = trade.TradeAttr;
                }
                // Trade-level money is summed as decimal, except the confirm fee and the seller
                // COD fee, which are summed as double. Each sum is stored back as a string.
                mergedTrade.AdjustFee = (ToDecimal(mergedTrade.AdjustFee) + ToDecimal(trade.AdjustFee)).ToString();
                mergedTrade.Num += trade.Num;
                mergedTrade.DiscountFee = (ToDecimal(mergedTrade.DiscountFee) + ToDecimal(trade.DiscountFee)).ToString();
                mergedTrade.PointFee += trade.PointFee;
                mergedTrade.RealPointFee += trade.RealPointFee;
                mergedTrade.TotalFee = (ToDecimal(mergedTrade.TotalFee) + ToDecimal(trade.TotalFee)).ToString();
                mergedTrade.Payment = (ToDecimal(mergedTrade.Payment) + ToDecimal(trade.Payment)).ToString();
                mergedTrade.CommissionFee = (ToDecimal(mergedTrade.CommissionFee) + ToDecimal(trade.CommissionFee)).ToString();
                mergedTrade.PostFee = (ToDecimal(mergedTrade.PostFee) + ToDecimal(trade.PostFee)).ToString();
                mergedTrade.AvailableConfirmFee = (Utility.ParseDouble(mergedTrade.AvailableConfirmFee) + Utility.ParseDouble(trade.AvailableConfirmFee)).ToString();
                mergedTrade.SellerCodFee = (Utility.ParseDouble(mergedTrade.SellerCodFee) + Utility.ParseDouble(trade.SellerCodFee)).ToString();
            }

            // Combined lines are attached only after all trades have been folded in.
            foreach (Order order in mergedOrders.Values)
            {
                mergedTrade.Orders.Add(order);
            }
            return mergedTrade;
        }

        /// <summary>
        /// Forwards to Utility.ParseDecimal for the trade-level money sums.
        /// </summary>
        private static decimal ToDecimal(string value)
        {
            return Utility.ParseDecimal(value);
        }

        //复制交易对像
        public static Trade CloneTrade(Trade trade)
        {
            Trade clone = new Trade();
            clone.AdjustFee = trade.AdjustFee;
            clone.AlipayNo = trade.AlipayNo;
            clone.AlipayId = trade.AlipayId;
            clone.TradeMemo = trade.TradeMemo;
            clone.AlipayUrl = trade.AlipayUrl;
            clone.AlipayWarnMsg = trade.AlipayWarnMsg;
            clone.AvailableConfirmFee = trade.AvailableConfirmFee;
            clone.BuyerAlipayNo = trade.BuyerAlipayNo;
            clone.BuyerCodFee = trade.BuyerCodFee;
            clone.BuyerEmail = trade.BuyerEmail;
            clone.BuyerFlag = trade.BuyerFlag;
            clone.BuyerMemo = trade.BuyerMemo;
            clone.BuyerMessage = trade.BuyerMessage;
            clone.BuyerNick = trade.BuyerNick;
            clone.BuyerOpenUid = trade.BuyerOpenUid;
            clone.BuyerObtainPointFee = trade.BuyerObtainPointFee;
            clone.BuyerRate = trade.BuyerRate;
            clone.CodFee = trade.CodFee;
            clone.CodStatus = trade.CodStatus;
            clone.CommissionFee = trade.CommissionFee;
            clone.ConsignTime = trade.ConsignTime;
            clone.Created = trade.Created;
            clone.DiscountFee = trade.DiscountFee;
            clone.EndTime = trade.EndTime;
            clone.ExpressAgencyFee = trade.ExpressAgencyFee;
            clone.HasPostFee = trade.HasPostFee;
            clone.InvoiceName = trade.InvoiceName;
            clone.Is3D = trade.Is3D;
            clone.Modified = trade.Modified;
            clone.Num = trade.Num;
            clone.NumIid = trade.NumIid;
            clone.Orders = new System.Collections.Generic.List<Order>();
            foreach (Order order in trade.Orders)
            {
                clone.Orders.Add(order);
            }
            clone.Payment = trade.Payment;
            clone.PayTime = trade.PayTime;
            clone.PicPath = trade.PicPath;
            clone.PointFee = trade.PointFee;
            clone.PostFee = trade.PostFee;
            clone.Price = trade.Price;
            clone.Promotion = trade.Promotion;
            clone.PromotionDetails = trade.PromotionDetails;
            clone.RealPointFee = trade.RealPointFee;
            clone.ReceivedPayment = trade.ReceivedPayment;
            clone.ReceiverAddress = trade.ReceiverAddress;
            clone.ReceiverCity = trade.ReceiverCity;
            clone.ReceiverDistrict = trade.ReceiverDistrict;
            clone.ReceiverTown = trade.ReceiverTown;
            clone.ReceiverMobile = trade.ReceiverMobile;
            clone.ReceiverName = trade.ReceiverName;
            clone.ReceiverPhone = trade.ReceiverPhone;
            clone.ReceiverState = trade.ReceiverState;
            clone.ReceiverZip = trade.ReceiverZip;
            clone.SellerAlipayNo = trade.SellerAlipayNo;
            clone.SellerCodFee = trade.SellerCodFee;
            clone.SellerEmail = trade.SellerEmail;
            clone.SellerFlag = trade.SellerFlag;
            clone.SellerMemo = trade.SellerMemo;
            clone.SellerMobile = trade.SellerMobile;
            clone.SellerName = trade.SellerName;
            clone.SellerNick = trade.SellerNick;
            clone.SellerPhone = trade.SellerPhone;
            clone.SellerRate = trade.SellerRate;
            clone.ShippingType = trade.ShippingType;
            clone.IsLgtype = trade.IsLgtype;
            clone.LgAgingType = trade.LgAgingType;
            clone.ShopPick = trade.ShopPick;
            clone.Sid = trade.Sid;
            clone.Snapshot = trade.Snapshot;
            clone.SnapshotUrl = trade.SnapshotUrl;
            clone.AreaId = trade.AreaId;
            clone.Oaid = trade.Oaid;
            clone.Status = trade.Status;
            clone.Tid = trade.Tid;
            clone.TimeoutActionTime = trade.TimeoutActionTime;
            clone.Title = trade.Title;
            clone.TotalFee = trade.TotalFee;
            clone.TradeFrom = trade.TradeFrom;
            clone.TradeMemo = trade.TradeMemo;
            clone.Type = trade.Type;
            clone.TradeAttr = trade.TradeAttr;

            return clone;
        }



        /// <summary>
        /// Closing is handled by the button's Cancel DialogResult, which is set in the designer.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Saves the choice, then checks or unchecks only the rows waiting for buyer receipt.
        /// Turning it off checks those rows again, whatever their earlier state or the auto-check
        /// rule.
        /// </summary>
        private void chkIgnoreDelivered_CheckedChanged(object sender, EventArgs e)
        {
            UserSetting.MergeTradesIgnoreDelivered = chkIgnoreDelivered.Checked;
            UserSetting.SaveSettingValue("MergeTradesIgnoreDelivered", UserSetting.MergeTradesIgnoreDelivered);
            for (int i = 0; i < listView1.Items.Count; i++)
            {
                Trade trade = listView1.Items[i].Tag as Trade;
                if (trade.Status.Equals("WAIT_BUYER_CONFIRM_GOODS"))
                {
                    if (UserSetting.MergeTradesIgnoreDelivered)
                    {
                        listView1.Items[i].Checked = false;
                    }
                    else
                    {
                        listView1.Items[i].Checked = true;
                    }
                }
            }
        }
        
        /// <summary>
        /// Only saves the choice. Rows already shown keep their check state, and the new value is
        /// read when the dialog next loads.
        /// </summary>
        private void chkAutoChecked_CheckedChanged(object sender, EventArgs e)
        {
            UserSetting.MergeTradesAutoChecked = chkAutoChecked.Checked;
            UserSetting.SaveSettingValue("MergeTradesAutoChecked", UserSetting.MergeTradesAutoChecked);
        }

        /// <summary>
        /// The header box checks or unchecks every row at once.
        /// </summary>
        private void chkHeader1_CheckedChanged(object sender, EventArgs e)
        {
            for (int i = 0; i < listView1.Items.Count; i++)
            {
                listView1.Items[i].Checked = chkHeader1.Checked;
            }
        }
    }
}
