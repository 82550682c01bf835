/*
 * Lists the products of a Xiaohongshu shop and imports the ones the user checks into the local
 * product catalogue. On load the shop list is bound and LoadData starts a BackgroundWorker that
 * runs RequestOfferList. That method pages through product.searchItemList, fetches each item's
 * details, and reports every page back to the UI thread. There each page is stored in allItems,
 * optionally filtered against the cached products, and shown as grid rows, while one worker per
 * row downloads its thumbnail. On OK the checked rows go through duplicate-code and overwrite
 * prompts and a category dialog. A second worker then turns each Item into a Product and posts it
 * to the server.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Net;
using System.Text;
using System.Windows.Forms;
using Jayrock.Json;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Trans;
using XPTable.Editors;
using XPTable.Models;
using Top.Api.Domain;
using Top.Api.Request;
using Top.Api.Response;
using Top.Api;
using Evmenia.DranoNo.Windows.Properties;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 从小红书下载产品资料
    /// </summary>
    public class FrmImportXHS : BasicForm
    {
        private System.ComponentModel.IContainer components;

        private Panel panel1;
        private GroupBox groupBox1;
        private Button btnSearch;
        protected System.Windows.Forms.TableLayoutPanel pnlButtonBar;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        protected System.Windows.Forms.Button btnOK;
        protected System.Windows.Forms.Button btnCancel;
        private Button btnCheckAll;
        private Button btnReCheck;
        private CheckBox chkFilter;
        private TextBox txtKeyword;
        private Label label2;
        private ComboBox cmbShop;
        private Label label26;
        /// <summary>
        /// Each row's Tag holds the Item it shows. Cell 0 is the checkbox, cell 1 the thumbnail and
        /// cell 2 the editable title, which becomes the product name on import.
        /// </summary>
        private XPTable.Models.Table grdItems;
        private XPTable.Models.ColumnModel grdItemsCols;

        #region Dispose

        /// <summary>
        /// Releases the designer container only on an explicit dispose; the base class handles the
        /// rest in both cases.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.ddlStatus = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.cmbShop = new System.Windows.Forms.ComboBox();
            this.label26 = new System.Windows.Forms.Label();
            this.btnReCheck = new System.Windows.Forms.Button();
            this.txtKeyword = new System.Windows.Forms.TextBox();
            this.btnCheckAll = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.chkFilter = new System.Windows.Forms.CheckBox();
            this.btnSearch = new System.Windows.Forms.Button();
            this.pnlButtonBar = new System.Windows.Forms.TableLayoutPanel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.grdItems = new XPTable.Models.Table();
            this.grdItemsCols = new XPTable.Models.ColumnModel();
            this.colCheck = new XPTable.Models.CheckBoxColumn();
            this.colPic = new XPTable.Models.ImageColumn();
            this.colTitle = new XPTable.Models.TextColumn();
            this.colOuterId = new XPTable.Models.TextColumn();
            this.colPrice = new XPTable.Models.TextColumn();
            this.colNum = new XPTable.Models.TextColumn();
            this.grdItemsRows = new XPTable.Models.TableModel();
            this.panel1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.pnlButtonBar.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdItems)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.groupBox1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Margin = new System.Windows.Forms.Padding(6);
            this.panel1.Name = "panel1";
            this.panel1.Padding = new System.Windows.Forms.Padding(16, 0, 16, 16);
            this.panel1.Size = new System.Drawing.Size(1670, 100);
            this.panel1.TabIndex = 1;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.ddlStatus);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.cmbShop);
            this.groupBox1.Controls.Add(this.label26);
            this.groupBox1.Controls.Add(this.btnReCheck);
            this.groupBox1.Controls.Add(this.txtKeyword);
            this.groupBox1.Controls.Add(this.btnCheckAll);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.chkFilter);
            this.groupBox1.Controls.Add(this.btnSearch);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox1.Location = new System.Drawing.Point(16, 0);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(6);
            this.groupBox1.Size = new System.Drawing.Size(1638, 84);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            // 
            // ddlStatus
            // 
            this.ddlStatus.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ddlStatus.FormattingEnabled = true;
            this.ddlStatus.Location = new System.Drawing.Point(724, 30);
            this.ddlStatus.Margin = new System.Windows.Forms.Padding(6);
            this.ddlStatus.Name = "ddlStatus";
            this.ddlStatus.Size = new System.Drawing.Size(198, 32);
            this.ddlStatus.TabIndex = 17;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(654, 38);
            this.label1.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(58, 24);
            this.label1.TabIndex = 16;
            this.label1.Text = "状态";
            // 
            // cmbShop
            // 
            this.cmbShop.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbShop.FormattingEnabled = true;
            this.cmbShop.Location = new System.Drawing.Point(76, 30);
            this.cmbShop.Margin = new System.Windows.Forms.Padding(6);
            this.cmbShop.Name = "cmbShop";
            this.cmbShop.Size = new System.Drawing.Size(254, 32);
            this.cmbShop.TabIndex = 13;
            // 
            // label26
            // 
            this.label26.AutoSize = true;
            this.label26.Location = new System.Drawing.Point(12, 38);
            this.label26.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label26.Name = "label26";
            this.label26.Size = new System.Drawing.Size(58, 24);
            this.label26.TabIndex = 12;
            this.label26.Text = "店铺";
            // 
            // btnReCheck
            // 
            this.btnReCheck.Location = new System.Drawing.Point(1486, 28);
            this.btnReCheck.Margin = new System.Windows.Forms.Padding(6);
            this.btnReCheck.Name = "btnReCheck";
            this.btnReCheck.Size = new System.Drawing.Size(130, 46);
            this.btnReCheck.TabIndex = 4;
            this.btnReCheck.Text = "反选(&R)";
            this.btnReCheck.UseVisualStyleBackColor = true;
            this.btnReCheck.Click += new System.EventHandler(this.btnReCheck_Click);
            // 
            // txtKeyword
            // 
            this.txtKeyword.Location = new System.Drawing.Point(442, 30);
            this.txtKeyword.Margin = new System.Windows.Forms.Padding(6);
            this.txtKeyword.Name = "txtKeyword";
            this.txtKeyword.Size = new System.Drawing.Size(194, 35);
            this.txtKeyword.TabIndex = 10;
            // 
            // btnCheckAll
            // 
            this.btnCheckAll.Location = new System.Drawing.Point(1350, 28);
            this.btnCheckAll.Margin = new System.Windows.Forms.Padding(6);
            this.btnCheckAll.Name = "btnCheckAll";
            this.btnCheckAll.Size = new System.Drawing.Size(130, 46);
            this.btnCheckAll.TabIndex = 3;
            this.btnCheckAll.Text = "全选(&A)";
            this.btnCheckAll.UseVisualStyleBackColor = true;
            this.btnCheckAll.Click += new System.EventHandler(this.btnCheckAll_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(373, 38);
            this.label2.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(58, 24);
            this.label2.TabIndex = 9;
            this.label2.Text = "货号";
            // 
            // chkFilter
            // 
            this.chkFilter.AutoSize = true;
            this.chkFilter.Checked = true;
            this.chkFilter.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkFilter.Location = new System.Drawing.Point(960, 40);
            this.chkFilter.Margin = new System.Windows.Forms.Padding(6);
            this.chkFilter.Name = "chkFilter";
            this.chkFilter.Size = new System.Drawing.Size(210, 28);
            this.chkFilter.TabIndex = 5;
            this.chkFilter.Text = "过滤已存在产品";
            this.chkFilter.UseVisualStyleBackColor = true;
            this.chkFilter.CheckedChanged += new System.EventHandler(this.chkFilter_CheckedChanged);
            // 
            // btnSearch
            // 
            this.btnSearch.Location = new System.Drawing.Point(1188, 28);
            this.btnSearch.Margin = new System.Windows.Forms.Padding(6);
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Size = new System.Drawing.Size(150, 46);
            this.btnSearch.TabIndex = 2;
            this.btnSearch.Text = "查询(&F)";
            this.btnSearch.UseVisualStyleBackColor = true;
            this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
            // 
            // pnlButtonBar
            // 
            this.pnlButtonBar.ColumnCount = 1;
            this.pnlButtonBar.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.pnlButtonBar.Controls.Add(this.flowLayoutPanel1, 0, 0);
            this.pnlButtonBar.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlButtonBar.Location = new System.Drawing.Point(0, 850);
            this.pnlButtonBar.Margin = new System.Windows.Forms.Padding(6);
            this.pnlButtonBar.Name = "pnlButtonBar";
            this.pnlButtonBar.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.pnlButtonBar.RowCount = 1;
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 140F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 140F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 140F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 140F));
            this.pnlButtonBar.Size = new System.Drawing.Size(1670, 140);
            this.pnlButtonBar.TabIndex = 11;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.Controls.Add(this.btnOK);
            this.flowLayoutPanel1.Controls.Add(this.btnCancel);
            this.flowLayoutPanel1.Location = new System.Drawing.Point(605, 12);
            this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(6);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(460, 116);
            this.flowLayoutPanel1.TabIndex = 0;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnOK.AutoSize = true;
            this.btnOK.Image = Resources.icon_Check;
            this.btnOK.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnOK.Location = new System.Drawing.Point(20, 20);
            this.btnOK.Margin = new System.Windows.Forms.Padding(20);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(200, 76);
            this.btnOK.TabIndex = 11;
            this.btnOK.Text = "开始导入(&A)";
            this.btnOK.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnCancel.AutoSize = true;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Image = Resources.icon_undo;
            this.btnCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCancel.Location = new System.Drawing.Point(260, 20);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(20);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(180, 76);
            this.btnCancel.TabIndex = 12;
            this.btnCancel.TabStop = false;
            this.btnCancel.Text = "取消(&C)";
            this.btnCancel.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // grdItems
            // 
            this.grdItems.ColumnModel = this.grdItemsCols;
            this.grdItems.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdItems.EditStartAction = XPTable.Editors.EditStartAction.SingleClick;
            this.grdItems.GridLines = XPTable.Models.GridLines.Both;
            this.grdItems.Location = new System.Drawing.Point(0, 100);
            this.grdItems.Margin = new System.Windows.Forms.Padding(6);
            this.grdItems.Name = "grdItems";
            this.grdItems.NoItemsText = "";
            this.grdItems.SelectionBackColor = System.Drawing.Color.White;
            this.grdItems.Size = new System.Drawing.Size(1670, 750);
            this.grdItems.TabIndex = 12;
            this.grdItems.TableModel = this.grdItemsRows;
            this.grdItems.Text = "table1";
            this.grdItems.DoubleClick += new System.EventHandler(this.grdItems_DoubleClick);
            // 
            // grdItemsCols
            // 
            this.grdItemsCols.Columns.AddRange(new XPTable.Models.Column[] {
            this.colCheck,
            this.colPic,
            this.colTitle,
            this.colOuterId,
            this.colPrice,
            this.colNum});
            this.grdItemsCols.HeaderHeight = 22;
            // 
            // colCheck
            // 
            this.colCheck.Alignment = XPTable.Models.ColumnAlignment.Center;
            this.colCheck.Text = "√";
            this.colCheck.Width = 22;
            // 
            // colPic
            // 
            this.colPic.Alignment = XPTable.Models.ColumnAlignment.Center;
            this.colPic.Text = "图片";
            this.colPic.Width = 90;
            // 
            // colTitle
            // 
            this.colTitle.Text = "宝贝标题(点击可修改简化名称)";
            this.colTitle.Width = 400;
            // 
            // colOuterId
            // 
            this.colOuterId.Editable = false;
            this.colOuterId.Text = "商家编码";
            this.colOuterId.Width = 120;
            // 
            // colPrice
            // 
            this.colPrice.Alignment = XPTable.Models.ColumnAlignment.Right;
            this.colPrice.Editable = false;
            this.colPrice.Text = "价格";
            this.colPrice.Width = 60;
            // 
            // colNum
            // 
            this.colNum.Alignment = XPTable.Models.ColumnAlignment.Right;
            this.colNum.Editable = false;
            this.colNum.Text = "库存";
            this.colNum.Width = 80;
            // 
            // grdItemsRows
            // 
            this.grdItemsRows.RowHeight = 90;
            // 
            // FrmImportXHS
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(12F, 24F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(1670, 990);
            this.Controls.Add(this.grdItems);
            this.Controls.Add(this.pnlButtonBar);
            this.Controls.Add(this.panel1);
            this.Icon = Resources.app;
            this.Margin = new System.Windows.Forms.Padding(6);
            this.Name = "FrmImportXHS";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "从小红书下载产品资料";
            this.Load += new System.EventHandler(this.FrmImportXHS_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FrmImportXHS_FormClosing);
            this.panel1.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.pnlButtonBar.ResumeLayout(false);
            this.pnlButtonBar.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdItems)).EndInit();
            this.ResumeLayout(false);

        }


        #endregion

        /// <summary>
        /// Set from the category dialog in btnOK_Click just before the import starts; ImportProduct
        /// also receives the same value as an argument.
        /// </summary>
        private int categoryId;

        /// <summary>
        /// 导入产品到某个类别，默认为0
        /// </summary>
        public int CategoryId
        {
            get { return categoryId; }
            set { categoryId = value; }
        }

        private string currentNick;
        /// <summary>
        /// Until the setter is called, each read searches again for the first enabled Xiaohongshu
        /// account and falls back to Utility.TaobaoMainNick. The fallback is never stored.
        /// BindShops sets the value explicitly from the first shop in the combo box.
        /// </summary>
        public string CurrentNick
        {
            get
            {
                if (currentNick == null)
                {
                    foreach (TaobaoStatus taobaoStatus in AppCache.EnableTaobaoStatusList)
                    {
                        if (taobaoStatus.Platform == Platform.XiaoHongShu)
                        {
                            return taobaoStatus.Nick;//小红书只允许一个账号，所以赋值的话就默认选择第一个
                        }
                    }
                    return Utility.TaobaoMainNick;
                }
                else
                {
                    return currentNick;
                }
            }
            set { currentNick = value; }
        }

        /// <summary>
        /// keyword and status are copied from the controls on the UI thread in LoadData, so the
        /// list worker reads these fields instead of touching controls. A status of "1" means on
        /// sale; RequestOfferList turns it into the buyable flag.
        /// </summary>
        private string keyword;
        private string status = "1";
        /// <summary>
        /// Holds every item received since the last search, before filtering, so that toggling
        /// chkFilter can rebuild the grid without asking the API again.
        /// </summary>
        private List<Item> allItems = new List<Item>();

        public FrmImportXHS()
        {
            InitializeComponent();
            this.Width = 850;
            this.Height = 600;
            this.InitializeLastSize();

            //接受回车键
            if (UserSetting.UseEnterForTab)
            {
                KeyPreview = true;
                KeyPress += new KeyPressEventHandler(Utility.Form_KeyPress);
            }
            // Value "1" is on sale and "0" is delisted. Selecting index 0 matches the default "1"
            // held by the status field.
            ddlStatus.Items.Add(new Option("1", "在售中"));
            ddlStatus.Items.Add(new Option("0", "已下架"));
            ddlStatus.DisplayMember = "Text";
            ddlStatus.ValueMember = "Value";
            ddlStatus.SelectedIndex = 0;

        }

        /// <summary>
        /// BindShops runs first because LoadData authorizes the session key of CurrentNick, which
        /// BindShops assigns.
        /// </summary>
        private void FrmImportXHS_Load(object sender, EventArgs e)
        {
            BindShops();
            LoadData();
        }

        /// <summary>
        /// Rebuilds the shop combo box from the enabled Xiaohongshu accounts. When there are none
        /// it shows a message and closes the form.
        /// </summary>
        private void BindShops()
        {
            cmbShop.Items.Clear();
            foreach (TaobaoStatus taobaoStatus in AppCache.EnableTaobaoStatusList)
            {
                if (taobaoStatus.Platform == Platform.XiaoHongShu)
                {
                    cmbShop.Items.Add(taobaoStatus.Nick);
                }
            }

            if (cmbShop.Items.Count <= 0)
            {
                MessageBox.Show("未发现小红书店铺，无法导入！请选择从Excel导入.");
                this.Close();
                return;
            }

            // The management entry is appended after the real shops because
            // cmbShop_SelectedIndexChanged treats the last index as this entry.
            cmbShop.Items.Add("[管理多店铺]");
            cmbShop.SelectedIndex = 0;
            // The handler is attached after index 0 is selected, so the initial selection does not
            // start a second search.
            cmbShop.SelectedIndexChanged += new EventHandler(cmbShop_SelectedIndexChanged);
            CurrentNick = cmbShop.SelectedItem.ToString();
        }

        /// <summary>
        /// The grid and allItems are cleared before reloading so that results from the previous
        /// shop, keyword or status do not mix with the new ones.
        /// </summary>
        private void btnSearch_Click(object sender, EventArgs e)
        {
            this.grdItemsRows.Rows.Clear();
            allItems.Clear();
            LoadData();
        }

        public void LoadData()
        {
            // Stops before any worker starts when the session key for the current shop cannot be
            // confirmed.
            if (!Utility.CheckTopAppSessionKey(CurrentNick, this))
            {
                MessageBox.Show("授权失败，拒绝访问");
                this.DialogResult = DialogResult.Cancel;
                return;
            }

            // CancelAsync only raises a flag. The old worker keeps running until RequestOfferList
            // checks CancellationPending, and its late progress reports are dropped by the sender
            // check in requestListWorker_ProgressChanged.
            if (requestListWorker != null)
            {
                requestListWorker.CancelAsync();
            }
            Utility.ShowWait(this);
            // Thumbnail workers from the previous list are flagged before the list is replaced.
            // Their completion handler checks that flag and discards the images.
            CancelLoadImage();

            loadImageThreadList = new List<BackgroundWorker>();
            requestListWorker = new BackgroundWorker();
            requestListWorker.DoWork += new DoWorkEventHandler(requestListWorker_DoWork);
            requestListWorker.WorkerSupportsCancellation = true;
            requestListWorker.WorkerReportsProgress = true;
            requestListWorker.ProgressChanged += new ProgressChangedEventHandler(requestListWorker_ProgressChanged);
            requestListWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestListWorker_RunWorkerCompleted);

            // Captured here on the UI thread because the worker thread reads the fields rather
            // than the controls.
            keyword = txtKeyword.Text.Trim();
            if (ddlStatus.SelectedItem != null)
            {
                status = (ddlStatus.SelectedItem as Option).Value;
            }

            requestListWorker.RunWorkerAsync();
        }

        private BackgroundWorker requestListWorker;
        /// <summary>
        /// 当前正在运行的下载检索请求的子线程
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void requestListWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Each DoWork runs on a pool thread, and the ThreadStatic field lets RequestOfferList
            // find its own worker on that thread. A cancelled old worker and a new one therefore
            // never see each other's instance. The result is null on success or an error message,
            // which RunWorkerCompleted shows.
            currentListWorker = sender as BackgroundWorker;
            e.Result = RequestOfferList(this.CurrentNick, Utility.GetSessionKey(CurrentNick));
        }

        /// <summary>
        /// Assigned at the start of requestListWorker_DoWork on the worker's thread; it is null on
        /// any other thread.
        /// </summary>
        [ThreadStatic]
        private static BackgroundWorker currentListWorker;
        /// <summary>
        /// 分页索取商品列表，出错时返回错误信息，成功时返回null
        /// </summary>
        /// <param name="sellerNick"></param>
        /// <param name="accessToken"></param>
        /// <returns></returns>
        private string RequestOfferList(string sellerNick, string accessToken)
        {
            string result = null;
            // Null means no token refresh has been tried yet. Once it has a value, a later 401
            // goes to the plain error branch, so each call refreshes the token at most once.
            bool? isRefreshOk = new bool?();
            int pageSize = 40;
            // Stays -1 until a response carries data.total. downloadcount counts list entries
            // received, including those whose details later fail to load.
            int totalcount = -1;
            int downloadcount = 0;

            // Pages 1 to 99 at 40 per page cap one search at 3960 list entries.
            for (int page = 1; page < 100; page++)
            {
                if (currentListWorker.CancellationPending)
                {
                    break;
                }
                // The body sent is {accessToken, searchParam:{buyable, keywords:[...]}, pageNo,
                // pageSize}. keywords is an empty array when no keyword was typed.
                JsonObject paramAccessToken = new JsonObject();
                paramAccessToken.Put("accessToken", accessToken);
                JsonObject searchParam = new JsonObject();
                searchParam.Put("buyable", "1".Equals(status)); //是否在售中
                JsonArray keywrodsArray = new JsonArray();
                searchParam.Put("keywords", keywrodsArray);
                if (!string.IsNullOrEmpty(keyword))
                {
                    keywrodsArray.Add(keyword);
                }
                paramAccessToken.Put("searchParam", searchParam);
                paramAccessToken.Put("pageNo", page);
                paramAccessToken.Put("pageSize", pageSize);

                ResponseResult responseResult = XiaoHongShuUtil.RequestApi("product.searchItemList", paramAccessToken);
                if (responseResult.Status.Equals(System.Net.HttpStatusCode.OK))
                {
                    var rootObject = new JsonObject();
                    try
                    {

                        rootObject.Import(new JsonTextReader(new StringReader(responseResult.Text)));

                        ResponseError responseEntity = XiaoHongShuUtil.ParseError(rootObject);
                        if (responseEntity == null)
                        {
                            // A response without data moves on to the next page; the same page is
                            // not requested again.
                            if (!rootObject.Contains("data"))
                            {
                                continue;
                            }

                            JsonObject jresult = rootObject["data"] as JsonObject;

                            // The total is read only from the first page that carries it.
                            if (totalcount < 0 && jresult.Contains("total"))
                            {
                                totalcount = int.Parse(jresult["total"].ToString());
                            }
                            if (!jresult.Contains("itemDetailV3s"))
                            {
                                continue;
                            }

                            List<Item> items = new List<Item>();
                            JsonArray itemDetails = jresult["itemDetailV3s"] as JsonArray;
                            downloadcount += itemDetails.Count;
                            for (int i = 0; i < itemDetails.Count; i++)
                            {
                                JsonObject itemDetail = itemDetails.GetObject(i);
                                // Every listed id costs one more API call for its details, so a
                                // full page of 40 makes 41 requests. Ids whose details come back
                                // null are dropped from the page.
                                string itemId = itemDetail["id"].ToString();  //获取宝贝id

                                Item item = XiaoHongShuUtil.RequestItem(accessToken, itemId);
                                if (item != null)
                                {
                                    items.Add(item);
                                }
                            }
                            if (currentListWorker.CancellationPending)
                            {
                                break;
                            }
                            // downloadcount is passed as the progress value, not as a percentage.
                            // The page's items travel as UserState to the UI-thread handler.
                            currentListWorker.ReportProgress(downloadcount, items);
                            // With a total of 85, the counts reach 40, 80 and 85, and the loop
                            // stops after page 3. When no total was ever read, totalcount is -1,
                            // so the loop stops after the first page with items.
                            if (downloadcount >= totalcount || itemDetails.Count <= 0) // 取完或者不足一页，返回
                            {
                                break;
                            }
                        }
                        else if ("401".Equals(responseEntity.Error) && !isRefreshOk.HasValue)
                        {
                            AppCache.AddExpiredSessionKey(accessToken);
                            isRefreshOk = XiaoHongShuUtil.RefreshTokenOk(sellerNick, ref accessToken);
                            if (isRefreshOk.HasValue && isRefreshOk.Value)
                            {
                                page--;
                                continue;
                            }
                            result = responseEntity.Message;
                            break;
                        }
                        else
                        {
                            result = responseEntity.Message;
                            break;
                        }
                    }
                    catch (System.Exception ex)
                    {
                        Utility.WriteLine(ex.ToString());
                        result = "异常中断：" + ex.Message;
                        break;
                    }
                }
                else
                {
                    // A non-200 HTTP status ends the search with the message that
                    // Utility.ParseError derives from the status.
                    result = Utility.ParseError(responseResult.Status).Message;
                    break;
                }
            }
            return result;
        }
        /// <summary>
        /// Runs on the UI thread. Raw items go into allItems before filtering, so switching the
        /// filter off later can still show them.
        /// </summary>
        private void requestListWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (((BackgroundWorker)sender).CancellationPending) return;
            List<Item> items = e.UserState as List<Item>;
            this.allItems.AddRange(items);
            List<Item> items2 = items;
            if (chkFilter.Checked)
            {
                items2 = filterExisted(items2);
            }
            pushToList(items2);
        }

        /// <summary>
        /// Keeps only items for which GetProduct finds no cached product by Taobao id or code. Each
        /// item scans the whole cached product list.
        /// </summary>
        private static List<Item> filterExisted(List<Item> items)
        {
            List<Item> items2 = new List<Item>();
            foreach (Item item in items)
            {
                Product product = GetProduct((long)item.NumIid, item.OuterId);
                if (product == null)
                {
                    items2.Add(item);
                }
            }
            return items2;
        }
        /// <summary>
        /// The form may already be closed when the search ends, so nothing is touched after
        /// disposal. A non-null result is an error message from RequestOfferList.
        /// </summary>
        private void requestListWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed) return;

            Utility.CancelWait(this);

            if (e.Result != null)
            {
                MessageBox.Show(e.Result.ToString());
            }
        }
        /// <summary>
        /// Rows appear at once with a placeholder icon, and each thumbnail fills in later when its
        /// own worker completes.
        /// </summary>
        private void pushToList(List<Item> list)
        {
            foreach (Item item in list)
            {
                grdItemsRows.Rows.Add(BuildListItem(item));
                LoadImage(item);
            }
        }

        /// <summary>
        /// The cell order must match the column order: an unchecked box, a placeholder image, the
        /// editable title, the merchant code, the price and the stock. The Tag lets GetCheckedItems
        /// and the image handler find the Item again.
        /// </summary>
        private Row BuildListItem(Item product)
        {
            Row row = new Row(new Cell[] {
                new Cell(string.Empty, true),
                new Cell(string.Empty,Resources.icon_product),
                new Cell(product.Title),
                new Cell(product.OuterId),
                new Cell(product.Price),
                new Cell(product.Num.ToString())
            });
            row.Tag = product;
            return row;
        }

        /// <summary>
        /// Collects every thumbnail worker started since the last LoadData so that CancelLoadImage
        /// can flag them all.
        /// </summary>
        private List<BackgroundWorker> loadImageThreadList;

        /// <summary>
        /// Items without a PicUrl keep the placeholder icon. Every other row gets its own worker
        /// and no concurrency limit is set here.
        /// </summary>
        private void LoadImage(Item product)
        {
            if (product.PicUrl != null)
            {

                BackgroundWorker worker = new BackgroundWorker();
                loadImageThreadList.Add(worker);
                worker.DoWork += new DoWorkEventHandler(requestImgWorker_DoWork);
                worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestImgWorker_RunWorkerCompleted);
                worker.WorkerSupportsCancellation = true;
                ItemAsyncImage param = new ItemAsyncImage();
                param.ImgUrl = product.PicUrl;
                param.ItemId = product.NumIid;
                param.Thread = worker;
                worker.RunWorkerAsync(param);
            }
        }

        /// <summary>
        /// Cancellation is checked only before the request starts. The download has a 15-second
        /// timeout and is cut to 90 by 90, matching the picture column width and the row height.
        /// Any failure yields a null result, so the placeholder stays.
        /// </summary>
        private void requestImgWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            ItemAsyncImage arg = e.Argument as ItemAsyncImage;
            try
            {
                if (arg.Thread.CancellationPending)
                {
                    e.Result = null;
                    return;
                }
                WebRequest request = WebRequest.Create(arg.ImgUrl);
                request.Timeout = 15000;
                using (WebResponse response = request.GetResponse())
                using (Stream reader = response.GetResponseStream())
                using (Image source = Image.FromStream(reader))
                {
                    arg.Image = ImageLoader.CutForCustom(new Bitmap(source), 90, 90, 80);
                }
                e.Result = arg;
            }
            catch (System.Exception)
            {
                e.Result = null;
            }
        }

        /// <summary>
        /// Images from workers flagged by CancelLoadImage belong to an earlier search and are
        /// discarded. Otherwise the first row whose Item has the same NumIid gets the image.
        /// </summary>
        private void requestImgWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed) return;
            if (e.Result != null)
            {
                ItemAsyncImage img = e.Result as ItemAsyncImage;
                if (img.Thread.CancellationPending)
                {
                    return;
                }
                if (img.Image != null)
                {
                    //绘制图片
                    for (int i = 0; i < grdItemsRows.Rows.Count; i++)
                    {
                        if ((grdItemsRows.Rows[i].Tag as Item).NumIid == img.ItemId)
                        {
                            grdItemsRows.Rows[i].Cells[1].Image = img.Image;
                            break;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Only raises the cancellation flag. Downloads already running finish, and their results
        /// are dropped in requestImgWorker_RunWorkerCompleted.
        /// </summary>
        private void CancelLoadImage()
        {
            if (loadImageThreadList != null)
            {
                foreach (BackgroundWorker thread in loadImageThreadList)
                {
                    thread.CancelAsync();
                }
            }
        }

        /// <summary>
        /// A cached product matches when it has a positive TaobaoId equal to numIid, or when
        /// outerId is non-empty and equals its Code. The first match in list order is returned; the
        /// result is null when the cache is null or nothing matches.
        /// </summary>
        public static Product GetProduct(long numIid, string outerId)
        {
            if (AppCache.ProductList != null)
            {
                foreach (Product item in AppCache.ProductList)
                {
                    if ((item.TaobaoId > 0 && item.TaobaoId == numIid)
                        || (!string.IsNullOrEmpty(outerId) && item.Code.Equals(outerId)))
                    {
                        return item;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Setting DialogResult closes the modal form with Cancel.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Collects the checked rows and settles codes repeated within the selection. It also
        /// decides whether each item overwrites an existing product, then asks for a category and
        /// starts the background import.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            List<Item> items = GetCheckedItems();
            if (items.Count <= 0)
            {
                MessageBox.Show("请选择要导入的宝贝");
                return;
            }
            DlgSelectCategory dlg = new DlgSelectCategory();
            dlg.ImportNum = true;
            // Maps each merchant code to the title of the first selected item that used it; items
            // without a code bypass both checks below.
            Dictionary<string, string> outerDict = new Dictionary<string, string>();
            List<long> skipItems = new List<long>();

            DialogResult cover = DialogResult.No;
            bool coveraction = false;

            DialogResult copy = DialogResult.No;
            bool copyaction = false;

            for (int i = 0; i < items.Count; i++)
            {
                if (!string.IsNullOrEmpty(items[i].OuterId))
                {
                    if (outerDict.ContainsKey(items[i].OuterId))
                    {
                        // With SoOn set, the first answer is reused for every later repeat. For
                        // example, with codes A, A, A, answering No with SoOn skips both later A
                        // items without asking again.
                        if (!copyaction)
                        {
                            DlgQuestion ask = new DlgQuestion("货号为“" + items[i].OuterId + "”的宝贝已导过，是否重复导入？\n\n前宝贝标题：" + outerDict[items[i].OuterId] + "\n\n本宝贝标题：" + items[i].Title + "\n");
                            copy = ask.ShowDialog(this);
                            copyaction = ask.SoOn; //是否后续操作应用到 全部选中的项目
                            if (copy.Equals(DialogResult.Yes))
                            {
                                //避免被跳过
                            }
                            else
                            {
                                skipItems.Add(items[i].NumIid);
                                continue;
                            }
                        }
                        else
                        {
                            if (copy.Equals(DialogResult.Yes))
                            {
                                //避免被跳过
                            }
                            else
                            {
                                skipItems.Add(items[i].NumIid);
                                continue;
                            }
                        }
                    }
                    else
                    {
                        outerDict[items[i].OuterId] = items[i].Title;
                    }

                    // When a product with this code already exists and the user agrees to
                    // overwrite, ProductId is set. requestImportWorker_DoWork then loads and
                    // updates that product instead of creating one.
                    Product product = AppCache.GetSolidProductByCode(items[i].OuterId);
                    if (product != null)
                    {
                        if (!coveraction)
                        {
                            DlgQuestion ask = new DlgQuestion("编码为“" + product.Code + "”的产品资料已经存在，是否覆盖？");
                            cover = ask.ShowDialog(this);
                            coveraction = ask.SoOn; //是否后续操作应用到 全部选中的项目
                            if (cover.Equals(DialogResult.Yes))
                            {
                                items[i].ProductId = product.ItemId;
                            }
                        }
                        else
                        {
                            if (cover.Equals(DialogResult.Yes))
                            {
                                items[i].ProductId = product.ItemId;
                            }
                        }
                    }

                }
            }
            if (skipItems.Count > 0)
            {
                // Walking backwards keeps the remaining indices valid while entries are removed.
                for (int i = items.Count - 1; i >= 0; i--)
                {
                    if (skipItems.Contains(items[i].NumIid))
                    {
                        items.RemoveAt(i);
                    }
                }
            }
            dlg.TipMessage = "将产品导入到下面的某个类别下：";
            // ImportNum is preset to true before the dialog opens. Its final value decides whether
            // stock quantities are imported.
            DialogResult result = dlg.ShowDialog(this);
            if (result.Equals(DialogResult.OK))
            {
                this.CategoryId = dlg.CategoryId;
                this.importNum = dlg.ImportNum;
                ImportProduct(items, dlg.CategoryId);
            }

        }

        /// <summary>
        /// Copies the possibly edited title from cell 2 into the Item's InputStr, which becomes the
        /// product name. The Item is the same object held in allItems.
        /// </summary>
        private List<Item> GetCheckedItems()
        {
            List<Item> items = new List<Item>();
            for (int i = 0; i < grdItemsRows.Rows.Count; i++)
            {
                if (grdItemsRows.Rows[i].Cells[0].Checked)
                {
                    Item item = grdItemsRows.Rows[i].Tag as Item;
                    item.InputStr = grdItemsRows.Rows[i].Cells[2].Text;
                    items.Add(item);
                }
            }
            return items;
        }

        /// <summary>
        /// The worker is created and wired once, on the first import, and reused afterwards. IsBusy
        /// rejects a second start while an import is still running.
        /// </summary>
        private void ImportProduct(List<Item> items, int categoryId)
        {
            if (requestImportWorker == null)
            {
                Utility.ShowProgressBar(this, items.Count, "正在准备...");
                requestImportWorker = new BackgroundWorker();
                requestImportWorker.DoWork += new DoWorkEventHandler(requestImportWorker_DoWork);
                requestImportWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestImportWorker_RunWorkerCompleted);
                requestImportWorker.WorkerReportsProgress = true;
                requestImportWorker.ProgressChanged += new ProgressChangedEventHandler(requestImportWorker_ProgressChanged);
            }
            else if (requestImportWorker.IsBusy)
            {
                MessageBox.Show("系统正忙，请不要重复提交请求");
                return;
            }
            requestImportWorker.RunWorkerAsync(new object[] { items, categoryId });
        }

        private bool importNum = false;
        private BackgroundWorker requestImportWorker;
        /// <summary>
        /// Runs on a worker thread. It loads the product to update, or creates one in the chosen
        /// category, then fills in name, code, unit, note and specs. Each product is submitted on
        /// its own, and progress is reported after every item whether or not the submit succeeded.
        /// </summary>
        private void requestImportWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            object[] args = e.Argument as object[];
            List<Item> items = args[0] as List<Item>;
            int count = 0;
            int succ = 0;
            bool enableSkuMode = Utility.EnableSkuMode;
            for (int j = 0; j < items.Count; j++)
            {
                Item item = items[j];
                Product product = null;
                if (item.ProductId > 0)
                {
                    //更新
                    product = AppCache.GetProduct((int)item.ProductId);
                }
                if (product == null)
                {
                    //新增
                    product = new Product();
                    product.CategoryId = (int)args[1];
                }
                product.OrganId = Utility.Ticket.OrganId;
                product.Name = item.InputStr;
                // Items without a merchant code get a fixed placeholder code.
                if (item.OuterId != null && item.OuterId.Length > 0)
                {
                    product.Code = item.OuterId;
                }
                else
                {
                    product.Code = "暂缺";
                }

                if (item != null)
                {
                    product.Unit = "件";
                    product.Note = "从小红书导入";
                    product.Enable = "1";
                    product.SkuMode = enableSkuMode ? 1 : 0;
                    if (item.Skus != null && item.Skus.Count > 0)
                    {
                        // Without SKU mode, the options are stored as SpecProps XML. When stock is
                        // imported, each SKU appends "warehouseId,specXml,quantity" to the note,
                        // with entries joined by semicolons, always for the first warehouse in
                        // AppCache.WareHouseList.
                        if (!enableSkuMode)
                        {
                            product.SpecProps = ParseSaleProps(item.Skus);
                            if (importNum)
                            {
                                StringBuilder sb = new StringBuilder();
                                foreach (Sku sku in item.Skus)
                                {
                                    if (sb.Length > 0)
                                    {
                                        sb.Append(";");
                                    }
                                    sb.AppendFormat("{0},{1},{2}", AppCache.WareHouseList[0].WareHouseId, ParseStockProps(sku), sku.Quantity);
                                }
                                product.Note += ":" + sb.ToString();
                            }

                        }
                        else
                        {
                            // In SKU mode, only SKUs that have a merchant code become SkuItems,
                            // with their price, option text, barcode and, when importNum is set,
                            // stock.
                            product.SpecProps = null;
                            product.SkuItems = new List<SkuItem>();
                            foreach (Sku sku in item.Skus)
                            {
                                if (!string.IsNullOrEmpty(sku.OuterId))
                                {
                                    SkuItem skuItem = new SkuItem();
                                    if (!string.IsNullOrEmpty(sku.OuterId))
                                    {
                                        skuItem.SkuCode = sku.OuterId.Trim();
                                    }
                                    if (!string.IsNullOrEmpty(sku.Price))
                                    {
                                        skuItem.Price1 = double.Parse(sku.Price);
                                    }
                                    skuItem.SkuName = GetSkuText(sku);
                                    if (sku.Barcode != null)
                                    {
                                        skuItem.Barcode = sku.Barcode;
                                    }
                                    if (importNum)
                                    {
                                        skuItem.Stock = sku.Quantity;
                                    }
                                    product.TaobaoId = AppCache.WareHouseList[0].WareHouseId;//临时使用，用于传递
                                    product.SkuItems.Add(skuItem);
                                }
                            }
                        }
                    }
                    else if (importNum)
                    {
                        // An item without SKUs records "warehouseId,,stock"; the middle field
                        // stays empty because there are no spec properties.
                        product.Note += ":" + string.Format("{0},,{1}", AppCache.WareHouseList[0].WareHouseId, item.Num);
                    }
                    if (SubmitProduct(product))
                    {
                        succ++;
                    }
                }

                count++;
                // count is passed as the progress value because the bar was created with
                // items.Count as its maximum. The success count travels as UserState.
                requestImportWorker.ReportProgress(count, succ);
            }
            // The pair [total, successes] is read by requestImportWorker_RunWorkerCompleted to
            // build the summary.
            e.Result = new object[] { items.Count, succ };
        }

        private void requestImportWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            Utility.SetProgressBar(this, e.ProgressPercentage, "正在导入，已成功 " + e.UserState + " 个...");
        }

        /// <summary>
        /// Posts service, action and the product JSON as form fields to the HTTP server. The action
        /// is Create for a product without an ItemId and Modify otherwise. The result is true only
        /// for an HTTP 200 whose body Utility.ParseError does not read as an error; any other
        /// status gives false.
        /// </summary>
        private static bool SubmitProduct(Product product)
        {
            MyWebClient www = new MyWebClient();
            www.Encoding = System.Text.Encoding.UTF8;
            NameValueCollection p = new NameValueCollection();
            p.Add("service", "ProductService");
            if (product.ItemId <= 0)
            {
                p.Add("action", "Create");
            }
            else
            {
                p.Add("action", "Modify");
            }

            p.Add("param1", product.ToJSONString());

            ResponseResult result = new ResponseResult();
            result.Text = www.Post(Utility.GetHttpServerAddress(), p);
            result.Status = www.StatusCode;
            www = null;
            int retry = 0;
            do
            {
                ResponseError responseEntity = null;
                if (result.Status.Equals(HttpStatusCode.OK))
                {
                    responseEntity = Utility.ParseError(result.Text);
                    if (responseEntity != null)
                    {
                        break;
                    }
                    return true;
                }
                retry++;
            } while (retry < 3);
            return false;
        }

        /// <summary>
        /// Each SKU's PropertiesName is a JSON object of property name to value. Distinct values
        /// are grouped under each name across all SKUs. For example {"Color":"Red","Size":"M"} and
        /// {"Color":"Blue","Size":"M"} give a Color prop with Red and Blue and a Size prop with M.
        /// Malformed JSON is logged and that SKU is skipped; no SKUs give an empty SaleProps
        /// element.
        /// </summary>
        public static string ParseSaleProps(List<Sku> skus)
        {
            StringBuilder sb = new StringBuilder("<SaleProps>");
            Dictionary<string, List<string>> dict = new Dictionary<string, List<string>>();
            foreach (Sku s in skus)
            {
                if (!string.IsNullOrEmpty(s.PropertiesName))
                {
                    JsonObject propertiesName = new JsonObject();
                    try
                    {
                        propertiesName.Import(new JsonTextReader(new StringReader(s.PropertiesName)));

                        foreach (string pid in propertiesName.Names)
                        {
                            List<string> vidNames = null;
                            if (dict.ContainsKey(pid))
                            {
                                vidNames = dict[pid];
                            }
                            else
                            {
                                vidNames = new List<string>();
                                dict[pid] = vidNames;
                            }
                            if (!vidNames.Contains(propertiesName[pid].ToString()))
                            {
                                vidNames.Add(propertiesName[pid].ToString());
                            }

                        }
                    }
                    catch (System.Exception ex)
                    {
                        Utility.WriteLine(ex.ToString());
                    }
                }
            }
            foreach (var key in dict.Keys)
            {
                List<string> value = dict[key];
                // The name and option values are attribute-escaped, while the option text is first
                // passed through escapeProps and then escaped as element content.
                sb.AppendFormat("<Prop id=\"0\" Name=\"{0}\" InputMode=\"2\" MustInput=\"False\" Control=\"normal\">", System.Security.SecurityElement.Escape(key));
                foreach (string v in value)
                {
                    sb.AppendFormat("<Option Selected=\"True\" Value=\"{0}\">{1}</Option>", System.Security.SecurityElement.Escape(v.Trim())
                        , Utility.EscapeXmlContent(escapeProps(v.Trim())));
                }
                sb.Append("</Prop>");
            }
            sb.Append("</SaleProps>");
            return sb.ToString();
        }

        /// <summary>
        /// Describes a single SKU as self-closing Prop elements, one per name and value pair. This
        /// XML is embedded in the stock note written by requestImportWorker_DoWork. Missing or
        /// malformed JSON gives an empty SaleProps element.
        /// </summary>
        public static string ParseStockProps(Sku sku)
        {
            StringBuilder sb = new StringBuilder("<SaleProps>");
            if (!string.IsNullOrEmpty(sku.PropertiesName))
            {
                JsonObject propertiesName = new JsonObject();
                try
                {
                    propertiesName.Import(new JsonTextReader(new StringReader(sku.PropertiesName)));
                    foreach (string pid in propertiesName.Names)
                    {
                        sb.AppendFormat("<Prop Name=\"{0}\" Value=\"{1}\" />", pid.Trim()
                                     , Utility.EscapeXmlContent(escapeProps(propertiesName[pid].ToString().Trim())));
                    }
                }
                catch (System.Exception ex)
                {
                    Utility.WriteLine(ex.ToString());
                }
            }
            sb.Append("</SaleProps>");
            return sb.ToString();
        }

        /// <summary>
        /// Joins the SKU's property values with spaces, so {"Color":"Red","Size":"M"} becomes "Red
        /// M". It returns an empty string when there are no properties or the JSON cannot be
        /// parsed.
        /// </summary>
        public static string GetSkuText(Sku sku)
        {
            StringBuilder sb = new StringBuilder();
            if (!string.IsNullOrEmpty(sku.PropertiesName))
            {
                JsonObject propertiesName = new JsonObject();
                try
                {
                    propertiesName.Import(new JsonTextReader(new StringReader(sku.PropertiesName)));
                    foreach (string pid in propertiesName.Names)
                    {
                        if (sb.Length > 0)
                        {
                            sb.Append(" ");
                        }
                        sb.AppendFormat("{0}", escapeProps(propertiesName[pid].ToString().Trim()));
                    }
                }
                catch (System.Exception ex)
                {
                    Utility.WriteLine(ex.ToString());
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// A worker exception only shows its message. Otherwise, for example 10 items with 8
        /// successes, the summary reports 8 imported and 2 failed, and the form closes with OK.
        /// </summary>
        private void requestImportWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                Utility.CancelProgressBar(this);
                MessageBox.Show(e.Error.Message);
                return;
            }
            if (e.Result != null)
            {
                Utility.CancelProgressBar(this);
                object[] results = e.Result as object[];
                int count = (int)results[0];
                int succ = (int)results[1];
                string msg = "成功导入 " + succ + " 个产品";
                if (succ < count)
                {
                    msg += "，失败 " + (count - succ) + " 个";
                }
                MessageBox.Show(msg);
                this.DialogResult = DialogResult.OK;
            }
        }

        private CheckBoxColumn colCheck;
        private ComboBox ddlStatus;
        private Label label1;
        private ImageColumn colPic;
        private TextColumn colTitle;
        private TextColumn colOuterId;
        private TableModel grdItemsRows;
        private TextColumn colPrice;
        private TextColumn colNum;
        /// <summary>
        /// Checks the box in every row, including rows hidden from allItems by the filter only in
        /// the sense that they are not in the grid.
        /// </summary>
        private void btnCheckAll_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < grdItemsRows.Rows.Count; i++)
            {
                grdItemsRows.Rows[i].Cells[0].Checked = true;
            }
        }

        /// <summary>
        /// Inverts each row's checkbox independently, so checked rows become unchecked and the
        /// reverse.
        /// </summary>
        private void btnReCheck_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < grdItemsRows.Rows.Count; i++)
            {
                grdItemsRows.Rows[i].Cells[0].Checked = !grdItemsRows.Rows[i].Cells[0].Checked;
            }
        }

        /// <summary>
        /// Calls LoadData without clearing the grid or allItems, so the new results are added after
        /// the rows already shown.
        /// </summary>
        private void btnNextPage_Click(object sender, EventArgs e)
        {
            LoadData();
        }

        /// <summary>
        /// Flags the running thumbnail workers so their completion handlers drop the images once
        /// the form is closing.
        /// </summary>
        private void FrmImportXHS_FormClosing(object sender, FormClosingEventArgs e)
        {
            CancelLoadImage();
        }

        /// <summary>
        /// Rebuilds every row from allItems, so checkboxes and edited titles in the old rows are
        /// reset. Thumbnail downloads are also started again for each row.
        /// </summary>
        private void chkFilter_CheckedChanged(object sender, EventArgs e)
        {
            grdItemsRows.Rows.Clear();
            if (allItems.Count > 0)
            {
                if (chkFilter.Checked)
                {
                    pushToList(filterExisted(allItems));
                }
                else
                {
                    pushToList(allItems);
                }
            }

        }
        /// <summary>
        /// Picking the last entry opens shop management, and the list is rebuilt when something
        /// changed. Otherwise the previous shop is reselected by nick; that re-enters this handler,
        /// but the nick equals CurrentNick, so no search starts. Picking another real shop switches
        /// CurrentNick and runs a fresh search.
        /// </summary>
        private void cmbShop_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cmbShop.SelectedIndex < 0) return;
            if (cmbShop.SelectedIndex == cmbShop.Items.Count - 1)
            {
                FrmMultiShop frm = new FrmMultiShop();
                frm.ShowDialog();
                if (frm.IsChanged)
                {
                    BindShops();
                }
                else
                {
                    //还原选择
                    for (int i = 0; i < cmbShop.Items.Count - 1; i++)
                    {
                        if (cmbShop.Items[i].ToString().Equals(CurrentNick))
                        {
                            cmbShop.SelectedIndex = i;
                            break;
                        }
                    }
                }
            }
            else
            {
                if (!cmbShop.SelectedItem.ToString().Equals(CurrentNick))
                {
                    CurrentNick = cmbShop.SelectedItem.ToString();
                    Utility.WriteLine("cmbShop_SelectedIndexChanged:" + CurrentNick);
                    btnSearch_Click(btnSearch, e);
                }
            }
        }
        private void grdItems_DoubleClick(object sender, EventArgs e)
        {
            int y = grdItemsRows.Selections.SelectedItems.Length;
        }

        /// <summary>
        /// Turns a fixed set of percent codes back into their characters and removes newlines; for
        /// example "Size%3AXL" becomes "Size:XL". Other codes such as %25 are left as they are, and
        /// null or empty input is returned unchanged.
        /// </summary>
        public static String escapeProps(String input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return input;
            }
            return input.Replace("%3A", ":").Replace("%3B", ";").Replace("%3D", "=").Replace("%3C", "<")
                .Replace("%3E", ">").Replace("%7E", "~").Replace("%60", "`").Replace("%5E", "^")
                .Replace("\n", string.Empty).Replace("%24", "$");
        }
    }
}
