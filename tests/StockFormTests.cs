using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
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
    // Stock documents and stock views (J42-J52): the entry screens are filled and saved, the views read back what
    // the backend stand-in now holds.
    public class StockFormTests : IClassFixture<TestServer>
    {
        // A warehouse and a product of this test, made at the backend, then a sign-in so that AppCache holds them.
        static Product Setup(string name, out WareHouse wareHouse, double? minStock = null)
        {
            SignIn("admin", "Admin@123");
            int wh = int.Parse(Post("WareHouseService", "Create", new WareHouse { Name = name + "仓" }.ToJSONString()));
            int itemId = int.Parse(Post("ProductService", "Create", new Product { Name = name, Code = name, Unit = "件", Cost = 10, Price1 = 30, MinStock = minStock, Enable = "1" }.ToJSONString()));
            SignIn("admin", "Admin@123");
            wareHouse = ((List<WareHouse>)Cache("WareHouseList")).Single(w => w.WareHouseId == wh);
            return ((List<Product>)Cache("ProductList")).Single(p => p.ItemId == itemId);
        }

        // Puts a product in the next empty line of a document's grid the way picking it from the search list does,
        // then types the quantity and the price.
        internal static void AddLine(Form form, Product product, double num, double price)
        {
            DataGridView grid = Find<DataGridView>(form, "grdProducts");
            DataGridViewRow row = grid.Rows.Cast<DataGridViewRow>().First(r => r.Tag == null);
            grid.CurrentCell = row.Cells[0];
            form.GetType().GetMethod("PushProudctToRow", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { product });
            row.Cells[3].Value = num;
            row.Cells[4].Value = price;
        }

        // Saves a one-line document typed into a stock-in or stock-out screen.
        static void Save(Form form, WareHouse wareHouse, Product product, double num, double price)
        {
            form.Show();
            Find<ComboBox>(form, "cmbWareHouse").SelectedValue = wareHouse.WareHouseId;
            AddLine(form, product, num, price);
            Run(() => Click(form, "btnOK"), () => Ok(form));
            form.Dispose();
        }

        // The stock the backend holds, as FrmStockQuery asks for it.
        static double StockOf(Product product)
        {
            return Stock.ParseJSONArray(Post("StockService", "GetStockList", product.ItemId.ToString())).Sum(s => s.EndNum);
        }

        // J43, J50, J51: a purchase-in typed into FrmPutInBasic is saved and audited; FrmStockQuery shows the
        // warehouse's stock of the product and FrmStockLog its one in-movement.
        [Fact]
        public void PurchaseInShowsInStockQueryAndLog()
        {
            WareHouse wareHouse;
            Product product = Setup("帆布鞋", out wareHouse);
            FrmPutInBasic form = new FrmPutInBasic(FormType.PI, null, false);
            form.Show();
            Find<ComboBox>(form, "cmbWareHouse").SelectedValue = wareHouse.WareHouseId;
            AddLine(form, product, 5, 12);
            Run(() => Click(form, "btnOK"), () => Ok(form));
            form.Dispose();

            int column = 4 + ((List<WareHouse>)Cache("WareHouseList")).IndexOf(wareHouse);
            FrmStockQuery query = new FrmStockQuery { Product = product };
            XPTable.Models.Table grid = Find<XPTable.Models.Table>(query, "grdSkus");
            Open(query, f => grid.TableModel.Rows.Count > 0 && (double)grid.TableModel.Rows[0].Cells[column].Data == 5);
            Assert.Equal(5.0, grid.TableModel.Rows[0].Cells[3].Data);
            query.Dispose();

            Main main = new Main();
            FrmStockLog log = new FrmStockLog(main) { Product = product };
            Open(log, f => Status(main) == "已加载1项");
            log.Dispose();
            main.Dispose();
        }
    
        // J43: a sales return (退货入库) opened with a VAT rate of 13 set starts untaxed, its rate box at 0.
        [Fact]
        public void SalesReturnStartsUntaxed()
        {
            WareHouse wareHouse;
            Setup("退货伞", out wareHouse);
            AppCache.SystemSettingList.Insert(0, new SystemSetting { SettingKey = "VATRate", SettingValue = "13" });
            try
            {
                FrmPutInBasic form = new FrmPutInBasic(FormType.SR, null, false);
                form.Show();
                Assert.Equal("0", Find<Control>(form, "txtTaxRate").Text);
                form.Dispose();
            }
            finally
            {
                AppCache.RemoveSystemSetting("VATRate");
            }
        }

        // J44, J47: with 自动审核 off a sale-out from FrmTakeOut waits in FrmStockForm (单据管理); ticked and audited
        // there it takes the stock; the purchase-in ticked and deleted there leaves the list.
        [Fact]
        public void SaleOutIsAuditedAndPurchaseDeletedInDocumentManagement()
        {
            WareHouse wareHouse;
            Product product = Setup("保温杯", out wareHouse);
            Save(new FrmPutInBasic(FormType.PI, null, false), wareHouse, product, 10, 12);
            Post("SecurityService", "SetSettingValue", "AutoAudit", "0");
            try
            {
                Save(new FrmTakeOut(FormType.SO, null, false), wareHouse, product, 4, 30);
                Assert.Equal(10, StockOf(product));

                Main main = new Main();
                FrmStockForm list = Open(new FrmStockForm(main, -1, null), f => Status(main).StartsWith("共"));
                XPTable.Models.TableModel rows = Find<XPTable.Models.Table>(list, "grdForm").TableModel;
                Func<FormType, XPTable.Models.Row> row = type => rows.Rows.Cast<XPTable.Models.Row>().Single(r => ((StockForm)r.Tag).SBCID == (int)type && ((StockForm)r.Tag).TargetWAID == wareHouse.WareHouseId);
                Assert.Equal("0", ((StockForm)row(FormType.SO).Tag).IsAudit);

                row(FormType.SO).Cells[0].Checked = true;
                Run(() => Item(list, "btnAudit").PerformClick(), () => ((StockForm)row(FormType.SO).Tag).IsAudit == "1");
                Assert.Equal(6, StockOf(product));

                row(FormType.SO).Cells[0].Checked = false;
                row(FormType.PI).Cells[0].Checked = true;
                Run(() => Item(list, "btnDelete").PerformClick(), () => !rows.Rows.Cast<XPTable.Models.Row>().Any(r => ((StockForm)r.Tag).SBCID == (int)FormType.PI && ((StockForm)r.Tag).TargetWAID == wareHouse.WareHouseId));
                Assert.Equal(-4, StockOf(product));
                list.Dispose();
                main.Dispose();
            }
            finally
            {
                Post("SecurityService", "SetSettingValue", "AutoAudit", "1");
            }
        }

        // Types a one-line document of 5 at 12 into a stock-in or stock-out screen, prints it (打印) from the report
        // preview and returns the PDF holding the warehouse's name (null without pdftotext or the PDF queue).
        static string PrintTyped(Form form, WareHouse wareHouse, Product product)
        {
            form.Show();
            Find<ComboBox>(form, "cmbWareHouse").SelectedValue = wareHouse.WareHouseId;
            AddLine(form, product, 5, 12);
            DateTime since = DateTime.Now;
            Run(() => Click(form, "btnPrint"), () => true, CourierTests.PrintFromPreview);
            form.Dispose();
            return CourierTests.PrintedPdf(since, wareHouse.Name);
        }

        // J43: a purchase-in typed into FrmPutInBasic and printed from the report preview comes out on the printer.
        [Fact]
        public void PurchaseInPrintsFromThePreview()
        {
            // The preview needs a printer queue (CUPS, see README).
            if (System.Drawing.Printing.PrinterSettings.InstalledPrinters.Count == 0)
            {
                return;
            }
            WareHouse wareHouse;
            Product product = Setup("预览鞋", out wareHouse);
            string pdf = PrintTyped(new FrmPutInBasic(FormType.PI, null, false), wareHouse, product);
            if (pdf != null)
            {
                Assert.Contains("入库仓库：预览鞋仓", CourierTests.PdfText(pdf, "-layout"));
                Assert.Contains("预览鞋预览鞋件51260", CourierTests.PdfText(pdf, "-layout"));
            }
        }

        // J44: a sale-out typed into FrmTakeOut prints the warehouse it goes out of.
        [Fact]
        public void SaleOutPrintsItsWarehouse()
        {
            if (System.Drawing.Printing.PrinterSettings.InstalledPrinters.Count == 0)
            {
                return;
            }
            WareHouse wareHouse;
            Product product = Setup("出库鞋", out wareHouse);
            string pdf = PrintTyped(new FrmTakeOut(FormType.SO, null, false), wareHouse, product);
            if (pdf != null)
            {
                Assert.Contains("出库仓库：出库鞋仓", CourierTests.PdfText(pdf, "-layout"));
            }
        }

        // J52: a product whose stock (3) is at or under its lower limit (5) is listed by the stock alarm as short.
        [Fact]
        public void StockUnderTheLowerLimitRaisesTheAlarm()
        {
            WareHouse wareHouse;
            Product product = Setup("雨伞", out wareHouse, 5);
            Save(new FrmPutInBasic(FormType.PI, null, false), wareHouse, product, 3, 8);
            Main main = new Main();
            DlgStockNotifyForm alarm = new DlgStockNotifyForm(main);
            XPTable.Models.TableModel rows = Find<XPTable.Models.Table>(alarm, "tbProducts").TableModel;
            Open(alarm, f => rows.Rows.Cast<XPTable.Models.Row>().Any(r => r.Cells[0].Text == "雨伞"));
            XPTable.Models.Row row = rows.Rows.Cast<XPTable.Models.Row>().Single(r => r.Cells[0].Text == "雨伞");
            Assert.Equal(new object[] { 3.0, "存货不足", "下限:5" }, new object[] { row.Cells[3].Data, row.Cells[4].Text, row.Cells[5].Text });
            alarm.Dispose();
            main.Dispose();
        }

        // J45: a transfer of 2 typed into FrmAllocate moves them from one warehouse to the other.
        [Fact]
        public void TransferMovesStockBetweenWarehouses()
        {
            WareHouse from;
            Product product = Setup("台灯", out from);
            int to = int.Parse(Post("WareHouseService", "Create", new WareHouse { Name = "台灯二仓" }.ToJSONString()));
            SignIn("admin", "Admin@123");
            Save(new FrmPutInBasic(FormType.PI, null, false), from, product, 6, 20);

            FrmAllocate form = new FrmAllocate(null, false);
            form.Show();
            Find<ComboBox>(form, "cmbFromWH").SelectedValue = from.WareHouseId;
            Find<ComboBox>(form, "cmbWareHouse").SelectedValue = to;
            AddLine(form, product, 2, 20);
            Run(() => Click(form, "btnOK"), () => Ok(form));
            // The line keeps the price typed (20), not the product's cost (10).
            StockForm saved = (StockForm)typeof(FrmAllocate).GetField("stockForm", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
            Assert.Equal(20.0, Assert.Single(StockForm.ParseJSON(Post("StockService", "GetStockForm", saved.SBID.ToString())).Items).Price);
            form.Dispose();

            List<Stock> stocks = Stock.ParseJSONArray(Post("StockService", "GetStockList", product.ItemId.ToString()));
            Assert.Equal(4, stocks.Where(s => s.WareHouseId == from.WareHouseId).Sum(s => s.EndNum));
            Assert.Equal(2, stocks.Where(s => s.WareHouseId == to).Sum(s => s.EndNum));
        }

        // J43, J44, J45, J47: a purchase-in, a sale-out and a transfer, each of two plain lines typed into its screen,
        // reopened from FrmStockForm (查看) show both lines, not one row of the two merged.
        [Fact]
        public void TwoLineDocumentsReopenWithBothLines()
        {
            WareHouse wareHouse;
            Product shoe = Setup("双行鞋", out wareHouse);
            int cupId = int.Parse(Post("ProductService", "Create", new Product { Name = "双行杯", Code = "双行杯", Unit = "件", Cost = 10, Price1 = 30, Enable = "1" }.ToJSONString()));
            int to = int.Parse(Post("WareHouseService", "Create", new WareHouse { Name = "双行二仓" }.ToJSONString()));
            SignIn("admin", "Admin@123");
            Product cup = ((List<Product>)Cache("ProductList")).Single(p => p.ItemId == cupId);
            foreach (Form form in new Form[] { new FrmPutInBasic(FormType.PI, null, false), new FrmTakeOut(FormType.SO, null, false), new FrmAllocate(null, false) })
            {
                form.Show();
                Find<ComboBox>(form, "cmbWareHouse").SelectedValue = form is FrmAllocate ? to : wareHouse.WareHouseId;
                if (form is FrmAllocate) Find<ComboBox>(form, "cmbFromWH").SelectedValue = wareHouse.WareHouseId;
                AddLine(form, shoe, 5, 12);
                AddLine(form, cup, 3, 22);
                Run(() => Click(form, "btnOK"), () => Ok(form));
                form.Dispose();
            }

            Main main = new Main();
            FrmStockForm list = Open(new FrmStockForm(main, -1, null), f => Status(main).StartsWith("共"));
            XPTable.Models.Table grid = Find<XPTable.Models.Table>(list, "grdForm");
            List<int> rows = grid.TableModel.Rows.Cast<XPTable.Models.Row>().Where(r => ((StockForm)r.Tag).TargetWAID == wareHouse.WareHouseId || ((StockForm)r.Tag).TargetWAID == to).Select(r => r.Index).ToList();
            Assert.Equal(3, rows.Count);
            foreach (int index in rows)
            {
                grid.TableModel.Selections.Clear();
                grid.TableModel.Selections.AddCell(index, 1);
                string[] lines = null;
                Run(() => Item(list, "btnView").PerformClick(), () => lines != null, dialog =>
                {
                    // The window's detail worker sets the document's lines as it binds them.
                    Run(() => { }, () => ((StockForm)grid.TableModel.Rows[index].Tag).Items != null);
                    lines = Find<DataGridView>(dialog, "grdProducts").Rows.Cast<DataGridViewRow>().Where(r => r.Tag != null).Select(r => r.Cells[0].Value + " " + r.Cells[3].Value).ToArray();
                    dialog.Close();
                });
                Assert.Equal(new[] { "[双行鞋]双行鞋 5", "[双行杯]双行杯 3" }, lines);
            }
            list.Dispose();
            main.Dispose();
        }

        // J48: a count of 7 typed into FrmStocktake for a product holding 4 is saved through FrmStockAdjust as an
        // adjust document (counted 7, was 4), and the stock becomes 7.
        [Fact]
        public void StocktakeCountBecomesTheStock()
        {
            WareHouse wareHouse;
            Product product = Setup("茶盘", out wareHouse);
            Save(new FrmPutInBasic(FormType.PI, null, false), wareHouse, product, 4, 15);
            Main main = new Main();
            FrmStocktake form = new FrmStocktake(main);
            DataGridView grid = Find<DataGridView>(form, "grdProduct");
            int column = 8 + ((List<WareHouse>)Cache("WareHouseList")).IndexOf(wareHouse);
            Func<DataGridViewRow> row = () => grid.Rows.Cast<DataGridViewRow>().FirstOrDefault(r => r.Tag == product || (r.Tag as Product)?.ItemId == product.ItemId);
            Open(form, f => row() != null && "4".Equals(row().Cells[column].Value?.ToString()));

            row().Cells[column].Value = 7d;
            boxes.Clear();
            string[] adjusted = null;
            Run(() => Item(form, "btnSave").PerformClick(), () => boxes.Contains("") && StockOf(product) == 7, dialog =>
            {
                adjusted = Find<ListView>(dialog, "lstItems").Items[0].SubItems.Cast<ListViewItem.ListViewSubItem>().Select(c => c.Text).ToArray();
                Click(dialog, "btnOK");
            });
            Assert.Equal(new[] { wareHouse.Name, "茶盘", "", "4", "7", "3" }, adjusted);
            form.Dispose();
            main.Dispose();
        }

        // J47: 重置 after a search of other dates puts the last week back and lists its documents again.
        [Fact]
        public void ResetListsTheLastWeekAgain()
        {
            WareHouse wareHouse;
            Product product = Setup("重置杯", out wareHouse);
            Save(new FrmPutInBasic(FormType.PI, null, false), wareHouse, product, 2, 12);
            Main main = new Main();
            FrmStockForm list = Open(new FrmStockForm(main, -1, null), f => Status(main).StartsWith("共"));
            XPTable.Models.TableModel rows = Find<XPTable.Models.Table>(list, "grdForm").TableModel;
            Func<bool> listed = () => rows.Rows.Cast<XPTable.Models.Row>().Any(r => ((StockForm)r.Tag).TargetWAID == wareHouse.WareHouseId);
            Assert.True(listed());
            Find<DateTimePicker>(list, "txtDateBeign").Value = new DateTime(2001, 1, 1);
            Find<DateTimePicker>(list, "txtDateEnd").Value = new DateTime(2001, 1, 10);
            Run(() => Click(list, "btnSearch"), () => Status(main).StartsWith("共") && !listed());
            Run(() => typeof(FrmStockForm).GetMethod("btnReset_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(list, new object[] { null, EventArgs.Empty }), () => Status(main).StartsWith("共") && listed());
            list.Dispose();
            main.Dispose();
        }
}
}
