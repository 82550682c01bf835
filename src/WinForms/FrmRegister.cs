/*
 * Registers a new account. btnOK_Click checks the inputs in order and stops at the first failure,
 * showing a message and focusing the offending box. It then posts the user name, hashed password
 * and trimmed mobile number to SecurityService Register on a BackgroundWorker. The completion
 * handler turns either a non-OK status or an error body into one ResponseError, and on success
 * closes with DialogResult.OK so the caller can read UserName.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Net;
using System.Windows.Forms;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Trans;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 注册新用户（SecurityService.Register：用户名、MD5 密码、手机号）；成功后登录窗口填入用户名。
    /// </summary>
    public partial class FrmRegister : Form
    {
        /// <summary>
        /// Trimmed, so the length check and the value sent agree: "  ab " counts as 2 characters
        /// and is sent as "ab".
        /// </summary>
        public string UserName
        {
            get { return txtUserName.Text.Trim(); }
        }

        public FrmRegister()
        {
            InitializeComponent();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (UserName.Length < 2)
            {
                MessageBox.Show("用户名至少2个字");
                txtUserName.Focus();
                return;
            }
            // The password is checked untrimmed, so spaces count toward the 6 characters.
            if (txtPassword.Text.Length < 6)
            {
                MessageBox.Show("密码至少6位");
                txtPassword.Focus();
                return;
            }
            if (!txtPassword.Text.Equals(txtPassword2.Text))
            {
                MessageBox.Show("两次输入的密码不一样");
                txtPassword2.Focus();
                return;
            }
            // Only the trimmed length is checked: "1380013" (7 characters) is rejected, while any
            // 11 or more characters pass.
            if (txtMobile.Text.Trim().Length < 11)
            {
                MessageBox.Show("请输入手机号");
                txtMobile.Focus();
                return;
            }
            // Disabled to stop a second submission while the request runs; the completion handler
            // re-enables it on every outcome except a disposed form.
            btnOK.Enabled = false;
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += delegate (object s, DoWorkEventArgs args)
            {
                string[] values = args.Argument as string[];
                MyWebClient client = new MyWebClient();
                client.Encoding = System.Text.Encoding.UTF8;
                NameValueCollection nvc = new NameValueCollection();
                nvc.Add("service", "SecurityService");
                nvc.Add("action", "Register");
                nvc.Add("param1", values[0]);
                nvc.Add("param2", values[1]);
                nvc.Add("param3", values[2]);
                ResponseResult result = new ResponseResult();
                result.Text = client.Post(Utility.GetHttpServerAddress(), nvc);
                result.Status = client.StatusCode;
                args.Result = result;
            };
            worker.RunWorkerCompleted += delegate (object s, RunWorkerCompletedEventArgs args)
            {
                if (IsDisposed) return;
                btnOK.Enabled = true;
                ResponseResult result = args.Result as ResponseResult;
                ResponseError error = result.Status.Equals(HttpStatusCode.OK) ? Utility.ParseError(result.Text) : Utility.ParseError(result.Status);
                if (error != null)
                {
                    Utility.ShowError(error);
                    return;
                }
                MessageBox.Show("注册成功，请登录");
                DialogResult = DialogResult.OK;
            };
            worker.RunWorkerAsync(new string[] { UserName, Utility.EncryptString(txtPassword.Text, "MD5"), txtMobile.Text.Trim() });
        }
    }
}
