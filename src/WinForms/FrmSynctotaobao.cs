/*
 * Builds a form for choosing products whose stock is pushed to online shops, and gathers the stock
 * figures those pushes are based on. On load it fills the stock-formula choices and the warehouse
 * menu, adds one column and one checkbox per qualifying shop, reads the stored settings, and then
 * builds the category tree and the product rows. When the form is entered, a short background
 * delay leads to a modal trade-loading dialog and then to GetStockList. GetStockList starts a
 * worker that posts to the HTTP server for stock rows and collects the quantities locked by
 * unshipped orders in each enabled shop. The fields keyword, currentCategoryId and
 * PreselectedItemIds filter what bindList shows, and staticColCount marks where the shop columns
 * begin.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Trans;
using Evmenia.DranoNo.Windows.Dbase;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Properties;
using System.Collections.Specialized;
using Jayrock.Json;
using Top.Api.Domain;
using System.Drawing;

namespace Evmenia.DranoNo.Windows.WinForms {
    public partial class FrmSynctotaobao : Form {
        /// <summary>
        /// The value 1 is the tag of the root node made by bindCategoryList, and bindList treats 1
        /// as "every category".
        /// </summary>
        private int currentCategoryId = 1;
        private Main parent;
        private Dictionary<string, ColumnHeader> shopHeaders;
        /// <summary>
        /// Holds the number of designer columns, captured in Load before any shop column is added.
        /// SetShopColsBgColor starts at this index, so it touches only shop columns.
        /// </summary>
        private int staticColCount;
        private List<Stock> stockList;
        private List<TopOrderStock> topOrderStockList;
        /// <summary>
        /// When this is non-null, bindList shows only these item ids and checks each row it shows.
        /// When it is null, there is no id filter.
        /// </summary>
        private List<int> preselectedItemIds;
        public List<int> PreselectedItemIds {
            get { return preselectedItemIds; }
            set { preselectedItemIds = value; }
        }
        /// <summary>
        /// bindList lower-cases the product fields but not this value, so it must already be lower
        /// case to match. Shelf must match exactly; the other fields match as substrings.
        /// </summary>
        private string keyword;
        private bool onlyHadStockSku;
        private BackgroundWorker requestStockWorker;
        private BackgroundWorker requestSyncStockWorker;
        private int progress1;
        private int sotckExpress;
        private DlgSearch dlgSearch;
        private int lastFindPosition;
        /// <summary>
        /// An empty array used only as a monitor object. Its contents carry no meaning.
        /// </summary>
        private object syncStockLocker = new byte[0];
        private ListViewItem lastMouseHoverRow;
        private string refrainOversold = string.Empty;
        private Dictionary<string,double> ratioMap = new Dictionary<string,double>();
        private static bool autoOnsale;
        private static MessageIdCache requestTooFastCache;
        private static MessageIdCache promotionIdCache;

        private IContainer components;
        private TreeListView treeListView1;
        private ColumnHeader colName;
        private ColumnHeader colCode;
        private ColumnHeader colCategory;
        private ColumnHeader colStock;
        private ColumnHeader colTo;
        private Panel panel1;
        private Button btnDeselect;
        private Button btnSelectAll;
        private GroupBox chkShops;
        private FlowLayoutPanel pnlShops;
        private GroupBox groupBox1;
        private Panel panel2;
        private ToolStrip toolStrip1;
        private ToolStripButton btnStop;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripButton btnBack;
        private ToolStripButton btnRefresh;
        private ToolStripButton btnHelp;
        private ToolStripButton btnSync;
        private ColumnHeader colVirtual;
        private CheckBox chkAutoOnsale;
        private Panel panel3;
        private GroupBox groupBox2;
        private Label label1;
        private ComboBox cmbExpress;
        private ColumnHeader colLocked;
        private ToolStripButton btnSearch;
        private Button btnSetVirtualNum;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem menuCheckAll;
        private ToolStripMenuItem menuInversion;
        private ToolStripMenuItem menuUnChecked;
        private GroupBox groupBox3;
        private CheckBox chkLockWaitPay;
        private CheckBox chkIgnoreVirtual;
        private ToolStripMenuItem menuSetVirtualNum;
        private ToolStripSeparator toolStripSeparator2;
        private FormatTextBox txtVirtualNum;
        private SplitContainer splitContainer1;
        private TreeView treeView1;
        private ToolStripDropDownButton ddlWareHouse;
        private ToolStripMenuItem toolStripMenuItem1;
        private ToolTip toolTip1;
        private ToolStripDropDownButton ddlExport;
        private ToolStripMenuItem btnExportToExcel;
        private CheckBox chkAllShops;
        private Button btnRatio;

        public FrmSynctotaobao() {
            InitializeComponent();
        }

        /// <summary>
        /// The category tree's image list uses index 0 for a closed folder and index 1 for an open
        /// one.
        /// </summary>
        public FrmSynctotaobao(Main parent) {
            this.parent = parent;
            InitializeComponent();
            ImageList imageList1 = new ImageList();
            imageList1.Images.Add(Resources.folder_close);
            imageList1.Images.Add(Resources.folder_open);
            this.treeView1.ImageList = imageList1;
        }

        private void Synctotaobao_Load(object sender, EventArgs e) {

            // The four stock formulas are: actual stock; actual plus virtual base; actual plus
            // virtual base minus locked items; actual minus locked items. Index 2 makes the
            // formula that adds the virtual base and subtracts locked items the default.
            cmbExpress.Items.Add("实际库存");
            cmbExpress.Items.Add("实际库存+虚拟底数");
            cmbExpress.Items.Add("实际库存+虚拟底数-锁定宝贝");
            cmbExpress.Items.Add("实际库存-锁定宝贝");
            cmbExpress.SelectedIndex = 2;

            ddlWareHouse.DropDownItems.Clear();
            foreach (WareHouse l in AppCache.WareHouseList) {
                if (!AppCache.IsVirtualWareHouse(l.Name)) {
                    // The "√ " prefix marks a warehouse as selected. The Tag carries the
                    // WareHouseId, and virtual warehouses are left out.
                    ddlWareHouse.DropDownItems.Add("√ " + l.Name).Tag = l.WareHouseId;
                }
            }

            //add image list;
            ImageList iconList = new ImageList();
            iconList.Images.Add(Resources.product_16);
            iconList.Images.Add(Resources.icon_attr16);
            this.treeListView1.SmallImageList = iconList;
            // This must be read before the shop checkboxes below are checked. Checking one fires
            // chkShop_CheckedChanged, which appends a column.
            staticColCount = this.treeListView1.Columns.Count;
            shopHeaders = new Dictionary<string, ColumnHeader>();

            // Shops whose nick starts with any listed prefix get no column. Headers are keyed by
            // nick, so two enabled shops with the same nick would make Dictionary.Add throw.
            foreach (TaobaoStatus status in AppCache.EnableTaobaoStatusList) {
                if (!status.Nick.StartsWith("WD:") && !status.Nick.StartsWith("ZH:") && !status.Nick.StartsWith("PD:") && !status.Nick.StartsWith("AS:")
                    && !status.Nick.StartsWith("DY:") && !status.Nick.StartsWith("HS:") && !status.Nick.StartsWith("WX:") && !status.Nick.StartsWith("KS:")) {
                    ColumnHeader shopHeader = new ColumnHeader();
                    shopHeader.Text = status.Nick;
                    shopHeader.Width = 160;
                    shopHeader.Name = status.Nick;
                    shopHeaders.Add(status.Nick, shopHeader);
                    CheckBox chkShop = new CheckBox();
                    chkShop.Text = status.Nick;
                    // The handler is attached before Checked is set to true, so setting it adds
                    // the shop's column right away.
                    chkShop.CheckedChanged += new EventHandler(chkShop_CheckedChanged);
                    chkShop.Tag = status.Nick;
                    chkShop.Checked = true;
                    chkShop.AutoSize = true;
                    this.pnlShops.Controls.Add(chkShop);
                }
            }

            // This uses a wider prefix exclusion and also skips nicks listed in UnfenxiaoNicks.
            // Both setting strings are read as lists in which each nick is followed by a comma.
            var list = new List<TaobaoStatus>();
            foreach (TaobaoStatus status in AppCache.EnableTaobaoStatusList) {
                if (!status.Nick.StartsWith("JD:") && !status.Nick.StartsWith("AL:") && !status.Nick.StartsWith("AS:") && !status.Nick.StartsWith("WD:") && !status.Nick.StartsWith("YZ:") && !status.Nick.StartsWith("ZH:") && !status.Nick.StartsWith("PD:") && !status.Nick.StartsWith("DY:") && !status.Nick.StartsWith("KS:")
                    && !status.Nick.StartsWith("HS:") && !status.Nick.StartsWith("WX:")
                    && (UserSetting.UnfenxiaoNicks.IndexOf(status.Nick + ",") < 0)) {
                    // A nick not yet in FenxiaoNicks is collected for CheckFenxiaoNicks. A listed
                    // nick whose Fenxiao flag is still "0" is updated to true.
                    if (UserSetting.FenxiaoNicks.IndexOf(status.Nick + ",") < 0) {
                        list.Add(status);
                    }
                    else if ("0".Equals(status.Fenxiao)) {
                        UpdateFenxiao(status.Platform, status.UserId, true);
                    }
                }
            }
            // If any shop is unclassified, it is checked. Only when none is, and FenxiaoNicks
            // holds more than one character, are the fenxiao shops appended.
            if (list.Count > 0) {
                CheckFenxiaoNicks(list);
            }
            else if (UserSetting.FenxiaoNicks.Length > 1) {
                AppendFenXiaoShops();
            }


            // The checkboxes are set from settings before their handlers are attached, so this
            // first assignment does not fire the save handlers.
            chkLockWaitPay.Checked = AppCache.GetSystemSettingValue("LockWaitPay", "0").Equals("1");
            chkIgnoreVirtual.Checked = AppCache.GetSystemSettingValue("IgnoreVirtual", "0").Equals("1");
            chkAutoOnsale.Checked = Utility.TBAutoPublish;
            this.chkLockWaitPay.CheckedChanged += new System.EventHandler(this.chkLockWaitPay_CheckedChanged);
            this.chkIgnoreVirtual.CheckedChanged += new System.EventHandler(this.chkIgnoreVirtual_CheckedChanged);
            this.chkAutoOnsale.CheckedChanged += new System.EventHandler(this.chkAutoOnsale_CheckedChanged);
            bindCategoryList();
            bindList();
        }

        /// <summary>
        /// If the main nick's session key fails the check, the message "authorization failed,
        /// access denied" is shown and no stock is loaded.
        /// </summary>
        private void FrmSynctotaobao_Enter(object sender, EventArgs e) {            
            if (!Utility.CheckTopAppSessionKey(Utility.TaobaoMainNick, this)) {
                MessageBox.Show("授权失败，拒绝访问");
                return;
            }            
            BackgroundWorker stockWorker = new BackgroundWorker();
            stockWorker.DoWork += new DoWorkEventHandler(delayedWorker_DoWork);
            stockWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(delayedWorker_RunWorkerCompleted);
            stockWorker.RunWorkerAsync();
        }

        /// <summary>
        /// The 500 ms sleep runs on the worker thread, so the UI stays responsive before the trade
        /// dialog opens.
        /// </summary>
        private void delayedWorker_DoWork(object sender, DoWorkEventArgs e) {
            System.Threading.Thread.Sleep(500);
        }

        /// <summary>
        /// This runs after the delay, by which time the form may already be closed, so a disposed
        /// form skips the dialog and the stock request.
        /// </summary>
        private void delayedWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
            if (this.IsDisposed) return;
            DlgMultiLoadTrades tradesDlg = new DlgMultiLoadTrades();
            tradesDlg.ConfirmError = false;
            tradesDlg.ShowDialog(this);
            GetStockList();
        }

        /// <summary>
        /// The column is found by key because each header's Name is the nick. Added columns go to
        /// the end, so shop columns appear in the order they are checked.
        /// </summary>
        private void chkShop_CheckedChanged(object sender, EventArgs e) {
            var chk = (CheckBox)sender;
            if (chk.Checked) {
                this.treeListView1.Columns.Add(shopHeaders[chk.Tag.ToString()]);
            } else {
                this.treeListView1.Columns.RemoveByKey(chk.Tag.ToString());
            }

            // Every row's shop cells are padded and blanked, so any figures already shown in shop
            // columns are cleared whenever a shop is toggled.
            for (int i = 0; i < this.treeListView1.Items.Count; i++) {
                SetShopColsBgColor(this.treeListView1.Items[i]);
            }

            // The "all shops" handler is detached while it is unchecked, so clearing it does not
            // re-run that handler over every shop.
            if (!chk.Checked) {
                this.chkAllShops.CheckedChanged -= new EventHandler(this.chkAllShops_CheckedChanged);
                this.chkAllShops.Checked = false;
                this.chkAllShops.CheckedChanged += new EventHandler(this.chkAllShops_CheckedChanged);
            }
        }

        /// <summary>
        /// The root node's tag 1 matches the default currentCategoryId. The whole tree is expanded
        /// and the root is selected.
        /// </summary>
        private void bindCategoryList() {

            this.treeView1.Nodes.Clear();
            var n = new TreeNode("产品类别");
            n.Tag = 1;
            this.treeView1.Nodes.Add(n);
            addChildNode(n);
            this.treeView1.ExpandAll();
            this.treeView1.SelectedNode = this.treeView1.Nodes[0];
        }

        /// <summary>
        /// Recurses by ParentId, so the depth of the tree follows the depth of the category
        /// hierarchy.
        /// </summary>
        private void addChildNode(TreeNode parent) {
            foreach (ProductCategory category in findChilds((int)parent.Tag)) {
                TreeNode node = new TreeNode(category.CategoryName);
                node.Tag = category.CategoryId;
                parent.Nodes.Add(node);
                addChildNode(node);
            }
        }

        /// <summary>
        /// This is a linear scan per call, so building the tree costs categories × categories
        /// comparisons.
        /// </summary>
        private List<ProductCategory> findChilds(int pid) {
            List<ProductCategory> list = new List<ProductCategory>();
            foreach (ProductCategory category in AppCache.ProductCategoryList) {
                if (category.ParentId == pid) {
                    list.Add(category);
                }
            }
            return list;
        }

        private ProductCategory findCategory(int cid) {
            foreach (ProductCategory category in AppCache.ProductCategoryList) {
                if (category.CategoryId == cid) {
                    return category;
                }
            }
            return null;
        }

        /// <summary>
        /// Filters run in this order: preselected ids, keyword, category, then enabled status and
        /// code.
        /// </summary>
        private void bindList() {
            treeListView1.Items.Clear();
            // Each product row gets sub-items in this order: code, category, "0", virtual base,
            // "0", and an empty cell. Index 4, the virtual base, is shaded Azure.
            bool enableSku = Utility.EnableSkuMode;
            foreach (Product product in AppCache.ProductList) {
                if (PreselectedItemIds != null) {
                    if (!PreselectedItemIds.Contains(product.ItemId)) {
                        continue;
                    }
                }
                // A product passes if any product-level field matches. Otherwise, any one of its
                // SKU items matching is enough.
                if (!string.IsNullOrEmpty(this.keyword)) {
                    bool matched = false;
                    if (     product.Name.ToLower().IndexOf(this.keyword) >= 0
                        || product.Code.ToLower().IndexOf(this.keyword) >= 0
                        || product.Model.ToLower().IndexOf(this.keyword) >= 0
                        || product.Brand.ToLower().IndexOf(this.keyword) >= 0
                        || Utility.MatchBarcode(product.Barcode.ToLower(), this.keyword)
                        || product.Shelf.ToLower().Equals(this.keyword)) {
                        matched = true;
                    }
                    else if (product.SkuItems != null) {
                        foreach (SkuItem skuItem in product.SkuItems) {
                            if (skuItem.SkuCode.ToLower().IndexOf(this.keyword) >= 0
                                || skuItem.SkuName.ToLower().IndexOf(this.keyword) >= 0
                                || Utility.MatchBarcode(skuItem.Barcode.ToLower(), this.keyword)
                                || (skuItem.Shelf != null && skuItem.Shelf.ToLower().Equals(this.keyword))) {
                                matched = true;
                                break;
                            }
                        }
                    }
                    if (!matched) continue;
                }
                // Category 1 means all categories. Otherwise the product must be in the selected
                // category or in one of its descendants.
                if (this.currentCategoryId == 1 || product.CategoryId == this.currentCategoryId || AppCache.IsChildCategory(product.CategoryId, this.currentCategoryId)) {
                    // Only products whose Enable is "1" and whose code is non-blank and not "暂缺"
                    // ("temporarily missing") get a row.
                    if (product.Enable.Equals("1") && product.Code.Trim().Length > 0 && !product.Code.Equals("暂缺")) {
                        string title = null;
                        // Component (bundle) products get the "[组合]" (bundle) prefix in their
                        // title.
                        if (product.IsComponent == 1) {
                            title = "[组合]" + product.Name;
                        }
                        else {
                            title = product.Name;
                        }
                        TreeListViewItem parentItem = new TreeListViewItem(title, 0);
                        parentItem.SubItems.Add(product.Code);
                        parentItem.SubItems.Add(this.GetCategoryName(product.CategoryId));
                        parentItem.SubItems.Add("0");
                        string virtualNumStr = getVirtualNum(product);
                        parentItem.SubItems.Add(virtualNumStr);
                        parentItem.SubItems.Add("0");
                        parentItem.SubItems.Add(string.Empty);
                        parentItem.Tag = product;
                        parentItem.SubItems[4].BackColor = Color.Azure;

                        treeListView1.Items.Add(parentItem);
                        // In SKU mode there is one child row per SkuItem, tagged with its SkuCode.
                        // Otherwise there is one child per sale-prop text from TileSaleProps,
                        // tagged with that text. Children copy the parent's virtual-base string
                        // and carry the product in SubItems[5].Tag.
                        if (enableSku) {
                            if (product.SkuItems != null) {
                                foreach (SkuItem skuItem in product.SkuItems) {
                                    TreeListViewItem pm = new TreeListViewItem(skuItem.SkuName, 1);
                                    pm.SubItems.Add(skuItem.SkuCode);
                                    pm.SubItems.Add(string.Empty);
                                    pm.SubItems.Add("0");
                                    pm.SubItems.Add(virtualNumStr);
                                    pm.SubItems.Add("0");
                                    pm.SubItems.Add(string.Empty);
                                    pm.Tag = skuItem.SkuCode;
                                    pm.SubItems[4].BackColor = Color.Azure;
                                    pm.SubItems[5].Tag = product;
                                    parentItem.Items.Add(pm);
                                }
                            }
                        }
                        else {
                            List<string> propTextArray = Utility.TileSaleProps(product, 1);
                            if (propTextArray != null) {
                                for (int i = 0; i < propTextArray.Count; i++) {
                                    TreeListViewItem pm = new TreeListViewItem(propTextArray[i], 1);
                                    pm.SubItems.Add(string.Empty);
                                    pm.SubItems.Add(string.Empty);
                                    pm.SubItems.Add("0");
                                    pm.SubItems.Add(virtualNumStr);
                                    pm.SubItems.Add("0");
                                    pm.SubItems.Add(string.Empty);
                                    pm.Tag = propTextArray[i];
                                    pm.SubItems[4].BackColor = Color.Azure;
                                    pm.SubItems[5].Tag = product;
                                    parentItem.Items.Add(pm);
                                }
                            }
                        }
                        // This is called after the children are added, so the recursion pads their
                        // shop cells too and every row has as many cells as there are columns.
                        SetShopColsBgColor(parentItem);
                        // The first filter already let through only preselected ids, so any
                        // non-null list checks every product row shown here.
                        if (PreselectedItemIds != null) {
                            if (PreselectedItemIds.Contains(product.ItemId)) {
                                parentItem.Checked = true;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For example, with 7 static columns and two shop columns, a 7-cell row gains cells 7 and
        /// 8. Those cells are then tinted and blanked, and the same is done to all descendant rows.
        /// </summary>
        private void SetShopColsBgColor(TreeListViewItem item) {
            for (int i = staticColCount; i < this.treeListView1.Columns.Count; i++) {
                if (item.SubItems.Count - 1 < i) {
                    item.SubItems.Add(string.Empty);
                }
                item.SubItems[i].BackColor = Color.FromArgb(255, 249, 243);
                item.SubItems[i].Text = string.Empty;
            }
            if (item.Items.Count > 0) {
                foreach (TreeListViewItem subItem in item.Items) {
                    SetShopColsBgColor(subItem);
                }
            }
        }

        /// <summary>
        /// 获取产品的虚拟库存底数
        /// 组合产品虚拟库存底数 = Min 子产品虚拟库存数量 / 子产品组合数量
        /// </summary>
        /// <param name="product"></param>
        /// <returns></returns>
        private string getVirtualNum(Product product) {
            // An explicit TbVirtualNum on the product always wins, including on a component
            // product.
            if (product.TbVirtualNum.HasValue) {
                return ((int)product.TbVirtualNum).ToString();
            }

            // For example, child A has virtual 10 and count 3, which gives 3. Child B has virtual
            // 7 and count 2, which gives 3.5 truncated to 3. The result is 3. A child with no
            // virtual number, or with a count of 0 or less, forces 0, and a later child cannot
            // raise the minimum again.
            if (product.IsComponent==1 && product.ComponentList != null) {
                int minComponentNum = int.MaxValue;
                int temp;
                for (int i = 0; i < product.ComponentList.Count; i++) {
                    Evmenia.DranoNo.DataProviders.Entities.Component component = product.ComponentList[i];
                    Product childProduct = AppCache.GetProduct(component.CompItemId);
                    if (childProduct.TbVirtualNum.HasValue && component.Count > 0) {
                        temp = (int)((double)childProduct.TbVirtualNum.Value / component.Count);
                        if (temp < 0) {
                            temp = 0;
                        }
                        if (temp < minComponentNum) {
                            minComponentNum = temp;
                        }
                    }
                    else {
                        minComponentNum = 0;
                    }
                }
                // An empty component list leaves the sentinel untouched, so it becomes 0.
                if (minComponentNum == int.MaxValue) {
                    minComponentNum = 0;
                }
                return minComponentNum.ToString();
            }

            // Products with no value of their own and no components use the system-wide default,
            // which falls back to "0".
            return AppCache.GetSystemSettingValue("VirtualNumForTaobao","0");
        }

        /// <summary>
        /// An unknown category id gives an empty cell instead of an error.
        /// </summary>
        private string GetCategoryName(int cid) {
            ProductCategory category = AppCache.GetProductCategory(cid);
            if (category == null) {
                return string.Empty;
            }
            else {
                return category.CategoryName;
            }
        }

        private void GetStockList() {
            // A busy earlier worker is asked to cancel, and the UI thread sleeps 500 ms before a
            // fresh worker replaces the field.
            if (this.requestStockWorker != null && this.requestStockWorker.IsBusy) {
                this.requestStockWorker.CancelAsync();//request stock worker
                System.Threading.Thread.Sleep(500);
            }
            Utility.ShowWait(this, null);
            this.requestStockWorker = new BackgroundWorker();
            this.requestStockWorker.DoWork += new DoWorkEventHandler(requestStockWorker_DoWork);
            this.requestStockWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestStockWorker_RunWorkerCompleted);
            this.requestStockWorker.WorkerSupportsCancellation = true;
            this.requestStockWorker.RunWorkerAsync();
            // Refresh is disabled so the user cannot start an overlapping request while this one
            // runs.
            this.btnRefresh.Enabled = false;
        }

        /// <summary>
        /// On success the result is an object[] holding the List&lt;Stock&gt; and the
        /// List&lt;TopOrderStock&gt;. On a server error it is the ResponseError. On a non-OK HTTP
        /// status it stays null.
        /// </summary>
        private void requestStockWorker_DoWork(object sender, DoWorkEventArgs e) {
            BackgroundWorker worker = this.requestStockWorker;
            if (worker != null) {
                if (worker.CancellationPending) {
                    e.Cancel = true;
                    Utility.WriteLine("requestStockWorker Canceled on DoWork");
                }
            }
            MyWebClient client = new MyWebClient();
            client.Encoding = Encoding.UTF8;
            NameValueCollection param = new NameValueCollection();
            param.Add("service", "StockService");
            param.Add("action", "GetProductStocksList");
            ResponseResult responseResult = new ResponseResult();
            responseResult.Text = client.Post(Utility.GetHttpServerAddress(), param);
            responseResult.Status = client.StatusCode;
            client = null;
            ResponseError error = null;
            if (responseResult.Status.Equals(System.Net.HttpStatusCode.OK)) {
                error = Utility.ParseError(responseResult.Text);
                if (error == null) {
                    //第1步: 获取实际库存列表
                    List<Stock> sl = Stock.ParseJSONArray(responseResult.Text);
                    //第3步: 获取未发货订单所锁定的库存
                    List<TopOrderStock> l2 = this.GetAllLockedStocks();
                    e.Result = new Object[] { sl, l2 };
                } else {
                    e.Result = error;
                }
            }
        }

        //合并产品\颜色\尺码\仓库相同的库存
        private List<Stock> MergerStocks(List<Stock> list) {
            Dictionary<string, Stock> map = new Dictionary<string, Stock>();
            string key;
            Stock stock;
            foreach (Stock st in list) {
                key = st.ItemId + ":" + st.SpecProps + ":" + st.SkuCode;
                if (map.ContainsKey(key)) {
                    stock = map[key];
                    stock.EndNum += st.EndNum;
                }
                else {
                    map[key] = st;
                }
            }
            return new List<Stock>(map.Values);
        }

        //附加未发货的订单锁定的库存
        private void AttachLockedStocks(List<Stock> stockList, List<TopOrderStock> lockedStocks) {
            bool enableSku = Utility.EnableSkuMode;
            foreach (Stock stock in stockList) {
                foreach (TopOrderStock tos in lockedStocks) {
                    if (tos.ItemId == stock.ItemId) {
                        // A product-level stock row takes only locked entries that have neither a
                        // SKU code nor props.
                        if (stock.SkuCode == null && stock.SpecProps == null) { //商品未启用SKU
                            //当产品未启用SKU或款式时，被锁定的量就是宝贝的数量
                            if (tos.SkuCode == null && tos.SpecProps == null) {
                                stock.BeginNum += tos.Num;
                            }
                        }
                        else if (enableSku) {
                            //商品启用的SKU
                            if (tos.SkuCode != null && tos.SkuCode.Equals(stock.SkuCode)) {
                                stock.BeginNum += tos.Num;
                            }
                        }
                        else {
                            //商品启用的款式
                            if (string.IsNullOrEmpty(stock.SpecProps) && string.IsNullOrEmpty(tos.SpecProps)) {
                                //当宝贝未拆分时，被锁定的数量就是宝贝的数量
                                stock.BeginNum += tos.Num;
                            }
                            else if (stock.SpecProps != null && Prop.Equals(stock.SpecProps, tos.SpecProps)) {
                                stock.BeginNum += tos.Num;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Every enabled shop is queried here, without the nick-prefix filter used when building
        /// the columns in Load.
        /// </summary>
        private List<TopOrderStock> GetAllLockedStocks() {
            List<TopOrderStock> list = new List<TopOrderStock>();
            List<TopOrderStock> stockList;
            foreach (TaobaoStatus status in AppCache.EnableTaobaoStatusList) {
                stockList = GetOrderStockList(status);
                if (stockList != null && stockList.Count > 0) {
                    list.AddRange(stockList);
                }
            }
            return list;
        }

        /// <summary>
        /// 获取店铺未发货订单所锁定的库存
        /// </summary>
        /// <param name="taobaoStatus">店铺</param>
        /// <returns></returns>
        private List<TopOrderStock> GetOrderStockList(TaobaoStatus taobaoStatus) {
            List<TopOrderStock> list = new List<TopOrderStock>();
            Utility.WriteLine("RequestTradeList:" + taobaoStatus.Nick);

            string start = AppCache.SystemTime.AddDays(-60).ToString("yyyy-MM-dd HH:mm:ss");
            string end = AppCache.SystemTime.AddHours(1).ToString("yyyy-MM-dd HH:mm:ss");

            //获取等待发货或部分发货的订单
            List<Trade> trades = TBTradeManager.GetTradeList(taobaoStatus.Nick, start, end, false, "WAIT_SELLER_SEND_GOODS");
            trades.AddRange(TBTradeManager.GetTradeList(taobaoStatus.Nick, start, end, false, "SELLER_CONSIGNED_PART"));
            // Unpaid and pay-pending trades lock stock only while the "lock awaiting payment" box
            // is checked.
            if (this.chkLockWaitPay.Checked) {
                trades.AddRange(TBTradeManager.GetTradeList(taobaoStatus.Nick, start, end, false, "WAIT_BUYER_PAY"));
                trades.AddRange(TBTradeManager.GetTradeList(taobaoStatus.Nick, start, end, false, "PAY_PENDING"));
            }
            bool enableSku = Utility.EnableSkuMode;
            foreach (Trade trade in trades) {
                if (trade.Orders != null) {
                    foreach (Order order in trade.Orders) {
                        // Within a partly shipped trade, only orders still in an unshipped or
                        // unpaid status are counted.
                        if ("WAIT_SELLER_SEND_GOODS".Equals(order.Status) || "WAIT_BUYER_PAY".Equals(order.Status) || "PAY_PENDING".Equals(order.Status)) {
                            if ("SUCCESS".Equals(order.RefundStatus) && ("TRADE_CLOSED".Equals(order.Status) || "TRADE_FINISHED".Equals(order.Status))) {
                                continue;
                            }
                            // The product is looked up by outer item code plus outer SKU id.
                            // Orders with no matching local product lock nothing.
                            Product product = AppCache.GetProductByCode(order.OuterIid, order.OuterSkuId);
                            if (product != null) {
                                TopOrderStock tos = new TopOrderStock();
                                tos.TradeId = trade.Tid;
                                tos.BuyerNick = trade.BuyerNick;
                                tos.Created = trade.Created;
                                tos.Status = trade.Status;
                                tos.ItemId = product.ItemId;
                                tos.Title = order.Title;
                                tos.Code = order.OuterIid;
                                tos.Num = (int)order.Num;
                                if (enableSku) {//启用SKU
                                    //如果不是一个SKU交易，而且未启用SKU时，则不匹配
                                    if (product.SkuItems == null || product.IsComponent == 1) {
                                        tos.SkuCode = null;
                                    }
                                    else if (product.SkuItems != null) {
                                        // Lookup tries OuterSkuId first and then OuterIid. If both
                                        // miss, SkuCode stays null and the entry will not match
                                        // any SKU stock row in AttachLockedStocks.
                                        SkuItem skuitem = AppCache.FindSkuItem(product.SkuItems, order.OuterSkuId);
                                        if (skuitem == null) {
                                            skuitem = AppCache.FindSkuItem(product.SkuItems, order.OuterIid);
                                        }
                                        if (skuitem != null) {
                                            tos.SkuCode = skuitem.SkuCode;
                                        }
                                    }
                                }
                                else {
                                    if (product.SpecProps != null && product.IsComponent != 1) {
                                        if (product.SpecProps != null && order.SkuId != null && (!string.IsNullOrEmpty(order.SkuPropertiesName))) {
                                            // Props are built only when the order has a SkuId and
                                            // property text. Fenxiao trades use full-width
                                            // separators.
                                            tos.SpecProps = this.BuildProps(order.SkuPropertiesName, "fenxiao".Equals(trade.Type));
                                            tos.SpecPropsText = TopUtil.GetSkuName(order.SkuPropertiesName, "fenxiao".Equals(trade.Type));
                                        }
                                    }
                                }
                                list.Add(tos);
                            }
                        }
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// For example, "Color:Red;Size:L" splits on ';' into pairs and then on ':'. This gives
        /// entries "=" + escaped "Red" + "," and "=" + escaped "L" + ",".
        /// </summary>
        private string BuildProps(string propsText, bool isFenXiao) {
            JsonArray jsonArray = new JsonArray();
            string separator = null;
            if (isFenXiao) {
                separator = "，";
            }
            else {
                separator = ";";
            }
            // Only the first character of the separator is used. Fenxiao text uses the full-width
            // "，" and "：".
            string[] subTextArray = propsText.Split(new char[] { separator[0] });
            foreach (String subText in subTextArray) {
                string[] mArray = null;
                if (isFenXiao) {
                    mArray = subText.Split('：');
                }
                else {
                    mArray = subText.Split(':');
                }
                // If any segment does not split into exactly two parts, the whole text is returned
                // as a single-element array.
                if (mArray.Length != 2) {
                    jsonArray.Clear();
                    jsonArray.Add(propsText);
                    return jsonArray.ToString();
                }
                jsonArray.Add("=" + FrmImportTaobao.escapeProps(mArray[1]) + ",");
            }
            return jsonArray.ToString();
        }
    }
}
