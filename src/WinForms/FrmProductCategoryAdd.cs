/*
 * Creates a product category under a parent chosen elsewhere. btnOK_Click checks the name and
 * fills the category on the UI thread, then hands its JSON to a BackgroundWorker.
 * requestWorker_DoWork only posts the JSON to the server's CategoryService Create action. The
 * completion handler runs back on the UI thread: it reports an HTTP failure or a server error, and
 * otherwise reloads the category tab and closes.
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
    /// 新增产品类别：category 只带上级的 ParentId、ParentName，保存（CategoryService.Create）后刷新类别页
    /// </summary>
    public class FrmProductCategoryAdd : FrmCategoryBasic
    {
        public FrmProductCategoryAdd(TabProductCategory from, CategoryType type, string title, string labParentText, string labNameText, ProductCategory category)
            : base(from, type, title, labParentText, labNameText, category)
        {
            this.Name = "FrmProductCategoryAdd";
            txtParent.Text = category.ParentName;
            // The parent id is kept in the Tag for reference, next to the name that is shown.
            txtParent.Tag = category.ParentId;
        }

        protected override void btnOK_Click(object sender, EventArgs e)
        {
            // An empty name shows a tooltip and sends nothing.
            if (txtName.Text.Length <= 0)
            {
                Utility.ShowToolTip(txtName, "请输入类别名称", true);
                return;
            }
            Utility.ShowWait(this);
            category.CategoryName = txtName.Text;
            category.OrganId = Utility.Ticket.OrganId;
            // 模板下拉框第 0 项为“无”
            category.TemplateId = cmbTemplate.SelectedIndex > 0 ? AppCache.ProductTemplateList[cmbTemplate.SelectedIndex - 1].TemplateId : 0;
            // The category is serialised before the worker starts, so the background thread works
            // only on the JSON string.
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += new DoWorkEventHandler(requestWorker_DoWork);
            worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestWorker_RunWorkerCompleted);
            worker.RunWorkerAsync(category.ToJSONString());
        }

        private void requestWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            MyWebClient client = new MyWebClient();
            client.Encoding = Encoding.UTF8;
            NameValueCollection param = new NameValueCollection();
            param.Add("service", "CategoryService");
            param.Add("action", "Create");
            // param1 carries the category JSON built on the UI thread.
            param.Add("param1", (string)e.Argument);
            ResponseResult result = new ResponseResult();
            result.Text = client.Post(Utility.GetHttpServerAddress(), param);
            // The status code is stored next to the body so the completion handler can tell
            // transport failures from server errors.
            result.Status = client.StatusCode;
            e.Result = result;
        }

        private void requestWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // If the form was closed during the request, the result is dropped.
            if (this.IsDisposed)
            {
                return;
            }
            ResponseResult result = e.Result as ResponseResult;
            // The wait indicator is cleared before any outcome, so it also goes away on errors.
            Utility.CancelWait(this);
            if (!result.Status.Equals(HttpStatusCode.OK))
            {
                Utility.ShowError(Utility.ParseError(result.Status));
                return;
            }
            // An OK response can still hold an error body. The tab is reloaded only when no
            // ResponseError is parsed.
            ResponseError error = Utility.ParseError(result.Text);
            if (error != null)
            {
                Utility.ShowError(error);
                return;
            }
            ((TabProductCategory)parent).LoadData();
            this.Close();
        }
    }
}
