/*
 * Lists a shop's wares from the Jd.Api ware search and lets the user check some of them and import
 * them as product records. Shop bindings and a first load run on form Load; each load runs a paged
 * search on a background worker, which hands every page to the UI thread for filtering, grid rows
 * and per-row thumbnail workers. The shop nick, the status value and the keyword are kept in
 * fields set before the worker starts, and allItems keeps every received page unfiltered. On OK,
 * checked rows are checked for duplicate codes, a category is chosen, and a second worker builds
 * each product from the ware and its SKUs and posts it to the HTTP server.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Evmenia.DranoNo.Windows.Entities;
using System.IO;
using System.Collections.Specialized;
using Top.Api.Util;
using System.Net;
using Jayrock.Json;
using Evmenia.DranoNo.Windows.Trans;
using XPTable.Models;
using XPTable.Editors;
using Evmenia.DranoNo.DataProviders.Entities;

namespace Evmenia.DranoNo.Windows.WinForms
{
    public class FrmImportJD : Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button btnSearch;
        protected System.Windows.Forms.TableLayoutPanel pnlButtonBar;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        protected System.Windows.Forms.Button btnOK;
        protected System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnCheckAll;
        private System.Windows.Forms.Button btnReCheck;
        private System.Windows.Forms.CheckBox chkFilter;
        private System.Windows.Forms.TextBox txtKeyword;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox cmbShop;
        private System.Windows.Forms.Label label26;

        /// <summary>
        /// The grid reads rows from grdItemsRows and columns from grdItemsCols; code elsewhere
        /// reaches cells by index, so the cell order built in BuildListItem must match the column
        /// order: check, picture, title, code, brand, price, stock.
        /// </summary>
        private XPTable.Models.Table grdItems;
        private XPTable.Models.ColumnModel grdItemsCols;
        private XPTable.Models.ImageColumn colPic;
        private XPTable.Models.TextColumn colTitle;
        private XPTable.Models.TextColumn colOuterId;
        private XPTable.Models.TextColumn colCName;
        /// <summary>
        /// Each row's Tag holds its Top.Api.Domain.Item, which image completion, GetCheckedItems
        /// and double-click all read back by casting.
        /// </summary>
        private XPTable.Models.TableModel grdItemsRows;
        private XPTable.Models.TextColumn colPrice;
        private XPTable.Models.TextColumn colNum;
        private CheckBoxColumn colCheck;
        private System.Windows.Forms.ComboBox ddlStatus;
        private System.Windows.Forms.Label label1;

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
        /// Designer layout; note that colTitle is the only text column left editable, so the user
        /// can rename a ware in cell 2 before import, chkFilter starts checked, and btnCancel is
        /// the form's CancelButton.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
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
            this.colCName = new XPTable.Models.TextColumn();
            this.colPrice = new XPTable.Models.TextColumn();
            this.colNum = new XPTable.Models.TextColumn();
            this.grdItemsRows = new XPTable.Models.TableModel();
            this.ddlStatus = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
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
            this.panel1.Name = "panel1";
            this.panel1.Padding = new System.Windows.Forms.Padding(8, 0, 8, 8);
            this.panel1.Size = new System.Drawing.Size(832, 50);
            this.panel1.TabIndex = 1;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.ddlStatus);
            this.groupBox1.Controls.Add(this.cmbShop);
            this.groupBox1.Controls.Add(this.label26);
            this.groupBox1.Controls.Add(this.btnReCheck);
            this.groupBox1.Controls.Add(this.txtKeyword);
            this.groupBox1.Controls.Add(this.btnCheckAll);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.chkFilter);
            this.groupBox1.Controls.Add(this.btnSearch);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox1.Location = new System.Drawing.Point(8, 0);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(816, 42);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            // 
            // cmbShop
            // 
            this.cmbShop.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbShop.FormattingEnabled = true;
            this.cmbShop.Location = new System.Drawing.Point(38, 15);
            this.cmbShop.Name = "cmbShop";
            this.cmbShop.Size = new System.Drawing.Size(122, 20);
            this.cmbShop.TabIndex = 13;
            // 
            // label26
            // 
            this.label26.AutoSize = true;
            this.label26.Location = new System.Drawing.Point(6, 19);
            this.label26.Name = "label26";
            this.label26.Size = new System.Drawing.Size(29, 12);
            this.label26.TabIndex = 12;
            this.label26.Text = "店铺";
            // 
            // btnReCheck
            // 
            this.btnReCheck.Location = new System.Drawing.Point(745, 14);
            this.btnReCheck.Name = "btnReCheck";
            this.btnReCheck.Size = new System.Drawing.Size(65, 23);
            this.btnReCheck.TabIndex = 4;
            this.btnReCheck.Text = "反选(&R)";
            this.btnReCheck.UseVisualStyleBackColor = true;
            this.btnReCheck.Click += new System.EventHandler(this.btnReCheck_Click);
            // 
            // txtKeyword
            // 
            this.txtKeyword.Location = new System.Drawing.Point(210, 15);
            this.txtKeyword.Name = "txtKeyword";
            this.txtKeyword.Size = new System.Drawing.Size(99, 21);
            this.txtKeyword.TabIndex = 10;
            // 
            // btnCheckAll
            // 
            this.btnCheckAll.Location = new System.Drawing.Point(677, 14);
            this.btnCheckAll.Name = "btnCheckAll";
            this.btnCheckAll.Size = new System.Drawing.Size(65, 23);
            this.btnCheckAll.TabIndex = 3;
            this.btnCheckAll.Text = "全选(&A)";
            this.btnCheckAll.UseVisualStyleBackColor = true;
            this.btnCheckAll.Click += new System.EventHandler(this.btnCheckAll_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(166, 19);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(41, 12);
            this.label2.TabIndex = 9;
            this.label2.Text = "关键字";
            // 
            // chkFilter
            // 
            this.chkFilter.AutoSize = true;
            this.chkFilter.Checked = true;
            this.chkFilter.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkFilter.Location = new System.Drawing.Point(477, 19);
            this.chkFilter.Name = "chkFilter";
            this.chkFilter.Size = new System.Drawing.Size(108, 16);
            this.chkFilter.TabIndex = 5;
            this.chkFilter.Text = "过滤已存在产品";
            this.chkFilter.UseVisualStyleBackColor = true;
            this.chkFilter.CheckedChanged += new System.EventHandler(this.chkFilter_CheckedChanged);
            // 
            // btnSearch
            // 
            this.btnSearch.Location = new System.Drawing.Point(596, 14);
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Size = new System.Drawing.Size(75, 23);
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
            this.pnlButtonBar.Location = new System.Drawing.Point(0, 403);
            this.pnlButtonBar.Name = "pnlButtonBar";
            this.pnlButtonBar.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.pnlButtonBar.RowCount = 1;
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 70F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 70F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 70F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 70F));
            this.pnlButtonBar.Size = new System.Drawing.Size(832, 70);
            this.pnlButtonBar.TabIndex = 11;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.Controls.Add(this.btnOK);
            this.flowLayoutPanel1.Controls.Add(this.btnCancel);
            this.flowLayoutPanel1.Location = new System.Drawing.Point(295, 6);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(242, 58);
            this.flowLayoutPanel1.TabIndex = 0;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnOK.AutoSize = true;
            this.btnOK.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_Check;
            this.btnOK.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnOK.Location = new System.Drawing.Point(10, 10);
            this.btnOK.Margin = new System.Windows.Forms.Padding(10);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(113, 38);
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
            this.btnCancel.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_undo;
            this.btnCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCancel.Location = new System.Drawing.Point(143, 10);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(10);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(89, 38);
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
            this.grdItems.EditStartAction = XPTable.Editors.EditStartAction.CustomKey;
            this.grdItems.GridLines = XPTable.Models.GridLines.Both;
            this.grdItems.Location = new System.Drawing.Point(0, 50);
            this.grdItems.Name = "grdItems";
            this.grdItems.NoItemsText = "";
            this.grdItems.SelectionBackColor = System.Drawing.Color.White;
            this.grdItems.Size = new System.Drawing.Size(832, 353);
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
            this.colCName,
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
            this.colOuterId.Text = "货号";
            this.colOuterId.Width = 100;
            // 
            // colCName
            // 
            this.colCName.Editable = false;
            this.colCName.Text = "品牌";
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
            this.colNum.Width = 60;
            // 
            // grdItemsRows
            // 
            this.grdItemsRows.RowHeight = 90;
            // 
            // ddlStatus
            // 
            this.ddlStatus.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ddlStatus.FormattingEnabled = true;
            this.ddlStatus.Location = new System.Drawing.Point(349, 15);
            this.ddlStatus.Name = "ddlStatus";
            this.ddlStatus.Size = new System.Drawing.Size(101, 20);
            this.ddlStatus.TabIndex = 15;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(314, 19);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(29, 12);
            this.label1.TabIndex = 9;
            this.label1.Text = "状态";
            // 
            // FrmImportJD
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(832, 473);
            this.Controls.Add(this.grdItems);
            this.Controls.Add(this.pnlButtonBar);
            this.Controls.Add(this.panel1);
            this.Icon = global::Evmenia.DranoNo.Windows.Properties.Resources.app;
            this.Name = "FrmImportJD";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "从京东下载产品资料";
            this.Load += new System.EventHandler(this.FrmImportJD_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FrmImportJD_FormClosing);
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

        int categoryId = 0;

        /// <summary>
        /// 要导入的类别
        /// </summary>
        public int CategoryId
        {
            // Set from the category dialog after a confirmed OK in btnOK_Click.
            get { return categoryId; }
            set { categoryId = value; }
        }

        /// <summary>
        /// Stays null until BindShops copies the selected combo entry into it.
        /// </summary>
        string currentNick = null;

        public string CurrentNick
        {
            // While unset, returns the nick of the first enabled status entry whose Platform
            // equals 2, or Utility.TaobaoMainNick if none; this fallback is computed on each read
            // and is not stored.
            get
            {
                if (currentNick == null)
                {
                    foreach (TaobaoStatus top in AppCache.EnableTaobaoStatusList)
                    {
                        if (top.Platform == 2)
                        {
                            return top.Nick;
                        }
                    }
                    return Utility.TaobaoMainNick;
                }
                return currentNick;
            }
            set { currentNick = value; }
        }

        /// <summary>
        /// Status filter value copied from ddlStatus in LoadData; when empty, no wareStatusValue is
        /// sent and the search covers all statuses.
        /// </summary>
        string status = string.Empty;
        /// <summary>
        /// Trimmed keyword captured in LoadData; pages arriving later are filtered with this
        /// captured value, not with the current textbox text.
        /// </summary>
        string keyword;
        /// <summary>
        /// The list worker for the latest load; ProgressChanged compares the sender to this field
        /// so pages from a replaced worker are dropped.
        /// </summary>
        System.ComponentModel.BackgroundWorker requestListWorker = null;
        /// <summary>
        /// Thumbnail workers started for the current listing; LoadData cancels them and starts a
        /// new list so completions from an old listing can be discarded.
        /// </summary>
        List<BackgroundWorker> loadImageThreadList;
        /// <summary>
        /// Copied from the category dialog's ImportNum; when true, stock figures are written into
        /// Product.Note or SkuItem.Stock during import.
        /// </summary>
        bool importNum = false;

        /// <summary>
        /// Every item received across pages, before keyword or existing-product filtering;
        /// chkFilter_CheckedChanged rebuilds the grid from it without refetching, and only
        /// btnSearch_Click clears it.
        /// </summary>
        List<Top.Api.Domain.Item> allItems = new List<Top.Api.Domain.Item>();

        public FrmImportJD()
        {
            InitializeComponent();
            // With the user setting on, the form previews keys so Utility.Form_KeyPress can handle
            // Enter before the focused control does.
            if (UserSetting.UseEnterForTab)
            {
                KeyPreview = true;
                KeyPress += new KeyPressEventHandler(Utility.Form_KeyPress);
            }

            // Each Option's Value is passed unchanged as wareStatusValue; an empty Value means no
            // status filter.
            this.ddlStatus.Items.Add(new Option(string.Empty, "所有状态"));
            this.ddlStatus.Items.Add(new Option("8", "已上架"));
            this.ddlStatus.Items.Add(new Option("1,2,4", "已下架"));
            this.ddlStatus.Items.Add(new Option("513,514,516,520", "审核中"));
            this.ddlStatus.DisplayMember = "Text";
            this.ddlStatus.ValueMember = "Value";
            // The second entry is selected by default, so the first load is filtered by that
            // status.
            this.ddlStatus.SelectedIndex = 1;
        }

        private void FrmImportJD_Load(object sender, EventArgs e)
        {
            // Shops are bound first because BindShops sets CurrentNick from the combo, which
            // LoadData then uses for the session check and the search.
            BindShops();
            LoadData();
        }

        private void BindShops()
        {
            // Only status entries with Platform 2 are offered as shops, the same rule the
            // CurrentNick fallback uses.
            cmbShop.Items.Clear();
            foreach (TaobaoStatus top in AppCache.EnableTaobaoStatusList)
            {
                if (top.Platform == 2)
                {
                    cmbShop.Items.Add(top.Nick);
                }
            }
            // With no matching shop there is nothing to search, so the user is told to use the
            // Excel import and the form closes.
            if (cmbShop.Items.Count <= 0)
            {
                MessageBox.Show("未发现京东店铺，无法导入！请选择从Excel导入.");
                this.Close();
                return;
            }
            cmbShop.SelectedIndex = 0;
            // The handler is attached after the initial SelectedIndex is set, so picking the first
            // shop does not trigger a second reload alongside the one in FrmImportJD_Load.
            cmbShop.SelectedIndexChanged += new EventHandler(cmbShop_SelectedIndexChanged);
            CurrentNick = cmbShop.SelectedItem.ToString();
        }

        private void btnSearch_Click(object sender, EventArgs e)
        {
            // Grid and allItems are both cleared so rows of the new query don't mix with the
            // previous one; LoadData itself doesn't clear them.
            grdItemsRows.Rows.Clear();
            allItems.Clear();
            LoadData();
        }

        public void LoadData()
        {
            // Without a valid session key for the current nick no request is made; setting
            // DialogResult closes the modal dialog.
            if (!Utility.CheckTopAppSessionKey(CurrentNick, this))
            {
                MessageBox.Show("授权失败，拒绝访问");
                DialogResult = DialogResult.Cancel;
                return;
            }

            if (requestListWorker != null)
            {
                // CancelAsync only raises a flag; the old worker stops after its current page, and
                // any page it still reports is ignored because its sender no longer equals
                // requestListWorker.
                requestListWorker.CancelAsync();
            }

            // The wait indicator is removed in requestListWorker_RunWorkerCompleted.
            Utility.ShowWait(this, null);
            // Thumbnail workers from the previous listing are cancelled before a new list is made,
            // so the old list is no longer reachable by later cancels.
            CancelLoadImage();
            loadImageThreadList = new List<BackgroundWorker>();

            requestListWorker = new System.ComponentModel.BackgroundWorker();
            requestListWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(requestListWorker_DoWork);
            requestListWorker.WorkerSupportsCancellation = true;
            requestListWorker.WorkerReportsProgress = true;
            requestListWorker.ProgressChanged += new ProgressChangedEventHandler(requestListWorker_ProgressChanged);
            requestListWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestListWorker_RunWorkerCompleted);
            
            // Keyword and status are read on the UI thread here because the worker and the
            // progress handler use these fields, not the controls.
            keyword = txtKeyword.Text.Trim();
            if (ddlStatus.SelectedItem != null)
            {
                status = (ddlStatus.SelectedItem as Option).Value;
            }
            requestListWorker.RunWorkerAsync();
        }

        private void requestListWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Result is the error text, or null when the search finished without error; completion
            // shows a non-null result in a message box.
            e.Result = RequestAllPublishOfferList(CurrentNick, Utility.GetSessionKey(CurrentNick));
        }

        /// <summary>
        /// Requests pages 1 to 249 and reports each parsed page to the UI thread. Stops on
        /// cancellation, on an API error or null response, once collected ids reach the reported
        /// total, or on a short page. Example: totalItem 45 and pageSize 20 give pages of 20, 20
        /// and 5; after page 2 the count is 40, under 45, and the page was full, so paging goes on;
        /// after page 3 the count is 45 and the loop stops. Returns null or an error message.
        /// </summary>
        private string RequestAllPublishOfferList(string sellerNick, string sessionKey)
        {
            string error = null;
            // Holds this run's worker, so cancellation and progress refer to it even if LoadData
            // replaces requestListWorker meanwhile.
            BackgroundWorker worker = requestListWorker;

            int totalItems = -1;
            int pageSize = 20;
            JdClient client = new JdClient(sessionKey);

            // Ware ids already collected in this run; a ware that shows up again on a later page
            // is skipped and not counted twice.
            List<long> existed = new List<long>();

            for (int i = 1; i < 250; i++)
            {
                Jd.Api.Request.WareReadSearchWare4ValidRequest item4validSearer = new Jd.Api.Request.WareReadSearchWare4ValidRequest();
                item4validSearer.pageNo = i;
                item4validSearer.pageSize = pageSize;
                if (!string.IsNullOrEmpty(status))
                {
                    item4validSearer.wareStatusValue = status;
                }
                // Only these fields are requested and mapped below; results are sorted by wareId.
                item4validSearer.field = "wareId,title,categoryId,wareStatus,modified,itemNum,logo,jdPrice,stockNum,brandName,barCode,weight";
                item4validSearer.orderField = "wareId";

                Jd.Api.Response.WareReadSearchWare4ValidResponse response = client.Request< Jd.Api.Response.WareReadSearchWare4ValidResponse>(item4validSearer);
                if (response != null)
                {
                    if (!response.IsError)
                    {
                        JsonObject results = new JsonObject();
                        // The page payload is itself a JSON string inside the response and is
                        // parsed separately.
                        results.Import(new JsonTextReader(new StringReader(response.page)));
                        if (results != null)
                        {
                            // totalItems is taken only from the first page that reports it, while
                            // it is still negative.
                            if (results.Contains("totalItem") && totalItems<0)
                            {
                                totalItems = int.Parse(results["totalItem"].ToString());
                            }
                            if (results.Contains("pageSize"))
                            {
                                // The server's page size replaces the requested one, so the
                                // short-page test below compares against what the server actually
                                // uses.
                                pageSize = int.Parse(results["pageSize"].ToString());
                            }
                            if (results.Contains("data"))
                            {
                                List<Top.Api.Domain.Item> pageItems = new List<Top.Api.Domain.Item>();
                                JsonArray wares = results["data"] as JsonArray;
                                for (int j = 0; j < wares.Count; j++)
                                {
                                    JsonObject item = wares.GetObject(j);
                                    long wareId = JdUtil.GetLongValue(item["wareId"]);
                                    Utility.WriteLine(wareId + "");
                                    if (existed.Contains(wareId))
                                    {
                                        Utility.WriteLine("wareId:" + wareId + " is existed");
                                        continue;
                                    }
                                   
                                    string wareStatus = JdUtil.GetStringValue(item["wareStatus"]);
                                    string itemNum = JdUtil.GetStringValue(item["itemNum"]);
                                    string brandName = JdUtil.GetStringValue(item["brandName"]);

                                    // Each ware is mapped onto Top.Api.Domain.Item so the rest of
                                    // the form works on one type: NumIid carries wareId, OuterId
                                    // the item number, and SellerCids the brand name shown in the
                                    // brand column and later copied to Product.Brand.
                                    Top.Api.Domain.Item itemObj = new Top.Api.Domain.Item() { NumIid = wareId, OuterId = itemNum, PropsName = string.Format("品牌:{0}", brandName), SellerCids = brandName };
                                    itemObj.Title = JdUtil.GetStringValue(item["title"]);
                                    if (item.Contains("logo"))
                                    {
                                        string logo = JdUtil.GetStringValue(item["logo"]);
                                        // Relative logo paths get the image host prefix; values
                                        // already starting with http are kept.
                                        if (logo != null && !logo.StartsWith("http"))
                                        {
                                            logo = string.Format("{0}{1}", "https://img10.360buyimg.com/n0/", logo);
                                        }
                                        itemObj.PicUrl = logo;
                                    }
                                    itemObj.Num = JdUtil.GetLongValue(item["stockNum"]);
                                    itemObj.Price = JdUtil.GetStringValue(item["jdPrice"]);
                                    itemObj.ItemWeight = JdUtil.GetStringValue(item["weight"]);

                                    pageItems.Add(itemObj);
                                    existed.Add(wareId);
                                }
                                // Cancellation is checked after parsing but before reporting, so a
                                // cancelled run never pushes its last page.
                                if (worker.CancellationPending)
                                {
                                    break;
                                }
                                // The progress value is the running count, not a percent; the
                                // handler only reads the page list in UserState.
                                worker.ReportProgress(existed.Count, pageItems);
                                if (existed.Count >= totalItems)
                                {
                                    break;
                                }
                                else if (wares.Count >= pageSize)
                                {
                                    // A full page suggests more remain, so the next page is
                                    // requested.
                                    continue;
                                }
                                else
                                {
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        // On an API error the sub-error message becomes the result; pages already
                        // reported stay in the grid.
                        error = response.SubErrMsg;
                        break;
                    }
                }
                else
                {
                    error = "无法访问京东服务";
                    break;
                }
            }
            client = null;
            return error;
        }

        /// <summary>
        /// Runs on the UI thread once per reported page, adding the page to allItems and the
        /// filtered part of it to the grid.
        /// </summary>
        private void requestListWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (sender != requestListWorker)
            {
                return;
            }
            List<Top.Api.Domain.Item> items = e.UserState as List<Top.Api.Domain.Item>;
            // allItems gets the whole page before filtering, so toggling chkFilter later can
            // rebuild rows without a new request.
            allItems.AddRange(items);

            List<Top.Api.Domain.Item> result = items;
            if (!string.IsNullOrEmpty(keyword))
            {
                result = new List<Top.Api.Domain.Item>();
                foreach (Top.Api.Domain.Item item in items)
                {
                    // A ware matches when the keyword is part of its title or equals its code
                    // exactly; otherwise any SKU whose code equals the keyword makes it match.
                    if (item.Title.IndexOf(keyword) >= 0 || keyword.Equals(item.OuterId))
                    {
                        result.Add(item);
                    }
                    else if (item.Skus != null)
                    {
                        foreach (Top.Api.Domain.Sku sku in item.Skus)
                        {
                            if (keyword.Equals(sku.OuterId))
                            {
                                result.Add(item);
                                break;
                            }
                        }
                    }
                }
            }
            if (chkFilter.Checked)
            {
                // Wares that already have a local product are hidden while the filter box is
                // checked.
                result = filterExisted(result);
            }

            pushToList(result);
        }

        /// <summary>
        /// Keeps only the items for which GetProduct finds no cached product, by ware id or by
        /// code; the input list is not changed.
        /// </summary>
        private static List<Top.Api.Domain.Item> filterExisted(List<Top.Api.Domain.Item> items)
        {
            List<Top.Api.Domain.Item> result = new List<Top.Api.Domain.Item>();
            foreach (Top.Api.Domain.Item item in items)
            {
                Product p = GetProduct(item.NumIid, item.OuterId);
                if (p == null)
                {
                    result.Add(item);
                }
            }
            return result;
        }

        private void requestListWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The form may be closed before the worker finishes, and then its UI must not be
            // touched.
            if (this.IsDisposed) return;
            Utility.CancelWait(this);
            if (e.Error != null)
            {
                MessageBox.Show(e.Error.Message);
            }
            else if (e.Result != null)
            {
                // A non-null result is the error text returned by RequestAllPublishOfferList.
                MessageBox.Show(e.Result.ToString());
            }
        }

        private void pushToList(List<Top.Api.Domain.Item> list)
        {
            // Each row gets a placeholder icon first; LoadImage starts a worker whose completion
            // puts the thumbnail in.
            foreach (Top.Api.Domain.Item item in list)
            {
                grdItemsRows.Rows.Add(BuildListItem(item));
                LoadImage(item);
            }
        }

        private Row BuildListItem(Top.Api.Domain.Item product)
        {
            Row row = new Row();
            // Cell 0 starts checked, so every listed ware is selected for import by default.
            row.Cells.Add(new CheckBoxCell("", true));
            row.Cells.Add(new Cell("", Properties.Resources.icon_product));
            row.Cells.Add(new Cell(product.Title));
            row.Cells.Add(new Cell(product.OuterId));
            row.Cells.Add(new Cell(product.SellerCids)); //品牌
            row.Cells.Add(new Cell(product.Price));
            row.Cells.Add(new Cell(product.Num.ToString()));
            // The Tag keeps the whole item so checked rows can be turned back into items for
            // import.
            row.Tag = product;
            return row;
        }

        private void LoadImage(Top.Api.Domain.Item product)
        {
            // Wares without a picture URL keep the placeholder icon and get no worker.
            if (product.PicUrl != null)
            {
                BackgroundWorker worker = new BackgroundWorker();
                // Added to the list so CancelLoadImage can reach it; the argument carries the
                // worker so DoWork and completion can check its cancellation flag.
                loadImageThreadList.Add(worker);
                worker.DoWork += new System.ComponentModel.DoWorkEventHandler(requestImgWorker_DoWork);
                worker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(requestImgWorker_RunWorkerCompleted);
                worker.WorkerSupportsCancellation = true;
                ItemAsyncImage argument = new ItemAsyncImage() { ImgUrl = product.PicUrl, ItemId = product.NumIid, Thread = worker };
                worker.RunWorkerAsync(argument);
            }
        }

        private void requestImgWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            ItemAsyncImage argument = e.Argument as ItemAsyncImage;
            try
            {
                // A worker cancelled before it starts skips the download.
                if (argument.Thread.CancellationPending)
                {
                    e.Result = null;
                    return;
                }
                WebRequest request = WebRequest.Create(argument.ImgUrl);
                // Fifteen-second limit on the request; a timeout throws and ends in the catch
                // below.
                request.Timeout = 15000; //超时时间15秒
                using (WebResponse response = request.GetResponse())
                using (Stream sm = response.GetResponseStream())
                using (Image source = Image.FromStream(sm))
                {
                    // The downloaded picture is cut to 90 by 90, matching the picture column width
                    // and the row height.
                    argument.Image = ImageLoader.CutForCustom(new Bitmap(source), 90, 90, 80);
                }
                e.Result = argument;
            }
            catch (Exception)
            {
                // Any failure, network or decoding, yields a null result and the row keeps its
                // placeholder.
                e.Result = null;
            }
        }

        private void requestImgWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The form may be gone when a late download finishes.
            if (this.IsDisposed)
            {
                return;
            }
            if (e.Result != null)
            {
                ItemAsyncImage item = e.Result as ItemAsyncImage;
                // Images from workers cancelled by a new load or by closing the form are discarded
                // even though the download finished.
                if (item.Thread.CancellationPending)
                {
                    return;
                }
                if (item.Image != null)
                {
                    //需要判断productId和result.ProductId是否一致，因为
                    //用户可能在图片下载完成前切换为店铺里的其它产品
                    for (int i = 0; i < grdItemsRows.Rows.Count; i++)
                    {
                        // Rows are matched by ware id, and only the first matching row gets the
                        // image; if none matches, nothing changes.
                        if (((Top.Api.Domain.Item)grdItemsRows.Rows[i].Tag).NumIid == item.ItemId)
                        {
                            // Cell 1 is the picture column.
                            grdItemsRows.Rows[i].Cells[1].Image = item.Image;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 取消Web图片下载线程（包含正在下载的和排队的）
        /// </summary>
        private void CancelLoadImage()
        {
            // Null before the first LoadData; CancelAsync only sets each worker's flag, and the
            // flag checks in DoWork and completion act on it.
            if (loadImageThreadList != null)
            {
                foreach (BackgroundWorker worker in loadImageThreadList)
                {
                    worker.CancelAsync();
                }
            }
        }

        public static Product GetProduct(long numIid, string outerId)
        {
            // Linear scan of the cached product list; the first product whose positive TaobaoId
            // equals the ware id, or whose Code equals a non-empty code, is returned, else null.
            if (AppCache.ProductList != null)
            {
                foreach (Product product in AppCache.ProductList)
                {
                    if ((product.TaobaoId > 0 && product.TaobaoId == numIid) || (!string.IsNullOrEmpty(outerId) && product.Code.Equals(outerId)))
                    {
                        return product;
                    }
                }
            }
            return null;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Setting DialogResult closes the modal dialog.
            DialogResult = DialogResult.Cancel;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // The edited title of each checked row is copied into the item here, so it must run
            // before the items are used.
            List<Top.Api.Domain.Item> items = GetCheckedItems();
            if (items.Count <= 0)
            {
                MessageBox.Show("请选择要导入的宝贝");
                return;
            }

            DlgSelectCategory dlg = new DlgSelectCategory();
            // The category dialog starts with ImportNum true; its value after OK decides whether
            // stock is imported.
            dlg.ImportNum = true;


            //用于检查商品货号是否重复，如果重复了，询问用户是否继续导出商品资料
            Dictionary<string, string> outerIds = new Dictionary<string, string>();
            // Ware ids the user chose to skip; they are removed after the loop, so the loop never
            // changes the list it walks. outerIds maps each code to the first title seen with it.
            List<long> ignoreIds = new List<long>();
            DialogResult dr = DialogResult.No;
            // Each question dialog's SoOn flag applies the answer to the rest: once replaceOuterId
            // or replace is true, later cases reuse drOuterId or dr without asking.
            bool replaceOuterId = false;
            DialogResult drOuterId = DialogResult.No;
            bool replace = false;
            foreach (Top.Api.Domain.Item item in items)
            {
                if (!string.IsNullOrEmpty(item.OuterId))
                {
                    // A repeated code within the selection. Example: codes A, A, B; the first A is
                    // recorded, the second A asks, and a No puts that ware on the skip list while
                    // B goes ahead.
                    if (outerIds.ContainsKey(item.OuterId))
                    {
                        if (replaceOuterId)
                        {
                            if (drOuterId.Equals(DialogResult.Yes))
                            {
                                //Yes表示继续提交
                            }
                            else
                            {
                                ignoreIds.Add(item.NumIid);//忽略
                                continue;
                            }
                        }
                        else
                        {
                            DlgQuestion dlgOuterIdQuestion = new DlgQuestion("货号为“" + item.OuterId + "”的宝贝已导过，是否重复导入？\n\n前宝贝标题：" + outerIds[item.OuterId] + "\n\n本宝贝标题：" + item.Title + "\n");
                            drOuterId = dlgOuterIdQuestion.ShowDialog(this);
                            replaceOuterId = dlgOuterIdQuestion.SoOn;
                            if (drOuterId.Equals(DialogResult.Yes))
                            {
                                //Yes表示继续提交
                            }
                            else
                            {
                                ignoreIds.Add(item.NumIid);//忽略
                                continue;
                            }
                        }
                    }
                    else
                    {
                        // Only the first ware with a given code is recorded, so later prompts
                        // always show that first title.
                        outerIds[item.OuterId] = item.Title;
                    }
                    //
                    //判断产品资料的编码是否已存在，存在则取已有的产品ProductId
                    //
                    Product product = AppCache.GetSolidProductByCode(item.OuterId);
                    // When a product with this code already exists, Yes stores its ItemId in the
                    // item so import modifies it; with No, ProductId stays unset and the ware is
                    // imported as a new product.
                    if (product != null)
                    {
                        if (replace)
                        {
                            if (dr.Equals(DialogResult.Yes))
                            {
                                //Yes表示继续提交
                                item.ProductId = product.ItemId;
                            }
                        }
                        else
                        {
                            DlgQuestion dlgQuestion = new DlgQuestion("编码为“" + product.Code + "”的产品资料已经存在，是否覆盖？");
                            dr = dlgQuestion.ShowDialog(this);
                            replace = dlgQuestion.SoOn;
                            if (dr.Equals(DialogResult.Yes))
                            {
                                //Yes表示继续提交
                                item.ProductId = product.ItemId;
                            }
                        }
                    }
                }
            }

            if (ignoreIds.Count > 0)
            {
                // Removal runs from the end so the indexes still to be checked don't shift.
                for (int i = items.Count - 1; i >= 0; i--)
                {
                    if (ignoreIds.Contains(items[i].NumIid))
                    {
                        items.RemoveAt(i);
                    }
                }
            }

            dlg.TipMessage = "将产品导入到下面的某个类别下：";

            DialogResult result = dlg.ShowDialog(this);
            // Only OK starts the import; cancelling the category dialog leaves the form open with
            // its selection unchanged.
            if (result.Equals(DialogResult.OK))
            {
                CategoryId = dlg.CategoryId;
                importNum = dlg.ImportNum;
                ImportProduct(items, dlg.CategoryId);
            }
        }

        #region 导入产品相关

        private List<Top.Api.Domain.Item> GetCheckedItems()
        {
            List<Top.Api.Domain.Item> list = new List<Top.Api.Domain.Item>();
            // Walks the rows in grid order, so import order follows the grid.
            for (int i = 0; i < grdItemsRows.Rows.Count; i++)
            {
                if (grdItemsRows.Rows[i].Cells[0].Checked)
                {
                    Top.Api.Domain.Item item = grdItemsRows.Rows[i].Tag as Top.Api.Domain.Item;
                    // The title cell's text, possibly edited by the user, is stored in InputStr
                    // and later becomes Product.Name; this changes the shared item object itself.
                    item.InputStr= grdItemsRows.Rows[i].Cells[2].Text;
                    list.Add(item);
                }
            }
            return list;
        }

        /// <summary>
        /// Created on first use and then reused; IsBusy keeps a second import from starting while
        /// one is running.
        /// </summary>
        BackgroundWorker requestImportWorker = null;
        private void ImportProduct(List<Top.Api.Domain.Item> items, int categoryId)
        {
            if (requestImportWorker == null)
            {
                // The progress bar is set to the item count; progress events move it to the number
                // of wares processed.
                Utility.ShowProgressBar(this, items.Count, "正在准备...");
                requestImportWorker = new System.ComponentModel.BackgroundWorker();
                requestImportWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(requestImportWorker_DoWork);
                requestImportWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(requestImportWorker_RunWorkerCompleted);
                requestImportWorker.WorkerReportsProgress = true;
                requestImportWorker.ProgressChanged += new ProgressChangedEventHandler(requestImportWorker_ProgressChanged);
            }
            else if (requestImportWorker.IsBusy)
            {
                MessageBox.Show("系统正忙，请不要重复提交请求");
                return;
            }
            // Items and category id are packed in an object array that DoWork unpacks by position.
            requestImportWorker.RunWorkerAsync(new object[] {items, categoryId});
        }

        /// <summary>
        /// Builds one product per ware, fetching its SKUs along the way, submits it and reports
        /// progress; the result is the item count and the number of successful submits.
        /// </summary>
        private void requestImportWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            object[] argument = e.Argument as object[];
            List<Top.Api.Domain.Item> items = argument[0] as List<Top.Api.Domain.Item>;
            int total = 0;
            int count = 0;
            bool skuMode = Utility.EnableSkuMode;
            string sessionKey= Utility.GetSessionKey(CurrentNick);
            for (int i = 0; i < items.Count; i++)
            {
                Top.Api.Domain.Item item = items[i];
                Product product = null;
                // A positive ProductId was set in btnOK_Click when the user agreed to overwrite an
                // existing product.
                if (item.ProductId > 0)
                {
                    //如果宝贝对应的产品资料已经存在，那就取出来，准备更新
                    product = AppCache.GetProduct((int)item.ProductId);
                }
                // Only new products get the chosen category; an existing product keeps its own.
                if (product == null)
                {
                    product = new Product();
                    product.CategoryId = (int)argument[1];

                }
                product.OrganId = Utility.Ticket.OrganId;
                product.Name = item.InputStr;
                if (!string.IsNullOrEmpty(item.OuterId))
                {
                    product.Code = item.OuterId;
                }
                else
                {
                    // A ware without its own code gets a placeholder code, which a single SKU's
                    // code may replace below.
                    product.Code = "暂缺";
                }
                if (item.SellerCids != null)
                {
                    product.Brand = item.SellerCids;
                }
                if (item.Barcode != null)
                {
                    product.Barcode = item.Barcode;
                }
                product.Unit = "件";
                if (!string.IsNullOrEmpty(item.ItemWeight))
                {
                    product.Weight = Utility.ParseDouble(item.ItemWeight);
                }
                product.Note = "从京东导入";
                product.Enable = "1";
                product.Price1 = Utility.ParseDouble(item.Price);
                product.SkuMode = (skuMode ? 1 : 0);


                // One SKU request per ware on the worker thread; variants, stock and SKU codes all
                // come from this reply.
                List<Jd.Api.Domain.Sku> skus = JdUtil.RequesttWareSkusV2(sessionKey,item.NumIid);
                if (skus != null && skus.Count> 0)
                {
                    // A single SKU without sale attributes is treated as a plain product: stock
                    // comes from that SKU, and its code is used only when the ware has none.
                    if (skus.Count == 1 && skus[0].saleAttrs == null)
                    {
                        //没有特别属性
                        product.SpecProps = null;
                        item.Num = Utility.ParseLong(skus[0].stockNum);
                        if (!string.IsNullOrEmpty(skus[0].outerId) && string.IsNullOrEmpty(item.OuterId))
                        {
                            product.Code = skus[0].outerId;
                        }
                        if (importNum)
                        {
                            // Stock goes to the first warehouse as ":warehouse,,stock" added to
                            // Note; example: warehouse 3 with stock 12 ends the note with
                            // ":3,,12".
                            product.Note += ":" + string.Format("{0},,{1}", AppCache.WareHouseList[0].WareHouseId, item.Num);
                        }
                    }
                    else
                    {
                        if (!skuMode)
                        {
                            // Without SKU mode, variants become SpecProps XML, and per-variant
                            // stock is added to Note as "warehouse,stockProps,stock" entries
                            // joined by ";".
                            product.SpecProps = ParseSaleProps(skus);
                            if (importNum)
                            {
                                StringBuilder sb = new StringBuilder();
                                foreach (Jd.Api.Domain.Sku sku in skus)
                                {
                                    if (sb.Length > 0)
                                    {
                                        sb.Append(";");
                                    }
                                    sb.AppendFormat("{0},{1},{2}", AppCache.WareHouseList[0].WareHouseId, ParseStockProps(sku), sku.stockNum);
                                }
                                product.Note += ":" + sb.ToString();
                            }
                        }
                        else
                        {
                            // In SKU mode each SKU with a code becomes a SkuItem; SKUs without a
                            // code are left out of the product.
                            product.SpecProps = null;
                            product.SkuItems = new List<SkuItem>();
                            foreach (Jd.Api.Domain.Sku sku in skus)
                            {
                                if (!string.IsNullOrEmpty(sku.outerId))
                                {
                                    SkuItem si = new SkuItem();
                                    si.SkuCode = sku.outerId.Trim();
                                    if (!string.IsNullOrEmpty(sku.jdPrice))
                                    {
                                        // double.Parse throws on a price it can't read, which ends
                                        // the whole worker and shows the error in completion.
                                        si.Price1= double.Parse(sku.jdPrice);
                                    }
                                    si.SkuName = GetSkuText(sku);
                                    if (sku.barCode!=null)
                                    {
                                        si.Barcode = sku.barCode;
                                    }
                                    if (importNum)
                                    {
                                        si.Stock = Utility.ParseDouble(sku.stockNum);
                                    }
                                    
                                    product.TaobaoId = AppCache.WareHouseList[0].WareHouseId;
                                    product.SkuItems.Add(si);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // No SKU data came back, so stock falls back to the figure from the listing.
                    if (importNum)
                    {
                        product.Note +=  ":" + string.Format("{0},,{1}", AppCache.WareHouseList[0].WareHouseId, item.Num);
                    }
                }


                if (SubmitProduct(product))
                {
                    total++;
                }
                count++;
                // The progress value is the count processed and the user state is the count that
                // succeeded, shown in the progress label.
                requestImportWorker.ReportProgress(count, total);
            }
            // Result holds the total and the successes in that order; completion reads them by
            // position.
            e.Result = new object[] { items.Count, total };
        }

        private void requestImportWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // e.ProgressPercentage carries the processed count, not a percent.
            Utility.SetProgressBar(this, e.ProgressPercentage, "正在导入，已成功 "+ e.UserState +" 个...");
        }

        #region 导入产品相关的函数

        private static bool SubmitProduct(Product product)
        {
            // Posts the service name, action and product JSON as form fields to the configured
            // server address.
            MyWebClient client = new MyWebClient();
            client.Encoding = System.Text.Encoding.UTF8;
            System.Collections.Specialized.NameValueCollection nvc = new System.Collections.Specialized.NameValueCollection();
            nvc.Add("service", "ProductService");
            // A product without a positive ItemId is created; one with an ItemId is modified.
            if (product.ItemId <= 0)
            {
                nvc.Add("action", "Create");
            }
            else
            {
                nvc.Add("action", "Modify");
            }
            nvc.Add("param1", product.ToJSONString());
            ResponseResult result = new ResponseResult();
            result.Text = client.Post(Utility.GetHttpServerAddress(), nvc);
            result.Status = client.StatusCode;
            client = null;

            int i = 0;
            do
            {
                ResponseError error = null;
                // Returns true only when the status is OK and Utility.ParseError finds no error in
                // the reply text; every other case returns false.
                if (result.Status.Equals(HttpStatusCode.OK))
                {
                    error = Utility.ParseError(result.Text);
                    if (error != null)
                    {
                        break;
                    }
                    else
                    {
                        return true;
                    }
                }
                i++;
            } while (i < 3);

            return false;
        }

        /// <summary>
        /// 解析商品属性为SaleProps格式
        /// </summary>
        /// <param name="skus">SKU列表</param>
        /// <returns>Product.SaleProps格式</returns>
        public static string ParseSaleProps(List<Jd.Api.Domain.Sku> skus)
        {
            // Merges the saleAttrs JSON of every SKU into a map from attribute name to its
            // distinct values, then writes one Prop per name with one selected Option per value.
            // Example: {"Color":"Red","Size":"M"} and {"Color":"Blue","Size":"M"} give Color with
            // Red and Blue, and Size with M only once.
            StringBuilder sb = new StringBuilder("<SaleProps>");
            Dictionary<string, List<string>> valuesMap = new Dictionary<string, List<string>>();
            foreach (Jd.Api.Domain.Sku sku in skus)
            {
                if (!string.IsNullOrEmpty(sku.saleAttrs))
                {
                    JsonObject props = new JsonObject();
                    try
                    {
                        props.Import(new JsonTextReader(new StringReader(sku.saleAttrs)));
                        foreach (string pName in props.Names)
                        {
                            List<string> valueList = null;
                            if (valuesMap.ContainsKey(pName))
                            {
                                valueList = valuesMap[pName];
                            }
                            else
                            {
                                valueList = new List<string>();
                                valuesMap[pName] = valueList;
                            }

                            // A value already listed under the same name is not added again.
                            if (!valueList.Contains(props[pName].ToString()))
                            {
                                valueList.Add(props[pName].ToString());
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A SKU whose attributes can't be parsed is logged and skipped; names it
                        // added before the exception stay in the map.
                        Utility.WriteLine(ex.ToString());
                    }
                }
            }

            foreach (string name in valuesMap.Keys)
            {
                List<string> valueList= valuesMap[name];
                sb.AppendFormat("<Prop id=\"0\" Name=\"{0}\" InputMode=\"2\" MustInput=\"False\" Control=\"normal\">", System.Security.SecurityElement.Escape(name));

                foreach (string value in valueList)
                {
                    // The Value attribute is escaped as is, while the element text is first passed
                    // through escapeProps and then XML-escaped.
                    sb.AppendFormat("<Option Selected=\"True\" Value=\"{0}\">{1}</Option>", System.Security.SecurityElement.Escape(value.Trim()), Utility.EscapeXmlContent(escapeProps(value.Trim())));
                }
                sb.Append("</Prop>");
            }
            sb.Append("</SaleProps>");
            return sb.ToString();
        }

        /// <summary>
        /// 解析SKU属性为StockProps格式
        /// </summary>
        /// <param name="sku">SKU</param>
        /// <returns>Product.StockProps格式</returns>
        public static string ParseStockProps(Jd.Api.Domain.Sku sku)
        {
            // Writes one SKU's attributes as self-closing Prop elements with Name and Value, used
            // as the middle part of each stock entry in Note; empty or unreadable attributes give
            // an empty SaleProps element.
            StringBuilder sb = new StringBuilder("<SaleProps>");
            if (!string.IsNullOrEmpty(sku.saleAttrs))
            {
                JsonObject props = new JsonObject();
                try
                {
                    props.Import(new JsonTextReader(new StringReader(sku.saleAttrs)));
                    foreach (string pName in props.Names)
                    {
                        sb.AppendFormat("<Prop Name=\"{0}\" Value=\"{1}\" />", pName.Trim(), Utility.EscapeXmlContent(escapeProps(props[pName].ToString().Trim())));
                    }
                }
                catch (Exception ex)
                {
                    Utility.WriteLine(ex.ToString());
                }
            }
            sb.Append("</SaleProps>");
            return sb.ToString();
        }

        /// <summary>
        /// Joins one SKU's attribute values with single spaces, e.g. Red and M give "Red M"; used
        /// as the SkuItem name, and empty when the attributes are missing or can't be parsed.
        /// </summary>
        public static string GetSkuText(Jd.Api.Domain.Sku sku)
        {
            StringBuilder sb = new StringBuilder();
            if (!string.IsNullOrEmpty(sku.saleAttrs))
            {
                JsonObject props = new JsonObject();
                try
                {
                    props.Import(new JsonTextReader(new StringReader(sku.saleAttrs)));
                    foreach (string pName in props.Names)
                    {
                        if (sb.Length > 0)
                        {
                            sb.Append(" ");
                        }
                        sb.Append(escapeProps(props[pName].ToString().Trim()));
                    }
                }
                catch (Exception ex)
                {
                    Utility.WriteLine(ex.ToString());
                }
            }
            return sb.ToString();
        }

        #endregion

        private void requestImportWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // An error ends the import with its message; the form stays open.
            if (e.Error != null)
            {
                Utility.CancelProgressBar(this);
                MessageBox.Show(e.Error.Message);
                return;
            }
            if (e.Result != null)
            {
                Utility.CancelProgressBar(this);
                object[] result= e.Result as object[];
                int total = (int)result[0];
                int success = (int)result[1];
                // Example: 10 wares with 8 successes shows 8 imported and 2 failed; with no
                // failures the failure part is left off.
                string msg = "成功导入 " + success + " 个产品";
                if (success < total)
                {
                    msg += "，失败 " + (total-success) + " 个";
                }
                MessageBox.Show(msg);
                // Setting DialogResult OK closes the dialog once the summary is dismissed.
                DialogResult = DialogResult.OK;
            }
        }

        #endregion

        private void btnCheckAll_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < grdItemsRows.Rows.Count; i++)
            {
                grdItemsRows.Rows[i].Cells[0].Checked = true;//true：选中;false：未选中
            }
        }

        private void btnReCheck_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < grdItemsRows.Rows.Count; i++)
            {
                // Flips every row's check, so checked rows become unchecked and the reverse.
                grdItemsRows.Rows[i].Cells[0].Checked = !grdItemsRows.Rows[i].Cells[0].Checked;
            }
        }

        private void btnNextPage_Click(object sender, EventArgs e)
        {
            LoadData();
        }

        private void FrmImportJD_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Flags every thumbnail worker so finishing downloads don't touch the closed form.
            CancelLoadImage();
        }

        private void chkFilter_CheckedChanged(object sender, EventArgs e)
        {
            // Rebuilds the grid from allItems without a new request, with or without the
            // existing-product filter; pushToList starts fresh thumbnail workers for the new rows.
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

        private void cmbShop_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cmbShop.SelectedIndex < 0)
            {
                return;
            }
            // Reloads only when a different shop is picked, which clears the grid and allItems
            // through btnSearch_Click.
            if (!cmbShop.SelectedItem.ToString().Equals(CurrentNick))
            {
                CurrentNick = cmbShop.SelectedItem.ToString();
                Utility.WriteLine("cmbShop_SelectedIndexChanged:" + CurrentNick );
                btnSearch_Click(this.btnSearch, e);
            }
        }

        private void grdItems_DoubleClick(object sender, EventArgs e)
        {
            if (grdItemsRows.Selections.SelectedItems.Length > 0)
            {
                Top.Api.Domain.Item item = grdItemsRows.Selections.SelectedItems[0].Tag as Top.Api.Domain.Item;
                // SKUs are fetched synchronously on the UI thread; when any come back, the first
                // SKU's id builds the product page address opened in the browser.
                List<Jd.Api.Domain.Sku> skus = JdUtil.RequesttWareSkusV2(Utility.GetSessionKey(CurrentNick), item.NumIid);
                if (skus != null && skus.Count > 0)
                {
                    Utility.OpenWebUrl(string.Format("https://item.jd.com/{0}.html", skus[0].skuId));
                }
            }
        }

        public static string escapeProps(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return input;
            }
            // Turns a fixed set of percent-encoded characters back into plain ones and removes
            // newlines; example: "S%3AM" becomes "S:M". Null or empty input is returned unchanged.
            return input.Replace("%3A", ":").Replace("%3B", ";").Replace("%3D", "=").Replace("%3C", "<").Replace("%3E", ">").Replace("%7E", "~").Replace("%60", "`").Replace("%5E", "^").Replace("\n", string.Empty).Replace("%24", "$");
        }
    }
}
