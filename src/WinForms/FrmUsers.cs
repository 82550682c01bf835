/*
 * Lists the users fetched from the server and keeps them in AppCache.UserList, which other forms
 * read (FrmUserLog fills its user filter from it). Load, refresh and a successful add all call
 * LoadData, and a successful fetch replaces the cache before BindList redraws it. Editing changes
 * the cached user object, so after an edit the form only rebinds and does not fetch again. Each
 * list item's Tag holds its Users object, which is how the edit action finds the user it works on.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Net;
using System.Text;
using System.Windows.Forms;
using Evmenia.DranoNo.Components.Enumerations;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Trans;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 用户管理：用户列表（SecurityService.GetUserList），新增（FrmUserAdd）、编辑（FrmUserEdit）
    /// </summary>
    public partial class FrmUsers : Form
    {
        private Main parent;

        public FrmUsers(Main parentForm)
        {
            this.parent = parentForm;
            InitializeComponent();
        }

        private void FrmUsers_Load(object sender, EventArgs e)
        {
            LoadData();
        }

        /// <summary>
        /// Public so the list can be reloaded from outside the form; the worker gets no argument
        /// because the request parameters never change.
        /// </summary>
        public void LoadData()
        {
            Utility.ShowWait(this, null);
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += new DoWorkEventHandler(requestListWorker_DoWork);
            worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestListWorker_RunWorkerCompleted);
            worker.RunWorkerAsync();
        }

        private void requestListWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            MyWebClient client = new MyWebClient();
            client.Encoding = Encoding.UTF8;
            NameValueCollection pars = new NameValueCollection();
            pars.Add("service", "SecurityService");
            pars.Add("action", "GetUserList");
            ResponseResult result = new ResponseResult();
            result.Text = client.Post(Utility.GetHttpServerAddress(), pars);
            result.Status = client.StatusCode;
            e.Result = result;
        }

        private void requestListWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Skips the update if the form was closed while the request was in flight.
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
            // Replaces the shared cache, so any other form that reads AppCache.UserList afterwards
            // sees the new list.
            AppCache.UserList = Users.ParseJSONArray(result.Text);
            BindList();
        }

        /// <summary>
        /// Builds the rows from the cache rather than from a response, so it can run without a
        /// request.
        /// </summary>
        private void BindList()
        {
            lstUsers.Items.Clear();
            foreach (Users user in AppCache.UserList)
            {
                // Any status other than Normal is shown as disabled.
                ListViewItem item = new ListViewItem(new string[] { user.UserName, user.NickName, user.RegEmail, user.Status.Equals(UserStatus.Normal) ? "正常" : "停用", user.Note });
                item.Tag = user;
                lstUsers.Items.Add(item);
            }
            parent.SetFormStatus(string.Format("共 {0} 个用户", AppCache.UserList.Count));
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            // Only an OK result triggers a refetch; a cancelled dialog leaves the list as it is.
            if (new FrmUserAdd().ShowDialog(this).Equals(DialogResult.OK))
            {
                LoadData();
            }
        }

        /// <summary>
        /// Also wired to double-clicking the list; MultiSelect is off, so the first selected item
        /// is the only one.
        /// </summary>
        private void btnEdit_Click(object sender, EventArgs e)
        {
            if (lstUsers.SelectedItems.Count <= 0)
            {
                MessageBox.Show("请选择要编辑的用户");
                return;
            }
            // 编辑窗体直接修改列表中的用户对象
            if (new FrmUserEdit((Users)lstUsers.SelectedItems[0].Tag).ShowDialog(this).Equals(DialogResult.OK))
            {
                // Rebinding picks up the edited values from the cached object without calling the
                // server.
                BindList();
            }
        }

        private void btnRefresh_Click(object sender, EventArgs e)
        {
            LoadData();
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void FrmUsers_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Hands control back to the parent form, whichever way this form was closed.
            parent.ShowLastForm();
        }
    }
}
