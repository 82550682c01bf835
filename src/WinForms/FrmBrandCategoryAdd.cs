/*
 * Creates a new product category under a given parent by sending it to the HTTP server in the
 * background. The parameterized constructor hands its arguments to FrmCategoryBasic, then bindData
 * hides the template picker and shows the parent. On OK the name is checked, the category is
 * filled in and serialized, and a BackgroundWorker posts it as a CategoryService Create call. The
 * completion handler ends the wait display and, on success, reloads the owning TabBrandCategory
 * and closes; otherwise it shows the server's error.
 */
namespace Evmenia.DranoNo.Windows.WinForms
{
    using Evmenia.DranoNo.DataProviders.Entities;
    using Evmenia.DranoNo.Windows.Entities;
    using Evmenia.DranoNo.Windows.Properties;
    using Evmenia.DranoNo.Windows.Trans;
    using System;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Text;
    using System.Windows.Forms;

    public class FrmBrandCategoryAdd : FrmCategoryBasic
    {
        private IContainer components;

        public FrmBrandCategoryAdd()
        {
            this.InitializeComponent();
        }

        public FrmBrandCategoryAdd(TabBrandCategory from, Evmenia.DranoNo.Components.Enumerations.CategoryType type, string title, string labParentText, string labNameText, ProductCategory category) : base(from, type, title, labParentText, labNameText, category)
        {
            this.bindData();
        }

        private void bindData()
        {
            this.labTemplate.Visible = false;
            this.cmbTemplate.Visible = false;
            // 0x23 is 35 pixels, taken off the height because the template row is hidden.
            base.Height -= 0x23;
            base.txtParent.Text = base.category.ParentName;
            // The visible text is the parent's name; Tag keeps its id.
            base.txtParent.Tag = base.category.ParentId;
        }

        private bool checkData()
        {
            // An empty name shows a tooltip on the field and stops the save.
            if (base.txtName.Text.Length <= 0)
            {
                Utility.ShowToolTip(base.txtName, "请输入类别名称", true);
                return false;
            }
            return true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void FrmBrandCategoryAdd_Load(object sender, EventArgs e)
        {
            Utility.WriteLine("FrmBrandCategoryAdd_Load");
        }

        private void InitializeComponent()
        {
            base.SuspendLayout();
            base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 12f);
            base.ClientSize = new System.Drawing.Size(0x123, 0xb0);
            base.Name = "FrmBrandCategoryAdd";
            base.Load += new EventHandler(this.FrmBrandCategoryAdd_Load);
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        protected override void btnOK_Click(object sender, EventArgs e)
        {
            if (this.checkData())
            {
                // The wait display stays up until the completion handler cancels it.
                Utility.ShowWait(this, null);
                base.category.CategoryName = base.txtName.Text;
                base.category.OrganId = Utility.Ticket.OrganId;
                BackgroundWorker worker = new BackgroundWorker();
                worker.DoWork += new DoWorkEventHandler(this.requestListWorker_DoWork);
                worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.requestListWorker_RunWorkerCompleted);
                // The category is serialized here on the UI thread, so the worker gets only a JSON
                // string.
                worker.RunWorkerAsync(base.category.ToJSONString());
            }
        }

        /// <summary>
        /// Runs on a worker thread and touches no controls; it returns the response text and HTTP
        /// status in a ResponseResult for the completion handler.
        /// </summary>
        private void requestListWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            MyWebClient client = new MyWebClient();
            client.Encoding = Encoding.UTF8;
            NameValueCollection postVariables = new NameValueCollection();
            postVariables.Add("service", "CategoryService");
            postVariables.Add("action", "Create");
            postVariables.Add("param1", (string) e.Argument);
            ResponseResult responseResult = new ResponseResult();
            responseResult.Text = client.Post(Utility.GetHttpServerAddress(), postVariables);
            responseResult.Status = client.StatusCode;
            client = null;
            e.Result = responseResult;
        }

        private void requestListWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The form may have been closed while the request was running, so no UI work is done
            // then.
            if (!base.IsDisposed)
            {
                ResponseResult result = e.Result as ResponseResult;
                Utility.CancelWait(this);
                ResponseError reaponse = null;
                if (result.Status.Equals(System.Net.HttpStatusCode.OK))
                {
                    // An HTTP 200 can still carry an error in its body; ParseError returns null
                    // when the text holds none.
                    reaponse = Utility.ParseError(result.Text);
                    if (reaponse == null)
                    {
                        ((TabBrandCategory) (object) base.parent).LoadData();
                        base.Close();
                    }
                    else
                    {
                        Utility.ShowError(reaponse);
                    }
                }
                else
                {
                    // For a non-200 status the error is built from the status code alone.
                    Utility.ShowError(Utility.ParseError(result.Status));
                }
            }
        }
    }
}
