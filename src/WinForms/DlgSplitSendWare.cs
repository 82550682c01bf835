/*
 * A split-shipping dialog that lists one trade's orders with checkboxes and ships only the ticked
 * ones under the chosen carrier and waybill number. On load it fills the carrier list, shows the
 * trade's header fields and order rows, and starts a background query for earlier waybill numbers
 * to offer in the waybill combo. Clicking OK builds a comma-separated list of ticked entries and
 * hands it to a BackgroundWorker. The worker picks a platform call from trade.TradeFrom, then on
 * success marks the matching Order objects as shipped, recomputes the trade status and saves it.
 * The "take out" button instead clones the trade down to the ticked orders and opens the take-out
 * dialog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Evmenia.DranoNo.Windows.Entities;
using Top.Api.Domain;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// The Trade property must be set before the form loads, because Load dereferences it right
    /// away.
    /// </summary>
    public class DlgSplitSendWare : BasicForm
    {
        /// <summary>
        /// Shared by the UI thread and the send worker; the worker changes the statuses of this
        /// trade and its orders in place.
        /// </summary>
        private Trade trade;
        /// <summary>
        /// Becomes true only when a send finishes without an error; no shown code resets it.
        /// </summary>
        private bool success;

        /// <summary>
        /// Stays null unless designer components are added; Dispose checks for that.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        protected System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.PictureBox iconFlag;
        private System.Windows.Forms.TextBox txtBuyerNick;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.TextBox txtReceiveName;
        private System.Windows.Forms.TextBox txtBuyerMsg;
        private System.Windows.Forms.Label label23;
        private System.Windows.Forms.Label label35;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.TextBox txtMemo;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.TextBox txtDiscountFee;
        private System.Windows.Forms.TextBox txtPostFee;
        private System.Windows.Forms.Label label24;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.TextBox txtPayment;
        private System.Windows.Forms.TextBox txtMoney;
        private System.Windows.Forms.TextBox txtPayTime;
        private System.Windows.Forms.TextBox txtTID;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.DataGridView grdOrders;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cmbCompany;
        private System.Windows.Forms.Label labCompany;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label labMessage;
        protected System.Windows.Forms.Button btnTakeOut;
        private System.Windows.Forms.CheckBox chkHeader;
        private System.Windows.Forms.DataGridViewCheckBoxColumn colId;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column1;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column10;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column3;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column4;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column5;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column6;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column9;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column7;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column2;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column8;
        /// <summary>
        /// BindOrders looks this column up by name; it is also at index 11, which the click handler
        /// and the tooltip use.
        /// </summary>
        private System.Windows.Forms.DataGridViewTextBoxColumn colStockoutTip;
        private System.Windows.Forms.DataGridViewTextBoxColumn colCompany;
        private System.Windows.Forms.DataGridViewTextBoxColumn coldd;
        /// <summary>
        /// Holds HisWaybillCode items from the history lookup, but also takes free text; only its
        /// Text is sent.
        /// </summary>
        private System.Windows.Forms.ComboBox txtExpressCode;

        /// <summary>
        /// Callers set this before showing the dialog; the grid rows' Tags point at this trade's
        /// own Order instances.
        /// </summary>
        public Trade Trade
        {
            get { return trade; }
            set { trade = value; }
        }

        /// <summary>
        /// Callers can read this after the dialog closes to learn whether a split shipment went
        /// through.
        /// </summary>
        public bool Success
        {
            get { return success; }
            set { success = value; }
        }

        public DlgSplitSendWare()
        {
            InitializeComponent();
            InitializeLastSize();
        }

        /// <summary>
        /// BindCompany runs first so the carrier combo already has items when a history waybill
        /// selection tries to pick a carrier. The waybill lookup runs last because it finishes
        /// asynchronously.
        /// </summary>
        private void DlgAutoFillNum_Load(object sender, EventArgs e)
        {
            BindCompany();
            BindTradeDetail();
            BindWaybillCode();
        }

        private void BindCompany()
        {
            cmbCompany.DisplayMember = "Name";
            // ValueMember makes SelectedValue the carrier code, which btnOK_Click validates and
            // sends.
            cmbCompany.ValueMember = "Code";
            cmbCompany.DataSource = AppCache.EnableLogisticsCompanyList;
        }

        /// <summary>
        /// 采用异步加载历史运单号
        /// </summary>
        private void BindWaybillCode()
        {
            // A new worker is made per call and no reference is kept; the completion handler runs
            // on the UI thread because the worker is started from it.
            BackgroundWorker requestWorker = new BackgroundWorker();
            requestWorker.DoWork
                   += new DoWorkEventHandler(requestCompanyWorker_DoWork);
            requestWorker.RunWorkerCompleted
                   += new RunWorkerCompletedEventHandler(
                   requestCompanyWorker_RunWorkerCompleted);
            // The trade id is passed as a string argument so the worker thread does not touch the
            // form.
            requestWorker.RunWorkerAsync(trade.Tid.ToString());
        }

        /// <summary>
        /// 异步执行
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void requestCompanyWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on the worker thread; an exception thrown here reaches the completion handler
            // as e.Error.
            List<Evmenia.DranoNo.Windows.Entities.WlbWaybillCodeV2> list = Evmenia.DranoNo.Windows.Dbase.WlbWaybillCodeV2Manager.FindCodes((string)e.Argument);
            e.Result = list;
        }

        private void requestCompanyWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The query may finish after the user has closed the dialog, so no controls are
            // touched then.
            if (this.IsDisposed) return;
            if (e.Error != null)
            {
                Utility.WriteLine(e.Error.ToString());
                return;
            }
            if (e.Result != null)
            {
                List<Evmenia.DranoNo.Windows.Entities.WlbWaybillCodeV2> list = e.Result as List<Evmenia.DranoNo.Windows.Entities.WlbWaybillCodeV2>;
                // Each record becomes a HisWaybillCode so the combo shows the waybill number but
                // keeps the carrier code for later selection.
                foreach (Evmenia.DranoNo.Windows.Entities.WlbWaybillCodeV2 data in list)
                {
                    HisWaybillCode waybillCode = new HisWaybillCode();
                    waybillCode.CpCode = data.CP;
                    waybillCode.WaybillCode = data.WaybillCode;
                    txtExpressCode.Items.Add(waybillCode);
                }
            }
        }

        private void BindTradeDetail()
        {
            txtBuyerNick.Text = trade.BuyerNick;
            txtReceiveName.Text = trade.ReceiverName;
            txtPayment.Text = trade.Payment.ToString();
            txtDiscountFee.Text = trade.DiscountFee;
            // With a pay time the full timestamp is shown. Without one the current system date is
            // shown, with no time part.
            if (trade.PayTime != null)
            {
                txtPayTime.Text = Utility.ParseDateTime(trade.PayTime).ToString("yyyy-MM-dd HH:mm:ss");
            }
            else
            {
                txtPayTime.Text = AppCache.SystemTime.ToString("yyyy-MM-dd");
            }
            // The order number shown depends on the trade source: "YZ" uses AlipayNo, "PD" and
            // "HS" use TradeMemo, and all others use Tid.
            if ("YZ".Equals(trade.TradeFrom))
            {
                txtTID.Text = trade.AlipayNo;
            }
            else if ("PD".Equals(trade.TradeFrom))
            {
                txtTID.Text = trade.TradeMemo;
            }
            else if ("HS".Equals(trade.TradeFrom))
            {
                txtTID.Text = trade.TradeMemo;
            }
            else
            {
                txtTID.Text = trade.Tid.ToString();
            }
            txtBuyerMsg.Text = trade.BuyerMessage;
            // The three leading spaces match the designer's placeholder text and leave room for
            // the seller-flag icon, which sits over the left edge of this text box.
            txtMemo.Text = "   " + trade.SellerMemo;
            // A flag image that cannot be loaded is only logged, so the designer's default icon
            // stays.
            try
            {
                this.iconFlag.Image = FrmImportTaobaoOrder.GetFlag(trade.SellerFlag);
            }
            catch (Exception exc)
            {
                Utility.WriteLine(exc.ToString());
            }
            txtMoney.Text = trade.TotalFee.ToString();
            txtPostFee.Text = trade.PostFee.ToString();
            BindOrders();
        }

        /// <summary>
        /// Colors are assigned in order and the last match wins. Refunds end up red, other orders
        /// not waiting to ship end up blue, and out-of-stock rows waiting to ship end up chocolate.
        /// </summary>
        private void BindOrders()
        {
            grdOrders.Rows.Clear();
            int n;
            foreach (Order order in trade.Orders)
            {
                n = grdOrders.Rows.Add(BuildOrderRowData(trade.Type, order));
                // The Tag links each row back to its live Order; OK, take-out and stock lookup all
                // read it from here.
                grdOrders.Rows[n].Tag = order;
                // Tests whether the stock tip cell text begins with the out-of-stock prefix.
                if (grdOrders.Rows[n].Cells["colStockoutTip"].Value != null && grdOrders.Rows[n].Cells["colStockoutTip"].Value.ToString().StartsWith("缺货"))
                {
                    grdOrders.Rows[n].DefaultCellStyle.ForeColor = Color.Chocolate;
                }
                if (order.RefundId > 0)
                {
                    grdOrders.Rows[n].DefaultCellStyle.ForeColor = Color.Red;
                }
                // Column 11 is the stock tip column; clicks there are handled in
                // grdOrders_CellClick.
                grdOrders.Rows[n].Cells[11].ToolTipText = "点击查库存";
                if (!"WAIT_SELLER_SEND_GOODS".Equals(order.Status))
                {
                    grdOrders.Rows[n].DefaultCellStyle.ForeColor = Color.Blue;
                }
                // && binds tighter than ||. So the row is red either when RefundStatus is set and
                // is not "NO_REFUND", or when RefundId is positive.
                if (!string.IsNullOrEmpty(order.RefundStatus) && !order.RefundStatus.Equals("NO_REFUND") || order.RefundId > 0)
                {
                    grdOrders.Rows[n].DefaultCellStyle.ForeColor = Color.Red;
                }
            }
        }

        /// <summary>
        /// Reuses the import form's row layout, so column order must match that method's output.
        /// </summary>
        private object[] BuildOrderRowData(string tradeType, Order order)
        {
            object[] values = FrmImportTaobaoOrder.BuildOrderRowData(tradeType, order);
            // The checkbox column uses the strings "True" and "False" as its values. Every row
            // starts unticked, and Boolean.Parse elsewhere relies on this string form.
            values[0] = false.ToString();
            return values;
        }

        /// <summary>
        /// 处理GridView的点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void grdOrders_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // The row index is negative for header clicks, which have no Tag.
            if (e.RowIndex >= 0)
            {
                Order order = grdOrders.Rows[e.RowIndex].Tag as Order;
                switch (e.ColumnIndex)
                {
                    // ColumnIndex is the column's collection index and does not change when the
                    // user reorders columns, so 11 stays the stock tip column.
                    case 11:
                        {
                            if (!string.IsNullOrEmpty(order.Iid))
                            {
                                // Iid must parse as an int here. If no product is cached for it,
                                // nothing opens.
                                Evmenia.DranoNo.DataProviders.Entities.Product product = AppCache.GetProduct(int.Parse(order.Iid));
                                if (product != null)
                                {
                                    FrmStockQuery stockQuery = new FrmStockQuery();
                                    stockQuery.Product = product;
                                    stockQuery.ShowDialog(this);
                                }
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// 发货
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            // Builds one entry per ticked order, joined by commas. For example, Oid 101 with Num 2
            // and Oid 102 with Num 1 give "101:2,102:1"; "HS" uses ItemMealName instead of Oid.
            StringBuilder oids = new StringBuilder();
            for (Int32 i = 0; i < grdOrders.Rows.Count; i++)
            {
                // Every first cell holds "True" or "False", which BuildOrderRowData, chkHeader and
                // the checkbox column itself write.
                if (Boolean.Parse(grdOrders.Rows[i].Cells[0].Value.ToString()))
                {
                    Order order = grdOrders.Rows[i].Tag as Order;
                    // One ticked order in any other status aborts the whole send before anything
                    // is sent.
                    if (!"WAIT_SELLER_SEND_GOODS".Equals(order.Status) && !"SELLER_CONSIGNED_PART".Equals(order.Status))
                    {
                        MessageBox.Show("验证失败：请钩选待发货的商品");
                        return;
                    }
                    if (oids.Length > 0)
                    {
                        oids.Append(",");
                    }
                    // The three entry formats here must match MatchOrder exactly, or the status
                    // update after a send finds no orders.
                    if ("HS".Equals(trade.TradeFrom))
                    {
                        oids.Append(order.ItemMealName + ":" + order.Num);
                    }
                    else if ("WX".Equals(trade.TradeFrom))
                    {
                        // "WX" entries are tab-separated NumIid, SkuId and Num, for example
                        // "55\tA1\t3".
                        oids.AppendFormat("{0}\t{1}\t{2}", order.NumIid, order.SkuId, order.Num);
                    }
                    else
                    {
                        oids.Append(order.Oid + ":" + order.Num);
                    }
                    // 物流公司改为用户选择的
                    order.LogisticsCompany = Convert.ToString(cmbCompany.SelectedValue);
                    // Each ticked order is stamped with the carrier and waybill while the list is
                    // built, before the checks below run.
                    order.InvoiceNo = txtExpressCode.Text.Trim();
                }
            }
            // An empty list means no row was ticked.
            if (oids.Length <= 0)
            {
                MessageBox.Show("请钩选待发货商品");
                return;
            }
            if (cmbCompany.SelectedValue == null)
            {
                MessageBox.Show("请选择物流公司");
                cmbCompany.Focus();
                return;
            }
            if (txtExpressCode.Text.Trim().Length <= 0)
            {
                MessageBox.Show("请输入运单号");
                txtExpressCode.Focus();
                return;
            }
            // Checks the waybill format against the selected carrier; an empty or malformed number
            // never reaches the worker.
            if (!FrmImportTaobaoOrder.CheckExpressCode(cmbCompany.SelectedValue.ToString(), txtExpressCode.Text.Trim()))
            {
                MessageBox.Show(string.Format("运单号“{0}”格式是错误的，请更正后再发货", txtExpressCode.Text));
                txtExpressCode.Focus();
                return;
            }
            // Full-width commas become ASCII commas, so several waybill numbers can be typed with
            // either separator.
            SendWareAsync(oids.ToString(), cmbCompany.SelectedValue.ToString(), txtExpressCode.Text.Trim().Replace("，", ","));
        }

        /// <summary>
        /// Rebuilds the entry string for an order in the same per-source format as btnOK_Click and
        /// compares it exactly, so both Oid and Num must match. For example "101:2" matches Oid 101
        /// with Num 2.
        /// </summary>
        private bool MatchOrder(string tradeFrom, Order order, string oidStr)
        {
            if ("HS".Equals(tradeFrom))
            {
                return oidStr.Equals(order.ItemMealName + ":" + order.Num);
            }
            else if ("WX".Equals(tradeFrom))
            {
                return oidStr.Equals(string.Format("{0}\t{1}\t{2}", order.NumIid, order.SkuId, order.Num));
            }
            else
            {
                return oidStr.Equals(order.Oid + ":" + order.Num);
            }
        }

        /// <summary>
        /// The wait indicator shown here is removed by Utility.CancelWait in the completion
        /// handler, which also runs when the worker fails.
        /// </summary>
        private void SendWareAsync(string sub_tids, string company_code, string out_sid)
        {
            labMessage.Text = "正在发货...";
            Utility.ShowWait(this, null);

            BackgroundWorker requestWorker = new BackgroundWorker();
            requestWorker.DoWork
                   += new DoWorkEventHandler(requestSendWorker_DoWork);
            requestWorker.RunWorkerCompleted
                   += new RunWorkerCompletedEventHandler(
                   requestSendWorker_RunWorkerCompleted);
            // The order of the array is the contract with requestSendWorker_DoWork: entries,
            // carrier code, then waybill text.
            requestWorker.RunWorkerAsync(new string[] { sub_tids, company_code, out_sid });
        }

        /// <summary>
        /// Runs on a worker thread. Each platform branch that fails puts a ResponseError in
        /// e.Result and returns before any local status changes, so orders are only marked shipped
        /// after the platform call succeeds.
        /// </summary>
        private void requestSendWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            string[] workArgs = e.Argument as string[];
            string oidStr = workArgs[0];
            string company = workArgs[1];
            string outSid = workArgs[2];
            // 倾向于走在线物流
            ResponseError errorInfo;
            // DY and WX pass the raw list from btnOK_Click, while every other branch uses this
            // cleaned list. The status update below matches the raw entries, as MatchOrder expects.
            string oidStr2 = Utility.ClearOrderIdNum(oidStr);

            // Each branch passes the session key for the trade's seller; only "WX" passes the
            // seller nick itself.
            if ("YZ".Equals(trade.TradeFrom))
            {
                string errorMsg = YouZanUtil.PostDeliver(Utility.GetSessionKey(trade.SellerNick), trade.AlipayNo.ToString(), oidStr2, company, outSid);
                if (errorMsg != null)
                {
                    errorInfo = new ResponseError();
                    errorInfo.Message = errorMsg;
                    e.Result = errorInfo;
                    return;
                }
            }
            else if ("AL".Equals(trade.TradeFrom))
            {
                // A carrier code with no cached name is sent as "OTHER", with the original code
                // passed separately as the carrier.
                string companyName = AppCache.GetLogisticsCompanyName(company, false);
                string logisticsCompany = null;
                if (string.IsNullOrEmpty(companyName))
                {
                    logisticsCompany = company;
                    company = "OTHER";
                }
                string errorMsg = AlibabaUtil.LogisticsOfflineSendV2(Utility.GetSessionKey(trade.SellerNick),
                    trade.Tid, oidStr2, company, logisticsCompany, outSid);
                if (errorMsg != null)
                {
                    errorInfo = new ResponseError();
                    errorInfo.Message = errorMsg;
                    e.Result = errorInfo;
                    return;
                }
            }
            else if ("AS".Equals(trade.TradeFrom))
            {
                string errorMsg = AlibabaASCPUtil.LogisticsOfflineSend(Utility.GetSessionKey(trade.SellerNick),
                    trade.Tid, oidStr2, company, outSid);
                if (errorMsg != null)
                {
                    errorInfo = new ResponseError();
                    errorInfo.Message = errorMsg;
                    e.Result = errorInfo;
                    return;
                }
            }
            else if ("WD".Equals(trade.TradeFrom))
            {
                // A non-positive id means the carrier is unknown to that platform. Its code then
                // goes in the remark, and the id is still sent as its string, such as "0".
                long logisticsId = WeiDianUtil.GetLogisticsId(company);
                string remark = null;
                if (logisticsId <= 0)
                {
                    remark = company;
                }
                List<WeiDianUtil.SplitdeliverItem> items = new List<WeiDianUtil.SplitdeliverItem>();
                // Builds one item per trade order whose Oid appears in the cleaned entry list.
                foreach (Order order in trade.Orders)
                {
                    if (Utility.ExistsString(oidStr2, order.Oid.ToString()))
                    {
                        WeiDianUtil.SplitdeliverItem it = new WeiDianUtil.SplitdeliverItem();
                        it.item_id = order.NumIid.ToString();
                        it.item_sku_id = order.SkuId;
                        items.Add(it);
                    }
                }
                string errorMsg = WeiDianUtil.PostSplitDeliver(
                    Utility.GetSessionKey(trade.SellerNick), trade.Tid.ToString(), items, logisticsId.ToString(), outSid, remark);
                if (errorMsg != null)
                {
                    errorInfo = new ResponseError();
                    errorInfo.Message = errorMsg;
                    e.Result = errorInfo;
                    return;
                }
            }
            else if ("DY".Equals(trade.TradeFrom))
            {
                string errorMsg = DouYinUtil.PostlogisticsAddMultiPack(Utility.GetSessionKey(trade.SellerNick), trade.Tid,
                    oidStr, company, outSid);
                if (errorMsg != null)
                {
                    errorInfo = new ResponseError();
                    errorInfo.Message = errorMsg;
                    e.Result = errorInfo;
                    return;
                }
            }
            else if ("HS".Equals(trade.TradeFrom))
            {
                string errorMsg = XiaoHongShuUtil.PostDeliver(Utility.GetSessionKey(trade.SellerNick), trade.TradeMemo,
                    oidStr2, company, outSid);
                if (errorMsg != null)
                {
                    errorInfo = new ResponseError();
                    errorInfo.Message = errorMsg;
                    e.Result = errorInfo;
                    return;
                }
            }
            else if ("WX".Equals(trade.TradeFrom))
            {
                string errorMsg = WXUtil.PostDeliver(trade.SellerNick, trade.Tid.ToString(),
                    oidStr, company, outSid);
                if (errorMsg != null)
                {
                    errorInfo = new ResponseError();
                    errorInfo.Message = errorMsg;
                    e.Result = errorInfo;
                    return;
                }
            }
            else
            {
                // 货到付款
                bool isCOD = "cod".Equals(trade.Type);
                // COD trades always take the online path, with offline fallback turned off. Other
                // trades go online only when offline sending is not configured and there is a
                // single waybill; for example "A,B" goes offline as two packages.
                if (isCOD || (!Utility.ApplyTBOfflineSend && !outSid.Contains(",")))
                {
                    string errorMsg = LogisticsOnlineSendRequest(trade.SellerNick, trade.Tid, company, outSid, oidStr2, !isCOD);
                    if (errorMsg != null)
                    {
                        errorInfo = new ResponseError();
                        errorInfo.Message = errorMsg;
                        e.Result = errorInfo;
                        return;
                    }
                }
                else
                {
                    string errorMsg = LogisticsOfflineSendRequest(trade.SellerNick, trade.Tid, company, outSid, oidStr2);
                    if (errorMsg != null)
                    {
                        errorInfo = new ResponseError();
                        errorInfo.Message = errorMsg;
                        e.Result = errorInfo;
                        return;
                    }
                }
            }
            // 改变子订单的状态
            string[] oidArray = oidStr.Split(new char[] { ',' });
            // Empty segments are skipped, and each entry updates only the first order it matches,
            // because of the break.
            foreach (string oidStr1 in oidArray)
            {
                if (oidStr1.Length > 0)
                {
                    foreach (Order order in this.Trade.Orders)
                    {
                        if (MatchOrder(trade.TradeFrom, order, oidStr1))
                        {
                            order.Status = "WAIT_BUYER_CONFIRM_GOODS"; // 等待买家确认收货
                            // The stored carrier becomes the cached display name, replacing the
                            // code btnOK_Click stamped earlier.
                            order.LogisticsCompany = AppCache.GetLogisticsCompanyName(company);
                            order.InvoiceNo = outSid;
                            order.ConsignTime = AppCache.SystemTime.ToString("yyyy-MM-dd HH:mm:ss");
                            break;
                        }
                    }
                }
            }
            // 改变整单的物流信息
            bool hasWaitSend = false;
            // Any order still waiting to ship, including ones not ticked now, makes the trade only
            // partly shipped.
            foreach (Order order in this.Trade.Orders)
            {
                // 如果是未发货的状态
                if ("WAIT_SELLER_SEND_GOODS".Equals(order.Status))
                {
                    hasWaitSend = true;
                }
            }
            if (hasWaitSend)
            {
                trade.Status = "SELLER_CONSIGNED_PART";
            }
            else
            {
                trade.Status = "WAIT_BUYER_CONFIRM_GOODS";
            }
            // The new status is persisted only after a successful platform call and the local
            // updates above.
            Evmenia.DranoNo.Windows.Dbase.TBTradeManager.SaveStatus(trade.Tid, trade.Status);
            e.Result = true;
        }

        /// <summary>
        /// Runs on the UI thread and only updates the label and Success; it does not close the
        /// dialog.
        /// </summary>
        private void requestSendWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Called first so the wait indicator is removed on every outcome.
            Utility.CancelWait(this);
            // Without a worker error, any result that is not a ResponseError counts as success here.
            if (e.Error != null)
            {
                labMessage.Text = "发货失败：" + e.Error.Message;
            }
            else if (e.Result is ResponseError)
            {
                ResponseError errorInfo = e.Result as ResponseError;
                labMessage.Text = "发货失败：" + errorInfo.Message;
            }
            else
            {
                labMessage.Text = "发货成功";
                MessageBox.Show("发货成功");
                this.Success = true;
            }
        }

        #region 发货请求判断

        /// <summary>
        /// Sends the ticked entries with IsSplit set as one online-consignment request to the Top
        /// API. It returns null on success or a message for the user. When canOfflineSend is true,
        /// some sub-error codes retry the same shipment through the offline request instead.
        /// </summary>
        private string LogisticsOnlineSendRequest(string nick, long tradeId, string companyCode, string outSid, string subTids, bool canOfflineSend)
        {
            string errorMsg = null;
            Utility.WriteLine(string.Format("LogisticsOnlineSend tid={0},company={1},code={2},oid={3}", tradeId, companyCode, outSid, subTids));
            Top.Api.Request.LogisticsOnlineSendRequest request = new Top.Api.Request.LogisticsOnlineSendRequest();
            // The two carrier codes checked below are replaced by fixed distributor codes before
            // sending; the offline request applies the same mapping.
            request.Tid = tradeId;
            // 重新绑定两个物流公司
            if ("FWSY".Equals(companyCode))
            {
                companyCode = "DISTRIBUTOR_30464910";
            }
            if ("JDKD".Equals(companyCode))
            {
                companyCode = "DISTRIBUTOR_31481193";
            }
            request.CompanyCode = companyCode;
            request.OutSid = outSid;
            // IsSplit marks this as a partial shipment covering only the orders in SubTid.
            request.IsSplit = 1;
            request.SubTid = subTids;
            // Each request builds a client from the seller's own app key, secret and session key.
            Evmenia.DranoNo.Windows.Trans.TopClient client = new Evmenia.DranoNo.Windows.Trans.TopClient(Utility.GetTaobaoAppKey(nick), Utility.GetTaoBaoAppSecret(nick), Utility.GetSessionKey(nick));
            Top.Api.Response.LogisticsOnlineSendResponse response = client.Request(request);
            // A response without an error can still report failure in Shipping.IsSuccess, which
            // gives a generic unknown-error message.
            if (response != null && !response.IsError)
            {
                Utility.WriteLine("response.Shipping.IsSuccess={0}", response.Shipping.IsSuccess);
                if (!response.Shipping.IsSuccess)
                {
                    errorMsg = "未知错误";
                }
            }
            else if (response != null)
            {
                // 对返回错误进行讨论
                if (canOfflineSend)
                {
                    // 如果没有物流信息
                    if ("isv.logistics-online-service-error:B79".Equals(response.SubErrCode)
                        || "isv.logistics-online-service-error:B105".Equals(response.SubErrCode)
                        || "isv.logistics-online-service-error:B52".Equals(response.SubErrCode)
                        || "CD01".Equals(response.SubErrCode))
                    {
                        // The fallback gets the already remapped carrier code. Its result becomes
                        // this method's result, so an offline failure message replaces the online
                        // one.
                        return LogisticsOfflineSendRequest(nick, tradeId, companyCode, outSid, subTids);
                    }
                }
                // These codes give a fixed message telling the seller to complete the shipping and
                // return addresses.
                if ("isv.logistics-online-service-error:B101".Equals(response.SubErrCode)
                        || "CD08".Equals(response.SubErrCode))
                {
                    errorMsg = "请先到淘宝后台完善发货地址和退货地址";
                }
                else if ("invalid-sessionkey".Equals(response.SubErrCode))
                {
                    errorMsg = nick + "授权已失效，请重新授权";
                }
                else
                {
                    if (response.SubErrMsg != null)
                    {
                        errorMsg = response.SubErrMsg;
                    }
                    else
                    {
                        errorMsg = response.SubErrCode;
                    }
                    Utility.WriteLine("LogisticsOnlineSend Error: {0},{1}, {2}, {3}", response.ErrCode, response.ErrMsg, response.SubErrCode, response.SubErrMsg);
                }
            }
            else
            {
                // A null response is reported as a network error.
                errorMsg = "网络错误";
            }
            return errorMsg;
        }

        /// <summary>
        /// Sends an offline consignment for the given sub-orders and returns null on success or a
        /// user message. It allows several packages, one per waybill number, all under the same
        /// carrier.
        /// </summary>
        private string LogisticsOfflineSendRequest(string nick, long tradeId, string companyCode, string outSid, string subTids)
        {
            string errorMsg = null;
            Utility.WriteLine(string.Format("LogisticsOfflineSend tid={0},company={1},code={2},oid={3}", tradeId, companyCode, outSid, subTids));
            Top.Api.Request.AlibabaAscpLogisticsOfflineSendRequest request = new Top.Api.Request.AlibabaAscpLogisticsOfflineSendRequest();
            // This request type takes the trade id as a string.
            request.Tid = tradeId.ToString();            
            if ("FWSY".Equals(companyCode))
            {
                companyCode = "DISTRIBUTOR_30464910";
            }
            if ("JDKD".Equals(companyCode))
            {
                companyCode = "DISTRIBUTOR_31481193";
            }
            request.SubTid = subTids;
            // The full-width comma is handled again here, because the online path can fall back to
            // this method. For example "A，B" gives two packages.
            string[] outSidArray = outSid.Replace("，", ",").Split(new char[] { ',' });
            List<Top.Api.Request.AlibabaAscpLogisticsOfflineSendRequest.TopConsignPkgRequestDomain> pkgs = new List<Top.Api.Request.AlibabaAscpLogisticsOfflineSendRequest.TopConsignPkgRequestDomain>();
            foreach (string id in outSidArray)
            {
                // Blank segments are skipped; the others are stored as split, with no trimming.
                if (id.Trim().Length > 0)
                {
                    Top.Api.Request.AlibabaAscpLogisticsOfflineSendRequest.TopConsignPkgRequestDomain pkg = new Top.Api.Request.AlibabaAscpLogisticsOfflineSendRequest.TopConsignPkgRequestDomain();
                    pkgs.Add(pkg);
                    pkg.CompanyCode = companyCode;
                    pkg.OutSid = id;                    
                }
            }
            // The list is attached after it is filled; if every segment is blank, the request
            // carries no packages.
            request.ConsignPkgs_ = pkgs;
            Evmenia.DranoNo.Windows.Trans.TopClient client = new Evmenia.DranoNo.Windows.Trans.TopClient(Utility.GetTaobaoAppKey(nick), Utility.GetTaoBaoAppSecret(nick), Utility.GetSessionKey(nick));
            Top.Api.Response.AlibabaAscpLogisticsOfflineSendResponse response = client.Request(request);
            // Success is read from Result.Success here, not from a Shipping object.
            if (response != null && !response.IsError)
            {
                Utility.WriteLine("response.Shipping.IsSuccess={0}", response.Result.Success);
                if (!response.Result.Success)
                {
                    errorMsg = "未知错误";
                }
            }
            else if (response != null)
            {
                if ("isv.logistics-offline-service-error:B101".Equals(response.SubErrCode)
                        || "CD08".Equals(response.SubErrCode))
                {
                    errorMsg = "请先到淘宝后台完善发货地址和退货地址";
                }
                else if ("invalid-sessionkey".Equals(response.SubErrCode))
                {
                    errorMsg = nick + "授权已失效，请重新授权";
                }
                else
                {
                    // The message falls back in order: SubErrMsg, then SubErrCode, then the
                    // top-level ErrMsg.
                    if (response.SubErrMsg != null)
                    {
                        errorMsg = response.SubErrMsg;
                    }
                    else if (response.SubErrCode != null)
                    {
                        errorMsg = response.SubErrCode;
                    }
                    else
                    {
                        errorMsg = response.ErrMsg;
                    }                    
                    Utility.WriteLine("LogisticsOnlineSend Error: {0},{1}, {2}, {3}", response.ErrCode, response.ErrMsg, response.SubErrCode, response.SubErrMsg);
                }
            }
            else
            {
                errorMsg = "网络错误";
            }
            return errorMsg;
        }

        #endregion

        /// <summary>
        /// Wired to CellValueChanged but has no body, so value changes are only acted on through
        /// content clicks.
        /// </summary>
        private void grdOrders_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
        }

        /// <summary>
        /// Only clicks on a checkbox in column 0 update the ticked count.
        /// </summary>
        private void grdOrders_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0)
            {
                switch (e.ColumnIndex)
                {
                    case 0:
                        // In EditOnEnter mode the clicked checkbox keeps its old value until the
                        // edit is committed. Without EndEdit the count would lag one click behind.
                        grdOrders.EndEdit();
                        OnRowCheckedChanged();
                        break;
                }
            }
        }

        /// <summary>
        /// Counts ticked rows by parsing the string cell values and shows the count in the status
        /// label.
        /// </summary>
        private void OnRowCheckedChanged()
        {
            int count = 0;
            for (int i = 0; i < grdOrders.Rows.Count; i++)
            {
                if (Boolean.Parse(grdOrders.Rows[i].Cells[0].Value.ToString()))
                {
                    count++;
                }
            }
            labMessage.Text = "已选定" + count + "个商品";
        }

		/// <summary>
		/// Builds a copy of the trade that holds only the ticked orders, adjusts its money fields,
		/// and opens the take-out dialog for that one trade.
		/// </summary>
		private void btnTakeOut_Click(object sender, EventArgs e)
		{
			Trade newTrade = DlgMergeTrade.CloneTrade(trade);
			List<long> oidList = new List<long>();
			for (int i = 0; i < grdOrders.Rows.Count; i++)
			{
				if (Boolean.Parse(grdOrders.Rows[i].Cells[0].Value.ToString()))
				{
					Order order = grdOrders.Rows[i].Tag as Order;
					// An order with Oid 0 gets its row index as Oid, so ticked orders can be told
					// apart when filtering the copy.
					if (order.Oid == 0)
					{
						order.Oid = i;
					}
					oidList.Add(order.Oid);
				}
			}
			if (newTrade.Orders != null)
			{
				// Walks backwards so removing an order does not skip the next one.
				for (int i = newTrade.Orders.Count - 1; i >= 0; i--)
				{
					Order order = newTrade.Orders[i];
					if (!oidList.Contains(order.Oid))
					{
						newTrade.Orders.Remove(order);
						// Each removed order lowers the copy's totals. For example, TotalFee "100"
						// minus Num 2 × Price "15" gives "70"; Payment "90" minus (order TotalFee
						// "30" − discount "5") gives "65"; DiscountFee "10" minus "5" gives "5".
						newTrade.TotalFee = (Utility.ParseDouble(newTrade.TotalFee) - order.Num * Utility.ParseDouble(order.Price)).ToString();
						newTrade.DiscountFee = (Utility.ParseDouble(newTrade.DiscountFee) - Utility.ParseDouble(order.PartMjzDiscount)).ToString();
						newTrade.Payment = (Utility.ParseDouble(newTrade.Payment) - (Utility.ParseDouble(order.TotalFee) - Utility.ParseDouble(order.PartMjzDiscount))).ToString();
						newTrade.AvailableConfirmFee = DlgTakeOutTo.GetTradeWeight(newTrade, true).ToString();
					}
				}
			}
			// If no order is left in the copy, nothing was ticked.
			if (newTrade.Orders.Count <= 0)
			{
				MessageBox.Show("请钩选出库商品");
				return;
			}
            // If this form was opened with ShowDialog, setting DialogResult closes it after this
            // handler returns, so the caller sees Cancel once the take-out dialog is closed.
            this.DialogResult = DialogResult.Cancel;
			DlgTakeOutTo dlg = new DlgTakeOutTo();
			dlg.CanMergeAll = false;
			dlg.TotalCount = 1;
			// The operator name prefers the ticket's nickname and falls back to the user name when
			// the nickname is empty.
			dlg.Master = string.IsNullOrEmpty(Utility.Ticket.NickName) ? Utility.Ticket.UserName : Utility.Ticket.NickName;
			List<Trade> tradeList = new List<Trade>();
			tradeList.Add(newTrade);
			dlg.Trades = tradeList;
			dlg.ShowDialog(this);
		}

        #region 拆分快递单

        /// <summary>
        /// 全选/全不选
        /// </summary>
        private void chkHeader_CheckedChanged(object sender, EventArgs e)
        {
            // Writes the string form of the header's state into every row's first cell, using the
            // same "True"/"False" values the checkbox column expects, then recounts.
            CheckBox chkAll = sender as CheckBox;
            for (Int32 i = 0; i < grdOrders.Rows.Count; i++)
            {
                grdOrders.Rows[i].Cells[0].Value = chkAll.Checked.ToString();
            }
            OnRowCheckedChanged();
        }

        /// <summary>
        /// A history entry in the waybill combo. ToString returns only the waybill number, so that
        /// number is what the combo shows and places in its Text.
        /// </summary>
        class HisWaybillCode
        {
            public string CpCode;
            public string WaybillCode;

            public override string ToString()
            {
                return WaybillCode;
            }
        }

        /// <summary>
        /// Picking a history waybill converts its carrier code and selects the matching carrier;
        /// free-typed text does not trigger this.
        /// </summary>
        private void txtExpressCode_SelectedIndexChanged(object sender, EventArgs e)
        {
            HisWaybillCode code = txtExpressCode.SelectedItem as HisWaybillCode;
            if (code != null)
            {
                SelectedCompany(Evmenia.DranoNo.Windows.Reports.WLB.WlbBase.CpCodeToCompanyCode(code.CpCode));
            }
        }

        /// <summary>
        /// The argument is the converted company code and is compared with each item's Code. If no
        /// item matches, the current selection stays.
        /// </summary>
        private void SelectedCompany(string cpCode)
        {
            for (int i = 0; i < cmbCompany.Items.Count; i++)
            {
                LogisticsCompany com = cmbCompany.Items[i] as LogisticsCompany;
                if (cpCode.Equals(com.Code))
                {
                    cmbCompany.SelectedIndex = i;
                    break;
                }
            }
        }

        #endregion

        /// <summary>
        /// Disposes the designer container when there is one, then the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. A header panel of read-only trade fields docks at the top, a 14-column
        /// order grid fills the middle, and a bottom panel holds the carrier combo, waybill combo,
        /// status label and the two buttons. chkHeader is placed over the grid's checkbox column
        /// header, and btnOK is the AcceptButton, so Enter starts a split send.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnOK = new System.Windows.Forms.Button();
            this.panel4 = new System.Windows.Forms.Panel();
            this.label11 = new System.Windows.Forms.Label();
            this.iconFlag = new System.Windows.Forms.PictureBox();
            this.txtBuyerNick = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.txtReceiveName = new System.Windows.Forms.TextBox();
            this.txtBuyerMsg = new System.Windows.Forms.TextBox();
            this.label23 = new System.Windows.Forms.Label();
            this.label35 = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.txtMemo = new System.Windows.Forms.TextBox();
            this.label12 = new System.Windows.Forms.Label();
            this.txtDiscountFee = new System.Windows.Forms.TextBox();
            this.txtPostFee = new System.Windows.Forms.TextBox();
            this.label24 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.txtPayment = new System.Windows.Forms.TextBox();
            this.txtMoney = new System.Windows.Forms.TextBox();
            this.txtPayTime = new System.Windows.Forms.TextBox();
            this.txtTID = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.grdOrders = new System.Windows.Forms.DataGridView();
            this.colId = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.Column1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column10 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column6 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column9 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column7 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column8 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colStockoutTip = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colCompany = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.coldd = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.panel1 = new System.Windows.Forms.Panel();
            this.txtExpressCode = new System.Windows.Forms.ComboBox();
            this.labMessage = new System.Windows.Forms.Label();
            this.btnTakeOut = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.cmbCompany = new System.Windows.Forms.ComboBox();
            this.labCompany = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.chkHeader = new System.Windows.Forms.CheckBox();
            this.panel4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.iconFlag)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdOrders)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.AutoSize = true;
            this.btnOK.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnOK.Location = new System.Drawing.Point(408, 8);
            this.btnOK.Margin = new System.Windows.Forms.Padding(10);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(83, 29);
            this.btnOK.TabIndex = 0;
            this.btnOK.Text = "拆分发货(&A)";
            this.btnOK.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.label11);
            this.panel4.Controls.Add(this.iconFlag);
            this.panel4.Controls.Add(this.txtBuyerNick);
            this.panel4.Controls.Add(this.label6);
            this.panel4.Controls.Add(this.label13);
            this.panel4.Controls.Add(this.txtReceiveName);
            this.panel4.Controls.Add(this.txtBuyerMsg);
            this.panel4.Controls.Add(this.label23);
            this.panel4.Controls.Add(this.label35);
            this.panel4.Controls.Add(this.label14);
            this.panel4.Controls.Add(this.txtMemo);
            this.panel4.Controls.Add(this.label12);
            this.panel4.Controls.Add(this.txtDiscountFee);
            this.panel4.Controls.Add(this.txtPostFee);
            this.panel4.Controls.Add(this.label24);
            this.panel4.Controls.Add(this.label8);
            this.panel4.Controls.Add(this.txtPayment);
            this.panel4.Controls.Add(this.txtMoney);
            this.panel4.Controls.Add(this.txtPayTime);
            this.panel4.Controls.Add(this.txtTID);
            this.panel4.Controls.Add(this.label7);
            this.panel4.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel4.Location = new System.Drawing.Point(0, 0);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(785, 92);
            this.panel4.TabIndex = 14;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(250, 42);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(53, 12);
            this.label11.TabIndex = 0;
            this.label11.Text = "付款时间";
            // 
            // iconFlag
            // 
            this.iconFlag.Image = Evmenia.DranoNo.Windows.Properties.Resources.op_memo_0;
            this.iconFlag.Location = new System.Drawing.Point(545, 71);
            this.iconFlag.Name = "iconFlag";
            this.iconFlag.Size = new System.Drawing.Size(12, 12);
            this.iconFlag.TabIndex = 3;
            this.iconFlag.TabStop = false;
            // 
            // txtBuyerNick
            // 
            this.txtBuyerNick.Location = new System.Drawing.Point(76, 11);
            this.txtBuyerNick.Name = "txtBuyerNick";
            this.txtBuyerNick.ReadOnly = true;
            this.txtBuyerNick.Size = new System.Drawing.Size(142, 21);
            this.txtBuyerNick.TabIndex = 1;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(17, 15);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(53, 12);
            this.label6.TabIndex = 0;
            this.label6.Text = "买家昵称";
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(29, 42);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(41, 12);
            this.label13.TabIndex = 0;
            this.label13.Text = "收件人";
            // 
            // txtReceiveName
            // 
            this.txtReceiveName.Location = new System.Drawing.Point(76, 38);
            this.txtReceiveName.Name = "txtReceiveName";
            this.txtReceiveName.ReadOnly = true;
            this.txtReceiveName.Size = new System.Drawing.Size(142, 21);
            this.txtReceiveName.TabIndex = 1;
            // 
            // txtBuyerMsg
            // 
            this.txtBuyerMsg.BackColor = System.Drawing.SystemColors.Control;
            this.txtBuyerMsg.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.txtBuyerMsg.ForeColor = System.Drawing.Color.Firebrick;
            this.txtBuyerMsg.Location = new System.Drawing.Point(76, 67);
            this.txtBuyerMsg.Name = "txtBuyerMsg";
            this.txtBuyerMsg.ReadOnly = true;
            this.txtBuyerMsg.Size = new System.Drawing.Size(374, 21);
            this.txtBuyerMsg.TabIndex = 1;
            // 
            // label23
            // 
            this.label23.AutoSize = true;
            this.label23.Location = new System.Drawing.Point(16, 71);
            this.label23.Name = "label23";
            this.label23.Size = new System.Drawing.Size(53, 12);
            this.label23.TabIndex = 0;
            this.label23.Text = "买家留言";
            // 
            // label35
            // 
            this.label35.AutoSize = true;
            this.label35.Location = new System.Drawing.Point(485, 42);
            this.label35.Name = "label35";
            this.label35.Size = new System.Drawing.Size(53, 12);
            this.label35.TabIndex = 0;
            this.label35.Text = "整单优惠";
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(613, 15);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(29, 12);
            this.label14.TabIndex = 0;
            this.label14.Text = "运费";
            // 
            // txtMemo
            // 
            this.txtMemo.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtMemo.Location = new System.Drawing.Point(539, 67);
            this.txtMemo.Name = "txtMemo";
            this.txtMemo.ReadOnly = true;
            this.txtMemo.Size = new System.Drawing.Size(217, 21);
            this.txtMemo.TabIndex = 1;
            this.txtMemo.Text = "   备注内容";
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(485, 15);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(53, 12);
            this.label12.TabIndex = 0;
            this.label12.Text = "商品金额";
            // 
            // txtDiscountFee
            // 
            this.txtDiscountFee.Location = new System.Drawing.Point(539, 38);
            this.txtDiscountFee.Name = "txtDiscountFee";
            this.txtDiscountFee.ReadOnly = true;
            this.txtDiscountFee.Size = new System.Drawing.Size(49, 21);
            this.txtDiscountFee.TabIndex = 1;
            // 
            // txtPostFee
            // 
            this.txtPostFee.Location = new System.Drawing.Point(646, 11);
            this.txtPostFee.Name = "txtPostFee";
            this.txtPostFee.ReadOnly = true;
            this.txtPostFee.Size = new System.Drawing.Size(47, 21);
            this.txtPostFee.TabIndex = 1;
            // 
            // label24
            // 
            this.label24.AutoSize = true;
            this.label24.Location = new System.Drawing.Point(485, 71);
            this.label24.Name = "label24";
            this.label24.Size = new System.Drawing.Size(53, 12);
            this.label24.TabIndex = 0;
            this.label24.Text = "我的备注";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(250, 15);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(53, 12);
            this.label8.TabIndex = 0;
            this.label8.Text = "订单编号";
            // 
            // txtPayment
            // 
            this.txtPayment.Location = new System.Drawing.Point(646, 38);
            this.txtPayment.Name = "txtPayment";
            this.txtPayment.ReadOnly = true;
            this.txtPayment.Size = new System.Drawing.Size(47, 21);
            this.txtPayment.TabIndex = 1;
            // 
            // txtMoney
            // 
            this.txtMoney.Location = new System.Drawing.Point(539, 12);
            this.txtMoney.Name = "txtMoney";
            this.txtMoney.ReadOnly = true;
            this.txtMoney.Size = new System.Drawing.Size(49, 21);
            this.txtMoney.TabIndex = 1;
            // 
            // txtPayTime
            // 
            this.txtPayTime.Location = new System.Drawing.Point(308, 38);
            this.txtPayTime.Name = "txtPayTime";
            this.txtPayTime.ReadOnly = true;
            this.txtPayTime.Size = new System.Drawing.Size(142, 21);
            this.txtPayTime.TabIndex = 1;
            // 
            // txtTID
            // 
            this.txtTID.Location = new System.Drawing.Point(308, 11);
            this.txtTID.Name = "txtTID";
            this.txtTID.ReadOnly = true;
            this.txtTID.Size = new System.Drawing.Size(142, 21);
            this.txtTID.TabIndex = 1;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(601, 42);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(41, 12);
            this.label7.TabIndex = 0;
            this.label7.Text = "实收款";
            // 
            // grdOrders
            // 
            this.grdOrders.AllowUserToAddRows = false;
            this.grdOrders.AllowUserToDeleteRows = false;
            this.grdOrders.AllowUserToOrderColumns = true;
            this.grdOrders.BackgroundColor = System.Drawing.Color.White;
            this.grdOrders.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grdOrders.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colId,
            this.Column1,
            this.Column10,
            this.Column3,
            this.Column4,
            this.Column5,
            this.Column6,
            this.Column9,
            this.Column7,
            this.Column2,
            this.Column8,
            this.colStockoutTip,
            this.colCompany,
            this.coldd});
            this.grdOrders.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdOrders.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.grdOrders.Location = new System.Drawing.Point(0, 92);
            this.grdOrders.MultiSelect = false;
            this.grdOrders.Name = "grdOrders";
            this.grdOrders.RowHeadersVisible = false;
            this.grdOrders.RowHeadersWidth = 20;
            this.grdOrders.RowTemplate.Height = 23;
            this.grdOrders.Size = new System.Drawing.Size(785, 175);
            this.grdOrders.TabIndex = 0;
            this.grdOrders.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.grdOrders_CellValueChanged);
            this.grdOrders.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.grdOrders_CellClick);
            this.grdOrders.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.grdOrders_CellContentClick);
            // 
            // colId
            // 
            this.colId.FalseValue = "False";
            this.colId.Frozen = true;
            this.colId.HeaderText = "";
            this.colId.Name = "colId";
            this.colId.TrueValue = "True";
            this.colId.Width = 30;
            // 
            // Column1
            // 
            this.Column1.HeaderText = "宝贝标题";
            this.Column1.Name = "Column1";
            this.Column1.ReadOnly = true;
            this.Column1.Width = 350;
            // 
            // Column10
            // 
            this.Column10.HeaderText = "宝贝简称";
            this.Column10.Name = "Column10";
            this.Column10.ReadOnly = true;
            this.Column10.Width = 150;
            // 
            // Column3
            // 
            this.Column3.HeaderText = "商家编码";
            this.Column3.Name = "Column3";
            this.Column3.ReadOnly = true;
            this.Column3.Width = 115;
            // 
            // Column4
            // 
            this.Column4.HeaderText = "规格属性";
            this.Column4.Name = "Column4";
            this.Column4.ReadOnly = true;
            this.Column4.Width = 150;
            // 
            // Column5
            // 
            this.Column5.HeaderText = "单价";
            this.Column5.Name = "Column5";
            this.Column5.ReadOnly = true;
            this.Column5.Width = 70;
            // 
            // Column6
            // 
            this.Column6.HeaderText = "数量";
            this.Column6.Name = "Column6";
            this.Column6.ReadOnly = true;
            this.Column6.Width = 70;
            // 
            // Column9
            // 
            this.Column9.HeaderText = "折后金额";
            this.Column9.Name = "Column9";
            this.Column9.ReadOnly = true;
            this.Column9.Width = 80;
            // 
            // Column7
            // 
            this.Column7.HeaderText = "优惠";
            this.Column7.Name = "Column7";
            this.Column7.ReadOnly = true;
            this.Column7.Width = 70;
            // 
            // Column2
            // 
            this.Column2.HeaderText = "订单状态";
            this.Column2.Name = "Column2";
            this.Column2.ReadOnly = true;
            // 
            // Column8
            // 
            this.Column8.HeaderText = "退款状态";
            this.Column8.Name = "Column8";
            this.Column8.ReadOnly = true;
            this.Column8.Width = 80;
            // 
            // colStockoutTip
            // 
            this.colStockoutTip.HeaderText = "缺货提示";
            this.colStockoutTip.Name = "colStockoutTip";
            this.colStockoutTip.ReadOnly = true;
            this.colStockoutTip.Width = 78;
            // 
            // colCompany
            // 
            this.colCompany.HeaderText = "物流公司";
            this.colCompany.Name = "colCompany";
            this.colCompany.ReadOnly = true;
            this.colCompany.Width = 78;
            // 
            // coldd
            // 
            this.coldd.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.DisplayedCells;
            this.coldd.HeaderText = "运单号";
            this.coldd.Name = "coldd";
            this.coldd.ReadOnly = true;
            this.coldd.Width = 66;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.txtExpressCode);
            this.panel1.Controls.Add(this.labMessage);
            this.panel1.Controls.Add(this.btnTakeOut);
            this.panel1.Controls.Add(this.btnOK);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.cmbCompany);
            this.panel1.Controls.Add(this.labCompany);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 267);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(785, 48);
            this.panel1.TabIndex = 15;
            // 
            // txtExpressCode
            // 
            this.txtExpressCode.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.txtExpressCode.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.txtExpressCode.ForeColor = System.Drawing.Color.Black;
            this.txtExpressCode.FormattingEnabled = true;
            this.txtExpressCode.ItemHeight = 12;
            this.txtExpressCode.Location = new System.Drawing.Point(256, 12);
            this.txtExpressCode.Name = "txtExpressCode";
            this.txtExpressCode.Size = new System.Drawing.Size(138, 20);
            this.txtExpressCode.TabIndex = 25;
            this.txtExpressCode.SelectedIndexChanged += new System.EventHandler(this.txtExpressCode_SelectedIndexChanged);
            // 
            // labMessage
            // 
            this.labMessage.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labMessage.ForeColor = System.Drawing.Color.Red;
            this.labMessage.Location = new System.Drawing.Point(596, 3);
            this.labMessage.Name = "labMessage";
            this.labMessage.Size = new System.Drawing.Size(186, 36);
            this.labMessage.TabIndex = 24;
            this.labMessage.Text = "请钩选要分拆发货的商品";
            this.labMessage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btnTakeOut
            // 
            this.btnTakeOut.AutoSize = true;
            this.btnTakeOut.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnTakeOut.Location = new System.Drawing.Point(503, 8);
            this.btnTakeOut.Margin = new System.Windows.Forms.Padding(10);
            this.btnTakeOut.Name = "btnTakeOut";
            this.btnTakeOut.Size = new System.Drawing.Size(82, 29);
            this.btnTakeOut.TabIndex = 0;
            this.btnTakeOut.Text = "拆分出库(&T)";
            this.btnTakeOut.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnTakeOut.UseVisualStyleBackColor = true;
            this.btnTakeOut.Click += new System.EventHandler(this.btnTakeOut_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(203, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(53, 12);
            this.label1.TabIndex = 23;
            this.label1.Text = "运单号：";
            // 
            // cmbCompany
            // 
            this.cmbCompany.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbCompany.FormattingEnabled = true;
            this.cmbCompany.Location = new System.Drawing.Point(74, 12);
            this.cmbCompany.Name = "cmbCompany";
            this.cmbCompany.Size = new System.Drawing.Size(119, 20);
            this.cmbCompany.TabIndex = 21;
            // 
            // labCompany
            // 
            this.labCompany.AutoSize = true;
            this.labCompany.Font = new System.Drawing.Font("宋体", 10F, System.Drawing.FontStyle.Bold);
            this.labCompany.Location = new System.Drawing.Point(78, 15);
            this.labCompany.Name = "labCompany";
            this.labCompany.Size = new System.Drawing.Size(55, 14);
            this.labCompany.TabIndex = 20;
            this.labCompany.Text = "label3";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(9, 16);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(65, 12);
            this.label2.TabIndex = 19;
            this.label2.Text = "快递公司：";
            // 
            // chkHeader
            // 
            this.chkHeader.AutoSize = true;
            this.chkHeader.Location = new System.Drawing.Point(10, 96);
            this.chkHeader.Name = "chkHeader";
            this.chkHeader.Size = new System.Drawing.Size(15, 14);
            this.chkHeader.TabIndex = 19;
            this.chkHeader.UseVisualStyleBackColor = true;
            this.chkHeader.CheckedChanged += new System.EventHandler(this.chkHeader_CheckedChanged);
            // 
            // DlgSplitSendWare
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(785, 315);
            this.Controls.Add(this.chkHeader);
            this.Controls.Add(this.grdOrders);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panel4);
            this.Icon = Evmenia.DranoNo.Windows.Properties.Resources.app;
            this.MinimizeBox = false;
            this.Name = "DlgSplitSendWare";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "拆分发货";
            this.Load += new System.EventHandler(this.DlgAutoFillNum_Load);
            this.panel4.ResumeLayout(false);
            this.panel4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.iconFlag)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdOrders)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
