/*
 * Lists product brands fetched from the server and lets the user add, delete and refresh them.
 * LoadData posts a CategoryService request on a BackgroundWorker, requestWorker_DoWork performs
 * the HTTP post off the UI thread, and the completion handler checks the reply through CheckResult
 * before filling the list and AppCache.ProductBrandList. A delete is posted the same way and, when
 * it succeeds, triggers LoadData again. The Delete button is enabled only while a row is selected
 * and is switched off at the start of every load.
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
    /// 产品品牌页：品牌是挂在品牌根节点下的类别
    /// </summary>
    public partial class TabBrandCategory : UserControl
    {
        /// <summary>
        /// 品牌根节点编号（产品类别的根为 1；FrmProductAdd 不接受 2 及以下的类别编号）。
        /// DlgSelectCategory 以 (int)Type 为一级节点的 ParentId，品牌的 CategoryType 即为此值。
        /// </summary>
        private const int BrandRootId = 2;

        /// <summary>
        /// The hosting Main window, whose status line this tab updates while loading and after a
        /// load.
        /// </summary>
        private Main parent;

        public TabBrandCategory(Main parent)
        {
            this.parent = parent;
            InitializeComponent();
        }

        private void TabBrandCategory_Load(object sender, EventArgs e)
        {
            LoadData();
        }

        /// <summary>
        /// 从服务器加载品牌列表
        /// </summary>
        public void LoadData()
        {
            // The wait shown here is cancelled inside CheckResult once a reply arrives.
            Utility.ShowWait(this, null);
            parent.SetFormStatus("正在加载...");
            // The list is about to be cleared and rebuilt, so Delete is disabled until the user
            // selects a row again.
            btnDelete.Enabled = false;
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += new DoWorkEventHandler(requestWorker_DoWork);
            worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestListWorker_RunWorkerCompleted);
            NameValueCollection col = new NameValueCollection();
            col.Add("service", "CategoryService");
            col.Add("action", "GetProductBrandList");
            // The brand list is requested for the organization of the logged-in ticket.
            col.Add("param1", Utility.Ticket.OrganId);
            worker.RunWorkerAsync(col);
        }

        /// <summary>
        /// Runs on a worker thread and is shared by the list and delete requests; it takes the
        /// request fields from e.Argument and returns a ResponseResult holding the body text and
        /// HTTP status.
        /// </summary>
        private void requestWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            MyWebClient webClient = new MyWebClient();
            webClient.Encoding = Encoding.UTF8;
            ResponseResult result = new ResponseResult();
            result.Text = webClient.Post(Utility.GetHttpServerAddress(), (NameValueCollection)e.Argument);
            result.Status = webClient.StatusCode;
            e.Result = result;
        }

        /// <summary>
        /// 成功时返回 true，否则显示错误
        /// </summary>
        private bool CheckResult(RunWorkerCompletedEventArgs e)
        {
            // Handles two kinds of failure in order: a non-OK HTTP status, then an OK reply whose
            // body parses as an error. The wait is cancelled first so no error dialog appears
            // under the wait overlay.
            ResponseResult result = e.Result as ResponseResult;
            Utility.CancelWait(this);
            if (!result.Status.Equals(HttpStatusCode.OK))
            {
                Utility.ShowError(Utility.ParseError(result.Status));
                return false;
            }
            ResponseError error = Utility.ParseError(result.Text);
            if (error != null)
            {
                Utility.ShowError(error);
                return false;
            }
            return true;
        }

        private void requestListWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The tab may be closed before the reply arrives; in that case none of its controls
            // are touched.
            if (this.IsDisposed || !CheckResult(e))
            {
                return;
            }
            // The cache is replaced before the list is rebuilt, and each item's Tag keeps its
            // ProductCategory so btnDelete_Click can read the id back.
            AppCache.ProductBrandList = ProductCategory.ParseJSONArray(((ResponseResult)e.Result).Text);
            lstBrands.Items.Clear();
            foreach (ProductCategory brand in AppCache.ProductBrandList)
            {
                ListViewItem item = new ListViewItem(brand.CategoryName);
                item.Tag = brand;
                lstBrands.Items.Add(item);
            }
            parent.SetFormStatus(string.Format("共 {0} 个对象", AppCache.ProductBrandList.Count));
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            ProductCategory brand = new ProductCategory();
            // A new brand is a child of the brand root, and the dialog receives the same value
            // cast to CategoryType.
            brand.ParentId = BrandRootId;
            brand.ParentName = "产品品牌";
            FrmBrandCategoryAdd dlg = new FrmBrandCategoryAdd(this, (CategoryType)BrandRootId, "产品品牌 - 新增", "上级", "品牌名称", brand);
            dlg.ShowDialog(this);
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            // Guards against a click with no selection, although the button is normally disabled
            // then.
            if (lstBrands.SelectedItems.Count <= 0)
            {
                return;
            }
            ProductCategory brand = (ProductCategory)lstBrands.SelectedItems[0].Tag;
            if (Utility.ShowConfirmDialog(string.Format("确定要删除“{0}”吗？", brand.CategoryName)))
            {
                Utility.ShowWait(this, null);
                BackgroundWorker worker = new BackgroundWorker();
                worker.DoWork += new DoWorkEventHandler(requestWorker_DoWork);
                worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestDeleteWorker_RunWorkerCompleted);
                NameValueCollection col = new NameValueCollection();
                col.Add("service", "CategoryService");
                col.Add("action", "Delete");
                // The server deletes by category id, taken from the selected item's Tag.
                col.Add("param1", brand.CategoryId.ToString());
                worker.RunWorkerAsync(col);
            }
        }

        private void requestDeleteWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (!this.IsDisposed && CheckResult(e))
            {
                // Reloading refreshes the list and the cache and disables Delete again.
                LoadData();
            }
        }

        private void lstBrands_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnDelete.Enabled = lstBrands.SelectedItems.Count > 0;
        }

        private void btnRefresh_Click(object sender, EventArgs e)
        {
            LoadData();
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            // Closes the whole form that hosts this tab, not only the tab.
            this.ParentForm.Close();
        }
    }
}
