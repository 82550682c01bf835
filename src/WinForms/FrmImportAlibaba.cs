/*
 * Pages through the selected shop's published offers with signed API requests on a background
 * worker, shows them in an XPTable grid with thumbnails fetched by one worker per row, and imports
 * the checked rows as local products. Load binds the shops and then calls LoadData; the list
 * worker hands each page to its ProgressChanged handler as a List<Item>, which appends it to
 * allItems, applies the keyword and the optional filter against AppCache.ProductList, and adds
 * rows whose Tag holds the Item. Image workers find their row again by NumIid. OK collects the
 * checked rows, asks about duplicate and already existing codes, asks for a category, and a
 * separate import worker builds Product objects and posts each one to the HTTP server, reporting
 * counts back to the UI thread. Image workers are cancelled on each reload and on closing, and
 * their completion handler drops results once cancellation has been requested.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Text.RegularExpressions;

using XPTable;
using XPTable.Editors;
using XPTable.Models;
using System.Net;
using Jayrock.Json;
using Evmenia.DranoNo.Windows.Entities;
using Top.Api.Domain;
using Evmenia.DranoNo.Windows.Trans;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.DataProviders;

namespace Evmenia.DranoNo.Windows.WinForms
{
    public class FrmImportAlibaba : BasicForm
    {
        private IContainer components;
        private Panel panel1;
        private GroupBox groupBox1;
        private Button btnSearch;
        protected TableLayoutPanel pnlButtonBar;
        private FlowLayoutPanel flowLayoutPanel1;
        protected Button btnOK;
        protected Button btnCancel;
        private Button btnCheckAll;
        private Button btnReCheck;
        private CheckBox chkFilter;
        private TextBox txtKeyword;
        private Label label2;
        private ComboBox cmbShop;
        private Label label26;
        private Table grdItems;
        /// <summary>
        /// The column order fixes the cell indexes used in code: 0 check box, 1 picture, 2 editable
        /// title, 3 code, 4 SellerCids, 5 price, 6 stock; BuildListItem, GetCheckedItems and the
        /// image completion rely on this order.
        /// </summary>
        private ColumnModel grdItemsCols;
        private ImageColumn colPic;
        private TextColumn colTitle;
        private TextColumn colOuterId;
        private TextColumn colCName;
        private TableModel grdItemsRows;
        private TextColumn colPrice;
        private TextColumn colNum;
        private CheckBoxColumn colCheck;

        #region IDispose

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
            this.groupBox1.Controls.Add(this.cmbShop);
            this.groupBox1.Controls.Add(this.label26);
            this.groupBox1.Controls.Add(this.btnReCheck);
            this.groupBox1.Controls.Add(this.txtKeyword);
            this.groupBox1.Controls.Add(this.btnCheckAll);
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
            this.cmbShop.Size = new System.Drawing.Size(90, 20);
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
            this.btnReCheck.Location = new System.Drawing.Point(575, 14);
            this.btnReCheck.Name = "btnReCheck";
            this.btnReCheck.Size = new System.Drawing.Size(65, 23);
            this.btnReCheck.TabIndex = 4;
            this.btnReCheck.Text = "反选(&R)";
            this.btnReCheck.UseVisualStyleBackColor = true;
            this.btnReCheck.Click += new System.EventHandler(this.btnReCheck_Click);
            // 
            // txtKeyword
            // 
            this.txtKeyword.Location = new System.Drawing.Point(196, 15);
            this.txtKeyword.Name = "txtKeyword";
            this.txtKeyword.Size = new System.Drawing.Size(99, 21);
            this.txtKeyword.TabIndex = 10;
            // 
            // btnCheckAll
            // 
            this.btnCheckAll.Location = new System.Drawing.Point(507, 14);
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
            this.label2.Location = new System.Drawing.Point(152, 19);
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
            this.chkFilter.Location = new System.Drawing.Point(307, 19);
            this.chkFilter.Name = "chkFilter";
            this.chkFilter.Size = new System.Drawing.Size(108, 16);
            this.chkFilter.TabIndex = 5;
            this.chkFilter.Text = "过滤已存在产品";
            this.chkFilter.UseVisualStyleBackColor = true;
            this.chkFilter.CheckedChanged += new System.EventHandler(this.chkFilter_CheckedChanged);
            // 
            // btnSearch
            // 
            this.btnSearch.Location = new System.Drawing.Point(426, 14);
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
            this.grdItems.EditStartAction = XPTable.Editors.EditStartAction.SingleClick;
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
            this.colOuterId.Text = "货号/商品编号";
            this.colOuterId.Width = 100;
            // 
            // colCName
            // 
            this.colCName.Editable = false;
            this.colCName.Text = "属于类别";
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
            // FrmImportAlibaba
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(832, 473);
            this.Controls.Add(this.grdItems);
            this.Controls.Add(this.pnlButtonBar);
            this.Controls.Add(this.panel1);
            this.Icon = global::Evmenia.DranoNo.Windows.Properties.Resources.app;
            this.Name = "FrmImportAlibaba";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "从1688下载产品资料";
            this.Load += new System.EventHandler(this.FrmImportAlibaba_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FrmImportAlibaba_FormClosing);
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
        /// Set in btnOK_Click from the category dialog; public so the code that opened this form
        /// can read the chosen category afterwards.
        /// </summary>
        private int categoryId;
        public int CategoryId
        {
            get { return categoryId; }
            set { categoryId = value; }
        }

        /// <summary>
        /// Null until BindShops or a shop change assigns it; the getter falls back to a lookup
        /// while it is null.
        /// </summary>
        private string currentNick;
        public string CurrentNick
        {
            get
            {
                // Falls back to the first enabled status whose Platform equals 3, else
                // Utility.TaobaoMainNick. The fallback is not stored, so each read rescans the
                // list until the setter runs.
                if (currentNick == null)
                {
                    foreach (TaobaoStatus ts in AppCache.EnableTaobaoStatusList)
                    {
                        if (ts.Platform == 3)
                        {
                            return ts.Nick;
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
        /// Every item from every page of the current request, before keyword and existence
        /// filtering, so chkFilter can rebuild the grid without a new request. Only btnSearch_Click
        /// clears it.
        /// </summary>
        private List<Item> allItems = new List<Item>();
        /// <summary>
        /// The most recent list worker. Older workers that are still running are ignored by the
        /// sender check in requestListWorker_ProgressChanged, so a replaced request cannot add
        /// rows.
        /// </summary>
        private BackgroundWorker requestListWorker;
        /// <summary>
        /// Replaced by a fresh list in each LoadData after the old workers have been told to
        /// cancel.
        /// </summary>
        private List<BackgroundWorker> loadImageThreadList;

        public FrmImportAlibaba()
        {
            InitializeComponent();
            this.Width = 850;
            this.Height = 600;
            this.InitializeLastSize();
            if (UserSetting.UseEnterForTab)
            {
                // KeyPreview makes the form's KeyPress handler see keys before the focused control
                // does, which the shared Enter-as-Tab handler needs.
                this.KeyPreview = true;
                this.KeyPress += new KeyPressEventHandler(Utility.Form_KeyPress);
            }

        }

        private void FrmImportAlibaba_Load(object sender, EventArgs e)
        {
            // BindShops must run first because it assigns CurrentNick, which LoadData uses for the
            // session check and the request.
            BindShops();
            LoadData();
        }

        private void BindShops()
        {
            cmbShop.Items.Clear();
            foreach (TaobaoStatus ts in AppCache.EnableTaobaoStatusList)
            {
                if (ts.Platform == 3)
                {
                    cmbShop.Items.Add(ts.Nick);
                }
            }
            // With no matching shop there is nothing to import from, so the form is closed.
            if (cmbShop.Items.Count <= 0)
            {
                MessageBox.Show("未发现阿里巴巴店铺，无法导入！请选择从Excel导入.");
                this.Close();
                return;
            }
            // The last entry is a sentinel, not a shop: cmbShop_SelectedIndexChanged treats
            // selecting it as a request to open FrmMultiShop.
            cmbShop.Items.Add("[管理多店铺]");
            cmbShop.SelectedIndex = 0;
            // Subscribing after SelectedIndex = 0 keeps this first selection from firing the
            // handler and starting a second search alongside the one Load starts.
            cmbShop.SelectedIndexChanged += new System.EventHandler(cmbShop_SelectedIndexChanged);
            this.CurrentNick = cmbShop.SelectedItem.ToString();
        }

        private void btnSearch_Click(object sender, EventArgs e)
        {
            // Both the grid and allItems are cleared because the progress handler only ever
            // appends.
            grdItemsRows.Rows.Clear();
            allItems.Clear();
            LoadData();
        }

        #region ProductsRequest

        /// <summary>
        /// 根据当前选择的店铺发起请求
        /// </summary>
        public void LoadData()
        {
            // On a failed session check, setting DialogResult closes the modal form as cancelled.
            if (!Utility.CheckTopAppSessionKey(CurrentNick, this))
            {
                MessageBox.Show("授权失败，拒绝访问");
                DialogResult = DialogResult.Cancel;
                return;
            }
            // The previous worker is only asked to stop; it checks the flag between pages, and any
            // page it still reports is dropped by the sender check.
            if (requestListWorker != null)
            {
                requestListWorker.CancelAsync();
            }
            // The wait indicator is removed in requestListWorker_RunWorkerCompleted.
            Utility.ShowWait(this, null);
            // Cancelling old image downloads before the list is replaced keeps them reachable;
            // their completions then see CancellationPending and leave the new rows alone.
            CancelLoadImage();
            loadImageThreadList = new List<BackgroundWorker>();
            requestListWorker = new BackgroundWorker();
            requestListWorker.DoWork += new DoWorkEventHandler(requestListWorker_DoWork);
            requestListWorker.WorkerSupportsCancellation = true;
            requestListWorker.WorkerReportsProgress = true;
            requestListWorker.ProgressChanged += new ProgressChangedEventHandler(requestListWorker_ProgressChanged);
            requestListWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestListWorker_RunWorkerCompleted);
            // The keyword is captured on the UI thread when the search starts, so later edits to
            // the text box do not change how incoming pages are filtered.
            keyword = txtKeyword.Text.Trim();
            requestListWorker.RunWorkerAsync();
        }

        private void requestListWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // The result is null on success or an error message; the completion handler shows any
            // non-null result.
            e.Result = RequestAllPublishOfferList(CurrentNick, Utility.GetSessionKey(CurrentNick));
        }

        /// <summary>
        /// Requests pages 1 to 99 of 50 offers each, so at most 4950 items. The loop stops on
        /// cancellation, when the running count reaches totalRecords, on an empty page, on an API
        /// error or on a non-OK HTTP status. Each page goes to the UI thread through
        /// ReportProgress, so rows appear while later pages are still loading.
        /// </summary>
        private string RequestAllPublishOfferList(string sellerNick, string sessionKey)
        {
            string result = null;
            int pageSize = 50;
            MyWebClient client = new MyWebClient();
            client.Encoding = System.Text.Encoding.UTF8;

            ResponseResult productsResult = new ResponseResult();

            // -1 means the total is not yet known; it is read from the first page that carries it.
            // Example: a total of 120 gives page counts 50, 100, 120, and the loop ends after page
            // 3. If no page carries the total, it stays -1 and the check below ends the loop after
            // the first reported page.
            int totalRecords = -1;
            int totalGet = 0;
            BackgroundWorker worker = requestListWorker;
            for (int page = 1; page < 100; page++)
            {
                if (worker.CancellationPending)
                {
                    break;
                }
                NameValueCollection dictionary = new NameValueCollection();
                dictionary.Add("access_token", sessionKey);
                // Asks only for published offers and turns off detail, freight and user category
                // data, so each page holds list fields only.
                dictionary.Add("statusList", "['published']");
                dictionary.Add("needDetail", "false");
                dictionary.Add("needFreight", "false");
                dictionary.Add("needUserCategoryInfo", "false");
                dictionary.Add("pageSize", pageSize.ToString());
                dictionary.Add("pageNo", page.ToString());
                // The URL is built and signed from the API name, version "1" and these parameters,
                // and the same parameters are then posted as the form body.
                string url = AlibabaUtil.BuildApiUrlAndSign("com.alibaba.product/alibaba.product.list.get", "1", dictionary);
                productsResult.Text = client.Post(url, dictionary);
                productsResult.Status = client.StatusCode;

                if (productsResult.Status.Equals(HttpStatusCode.OK))
                {
                    AlibabaBaseResponse responseObj = new AlibabaBaseResponse(productsResult.Text);
                    if (!responseObj.IsError)
                    {
                        // A successful response that lacks result, pageResult or resultList
                        // reports nothing and moves on to the next page.
                        if (responseObj.Result != null && responseObj.Result.Contains("result"))
                        {
                            JsonObject resultObj = responseObj.Result["result"] as JsonObject;
                            if (resultObj.Contains("pageResult"))
                            {
                                JsonObject pageResult = resultObj["pageResult"] as JsonObject;
                                if (totalRecords < 0 && pageResult.Contains("totalRecords"))
                                {
                                    totalRecords = Int32.Parse(pageResult["totalRecords"].ToString());
                                }
                                if (pageResult.Contains("resultList"))
                                {
                                    List<Item> productItems = new List<Item>();
                                    JsonArray ja = pageResult["resultList"] as JsonArray;
                                    totalGet += ja.Count;
                                    for (int i = 0; i < ja.Count; i++)
                                    {
                                        Item productItem = AlibabaUtil.ParseProduct(ja.GetObject(i));
                                        productItems.Add(productItem);
                                    }
                                    // The progress argument is the running item count, not a
                                    // percentage; the UI handler ignores it and reads only the
                                    // item list.
                                    worker.ReportProgress(totalGet, productItems);
                                    if (totalGet >= totalRecords)
                                    {
                                        break;
                                    }
                                    // Checked after reporting, so an empty page still reaches the
                                    // UI handler but adds nothing.
                                    if (ja.Count <= 0)
                                    {
                                        //没有更多结果
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // An API error ends paging; rows from earlier pages stay in the grid and
                        // the message is shown on completion.
                        result = responseObj.ErrorMessage;
                        break;
                    }
                }
                else
                {
                    // A non-OK status is turned into a message by Utility.ParseError.
                    result = Utility.ParseError(productsResult.Status).Message;
                    break;
                }
            }
            client = null;
            return result;
        }

        private string keyword;

        void requestListWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Runs on the UI thread. Reports from a worker that LoadData has since replaced are
            // discarded.
            if (sender != requestListWorker)
            {
                return;
            }
            List<Item> lists = e.UserState as List<Item>;
            // The unfiltered page goes into allItems first, so a later chkFilter toggle rebuilds
            // from these items without the keyword.
            allItems.AddRange(lists);
            List<Item> items = lists;
            if (!String.IsNullOrEmpty(keyword))
            {
                items = new List<Item>();
                foreach (Item item in lists)
                {
                    // An item matches when its title contains the keyword (case-sensitive
                    // IndexOf), when its OuterId equals it exactly, or when any SKU OuterId equals
                    // it. Example: "A1" matches the title "Bag A1 red" and the code "A1", but not
                    // the code "A12".
                    if ((item.Title.IndexOf(keyword) >= 0) || (keyword.Equals(item.OuterId)))
                    {
                        items.Add(item);
                    }
                    else if (item.Skus != null)
                    {
                        foreach (Sku sku in item.Skus)
                        {
                            if (keyword.Equals(sku.OuterId))
                            {
                                items.Add(item);
                                break;
                            }
                        }
                    }
                }
            }
            if (chkFilter.Checked)
            {
                items = filterExisted(items);
            }
            pushToList(items);
        }

        /// <summary>
        /// Keeps only items that GetProduct cannot match to a cached product; this scans the whole
        /// product cache once per item.
        /// </summary>
        private static List<Item> filterExisted(List<Item> items)
        {
            List<Item> validItems = new List<Item>();
            foreach (Item item in items)
            {
                if (GetProduct(item.NumIid, item.OuterId) == null)
                {
                    validItems.Add(item);
                }
            }
            return validItems;
        }

        private void requestListWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The worker can finish after the form is closed, so a disposed form is left alone.
            if (this.IsDisposed) { return; }
            Utility.CancelWait(this);
            if (e.Result != null)
            {
                MessageBox.Show(e.Result.ToString());
            }
        }

        /// <summary>
        /// Each row is added before its image request starts so the image completion handler can
        /// find it by NumIid.
        /// </summary>
        private void pushToList(List<Item> list)
        {
            foreach (Item product in list)
            {
                grdItemsRows.Rows.Add(BuildListItem(product));
                LoadImage(product);
            }
        }

        private Row BuildListItem(Item product)
        {
            // Every row starts with its check box set and a placeholder icon that a finished
            // download replaces in Cells[1].
            Row item = new Row(
                    new Cell("", true)//选择框
                    , new Cell("", global::Evmenia.DranoNo.Windows.Properties.Resources.icon_product)//图片
                    , new Cell(product.Title)
                    , new Cell(product.OuterId)
                    , new Cell(product.SellerCids)
                    , new Cell(product.Price)
                    , new Cell(product.Num.ToString())
                );
            // The Item is read back from Tag by GetCheckedItems, by the image completion handler
            // and by the double-click handler.
            item.Tag = product;//保存TaobaoItem
            return item;
        }

        #endregion

        #region 图片异步下载
        void LoadImage(Item product)
        {
            // Items without a picture URL keep the placeholder icon.
            if (product.PicUrl != null)
            {
                BackgroundWorker imgWorker = new BackgroundWorker();
                // Registered so CancelLoadImage can reach it; the worker also goes into asyncImage
                // so the worker and its completion handler can check its own cancellation flag.
                loadImageThreadList.Add(imgWorker);
                imgWorker.DoWork += new DoWorkEventHandler(requestImgWorker_DoWork);
                imgWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestImgWorker_RunWorkerCompleted);
                imgWorker.WorkerSupportsCancellation = true;
                ItemAsyncImage asyncImage = new ItemAsyncImage();
                asyncImage.ImgUrl = product.PicUrl;
                asyncImage.ItemId = product.NumIid;
                asyncImage.Thread = imgWorker;
                imgWorker.RunWorkerAsync(asyncImage);
            }
        }

        /// <summary>
        /// 具体执行加载图片的线程方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void requestImgWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            ItemAsyncImage asyncImage = e.Argument as ItemAsyncImage;
            try
            {
                // Cancellation is checked only once, before the request; a download already under
                // way runs to the end.
                if (asyncImage.Thread.CancellationPending)
                {
                    e.Result = null;
                    return;
                }
                WebRequest imgReq = WebRequest.Create(asyncImage.ImgUrl);
                // 15000 ms timeout. Any failure, including a bad image, sets a null result and the
                // row keeps its placeholder.
                imgReq.Timeout = 15000;
                using (WebResponse imgResp = imgReq.GetResponse())
                using (Stream imgStream = imgResp.GetResponseStream())
                using (Image imgSource = Image.FromStream(imgStream))
                {
                    // Cut to 90x90 to fit RowHeight 90 and the 90-wide picture column. The Bitmap
                    // copy is drawn from the source image before the using blocks dispose the
                    // stream.
                    asyncImage.Image = ImageLoader.CutForCustom(new Bitmap(imgSource), 90, 90, 80);
                }
                e.Result = asyncImage;
            }
            catch (System.Exception)
            {
                e.Result = null;
            }
        }

        /// <summary>
        /// 异步下载图片完毕的消息响应方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void requestImgWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Runs on the UI thread. Drops results for a disposed form and for workers cancelled
            // by a reload or by closing, whose rows may be gone.
            if (this.IsDisposed) { return; }
            if (e.Result != null)
            {
                ItemAsyncImage asyncImage = e.Result as ItemAsyncImage;
                if (asyncImage.Thread.CancellationPending)
                {
                    return;
                }
                if (asyncImage.Image != null)
                {
                    // Linear search by NumIid; only the first matching row gets the image.
                    for (int i = 0; i < grdItemsRows.Rows.Count; i++)
                    {
                        if (((Item)grdItemsRows.Rows[i].Tag).NumIid == asyncImage.ItemId)
                        {
                            grdItemsRows.Rows[i].Cells[1].Image = (Image)asyncImage.Image;
                            break;
                        }
                    }
                }
            }
        }
        #endregion

        #region 取消异步下载图片
        /// <summary>
        /// Only sets each worker's cancel flag; workers already downloading finish, and their
        /// completion handler discards the result.
        /// </summary>
        private void CancelLoadImage()
        {
            if (loadImageThreadList != null)
            {
                foreach (BackgroundWorker work in loadImageThreadList)
                {
                    work.CancelAsync();
                }
            }
        }
        #endregion
        

        /// <summary>
        /// Returns the first cached product whose positive TaobaoId equals numIid, or whose Code
        /// equals a non-empty outerId; null if none matches or the cache is null.
        /// </summary>
        public static Product GetProduct(long numIid, string outerId)
        {
            if (AppCache.ProductList != null)
            {
                foreach (Product temp in AppCache.ProductList)
                {
                    if (((temp.TaobaoId > 0L) && (temp.TaobaoId == numIid)) || (!String.IsNullOrEmpty(outerId) && temp.Code.Equals(outerId)))
                    {
                        return temp;
                    }
                }
            }
            return null;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Setting DialogResult closes the modal form.
            DialogResult = DialogResult.Cancel;
        }

        #region 导入产品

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
            // Maps each code seen so far in this batch to the title of its first item, so the
            // duplicate question can show both titles.
            Dictionary<string, string> existOuterIds = new Dictionary<string, string>();
            List<long> overs = new List<long>();
            DialogResult over = DialogResult.No;
            bool haveOver = false;
            DialogResult update = DialogResult.No;
            bool haveUpdate = false;
            // Items without an OuterId skip both the duplicate check and the overwrite check and
            // are imported as new products.
            foreach (Item item in items)
            {
                if (!String.IsNullOrEmpty(item.OuterId))
                {
                    if (existOuterIds.ContainsKey(item.OuterId))
                    {
                        // Once question.SoOn was set by an earlier answer, that answer in over is
                        // reused for every later duplicate without asking. Example: three checked
                        // items share code "X"; the first is recorded, the second prompts, and a
                        // No with SoOn set marks both the second and the third for removal.
                        if (haveOver)
                        {
                            if (over.Equals(DialogResult.Yes))
                            {
                                //允许重复
                            }
                            else
                            {
                                overs.Add(item.NumIid);
                                continue;
                            }
                        }
                        else
                        {
                            DlgQuestion question = new DlgQuestion("货号为“" + item.OuterId + "”的宝贝已导过，是否重复导入？\n\n前宝贝标题：" + existOuterIds[item.OuterId] + "\n\n本宝贝标题：" + item.Title + "\n");
                            over = question.ShowDialog(this);
                            haveOver = question.SoOn;
                            if (over.Equals(DialogResult.Yes))
                            {
                                //允许重复
                            }
                            else
                            {
                                overs.Add(item.NumIid);
                                continue;
                            }
                        }
                    }
                    else
                    {
                        existOuterIds[item.OuterId] = item.Title;
                    }
                    // When a product with this code already exists, Yes stores its ItemId in
                    // item.ProductId so the import worker loads and modifies that product instead
                    // of creating one; No leaves it to be created. SoOn reuses the answer the same
                    // way as above.
                    Product existProduct = AppCache.GetSolidProductByCode(item.OuterId);
                    if (existProduct != null)
                    {
                        if (haveUpdate)
                        {
                            if (update.Equals(DialogResult.Yes))
                            {
                                item.ProductId = existProduct.ItemId;
                            }
                        }
                        else
                        {
                            DlgQuestion question = new DlgQuestion("编码为“" + existProduct.Code + "”的产品资料已经存在，是否覆盖？");
                            update = question.ShowDialog(this);
                            haveUpdate = question.SoOn;
                            if (update.Equals(DialogResult.Yes))
                            {
                                item.ProductId = existProduct.ItemId;
                            }
                        }
                    }
                }
            }
            if (overs.Count > 0)
            {
                // Walking backwards keeps RemoveAt from shifting items that have not yet been
                // visited.
                for (int i = items.Count - 1; i >= 0; i--)
                {
                    if (overs.Contains(items[i].NumIid))
                    {
                        items.RemoveAt(i);
                    }
                }
            }
            dlg.TipMessage = "将产品导入到下面的某个类别下：";
            // dlg.ImportNum starts as true and is read back after the dialog, so the user can turn
            // stock import off.
            DialogResult result = dlg.ShowDialog(this);
            if (result.Equals(DialogResult.OK))
            {
                CategoryId = dlg.CategoryId;
                // Stored in a field because the import worker reads it on its own thread.
                importNum = dlg.ImportNum;
                ImportProduct(items, dlg.CategoryId);
            }
        }

        /// <summary>
        /// Collects Tag items from rows whose check box is set, in grid order.
        /// </summary>
        private List<Item> GetCheckedItems()
        {
            List<Item> items = new List<Item>();
            for (int i = 0; i < grdItemsRows.Rows.Count; i++)
            {
                if (grdItemsRows.Rows[i].Cells[0].Checked)
                {
                    Item product = grdItemsRows.Rows[i].Tag as Item;
                    // The title cell is editable, so the text from that cell, which may have been
                    // changed, becomes the product name through InputStr; this changes the shared
                    // Item in allItems as well.
                    product.InputStr = grdItemsRows.Rows[i].Cells[2].Text;//获取简化的名称
                    items.Add(product);
                }
            }
            return items;
        }

        /// <summary>
        /// Created on the first import and reused afterwards; the IsBusy check refuses a second run
        /// while one is in progress.
        /// </summary>
        private BackgroundWorker requestImportWorker;
        bool importNum = false;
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
            else
            {
                if (requestImportWorker.IsBusy)
                {
                    MessageBox.Show("系统正忙，请不要重复提交请求");
                    return;
                }
            }
            // Items and category go in one object array; the worker unpacks them in the same
            // order.
            requestImportWorker.RunWorkerAsync(new Object[] { items, categoryId });
        }

        void requestImportWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            Object[] argu = e.Argument as Object[];
            List<Item> items = argu[0] as List<Item>;
            int all = 0;
            int success = 0;
            // Read once before the loop so all items in the run use the same mode.
            bool enableSkuMode = Utility.EnableSkuMode;
            for (int i = 0; i < items.Count; i++)
            {
                Item item = items[i];
                Product product = null;
                // A positive ProductId, set by the overwrite question, loads the cached product to
                // modify; it keeps its own category, and only new products get the chosen
                // category.
                if (item.ProductId > 0)
                {
                    product = AppCache.GetProduct((int)item.ProductId);
                }
                if (product == null)
                {
                    product = new Product();
                    product.CategoryId = (int)argu[1];
                }
                product.OrganId = Utility.Ticket.OrganId;
                product.Name = item.InputStr;
                if (item.OuterId != null && item.OuterId.Length > 0)
                {
                    product.Code = item.OuterId;
                }
                else
                {
                    // Items without a code get a fixed placeholder code.
                    product.Code = "暂缺";
                }
                // Everything below, including the submit, runs only when PropsName is set; other
                // items are still counted in all, so they show as failures in the summary.
                if (item != null && item.PropsName != null)
                {
                    // Captures the text after the brand label up to the next ';'. Example:
                    // "品牌:B1;型号:X1" gives Brand "B1", and the next pattern gives Model "X1".
                    Regex regex = new Regex(@"\W?品牌:([^;]+)\W?");
                    Match match = regex.Match(item.PropsName);
                    if (match.Success)
                    {
                        product.Brand = match.Groups[1].Value;
                    }
                    regex = new Regex(@"\W?型号:([^;]+)\W?");
                    match = regex.Match(item.PropsName);
                    if (match.Success)
                    {
                        product.Model = match.Groups[1].Value;
                    }
                    // The item's own barcode takes precedence over one found in PropsName.
                    if (String.IsNullOrEmpty(item.Barcode))
                    {
                        regex = new Regex(@"\W?条形码:([^;]+)\W?");
                        match = regex.Match(item.PropsName);
                        if (match.Success)
                        {
                            product.Barcode = match.Groups[1].Value;
                        }
                    }
                    else
                    {
                        product.Barcode = item.Barcode;
                    }
                    product.Unit = "件";
                    if (!String.IsNullOrEmpty(item.ItemWeight))
                    {
                        product.Weight = Utility.ParseDouble(item.ItemWeight);
                    }
                    product.Note = "从1688导入";
                    product.Enable = "1";
                    product.Price1 = Utility.ParseDouble(item.Price);
                    product.SkuMode = enableSkuMode ? 1 : 0;
                    if (item.Skus != null && item.Skus.Count > 0)
                    {
                        if (!enableSkuMode)
                        {
                            // Without SKU mode the variants become a single SaleProps XML block on
                            // the product.
                            product.SpecProps = ParseSaleProps(item.Skus);
                            if (importNum)
                            {
                                // Stock is folded into the note as "warehouse,props XML,quantity"
                                // entries joined by ';', always using the first warehouse in the
                                // cache.
                                StringBuilder builder = new StringBuilder();
                                foreach (Sku sku in item.Skus)
                                {
                                    if (builder.Length > 0)
                                    {
                                        builder.Append(";");
                                    }
                                    builder.AppendFormat("{0},{1},{2}", AppCache.WareHouseList[0].WareHouseId, ParseStockProps(sku), sku.Quantity);
                                }
                                product.Note += ":" + builder.ToString();
                            }
                        }
                        else
                        {
                            product.SpecProps = null;
                            product.SkuItems = new List<SkuItem>();
                            // In SKU mode, SKUs without an OuterId are left out.
                            foreach (Sku sku in item.Skus)
                            {
                                if (!String.IsNullOrEmpty(sku.OuterId))
                                {
                                    SkuItem skuItem = new SkuItem();
                                    if (!String.IsNullOrEmpty(sku.OuterId))
                                    {
                                        skuItem.SkuCode = sku.OuterId.Trim();
                                    }
                                    if (!String.IsNullOrEmpty(sku.Price))
                                    {
                                        // Double.Parse throws on a price it cannot read; the
                                        // exception leaves DoWork and ends the whole import
                                        // through the e.Error branch of the completion handler.
                                        skuItem.Price1 = Double.Parse(sku.Price);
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
                                    product.TaobaoId = AppCache.WareHouseList[0].WareHouseId;
                                    product.SkuItems.Add(skuItem);
                                }
                            }
                        }
                    }
                    else if (importNum)
                    {
                        // With no SKUs the middle field is empty. Example: warehouse 7 and stock
                        // 12 give the note suffix ":7,,12".
                        product.Note += ":" + String.Format("{0},,{1}", AppCache.WareHouseList[0].WareHouseId, item.Num);
                    }
                    if (SubmitProduct(product))
                    {
                        success++;
                    }
                }
                all++;
                // The progress value is the count of items processed, which matches a progress bar
                // whose maximum is items.Count; success goes along as the user state.
                requestImportWorker.ReportProgress(all, success);
            }
            // Total and success counts, read in this order by the completion handler.
            e.Result = new object[] { items.Count, success };
        }

        void requestImportWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            Utility.SetProgressBar(this, e.ProgressPercentage, "正在导入，已成功 " + e.UserState + " 个...");
        }

        /// <summary>
        /// Posts the product as JSON to the HTTP server with action Create when ItemId is not
        /// positive and Modify otherwise. Returns true only for an OK status whose body
        /// Utility.ParseError finds no error in; exceptions from the post propagate to the caller.
        /// </summary>
        static bool SubmitProduct(Product product)
        {
            MyWebClient client = new MyWebClient();
            client.Encoding = System.Text.Encoding.UTF8;
            NameValueCollection paramNVC = new NameValueCollection();
            paramNVC.Add("service", "ProductService");
            if (product.ItemId <= 0)
            {
                paramNVC.Add("action", "Create");
            }
            else
            {
                paramNVC.Add("action", "Modify");
            }
            paramNVC.Add("param1", product.ToJSONString());
            ResponseResult result = new ResponseResult();
            result.Text = client.Post(Utility.GetHttpServerAddress(), paramNVC);
            result.Status = client.StatusCode;
            client = null;
            int i = 0;
            do
            {
                ResponseError error = null;
                if (result.Status.Equals(HttpStatusCode.OK))
                {
                    error = Utility.ParseError(result.Text);
                    if (error == null)
                    {
                        return true;
                    }
                }
                i++;
            }
            while (i < 3);
            return false;
        }

        /// <summary>
        /// Merges the PropertiesName JSON objects of all SKUs into one Prop per property name,
        /// listing each distinct value once, in the order first seen. Example:
        /// {"Color":"Red","Size":"M"} and {"Color":"Blue","Size":"M"} give Color with Red and Blue,
        /// and Size with M. A SKU whose JSON fails to parse is logged, and any names already read
        /// from it are kept.
        /// </summary>
        public static String ParseSaleProps(List<Sku> skus)
        {
            StringBuilder sb = new StringBuilder("<SaleProps>");
            Dictionary<String, List<String>> specs = new Dictionary<string, List<string>>();
            foreach (Sku sku in skus)
            {
                if (!String.IsNullOrEmpty(sku.PropertiesName))
                {
                    JsonObject jo = new JsonObject();
                    try
                    {
                        jo.Import(new JsonTextReader(new StringReader(sku.PropertiesName)));
                        foreach (string name in jo.Names)
                        {
                            List<string> value = null;
                            if (specs.ContainsKey(name))
                            {
                                value = specs[name];
                            }
                            else
                            {
                                value = new List<string>();
                                specs[name] = value;
                            }
                            // Distinctness compares untrimmed values; the trim happens only when
                            // the XML is written.
                            if (!value.Contains(jo[name].ToString()))
                            {
                                value.Add(jo[name].ToString());
                            }
                        }
                    }
                    catch (System.Exception ex)
                    {
                        Utility.WriteLine(ex.ToString());
                    }
                }
            }
            foreach (String key in specs.Keys)
            {
                List<String> l = specs[key];
                sb.AppendFormat("<Prop id=\"0\" Name=\"{0}\" InputMode=\"2\" MustInput=\"False\" Control=\"normal\">",
                    System.Security.SecurityElement.Escape(key));
                foreach (String value in l)
                {
                    // The Value attribute holds the trimmed raw value escaped for XML, while the
                    // element text is the value after escapeProps decoding.
                    sb.AppendFormat("<Option Selected=\"True\" Value=\"{0}\">{1}</Option>",
                        System.Security.SecurityElement.Escape(value.Trim()), Utility.EscapeXmlContent(escapeProps(value.Trim())));
                }
                sb.Append("</Prop>");
            }
            sb.Append("</SaleProps>");
            return sb.ToString();
        }

        /// <summary>
        /// Builds one self-closing Prop per property of a single SKU. Example: {"Color":"Red"}
        /// gives "&lt;SaleProps&gt;&lt;Prop Name=\"Color\" Value=\"Red\" /&gt;&lt;/SaleProps&gt;".
        /// Missing or unreadable JSON gives an empty SaleProps element.
        /// </summary>
        public static String ParseStockProps(Sku sku)
        {
            StringBuilder sb = new StringBuilder("<SaleProps>");
            if (!String.IsNullOrEmpty(sku.PropertiesName))
            {
                JsonObject jo = new JsonObject();
                try
                {
                    jo.Import(new JsonTextReader(new StringReader(sku.PropertiesName)));
                    foreach (string name in jo.Names)
                    {
                        sb.AppendFormat("<Prop Name=\"{0}\" Value=\"{1}\" />",
                            name.Trim(), Utility.EscapeXmlContent(escapeProps(jo[name].ToString().Trim())));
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
        /// Joins the SKU's property values with single spaces and drops the names, so
        /// {"Color":"Red","Size":"M"} gives "Red M". Missing or unreadable JSON gives an empty
        /// string.
        /// </summary>
        public static String GetSkuText(Sku sku)
        {
            StringBuilder sb = new StringBuilder();
            if (!String.IsNullOrEmpty(sku.PropertiesName))
            {
                JsonObject jo = new JsonObject();
                try
                {
                    jo.Import(new JsonTextReader(new StringReader(sku.PropertiesName)));
                    foreach (string name in jo.Names)
                    {
                        if (sb.Length > 0)
                        {
                            sb.Append(" ");
                        }
                        sb.Append(escapeProps(jo[name].ToString().Trim()));
                    }
                }
                catch (System.Exception ex)
                {
                    Utility.WriteLine(ex.ToString());
                }
            }
            return sb.ToString();
        }

        void requestImportWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // An exception in the worker removes the progress bar and shows the message, and the
            // form stays open.
            if (e.Error != null)
            {
                Utility.CancelProgressBar(this);
                MessageBox.Show(e.Error.Message);
                return;
            }
            if (e.Result != null)
            {
                Utility.CancelProgressBar(this);
                Object[] result = e.Result as Object[];
                int all = (int)result[0];
                int success = (int)result[1];
                // Example: 10 items with 8 successes report 8 imported and 2 failed; DialogResult
                // OK then closes the form.
                string info = "成功导入 " + success + " 个产品";
                if (success < all)
                {
                    info += "，失败 " + (all - success) + " 个";
                }
                MessageBox.Show(info);
                DialogResult = DialogResult.OK;
            }
        }
        #endregion

        private void btnCheckAll_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < grdItemsRows.Rows.Count; i++)
            {
                grdItemsRows.Rows[i].Cells[0].Checked = true;
            }
        }

        private void btnReCheck_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < grdItemsRows.Rows.Count; i++)
            {
                // Flips every row, so checked rows become unchecked and the reverse.
                grdItemsRows.Rows[i].Cells[0].Checked = !grdItemsRows.Rows[i].Cells[0].Checked;
            }
        }

        private void btnNextPage_Click(object sender, EventArgs e)
        {
            LoadData();
        }

        private void FrmImportAlibaba_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Stops image downloads so completions that still arrive are dropped by their
            // cancellation check; the handler also returns early on a disposed form.
            CancelLoadImage();
        }

        private void chkFilter_CheckedChanged(object sender, EventArgs e)
        {
            // Rebuilds the grid from allItems without a new request and without the keyword
            // filter; pushToList starts new image downloads for the rebuilt rows.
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
            // Items.Clear inside BindShops moves the selection to -1, which fires this handler;
            // the guard ignores that.
            if (cmbShop.SelectedIndex < 0)
            {
                return;
            }
            // The last entry is the shop management sentinel added by BindShops.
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
                    // When nothing changed, the selection goes back to the current shop so the
                    // sentinel does not stay selected; that selection fires this handler again,
                    // finds the same nick and does not search.
                    for (int i = 0; i < cmbShop.Items.Count - 1; i++)
                    {
                        if (cmbShop.Items[i].ToString().Equals(CurrentNick))
                        {
                            cmbShop.SelectedIndex = i;
                            break;
                        }
                    }
                }
                return;
            }
            // A new search starts only when a different shop was picked.
            if (!cmbShop.SelectedItem.ToString().Equals(CurrentNick))
            {
                CurrentNick = cmbShop.SelectedItem.ToString();
                Utility.WriteLine("cmbShop_SelectedIndexChanged:" + CurrentNick);
                btnSearch_Click(btnSearch, e);
            }
        }

        private void grdItems_DoubleClick(object sender, EventArgs e)
        {
            // Opens the offer page for the first selected row, built from that row's NumIid.
            if (grdItemsRows.Selections.SelectedItems.Length > 0)
            {
                //打开产品详情
                Utility.OpenWebUrl("https://detail.1688.com/offer/" + ((Item)grdItemsRows.Selections.SelectedItems[0].Tag).NumIid + ".html");
            }
        }

        /// <summary>
        /// Decodes a fixed set of uppercase percent escapes and removes newlines; other escapes,
        /// and lowercase ones such as "%3a", stay as they are. Example: "Size%3AL" becomes
        /// "Size:L". Null or empty input is returned unchanged.
        /// </summary>
        public static String escapeProps(String input)
        {
            if (String.IsNullOrEmpty(input))
            {
                return input;
            }
            input = input.Replace("%3A", ":");
            input = input.Replace("%3B", ";");
            input = input.Replace("%3D", "=");
            input = input.Replace("%3C", "<");
            input = input.Replace("%3E", ">");
            input = input.Replace("%7E", "~");
            input = input.Replace("%60", "`");
            input = input.Replace("%5E", "^");
            input = input.Replace("\n", String.Empty);
            input = input.Replace("%24", "$");
            return input;
        }
    }
}
