using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows;
using Evmenia.DranoNo.Windows.WinForms;
using Jayrock.Json;
using Top.Api.Domain;
using Xunit;
using static Tests.BasicDataTests;

namespace Tests
{
    // The order window's dialogs (J71, J80, J82, J85) driven headless against the backend stand-in.
    public class OrderWindowTests : IClassFixture<TestServer>
    {
        // The carriers and provinces the dialogs offer, as the program downloads them; put back after.
        static void WithCarriers(Action act)
        {
            List<LogisticsCompany> companies = AppCache.LogisticsCompanyList;
            List<Area> areas = AppCache.AreaMap;
            AppCache.LogisticsCompanyList = new List<LogisticsCompany> { new LogisticsCompany { Code = "YTO", Name = "圆通速递" }, new LogisticsCompany { Code = "ZTO", Name = "中通快递" } };
            AppCache.AreaMap = new List<Area> { new Area { Id = 330000, Name = "浙江省", ParentId = 1, Type = 2 }, new Area { Id = 320000, Name = "江苏省", ParentId = 1, Type = 2 } };
            try
            {
                act();
            }
            finally
            {
                AppCache.LogisticsCompanyList = companies;
                AppCache.AreaMap = areas;
            }
        }

        // J85 (J80's freight): FrmDeliveryTemplate lists a template added in DlgDeliveryTemplate (新增), which then
        // prices a stock-out's freight; an edit changes the price, 删除 removes it.
        [Fact]
        public void FreightTemplateIsAddedPricedEditedAndDeleted()
        {
            SignIn("admin", "Admin@123");
            WithCarriers(() =>
            {
                Main main = new Main();
                FrmDeliveryTemplate list = Open(new FrmDeliveryTemplate(main), f => Status(main).StartsWith("共"));
                ListView view = Find<ListView>(list, "listview1");
                Func<ListViewItem> row = () => view.Items.Cast<ListViewItem>().SingleOrDefault(i => i.Text == "江浙圆通");
                Run(() => Item(list, "btnAdd").PerformClick(), () => row() != null, dialog =>
                {
                    Find<Control>(dialog, "txtName").Text = "江浙圆通";
                    Find<CheckedListBox>(dialog, "chkCompanies").SetItemChecked(0, true);
                    Find<CheckedListBox>(dialog, "chkDestAreas").SetItemChecked(0, true);
                    Find<RadioButton>(dialog, "rdoByWeigh").Checked = true;
                    Find<Control>(dialog, "txtStartStandards").Text = "1";
                    Find<Control>(dialog, "txtStartFees").Text = "10";
                    Find<Control>(dialog, "txtAddStandards").Text = "1";
                    Find<Control>(dialog, "txtAddFees").Text = "5";
                    Click(dialog, "btnOK");
                });
                Assert.Equal(new[] { "圆通速递", "浙江省,", "1kg内10元", "每增加1kg增加5元" }, row().SubItems.Cast<ListViewItem.ListViewSubItem>().Skip(1).Take(4).Select(c => c.Text));
                // 2.3 kg to Zhejiang: 10 + 2 steps of 5; no template for Jiangsu or for ZTO.
                Assert.Equal(20, DlgTakeOutTo.GetFreightCost(1, 2.3, "YTO", "浙江省"));
                Assert.Equal(0, DlgTakeOutTo.GetFreightCost(1, 2.3, "YTO", "江苏省"));
                Assert.Equal(0, DlgTakeOutTo.GetFreightCost(1, 2.3, "ZTO", "浙江省"));

                row().Selected = true;
                Run(() => Item(list, "btnEdit").PerformClick(), () => row().SubItems[4].Text == "每增加1kg增加6元", dialog =>
                {
                    Find<Control>(dialog, "txtAddFees").Text = "6";
                    Click(dialog, "btnOK");
                });
                Assert.Equal(6, DeliveryTemplate.ParseJSONArray(Post("DeliveryTemplateService", "GetList")).Single(t => t.Name == "江浙圆通").AddFees);

                row().Selected = true;
                Run(() => Item(list, "btnDelete").PerformClick(), () => row() == null);
                Assert.DoesNotContain(DeliveryTemplate.ParseJSONArray(Post("DeliveryTemplateService", "GetList")), t => t.Name == "江浙圆通");
                list.Dispose();
                main.Dispose();
            });
        }
    }
}
