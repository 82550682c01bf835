using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows;
using Evmenia.DranoNo.Windows.Dbase;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.WinForms;
using Top.Api.Domain;
using Xunit;
using static Tests.BasicDataTests;

namespace Tests
{
    // Order dialogs that work on the local orders and the backend (J74, J79), driven headless against the backend
    // stand-in.
    public class OrderDialogTests : IClassFixture<TestServer>
    {
        // A control of a window whose designer gives it no name.
        static T Field<T>(object form, string name)
        {
            return (T)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        // The shop the local orders belong to, as login lists it; put back after.
        static void WithShop(string nick, Action act)
        {
            List<TaobaoStatus> shops = AppCache.TaobaoStatusList;
            AppCache.TaobaoStatusList = new List<TaobaoStatus> { new TaobaoStatus { Nick = nick, Permission = "" } };
            try
            {
                act();
            }
            finally
            {
                AppCache.TaobaoStatusList = shops;
            }
        }

        // J74: 扫描验货 (SKU mode) finds the local order of a scanned waybill through the print marks the backend
        // holds, then counts each scanned item barcode against its line; a barcode not in the order is refused.
        [Fact]
        public void ScanExamineCountsTheScannedItemsOfAWaybillsOrder()
        {
            SignIn("admin", "Admin@123");
            Post("SecurityService", "SetSettingValue", "SkuMode", "1");
            SignIn("admin", "Admin@123");
            // This backend's SKUs, as Main loads them on sign-in: none (an earlier test class may have left its own).
            AppCache.SkuItems = new List<SkuItem>();
            new SqliteHelper();
            long tid = 7400000000 + DateTime.Now.Ticks % 100000000;
            string waybill = "YT" + tid;
            WithShop("验货店", () =>
            {
                TBTradeManager.SaveTrades(new List<Trade>
                {
                    new Trade
                    {
                        Tid = tid, SellerNick = "验货店", Status = "WAIT_SELLER_SEND_GOODS", Created = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                        Orders = new[] { "EX-R", "EX-B" }.Select((sku, i) => new Order { Tid = tid, Oid = tid * 10 + i, Title = "T恤", OuterIid = "EX", OuterSkuId = sku, Num = 2 - i, Status = "WAIT_SELLER_SEND_GOODS" }).ToList()
                    }
                });
                Assert.Null(DlgLoadTrades.SubmitUpdateStatus(new List<TopTradeStatus> { new TopTradeStatus { SellerNick = "验货店", TradeId = tid, IsExpress = 1, ExpressCompany = "YTO", ExpressCode = waybill, LastUpdate = DateTime.Now } }));
                DlgScanExamineGoods dialog = new DlgScanExamineGoods();
                dialog.Show();
                DataGridView grid = Field<DataGridView>(dialog, "grdItems");
                Label message = Field<Label>(dialog, "labMessage");
                // The scanner types the code and its Enter.
                Action<string, string> scan = (box, code) =>
                {
                    Field<Control>(dialog, box).Text = code;
                    typeof(DlgScanExamineGoods).GetMethod(box + "_KeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(dialog, new object[] { null, new KeyEventArgs(Keys.Enter) });
                };
                Run(() => scan("txtWaybill", waybill), () => grid.Rows.Count == 2);
                scan("txtBarcode", "EX-G");
                Assert.StartsWith("条码 EX-G 不在订单中", message.Text);
                foreach (string code in new[] { "EX-R", "EX-B", "EX-R" }) scan("txtBarcode", code);
                Assert.Equal(new object[] { 2L, 1L }, grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[4].Value));
                Assert.Equal("运单 " + waybill + " 验货完成", message.Text);
                scan("txtBarcode", "EX-R");
                Assert.StartsWith("条码 EX-R 不在订单中，或者数量已经验完", message.Text);
                dialog.Dispose();
            });
        }

        // J79: 退换货(一站式) lists the local refunds, takes the chosen one into DlgReplaceGoods with its product
        // matched, and 确定 there books the returned goods into stock (a refund-in form).
        [Fact]
        public void ReturnInOneStepBooksTheRefundedGoodsIntoStock()
        {
            SignIn("admin", "Admin@123");
            string code = "RF" + DateTime.Now.Ticks % 100000000;
            int itemId = int.Parse(Post("ProductService", "Create", new Product { Name = "退货T恤", Code = code, Unit = "件", Cost = 10, Price1 = 30, Enable = "1" }.ToJSONString()));
            SignIn("admin", "Admin@123");
            new SqliteHelper();
            long tid = 7900000000 + DateTime.Now.Ticks % 100000000;
            WithShop("退货店", () =>
            {
                TBRefundManager.SaveRefunds(new List<Refund>
                {
                    new Refund
                    {
                        RefundId = tid + 1, Tid = tid, SellerNick = "退货店", BuyerNick = "买家乙", Title = "退货T恤", OuterId = code, Num = 2, Price = "30.00", RefundFee = "60.00",
                        Status = "WAIT_SELLER_CONFIRM_GOODS", HasGoodReturn = true, Created = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), Modified = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")
                    }
                });
                DlgSelectTBRefund select = new DlgSelectTBRefund();
                select.Show();
                DataGridView grid = Field<DataGridView>(select, "grdRefunds");
                DataGridViewRow row = grid.Rows.Cast<DataGridViewRow>().Single(r => ((Refund)r.Tag).Tid == tid);
                Assert.Equal("等待卖家确认收货", row.Cells[5].Value);
                grid.ClearSelection();
                row.Selected = true;
                Form replace = null;
                Run(() => Field<Button>(select, "btnReplace").PerformClick(), () => replace != null && Ok(replace), dialog =>
                {
                    replace = dialog;
                    Click(dialog, "btnOK");
                });
                // The program leaves it undisposed; under Mono a form finalized after its owner is gone brings the runner down.
                replace.Dispose();
                select.Dispose();
            });
            Assert.Equal(2, Stock.ParseJSONArray(Post("StockService", "GetStockList", itemId.ToString())).Sum(s => s.EndNum));
        }
    }
}
