/*
 * Seeds one Taobao shop and one Pinduoduo shop with a single trade each, then exercises the
 * program's own authorization and API helpers against the platform stub. The Taobao half turns the
 * shop's authorization code into an access token and reads the trade back through TopClient. The
 * Pinduoduo half parses its token, ships the trade and checks what the stub recorded. The Put
 * calls must run before any code exchange or request.
 */
using System.Linq;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Trans;
using Evmenia.DranoNo.Windows.WinForms;
using Newtonsoft.Json.Linq;
using Top.Api.Request;
using Xunit;

namespace Tests
{
    // The order jobs against the shopping platforms' stand-in (stubs/Platforms): a shop signs in as DlgAddShop
    // exchanges its code, a Taobao trade comes down through the program's TOP client, a Pinduoduo trade ships
    // through PinDuoDuoUtil, and the platform then shows it shipped.
    [Collection("Platforms")]
    public class PlatformOrderTests
    {
        /// <summary>
        /// Shared by every test in the "Platforms" collection, which xUnit passes to the
        /// constructor.
        /// </summary>
        readonly TestPlatforms platforms;

        public PlatformOrderTests(TestPlatforms platforms)
        {
            this.platforms = platforms;
        }

        [Fact]
        public void TaobaoTradeComesDownAndPinduoduoTradeShips()
        {
            // No status is seeded; the assertions expect a fresh trade to report
            // WAIT_SELLER_SEND_GOODS.
            platforms.Put("TB", "淘宝店", JObject.Parse("{\"trades\":[{\"tid\":\"3300000000000001\",\"receiver_name\":\"张三\",\"orders\":[{\"num_iid\":\"600001\",\"title\":\"纯棉T恤\",\"outer_sku_id\":\"T001-RED\",\"num\":1,\"price\":\"39.00\"}]}]}"));
            platforms.Put("PD", "拼多多店", JObject.Parse("{\"trades\":[{\"tid\":\"231213-000000000000001\",\"receiver_name\":\"李四\",\"orders\":[{\"num_iid\":\"800001\",\"title\":\"保温杯\",\"num\":2,\"price\":\"25.00\"}]}]}"));

            TBOauthResult tb = TBOauthResult.ParseJson(DlgTaobaoAuthorizeCS.CheckAuthCode("淘宝店", Evmenia.DranoNo.Windows.Properties.Settings.Default.TopAppkey, Utility.TOP_APPSECRET).Text);
            TopClient top = new TopClient(Evmenia.DranoNo.Windows.Properties.Settings.Default.TopAppkey, Utility.TOP_APPSECRET, tb.access_token);
            Top.Api.Domain.Trade trade = top.Request(new TradeFullinfoGetRequest { Tid = 3300000000000001, Fields = "tid,status,receiver_name,orders" }).Trade;
            Assert.Equal("WAIT_SELLER_SEND_GOODS", trade.Status);
            Assert.Equal("张三", trade.ReceiverName);
            Assert.Equal("T001-RED", trade.Orders.Single().OuterSkuId);

            string error;
            // On success, error stays null.
            PddToken pd = PddToken.Parse(DlgPDAuthorizeCS.CheckAuthCode("拼多多店").Text, out error);
            Assert.Null(error);
            // The test treats a null result as the platform accepting the shipment.
            Assert.Null(PinDuoDuoUtil.LogisticsOnlineSend(pd.access_token, "231213-000000000000001", "YTO", "YT2234567890", 1));
            // Trades are read back keyed by tid, so the stored status and tracking number can be
            // checked.
            JObject shipped = (JObject)platforms.Get("PD", "拼多多店")["trades"]["231213-000000000000001"];
            Assert.Equal("WAIT_BUYER_CONFIRM_GOODS", (string)shipped["status"]);
            Assert.Equal("YT2234567890", (string)shipped["out_sid"]);
        }
    }
}
