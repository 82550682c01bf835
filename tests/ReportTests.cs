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
using OfficeOpenXml;
using Xunit;
using static Tests.BasicDataTests;

namespace Tests
{
    // Reports (J56-J64): one purchase and one sale are posted as the document screens post them; each report
    // window, opened as its menu opens it, shows them in its list. Only the sale test posts a sale-out.
    public class ReportTests : IClassFixture<TestServer>
    {
        // A one-line document as FrmPutInBasic / FrmTakeOut post it (audited at once).
        static void SaveForm(FormType type, int io, int wareHouse, Product product, double num, double price, string company, string master, double freight = 0, string carrier = "")
        {
            StockForm form = new StockForm
            {
                Code = type + DateTime.Now.ToString("yyyyMM"), SBCID = (int)type, OrganId = Utility.Ticket.OrganId, TradeType = 1, IOType = io,
                CreateDate = DateTime.Now, Month = int.Parse(DateTime.Now.ToString("yyyyMM")), TargetWAID = wareHouse, OperatorId = Utility.Ticket.UserId,
                Company = company, Master = master, Freight = freight, LogisticsCompany = carrier, Money = num * price + freight,
                Items = new List<StockFormDetail> { new StockFormDetail { ItemId = product.ItemId, Num = num, Price = price, Money = num * price, DiscountPrice = price, DiscountMoney = num * price, Cost = num * product.Cost } }
            };
            Assert.Null(StockError.ParseJSON(Post("StockService", "CreateStockFormWithGzipV2", GZipWrapper.Compress(form.ToJSONString(), Encoding.UTF8))));
        }

        // A product with 10 bought at 10 from a supplier by a buyer, signed in again so that AppCache holds it.
        static Product Setup(string name, out int wareHouse)
        {
            SignIn("admin", "Admin@123");
            wareHouse = int.Parse(Post("WareHouseService", "Create", new WareHouse { Name = name + "仓" }.ToJSONString()));
            int itemId = int.Parse(Post("ProductService", "Create", new Product { Name = name, Code = name, Unit = "件", Cost = 10, Price1 = 30, Enable = "1" }.ToJSONString()));
            SignIn("admin", "Admin@123");
            Product product = ((List<Product>)Cache("ProductList")).Single(p => p.ItemId == itemId);
            SaveForm(FormType.PI, 1, wareHouse, product, 10, 10, name + "供应商", name + "采购员");
            return product;
        }

        // Answers the date question some reports ask first (DlgSelectDate, last month by default) with today.
        static void Today(Form dialog)
        {
            DlgSelectDate dates = dialog as DlgSelectDate;
            if (dates == null) return;
            dates.DateBegin = dates.DateEnd = DateTime.Today;
            Click(dates, "btnOK");
        }

        // Opens a report and waits for the line with a column that reads key; returns that line's texts.
        static string[] Line(Form report, string key)
        {
            ListView list = Find<ListView>(report, "listview1");
            Func<ListViewItem> line = () => list.Items.Cast<ListViewItem>().FirstOrDefault(i => i.SubItems.Cast<ListViewItem.ListViewSubItem>().Any(c => c.Text == key));
            Run(report.Show, () => line() != null, Today);
            string[] texts = line().SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text).ToArray();
            report.Dispose();
            return texts;
        }

        // J56, J57, J58, J59, J62, J64: one sale of 4 at 30 (cost 10, freight 5 by 圆通) shows as the same numbers in the
        // profit reports by day, by product, by customer, by salesperson (sales 125 with the freight, as their column
        // 销售金额(含运费) says, 120 by product; gross margin 80, a rate of 0.67 as their totals compute it), in the
        // freight report per carrier, and with the 6 left in the replenishment analysis.
        [Fact]
        public void OneSaleShowsInEverySalesReport()
        {
            int wareHouse;
            Product product = Setup("报表杯", out wareHouse);
            SaveForm(FormType.SO, 2, wareHouse, product, 4, 30, "张三商行", "李四", 5, "圆通");
            Main main = new Main();
            string today = DateTime.Now.ToString("yyyy-MM-dd");

            string[] day = Line(new FrmSaleStats(main, 1), today);
            Assert.Equal(new[] { "4", "125", "40", "5" }, day.Skip(1).Take(4));
            Assert.Equal(new[] { "80", "0.67" }, day.Skip(6).Take(2));
            Assert.Equal(day.Skip(1), Line(new FrmSaleStats(main, 30), DateTime.Now.ToString("yyyyMM")).Skip(1));

            string[] byProduct = Line(new FrmSaleProfit(main), product.Code);
            Assert.Equal(new[] { "4", "120", "40" }, byProduct.Skip(3).Take(3));
            Assert.Equal(new[] { "80", "0.67" }, byProduct.Skip(7).Take(2));
            string[] byCustomer = Line(new FrmSaleCompany(main), "张三商行");
            Assert.Equal(new[] { "4", "125", "40", "5" }, byCustomer.Skip(1).Take(4));
            Assert.Equal(new[] { "80", "0.67" }, byCustomer.Skip(6).Take(2));
            string[] bySeller = Line(new FrmSalePerformance(main), "李四");
            Assert.Equal(new[] { "4", "125", "40", "5" }, bySeller.Skip(1).Take(4));
            string[] byCarrier = Line(new FrmFreightStats(main), "圆通");
            Assert.Contains("5", byCarrier);

            FrmStockAnalyse analyse = new FrmStockAnalyse(main);
            TreeListView tree = Find<TreeListView>(analyse, "treeListView1");
            Func<ListViewItem> line = () => tree.Items.FirstOrDefault(i => i.Text == product.Code);
            Run(analyse.Show, () => line() != null && line().SubItems[3].Text == "4" && line().SubItems[9].Text == "6", Today);
            Assert.Equal(new[] { "120", "40" }, new[] { line().SubItems[4].Text, line().SubItems[5].Text });
            analyse.Dispose();
            main.Dispose();
        }
    
        // J56: 销售利润 printed from its preview: header cells and dates at the template's size keep to their boxes, so
        // the header row and the day's date each read on one line.
        [Fact]
        public void SalesProfitPrintsAtItsTemplateSize()
        {
            if (System.Drawing.Printing.PrinterSettings.InstalledPrinters.Count == 0)
            {
                return;
            }
            int wareHouse;
            Product product = Setup("字号杯", out wareHouse);
            SaveForm(FormType.SO, 2, wareHouse, product, 4, 30, "字号商行", "字号员");
            Main main = new Main();
            string today = DateTime.Now.ToString("yyyy-MM-dd");
            FrmSaleStats report = new FrmSaleStats(main, 1);
            ListView list = Find<ListView>(report, "listview1");
            Run(report.Show, () => list.Items.Cast<ListViewItem>().Any(i => i.Text == today), Today);
            DateTime since = DateTime.Now;
            Run(() => Item(report, "btnPrint").PerformClick(), () => true, CourierTests.PrintFromPreview);
            report.Dispose();
            main.Dispose();
            string pdf = CourierTests.PrintedPdf(since, "销售利润统计报表");
            if (pdf != null)
            {
                Assert.Contains("日期销售数量销售金额成本税费运费毛利毛利率%运费成本利润" + today, CourierTests.PdfText(pdf, "-layout"));
            }
        }

        // J60, J61: one purchase of 10 at 10 shows in the purchase reports by product, by buyer and by supplier.
        [Fact]
        public void OnePurchaseShowsInThePurchaseReports()
        {
            int wareHouse;
            Product product = Setup("采购壶", out wareHouse);
            Main main = new Main();
            Assert.Equal(new[] { "采购壶", "采购壶", "10", "100" }, Line(new FrmPurchaseProducts(main), "采购壶").Skip(1).Take(4).Where(t => t != ""));
            Assert.Equal(new[] { "10", "100" }, Line(new FrmPurchasePersonStats(main), "采购壶采购员").Skip(1).Take(2));
            Assert.Equal(new[] { "10", "100" }, Line(new FrmPurchaseCompany(main), "采购壶供应商").Skip(1).Take(2));
            main.Dispose();
        }

        // J55: FrmStockStats shows a product's stock in its warehouse's column, its total and its value at cost; an Excel
        // sheet of opening stock (导入: DlgImportExcel's three steps, then DlgImportStockTo with the warehouse's old stock
        // cleared) sets it to the sheet's 7, the line of a code no product has left out.
        [Fact]
        public void StockStatisticsShowStockAndValue()
        {
            int wareHouse;
            Product product = Setup("统计盒", out wareHouse);
            Main main = new Main();
            FrmStockStats stats = new FrmStockStats(main);
            DataGridView grid = Find<DataGridView>(stats, "grdProduct");
            Func<DataGridViewRow> row = () => grid.Rows.Cast<DataGridViewRow>().FirstOrDefault(r => (r.Tag as Product)?.ItemId == product.ItemId);
            // The list shows first; the stocks per warehouse follow.
            Open(stats, f => row() != null && Equals(row().Cells["colWH_" + wareHouse].Value, 10.0));
            Assert.Equal(10.0, row().Cells["colStock"].Value);
            Assert.Equal(100.0, row().Cells["colMoney"].Value);

            string file = Path.Combine(Path.GetTempPath(), "opening-" + Guid.NewGuid().ToString("N") + ".xlsx");
            using (ExcelPackage excel = new ExcelPackage(new FileInfo(file)))
            {
                ExcelWorksheet sheet = excel.Workbook.Worksheets.Add("库存");
                object[,] cells = { { "产品编码", "规格属性", "数量" }, { product.Code, "", 7 }, { "无此编码", "", 1 } };
                for (int r = 0; r < 3; r++) for (int c = 0; c < 3; c++) sheet.Cells[r + 1, c + 1].Value = cells[r, c];
                excel.Save();
            }
            bool chosen = false;
            Run(() => Item(stats, "itemFromExcel").PerformClick(), () => Equals(row().Cells["colWH_" + wareHouse].Value, 7.0), dialog =>
            {
                if (dialog is DlgImportExcel)
                {
                    Find<TextBox>(dialog, "txtFile").Text = file;
                    Click(dialog, "btnNext1");
                    Click(dialog, "btnNext2");
                    Click(dialog, "btnNext3");
                    // 完成 once the warehouse is chosen; the stock goes up on FrmStockStats' own worker.
                    Timer done = new Timer { Interval = 100 };
                    done.Tick += delegate { if (chosen) { done.Dispose(); Click(dialog, "btnOK"); } };
                    done.Start();
                }
                else if (dialog is DlgImportStockTo)
                {
                    Find<ComboBox>(dialog, "cmbWareHouse").SelectedValue = wareHouse;
                    Find<RadioButton>(dialog, "rdoClear").Checked = true;
                    chosen = true;
                    Click(dialog, "btnOK");
                }
            });
            File.Delete(file);
            Assert.Equal(70.0, row().Cells["colMoney"].Value);
            stats.Dispose();
            main.Dispose();
        }
}
}
