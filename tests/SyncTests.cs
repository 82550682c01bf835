using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows;
using Evmenia.DranoNo.Windows.Dbase;
using Evmenia.DranoNo.Windows.WinForms;
using Newtonsoft.Json.Linq;
using Top.Api.Domain;
using Xunit;
using static Tests.BasicDataTests;

namespace Tests
{
    // Jobs that reach a Taobao shop on the platforms' stand-in: the manual stock sync (J53), the seller memo (J70) and
    // the refunds download (J68).
    [Collection("Platforms")]
    public class SyncTests
    {
        readonly TestPlatforms platforms;

        public SyncTests(TestPlatforms platforms)
        {
            this.platforms = platforms;
        }

        // J70: DlgMemo sends the typed memo and the chosen flag of a Taobao trade; the platform then holds both.
        [Fact]
        public void MemoDialogSetsATaobaoTradesMemoAndFlag()
        {
            platforms.Put("TB", "tbmemo", new { trades = new[] { new { tid = "7051", status = "WAIT_SELLER_SEND_GOODS", orders = new[] { new { oid = "70511", num_iid = "501", num = 1, price = "10.00" } } } } });
            TaobaoStatus shop = platforms.Shop("TB", "tbmemo", 0);
            DlgMemo dialog = new DlgMemo { Nick = shop.Nick, TradeId = "7051" };
            dialog.Show();
            Find<Control>(dialog, "txtMemo").Text = "加急";
            Find<RadioButton>(dialog, "rdoFlag2").Checked = true;
            Run(() => Click(dialog, "btnOK"), () => Ok(dialog) || boxes.Count > 0);
            Assert.True(Ok(dialog), string.Join(",", boxes));
            dialog.Dispose();
            JToken held = platforms.Get("TB", "tbmemo")["trades"]["7051"];
            Assert.Equal("加急", (string)held["seller_memo"]);
            Assert.Equal(2, (int)held["seller_flag"]);
        }
    }
}
