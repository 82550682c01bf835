/*
 * Lets the user wipe the account's business data after ticking a confirmation box, typing the
 * login password and answering a second confirm dialog. btnOK_Click hashes the password and starts
 * a BackgroundWorker. DoWork posts a SecurityService ReBuild request and stores the body and HTTP
 * status in a ResponseResult. RunWorkerCompleted checks the status first, then the body, and
 * closes with DialogResult.OK only when both pass.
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
    /// 系统重建：清空本账号的业务数据（产品、单据、库存等）重新开始。需要确认并输入当前用户的登录密码
    /// （SecurityService.ReBuild：密码 MD5）；成功后由 Main 重新启动程序。
    /// </summary>
    public partial class FrmReBuild : Form
    {
        public FrmReBuild()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Keeps btnOK usable only while the confirmation box is ticked, so the rebuild cannot
        /// start without it.
        /// </summary>
        private void chkConfirm_CheckedChanged(object sender, EventArgs e)
        {
            btnOK.Enabled = chkConfirm.Checked;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (txtPassword.Text.Length <= 0)
            {
                Utility.ShowToolTip(txtPassword, "请输入登录密码", true);
                return;
            }
            if (!Utility.ShowConfirmDialog("重建后所有业务数据将被清空且不能恢复，确定要重建吗？"))
            {
                return;
            }
            Utility.ShowWait(this, null);
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += new DoWorkEventHandler(requestWorker_DoWork);
            worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestWorker_RunWorkerCompleted);
            // The hash is computed here rather than in DoWork because WinForms controls must not
            // be read from the worker thread.
            worker.RunWorkerAsync(Utility.EncryptString(txtPassword.Text, "MD5"));
        }

        private void requestWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            MyWebClient client = new MyWebClient();
            client.Encoding = Encoding.UTF8;
            // Only this request sets a Timeout; the other requests in these forms keep the
            // client's default.
            client.Timeout = 300000;
            NameValueCollection pars = new NameValueCollection();
            pars.Add("service", "SecurityService");
            pars.Add("action", "ReBuild");
            pars.Add("param1", (string)e.Argument);
            ResponseResult result = new ResponseResult();
            result.Text = client.Post(Utility.GetHttpServerAddress(), pars);
            result.Status = client.StatusCode;
            e.Result = result;
        }

        private void requestWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The form may have been closed while the request ran; returning here avoids touching
            // a disposed form.
            if (this.IsDisposed)
            {
                return;
            }
            Utility.CancelWait(this);
            ResponseResult result = e.Result as ResponseResult;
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
