/*
 * Shows the user operation log for a date range and an optional single user. The constructor
 * presets the filters from AppCache, and both form load and the search button call LoadData.
 * LoadData reads the filters on the UI thread and hands them to a BackgroundWorker, which posts
 * the request and returns the text and HTTP status. The completion handler checks the status, then
 * checks the body for an error payload, and only then turns the JSON array into list rows.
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
using Newtonsoft.Json.Linq;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 用户操作日记：查询 Utility.ReportUserLog 上报的日志（SecurityService.GetUserLogList：开始日期、结束时间、用户名（空为全部）），
    /// 返回 JSON 数组，每项有 CreateDate、UserName、ModuleName、OperationName、Content
    /// </summary>
    public partial class FrmUserLog : Form
    {
        private Main parent;

        public FrmUserLog(Main parentForm)
        {
            this.parent = parentForm;
            InitializeComponent();
            // Defaults to the last seven days; if AppCache.SystemTime falls on the 10th, the range
            // runs from the 3rd to the 10th.
            txtDateBegin.Value = AppCache.SystemTime.Date.AddDays(-7);
            txtDateEnd.Value = AppCache.SystemTime.Date;
            // Index 0 is a placeholder meaning all users, which LoadData turns into an empty user
            // parameter.
            cmbUser.Items.Add("--全部用户--");
            foreach (Users user in AppCache.UserList)
            {
                cmbUser.Items.Add(user.UserName);
            }
            cmbUser.SelectedIndex = 0;
        }

        private void FrmUserLog_Load(object sender, EventArgs e)
        {
            LoadData();
        }

        private void LoadData()
        {
            // Filters are read here, before the worker starts, so DoWork never touches controls
            // from the background thread.
            NameValueCollection pars = new NameValueCollection();
            pars.Add("service", "SecurityService");
            pars.Add("action", "GetUserLogList");
            pars.Add("param1", txtDateBegin.Value.ToString("yyyy-MM-dd"));
            // The begin date has no time part, so it starts at midnight; the end date is padded to
            // 23:59:59 so its whole day is included.
            pars.Add("param2", txtDateEnd.Value.ToString("yyyy-MM-dd 23:59:59"));
            // Both -1 (no selection) and 0 (the placeholder) send an empty string.
            pars.Add("param3", cmbUser.SelectedIndex <= 0 ? string.Empty : cmbUser.SelectedItem.ToString());
            // The wait indicator is cleared in the completion handler.
            Utility.ShowWait(this, null);
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += new DoWorkEventHandler(requestListWorker_DoWork);
            worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestListWorker_RunWorkerCompleted);
            worker.RunWorkerAsync(pars);
        }

        private void requestListWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            MyWebClient client = new MyWebClient();
            client.Encoding = Encoding.UTF8;
            ResponseResult result = new ResponseResult();
            result.Text = client.Post(Utility.GetHttpServerAddress(), (NameValueCollection)e.Argument);
            result.Status = client.StatusCode;
            e.Result = result;
        }

        private void requestListWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The form can be closed while the request is still running, so its disposed controls
            // must not be touched.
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
            // A 200 response can still carry an error payload; ParseError returns null when there
            // is none.
            ResponseError error = Utility.ParseError(result.Text);
            if (error != null)
            {
                Utility.ShowError(error);
                return;
            }
            // Cleared before filling so that a repeat search replaces the rows instead of
            // appending to them.
            lstLogs.Items.Clear();
            foreach (JObject log in JArray.Parse(result.Text))
            {
                // Each row's cells follow this order; a missing key casts to a null cell.
                lstLogs.Items.Add(new ListViewItem(new string[] { (string)log["CreateDate"], (string)log["UserName"], (string)log["ModuleName"], (string)log["OperationName"], (string)log["Content"] }));
            }
            parent.SetFormStatus(string.Format("共 {0} 条记录", lstLogs.Items.Count));
        }

        private void btnSearch_Click(object sender, EventArgs e)
        {
            LoadData();
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void FrmUserLog_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Runs however the form closes, including through btnBack.
            parent.ShowLastForm();
        }
    }
}
