/*
 * Shows the organisation's product categories as a tree built from a list fetched from the HTTP
 * server, lets the user add, edit and delete categories, and imports a seller's own categories
 * from Taobao. LoadData posts a request on a background worker, and bindList stores the parsed
 * list in AppCache.ProductCategoryList and rebuilds the tree by matching each ParentId to a node's
 * CategoryId, starting from a root whose Tag is 1. Each node's Tag holds its category id, and
 * selectedCategoryId remembers the last selection so it is reselected after every reload and used
 * as the default parent for imports. Deleting or importing calls LoadData again once the server
 * reports success. The import uses two reusable workers in sequence: one fetches the seller
 * categories, the user checks some in a dialog, and the other creates them one by one on the
 * server.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text;
using System.ComponentModel;
using System.Net;
using System.Windows.Forms;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Trans;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Components.Enumerations;
using Top.Api.Request;
using Top.Api.Response;

namespace Evmenia.DranoNo.Windows.WinForms
{
    public partial class TabProductCategory : UserControl
    {
        /// <summary>
        /// Index 0 is the closed-folder icon and index 1 the open-folder icon; the expand and
        /// collapse handlers switch node images by these indexes.
        /// </summary>
        private ImageList iconList = new ImageList();
        private Main parent;
        private bool isRefresh = false;
        /// <summary>
        /// Id of the category to reselect after the tree is rebuilt; 1 is the root node's Tag, so
        /// the root is selected until the user picks another node.
        /// </summary>
        private int selectedCategoryId = 1;
        /// <summary>
        /// True until the first bindList completes; every later bind also tells the product list
        /// tab to rebind its categories.
        /// </summary>
        private bool firstTime = true;
        /// <summary>
        /// Kept in fields so each worker is created and wired once; later calls reuse it, and the
        /// IsBusy checks stop a second run while one is active.
        /// </summary>
        private BackgroundWorker requestTaobaoWorker = null;
        private BackgroundWorker requestImportWorker = null;

        public TabProductCategory(Main parent)
        {
            // The main form receives the status-bar text set while loading and after binding.
            this.parent = parent;
            InitializeComponent();

            // The order matters: index 0 must be the closed folder and index 1 the open folder.
            iconList.Images.Add(Evmenia.DranoNo.Windows.Properties.Resources.folder_close);
            iconList.Images.Add(Evmenia.DranoNo.Windows.Properties.Resources.folder_open);
            treeView1.ImageList = iconList;

            // The import drop-down appears only when enabled Taobao statuses are cached and
            // Utility.IsJoinInTop returns true.
            if (AppCache.EnableTaobaoStatusList.Count > 0)
            {
                this.ddlImport.Visible = Utility.IsJoinInTop();
            }
            else
            {
                this.ddlImport.Visible = false;
            }
        }

        private void TabProductCategory_Load(object sender, EventArgs e)
        {
            Utility.WriteLine("TabProductCategory_Load");

            LoadData();
        }

        /// <summary>
        /// 加载产品类别数据
        /// </summary>
        public void LoadData()
        {
            // The wait indicator is cancelled in requestListWorker_RunWorkerCompleted.
            Utility.ShowWait(this, null);
            parent.SetFormStatus("正在加载...");

            // A new worker is made per call, so calling LoadData while a load is running starts a
            // second request in parallel instead of being refused.
            BackgroundWorker requestListWorker = new BackgroundWorker();
            requestListWorker.DoWork += new DoWorkEventHandler(requestListWorker_DoWork);
            requestListWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestListWorker_RunWorkerCompleted);
            requestListWorker.RunWorkerAsync();

            // Both buttons stay disabled until AfterSelect runs on the rebuilt tree and enables
            // them for a non-root node.
            this.btnEdit.Enabled = false;
            this.btnDelete.Enabled = false;
        }

        /// <summary>
        /// 设置类别列表到树中
        /// </summary>
        /// <param name="result"></param>
        private void bindList(string result)
        {
            if (AppCache.ProductCategoryList != null)
            {
                AppCache.ProductCategoryList.Clear();
            }

            // The tree builder and findCategory both read this cached list, so it must be replaced
            // before the tree is built.
            AppCache.ProductCategoryList = ProductCategory.ParseJSONArray(result);

            if (!firstTime)
            {
                RefreshTabProduct();
            }

            parent.SetFormStatus(string.Format("共 {0} 个对象", AppCache.ProductCategoryList.Count));
            treeView1.Nodes.Clear();
            // The root is a synthetic node with Tag 1, not a category from the list; categories
            // whose ParentId is 1 become its children.
            TreeNode root = new TreeNode("产品类别");
            root.Tag = 1;
            treeView1.Nodes.Add(root);

            addChildNode(root);

            if (isRefresh)
            {
                isRefresh = false;
            }

            treeView1.ExpandAll();
            this.ActiveControl = treeView1;

            // Setting SelectedNode raises AfterSelect, which updates selectedCategoryId and the
            // edit and delete buttons for the node found.
            SelectNode(treeView1.Nodes[0], this.selectedCategoryId);
            firstTime = false;
        }

        /// <summary>
        /// Depth-first: for each node, its children are the cached categories whose ParentId equals
        /// the node's Tag, and each child is expanded the same way.
        /// </summary>
        private void addChildNode(TreeNode parent)
        {
            foreach (ProductCategory category in findChilds((int)parent.Tag))
            {
                TreeNode childNode = new TreeNode(category.CategoryName);
                childNode.Tag = category.CategoryId;
                parent.Nodes.Add(childNode);
                addChildNode(childNode);
            }
        }

        /// <summary>
        /// Linear scan of the cache, so building the tree scans the whole list once per node. An
        /// empty result ends the recursion in addChildNode.
        /// </summary>
        private List<ProductCategory> findChilds(int pid)
        {
            List<ProductCategory> childs = new List<ProductCategory>();
            foreach (ProductCategory category in AppCache.ProductCategoryList)
            {
                if (category.ParentId == pid)
                {
                    childs.Add(category);
                }
            }
            return childs;
        }

        /// <summary>
        /// Returns the first cached category with the given id, or null when none matches.
        /// </summary>
        private ProductCategory findCategory(int cid)
        {
            foreach (ProductCategory category in AppCache.ProductCategoryList)
            {
                if (category.CategoryId == cid)
                {
                    return category;
                }
            }

            return null;
        }

        /// <summary>
        /// Depth-first search from the given node; if no node carries the id, for example after
        /// that category was deleted, the selection is left as it is.
        /// </summary>
        private void SelectNode(TreeNode parent, int cid)
        {
            if ((int)parent.Tag == cid)
            {
                treeView1.SelectedNode = parent;
                return;
            }

            foreach (TreeNode childNode in parent.Nodes)
            {
                SelectNode(childNode, cid);
            }
        }

        /// <summary>
        /// Runs off the UI thread; posts the service, action and the organisation id from the login
        /// ticket, and hands the body and HTTP status to the completion handler.
        /// </summary>
        private void requestListWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            MyWebClient webClient = new MyWebClient();
            webClient.Encoding = Encoding.UTF8;

            NameValueCollection col = new NameValueCollection();
            col.Add("service", "CategoryService");
            col.Add("action", "GetProductCategoryList");
            col.Add("param1", Utility.Ticket.OrganId);

            ResponseResult result = new ResponseResult();
            result.Text = webClient.Post(Utility.GetHttpServerAddress(), col);
            result.Status = webClient.StatusCode;
            webClient = null;
            e.Result = result;
        }

        private void requestListWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The control may have been disposed while the request was in flight; the handler then
            // returns before touching any control.
            if (this.IsDisposed) return;

            ResponseResult result = e.Result as ResponseResult;
            Utility.CancelWait(this);

            #region
            ResponseError error = null;
            // Two kinds of failure: a non-OK status is reported from the status code, while an OK
            // response can still carry an error that ParseError finds in the body. Only an OK body
            // without an error is bound.
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                error = Utility.ParseError(result.Text);
                if (error == null)
                {
                    bindList(result.Text);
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
            #endregion
        }

        private void treeView1_AfterExpand(object sender, TreeViewEventArgs e)
        {
            // Open-folder image on expand, closed-folder image on collapse.
            e.Node.ImageIndex = 1;
        }

        private void treeView1_AfterCollapse(object sender, TreeViewEventArgs e)
        {
            e.Node.ImageIndex = 0;
        }

        private void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {
            Utility.WriteLine(e.Node.Text + " is selected");
            // Remembered so bindList can restore this selection after a reload and so an import
            // uses it as the default parent.
            this.selectedCategoryId = (int)e.Node.Tag;
            if (!e.Node.IsExpanded)
            {
                e.Node.Expand();
            }

            // The root (Tag 1) is not a real category, so it can be neither edited nor deleted.
            if ((int)e.Node.Tag != 1)
            {
                this.btnEdit.Enabled = true;
                this.btnDelete.Enabled = true;
            }
            else
            {
                this.btnEdit.Enabled = false;
                this.btnDelete.Enabled = false;
            }
        }

        private void btnEdit_Click(object sender, EventArgs e)
        {
            if (treeView1.SelectedNode != null)
            {
                if ((int)treeView1.SelectedNode.Tag != 1)
                {
                    ProductCategory category = findCategory((int)treeView1.SelectedNode.Tag);
                    if (category != null)
                    {
                        // A non-root node always has a parent node, at least the root, whose text
                        // is passed to the dialog as the parent name.
                        category.ParentName = treeView1.SelectedNode.Parent.Text;
                        Utility.WriteLine("edit:" + category.CategoryName);

                        FrmProductCategoryEdit dlg = new FrmProductCategoryEdit(this, CategoryType.Category, "产品类别 - 编辑", null, null, category);
                        dlg.ShowDialog(this);
                    }
                }
            }
        }

        /// <summary>
        /// 刷新产品列表Tab页
        /// </summary>
        private void RefreshTabProduct()
        {
            // Reaches the product list through the hosting form by the control names tabHolder,
            // tabProduct and ctlProduct; these strings must match those controls' names.
            FrmBasicDataTabHolder holder = this.FindForm() as FrmBasicDataTabHolder;
            TabControl tabHolder = (TabControl)holder.Controls["tabHolder"];
            TabPage pageProduct = tabHolder.TabPages["tabProduct"];
            TabProductList tabProduct = pageProduct.Controls["ctlProduct"] as TabProductList;
            if (tabProduct != null)
            {
                tabProduct.bindCategoryList();
            }
        }

        private void treeView1_Leave(object sender, EventArgs e)
        {
            // Leaving the tree disables edit and delete; selecting a non-root node again
            // re-enables them.
            this.btnEdit.Enabled = false;
            this.btnDelete.Enabled = false;
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            if (treeView1.SelectedNode != null)
            {
                if ((int)treeView1.SelectedNode.Tag != 1)
                {
                    // Asks for confirmation using the node's text before any request is sent.
                    if (Utility.ShowConfirmDialog(string.Format("确定要删除“{0}”吗？", treeView1.SelectedNode.Text)))
                    {
                        ProductCategory category = findCategory((int)treeView1.SelectedNode.Tag);
                        if (category != null)
                        {
                            Utility.ShowWait(this, null);

                            BackgroundWorker requestDeleteWorker = new BackgroundWorker();
                            requestDeleteWorker.DoWork += new DoWorkEventHandler(requestDeleteWorker_DoWork);
                            requestDeleteWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestDeleteWorker_RunWorkerCompleted);
                            // The category id travels as the worker argument and is sent as param1
                            // in string form.
                            requestDeleteWorker.RunWorkerAsync(category.CategoryId);
                        }
                    }
                }
            }
        }

        private void requestDeleteWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            MyWebClient webClient = new MyWebClient();
            webClient.Encoding = Encoding.UTF8;

            NameValueCollection col = new NameValueCollection();
            col.Add("service", "CategoryService");
            col.Add("action", "Delete");
            col.Add("param1", e.Argument.ToString());

            ResponseResult result = new ResponseResult();
            result.Text = webClient.Post(Utility.GetHttpServerAddress(), col);
            result.Status = webClient.StatusCode;
            webClient = null;
            e.Result = result;
        }

        private void requestDeleteWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed) return;

            ResponseResult result = e.Result as ResponseResult;
            Utility.CancelWait(this);

            #region
            ResponseError error = null;
            // On success the whole list is reloaded rather than removing the node locally, so the
            // tree shows what the server now holds.
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                error = Utility.ParseError(result.Text);
                if (error == null)
                {
                    LoadData();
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
            #endregion
        }

        /// <summary>
        /// Opens the add dialog; the ProductCategory built here carries only the intended parent's
        /// id and name, taken from the selected node.
        /// </summary>
        private void toolStripButton1_Click(object sender, EventArgs e)
        {
            ProductCategory parent = null;
            if (treeView1.SelectedNode != null)
            {
                if ((int)treeView1.SelectedNode.Tag != 1)
                {
                    ProductCategory selectNode = findCategory((int)treeView1.SelectedNode.Tag);
                    parent = new ProductCategory();
                    parent.ParentId = selectNode.CategoryId;
                    parent.ParentName = selectNode.CategoryName;
                }
            }
            // With nothing or only the root selected, the new category goes under the root, id 1.
            if (parent == null)
            {
                parent = new ProductCategory();
                parent.ParentId = 1;
                parent.ParentName = "[顶层类别]";
            }

            Utility.WriteLine("Add child from " + parent.ParentName);

            FrmProductCategoryAdd dlg = new FrmProductCategoryAdd(this, CategoryType.Category, "产品类别 - 新增", null, null, parent);
            dlg.ShowDialog(this);
        }

        private void btnRefresh_Click(object sender, EventArgs e)
        {
            LoadData();
            isRefresh = true;
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            this.ParentForm.Close();
        }

        private void TabProductCategory_Enter(object sender, EventArgs e)
        {
            Utility.WriteLine("TabProductCategory_Enter");
        }

        private void itemFromTaobao_Click(object sender, EventArgs e)
        {
            if (!Utility.IsJoinInTop())
            {
                MessageBox.Show("目前只支持淘宝/天猫平台导入类别");
                return;
            }

            LoadTaobaoData();
            // RunWorkerAsync returns at once, so this runs before the fetch finishes; the
            // selection stored here becomes the parent for imported categories whose parent is not
            // imported with them.
            if (treeView1.SelectedNode != null)
            {
                this.selectedCategoryId = (int)treeView1.SelectedNode.Tag;
            }
        }

        public void LoadTaobaoData()
        {
            // A click while the fetch is running is only logged and ignored.
            if (requestTaobaoWorker != null && requestTaobaoWorker.IsBusy)
            {
                Utility.WriteLine("正在加载，请等待...");
                return;
            }
            Utility.ShowWait(this, null);

            if (requestTaobaoWorker == null)
            {
                requestTaobaoWorker = new BackgroundWorker();
                requestTaobaoWorker.DoWork += new DoWorkEventHandler(requestTaobaoWorker_DoWork);
                requestTaobaoWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestTaobaoWorker_RunWorkerCompleted);
            }

            requestTaobaoWorker.RunWorkerAsync();
        }

        private void requestTaobaoWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Asks for the seller-category list of the first cached Taobao status's nick, signed
            // with the main app key and secret and the session key for TBMainNick.
            SellercatsListGetRequest req = new SellercatsListGetRequest();
            req.Nick = AppCache.FirstTaobaoStatus.Nick;

            Windows.Trans.TopClient client = new Windows.Trans.TopClient(Utility.TaoBaoMainAppkey, Utility.TaoBaoMainAppSecret, Utility.GetSessionKey(TBMainNick));
            SellercatsListGetResponse rsp = client.Request<SellercatsListGetResponse>(req);
            e.Result = rsp;
        }

        /// <summary>
        /// Nick of the first cached status whose Platform is 1 or less, or an empty string when
        /// none matches or the list is null or empty.
        /// </summary>
        public static string TBMainNick
        {
            get
            {
                if (AppCache.TaobaoStatusList != null && AppCache.TaobaoStatusList.Count > 0)
                {
                    foreach (TaobaoStatus ts in AppCache.TaobaoStatusList)
                    {
                        if (ts.Platform <= 1)
                        {
                            return ts.Nick;
                        }
                    }
                }

                return string.Empty;
            }
        }

        private void requestTaobaoWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed) return;

            Utility.CancelWait(this);

            // A null result is reported to the user as the service being busy.
            if (e.Result == null)
            {
                MessageBox.Show("查询类别失败:淘宝服务正忙，请稍后再试");
                return;
            }

            SellercatsListGetResponse response = e.Result as SellercatsListGetResponse;
            if (response.IsError)
            {
                MessageBox.Show("查询类别失败:" + response.ErrMsg);
                return;
            }

            // No seller categories in the response means the seller defined none, so nothing is
            // offered for import.
            if (response.SellerCats == null)
            {
                MessageBox.Show("店主没有自定义分类");
                return;
            }

            List<ProductCategory> list = new List<ProductCategory>();
            ProductCategory category;
            // Cid and ParentCid keep the Taobao hierarchy in CategoryId and ParentId so
            // findParentId can later link a child to its newly created parent.
            foreach (Top.Api.Domain.SellerCat sc in response.SellerCats)
            {
                category = new ProductCategory();
                category.CategoryId = (int)sc.Cid;
                category.ParentId = (int)sc.ParentCid;
                category.CategoryName = sc.Name;
                list.Add(category);
            }

            DlgSelectTBCategory dlg = new DlgSelectTBCategory();
            dlg.TipMessage = "请选择要导入的类别(点击名称可以重命名)";
            dlg.CategoryList = list;
            // Only the categories checked in the dialog are imported.
            if (dlg.ShowDialog(this).Equals(DialogResult.OK))
            {
                ImportCatetory(dlg.CheckedList);
            }
        }

        /// <summary>
        /// 导入类别
        /// </summary>
        /// <param name="list">类别列表</param>
        private void ImportCatetory(List<ProductCategory> list)
        {
            // A new import while one is still running is dropped without a message.
            if (requestImportWorker != null && requestImportWorker.IsBusy)
            {
                return;
            }
            // The progress maximum is the item count, matching the processed count reported after
            // each item.
            Utility.ShowProgressBar(this, list.Count, "正在准备...");

            if (requestImportWorker == null)
            {
                requestImportWorker = new BackgroundWorker();
                requestImportWorker.DoWork += new DoWorkEventHandler(requestImportWorker_DoWork);
                requestImportWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestImportWorker_RunWorkerCompleted);
                requestImportWorker.WorkerReportsProgress = true;
                requestImportWorker.ProgressChanged += new ProgressChangedEventHandler(requestImportWorker_ProgressChanged);
            }

            requestImportWorker.RunWorkerAsync(list);
        }

        /// <summary>
        /// Creates categories one at a time in list order. Example: A (cid 10) and then its child B
        /// (cid 11, ParentCid 10); A is created under selectedCategoryId and gets server id 57,
        /// then B finds A and is created under 57. In the reverse order B would go under
        /// selectedCategoryId, because A's TemplateId would still be 0.
        /// </summary>
        private void requestImportWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            List<ProductCategory> categoryList = e.Argument as List<ProductCategory>;

            //导入状态计数器
            int processCount = 0;
            int successCount = 0;

            int parentId;
            int templateId;
            foreach (ProductCategory category in categoryList)
            {
                parentId = findParentId(categoryList, category.ParentId);

                //创建一条产品类别
                templateId = CreateCategory(category, parentId);
                // Any id above zero counts as success and is stored so later children can find
                // their parent.
                if (templateId > 0)
                {
                    category.TemplateId = templateId;
                    successCount++;
                }

                //报告状态
                processCount++;
                // The percentage argument carries the processed count, not a percent, and
                // UserState carries the success count; the progress handler shows both.
                requestImportWorker.ReportProgress(processCount, successCount);
            }

            // Result is {succeeded, failed}, with failed being the list count minus the successes.
            e.Result = new int[] { successCount, categoryList.Count - successCount };
        }

        private void requestImportWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            Utility.SetProgressBar(this, e.ProgressPercentage, "正在导入，已成功 " + e.UserState + " 个...");
        }

        /// <summary>
        /// Matches only parents created earlier in this run, by TemplateId above zero; otherwise
        /// falls back to the remembered selection.
        /// </summary>
        private int findParentId(List<ProductCategory> categoryList, int pid)
        {
            foreach (ProductCategory category in categoryList)
            {
                if (category.TemplateId > 0 && category.CategoryId == pid)
                {
                    return category.TemplateId;
                }
            }

            return selectedCategoryId;
        }

        /// <summary>
        /// 创建类别
        /// </summary>
        /// <param name="category">创建对象</param>
        /// <param name="parentId">父类别id</param>
        /// <returns></returns>
        private int CreateCategory(ProductCategory category, int parentId)
        {
            // Overwrites the organisation and parent id on the passed object before serialising,
            // so the Taobao parent id is replaced by the server-side parent id.
            category.OrganId = Utility.Ticket.OrganId;
            category.ParentId = parentId;

            MyWebClient webClient = new MyWebClient();
            webClient.Encoding = Encoding.UTF8;

            NameValueCollection col = new NameValueCollection();
            col.Add("service", "CategoryService");
            col.Add("action", "Create");
            col.Add("param1", category.ToJSONString());

            ResponseResult result = new ResponseResult();
            result.Text = webClient.Post(Utility.GetHttpServerAddress(), col);
            result.Status = webClient.StatusCode;
            webClient = null;

            #region
            ResponseError error = null;
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                error = Utility.ParseError(result.Text);
                if (error == null)
                {
                    // On success the response body is the new category's id.
                    return int.Parse(result.Text);
                }
            }
            #endregion

            // -1 for a non-OK status or an error body, which the caller counts as a failure.
            return -1;
        }

        private void requestImportWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // An exception thrown in DoWork arrives here; the progress bar is removed and the
            // message shown.
            if (e.Error != null)
            {
                Utility.CancelProgressBar(this);
                MessageBox.Show("导入类别失败:" + e.Error.Message);
                return;
            }

            if (e.Result != null)
            {
                Utility.CancelProgressBar(this);

                int[] result = e.Result as int[];
                int success = result[0];
                int failed = result[1];
                MessageBox.Show("成功导入 " + success + " 个类别" + (failed > 0 ? "，失败 " + result[1] + " 个" : ""));

                // The tree is reloaded only when at least one category was created.
                if (success > 0)
                {
                    LoadData();
                }
            }
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            Utility.OpenWebUrl("http://www.inventory-help.example/help/category.htm");
        }
    }
}
