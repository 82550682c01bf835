/*
 * Asks for a note and a choice between appending and replacing, then posts both with the Sbids
 * list to the server in one request. btnOK_Click packs the values on the UI thread, and
 * requestWorker_DoWork sends them on a background thread. The completion handler closes the dialog
 * with OK only when the HTTP status is OK and the body parses to no error.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Net;
using System.Text;
using System.Windows.Forms;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Trans;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 批量修改单据备注（StockService.BatchUpdateNote：单据编号列表、备注、追加"1"或替换"0"）
    /// </summary>
    public partial class DlgBatchNote : Form
    {
        public DlgBatchNote()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 逗号分隔的单据编号
        /// </summary>
        public string Sbids { get; set; }

        public string Memo
        {
            get { return txtMemo.Text; }
        }

        /// <summary>
        /// 追加到原备注之后（否则替换原备注）
        /// </summary>
        public bool Append
        {
            get { return chkAppend.Checked; }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            Utility.ShowWait(this, null);
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += new DoWorkEventHandler(requestWorker_DoWork);
            worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestWorker_RunWorkerCompleted);
            // The array order matches param1 to param3 in requestWorker_DoWork; appending is sent
            // as "1" and replacing as "0".
            worker.RunWorkerAsync(new string[] { Sbids, Memo, Append ? "1" : "0" });
        }

        private void requestWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            string[] args = (string[])e.Argument;
            MyWebClient client = new MyWebClient();
            client.Encoding = Encoding.UTF8;
            NameValueCollection pars = new NameValueCollection();
            pars.Add("service", "StockService");
            pars.Add("action", "BatchUpdateNote");
            pars.Add("param1", args[0]);
            pars.Add("param2", args[1]);
            pars.Add("param3", args[2]);
            ResponseResult result = new ResponseResult();
            result.Text = client.Post(Utility.GetHttpServerAddress(), pars);
            result.Status = client.StatusCode;
            // The raw text and status are returned so that the UI thread can judge them.
            e.Result = result;
        }

        private void requestWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The dialog may have closed while the post ran.
            if (this.IsDisposed)
            {
                return;
            }
            Utility.CancelWait(this);
            ResponseResult result = e.Result as ResponseResult;
            // On either failure the error is shown and the dialog stays open for another try.
            if (!result.Status.Equals(HttpStatusCode.OK))
            {
                Utility.ShowError(Utility.ParseError(result.Status));
                return;
            }
            ResponseError error = Utility.ParseError(result.Text);
            if (error != null)
            {
                Utility.ShowError(error);
                return;
            }
            this.DialogResult = DialogResult.OK;
        }
    }
}
