/*
 * Drives the backend over plain HTTP form posts, the way the desktop screens do, and reads each
 * reply with the program's own entity parsers. Post is the only way out to the server: every
 * helper and test goes through it, and it fails the test on a non-OK status or a parsed
 * ResponseError. Login has to run first in each test, because it fills Utility.Ticket, whose
 * OrganId and UserId the later requests and stock forms carry. All tests share one TestServer
 * fixture, so the stock tests each create a fresh product and warehouse and read stock by item id.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Text;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Trans;
using LORLARA.MMS.Components.Enumerations;
using Newtonsoft.Json;
using Xunit;

namespace Tests
{
    // The program against the backend stand-in: requests built as the screens build them, replies read with the
    // screens' parsers.
    public class ServerTests : IClassFixture<TestServer>
    {
        /// <summary>
        /// The extra arguments become numbered fields in order. For example, Post("X", "Y", "a",
        /// "b") sends service=X, action=Y, param1=a and param2=b, and returns the raw reply text.
        /// </summary>
        static string Post(string service, string action, params string[] args)
        {
            MyWebClient client = new MyWebClient();
            client.Encoding = Encoding.UTF8;
            NameValueCollection values = new NameValueCollection();
            values.Add("service", service);
            values.Add("action", action);
            for (int i = 0; i < args.Length; i++) values.Add("param" + (i + 1), args[i]);
            string text = client.Post(Utility.GetHttpServerAddress(), values);
            Assert.Equal(HttpStatusCode.OK, client.StatusCode);
            ResponseError error = Utility.ParseError(text);
            // The backend's message is the assertion text, so a failing test shows the server's
            // reason.
            Assert.True(error == null, error?.Message);
            return text;
        }

        // FrmLogin's request, its reply read line by line as FrmLogin reads it.
        static List<Module> Login()
        {
            // The password goes out as the MD5 result of Utility.EncryptString, not as plain text.
            string text = Post("SecurityService", "Login", "admin", Utility.EncryptString("Admin@123", "MD5"));
            Assert.StartsWith("{", text.Trim());
            // The reply is newline-separated JSON blocks at fixed positions. Index 5 is skipped,
            // and index 9 is parsed as categories a second time.
            string[] lines = text.Split('\n');
            Utility.Ticket = Users.ParseJSON(lines[0]);
            ProductTemplate.ParseJSONArray(lines[1]);
            Assert.NotNull(((ProductListResult)JsonConvert.DeserializeObject(lines[2], typeof(ProductListResult))).Data);
            ProductCategory.ParseJSONArray(lines[3]);
            WareHouse.ParseJSONArray(lines[4]);
            Assert.Contains(Users.ParseJSONArray(lines[6]), u => u.UserName == "admin");
            List<Module> modules = Module.ParseJSONArray(lines[7]);
            // The first test checks that each of these ids appears among the parsed modules'
            // operations.
            Utility.Ticket.OperationIds = JsonConvert.DeserializeObject(lines[8], typeof(List<int>)) as List<int>;
            ProductCategory.ParseJSONArray(lines[9]);
            SystemSetting.ParseJSONArray(lines[10]);
            TaobaoStatus.ParseJSONArray(lines[11]);
            return modules;
        }

        // FrmProductAdd posts Product.ToJSONString and gets the new id back.
        static int CreateProduct(Product product)
        {
            // The reply body is the new id as bare integer text, so int.Parse throws on anything
            // else.
            product.Enable = "1";
            return int.Parse(Post("ProductService", "Create", product.ToJSONString()));
        }

        static int CreateWareHouse()
        {
            // The "N" format gives 32 hex digits without hyphens, which keeps warehouse names
            // unique on the shared server.
            return int.Parse(Post("WareHouseService", "Create", new WareHouse { Name = "仓库" + Guid.NewGuid().ToString("N") }.ToJSONString()));
        }

        // FrmPutInBasic / FrmTakeOut: a one-line form as gzip'd JSON; the administrator's forms are audited at once.
        static string SaveForm(FormType type, int io, int wareHouse, int itemId, double num, double price)
        {
            // Money is num times price, so 5 at 10 stores 50, the TotalMoney the purchase report
            // test expects.
            StockForm form = new StockForm
            {
                Code = type + DateTime.Now.ToString("yyyyMM"), SBCID = (int)type, OrganId = Utility.Ticket.OrganId, TradeType = 1, IOType = io,
                CreateDate = DateTime.Now, Month = int.Parse(DateTime.Now.ToString("yyyyMM")), TargetWAID = wareHouse, OperatorId = Utility.Ticket.UserId,
                Items = new List<StockFormDetail> { new StockFormDetail { ItemId = itemId, Num = num, Price = price, Money = num * price, DiscountPrice = price, DiscountMoney = num * price } }
            };
            // The form's JSON is gzip-compressed and sent as param1. The reply text is returned
            // for StockError.ParseJSON, which gives null when the form is accepted.
            return Post("StockService", "CreateStockFormWithGzipV2", GZipWrapper.Compress(form.ToJSONString(), Encoding.UTF8));
        }

        // FrmStockQuery's stock rows of a product.
        static double StockOf(int itemId)
        {
            // Sums EndNum over every stock row of the item, across all warehouses.
            return Stock.ParseJSONArray(Post("StockService", "GetStockList", itemId.ToString())).Sum(s => s.EndNum);
        }

        [Fact]
        public void AdministratorSignsInAndACreatedProductListsBackWithItsSku()
        {
            List<Module> modules = Login();
            Assert.Equal("admin", Utility.Ticket.UserName);
            // FrmUserBasic can show every operation the administrator holds.
            Assert.All(Utility.Ticket.OperationIds, id => Assert.Contains(modules.SelectMany(m => m.Operations), o => int.Parse(o.Value) == id));

            int itemId = CreateProduct(new Product
            {
                Name = "纯棉T恤", Code = "T001", Unit = "件", Cost = 12.5, Price1 = 39, SkuMode = 1,
                SkuItems = new List<SkuItem> { new SkuItem { SkuCode = "T001-RED", SkuName = "红色", Cost = 12.5, Price1 = 39 } }
            });

            // TabProductList in SKU mode.
            string text = Post("ProductService", "GetProductListIncludeSku", Utility.Ticket.OrganId, "0", "2");
            // Single throws if the new id is missing from the list or appears twice.
            Product back = ((ProductListResult)JsonConvert.DeserializeObject(text, typeof(ProductListResult))).Data.Single(p => p.ItemId == itemId);
            Assert.Equal("纯棉T恤", back.Name);
            Assert.Equal("T001-RED", back.SkuItems.Single().SkuCode);
        }

        // An audited purchase-in raises the stock by its quantity, and the purchase report by day (FrmPurchaseStats) counts it.
        [Fact]
        public void PurchaseInRaisesStockAndCountsInThePurchaseReport()
        {
            Login();
            int itemId = CreateProduct(new Product { Name = "帆布包", Cost = 10 });
            int wareHouse = CreateWareHouse();

            // IOType 1 is an inward movement, and a null StockError means the form was accepted.
            Assert.Null(StockError.ParseJSON(SaveForm(FormType.PI, 1, wareHouse, itemId, 5, 10)));

            // The product is new, so its whole stock is the 5 just received.
            Assert.Equal(5, StockOf(itemId));
            string today = DateTime.Now.ToString("yyyy-MM-dd");
            // Single requires exactly one day row for a range of today only.
            SaleStats day = SaleStats.ParseJSONArray(Post("StockService", "PurchaseStatsReport", today, today, itemId.ToString(), "0", "1")).Single();
            Assert.Equal(today, day.DateRate);
            Assert.Equal(5m, day.TotalNum);
            Assert.Equal(50m, day.TotalMoney);
        }

        // With negative stock denied (FrmSetting), a sale-out that would leave less than 0 is refused with the StockError
        // the forms read, and the stock stays.
        [Fact]
        public void OutBelowZeroIsRefusedWhenNegativeStockIsDenied()
        {
            Login();
            // The setting is turned on here and is not turned off again in this test.
            Post("SecurityService", "SetSettingValue", "DeniedNegativeStock", "1");
            int itemId = CreateProduct(new Product { Name = "保温杯", Cost = 20 });
            int wareHouse = CreateWareHouse();
            SaveForm(FormType.PI, 1, wareHouse, itemId, 3, 20);

            // IOType 2 goes out: 5 are asked for against the 3 held.
            StockError refused = StockError.ParseJSON(SaveForm(FormType.SO, 2, wareHouse, itemId, 5, 30));

            Assert.NotNull(refused);
            Assert.Equal(3, refused.CurrSock);
            Assert.Equal(5, refused.Request);
            Assert.Equal(3, StockOf(itemId));
        }
    }
}
