/*
 * Edits an existing user's profile and posts the changes to the HTTP server. The constructor that
 * takes a user fills the controls from it. On OK, the inputs are validated and copied back onto
 * the shared user object, including the permission ids selected in the property panels. A
 * BackgroundWorker then posts the user as JSON. The completion handler either closes the dialog
 * with OK or shows the parsed error.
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
using Evmenia.DranoNo.Windows.WinForms.PropertyControl;
using Evmenia.DranoNo.Components.Enumerations;
namespace Evmenia.DranoNo.Windows.WinForms
{
    public class FrmUserEdit : FrmUserBasic
    {
        private System.ComponentModel.IContainer components;

        public FrmUserEdit()
        {
            InitializeComponent();
        }

        public FrmUserEdit(Users user):base(user)
        {
            InitializeComponent();
            
            // Runs after InitializeComponent so the text boxes and checkbox already exist when
            // they are filled.
            BindData();
        }

        private void BindData()
        {
            this.Text = "编辑用户 - " + user.UserName;
            this.txtName.Text = user.UserName;
            this.txtNickname.Text = user.NickName;
            this.txtEmail.Text = user.RegEmail;
            // A fixed mask, not the stored password; passwords are changed only through the
            // reset-password dialog.
            this.txtPassword.Text = "******";
            this.txtNote.Text = user.Note;
            // Checked only for Normal; any other status shows as disabled.
            this.chkEnable.Checked = user.Status.Equals(UserStatus.Normal);
        }

        protected override void btnOK_Click(object sender, EventArgs e)
        {
            if (CheckData())
            {
                // The wait indicator stays up until the completion handler calls CancelWait.
                Utility.ShowWait(this, null);
                //设置用户属性值
                user.NickName = txtNickname.Text;
                user.RegEmail = txtEmail.Text;
                user.Note = txtNote.Text;
                // Clearing the checkbox saves the user as Deleted rather than removing the record.
                user.Status = chkEnable.Checked ? UserStatus.Normal : UserStatus.Deleted;
                user.OperationIds = GetOperationIds();
                //开启一个后台线程执行修改任务
                BackgroundWorker requestModifyWorker = new BackgroundWorker();
                requestModifyWorker.DoWork += requestModifyWorker_DoWork;
                requestModifyWorker.RunWorkerCompleted += requestModifyWorker_RunWorkerCompleted;
                requestModifyWorker.RunWorkerAsync();
            }

        }


        /// <summary>
        /// 返回权限Id集合
        /// </summary>
        /// <returns></returns>
        private List<int> GetOperationIds()
        {
            List<int> operationIds = new List<int>();
            foreach (Panel panel in pnlProps.Controls)
            {
                // Treats the second child control of every panel in pnlProps as the PropertyHolder
                // that lists that group's options.
                PropertyHolder propertyHolder = panel.Controls[1] as PropertyHolder;
               
                List<DataProviders.Entities.Option> result=propertyHolder.ResultOptions;
                if (result != null)
                {
                    foreach (DataProviders.Entities.Option option in result)
                    {
                        if (option.Selected)
                        {
                            // Option values must be integer text; for example, "12" adds 12, while
                            // non-numeric text makes int.Parse throw.
                            operationIds.Add(int.Parse(option.Value));
                            Utility.WriteLine("Checked OperationId:"+option.Value);
                        }
                    }
                }
            }
            return operationIds;
        }

        private bool CheckData()
        {
            // Stops at the first failing field, checking the name before the email, and moves
            // focus there.
            if (!txtName.Validate())
            {
                txtName.Focus();
                return false;
            }
            if (!txtEmail.Validate())
            {
                txtEmail.Focus();
                return false;
            }
            return true;
        }

        protected override void btnRePWD_Click(object sender, EventArgs e)
        {
            FrmResetPassword dialog = new FrmResetPassword(user.UserId,user.UserName,true);
            dialog.ShowDialog();
        }

        #region 请求修改操作

        void requestModifyWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            MyWebClient request = new MyWebClient();
            request.Encoding = Encoding.UTF8;
            NameValueCollection @params = new NameValueCollection();
            @params.Add("service", "SecurityService");
            @params.Add("action", "ModifyUser");
            // The whole user object, including the updated OperationIds, is sent as JSON in
            // param1.
            @params.Add("param1", user.ToJSONString());
            ResponseResult rm = new ResponseResult();
            rm.Text = request.Post(Utility.GetHttpServerAddress(), @params);
            rm.Status = request.StatusCode;
            request = null;
            // Hands the response text and HTTP status to RunWorkerCompleted through e.Result.
            e.Result = rm;
        }

        void requestModifyWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // If the form was closed while the request ran, the result is ignored.
            if (this.IsDisposed)
            {
                return;
            }
            ResponseResult rm = e.Result as ResponseResult;
            Utility.CancelWait(this);
            ResponseError error = null;
            // The body is parsed for an error only when the status is OK; a null error counts as
            // success.
            if (rm.Status.Equals(HttpStatusCode.OK))
            {
                error = Utility.ParseError(rm.Text);
                if (error == null)
                {
                    // Setting DialogResult closes the form when it is shown as a dialog.
                    this.DialogResult = DialogResult.OK;
                }
                else {
                    Utility.ShowError(error);
                }
            }
            else
            {
                // For a non-OK status, the error is built from the status code alone, and the body
                // is ignored.
                Utility.ShowError(Utility.ParseError(rm.Status));
            }

        }

        #endregion

        #region 窗体初始化

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // txtName
            // 
            this.txtName.Match = "^[^\\\\/:,?;&%*#!]{2,30}$";
            this.txtName.MatchMessage = "长度2-30位，不含特殊符号";
            // 
            // FrmUserEdit
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.ClientSize = new System.Drawing.Size(584, 471);
            this.Name = "FrmUserEdit";
            this.Text = "修改用户资料";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
