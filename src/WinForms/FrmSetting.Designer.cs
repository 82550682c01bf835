namespace Evmenia.DranoNo.Windows.WinForms
{
    partial class FrmSetting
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
            this.panel1 = new System.Windows.Forms.Panel();
            this.tabHolder = new System.Windows.Forms.TabControl();
            this.tabSystem = new System.Windows.Forms.TabPage();
            this.cmbPrintComponentName = new System.Windows.Forms.ComboBox();
            this.chkPrintComponentList = new System.Windows.Forms.CheckBox();
            this.chkDeniedNegativeStock = new System.Windows.Forms.CheckBox();
            this.txtCreditCardRate = new Evmenia.DranoNo.Windows.WinForms.FormatTextBox();
            this.chkSkuMode = new System.Windows.Forms.CheckBox();
            this.cmbRefrainOversold = new System.Windows.Forms.ComboBox();
            this.chkRefrainOversold = new System.Windows.Forms.CheckBox();
            this.labSkuMode = new System.Windows.Forms.Label();
            this.chkWeightedAverageCost = new System.Windows.Forms.CheckBox();
            this.chkAutoPublish = new System.Windows.Forms.CheckBox();
            this.chkTBOfflineSend = new System.Windows.Forms.CheckBox();
            this.txtTaxRate = new Evmenia.DranoNo.Windows.WinForms.FormatTextBox();
            this.pnlTBVirtualNum = new System.Windows.Forms.Panel();
            this.txtTBVirtualNum = new Evmenia.DranoNo.Windows.WinForms.FormatTextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.labTaobaoNick = new System.Windows.Forms.Label();
            this.chkSyncStockToTaobao = new System.Windows.Forms.CheckBox();
            this.chkVAT = new System.Windows.Forms.CheckBox();
            this.chkEnableFenXiao = new System.Windows.Forms.CheckBox();
            this.chkAutoAudit = new System.Windows.Forms.CheckBox();
            this.tabUser = new System.Windows.Forms.TabPage();
            this.chkMinimizeToNotifyIcon = new System.Windows.Forms.CheckBox();
            this.chkAlwayOnlineLogistics = new System.Windows.Forms.CheckBox();
            this.chkAlertNotpay = new System.Windows.Forms.CheckBox();
            this.chkShowWangWang = new System.Windows.Forms.CheckBox();
            this.chkAutoBoot = new System.Windows.Forms.CheckBox();
            this.chkTradeIncludeGift = new System.Windows.Forms.CheckBox();
            this.chkAutoLoadTrade = new System.Windows.Forms.CheckBox();
            this.chkTabKey = new System.Windows.Forms.CheckBox();
            this.panel1.SuspendLayout();
            this.tabHolder.SuspendLayout();
            this.tabSystem.SuspendLayout();
            this.pnlTBVirtualNum.SuspendLayout();
            this.tabUser.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.tabHolder);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Margin = new System.Windows.Forms.Padding(6);
            this.panel1.Name = "panel1";
            this.panel1.Padding = new System.Windows.Forms.Padding(20);
            this.panel1.Size = new System.Drawing.Size(862, 562);
            this.panel1.TabIndex = 0;
            // 
            // tabHolder
            // 
            this.tabHolder.Controls.Add(this.tabSystem);
            this.tabHolder.Controls.Add(this.tabUser);
            this.tabHolder.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabHolder.Location = new System.Drawing.Point(20, 20);
            this.tabHolder.Margin = new System.Windows.Forms.Padding(6);
            this.tabHolder.Name = "tabHolder";
            this.tabHolder.SelectedIndex = 0;
            this.tabHolder.Size = new System.Drawing.Size(822, 522);
            this.tabHolder.TabIndex = 0;
            this.tabHolder.SelectedIndexChanged += new System.EventHandler(this.tabHolder_SelectedIndexChanged);
            // 
            // tabSystem
            // 
            this.tabSystem.Controls.Add(this.cmbPrintComponentName);
            this.tabSystem.Controls.Add(this.chkPrintComponentList);
            this.tabSystem.Controls.Add(this.chkDeniedNegativeStock);
            this.tabSystem.Controls.Add(this.txtCreditCardRate);
            this.tabSystem.Controls.Add(this.chkSkuMode);
            this.tabSystem.Controls.Add(this.cmbRefrainOversold);
            this.tabSystem.Controls.Add(this.chkRefrainOversold);
            this.tabSystem.Controls.Add(this.labSkuMode);
            this.tabSystem.Controls.Add(this.chkWeightedAverageCost);
            this.tabSystem.Controls.Add(this.chkAutoPublish);
            this.tabSystem.Controls.Add(this.chkTBOfflineSend);
            this.tabSystem.Controls.Add(this.txtTaxRate);
            this.tabSystem.Controls.Add(this.pnlTBVirtualNum);
            this.tabSystem.Controls.Add(this.labTaobaoNick);
            this.tabSystem.Controls.Add(this.chkSyncStockToTaobao);
            this.tabSystem.Controls.Add(this.chkVAT);
            this.tabSystem.Controls.Add(this.chkEnableFenXiao);
            this.tabSystem.Controls.Add(this.chkAutoAudit);
            this.tabSystem.Location = new System.Drawing.Point(8, 39);
            this.tabSystem.Margin = new System.Windows.Forms.Padding(6);
            this.tabSystem.Name = "tabSystem";
            this.tabSystem.Size = new System.Drawing.Size(806, 475);
            this.tabSystem.TabIndex = 1;
            this.tabSystem.Text = "软件设置";
            this.tabSystem.UseVisualStyleBackColor = true;
            // 
            // cmbPrintComponentName
            // 
            this.cmbPrintComponentName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbPrintComponentName.FormattingEnabled = true;
            this.cmbPrintComponentName.Items.AddRange(new object[] {
            "含组合名称",
            "不含组合名称"});
            this.cmbPrintComponentName.Location = new System.Drawing.Point(342, 413);
            this.cmbPrintComponentName.Name = "cmbPrintComponentName";
            this.cmbPrintComponentName.Size = new System.Drawing.Size(166, 32);
            this.cmbPrintComponentName.TabIndex = 11;
            // 
            // chkPrintComponentList
            // 
            this.chkPrintComponentList.AutoSize = true;
            this.chkPrintComponentList.Location = new System.Drawing.Point(36, 416);
            this.chkPrintComponentList.Margin = new System.Windows.Forms.Padding(6);
            this.chkPrintComponentList.Name = "chkPrintComponentList";
            this.chkPrintComponentList.Size = new System.Drawing.Size(306, 28);
            this.chkPrintComponentList.TabIndex = 10;
            this.chkPrintComponentList.Text = "打印时拆分组合产品明细";
            this.chkPrintComponentList.UseVisualStyleBackColor = true;
            // 
            // chkDeniedNegativeStock
            // 
            this.chkDeniedNegativeStock.AutoSize = true;
            this.chkDeniedNegativeStock.Location = new System.Drawing.Point(36, 372);
            this.chkDeniedNegativeStock.Margin = new System.Windows.Forms.Padding(6);
            this.chkDeniedNegativeStock.Name = "chkDeniedNegativeStock";
            this.chkDeniedNegativeStock.Size = new System.Drawing.Size(426, 28);
            this.chkDeniedNegativeStock.TabIndex = 9;
            this.chkDeniedNegativeStock.Text = "库存不足时不允许出库，禁止负库存";
            this.chkDeniedNegativeStock.UseVisualStyleBackColor = true;
            // 
            // txtCreditCardRate
            // 
            this.txtCreditCardRate.Location = new System.Drawing.Point(546, 82);
            this.txtCreditCardRate.Margin = new System.Windows.Forms.Padding(6);
            this.txtCreditCardRate.Match = "num";
            this.txtCreditCardRate.MatchMessage = "格式错误，请重输";
            this.txtCreditCardRate.MustInput = true;
            this.txtCreditCardRate.Name = "txtCreditCardRate";
            this.txtCreditCardRate.NoInputMessage = "请输入";
            this.txtCreditCardRate.Size = new System.Drawing.Size(56, 35);
            this.txtCreditCardRate.TabIndex = 8;
            this.txtCreditCardRate.Text = "0";
            this.txtCreditCardRate.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtCreditCardRate.Visible = false;
            this.txtCreditCardRate.TextChanged += new System.EventHandler(this.txtCreditCardRate_TextChanged);
            // 
            // chkSkuMode
            // 
            this.chkSkuMode.AutoSize = true;
            this.chkSkuMode.Location = new System.Drawing.Point(36, 280);
            this.chkSkuMode.Margin = new System.Windows.Forms.Padding(6);
            this.chkSkuMode.Name = "chkSkuMode";
            this.chkSkuMode.Size = new System.Drawing.Size(174, 28);
            this.chkSkuMode.TabIndex = 5;
            this.chkSkuMode.Text = "SKU库存模式";
            this.chkSkuMode.UseVisualStyleBackColor = true;
            // 
            // cmbRefrainOversold
            // 
            this.cmbRefrainOversold.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.cmbRefrainOversold.FormattingEnabled = true;
            this.cmbRefrainOversold.Items.AddRange(new object[] {
            "0",
            "1",
            "2",
            "3",
            "4",
            "5",
            "库存下限"});
            this.cmbRefrainOversold.Location = new System.Drawing.Point(342, 318);
            this.cmbRefrainOversold.Margin = new System.Windows.Forms.Padding(6);
            this.cmbRefrainOversold.Name = "cmbRefrainOversold";
            this.cmbRefrainOversold.Size = new System.Drawing.Size(136, 32);
            this.cmbRefrainOversold.TabIndex = 7;
            this.cmbRefrainOversold.Text = "0";
            this.cmbRefrainOversold.TextChanged += new System.EventHandler(this.cmbRefrainOversold_TextChanged);
            // 
            // chkRefrainOversold
            // 
            this.chkRefrainOversold.AutoSize = true;
            this.chkRefrainOversold.Location = new System.Drawing.Point(36, 324);
            this.chkRefrainOversold.Margin = new System.Windows.Forms.Padding(6);
            this.chkRefrainOversold.Name = "chkRefrainOversold";
            this.chkRefrainOversold.Size = new System.Drawing.Size(750, 28);
            this.chkRefrainOversold.TabIndex = 4;
            this.chkRefrainOversold.Text = "严控超卖，当实际库存≤             时，将实际库存同步到网店";
            this.chkRefrainOversold.UseVisualStyleBackColor = true;
            // 
            // labSkuMode
            // 
            this.labSkuMode.AutoSize = true;
            this.labSkuMode.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.labSkuMode.Location = new System.Drawing.Point(206, 282);
            this.labSkuMode.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.labSkuMode.Name = "labSkuMode";
            this.labSkuMode.Size = new System.Drawing.Size(274, 24);
            this.labSkuMode.TabIndex = 6;
            this.labSkuMode.Text = "(清空产品资料才能修改)";
            // 
            // chkWeightedAverageCost
            // 
            this.chkWeightedAverageCost.AutoSize = true;
            this.chkWeightedAverageCost.Location = new System.Drawing.Point(36, 232);
            this.chkWeightedAverageCost.Margin = new System.Windows.Forms.Padding(6);
            this.chkWeightedAverageCost.Name = "chkWeightedAverageCost";
            this.chkWeightedAverageCost.Size = new System.Drawing.Size(654, 28);
            this.chkWeightedAverageCost.TabIndex = 4;
            this.chkWeightedAverageCost.Text = "采用动态加权平均成本价=(期初成本+本期成本)/库存数量";
            this.chkWeightedAverageCost.UseVisualStyleBackColor = true;
            // 
            // chkAutoPublish
            // 
            this.chkAutoPublish.AutoSize = true;
            this.chkAutoPublish.Location = new System.Drawing.Point(612, 330);
            this.chkAutoPublish.Margin = new System.Windows.Forms.Padding(6);
            this.chkAutoPublish.Name = "chkAutoPublish";
            this.chkAutoPublish.Size = new System.Drawing.Size(402, 28);
            this.chkAutoPublish.TabIndex = 4;
            this.chkAutoPublish.Text = "当缺货的宝贝有库存时，自动上架";
            this.chkAutoPublish.UseVisualStyleBackColor = true;
            this.chkAutoPublish.Visible = false;
            // 
            // chkTBOfflineSend
            // 
            this.chkTBOfflineSend.AutoSize = true;
            this.chkTBOfflineSend.Location = new System.Drawing.Point(36, 184);
            this.chkTBOfflineSend.Margin = new System.Windows.Forms.Padding(6);
            this.chkTBOfflineSend.Name = "chkTBOfflineSend";
            this.chkTBOfflineSend.Size = new System.Drawing.Size(450, 28);
            this.chkTBOfflineSend.TabIndex = 4;
            this.chkTBOfflineSend.Text = "使用自己联系物流发货(货到付款除外)";
            this.chkTBOfflineSend.UseVisualStyleBackColor = true;
            // 
            // txtTaxRate
            // 
            this.txtTaxRate.Location = new System.Drawing.Point(282, 82);
            this.txtTaxRate.Margin = new System.Windows.Forms.Padding(6);
            this.txtTaxRate.Match = "num";
            this.txtTaxRate.MatchMessage = "格式错误，请重输";
            this.txtTaxRate.MustInput = true;
            this.txtTaxRate.Name = "txtTaxRate";
            this.txtTaxRate.NoInputMessage = "请输入";
            this.txtTaxRate.Size = new System.Drawing.Size(56, 35);
            this.txtTaxRate.TabIndex = 3;
            this.txtTaxRate.Text = "0";
            this.txtTaxRate.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtTaxRate.TextChanged += new System.EventHandler(this.txtTaxRate_TextChanged);
            // 
            // pnlTBVirtualNum
            // 
            this.pnlTBVirtualNum.Controls.Add(this.txtTBVirtualNum);
            this.pnlTBVirtualNum.Controls.Add(this.label2);
            this.pnlTBVirtualNum.Controls.Add(this.label1);
            this.pnlTBVirtualNum.Location = new System.Drawing.Point(600, 292);
            this.pnlTBVirtualNum.Margin = new System.Windows.Forms.Padding(6);
            this.pnlTBVirtualNum.Name = "pnlTBVirtualNum";
            this.pnlTBVirtualNum.Size = new System.Drawing.Size(552, 50);
            this.pnlTBVirtualNum.TabIndex = 2;
            this.pnlTBVirtualNum.Visible = false;
            // 
            // txtTBVirtualNum
            // 
            this.txtTBVirtualNum.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtTBVirtualNum.Location = new System.Drawing.Point(116, 6);
            this.txtTBVirtualNum.Margin = new System.Windows.Forms.Padding(6);
            this.txtTBVirtualNum.Match = "int";
            this.txtTBVirtualNum.MatchMessage = "格式错误，请重输";
            this.txtTBVirtualNum.MustInput = true;
            this.txtTBVirtualNum.Name = "txtTBVirtualNum";
            this.txtTBVirtualNum.NoInputMessage = "请输入";
            this.txtTBVirtualNum.Size = new System.Drawing.Size(50, 35);
            this.txtTBVirtualNum.TabIndex = 1;
            this.txtTBVirtualNum.Text = "0";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(180, 14);
            this.label2.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(346, 24);
            this.label2.TabIndex = 0;
            this.label2.Text = "件，宝贝数=实际库存+虚拟底数";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(8, 14);
            this.label1.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(106, 24);
            this.label1.TabIndex = 0;
            this.label1.Text = "虚拟底数";
            // 
            // labTaobaoNick
            // 
            this.labTaobaoNick.AutoSize = true;
            this.labTaobaoNick.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.labTaobaoNick.Location = new System.Drawing.Point(704, 134);
            this.labTaobaoNick.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.labTaobaoNick.Name = "labTaobaoNick";
            this.labTaobaoNick.Size = new System.Drawing.Size(106, 24);
            this.labTaobaoNick.TabIndex = 1;
            this.labTaobaoNick.Text = "(未授权)";
            this.labTaobaoNick.Visible = false;
            // 
            // chkSyncStockToTaobao
            // 
            this.chkSyncStockToTaobao.AutoSize = true;
            this.chkSyncStockToTaobao.Location = new System.Drawing.Point(426, 132);
            this.chkSyncStockToTaobao.Margin = new System.Windows.Forms.Padding(6);
            this.chkSyncStockToTaobao.Name = "chkSyncStockToTaobao";
            this.chkSyncStockToTaobao.Size = new System.Drawing.Size(282, 28);
            this.chkSyncStockToTaobao.TabIndex = 0;
            this.chkSyncStockToTaobao.Text = "自动同步库存到淘宝网";
            this.chkSyncStockToTaobao.UseVisualStyleBackColor = true;
            this.chkSyncStockToTaobao.Visible = false;
            // 
            // chkVAT
            // 
            this.chkVAT.AutoSize = true;
            this.chkVAT.Location = new System.Drawing.Point(36, 88);
            this.chkVAT.Margin = new System.Windows.Forms.Padding(6);
            this.chkVAT.Name = "chkVAT";
            this.chkVAT.Size = new System.Drawing.Size(330, 28);
            this.chkVAT.TabIndex = 0;
            this.chkVAT.Text = "缴纳增值税，税率=      %";
            this.chkVAT.UseVisualStyleBackColor = true;
            // 
            // chkEnableFenXiao
            // 
            this.chkEnableFenXiao.AutoSize = true;
            this.chkEnableFenXiao.Location = new System.Drawing.Point(36, 136);
            this.chkEnableFenXiao.Margin = new System.Windows.Forms.Padding(6);
            this.chkEnableFenXiao.Name = "chkEnableFenXiao";
            this.chkEnableFenXiao.Size = new System.Drawing.Size(282, 28);
            this.chkEnableFenXiao.TabIndex = 0;
            this.chkEnableFenXiao.Text = "下载淘宝网分销商订单";
            this.chkEnableFenXiao.UseVisualStyleBackColor = true;
            // 
            // chkAutoAudit
            // 
            this.chkAutoAudit.AutoSize = true;
            this.chkAutoAudit.Location = new System.Drawing.Point(36, 40);
            this.chkAutoAudit.Margin = new System.Windows.Forms.Padding(6);
            this.chkAutoAudit.Name = "chkAutoAudit";
            this.chkAutoAudit.Size = new System.Drawing.Size(450, 28);
            this.chkAutoAudit.TabIndex = 0;
            this.chkAutoAudit.Text = "自动审核出入库/盘点/调拨等库存单据";
            this.chkAutoAudit.UseVisualStyleBackColor = true;
            // 
            // tabUser
            // 
            this.tabUser.Controls.Add(this.chkMinimizeToNotifyIcon);
            this.tabUser.Controls.Add(this.chkAlwayOnlineLogistics);
            this.tabUser.Controls.Add(this.chkAlertNotpay);
            this.tabUser.Controls.Add(this.chkShowWangWang);
            this.tabUser.Controls.Add(this.chkAutoBoot);
            this.tabUser.Controls.Add(this.chkTradeIncludeGift);
            this.tabUser.Controls.Add(this.chkAutoLoadTrade);
            this.tabUser.Controls.Add(this.chkTabKey);
            this.tabUser.Location = new System.Drawing.Point(8, 39);
            this.tabUser.Margin = new System.Windows.Forms.Padding(6);
            this.tabUser.Name = "tabUser";
            this.tabUser.Size = new System.Drawing.Size(806, 475);
            this.tabUser.TabIndex = 0;
            this.tabUser.Text = "偏好设置";
            this.tabUser.UseVisualStyleBackColor = true;
            // 
            // chkMinimizeToNotifyIcon
            // 
            this.chkMinimizeToNotifyIcon.AutoSize = true;
            this.chkMinimizeToNotifyIcon.Location = new System.Drawing.Point(36, 240);
            this.chkMinimizeToNotifyIcon.Margin = new System.Windows.Forms.Padding(6);
            this.chkMinimizeToNotifyIcon.Name = "chkMinimizeToNotifyIcon";
            this.chkMinimizeToNotifyIcon.Size = new System.Drawing.Size(330, 28);
            this.chkMinimizeToNotifyIcon.TabIndex = 2;
            this.chkMinimizeToNotifyIcon.Text = "最小化时显示图标在托盘栏";
            this.chkMinimizeToNotifyIcon.UseVisualStyleBackColor = true;
            // 
            // chkAlwayOnlineLogistics
            // 
            this.chkAlwayOnlineLogistics.AutoSize = true;
            this.chkAlwayOnlineLogistics.Location = new System.Drawing.Point(36, 190);
            this.chkAlwayOnlineLogistics.Margin = new System.Windows.Forms.Padding(6);
            this.chkAlwayOnlineLogistics.Name = "chkAlwayOnlineLogistics";
            this.chkAlwayOnlineLogistics.Size = new System.Drawing.Size(330, 28);
            this.chkAlwayOnlineLogistics.TabIndex = 1;
            this.chkAlwayOnlineLogistics.Text = "总是检测在线下单发货范围";
            this.chkAlwayOnlineLogistics.UseVisualStyleBackColor = true;
            this.chkAlwayOnlineLogistics.CheckedChanged += new System.EventHandler(this.chkAlwayOnlineLogistics_CheckedChanged);
            // 
            // chkAlertNotpay
            // 
            this.chkAlertNotpay.AutoSize = true;
            this.chkAlertNotpay.Location = new System.Drawing.Point(36, 340);
            this.chkAlertNotpay.Margin = new System.Windows.Forms.Padding(6);
            this.chkAlertNotpay.Name = "chkAlertNotpay";
            this.chkAlertNotpay.Size = new System.Drawing.Size(282, 28);
            this.chkAlertNotpay.TabIndex = 0;
            this.chkAlertNotpay.Text = "打单时提醒未付款订单";
            this.chkAlertNotpay.UseVisualStyleBackColor = true;
            // 
            // chkShowWangWang
            // 
            this.chkShowWangWang.AutoSize = true;
            this.chkShowWangWang.Location = new System.Drawing.Point(36, 290);
            this.chkShowWangWang.Margin = new System.Windows.Forms.Padding(6);
            this.chkShowWangWang.Name = "chkShowWangWang";
            this.chkShowWangWang.Size = new System.Drawing.Size(282, 28);
            this.chkShowWangWang.TabIndex = 0;
            this.chkShowWangWang.Text = "显示旺旺在线状态图标";
            this.chkShowWangWang.UseVisualStyleBackColor = true;
            // 
            // chkAutoBoot
            // 
            this.chkAutoBoot.AutoSize = true;
            this.chkAutoBoot.Location = new System.Drawing.Point(532, 248);
            this.chkAutoBoot.Margin = new System.Windows.Forms.Padding(6);
            this.chkAutoBoot.Name = "chkAutoBoot";
            this.chkAutoBoot.Size = new System.Drawing.Size(234, 28);
            this.chkAutoBoot.TabIndex = 0;
            this.chkAutoBoot.Text = "开机自动运行软件";
            this.chkAutoBoot.UseVisualStyleBackColor = true;
            this.chkAutoBoot.Visible = false;
            // 
            // chkTradeIncludeGift
            // 
            this.chkTradeIncludeGift.AutoSize = true;
            this.chkTradeIncludeGift.Location = new System.Drawing.Point(36, 140);
            this.chkTradeIncludeGift.Margin = new System.Windows.Forms.Padding(6);
            this.chkTradeIncludeGift.Name = "chkTradeIncludeGift";
            this.chkTradeIncludeGift.Size = new System.Drawing.Size(270, 28);
            this.chkTradeIncludeGift.TabIndex = 0;
            this.chkTradeIncludeGift.Text = "下载订单赠品/优惠券";
            this.chkTradeIncludeGift.UseVisualStyleBackColor = true;
            // 
            // chkAutoLoadTrade
            // 
            this.chkAutoLoadTrade.AutoSize = true;
            this.chkAutoLoadTrade.Location = new System.Drawing.Point(36, 90);
            this.chkAutoLoadTrade.Margin = new System.Windows.Forms.Padding(6);
            this.chkAutoLoadTrade.Name = "chkAutoLoadTrade";
            this.chkAutoLoadTrade.Size = new System.Drawing.Size(306, 28);
            this.chkAutoLoadTrade.TabIndex = 0;
            this.chkAutoLoadTrade.Text = "订单管理时自动下载订单";
            this.chkAutoLoadTrade.UseVisualStyleBackColor = true;
            // 
            // chkTabKey
            // 
            this.chkTabKey.AutoSize = true;
            this.chkTabKey.Location = new System.Drawing.Point(36, 40);
            this.chkTabKey.Margin = new System.Windows.Forms.Padding(6);
            this.chkTabKey.Name = "chkTabKey";
            this.chkTabKey.Size = new System.Drawing.Size(246, 28);
            this.chkTabKey.TabIndex = 0;
            this.chkTabKey.Text = "使用回车代替Tab键";
            this.chkTabKey.UseVisualStyleBackColor = true;
            // 
            // FrmSetting
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(12F, 24F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(862, 562);
            this.Controls.Add(this.panel1);
            this.Icon = global::Evmenia.DranoNo.Windows.Properties.Resources.app;
            this.Margin = new System.Windows.Forms.Padding(6);
            this.MaximizeBox = false;
            this.Name = "FrmSetting";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "软件设置";
            this.Load += new System.EventHandler(this.FrmSetting_Load);
            this.panel1.ResumeLayout(false);
            this.tabHolder.ResumeLayout(false);
            this.tabSystem.ResumeLayout(false);
            this.tabSystem.PerformLayout();
            this.pnlTBVirtualNum.ResumeLayout(false);
            this.pnlTBVirtualNum.PerformLayout();
            this.tabUser.ResumeLayout(false);
            this.tabUser.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.TabControl tabHolder;
        private System.Windows.Forms.TabPage tabUser;
        private System.Windows.Forms.TabPage tabSystem;
        private System.Windows.Forms.CheckBox chkSyncStockToTaobao;
        private System.Windows.Forms.CheckBox chkAutoAudit;
        private System.Windows.Forms.Label labTaobaoNick;
        private System.Windows.Forms.CheckBox chkTabKey;
        private System.Windows.Forms.CheckBox chkAutoBoot;
        private System.Windows.Forms.Panel pnlTBVirtualNum;
        private FormatTextBox txtTBVirtualNum;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.CheckBox chkVAT;
        private FormatTextBox txtTaxRate;
        private System.Windows.Forms.CheckBox chkEnableFenXiao;
        private System.Windows.Forms.CheckBox chkTBOfflineSend;
        private System.Windows.Forms.CheckBox chkAutoPublish;
        private System.Windows.Forms.CheckBox chkAutoLoadTrade;
        private System.Windows.Forms.CheckBox chkTradeIncludeGift;
        private System.Windows.Forms.Label labSkuMode;
        private System.Windows.Forms.CheckBox chkSkuMode;
        private System.Windows.Forms.CheckBox chkAlwayOnlineLogistics;
        private System.Windows.Forms.CheckBox chkRefrainOversold;
        private System.Windows.Forms.ComboBox cmbRefrainOversold;
        private System.Windows.Forms.CheckBox chkWeightedAverageCost;
        private System.Windows.Forms.CheckBox chkMinimizeToNotifyIcon;
        private System.Windows.Forms.CheckBox chkShowWangWang;
        private System.Windows.Forms.CheckBox chkAlertNotpay;
        private FormatTextBox txtCreditCardRate;
        private System.Windows.Forms.CheckBox chkDeniedNegativeStock;
        private System.Windows.Forms.CheckBox chkPrintComponentList;
        private System.Windows.Forms.ComboBox cmbPrintComponentName;


    }
}
