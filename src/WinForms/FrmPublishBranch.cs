/*
 * Lists in a grid the shared branches that belong to the logged-in organization. The form loads
 * the list when it opens, when Refresh is clicked, and after the add dialog returns OK. Each load
 * posts the RdsService "SearchPublishBranchList" action on a BackgroundWorker, and the completion
 * handler fills the grid and writes the row count to the main window's status bar. Closing the
 * form asks the main window to show its previous form.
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
    /// 超享电子面单 ▸ 分享网点管理：列出本单位分享出去的网点，新增分享
    /// </summary>
    public partial class FrmPublishBranch : Form
    {
        /// <summary>
        /// Main window that receives status text and brings back the previous form when this one
        /// closes.
        /// </summary>
        private readonly Main parent;

        public FrmPublishBranch(Main parentForm)
        {
            parent = parentForm;
            InitializeComponent();
        }

        private void FrmPublishBranch_Load(object sender, EventArgs e)
        {
            LoadList();
        }

        private void btnRefresh_Click(object sender, EventArgs e)
        {
            LoadList();
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            DlgPublishBranchAdd dlg = new DlgPublishBranchAdd();
            if (dlg.ShowDialog(this).Equals(DialogResult.OK))
            {
                LoadList();
            }
        }

        /// <summary>
        /// Starts one fresh BackgroundWorker per call. The wait indicator shown here is cleared in
        /// the completion handler, which runs back on the UI thread.
        /// </summary>
        private void LoadList()
        {
            Utility.ShowWait(this);
            parent.SetFormStatus("正在加载...");
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += new DoWorkEventHandler(requestListWorker_DoWork);
            worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestListWorker_RunWorkerCompleted);
            worker.RunWorkerAsync();
        }

        /// <summary>
        /// Runs off the UI thread, so it touches no controls. It hands the raw body and HTTP status
        /// to the completion handler through e.Result.
        /// </summary>
        private void requestListWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // 不限平台、快递和地区，再只留本单位分享的网点
            MyWebClient client = new MyWebClient();
            client.Encoding = Encoding.UTF8;
            NameValueCollection parameters = new NameValueCollection();
            parameters.Add("service", "RdsService");
            parameters.Add("action", "SearchPublishBranchList");
            // All five positional parameters are sent, each as an empty string.
            for (int i = 1; i <= 5; i++)
            {
                parameters.Add("param" + i, string.Empty);
            }
            ResponseResult result = new ResponseResult();
            result.Text = client.Post(Utility.GetHttpServerAddress(), parameters);
            result.Status = client.StatusCode;
            e.Result = result;
        }

        private void requestListWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The form may have closed while the request was running. Returning here keeps
            // disposed controls from being touched.
            if (IsDisposed) return;
            Utility.CancelWait(this);
            ResponseResult result = e.Result as ResponseResult;
            // A transport-level status is checked before any error in the body. Either failure
            // shows a message and leaves the existing rows in place.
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
            // The grid is cleared only after both checks pass, so a failed refresh keeps the
            // previous list.
            grdBranchs.Rows.Clear();
            foreach (PublishBranch b in PublishBranch.ParseJSONArray(result.Text))
            {
                // Compared against the OrganId of the current login ticket.
                if (b.OrganId != Utility.Ticket.OrganId)
                {
                    continue;
                }
                // Province, city, town and street address are joined with no separator into one
                // address cell.
                grdBranchs.Rows.Add(PlatformName(b.Platform), b.CpCode, b.BranchCode, b.BranchName, b.ShopName,
                    b.Province + b.City + b.Town + b.Address, b.Contact, b.Phone, b.Note);
            }
            // The count is taken from the grid, so it reflects only the rows left after filtering.
            parent.SetFormStatus(String.Format("共 {0} 个网点", grdBranchs.Rows.Count));
        }

        /// <summary>
        /// Maps platform codes 1, 8, 11 and 12 to display names. Any other code is shown as its
        /// number, for example 5 gives "5".
        /// </summary>
        private static string PlatformName(int platform)
        {
            switch (platform)
            {
                case 1:
                    return "菜鸟";
                case 8:
                    return "拼多多";
                case 11:
                    return "抖店";
                case 12:
                    return "快手";
                default:
                    return platform.ToString();
            }
        }

        /// <summary>
        /// Runs however the form is closed and returns the main window to its last form.
        /// </summary>
        private void FrmPublishBranch_FormClosed(object sender, FormClosedEventArgs e)
        {
            parent.ShowLastForm();
        }
    }
}
