/*
 * Looks up the orders behind a scanned waybill number, then checks each ordered item off by
 * barcode scans until every line reaches its ordered quantity. The flow starts in the waybill box:
 * pressing Enter starts a background worker that asks the HTTP server for trade ids and loads each
 * trade from the local store. The completion handler fills the grid and enables the barcode box.
 * Each barcode scan increments the examined count on one matching row, and CheckFinished decides
 * whether to keep scanning or to reset for the next waybill. Grid columns are title, item code,
 * SKU name, ordered quantity and examined count, and the scan logic reads them by index 0 to 4.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Net;
using System.Text;
using System.Windows.Forms;
using Top.Api.Domain;
using Top.Api.Response;
using Top.Api.Util;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Dbase;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Trans;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 扫描验货（SKU 模式）：扫运单号找出订单商品，再逐件扫商品条码核对数量。
    /// </summary>
    public partial class DlgScanExamineGoods : Form
    {
        public DlgScanExamineGoods()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 分销订单（采购单）按交易号查询并转成交易；出错返回 ResponseError，查不到返回 null。
        /// </summary>
        public static object RequestFenxiaoAsTrade(long tid, string nick)
        {
            // Queries a purchase order by id, using the app key, secret and session key that
            // belong to the given nick.
            Top.Api.Request.FenxiaoOrdersGetRequest request = new Top.Api.Request.FenxiaoOrdersGetRequest();
            request.PurchaseOrderId = tid;
            FenxiaoOrdersGetResponse rsp = new TopClient(Utility.GetTaobaoAppKey(nick), Utility.GetTaoBaoAppSecret(nick), Utility.GetSessionKey(nick)).Request(request);
            if (rsp == null)
            {
                return null;
            }
            // The error message prefers the sub-error message and falls back to the top-level
            // message when it is null.
            if (rsp.IsError)
            {
                return new ResponseError() { Error = rsp.SubErrCode, Message = rsp.SubErrMsg ?? rsp.ErrMsg };
            }
            // An empty result becomes a ResponseError carrying the id, so null is returned only
            // when the client gives back no response at all.
            if (rsp.PurchaseOrders == null || rsp.PurchaseOrders.Count == 0)
            {
                return new ResponseError() { Message = "订单不存在：" + tid };
            }
            // The parsed trades are returned as object, so a caller has to type-test the result to
            // tell them apart from a ResponseError.
            return TBTradeManager.ParseTrades(nick, rsp.PurchaseOrders);
        }

        /// <summary>
        /// 解析 trade.fullinfo 返回的一个 trade 对象。
        /// </summary>
        public static Trade ParseTradeJson(string text)
        {
            // Wraps a single trade object in the response envelope the TopUtils parser expects;
            // for example {"tid":1} becomes {"trade_fullinfo_get_response":{"trade":{"tid":1}}}.
            return TopUtils.ParseResponse<TradeFullinfoGetResponse>("{\"trade_fullinfo_get_response\":{\"trade\":" + text + "}}").Trade;
        }

        private void DlgScanExamineGoods_Load(object sender, EventArgs e)
        {
            chkAutoNext.Checked = UserSetting.ScanExamineGoodsAutoNext;
            // Without SKU mode the waybill box stays disabled, so no lookup or scan can start.
            if (!Utility.EnableSkuMode)
            {
                SetMessage("扫描验货只支持SKU模式，请在系统设置中启用SKU模式", false);
                txtWaybill.Enabled = false;
            }
            // The barcode box is enabled only after a waybill's orders have loaded into the grid.
            txtBarcode.Enabled = false;
            ActiveControl = txtWaybill;
        }

        private void chkAutoNext_CheckedChanged(object sender, EventArgs e)
        {
            UserSetting.ScanExamineGoodsAutoNext = chkAutoNext.Checked;
            // Saved as well as set in memory, so the next time the dialog opens its Load handler
            // restores the choice.
            UserSetting.SaveSettingValue("ScanExamineGoodsAutoNext", chkAutoNext.Checked);
        }

        private void SetMessage(string text, bool ok)
        {
            labMessage.Text = text;
            labMessage.BackColor = ok ? Color.LightGreen : Color.Salmon;
            // Every failure message also plays the warning sound, so a rejected scan can be heard
            // without looking at the screen.
            if (!ok) Utility.PlayWarningSound();
        }

        private void txtWaybill_KeyDown(object sender, KeyEventArgs e)
        {
            string code = txtWaybill.Text.Trim();
            // Acts only on Enter with non-blank text, which is how a scanned code ends.
            if (e.KeyCode != Keys.Enter || code.Length == 0) return;
            grdItems.Rows.Clear();
            // The box stays disabled until the worker completes, so a second lookup cannot start
            // while one is running.
            txtWaybill.Enabled = false;
            StringBuilder nicks = new StringBuilder();
            // Joins every shop nick with commas; for shops a and b this gives "a,b", and a null
            // list gives an empty string.
            foreach (TaobaoStatus status in AppCache.TaobaoStatusList ?? new List<TaobaoStatus>())
            {
                nicks.Append(nicks.Length > 0 ? "," : string.Empty).Append(status.Nick);
            }
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += new DoWorkEventHandler(requestTradeWorker_DoWork);
            worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestTradeWorker_RunWorkerCompleted);
            // DoWork reads this array by position: index 0 holds the nicks and index 1 holds the
            // waybill number.
            worker.RunWorkerAsync(new string[] { nicks.ToString(), code });
        }

        /// <summary>
        /// 服务端按运单号查出交易号（ExpressService.GetTopTradeStatusListByExpressCode），交易明细取本地订单库。
        /// </summary>
        void requestTradeWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs off the UI thread; e.Result ends up as either an error message string or a
            // List<Trade>.
            string[] args = e.Argument as string[];
            MyWebClient wc = new MyWebClient();
            wc.Encoding = Encoding.UTF8;
            NameValueCollection nvc = new NameValueCollection();
            nvc.Add("service", "ExpressService");
            nvc.Add("action", "GetTopTradeStatusListByExpressCode");
            nvc.Add("param1", args[0]);
            nvc.Add("param2", args[1]);
            string text = wc.Post(Utility.GetHttpServerAddress(), nvc);
            // A non-OK HTTP status is turned into an error message string.
            if (!wc.StatusCode.Equals(HttpStatusCode.OK))
            {
                e.Result = Utility.ParseError(wc.StatusCode).Message;
                return;
            }
            ResponseError error = Utility.ParseError(text);
            if (error != null)
            {
                e.Result = error.Message;
                return;
            }
            List<Trade> trades = new List<Trade>();
            // A body of two characters or fewer after trimming, such as "[]", yields an empty
            // list.
            if (text.Trim().Length > 2)
            {
                foreach (TopTradeStatus status in TopTradeStatus.ParseJSONArray(text))
                {
                    // Trade details come only from the local order store, so trades that have not
                    // been downloaded are skipped.
                    Trade trade = TBTradeManager.GetTrade(status.TradeId);
                    if (trade != null) trades.Add(trade);
                }
            }
            e.Result = trades;
        }

        void requestTradeWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The form may have been closed while the request was running.
            if (IsDisposed) return;
            txtWaybill.Enabled = true;
            // A string result fails this cast and becomes null, so null means the lookup failed,
            // while an empty list means no local orders were found.
            List<Trade> trades = e.Error == null ? e.Result as List<Trade> : null;
            if (trades == null || trades.Count == 0)
            {
                SetMessage(trades == null ? "查询失败：" + (e.Error != null ? e.Error.Message : e.Result) : "运单号 " + txtWaybill.Text + " 没有对应的订单（请先下载订单）", false);
                txtWaybill.SelectAll();
                return;
            }
            foreach (Trade trade in trades)
            {
                foreach (Order order in trade.Orders ?? new List<Order>())
                {
                    // Since && binds tighter than ||, a line is skipped if it was closed by the
                    // platform, closed without logistics, or successfully refunded.
                    if ("TRADE_CLOSED_BY_TAOBAO".Equals(order.Status) || "TRADE_CLOSED".Equals(order.Status) && !FrmImportTaobaoOrder.HasLogistics(order) || "SUCCESS".Equals(order.RefundStatus)) continue;
                    // The outer SKU id is preferred, with the outer item id as fallback; this is
                    // the code that barcodes are later matched against in column 1.
                    string code = string.IsNullOrEmpty(order.OuterSkuId) ? order.OuterIid : order.OuterSkuId;
                    // The examined count in column 4 starts at 0 against the ordered quantity in
                    // column 3.
                    int n = grdItems.Rows.Add(order.Title, code, TopUtil.GetSkuName(order.SkuPropertiesName, "fenxiao".Equals(trade.Type)), order.Num, 0);
                    grdItems.Rows[n].Tag = order;
                }
            }
            // The count is of trades, not of grid rows.
            SetMessage(string.Format("共 {0} 个订单，请扫描商品条码", trades.Count), true);
            txtBarcode.Enabled = true;
            txtBarcode.Text = string.Empty;
            ActiveControl = txtBarcode;
        }

        private void txtBarcode_KeyDown(object sender, KeyEventArgs e)
        {
            string barcode = txtBarcode.Text.Trim();
            if (e.KeyCode != Keys.Enter || barcode.Length == 0) return;
            // The box is cleared at once, so the next scan starts empty even when this one is
            // rejected.
            txtBarcode.Text = string.Empty;
            string skuCode = barcode;
            // A barcode found in the SKU cache is mapped to its SKU code; otherwise the text is
            // compared as typed, so scanning the code itself also works.
            if (AppCache.SkuItems != null)
            {
                SkuItem sku = AppCache.FindSkuByBarcode(AppCache.SkuItems, barcode);
                if (sku != null) skuCode = sku.SkuCode;
            }
            foreach (DataGridViewRow row in grdItems.Rows)
            {
                long examined = Convert.ToInt64(row.Cells[4].Value);
                // The first row whose code matches case-insensitively and still has quantity left
                // takes the scan, so duplicate codes fill in grid order. For example, ordered 3
                // with 0 examined becomes 1 and turns yellow, while ordered 2 with 1 examined
                // becomes 2 and turns green.
                if (skuCode.Equals(Convert.ToString(row.Cells[1].Value), StringComparison.OrdinalIgnoreCase) && examined < Convert.ToInt64(row.Cells[3].Value))
                {
                    row.Cells[4].Value = examined + 1;
                    row.DefaultCellStyle.BackColor = examined + 1 == Convert.ToInt64(row.Cells[3].Value) ? Color.LightGreen : Color.LightYellow;
                    CheckFinished();
                    return;
                }
            }
            // Reached when no row has this code, or when every matching row is already full.
            SetMessage("条码 " + barcode + " 不在订单中，或者数量已经验完", false);
        }

        private void CheckFinished()
        {
            foreach (DataGridViewRow row in grdItems.Rows)
            {
                if (Convert.ToInt64(row.Cells[4].Value) < Convert.ToInt64(row.Cells[3].Value))
                {
                    // The message names the first row that is still incomplete, which need not be
                    // the row just scanned.
                    SetMessage("已验 " + row.Cells[0].Value + "，请继续扫描", true);
                    return;
                }
            }
            SetMessage("运单 " + txtWaybill.Text + " 验货完成", true);
            // Once every row is complete, the barcode box is disabled; with auto-next on, the
            // waybill box is cleared and focused for the next shipment.
            txtBarcode.Enabled = false;
            if (chkAutoNext.Checked)
            {
                txtWaybill.Text = string.Empty;
                ActiveControl = txtWaybill;
            }
        }
    }
}
