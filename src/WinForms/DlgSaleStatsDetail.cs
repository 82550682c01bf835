/*
 * A dialog that loads sale-statistics forms from the HTTP server on a BackgroundWorker and shows
 * them as a two-level tree. Each form is a parent row, each detail line is a child row, and a
 * final row holds the totals. The worker returns either a List<StockForm> or an error string. The
 * completion handler stores the list in the list field, then either binds the tree or, above 5000
 * forms, offers an Excel export and closes. The filter properties and Title are read when the form
 * loads, so the caller sets them before showing it. The stopcost flag is fixed in the constructor
 * and masks cost figures in the tree and in all three exports.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Net;
using System.Text;
using System.Windows.Forms;

using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Properties;
using Evmenia.DranoNo.Windows.Trans;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// Load triggers the request, so DateBegin, DateEnd, ItemId, WarehouseId, Master, Company,
    /// Source, FreightStats, SplitComp, LogisticsCompany, TotalNum and Title must be set before the
    /// form is shown.
    /// </summary>
    public class DlgSaleStatsDetail : Form
    {
        public DlgSaleStatsDetail()
        {
            InitializeComponent();

            // Image index 0 (form icon) marks form rows and index 1 (attribute icon) marks detail
            // rows; bindList passes these indexes to each TreeListViewItem.
            ImageList images = new ImageList();
            images.Images.Add(Resources.icon_form);
            images.Images.Add(Resources.icon_attr16);

            treeListView1.SmallImageList = images;

            // stopcost is decided once, here. When it is true, every view and export replaces or
            // zeroes the cost and profit columns.
            if (Utility.CheckOperation(1901))
            {
                stopcost = true;
            }
        }

        private int itemId;
        private int warehouseId;
        /// <summary>
        /// Stays null until a request completes without error. The two export menu handlers check
        /// for null, so they do nothing before data arrives.
        /// </summary>
        private List<StockForm> list;

        /// <summary>
        /// With the default MinValue the request sends "0001-01-01 00:00:00" as the start bound.
        /// </summary>
        private DateTime dateBegin = DateTime.MinValue;
        public DateTime DateBegin
        {
            get { return dateBegin; }
            set { dateBegin = value; }
        }

        /// <summary>
        /// Initialised per instance from AppCache.SystemTime when the dialog is constructed, not
        /// when the request runs.
        /// </summary>
        private DateTime dateEnd = AppCache.SystemTime;
        public DateTime DateEnd
        {
            get { return dateEnd; }
            set { dateEnd = value; }
        }

        /// <summary>
        /// Sent as param5 in the paged request and param4 in the freight request.
        /// </summary>
        private string master = string.Empty;
        public string Master
        {
            get { return master; }
            set { master = value; }
        }

        /// <summary>
        /// Sent as param6 of the paged request with every '*' changed to the full-width '＊'; the
        /// freight request does not use it.
        /// </summary>
        private string company = string.Empty;
        public string Company
        {
            get { return company; }
            set { company = value; }
        }

        private string source = string.Empty;
        public string Source
        {
            get { return source; }
            set { source = value; }
        }

        /// <summary>
        /// When this is greater than zero, bindList and the form-list export skip the freight and
        /// discount adjustments. bindList also keeps the sum of detail DiscountPM as the tax
        /// instead of recomputing it from TaxRate.
        /// </summary>
        public int ItemId
        {
            get { return itemId; }
            set { itemId = value; }
        }

        public int WarehouseId
        {
            get { return warehouseId; }
            set { warehouseId = value; }
        }

        /// <summary>
        /// When true, DoWork makes one FreightStatsDetail request instead of the paged
        /// SaleStatsDetailPageV2 loop, and ItemId, Company and SplitComp are not sent.
        /// </summary>
        private bool useFreight = false;
        public bool FreightStats
        {
            get { return useFreight; }
            set { useFreight = value; }
        }

        /// <summary>
        /// Sent as param8, "1" or "0", in the paged request only.
        /// </summary>
        private bool splitComp = false;
        public bool SplitComp
        {
            get { return splitComp; }
            set { splitComp = value; }
        }

        /// <summary>
        /// Used only by the freight request (param6).
        /// </summary>
        private string logisticsCompany = string.Empty;

        public string LogisticsCompany
        {
            get { return logisticsCompany; }
            set { logisticsCompany = value; }
        }

        /// <summary>
        /// Denominator for the progress percentage. DoWork compares it with the sum of the forms'
        /// Num, so zero or less leaves the bar at 0.
        /// </summary>
        private double totalNum = 0;
        public double TotalNum
        {
            get { return totalNum; }
            set { totalNum = value; }
        }

        /// <summary>
        /// Substituted into the "{0}" placeholder of the caption when the form loads.
        /// </summary>
        private string title = string.Empty;

        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Columns are added in this order: 0 name, 1 type, 2 qty, 3 price, 4 amount, 5 freight
        /// charged, 6 tax, 7 cost, 8 profit, 9 date, 10 freight cost, 11 profit incl. freight, 12
        /// note. DisplayIndex only changes the on-screen order; the SubItems indexes in bindList
        /// and the export loops follow this collection order.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.TreeListViewItemCollection.TreeListViewItemCollectionComparer treeListViewItemCollectionComparer1 = new System.Windows.Forms.TreeListViewItemCollection.TreeListViewItemCollectionComparer();
            this.treeListView1 = new System.Windows.Forms.TreeListView();
            this.colName = new System.Windows.Forms.ColumnHeader();
            this.colType = new System.Windows.Forms.ColumnHeader();
            this.colNum = new System.Windows.Forms.ColumnHeader();
            this.colPrice = new System.Windows.Forms.ColumnHeader();
            this.colMoney = new System.Windows.Forms.ColumnHeader();
            this.colFreight = new System.Windows.Forms.ColumnHeader();
            this.colTax = new System.Windows.Forms.ColumnHeader();
            this.colCost = new System.Windows.Forms.ColumnHeader();
            this.colProfit = new System.Windows.Forms.ColumnHeader();
            this.colDate = new System.Windows.Forms.ColumnHeader();
            this.colFreightCost = new System.Windows.Forms.ColumnHeader();
            this.colFreightProfit = new System.Windows.Forms.ColumnHeader();
            this.colNote = new System.Windows.Forms.ColumnHeader();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.excelToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.excelToolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.closeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.labStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.progressBar1 = new System.Windows.Forms.ToolStripProgressBar();
            this.labProgress = new System.Windows.Forms.ToolStripStatusLabel();
            this.excelToolStripMenuItem0 = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // treeListView1
            // 
            this.treeListView1.AllowColumnReorder = true;
            this.treeListView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colName,
            this.colType,
            this.colNum,
            this.colPrice,
            this.colMoney,
            this.colFreight,
            this.colTax,
            this.colCost,
            this.colProfit,
            this.colDate,
            this.colFreightCost,
            this.colFreightProfit,
            this.colNote});
            treeListViewItemCollectionComparer1.Column = 0;
            treeListViewItemCollectionComparer1.SortOrder = System.Windows.Forms.SortOrder.None;
            this.treeListView1.Comparer = treeListViewItemCollectionComparer1;
            this.treeListView1.ContextMenuStrip = this.contextMenuStrip1;
            this.treeListView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeListView1.ExpandMethod = System.Windows.Forms.TreeListViewExpandMethod.None;
            this.treeListView1.GridLines = true;
            this.treeListView1.HideSelection = false;
            this.treeListView1.Location = new System.Drawing.Point(0, 0);
            this.treeListView1.MultiSelect = false;
            this.treeListView1.Name = "treeListView1";
            this.treeListView1.Size = new System.Drawing.Size(943, 421);
            this.treeListView1.Sorting = System.Windows.Forms.SortOrder.None;
            this.treeListView1.TabIndex = 4;
            this.treeListView1.UseCompatibleStateImageBehavior = false;
            // 
            // colName
            // 
            this.colName.Text = "名称";
            this.colName.Width = 300;
            // 
            // colType
            // 
            this.colType.Text = "类型";
            this.colType.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // colNum
            // 
            this.colNum.Text = "数量";
            this.colNum.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.colNum.Width = 40;
            // 
            // colPrice
            // 
            this.colPrice.Text = "单价";
            this.colPrice.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.colPrice.Width = 40;
            // 
            // colMoney
            // 
            this.colMoney.Text = "金额";
            this.colMoney.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.colMoney.Width = 55;
            // 
            // colFreight
            // 
            this.colFreight.Text = "收取运费";
            this.colFreight.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // colTax
            // 
            this.colTax.DisplayIndex = 7;
            this.colTax.Text = "税金";
            this.colTax.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.colTax.Width = 40;
            // 
            // colCost
            // 
            this.colCost.DisplayIndex = 8;
            this.colCost.Text = "成本";
            this.colCost.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.colCost.Width = 55;
            // 
            // colProfit
            // 
            this.colProfit.DisplayIndex = 9;
            this.colProfit.Text = "利润";
            this.colProfit.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.colProfit.Width = 55;
            // 
            // colDate
            // 
            this.colDate.DisplayIndex = 11;
            this.colDate.Text = "日期";
            this.colDate.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.colDate.Width = 80;
            // 
            // colFreightCost
            // 
            this.colFreightCost.DisplayIndex = 6;
            this.colFreightCost.Text = "运费成本";
            this.colFreightCost.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // colFreightProfit
            // 
            this.colFreightProfit.DisplayIndex = 10;
            this.colFreightProfit.Text = "含运费利润";
            this.colFreightProfit.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.colFreightProfit.Width = 75;
            // 
            // colNote
            // 
            this.colNote.Text = "备注";
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.excelToolStripMenuItem0,
            this.excelToolStripMenuItem1,
            this.excelToolStripMenuItem2,
            this.closeToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(190, 114);
            // 
            // excelToolStripMenuItem1
            // 
            this.excelToolStripMenuItem1.Name = "excelToolStripMenuItem1";
            this.excelToolStripMenuItem1.Size = new System.Drawing.Size(189, 22);
            this.excelToolStripMenuItem1.Text = "导出子母列表到Excel";
            this.excelToolStripMenuItem1.Click += new System.EventHandler(this.excelToolStripMenuItem1_Click);
            // 
            // excelToolStripMenuItem2
            // 
            this.excelToolStripMenuItem2.Name = "excelToolStripMenuItem2";
            this.excelToolStripMenuItem2.Size = new System.Drawing.Size(189, 22);
            this.excelToolStripMenuItem2.Text = "导出商品明细到Excel";
            this.excelToolStripMenuItem2.Click += new System.EventHandler(this.excelToolStripMenuItem2_Click);
            // 
            // closeToolStripMenuItem
            // 
            this.closeToolStripMenuItem.Name = "closeToolStripMenuItem";
            this.closeToolStripMenuItem.Size = new System.Drawing.Size(189, 22);
            this.closeToolStripMenuItem.Text = "关闭返回";
            this.closeToolStripMenuItem.Click += new System.EventHandler(this.closeToolStripMenuItem_Click);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.labStatus,
            this.progressBar1,
            this.labProgress});
            this.statusStrip1.Location = new System.Drawing.Point(0, 399);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(943, 22);
            this.statusStrip1.TabIndex = 5;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // labStatus
            // 
            this.labStatus.Name = "labStatus";
            this.labStatus.Size = new System.Drawing.Size(92, 17);
            this.labStatus.Text = "正在下载数据：";
            // 
            // progressBar1
            // 
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(100, 16);
            // 
            // labProgress
            // 
            this.labProgress.Name = "labProgress";
            this.labProgress.Size = new System.Drawing.Size(26, 17);
            this.labProgress.Text = "0%";
            // 
            // excelToolStripMenuItem0
            // 
            this.excelToolStripMenuItem0.Name = "excelToolStripMenuItem0";
            this.excelToolStripMenuItem0.Size = new System.Drawing.Size(189, 22);
            this.excelToolStripMenuItem0.Text = "导出列表到Excel";
            this.excelToolStripMenuItem0.Click += new System.EventHandler(this.excelToolStripMenuItem0_Click);
            // 
            // DlgSaleStatsDetail
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(943, 421);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.treeListView1);
            this.Icon = Resources.app;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgSaleStatsDetail";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "销售统计-明细表：{0}    (右击表格可进行导出Excel)";
            this.Load += new System.EventHandler(this.DlgSaleStatsDetail_Load);
            this.contextMenuStrip1.ResumeLayout(false);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Owns the context menu, so Dispose releases it with the form.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Rows are built only in bindList. The tree's own comparer and Sorting are set to no
        /// ordering, so rows keep list order.
        /// </summary>
        private System.Windows.Forms.TreeListView treeListView1;
        private System.Windows.Forms.ColumnHeader colName;
        private System.Windows.Forms.ColumnHeader colType;
        private System.Windows.Forms.ColumnHeader colNum;
        private System.Windows.Forms.ColumnHeader colPrice;
        private System.Windows.Forms.ColumnHeader colMoney;
        private System.Windows.Forms.ColumnHeader colFreight;
        private System.Windows.Forms.ColumnHeader colCost;
        private System.Windows.Forms.ColumnHeader colTax;
        private System.Windows.Forms.ColumnHeader colDate;
        private System.Windows.Forms.ColumnHeader colProfit;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem excelToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem closeToolStripMenuItem;
        private System.Windows.Forms.ColumnHeader colFreightCost;
        private System.Windows.Forms.ColumnHeader colFreightProfit;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel labStatus;
        private System.Windows.Forms.ToolStripProgressBar progressBar1;
        private System.Windows.Forms.ToolStripStatusLabel labProgress;
        private System.Windows.Forms.ToolStripMenuItem excelToolStripMenuItem2;
        private System.Windows.Forms.ColumnHeader colNote;
        private System.Windows.Forms.ToolStripMenuItem excelToolStripMenuItem0;

        /// <summary>
        /// Text holds "{0}" from InitializeComponent. Formatting it here, then starting the load,
        /// makes the title appear before the data arrives.
        /// </summary>
        private void DlgSaleStatsDetail_Load(object sender, EventArgs e)
        {
            this.Text = string.Format(this.Text, Title);
            LoadData();
        }

        /// <summary>
        /// Each call starts a fresh worker. DoWork runs off the UI thread and touches only
        /// properties and the web client. ProgressChanged and RunWorkerCompleted update controls
        /// and end the wait shown here through Utility.CancelWait.
        /// </summary>
        public void LoadData()
        {
            Utility.ShowWait(this);

            BackgroundWorker requestListWorker = new BackgroundWorker();
            requestListWorker.DoWork += new DoWorkEventHandler(requestListWorker_DoWork);
            requestListWorker.WorkerReportsProgress = true;
            requestListWorker.ProgressChanged += new ProgressChangedEventHandler(requestListWorker_ProgressChanged);
            requestListWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestListWorker_RunWorkerCompleted);
            requestListWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Rebuilds the whole tree from list. Parent rows are first filled with placeholder "0"
        /// cells, which are overwritten once the detail lines have been summed. A total row is
        /// appended last.
        /// </summary>
        private void bindList()
        {
            // When false, price, amount, tax and profit cells show "*", and the total row leaves
            // those cells blank.
            var isProfit = Utility.CheckOperation(1302);

            // Total slots: 0 quantity, 1 amount, 2 freight charged, 3 cost, 4 tax (pm), 5 profit,
            // 6 freight cost, 7 profit including freight.
            double[] total = new double[8];

            bool isSku = Utility.EnableSkuMode;

            treeListView1.Items.Clear();
            foreach (StockForm item in list)
            {
                // Parent rows get 13 cells, one per column, so the later writes to SubItems[2..11]
                // always have a target.
                TreeListViewItem lvi = new TreeListViewItem("[" + item.Code + "]" + item.Master + ":" + item.Company + " " + item.OrderSource, 0);

                lvi.SubItems.Add(item.SBCName);
                lvi.SubItems.Add("0"); // 数量
                lvi.SubItems.Add(string.Empty);
                lvi.SubItems.Add("0"); // 折后

                // For SBCID 3 or 10 this is Freight − FreightCost, e.g. 10 − 6 = 4. Otherwise it
                // is −Freight, so freight counts only as a cost. It is added to the row's profit
                // for column 11 and to total[7].
                var freightProfit = 0.0;

                if (item.SBCID == 3 || item.SBCID == 10) //销售单
                {
                    lvi.SubItems.Add(item.Freight.ToString());
                    total[2] += item.Freight;

                    freightProfit = item.Freight - item.FreightCost;

                }
                else
                {
                    // For other form types, column 5 (freight charged) shows 0 and nothing goes
                    // into total[2].
                    lvi.SubItems.Add("0");

                    freightProfit = -item.Freight;
                }

                lvi.SubItems.Add("0");
                lvi.SubItems.Add("0");
                lvi.SubItems.Add("0");
                lvi.SubItems.Add(item.CreateDate.ToString("yyyy-MM-dd"));

                // Column 10 shows FreightCost for SBCID 3 or 10, and the form's Freight otherwise,
                // matching the sign choice in freightProfit.
                if (item.SBCID == 3 || item.SBCID == 10)
                {
                    lvi.SubItems.Add(item.FreightCost.ToString());
                    total[6] += item.FreightCost;
                }
                else
                {
                    lvi.SubItems.Add(item.Freight.ToString());
                    total[6] += item.Freight;
                }

                lvi.SubItems.Add("0"); // 运费利润

                //订单号
                if (item.Note.IndexOf("订单号:") < 0 && !string.IsNullOrEmpty(item.OrderSourceId))
                {
                    if (!string.IsNullOrEmpty(item.Note))
                        item.Note += ",";
                    item.Note += "订单号:" + item.OrderSourceId;
                }

                // The note is changed on the StockForm itself to carry the order-source id, so the
                // exports' note column includes it too. The IndexOf check keeps a second bind from
                // appending the id twice.
                lvi.SubItems.Add(item.Note);

                // Tag keeps the source StockForm on the row.
                lvi.Tag = item;

                // Naming is crossed here: pm accumulates the tax shown in column 6, and tax
                // accumulates the profit shown in column 8.
                double count = 0, money = 0, cost = 0, tax = 0, pm = 0;

                int qindex = 1;
                if (item.Items != null)
                {
                    // Zero-pads detail numbers to the digit count of the detail total; with 12
                    // lines the format is "00", giving 01…12.
                    string format = NoFormatString(item.Items.Count);

                    foreach (StockFormDetail detail in item.Items)
                    {
                        Product product = AppCache.GetProduct(detail.ItemId);

                        string props = string.Empty;
                        // In SKU mode the SKU name is used when the product and SKU are found in
                        // AppCache, and the raw SkuCode otherwise. Outside SKU mode the simplified
                        // spec properties are used. Either way the text is wrapped in parentheses.
                        if (isSku)
                        {
                            if (!string.IsNullOrEmpty(detail.SkuCode))
                            {
                                SkuItem sku = null;
                                if (product != null)
                                {
                                    sku = AppCache.FindSkuItem(product.SkuItems, detail.SkuCode);

                                    if (sku != null)
                                        props = "(" + sku.SkuName + ")";
                                }

                                if (sku == null)
                                    props = "(" + detail.SkuCode + ")";
                            }
                        }
                        else if (!string.IsNullOrEmpty(detail.SpecProps))
                        {
                            props = "(" + FrmStockQuery.BuildSpecPropsSimplifyText(detail.SpecProps) + ")";
                        }

                        // The row text is the padded number, then "[product code]" if the product
                        // is cached, then the item name and props.
                        string name = qindex.ToString(format)
                                      + (product != null ? "[" + product.Code + "]" : string.Empty)
                                      + detail.ItemName + props;

                        qindex++;

                        TreeListViewItem detailRow = new TreeListViewItem(name, 1);

                        detailRow.SubItems.Add(item.SBCName);
                        detailRow.SubItems.Add(detail.Num.ToString()); // 数量

                        // Detail cells follow the same 13-column layout as the parent. Column 5
                        // and columns 10–12 stay empty, since freight belongs to the form, not the
                        // line.
                        if (isProfit)
                        {
                            detailRow.SubItems.Add(detail.Price.ToString());
                            detailRow.SubItems.Add(detail.DiscountMoney.ToString());
                        }
                        else
                        {
                            detailRow.SubItems.Add("*");
                            detailRow.SubItems.Add("*");
                        }

                        detailRow.SubItems.Add(string.Empty);

                        if (isProfit)
                        {
                            detailRow.SubItems.Add(detail.DiscountPM.ToString());
                        }
                        else
                        {
                            detailRow.SubItems.Add("*");
                        }

                        detailRow.SubItems.Add(detail.Cost.ToString());

                        // Line profit is DiscountMoney − Cost − DiscountPM rounded to 2 places,
                        // e.g. 100 − 60 − 13 = 27.
                        double profit = Math.Round(detail.DiscountMoney - detail.Cost - detail.DiscountPM, 2);

                        if (isProfit)
                        {
                            detailRow.SubItems.Add(profit.ToString());
                        }
                        else
                        {
                            detailRow.SubItems.Add("*");
                        }

                        detailRow.SubItems.Add(item.CreateDate.ToString("yyyy-MM-dd"));
                        detailRow.SubItems.Add(string.Empty);
                        detailRow.SubItems.Add(string.Empty);
                        detailRow.SubItems.Add(string.Empty);

                        // Masks columns 7, 8, 10 and 11 (cost, profit, freight cost, profit incl.
                        // freight). It runs after the isProfit choice, so "****" wins over "*".
                        if (stopcost)
                        {
                            detailRow.SubItems[10].Text = "****";
                            detailRow.SubItems[7].Text = "****";
                            detailRow.SubItems[8].Text = "****";
                            detailRow.SubItems[11].Text = "****";
                        }

                        lvi.Items.Add(detailRow);

                        count += detail.Num;
                        money += detail.DiscountMoney;
                        cost += detail.Cost;
                        pm += detail.DiscountPM;
                        // The parent's running profit leaves out DiscountPM here, because the tax
                        // is subtracted once for the whole form after the loop.
                        tax += detail.DiscountMoney - detail.Cost;
                    }
                }

                // Only when no single item is filtered: freight is added to the amount except for
                // SBCID 4, and the form discount lowers both amount and profit.
                if (item.SBCID != 4
                    && ItemId <= 0)
                {
                    money += item.Freight;
                }
                if (itemId <= 0)
                {
                    money -= item.Discount;
                    tax -= item.Discount;
                }
                // With no item filter, the tax is recomputed as amount × TaxRate, replacing the
                // summed DiscountPM.
                if (itemId <= 0)
                {
                    pm = money * item.TaxRate;
                }

                // Worked example with ItemId 0 and SBCID 3: details give amount 200 and cost 120.
                // Freight 10 and discount 5 give amount 205 and profit 75. At TaxRate 0.13, pm =
                // 26.65, so profit becomes 48.35.
                tax -= pm;

                // Quantity and cost are shown regardless of isProfit; stopcost may still mask cost
                // below.
                lvi.SubItems[2].Text = count.ToString();
                lvi.SubItems[7].Text = cost.ToString();

                if (isProfit)
                {
                    lvi.SubItems[4].Text = Math.Round(money, 2).ToString();
                    lvi.SubItems[6].Text = Math.Round(pm, 2).ToString();
                    lvi.SubItems[8].Text = Math.Round(tax, 2).ToString();
                    lvi.SubItems[11].Text = Math.Round(tax + freightProfit, 2).ToString();
                }
                else
                {
                    lvi.SubItems[4].Text = "*";
                    lvi.SubItems[6].Text = "*";
                    lvi.SubItems[8].Text = "*";
                    lvi.SubItems[11].Text = "*";
                }

                if (stopcost)
                {
                    lvi.SubItems[10].Text = "****";
                    lvi.SubItems[7].Text = "****";
                    lvi.SubItems[8].Text = "****";
                    lvi.SubItems[11].Text = "****";
                }

                // Totals are summed from the unrounded values; only what is displayed is rounded.
                total[0] += count;
                total[1] += money;
                total[3] += cost;
                total[4] += pm;
                total[5] += tax;
                total[7] += tax + freightProfit;

                treeListView1.Items.Add(lvi);

                // Logs the server's form Money next to the amount recomputed above, for comparing
                // the two.
                Utility.WriteLine("SBID={0},Money1={1},Money2={2},{3}", item.SBID, item.Money, money, item.Money.Equals(money));
            }

            // The total row has no image index, and its label gives the form count.
            TreeListViewItem totalRow = new TreeListViewItem("合计:" + list.Count + "个单据");

            totalRow.SubItems.Add(string.Empty);
            totalRow.SubItems.Add(total[0].ToString());
            totalRow.SubItems.Add(string.Empty);
            // Without isProfit, only quantity, freight charged, cost and freight cost totals are
            // shown. The other cells are blank rather than "*".
            if (isProfit)
            {
                totalRow.SubItems.Add(Math.Round(total[1], 2).ToString());
            }
            else
            {
                totalRow.SubItems.Add(string.Empty);
            }
            totalRow.SubItems.Add(Math.Round(total[2], 2).ToString());
            if (isProfit)
            {
                totalRow.SubItems.Add(Math.Round(total[4], 2).ToString());
                totalRow.SubItems.Add(Math.Round(total[3], 2).ToString());
                totalRow.SubItems.Add(Math.Round(total[5], 2).ToString());
                totalRow.SubItems.Add(string.Empty);
                totalRow.SubItems.Add(Math.Round(total[6], 2).ToString());
                totalRow.SubItems.Add(Math.Round(total[7], 2).ToString());
            }
            else
            {
                totalRow.SubItems.Add(string.Empty);
                totalRow.SubItems.Add(Math.Round(total[3], 2).ToString());
                totalRow.SubItems.Add(string.Empty);
                totalRow.SubItems.Add(string.Empty);
                totalRow.SubItems.Add(Math.Round(total[6], 2).ToString());
                totalRow.SubItems.Add(string.Empty);
            }
            totalRow.SubItems.Add(string.Empty);

            // The total row gets the same stopcost mask as the other rows, so the cost total is
            // hidden even when isProfit is false.
            if (stopcost)
            {
                totalRow.SubItems[10].Text = "****";
                totalRow.SubItems[7].Text = "****";
                totalRow.SubItems[8].Text = "****";
                totalRow.SubItems[11].Text = "****";
            }

            treeListView1.Items.Add(totalRow);
        }

        /// <summary>
        /// Returns one "0" per decimal digit of count: 5 gives "0", 10 gives "00", 100 gives "000".
        /// Zero or a negative count gives an empty string, which int.ToString treats as the default
        /// format.
        /// </summary>
        public static string NoFormatString(int count)
        {
            StringBuilder sb = new StringBuilder();

            while (count > 0)
            {
                sb.Append("0");
                count /= 10;
            }

            return sb.ToString();
        }

        /// <summary>
        /// The result is a List&lt;StockForm&gt; on success or a message string on any failure;
        /// RunWorkerCompleted tells them apart by type.
        /// </summary>
        private void requestListWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            var para = e.Argument;

            // One client serves every page request, and its StatusCode is read right after each
            // Post.
            MyWebClient client = new MyWebClient();
            client.Encoding = Encoding.UTF8;

            NameValueCollection query = new NameValueCollection();

            query.Add("service", "StockService");


            // Freight mode makes a single request and reports no progress.
            if (FreightStats)
            {
                query.Add("action", "FreightStatsDetail");
                query.Add("param1", DateBegin.ToString("yyyy-MM-dd HH:mm:ss"));
                query.Add("param2", DateEnd.ToString("yyyy-MM-dd HH:mm:ss"));
                query.Add("param3", WarehouseId.ToString());
                query.Add("param4", Master);
                query.Add("param5", Source);
                query.Add("param6", LogisticsCompany);

                ResponseResult result = new ResponseResult();
                result.Text = client.Post(Utility.GetHttpServerAddress(), query);
                result.Status = client.StatusCode;

                // A non-OK HTTP status is turned into a message by Utility.ParseError. With OK
                // status, the body is still checked for an error payload before parsing.
                if (result.Status.Equals(HttpStatusCode.OK))
                {
                    ResponseError error = Utility.ParseError(result.Text);
                    if (error == null)
                    {
                        var dataList = StockForm.ParseJSONArray(result.Text);
                        if (dataList != null)
                        {
                            e.Result = StockForm.ParseJSONArray(result.Text);
                        }
                        else
                        {
                            e.Result = "数据格式错误";
                        }
                    }
                    else
                    {
                        e.Result = error.Message;
                    }
                }
                else
                {
                    e.Result = Utility.ParseError(result.Status).Message;
                }

                client = null;
                return;
            }

            // Paged mode: param9 is the SBID of the last form already received, starting at "0",
            // and is updated on each pass.
            query.Add("action", "SaleStatsDetailPageV2");
            query.Add("param1", DateBegin.ToString("yyyy-MM-dd HH:mm:ss"));
            query.Add("param2", DateEnd.ToString("yyyy-MM-dd HH:mm:ss"));
            query.Add("param3", ItemId.ToString());
            query.Add("param4", WarehouseId.ToString());
            query.Add("param5", Master);
            query.Add("param6", Company.Replace("*", "＊"));
            query.Add("param7", Source);
            query.Add("param8", SplitComp ? "1" : "0");
            query.Add("param9", "0");


            int fustcode = 0;
            string err = null;
            bool iscontinue = true;
            double sumnum = 0;

            List<StockForm> alllist = new List<StockForm>();
            // The loop ends on the first error, on a short page, or on an empty page. An empty
            // page ends it without error, which covers a final page of exactly 100.
            while (err == null && iscontinue != false)
            {
                query["param9"] = fustcode.ToString();

                ResponseResult result = new ResponseResult();
                result.Text = client.Post(Utility.GetHttpServerAddress(), query);
                result.Status = client.StatusCode;

                if (result.Status.Equals(HttpStatusCode.OK))
                {
                    ResponseError error = Utility.ParseError(result.Text);
                    if (error == null)
                    {
                        List<StockForm> page = StockForm.ParseJSONArray(result.Text);

                        if (page != null && page.Count > 0)
                        {
                            // The next page continues after the last SBID of this page.
                            fustcode = page[page.Count - 1].SBID;
                            // A page with fewer than 100 forms is treated as the last one.
                            if (page.Count < 100)
                                iscontinue = false;

                            alllist.AddRange(page);

                            foreach (var pageForm in page)
                            {
                                sumnum += pageForm.Num;
                            }

                            int ss = 0;

                            if (totalNum > 0)
                            {
                                // Example: forms totalling Num 250 against TotalNum 1000 report
                                // 25%. The value can go past 100 when TotalNum is smaller than the
                                // real sum; ProgressChanged caps it.
                                ss = (int)(sumnum * 100.00 / totalNum);
                            }

                            ((BackgroundWorker)sender).ReportProgress(ss);


                        }
                        else
                        {
                            // A page of null means the body could not be parsed and gives the
                            // format error; an empty list just ends the loop.
                            if (page == null)
                            {
                                err = "数据格式错误";
                            }
                            iscontinue = false;
                        }
                    }
                    else
                    {
                        err = error.Message;
                    }
                }
                else
                {
                    err = Utility.ParseError(result.Status).Message;
                }

            }
            client = null;

            // Any error drops all pages gathered so far; only the message is returned.
            if (err != null)
            {
                e.Result = err;
                return;
            }

            e.Result = alllist;
        }

        /// <summary>
        /// The IsDisposed check covers the dialog being closed while the worker still runs.
        /// </summary>
        private void requestListWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (this.IsDisposed)
            {
                return;
            }
            // A value at or above Maximum pins the bar to full, shows 100% and hides the status
            // strip.
            if (e.ProgressPercentage < progressBar1.Maximum)
            {
                progressBar1.Value = e.ProgressPercentage;
                labProgress.Text = e.ProgressPercentage.ToString() + "%";
            }
            else
            {
                progressBar1.Value = progressBar1.Maximum;
                labProgress.Text = "100%";
                statusStrip1.Visible = false;
            }
        }

        /// <summary>
        /// Also guarded by IsDisposed. The wait started in LoadData is ended before the result is
        /// checked, so it ends on both paths.
        /// </summary>
        private void requestListWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed)
            {
                return;
            }
            Utility.CancelWait(this);

            // On error, list is left unchanged and the tree is not rebuilt.
            if (e.Result is string)
            {
                labStatus.Text = "出错了";
                MessageBox.Show((string)e.Result);
                return;
            }

            statusStrip1.Visible = false;

            list = e.Result as List<StockForm>;

            // Above 5000 forms the tree is not built. In the question dialog, Yes exports one row
            // per form and No exports one row per detail line; any other answer exports nothing.
            // The dialog then closes.
            if (list.Count > 5000)
            {
                var dialogResult = new DlgQuestionS1("由于数据量较大(" + list.Count + ")，现将结果导出到Excel，请在Excel打开查看。")
                {
                    BtnOneText = "导出列表",
                    BtnTowText = "导出商品明细",
                }.ShowDialog(this);

                if (dialogResult.Equals(DialogResult.Yes))
                {
                    this.ExportFormDetailExcel(list);
                }
                else if (dialogResult.Equals(DialogResult.No))
                {
                    this.ExportItemDetailExcel(list);
                }

                Utility.CancelWait(this);
                this.Close();
                return;
            }

            // bindList runs on the UI thread here, after list has been assigned.
            bindList();
        }

        /// <summary>
        /// Setting DialogResult closes a dialog opened with ShowDialog and returns Cancel to the
        /// caller.
        /// </summary>
        private void closeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Set only in the constructor; read by bindList and both list-based exports.
        /// </summary>
        private bool stopcost = false;

        /// <summary>
        /// Exports the tree as displayed, including masked "*" and "****" cells and the total row.
        /// Child rows come after their parent, with the name prefixed by a full-width space and
        /// "--&gt;".
        /// </summary>
        private void excelToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            SaveFileDialog fileDialog = new SaveFileDialog();
            fileDialog.Filter = "Excel文件|*.xls;*.xlsx";
            fileDialog.AddExtension = true;
            fileDialog.DefaultExt = ".xls";
            fileDialog.FileName = "销售统计明细子母表";
            fileDialog.CheckPathExists = true;
            if (fileDialog.ShowDialog(this).Equals(DialogResult.OK))
            {
                // 初始化Excel文件
                string fileName = fileDialog.FileName;
                // The chosen path is first written from the oledb_empty resource. If that returns
                // false, nothing else happens.
                if (Utility.SaveResourceToFile(Resources.oledb_empty, fileName))
                {
                    fileDialog.Dispose();
                    DataSet dataset = new DataSet();
                    dataset.Tables.Add("销售统计明细子母表");
                    for (int i = 0; i < treeListView1.Columns.Count; i++)
                    {
                        // The name, type, date and note columns are matched by header text against
                        // this list and kept as strings. Every other column is a double parsed
                        // from the cell text with Utility.ParseDouble.
                        if ("名称,类型,日期,备注".IndexOf(treeListView1.Columns[i].Text) >= 0)
                            dataset.Tables[0].Columns.Add(treeListView1.Columns[i].Text);
                        else
                            dataset.Tables[0].Columns.Add(treeListView1.Columns[i].Text, typeof(double));
                    }

                    for (int i = 0; i < treeListView1.Items.Count; i++)
                    {
                        // 添加行
                        object[] row = new object[treeListView1.Columns.Count];
                        for (int j = 0; j < treeListView1.Columns.Count; j++)
                        {
                            if ("名称,类型,日期,备注".IndexOf(treeListView1.Columns[j].Text) >= 0)
                                row[j] = treeListView1.Items[i].SubItems[j].Text;
                            else
                                row[j] = Utility.ParseDouble(treeListView1.Items[i].SubItems[j].Text);
                        }

                        dataset.Tables[0].Rows.Add(row);

                        if (treeListView1.Items[i].Items != null)
                        {
                            for (int j = 0; j < treeListView1.Items[i].Items.Count; j++)
                            {
                                row = new object[treeListView1.Columns.Count];
                                for (int k = 0; k < treeListView1.Columns.Count; k++)
                                {
                                    // Column 0 of a child row gets the indent prefix; other
                                    // columns follow the same text-or-number rule as parent rows.
                                    if (k == 0)
                                        row[k] = "　-->" + treeListView1.Items[i].Items[j].SubItems[k].Text;
                                    else if ("名称,类型,日期,备注".IndexOf(treeListView1.Columns[k].Text) >= 0)
                                        row[k] = treeListView1.Items[i].Items[j].SubItems[k].Text;
                                    else
                                        row[k] = Utility.ParseDouble(treeListView1.Items[i].Items[j].SubItems[k].Text);
                                }
                                dataset.Tables[0].Rows.Add(row);
                            }
                        }
                    }

                    try
                    {
                        // Above 65000 rows, the table is written as CSV instead. The path is
                        // lowercased with ".xls" replaced by ".csv". Otherwise the whole DataSet
                        // goes to the chosen file.
                        if (dataset.Tables[0].Rows.Count > 65000)
                            ExcelManager.ExportToCSV(dataset.Tables[0], fileName.ToLower().Replace(".xls", ".csv").Replace(".xlsx", ".csv"));
                        else ExcelManager.ExportExcelWithMyXls(dataset, fileName);
                        MessageBox.Show("导出成功！");
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("导出失败：" + ex.Message);
                    }
                    finally
                    {
                        dataset.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Works from the loaded list, not the tree, so it includes every detail line whatever the
        /// tree shows.
        /// </summary>
        private void excelToolStripMenuItem2_Click(object sender, EventArgs e)
        {
            if (list != null)
            {
                ExportItemDetailExcel(list);
            }
        }

        /// <summary>
        /// Also called directly from RunWorkerCompleted for large results, before any tree exists.
        /// It writes one row per detail line of every form that has details.
        /// </summary>
        private void ExportItemDetailExcel(List<StockForm> list)
        {
            SaveFileDialog fileDialog = new SaveFileDialog();
            fileDialog.Filter = "Excel文件|*.xls;*.xlsx";
            fileDialog.AddExtension = true;
            fileDialog.DefaultExt = ".xls";
            fileDialog.FileName = "销售统计商品明细";
            fileDialog.CheckPathExists = true;
            if (fileDialog.ShowDialog(this).Equals(DialogResult.OK))
            {
                // 初始化Excel文件
                string fileName = fileDialog.FileName;
                if (Utility.SaveResourceToFile(Resources.oledb_empty, fileName))
                {
                    fileDialog.Dispose();
                    var isSku = Utility.EnableSkuMode;
                    DataSet dataset = new DataSet();
                    dataset.Tables.Add("销售统计商品明细");
                    dataset.Tables[0].Columns.Add("单据编号");
                    dataset.Tables[0].Columns.Add("来源");
                    dataset.Tables[0].Columns.Add("订单编号");
                    dataset.Tables[0].Columns.Add("类型");
                    dataset.Tables[0].Columns.Add("客户");
                    dataset.Tables[0].Columns.Add("仓库");
                    dataset.Tables[0].Columns.Add("产品编码");
                    dataset.Tables[0].Columns.Add("产品名称");
                    dataset.Tables[0].Columns.Add("SKU编码");
                    // The header of column 9 depends on SKU mode, matching how props is built
                    // below.
                    dataset.Tables[0].Columns.Add(isSku ? "SKU名称" : "规格属性");
                    dataset.Tables[0].Columns.Add("数量", typeof(double));
                    dataset.Tables[0].Columns.Add("单价", typeof(double));
                    dataset.Tables[0].Columns.Add("金额", typeof(double));
                    dataset.Tables[0].Columns.Add("税金", typeof(double));
                    dataset.Tables[0].Columns.Add("成本", typeof(double));
                    dataset.Tables[0].Columns.Add("毛利", typeof(double));
                    dataset.Tables[0].Columns.Add("日期");
                    dataset.Tables[0].Columns.Add("经办人");
                    dataset.Tables[0].Columns.Add("备注");

                    var isProfit = Utility.CheckOperation(1302);

                    foreach (var item in list)
                    {
                        if (item.Items != null)
                        {
                            for (int i = 0; i < item.Items.Count; i++)
                            {
                                var detail = item.Items[i];

                                // 添加行
                                object[] row = new object[dataset.Tables[0].Columns.Count];
                                row[0] = item.Code;
                                row[1] = item.OrderSource;
                                row[2] = item.OrderSourceId;
                                row[3] = item.SBCName;
                                row[4] = item.Company;
                                row[5] = AppCache.GetWareHouseName(item.TargetWAID);
                                // The product-code column starts with the detail's Note. It is
                                // replaced by the cached product code only when Note is empty and
                                // the product is found.
                                row[6] = detail.Note;
                                row[7] = detail.ItemName;

                                var store = AppCache.GetProduct(detail.ItemId);
                                var props = string.Empty;
                                if (isSku)
                                {
                                    if (!string.IsNullOrEmpty(detail.SkuCode))
                                    {
                                        SkuItem sku = null;
                                        if (store != null)
                                        {
                                            sku = AppCache.FindSkuItem(store.SkuItems, detail.SkuCode);

                                            if (sku != null)
                                                props = "(" + sku.SkuName + ")";
                                        }

                                        if (sku == null)
                                            props = "(" + detail.SkuCode + ")";
                                    }
                                }
                                else if (!string.IsNullOrEmpty(detail.SpecProps))
                                {
                                    props = "(" + FrmStockQuery.BuildSpecPropsSimplifyText(detail.SpecProps) + ")";
                                }

                                row[8] = detail.SkuCode;
                                row[9] = props;
                                if (string.IsNullOrEmpty(detail.Note) && store != null)
                                    row[6] = store.Code;
                                row[10] = detail.Num;

                                if (isProfit)
                                {
                                    row[11] = detail.Price;
                                    row[12] = detail.DiscountMoney;
                                    // Profit is DiscountMoney − Cost, and DiscountPM is subtracted
                                    // only for SBCID 3 or 10. Example: 100 − 60 − 13 = 27 for
                                    // those types, and 40 for others.
                                    var t = detail.DiscountMoney - detail.Cost;

                                    if (item.SBCID == 3
                                        || item.SBCID == 10) //销售出库
                                    {
                                        t -= detail.DiscountPM;
                                    }

                                    row[15] = t;
                                }
                                else
                                {
                                    row[11] = 0;
                                    row[12] = 0;

                                    row[15] = 0;
                                }

                                // Tax and cost are filled whether or not isProfit is true.
                                // stopcost then zeroes cost and profit.
                                row[13] = detail.DiscountPM;
                                row[14] = detail.Cost;
                                row[16] = item.CreateDate.ToString("yyyy-MM-dd");
                                row[17] = item.Master;
                                row[18] = item.Note;

                                if (stopcost)
                                {
                                    row[14] = 0;
                                    row[15] = 0;
                                }

                                dataset.Tables[0].Rows.Add(row);
                            }
                        }
                    }

                    // The SKU code column is removed after filling, since rows are stored by
                    // column name, and only when SKU mode is off.
                    if (!isSku)
                        dataset.Tables[0].Columns.Remove("SKU编码");

                    try
                    {
                        if (dataset.Tables[0].Rows.Count > 65000)
                            ExcelManager.ExportToCSV(dataset.Tables[0], fileName.ToLower().Replace(".xls", ".csv").Replace(".xlsx", ".csv"));
                        else ExcelManager.ExportExcelWithMyXls(dataset, fileName);
                        MessageBox.Show("导出成功！");
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("导出失败：" + ex.Message);
                    }
                    finally
                    {
                        dataset.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing until a request has completed without error and filled list.
        /// </summary>
        private void excelToolStripMenuItem0_Click(object sender, EventArgs e)
        {
            if (list != null)
            {
                ExportFormDetailExcel(list);
            }
        }

        /// <summary>
        /// Writes one row per form, with amounts summed from its detail lines. This is also the Yes
        /// path for large results in RunWorkerCompleted.
        /// </summary>
        private void ExportFormDetailExcel(List<StockForm> list)
        {
            SaveFileDialog fileDialog = new SaveFileDialog();
            fileDialog.Filter = "Excel文件|*.xls;*.xlsx";
            fileDialog.AddExtension = true;
            fileDialog.DefaultExt = ".xls";
            fileDialog.FileName = "销售统计明细列表";
            fileDialog.CheckPathExists = true;
            if (fileDialog.ShowDialog(this).Equals(DialogResult.OK))
            {
                // 初始化Excel文件
                string fileName = fileDialog.FileName;
                if (Utility.SaveResourceToFile(Resources.oledb_empty, fileName))
                {
                    fileDialog.Dispose();
                    DataSet dataset = new DataSet();
                    dataset.Tables.Add("销售统计明细列表");
                    dataset.Tables[0].Columns.Add("单据编号");
                    dataset.Tables[0].Columns.Add("来源");
                    dataset.Tables[0].Columns.Add("订单编号");
                    dataset.Tables[0].Columns.Add("类型");
                    dataset.Tables[0].Columns.Add("客户");
                    dataset.Tables[0].Columns.Add("仓库");
                    dataset.Tables[0].Columns.Add("数量", typeof(double));
                    dataset.Tables[0].Columns.Add("金额", typeof(double));
                    dataset.Tables[0].Columns.Add("税金", typeof(double));
                    dataset.Tables[0].Columns.Add("成本", typeof(double));
                    dataset.Tables[0].Columns.Add("运费", typeof(double));
                    dataset.Tables[0].Columns.Add("运费成本", typeof(double));
                    dataset.Tables[0].Columns.Add("毛利", typeof(double));
                    dataset.Tables[0].Columns.Add("日期");
                    dataset.Tables[0].Columns.Add("经办人");
                    dataset.Tables[0].Columns.Add("物流公司");
                    dataset.Tables[0].Columns.Add("备注");

                    var isProfit = Utility.CheckOperation(1302);

                    foreach (var item in list)
                    {
                        // 添加行
                        object[] row = new object[dataset.Tables[0].Columns.Count];
                        row[0] = item.Code;
                        row[1] = item.OrderSource;
                        row[2] = item.OrderSourceId;
                        row[3] = item.SBCName;
                        row[4] = item.Company;
                        row[5] = AppCache.GetWareHouseName(item.TargetWAID);

                        double count = 0, money = 0, cost = 0, tax = 0, pm = 0;

                        if (item.Items != null)
                        {
                            foreach (var detail in item.Items)
                            {
                                count += detail.Num;
                                money += detail.DiscountMoney;
                                cost += detail.Cost;

                                double t = detail.DiscountMoney - detail.Cost;

                                // Only SBCID 3 or 10 add DiscountPM to the tax sum. Every form
                                // type adds DiscountMoney − Cost to the profit sum in tax.
                                if (item.SBCID == 3
                                    || item.SBCID == 10) //销售出库
                                {
                                    pm += detail.DiscountPM;
                                }
                                tax += t;
                            }
                        }

                        row[6] = count;

                        if (isProfit)
                        {
                            // Same freight and discount adjustments as bindList, applied only when
                            // isProfit is true. Without isProfit the amount columns are zero
                            // anyway.
                            if (item.SBCID != 4
                                && ItemId <= 0)
                            {
                                money += item.Freight;
                            }
                            if (itemId <= 0)
                            {
                                money -= item.Discount;
                                tax -= item.Discount;
                            }

                            row[7] = money;

                            if (item.SBCID == 3 || item.SBCID == 10)
                            {
                                // If the recomputed amount is within 0.01 of the server's Money,
                                // the tax is Money × TaxRate; otherwise the summed DiscountPM is
                                // used. Example: 205 against 205.004 uses 205.004 × TaxRate.
                                if (Math.Abs(money - item.Money) < 0.01)
                                {
                                    row[8] = (item.Money * item.TaxRate);
                                }
                                else
                                {
                                    row[8] = pm;
                                }
                            }
                            else
                            {
                                row[8] = 0;
                            }

                            row[9] = cost;
                            // Freight columns mirror the tree: for SBCID 3 or 10 they hold Freight
                            // and FreightCost, and for other types freight charged is 0 with
                            // Freight as the cost.
                            if (item.SBCID == 3 || item.SBCID == 10)
                            {
                                row[10] = item.Freight;
                                row[11] = item.FreightCost;
                            }
                            else
                            {
                                row[10] = 0;
                                row[11] = item.Freight;
                            }

                            // The profit written here is amount minus cost minus discount. It does
                            // not subtract the tax in row[8] or add freight, so it differs from
                            // the tree's column 8.
                            row[12] = tax;
                        }
                        else
                        {
                            row[7] = 0;
                            row[8] = 0;
                            row[9] = 0;
                            row[10] = 0;
                            row[11] = 0;
                            row[12] = 0;
                        }

                        // Zeroes cost, freight cost and profit, in both the isProfit and
                        // non-isProfit cases.
                        if (stopcost)
                        {
                            row[9] = 0;
                            row[11] = 0;
                            row[12] = 0;
                        }

                        row[13] = item.CreateDate.ToString("yyyy-MM-dd");
                        row[14] = item.Master;
                        row[15] = item.LogisticsCompany;
                        row[16] = item.Note;
                        dataset.Tables[0].Rows.Add(row);
                    }

                    try
                    {
                        if (dataset.Tables[0].Rows.Count > 65000)
                            ExcelManager.ExportToCSV(dataset.Tables[0], fileName.ToLower().Replace(".xls", ".csv").Replace(".xlsx", ".csv"));
                        else ExcelManager.ExportExcelWithMyXls(dataset, fileName);
                        MessageBox.Show("导出成功！");
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("导出失败：" + ex.Message);
                    }
                    finally
                    {
                        dataset.Dispose();
                    }
                }
            }
        }
    }
}
