/*
 * Shows the recharge records for one application. Load fills the title and info label from the
 * caller's properties, then starts a BackgroundWorker that posts a GetRechargeRecordList request
 * with ApplyId. The completion handler runs back on the UI thread. It checks the HTTP status, then
 * checks for an error in the body, and only then parses the body as a JSON array into grid rows.
 * The properties must be set before the form is shown, because Load reads them once.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Net;
using System.Text;
using System.Windows.Forms;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Trans;
using Jayrock.Json;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 分享网点申请的面单充值记录（RdsService.GetRechargeRecordList(applyId)：CreateTime、Quantity、Operator、Note）
    /// </summary>
    public partial class DlgRechargeRecord : Form
    {
        public DlgRechargeRecord()
        {
            InitializeComponent();
        }

        public long ApplyId { get; set; }

        public string BranchName { get; set; }

        public string Contact { get; set; }

        /// <summary>
        /// 网点主人查看（申请人查看为 false）
        /// </summary>
        public bool IsManager { get; set; }

        private void DlgRechargeRecord_Load(object sender, EventArgs e)
        {
            Text = "充值记录 - " + BranchName;
            // When IsManager is true this shows the applicant's contact; otherwise it shows the
            // branch name.
            labInfo.Text = (IsManager ? "申请人：" : "网点：") + (IsManager ? Contact : BranchName);
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += requestWorker_DoWork;
            worker.RunWorkerCompleted += requestWorker_RunWorkerCompleted;
            // ApplyId is passed as the worker argument, so DoWork reads it from e.Argument rather
            // than from the property.
            worker.RunWorkerAsync(ApplyId);
        }

        private void requestWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            MyWebClient client = new MyWebClient();
            client.Encoding = Encoding.UTF8;
            NameValueCollection parameters = new NameValueCollection();
            parameters.Add("service", "RdsService");
            parameters.Add("action", "GetRechargeRecordList");
            parameters.Add("param1", e.Argument.ToString());
            ResponseResult result = new ResponseResult();
            result.Text = client.Post(Utility.GetHttpServerAddress(), parameters);
            // The status is read from the client after Post, and both travel together in e.Result.
            result.Status = client.StatusCode;
            e.Result = result;
        }

        private void requestWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // If the form was closed while the request ran, returning here keeps the handler away
            // from disposed controls.
            if (IsDisposed) return;
            ResponseResult result = e.Result as ResponseResult;
            if (!result.Status.Equals(HttpStatusCode.OK))
            {
                Utility.ShowError(Utility.ParseError(result.Status));
                return;
            }
            // A 200 reply can still carry an error body, so it is checked before the text is
            // parsed as an array.
            ResponseError error = Utility.ParseError(result.Text);
            if (error != null)
            {
                Utility.ShowError(error);
                return;
            }
            JsonArray records = new JsonArray();
            records.Import(new JsonTextReader(new System.IO.StringReader(result.Text)));
            for (int i = 0; i < records.Count; i++)
            {
                JsonObject r = records.GetObject(i);
                // Each field goes through Convert.ToString, so a null value becomes an empty cell.
                grdRecords.Rows.Add(Convert.ToString(r["CreateTime"]), Convert.ToString(r["Quantity"]), Convert.ToString(r["Operator"]), Convert.ToString(r["Note"]));
            }
        }
    }
}
