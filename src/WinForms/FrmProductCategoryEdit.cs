/*
 * Edits a product category's name and template: the constructor fills the text boxes from the
 * inherited category, and OK validates the name and works out the chosen template id. If nothing
 * changed, the dialog simply closes; otherwise it serialises the category and posts it to the
 * server on a background worker. The completion handler reloads the owning tab and closes on
 * success, or shows the error and leaves the dialog open.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Trans;
using Evmenia.DranoNo.Components.Enumerations;
using System.Collections.Specialized;
using System.Net;
using Evmenia.DranoNo.DataProviders.Entities;

namespace Evmenia.DranoNo.Windows.WinForms
{
    public partial class FrmProductCategoryEdit : FrmCategoryBasic
    {
        /// <summary>
        /// Runs only the designer setup and never calls bindData, so the text boxes stay empty.
        /// </summary>
        public FrmProductCategoryEdit()
        {
            InitializeComponent();
        }

        public FrmProductCategoryEdit(TabProductCategory from, CategoryType type, string title, string labParentText, string labNameText, ProductCategory category) : base(from, type, title, labParentText, labNameText, category)
        {
            // bindData reads the inherited category field, so it has to run after the base
            // constructor.
            bindData();
        }

        private void FrmProductCategoryView_Load(object sender, EventArgs e)
        {
        }

        private void bindData()
        {
            txtParent.Text = category.ParentName;
            // The parent id is kept in Tag rather than shown.
            txtParent.Tag = category.ParentId;
            txtName.Text = category.CategoryName;
        }

        protected override void btnOK_Click(object sender, EventArgs e)
        {
            if (checkData())
            {
                int templateId = 0;

                // The combo's first entry counts as no template, so list items are offset by one:
                // SelectedIndex 3 picks ProductTemplateList[2]. Index 0, or an empty list, leaves
                // templateId at 0.
                if (AppCache.ProductTemplateList.Count > 0 && cmbTemplate.SelectedIndex > 0)
                {
                    templateId = AppCache.ProductTemplateList[cmbTemplate.SelectedIndex - 1].TemplateId;
                }

                // The name comparison is case-sensitive; when both name and template are
                // unchanged, no request is sent.
                if (category.CategoryName.Equals(txtName.Text))
                {
                    if (category.TemplateId.Equals(templateId))
                    {
                        this.Close();
                        return;
                    }
                }

                // This wait indicator is cancelled in requestListWorker_RunWorkerCompleted.
                Utility.ShowWait(this);

                // Set before serialising, because the request body is built from this object.
                // The previous values are put back afterwards, so a failed save can be retried.
                string oldName = category.CategoryName;
                var oldTemplateId = category.TemplateId;
                category.CategoryName = txtName.Text;
                category.TemplateId = templateId;
                string json = category.ToJSONString();
                category.CategoryName = oldName;
                category.TemplateId = oldTemplateId;

                BackgroundWorker requestListWorker = new BackgroundWorker();
                requestListWorker.DoWork += new DoWorkEventHandler(requestListWorker_DoWork);
                requestListWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestListWorker_RunWorkerCompleted);
                requestListWorker.RunWorkerAsync(json);
            }
        }

        private void requestListWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            MyWebClient client = new MyWebClient();
            client.Encoding = Encoding.UTF8;
            NameValueCollection param = new NameValueCollection();
            param.Add("service", "CategoryService");
            param.Add("action", "Modify");
            param.Add("param1", (string)e.Argument);
            ResponseResult result = new ResponseResult();
            // The response body becomes Text, and the status code is read from the client after
            // Post returns.
            result.Text = client.Post(Utility.GetHttpServerAddress(), param);
            result.Status = client.StatusCode;
            client = null;
            e.Result = result;
        }

        private void requestListWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The form may have closed while the request ran; the handler then returns without
            // touching any controls.
            if (this.IsDisposed)
            {
                return;
            }

            ResponseResult result = e.Result as ResponseResult;
            Utility.CancelWait(this);

            ResponseError error = null;

            // A 200 response can still carry an error payload, and ParseError returning null means
            // the save succeeded.
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                error = Utility.ParseError(result.Text);

                if (error == null)
                {
                    ((TabProductCategory)parent).LoadData();
                    this.Close();
                    return;
                }
                else
                {
                    Utility.ShowError(error);
                }
            }
            else
            {
                Utility.ShowError(Utility.ParseError(result.Status));
            }
        }

        private bool checkData()
        {
            // Only an empty name is rejected; a name of spaces passes.
            if (this.txtName.Text.Length <= 0)
            {
                Utility.ShowToolTip(this.txtName, "请输入类别名称", true);
                return false;
            }

            return true;
        }
    }
}
