/*
 * Changes the signed-in user's password or, in reset mode, another user's password identified by
 * userId. The constructor hides the old-password row in reset mode. btnOK_Click validates the
 * input, hashes it on the UI thread and starts a BackgroundWorker, whose DoWork posts
 * SecurityService ModifyPassword. RunWorkerCompleted checks the HTTP status, then the body, before
 * confirming and closing with DialogResult.OK.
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
    /// 修改密码（SecurityService.ModifyPassword：用户编号、原密码 MD5、新密码 MD5）。
    /// 管理员重设他人密码时不需要原密码，原密码传空。
    /// </summary>
    public partial class FrmResetPassword : Form
    {
        private string userId;
        /// <summary>
        /// Set once in the constructor; it decides both whether the old-password box is shown and
        /// whether its hash is sent.
        /// </summary>
        private bool reset;

        /// <param name="reset">true 为管理员重设用户密码，false 为修改自己的密码</param>
        public FrmResetPassword(string userId, string userName, bool reset)
        {
            this.userId = userId;
            this.reset = reset;
            InitializeComponent();
            labUserName.Text = userName;
            if (reset)
            {
                this.Text = "重设密码";
                labOldPassword.Visible = false;
                txtOldPassword.Visible = false;
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // In reset mode the old-password box is hidden, so the empty check is skipped.
            if (!reset && txtOldPassword.Text.Length <= 0)
            {
                Utility.ShowToolTip(txtOldPassword, "请输入原密码", true);
                return;
            }
            string password = txtPassword.Text.Trim();
            // The new password is trimmed before both checks and before hashing. Any value under 8
            // characters, such as "abc123" (6), fails before CheckPasswordLevel matters; longer
            // ones must score at least 3.
            if (password.Length < 8 || Utility.CheckPasswordLevel(password) < 3)
            {
                MessageBox.Show("密码过于简单，为保证您数据安全，请使用强密码格式：\n1、至少包含“大写字母、小写字母、数字，或特殊符号（!@#.&$%）”中三类\n2、至少8个字符以上，格式如：tb520#love或tb520Love");
                txtPassword.Focus();
                return;
            }
            // The confirmation is trimmed too, so "Abc12345 " matches "Abc12345".
            if (!password.Equals(txtConfirm.Text.Trim()))
            {
                Utility.ShowToolTip(txtConfirm, "两次输入的密码不一致", true);
                return;
            }
            Utility.ShowWait(this, null);
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += new DoWorkEventHandler(requestWorker_DoWork);
            worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestWorker_RunWorkerCompleted);
            // Order matters: DoWork maps elements 0, 1 and 2 to param1, param2 and param3. The old
            // password is hashed untrimmed, unlike the new one.
            worker.RunWorkerAsync(new string[] { userId, reset ? string.Empty : Utility.EncryptString(txtOldPassword.Text, "MD5"), Utility.EncryptString(password, "MD5") });
        }

        private void requestWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            string[] args = (string[])e.Argument;
            MyWebClient client = new MyWebClient();
            client.Encoding = Encoding.UTF8;
            NameValueCollection pars = new NameValueCollection();
            pars.Add("service", "SecurityService");
            pars.Add("action", "ModifyPassword");
            pars.Add("param1", args[0]);
            pars.Add("param2", args[1]);
            pars.Add("param3", args[2]);
            ResponseResult result = new ResponseResult();
            result.Text = client.Post(Utility.GetHttpServerAddress(), pars);
            result.Status = client.StatusCode;
            e.Result = result;
        }

        private void requestWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Skips all UI work when the form was closed before the request finished.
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
            MessageBox.Show("密码修改成功");
            this.DialogResult = DialogResult.OK;
        }
    }
}
