/*
 * Shows an edit dialog for an existing warehouse. On load it fills the inherited text boxes from
 * the WareHouse passed in. On OK it checks the code and name, writes the edits onto a clone, and
 * posts the clone's JSON to the HTTP server as a WareHouseService Modify request on a background
 * worker. When the worker finishes, an OK reply with no parsed error makes the parent reload its
 * list and closes the dialog with DialogResult.OK; any other outcome shows the error and leaves
 * the dialog open.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Windows.Forms;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Trans;

namespace Evmenia.DranoNo.Windows.WinForms
{
    public class FrmWareHouseEdit : FrmWareHouseBasic
    {
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// The form to refresh through LoadData after a successful save.
        /// </summary>
        FrmWareHouse parent;
        WareHouse wareHouse;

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
            // FrmWareHouseEdit
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.ClientSize = new System.Drawing.Size(369, 214);
            this.Name = "FrmWareHouseEdit";
            this.Load += new System.EventHandler(this.FrmWareHouseEdit_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Both fields are set before InitializeComponent, because the Load handler it wires up
        /// reads wareHouse.
        /// </summary>
        public FrmWareHouseEdit(FrmWareHouse parentForm, WareHouse wareHouse)
        {
            //
            // The InitializeComponent() call is required for Windows Forms designer support.
            //
            parent = parentForm;
            this.wareHouse = wareHouse;
            InitializeComponent();
        }

        private void FrmWareHouseEdit_Load(object sender, EventArgs e)
        {
            bindData();
        }

        private void bindData()
        {
            // Total is shown here, but btnOK_Click does not copy it back onto the clone.
            this.Text = this.wareHouse.Name + " - 编辑";

            txtCode.Text = this.wareHouse.Code;
            txtName.Text = this.wareHouse.Name;
            txtAddress.Text = this.wareHouse.Address;
            txtTelphone.Text = this.wareHouse.Telphone;
            txtTotal.Text = this.wareHouse.Total.ToString();
        }

        protected override void btnOK_Click(object sender, EventArgs e)
        {
            if (checkData())
            {
                // The wait indicator shown here is cleared by CancelWait in the completed handler.
                Utility.ShowWait(this, null);

                WareHouse data = this.wareHouse.Clone();
                // The organization id is taken from the logged-in ticket, not from the warehouse
                // being edited.
                data.OrganId = Utility.Ticket.OrganId;
                data.Code = txtCode.Text;
                data.Name = txtName.Text;
                data.Address = txtAddress.Text;
                data.Telphone = txtTelphone.Text;

                BackgroundWorker requestListWorker = new BackgroundWorker();
                requestListWorker.DoWork += new DoWorkEventHandler(requestListWorker_DoWork);
                requestListWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler
                    (requestListWorker_RunWorkerCompleted);
                // The JSON string is the worker's argument; DoWork casts it back to string for
                // param1.
                requestListWorker.RunWorkerAsync(data.ToJSONString());
            }
        }

        /// <summary>
        /// Runs off the UI thread, so it touches no controls. It returns the response text and HTTP
        /// status in a ResponseResult for the completed handler.
        /// </summary>
        private void requestListWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            MyWebClient client = new MyWebClient();
            client.Encoding = Encoding.UTF8;
            System.Collections.Specialized.NameValueCollection data = new System.Collections.Specialized.NameValueCollection();
            data.Add("service", "WareHouseService");
            data.Add("action", "Modify");
            data.Add("param1", (string)e.Argument);
            ResponseResult result = new ResponseResult();
            result.Text = client.Post(Utility.GetHttpServerAddress(), data);
            result.Status = client.StatusCode;
            client = null;

            e.Result = result;
        }

        private void requestListWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The dialog may have been closed while the request ran; returning here keeps the
            // handler off disposed controls.
            if (this.IsDisposed) return;

            ResponseResult result = e.Result as ResponseResult;

            Utility.CancelWait(this);

            ResponseError error;
            // Errors can come two ways: a non-OK status is turned into an error from the status
            // code, and an OK status can still carry an error in the body.
            if (result.Status.Equals(System.Net.HttpStatusCode.OK))
            {
                error = Utility.ParseError(result.Text);

                if (error == null)
                {
                    parent.LoadData();
                    DialogResult = DialogResult.OK;
                }
                else
                {
                    Utility.ShowError(error);
                }
            }
            else
            {
                error = Utility.ParseError(result.Status);
                Utility.ShowError(error);
            }
        }

        /// <summary>
        /// Only the length is checked, so a code or name made only of spaces passes; the first
        /// empty field gets the tooltip and stops the check.
        /// </summary>
        private bool checkData()
        {
            Utility.WriteLine("txtCode.Text:" + txtCode.Text + ", len:" + txtCode.Text.Length);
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
    }
}
