namespace Evmenia.DranoNo.Windows.WinForms
{
    partial class DlgWLBSFService
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlButtonBar = new System.Windows.Forms.TableLayoutPanel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabMain = new System.Windows.Forms.TabPage();
            this.grpOther = new System.Windows.Forms.GroupBox();
            this.panelOther = new System.Windows.Forms.FlowLayoutPanel();
            this.chkDeliveryHeavy = new System.Windows.Forms.CheckBox();
            this.chkPriorDelivery = new System.Windows.Forms.CheckBox();
            this.chkVIP = new System.Windows.Forms.CheckBox();
            this.chkReceiverPay = new System.Windows.Forms.CheckBox();
            this.separator3 = new System.Windows.Forms.Panel();
            this.grpInsure = new System.Windows.Forms.GroupBox();
            this.txtInsure = new Evmenia.DranoNo.Windows.WinForms.FormatTextBox();
            this.chkInsure = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.separator2 = new System.Windows.Forms.Panel();
            this.grpPaymentType = new System.Windows.Forms.GroupBox();
            this.radioButton4 = new System.Windows.Forms.RadioButton();
            this.radioButton3 = new System.Windows.Forms.RadioButton();
            this.radioButton2 = new System.Windows.Forms.RadioButton();
            this.radioButton1 = new System.Windows.Forms.RadioButton();
            this.separator1 = new System.Windows.Forms.Panel();
            this.grpCOD = new System.Windows.Forms.GroupBox();
            this.chkCODUseOrderMoney = new System.Windows.Forms.CheckBox();
            this.txtCodValue = new Evmenia.DranoNo.Windows.WinForms.FormatTextBox();
            this.chkCOD = new System.Windows.Forms.CheckBox();
            this.panel4 = new System.Windows.Forms.Panel();
            this.chkApplyToAllLine = new System.Windows.Forms.CheckBox();
            this.pnlButtonBar.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabMain.SuspendLayout();
            this.grpOther.SuspendLayout();
            this.panelOther.SuspendLayout();
            this.grpInsure.SuspendLayout();
            this.grpPaymentType.SuspendLayout();
            this.grpCOD.SuspendLayout();
            this.panel4.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlButtonBar
            // 
            this.pnlButtonBar.ColumnCount = 1;
            this.pnlButtonBar.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.pnlButtonBar.Controls.Add(this.flowLayoutPanel1, 0, 0);
            this.pnlButtonBar.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlButtonBar.Location = new System.Drawing.Point(0, 600);
            this.pnlButtonBar.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.pnlButtonBar.Name = "pnlButtonBar";
            this.pnlButtonBar.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.pnlButtonBar.RowCount = 1;
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 140F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 140F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 140F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 140F));
            this.pnlButtonBar.Size = new System.Drawing.Size(728, 140);
            this.pnlButtonBar.TabIndex = 5;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.Controls.Add(this.btnOK);
            this.flowLayoutPanel1.Controls.Add(this.btnCancel);
            this.flowLayoutPanel1.Location = new System.Drawing.Point(144, 12);
            this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(440, 116);
            this.flowLayoutPanel1.TabIndex = 0;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnOK.AutoSize = true;
            this.btnOK.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_Check;
            this.btnOK.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnOK.Location = new System.Drawing.Point(20, 20);
            this.btnOK.Margin = new System.Windows.Forms.Padding(20, 20, 20, 20);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(180, 76);
            this.btnOK.TabIndex = 11;
            this.btnOK.Text = "确定(&A)";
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
            this.btnCancel.Location = new System.Drawing.Point(240, 20);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(20, 20, 20, 20);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(180, 76);
            this.btnCancel.TabIndex = 12;
            this.btnCancel.TabStop = false;
            this.btnCancel.Text = "取消(&C)";
            this.btnCancel.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.tabControl1);
            this.panel1.Controls.Add(this.panel4);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.panel1.Name = "panel1";
            this.panel1.Padding = new System.Windows.Forms.Padding(12, 12, 12, 12);
            this.panel1.Size = new System.Drawing.Size(728, 600);
            this.panel1.TabIndex = 0;
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabMain);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Location = new System.Drawing.Point(12, 12);
            this.tabControl1.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(704, 530);
            this.tabControl1.TabIndex = 0;
            // 
            // tabMain
            // 
            this.tabMain.Controls.Add(this.grpOther);
            this.tabMain.Controls.Add(this.separator3);
            this.tabMain.Controls.Add(this.grpInsure);
            this.tabMain.Controls.Add(this.separator2);
            this.tabMain.Controls.Add(this.grpPaymentType);
            this.tabMain.Controls.Add(this.separator1);
            this.tabMain.Controls.Add(this.grpCOD);
            this.tabMain.Location = new System.Drawing.Point(8, 39);
            this.tabMain.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.tabMain.Name = "tabMain";
            this.tabMain.Padding = new System.Windows.Forms.Padding(20, 20, 20, 20);
            this.tabMain.Size = new System.Drawing.Size(688, 483);
            this.tabMain.TabIndex = 0;
            this.tabMain.Text = "物流服务";
            this.tabMain.UseVisualStyleBackColor = true;
            // 
            // grpOther
            // 
            this.grpOther.Controls.Add(this.panelOther);
            this.grpOther.Dock = System.Windows.Forms.DockStyle.Top;
            this.grpOther.Location = new System.Drawing.Point(20, 366);
            this.grpOther.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.grpOther.Name = "grpOther";
            this.grpOther.Padding = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.grpOther.Size = new System.Drawing.Size(648, 100);
            this.grpOther.TabIndex = 13;
            this.grpOther.TabStop = false;
            this.grpOther.Tag = "";
            this.grpOther.Text = "其他服务";
            // 
            // panelOther
            // 
            this.panelOther.Controls.Add(this.chkDeliveryHeavy);
            this.panelOther.Controls.Add(this.chkPriorDelivery);
            this.panelOther.Controls.Add(this.chkVIP);
            this.panelOther.Controls.Add(this.chkReceiverPay);
            this.panelOther.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelOther.Location = new System.Drawing.Point(6, 34);
            this.panelOther.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.panelOther.Name = "panelOther";
            this.panelOther.Padding = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.panelOther.Size = new System.Drawing.Size(636, 60);
            this.panelOther.TabIndex = 0;
            // 
            // chkDeliveryHeavy
            // 
            this.chkDeliveryHeavy.AutoSize = true;
            this.chkDeliveryHeavy.Location = new System.Drawing.Point(12, 12);
            this.chkDeliveryHeavy.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.chkDeliveryHeavy.Name = "chkDeliveryHeavy";
            this.chkDeliveryHeavy.Size = new System.Drawing.Size(138, 28);
            this.chkDeliveryHeavy.TabIndex = 9;
            this.chkDeliveryHeavy.Tag = "DELIVERY-HEAVY";
            this.chkDeliveryHeavy.Text = "重包入户";
            this.chkDeliveryHeavy.UseVisualStyleBackColor = true;
            // 
            // chkPriorDelivery
            // 
            this.chkPriorDelivery.AutoSize = true;
            this.chkPriorDelivery.Location = new System.Drawing.Point(162, 12);
            this.chkPriorDelivery.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.chkPriorDelivery.Name = "chkPriorDelivery";
            this.chkPriorDelivery.Size = new System.Drawing.Size(114, 28);
            this.chkPriorDelivery.TabIndex = 10;
            this.chkPriorDelivery.Tag = "SVC-PRIOR-DELIVERY";
            this.chkPriorDelivery.Text = "优先送";
            this.chkPriorDelivery.UseVisualStyleBackColor = true;
            // 
            // chkVIP
            // 
            this.chkVIP.AutoSize = true;
            this.chkVIP.Location = new System.Drawing.Point(288, 12);
            this.chkVIP.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.chkVIP.Name = "chkVIP";
            this.chkVIP.Size = new System.Drawing.Size(126, 28);
            this.chkVIP.TabIndex = 10;
            this.chkVIP.Tag = "SVC-VIP";
            this.chkVIP.Text = "VIP专享";
            this.chkVIP.UseVisualStyleBackColor = true;
            // 
            // chkReceiverPay
            // 
            this.chkReceiverPay.AutoSize = true;
            this.chkReceiverPay.Location = new System.Drawing.Point(426, 12);
            this.chkReceiverPay.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.chkReceiverPay.Name = "chkReceiverPay";
            this.chkReceiverPay.Size = new System.Drawing.Size(90, 28);
            this.chkReceiverPay.TabIndex = 11;
            this.chkReceiverPay.Tag = "SVC-RECEIVER-PAY";
            this.chkReceiverPay.Text = "到付";
            this.chkReceiverPay.UseVisualStyleBackColor = true;
            // 
            // separator3
            // 
            this.separator3.Dock = System.Windows.Forms.DockStyle.Top;
            this.separator3.Location = new System.Drawing.Point(20, 350);
            this.separator3.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.separator3.Name = "separator3";
            this.separator3.Size = new System.Drawing.Size(648, 16);
            this.separator3.TabIndex = 12;
            this.separator3.Tag = "SVC-INSURE";
            // 
            // grpInsure
            // 
            this.grpInsure.Controls.Add(this.txtInsure);
            this.grpInsure.Controls.Add(this.chkInsure);
            this.grpInsure.Controls.Add(this.label1);
            this.grpInsure.Dock = System.Windows.Forms.DockStyle.Top;
            this.grpInsure.Location = new System.Drawing.Point(20, 250);
            this.grpInsure.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.grpInsure.Name = "grpInsure";
            this.grpInsure.Padding = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.grpInsure.Size = new System.Drawing.Size(648, 100);
            this.grpInsure.TabIndex = 10;
            this.grpInsure.TabStop = false;
            this.grpInsure.Tag = "SVC-INSURE";
            this.grpInsure.Text = "保价";
            // 
            // txtInsure
            // 
            this.txtInsure.Location = new System.Drawing.Point(146, 44);
            this.txtInsure.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.txtInsure.Match = "num+";
            this.txtInsure.MatchMessage = "格式错误，请重输";
            this.txtInsure.MustInput = true;
            this.txtInsure.Name = "txtInsure";
            this.txtInsure.NoInputMessage = "请输入";
            this.txtInsure.Size = new System.Drawing.Size(90, 35);
            this.txtInsure.TabIndex = 7;
            this.txtInsure.Text = "0";
            // 
            // chkInsure
            // 
            this.chkInsure.AutoSize = true;
            this.chkInsure.Location = new System.Drawing.Point(16, 48);
            this.chkInsure.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.chkInsure.Name = "chkInsure";
            this.chkInsure.Size = new System.Drawing.Size(138, 28);
            this.chkInsure.TabIndex = 9;
            this.chkInsure.Text = "保价费：";
            this.chkInsure.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.label1.Location = new System.Drawing.Point(252, 50);
            this.label1.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(298, 24);
            this.label1.TabIndex = 10;
            this.label1.Text = "(保价标准请咨询快递公司)";
            // 
            // separator2
            // 
            this.separator2.Dock = System.Windows.Forms.DockStyle.Top;
            this.separator2.Location = new System.Drawing.Point(20, 234);
            this.separator2.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.separator2.Name = "separator2";
            this.separator2.Size = new System.Drawing.Size(648, 16);
            this.separator2.TabIndex = 11;
            this.separator2.Tag = "PAYMENT-TYPE";
            // 
            // grpPaymentType
            // 
            this.grpPaymentType.Controls.Add(this.radioButton4);
            this.grpPaymentType.Controls.Add(this.radioButton3);
            this.grpPaymentType.Controls.Add(this.radioButton2);
            this.grpPaymentType.Controls.Add(this.radioButton1);
            this.grpPaymentType.Dock = System.Windows.Forms.DockStyle.Top;
            this.grpPaymentType.Location = new System.Drawing.Point(20, 134);
            this.grpPaymentType.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.grpPaymentType.Name = "grpPaymentType";
            this.grpPaymentType.Padding = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.grpPaymentType.Size = new System.Drawing.Size(648, 100);
            this.grpPaymentType.TabIndex = 1;
            this.grpPaymentType.TabStop = false;
            this.grpPaymentType.Tag = "PAYMENT-TYPE";
            this.grpPaymentType.Text = "付款方式";
            // 
            // radioButton4
            // 
            this.radioButton4.AutoSize = true;
            this.radioButton4.Location = new System.Drawing.Point(334, 46);
            this.radioButton4.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.radioButton4.Name = "radioButton4";
            this.radioButton4.Size = new System.Drawing.Size(137, 28);
            this.radioButton4.TabIndex = 7;
            this.radioButton4.TabStop = true;
            this.radioButton4.Tag = "THIRD-PARTY-PAY";
            this.radioButton4.Text = "第三方付";
            this.radioButton4.UseVisualStyleBackColor = true;
            // 
            // radioButton3
            // 
            this.radioButton3.AutoSize = true;
            this.radioButton3.Location = new System.Drawing.Point(228, 46);
            this.radioButton3.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.radioButton3.Name = "radioButton3";
            this.radioButton3.Size = new System.Drawing.Size(89, 28);
            this.radioButton3.TabIndex = 7;
            this.radioButton3.TabStop = true;
            this.radioButton3.Tag = "RECEIVER-PAY";
            this.radioButton3.Text = "到付";
            this.radioButton3.UseVisualStyleBackColor = true;
            // 
            // radioButton2
            // 
            this.radioButton2.AutoSize = true;
            this.radioButton2.Checked = true;
            this.radioButton2.Location = new System.Drawing.Point(122, 46);
            this.radioButton2.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.radioButton2.Name = "radioButton2";
            this.radioButton2.Size = new System.Drawing.Size(89, 28);
            this.radioButton2.TabIndex = 7;
            this.radioButton2.TabStop = true;
            this.radioButton2.Tag = "MONTHLY";
            this.radioButton2.Text = "月结";
            this.radioButton2.UseVisualStyleBackColor = true;
            // 
            // radioButton1
            // 
            this.radioButton1.AutoSize = true;
            this.radioButton1.Location = new System.Drawing.Point(16, 46);
            this.radioButton1.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.radioButton1.Name = "radioButton1";
            this.radioButton1.Size = new System.Drawing.Size(89, 28);
            this.radioButton1.TabIndex = 7;
            this.radioButton1.TabStop = true;
            this.radioButton1.Tag = "ON-DELIVERY";
            this.radioButton1.Text = "现结";
            this.radioButton1.UseVisualStyleBackColor = true;
            // 
            // separator1
            // 
            this.separator1.Dock = System.Windows.Forms.DockStyle.Top;
            this.separator1.Location = new System.Drawing.Point(20, 118);
            this.separator1.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.separator1.Name = "separator1";
            this.separator1.Size = new System.Drawing.Size(648, 16);
            this.separator1.TabIndex = 9;
            this.separator1.Tag = "SVC-COD";
            // 
            // grpCOD
            // 
            this.grpCOD.Controls.Add(this.chkCODUseOrderMoney);
            this.grpCOD.Controls.Add(this.txtCodValue);
            this.grpCOD.Controls.Add(this.chkCOD);
            this.grpCOD.Dock = System.Windows.Forms.DockStyle.Top;
            this.grpCOD.Location = new System.Drawing.Point(20, 20);
            this.grpCOD.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.grpCOD.Name = "grpCOD";
            this.grpCOD.Padding = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.grpCOD.Size = new System.Drawing.Size(648, 98);
            this.grpCOD.TabIndex = 0;
            this.grpCOD.TabStop = false;
            this.grpCOD.Tag = "SVC-COD";
            this.grpCOD.Text = "代收货款(含邮费)";
            // 
            // chkCODUseOrderMoney
            // 
            this.chkCODUseOrderMoney.AutoSize = true;
            this.chkCODUseOrderMoney.Location = new System.Drawing.Point(282, 48);
            this.chkCODUseOrderMoney.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.chkCODUseOrderMoney.Name = "chkCODUseOrderMoney";
            this.chkCODUseOrderMoney.Size = new System.Drawing.Size(162, 28);
            this.chkCODUseOrderMoney.TabIndex = 10;
            this.chkCODUseOrderMoney.Text = "按订单金额";
            this.chkCODUseOrderMoney.UseVisualStyleBackColor = true;
            this.chkCODUseOrderMoney.CheckedChanged += new System.EventHandler(this.chkCODUseOrderMoney_CheckedChanged);
            // 
            // txtCodValue
            // 
            this.txtCodValue.Location = new System.Drawing.Point(170, 42);
            this.txtCodValue.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.txtCodValue.Match = "num+";
            this.txtCodValue.MatchMessage = "格式错误，请重输";
            this.txtCodValue.MustInput = true;
            this.txtCodValue.Name = "txtCodValue";
            this.txtCodValue.NoInputMessage = "请输入";
            this.txtCodValue.Size = new System.Drawing.Size(90, 35);
            this.txtCodValue.TabIndex = 5;
            this.txtCodValue.Text = "0";
            // 
            // chkCOD
            // 
            this.chkCOD.AutoSize = true;
            this.chkCOD.Location = new System.Drawing.Point(16, 48);
            this.chkCOD.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.chkCOD.Name = "chkCOD";
            this.chkCOD.Size = new System.Drawing.Size(162, 28);
            this.chkCOD.TabIndex = 9;
            this.chkCOD.Text = "代收货款：";
            this.chkCOD.UseVisualStyleBackColor = true;
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.chkApplyToAllLine);
            this.panel4.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel4.Location = new System.Drawing.Point(12, 542);
            this.panel4.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(704, 46);
            this.panel4.TabIndex = 7;
            // 
            // chkApplyToAllLine
            // 
            this.chkApplyToAllLine.AutoSize = true;
            this.chkApplyToAllLine.Dock = System.Windows.Forms.DockStyle.Right;
            this.chkApplyToAllLine.Location = new System.Drawing.Point(398, 0);
            this.chkApplyToAllLine.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.chkApplyToAllLine.Name = "chkApplyToAllLine";
            this.chkApplyToAllLine.Size = new System.Drawing.Size(306, 46);
            this.chkApplyToAllLine.TabIndex = 6;
            this.chkApplyToAllLine.Text = "将以上服务应用到所有行";
            this.chkApplyToAllLine.UseVisualStyleBackColor = true;
            // 
            // DlgWLBSFService
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(12F, 24F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(728, 740);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.pnlButtonBar);
            this.Icon = global::Evmenia.DranoNo.Windows.Properties.Resources.app;
            this.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgWLBSFService";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "菜鸟电子面单-指定物流服务";
            this.Load += new System.EventHandler(this.DlgWLBService_Load);
            this.pnlButtonBar.ResumeLayout(false);
            this.pnlButtonBar.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.tabMain.ResumeLayout(false);
            this.grpOther.ResumeLayout(false);
            this.panelOther.ResumeLayout(false);
            this.panelOther.PerformLayout();
            this.grpInsure.ResumeLayout(false);
            this.grpInsure.PerformLayout();
            this.grpPaymentType.ResumeLayout(false);
            this.grpPaymentType.PerformLayout();
            this.grpCOD.ResumeLayout(false);
            this.grpCOD.PerformLayout();
            this.panel4.ResumeLayout(false);
            this.panel4.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        protected System.Windows.Forms.TableLayoutPanel pnlButtonBar;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        protected System.Windows.Forms.Button btnOK;
        protected System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabMain;
        private System.Windows.Forms.GroupBox grpCOD;
        private FormatTextBox txtCodValue;
        private System.Windows.Forms.GroupBox grpPaymentType;
        private System.Windows.Forms.Panel separator1;
        private System.Windows.Forms.GroupBox grpInsure;
        private FormatTextBox txtInsure;
        private System.Windows.Forms.Panel separator2;
        private System.Windows.Forms.CheckBox chkInsure;
        private System.Windows.Forms.CheckBox chkCODUseOrderMoney;
        private System.Windows.Forms.CheckBox chkApplyToAllLine;
        private System.Windows.Forms.RadioButton radioButton2;
        private System.Windows.Forms.RadioButton radioButton1;
        private System.Windows.Forms.RadioButton radioButton4;
        private System.Windows.Forms.RadioButton radioButton3;
        private System.Windows.Forms.CheckBox chkCOD;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.Panel separator3;
        private System.Windows.Forms.GroupBox grpOther;
        private System.Windows.Forms.CheckBox chkDeliveryHeavy;
        private System.Windows.Forms.FlowLayoutPanel panelOther;
        private System.Windows.Forms.CheckBox chkPriorDelivery;
        private System.Windows.Forms.CheckBox chkVIP;
        private System.Windows.Forms.CheckBox chkReceiverPay;
        private System.Windows.Forms.Label label1;

    }
}
