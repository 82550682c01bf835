/*
 * Edits the daily-sales threshold for marking products unsalable. OK shows a wait indicator and
 * posts the value on a BackgroundWorker as a SecurityService SetSettingValue request. On
 * completion it checks the HTTP status, then the error payload. If both pass, it swaps the cached
 * system setting for the one parsed from the reply and closes with OK.
 */
using System;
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
    /// 滞销标准：日均销量低于 UnsalableOnDay 为滞销，保存为系统设置 UnsalableOnDay（SecurityService.SetSettingValue）
    /// </summary>
    public partial class DlgUnsalableSetting : Form
    {
        public DlgUnsalableSetting()
        {
            InitializeComponent();
        }

        /// <summary>
        /// numDay accepts 0 to 100000 with two decimal places, and NumericUpDown throws if the
        /// setter gets a value outside that range.
        /// </summary>
        public decimal UnsalableOnDay
        {
            get { return numDay.Value; }
            set { numDay.Value = value; }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            Utility.ShowWait(this, null);
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += new DoWorkEventHandler(requestWorker_DoWork);
            worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestWorker_RunWorkerCompleted);
            // The value is passed as a string, so the worker thread never reads the control.
            worker.RunWorkerAsync(numDay.Value.ToString());
        }

        private void requestWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // This runs off the UI thread, and its only output is e.Result, which holds the reply
            // text and status code for the completion handler.
            MyWebClient client = new MyWebClient();
            client.Encoding = Encoding.UTF8;
            NameValueCollection nvs = new NameValueCollection();
            nvs.Add("service", "SecurityService");
            nvs.Add("action", "SetSettingValue");
            nvs.Add("param1", "UnsalableOnDay");
            nvs.Add("param2", (string)e.Argument);
            ResponseResult result = new ResponseResult();
            result.Text = client.Post(Utility.GetHttpServerAddress(), nvs);
            result.Status = client.StatusCode;
            e.Result = result;
        }

        private void requestWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // If the form was closed before the reply arrived, every UI update, including
            // CancelWait, is skipped.
            if (this.IsDisposed)
            {
                return;
            }
            Utility.CancelWait(this);
            ResponseResult result = e.Result as ResponseResult;
            // A non-OK HTTP status is reported first, and the body is not parsed.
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
            SystemSetting setting = SystemSetting.ParseJSON(result.Text);
            // The old entry for the key is removed before the new one is added, so the cache keeps
            // only one setting per key.
            AppCache.RemoveSystemSetting(setting.SettingKey);
            AppCache.SystemSettingList.Add(setting);
            this.DialogResult = DialogResult.OK;
        }
    }
}
