namespace Evmenia.DranoNo.Windows.WinForms
{
    partial class DlgELogistics
    {

        private void InitializeComponent()
        {
            this.pnlButtonBar = new System.Windows.Forms.TableLayoutPanel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabYunda = new System.Windows.Forms.TabPage();
            this.chkYundaELogistics = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.txtYDPartnerId = new FormatTextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.txtYDPwd = new FormatTextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.txtYDPort = new FormatTextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.cmbYDOrderType = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.cmbYDArea1 = new System.Windows.Forms.ComboBox();
            this.label6 = new System.Windows.Forms.Label();
            this.cmbYDArea2 = new System.Windows.Forms.ComboBox();
            this.chkYDMergeArea1 = new System.Windows.Forms.CheckBox();
            this.tabSF = new System.Windows.Forms.TabPage();
            this.chkSFELogistics = new System.Windows.Forms.CheckBox();
            this.label7 = new System.Windows.Forms.Label();
            this.txtSFPartnerId = new FormatTextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.txtSFPwd = new FormatTextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.txtSFAccount = new FormatTextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.cmbExpressType = new System.Windows.Forms.ComboBox();
            this.label11 = new System.Windows.Forms.Label();
            this.cmbSFWareExplain = new System.Windows.Forms.ComboBox();
            this.label12 = new System.Windows.Forms.Label();
            this.txtSFWareKey = new FormatTextBox();
            this.label13 = new System.Windows.Forms.Label();
            this.cmbSFArea = new System.Windows.Forms.ComboBox();
            this.rdoSFFM150 = new System.Windows.Forms.RadioButton();
            this.rdoSFFM180 = new System.Windows.Forms.RadioButton();
            this.rdoSFFM210 = new System.Windows.Forms.RadioButton();
            this.rdoSFFM130 = new System.Windows.Forms.RadioButton();
            this.chkSFExtend210 = new System.Windows.Forms.CheckBox();
            this.btnSFSenderAddress = new System.Windows.Forms.LinkLabel();
            this.tabYtO = new System.Windows.Forms.TabPage();
            this.chkYTOELogistics = new System.Windows.Forms.CheckBox();
            this.label14 = new System.Windows.Forms.Label();
            this.txtYTOClientId = new FormatTextBox();
            this.label15 = new System.Windows.Forms.Label();
            this.txtYTOPartnerId = new FormatTextBox();
            this.label16 = new System.Windows.Forms.Label();
            this.cmbYTOWareExplain = new System.Windows.Forms.ComboBox();
            this.chkYTOExtend = new System.Windows.Forms.CheckBox();
            this.chkYTOExtend180 = new System.Windows.Forms.CheckBox();
            this.chkYTOExtend130 = new System.Windows.Forms.CheckBox();
            this.chkYTOPrintLogo = new System.Windows.Forms.CheckBox();
            this.chkYTOBuyerMessage = new System.Windows.Forms.CheckBox();
            this.chkYTOMemo = new System.Windows.Forms.CheckBox();
            this.tabSTO = new System.Windows.Forms.TabPage();
            this.chkSTOELogistics = new System.Windows.Forms.CheckBox();
            this.label17 = new System.Windows.Forms.Label();
            this.txtSTOSiteName = new FormatTextBox();
            this.label18 = new System.Windows.Forms.Label();
            this.txtSTOCusName = new FormatTextBox();
            this.label19 = new System.Windows.Forms.Label();
            this.txtSTOCusPwd = new FormatTextBox();
            this.tabUC = new System.Windows.Forms.TabPage();
            this.chkUCELogistics = new System.Windows.Forms.CheckBox();
            this.label20 = new System.Windows.Forms.Label();
            this.txtUCCustomerId = new FormatTextBox();
            this.label21 = new System.Windows.Forms.Label();
            this.txtUCPwd = new FormatTextBox();
            this.tabHTKY = new System.Windows.Forms.TabPage();
            this.chkHTKYELogistics = new System.Windows.Forms.CheckBox();
            this.label22 = new System.Windows.Forms.Label();
            this.txtHTKYParternId = new FormatTextBox();
            this.label23 = new System.Windows.Forms.Label();
            this.txtHTKYPassword = new FormatTextBox();
            this.rdoHTKY180mm = new System.Windows.Forms.RadioButton();
            this.rdoHTKY170mm = new System.Windows.Forms.RadioButton();
            this.tabZTO = new System.Windows.Forms.TabPage();
            this.chkZTOELogistics = new System.Windows.Forms.CheckBox();
            this.label24 = new System.Windows.Forms.Label();
            this.txtZTOPartnerId = new FormatTextBox();
            this.label25 = new System.Windows.Forms.Label();
            this.txtZTOPassword = new FormatTextBox();
            this.rdoZTO180mm = new System.Windows.Forms.RadioButton();
            this.rdoZTO190mm = new System.Windows.Forms.RadioButton();
            this.tabJD = new System.Windows.Forms.TabPage();
            this.chkJDELogistics = new System.Windows.Forms.CheckBox();
            this.label26 = new System.Windows.Forms.Label();
            this.cmbJDShops = new System.Windows.Forms.ComboBox();
            this.btnJDAuth = new System.Windows.Forms.LinkLabel();
            this.label27 = new System.Windows.Forms.Label();
            this.txtJDCustomerId = new FormatTextBox();
            this.label28 = new System.Windows.Forms.Label();
            this.cmbJDTransType = new System.Windows.Forms.ComboBox();
            this.label29 = new System.Windows.Forms.Label();
            this.cmbJDPickMethod = new System.Windows.Forms.ComboBox();
            this.label30 = new System.Windows.Forms.Label();
            this.cmbJDProvince = new System.Windows.Forms.ComboBox();
            this.label31 = new System.Windows.Forms.Label();
            this.cmbJDCity = new System.Windows.Forms.ComboBox();
            this.label32 = new System.Windows.Forms.Label();
            this.cmbJDCounty = new System.Windows.Forms.ComboBox();
            this.label33 = new System.Windows.Forms.Label();
            this.cmbJDTown = new System.Windows.Forms.ComboBox();
            this.label34 = new System.Windows.Forms.Label();
            this.txtJDWareKey = new FormatTextBox();
            this.tabKYSY = new System.Windows.Forms.TabPage();
            this.chkKYSYELogistics = new System.Windows.Forms.CheckBox();
            this.label35 = new System.Windows.Forms.Label();
            this.txtKYSYClientId = new FormatTextBox();
            this.label36 = new System.Windows.Forms.Label();
            this.txtKYSYMonthCardNo = new FormatTextBox();
            this.label37 = new System.Windows.Forms.Label();
            this.ddlKYSYServiceMode = new System.Windows.Forms.ComboBox();
            this.label38 = new System.Windows.Forms.Label();
            this.txtKYSYWareKey = new FormatTextBox();
            this.rdoKYSY210 = new System.Windows.Forms.RadioButton();
            this.rdoKYSY136 = new System.Windows.Forms.RadioButton();
            this.pnlButtonBar.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabYunda.SuspendLayout();
            this.tabSF.SuspendLayout();
            this.tabYtO.SuspendLayout();
            this.tabSTO.SuspendLayout();
            this.tabUC.SuspendLayout();
            this.tabHTKY.SuspendLayout();
            this.tabZTO.SuspendLayout();
            this.tabJD.SuspendLayout();
            this.tabKYSY.SuspendLayout();
            this.SuspendLayout();
            // pnlButtonBar
            this.pnlButtonBar.Controls.Add(this.flowLayoutPanel1, 0, 0);
            this.pnlButtonBar.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlButtonBar.Size = new System.Drawing.Size(520, 40);
            this.pnlButtonBar.ColumnCount = 1;
            this.pnlButtonBar.RowCount = 1;
            this.pnlButtonBar.Name = "pnlButtonBar";
            // flowLayoutPanel1
            this.flowLayoutPanel1.Controls.Add(this.btnOK);
            this.flowLayoutPanel1.Controls.Add(this.btnCancel);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            // btnCancel
            this.btnCancel.Text = "取消(&C)";
            this.btnCancel.Size = new System.Drawing.Size(80, 28);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // btnOK
            this.btnOK.Text = "保存(&S)";
            this.btnOK.Size = new System.Drawing.Size(80, 28);
            this.btnOK.Name = "btnOK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // tabControl1
            this.tabControl1.Controls.Add(this.tabYunda);
            this.tabControl1.Controls.Add(this.tabSF);
            this.tabControl1.Controls.Add(this.tabYtO);
            this.tabControl1.Controls.Add(this.tabSTO);
            this.tabControl1.Controls.Add(this.tabUC);
            this.tabControl1.Controls.Add(this.tabHTKY);
            this.tabControl1.Controls.Add(this.tabZTO);
            this.tabControl1.Controls.Add(this.tabJD);
            this.tabControl1.Controls.Add(this.tabKYSY);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Name = "tabControl1";
            // tabYunda
            this.tabYunda.Controls.Add(this.chkYundaELogistics);
            this.tabYunda.Controls.Add(this.label1);
            this.tabYunda.Controls.Add(this.txtYDPartnerId);
            this.tabYunda.Controls.Add(this.label2);
            this.tabYunda.Controls.Add(this.txtYDPwd);
            this.tabYunda.Controls.Add(this.label3);
            this.tabYunda.Controls.Add(this.txtYDPort);
            this.tabYunda.Controls.Add(this.label4);
            this.tabYunda.Controls.Add(this.cmbYDOrderType);
            this.tabYunda.Controls.Add(this.label5);
            this.tabYunda.Controls.Add(this.cmbYDArea1);
            this.tabYunda.Controls.Add(this.label6);
            this.tabYunda.Controls.Add(this.cmbYDArea2);
            this.tabYunda.Controls.Add(this.chkYDMergeArea1);
            this.tabYunda.Text = "韵达";
            this.tabYunda.Padding = new System.Windows.Forms.Padding(3);
            this.tabYunda.UseVisualStyleBackColor = true;
            this.tabYunda.Name = "tabYunda";
            // chkYundaELogistics
            this.chkYundaELogistics.AutoSize = true;
            this.chkYundaELogistics.Text = "启用韵达电子面单";
            this.chkYundaELogistics.Location = new System.Drawing.Point(18, 14);
            this.chkYundaELogistics.Name = "chkYundaELogistics";
            // label1
            this.label1.AutoSize = true;
            this.label1.Text = "合作商编号";
            this.label1.Location = new System.Drawing.Point(18, 46);
            this.label1.Name = "label1";
            // txtYDPartnerId
            this.txtYDPartnerId.Location = new System.Drawing.Point(120, 42);
            this.txtYDPartnerId.Size = new System.Drawing.Size(240, 21);
            this.txtYDPartnerId.MustInput = true;
            this.txtYDPartnerId.NoInputMessage = "请输入合作商编号";
            this.txtYDPartnerId.MatchMessage = "格式错误，请重输";
            this.txtYDPartnerId.Name = "txtYDPartnerId";
            // label2
            this.label2.AutoSize = true;
            this.label2.Text = "密码";
            this.label2.Location = new System.Drawing.Point(18, 74);
            this.label2.Name = "label2";
            // txtYDPwd
            this.txtYDPwd.Location = new System.Drawing.Point(120, 70);
            this.txtYDPwd.Size = new System.Drawing.Size(240, 21);
            this.txtYDPwd.MustInput = true;
            this.txtYDPwd.NoInputMessage = "请输入密码";
            this.txtYDPwd.MatchMessage = "格式错误，请重输";
            this.txtYDPwd.Name = "txtYDPwd";
            // label3
            this.label3.AutoSize = true;
            this.label3.Text = "打印服务端口";
            this.label3.Location = new System.Drawing.Point(18, 102);
            this.label3.Name = "label3";
            // txtYDPort
            this.txtYDPort.Location = new System.Drawing.Point(120, 98);
            this.txtYDPort.Size = new System.Drawing.Size(240, 21);
            this.txtYDPort.MustInput = true;
            this.txtYDPort.NoInputMessage = "请输入打印服务端口";
            this.txtYDPort.MatchMessage = "格式错误，请重输";
            this.txtYDPort.Name = "txtYDPort";
            // label4
            this.label4.AutoSize = true;
            this.label4.Text = "订单类型";
            this.label4.Location = new System.Drawing.Point(18, 130);
            this.label4.Name = "label4";
            // cmbYDOrderType
            this.cmbYDOrderType.Location = new System.Drawing.Point(120, 126);
            this.cmbYDOrderType.Size = new System.Drawing.Size(240, 20);
            this.cmbYDOrderType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbYDOrderType.Name = "cmbYDOrderType";
            // label5
            this.label5.AutoSize = true;
            this.label5.Text = "备注区1";
            this.label5.Location = new System.Drawing.Point(18, 158);
            this.label5.Name = "label5";
            // cmbYDArea1
            this.cmbYDArea1.Location = new System.Drawing.Point(120, 154);
            this.cmbYDArea1.Size = new System.Drawing.Size(240, 20);
            this.cmbYDArea1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbYDArea1.Name = "cmbYDArea1";
            this.cmbYDArea1.SelectedIndexChanged += new System.EventHandler(this.cmbYDArea1_SelectedIndexChanged);
            // label6
            this.label6.AutoSize = true;
            this.label6.Text = "备注区2";
            this.label6.Location = new System.Drawing.Point(18, 186);
            this.label6.Name = "label6";
            // cmbYDArea2
            this.cmbYDArea2.Location = new System.Drawing.Point(120, 182);
            this.cmbYDArea2.Size = new System.Drawing.Size(240, 20);
            this.cmbYDArea2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbYDArea2.Name = "cmbYDArea2";
            this.cmbYDArea2.SelectedIndexChanged += new System.EventHandler(this.cmbYDArea1_SelectedIndexChanged);
            // chkYDMergeArea1
            this.chkYDMergeArea1.AutoSize = true;
            this.chkYDMergeArea1.Text = "备注区1和2合并打印";
            this.chkYDMergeArea1.Location = new System.Drawing.Point(120, 210);
            this.chkYDMergeArea1.Name = "chkYDMergeArea1";
            // tabSF
            this.tabSF.Controls.Add(this.chkSFELogistics);
            this.tabSF.Controls.Add(this.label7);
            this.tabSF.Controls.Add(this.txtSFPartnerId);
            this.tabSF.Controls.Add(this.label8);
            this.tabSF.Controls.Add(this.txtSFPwd);
            this.tabSF.Controls.Add(this.label9);
            this.tabSF.Controls.Add(this.txtSFAccount);
            this.tabSF.Controls.Add(this.label10);
            this.tabSF.Controls.Add(this.cmbExpressType);
            this.tabSF.Controls.Add(this.label11);
            this.tabSF.Controls.Add(this.cmbSFWareExplain);
            this.tabSF.Controls.Add(this.label12);
            this.tabSF.Controls.Add(this.txtSFWareKey);
            this.tabSF.Controls.Add(this.label13);
            this.tabSF.Controls.Add(this.cmbSFArea);
            this.tabSF.Controls.Add(this.rdoSFFM150);
            this.tabSF.Controls.Add(this.rdoSFFM180);
            this.tabSF.Controls.Add(this.rdoSFFM210);
            this.tabSF.Controls.Add(this.rdoSFFM130);
            this.tabSF.Controls.Add(this.chkSFExtend210);
            this.tabSF.Controls.Add(this.btnSFSenderAddress);
            this.tabSF.Text = "顺丰";
            this.tabSF.Padding = new System.Windows.Forms.Padding(3);
            this.tabSF.UseVisualStyleBackColor = true;
            this.tabSF.Name = "tabSF";
            // chkSFELogistics
            this.chkSFELogistics.AutoSize = true;
            this.chkSFELogistics.Text = "启用顺丰电子面单";
            this.chkSFELogistics.Location = new System.Drawing.Point(18, 14);
            this.chkSFELogistics.Name = "chkSFELogistics";
            // label7
            this.label7.AutoSize = true;
            this.label7.Text = "顾客编码";
            this.label7.Location = new System.Drawing.Point(18, 46);
            this.label7.Name = "label7";
            // txtSFPartnerId
            this.txtSFPartnerId.Location = new System.Drawing.Point(120, 42);
            this.txtSFPartnerId.Size = new System.Drawing.Size(240, 21);
            this.txtSFPartnerId.MustInput = true;
            this.txtSFPartnerId.NoInputMessage = "请输入顾客编码";
            this.txtSFPartnerId.MatchMessage = "格式错误，请重输";
            this.txtSFPartnerId.Name = "txtSFPartnerId";
            // label8
            this.label8.AutoSize = true;
            this.label8.Text = "校验码";
            this.label8.Location = new System.Drawing.Point(18, 74);
            this.label8.Name = "label8";
            // txtSFPwd
            this.txtSFPwd.Location = new System.Drawing.Point(120, 70);
            this.txtSFPwd.Size = new System.Drawing.Size(240, 21);
            this.txtSFPwd.MustInput = true;
            this.txtSFPwd.NoInputMessage = "请输入校验码";
            this.txtSFPwd.MatchMessage = "格式错误，请重输";
            this.txtSFPwd.Name = "txtSFPwd";
            // label9
            this.label9.AutoSize = true;
            this.label9.Text = "月结卡号";
            this.label9.Location = new System.Drawing.Point(18, 102);
            this.label9.Name = "label9";
            // txtSFAccount
            this.txtSFAccount.Location = new System.Drawing.Point(120, 98);
            this.txtSFAccount.Size = new System.Drawing.Size(240, 21);
            this.txtSFAccount.Name = "txtSFAccount";
            // label10
            this.label10.AutoSize = true;
            this.label10.Text = "产品类型";
            this.label10.Location = new System.Drawing.Point(18, 130);
            this.label10.Name = "label10";
            // cmbExpressType
            this.cmbExpressType.Location = new System.Drawing.Point(120, 126);
            this.cmbExpressType.Size = new System.Drawing.Size(240, 20);
            this.cmbExpressType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbExpressType.Name = "cmbExpressType";
            // label11
            this.label11.AutoSize = true;
            this.label11.Text = "托寄物来源";
            this.label11.Location = new System.Drawing.Point(18, 158);
            this.label11.Name = "label11";
            // cmbSFWareExplain
            this.cmbSFWareExplain.Location = new System.Drawing.Point(120, 154);
            this.cmbSFWareExplain.Size = new System.Drawing.Size(240, 20);
            this.cmbSFWareExplain.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbSFWareExplain.Name = "cmbSFWareExplain";
            // label12
            this.label12.AutoSize = true;
            this.label12.Text = "托寄物内容";
            this.label12.Location = new System.Drawing.Point(18, 186);
            this.label12.Name = "label12";
            // txtSFWareKey
            this.txtSFWareKey.Location = new System.Drawing.Point(120, 182);
            this.txtSFWareKey.Size = new System.Drawing.Size(240, 21);
            this.txtSFWareKey.Name = "txtSFWareKey";
            // label13
            this.label13.AutoSize = true;
            this.label13.Text = "备注区";
            this.label13.Location = new System.Drawing.Point(18, 214);
            this.label13.Name = "label13";
            // cmbSFArea
            this.cmbSFArea.Location = new System.Drawing.Point(120, 210);
            this.cmbSFArea.Size = new System.Drawing.Size(240, 20);
            this.cmbSFArea.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbSFArea.Name = "cmbSFArea";
            this.cmbSFArea.SelectedIndexChanged += new System.EventHandler(this.cmbYDArea1_SelectedIndexChanged);
            // rdoSFFM150
            this.rdoSFFM150.AutoSize = true;
            this.rdoSFFM150.Text = "M150mm";
            this.rdoSFFM150.Location = new System.Drawing.Point(120, 238);
            this.rdoSFFM150.Checked = true;
            this.rdoSFFM150.Name = "rdoSFFM150";
            this.rdoSFFM150.CheckedChanged += new System.EventHandler(this.rdoSF150_CheckedChanged);
            // rdoSFFM180
            this.rdoSFFM180.AutoSize = true;
            this.rdoSFFM180.Text = "M180mm";
            this.rdoSFFM180.Location = new System.Drawing.Point(182, 238);
            this.rdoSFFM180.Name = "rdoSFFM180";
            this.rdoSFFM180.CheckedChanged += new System.EventHandler(this.rdoSF150_CheckedChanged);
            // rdoSFFM210
            this.rdoSFFM210.AutoSize = true;
            this.rdoSFFM210.Text = "M210mm";
            this.rdoSFFM210.Location = new System.Drawing.Point(244, 238);
            this.rdoSFFM210.Name = "rdoSFFM210";
            this.rdoSFFM210.CheckedChanged += new System.EventHandler(this.rdoSF150_CheckedChanged);
            // rdoSFFM130
            this.rdoSFFM130.AutoSize = true;
            this.rdoSFFM130.Text = "M130mm";
            this.rdoSFFM130.Location = new System.Drawing.Point(306, 238);
            this.rdoSFFM130.Name = "rdoSFFM130";
            this.rdoSFFM130.CheckedChanged += new System.EventHandler(this.rdoSF150_CheckedChanged);
            // chkSFExtend210
            this.chkSFExtend210.AutoSize = true;
            this.chkSFExtend210.Text = "使用 210 宽幅面单";
            this.chkSFExtend210.Location = new System.Drawing.Point(120, 266);
            this.chkSFExtend210.Name = "chkSFExtend210";
            // btnSFSenderAddress
            this.btnSFSenderAddress.AutoSize = true;
            this.btnSFSenderAddress.Text = "寄件人地址（用于顺丰下单）";
            this.btnSFSenderAddress.Location = new System.Drawing.Point(120, 297);
            this.btnSFSenderAddress.Name = "btnSFSenderAddress";
            this.btnSFSenderAddress.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.btnSFSenderAddress_LinkClicked);
            // tabYtO
            this.tabYtO.Controls.Add(this.chkYTOELogistics);
            this.tabYtO.Controls.Add(this.label14);
            this.tabYtO.Controls.Add(this.txtYTOClientId);
            this.tabYtO.Controls.Add(this.label15);
            this.tabYtO.Controls.Add(this.txtYTOPartnerId);
            this.tabYtO.Controls.Add(this.label16);
            this.tabYtO.Controls.Add(this.cmbYTOWareExplain);
            this.tabYtO.Controls.Add(this.chkYTOExtend);
            this.tabYtO.Controls.Add(this.chkYTOExtend180);
            this.tabYtO.Controls.Add(this.chkYTOExtend130);
            this.tabYtO.Controls.Add(this.chkYTOPrintLogo);
            this.tabYtO.Controls.Add(this.chkYTOBuyerMessage);
            this.tabYtO.Controls.Add(this.chkYTOMemo);
            this.tabYtO.Text = "圆通";
            this.tabYtO.Padding = new System.Windows.Forms.Padding(3);
            this.tabYtO.UseVisualStyleBackColor = true;
            this.tabYtO.Name = "tabYtO";
            // chkYTOELogistics
            this.chkYTOELogistics.AutoSize = true;
            this.chkYTOELogistics.Text = "启用圆通电子面单";
            this.chkYTOELogistics.Location = new System.Drawing.Point(18, 14);
            this.chkYTOELogistics.Name = "chkYTOELogistics";
            // label14
            this.label14.AutoSize = true;
            this.label14.Text = "客户编码";
            this.label14.Location = new System.Drawing.Point(18, 46);
            this.label14.Name = "label14";
            // txtYTOClientId
            this.txtYTOClientId.Location = new System.Drawing.Point(120, 42);
            this.txtYTOClientId.Size = new System.Drawing.Size(240, 21);
            this.txtYTOClientId.MustInput = true;
            this.txtYTOClientId.NoInputMessage = "请输入客户编码";
            this.txtYTOClientId.MatchMessage = "格式错误，请重输";
            this.txtYTOClientId.Name = "txtYTOClientId";
            // label15
            this.label15.AutoSize = true;
            this.label15.Text = "密钥";
            this.label15.Location = new System.Drawing.Point(18, 74);
            this.label15.Name = "label15";
            // txtYTOPartnerId
            this.txtYTOPartnerId.Location = new System.Drawing.Point(120, 70);
            this.txtYTOPartnerId.Size = new System.Drawing.Size(240, 21);
            this.txtYTOPartnerId.MustInput = true;
            this.txtYTOPartnerId.NoInputMessage = "请输入密钥";
            this.txtYTOPartnerId.MatchMessage = "格式错误，请重输";
            this.txtYTOPartnerId.Name = "txtYTOPartnerId";
            // label16
            this.label16.AutoSize = true;
            this.label16.Text = "物品区内容";
            this.label16.Location = new System.Drawing.Point(18, 102);
            this.label16.Name = "label16";
            // cmbYTOWareExplain
            this.cmbYTOWareExplain.Location = new System.Drawing.Point(120, 98);
            this.cmbYTOWareExplain.Size = new System.Drawing.Size(240, 20);
            this.cmbYTOWareExplain.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbYTOWareExplain.Name = "cmbYTOWareExplain";
            // chkYTOExtend
            this.chkYTOExtend.AutoSize = true;
            this.chkYTOExtend.Text = "使用圆通扩展面单";
            this.chkYTOExtend.Location = new System.Drawing.Point(120, 126);
            this.chkYTOExtend.Name = "chkYTOExtend";
            this.chkYTOExtend.CheckedChanged += new System.EventHandler(this.chkYTOExtend_CheckedChanged);
            // chkYTOExtend180
            this.chkYTOExtend180.AutoSize = true;
            this.chkYTOExtend180.Text = "使用 180 标准面单";
            this.chkYTOExtend180.Location = new System.Drawing.Point(120, 154);
            this.chkYTOExtend180.Name = "chkYTOExtend180";
            this.chkYTOExtend180.CheckedChanged += new System.EventHandler(this.chkYTOExtend180_CheckedChanged);
            // chkYTOExtend130
            this.chkYTOExtend130.AutoSize = true;
            this.chkYTOExtend130.Text = "使用 130 标准面单";
            this.chkYTOExtend130.Location = new System.Drawing.Point(120, 182);
            this.chkYTOExtend130.Name = "chkYTOExtend130";
            this.chkYTOExtend130.CheckedChanged += new System.EventHandler(this.chkYTOExtend130_CheckedChanged);
            // chkYTOPrintLogo
            this.chkYTOPrintLogo.AutoSize = true;
            this.chkYTOPrintLogo.Text = "打印圆通标志";
            this.chkYTOPrintLogo.Location = new System.Drawing.Point(120, 210);
            this.chkYTOPrintLogo.Name = "chkYTOPrintLogo";
            // chkYTOBuyerMessage
            this.chkYTOBuyerMessage.AutoSize = true;
            this.chkYTOBuyerMessage.Text = "物品区加买家留言";
            this.chkYTOBuyerMessage.Location = new System.Drawing.Point(120, 238);
            this.chkYTOBuyerMessage.Name = "chkYTOBuyerMessage";
            // chkYTOMemo
            this.chkYTOMemo.AutoSize = true;
            this.chkYTOMemo.Text = "物品区加卖家备注";
            this.chkYTOMemo.Location = new System.Drawing.Point(120, 266);
            this.chkYTOMemo.Name = "chkYTOMemo";
            // tabSTO
            this.tabSTO.Controls.Add(this.chkSTOELogistics);
            this.tabSTO.Controls.Add(this.label17);
            this.tabSTO.Controls.Add(this.txtSTOSiteName);
            this.tabSTO.Controls.Add(this.label18);
            this.tabSTO.Controls.Add(this.txtSTOCusName);
            this.tabSTO.Controls.Add(this.label19);
            this.tabSTO.Controls.Add(this.txtSTOCusPwd);
            this.tabSTO.Text = "申通";
            this.tabSTO.Padding = new System.Windows.Forms.Padding(3);
            this.tabSTO.UseVisualStyleBackColor = true;
            this.tabSTO.Name = "tabSTO";
            // chkSTOELogistics
            this.chkSTOELogistics.AutoSize = true;
            this.chkSTOELogistics.Text = "启用申通电子面单";
            this.chkSTOELogistics.Location = new System.Drawing.Point(18, 14);
            this.chkSTOELogistics.Name = "chkSTOELogistics";
            // label17
            this.label17.AutoSize = true;
            this.label17.Text = "网点名称";
            this.label17.Location = new System.Drawing.Point(18, 46);
            this.label17.Name = "label17";
            // txtSTOSiteName
            this.txtSTOSiteName.Location = new System.Drawing.Point(120, 42);
            this.txtSTOSiteName.Size = new System.Drawing.Size(240, 21);
            this.txtSTOSiteName.MustInput = true;
            this.txtSTOSiteName.NoInputMessage = "请输入网点名称";
            this.txtSTOSiteName.MatchMessage = "格式错误，请重输";
            this.txtSTOSiteName.Name = "txtSTOSiteName";
            // label18
            this.label18.AutoSize = true;
            this.label18.Text = "客户名称";
            this.label18.Location = new System.Drawing.Point(18, 74);
            this.label18.Name = "label18";
            // txtSTOCusName
            this.txtSTOCusName.Location = new System.Drawing.Point(120, 70);
            this.txtSTOCusName.Size = new System.Drawing.Size(240, 21);
            this.txtSTOCusName.MustInput = true;
            this.txtSTOCusName.NoInputMessage = "请输入客户名称";
            this.txtSTOCusName.MatchMessage = "格式错误，请重输";
            this.txtSTOCusName.Name = "txtSTOCusName";
            // label19
            this.label19.AutoSize = true;
            this.label19.Text = "客户密码";
            this.label19.Location = new System.Drawing.Point(18, 102);
            this.label19.Name = "label19";
            // txtSTOCusPwd
            this.txtSTOCusPwd.Location = new System.Drawing.Point(120, 98);
            this.txtSTOCusPwd.Size = new System.Drawing.Size(240, 21);
            this.txtSTOCusPwd.MustInput = true;
            this.txtSTOCusPwd.NoInputMessage = "请输入客户密码";
            this.txtSTOCusPwd.MatchMessage = "格式错误，请重输";
            this.txtSTOCusPwd.Name = "txtSTOCusPwd";
            // tabUC
            this.tabUC.Controls.Add(this.chkUCELogistics);
            this.tabUC.Controls.Add(this.label20);
            this.tabUC.Controls.Add(this.txtUCCustomerId);
            this.tabUC.Controls.Add(this.label21);
            this.tabUC.Controls.Add(this.txtUCPwd);
            this.tabUC.Text = "优速";
            this.tabUC.Padding = new System.Windows.Forms.Padding(3);
            this.tabUC.UseVisualStyleBackColor = true;
            this.tabUC.Name = "tabUC";
            // chkUCELogistics
            this.chkUCELogistics.AutoSize = true;
            this.chkUCELogistics.Text = "启用优速电子面单";
            this.chkUCELogistics.Location = new System.Drawing.Point(18, 14);
            this.chkUCELogistics.Name = "chkUCELogistics";
            // label20
            this.label20.AutoSize = true;
            this.label20.Text = "客户编号";
            this.label20.Location = new System.Drawing.Point(18, 46);
            this.label20.Name = "label20";
            // txtUCCustomerId
            this.txtUCCustomerId.Location = new System.Drawing.Point(120, 42);
            this.txtUCCustomerId.Size = new System.Drawing.Size(240, 21);
            this.txtUCCustomerId.MustInput = true;
            this.txtUCCustomerId.NoInputMessage = "请输入客户编号";
            this.txtUCCustomerId.MatchMessage = "格式错误，请重输";
            this.txtUCCustomerId.Name = "txtUCCustomerId";
            // label21
            this.label21.AutoSize = true;
            this.label21.Text = "密码";
            this.label21.Location = new System.Drawing.Point(18, 74);
            this.label21.Name = "label21";
            // txtUCPwd
            this.txtUCPwd.Location = new System.Drawing.Point(120, 70);
            this.txtUCPwd.Size = new System.Drawing.Size(240, 21);
            this.txtUCPwd.MustInput = true;
            this.txtUCPwd.NoInputMessage = "请输入密码";
            this.txtUCPwd.MatchMessage = "格式错误，请重输";
            this.txtUCPwd.Name = "txtUCPwd";
            // tabHTKY
            this.tabHTKY.Controls.Add(this.chkHTKYELogistics);
            this.tabHTKY.Controls.Add(this.label22);
            this.tabHTKY.Controls.Add(this.txtHTKYParternId);
            this.tabHTKY.Controls.Add(this.label23);
            this.tabHTKY.Controls.Add(this.txtHTKYPassword);
            this.tabHTKY.Controls.Add(this.rdoHTKY180mm);
            this.tabHTKY.Controls.Add(this.rdoHTKY170mm);
            this.tabHTKY.Text = "百世";
            this.tabHTKY.Padding = new System.Windows.Forms.Padding(3);
            this.tabHTKY.UseVisualStyleBackColor = true;
            this.tabHTKY.Name = "tabHTKY";
            // chkHTKYELogistics
            this.chkHTKYELogistics.AutoSize = true;
            this.chkHTKYELogistics.Text = "启用百世电子面单";
            this.chkHTKYELogistics.Location = new System.Drawing.Point(18, 14);
            this.chkHTKYELogistics.Name = "chkHTKYELogistics";
            // label22
            this.label22.AutoSize = true;
            this.label22.Text = "合作商编号";
            this.label22.Location = new System.Drawing.Point(18, 46);
            this.label22.Name = "label22";
            // txtHTKYParternId
            this.txtHTKYParternId.Location = new System.Drawing.Point(120, 42);
            this.txtHTKYParternId.Size = new System.Drawing.Size(240, 21);
            this.txtHTKYParternId.MustInput = true;
            this.txtHTKYParternId.NoInputMessage = "请输入合作商编号";
            this.txtHTKYParternId.MatchMessage = "格式错误，请重输";
            this.txtHTKYParternId.Name = "txtHTKYParternId";
            // label23
            this.label23.AutoSize = true;
            this.label23.Text = "密码";
            this.label23.Location = new System.Drawing.Point(18, 74);
            this.label23.Name = "label23";
            // txtHTKYPassword
            this.txtHTKYPassword.Location = new System.Drawing.Point(120, 70);
            this.txtHTKYPassword.Size = new System.Drawing.Size(240, 21);
            this.txtHTKYPassword.MustInput = true;
            this.txtHTKYPassword.NoInputMessage = "请输入密码";
            this.txtHTKYPassword.MatchMessage = "格式错误，请重输";
            this.txtHTKYPassword.Name = "txtHTKYPassword";
            // rdoHTKY180mm
            this.rdoHTKY180mm.AutoSize = true;
            this.rdoHTKY180mm.Text = "180mm 面单";
            this.rdoHTKY180mm.Location = new System.Drawing.Point(120, 98);
            this.rdoHTKY180mm.Checked = true;
            this.rdoHTKY180mm.Name = "rdoHTKY180mm";
            // rdoHTKY170mm
            this.rdoHTKY170mm.AutoSize = true;
            this.rdoHTKY170mm.Text = "170mm 面单";
            this.rdoHTKY170mm.Location = new System.Drawing.Point(240, 98);
            this.rdoHTKY170mm.Name = "rdoHTKY170mm";
            // tabZTO
            this.tabZTO.Controls.Add(this.chkZTOELogistics);
            this.tabZTO.Controls.Add(this.label24);
            this.tabZTO.Controls.Add(this.txtZTOPartnerId);
            this.tabZTO.Controls.Add(this.label25);
            this.tabZTO.Controls.Add(this.txtZTOPassword);
            this.tabZTO.Controls.Add(this.rdoZTO180mm);
            this.tabZTO.Controls.Add(this.rdoZTO190mm);
            this.tabZTO.Text = "中通";
            this.tabZTO.Padding = new System.Windows.Forms.Padding(3);
            this.tabZTO.UseVisualStyleBackColor = true;
            this.tabZTO.Name = "tabZTO";
            // chkZTOELogistics
            this.chkZTOELogistics.AutoSize = true;
            this.chkZTOELogistics.Text = "启用中通电子面单";
            this.chkZTOELogistics.Location = new System.Drawing.Point(18, 14);
            this.chkZTOELogistics.Name = "chkZTOELogistics";
            // label24
            this.label24.AutoSize = true;
            this.label24.Text = "合作商编号";
            this.label24.Location = new System.Drawing.Point(18, 46);
            this.label24.Name = "label24";
            // txtZTOPartnerId
            this.txtZTOPartnerId.Location = new System.Drawing.Point(120, 42);
            this.txtZTOPartnerId.Size = new System.Drawing.Size(240, 21);
            this.txtZTOPartnerId.MustInput = true;
            this.txtZTOPartnerId.NoInputMessage = "请输入合作商编号";
            this.txtZTOPartnerId.MatchMessage = "格式错误，请重输";
            this.txtZTOPartnerId.Name = "txtZTOPartnerId";
            // label25
            this.label25.AutoSize = true;
            this.label25.Text = "密码";
            this.label25.Location = new System.Drawing.Point(18, 74);
            this.label25.Name = "label25";
            // txtZTOPassword
            this.txtZTOPassword.Location = new System.Drawing.Point(120, 70);
            this.txtZTOPassword.Size = new System.Drawing.Size(240, 21);
            this.txtZTOPassword.MustInput = true;
            this.txtZTOPassword.NoInputMessage = "请输入密码";
            this.txtZTOPassword.MatchMessage = "格式错误，请重输";
            this.txtZTOPassword.Name = "txtZTOPassword";
            // rdoZTO180mm
            this.rdoZTO180mm.AutoSize = true;
            this.rdoZTO180mm.Text = "180mm 面单";
            this.rdoZTO180mm.Location = new System.Drawing.Point(120, 98);
            this.rdoZTO180mm.Checked = true;
            this.rdoZTO180mm.Name = "rdoZTO180mm";
            // rdoZTO190mm
            this.rdoZTO190mm.AutoSize = true;
            this.rdoZTO190mm.Text = "190mm 面单";
            this.rdoZTO190mm.Location = new System.Drawing.Point(240, 98);
            this.rdoZTO190mm.Name = "rdoZTO190mm";
            // tabJD
            this.tabJD.Controls.Add(this.chkJDELogistics);
            this.tabJD.Controls.Add(this.label26);
            this.tabJD.Controls.Add(this.cmbJDShops);
            this.tabJD.Controls.Add(this.btnJDAuth);
            this.tabJD.Controls.Add(this.label27);
            this.tabJD.Controls.Add(this.txtJDCustomerId);
            this.tabJD.Controls.Add(this.label28);
            this.tabJD.Controls.Add(this.cmbJDTransType);
            this.tabJD.Controls.Add(this.label29);
            this.tabJD.Controls.Add(this.cmbJDPickMethod);
            this.tabJD.Controls.Add(this.label30);
            this.tabJD.Controls.Add(this.cmbJDProvince);
            this.tabJD.Controls.Add(this.label31);
            this.tabJD.Controls.Add(this.cmbJDCity);
            this.tabJD.Controls.Add(this.label32);
            this.tabJD.Controls.Add(this.cmbJDCounty);
            this.tabJD.Controls.Add(this.label33);
            this.tabJD.Controls.Add(this.cmbJDTown);
            this.tabJD.Controls.Add(this.label34);
            this.tabJD.Controls.Add(this.txtJDWareKey);
            this.tabJD.Text = "京东";
            this.tabJD.Padding = new System.Windows.Forms.Padding(3);
            this.tabJD.UseVisualStyleBackColor = true;
            this.tabJD.Name = "tabJD";
            // chkJDELogistics
            this.chkJDELogistics.AutoSize = true;
            this.chkJDELogistics.Text = "启用京东快递电子面单";
            this.chkJDELogistics.Location = new System.Drawing.Point(18, 14);
            this.chkJDELogistics.Name = "chkJDELogistics";
            // label26
            this.label26.AutoSize = true;
            this.label26.Text = "京东店铺";
            this.label26.Location = new System.Drawing.Point(18, 46);
            this.label26.Name = "label26";
            // cmbJDShops
            this.cmbJDShops.Location = new System.Drawing.Point(120, 42);
            this.cmbJDShops.Size = new System.Drawing.Size(240, 20);
            this.cmbJDShops.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbJDShops.Name = "cmbJDShops";
            this.cmbJDShops.SelectedIndexChanged += new System.EventHandler(this.cmbJDShops_SelectedIndexChanged);
            // btnJDAuth
            this.btnJDAuth.AutoSize = true;
            this.btnJDAuth.Text = "使用自研应用授权";
            this.btnJDAuth.Location = new System.Drawing.Point(120, 73);
            this.btnJDAuth.Name = "btnJDAuth";
            this.btnJDAuth.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.btnJDAuth_LinkClicked);
            // label27
            this.label27.AutoSize = true;
            this.label27.Text = "商家编码";
            this.label27.Location = new System.Drawing.Point(18, 102);
            this.label27.Name = "label27";
            // txtJDCustomerId
            this.txtJDCustomerId.Location = new System.Drawing.Point(120, 98);
            this.txtJDCustomerId.Size = new System.Drawing.Size(240, 21);
            this.txtJDCustomerId.MustInput = true;
            this.txtJDCustomerId.NoInputMessage = "请输入商家编码";
            this.txtJDCustomerId.MatchMessage = "格式错误，请重输";
            this.txtJDCustomerId.Name = "txtJDCustomerId";
            // label28
            this.label28.AutoSize = true;
            this.label28.Text = "运输类型";
            this.label28.Location = new System.Drawing.Point(18, 130);
            this.label28.Name = "label28";
            // cmbJDTransType
            this.cmbJDTransType.Location = new System.Drawing.Point(120, 126);
            this.cmbJDTransType.Size = new System.Drawing.Size(240, 20);
            this.cmbJDTransType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbJDTransType.Name = "cmbJDTransType";
            // label29
            this.label29.AutoSize = true;
            this.label29.Text = "取件方式";
            this.label29.Location = new System.Drawing.Point(18, 158);
            this.label29.Name = "label29";
            // cmbJDPickMethod
            this.cmbJDPickMethod.Location = new System.Drawing.Point(120, 154);
            this.cmbJDPickMethod.Size = new System.Drawing.Size(240, 20);
            this.cmbJDPickMethod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbJDPickMethod.Name = "cmbJDPickMethod";
            // label30
            this.label30.AutoSize = true;
            this.label30.Text = "发货省份";
            this.label30.Location = new System.Drawing.Point(18, 186);
            this.label30.Name = "label30";
            // cmbJDProvince
            this.cmbJDProvince.Location = new System.Drawing.Point(120, 182);
            this.cmbJDProvince.Size = new System.Drawing.Size(240, 20);
            this.cmbJDProvince.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbJDProvince.Name = "cmbJDProvince";
            this.cmbJDProvince.SelectedIndexChanged += new System.EventHandler(this.cmbJDProvince_SelectedIndexChanged);
            // label31
            this.label31.AutoSize = true;
            this.label31.Text = "城市";
            this.label31.Location = new System.Drawing.Point(18, 214);
            this.label31.Name = "label31";
            // cmbJDCity
            this.cmbJDCity.Location = new System.Drawing.Point(120, 210);
            this.cmbJDCity.Size = new System.Drawing.Size(240, 20);
            this.cmbJDCity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbJDCity.Name = "cmbJDCity";
            this.cmbJDCity.SelectedIndexChanged += new System.EventHandler(this.cmbJDCity_SelectedIndexChanged);
            // label32
            this.label32.AutoSize = true;
            this.label32.Text = "区县";
            this.label32.Location = new System.Drawing.Point(18, 242);
            this.label32.Name = "label32";
            // cmbJDCounty
            this.cmbJDCounty.Location = new System.Drawing.Point(120, 238);
            this.cmbJDCounty.Size = new System.Drawing.Size(240, 20);
            this.cmbJDCounty.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbJDCounty.Name = "cmbJDCounty";
            this.cmbJDCounty.SelectedIndexChanged += new System.EventHandler(this.cmbJDCounty_SelectedIndexChanged);
            // label33
            this.label33.AutoSize = true;
            this.label33.Text = "乡镇";
            this.label33.Location = new System.Drawing.Point(18, 270);
            this.label33.Name = "label33";
            // cmbJDTown
            this.cmbJDTown.Location = new System.Drawing.Point(120, 266);
            this.cmbJDTown.Size = new System.Drawing.Size(240, 20);
            this.cmbJDTown.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbJDTown.Name = "cmbJDTown";
            this.cmbJDTown.SelectedIndexChanged += new System.EventHandler(this.cmbJDTown_SelectedIndexChanged);
            // label34
            this.label34.AutoSize = true;
            this.label34.Text = "托寄物内容";
            this.label34.Location = new System.Drawing.Point(18, 298);
            this.label34.Name = "label34";
            // txtJDWareKey
            this.txtJDWareKey.Location = new System.Drawing.Point(120, 294);
            this.txtJDWareKey.Size = new System.Drawing.Size(240, 21);
            this.txtJDWareKey.MustInput = true;
            this.txtJDWareKey.NoInputMessage = "请输入托寄物内容";
            this.txtJDWareKey.MatchMessage = "格式错误，请重输";
            this.txtJDWareKey.Name = "txtJDWareKey";
            // tabKYSY
            this.tabKYSY.Controls.Add(this.chkKYSYELogistics);
            this.tabKYSY.Controls.Add(this.label35);
            this.tabKYSY.Controls.Add(this.txtKYSYClientId);
            this.tabKYSY.Controls.Add(this.label36);
            this.tabKYSY.Controls.Add(this.txtKYSYMonthCardNo);
            this.tabKYSY.Controls.Add(this.label37);
            this.tabKYSY.Controls.Add(this.ddlKYSYServiceMode);
            this.tabKYSY.Controls.Add(this.label38);
            this.tabKYSY.Controls.Add(this.txtKYSYWareKey);
            this.tabKYSY.Controls.Add(this.rdoKYSY210);
            this.tabKYSY.Controls.Add(this.rdoKYSY136);
            this.tabKYSY.Text = "跨越";
            this.tabKYSY.Padding = new System.Windows.Forms.Padding(3);
            this.tabKYSY.UseVisualStyleBackColor = true;
            this.tabKYSY.Name = "tabKYSY";
            // chkKYSYELogistics
            this.chkKYSYELogistics.AutoSize = true;
            this.chkKYSYELogistics.Text = "启用跨越速运电子面单";
            this.chkKYSYELogistics.Location = new System.Drawing.Point(18, 14);
            this.chkKYSYELogistics.Name = "chkKYSYELogistics";
            // label35
            this.label35.AutoSize = true;
            this.label35.Text = "客户编码";
            this.label35.Location = new System.Drawing.Point(18, 46);
            this.label35.Name = "label35";
            // txtKYSYClientId
            this.txtKYSYClientId.Location = new System.Drawing.Point(120, 42);
            this.txtKYSYClientId.Size = new System.Drawing.Size(240, 21);
            this.txtKYSYClientId.MustInput = true;
            this.txtKYSYClientId.NoInputMessage = "请输入客户编码";
            this.txtKYSYClientId.MatchMessage = "格式错误，请重输";
            this.txtKYSYClientId.Name = "txtKYSYClientId";
            // label36
            this.label36.AutoSize = true;
            this.label36.Text = "月结卡号";
            this.label36.Location = new System.Drawing.Point(18, 74);
            this.label36.Name = "label36";
            // txtKYSYMonthCardNo
            this.txtKYSYMonthCardNo.Location = new System.Drawing.Point(120, 70);
            this.txtKYSYMonthCardNo.Size = new System.Drawing.Size(240, 21);
            this.txtKYSYMonthCardNo.Name = "txtKYSYMonthCardNo";
            // label37
            this.label37.AutoSize = true;
            this.label37.Text = "服务方式";
            this.label37.Location = new System.Drawing.Point(18, 102);
            this.label37.Name = "label37";
            // ddlKYSYServiceMode
            this.ddlKYSYServiceMode.Location = new System.Drawing.Point(120, 98);
            this.ddlKYSYServiceMode.Size = new System.Drawing.Size(240, 20);
            this.ddlKYSYServiceMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ddlKYSYServiceMode.Name = "ddlKYSYServiceMode";
            // label38
            this.label38.AutoSize = true;
            this.label38.Text = "托寄物内容";
            this.label38.Location = new System.Drawing.Point(18, 130);
            this.label38.Name = "label38";
            // txtKYSYWareKey
            this.txtKYSYWareKey.Location = new System.Drawing.Point(120, 126);
            this.txtKYSYWareKey.Size = new System.Drawing.Size(240, 21);
            this.txtKYSYWareKey.MustInput = true;
            this.txtKYSYWareKey.NoInputMessage = "请输入托寄物内容";
            this.txtKYSYWareKey.MatchMessage = "格式错误，请重输";
            this.txtKYSYWareKey.Name = "txtKYSYWareKey";
            // rdoKYSY210
            this.rdoKYSY210.AutoSize = true;
            this.rdoKYSY210.Text = "210mm 面单";
            this.rdoKYSY210.Location = new System.Drawing.Point(120, 154);
            this.rdoKYSY210.Checked = true;
            this.rdoKYSY210.Name = "rdoKYSY210";
            this.rdoKYSY210.CheckedChanged += new System.EventHandler(this.rdoKYSY136_CheckedChanged);
            // rdoKYSY136
            this.rdoKYSY136.AutoSize = true;
            this.rdoKYSY136.Text = "136mm 面单";
            this.rdoKYSY136.Location = new System.Drawing.Point(240, 154);
            this.rdoKYSY136.Name = "rdoKYSY136";
            this.rdoKYSY136.CheckedChanged += new System.EventHandler(this.rdoKYSY136_CheckedChanged);
            // DlgELogistics
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(520, 430);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.pnlButtonBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.Name = "DlgELogistics";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "非菜鸟电子面单配置";
            this.Load += new System.EventHandler(this.DlgELogistics_Load);
            this.tabKYSY.ResumeLayout(false);
            this.tabKYSY.PerformLayout();
            this.tabJD.ResumeLayout(false);
            this.tabJD.PerformLayout();
            this.tabZTO.ResumeLayout(false);
            this.tabZTO.PerformLayout();
            this.tabHTKY.ResumeLayout(false);
            this.tabHTKY.PerformLayout();
            this.tabUC.ResumeLayout(false);
            this.tabUC.PerformLayout();
            this.tabSTO.ResumeLayout(false);
            this.tabSTO.PerformLayout();
            this.tabYtO.ResumeLayout(false);
            this.tabYtO.PerformLayout();
            this.tabSF.ResumeLayout(false);
            this.tabSF.PerformLayout();
            this.tabYunda.ResumeLayout(false);
            this.tabYunda.PerformLayout();
            this.tabControl1.ResumeLayout(false);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.pnlButtonBar.ResumeLayout(false);
            this.pnlButtonBar.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
