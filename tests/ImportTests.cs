using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows;
using Evmenia.DranoNo.Windows.WinForms;
using Newtonsoft.Json;
using Xunit;
using static Tests.BasicDataTests;

namespace Tests
{
    // Products from the shops' listings (产品资料 ▸ 导入, J32-J38), a listing's variants refreshed into its product
    // (DlgBindOption, J40) and the switch to SKU mode (FrmSkuMode, J39), each through its own window against the
    // platforms' stand-in and a backend that keeps the products.
    [Collection("Platforms")]
    public class ImportTests
    {
        readonly TestPlatforms platforms;

        public ImportTests(TestPlatforms platforms)
        {
            this.platforms = platforms;
        }

        // Three listings in the store's (Taobao's) field names, codes <code>01..03: two with SKUs (colour and size, shoe
        // size), one plain with its own properties.
        static object Items(string code, int id)
        {
            Func<int, string, string, int, object> sku = (n, props, outer, qty) => new { sku_id = (id * 10 + n).ToString(), properties = string.Join(";", props.Split(';').Select(p => string.Join(":", p.Split(':').Take(2)))), properties_name = props, quantity = qty, price = "59.00", outer_id = outer };
            return new
            {
                items = new object[]
                {
                    new { num_iid = (id + 1).ToString(), cid = 50011, title = "纯棉T恤", outer_id = code + "01", price = "59.00", num = 7, approve_status = "onsale", props_name = "20000:3271:品牌:棉小舍",
                        skus = new[] { sku(1, "1627207:28320:颜色分类:白色;20509:28314:尺码:S", code + "01-W", 3), sku(2, "1627207:28341:颜色分类:黑色;20509:28314:尺码:S", code + "01-B", 4) } },
                    new { num_iid = (id + 2).ToString(), cid = 50011, title = "帆布鞋", outer_id = code + "02", price = "99.00", num = 5, approve_status = "onsale", props_name = "20000:3272:品牌:回力",
                        skus = new[] { sku(3, "20549:72380574:鞋码:38", code + "02-38", 2), sku(4, "20549:72380576:鞋码:39", code + "02-39", 3) } },
                    new { num_iid = (id + 3).ToString(), cid = 50011, title = "保温杯", outer_id = code + "03", price = "35.00", num = 6, approve_status = "onsale", props_name = "20000:3273:品牌:象印" }
                }
            };
        }

        // A backend signed in (as FrmLogin posts it, the reply's user, products, warehouses and categories kept in
        // AppCache) beside the platforms' settings, with only the shops the test adds; all put back after.
        internal static void WithBackend(Action act)
        {
            string address = Utility.HttpServerAddress;
            Users user = Utility.Ticket;
            List<Product> products = AppCache.ProductList;
            List<WareHouse> wareHouses = AppCache.WareHouseList;
            List<ProductCategory> categories = AppCache.ProductCategoryList;
            List<TaobaoStatus> shops = AppCache.TaobaoStatusList;
            AppCache.TaobaoStatusList = new List<TaobaoStatus>();
            TestServer server = new TestServer();
            try
            {
                SignIn();
                act();
            }
            finally
            {
                server.Dispose();
                Utility.HttpServerAddress = address;
                Utility.Ticket = user;
                AppCache.ProductList = products;
                AppCache.WareHouseList = wareHouses;
                AppCache.ProductCategoryList = categories;
                AppCache.TaobaoStatusList = shops;
                AppCache.RemoveSystemSetting("SkuMode");
            }
        }

        static void SignIn()
        {
            string[] lines = Post("SecurityService", "Login", "admin", Utility.EncryptString("Admin@123", "MD5")).Split('\n');
            Utility.Ticket = Users.ParseJSON(lines[0]);
            Utility.Ticket.OperationIds = JsonConvert.DeserializeObject<List<int>>(lines[8]);
            AppCache.ProductList = JsonConvert.DeserializeObject<ProductListResult>(lines[2]).Data;
            AppCache.WareHouseList = WareHouse.ParseJSONArray(lines[4]);
            AppCache.ProductCategoryList = ProductCategory.ParseJSONArray(lines[9]);
        }

        static List<Product> Held()
        {
            return JsonConvert.DeserializeObject<ProductListResult>(Post("ProductService", "GetProductListIncludeSku", Utility.Ticket.OrganId, "0", "1")).Data;
        }

        // The category imports go to, made as the category page does.
        static int Category(string name)
        {
            int id = int.Parse(Post("CategoryService", "Create", JsonConvert.SerializeObject(new { CategoryName = name, ParentId = 1 })));
            SignIn();
            return id;
        }

        // 开始导入 on every listing the window shows, into the category picked in DlgSelectCategory with the listings'
        // stock; the window closes after the count it reports.
        static void Import(Form form, int listed, string category)
        {
            XPTable.Models.TableModel rows = (XPTable.Models.TableModel)form.GetType().GetField("grdItemsRows", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(form);
            boxes.Clear();
            Run(form.Show, () => rows.Rows.Count == listed || boxes.Count > 0);
            Assert.Empty(boxes);
            Run(() => Click(form, "btnOK"), () => Ok(form), dialog =>
            {
                TreeView tree = Find<TreeView>(dialog, "treeView1");
                tree.SelectedNode = tree.Nodes[0].Nodes.Cast<TreeNode>().Single(n => n.Text == category);
                Find<CheckBox>(dialog, "chkImportNum").Checked = true;
                Click(dialog, "btnOK");
            });
            form.Dispose();
        }

        // A product's options per spec name, as its SpecProps lists them.
        static string Specs(Product product)
        {
            return product.SpecProps == null ? string.Empty : string.Join(";", Utility.ParseSalePropsXml(product.SpecProps, false).Select(p => p.Name + ":" + string.Join(",", p.Options.Select(o => o.Text))));
        }

        // J40, J32, J39 on a Taobao shop: DlgBindOption's 刷新规格到本地 gives a plain product its listing's variants and
        // stock; FrmImportTaobao imports the listings not yet products; FrmSkuMode's check and 开始切换 turn each product's
        // SKUs into its SKU items.
        [Fact]
        public void TaobaoListingsRefreshImportAndSwitchToSkuMode()
        {
            platforms.Put("TB", "tbimport", Items("T", 3200));
            // Two in the warehouse: one in stock, one sold out.
            platforms.Put("TB", "tbimport", new { items = new[] { new { num_iid = "3204", title = "草帽", outer_id = "T04", price = "20.00", num = 5, approve_status = "instock" }, new { num_iid = "3205", title = "围巾", outer_id = "T05", price = "30.00", num = 0, approve_status = "instock" } } });
            WithBackend(() =>
            {
                platforms.Shop("TB", "tbimport", 0);
                int category = Category("淘宝");
                int shirt = int.Parse(Post("ProductService", "Create", JsonConvert.SerializeObject(new { Name = "纯棉T恤", Code = "T01", CategoryId = category, Unit = "件", Enable = "1" })));
                SignIn();

                DlgBindOption bind = new DlgBindOption(null) { ItemId = shirt, OuterId = "T01" };
                Run(bind.Show, () => Find<Control>(bind, "labTitle").Text.Contains("tbimport"));
                boxes.Clear();
                // The confirmation, then the result.
                Run(() => Click(bind, "btnDownloadProps"), () => boxes.Count == 2);
                bind.Dispose();
                Product held = Held().Single(p => p.Code == "T01");
                Assert.Equal("颜色分类:白色,黑色;尺码:S", Specs(held));
                Assert.Equal(7, held.CurrStock);

                // The listing already a product is left out of the list.
                Import(new FrmImportTaobao(), 2, "淘宝");
                List<Product> products = Held();
                Assert.Equal("鞋码:38,39", Specs(products.Single(p => p.Code == "T02")));
                Assert.Equal(new[] { 5.0, 6.0 }, new[] { "T02", "T03" }.Select(c => products.Single(p => p.Code == c).CurrStock));

                SignIn();
                // 所有宝贝 lists each warehouse item once: the sold-out one (banner sold_out), then the one in stock.
                FrmImportTaobao all = new FrmImportTaobao();
                Run(all.Show, () => !Find<Control>(all, "waitPanel").Visible);
                Find<ComboBox>(all, "ddlStatus").SelectedIndex = 0;
                Run(() => Click(all, "btnSearch"), () => !Find<Control>(all, "waitPanel").Visible);
                XPTable.Models.TableModel listed = (XPTable.Models.TableModel)typeof(FrmImportTaobao).GetField("grdItemsRows", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(all);
                Assert.Equal(new[] { "围巾 0", "草帽 5" }, listed.Rows.Cast<XPTable.Models.Row>().Select(r => r.Cells[2].Text + " " + r.Cells[7].Text));
                all.Dispose();
                FrmSkuMode mode = new FrmSkuMode();
                mode.Show();
                boxes.Clear();
                XPTable.Models.TableModel rows = (XPTable.Models.TableModel)typeof(FrmSkuMode).GetField("grdProductRows", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(mode);
                Run(() => Click(mode, "btnReady"), () => boxes.Count > 0);
                Assert.Equal(new[] { "可转换,宝贝库存:7", "可转换,宝贝库存:5", "可转换,宝贝库存:6" }, rows.Rows.Cast<XPTable.Models.Row>().OrderBy(r => r.Cells[1].Text).Select(r => r.Cells[3].Text));
                Run(() => Click(mode, "btnOK"), () => mode.Finished);
                mode.Dispose();
                Assert.Equal("1", AppCache.GetSystemSettingValue("SkuMode", null));
                Product switched = Held().Single(p => p.Code == "T01");
                Assert.Equal(new[] { "T01-W 白色 S", "T01-B 黑色 S" }, switched.SkuItems.Select(s => s.SkuCode + " " + s.SkuName));
                // The product's stock is its SKUs' now, its stock by spec counted to 0.
                Assert.Equal(new[] { "T01-W 3", "T01-B 4" }, Stock.ParseJSONArray(Post("StockService", "GetStockDetail", "0", switched.ItemId.ToString())).Where(s => s.EndNum != 0).Select(s => s.SkuCode + " " + s.EndNum));
            });
        }

        // J39 with a save refused: of two products, one was deleted on the server after the cache was loaded. The cache
        // keeps that one as it was, in simple mode, and takes the other as saved, in SKU mode with its SKU items.
        [Fact]
        public void SkuModeSwitchLeavesTheCacheOfAFailedSave()
        {
            platforms.Put("TB", "tbrefused", Items("R", 4300));
            WithBackend(() =>
            {
                platforms.Shop("TB", "tbrefused", 0);
                int category = Category("切换");
                int[] ids = new[] { "R01", "R02" }.Select(c => int.Parse(Post("ProductService", "Create", JsonConvert.SerializeObject(new { Name = c, Code = c, CategoryId = category, Unit = "件", Enable = "1" })))).ToArray();
                SignIn();
                Post("ProductService", "Delete", ids[1].ToString());

                FrmSkuMode mode = new FrmSkuMode();
                mode.Show();
                boxes.Clear();
                Run(() => Click(mode, "btnReady"), () => boxes.Count > 0);
                Run(() => Click(mode, "btnOK"), () => mode.Finished);
                mode.Dispose();
                Assert.Equal(new[] { 1, 0 }, ids.Select(id => AppCache.GetProduct(id).SkuMode));
                Assert.Equal(new[] { "R01-W", "R01-B" }, AppCache.GetProduct(ids[0]).SkuItems.Select(s => s.SkuCode));
            });
        }

        // J33, J35, J37, J38 and J34, J36: each platform's import window lists its shop's three listings and imports them
        // with their specs as the platform names them (PDD gives one spec of the values) and their stock.
        [Fact]
        public void ImportsFromEachPlatformTakeTheListingsSpecsAndStock()
        {
            WithBackend(() =>
            {
                int category = Category("平台");
                Func<string, string, int, int, Func<Form>, Product[]> import = (platform, code, number, id, form) =>
                {
                    platforms.Put(platform, platform.ToLower() + "import", Items(code, id));
                    platforms.Shop(platform, platform.ToLower() + "import", number);
                    Import(form(), 3, "平台");
                    List<Product> held = Held();
                    return new[] { "01", "02", "03" }.Select(n => held.Single(p => p.Code == code + n)).ToArray();
                };
                foreach (Product[] products in new[]
                {
                    import("AL", "A", 3, 3300, () => new FrmImportAlibaba()), import("HS", "H", 13, 3700, () => new FrmImportXHS()), import("YZ", "Y", 6, 3800, () => new FrmImportYZ()),
                    import("JD", "J", 2, 3400, () => new FrmImportJD()), import("WX", "W", 14, 3600, () => new FrmImportWX())
                })
                {
                    Assert.Equal(new[] { "颜色分类:白色,黑色;尺码:S", "鞋码:38,39", "" }, products.Select(Specs));
                    Assert.Equal(new[] { 7.0, 5.0 }, products.Take(2).Select(p => p.CurrStock));
                }
                // A WeChat product without SKUs has one, with the product's stock.
                Assert.Equal(6, Held().Single(p => p.Code == "W03").CurrStock);
                Product[] pdd = import("PD", "P", 8, 3500, () => new FrmImportPDD());
                Assert.Equal(new[] { "规格属性:白色,S,黑色,S", "规格属性:38,39", "" }, pdd.Select(Specs));
                Assert.Equal(new[] { 7.0, 5.0, 6.0 }, pdd.Select(p => p.CurrStock));
            });
        }

        // J37, J38, J34, J33, J35: a listing whose colour is 黑&白 imports from YouZan, WeChat, Xiaohongshu, 1688 and JD with
        // that colour (in a category of its own, as JD's attribute values are kept per category once read).
        [Fact]
        public void ImportedSpecKeepsAnAmpersand()
        {
            WithBackend(() =>
            {
                Category("平台");
                foreach (Tuple<string, int, Func<Form>> shop in new[] { Tuple.Create("YZ", 6, (Func<Form>)(() => new FrmImportYZ())), Tuple.Create("WX", 14, (Func<Form>)(() => new FrmImportWX())), Tuple.Create("HS", 13, (Func<Form>)(() => new FrmImportXHS())),
                    Tuple.Create("AL", 3, (Func<Form>)(() => new FrmImportAlibaba())), Tuple.Create("JD", 2, (Func<Form>)(() => new FrmImportJD())) })
                {
                    string code = shop.Item1 + "AMP";
                    platforms.Put(shop.Item1, shop.Item1.ToLower() + "amp", new { items = new[] { new { num_iid = "39" + shop.Item2, cid = 50012, title = "围裙", outer_id = code, price = "19.00", num = 2, approve_status = "onsale",
                        skus = new[] { new { sku_id = "39" + shop.Item2 + "1", properties = "1627207:28321", properties_name = "1627207:28321:颜色分类:黑&白", quantity = 2, price = "19.00", outer_id = code + "-1" } } } } });
                    platforms.Shop(shop.Item1, shop.Item1.ToLower() + "amp", shop.Item2);
                    Import(shop.Item3(), 1, "平台");
                    Assert.Equal("颜色分类:黑&白", Specs(Held().Single(p => p.Code == code)));
                }
            });
        }

        // J32 on listings whose seller named no values (TOP then leaves property_alias out): FrmImportTaobao imports them
        // with their specs and stock, then in SKU mode with their SKUs as SKU items, the stock in the first warehouse
        // and the product left unbound.
        [Fact]
        public void TaobaoImportWithoutValueAliases()
        {
            platforms.Put("TB", "tbnoalias", Items("N", 4100));
            WithBackend(() =>
            {
                platforms.Shop("TB", "tbnoalias", 0);
                Category("无别名");
                Import(new FrmImportTaobao(), 3, "无别名");
                Product plain = Held().Single(p => p.Code == "N01");
                Assert.Equal("颜色分类:白色,黑色;尺码:S", Specs(plain));
                Assert.Equal(7, plain.CurrStock);

                platforms.Put("TB", "tbnoalias", Items("M", 4200));
                AppCache.SystemSettingList.Add(new SystemSetting { SettingKey = "SkuMode", SettingValue = "1" });
                SignIn();
                Import(new FrmImportTaobao(), 3, "无别名");
                Product sku = Held().Single(p => p.Code == "M01");
                Assert.Equal(new[] { "M01-W 白色 S", "M01-B 黑色 S" }, sku.SkuItems.Select(s => s.SkuCode + " " + s.SkuName));
                Assert.Equal(0, sku.TaobaoId);
                Assert.Equal(new[] { "M01-W 3", "M01-B 4" }, Stock.ParseJSONArray(Post("StockService", "GetStockDetail", "0", sku.ItemId.ToString())).Where(s => s.EndNum != 0).Select(s => s.SkuCode + " " + s.EndNum));
            });
        }

        // The list a FrmImportTaobao shows (its rows) and the list query it last started.
        static XPTable.Models.TableModel Listed(FrmImportTaobao form)
        {
            return (XPTable.Models.TableModel)typeof(FrmImportTaobao).GetField("grdItemsRows", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(form);
        }

        static System.ComponentModel.BackgroundWorker ListQuery(FrmImportTaobao form)
        {
            return (System.ComponentModel.BackgroundWorker)typeof(FrmImportTaobao).GetField("requestListWorker", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(form);
        }

        // J32 searched while the shop's categories still load, the tree's 正在加载... (a node of no category) picked:
        // all the shop's listings, without a category.
        [Fact]
        public void TaobaoSearchInTheLoadingCategoryNode()
        {
            platforms.Put("TB", "tbcatload", Items("C", 4300));
            WithBackend(() =>
            {
                platforms.Shop("TB", "tbcatload", 0);
                FrmImportTaobao form = new FrmImportTaobao();
                boxes.Clear();
                Run(() =>
                {
                    form.Show();
                    TreeView tree = ((Evmenia.DranoNo.Windows.WinForms.MyControl.ComboBoxTreeView)Find<Control>(form, "cmbCatetory")).TreeView;
                    Assert.Equal("正在加载...", tree.Nodes[0].Text);
                    tree.SelectedNode = tree.Nodes[0];
                    Click(form, "btnSearch");
                }, () => !ListQuery(form).IsBusy);
                Assert.Empty(boxes);
                Assert.Equal(new[] { "纯棉T恤", "帆布鞋", "保温杯" }, Listed(form).Rows.Cast<XPTable.Models.Row>().Select(r => r.Cells[2].Text));
                form.Dispose();
            });
        }

        // J32 searched again (所有宝贝) while the opening list (on sale) still loads: the wait mask stays until the new
        // list is whole, which holds each listing once.
        [Fact]
        public void TaobaoSearchAgainWhileTheListLoads()
        {
            platforms.Put("TB", "tbresearch", Items("R", 4400));
            platforms.Put("TB", "tbresearch", new { items = new[] { new { num_iid = "4404", title = "草帽", outer_id = "R04", price = "20.00", num = 5, approve_status = "instock" }, new { num_iid = "4405", title = "围巾", outer_id = "R05", price = "30.00", num = 0, approve_status = "instock" } } });
            WithBackend(() =>
            {
                platforms.Shop("TB", "tbresearch", 0);
                FrmImportTaobao form = new FrmImportTaobao();
                System.ComponentModel.BackgroundWorker first = null, second = null;
                // The rows listed each time the wait mask goes.
                List<int> ready = new List<int>();
                boxes.Clear();
                Run(() =>
                {
                    form.Show();
                    first = ListQuery(form);
                    Control mask = Find<Control>(form, "waitPanel");
                    mask.VisibleChanged += delegate { if (!mask.Visible) ready.Add(Listed(form).Rows.Count); };
                    Find<ComboBox>(form, "ddlStatus").SelectedIndex = 0;
                    Click(form, "btnSearch");
                    second = ListQuery(form);
                }, () => !first.IsBusy && !second.IsBusy);
                Assert.Empty(boxes);
                Assert.Equal(new[] { 5 }, ready);
                Assert.Equal(new[] { "纯棉T恤", "帆布鞋", "保温杯", "围巾", "草帽" }, Listed(form).Rows.Cast<XPTable.Models.Row>().Select(r => r.Cells[2].Text));
                form.Dispose();
            });
        }
    }
}
