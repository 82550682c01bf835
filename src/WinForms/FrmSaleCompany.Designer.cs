namespace Evmenia.DranoNo.Windows.WinForms
{
    partial class FrmSaleCompany
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.btnPrint = new System.Windows.Forms.ToolStripButton();
            this.ddlExport = new System.Windows.Forms.ToolStripDropDownButton();
            this.btnExportToExcel = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripButton1 = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.btnBack = new System.Windows.Forms.ToolStripButton();
            this.btnRefresh = new System.Windows.Forms.ToolStripButton();
            this.btnHelp = new System.Windows.Forms.ToolStripButton();
            this.panel1 = new System.Windows.Forms.Panel();
            this.cmbOrigin = new System.Windows.Forms.ComboBox();
            this.labOrigin = new System.Windows.Forms.Label();
            this.cmbProduct = new System.Windows.Forms.ComboBox();
            this.txtDateEnd = new System.Windows.Forms.DateTimePicker();
            this.label4 = new System.Windows.Forms.Label();
            this.txtDateBeign = new System.Windows.Forms.DateTimePicker();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.btnSearch = new System.Windows.Forms.Button();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.listview1 = new System.Windows.Forms.ListView();
            this.colName = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.colNum = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.colMoney = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.colCost = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.colFreight = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.colTax = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.colGrossProfit = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.colGrossProfitRate = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.colProfit = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.colFreightCost = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.colFreightProfit = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.zg1 = new ZedGraph.ZedGraphControl();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.toolStrip1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.ImageScalingSize = new System.Drawing.Size(32, 32);
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnPrint,
            this.ddlExport,
            this.toolStripButton1,
            this.toolStripSeparator1,
            this.btnBack,
            this.btnRefresh,
            this.btnHelp});
            this.toolStrip1.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Padding = new System.Windows.Forms.Padding(0, 0, 2, 0);
            this.toolStrip1.Size = new System.Drawing.Size(1846, 67);
            this.toolStrip1.TabIndex = 0;
            this.toolStrip1.Text = "工具栏";
            // 
            // btnPrint
            // 
            this.btnPrint.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.btn_print;
            this.btnPrint.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnPrint.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnPrint.Margin = new System.Windows.Forms.Padding(5, 1, 5, 2);
            this.btnPrint.Name = "btnPrint";
            this.btnPrint.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.btnPrint.Size = new System.Drawing.Size(105, 64);
            this.btnPrint.Text = "打印(&P)";
            this.btnPrint.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnPrint.ToolTipText = "打印预览";
            this.btnPrint.Click += new System.EventHandler(this.btnPrint_Click);
            // 
            // ddlExport
            // 
            this.ddlExport.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnExportToExcel});
            this.ddlExport.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.btn_export;
            this.ddlExport.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.ddlExport.Name = "ddlExport";
            this.ddlExport.Size = new System.Drawing.Size(98, 64);
            this.ddlExport.Text = "导出(&O)";
            this.ddlExport.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.ddlExport.ToolTipText = "将产品资料导出到本地";
            // 
            // btnExportToExcel
            // 
            this.btnExportToExcel.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.btn_excel;
            this.btnExportToExcel.Name = "btnExportToExcel";
            this.btnExportToExcel.Size = new System.Drawing.Size(225, 32);
            this.btnExportToExcel.Text = "导出为Excel(&E)";
            this.btnExportToExcel.Click += new System.EventHandler(this.btnExportToExcel_Click);
            // 
            // toolStripButton1
            // 
            this.toolStripButton1.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_detail;
            this.toolStripButton1.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton1.Margin = new System.Windows.Forms.Padding(5, 1, 5, 2);
            this.toolStripButton1.Name = "toolStripButton1";
            this.toolStripButton1.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.toolStripButton1.Size = new System.Drawing.Size(129, 64);
            this.toolStripButton1.Text = "明细表(&D)";
            this.toolStripButton1.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.toolStripButton1.ToolTipText = "查看明细表";
            this.toolStripButton1.Click += new System.EventHandler(this.toolStripButton1_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 67);
            // 
            // btnBack
            // 
            this.btnBack.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_Previous;
            this.btnBack.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnBack.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnBack.Margin = new System.Windows.Forms.Padding(5, 1, 5, 2);
            this.btnBack.Name = "btnBack";
            this.btnBack.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.btnBack.Size = new System.Drawing.Size(105, 64);
            this.btnBack.Text = "返回(&B)";
            this.btnBack.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnBack.ToolTipText = "返回主界面";
            this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
            // 
            // btnRefresh
            // 
            this.btnRefresh.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_Refresh_32;
            this.btnRefresh.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnRefresh.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnRefresh.Margin = new System.Windows.Forms.Padding(5, 1, 5, 2);
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.btnRefresh.Size = new System.Drawing.Size(106, 64);
            this.btnRefresh.Text = "刷新(&R)";
            this.btnRefresh.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnRefresh.ToolTipText = "刷新数据";
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            // 
            // btnHelp
            // 
            this.btnHelp.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_Help;
            this.btnHelp.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnHelp.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnHelp.Margin = new System.Windows.Forms.Padding(5, 1, 5, 2);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.btnHelp.Size = new System.Drawing.Size(108, 64);
            this.btnHelp.Text = "帮助(&H)";
            this.btnHelp.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnHelp.ToolTipText = "在线帮助";
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // panel1
            // 
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel1.Controls.Add(this.cmbOrigin);
            this.panel1.Controls.Add(this.labOrigin);
            this.panel1.Controls.Add(this.cmbProduct);
            this.panel1.Controls.Add(this.txtDateEnd);
            this.panel1.Controls.Add(this.label4);
            this.panel1.Controls.Add(this.txtDateBeign);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.btnSearch);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 67);
            this.panel1.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(1846, 64);
            this.panel1.TabIndex = 2;
            // 
            // cmbOrigin
            // 
            this.cmbOrigin.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbOrigin.FormattingEnabled = true;
            this.cmbOrigin.Location = new System.Drawing.Point(1315, 16);
            this.cmbOrigin.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.cmbOrigin.Name = "cmbOrigin";
            this.cmbOrigin.Size = new System.Drawing.Size(300, 29);
            this.cmbOrigin.TabIndex = 20;
            // 
            // labOrigin
            // 
            this.labOrigin.AutoSize = true;
            this.labOrigin.BackColor = System.Drawing.Color.Transparent;
            this.labOrigin.Location = new System.Drawing.Point(1252, 21);
            this.labOrigin.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.labOrigin.Name = "labOrigin";
            this.labOrigin.Size = new System.Drawing.Size(73, 21);
            this.labOrigin.TabIndex = 21;
            this.labOrigin.Text = "来源：";
            // 
            // cmbProduct
            // 
            this.cmbProduct.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.cmbProduct.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cmbProduct.FormattingEnabled = true;
            this.cmbProduct.Location = new System.Drawing.Point(756, 16);
            this.cmbProduct.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.cmbProduct.Name = "cmbProduct";
            this.cmbProduct.Size = new System.Drawing.Size(455, 29);
            this.cmbProduct.TabIndex = 12;
            // 
            // txtDateEnd
            // 
            this.txtDateEnd.Location = new System.Drawing.Point(420, 14);
            this.txtDateEnd.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.txtDateEnd.Name = "txtDateEnd";
            this.txtDateEnd.Size = new System.Drawing.Size(198, 31);
            this.txtDateEnd.TabIndex = 5;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.Location = new System.Drawing.Point(376, 21);
            this.label4.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(31, 21);
            this.label4.TabIndex = 10;
            this.label4.Text = "至";
            // 
            // txtDateBeign
            // 
            this.txtDateBeign.Location = new System.Drawing.Point(165, 14);
            this.txtDateBeign.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.txtDateBeign.Name = "txtDateBeign";
            this.txtDateBeign.Size = new System.Drawing.Size(198, 31);
            this.txtDateBeign.TabIndex = 4;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(649, 21);
            this.label2.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(115, 21);
            this.label2.TabIndex = 11;
            this.label2.Text = "指定商品：";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(17, 21);
            this.label1.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(136, 21);
            this.label1.TabIndex = 11;
            this.label1.Text = "日期范围：从";
            // 
            // btnSearch
            // 
            this.btnSearch.BackgroundImage = global::Evmenia.DranoNo.Windows.Properties.Resources.btn_search_161;
            this.btnSearch.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.btnSearch.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnSearch.Location = new System.Drawing.Point(1647, 9);
            this.btnSearch.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Padding = new System.Windows.Forms.Padding(29, 0, 0, 0);
            this.btnSearch.Size = new System.Drawing.Size(180, 42);
            this.btnSearch.TabIndex = 9;
            this.btnSearch.Text = "查询(&F)";
            this.btnSearch.UseVisualStyleBackColor = true;
            this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 131);
            this.splitContainer1.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.listview1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.zg1);
            this.splitContainer1.Panel2.Resize += new System.EventHandler(this.splitContainer1_Panel2_Resize);
            this.splitContainer1.Size = new System.Drawing.Size(1846, 789);
            this.splitContainer1.SplitterDistance = 1297;
            this.splitContainer1.SplitterWidth = 7;
            this.splitContainer1.TabIndex = 3;
            // 
            // listview1
            // 
            this.listview1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colName,
            this.colNum,
            this.colMoney,
            this.colCost,
            this.colFreight,
            this.colTax,
            this.colGrossProfit,
            this.colGrossProfitRate,
            this.colProfit,
            this.colFreightCost,
            this.colFreightProfit});
            this.listview1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listview1.FullRowSelect = true;
            this.listview1.GridLines = true;
            this.listview1.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listview1.Location = new System.Drawing.Point(0, 0);
            this.listview1.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.listview1.MultiSelect = false;
            this.listview1.Name = "listview1";
            this.listview1.ShowGroups = false;
            this.listview1.Size = new System.Drawing.Size(1297, 789);
            this.listview1.TabIndex = 2;
            this.listview1.UseCompatibleStateImageBehavior = false;
            this.listview1.View = System.Windows.Forms.View.Details;
            this.listview1.DoubleClick += new System.EventHandler(this.listview1_DoubleClick);
            // 
            // colName
            // 
            this.colName.Text = "客户名";
            this.colName.Width = 200;
            // 
            // colNum
            // 
            this.colNum.Text = "销售数量";
            this.colNum.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.colNum.Width = 70;
            // 
            // colMoney
            // 
            this.colMoney.Text = "销售金额(含运费)";
            this.colMoney.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.colMoney.Width = 120;
            // 
            // colCost
            // 
            this.colCost.Text = "商品成本";
            this.colCost.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.colCost.Width = 70;
            // 
            // colFreight
            // 
            this.colFreight.Text = "收取运费";
            this.colFreight.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.colFreight.Width = 70;
            // 
            // colTax
            // 
            this.colTax.Text = "税金";
            this.colTax.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.colTax.Width = 70;
            // 
            // colGrossProfit
            // 
            this.colGrossProfit.Text = "毛利";
            this.colGrossProfit.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.colGrossProfit.Width = 70;
            // 
            // colGrossProfitRate
            // 
            this.colGrossProfitRate.Text = "毛利率";
            this.colGrossProfitRate.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.colGrossProfitRate.Width = 70;
            // 
            // colProfit
            // 
            this.colProfit.Text = "利润";
            this.colProfit.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.colProfit.Width = 70;
            // 
            // colFreightCost
            // 
            this.colFreightCost.Text = "运费成本";
            this.colFreightCost.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.colFreightCost.Width = 70;
            // 
            // colFreightProfit
            // 
            this.colFreightProfit.Text = "含运费利润";
            this.colFreightProfit.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.colFreightProfit.Width = 80;
            // 
            // zg1
            // 
            this.zg1.Location = new System.Drawing.Point(0, 0);
            this.zg1.Margin = new System.Windows.Forms.Padding(11, 10, 11, 10);
            this.zg1.Name = "zg1";
            this.zg1.ScrollGrace = 0D;
            this.zg1.ScrollMaxX = 0D;
            this.zg1.ScrollMaxY = 0D;
            this.zg1.ScrollMaxY2 = 0D;
            this.zg1.ScrollMinX = 0D;
            this.zg1.ScrollMinY = 0D;
            this.zg1.ScrollMinY2 = 0D;
            this.zg1.Size = new System.Drawing.Size(367, 525);
            this.zg1.TabIndex = 10;
            // 
            // timer1
            // 
            this.timer1.Interval = 500;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // FrmSaleCompany
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(11F, 21F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1846, 920);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.toolStrip1);
            this.Icon = global::Evmenia.DranoNo.Windows.Properties.Resources.app;
            this.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.Name = "FrmSaleCompany";
            this.Text = "销售利润-按客户统计报表";
            this.Load += new System.EventHandler(this.FrmSaleCompany_Load);
            this.Shown += new System.EventHandler(this.FrmSaleCompany_Shown);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FrmSaleCompany_FormClosed);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton btnHelp;
        private System.Windows.Forms.ToolStripButton btnRefresh;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton btnBack;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button btnSearch;
        protected System.Windows.Forms.DateTimePicker txtDateBeign;
        protected System.Windows.Forms.Label label4;
        protected System.Windows.Forms.DateTimePicker txtDateEnd;
        private System.Windows.Forms.ToolStripButton btnPrint;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cmbProduct;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.ListView listview1;
        private System.Windows.Forms.ColumnHeader colName;
        private System.Windows.Forms.ColumnHeader colNum;
        private System.Windows.Forms.ColumnHeader colMoney;
        private System.Windows.Forms.ColumnHeader colCost;
        private System.Windows.Forms.ColumnHeader colTax;
        private System.Windows.Forms.ColumnHeader colGrossProfit;
        private System.Windows.Forms.ColumnHeader colGrossProfitRate;
        private System.Windows.Forms.ColumnHeader colProfit;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.ToolStripDropDownButton ddlExport;
        private System.Windows.Forms.ToolStripMenuItem btnExportToExcel;
        private System.Windows.Forms.ToolStripButton toolStripButton1;
        private System.Windows.Forms.ColumnHeader colFreight;
        private System.Windows.Forms.ColumnHeader colFreightCost;
        private System.Windows.Forms.ColumnHeader colFreightProfit;
        private ZedGraph.ZedGraphControl zg1;
        protected System.Windows.Forms.ComboBox cmbOrigin;
        protected System.Windows.Forms.Label labOrigin;
    }
}
