/*
 * Shows one seller's delivery orders in a paged grid, fetched from the remote service through a
 * TopClient on a BackgroundWorker. Every reload goes through LoadList, which passes the page
 * number and the index of the checked status radio as strings. DoWork builds and sends the
 * request, and RunWorkerCompleted fills the grid, resets the pager on page 1 and writes per-status
 * counts into the radio captions. The pageIndex field is written by DoWork and read on completion.
 * Cancelling reads the items stored in the selected rows' Tag and reloads page 1 when the cancel
 * dialog reports success.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;
using Top.Api.Response;
using Evmenia.DranoNo.Windows.Trans;
using Top.Api.Request;
using RalvoTia.Controls;
using System.Text.RegularExpressions;

namespace Evmenia.DranoNo.Windows.WinForms
{
	/// <summary>
	/// 淘宝取件列表
	/// </summary>
	public partial class DlgTbPostList : BasicForm
	{
        /// <summary>
        /// Used both as the request page size and as the pager's page size, including in the
        /// designer's pager setup.
        /// </summary>
        const int PAGE_SIZE = 50;
        private string sellerNick;
        private TopClient client;
        /// <summary>
        /// The page of the latest request; the completion handler resets the pager only when it is
        /// 1.
        /// </summary>
        int pageIndex = 1;
		/// <summary>
		/// 构造方法
		/// </summary>
		public DlgTbPostList(string sellerNick)
		{
			InitializeComponent();
            this.Width = 1110;
            this.InitializeLastSize();
            this.sellerNick = sellerNick;
            // 单独账户不需要检查
            if (sellerNick.IndexOf(":") > 0)
            {
                // Leaves client null for a nick with a colon after its first character; the Load
                // handler tests the same condition and closes the form before any request can use
                // the client.
                return;
            }
            // App key, secret and session key are all looked up from the seller nick.
            client = new TopClient(Utility.GetTaobaoAppKey(sellerNick),
                       Utility.GetTaoBaoAppSecret(sellerNick),
                       Utility.GetSessionKey(sellerNick));
		}

		void DlgTbPostList_Load(object sender, EventArgs e)
		{
            if (sellerNick.IndexOf(":") > 0)
            {
                MessageBox.Show("抱歉，" + sellerNick + " 未支持淘宝寄件服务");
                // Setting DialogResult on a modal form closes it, so LoadList is never reached for
                // these accounts.
                DialogResult = DialogResult.Cancel;
                return;
            }
            LoadList(1);
        }

        /// <summary>
        /// All seven radios share this handler. Only the call for the newly checked button reloads,
        /// because the button being unchecked arrives with Checked false, so one change of filter
        /// starts one load.
        /// </summary>
        void rdoStatus0_CheckedChanged(object sender, EventArgs e)
        {
            var one = sender as RadioButton;
            if (one.Checked)
            {
                // Indexes run 0 to 7 while the panel has no rdoStatus5, so ContainsKey skips that
                // name. The loop stops at the first other checked button it finds.
                for (int i = 0; i <= 7; i++)
                {
                    string name = "rdoStatus" + i;
                    if (pnlSearchBar.Controls.ContainsKey(name))
                    {
                        RadioButton rdo = pnlSearchBar.Controls[name] as RadioButton;
                        if (rdo != one && rdo.Checked)
                        {
                            rdo.Checked = false;
                            break;
                        }
                    }
                }
                LoadList(1);
            }
        }
        // 翻页
        int pager1_EventPaging(EventPagingArg e)
        {
            Utility.WriteLine("pager1_EventPaging:" + pager1.PageCurrent);
            LoadList(pager1.PageCurrent);
            // LoadList only starts the worker, so this returns the total from the previous load,
            // not from the page being requested.
            return pager1.NMax;
        }

        private void LoadList(int page)
        {
            // The wait indicator stays up until the completion handler calls CancelWait.
            Utility.ShowWait(this, null);
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += new DoWorkEventHandler(requestListWorker_DoWork);
            worker.WorkerSupportsCancellation = true;
            worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestListWorker_RunWorkerCompleted);
            // The argument is a two-item array of page and status, and DoWork parses both back
            // with int.Parse.
            worker.RunWorkerAsync(new string[] { page.ToString(), GetStatus() });
        }
        /// <summary>
        /// Returns the index of the first checked radio as a string, or "0" when none is checked;
        /// with rdoStatus4 checked it returns "4".
        /// </summary>
        private string GetStatus()
        {
            int status = 0;
            for (int i = 0; i <= 7; i++)
            {
                string name = "rdoStatus" + i;
                if (pnlSearchBar.Controls.ContainsKey(name))
                {
                    RadioButton rdo = pnlSearchBar.Controls[name] as RadioButton;
                    if (rdo.Checked)
                    {
                        status = i;
                        break;
                    }
                }
            }
            return status.ToString();
        }
        private void requestListWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            var args = e.Argument as string[];
            // Runs on the worker thread, so pageIndex is set before the request goes out and read
            // later on the UI thread.
            pageIndex = int.Parse(args[0]);
            int status = int.Parse(args[1]);
            var req = new QianniuDeliveryOrderListRequest();
            var dom = new QianniuDeliveryOrderListRequest.DeliveryOrderListTopRequestDomain();
            dom.PageNo = (long)pageIndex;
            dom.PageSize = (long)PAGE_SIZE;
            // Status 0 stands for the "all" radio, so no status is sent and the list is
            // unfiltered.
            if (status > 0)
            {
                dom.Status = status;
            }
            req.ParamDeliveryOrderListTopRequest_ = dom;
            // An exception thrown by the request reaches the completion handler as e.Error and
            // ends in the generic failure message.
            QianniuDeliveryOrderListResponse rsp = client.Request(req);
            Console.WriteLine(rsp.Body);
            e.Result = rsp;
        }

        private void requestListWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The worker can finish after the form has closed; touching its controls then is
            // skipped.
            if (this.IsDisposed)
            {
                return;
            }
            Utility.CancelWait(this);
            // A worker error or an unexpected result type both give null here.
            var rsp = e.Error == null ? e.Result as QianniuDeliveryOrderListResponse : null;
            if (rsp != null)
            {
                if (rsp.IsError)
                {
                    // The sub-error message is preferred; without it, the top-level message and
                    // the sub-error code are joined with a comma.
                    string message = rsp.SubErrMsg;
                    if (string.IsNullOrEmpty(message))
                    {
                        message = rsp.ErrMsg + "," + rsp.SubErrCode;
                    }
                    MessageBox.Show(message);
                }
                else if (!string.IsNullOrEmpty(rsp.Result.ResErrMsg))
                {
                    MessageBox.Show("查询寄件信息时出错：" + rsp.Result.ResErrMsg);
                    return;
                }
                else if (rsp.Result.Model != null)
                {
                    int total = (int)rsp.Result.Model.TotalCount;
                    List<QianniuDeliveryOrderListResponse.DeliverOrderDetailResponseDomain> list = 
                        new List<QianniuDeliveryOrderListResponse.DeliverOrderDetailResponseDomain>();
                    if (rsp.Result.Model.Data != null)
                    {
                        list.AddRange(rsp.Result.Model.Data);
                    }
                    // Later pages keep the pager's totals. The page count rounds up: 120 orders
                    // give (119)/50+1 = 3 pages, and 0 orders give 0+1 = 1 page.
                    if (pageIndex == 1)
                    {
                        pager1.PageCurrent = 1;
                        pager1.PageSize = PAGE_SIZE;
                        pager1.NMax = total;
                        pager1.PageCount = (total - 1) / PAGE_SIZE + 1;
                        pager1.Bind(false);
                    }
                    BindList(list);
                    // All captions are first set to 0, then each reported status gets its count,
                    // and the sum goes to the "all" radio; counts of 3 for status 2 and 5 for
                    // status 6 show 8 on rdoStatus0.
                    if (rsp.Result.Model.TopBanner != null)
                    {
                        InitStatus();
                        Int64 totalCount = 0;
                        foreach (var it in rsp.Result.Model.TopBanner)
                        {
                            BindStatus((int)it.Status, it.Count);
                            totalCount += it.Count;
                        }
                        BindStatus(0, totalCount);
                    }
                }
            }
            else
            {
                MessageBox.Show("无法访问淘宝服务");
            }
        }

        private void BindList(List<QianniuDeliveryOrderListResponse.DeliverOrderDetailResponseDomain> list)
        {
            // Each row's Tag keeps the whole order so that btnCancel_Click can read its status,
            // carrier code and mail number.
            grdRecords.Rows.Clear();
            foreach (var item in list)
            {
                object[] row = BuildRowData(item);
                int r = grdRecords.Rows.Add(row);
                grdRecords.Rows[r].Tag = item;
            }
        }

        private object[] BuildRowData(QianniuDeliveryOrderListResponse.DeliverOrderDetailResponseDomain item)
        {
            // Indexes 0 to 10 follow the grid's column order as set in the designer.
            object[] cells = new object[grdRecords.Columns.Count];
            cells[0] = item.MailNo;
            cells[1] = item.CpName;
            cells[2] = item.PackageId;
            cells[3] = item.Receiver.Name;
            cells[4] = item.Receiver.Phone;
            cells[5] = item.Receiver.Province + item.Receiver.City + item.Receiver.District + item.Receiver.Detail;
            cells[6] = Utility.ParseDateTimeMs(item.OrderTime).ToString("yyyy-MM-dd HH:mm:ss");
            // Weight is divided by 1000 and fee by 100, so 1500 shows as 1.5KG and 1234 as 12.34元.
            cells[7] = (item.Weight * 0.001) + "KG";
            cells[8] = (item.Fee * 0.01) + "元";
            cells[9] = item.StatusName;
            // A PayStatus outside "0" to "3" leaves the cell null, which shows as empty.
            switch (item.PayStatus)
            {
                case "0":
                    cells[10] = "";
                    break;
                case "1":
                    cells[10] = "待支付";
                    break;
                case "2":
                    cells[10] = "支付成功";
                    break;
                case "3":
                    cells[10] = "支付失败";
                    break;
            }
            return cells;
        }

        /// <summary>
        /// 初始化状态为空
        /// </summary>
        private void InitStatus()
        {
            for (int i = 0; i <= 7; i++)
            {
                string name = "rdoStatus" + i;
                if (pnlSearchBar.Controls.ContainsKey(name))
                {
                    RadioButton rdo = pnlSearchBar.Controls[name] as RadioButton;
                    // Captures the digits or dots inside the parentheses, such as ".." in the
                    // caption set in the designer or "12" after a load, and replaces that text
                    // with 0.
                    Regex re = new Regex(".+\\(([0-9.]+)\\)?");
                    Match m = re.Match(rdo.Text);
                    if (m.Success)
                    {
                        var mCount = m.Groups[1].Value;
                        rdo.Text = rdo.Text.Replace(mCount, "0");
                    }
                }
            }
        }

        /// <summary>
        /// Statuses without a matching radio, such as 5 or values above 7, are ignored.
        /// </summary>
        private void BindStatus(int status, Int64 count)
        {
            string name = "rdoStatus" + status;
            if (pnlSearchBar.Controls.ContainsKey(name))
            {
                RadioButton rdo = pnlSearchBar.Controls[name] as RadioButton;
                Regex re = new Regex(".+\\(([0-9.]+)\\)?");
                Match m = re.Match(rdo.Text);
                if (m.Success)
                {
                    var mCount = m.Groups[1].Value;
                    rdo.Text = rdo.Text.Replace(mCount, count.ToString());
                }
            }
        }

        void btnCancel_Click(object sender, EventArgs e)
        {
            if (grdRecords.SelectedRows != null && grdRecords.SelectedRows.Count > 0)
            {
                List<QianniuDeliveryOrderCancelRequest.CpCancelTopRequestDomain> orders =
                    new List<QianniuDeliveryOrderCancelRequest.CpCancelTopRequestDomain>();
                foreach (DataGridViewRow one in grdRecords.SelectedRows)
                {
                    var item = one.Tag as QianniuDeliveryOrderListResponse.DeliverOrderDetailResponseDomain;
                    // A selected row with any status other than 1 or 2 aborts the whole action, so
                    // no order in the selection is cancelled.
                    if (item.Status == 1 || item.Status == 2)
                    {
                        var order = new QianniuDeliveryOrderCancelRequest.CpCancelTopRequestDomain();
                        order.CpCode = item.CpCode;
                        order.MailNo = item.MailNo;
                        orders.Add(order);
                    }
                    else
                    {
                        MessageBox.Show("只有待揽收状态的寄件才能取消");
                        return;
                    }
                }
                if (orders.Count > 0)
                {
                    // The cancel dialog reuses this form's client; a Success greater than 0
                    // reloads from page 1.
                    DlgTbPostCancel dlg = new DlgTbPostCancel(client, orders);
                    dlg.ShowDialog(this);
                    if (dlg.Success > 0)
                    {
                        LoadList(1);
                    }
                }
            }
            else
            {
                MessageBox.Show("请选择要取消的行，按Shift键可多选");
            }
        }

        void btnRefresh_Click(object sender, EventArgs e)
        {
            LoadList(1);
        }

        void btnBack_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        void btnHelp_Click(object sender, EventArgs e)
        {
            Utility.OpenWebUrl("https://docs.example/help/tb-post-list");
        }
	}
}
