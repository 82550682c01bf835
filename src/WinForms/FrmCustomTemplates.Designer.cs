namespace Evmenia.DranoNo.Windows.WinForms
{
	partial class FrmCustomTemplates
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows 窗体设计器生成的代码

		private void InitializeComponent()
		{
			this.toolStrip1 = new System.Windows.Forms.ToolStrip();
			this.btnAdd = new System.Windows.Forms.ToolStripButton();
			this.btnEdit = new System.Windows.Forms.ToolStripButton();
			this.btnCopy = new System.Windows.Forms.ToolStripButton();
			this.btnSetDef = new System.Windows.Forms.ToolStripButton();
			this.btnHide = new System.Windows.Forms.ToolStripButton();
			this.btnDelete = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.btnBack = new System.Windows.Forms.ToolStripButton();
			this.btnRefresh = new System.Windows.Forms.ToolStripButton();
			this.btnHelp = new System.Windows.Forms.ToolStripButton();
			this.colName = new System.Windows.Forms.ColumnHeader();
			this.colDate = new System.Windows.Forms.ColumnHeader();
			this.colType = new System.Windows.Forms.ColumnHeader();
			this.listview1 = new System.Windows.Forms.ListView();
			this.colCp = new System.Windows.Forms.ColumnHeader();
			this.colStatus = new System.Windows.Forms.ColumnHeader();
			this.colOperator = new System.Windows.Forms.ColumnHeader();
			this.toolStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// toolStrip1
			// 
			this.toolStrip1.ImageScalingSize = new System.Drawing.Size(32, 32);
			this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.btnAdd,
			this.btnEdit,
			this.btnCopy,
			this.btnSetDef,
			this.btnHide,
			this.btnDelete,
			this.toolStripSeparator1,
			this.btnBack,
			this.btnRefresh,
			this.btnHelp});
			this.toolStrip1.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
			this.toolStrip1.Location = new System.Drawing.Point(0, 0);
			this.toolStrip1.Name = "toolStrip1";
			this.toolStrip1.Padding = new System.Windows.Forms.Padding(0, 0, 2, 0);
			this.toolStrip1.Size = new System.Drawing.Size(1281, 67);
			this.toolStrip1.TabIndex = 2;
			this.toolStrip1.Text = "工具栏";
			// 
			// btnAdd
			// 
			this.btnAdd.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_Add;
			this.btnAdd.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.btnAdd.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btnAdd.Margin = new System.Windows.Forms.Padding(5, 1, 5, 2);
			this.btnAdd.Name = "btnAdd";
			this.btnAdd.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
			this.btnAdd.Size = new System.Drawing.Size(107, 64);
			this.btnAdd.Text = "新增(&A)";
			this.btnAdd.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			this.btnAdd.ToolTipText = "新增模板";
			this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
			// 
			// btnEdit
			// 
			this.btnEdit.Enabled = false;
			this.btnEdit.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_edit_notes;
			this.btnEdit.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.btnEdit.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btnEdit.Margin = new System.Windows.Forms.Padding(5, 1, 5, 2);
			this.btnEdit.Name = "btnEdit";
			this.btnEdit.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
			this.btnEdit.Size = new System.Drawing.Size(104, 64);
			this.btnEdit.Text = "设计(&E)";
			this.btnEdit.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			this.btnEdit.ToolTipText = "设计快递单模板";
			this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
			// 
			// btnCopy
			// 
			this.btnCopy.Enabled = false;
			this.btnCopy.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.btn_copy;
			this.btnCopy.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.btnCopy.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btnCopy.Margin = new System.Windows.Forms.Padding(5, 1, 5, 2);
			this.btnCopy.Name = "btnCopy";
			this.btnCopy.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
			this.btnCopy.Size = new System.Drawing.Size(106, 64);
			this.btnCopy.Text = "复制(&C)";
			this.btnCopy.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			this.btnCopy.ToolTipText = "复制系统模板";
			this.btnCopy.Visible = false;
			this.btnCopy.Click += new System.EventHandler(this.btnCopy_Click);
			// 
			// btnSetDef
			// 
			this.btnSetDef.Enabled = false;
			this.btnSetDef.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.btn_default;
			this.btnSetDef.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.btnSetDef.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btnSetDef.Margin = new System.Windows.Forms.Padding(5, 1, 5, 2);
			this.btnSetDef.Name = "btnSetDef";
			this.btnSetDef.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
			this.btnSetDef.Size = new System.Drawing.Size(104, 64);
			this.btnSetDef.Text = "默认(&S)";
			this.btnSetDef.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			this.btnSetDef.ToolTipText = "设置为默认模板";
			this.btnSetDef.Visible = false;
			this.btnSetDef.Click += new System.EventHandler(this.btnSetDef_Click);
			// 
			// btnHide
			// 
			this.btnHide.Enabled = false;
			this.btnHide.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_gwenview32;
			this.btnHide.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.btnHide.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btnHide.Margin = new System.Windows.Forms.Padding(5, 1, 5, 2);
			this.btnHide.Name = "btnHide";
			this.btnHide.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
			this.btnHide.Size = new System.Drawing.Size(108, 64);
			this.btnHide.Text = "隐藏(&H)";
			this.btnHide.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			this.btnHide.ToolTipText = "隐藏后打印时不再出现";
			this.btnHide.Visible = false;
			this.btnHide.Click += new System.EventHandler(this.btnHide_Click);
			// 
			// btnDelete
			// 
			this.btnDelete.Enabled = false;
			this.btnDelete.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_DeleteRed;
			this.btnDelete.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.btnDelete.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btnDelete.Margin = new System.Windows.Forms.Padding(5, 1, 5, 2);
			this.btnDelete.Name = "btnDelete";
			this.btnDelete.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
			this.btnDelete.Size = new System.Drawing.Size(108, 64);
			this.btnDelete.Text = "删除(&D)";
			this.btnDelete.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			this.btnDelete.ToolTipText = "删除选中仓库";
			this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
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
			// colName
			// 
			this.colName.Text = "模板名称";
			this.colName.Width = 200;
			// 
			// colDate
			// 
			this.colDate.Text = "修改时间";
			this.colDate.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.colDate.Width = 90;
			// 
			// colType
			// 
			this.colType.Text = "类型";
			this.colType.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.colType.Width = 100;
			// 
			// listview1
			// 
			this.listview1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			this.colName,
			this.colCp,
			this.colType,
			this.colStatus,
			this.colDate,
			this.colOperator});
			this.listview1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listview1.FullRowSelect = true;
			this.listview1.GridLines = true;
			this.listview1.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.listview1.Location = new System.Drawing.Point(0, 67);
			this.listview1.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
			this.listview1.MultiSelect = false;
			this.listview1.Name = "listview1";
			this.listview1.ShowGroups = false;
			this.listview1.Size = new System.Drawing.Size(1281, 656);
			this.listview1.TabIndex = 3;
			this.listview1.UseCompatibleStateImageBehavior = false;
			this.listview1.View = System.Windows.Forms.View.Details;
			this.listview1.SelectedIndexChanged += new System.EventHandler(this.listview1_SelectedIndexChanged);
			this.listview1.DoubleClick += new System.EventHandler(this.listview1_DoubleClick);
			// 
			// colCp
			// 
			this.colCp.Text = "物流公司";
			this.colCp.Width = 80;
			// 
			// colStatus
			// 
			this.colStatus.Text = "状态";
			this.colStatus.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.colStatus.Width = 80;
			// 
			// colOperator
			// 
			this.colOperator.Text = "操作员";
			this.colOperator.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.colOperator.Width = 120;
			// 
			// FrmCustomTemplates
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(11F, 21F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(1281, 723);
			this.Controls.Add(this.listview1);
			this.Controls.Add(this.toolStrip1);
			this.Icon = global::Evmenia.DranoNo.Windows.Properties.Resources.app;
			this.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
			this.Name = "FrmCustomTemplates";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "电子面单模板管理 - ";
			this.Load += new System.EventHandler(this.FrmCustomTemplates_Load);
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FrmCustomTemplates_FormClosed);
			this.toolStrip1.ResumeLayout(false);
			this.toolStrip1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.ToolStrip toolStrip1;
		private System.Windows.Forms.ToolStripButton btnAdd;
		private System.Windows.Forms.ToolStripButton btnEdit;
		private System.Windows.Forms.ToolStripButton btnSetDef;
		private System.Windows.Forms.ToolStripButton btnDelete;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripButton btnBack;
		private System.Windows.Forms.ToolStripButton btnRefresh;
		private System.Windows.Forms.ToolStripButton btnHelp;
		private System.Windows.Forms.ColumnHeader colName;
		private System.Windows.Forms.ColumnHeader colDate;
		private System.Windows.Forms.ColumnHeader colType;
		private System.Windows.Forms.ListView listview1;
		private System.Windows.Forms.ColumnHeader colCp;
		private System.Windows.Forms.ToolStripButton btnCopy;
		private System.Windows.Forms.ToolStripButton btnHide;
		private System.Windows.Forms.ColumnHeader colStatus;
		private System.Windows.Forms.ColumnHeader colOperator;
	}
}
