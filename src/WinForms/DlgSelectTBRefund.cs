/*
 * Lists locally stored refunds for one shop or for all enabled shops over a date range, filtered
 * by keyword or order number, and turns refunds of a single order into return/exchange items. The
 * Load handler fills the shop list and default dates, then calls LoadRefunds. The search and
 * download buttons also call LoadRefunds, which rebuilds the grid. Each grid row keeps its Refund
 * in Tag, and GetSelectedRefunds reads these back for the message and return/exchange handlers.
 * The return/exchange handler doubles as the manual entry, which opens the dialog without any
 * refund data.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using Top.Api.Domain;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Dbase;
using Evmenia.DranoNo.Windows.Entities;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 退换货（一站式）：从本地退款单里选一个订单的退款，转到退换货窗口；也可不选退款单直接退换货。
    /// </summary>
    public partial class DlgSelectTBRefund : Form
    {
        public DlgSelectTBRefund()
        {
            InitializeComponent();
        }

        private void DlgSelectTBRefund_Load(object sender, EventArgs e)
        {
            cmbShop.Items.Add("全部店铺");
            // A null shop list counts as empty. Index 0 is the "all shops" entry, so real shop
            // nicks start at index 1.
            foreach (TaobaoStatus ts in AppCache.EnableTaobaoStatusList ?? new List<TaobaoStatus>())
            {
                cmbShop.Items.Add(ts.Nick);
            }
            cmbShop.SelectedIndex = 0;
            // The default range covers the 30 days before the cached system date, up to that date.
            dtBegin.Value = AppCache.SystemTime.Date.AddDays(-30);
            dtEnd.Value = AppCache.SystemTime.Date;
            LoadRefunds();
        }

        private void LoadRefunds()
        {
            StringBuilder nicks = new StringBuilder("(");
            // With a specific shop selected, the loop starts at that index and breaks after one
            // pass; otherwise it runs from 1 to the end. For items ["全部店铺","a","b"], index 0 gives
            // ('a','b') and index 2 gives ('b'). Quotes inside a nick are doubled for the SQL
            // literal.
            for (int i = cmbShop.SelectedIndex > 0 ? cmbShop.SelectedIndex : 1; i < cmbShop.Items.Count; i++)
            {
                nicks.Append(nicks.Length > 1 ? "," : string.Empty).Append("'").Append(cmbShop.Items[i].ToString().Replace("'", "''")).Append("'");
                if (cmbShop.SelectedIndex > 0) break;
            }
            nicks.Append(")");
            grdRefunds.Rows.Clear();
            // A bare "()" has length 2 and means there are no shops, so the grid stays cleared and
            // no query runs.
            if (nicks.Length <= 2) return;
            string keyword = txtKeyword.Text.Trim();
            // A keyword that parses as a positive number goes in the last parameter as an order
            // number. Any other keyword, including an empty one, goes in the text-keyword slot.
            bool isTid = keyword.Length > 0 && Utility.ParseLong(keyword) > 0;
            // The end bound is the day after the chosen end date at midnight, so refunds created
            // at any time on the end date are included.
            List<Refund> refunds = TBRefundManager.GetRefundList(nicks.ToString(), dtBegin.Value.Date.ToString("yyyy-MM-dd HH:mm:ss"), dtEnd.Value.Date.AddDays(1).ToString("yyyy-MM-dd HH:mm:ss"),
                isTid ? null : keyword, null, null, null, isTid ? keyword : null);
            foreach (Refund refund in refunds)
            {
                // Refunds without a goods return show "仅退款" in the logistics column; the others
                // show the carrier name and waybill number.
                int n = grdRefunds.Rows.Add(refund.Tid, refund.BuyerNick, refund.Title, refund.Num, refund.RefundFee, GetStatusText(refund.Status), refund.HasGoodReturn ? refund.CompanyName + " " + refund.Sid : "仅退款", refund.Created);
                grdRefunds.Rows[n].Tag = refund;
            }
        }

        /// <summary>
        /// Maps refund status codes to display text; an unknown code is shown unchanged.
        /// </summary>
        private static string GetStatusText(string status)
        {
            switch (status)
            {
                case "WAIT_SELLER_AGREE": return "等待卖家同意";
                case "WAIT_BUYER_RETURN_GOODS": return "等待买家退货";
                case "WAIT_SELLER_CONFIRM_GOODS": return "等待卖家确认收货";
                case "SELLER_REFUSE_BUYER": return "卖家拒绝退款";
                case "CLOSED": return "退款关闭";
                case "SUCCESS": return "退款成功";
                default: return status;
            }
        }

        private void btnSearch_Click(object sender, EventArgs e)
        {
            LoadRefunds();
        }

        private void btnDownload_Click(object sender, EventArgs e)
        {
            new DlgMultiLoadRefunds() { ConfirmError = true }.ShowDialog(this);
            // Reloads after the download dialog closes, so newly fetched refunds appear.
            LoadRefunds();
        }

        /// <summary>
        /// Returns the Tag of each selected row, in SelectedRows order; empty when nothing is
        /// selected.
        /// </summary>
        private List<Refund> GetSelectedRefunds()
        {
            List<Refund> refunds = new List<Refund>();
            foreach (DataGridViewRow row in grdRefunds.SelectedRows)
            {
                refunds.Add(row.Tag as Refund);
            }
            return refunds;
        }

        private void btnMessage_Click(object sender, EventArgs e)
        {
            List<Refund> refunds = GetSelectedRefunds();
            // Only the first selected refund is used. A seller nick with ':' after its first
            // character gets the prompt to pick a Taobao/Tmall refund.
            if (refunds.Count == 0 || refunds[0].SellerNick.IndexOf(":") > 0)
            {
                MessageBox.Show("请选择一个淘宝/天猫的退款单");
                return;
            }
            // A null status is passed as an empty string.
            new DlgRefundMessage() { RefundId = refunds[0].RefundId, Status = refunds[0].Status ?? string.Empty, SellerNick = refunds[0].SellerNick }.ShowDialog(this);
        }

        /// <summary>
        /// 所选退款（同一订单）转为退货明细，收货人取本地订单，打开退换货窗口。
        /// </summary>
        private void btnReplace_Click(object sender, EventArgs e)
        {
            // Cell events on the header row (RowIndex < 0) are ignored.
            if (e is DataGridViewCellEventArgs && ((DataGridViewCellEventArgs)e).RowIndex < 0) return;
            DlgReplaceGoods dlg = new DlgReplaceGoods();
            List<Refund> refunds = GetSelectedRefunds();
            // The manual button skips every check and opens the dialog with no refund items,
            // origin or receiver.
            if (sender != btnManual)
            {
                if (refunds.Count == 0)
                {
                    MessageBox.Show("请选择退款单");
                    return;
                }
                Refund first = refunds[0];
                // Every selected refund must share the first one's order number, because seller,
                // order and receiver all come from the first refund.
                if (refunds.Exists(r => r.Tid != first.Tid))
                {
                    MessageBox.Show("请选择同一个订单的退款单");
                    return;
                }
                dlg.SellerNick = first.SellerNick;
                dlg.Tid = first.Tid.ToString();
                dlg.Origin = "退款单";
                StringBuilder ids = new StringBuilder();
                List<RefundReplaceItem> items = new List<RefundReplaceItem>();
                foreach (Refund refund in refunds)
                {
                    // Refund ids are comma-joined, e.g. ids 11 and 12 give "退款编号:11,12".
                    ids.Append(ids.Length > 0 ? "," : string.Empty).Append(refund.RefundId);
                    items.Add(BuildItem(refund));
                }
                dlg.OriginNote = "退款编号:" + ids;
                dlg.RefundItems = items;
                // The receiver is filled only when the order is found locally; otherwise the
                // dialog opens without one.
                Trade trade = TBTradeManager.GetTrade(first.Tid);
                if (trade != null)
                {
                    Receiver receiver = new Receiver();
                    receiver.Trade = trade;
                    receiver.Name = trade.BuyerNick;
                    receiver.ReceiverName = trade.ReceiverName;
                    receiver.ReceiverMobile = trade.ReceiverMobile;
                    receiver.ReceiverPhone = trade.ReceiverPhone;
                    receiver.ReceiverState = trade.ReceiverState;
                    receiver.ReceiverCity = trade.ReceiverCity;
                    receiver.ReceiverDistrict = trade.ReceiverDistrict;
                    receiver.ReceiverAddress = Utility.OutputReceiverAddress(trade);
                    receiver.ReceiverZip = trade.ReceiverZip;
                    dlg.Receiver = receiver;
                }
            }
            dlg.ShowDialog(this);
        }

        /// <summary>
        /// Builds one return item from a refund, with the refund fee stored as DiscountMoney. The
        /// refund's OuterId is used as both lookup keys. With no product match, the item keeps the
        /// refund's own OuterId as its code and is marked unmatched. With a match, the product's
        /// id, code, component flag and shelf replace it. SKU details are added only when the
        /// product has SKU items and OuterId is non-empty.
        /// </summary>
        private static RefundReplaceItem BuildItem(Refund refund)
        {
            RefundReplaceItem item = new RefundReplaceItem();
            item.RefundId = refund.RefundId;
            item.Name = refund.Title;
            item.Code = refund.OuterId;
            item.Num = refund.Num;
            item.Price = Utility.ParseDouble(refund.Price);
            item.DiscountMoney = Utility.ParseDouble(refund.RefundFee);
            Product product = AppCache.GetProductByCode(refund.OuterId, refund.OuterId);
            if (product == null)
            {
                item.MatchFaild = "未匹配到商品";
                return item;
            }
            item.ItemId = product.ItemId;
            item.Code = product.Code;
            item.IsComponent = product.IsComponent;
            item.Shelf = product.Shelf;
            SkuItem sku = product.SkuItems == null || string.IsNullOrEmpty(refund.OuterId) ? null : AppCache.FindSkuItem(product.SkuItems, refund.OuterId);
            if (sku != null)
            {
                item.SkuMode = true;
                item.SkuCode = sku.SkuCode;
                item.SkuName = sku.SkuName;
            }
            return item;
        }
    }
}
