/*
 * A dialog that creates a new user account on the server. On OK it validates the inputs, then
 * builds a Users object from the form and the selected permissions. It posts that object from a
 * BackgroundWorker so the UI thread is not blocked. The completion handler, on the UI thread,
 * reads the server reply, stores the returned text as the new user id and closes the dialog with
 * OK, or shows the error.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net;
using System.Text;
using System.Windows.Forms;
using Evmenia.DranoNo.Windows.Entities;

namespace Evmenia.DranoNo.Windows.WinForms
{
    public partial class FrmUserAdd : FrmUserBasic
    {
        #region 构造函数

        public FrmUserAdd()
            : base(null)
        {
            // txtName comes from FrmUserBasic, so its rule is set here: 2 to 30 characters, with
            // no backslash, slash or any of : , ? ; & % * # !.
            this.txtName.Match = "^[^\\\\/:,?;&%*#!]{2,30}$";
            this.txtName.MatchMessage = "长度2-30位，不含特殊符号";

            InitializeComponent();
        }

        #endregion

        #region 重写方法
        protected override void btnOK_Click(object sender, EventArgs e)
        {
            if (CheckData())
            {
                #region 准备参数
                // The wait indicator is cleared in the completion handler, after the server
                // replies.
                Utility.ShowWait(this, null);

                user = new DataProviders.Entities.Users();
                user.OrganId = Utility.Ticket.OrganId;

                user.UserName = txtName.Text;
                user.NickName = txtNickname.Text;
                // The hash is taken of the untrimmed password, while the strength check in
                // CheckData trims it.
                user.Password = Utility.EncryptString(txtPassword.Text, "MD5");
                user.RegEmail = txtEmail.Text;
                user.Note = txtNote.Text;
                // If the Enable box is unchecked, the user is created with status Deleted.
                user.Status = chkEnable.Checked ? Components.Enumerations.UserStatus.Normal : Components.Enumerations.UserStatus.Deleted;

                user.OperationIds = GetOperationIds();
                #endregion

                BackgroundWorker requestAddWorker = new BackgroundWorker();
                requestAddWorker.DoWork += new DoWorkEventHandler(requestAddWorker_DoWork);
                requestAddWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestAddWorker_RunWorkerCompleted);
                requestAddWorker.RunWorkerAsync();
            }
        }

        // 获取用户权限
        private List<int> GetOperationIds()
        {
            List<int> result = new List<int>();
            // Each panel in pnlProps must hold a PropertyHolder as its second control; anything
            // else makes the cast throw.
            foreach (Panel panel in pnlProps.Controls)
            {
                global::Evmenia.DranoNo.Windows.WinForms.PropertyControl.PropertyHolder holder =
                    (global::Evmenia.DranoNo.Windows.WinForms.PropertyControl.PropertyHolder)panel.Controls[1];

                List<DataProviders.Entities.Option> options = holder.ResultOptions;
                if (options != null)
                {
                    foreach (DataProviders.Entities.Option option in options)
                    {
                        if (option.Selected)
                        {
                            // Option values are parsed as integers, and a non-numeric value throws
                            // FormatException.
                            result.Add(int.Parse(option.Value));
                            Utility.WriteLine("Checked OperationId:" + option.Value);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 门店用户对话框数据合法性检查
        /// </summary>
        /// <returns></returns>
        private bool CheckData()
        {
            // 检查门店用户账号
            if (!txtName.Validate())
            {
                // The first failing check focuses its field and returns false, so later checks run
                // only once the earlier ones pass.
                txtName.Focus();
                return false;
            }

            // 检查门店用户账密码
            if (!txtPassword.Validate())
            {
                txtPassword.Focus();
                return false;
            }

            // 检查密码强度
            if (txtPassword.Text.Trim().Length < 8
                || Utility.CheckPasswordLevel(txtPassword.Text.Trim()) < 3)
            {
                // A password is rejected unless it has at least 8 characters after trimming and a
                // level of 3 or more from Utility.CheckPasswordLevel. A 7-character password fails
                // whatever its level.
                MessageBox.Show("密码过于简单，为保证您数据安全，请使用强密码格式：\n1、至少包含“大写字母、小写字母、数字，或特殊符号（!@#.&$%）”中三类\n2、至少8个字符以上，格式如：tb520#love或tb520Love");
                txtPassword.Focus();
                return false;
            }

            // 检查邮箱
            if (!txtEmail.Validate())
            {
                txtEmail.Focus();
                return false;
            }

            return true;
        }

        #endregion

        #region 事件方法

        // 调用服务器，创建用户
        private void requestAddWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            Trans.MyWebClient webClient = new global::Evmenia.DranoNo.Windows.Trans.MyWebClient();
            webClient.Encoding = Encoding.UTF8;

            System.Collections.Specialized.NameValueCollection parameters =
                new System.Collections.Specialized.NameValueCollection();

            parameters.Add("service", "SecurityService");
            parameters.Add("action", "CreateUser");
            // The whole user, permissions included, is sent as one JSON string in param1.
            parameters.Add("param1", user.ToJSONString());

            ResponseResult result = new ResponseResult();
            result.Text = webClient.Post(Utility.GetHttpServerAddress(), parameters);
            result.Status = webClient.StatusCode;
            webClient = null;

            e.Result = result;
        }

        // 创建用户请求后的回调函数
        private void requestAddWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The dialog may have been closed while the request ran, and a disposed form is left
            // untouched.
            if (this.IsDisposed) return;

            ResponseResult result = e.Result as ResponseResult;
            Utility.CancelWait(this);

            ResponseError error = null;
            // A 200 reply can still carry an error in its body, so Utility.ParseError checks the
            // text first.
            if(result.Status.Equals(HttpStatusCode.OK))
            {
                // 解析错误
                error = Utility.ParseError(result.Text);
                if (error == null)
                {
                    // On success, the reply body is taken as the new user's id.
                    user.UserId = result.Text;

                    // 调用成功
                    DialogResult = DialogResult.OK;
                }
                else Utility.ShowError(error);

            }
            else Utility.ShowError(Utility.ParseError(result.Status));
        }

        #endregion

        private void txtEmail_TextChanged(object sender, EventArgs e)
        {

        }

        private void txtEmail_Leave(object sender, EventArgs e)
        {

        }
    }
}
