namespace Evmenia.DranoNo.Windows.WinForms {
	partial class DlgPrintKS {
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.chkHeader1 = new System.Windows.Forms.CheckBox();
			this.grdTrades = new System.Windows.Forms.DataGridView();
			this.colId = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.colResult = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.colMainNo = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.colOrderId = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.colPackageId = new System.Windows.Forms.DataGridViewComboBoxColumn();
			this.colExplain1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.colNum = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.colWeight = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.colName = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.colPhone = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.colMobile = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.colState = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.colCity = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.colDistrict = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.colAddress = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.colZipcode = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.colBuyerMessage = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.colMemo = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.colService = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.colSenderName = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.colSenderMobil = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.menuCheckAll = new System.Windows.Forms.ToolStripMenuItem();
			this.menuInversion = new System.Windows.Forms.ToolStripMenuItem();
			this.menuUnCheck = new System.Windows.Forms.ToolStripMenuItem();
			this.menuDelRow = new System.Windows.Forms.ToolStripMenuItem();
			this.menuCopyCode = new System.Windows.Forms.ToolStripMenuItem();
			this.menuCopyOrderId = new System.Windows.Forms.ToolStripMenuItem();
			this.menuCopyCodeAndName = new System.Windows.Forms.ToolStripMenuItem();
			this.menuCopyCodeNameArea = new System.Windows.Forms.ToolStripMenuItem();
			this.menuCopyCodeNameWare = new System.Windows.Forms.ToolStripMenuItem();
			this.panel2 = new System.Windows.Forms.Panel();
			this.btnCreate = new SplitButtonDemo.SplitButton();
			this.menuCopys = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.menuCopy2 = new System.Windows.Forms.ToolStripMenuItem();
			this.menuCopy3 = new System.Windows.Forms.ToolStripMenuItem();
			this.menuCopy4 = new System.Windows.Forms.ToolStripMenuItem();
			this.menuCopy5 = new System.Windows.Forms.ToolStripMenuItem();
			this.menuCopy6 = new System.Windows.Forms.ToolStripMenuItem();
			this.menuCopy7 = new System.Windows.Forms.ToolStripMenuItem();
			this.menuCopy8 = new System.Windows.Forms.ToolStripMenuItem();
			this.menuCopy9 = new System.Windows.Forms.ToolStripMenuItem();
			this.menuCopy10 = new System.Windows.Forms.ToolStripMenuItem();
			this.menuCopy11 = new System.Windows.Forms.ToolStripMenuItem();
			this.menuCopy12 = new System.Windows.Forms.ToolStripMenuItem();
			this.menuCopy13 = new System.Windows.Forms.ToolStripMenuItem();
			this.menuCopy14 = new System.Windows.Forms.ToolStripMenuItem();
			this.menuCopy15 = new System.Windows.Forms.ToolStripMenuItem();
			this.menuCopy16 = new System.Windows.Forms.ToolStripMenuItem();
			this.menuCopy17 = new System.Windows.Forms.ToolStripMenuItem();
			this.menuCopy18 = new System.Windows.Forms.ToolStripMenuItem();
			this.menuCopy19 = new System.Windows.Forms.ToolStripMenuItem();
			this.menuCopy20 = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.menuCopyMore = new System.Windows.Forms.ToolStripMenuItem();
			this.pnlCainiao = new System.Windows.Forms.Panel();
			this.label3 = new System.Windows.Forms.Label();
			this.cmbTemplate = new System.Windows.Forms.ComboBox();
			this.btnSetting = new System.Windows.Forms.Button();
			this.btnPreview = new System.Windows.Forms.Button();
			this.labRemain = new System.Windows.Forms.Label();
			this.panel3 = new System.Windows.Forms.Panel();
			this.cmbSite = new System.Windows.Forms.ComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.btnCancel = new System.Windows.Forms.Button();
			this.lstPrinter = new System.Windows.Forms.ComboBox();
			this.pnlServiceType = new System.Windows.Forms.Panel();
			this.cmbServiceType = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.btnPrint = new System.Windows.Forms.Button();
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.dataGridViewCheckBoxColumn1 = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.dataGridViewComboBoxColumn1 = new System.Windows.Forms.DataGridViewComboBoxColumn();
			this.dataGridViewTextBoxColumn4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.dataGridViewTextBoxColumn5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.dataGridViewTextBoxColumn6 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.dataGridViewTextBoxColumn7 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.dataGridViewTextBoxColumn8 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.dataGridViewTextBoxColumn9 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.dataGridViewTextBoxColumn10 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.dataGridViewTextBoxColumn11 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.dataGridViewTextBoxColumn12 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.dataGridViewTextBoxColumn13 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.dataGridViewTextBoxColumn14 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.dataGridViewTextBoxColumn15 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.dataGridViewTextBoxColumn16 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.dataGridViewTextBoxColumn17 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.pnlPayMethod = new System.Windows.Forms.Panel();
			this.cmbPayMethod = new System.Windows.Forms.ComboBox();
			this.label23 = new System.Windows.Forms.Label();
			this.tabPage1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.grdTrades)).BeginInit();
			this.contextMenuStrip1.SuspendLayout();
			this.panel2.SuspendLayout();
			this.menuCopys.SuspendLayout();
			this.pnlCainiao.SuspendLayout();
			this.panel3.SuspendLayout();
			this.pnlServiceType.SuspendLayout();
			this.tabControl1.SuspendLayout();
			this.pnlPayMethod.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabPage1
			// 
			this.tabPage1.Controls.Add(this.chkHeader1);
			this.tabPage1.Controls.Add(this.grdTrades);
			this.tabPage1.Controls.Add(this.panel2);
			this.tabPage1.Location = new System.Drawing.Point(8, 39);
			this.tabPage1.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.Padding = new System.Windows.Forms.Padding(6, 6, 6, 6);
			this.tabPage1.Size = new System.Drawing.Size(1962, 949);
			this.tabPage1.TabIndex = 0;
			this.tabPage1.Text = "快手电子面单";
			this.tabPage1.UseVisualStyleBackColor = true;
			// 
			// chkHeader1
			// 
			this.chkHeader1.AutoSize = true;
			this.chkHeader1.Location = new System.Drawing.Point(108, 164);
			this.chkHeader1.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
			this.chkHeader1.Name = "chkHeader1";
			this.chkHeader1.Size = new System.Drawing.Size(28, 27);
			this.chkHeader1.TabIndex = 18;
			this.chkHeader1.UseVisualStyleBackColor = true;
			this.chkHeader1.CheckedChanged += new System.EventHandler(this.chkHeader1_CheckedChanged);
			// 
			// grdTrades
			// 
			this.grdTrades.AllowUserToAddRows = false;
			this.grdTrades.AllowUserToDeleteRows = false;
			this.grdTrades.AllowUserToOrderColumns = true;
			this.grdTrades.BackgroundColor = System.Drawing.Color.White;
			this.grdTrades.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.grdTrades.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colId,
            this.colResult,
            this.colMainNo,
            this.colOrderId,
            this.colPackageId,
            this.colExplain1,
            this.colNum,
            this.colWeight,
            this.colName,
            this.colPhone,
            this.colMobile,
            this.colState,
            this.colCity,
            this.colDistrict,
            this.colAddress,
            this.colZipcode,
            this.colBuyerMessage,
            this.colMemo,
            this.colService,
            this.colSenderName,
            this.colSenderMobil});
			this.grdTrades.ContextMenuStrip = this.contextMenuStrip1;
			this.grdTrades.Dock = System.Windows.Forms.DockStyle.Fill;
			this.grdTrades.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
			this.grdTrades.Location = new System.Drawing.Point(6, 156);
			this.grdTrades.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
			this.grdTrades.Name = "grdTrades";
			this.grdTrades.RowHeadersWidth = 45;
			this.grdTrades.RowTemplate.Height = 23;
			this.grdTrades.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
			this.grdTrades.Size = new System.Drawing.Size(1950, 787);
			this.grdTrades.TabIndex = 15;
			this.grdTrades.RowPostPaint += new System.Windows.Forms.DataGridViewRowPostPaintEventHandler(this.grdTrades_RowPostPaint);
			this.grdTrades.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.grdTrades_CellClick);
			this.grdTrades.CurrentCellDirtyStateChanged += new System.EventHandler(this.grdTrades_CurrentCellDirtyStateChanged);
			this.grdTrades.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.grdTrades_DataError);
			// 
			// colId
			// 
			this.colId.FalseValue = "False";
			this.colId.Frozen = true;
			this.colId.HeaderText = "";
			this.colId.MinimumWidth = 25;
			this.colId.Name = "colId";
			this.colId.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			this.colId.TrueValue = "True";
			this.colId.Width = 25;
			// 
			// colResult
			// 
			this.colResult.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.DisplayedCells;
			dataGridViewCellStyle1.BackColor = System.Drawing.Color.WhiteSmoke;
			this.colResult.DefaultCellStyle = dataGridViewCellStyle1;
			this.colResult.Frozen = true;
			this.colResult.HeaderText = "处理结果";
			this.colResult.Name = "colResult";
			this.colResult.ReadOnly = true;
			this.colResult.Width = 98;
			// 
			// colMainNo
			// 
			this.colMainNo.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.DisplayedCells;
			this.colMainNo.Frozen = true;
			this.colMainNo.HeaderText = "运单号";
			this.colMainNo.Name = "colMainNo";
			this.colMainNo.ReadOnly = true;
			this.colMainNo.Width = 98;
			// 
			// colOrderId
			// 
			this.colOrderId.HeaderText = "订单编号";
			this.colOrderId.Name = "colOrderId";
			this.colOrderId.ReadOnly = true;
			this.colOrderId.ToolTipText = "订单号不允许编辑，如需要打印自由订单，请使用[订单管理]-->[微商打单助手]功能";
			this.colOrderId.Width = 125;
			// 
			// colPackageId
			// 
			this.colPackageId.HeaderText = "包裹号";
			this.colPackageId.Items.AddRange(new object[] {
            "包裹1",
            "包裹2",
            "包裹3",
            "包裹4",
            "包裹5",
            "包裹6",
            "包裹7",
            "包裹8",
            "包裹9",
            "包裹10",
            "换货1",
            "换货2",
            "换货3",
            "补发1",
            "补发2",
            "补发3",
            "其他1",
            "其他2",
            "其他3",
            "其他4",
            "其他5",
            "其他6",
            "其他7",
            "其他8",
            "其他9",
            "其他10",
            "自定义"});
			this.colPackageId.Name = "colPackageId";
			this.colPackageId.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.colPackageId.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			this.colPackageId.ToolTipText = "点击编辑";
			this.colPackageId.Width = 65;
			// 
			// colExplain1
			// 
			this.colExplain1.HeaderText = "商品清单";
			this.colExplain1.Name = "colExplain1";
			this.colExplain1.ReadOnly = true;
			this.colExplain1.ToolTipText = "点击编辑";
			this.colExplain1.Width = 150;
			// 
			// colNum
			// 
			dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
			this.colNum.DefaultCellStyle = dataGridViewCellStyle2;
			this.colNum.HeaderText = "数量";
			this.colNum.Name = "colNum";
			this.colNum.ToolTipText = "点击编辑";
			this.colNum.Width = 55;
			// 
			// colWeight
			// 
			dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
			this.colWeight.DefaultCellStyle = dataGridViewCellStyle3;
			this.colWeight.HeaderText = "重量";
			this.colWeight.Name = "colWeight";
			this.colWeight.ToolTipText = "点击可编辑";
			this.colWeight.Width = 55;
			// 
			// colName
			// 
			this.colName.HeaderText = "收货人";
			this.colName.Name = "colName";
			this.colName.ToolTipText = "点击编辑";
			this.colName.Width = 70;
			// 
			// colPhone
			// 
			this.colPhone.HeaderText = "固定电话";
			this.colPhone.Name = "colPhone";
			this.colPhone.ToolTipText = "点击编辑";
			this.colPhone.Width = 80;
			// 
			// colMobile
			// 
			this.colMobile.HeaderText = "手机号码";
			this.colMobile.Name = "colMobile";
			this.colMobile.ToolTipText = "点击编辑";
			this.colMobile.Width = 80;
			// 
			// colState
			// 
			this.colState.HeaderText = "省份/直辖市";
			this.colState.Name = "colState";
			this.colState.ToolTipText = "点击编辑";
			// 
			// colCity
			// 
			this.colCity.HeaderText = "城市";
			this.colCity.Name = "colCity";
			this.colCity.ToolTipText = "点击编辑";
			this.colCity.Width = 80;
			// 
			// colDistrict
			// 
			this.colDistrict.HeaderText = "城区/县";
			this.colDistrict.Name = "colDistrict";
			this.colDistrict.ToolTipText = "点击编辑";
			this.colDistrict.Width = 80;
			// 
			// colAddress
			// 
			this.colAddress.HeaderText = "街道地址";
			this.colAddress.Name = "colAddress";
			this.colAddress.ToolTipText = "点击编辑";
			this.colAddress.Width = 150;
			// 
			// colZipcode
			// 
			this.colZipcode.HeaderText = "邮编";
			this.colZipcode.Name = "colZipcode";
			this.colZipcode.ToolTipText = "点击编辑";
			this.colZipcode.Width = 60;
			// 
			// colBuyerMessage
			// 
			this.colBuyerMessage.HeaderText = "买家留言";
			this.colBuyerMessage.Name = "colBuyerMessage";
			this.colBuyerMessage.ToolTipText = "点击编辑";
			// 
			// colMemo
			// 
			this.colMemo.HeaderText = "卖家备注";
			this.colMemo.Name = "colMemo";
			this.colMemo.ToolTipText = "点击编辑";
			// 
			// colService
			// 
			this.colService.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.DisplayedCells;
			this.colService.HeaderText = "物流服务";
			this.colService.Name = "colService";
			this.colService.ReadOnly = true;
			this.colService.ToolTipText = "可添加货到付款、保价、次日达等物流服务";
			this.colService.Width = 98;
			// 
			// colSenderName
			// 
			this.colSenderName.HeaderText = "寄件人姓名";
			this.colSenderName.Name = "colSenderName";
			// 
			// colSenderMobil
			// 
			this.colSenderMobil.HeaderText = "寄件人手机号";
			this.colSenderMobil.Name = "colSenderMobil";
			this.colSenderMobil.Width = 120;
			// 
			// contextMenuStrip1
			// 
			this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuCheckAll,
            this.menuInversion,
            this.menuUnCheck,
            this.menuDelRow,
            this.menuCopyCode,
            this.menuCopyOrderId,
            this.menuCopyCodeAndName,
            this.menuCopyCodeNameArea,
            this.menuCopyCodeNameWare});
			this.contextMenuStrip1.Name = "contextMenuStrip1";
			this.contextMenuStrip1.Size = new System.Drawing.Size(381, 328);
			// 
			// menuCheckAll
			// 
			this.menuCheckAll.Name = "menuCheckAll";
			this.menuCheckAll.Size = new System.Drawing.Size(380, 36);
			this.menuCheckAll.Text = "全选(&A)";
			this.menuCheckAll.Click += new System.EventHandler(this.menuCheckAll_Click);
			// 
			// menuInversion
			// 
			this.menuInversion.Name = "menuInversion";
			this.menuInversion.Size = new System.Drawing.Size(380, 36);
			this.menuInversion.Text = "钩选选中行";
			this.menuInversion.Click += new System.EventHandler(this.menuInversion_Click);
			// 
			// menuUnCheck
			// 
			this.menuUnCheck.Name = "menuUnCheck";
			this.menuUnCheck.Size = new System.Drawing.Size(380, 36);
			this.menuUnCheck.Text = "取消钩选";
			this.menuUnCheck.Click += new System.EventHandler(this.menuUnCheck_Click);
			// 
			// menuDelRow
			// 
			this.menuDelRow.Name = "menuDelRow";
			this.menuDelRow.Size = new System.Drawing.Size(380, 36);
			this.menuDelRow.Text = "删除选中行";
			this.menuDelRow.Click += new System.EventHandler(this.menuDelRow_Click);
			// 
			// menuCopyCode
			// 
			this.menuCopyCode.Name = "menuCopyCode";
			this.menuCopyCode.Size = new System.Drawing.Size(380, 36);
			this.menuCopyCode.Text = "复制运单号(&C)";
			this.menuCopyCode.Click += new System.EventHandler(this.menuCopyCode_Click);
			// 
			// menuCopyOrderId
			// 
			this.menuCopyOrderId.Name = "menuCopyOrderId";
			this.menuCopyOrderId.Size = new System.Drawing.Size(380, 36);
			this.menuCopyOrderId.Text = "复制订单编号(&O)";
			this.menuCopyOrderId.Click += new System.EventHandler(this.menuCopyOrderId_Click);
			// 
			// menuCopyCodeAndName
			// 
			this.menuCopyCodeAndName.Name = "menuCopyCodeAndName";
			this.menuCopyCodeAndName.Size = new System.Drawing.Size(380, 36);
			this.menuCopyCodeAndName.Text = "复制运单号+姓名(&N)";
			this.menuCopyCodeAndName.Click += new System.EventHandler(this.menuCopyCodeAndName_Click);
			// 
			// menuCopyCodeNameArea
			// 
			this.menuCopyCodeNameArea.Name = "menuCopyCodeNameArea";
			this.menuCopyCodeNameArea.Size = new System.Drawing.Size(380, 36);
			this.menuCopyCodeNameArea.Text = "复制运单号+姓名+地区(&A)";
			this.menuCopyCodeNameArea.Click += new System.EventHandler(this.menuCopyCodeNameArea_Click);
			// 
			// menuCopyCodeNameWare
			// 
			this.menuCopyCodeNameWare.Name = "menuCopyCodeNameWare";
			this.menuCopyCodeNameWare.Size = new System.Drawing.Size(380, 36);
			this.menuCopyCodeNameWare.Text = "复制运单号+姓名+物品(&W)";
			this.menuCopyCodeNameWare.Click += new System.EventHandler(this.menuCopyCodeNameWare_Click);
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.pnlPayMethod);
			this.panel2.Controls.Add(this.btnCreate);
			this.panel2.Controls.Add(this.pnlCainiao);
			this.panel2.Controls.Add(this.labRemain);
			this.panel2.Controls.Add(this.panel3);
			this.panel2.Controls.Add(this.label5);
			this.panel2.Controls.Add(this.btnCancel);
			this.panel2.Controls.Add(this.lstPrinter);
			this.panel2.Controls.Add(this.pnlServiceType);
			this.panel2.Controls.Add(this.btnPrint);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel2.Location = new System.Drawing.Point(6, 6);
			this.panel2.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(1950, 150);
			this.panel2.TabIndex = 17;
			// 
			// btnCreate
			// 
			this.btnCreate.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.btnCreate.ClickedImage = "SplitButtonClickedImage.gif";
			this.btnCreate.ContextMenuStrip = this.menuCopys;
			this.btnCreate.DisabledImage = "SplitButtonDisabledImage.gif";
			this.btnCreate.FocusedImage = "Focused";
			this.btnCreate.HoverImage = "SplitButtonHoverImage.gif";
			this.btnCreate.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.btnCreate.ImageKey = "SplitButtonImage.gif";
			this.btnCreate.Location = new System.Drawing.Point(4, 8);
			this.btnCreate.Margin = new System.Windows.Forms.Padding(10, 10, 10, 10);
			this.btnCreate.Name = "btnCreate";
			this.btnCreate.NormalImage = "SplitButtonImage.gif";
			this.btnCreate.Size = new System.Drawing.Size(226, 68);
			this.btnCreate.TabIndex = 25;
			this.btnCreate.Text = "生成面单(&E)";
			this.btnCreate.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
			this.btnCreate.UseVisualStyleBackColor = true;
			this.btnCreate.ButtonClick += new System.EventHandler(this.btnCreate_Click);
			// 
			// menuCopys
			// 
			this.menuCopys.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuCopy2,
            this.menuCopy3,
            this.menuCopy4,
            this.menuCopy5,
            this.menuCopy6,
            this.menuCopy7,
            this.menuCopy8,
            this.menuCopy9,
            this.menuCopy10,
            this.menuCopy11,
            this.menuCopy12,
            this.menuCopy13,
            this.menuCopy14,
            this.menuCopy15,
            this.menuCopy16,
            this.menuCopy17,
            this.menuCopy18,
            this.menuCopy19,
            this.menuCopy20,
            this.toolStripSeparator1,
            this.menuCopyMore});
			this.menuCopys.Name = "menuImport";
			this.menuCopys.Size = new System.Drawing.Size(203, 730);
			// 
			// menuCopy2
			// 
			this.menuCopy2.Name = "menuCopy2";
			this.menuCopy2.Size = new System.Drawing.Size(202, 36);
			this.menuCopy2.Text = "生成 2 份";
			this.menuCopy2.Click += new System.EventHandler(this.menuCopy2_Click);
			// 
			// menuCopy3
			// 
			this.menuCopy3.Name = "menuCopy3";
			this.menuCopy3.Size = new System.Drawing.Size(202, 36);
			this.menuCopy3.Text = "生成 3 份";
			this.menuCopy3.Click += new System.EventHandler(this.menuCopy2_Click);
			// 
			// menuCopy4
			// 
			this.menuCopy4.Name = "menuCopy4";
			this.menuCopy4.Size = new System.Drawing.Size(202, 36);
			this.menuCopy4.Text = "生成 4 份";
			this.menuCopy4.Click += new System.EventHandler(this.menuCopy2_Click);
			// 
			// menuCopy5
			// 
			this.menuCopy5.Name = "menuCopy5";
			this.menuCopy5.Size = new System.Drawing.Size(202, 36);
			this.menuCopy5.Text = "生成 5 份";
			this.menuCopy5.Click += new System.EventHandler(this.menuCopy2_Click);
			// 
			// menuCopy6
			// 
			this.menuCopy6.Name = "menuCopy6";
			this.menuCopy6.Size = new System.Drawing.Size(202, 36);
			this.menuCopy6.Text = "生成 6 份";
			this.menuCopy6.Click += new System.EventHandler(this.menuCopy2_Click);
			// 
			// menuCopy7
			// 
			this.menuCopy7.Name = "menuCopy7";
			this.menuCopy7.Size = new System.Drawing.Size(202, 36);
			this.menuCopy7.Text = "生成 7 份";
			this.menuCopy7.Click += new System.EventHandler(this.menuCopy2_Click);
			// 
			// menuCopy8
			// 
			this.menuCopy8.Name = "menuCopy8";
			this.menuCopy8.Size = new System.Drawing.Size(202, 36);
			this.menuCopy8.Text = "生成 8 份";
			this.menuCopy8.Click += new System.EventHandler(this.menuCopy2_Click);
			// 
			// menuCopy9
			// 
			this.menuCopy9.Name = "menuCopy9";
			this.menuCopy9.Size = new System.Drawing.Size(202, 36);
			this.menuCopy9.Text = "生成 9 份";
			this.menuCopy9.Click += new System.EventHandler(this.menuCopy2_Click);
			// 
			// menuCopy10
			// 
			this.menuCopy10.Name = "menuCopy10";
			this.menuCopy10.Size = new System.Drawing.Size(202, 36);
			this.menuCopy10.Text = "生成 10 份";
			this.menuCopy10.Click += new System.EventHandler(this.menuCopy2_Click);
			// 
			// menuCopy11
			// 
			this.menuCopy11.Name = "menuCopy11";
			this.menuCopy11.Size = new System.Drawing.Size(202, 36);
			this.menuCopy11.Text = "生成 11 份";
			this.menuCopy11.Click += new System.EventHandler(this.menuCopy2_Click);
			// 
			// menuCopy12
			// 
			this.menuCopy12.Name = "menuCopy12";
			this.menuCopy12.Size = new System.Drawing.Size(202, 36);
			this.menuCopy12.Text = "生成 12 份";
			this.menuCopy12.Click += new System.EventHandler(this.menuCopy2_Click);
			// 
			// menuCopy13
			// 
			this.menuCopy13.Name = "menuCopy13";
			this.menuCopy13.Size = new System.Drawing.Size(202, 36);
			this.menuCopy13.Text = "生成 13 份";
			this.menuCopy13.Click += new System.EventHandler(this.menuCopy2_Click);
			// 
			// menuCopy14
			// 
			this.menuCopy14.Name = "menuCopy14";
			this.menuCopy14.Size = new System.Drawing.Size(202, 36);
			this.menuCopy14.Text = "生成 14 份";
			this.menuCopy14.Click += new System.EventHandler(this.menuCopy2_Click);
			// 
			// menuCopy15
			// 
			this.menuCopy15.Name = "menuCopy15";
			this.menuCopy15.Size = new System.Drawing.Size(202, 36);
			this.menuCopy15.Text = "生成 15 份";
			this.menuCopy15.Click += new System.EventHandler(this.menuCopy2_Click);
			// 
			// menuCopy16
			// 
			this.menuCopy16.Name = "menuCopy16";
			this.menuCopy16.Size = new System.Drawing.Size(202, 36);
			this.menuCopy16.Text = "生成 16 份";
			this.menuCopy16.Click += new System.EventHandler(this.menuCopy2_Click);
			// 
			// menuCopy17
			// 
			this.menuCopy17.Name = "menuCopy17";
			this.menuCopy17.Size = new System.Drawing.Size(202, 36);
			this.menuCopy17.Text = "生成 17 份";
			this.menuCopy17.Click += new System.EventHandler(this.menuCopy2_Click);
			// 
			// menuCopy18
			// 
			this.menuCopy18.Name = "menuCopy18";
			this.menuCopy18.Size = new System.Drawing.Size(202, 36);
			this.menuCopy18.Text = "生成 18 份";
			this.menuCopy18.Click += new System.EventHandler(this.menuCopy2_Click);
			// 
			// menuCopy19
			// 
			this.menuCopy19.Name = "menuCopy19";
			this.menuCopy19.Size = new System.Drawing.Size(202, 36);
			this.menuCopy19.Text = "生成 19 份";
			this.menuCopy19.Click += new System.EventHandler(this.menuCopy2_Click);
			// 
			// menuCopy20
			// 
			this.menuCopy20.Name = "menuCopy20";
			this.menuCopy20.Size = new System.Drawing.Size(202, 36);
			this.menuCopy20.Text = "生成 20 份";
			this.menuCopy20.Click += new System.EventHandler(this.menuCopy2_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(199, 6);
			// 
			// menuCopyMore
			// 
			this.menuCopyMore.Name = "menuCopyMore";
			this.menuCopyMore.Size = new System.Drawing.Size(202, 36);
			this.menuCopyMore.Text = "生成更多...";
			this.menuCopyMore.Click += new System.EventHandler(this.menuCopyMore_Click);
			// 
			// pnlCainiao
			// 
			this.pnlCainiao.Controls.Add(this.label3);
			this.pnlCainiao.Controls.Add(this.cmbTemplate);
			this.pnlCainiao.Controls.Add(this.btnSetting);
			this.pnlCainiao.Controls.Add(this.btnPreview);
			this.pnlCainiao.Location = new System.Drawing.Point(1104, 0);
			this.pnlCainiao.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
			this.pnlCainiao.Name = "pnlCainiao";
			this.pnlCainiao.Size = new System.Drawing.Size(840, 84);
			this.pnlCainiao.TabIndex = 24;
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.label3.Location = new System.Drawing.Point(6, 30);
			this.label3.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(58, 24);
			this.label3.TabIndex = 13;
			this.label3.Text = "模板";
			// 
			// cmbTemplate
			// 
			this.cmbTemplate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbTemplate.FormattingEnabled = true;
			this.cmbTemplate.Location = new System.Drawing.Point(68, 22);
			this.cmbTemplate.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
			this.cmbTemplate.Name = "cmbTemplate";
			this.cmbTemplate.Size = new System.Drawing.Size(300, 32);
			this.cmbTemplate.TabIndex = 12;
			this.cmbTemplate.SelectedIndexChanged += new System.EventHandler(this.cmbTemplate_SelectedIndexChanged);
			// 
			// btnSetting
			// 
			this.btnSetting.Location = new System.Drawing.Point(402, 8);
			this.btnSetting.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
			this.btnSetting.Name = "btnSetting";
			this.btnSetting.Size = new System.Drawing.Size(180, 68);
			this.btnSetting.TabIndex = 5;
			this.btnSetting.Text = "高级设置(&D)";
			this.btnSetting.UseVisualStyleBackColor = true;
			this.btnSetting.Click += new System.EventHandler(this.btnSetting_Click);
			// 
			// btnPreview
			// 
			this.btnPreview.Location = new System.Drawing.Point(596, 10);
			this.btnPreview.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
			this.btnPreview.Name = "btnPreview";
			this.btnPreview.Size = new System.Drawing.Size(180, 68);
			this.btnPreview.TabIndex = 4;
			this.btnPreview.Text = "打印预览(&V)";
			this.btnPreview.UseVisualStyleBackColor = true;
			this.btnPreview.Click += new System.EventHandler(this.btnPreview_Click);
			// 
			// labRemain
			// 
			this.labRemain.AutoSize = true;
			this.labRemain.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.labRemain.ForeColor = System.Drawing.SystemColors.WindowText;
			this.labRemain.Location = new System.Drawing.Point(1556, 98);
			this.labRemain.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
			this.labRemain.Name = "labRemain";
			this.labRemain.Size = new System.Drawing.Size(224, 24);
			this.labRemain.TabIndex = 21;
			this.labRemain.Text = "电子面单余额：...";
			// 
			// panel3
			// 
			this.panel3.Controls.Add(this.cmbSite);
			this.panel3.Controls.Add(this.label2);
			this.panel3.Location = new System.Drawing.Point(8, 88);
			this.panel3.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(714, 52);
			this.panel3.TabIndex = 20;
			// 
			// cmbSite
			// 
			this.cmbSite.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbSite.FormattingEnabled = true;
			this.cmbSite.Location = new System.Drawing.Point(114, 4);
			this.cmbSite.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
			this.cmbSite.Name = "cmbSite";
			this.cmbSite.Size = new System.Drawing.Size(578, 32);
			this.cmbSite.TabIndex = 12;
			this.cmbSite.SelectedIndexChanged += new System.EventHandler(this.cmbSite_SelectedIndexChanged);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.label2.Location = new System.Drawing.Point(2, 12);
			this.label2.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(106, 24);
			this.label2.TabIndex = 13;
			this.label2.Text = "物流网点";
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.label5.Location = new System.Drawing.Point(744, 32);
			this.label5.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(82, 24);
			this.label5.TabIndex = 11;
			this.label5.Text = "打印机";
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(244, 8);
			this.btnCancel.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(222, 68);
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "取消电子面单(&C)";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// lstPrinter
			// 
			this.lstPrinter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.lstPrinter.FormattingEnabled = true;
			this.lstPrinter.Location = new System.Drawing.Point(830, 24);
			this.lstPrinter.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
			this.lstPrinter.Name = "lstPrinter";
			this.lstPrinter.Size = new System.Drawing.Size(254, 32);
			this.lstPrinter.TabIndex = 10;
			// 
			// pnlServiceType
			// 
			this.pnlServiceType.Controls.Add(this.cmbServiceType);
			this.pnlServiceType.Controls.Add(this.label1);
			this.pnlServiceType.Location = new System.Drawing.Point(1053, 86);
			this.pnlServiceType.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
			this.pnlServiceType.Name = "pnlServiceType";
			this.pnlServiceType.Size = new System.Drawing.Size(394, 52);
			this.pnlServiceType.TabIndex = 12;
			this.pnlServiceType.Visible = false;
			// 
			// cmbServiceType
			// 
			this.cmbServiceType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbServiceType.FormattingEnabled = true;
			this.cmbServiceType.Location = new System.Drawing.Point(118, 4);
			this.cmbServiceType.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
			this.cmbServiceType.Name = "cmbServiceType";
			this.cmbServiceType.Size = new System.Drawing.Size(250, 32);
			this.cmbServiceType.TabIndex = 12;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.label1.Location = new System.Drawing.Point(6, 12);
			this.label1.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(106, 24);
			this.label1.TabIndex = 13;
			this.label1.Text = "服务类型";
			// 
			// btnPrint
			// 
			this.btnPrint.Image = Evmenia.DranoNo.Windows.Properties.Resources.btn_print;
			this.btnPrint.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnPrint.Location = new System.Drawing.Point(478, 8);
			this.btnPrint.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
			this.btnPrint.Name = "btnPrint";
			this.btnPrint.Size = new System.Drawing.Size(226, 68);
			this.btnPrint.TabIndex = 2;
			this.btnPrint.Text = "打印面单(&P)";
			this.btnPrint.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.btnPrint.UseVisualStyleBackColor = true;
			this.btnPrint.Click += new System.EventHandler(this.btnPrint_Click);
			// 
			// tabControl1
			// 
			this.tabControl1.Controls.Add(this.tabPage1);
			this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControl1.Location = new System.Drawing.Point(20, 20);
			this.tabControl1.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(1978, 996);
			this.tabControl1.TabIndex = 19;
			// 
			// dataGridViewCheckBoxColumn1
			// 
			this.dataGridViewCheckBoxColumn1.FalseValue = "False";
			this.dataGridViewCheckBoxColumn1.Frozen = true;
			this.dataGridViewCheckBoxColumn1.HeaderText = "";
			this.dataGridViewCheckBoxColumn1.MinimumWidth = 25;
			this.dataGridViewCheckBoxColumn1.Name = "dataGridViewCheckBoxColumn1";
			this.dataGridViewCheckBoxColumn1.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			this.dataGridViewCheckBoxColumn1.TrueValue = "True";
			this.dataGridViewCheckBoxColumn1.Width = 25;
			// 
			// dataGridViewTextBoxColumn1
			// 
			this.dataGridViewTextBoxColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.DisplayedCells;
			dataGridViewCellStyle4.BackColor = System.Drawing.Color.WhiteSmoke;
			this.dataGridViewTextBoxColumn1.DefaultCellStyle = dataGridViewCellStyle4;
			this.dataGridViewTextBoxColumn1.Frozen = true;
			this.dataGridViewTextBoxColumn1.HeaderText = "处理结果";
			this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
			this.dataGridViewTextBoxColumn1.ReadOnly = true;
			// 
			// dataGridViewTextBoxColumn2
			// 
			this.dataGridViewTextBoxColumn2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.DisplayedCells;
			this.dataGridViewTextBoxColumn2.Frozen = true;
			this.dataGridViewTextBoxColumn2.HeaderText = "运单号";
			this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
			this.dataGridViewTextBoxColumn2.ReadOnly = true;
			// 
			// dataGridViewTextBoxColumn3
			// 
			this.dataGridViewTextBoxColumn3.HeaderText = "订单编号";
			this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
			this.dataGridViewTextBoxColumn3.ReadOnly = true;
			this.dataGridViewTextBoxColumn3.ToolTipText = "点击编辑";
			this.dataGridViewTextBoxColumn3.Width = 112;
			// 
			// dataGridViewComboBoxColumn1
			// 
			this.dataGridViewComboBoxColumn1.HeaderText = "包裹号";
			this.dataGridViewComboBoxColumn1.Items.AddRange(new object[] {
            "包裹1",
            "包裹2",
            "包裹3",
            "包裹4",
            "包裹5",
            "包裹6",
            "包裹7",
            "包裹8",
            "包裹9",
            "包裹10",
            "换货1",
            "换货2",
            "换货3",
            "补发1",
            "补发2",
            "补发3",
            "其他1",
            "其他2",
            "其他3",
            "其他4",
            "其他5",
            "其他6",
            "其他7",
            "其他8",
            "其他9",
            "其他10",
            "自定义"});
			this.dataGridViewComboBoxColumn1.Name = "dataGridViewComboBoxColumn1";
			this.dataGridViewComboBoxColumn1.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.dataGridViewComboBoxColumn1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			this.dataGridViewComboBoxColumn1.ToolTipText = "点击编辑";
			this.dataGridViewComboBoxColumn1.Width = 65;
			// 
			// dataGridViewTextBoxColumn4
			// 
			this.dataGridViewTextBoxColumn4.HeaderText = "商品清单";
			this.dataGridViewTextBoxColumn4.Name = "dataGridViewTextBoxColumn4";
			this.dataGridViewTextBoxColumn4.ReadOnly = true;
			this.dataGridViewTextBoxColumn4.ToolTipText = "点击编辑";
			this.dataGridViewTextBoxColumn4.Width = 150;
			// 
			// dataGridViewTextBoxColumn5
			// 
			dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
			this.dataGridViewTextBoxColumn5.DefaultCellStyle = dataGridViewCellStyle5;
			this.dataGridViewTextBoxColumn5.HeaderText = "数量";
			this.dataGridViewTextBoxColumn5.Name = "dataGridViewTextBoxColumn5";
			this.dataGridViewTextBoxColumn5.ToolTipText = "点击编辑";
			this.dataGridViewTextBoxColumn5.Width = 55;
			// 
			// dataGridViewTextBoxColumn6
			// 
			dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
			this.dataGridViewTextBoxColumn6.DefaultCellStyle = dataGridViewCellStyle6;
			this.dataGridViewTextBoxColumn6.HeaderText = "重量";
			this.dataGridViewTextBoxColumn6.Name = "dataGridViewTextBoxColumn6";
			this.dataGridViewTextBoxColumn6.ToolTipText = "点击可编辑";
			this.dataGridViewTextBoxColumn6.Width = 55;
			// 
			// dataGridViewTextBoxColumn7
			// 
			this.dataGridViewTextBoxColumn7.HeaderText = "收货人";
			this.dataGridViewTextBoxColumn7.Name = "dataGridViewTextBoxColumn7";
			this.dataGridViewTextBoxColumn7.ToolTipText = "点击编辑";
			this.dataGridViewTextBoxColumn7.Width = 70;
			// 
			// dataGridViewTextBoxColumn8
			// 
			this.dataGridViewTextBoxColumn8.HeaderText = "固定电话";
			this.dataGridViewTextBoxColumn8.Name = "dataGridViewTextBoxColumn8";
			this.dataGridViewTextBoxColumn8.ToolTipText = "点击编辑";
			this.dataGridViewTextBoxColumn8.Width = 80;
			// 
			// dataGridViewTextBoxColumn9
			// 
			this.dataGridViewTextBoxColumn9.HeaderText = "手机号码";
			this.dataGridViewTextBoxColumn9.Name = "dataGridViewTextBoxColumn9";
			this.dataGridViewTextBoxColumn9.ToolTipText = "点击编辑";
			this.dataGridViewTextBoxColumn9.Width = 80;
			// 
			// dataGridViewTextBoxColumn10
			// 
			this.dataGridViewTextBoxColumn10.HeaderText = "省份/直辖市";
			this.dataGridViewTextBoxColumn10.Name = "dataGridViewTextBoxColumn10";
			this.dataGridViewTextBoxColumn10.ToolTipText = "点击编辑";
			// 
			// dataGridViewTextBoxColumn11
			// 
			this.dataGridViewTextBoxColumn11.HeaderText = "城市";
			this.dataGridViewTextBoxColumn11.Name = "dataGridViewTextBoxColumn11";
			this.dataGridViewTextBoxColumn11.ToolTipText = "点击编辑";
			this.dataGridViewTextBoxColumn11.Width = 80;
			// 
			// dataGridViewTextBoxColumn12
			// 
			this.dataGridViewTextBoxColumn12.HeaderText = "城区/县";
			this.dataGridViewTextBoxColumn12.Name = "dataGridViewTextBoxColumn12";
			this.dataGridViewTextBoxColumn12.ToolTipText = "点击编辑";
			this.dataGridViewTextBoxColumn12.Width = 80;
			// 
			// dataGridViewTextBoxColumn13
			// 
			this.dataGridViewTextBoxColumn13.HeaderText = "街道地址";
			this.dataGridViewTextBoxColumn13.Name = "dataGridViewTextBoxColumn13";
			this.dataGridViewTextBoxColumn13.ToolTipText = "点击编辑";
			this.dataGridViewTextBoxColumn13.Width = 150;
			// 
			// dataGridViewTextBoxColumn14
			// 
			this.dataGridViewTextBoxColumn14.HeaderText = "邮编";
			this.dataGridViewTextBoxColumn14.Name = "dataGridViewTextBoxColumn14";
			this.dataGridViewTextBoxColumn14.ToolTipText = "点击编辑";
			this.dataGridViewTextBoxColumn14.Width = 60;
			// 
			// dataGridViewTextBoxColumn15
			// 
			this.dataGridViewTextBoxColumn15.HeaderText = "买家留言";
			this.dataGridViewTextBoxColumn15.Name = "dataGridViewTextBoxColumn15";
			this.dataGridViewTextBoxColumn15.ToolTipText = "点击编辑";
			// 
			// dataGridViewTextBoxColumn16
			// 
			this.dataGridViewTextBoxColumn16.HeaderText = "卖家备注";
			this.dataGridViewTextBoxColumn16.Name = "dataGridViewTextBoxColumn16";
			this.dataGridViewTextBoxColumn16.ToolTipText = "点击编辑";
			// 
			// dataGridViewTextBoxColumn17
			// 
			this.dataGridViewTextBoxColumn17.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.DisplayedCells;
			this.dataGridViewTextBoxColumn17.HeaderText = "物流服务(点击添加)";
			this.dataGridViewTextBoxColumn17.Name = "dataGridViewTextBoxColumn17";
			this.dataGridViewTextBoxColumn17.ReadOnly = true;
			this.dataGridViewTextBoxColumn17.ToolTipText = "可添加货到付款、保价、次日达等物流服务";
			this.dataGridViewTextBoxColumn17.Visible = false;
			// 
			// pnlPayMethod
			// 
			this.pnlPayMethod.Controls.Add(this.cmbPayMethod);
			this.pnlPayMethod.Controls.Add(this.label23);
			this.pnlPayMethod.Location = new System.Drawing.Point(712, 86);
			this.pnlPayMethod.Margin = new System.Windows.Forms.Padding(6);
			this.pnlPayMethod.Name = "pnlPayMethod";
			this.pnlPayMethod.Size = new System.Drawing.Size(304, 52);
			this.pnlPayMethod.TabIndex = 26;
			this.pnlPayMethod.Visible = false;
			// 
			// cmbPayMethod
			// 
			this.cmbPayMethod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbPayMethod.FormattingEnabled = true;
			this.cmbPayMethod.Location = new System.Drawing.Point(118, 4);
			this.cmbPayMethod.Margin = new System.Windows.Forms.Padding(6);
			this.cmbPayMethod.Name = "cmbPayMethod";
			this.cmbPayMethod.Size = new System.Drawing.Size(168, 32);
			this.cmbPayMethod.TabIndex = 12;
			// 
			// label23
			// 
			this.label23.AutoSize = true;
			this.label23.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.label23.Location = new System.Drawing.Point(6, 12);
			this.label23.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
			this.label23.Name = "label23";
			this.label23.Size = new System.Drawing.Size(106, 24);
			this.label23.TabIndex = 13;
			this.label23.Text = "支付方式";
			// 
			// DlgPrintKS
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(12F, 24F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(2018, 1036);
			this.Controls.Add(this.tabControl1);
			this.Icon = Evmenia.DranoNo.Windows.Properties.Resources.app;
			this.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
			this.MinimizeBox = false;
			this.Name = "DlgPrintKS";
			this.Padding = new System.Windows.Forms.Padding(20, 20, 20, 20);
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "打印快手电子面单";
			this.Load += new System.EventHandler(this.DlgPrintKS_Load);
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.DlgPrintKS_FormClosed);
			this.tabPage1.ResumeLayout(false);
			this.tabPage1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.grdTrades)).EndInit();
			this.contextMenuStrip1.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.panel2.PerformLayout();
			this.menuCopys.ResumeLayout(false);
			this.pnlCainiao.ResumeLayout(false);
			this.pnlCainiao.PerformLayout();
			this.panel3.ResumeLayout(false);
			this.panel3.PerformLayout();
			this.pnlServiceType.ResumeLayout(false);
			this.pnlServiceType.PerformLayout();
			this.tabControl1.ResumeLayout(false);
			this.pnlPayMethod.ResumeLayout(false);
			this.pnlPayMethod.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.TabPage tabPage1;
		private System.Windows.Forms.CheckBox chkHeader1;
		private System.Windows.Forms.DataGridView grdTrades;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Label labRemain;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.ComboBox cmbSite;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.ComboBox lstPrinter;
		private System.Windows.Forms.Panel pnlServiceType;
		private System.Windows.Forms.ComboBox cmbServiceType;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button btnPrint;
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.DataGridViewCheckBoxColumn dataGridViewCheckBoxColumn1;
		private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
		private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
		private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
		private System.Windows.Forms.DataGridViewComboBoxColumn dataGridViewComboBoxColumn1;
		private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
		private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn5;
		private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn6;
		private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn7;
		private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn8;
		private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn9;
		private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn10;
		private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn11;
		private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn12;
		private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn13;
		private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn14;
		private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn15;
		private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn16;
		private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn17;
		private System.Windows.Forms.Panel pnlCainiao;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.ComboBox cmbTemplate;
		private System.Windows.Forms.Button btnSetting;
		private System.Windows.Forms.Button btnPreview;
		private SplitButtonDemo.SplitButton btnCreate;
		private System.Windows.Forms.ContextMenuStrip menuCopys;
		private System.Windows.Forms.ToolStripMenuItem menuCopy2;
		private System.Windows.Forms.ToolStripMenuItem menuCopy3;
		private System.Windows.Forms.ToolStripMenuItem menuCopy4;
		private System.Windows.Forms.ToolStripMenuItem menuCopy5;
		private System.Windows.Forms.ToolStripMenuItem menuCopy6;
		private System.Windows.Forms.ToolStripMenuItem menuCopy7;
		private System.Windows.Forms.ToolStripMenuItem menuCopy8;
		private System.Windows.Forms.ToolStripMenuItem menuCopy9;
		private System.Windows.Forms.ToolStripMenuItem menuCopy10;
		private System.Windows.Forms.ToolStripMenuItem menuCopy11;
		private System.Windows.Forms.ToolStripMenuItem menuCopy12;
		private System.Windows.Forms.ToolStripMenuItem menuCopy13;
		private System.Windows.Forms.ToolStripMenuItem menuCopy14;
		private System.Windows.Forms.ToolStripMenuItem menuCopy15;
		private System.Windows.Forms.ToolStripMenuItem menuCopy16;
		private System.Windows.Forms.ToolStripMenuItem menuCopy17;
		private System.Windows.Forms.ToolStripMenuItem menuCopy18;
		private System.Windows.Forms.ToolStripMenuItem menuCopy19;
		private System.Windows.Forms.ToolStripMenuItem menuCopy20;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripMenuItem menuCopyMore;
		private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
		private System.Windows.Forms.ToolStripMenuItem menuDelRow;
		private System.Windows.Forms.ToolStripMenuItem menuInversion;
		private System.Windows.Forms.ToolStripMenuItem menuCheckAll;
		private System.Windows.Forms.ToolStripMenuItem menuUnCheck;
		private System.Windows.Forms.DataGridViewCheckBoxColumn colId;
		private System.Windows.Forms.DataGridViewTextBoxColumn colResult;
		private System.Windows.Forms.DataGridViewTextBoxColumn colMainNo;
		private System.Windows.Forms.DataGridViewTextBoxColumn colOrderId;
		private System.Windows.Forms.DataGridViewComboBoxColumn colPackageId;
		private System.Windows.Forms.DataGridViewTextBoxColumn colExplain1;
		private System.Windows.Forms.DataGridViewTextBoxColumn colNum;
		private System.Windows.Forms.DataGridViewTextBoxColumn colWeight;
		private System.Windows.Forms.DataGridViewTextBoxColumn colName;
		private System.Windows.Forms.DataGridViewTextBoxColumn colPhone;
		private System.Windows.Forms.DataGridViewTextBoxColumn colMobile;
		private System.Windows.Forms.DataGridViewTextBoxColumn colState;
		private System.Windows.Forms.DataGridViewTextBoxColumn colCity;
		private System.Windows.Forms.DataGridViewTextBoxColumn colDistrict;
		private System.Windows.Forms.DataGridViewTextBoxColumn colAddress;
		private System.Windows.Forms.DataGridViewTextBoxColumn colZipcode;
		private System.Windows.Forms.DataGridViewTextBoxColumn colBuyerMessage;
		private System.Windows.Forms.DataGridViewTextBoxColumn colMemo;
		private System.Windows.Forms.DataGridViewTextBoxColumn colService;
		private System.Windows.Forms.DataGridViewTextBoxColumn colSenderName;
		private System.Windows.Forms.DataGridViewTextBoxColumn colSenderMobil;
		private System.Windows.Forms.ToolStripMenuItem menuCopyCode;
		private System.Windows.Forms.ToolStripMenuItem menuCopyOrderId;
		private System.Windows.Forms.ToolStripMenuItem menuCopyCodeAndName;
		private System.Windows.Forms.ToolStripMenuItem menuCopyCodeNameArea;
		private System.Windows.Forms.ToolStripMenuItem menuCopyCodeNameWare;
		private System.Windows.Forms.Panel pnlPayMethod;
		private System.Windows.Forms.ComboBox cmbPayMethod;
		private System.Windows.Forms.Label label23;
	}
}
