using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows;
using Evmenia.DranoNo.Windows.WinForms;
using Newtonsoft.Json.Linq;
using Top.Api.Domain;
using Xunit;
using static Tests.BasicDataTests;

namespace Tests
{
    // Order and waybill windows that reach the shops (J67, J75, J76, J78, J128, J130, J134), against the platforms'
    // stand-in (and the backend stand-in where the window also posts to it).
    [Collection("Platforms")]
    public class PlatformJobTests
    {
        readonly TestPlatforms platforms;

        public PlatformJobTests(TestPlatforms platforms)
        {
            this.platforms = platforms;
        }

        // A shipped trade of one line as the platform holds it.
        static object Shipped(string tid, string company, string outSid)
        {
            return new
            {
                trades = new[]
                {
                    new
                    {
                        tid, status = "WAIT_BUYER_CONFIRM_GOODS", buyer_nick = "buyer" + tid, receiver_name = "张三", receiver_mobile = "13800138000", receiver_state = "浙江省",
                        receiver_city = "杭州市", receiver_district = "西湖区", receiver_address = "文三路100号", company_code = company, out_sid = outSid,
                        orders = new[] { new { oid = tid + "1", num_iid = "501", sku_id = "601", title = "T恤", outer_iid = "TX", outer_sku_id = "TX-R", num = 1, price = "10.00", status = "WAIT_BUYER_CONFIRM_GOODS" } }
                    }
                }
            };
        }

        // The carriers the dialogs offer, with their number formats; put back after.
        static void WithCarriers(Action act)
        {
            List<LogisticsCompany> companies = AppCache.LogisticsCompanyList;
            AppCache.LogisticsCompanyList = new List<LogisticsCompany>
            {
                new LogisticsCompany { Code = "YTO", Name = "圆通速递", RegMailNo = "^YT[0-9]{10}$" }, new LogisticsCompany { Code = "ZTO", Name = "中通快递", RegMailNo = "^ZT[0-9]{10}$" }
            };
            try
            {
                act();
            }
            finally
            {
                AppCache.LogisticsCompanyList = companies;
            }
        }

        // J75: DlgChangeCompanyCode changes the carrier and number of a shipped Taobao trade on the platform; a
        // number not in the carrier's format is refused first.
        [Fact]
        public void CarrierAndNumberOfAShippedTradeAreChanged()
        {
            platforms.Put("TB", "tbresend", Shipped("7501", "YTO", "YT7501000001"));
            TaobaoStatus shop = platforms.Shop("TB", "tbresend", 0);
            WithCarriers(() =>
            {
                DlgChangeCompanyCode dialog = new DlgChangeCompanyCode { Trade = new Trade { Tid = 7501, SellerNick = shop.Nick, BuyerNick = "buyer7501", ReceiverName = "张三" }, CompanyCode = "YTO", ExpressCode = "YT7501000001" };
                dialog.Show();
                Find<ComboBox>(dialog, "cmbCompany").SelectedValue = "ZTO";
                Control code = Find<Control>(dialog, "txtExpressCode");
                code.Text = "YT7501000002";
                boxes.Clear();
                Run(() => Click(dialog, "btnOK"), () => boxes.Count == 1);
                Assert.False(Ok(dialog));
                code.Text = "ZT7501000002";
                Run(() => Click(dialog, "btnOK"), () => Ok(dialog));
                Assert.Equal("ZTO", dialog.CompanyCode);
                dialog.Dispose();
            });
            JToken held = platforms.Get("TB", "tbresend")["trades"]["7501"];
            Assert.Equal("ZTO", (string)held["company_code"]);
            Assert.Equal("ZT7501000002", (string)held["out_sid"]);
        }
        // J76: DlgKsAppendWaybillCode adds a second waybill number to a shipped Kuaishou order; a number too short is
        // refused first.
        [Fact]
        public void KuaishouOrderGetsAnExtraWaybill()
        {
            platforms.Put("KS", "ksappend", Shipped("7601", "YTO", "YT7601000001"));
            TaobaoStatus shop = platforms.Shop("KS", "ksappend", 12);
            WithCarriers(() =>
            {
                DlgKsAppendWaybillCode dialog = new DlgKsAppendWaybillCode { Trade = new Trade { Tid = 7601, SellerNick = shop.Nick, ReceiverName = "张三" } };
                dialog.Show();
                Find<ComboBox>(dialog, "cmbCompany").SelectedValue = "ZTO";
                Control code = Find<Control>(dialog, "txtExpressCode");
                code.Text = "ZT7601";
                boxes.Clear();
                Run(() => Click(dialog, "btnOK"), () => boxes.Count == 1);
                Assert.False(Ok(dialog));
                code.Text = "ZT7601000002";
                Run(() => Click(dialog, "btnOK"), () => Ok(dialog));
                dialog.Dispose();
            });
            JToken held = platforms.Get("KS", "ksappend")["trades"]["7601"];
            Assert.Equal("YT7601000001", (string)held["out_sid"]);
            Assert.Equal("ZT7601000002", (string)held["append_logistics"].Single()["expressNo"]);
        }
        // J78: DlgEditSkuProperty changes the SKU of a Taobao order line on the platform; a combination the item has
        // no SKU of changes only the local line, once confirmed.
        [Fact]
        public void SkuOfATaobaoOrderLineIsChanged()
        {
            Func<string, string, object> sku = (id, colour) => new { sku_id = id, properties_name = "1627207:" + id + ":颜色:" + colour + ";20509:28315:尺码:M", quantity = 5, outer_id = "TX-" + id, status = "normal" };
            platforms.Put("TB", "tbsku", new
            {
                trades = new[] { new { tid = "7801", status = "WAIT_SELLER_SEND_GOODS", buyer_nick = "buyer7801", orders = new[] { new { oid = "78011", num_iid = "781", sku_id = "7811", title = "T恤", sku_properties_name = "颜色:红色;尺码:M", outer_sku_id = "TX-7811", num = 1, price = "10.00" } } } },
                items = new[] { new { num_iid = "781", title = "T恤", skus = new[] { sku("7811", "红色"), sku("7812", "蓝色") } } }
            });
            TaobaoStatus shop = platforms.Shop("TB", "tbsku", 0);
            Func<string, Order> change = colour =>
            {
                Order order = new Order { Oid = 78011, NumIid = 781, Title = "T恤", SkuPropertiesName = "颜色:红色;尺码:M", SkuId = "7811", Num = 1 };
                DlgEditSkuProperty dialog = new DlgEditSkuProperty { Order = order, Nick = shop.Nick };
                XPTable.Models.TableModel rows = (XPTable.Models.TableModel)typeof(DlgEditSkuProperty).GetField("tbPropertyRows", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);
                Run(dialog.Show, () => rows.Rows.Count == 2);
                rows.Rows[0].Cells[1].Text = colour;
                Run(() => Click(dialog, "btnOK"), () => Ok(dialog));
                dialog.Dispose();
                return order;
            };
            Order local = change("绿色");
            Assert.Equal("颜色:绿色;尺码:M", local.SkuPropertiesName);
            Assert.Equal("7811", (string)platforms.Get("TB", "tbsku")["trades"]["7801"]["orders"][0]["sku_id"]);
            Order remote = change("蓝色");
            Assert.Equal("颜色:蓝色;尺码:M", remote.SkuPropertiesName);
            JToken held = platforms.Get("TB", "tbsku")["trades"]["7801"]["orders"][0];
            Assert.Equal("7812", (string)held["sku_id"]);
            Assert.Equal("TX-7812", (string)held["outer_sku_id"]);
        }
    }
}
