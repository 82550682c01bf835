/*
 * Runs more stock tasks against the backend, each through its screen, with the shared helpers of
 * BasicDataTests (SignIn, Post, Cache, Find, Run, Click, Open). Setup creates a warehouse and a
 * product unique to the test. SaveForm posts an audited one-line document straight to the stock
 * service, so a test starts from known stock without going through an entry screen. Each test then
 * opens a screen, acts on it, and compares what the screen shows with what the backend now returns
 * through StockOf or the product and stock queries. The one test that changes a backend setting
 * (SkuMode) sets it back in a finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows;
using Evmenia.DranoNo.Windows.WinForms;
using LORLARA.MMS.Components.Enumerations;
using Xunit;
using static Tests.BasicDataTests;

namespace Tests
{
    // More stock jobs (J27, J42, J46, J49, J53, J63), driven through their screens as the other screen tests do.
    public class StockMoreTests : IClassFixture<TestServer>
    {
        // A warehouse and a product of this test made at the backend, signed in again so that AppCache holds them.
        static Product Setup(string name, out WareHouse wareHouse)
        {
            SignIn("admin", "Admin@123");
            // Create answers with the new id as text. A reply that is not a number makes int.Parse
            // throw, which fails the test here.
            int wh = int.Parse(Post("WareHouseService", "Create", new WareHouse { Name = name + "仓" }.ToJSONString()));
            int itemId = int.Parse(Post("ProductService", "Create", new Product { Name = name, Code = name, Unit = "件", Cost = 10, Price1 = 30, Enable = "1" }.ToJSONString()));
            SignIn("admin", "Admin@123");
            // Single throws if the reloaded cache lacks the new warehouse, so a failed reload
            // shows up here rather than in a later step.
            wareHouse = ((List<WareHouse>)Cache("WareHouseList")).Single(w => w.WareHouseId == wh);
            return ((List<Product>)Cache("ProductList")).Single(p => p.ItemId == itemId);
        }

        // A one-line document as the document screens post it (audited at once).
        static void SaveForm(FormType type, int io, WareHouse wareHouse, Product product, double num, double price, string company = "")
        {
            // Code joins the FormType name with the current yyyyMM, and Month is the same six
            // digits as an int. Every money field is num × price, so 3 at 30 gives 90.
            // DiscountPrice equals Price, so there is no discount. Cost is num times the product's
            // unit cost, for example 10 × 10 = 100.
            StockForm form = new StockForm
            {
                Code = type + DateTime.Now.ToString("yyyyMM"), SBCID = (int)type, OrganId = Utility.Ticket.OrganId, TradeType = 1, IOType = io,
                CreateDate = DateTime.Now, Month = int.Parse(DateTime.Now.ToString("yyyyMM")), TargetWAID = wareHouse.WareHouseId, OperatorId = Utility.Ticket.UserId,
                Company = company, Money = num * price,
                Items = new List<StockFormDetail> { new StockFormDetail { ItemId = product.ItemId, Num = num, Price = price, Money = num * price, DiscountPrice = price, DiscountMoney = num * price, Cost = num * product.Cost } }
            };
            // The JSON is gzipped as UTF-8 before posting. A null StockError from the reply means
            // the backend accepted the document, so any error fails at the caller.
            Assert.Null(StockError.ParseJSON(Post("StockService", "CreateStockFormWithGzipV2", GZipWrapper.Compress(form.ToJSONString(), Encoding.UTF8))));
        }

        // The stock the backend holds, as FrmStockQuery asks for it.
        static double StockOf(Product product)
        {
            // EndNum is summed over every row returned for the product, so all warehouses and SKUs
            // add together. A product with no rows gives 0.
            return Stock.ParseJSONArray(Post("StockService", "GetStockList", product.ItemId.ToString())).Sum(s => s.EndNum);
        }

        // J63: a day's line of FrmSaleStats opens DlgSaleStatsDetail (查看明细), which lists that day's sale with its line.
        [Fact]
        public void SaleStatsDetailListsTheDaysSale()
        {
            WareHouse wareHouse;
            Product product = Setup("明细杯", out wareHouse);
            // Ten come in before the sale of 3, so the sale has stock behind it.
            SaveForm(FormType.PI, 1, wareHouse, product, 10, 10);
            // The company name is what the detail text is matched on below.
            SaveForm(FormType.SO, 2, wareHouse, product, 3, 30, "明细商行");
            Main main = new Main();
            // With 1, lines are matched on a yyyy-MM-dd day text. The monthly test passes 30 and
            // matches a yyyyMM text instead.
            FrmSaleStats stats = new FrmSaleStats(main, 1);
            ListView list = Find<ListView>(stats, "listview1");
            string today = DateTime.Now.ToString("yyyy-MM-dd");
            Func<ListViewItem> line = () => list.Items.Cast<ListViewItem>().FirstOrDefault(i => i.Text == today);
            // Showing the form may bring up DlgSelectDate. The handler narrows it to today and
            // confirms, and ignores any other dialog.
            Run(stats.Show, () => line() != null, dialog =>
            {
                DlgSelectDate dates = dialog as DlgSelectDate;
                if (dates == null) return;
                dates.DateBegin = dates.DateEnd = DateTime.Today;
                Click(dates, "btnOK");
            });
            // The detail button below opens the detail of this selected day.
            line().Selected = true;
            string[] texts = null;
            Run(() => Item(stats, "toolStripButton1").PerformClick(), () => texts != null, dialog =>
            {
                TreeListView tree = Find<TreeListView>(dialog, "treeListView1");
                // The tree fills after the dialog is up, so its items are read only once the first
                // one is there.
                Run(() => { }, () => tree.Items.Count > 0);
                // Each top item becomes its text, its third column and its first child's text,
                // joined by '|'. An item without children gets an empty tail.
                texts = tree.Items.Cast<TreeListViewItem>().Select(i => i.Text + "|" + i.SubItems[2].Text + "|" + (i.Items.Count > 0 ? i.Items[0].Text : "")).ToArray();
                dialog.Close();
            });
            // The sale form (its note sent empty by the backend) with its one line of the product.
            Assert.Contains(texts, t => t.Contains(":明细商行") && t.Contains("|3|1[明细杯]"));
            stats.Dispose();
            main.Dispose();
        }
    

        // J46: at the counter a barcode scanned twice into DlgScanTakeOut is one line of 2; Enter on the empty box
        // submits the stock-out after the confirmation, the list empties and the stock falls by 2.
        [Fact]
        public void ScanOutSubmitsTheScannedGoods()
        {
            WareHouse wareHouse;
            SignIn("admin", "Admin@123");
            // Setup signs in again after this create, so the barcoded product is in the cache by
            // the time it is looked up.
            Post("ProductService", "Create", new Product { Name = "扫码笔", Code = "扫码笔", Barcode = "6901234500017", Unit = "支", Cost = 2, Price1 = 5, Enable = "1" }.ToJSONString());
            Product product = Setup("扫码仓品", out wareHouse);
            // The barcoded product replaces Setup's product. Single throws if the cache holds no
            // product of this name, or more than one.
            product = ((List<Product>)Cache("ProductList")).Single(p => p.Name == "扫码笔");
            // Ten in at cost 2, so the stock-out of 2 should leave 8.
            SaveForm(FormType.PI, 1, wareHouse, product, 10, 2);
            DlgScanTakeOut dialog = new DlgScanTakeOut();
            dialog.Show();
            Find<ComboBox>(dialog, "cmbWareHouse").SelectedValue = wareHouse.WareHouseId;
            TextBox barcode = Find<TextBox>(dialog, "txtBarcode");
            // The keyboard-wedge scanner types the code and Enter.
            Action<string> scan = code =>
            {
                barcode.Text = code;
                // The private key handler is invoked by reflection with '\r', the Enter a scanner
                // sends. The text is set first, as a scanner types it before Enter.
                typeof(DlgScanTakeOut).GetMethod("txtBarcode_KeyPress", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(dialog, new object[] { barcode, new KeyPressEventArgs('\r') });
            };
            scan("6901234500017");
            // The same code scanned twice should give one line of 2, not two lines.
            scan("6901234500017");
            DataGridView grid = Find<DataGridView>(dialog, "grdProducts");
            // Cells 0, 3, 4 and 5 are read: the quantity and the amount come back as strings and
            // the price as a double. The amount is 2 × 5.0 = 10.
            Assert.Equal(new object[] { "扫码笔", "2", 5.0, "10" }, new[] { 0, 3, 4, 5 }.Select(i => grid.Rows[0].Cells[i].Value));
            Assert.Equal("10", Find<Control>(dialog, "txtFinalMoney").Text);
            scan("0000");
            // An unknown code is reported in the message label with the code echoed.
            Assert.Equal("未发现 0000 对应的产品", Find<Label>(dialog, "labMessage").Text);

            // The wait checks only the message's prefix, so any text after it does not matter.
            Run(() => scan(""), () => Find<Label>(dialog, "labMessage").Text.StartsWith("出库成功"));
            Assert.Equal(0, grid.Rows.Cast<DataGridViewRow>().Count(r => r.Tag != null));
            // 10 in minus 2 out leaves 8.
            Assert.Equal(8, StockOf(product));
            // Enter on the empty box once more submits nothing: the list is empty.
            Run(() => scan(""), () => true);
            // The label now carries the empty-list message in place of the success one.
            Assert.Equal("商品列表为空，请先扫描商品", Find<Label>(dialog, "labMessage").Text);
            dialog.Dispose();
        }
    

        // J49: a stocktake of 7 against a stock of 4, opened from FrmStockForm (查看), shows in FrmStocktakeForm as
        // counted over 4 with a gain of 3.
        [Fact]
        public void StocktakeDocumentShowsTheCountAgainstTheStock()
        {
            WareHouse wareHouse;
            Product product = Setup("盘点壶", out wareHouse);
            SaveForm(FormType.PI, 1, wareHouse, product, 4, 10);
            // The adjust document posts 7 as its line quantity. The screen is expected to show it
            // against the 4 already held.
            SaveForm(FormType.IA, 1, wareHouse, product, 7, 10);
            Main main = new Main();
            FrmStockForm list = Open(new FrmStockForm(main, -1, null), f => Status(main).StartsWith("共"));
            XPTable.Models.Table grid = Find<XPTable.Models.Table>(list, "grdForm");
            // FindIndex gives -1 if this warehouse has no adjust document listed. The fresh
            // warehouse keeps the match to this test's document.
            int index = grid.TableModel.Rows.Cast<XPTable.Models.Row>().ToList().FindIndex(r => ((StockForm)r.Tag).SBCID == (int)FormType.IA && ((StockForm)r.Tag).TargetWAID == wareHouse.WareHouseId);
            grid.TableModel.Selections.AddCell(index, 1);
            object[] line = null;
            Form shown = null;
            Run(() => Item(list, "btnView").PerformClick(), () => line != null, dialog =>
            {
                shown = dialog;
                DataGridView rows = Find<DataGridView>(dialog, "grdProducts");
                // The grid fills after the window opens, so the first row is read only once one
                // exists.
                Run(() => { }, () => rows.Rows.Count > 0);
                line = rows.Rows[0].Cells.Cast<DataGridViewCell>().Select(c => c.Value).ToArray();
                dialog.Close();
            });
            // For an adjust document, 查看 must open FrmStocktakeForm.
            Assert.IsType<FrmStocktakeForm>(shown);
            // Cells 0, 3, 4, 5 and 6 hold the name, the unit, the stock before as text, the count
            // as a double, and the gain as text (7 − 4 = 3).
            Assert.Equal(new object[] { "盘点壶", "件", "4", 7.0, "3" }, new[] { 0, 3, 4, 5, 6 }.Select(i => line[i]));
            list.Dispose();
            main.Dispose();
        }
    

        // J27: a kit typed into FrmComponentAdd (as TabComponentList's 新增 opens it) of 2 × a part costing 10 and
        // 1 × a part costing 3 is kept by the backend as a kit with those components and their cost, 23; renamed in
        // FrmComponentEdit (编辑) without touching its lines, it keeps them.
        [Fact]
        public void KitIsAddedAndEditedWithItsComponentsAndCost()
        {
            SignIn("admin", "Admin@123");
            int category = int.Parse(Post("CategoryService", "Create", new ProductCategory { CategoryName = "礼盒类", ParentId = 1 }.ToJSONString()));
            int cup = int.Parse(Post("ProductService", "Create", new Product { Name = "礼盒杯", Code = "KC1", Unit = "个", Cost = 10, Price1 = 20, Enable = "1" }.ToJSONString()));
            int lid = int.Parse(Post("ProductService", "Create", new Product { Name = "礼盒盖", Code = "KC2", Unit = "个", Cost = 3, Price1 = 6, Enable = "1" }.ToJSONString()));
            // This sign-in reloads the cache so that both parts can be looked up below.
            SignIn("admin", "Admin@123");
            // The form starts from a template product that carries only the category and the unit.
            FrmComponentAdd add = new FrmComponentAdd(null, new Product { CategoryId = category, Unit = "组合" });
            add.Show();
            Find<Control>(add, "txtName").Text = "杯盖礼盒";
            Find<Control>(add, "txtCode").Text = "KIT1";
            DataGridView grid = Find<DataGridView>(add, "grdProducts");
            foreach (int itemId in new[] { cup, lid })
            {
                // Each part goes into the first row without a Tag, made current before the base
                // class's private PushProudctToRow fills it.
                grid.CurrentCell = grid.Rows.Cast<DataGridViewRow>().First(r => r.Tag == null).Cells[0];
                typeof(FrmComponentBasic).GetMethod("PushProudctToRow", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(add, new object[] { ((List<Product>)Cache("ProductList")).Single(p => p.ItemId == itemId) });
            }
            // Only the cup's quantity is raised to 2. The lid keeps the 1 it was pushed with, so
            // the cost is 2 × 10 + 1 × 3 = 23.
            grid.Rows[0].Cells[3].Value = 2d;
            Assert.Equal("23", Find<Control>(add, "txtCost").Text);
            Run(() => Click(add, "btnOK"), () => Ok(add));

            // Products are read straight from the backend rather than from the cache, so the check
            // sees what was stored.
            List<Product> held = ((ProductListResult)Newtonsoft.Json.JsonConvert.DeserializeObject(Post("ProductService", "GetProductListIncludeSku", Utility.Ticket.OrganId, "0", "1"), typeof(ProductListResult))).Data;
            Product kit = held.Single(p => p.Code == "KIT1");
            // IsComponent is expected to be 1 for the kit, with its category and the 23 worked out
            // above.
            Assert.Equal(new object[] { 1, category, 23.0 }, new object[] { kit.IsComponent, kit.CategoryId, kit.Cost });
            // The components must come back in the order they were typed, each with its count.
            Assert.Equal(new[] { cup + ":2", lid + ":1" }, kit.ComponentList.Select(c => c.CompItemId + ":" + c.Count));
            add.Dispose();

            // The edit form is given the kit as read back, including its component list.
            FrmComponentEdit edit = new FrmComponentEdit(null, kit);
            edit.Show();
            Find<Control>(edit, "txtName").Text = "杯盖礼盒二代";
            Run(() => Click(edit, "btnOK"), () => Ok(edit));
            edit.Dispose();
            held = ((ProductListResult)Newtonsoft.Json.JsonConvert.DeserializeObject(Post("ProductService", "GetProductListIncludeSku", Utility.Ticket.OrganId, "0", "1"), typeof(ProductListResult))).Data;
            kit = held.Single(p => p.Code == "KIT1");
            Assert.Equal("杯盖礼盒二代", kit.Name);
            // Lines the edit did not touch must come back unchanged.
            Assert.Equal(new[] { cup + ":2", lid + ":1" }, kit.ComponentList.Select(c => c.CompItemId + ":" + c.Count));

            // For a user who may not see costs (1901) the cost box stays masked as the lines are typed; the kit keeps 23.
            SignIn("演示用户(客服)", "123");
            add = new FrmComponentAdd(null, new Product { CategoryId = category, Unit = "组合" });
            add.Show();
            Find<Control>(add, "txtName").Text = "杯盖礼盒三代";
            Find<Control>(add, "txtCode").Text = "KIT3";
            grid = Find<DataGridView>(add, "grdProducts");
            foreach (int itemId in new[] { cup, lid })
            {
                grid.CurrentCell = grid.Rows.Cast<DataGridViewRow>().First(r => r.Tag == null).Cells[0];
                typeof(FrmComponentBasic).GetMethod("PushProudctToRow", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(add, new object[] { ((List<Product>)Cache("ProductList")).Single(p => p.ItemId == itemId) });
            }
            grid.Rows[0].Cells[3].Value = 2d;
            // The cost box stays masked even after a quantity change.
            Assert.Equal("*****", Find<Control>(add, "txtCost").Text);
            Run(() => Click(add, "btnOK"), () => Ok(add));
            add.Dispose();
            held = ((ProductListResult)Newtonsoft.Json.JsonConvert.DeserializeObject(Post("ProductService", "GetProductListIncludeSku", Utility.Ticket.OrganId, "0", "1"), typeof(ProductListResult))).Data;
            // The stored cost is still 23, so masking changes only what is shown, not what is
            // saved.
            Assert.Equal(23.0, held.Single(p => p.Code == "KIT3").Cost);
        }
    

        // J42: in SKU mode a product with two SKUs picked on a purchase-in opens DlgSelectSkus; 2 of one SKU and 3 of
        // the other become two lines at the SKUs' costs, and each SKU holds its own stock after saving.
        [Fact]
        public void QuantitiesPerSkuBecomeLinesAndStock()
        {
            SignIn("admin", "Admin@123");
            // SkuMode is set back to 0 in finally, followed by a sign-in, whatever the outcome of
            // the test.
            Post("SecurityService", "SetSettingValue", "SkuMode", "1");
            try
            {
                int wh = int.Parse(Post("WareHouseService", "Create", new WareHouse { Name = "SKU仓" }.ToJSONString()));
                // The two SKUs cost 50 and 55, and the product's own cost is 50.
                Product product = new Product { Name = "卫衣", Code = "WY1", Unit = "件", Cost = 50, Price1 = 99, Enable = "1", SkuMode = 1,
                    SkuItems = new List<SkuItem> { new SkuItem { SkuCode = "WY1-R", SkuName = "红色", Cost = 50 }, new SkuItem { SkuCode = "WY1-B", SkuName = "蓝色", Cost = 55 } } };
                product.ItemId = int.Parse(Post("ProductService", "Create", product.ToJSONString()));
                SignIn("admin", "Admin@123");
                product = ((List<Product>)Cache("ProductList")).Single(p => p.ItemId == product.ItemId);
                FrmPutInBasic form = new FrmPutInBasic(FormType.PI, null, false);
                form.Show();
                Find<ComboBox>(form, "cmbWareHouse").SelectedValue = wh;
                DataGridView grid = Find<DataGridView>(form, "grdProducts");
                grid.CurrentCell = grid.Rows[0].Cells[0];
                // Pushing this product opens DlgSelectSkus. The handler types 2 and 3 into colNum
                // of its two rows and confirms, and the wait ends when the grid holds two tagged
                // lines.
                Run(() => typeof(FrmPutInBasic).GetMethod("PushProudctToRow", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(form, new object[] { product }),
                    () => grid.Rows.Cast<DataGridViewRow>().Count(r => r.Tag != null) == 2, dialog =>
                {
                    DataGridView skus = Find<DataGridView>(dialog, "dataGridView1");
                    skus.Rows[0].Cells["colNum"].Value = 2d;
                    skus.Rows[1].Cells["colNum"].Value = 3d;
                    Click(dialog, "btnOK");
                });
                // Cells 1, 3 and 4 of the first two lines hold the SKU text with its count, the
                // quantity, and the price. The price is each SKU's own cost (50 and 55), not
                // Price1 (99).
                Assert.Equal(new object[] { "红色 (2件) \n", 2d, 50d, "蓝色 (3件) \n", 3d, 55d }, grid.Rows.Cast<DataGridViewRow>().Take(2).SelectMany(r => new[] { r.Cells[1].Value, r.Cells[3].Value, r.Cells[4].Value }));
                Run(() => Click(form, "btnOK"), () => Ok(form));
                form.Dispose();
                List<Stock> stocks = Stock.ParseJSONArray(Post("StockService", "GetStockList", product.ItemId.ToString()));
                // Sorting the SkuCode:EndNum texts puts WY1-B first, so the order of the reply
                // does not matter.
                Assert.Equal(new[] { "WY1-B:3", "WY1-R:2" }, stocks.Where(s => s.WareHouseId == wh).Select(s => s.SkuCode + ":" + s.EndNum).OrderBy(t => t));
            }
            finally
            {
                Post("SecurityService", "SetSettingValue", "SkuMode", "0");
                SignIn("admin", "Admin@123");
            }
        }

        // The stock refresh a saved document asks for (Main.RefreshStocks) of a product whose id ends with another's
        // (e.g. 11 and 1) leaves the other's cached stock as it is.
        [Fact]
        public void StockRefreshKeepsTheStockOfAnIdItEndsWith()
        {
            WareHouse wareHouse;
            Product product = Setup("尾号杯", out wareHouse);
            int id = 0;
            // New products are created until one's id ends with this product's id; for product 1
            // that happens at 11. Each name carries the previous id, so every name differs.
            while (!id.ToString().EndsWith(product.ItemId.ToString()))
            {
                id = int.Parse(Post("ProductService", "Create", new Product { Name = "尾号碟" + id, Code = "尾号碟" + id, Unit = "件", Cost = 10, Price1 = 30, Enable = "1" }.ToJSONString()));
            }
            SignIn("admin", "Admin@123");
            product = ((List<Product>)Cache("ProductList")).Single(p => p.ItemId == product.ItemId);
            Product other = ((List<Product>)Cache("ProductList")).Single(p => p.ItemId == id);
            SaveForm(FormType.PI, 1, wareHouse, product, 10, 10);
            // RefreshStocks takes the id as text. The wait ends once the cached product shows the
            // 10 posted.
            Run(() => Main.RefreshStocks(product.ItemId.ToString()), () => product.CurrStock == 10);
            SaveForm(FormType.PI, 1, wareHouse, other, 5, 10);
            Run(() => Main.RefreshStocks(other.ItemId.ToString()), () => other.CurrStock == 5);
            // After the other product's refresh to 5, this product must still show 10.
            Assert.Equal(10, product.CurrStock);
        }

        // J63 by month: with a query from mid-month, the first month's 查看明细 runs to the end of that month, not on into
        // the next.
        [Fact]
        public void MonthlySaleStatsDetailEndsWithItsMonth()
        {
            WareHouse wareHouse;
            Product product = Setup("月明细杯", out wareHouse);
            SaveForm(FormType.PI, 1, wareHouse, product, 10, 10);
            SaveForm(FormType.SO, 2, wareHouse, product, 3, 30, "月明细商行");
            Main main = new Main();
            // 30 makes the lines monthly, matched below on a yyyyMM text.
            FrmSaleStats stats = new FrmSaleStats(main, 30);
            // The query starts one second into today and runs two months on, so the first month's
            // line begins mid-month.
            Find<DateTimePicker>(stats, "txtDateBeign").Value = DateTime.Today.AddSeconds(1);
            Find<DateTimePicker>(stats, "txtDateEnd").Value = DateTime.Today.AddMonths(2);
            ListView list = Find<ListView>(stats, "listview1");
            string month = DateTime.Now.ToString("yyyyMM");
            Func<ListViewItem> line = () => list.Items.Cast<ListViewItem>().FirstOrDefault(i => i.Text == month);
            Run(stats.Show, () => line() != null);
            line().Selected = true;
            DateTime? end = null;
            Run(() => Item(stats, "toolStripButton1").PerformClick(), () => end != null, dialog =>
            {
                TreeListView tree = Find<TreeListView>(dialog, "treeListView1");
                Run(() => { }, () => tree.Items.Count > 0);
                // The end date is read from the detail dialog itself.
                end = ((DlgSaleStatsDetail)dialog).DateEnd;
                dialog.Close();
            });
            // The expected end is the first of this month, plus one month, minus one second: the
            // last second of the current month.
            Assert.Equal(new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(1).AddSeconds(-1), end);
            stats.Dispose();
            main.Dispose();
        }
    }
}
