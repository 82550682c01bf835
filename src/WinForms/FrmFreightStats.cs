/*
 * Shows a freight statistics report grouped by logistics company, which the user filters by date
 * range, handler, source and warehouse. On first show, a date dialog runs and then LoadData copies
 * the filter controls into fields. A background worker posts those fields to the HTTP server. The
 * completion handler parses the JSON into a list, cleans each record, derives profit and fills the
 * list view, adding a totals row at the end. Printing, Excel export and the detail dialog all read
 * that same list or list view, so they reflect the last completed query.
 */
using System;
using System.Data;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Net;
using System.Drawing;
using System.Collections.Specialized;


using Evmenia.DranoNo.Windows;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Trans;
using Evmenia.DranoNo.DataProviders.Entities;

namespace Evmenia.DranoNo.Windows.WinForms
{
	/// <summary>
	/// Needs the owning Main form, because closing this form calls back into it to show the
	/// previous form.
	/// </summary>
	public class FrmFreightStats : System.Windows.Forms.Form
	{
		#region Windows 窗体设计器生成的代码
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel panel1;
        protected System.Windows.Forms.DateTimePicker txtDateBeign;
        protected System.Windows.Forms.Label label4;
        protected System.Windows.Forms.DateTimePicker txtDateEnd;
        private System.Windows.Forms.Label label1;
        protected System.Windows.Forms.ComboBox cmbWareHouse;
        protected System.Windows.Forms.Label label3;
        protected System.Windows.Forms.ComboBox cmbMaster;
        protected System.Windows.Forms.Label label8;
        private System.Windows.Forms.Button btnSearch;
        protected System.Windows.Forms.ComboBox cmbOrigin;
        protected System.Windows.Forms.Label labOrigin;
        private System.Windows.Forms.ListView listview1;
        private System.Windows.Forms.ColumnHeader colName;
        private System.Windows.Forms.ColumnHeader colNum;
        private System.Windows.Forms.ColumnHeader colFreight;
        private System.Windows.Forms.ColumnHeader colFreightCost;
        private System.Windows.Forms.ColumnHeader colFreightProfit;
        private System.Windows.Forms.ColumnHeader colCount;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton btnPrint;
        private System.Windows.Forms.ToolStripDropDownButton ddlExport;
        private System.Windows.Forms.ToolStripMenuItem btnExportToExcel;
        private System.Windows.Forms.ToolStripButton toolStripButton1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton btnBack;
        private System.Windows.Forms.ToolStripButton btnRefresh;
        private System.Windows.Forms.ToolStripButton btnHelp;

		/// <summary>
		/// Disposes the designer-owned component container only on an explicit dispose; the base
		/// class then releases the controls themselves.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows 窗体设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			this.panel1 = new System.Windows.Forms.Panel();
			this.cmbOrigin = new System.Windows.Forms.ComboBox();
			this.labOrigin = new System.Windows.Forms.Label();
			this.btnSearch = new System.Windows.Forms.Button();
			this.cmbMaster = new System.Windows.Forms.ComboBox();
			this.label8 = new System.Windows.Forms.Label();
			this.cmbWareHouse = new System.Windows.Forms.ComboBox();
			this.label3 = new System.Windows.Forms.Label();
			this.txtDateEnd = new System.Windows.Forms.DateTimePicker();
			this.label4 = new System.Windows.Forms.Label();
			this.txtDateBeign = new System.Windows.Forms.DateTimePicker();
			this.label1 = new System.Windows.Forms.Label();
			this.listview1 = new System.Windows.Forms.ListView();
			this.colName = new System.Windows.Forms.ColumnHeader();
			this.colCount = new System.Windows.Forms.ColumnHeader();
			this.colNum = new System.Windows.Forms.ColumnHeader();
			this.colFreight = new System.Windows.Forms.ColumnHeader();
			this.colFreightCost = new System.Windows.Forms.ColumnHeader();
			this.colFreightProfit = new System.Windows.Forms.ColumnHeader();
			this.toolStrip1 = new System.Windows.Forms.ToolStrip();
			this.btnPrint = new System.Windows.Forms.ToolStripButton();
			this.ddlExport = new System.Windows.Forms.ToolStripDropDownButton();
			this.btnExportToExcel = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripButton1 = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.btnBack = new System.Windows.Forms.ToolStripButton();
			this.btnRefresh = new System.Windows.Forms.ToolStripButton();
			this.btnHelp = new System.Windows.Forms.ToolStripButton();
			this.panel1.SuspendLayout();
			this.toolStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panel1.Controls.Add(this.cmbOrigin);
			this.panel1.Controls.Add(this.labOrigin);
			this.panel1.Controls.Add(this.btnSearch);
			this.panel1.Controls.Add(this.cmbMaster);
			this.panel1.Controls.Add(this.label8);
			this.panel1.Controls.Add(this.cmbWareHouse);
			this.panel1.Controls.Add(this.label3);
			this.panel1.Controls.Add(this.txtDateEnd);
			this.panel1.Controls.Add(this.label4);
			this.panel1.Controls.Add(this.txtDateBeign);
			this.panel1.Controls.Add(this.label1);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1.Location = new System.Drawing.Point(0, 67);
			this.panel1.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(1846, 67);
			this.panel1.TabIndex = 2;
			// 
			// cmbOrigin
			// 
			this.cmbOrigin.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbOrigin.FormattingEnabled = true;
			this.cmbOrigin.Location = new System.Drawing.Point(935, 16);
			this.cmbOrigin.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
			this.cmbOrigin.Name = "cmbOrigin";
			this.cmbOrigin.Size = new System.Drawing.Size(300, 29);
			this.cmbOrigin.TabIndex = 18;
			// 
			// labOrigin
			// 
			this.labOrigin.AutoSize = true;
			this.labOrigin.BackColor = System.Drawing.Color.Transparent;
			this.labOrigin.Location = new System.Drawing.Point(876, 23);
			this.labOrigin.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
			this.labOrigin.Name = "labOrigin";
			this.labOrigin.Size = new System.Drawing.Size(52, 21);
			this.labOrigin.TabIndex = 19;
			this.labOrigin.Text = "来源";
			// 
			// btnSearch
			// 
			this.btnSearch.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.btnSearch.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.btn_search_161;
			this.btnSearch.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnSearch.Location = new System.Drawing.Point(1588, 10);
			this.btnSearch.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
			this.btnSearch.Name = "btnSearch";
			this.btnSearch.Padding = new System.Windows.Forms.Padding(18, 0, 18, 0);
			this.btnSearch.Size = new System.Drawing.Size(185, 44);
			this.btnSearch.TabIndex = 17;
			this.btnSearch.Text = "查询(&F)";
			this.btnSearch.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.btnSearch.UseVisualStyleBackColor = true;
			this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
			// 
			// cmbMaster
			// 
			this.cmbMaster.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
			this.cmbMaster.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
			this.cmbMaster.Location = new System.Drawing.Point(688, 16);
			this.cmbMaster.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
			this.cmbMaster.Name = "cmbMaster";
			this.cmbMaster.Size = new System.Drawing.Size(156, 29);
			this.cmbMaster.Sorted = true;
			this.cmbMaster.TabIndex = 16;
			// 
			// label8
			// 
			this.label8.AutoSize = true;
			this.label8.BackColor = System.Drawing.Color.Transparent;
			this.label8.Location = new System.Drawing.Point(607, 23);
			this.label8.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(73, 21);
			this.label8.TabIndex = 15;
			this.label8.Text = "经办人";
			// 
			// cmbWareHouse
			// 
			this.cmbWareHouse.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbWareHouse.FormattingEnabled = true;
			this.cmbWareHouse.Location = new System.Drawing.Point(1331, 16);
			this.cmbWareHouse.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
			this.cmbWareHouse.Name = "cmbWareHouse";
			this.cmbWareHouse.Size = new System.Drawing.Size(219, 29);
			this.cmbWareHouse.TabIndex = 14;
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.BackColor = System.Drawing.Color.Transparent;
			this.label3.Location = new System.Drawing.Point(1273, 23);
			this.label3.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(52, 21);
			this.label3.TabIndex = 13;
			this.label3.Text = "仓库";
			// 
			// txtDateEnd
			// 
			this.txtDateEnd.Location = new System.Drawing.Point(381, 16);
			this.txtDateEnd.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
			this.txtDateEnd.Name = "txtDateEnd";
			this.txtDateEnd.Size = new System.Drawing.Size(195, 31);
			this.txtDateEnd.TabIndex = 5;
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.BackColor = System.Drawing.Color.Transparent;
			this.label4.Location = new System.Drawing.Point(345, 23);
			this.label4.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(31, 21);
			this.label4.TabIndex = 10;
			this.label4.Text = "至";
			// 
			// txtDateBeign
			// 
			this.txtDateBeign.Location = new System.Drawing.Point(141, 16);
			this.txtDateBeign.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
			this.txtDateBeign.Name = "txtDateBeign";
			this.txtDateBeign.Size = new System.Drawing.Size(195, 31);
			this.txtDateBeign.TabIndex = 4;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(6, 23);
			this.label1.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(126, 21);
			this.label1.TabIndex = 11;
			this.label1.Text = "日期范围 从";
			// 
			// listview1
			// 
			this.listview1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colName,
            this.colCount,
            this.colNum,
            this.colFreight,
            this.colFreightCost,
            this.colFreightProfit});
			this.listview1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listview1.FullRowSelect = true;
			this.listview1.GridLines = true;
			this.listview1.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.listview1.Location = new System.Drawing.Point(0, 134);
			this.listview1.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
			this.listview1.MultiSelect = false;
			this.listview1.Name = "listview1";
			this.listview1.ShowGroups = false;
			this.listview1.Size = new System.Drawing.Size(1846, 786);
			this.listview1.TabIndex = 3;
			this.listview1.UseCompatibleStateImageBehavior = false;
			this.listview1.View = System.Windows.Forms.View.Details;
			this.listview1.DoubleClick += new System.EventHandler(this.listview1_DoubleClick);
			// 
			// colName
			// 
			this.colName.Text = "物流公司";
			this.colName.Width = 100;
			// 
			// colCount
			// 
			this.colCount.Text = "包裹数";
			this.colCount.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.colCount.Width = 70;
			// 
			// colNum
			// 
			this.colNum.Text = "商品数量";
			this.colNum.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.colNum.Width = 70;
			// 
			// colFreight
			// 
			this.colFreight.Text = "收取运费";
			this.colFreight.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.colFreight.Width = 70;
			// 
			// colFreightCost
			// 
			this.colFreightCost.Text = "运费成本";
			this.colFreightCost.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.colFreightCost.Width = 70;
			// 
			// colFreightProfit
			// 
			this.colFreightProfit.Text = "运费盈亏";
			this.colFreightProfit.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.colFreightProfit.Width = 80;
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
			this.toolStrip1.TabIndex = 4;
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
			// FrmFreightStats
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(11F, 21F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(1846, 920);
			this.Controls.Add(this.listview1);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.toolStrip1);
			this.Icon = global::Evmenia.DranoNo.Windows.Properties.Resources.app;
			this.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
			this.Name = "FrmFreightStats";
			this.Text = "销售统计报表 - 运费统计";
			this.Load += new System.EventHandler(this.FrmFreightStats_Load);
			this.Shown += new System.EventHandler(this.FrmFreightStats_Shown);
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FrmFreightStats_FormClosed);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.toolStrip1.ResumeLayout(false);
			this.toolStrip1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		#endregion

		/// <summary>
		/// Used in Load as a row-height spacer: a 1-pixel-wide, 20-pixel-high image list makes each
		/// list view row at least 20 pixels tall.
		/// </summary>
		private System.Windows.Forms.ImageList smallIconList = new System.Windows.Forms.ImageList();
		private Main parent;
		private bool isRefresh = false;

		/// <summary>
		/// Set only when a query succeeds; null until then, so print reads it as-is before any data
		/// has loaded.
		/// </summary>
		private List<FreightStats> list=null;
		/// <summary>
		/// These filter fields are snapshots taken in LoadData. The worker thread reads them
		/// instead of the controls, and ShowDetail reuses them, so the detail dialog matches the
		/// data on screen even if the controls changed after the query.
		/// </summary>
		private string warehouseId = "0";
		private DateTime dateBegin;
		private DateTime dateEnd;
		private string master = string.Empty;
		private string source = string.Empty;
		/// <summary>
		/// When true, cost and profit cells are masked with asterisks in both data rows and the
		/// totals row.
		/// </summary>
		private bool stopcost = false;
		public FrmFreightStats(Main parentForm)
        {
            parent = parentForm;
            InitializeComponent();

            // The begin date is the first day of the month before the system time, built by
            // formatting to "yyyy-MM-01" and parsing back.
            txtDateBeign.Value = DateTime.Parse(AppCache.SystemTime.AddMonths(-1).ToString("yyyy-MM-01"));
            // The end date is the day before the first of the current month, which is the last day
            // of the previous month, so the default range covers exactly one whole previous month.
            txtDateEnd.Value = Utility.ParseDateTime(AppCache.SystemTime.ToString("yyyy-MM-01")).AddDays(-1);

            // A placeholder item with id 0 goes in front of the real warehouses, so the "0" sent
            // to the server matches both no selection and the placeholder.
            cmbWareHouse.DataSource = GetWareHouses(AppCache.WareHouseList);
            cmbWareHouse.DisplayMember = "Name";
            cmbWareHouse.ValueMember = "WareHouseId";

            // Index 0 is the "all sources" entry, and LoadData sends an empty source for it. Every
            // other entry's display text is sent to the server verbatim.
            cmbOrigin.Items.Clear();
            cmbOrigin.Items.Add("--全部来源--");
            cmbOrigin.Items.Add("实体店");

            // For each shop, a known three-character prefix (two letters and a colon) is swapped
            // for a platform label followed by the remaining nickname. A nickname with no known
            // prefix is listed whole under the default label.
            if (AppCache.TaobaoStatusList != null)
            {
                foreach (TaobaoStatus s in AppCache.TaobaoStatusList)
                {
                    if (s.Nick.StartsWith("JD:"))
                     {
                         // Remove(0, 3) drops exactly the prefix, so "XX:shop" becomes "shop".
                         cmbOrigin.Items.Add("京东网店:" + s.Nick.Remove(0, 3));
                     }
                     else if (s.Nick.StartsWith("AL:"))
                     {
                         cmbOrigin.Items.Add("阿里巴巴:" + s.Nick.Remove(0, 3));
                     }
                     else if (s.Nick.StartsWith("AS:"))
                     {
                         cmbOrigin.Items.Add("阿里淘工厂:" + s.Nick.Remove(0, 3));
                     }
                     else if (s.Nick.StartsWith("WD:"))
                     {
                         cmbOrigin.Items.Add("微店网店:" + s.Nick.Remove(0, 3));
                     }
                     else if (s.Nick.StartsWith("YZ:"))
                     {
                         cmbOrigin.Items.Add("有赞网店:" + s.Nick.Remove(0, 3));
                     }
                     else if (s.Nick.StartsWith("ZH:"))
                     {
                         cmbOrigin.Items.Add("折800商城:" + s.Nick.Remove(0, 3));
                     }
                     else if (s.Nick.StartsWith("PD:"))
                     {
                         cmbOrigin.Items.Add("拼多多:" + s.Nick.Remove(0, 3));
                     }
                     else if (s.Nick.StartsWith("DY:"))
                     {
                         cmbOrigin.Items.Add("抖音:" + s.Nick.Remove(0, 3));
                     }
                     else if (s.Nick.StartsWith("KS:"))
                     {
                         cmbOrigin.Items.Add("快手:" + s.Nick.Remove(0, 3));
                     }
                     else if (s.Nick.StartsWith("HS:"))
                     {
                         cmbOrigin.Items.Add("小红书:" + s.Nick.Remove(0, 3));
                     }
                     else if (s.Nick.StartsWith("WX:"))
                     {
                         cmbOrigin.Items.Add("微信小店:" + s.Nick.Remove(0, 3));
                     }
                     else
                     {
                         cmbOrigin.Items.Add("淘宝网店:" + s.Nick);
                     }
                }
            }
            // A catch-all source entry comes after the listed shops.
            cmbOrigin.Items.Add("其他网店");
            cmbOrigin.SelectedIndex = 0;

            // Binding a data source selects its first item; Load clears the text afterwards so the
            // handler filter starts empty.
            cmbMaster.DataSource = AppCache.MasterList;
            // If this operation check passes, cost figures are hidden from the user.
            if (Utility.CheckOperation(1901))
            {
                stopcost = true;
            }
        }
        /// <summary>
        /// Builds a new list and leaves the cached warehouse list unchanged; an empty input still
        /// returns the single placeholder item.
        /// </summary>
        private List<WareHouse> GetWareHouses(List<WareHouse> list)
        {
            List<WareHouse> all = new List<WareHouse>();
            WareHouse nullItem = new WareHouse();
            nullItem.WareHouseId = 0;
            nullItem.Name = "--请选择--";
            all.Add(nullItem);
            foreach (WareHouse w in list)
            {
                all.Add(w);
            }
            return all;
        }
        #region 加载数据
        private void FrmFreightStats_Load(object sender, EventArgs e)
        {
            // The image list is attached only for its height; no images are added.
            smallIconList.ImageSize = new Size(1, 20);
            listview1.SmallImageList = smallIconList;

            // This runs after the constructor's data binding, which would otherwise leave the
            // first handler shown as a filter.
            this.cmbMaster.Text = string.Empty;
        }
        /// <summary>
        /// No data loads until the user confirms a date range; if the dialog is cancelled, the list
        /// stays empty until Search or Refresh.
        /// </summary>
        private void FrmFreightStats_Shown(object sender, EventArgs e)
        {
            DlgSelectDate dlg = new DlgSelectDate();
            dlg.DateBegin = this.txtDateBeign.Value;
            dlg.DateEnd = this.txtDateEnd.Value;
            dlg.DateFormat = "yyyy-MM-dd";
            DialogResult result = dlg.ShowDialog(this);
            if (result.Equals(DialogResult.OK))
            {
                this.txtDateBeign.Value = dlg.DateBegin;
                this.txtDateEnd.Value = dlg.DateEnd;
                this.LoadData();
            }
        }
        /// <summary>
        /// Shows a wait indicator that the completion handler removes, and starts a new worker on
        /// every call, so overlapping clicks can run more than one request.
        /// </summary>
        public void LoadData()
        {
            Utility.ShowWait(this, null);
            System.ComponentModel.BackgroundWorker requestListWorker = new System.ComponentModel.BackgroundWorker();
            requestListWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.requestListWorker_DoWork);
            requestListWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.requestListWorker_RunWorkerCompleted);
            // All control values are read here on the UI thread, before the worker starts.
            dateBegin = this.txtDateBeign.Value;
            dateEnd = this.txtDateEnd.Value;
            // Falls back to "0" when nothing is selected; the value later goes through int.Parse
            // in ShowDetail.
            warehouseId = cmbWareHouse.SelectedItem == null ? "0" : cmbWareHouse.SelectedValue.ToString();
            master = this.cmbMaster.Text.Trim();
            // Index 0 or no selection gives an empty source, meaning no source filter.
            source = cmbOrigin.SelectedIndex <= 0 ? string.Empty : cmbOrigin.SelectedItem.ToString();
            requestListWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Rebuilds the list view from the current list: one row per record, then a totals row
        /// whose first column is the literal text that ShowDetail uses to recognise it.
        /// </summary>
        private void bindList()
        {
            // Slots 0 to 4 accumulate count, quantity, freight, cost and profit across all
            // records.
            decimal[] total = new decimal[10];

            this.listview1.Items.Clear();
            foreach (FreightStats r in list)
            {
                this.listview1.Items.Add(BuildListItem((this.listview1.Items.Count + 1).ToString(), r));

                total[0] += r.Count;
                total[1] += r.TotalNum;
                total[2] += r.Freight;
                total[3] += r.FreightCost;
                total[4] += r.Profit;
            }
            // The totals row follows the same masking rule as the data rows, so hidden costs
            // cannot be worked out from the sum.
            if (stopcost)
            {
                this.listview1.Items.Add(new ListViewItem(new string[] { "合计", total[0].ToString("0.###"), total[1].ToString("0.###"), total[2].ToString("0.##"),"*****","*****" }));
            }
            else
            {
                this.listview1.Items.Add(new ListViewItem(new string[] { "合计", total[0].ToString("0.###"), total[1].ToString("0.###"), total[2].ToString("0.##"),total[3].ToString("0.##"),total[4].ToString("0.##") }));
            }
            // Clears the flag that the refresh button sets.
            isRefresh = false;
        }

        /// <summary>
        /// Counts and quantities print with up to three decimals and money with up to two. The
        /// record goes into Tag, and the columns follow the designer order: company, parcels,
        /// quantity, freight, cost, profit.
        /// </summary>
        private ListViewItem BuildListItem(string linenum, FreightStats data)
        {
            ListViewItem objListItem = null;
            if (stopcost)
            {
                objListItem = new ListViewItem(
                           new string[] {  
                                data.Company,
                                data.Count.ToString("0.###"),
                                data.TotalNum.ToString("0.###"), 
                                data.Freight.ToString("0.##"),
                                "*****",
                                "*****"
                                });
            }
            else
            {
                objListItem = new ListViewItem(
                            new string[] {  
                                 data.Company,
                                data.Count.ToString("0.###"),
                                data.TotalNum.ToString("0.###"), 
                                data.Freight.ToString("0.##"),
                                data.FreightCost.ToString("0.##"),
                                data.Profit.ToString("0.##") 
                                });
            }
            objListItem.Tag = data;
            return objListItem;
        }
        #endregion

        /// <summary>
        /// Runs on a worker thread. It touches no controls and relies only on the snapshot fields
        /// set in LoadData.
        /// </summary>
        private void requestListWorker_DoWork(Object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            string argument = (string)e.Argument;
            MyWebClient client = new MyWebClient();
            client.Encoding = Encoding.UTF8;
            NameValueCollection data = new NameValueCollection();
            data.Add("service", "StockService");
            data.Add("action", "FreightStatsReport");
            data.Add("param1", dateBegin.ToString("yyyy-MM-dd"));
            data.Add("param2", dateEnd.ToString("yyyy-MM-dd"));
            data.Add("param3", warehouseId);
            data.Add("param4", master);
            data.Add("param5", source);

            ResponseResult result = new ResponseResult();
            // The post blocks this thread until it returns. The raw text and HTTP status are
            // passed on together for the UI thread to interpret.
            result.Text = client.Post(Utility.GetHttpServerAddress(), data);
            result.Status = client.StatusCode;
            client = null;
            e.Result = result;
        }
        /// <summary>
        /// Runs back on the UI thread. It returns early if the form was closed while the request
        /// was in flight, so no disposed control is touched.
        /// </summary>
        private void requestListWorker_RunWorkerCompleted(Object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            if (IsDisposed) return;
            ResponseResult result = e.Result as ResponseResult;
            Utility.CancelWait(this);
            
            // A non-OK status reports an error built from the status code alone. An OK status can
            // still carry a server error, which is checked before parsing.
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                ResponseError error = Utility.ParseError(result.Text);
                if (error == null)
                {
                   // Each record is cleaned before display. An empty company becomes the
                   // placeholder name, and money and quantities are rounded to two places.
                   list= FreightStats.ParseJSONArray(result.Text);
                   foreach (FreightStats s in list)
                   {
                       if (string.IsNullOrEmpty(s.Company))
                           s.Company = "其他物流";
                       s.Freight = Math.Round(s.Freight, 2);
                       s.FreightCost = Math.Round(s.FreightCost, 2);
                       s.TotalMoney = Math.Round(s.TotalMoney, 2);
                       s.TotalNum = Math.Round(s.TotalNum, 2);

                       // Profit is worked out here from the rounded values rather than taken from
                       // the server. For example, freight 12.346 and cost 10.004 round to 12.35
                       // and 10.00, giving 2.35.
                       s.Profit = s.Freight - s.FreightCost;
                   }
                   bindList();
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

        #region 操作
        
        
        /// <summary>
        /// Closing by any path, including the back button, returns control to the parent's previous
        /// form.
        /// </summary>
        private void FrmFreightStats_FormClosed(object sender, FormClosedEventArgs e)
        {
            parent.ShowLastForm();
        }
        private void btnBack_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void btnRefresh_Click(object sender, EventArgs e)
        {
            LoadData();
            isRefresh = true;
        }

        private void btnSearch_Click(object sender, EventArgs e)
        {
            LoadData();
        }

        /// <summary>
        /// Loads a report template from the application's Reports folder and passes it a title
        /// parameter built from the date pickers' displayed text.
        /// </summary>
        private void btnPrint_Click(object sender, EventArgs e)
        {
            FastReport.Report report = new FastReport.Report();
            string path = Application.StartupPath + "/Reports/rptFreightStats.frx";
            if (!File.Exists(path))
            {
                MessageBox.Show("无法加载报表文件");
                return;
            }
            report.Load(path);

            string title = "运费统计报表 " + txtDateBeign.Text + "至" + txtDateEnd.Text;
            FastReport.Data.Parameter titleParam = new FastReport.Data.Parameter("ReportTitle");
            titleParam.Value = title;
            report.Parameters.Add(titleParam);

            // The in-memory list is registered under the data source name the template expects;
            // the totals row is not part of this list.
            report.RegisterData(list, "Products");

            try
            {
                report.Show();
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("显示报表时错误：" + ex.Message);
            }
            finally
            {
                // Disposed whether showing the report succeeded or threw.
                report.Dispose();
            }
        }
        private void btnHelp_Click(object sender, EventArgs e)
        {
            Utility.OpenWebUrl("http://www.help-site.example/help/report.htm");
        }
        #endregion


        #region 导出与明细
        /// <summary>
        /// Copies an empty workbook resource to the chosen path, then writes the list view, totals
        /// row included, into a one-table data set and exports it to that file.
        /// </summary>
        private void btnExportToExcel_Click(object sender, EventArgs e)
        {
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Filter = "Excel文件|*.xls;*.xlsx";
            dlg.AddExtension = true;
            dlg.DefaultExt = ".xls";
            dlg.FileName = "运费统计_" + AppCache.SystemTime.ToString("yyyy-MM-dd");
            dlg.CheckPathExists = true;
            if (dlg.ShowDialog(this).Equals(DialogResult.OK))
            {
                string fileName = dlg.FileName;
                // Nothing is exported if the template copy fails.
                if (Utility.SaveResourceToFile(Properties.Resources.oledb_empty, fileName))
                {
                    dlg.Dispose();
                    System.Data.DataSet data = new System.Data.DataSet();
                    data.Tables.Add("运费统计");
                    // The first column stays text (company name). Every other column is typed as
                    // double, so exported numbers can be used in calculations.
                    for (int i = 0; i < listview1.Columns.Count; i++)
                    {
                        if (i == 0)
                            data.Tables[0].Columns.Add(listview1.Columns[i].Text);
                        else
                            data.Tables[0].Columns.Add(listview1.Columns[i].Text, typeof(double));
                    }
                    // Values are read back from the displayed cell text, so the export holds
                    // exactly what the grid shows, including the rounding applied by
                    // BuildListItem.
                    for (int i = 0; i < listview1.Items.Count; i++)
                    {
                        object[] items = new object[listview1.Columns.Count];
                        for (int j = 0; j < listview1.Columns.Count; j++)
                        {
                            if (j == 0)
                                items[j] = listview1.Items[i].SubItems[j].Text;
                            else
                                items[j] = Utility.ParseDouble(listview1.Items[i].SubItems[j].Text);
                        }
                        data.Tables[0].Rows.Add(items);
                    }
                    // The data set is disposed whether the export succeeds or throws; the user
                    // sees a message either way.
                    try
                    {
                        ExcelManager.ExportExcelWithMyXls(data, fileName);

                        MessageBox.Show("导出成功！");
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("导出失败：" + ex.Message);
                    }
                    finally
                    {
                        data.Dispose();
                    }
                }
            }
        }

        private void listview1_DoubleClick(object sender, EventArgs e)
        {
            ShowDetail();
        }
        /// <summary>
        /// Opens the detail dialog for the selected company using the snapshot filters from the
        /// last query. Selecting the totals row does nothing, and no selection shows a prompt.
        /// </summary>
        private void ShowDetail()
        {
            if (listview1.SelectedItems.Count > 0)
            {
                if (!listview1.SelectedItems[0].SubItems[0].Text.Equals("合计"))
                {
                    DlgSaleStatsDetail dlg = new DlgSaleStatsDetail();
                    dlg.DateBegin = dateBegin;
                    dlg.DateEnd = dateEnd;
                    dlg.FreightStats = true;
                    // The warehouse id goes back from its stored string form to an int.
                    dlg.WarehouseId =int.Parse( warehouseId);
                    dlg.Master = master;
                    dlg.Source = source;
                    dlg.LogisticsCompany = listview1.SelectedItems[0].SubItems[0].Text;
                    // Reverses the substitution made after parsing, so records with no company are
                    // queried with an empty company.
                    if(dlg.LogisticsCompany.Equals("其他物流"))
                        dlg.LogisticsCompany=string.Empty;
                    dlg.Title = "运费统计-" + listview1.SelectedItems[0].SubItems[0].Text;

                    dlg.ShowDialog(this);
                }
            }
            else
            {
                MessageBox.Show("要查看明细请先选定某一行记录");
            }
        }

        /// <summary>
        /// The detail toolbar button and a double-click on a row share the same path through
        /// ShowDetail.
        /// </summary>
        private void toolStripButton1_Click(object sender, EventArgs e)
        {
            ShowDetail();
        }
        #endregion
    }
}
