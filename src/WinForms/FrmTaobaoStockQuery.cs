/*
 * Lists the items currently on sale in a chosen shop, with each item's shop stock and the local
 * stock of the product whose code equals the item's outer id. The constructor fills the shop list
 * from the cached status list. A search click hands the shop nick and keyword to a
 * BackgroundWorker. DoWork fetches every page and stores either a List<Item> or an error string in
 * e.Result. RunWorkerCompleted then tells the two apart by type and fills the grid.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Trans;
using Top.Api.Domain;
using Top.Api.Request;
using Top.Api.Response;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 淘宝店面库存查询：列出所选店铺出售中的宝贝（taobao.items.onsale.get）及其店面库存，
    /// 并按商家编码对照本地产品的库存
    /// </summary>
    public partial class FrmTaobaoStockQuery : Form
    {
        public FrmTaobaoStockQuery()
        {
            InitializeComponent();
            foreach (TaobaoStatus status in AppCache.EnableTaobaoStatusList)
            {
                // 淘宝、天猫店铺没有平台前缀
                if (status.Platform <= 1)
                {
                    cmbShop.Items.Add(status.Nick);
                }
            }
            // Selecting the first shop keeps SelectedItem non-null; with no shops the search click
            // only shows a message.
            if (cmbShop.Items.Count > 0)
            {
                cmbShop.SelectedIndex = 0;
            }
        }

        private void btnSearch_Click(object sender, EventArgs e)
        {
            if (cmbShop.SelectedItem == null)
            {
                MessageBox.Show("没有可查询的淘宝店铺");
                return;
            }
            string nick = cmbShop.SelectedItem.ToString();
            // The wait indicator and disabled button stop a second worker from starting; the
            // completion handler undoes both.
            Utility.ShowWait(this, null);
            btnSearch.Enabled = false;
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += new DoWorkEventHandler(requestWorker_DoWork);
            worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestWorker_RunWorkerCompleted);
            // Index 0 is the nick, which selects the credentials; index 1 is the trimmed keyword.
            worker.RunWorkerAsync(new string[] { nick, txtKeyword.Text.Trim() });
        }

        /// <summary>
        /// 逐页读取出售中的宝贝；出错时结果为错误信息
        /// </summary>
        private void requestWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            string[] args = (string[])e.Argument;
            TopClient client = new TopClient(Utility.GetTaobaoAppKey(args[0]), Utility.GetTaoBaoAppSecret(args[0]), Utility.GetSessionKey(args[0]));
            ItemsOnsaleGetRequest req = new ItemsOnsaleGetRequest();
            req.Fields = "num_iid,title,outer_id,price,num";
            // An empty keyword is sent as null rather than as an empty string.
            req.Q = args[1].Length > 0 ? args[1] : null;
            req.PageSize = 100;
            List<Item> items = new List<Item>();
            long pageNo = 1;
            long total = 0;
            // Example: a total of 250 with 100 per page fetches pages 1, 2 and 3 (100+100+50),
            // then stops at 250. An empty page ends the loop early, even if the reported total is
            // larger.
            do
            {
                req.PageNo = pageNo++;
                ItemsOnsaleGetResponse rsp = client.Request<ItemsOnsaleGetResponse>(req);
                if (rsp == null || rsp.IsError)
                {
                    // Items from earlier pages are discarded, and only the message is returned.
                    e.Result = rsp == null ? "淘宝服务正忙，请稍后再试" : rsp.SubErrMsg + "(" + rsp.ErrMsg + ")";
                    return;
                }
                if (rsp.Items == null || rsp.Items.Count <= 0)
                {
                    break;
                }
                items.AddRange(rsp.Items);
                total = rsp.TotalResults;
            } while (items.Count < total);
            e.Result = items;
        }

        private void requestWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The form may have been closed while the worker ran, so its controls are no longer
            // touched.
            if (this.IsDisposed)
            {
                return;
            }
            Utility.CancelWait(this);
            btnSearch.Enabled = true;
            if (e.Result is string)
            {
                MessageBox.Show("查询失败：" + e.Result);
                return;
            }
            lstItems.Items.Clear();
            foreach (Item item in (List<Item>)e.Result)
            {
                // An item with no outer id gets no lookup, and an unmatched item shows "-";
                // "0.###" prints 3 as "3" and 12.5 as "12.5".
                Product product = string.IsNullOrEmpty(item.OuterId) ? null : AppCache.GetProductByCode(item.OuterId);
                lstItems.Items.Add(new ListViewItem(new string[] { item.NumIid.ToString(), item.Title, item.OuterId, item.Price, item.Num.ToString(),
                    product == null ? "-" : product.CurrStock.ToString("0.###") }));
            }
            labCount.Text = string.Format("共 {0} 个宝贝", lstItems.Items.Count);
        }
    }
}
