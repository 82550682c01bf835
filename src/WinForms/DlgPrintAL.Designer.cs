namespace Evmenia.DranoNo.Windows.WinForms
{
    partial class DlgPrintAL
    {
        private System.Windows.Forms.Button btnBack;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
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
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.panel2 = new System.Windows.Forms.Panel();
            this.btnCreate = new SplitButtonDemo.SplitButton();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnPrint = new System.Windows.Forms.Button();
            this.label5 = new System.Windows.Forms.Label();
            this.lstPrinter = new System.Windows.Forms.ComboBox();
            this.pnlCainiao = new System.Windows.Forms.Panel();
            this.label3 = new System.Windows.Forms.Label();
            this.cmbTemplate = new System.Windows.Forms.ComboBox();
            this.btnTemplateCainiao = new System.Windows.Forms.Button();
            this.btnPreviewCainiao = new System.Windows.Forms.Button();
            this.panel3 = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.cmbSite = new System.Windows.Forms.ComboBox();
            this.pnlServiceType = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.cmbServiceType = new System.Windows.Forms.ComboBox();
            this.pnlPayMethod = new System.Windows.Forms.Panel();
            this.label23 = new System.Windows.Forms.Label();
            this.cmbPayMethod = new System.Windows.Forms.ComboBox();
            this.labRemain = new System.Windows.Forms.Label();
            this.labPublishBranchHelp = new System.Windows.Forms.LinkLabel();
            this.btnBack = new System.Windows.Forms.Button();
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
            this.chkHeader1 = new System.Windows.Forms.CheckBox();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label4 = new System.Windows.Forms.Label();
            this.txtContent = new System.Windows.Forms.TextBox();
            this.btnAnalyze = new System.Windows.Forms.Button();
            this.chkAutoFill = new System.Windows.Forms.CheckBox();
            this.btnWSHelperSetting = new System.Windows.Forms.Button();
            this.labResultMsg = new System.Windows.Forms.Label();
            this.pnlForm = new System.Windows.Forms.Panel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label6 = new System.Windows.Forms.Label();
            this.txtReceiverName = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.txtReceiverMobile = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.txtReceiverTel = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.txtReceiverProvince = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.txtReceiverCity = new System.Windows.Forms.TextBox();
            this.label11 = new System.Windows.Forms.Label();
            this.txtReceiverTown = new System.Windows.Forms.TextBox();
            this.label12 = new System.Windows.Forms.Label();
            this.txtReceiverAddress = new System.Windows.Forms.TextBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.label13 = new System.Windows.Forms.Label();
            this.txtSenderName = new System.Windows.Forms.TextBox();
            this.label14 = new System.Windows.Forms.Label();
            this.txtSenderMobile = new System.Windows.Forms.TextBox();
            this.label15 = new System.Windows.Forms.Label();
            this.txtSenderProvince = new System.Windows.Forms.TextBox();
            this.label16 = new System.Windows.Forms.Label();
            this.txtSenderCity = new System.Windows.Forms.TextBox();
            this.label17 = new System.Windows.Forms.Label();
            this.txtSenderTown = new System.Windows.Forms.TextBox();
            this.label18 = new System.Windows.Forms.Label();
            this.txtSenderAddress = new System.Windows.Forms.TextBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.label19 = new System.Windows.Forms.Label();
            this.txtWareExplain = new System.Windows.Forms.TextBox();
            this.label20 = new System.Windows.Forms.Label();
            this.txtOrderNote = new System.Windows.Forms.TextBox();
            this.label21 = new System.Windows.Forms.Label();
            this.txtWaybillCode = new System.Windows.Forms.TextBox();
            this.btnQuickPrint = new System.Windows.Forms.Button();
            this.btnCopyWaybill = new System.Windows.Forms.LinkLabel();
            this.label22 = new System.Windows.Forms.Label();
            this.contextMenuStrip1.SuspendLayout();
            this.menuCopys.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.pnlCainiao.SuspendLayout();
            this.panel3.SuspendLayout();
            this.pnlServiceType.SuspendLayout();
            this.pnlPayMethod.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdTrades)).BeginInit();
            this.tabPage2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.pnlForm.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // toolTip1
            // contextMenuStrip1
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
            // menuCheckAll
            this.menuCheckAll.Text = "全选(&A)";
            this.menuCheckAll.Name = "menuCheckAll";
            this.menuCheckAll.Click += new System.EventHandler(this.menuCheckAll_Click);
            // menuInversion
            this.menuInversion.Text = "钩选选中行";
            this.menuInversion.Name = "menuInversion";
            this.menuInversion.Click += new System.EventHandler(this.menuInversion_Click);
            // menuUnCheck
            this.menuUnCheck.Text = "取消钩选";
            this.menuUnCheck.Name = "menuUnCheck";
            this.menuUnCheck.Click += new System.EventHandler(this.menuUnCheck_Click);
            // menuDelRow
            this.menuDelRow.Text = "删除选中行";
            this.menuDelRow.Name = "menuDelRow";
            this.menuDelRow.Click += new System.EventHandler(this.menuDelRow_Click);
            // menuCopyCode
            this.menuCopyCode.Text = "复制运单号(&C)";
            this.menuCopyCode.Name = "menuCopyCode";
            this.menuCopyCode.Click += new System.EventHandler(this.menuCopyCode_Click);
            // menuCopyOrderId
            this.menuCopyOrderId.Text = "复制订单编号(&O)";
            this.menuCopyOrderId.Name = "menuCopyOrderId";
            this.menuCopyOrderId.Click += new System.EventHandler(this.menuCopyOrderId_Click);
            // menuCopyCodeAndName
            this.menuCopyCodeAndName.Text = "复制运单号+姓名(&N)";
            this.menuCopyCodeAndName.Name = "menuCopyCodeAndName";
            this.menuCopyCodeAndName.Click += new System.EventHandler(this.menuCopyCodeAndName_Click);
            // menuCopyCodeNameArea
            this.menuCopyCodeNameArea.Text = "复制运单号+姓名+地区(&A)";
            this.menuCopyCodeNameArea.Name = "menuCopyCodeNameArea";
            this.menuCopyCodeNameArea.Click += new System.EventHandler(this.menuCopyCodeNameArea_Click);
            // menuCopyCodeNameWare
            this.menuCopyCodeNameWare.Text = "复制运单号+姓名+物品(&W)";
            this.menuCopyCodeNameWare.Name = "menuCopyCodeNameWare";
            this.menuCopyCodeNameWare.Click += new System.EventHandler(this.menuCopyCodeNameWare_Click);
            // menuCopys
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
            this.menuCopys.Name = "menuCopys";
            // menuCopy2
            this.menuCopy2.Text = "生成 2 份";
            this.menuCopy2.Name = "menuCopy2";
            this.menuCopy2.Click += new System.EventHandler(this.menuCopy2_Click);
            // menuCopy3
            this.menuCopy3.Text = "生成 3 份";
            this.menuCopy3.Name = "menuCopy3";
            this.menuCopy3.Click += new System.EventHandler(this.menuCopy2_Click);
            // menuCopy4
            this.menuCopy4.Text = "生成 4 份";
            this.menuCopy4.Name = "menuCopy4";
            this.menuCopy4.Click += new System.EventHandler(this.menuCopy2_Click);
            // menuCopy5
            this.menuCopy5.Text = "生成 5 份";
            this.menuCopy5.Name = "menuCopy5";
            this.menuCopy5.Click += new System.EventHandler(this.menuCopy2_Click);
            // menuCopy6
            this.menuCopy6.Text = "生成 6 份";
            this.menuCopy6.Name = "menuCopy6";
            this.menuCopy6.Click += new System.EventHandler(this.menuCopy2_Click);
            // menuCopy7
            this.menuCopy7.Text = "生成 7 份";
            this.menuCopy7.Name = "menuCopy7";
            this.menuCopy7.Click += new System.EventHandler(this.menuCopy2_Click);
            // menuCopy8
            this.menuCopy8.Text = "生成 8 份";
            this.menuCopy8.Name = "menuCopy8";
            this.menuCopy8.Click += new System.EventHandler(this.menuCopy2_Click);
            // menuCopy9
            this.menuCopy9.Text = "生成 9 份";
            this.menuCopy9.Name = "menuCopy9";
            this.menuCopy9.Click += new System.EventHandler(this.menuCopy2_Click);
            // menuCopy10
            this.menuCopy10.Text = "生成 10 份";
            this.menuCopy10.Name = "menuCopy10";
            this.menuCopy10.Click += new System.EventHandler(this.menuCopy2_Click);
            // menuCopy11
            this.menuCopy11.Text = "生成 11 份";
            this.menuCopy11.Name = "menuCopy11";
            this.menuCopy11.Click += new System.EventHandler(this.menuCopy2_Click);
            // menuCopy12
            this.menuCopy12.Text = "生成 12 份";
            this.menuCopy12.Name = "menuCopy12";
            this.menuCopy12.Click += new System.EventHandler(this.menuCopy2_Click);
            // menuCopy13
            this.menuCopy13.Text = "生成 13 份";
            this.menuCopy13.Name = "menuCopy13";
            this.menuCopy13.Click += new System.EventHandler(this.menuCopy2_Click);
            // menuCopy14
            this.menuCopy14.Text = "生成 14 份";
            this.menuCopy14.Name = "menuCopy14";
            this.menuCopy14.Click += new System.EventHandler(this.menuCopy2_Click);
            // menuCopy15
            this.menuCopy15.Text = "生成 15 份";
            this.menuCopy15.Name = "menuCopy15";
            this.menuCopy15.Click += new System.EventHandler(this.menuCopy2_Click);
            // menuCopy16
            this.menuCopy16.Text = "生成 16 份";
            this.menuCopy16.Name = "menuCopy16";
            this.menuCopy16.Click += new System.EventHandler(this.menuCopy2_Click);
            // menuCopy17
            this.menuCopy17.Text = "生成 17 份";
            this.menuCopy17.Name = "menuCopy17";
            this.menuCopy17.Click += new System.EventHandler(this.menuCopy2_Click);
            // menuCopy18
            this.menuCopy18.Text = "生成 18 份";
            this.menuCopy18.Name = "menuCopy18";
            this.menuCopy18.Click += new System.EventHandler(this.menuCopy2_Click);
            // menuCopy19
            this.menuCopy19.Text = "生成 19 份";
            this.menuCopy19.Name = "menuCopy19";
            this.menuCopy19.Click += new System.EventHandler(this.menuCopy2_Click);
            // menuCopy20
            this.menuCopy20.Text = "生成 20 份";
            this.menuCopy20.Name = "menuCopy20";
            this.menuCopy20.Click += new System.EventHandler(this.menuCopy2_Click);
            // toolStripSeparator1
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            // menuCopyMore
            this.menuCopyMore.Text = "生成更多...";
            this.menuCopyMore.Name = "menuCopyMore";
            this.menuCopyMore.Click += new System.EventHandler(this.menuCopyMore_Click);
            // tabControl1
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Name = "tabControl1";
            // tabPage1
            this.tabPage1.Controls.Add(this.chkHeader1);
            this.tabPage1.Controls.Add(this.grdTrades);
            this.tabPage1.Controls.Add(this.panel2);
            this.tabPage1.Text = "阿里电子面单";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.UseVisualStyleBackColor = true;
            this.tabPage1.Name = "tabPage1";
            // panel2
            this.panel2.Controls.Add(this.btnBack);
            this.panel2.Controls.Add(this.labPublishBranchHelp);
            this.panel2.Controls.Add(this.labRemain);
            this.panel2.Controls.Add(this.pnlPayMethod);
            this.panel2.Controls.Add(this.pnlServiceType);
            this.panel2.Controls.Add(this.panel3);
            this.panel2.Controls.Add(this.pnlCainiao);
            this.panel2.Controls.Add(this.lstPrinter);
            this.panel2.Controls.Add(this.label5);
            this.panel2.Controls.Add(this.btnPrint);
            this.panel2.Controls.Add(this.btnCancel);
            this.panel2.Controls.Add(this.btnCreate);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.Size = new System.Drawing.Size(975, 100);
            this.panel2.Name = "panel2";
            // btnCreate
            this.btnCreate.Text = "生成面单(&E)";
            this.btnCreate.Location = new System.Drawing.Point(2, 4);
            this.btnCreate.Size = new System.Drawing.Size(113, 34);
            this.btnCreate.ContextMenuStrip = this.menuCopys;
            this.btnCreate.NormalImage = "SplitButtonImage.gif";
            this.btnCreate.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
            this.btnCreate.Name = "btnCreate";
            this.btnCreate.ButtonClick += new System.EventHandler(this.btnCreate_Click);
            // btnCancel
            this.btnCancel.Text = "取消电子面单(&C)";
            this.btnCancel.Location = new System.Drawing.Point(122, 4);
            this.btnCancel.Size = new System.Drawing.Size(111, 34);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // btnPrint
            this.btnPrint.Text = "打印面单(&P)";
            this.btnPrint.Location = new System.Drawing.Point(239, 4);
            this.btnPrint.Size = new System.Drawing.Size(113, 34);
            this.btnPrint.Name = "btnPrint";
            this.btnPrint.Click += new System.EventHandler(this.btnPrint_Click);
            // label5
            this.label5.AutoSize = true;
            this.label5.Text = "打印机";
            this.label5.Location = new System.Drawing.Point(372, 16);
            this.label5.Name = "label5";
            // lstPrinter
            this.lstPrinter.Location = new System.Drawing.Point(415, 12);
            this.lstPrinter.Size = new System.Drawing.Size(129, 20);
            this.lstPrinter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.lstPrinter.Name = "lstPrinter";
            // pnlCainiao
            this.pnlCainiao.Controls.Add(this.btnPreviewCainiao);
            this.pnlCainiao.Controls.Add(this.btnTemplateCainiao);
            this.pnlCainiao.Controls.Add(this.cmbTemplate);
            this.pnlCainiao.Controls.Add(this.label3);
            this.pnlCainiao.Location = new System.Drawing.Point(552, 0);
            this.pnlCainiao.Size = new System.Drawing.Size(420, 42);
            this.pnlCainiao.Name = "pnlCainiao";
            // label3
            this.label3.AutoSize = true;
            this.label3.Text = "模板";
            this.label3.Location = new System.Drawing.Point(3, 15);
            this.label3.Name = "label3";
            // cmbTemplate
            this.cmbTemplate.Location = new System.Drawing.Point(34, 11);
            this.cmbTemplate.Size = new System.Drawing.Size(152, 20);
            this.cmbTemplate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbTemplate.Name = "cmbTemplate";
            this.cmbTemplate.SelectedIndexChanged += new System.EventHandler(this.cmbTemplate_SelectedIndexChanged);
            // btnTemplateCainiao
            this.btnTemplateCainiao.Text = "高级设置(&D)";
            this.btnTemplateCainiao.Location = new System.Drawing.Point(201, 4);
            this.btnTemplateCainiao.Size = new System.Drawing.Size(90, 34);
            this.btnTemplateCainiao.Name = "btnTemplateCainiao";
            this.btnTemplateCainiao.Click += new System.EventHandler(this.btnTemplateCainiao_Click);
            // btnPreviewCainiao
            this.btnPreviewCainiao.Text = "打印预览(&V)";
            this.btnPreviewCainiao.Location = new System.Drawing.Point(298, 4);
            this.btnPreviewCainiao.Size = new System.Drawing.Size(90, 34);
            this.btnPreviewCainiao.Name = "btnPreviewCainiao";
            this.btnPreviewCainiao.Click += new System.EventHandler(this.btnPreviewCainiao_Click);
            // panel3
            this.panel3.Controls.Add(this.cmbSite);
            this.panel3.Controls.Add(this.label2);
            this.panel3.Location = new System.Drawing.Point(4, 44);
            this.panel3.Size = new System.Drawing.Size(357, 26);
            this.panel3.Name = "panel3";
            // label2
            this.label2.AutoSize = true;
            this.label2.Text = "物流网点";
            this.label2.Location = new System.Drawing.Point(1, 6);
            this.label2.Name = "label2";
            // cmbSite
            this.cmbSite.Location = new System.Drawing.Point(57, 2);
            this.cmbSite.Size = new System.Drawing.Size(291, 20);
            this.cmbSite.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbSite.Name = "cmbSite";
            this.cmbSite.SelectedIndexChanged += new System.EventHandler(this.cmbSite_SelectedIndexChanged);
            // pnlServiceType
            this.pnlServiceType.Controls.Add(this.cmbServiceType);
            this.pnlServiceType.Controls.Add(this.label1);
            this.pnlServiceType.Location = new System.Drawing.Point(362, 44);
            this.pnlServiceType.Size = new System.Drawing.Size(190, 26);
            this.pnlServiceType.Name = "pnlServiceType";
            // label1
            this.label1.AutoSize = true;
            this.label1.Text = "服务类型";
            this.label1.Location = new System.Drawing.Point(3, 6);
            this.label1.Name = "label1";
            // cmbServiceType
            this.cmbServiceType.Location = new System.Drawing.Point(59, 2);
            this.cmbServiceType.Size = new System.Drawing.Size(127, 20);
            this.cmbServiceType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbServiceType.Name = "cmbServiceType";
            // pnlPayMethod
            this.pnlPayMethod.Controls.Add(this.cmbPayMethod);
            this.pnlPayMethod.Controls.Add(this.label23);
            this.pnlPayMethod.Location = new System.Drawing.Point(556, 44);
            this.pnlPayMethod.Size = new System.Drawing.Size(190, 26);
            this.pnlPayMethod.Name = "pnlPayMethod";
            this.pnlPayMethod.Visible = false;
            // label23
            this.label23.AutoSize = true;
            this.label23.Text = "付款方式";
            this.label23.Location = new System.Drawing.Point(3, 6);
            this.label23.Name = "label23";
            // cmbPayMethod
            this.cmbPayMethod.Location = new System.Drawing.Point(59, 2);
            this.cmbPayMethod.Size = new System.Drawing.Size(127, 20);
            this.cmbPayMethod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbPayMethod.Name = "cmbPayMethod";
            // labRemain
            this.labRemain.AutoSize = true;
            this.labRemain.Text = "电子面单余额：...";
            this.labRemain.Location = new System.Drawing.Point(756, 50);
            this.labRemain.Name = "labRemain";
            // labPublishBranchHelp
            this.labPublishBranchHelp.AutoSize = true;
            this.labPublishBranchHelp.Text = "如何使用别人分享的网点？";
            this.labPublishBranchHelp.Location = new System.Drawing.Point(4, 78);
            this.labPublishBranchHelp.Name = "labPublishBranchHelp";
            this.labPublishBranchHelp.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.labPublishBranchHelp_LinkClicked);
            // btnBack
            this.btnBack.Text = "关闭(&X)";
            this.btnBack.Location = new System.Drawing.Point(890, 70);
            this.btnBack.Size = new System.Drawing.Size(80, 26);
            this.btnBack.Name = "btnBack";
            this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
            // grdTrades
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
            this.grdTrades.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdTrades.AllowUserToAddRows = false;
            this.grdTrades.AllowUserToDeleteRows = false;
            this.grdTrades.AllowUserToOrderColumns = true;
            this.grdTrades.BackgroundColor = System.Drawing.Color.White;
            this.grdTrades.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grdTrades.ContextMenuStrip = this.contextMenuStrip1;
            this.grdTrades.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.grdTrades.RowHeadersWidth = 45;
            this.grdTrades.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.grdTrades.Name = "grdTrades";
            this.grdTrades.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.grdTrades_CellClick);
            this.grdTrades.CurrentCellDirtyStateChanged += new System.EventHandler(this.grdTrades_CurrentCellDirtyStateChanged);
            this.grdTrades.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.grdTrades_DataError);
            this.grdTrades.RowPostPaint += new System.Windows.Forms.DataGridViewRowPostPaintEventHandler(this.grdTrades_RowPostPaint);
            // colId
            this.colId.HeaderText = "";
            this.colId.Width = 25;
            this.colId.FalseValue = "False";
            this.colId.TrueValue = "True";
            this.colId.Frozen = true;
            this.colId.MinimumWidth = 25;
            this.colId.Name = "colId";
            // colResult
            this.colResult.HeaderText = "处理结果";
            this.colResult.Width = 61;
            this.colResult.Frozen = true;
            this.colResult.ReadOnly = true;
            this.colResult.Name = "colResult";
            // colMainNo
            this.colMainNo.HeaderText = "运单号";
            this.colMainNo.Width = 61;
            this.colMainNo.Frozen = true;
            this.colMainNo.ReadOnly = true;
            this.colMainNo.Name = "colMainNo";
            // colOrderId
            this.colOrderId.HeaderText = "订单编号";
            this.colOrderId.Width = 125;
            this.colOrderId.ReadOnly = true;
            this.colOrderId.Name = "colOrderId";
            // colPackageId
            this.colPackageId.HeaderText = "包裹号";
            this.colPackageId.Width = 65;
            this.colPackageId.ToolTipText = "点击编辑";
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
            "补发1",
            "补发2",
            "其他1",
            "其他2",
            "自定义"});
            this.colPackageId.Name = "colPackageId";
            // colExplain1
            this.colExplain1.HeaderText = "商品清单";
            this.colExplain1.Width = 150;
            this.colExplain1.ReadOnly = true;
            this.colExplain1.Name = "colExplain1";
            // colNum
            this.colNum.HeaderText = "数量";
            this.colNum.Width = 55;
            this.colNum.Name = "colNum";
            // colWeight
            this.colWeight.HeaderText = "重量";
            this.colWeight.Width = 55;
            this.colWeight.Name = "colWeight";
            // colName
            this.colName.HeaderText = "收货人";
            this.colName.Width = 70;
            this.colName.Name = "colName";
            // colPhone
            this.colPhone.HeaderText = "固定电话";
            this.colPhone.Width = 80;
            this.colPhone.Name = "colPhone";
            // colMobile
            this.colMobile.HeaderText = "手机号码";
            this.colMobile.Width = 80;
            this.colMobile.Name = "colMobile";
            // colState
            this.colState.HeaderText = "省份/直辖市";
            this.colState.Width = 100;
            this.colState.Name = "colState";
            // colCity
            this.colCity.HeaderText = "城市";
            this.colCity.Width = 80;
            this.colCity.Name = "colCity";
            // colDistrict
            this.colDistrict.HeaderText = "城区/县";
            this.colDistrict.Width = 80;
            this.colDistrict.Name = "colDistrict";
            // colAddress
            this.colAddress.HeaderText = "街道地址";
            this.colAddress.Width = 150;
            this.colAddress.Name = "colAddress";
            // colZipcode
            this.colZipcode.HeaderText = "邮编";
            this.colZipcode.Width = 60;
            this.colZipcode.Name = "colZipcode";
            // colBuyerMessage
            this.colBuyerMessage.HeaderText = "买家留言";
            this.colBuyerMessage.Width = 100;
            this.colBuyerMessage.Name = "colBuyerMessage";
            // colMemo
            this.colMemo.HeaderText = "卖家备注";
            this.colMemo.Width = 100;
            this.colMemo.Name = "colMemo";
            // colService
            this.colService.HeaderText = "物流服务";
            this.colService.Width = 61;
            this.colService.ReadOnly = true;
            this.colService.Name = "colService";
            // colSenderName
            this.colSenderName.HeaderText = "寄件人姓名";
            this.colSenderName.Width = 100;
            this.colSenderName.Name = "colSenderName";
            // colSenderMobil
            this.colSenderMobil.HeaderText = "寄件人手机号";
            this.colSenderMobil.Width = 120;
            this.colSenderMobil.Name = "colSenderMobil";
            // chkHeader1
            this.chkHeader1.AutoSize = true;
            this.chkHeader1.Location = new System.Drawing.Point(54, 107);
            this.chkHeader1.Size = new System.Drawing.Size(15, 14);
            this.chkHeader1.Name = "chkHeader1";
            this.chkHeader1.CheckedChanged += new System.EventHandler(this.chkHeader1_CheckedChanged);
            // tabPage2
            this.tabPage2.Controls.Add(this.pnlForm);
            this.tabPage2.Controls.Add(this.panel1);
            this.tabPage2.Text = "微商打单";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.UseVisualStyleBackColor = true;
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Enter += new System.EventHandler(this.tabPage2_Enter);
            // panel1
            this.panel1.Controls.Add(this.labResultMsg);
            this.panel1.Controls.Add(this.btnWSHelperSetting);
            this.panel1.Controls.Add(this.chkAutoFill);
            this.panel1.Controls.Add(this.btnAnalyze);
            this.panel1.Controls.Add(this.txtContent);
            this.panel1.Controls.Add(this.label4);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Size = new System.Drawing.Size(975, 110);
            this.panel1.Name = "panel1";
            // label4
            this.label4.AutoSize = true;
            this.label4.Text = "把聊天记录里的收件信息粘贴到这里，点【识别】自动填写";
            this.label4.Location = new System.Drawing.Point(6, 6);
            this.label4.Name = "label4";
            // txtContent
            this.txtContent.Location = new System.Drawing.Point(6, 24);
            this.txtContent.Size = new System.Drawing.Size(600, 78);
            this.txtContent.Multiline = true;
            this.txtContent.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtContent.Name = "txtContent";
            // btnAnalyze
            this.btnAnalyze.Text = "识别(&R)";
            this.btnAnalyze.Location = new System.Drawing.Point(616, 24);
            this.btnAnalyze.Size = new System.Drawing.Size(90, 34);
            this.btnAnalyze.Name = "btnAnalyze";
            this.btnAnalyze.Click += new System.EventHandler(this.btnAnalyze_Click_1);
            // chkAutoFill
            this.chkAutoFill.AutoSize = true;
            this.chkAutoFill.Text = "粘贴后自动识别";
            this.chkAutoFill.Location = new System.Drawing.Point(616, 66);
            this.chkAutoFill.Name = "chkAutoFill";
            // btnWSHelperSetting
            this.btnWSHelperSetting.Text = "设置(&S)";
            this.btnWSHelperSetting.Location = new System.Drawing.Point(716, 24);
            this.btnWSHelperSetting.Size = new System.Drawing.Size(90, 34);
            this.btnWSHelperSetting.Name = "btnWSHelperSetting";
            this.btnWSHelperSetting.Click += new System.EventHandler(this.btnWSHelperSetting_Click);
            // labResultMsg
            this.labResultMsg.AutoSize = true;
            this.labResultMsg.Location = new System.Drawing.Point(616, 88);
            this.labResultMsg.ForeColor = System.Drawing.Color.Red;
            this.labResultMsg.Name = "labResultMsg";
            // pnlForm
            this.pnlForm.Controls.Add(this.groupBox3);
            this.pnlForm.Controls.Add(this.groupBox2);
            this.pnlForm.Controls.Add(this.groupBox1);
            this.pnlForm.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlForm.Name = "pnlForm";
            // groupBox1
            this.groupBox1.Controls.Add(this.txtReceiverAddress);
            this.groupBox1.Controls.Add(this.label12);
            this.groupBox1.Controls.Add(this.txtReceiverTown);
            this.groupBox1.Controls.Add(this.label11);
            this.groupBox1.Controls.Add(this.txtReceiverCity);
            this.groupBox1.Controls.Add(this.label10);
            this.groupBox1.Controls.Add(this.txtReceiverProvince);
            this.groupBox1.Controls.Add(this.label9);
            this.groupBox1.Controls.Add(this.txtReceiverTel);
            this.groupBox1.Controls.Add(this.label8);
            this.groupBox1.Controls.Add(this.txtReceiverMobile);
            this.groupBox1.Controls.Add(this.label7);
            this.groupBox1.Controls.Add(this.txtReceiverName);
            this.groupBox1.Controls.Add(this.label6);
            this.groupBox1.Text = "收件人";
            this.groupBox1.Location = new System.Drawing.Point(6, 6);
            this.groupBox1.Size = new System.Drawing.Size(310, 250);
            this.groupBox1.Name = "groupBox1";
            // label6
            this.label6.AutoSize = true;
            this.label6.Text = "姓名";
            this.label6.Location = new System.Drawing.Point(8, 26);
            this.label6.Name = "label6";
            // txtReceiverName
            this.txtReceiverName.Location = new System.Drawing.Point(56, 22);
            this.txtReceiverName.Size = new System.Drawing.Size(240, 21);
            this.txtReceiverName.Name = "txtReceiverName";
            // label7
            this.label7.AutoSize = true;
            this.label7.Text = "手机";
            this.label7.Location = new System.Drawing.Point(8, 56);
            this.label7.Name = "label7";
            // txtReceiverMobile
            this.txtReceiverMobile.Location = new System.Drawing.Point(56, 52);
            this.txtReceiverMobile.Size = new System.Drawing.Size(240, 21);
            this.txtReceiverMobile.Name = "txtReceiverMobile";
            // label8
            this.label8.AutoSize = true;
            this.label8.Text = "电话";
            this.label8.Location = new System.Drawing.Point(8, 86);
            this.label8.Name = "label8";
            // txtReceiverTel
            this.txtReceiverTel.Location = new System.Drawing.Point(56, 82);
            this.txtReceiverTel.Size = new System.Drawing.Size(240, 21);
            this.txtReceiverTel.Name = "txtReceiverTel";
            // label9
            this.label9.AutoSize = true;
            this.label9.Text = "省份";
            this.label9.Location = new System.Drawing.Point(8, 116);
            this.label9.Name = "label9";
            // txtReceiverProvince
            this.txtReceiverProvince.Location = new System.Drawing.Point(56, 112);
            this.txtReceiverProvince.Size = new System.Drawing.Size(240, 21);
            this.txtReceiverProvince.Name = "txtReceiverProvince";
            // label10
            this.label10.AutoSize = true;
            this.label10.Text = "城市";
            this.label10.Location = new System.Drawing.Point(8, 146);
            this.label10.Name = "label10";
            // txtReceiverCity
            this.txtReceiverCity.Location = new System.Drawing.Point(56, 142);
            this.txtReceiverCity.Size = new System.Drawing.Size(240, 21);
            this.txtReceiverCity.Name = "txtReceiverCity";
            // label11
            this.label11.AutoSize = true;
            this.label11.Text = "区县";
            this.label11.Location = new System.Drawing.Point(8, 176);
            this.label11.Name = "label11";
            // txtReceiverTown
            this.txtReceiverTown.Location = new System.Drawing.Point(56, 172);
            this.txtReceiverTown.Size = new System.Drawing.Size(240, 21);
            this.txtReceiverTown.Name = "txtReceiverTown";
            // label12
            this.label12.AutoSize = true;
            this.label12.Text = "地址";
            this.label12.Location = new System.Drawing.Point(8, 206);
            this.label12.Name = "label12";
            // txtReceiverAddress
            this.txtReceiverAddress.Location = new System.Drawing.Point(56, 202);
            this.txtReceiverAddress.Size = new System.Drawing.Size(240, 21);
            this.txtReceiverAddress.Name = "txtReceiverAddress";
            // groupBox2
            this.groupBox2.Controls.Add(this.txtSenderAddress);
            this.groupBox2.Controls.Add(this.label18);
            this.groupBox2.Controls.Add(this.txtSenderTown);
            this.groupBox2.Controls.Add(this.label17);
            this.groupBox2.Controls.Add(this.txtSenderCity);
            this.groupBox2.Controls.Add(this.label16);
            this.groupBox2.Controls.Add(this.txtSenderProvince);
            this.groupBox2.Controls.Add(this.label15);
            this.groupBox2.Controls.Add(this.txtSenderMobile);
            this.groupBox2.Controls.Add(this.label14);
            this.groupBox2.Controls.Add(this.txtSenderName);
            this.groupBox2.Controls.Add(this.label13);
            this.groupBox2.Text = "寄件人";
            this.groupBox2.Location = new System.Drawing.Point(326, 6);
            this.groupBox2.Size = new System.Drawing.Size(310, 250);
            this.groupBox2.Name = "groupBox2";
            // label13
            this.label13.AutoSize = true;
            this.label13.Text = "姓名";
            this.label13.Location = new System.Drawing.Point(8, 26);
            this.label13.Name = "label13";
            // txtSenderName
            this.txtSenderName.Location = new System.Drawing.Point(56, 22);
            this.txtSenderName.Size = new System.Drawing.Size(240, 21);
            this.txtSenderName.Name = "txtSenderName";
            // label14
            this.label14.AutoSize = true;
            this.label14.Text = "手机";
            this.label14.Location = new System.Drawing.Point(8, 56);
            this.label14.Name = "label14";
            // txtSenderMobile
            this.txtSenderMobile.Location = new System.Drawing.Point(56, 52);
            this.txtSenderMobile.Size = new System.Drawing.Size(240, 21);
            this.txtSenderMobile.Name = "txtSenderMobile";
            // label15
            this.label15.AutoSize = true;
            this.label15.Text = "省份";
            this.label15.Location = new System.Drawing.Point(8, 86);
            this.label15.Name = "label15";
            // txtSenderProvince
            this.txtSenderProvince.Location = new System.Drawing.Point(56, 82);
            this.txtSenderProvince.Size = new System.Drawing.Size(240, 21);
            this.txtSenderProvince.Name = "txtSenderProvince";
            // label16
            this.label16.AutoSize = true;
            this.label16.Text = "城市";
            this.label16.Location = new System.Drawing.Point(8, 116);
            this.label16.Name = "label16";
            // txtSenderCity
            this.txtSenderCity.Location = new System.Drawing.Point(56, 112);
            this.txtSenderCity.Size = new System.Drawing.Size(240, 21);
            this.txtSenderCity.Name = "txtSenderCity";
            // label17
            this.label17.AutoSize = true;
            this.label17.Text = "区县";
            this.label17.Location = new System.Drawing.Point(8, 146);
            this.label17.Name = "label17";
            // txtSenderTown
            this.txtSenderTown.Location = new System.Drawing.Point(56, 142);
            this.txtSenderTown.Size = new System.Drawing.Size(240, 21);
            this.txtSenderTown.Name = "txtSenderTown";
            // label18
            this.label18.AutoSize = true;
            this.label18.Text = "地址";
            this.label18.Location = new System.Drawing.Point(8, 176);
            this.label18.Name = "label18";
            // txtSenderAddress
            this.txtSenderAddress.Location = new System.Drawing.Point(56, 172);
            this.txtSenderAddress.Size = new System.Drawing.Size(240, 21);
            this.txtSenderAddress.Name = "txtSenderAddress";
            // groupBox3
            this.groupBox3.Controls.Add(this.label22);
            this.groupBox3.Controls.Add(this.btnCopyWaybill);
            this.groupBox3.Controls.Add(this.btnQuickPrint);
            this.groupBox3.Controls.Add(this.txtWaybillCode);
            this.groupBox3.Controls.Add(this.label21);
            this.groupBox3.Controls.Add(this.txtOrderNote);
            this.groupBox3.Controls.Add(this.label20);
            this.groupBox3.Controls.Add(this.txtWareExplain);
            this.groupBox3.Controls.Add(this.label19);
            this.groupBox3.Text = "商品与备注";
            this.groupBox3.Location = new System.Drawing.Point(646, 6);
            this.groupBox3.Size = new System.Drawing.Size(310, 250);
            this.groupBox3.Name = "groupBox3";
            // label19
            this.label19.AutoSize = true;
            this.label19.Text = "商品";
            this.label19.Location = new System.Drawing.Point(8, 26);
            this.label19.Name = "label19";
            // txtWareExplain
            this.txtWareExplain.Location = new System.Drawing.Point(56, 22);
            this.txtWareExplain.Size = new System.Drawing.Size(240, 54);
            this.txtWareExplain.Multiline = true;
            this.txtWareExplain.Name = "txtWareExplain";
            // label20
            this.label20.AutoSize = true;
            this.label20.Text = "备注";
            this.label20.Location = new System.Drawing.Point(8, 86);
            this.label20.Name = "label20";
            // txtOrderNote
            this.txtOrderNote.Location = new System.Drawing.Point(56, 82);
            this.txtOrderNote.Size = new System.Drawing.Size(240, 54);
            this.txtOrderNote.Multiline = true;
            this.txtOrderNote.Name = "txtOrderNote";
            // label21
            this.label21.AutoSize = true;
            this.label21.Text = "运单号";
            this.label21.Location = new System.Drawing.Point(8, 146);
            this.label21.Name = "label21";
            // txtWaybillCode
            this.txtWaybillCode.Location = new System.Drawing.Point(56, 142);
            this.txtWaybillCode.Size = new System.Drawing.Size(240, 21);
            this.txtWaybillCode.ReadOnly = true;
            this.txtWaybillCode.Name = "txtWaybillCode";
            // btnQuickPrint
            this.btnQuickPrint.Text = "生成并打印(&Q)";
            this.btnQuickPrint.Location = new System.Drawing.Point(56, 176);
            this.btnQuickPrint.Size = new System.Drawing.Size(120, 34);
            this.btnQuickPrint.Name = "btnQuickPrint";
            this.btnQuickPrint.Click += new System.EventHandler(this.btnQuickPrint_Click);
            // btnCopyWaybill
            this.btnCopyWaybill.AutoSize = true;
            this.btnCopyWaybill.Text = "复制运单号";
            this.btnCopyWaybill.Location = new System.Drawing.Point(186, 188);
            this.btnCopyWaybill.Name = "btnCopyWaybill";
            this.btnCopyWaybill.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.btnCopyWaybill_LinkClicked);
            // label22
            this.label22.AutoSize = true;
            this.label22.Text = "打印时使用第一页的打印机和模板";
            this.label22.Location = new System.Drawing.Point(8, 220);
            this.label22.ForeColor = System.Drawing.Color.Gray;
            this.label22.Name = "label22";
            // DlgPrintAL
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1000, 560);
            this.Controls.Add(this.tabControl1);
            this.Padding = new System.Windows.Forms.Padding(10);
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.Name = "DlgPrintAL";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "打印阿里电子面单";
            this.Load += new System.EventHandler(this.DlgPrintAL_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.DlgPrintAL_FormClosed);
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.pnlForm.ResumeLayout(false);
            this.pnlForm.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.tabPage2.ResumeLayout(false);
            this.tabPage2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdTrades)).EndInit();
            this.pnlPayMethod.ResumeLayout(false);
            this.pnlPayMethod.PerformLayout();
            this.pnlServiceType.ResumeLayout(false);
            this.pnlServiceType.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.pnlCainiao.ResumeLayout(false);
            this.pnlCainiao.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            this.tabControl1.ResumeLayout(false);
            this.menuCopys.ResumeLayout(false);
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
