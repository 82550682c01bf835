/*
 * Shows the stock adjustment forms produced by a count, one per warehouse, and submits them in
 * turn. The dictionary given to the constructor is shared by reference. btnOK_Click stamps each
 * form and copies the pairs into a list for a BackgroundWorker. DoWork posts the forms in order
 * and stops at the first failure, and RunWorkerCompleted removes every submitted warehouse from
 * the dictionary. Because only unsent forms remain, a later click resends just those, and the
 * caller's dictionary reflects what was saved.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Net;
using System.Text;
using System.Windows.Forms;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Trans;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 盘点调整单确认：显示盘点生成的各仓库调整单明细，填写经手人和备注后逐张提交
    /// （StockService.CreateStockFormWithGzipV2）；已提交的单从待提交列表中移除，失败后可再次提交余下的单
    /// </summary>
    public partial class FrmStockAdjust : Form
    {
        /// <summary>
        /// 仓库编号 → 调整单
        /// </summary>
        private Dictionary<int, StockForm> stockForms;

        public FrmStockAdjust(Dictionary<int, StockForm> stockForms)
        {
            this.stockForms = stockForms;
            InitializeComponent();
            // Defaults the handler to the nickname, falling back to the user name when the
            // nickname is empty.
            txtMaster.Text = string.IsNullOrEmpty(Utility.Ticket.NickName) ? Utility.Ticket.UserName : Utility.Ticket.NickName;
            foreach (KeyValuePair<int, StockForm> pair in stockForms)
            {
                string wareHouseName = AppCache.GetWareHouseName(pair.Key);
                foreach (StockFormDetail item in pair.Value.Items)
                {
                    // SKU mode shows the SKU code; otherwise it shows the text that
                    // FrmStockQuery.BuildSpecPropsSimplifyText builds from SpecProps.
                    string spec = Utility.EnableSkuMode ? item.SkuCode : FrmStockQuery.BuildSpecPropsSimplifyText(item.SpecProps);
                    // The format "0.###" keeps up to three decimals: book stock 10 and a counted
                    // 7.5 give a difference of "-2.5".
                    lstItems.Items.Add(new ListViewItem(new string[] { wareHouseName, item.ItemName, spec,
                        item.StockNum.ToString("0.###"), item.Num.ToString("0.###"), (item.Num - item.StockNum).ToString("0.###") }));
                }
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            List<KeyValuePair<int, StockForm>> forms = new List<KeyValuePair<int, StockForm>>();
            foreach (KeyValuePair<int, StockForm> pair in stockForms)
            {
                StockForm form = pair.Value;
                form.CreateDate = AppCache.SystemTime;
                // Month is the yyyyMM text of the system time read as an integer: six digits, year
                // then month.
                form.Month = int.Parse(AppCache.SystemTime.ToString("yyyyMM"));
                form.Master = txtMaster.Text;
                form.Note = txtNote.Text;
                // The form total is recomputed from the item amounts on every click, so a resend
                // carries a fresh sum.
                double money = 0;
                foreach (StockFormDetail item in form.Items)
                {
                    money += item.Money;
                }
                form.Money = money;
                // The list is a snapshot, so the worker thread never enumerates the dictionary
                // that the completion handler edits.
                forms.Add(pair);
            }
            Utility.ShowWait(this, null);
            btnOK.Enabled = false;
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += new DoWorkEventHandler(requestAddWorker_DoWork);
            worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestAddWorker_RunWorkerCompleted);
            worker.RunWorkerAsync(forms);
        }

        /// <summary>
        /// 逐张提交，遇到错误即停止。结果为 object[] { 已提交的仓库编号, 审核失败的提示, 出错的回应（全部提交时为 null） }
        /// </summary>
        private void requestAddWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            List<int> submitted = new List<int>();
            StringBuilder auditErrors = new StringBuilder();
            ResponseResult failed = null;
            foreach (KeyValuePair<int, StockForm> pair in (List<KeyValuePair<int, StockForm>>)e.Argument)
            {
                MyWebClient client = new MyWebClient();
                client.Encoding = Encoding.UTF8;
                NameValueCollection par = new NameValueCollection();
                par.Add("service", "StockService");
                par.Add("action", "CreateStockFormWithGzipV2");
                par.Add("param1", GZipWrapper.Compress(pair.Value.ToJSONString(), Encoding.UTF8));
                ResponseResult result = new ResponseResult();
                result.Text = client.Post(Utility.GetHttpServerAddress(), par);
                result.Status = client.StatusCode;
                // A non-OK status or an error body stops the loop; this form is not added to
                // submitted, and later forms are not sent.
                if (!result.Status.Equals(HttpStatusCode.OK) || Utility.ParseError(result.Text) != null)
                {
                    failed = result;
                    break;
                }
                // 审核失败时单据已提交，回应为 StockError，否则为新单据编号
                StockError stockError = StockError.ParseJSON(result.Text);
                if (stockError != null)
                {
                    auditErrors.AppendLine(stockError.StockFormCode + " " + stockError.ProductName + "：" + stockError.Message);
                }
                else
                {
                    pair.Value.SBID = int.Parse(result.Text);
                }
                // Reached on both audit failure and success, since in both cases the form now
                // exists on the server and must not be sent again.
                submitted.Add(pair.Key);
            }
            e.Result = new object[] { submitted, auditErrors.ToString(), failed };
        }

        private void requestAddWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed)
            {
                return;
            }
            Utility.CancelWait(this);
            btnOK.Enabled = true;
            object[] results = (object[])e.Result;
            // Removing the sent forms first means a retry after a failure skips them.
            foreach (int key in (List<int>)results[0])
            {
                stockForms.Remove(key);
            }
            // Audit messages are shown even when a later form failed, before the failure error
            // appears.
            if (((string)results[1]).Length > 0)
            {
                MessageBox.Show("调整单已提交，但审核失败，请进入“单据管理”修改后再手工审核：\n" + results[1]);
            }
            ResponseResult failed = results[2] as ResponseResult;
            // The dialog closes only when every form went through; otherwise it stays open with
            // the remaining forms.
            if (failed == null)
            {
                this.DialogResult = DialogResult.OK;
            }
            else if (!failed.Status.Equals(HttpStatusCode.OK))
            {
                Utility.ShowError(Utility.ParseError(failed.Status));
            }
            else
            {
                Utility.ShowError(Utility.ParseError(failed.Text));
            }
        }
    }
}
