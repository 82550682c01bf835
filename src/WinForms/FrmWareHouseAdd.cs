/*
 * Dialog that creates a warehouse. The OK button validates the code and name, builds a WareHouse
 * for the current organization, and posts its JSON to the HTTP server on a BackgroundWorker so the
 * UI stays responsive. When the worker finishes, an OK status with no parsed error reloads the
 * parent warehouse list and closes the dialog with DialogResult.OK. Any other outcome shows the
 * error and leaves the dialog open for another try. A wait indicator is shown before the request
 * and cancelled when the result arrives.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Text;
using System.Collections.Specialized;
using System.Net;

using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Trans;
using Evmenia.DranoNo.Windows.Properties;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 仓库新增维护界面.
    /// </summary>
    public class FrmWareHouseAdd : FrmWareHouseBasic
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Set only by the one-argument constructor; the success path calls its LoadData, so a save
        /// can only complete when that constructor was used.
        /// </summary>
        private FrmWareHouse parent;

        /// <summary>
        /// 释放资源.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // AutoScaleDimensions
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.ClientSize = new System.Drawing.Size(369, 214);
            this.Name = "FrmWareHouseAdd";
            this.Text = "新增仓库";
            this.Icon = Resources.app;
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        public FrmWareHouseAdd(FrmWareHouse parentForm)
        {
            parent = parentForm;
            InitializeComponent();
        }

        public FrmWareHouseAdd()
        {
            InitializeComponent();
        }

        #region 私有函数
                
        /// <summary>
        /// 按钮控件函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void btnOK_Click(object sender, EventArgs e)
        {
            // When validation fails, nothing is sent and no wait indicator appears; checkData has
            // already shown a tooltip on the failing box.
            if (checkData())
            {
                Utility.ShowWait(this, null);
                WareHouse WareHouse = new WareHouse();
                WareHouse.OrganId = Utility.Ticket.OrganId;
                WareHouse.Code = txtCode.Text;
                WareHouse.Name = txtName.Text;
                WareHouse.Address = txtAddress.Text;
                WareHouse.Telphone = txtTelphone.Text;
                BackgroundWorker requestListWorker = new BackgroundWorker();
                requestListWorker.DoWork += new DoWorkEventHandler(requestListWorker_DoWork);
                requestListWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestListWorker_RunWorkerCompleted);
                // Only the JSON string is handed to the worker thread, so DoWork never touches the
                // form's controls.
                requestListWorker.RunWorkerAsync(WareHouse.ToJSONString());                
            }            
        }       

        /// <summary>
        /// 异步请求创建仓库
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void requestListWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on a thread-pool thread. The request is a form post naming the service, the
            // action, and the warehouse JSON as param1; the body text and status code are packed
            // into a ResponseResult for the completion handler.
            MyWebClient webClient = new MyWebClient();
            webClient.Encoding = Encoding.UTF8;
            NameValueCollection myNameValueCollection = new NameValueCollection();
            myNameValueCollection.Add("service", "WareHouseService");
            myNameValueCollection.Add("action", "Create");
            myNameValueCollection.Add("param1", (string)e.Argument);
            ResponseResult responseResult = new ResponseResult();
            responseResult.Text = webClient.Post(Utility.GetHttpServerAddress(), myNameValueCollection);
            responseResult.Status = webClient.StatusCode;
            webClient = null;
            e.Result = responseResult;
        }

        /// <summary>
        /// 异步请求完成后处理创建结果
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void requestListWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The completion event can arrive after the user has closed the form; returning here
            // avoids touching a disposed form and its parent.
            if (this.IsDisposed)
            {
                return;
            }

            ResponseResult responseResult = (ResponseResult)e.Result;
            Utility.CancelWait(this);

            ResponseError error = null;
            // A non-OK status becomes an error built from the status code alone. With OK, the body
            // may still carry an application error, which ParseError finds; it returns null when
            // there is none.
            if (responseResult.Status == HttpStatusCode.OK)
            {                
                error = Utility.ParseError(responseResult.Text);
                if (error == null)
                {
                    parent.LoadData();
                    // Setting DialogResult closes the form when it was shown with ShowDialog.
                    this.DialogResult = DialogResult.OK;
                }
                else
                {
                    Utility.ShowError(error);
                }
            }
            else
            {
                Utility.ShowError(Utility.ParseError(responseResult.Status));
            } 
        }

         /// <summary>
        /// 保存时检查数据正确性
        /// </summary>
        /// <returns></returns>
        private bool checkData()
        {
            Utility.WriteLine("txtCode.Text:" + txtCode.Text + ", len:" + txtCode.Text.Length);
            // Length <= 0 only tests for empty text, so spaces pass. Fields are checked in order,
            // so only the first empty one gets a tooltip.
            if (txtCode.Text.Length <= 0)
            {
                Utility.ShowToolTip(txtCode, "请输入仓库编号", true);
                return false;
            }
            if (txtName.Text.Length <= 0)
            {
                Utility.ShowToolTip(txtName, "请输入仓库名称", true);
                return false;
            }
            return true;
        }
        #endregion
    }
}
