#pragma warning disable 1591

namespace Evmenia.DranoNo.Windows.WinForms
{
	partial class FrmImportTaobao
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private global::System.ComponentModel.IContainer components = null;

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
			this.panel1 = new global::System.Windows.Forms.Panel();
			this.groupBox1 = new global::System.Windows.Forms.GroupBox();
			this.ddlStatus = new global::System.Windows.Forms.ComboBox();
			this.cmbShop = new global::System.Windows.Forms.ComboBox();
			this.label26 = new global::System.Windows.Forms.Label();
			this.cmbCatetory = new global::Evmenia.DranoNo.Windows.WinForms.MyControl.ComboBoxTreeView();
			this.btnReCheck = new global::System.Windows.Forms.Button();
			this.txtKeyword = new global::System.Windows.Forms.TextBox();
			this.btnCheckAll = new global::System.Windows.Forms.Button();
			this.label2 = new global::System.Windows.Forms.Label();
			this.chkFilter = new global::System.Windows.Forms.CheckBox();
			this.btnSearch = new global::System.Windows.Forms.Button();
			this.label1 = new global::System.Windows.Forms.Label();
			this.pnlButtonBar = new global::System.Windows.Forms.TableLayoutPanel();
			this.flowLayoutPanel1 = new global::System.Windows.Forms.FlowLayoutPanel();
			this.btnOK = new global::System.Windows.Forms.Button();
			this.btnCancel = new global::System.Windows.Forms.Button();
			this.grdItems = new global::XPTable.Models.Table();
			this.grdItemsCols = new global::XPTable.Models.ColumnModel();
			this.colCheck = new global::XPTable.Models.CheckBoxColumn();
			this.colPic = new global::XPTable.Models.ImageColumn();
			this.colTitle = new global::XPTable.Models.TextColumn();
			this.colOuterId = new global::XPTable.Models.TextColumn();
			this.colCName = new global::XPTable.Models.TextColumn();
			this.colStatus = new global::XPTable.Models.TextColumn();
			this.colPrice = new global::XPTable.Models.TextColumn();
			this.colNum = new global::XPTable.Models.TextColumn();
			this.grdItemsRows = new global::XPTable.Models.TableModel();
			this.panel1.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.pnlButtonBar.SuspendLayout();
			this.flowLayoutPanel1.SuspendLayout();
			((global::System.ComponentModel.ISupportInitialize)(this.grdItems)).BeginInit();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.groupBox1);
			this.panel1.Dock = global::System.Windows.Forms.DockStyle.Top;
			this.panel1.Location = new global::System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Padding = new global::System.Windows.Forms.Padding(8, 0, 8, 8);
			this.panel1.Size = new global::System.Drawing.Size(923, 50);
			this.panel1.TabIndex = 1;
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.ddlStatus);
			this.groupBox1.Controls.Add(this.cmbShop);
			this.groupBox1.Controls.Add(this.label26);
			this.groupBox1.Controls.Add(this.cmbCatetory);
			this.groupBox1.Controls.Add(this.btnReCheck);
			this.groupBox1.Controls.Add(this.txtKeyword);
			this.groupBox1.Controls.Add(this.btnCheckAll);
			this.groupBox1.Controls.Add(this.label2);
			this.groupBox1.Controls.Add(this.chkFilter);
			this.groupBox1.Controls.Add(this.btnSearch);
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Dock = global::System.Windows.Forms.DockStyle.Fill;
			this.groupBox1.Location = new global::System.Drawing.Point(8, 0);
			this.groupBox1.Margin = new global::System.Windows.Forms.Padding(0);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new global::System.Drawing.Size(907, 42);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			// 
			// ddlStatus
			// 
			this.ddlStatus.DropDownStyle = global::System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.ddlStatus.FormattingEnabled = true;
			this.ddlStatus.Items.AddRange(new object[] {
            "所有宝贝",
            "在售的宝贝",
            "仓库里的宝贝"});
			this.ddlStatus.Location = new global::System.Drawing.Point(456, 15);
			this.ddlStatus.Name = "ddlStatus";
			this.ddlStatus.Size = new global::System.Drawing.Size(101, 20);
			this.ddlStatus.TabIndex = 14;
			// 
			// cmbShop
			// 
			this.cmbShop.DropDownStyle = global::System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbShop.FormattingEnabled = true;
			this.cmbShop.Location = new global::System.Drawing.Point(38, 15);
			this.cmbShop.Name = "cmbShop";
			this.cmbShop.Size = new global::System.Drawing.Size(90, 20);
			this.cmbShop.TabIndex = 13;
			// 
			// label26
			// 
			this.label26.AutoSize = true;
			this.label26.Location = new global::System.Drawing.Point(6, 19);
			this.label26.Name = "label26";
			this.label26.Size = new global::System.Drawing.Size(29, 12);
			this.label26.TabIndex = 12;
			this.label26.Text = "店铺";
			// 
			// cmbCatetory
			// 
			this.cmbCatetory.DropDownHeight = 150;
			this.cmbCatetory.FormattingEnabled = true;
			this.cmbCatetory.IntegralHeight = false;
			this.cmbCatetory.Location = new global::System.Drawing.Point(173, 15);
			this.cmbCatetory.Name = "cmbCatetory";
			this.cmbCatetory.Size = new global::System.Drawing.Size(124, 20);
			this.cmbCatetory.TabIndex = 11;
			// 
			// btnReCheck
			// 
			this.btnReCheck.Location = new global::System.Drawing.Point(834, 14);
			this.btnReCheck.Name = "btnReCheck";
			this.btnReCheck.Size = new global::System.Drawing.Size(65, 23);
			this.btnReCheck.TabIndex = 4;
			this.btnReCheck.Text = "反选(&R)";
			this.btnReCheck.UseVisualStyleBackColor = true;
			this.btnReCheck.Click += new global::System.EventHandler(this.btnReCheck_Click);
			// 
			// txtKeyword
			// 
			this.txtKeyword.Location = new global::System.Drawing.Point(348, 15);
			this.txtKeyword.Name = "txtKeyword";
			this.txtKeyword.Size = new global::System.Drawing.Size(99, 21);
			this.txtKeyword.TabIndex = 10;
			// 
			// btnCheckAll
			// 
			this.btnCheckAll.Location = new global::System.Drawing.Point(766, 14);
			this.btnCheckAll.Name = "btnCheckAll";
			this.btnCheckAll.Size = new global::System.Drawing.Size(65, 23);
			this.btnCheckAll.TabIndex = 3;
			this.btnCheckAll.Text = "全选(&A)";
			this.btnCheckAll.UseVisualStyleBackColor = true;
			this.btnCheckAll.Click += new global::System.EventHandler(this.btnCheckAll_Click);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new global::System.Drawing.Point(304, 19);
			this.label2.Name = "label2";
			this.label2.Size = new global::System.Drawing.Size(41, 12);
			this.label2.TabIndex = 9;
			this.label2.Text = "关键字";
			// 
			// chkFilter
			// 
			this.chkFilter.AutoSize = true;
			this.chkFilter.Checked = true;
			this.chkFilter.CheckState = global::System.Windows.Forms.CheckState.Checked;
			this.chkFilter.Location = new global::System.Drawing.Point(566, 19);
			this.chkFilter.Name = "chkFilter";
			this.chkFilter.Size = new global::System.Drawing.Size(108, 16);
			this.chkFilter.TabIndex = 5;
			this.chkFilter.Text = "过滤已存在产品";
			this.chkFilter.UseVisualStyleBackColor = true;
			this.chkFilter.CheckedChanged += new global::System.EventHandler(this.chkFilter_CheckedChanged);
			// 
			// btnSearch
			// 
			this.btnSearch.Location = new global::System.Drawing.Point(685, 14);
			this.btnSearch.Name = "btnSearch";
			this.btnSearch.Size = new global::System.Drawing.Size(75, 23);
			this.btnSearch.TabIndex = 2;
			this.btnSearch.Text = "查询(&F)";
			this.btnSearch.UseVisualStyleBackColor = true;
			this.btnSearch.Click += new global::System.EventHandler(this.btnSearch_Click);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new global::System.Drawing.Point(140, 19);
			this.label1.Name = "label1";
			this.label1.Size = new global::System.Drawing.Size(29, 12);
			this.label1.TabIndex = 0;
			this.label1.Text = "类别";
			// 
			// pnlButtonBar
			// 
			this.pnlButtonBar.ColumnCount = 1;
			this.pnlButtonBar.ColumnStyles.Add(new global::System.Windows.Forms.ColumnStyle(global::System.Windows.Forms.SizeType.Percent, 50F));
			this.pnlButtonBar.Controls.Add(this.flowLayoutPanel1, 0, 0);
			this.pnlButtonBar.Dock = global::System.Windows.Forms.DockStyle.Bottom;
			this.pnlButtonBar.Location = new global::System.Drawing.Point(0, 403);
			this.pnlButtonBar.Name = "pnlButtonBar";
			this.pnlButtonBar.RightToLeft = global::System.Windows.Forms.RightToLeft.No;
			this.pnlButtonBar.RowCount = 1;
			this.pnlButtonBar.RowStyles.Add(new global::System.Windows.Forms.RowStyle(global::System.Windows.Forms.SizeType.Percent, 50F));
			this.pnlButtonBar.RowStyles.Add(new global::System.Windows.Forms.RowStyle(global::System.Windows.Forms.SizeType.Absolute, 70F));
			this.pnlButtonBar.RowStyles.Add(new global::System.Windows.Forms.RowStyle(global::System.Windows.Forms.SizeType.Absolute, 70F));
			this.pnlButtonBar.RowStyles.Add(new global::System.Windows.Forms.RowStyle(global::System.Windows.Forms.SizeType.Absolute, 70F));
			this.pnlButtonBar.RowStyles.Add(new global::System.Windows.Forms.RowStyle(global::System.Windows.Forms.SizeType.Absolute, 70F));
			this.pnlButtonBar.Size = new global::System.Drawing.Size(923, 70);
			this.pnlButtonBar.TabIndex = 11;
			// 
			// flowLayoutPanel1
			// 
			this.flowLayoutPanel1.Anchor = global::System.Windows.Forms.AnchorStyles.None;
			this.flowLayoutPanel1.AutoSize = true;
			this.flowLayoutPanel1.Controls.Add(this.btnOK);
			this.flowLayoutPanel1.Controls.Add(this.btnCancel);
			this.flowLayoutPanel1.Location = new global::System.Drawing.Point(340, 6);
			this.flowLayoutPanel1.Name = "flowLayoutPanel1";
			this.flowLayoutPanel1.Size = new global::System.Drawing.Size(242, 58);
			this.flowLayoutPanel1.TabIndex = 0;
			// 
			// btnOK
			// 
			this.btnOK.Anchor = global::System.Windows.Forms.AnchorStyles.None;
			this.btnOK.AutoSize = true;
			this.btnOK.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_Check;
			this.btnOK.ImageAlign = global::System.Drawing.ContentAlignment.MiddleLeft;
			this.btnOK.Location = new global::System.Drawing.Point(10, 10);
			this.btnOK.Margin = new global::System.Windows.Forms.Padding(10);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new global::System.Drawing.Size(113, 38);
			this.btnOK.TabIndex = 11;
			this.btnOK.Text = "开始导入(&A)";
			this.btnOK.TextImageRelation = global::System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new global::System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = global::System.Windows.Forms.AnchorStyles.None;
			this.btnCancel.AutoSize = true;
			this.btnCancel.DialogResult = global::System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_undo;
			this.btnCancel.ImageAlign = global::System.Drawing.ContentAlignment.MiddleLeft;
			this.btnCancel.Location = new global::System.Drawing.Point(143, 10);
			this.btnCancel.Margin = new global::System.Windows.Forms.Padding(10);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new global::System.Drawing.Size(89, 38);
			this.btnCancel.TabIndex = 12;
			this.btnCancel.TabStop = false;
			this.btnCancel.Text = "取消(&C)";
			this.btnCancel.TextImageRelation = global::System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new global::System.EventHandler(this.btnCancel_Click);
			// 
			// grdItems
			// 
			this.grdItems.ColumnModel = this.grdItemsCols;
			this.grdItems.Dock = global::System.Windows.Forms.DockStyle.Fill;
			this.grdItems.EditStartAction = global::XPTable.Editors.EditStartAction.CustomKey;
			this.grdItems.GridLines = global::XPTable.Models.GridLines.Both;
			this.grdItems.Location = new global::System.Drawing.Point(0, 50);
			this.grdItems.Name = "grdItems";
			this.grdItems.NoItemsText = "";
			this.grdItems.SelectionBackColor = global::System.Drawing.Color.White;
			this.grdItems.Size = new global::System.Drawing.Size(923, 353);
			this.grdItems.TabIndex = 12;
			this.grdItems.TableModel = this.grdItemsRows;
			this.grdItems.Text = "table1";
			this.grdItems.DoubleClick += new global::System.EventHandler(this.grdItems_DoubleClick);
			// 
			// grdItemsCols
			// 
			this.grdItemsCols.Columns.AddRange(new global::XPTable.Models.Column[] {
            this.colCheck,
            this.colPic,
            this.colTitle,
            this.colOuterId,
            this.colCName,
            this.colStatus,
            this.colPrice,
            this.colNum});
			this.grdItemsCols.HeaderHeight = 22;
			// 
			// colCheck
			// 
			this.colCheck.Alignment = global::XPTable.Models.ColumnAlignment.Center;
			this.colCheck.Text = "√";
			this.colCheck.Width = 22;
			// 
			// colPic
			// 
			this.colPic.Alignment = global::XPTable.Models.ColumnAlignment.Center;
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
			this.colOuterId.Width = 80;
			// 
			// colCName
			// 
            this.colCName.Editable = false;
			this.colCName.Text = "属于类别";
			// 
			// colStatus
			// 
			this.colStatus.Alignment = global::XPTable.Models.ColumnAlignment.Center;
			this.colStatus.Text = "状态";
			this.colStatus.Width = 70;
			// 
			// colPrice
			// 
			this.colPrice.Alignment = global::XPTable.Models.ColumnAlignment.Right;
            this.colPrice.Editable = false;
			this.colPrice.Text = "价格";
			this.colPrice.Width = 60;
			// 
			// colNum
			// 
			this.colNum.Alignment = global::XPTable.Models.ColumnAlignment.Right;
            this.colNum.Editable = false;
			this.colNum.Text = "库存";
			this.colNum.Width = 60;
			// 
			// grdItemsRows
			// 
			this.grdItemsRows.RowHeight = 90;
			// 
			// FrmImportTaobao
			// 
			this.AutoScaleDimensions = new global::System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new global::System.Drawing.Size(923, 473);
			this.Controls.Add(this.grdItems);
			this.Controls.Add(this.pnlButtonBar);
			this.Controls.Add(this.panel1);
			this.Icon = global::Evmenia.DranoNo.Windows.Properties.Resources.app;
			this.Name = "FrmImportTaobao";
			this.ShowInTaskbar = false;
			this.StartPosition = global::System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "从淘宝下载产品资料";
			this.Load += new global::System.EventHandler(this.FrmImportTaobao_Load);
			this.FormClosing += new global::System.Windows.Forms.FormClosingEventHandler(this.FrmImportTaobao_FormClosing);
			this.panel1.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.pnlButtonBar.ResumeLayout(false);
			this.pnlButtonBar.PerformLayout();
			this.flowLayoutPanel1.ResumeLayout(false);
			this.flowLayoutPanel1.PerformLayout();
			((global::System.ComponentModel.ISupportInitialize)(this.grdItems)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion

        public int CategoryId
        {
            get { return categoryId; }
            set { categoryId = value; }
        }

        public string CurrentNick
        {
            get { return currentNick == null ? Utility.TaobaoMainNick : currentNick; }
            set { currentNick = value; }
        }

		private global::System.Windows.Forms.Panel panel1;
		private global::System.Windows.Forms.GroupBox groupBox1;
        private global::System.Windows.Forms.Button btnSearch;
        private global::System.Windows.Forms.Label label1;
        protected global::System.Windows.Forms.TableLayoutPanel pnlButtonBar;
        private global::System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        protected global::System.Windows.Forms.Button btnOK;
        protected global::System.Windows.Forms.Button btnCancel;
        private global::System.Windows.Forms.Button btnCheckAll;
        private global::System.Windows.Forms.Button btnReCheck;
        private global::System.Windows.Forms.CheckBox chkFilter;
        private global::System.Windows.Forms.TextBox txtKeyword;
        private global::System.Windows.Forms.Label label2;
        protected global::Evmenia.DranoNo.Windows.WinForms.MyControl.ComboBoxTreeView cmbCatetory;
        private global::System.Windows.Forms.ComboBox cmbShop;
        private global::System.Windows.Forms.Label label26;
        private global::XPTable.Models.Table grdItems;
        private global::XPTable.Models.ColumnModel grdItemsCols;
        private global::XPTable.Models.ImageColumn colPic;
        private global::XPTable.Models.TextColumn colTitle;
        private global::XPTable.Models.TextColumn colOuterId;
        private global::XPTable.Models.TextColumn colCName;
        private global::XPTable.Models.TextColumn colStatus;
        private global::XPTable.Models.TableModel grdItemsRows;
        private global::XPTable.Models.TextColumn colPrice;
        private global::XPTable.Models.TextColumn colNum;
        private global::XPTable.Models.CheckBoxColumn colCheck;
        private global::System.Windows.Forms.ComboBox ddlStatus;
	}
}

#pragma warning restore 1591
