namespace Evmenia.DranoNo.Windows.WinForms
{
	partial class DlgTbPostList
	{
		/// <summary>
		/// 设计器变量
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// 释放资源
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Windows.Forms.DataGridViewCellStyle styleCenter1 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle styleCenter2 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle styleRight1 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle styleRight2 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle styleCenter3 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle styleCenter4 = new System.Windows.Forms.DataGridViewCellStyle();
			this.grdItemsCols = new XPTable.Models.ColumnModel();
			this.colImage = new XPTable.Models.ImageColumn();
			this.colName = new XPTable.Models.TextColumn();
			this.colTime = new XPTable.Models.TextColumn();
			this.colValids = new XPTable.Models.TextColumn();
			this.colPrice = new XPTable.Models.TextColumn();
			this.colToDetail = new XPTable.Models.ButtonColumn();
			this.grdItemsRows = new XPTable.Models.TableModel();
			this.toolStrip1 = new System.Windows.Forms.ToolStrip();
			this.btnCancel = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.btnRefresh = new System.Windows.Forms.ToolStripButton();
			this.btnBack = new System.Windows.Forms.ToolStripButton();
			this.btnHelp = new System.Windows.Forms.ToolStripButton();
			this.pnlSearchBar = new System.Windows.Forms.Panel();
			this.rdoStatus7 = new System.Windows.Forms.RadioButton();
			this.rdoStatus6 = new System.Windows.Forms.RadioButton();
			this.rdoStatus4 = new System.Windows.Forms.RadioButton();
			this.rdoStatus3 = new System.Windows.Forms.RadioButton();
			this.rdoStatus2 = new System.Windows.Forms.RadioButton();
			this.rdoStatus1 = new System.Windows.Forms.RadioButton();
			this.rdoStatus0 = new System.Windows.Forms.RadioButton();
			this.grdRecords = new System.Windows.Forms.DataGridView();
			this.pager1 = new RalvoTia.Controls.Pager();
			this.colCreateDate = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.colPlatform = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.colQuantity = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.colIP = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.colUserName = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.colAddress = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Column4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Column3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Column1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Column5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Column2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.toolStrip1.SuspendLayout();
			this.pnlSearchBar.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.grdRecords)).BeginInit();
			this.SuspendLayout();
			// 
			// grdItemsCols
			// 
			this.grdItemsCols.Columns.AddRange(new XPTable.Models.Column[] {
				this.colImage,
				this.colName,
				this.colTime,
				this.colValids,
				this.colPrice,
				this.colToDetail});
			this.grdItemsCols.HeaderHeight = 22;
			// 
			// colImage
			// 
			this.colImage.Selectable = false;
			this.colImage.Width = 32;
			// 
			// colName
			// 
			this.colName.Editable = false;
			this.colName.Sortable = false;
			this.colName.Text = "物流公司";
			this.colName.Width = 100;
			// 
			// colTime
			// 
			this.colTime.Editable = false;
			this.colTime.Sortable = false;
			this.colTime.Text = "揽收时间";
			this.colTime.Width = 190;
			// 
			// colValids
			// 
			this.colValids.Alignment = XPTable.Models.ColumnAlignment.Right;
			this.colValids.Editable = false;
			this.colValids.Text = "不可达";
			this.colValids.Width = 60;
			// 
			// colPrice
			// 
			this.colPrice.Alignment = XPTable.Models.ColumnAlignment.Right;
			this.colPrice.Editable = false;
			this.colPrice.Text = "预估运费";
			this.colPrice.Width = 70;
			// 
			// colToDetail
			// 
			this.colToDetail.Text = "运费明细";
			this.colToDetail.Width = 70;
			// 
			// grdItemsRows
			// 
			this.grdItemsRows.RowHeight = 32;
			// 
			// toolStrip1
			// 
			this.toolStrip1.ImageScalingSize = new System.Drawing.Size(32, 32);
			this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.btnCancel,
				this.toolStripSeparator1,
				this.btnRefresh,
				this.btnBack,
				this.btnHelp});
			this.toolStrip1.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
			this.toolStrip1.Location = new System.Drawing.Point(15, 15);
			this.toolStrip1.Name = "toolStrip1";
			this.toolStrip1.Padding = new System.Windows.Forms.Padding(0, 0, 2, 0);
			this.toolStrip1.Size = new System.Drawing.Size(1945, 70);
			this.toolStrip1.TabIndex = 7;
			this.toolStrip1.Text = "工具栏";
			// 
			// btnCancel
			// 
			this.btnCancel.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.btn_revert;
			this.btnCancel.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.btnCancel.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btnCancel.Margin = new System.Windows.Forms.Padding(5, 1, 5, 2);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
			this.btnCancel.Size = new System.Drawing.Size(166, 67);
			this.btnCancel.Text = "取消寄件(&C)";
			this.btnCancel.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			this.btnCancel.ToolTipText = "回收面单";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(6, 70);
			// 
			// btnRefresh
			// 
			this.btnRefresh.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_Refresh_32;
			this.btnRefresh.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.btnRefresh.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btnRefresh.Margin = new System.Windows.Forms.Padding(5, 1, 5, 2);
			this.btnRefresh.Name = "btnRefresh";
			this.btnRefresh.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
			this.btnRefresh.Size = new System.Drawing.Size(118, 67);
			this.btnRefresh.Text = "刷新(&R)";
			this.btnRefresh.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			this.btnRefresh.ToolTipText = "刷新数据";
			this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
			// 
			// btnBack
			// 
			this.btnBack.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_Previous;
			this.btnBack.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.btnBack.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btnBack.Margin = new System.Windows.Forms.Padding(5, 1, 5, 2);
			this.btnBack.Name = "btnBack";
			this.btnBack.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
			this.btnBack.Size = new System.Drawing.Size(117, 67);
			this.btnBack.Text = "返回(&B)";
			this.btnBack.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			this.btnBack.ToolTipText = "返回主界面";
			this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
			// 
			// btnHelp
			// 
			this.btnHelp.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_Help;
			this.btnHelp.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.btnHelp.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btnHelp.Margin = new System.Windows.Forms.Padding(5, 1, 5, 2);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
			this.btnHelp.Size = new System.Drawing.Size(121, 67);
			this.btnHelp.Text = "帮助(&H)";
			this.btnHelp.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			this.btnHelp.ToolTipText = "在线帮助";
			this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
			// 
			// pnlSearchBar
			// 
			this.pnlSearchBar.Controls.Add(this.rdoStatus7);
			this.pnlSearchBar.Controls.Add(this.rdoStatus6);
			this.pnlSearchBar.Controls.Add(this.rdoStatus4);
			this.pnlSearchBar.Controls.Add(this.rdoStatus3);
			this.pnlSearchBar.Controls.Add(this.rdoStatus2);
			this.pnlSearchBar.Controls.Add(this.rdoStatus1);
			this.pnlSearchBar.Controls.Add(this.rdoStatus0);
			this.pnlSearchBar.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlSearchBar.Location = new System.Drawing.Point(15, 85);
			this.pnlSearchBar.Name = "pnlSearchBar";
			this.pnlSearchBar.Size = new System.Drawing.Size(1945, 65);
			this.pnlSearchBar.TabIndex = 8;
			// 
			// rdoStatus7
			// 
			this.rdoStatus7.AutoSize = true;
			this.rdoStatus7.Location = new System.Drawing.Point(1107, 14);
			this.rdoStatus7.Name = "rdoStatus7";
			this.rdoStatus7.Size = new System.Drawing.Size(161, 28);
			this.rdoStatus7.TabIndex = 6;
			this.rdoStatus7.Tag = "7";
			this.rdoStatus7.Text = "已完成(..)";
			this.rdoStatus7.UseVisualStyleBackColor = true;
			this.rdoStatus7.CheckedChanged += new System.EventHandler(this.rdoStatus0_CheckedChanged);
			// 
			// rdoStatus6
			// 
			this.rdoStatus6.AutoSize = true;
			this.rdoStatus6.Location = new System.Drawing.Point(926, 14);
			this.rdoStatus6.Name = "rdoStatus6";
			this.rdoStatus6.Size = new System.Drawing.Size(161, 28);
			this.rdoStatus6.TabIndex = 5;
			this.rdoStatus6.Tag = "6";
			this.rdoStatus6.Text = "配送中(..)";
			this.rdoStatus6.UseVisualStyleBackColor = true;
			this.rdoStatus6.CheckedChanged += new System.EventHandler(this.rdoStatus0_CheckedChanged);
			// 
			// rdoStatus4
			// 
			this.rdoStatus4.AutoSize = true;
			this.rdoStatus4.Location = new System.Drawing.Point(745, 14);
			this.rdoStatus4.Name = "rdoStatus4";
			this.rdoStatus4.Size = new System.Drawing.Size(161, 28);
			this.rdoStatus4.TabIndex = 4;
			this.rdoStatus4.Tag = "4";
			this.rdoStatus4.Text = "待支付(..)";
			this.rdoStatus4.UseVisualStyleBackColor = true;
			this.rdoStatus4.CheckedChanged += new System.EventHandler(this.rdoStatus0_CheckedChanged);
			// 
			// rdoStatus3
			// 
			this.rdoStatus3.AutoSize = true;
			this.rdoStatus3.Location = new System.Drawing.Point(564, 14);
			this.rdoStatus3.Name = "rdoStatus3";
			this.rdoStatus3.Size = new System.Drawing.Size(161, 28);
			this.rdoStatus3.TabIndex = 3;
			this.rdoStatus3.Tag = "3";
			this.rdoStatus3.Text = "已取消(..)";
			this.rdoStatus3.UseVisualStyleBackColor = true;
			this.rdoStatus3.CheckedChanged += new System.EventHandler(this.rdoStatus0_CheckedChanged);
			// 
			// rdoStatus2
			// 
			this.rdoStatus2.AutoSize = true;
			this.rdoStatus2.Location = new System.Drawing.Point(383, 14);
			this.rdoStatus2.Name = "rdoStatus2";
			this.rdoStatus2.Size = new System.Drawing.Size(161, 28);
			this.rdoStatus2.TabIndex = 2;
			this.rdoStatus2.Tag = "2";
			this.rdoStatus2.Text = "待揽收(..)";
			this.rdoStatus2.UseVisualStyleBackColor = true;
			this.rdoStatus2.CheckedChanged += new System.EventHandler(this.rdoStatus0_CheckedChanged);
			// 
			// rdoStatus1
			// 
			this.rdoStatus1.AutoSize = true;
			this.rdoStatus1.Location = new System.Drawing.Point(202, 14);
			this.rdoStatus1.Name = "rdoStatus1";
			this.rdoStatus1.Size = new System.Drawing.Size(161, 28);
			this.rdoStatus1.TabIndex = 1;
			this.rdoStatus1.Tag = "1";
			this.rdoStatus1.Text = "待接单(..)";
			this.rdoStatus1.UseVisualStyleBackColor = true;
			this.rdoStatus1.CheckedChanged += new System.EventHandler(this.rdoStatus0_CheckedChanged);
			// 
			// rdoStatus0
			// 
			this.rdoStatus0.AutoSize = true;
			this.rdoStatus0.Checked = true;
			this.rdoStatus0.Location = new System.Drawing.Point(29, 14);
			this.rdoStatus0.Name = "rdoStatus0";
			this.rdoStatus0.Size = new System.Drawing.Size(137, 28);
			this.rdoStatus0.TabIndex = 0;
			this.rdoStatus0.TabStop = true;
			this.rdoStatus0.Tag = "0";
			this.rdoStatus0.Text = "全部(..)";
			this.rdoStatus0.UseVisualStyleBackColor = true;
			this.rdoStatus0.CheckedChanged += new System.EventHandler(this.rdoStatus0_CheckedChanged);
			// 
			// grdRecords
			// 
			this.grdRecords.AllowUserToAddRows = false;
			this.grdRecords.AllowUserToDeleteRows = false;
			this.grdRecords.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.grdRecords.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
				this.colCreateDate,
				this.colPlatform,
				this.colQuantity,
				this.colIP,
				this.colUserName,
				this.colAddress,
				this.Column4,
				this.Column3,
				this.Column1,
				this.Column5,
				this.Column2});
			this.grdRecords.Dock = System.Windows.Forms.DockStyle.Fill;
			this.grdRecords.Location = new System.Drawing.Point(15, 150);
			this.grdRecords.Name = "grdRecords";
			this.grdRecords.ReadOnly = true;
			this.grdRecords.RowHeadersWidth = 25;
			this.grdRecords.RowTemplate.Height = 28;
			this.grdRecords.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.grdRecords.Size = new System.Drawing.Size(1945, 968);
			this.grdRecords.TabIndex = 9;
			// 
			// pager1
			// 
			this.pager1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.pager1.Location = new System.Drawing.Point(15, 1118);
			this.pager1.Margin = new System.Windows.Forms.Padding(6);
			this.pager1.Name = "pager1";
			this.pager1.NMax = 0;
			this.pager1.PageCount = 0;
			this.pager1.PageCurrent = 1;
			this.pager1.PageSize = PAGE_SIZE;
			this.pager1.Size = new System.Drawing.Size(1945, 62);
			this.pager1.TabIndex = 10;
			this.pager1.EventPaging += new RalvoTia.Controls.EventPagingHandler(this.pager1_EventPaging);
			// 
			// colCreateDate
			// 
			this.colCreateDate.HeaderText = "运单号";
			this.colCreateDate.Name = "colCreateDate";
			this.colCreateDate.ReadOnly = true;
			this.colCreateDate.Width = 110;
			// 
			// colPlatform
			// 
			styleCenter1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
			this.colPlatform.DefaultCellStyle = styleCenter1;
			this.colPlatform.HeaderText = "物流公司";
			this.colPlatform.Name = "colPlatform";
			this.colPlatform.ReadOnly = true;
			this.colPlatform.Width = 80;
			// 
			// colQuantity
			// 
			this.colQuantity.HeaderText = "订单编号";
			this.colQuantity.Name = "colQuantity";
			this.colQuantity.ReadOnly = true;
			this.colQuantity.Width = 120;
			// 
			// colIP
			// 
			this.colIP.HeaderText = "收件人";
			this.colIP.Name = "colIP";
			this.colIP.ReadOnly = true;
			this.colIP.Width = 70;
			// 
			// colUserName
			// 
			this.colUserName.HeaderText = "手机号";
			this.colUserName.Name = "colUserName";
			this.colUserName.ReadOnly = true;
			this.colUserName.Width = 90;
			// 
			// colAddress
			// 
			this.colAddress.HeaderText = "收件地址";
			this.colAddress.Name = "colAddress";
			this.colAddress.ReadOnly = true;
			this.colAddress.Width = 200;
			// 
			// Column4
			// 
			styleCenter2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
			this.Column4.DefaultCellStyle = styleCenter2;
			this.Column4.HeaderText = "下单时间";
			this.Column4.Name = "Column4";
			this.Column4.ReadOnly = true;
			this.Column4.Width = 110;
			// 
			// Column3
			// 
			styleRight1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
			this.Column3.DefaultCellStyle = styleRight1;
			this.Column3.HeaderText = "重量";
			this.Column3.Name = "Column3";
			this.Column3.ReadOnly = true;
			this.Column3.Width = 55;
			// 
			// Column1
			// 
			styleRight2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
			this.Column1.DefaultCellStyle = styleRight2;
			this.Column1.HeaderText = "费用";
			this.Column1.Name = "Column1";
			this.Column1.ReadOnly = true;
			this.Column1.Width = 55;
			// 
			// Column5
			// 
			styleCenter3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
			this.Column5.DefaultCellStyle = styleCenter3;
			this.Column5.HeaderText = "寄件状态";
			this.Column5.Name = "Column5";
			this.Column5.ReadOnly = true;
			this.Column5.Width = 76;
			// 
			// Column2
			// 
			styleCenter4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
			this.Column2.DefaultCellStyle = styleCenter4;
			this.Column2.HeaderText = "支付状态";
			this.Column2.Name = "Column2";
			this.Column2.ReadOnly = true;
			this.Column2.Width = 76;
			// 
			// DlgTbPostList
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(12F, 24F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(1975, 1180);
			this.Controls.Add(this.grdRecords);
			this.Controls.Add(this.pager1);
			this.Controls.Add(this.pnlSearchBar);
			this.Controls.Add(this.toolStrip1);
			this.MinimizeBox = false;
			this.Name = "DlgTbPostList";
			this.Padding = new System.Windows.Forms.Padding(15, 15, 15, 0);
			this.Text = "淘宝寄件 - 包裹列表";
			this.Load += new System.EventHandler(this.DlgTbPostList_Load);
			this.toolStrip1.ResumeLayout(false);
			this.toolStrip1.PerformLayout();
			this.pnlSearchBar.ResumeLayout(false);
			this.pnlSearchBar.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.grdRecords)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private XPTable.Models.ColumnModel grdItemsCols;
		private XPTable.Models.TableModel grdItemsRows;
		private XPTable.Models.ImageColumn colImage;
		private XPTable.Models.TextColumn colName;
		private XPTable.Models.TextColumn colTime;
		private XPTable.Models.TextColumn colPrice;
		private XPTable.Models.TextColumn colValids;
		private XPTable.Models.ButtonColumn colToDetail;
		private System.Windows.Forms.ToolStrip toolStrip1;
		private System.Windows.Forms.ToolStripButton btnCancel;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripButton btnRefresh;
		private System.Windows.Forms.ToolStripButton btnBack;
		private System.Windows.Forms.ToolStripButton btnHelp;
		private System.Windows.Forms.Panel pnlSearchBar;
		private System.Windows.Forms.RadioButton rdoStatus2;
		private System.Windows.Forms.RadioButton rdoStatus1;
		private System.Windows.Forms.RadioButton rdoStatus0;
		private System.Windows.Forms.RadioButton rdoStatus7;
		private System.Windows.Forms.RadioButton rdoStatus6;
		private System.Windows.Forms.RadioButton rdoStatus4;
		private System.Windows.Forms.RadioButton rdoStatus3;
		private System.Windows.Forms.DataGridView grdRecords;
		private RalvoTia.Controls.Pager pager1;
		private System.Windows.Forms.DataGridViewTextBoxColumn colCreateDate;
		private System.Windows.Forms.DataGridViewTextBoxColumn colPlatform;
		private System.Windows.Forms.DataGridViewTextBoxColumn colQuantity;
		private System.Windows.Forms.DataGridViewTextBoxColumn colIP;
		private System.Windows.Forms.DataGridViewTextBoxColumn colUserName;
		private System.Windows.Forms.DataGridViewTextBoxColumn colAddress;
		private System.Windows.Forms.DataGridViewTextBoxColumn Column4;
		private System.Windows.Forms.DataGridViewTextBoxColumn Column3;
		private System.Windows.Forms.DataGridViewTextBoxColumn Column1;
		private System.Windows.Forms.DataGridViewTextBoxColumn Column5;
		private System.Windows.Forms.DataGridViewTextBoxColumn Column2;
	}
}
