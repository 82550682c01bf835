/*
 * A modal dialog shows product categories or brands as a tree and returns the id of the node the
 * user picks. The caller sets Title, TipMessage, Type, ImportNum and ShowImportNum before showing
 * it. Load copies those values into the controls, takes the cached list that matches Type, and
 * builds the tree under a root node tagged 0. LoadCategoryData can instead fetch the list over
 * HTTP on a BackgroundWorker and rebuild the tree when the request completes. On OK, the selected
 * node's Tag goes into CategoryId, and the root node is rejected.
 */
using Evmenia.DranoNo.Components.Enumerations;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Enumerations;
using Evmenia.DranoNo.Windows.Properties;
using Evmenia.DranoNo.Windows.Trans;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Net;
using System.Text;
using System.Windows.Forms;

namespace Evmenia.DranoNo.Windows
{
    /// <summary>
    /// 选择产品类别
    /// </summary>
    public class DlgSelectCategory : Form
    {
        /// <summary>
        /// 必须设计器变量。
        /// </summary>
        private IContainer components;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.labTipMessage = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.pnlButtonBar = new System.Windows.Forms.TableLayoutPanel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.treeView1 = new System.Windows.Forms.TreeView();
            this.chkImportNum = new System.Windows.Forms.CheckBox();
            this.panel1.SuspendLayout();
            this.pnlButtonBar.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // labTipMessage
            // 
            this.labTipMessage.AutoSize = true;
            this.labTipMessage.Location = new System.Drawing.Point(10, 44);
            this.labTipMessage.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.labTipMessage.Name = "labTipMessage";
            this.labTipMessage.Size = new System.Drawing.Size(178, 24);
            this.labTipMessage.TabIndex = 0;
            this.labTipMessage.Text = "请选择产品类别";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.labTipMessage);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(20, 0);
            this.panel1.Margin = new System.Windows.Forms.Padding(6);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(644, 88);
            this.panel1.TabIndex = 1;
            // 
            // pnlButtonBar
            // 
            this.pnlButtonBar.ColumnCount = 1;
            this.pnlButtonBar.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.pnlButtonBar.Controls.Add(this.flowLayoutPanel1, 0, 0);
            this.pnlButtonBar.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlButtonBar.Location = new System.Drawing.Point(20, 630);
            this.pnlButtonBar.Margin = new System.Windows.Forms.Padding(6);
            this.pnlButtonBar.Name = "pnlButtonBar";
            this.pnlButtonBar.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.pnlButtonBar.RowCount = 1;
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 140F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 140F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 140F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 140F));
            this.pnlButtonBar.Size = new System.Drawing.Size(644, 140);
            this.pnlButtonBar.TabIndex = 12;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.Controls.Add(this.btnOK);
            this.flowLayoutPanel1.Controls.Add(this.btnCancel);
            this.flowLayoutPanel1.Location = new System.Drawing.Point(102, 12);
            this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(6);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(440, 116);
            this.flowLayoutPanel1.TabIndex = 0;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnOK.AutoSize = true;
            this.btnOK.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_Check;
            this.btnOK.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnOK.Location = new System.Drawing.Point(20, 20);
            this.btnOK.Margin = new System.Windows.Forms.Padding(20);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(180, 76);
            this.btnOK.TabIndex = 11;
            this.btnOK.Text = "确定(&A)";
            this.btnOK.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnCancel.AutoSize = true;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_undo;
            this.btnCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCancel.Location = new System.Drawing.Point(240, 20);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(20);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(180, 76);
            this.btnCancel.TabIndex = 12;
            this.btnCancel.TabStop = false;
            this.btnCancel.Text = "取消(&C)";
            this.btnCancel.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // treeView1
            // 
            this.treeView1.Dock = System.Windows.Forms.DockStyle.Top;
            this.treeView1.Font = new System.Drawing.Font("宋体", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.treeView1.ItemHeight = 24;
            this.treeView1.Location = new System.Drawing.Point(20, 88);
            this.treeView1.Margin = new System.Windows.Forms.Padding(6);
            this.treeView1.Name = "treeView1";
            this.treeView1.Size = new System.Drawing.Size(644, 490);
            this.treeView1.TabIndex = 13;
            this.treeView1.AfterCollapse += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterCollapse);
            this.treeView1.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterSelect);
            this.treeView1.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterExpand);
            // 
            // chkImportNum
            // 
            this.chkImportNum.AutoSize = true;
            this.chkImportNum.ForeColor = System.Drawing.Color.Red;
            this.chkImportNum.Location = new System.Drawing.Point(22, 602);
            this.chkImportNum.Margin = new System.Windows.Forms.Padding(6);
            this.chkImportNum.Name = "chkImportNum";
            this.chkImportNum.Size = new System.Drawing.Size(437, 28);
            this.chkImportNum.TabIndex = 14;
            this.chkImportNum.Text = "将宝贝数量也一起导入，做为初始库存";
            this.chkImportNum.UseVisualStyleBackColor = true;
            // 
            // DlgSelectCategory
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(12F, 24F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(684, 770);
            this.Controls.Add(this.chkImportNum);
            this.Controls.Add(this.treeView1);
            this.Controls.Add(this.pnlButtonBar);
            this.Controls.Add(this.panel1);
            this.Icon = global::Evmenia.DranoNo.Windows.Properties.Resources.app;
            this.Margin = new System.Windows.Forms.Padding(6);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgSelectCategory";
            this.Padding = new System.Windows.Forms.Padding(20, 0, 20, 0);
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "DlgSelectCategory";
            this.Load += new System.EventHandler(this.DlgSelectCategory_Load);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.pnlButtonBar.ResumeLayout(false);
            this.pnlButtonBar.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        /// <summary>  
        /// 对话框标题
        /// </summary>  
        private string title = "选择类别";
        /// <summary>  
        /// 是否显示导入数量选项
        /// </summary>  
        private bool showImportNum = true;
        /// <summary>
        /// 提示信息
        /// </summary>
        private string tipMessage = "请选择产品类别";
        /// <summary>  
        /// 类别类型
        /// </summary>  
        private CategoryType type = CategoryType.Category;
        /// <summary>  
        /// 是否将宝贝数量也一起导入，做为初始库存
        /// </summary>  
        private bool importNum;
        /// <summary>  
        /// 类别编号
        /// </summary>  
        private int categoryId;
        /// <summary>
        /// Flat list of entries. The tree is rebuilt from their ParentId links, and findChilds and
        /// findCategory scan this list in order.
        /// </summary>
        private List<ProductCategory> categoryList;

        /// <summary>
        /// Index 0 holds the closed folder icon and index 1 the open one; the expand and collapse
        /// handlers switch ImageIndex between these two.
        /// </summary>
        private ImageList categoryIconList = new ImageList();

        private Label labTipMessage;
        private Panel panel1;
        protected TableLayoutPanel pnlButtonBar;
        private FlowLayoutPanel flowLayoutPanel1;
        protected Button btnOK;
        protected Button btnCancel;
        private TreeView treeView1;
        private CheckBox chkImportNum;

        public DlgSelectCategory()
        {
            InitializeComponent();

            // The order of these Adds fixes the indices 0 and 1 that treeView1_AfterCollapse and
            // treeView1_AfterExpand rely on.
            categoryIconList.Images.Add(Resources.folder_close);
            categoryIconList.Images.Add(Resources.folder_open);
            treeView1.ImageList = categoryIconList;
        }

        /// <summary>  
        /// 获取或设置对话框标题
        /// </summary>  
        public string Title
        {
            get { return this.title; }
            set { this.title = value; }
        }

        /// <summary>  
        /// 获取或设置是否显示导入数量选项
        /// </summary>  
        public bool ShowImportNum
        {
            get { return this.showImportNum; }
            set { this.showImportNum = value; }
        }

        /// <summary>  
        /// 获取或设置是否将宝贝数量也一起导入，做为初始库存
        /// </summary>  
        public bool ImportNum
        {
            get { return this.importNum; }
            set { this.importNum = value; }
        }

        /// <summary>  
        /// 获取或设置提示信息
        /// </summary>  
        public string TipMessage
        {
            get { return this.tipMessage; }
            set { this.tipMessage = value; }
        }

        /// <summary>  
        /// 获取或设置类别类型
        /// </summary>  
        public CategoryType Type
        {
            get { return this.type; }
            set { this.type = value; }
        }

        /// <summary>  
        /// 获取选中的的类别编号
        /// </summary>  
        public int CategoryId
        {
            // Holds the Tag of the node accepted by OK. It is only meaningful after the dialog
            // returns DialogResult.OK.
            get { return categoryId; }
            set { categoryId = value; }
        }

        private void DlgSelectCategory_Load(object sender, EventArgs e)
        {
            // The properties are read only here, so they must be set before the form is shown;
            // changing them after Load does not update the controls.
            this.Text = Title;
            labTipMessage.Text = TipMessage;
            chkImportNum.Checked = ImportNum;
            // Category selects the category list, and every other Type value selects the brand
            // list.
            if (Type.Equals(CategoryType.Category))
            {
                categoryList = AppCache.ProductCategoryList;
            }
            else
            {
                categoryList = AppCache.ProductBrandList;
            }
            chkImportNum.Visible = ShowImportNum;
            bindCategoryList(categoryList);
            // With exactly one entry, the first child of the root is preselected and the tree gets
            // focus, so pressing Enter (the AcceptButton) can accept it at once.
            if (categoryList.Count == 1)
            {
                treeView1.SelectedNode = treeView1.Nodes[0].Nodes[0];
                this.ActiveControl = treeView1;
            }
        }

        /// <summary>
        /// Shows a wait indicator and runs the request on a worker. RunWorkerCompleted then clears
        /// the wait indicator and either rebinds the tree or reports an error.
        /// </summary>
        public void LoadCategoryData()
        {
            Utility.ShowWait(this);

            BackgroundWorker requestCategoryWorker = new BackgroundWorker();
            requestCategoryWorker.DoWork += new DoWorkEventHandler(requestCategoryWorker_DoWork);
            requestCategoryWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestCategoryWorker_RunWorkerCompleted);
            requestCategoryWorker.RunWorkerAsync();
        }

        private void bindCategoryList(List<ProductCategory> categoryList)
        {
            // The field is replaced first so that findChilds searches the new list. Clearing the
            // nodes discards any earlier tree.
            this.categoryList = categoryList;
            treeView1.Nodes.Clear();
            // The root is labelled with Type's description. Its Tag of 0 is mapped by findChilds
            // to the Type value, and btnOK_Click refuses it because it is not greater than 0.
            TreeNode node = new TreeNode(EnumCollection.GetEnumDescription(Type));
            node.Tag = 0;
            treeView1.Nodes.Add(node);
            addChildNode(node);
            treeView1.ExpandAll();
        }

        /// <summary>
        /// Builds the tree depth-first. Each node's Tag is its CategoryId, and that id is the key
        /// used to collect its own children on the recursive call.
        /// </summary>
        private void addChildNode(TreeNode parent)
        {
            TreeNode node;
            foreach (ProductCategory item in findChilds((int)parent.Tag))
            {
                node = new TreeNode(item.CategoryName);
                node.Tag = item.CategoryId;
                parent.Nodes.Add(node);
                addChildNode(node);
            }
        }

        /// <summary>
        /// 查找指定类别编号（父节点）的子类别
        /// </summary>
        /// <param name="pid"></param>
        /// <returns></returns>
        private List<ProductCategory> findChilds(int pid)
        {
            // A pid of 0 stands for the root. Top-level entries carry the numeric value of Type as
            // their ParentId, so when Type's value is N, the items whose ParentId is N become
            // children of the root.
            if (pid == 0)
            {
                pid = (int)Type;
            }

            // Returns a new list in the source order, which is empty when nothing matches.
            List<ProductCategory> childs = new List<ProductCategory>();
            foreach (ProductCategory item in categoryList)
            {
                if (item.ParentId == pid)
                {
                    childs.Add(item);
                }
            }
            return childs;
        }

        /// <summary>
        /// 查找指定编号的类别
        /// </summary>
        /// <param name="cid"></param>
        /// <returns></returns>
        private ProductCategory findCategory(int cid)
        {
            // Linear search that returns the first entry with this id, or null if there is none.
            foreach (ProductCategory item in categoryList)
            {
                if (item.CategoryId == cid)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Runs off the UI thread. It posts form fields naming the service, an action chosen by
        /// Type, and the organisation id, then returns the body text and status code to the
        /// completion handler through e.Result.
        /// </summary>
        private void requestCategoryWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            MyWebClient client = new MyWebClient();
            client.Encoding = Encoding.UTF8;
            NameValueCollection data = new NameValueCollection();
            data.Add("service", "CategoryService");
            if (Type.Equals(CategoryType.Category))
            {
                data.Add("action", "GetProductCategoryList");//获取商品类别列表
            }
            else
            {
                data.Add("action", "GetProductBrandList");//获取商品品牌列表
            }
            data.Add("param1", Utility.Ticket.OrganId);
            ResponseResult result = new ResponseResult();
            result.Text = client.Post(Utility.GetHttpServerAddress(), data);
            result.Status = client.StatusCode;
            client = null;
            e.Result = result;
        }

        private void requestCategoryWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // If the dialog was disposed while the request was running, the result is dropped so
            // no disposed control is touched.
            if (IsDisposed)
            {
                return;
            }
            ResponseResult result = e.Result as ResponseResult;
            // The wait indicator is cleared before any error message appears.
            Utility.CancelWait(this);

            ResponseError error = null;

            // Only a 200 response is parsed. Its body is first checked for an error payload, and
            // only if there is none is it read as a JSON array to rebuild the tree; any other
            // status is converted into an error.
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                error = Utility.ParseError(result.Text);
                if (error == null)
                {
                    bindCategoryList(ProductCategory.ParseJSONArray(result.Text));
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

        private void treeView1_AfterExpand(object sender, TreeViewEventArgs e)
        {
            // Switches to the open folder icon at index 1.
            e.Node.ImageIndex = 1;
        }

        private void treeView1_AfterCollapse(object sender, TreeViewEventArgs e)
        {
            // Switches back to the closed folder icon at index 0.
            e.Node.ImageIndex = 0;
        }

        private void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {
            Utility.WriteLine(e.Node.Text + " is selected");
            // Selecting a node also expands it so its children show at once.
            if (!e.Node.IsExpanded)
            {
                e.Node.Expand();
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // With no selection the message names either category or brand, depending on type, and
            // the dialog stays open.
            if (treeView1.SelectedNode == null)
            {
                MessageBox.Show("请选择具体" + (type.Equals(CategoryType.Category) ? "类别" : "品牌"));
                return;
            }

            // Tag is always an int set by bindCategoryList or addChildNode. The root's 0 fails the
            // test below, so CategoryId can be left at 0 while the dialog stays open.
            this.CategoryId = (int)treeView1.SelectedNode.Tag;
            if (this.CategoryId > 0)
            {
                // ImportNum is copied back only on a valid choice. Setting DialogResult then
                // closes the modal dialog.
                this.ImportNum = chkImportNum.Checked;
                this.DialogResult = DialogResult.OK;
                return;
            }

            MessageBox.Show("请选择具体" + (type.Equals(CategoryType.Category) ? "类别" : "品牌"));
        }
    }
}
