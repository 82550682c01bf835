namespace Evmenia.DranoNo.Windows.WinForms
{
    partial class FrmImportTaobaoOrder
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
            this.components = new System.ComponentModel.Container();
            this.toolBar = new System.Windows.Forms.ToolStrip();
            this.cmbShop = new System.Windows.Forms.ToolStripComboBox();
            this.cmbDateRange = new System.Windows.Forms.ToolStripComboBox();
            this.txtSearch = new System.Windows.Forms.ToolStripTextBox();
            this.btnSearch = new System.Windows.Forms.ToolStripButton();
            this.btnArea = new System.Windows.Forms.ToolStripButton();
            this.btnDownload = new System.Windows.Forms.ToolStripDropDownButton();
            this.menuDownloadAll = new System.Windows.Forms.ToolStripMenuItem();
            this.menuDownloadShop = new System.Windows.Forms.ToolStripMenuItem();
            this.menuDownloadRefunds = new System.Windows.Forms.ToolStripMenuItem();
            this.btnPrintExpress = new System.Windows.Forms.ToolStripDropDownButton();
            this.menuPrintSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.menuPrintTemplate = new System.Windows.Forms.ToolStripMenuItem();
            this.menuTbPost = new System.Windows.Forms.ToolStripMenuItem();
            this.menuTbPostList = new System.Windows.Forms.ToolStripMenuItem();
            this.menuRecycleWaybill = new System.Windows.Forms.ToolStripMenuItem();
            this.menuSmartDelivery = new System.Windows.Forms.ToolStripMenuItem();
            this.btnPrintReceipt = new System.Windows.Forms.ToolStripButton();
            this.btnScanSend = new System.Windows.Forms.ToolStripButton();
            this.btnTakeOut = new System.Windows.Forms.ToolStripButton();
            this.btnLogistics = new System.Windows.Forms.ToolStripDropDownButton();
            this.menuMatchArea = new System.Windows.Forms.ToolStripMenuItem();
            this.menuMatchMemo = new System.Windows.Forms.ToolStripMenuItem();
            this.menuDefaultLogistics = new System.Windows.Forms.ToolStripMenuItem();
            this.menuLogisticsCompany = new System.Windows.Forms.ToolStripMenuItem();
            this.btnAfterSale = new System.Windows.Forms.ToolStripButton();
            this.btnSetting = new System.Windows.Forms.ToolStripButton();
            this.splitMain = new System.Windows.Forms.SplitContainer();
            this.tabOrderList = new System.Windows.Forms.TabControl();
            this.tabWaitSended = new System.Windows.Forms.TabPage();
            this.labWaitSended = new System.Windows.Forms.Label();
            this.lvWaitSended = new System.Windows.Forms.DataGridView();
            this.tabSended = new System.Windows.Forms.TabPage();
            this.labSended = new System.Windows.Forms.Label();
            this.lvSended = new System.Windows.Forms.DataGridView();
            this.grdOrders = new System.Windows.Forms.DataGridView();
            this.txtDetail = new System.Windows.Forms.TextBox();
            this.iconFlag = new System.Windows.Forms.PictureBox();
            this.menuTrade = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menuMemo = new System.Windows.Forms.ToolStripMenuItem();
            this.menuSplitSend = new System.Windows.Forms.ToolStripMenuItem();
            this.menuChangeCompanyCode = new System.Windows.Forms.ToolStripMenuItem();
            this.menuSmartDeliveryModify = new System.Windows.Forms.ToolStripMenuItem();
            this.menuKsAppendWaybill = new System.Windows.Forms.ToolStripMenuItem();
            this.menuPddAddress = new System.Windows.Forms.ToolStripMenuItem();
            this.menuDecrypt = new System.Windows.Forms.ToolStripMenuItem();
            this.menuUnPrinted = new System.Windows.Forms.ToolStripMenuItem();
            this.menuOrder = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menuEditSku = new System.Windows.Forms.ToolStripMenuItem();
            this.toolBar.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitMain)).BeginInit();
            this.splitMain.Panel1.SuspendLayout();
            this.splitMain.Panel2.SuspendLayout();
            this.splitMain.SuspendLayout();
            this.tabOrderList.SuspendLayout();
            this.tabWaitSended.SuspendLayout();
            this.tabSended.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.lvWaitSended)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lvSended)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdOrders)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.iconFlag)).BeginInit();
            this.menuTrade.SuspendLayout();
            this.menuOrder.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolBar
            // 
            this.toolBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmbShop,
            this.cmbDateRange,
            this.txtSearch,
            this.btnSearch,
            this.btnArea,
            this.btnDownload,
            this.btnPrintExpress,
            this.btnPrintReceipt,
            this.btnScanSend,
            this.btnTakeOut,
            this.btnLogistics,
            this.btnAfterSale,
            this.btnSetting});
            this.toolBar.Name = "toolBar";
            this.toolBar.Text = "toolBar";
            // 
            // cmbShop
            // 
            this.cmbShop.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbShop.Name = "cmbShop";
            this.cmbShop.Size = new System.Drawing.Size(140, 25);
            this.cmbShop.ToolTipText = "店铺";
            // 
            // cmbDateRange
            // 
            this.cmbDateRange.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDateRange.Items.AddRange(new object[] { "最近1天", "最近3天", "最近7天", "最近15天", "最近30天", "最近90天" });
            this.cmbDateRange.Name = "cmbDateRange";
            this.cmbDateRange.Size = new System.Drawing.Size(80, 25);
            // 
            // txtSearch
            // 
            this.txtSearch.Name = "txtSearch";
            this.txtSearch.Size = new System.Drawing.Size(130, 25);
            this.txtSearch.ToolTipText = "订单号、买家、收货人、手机、运单号、商家编码";
            this.txtSearch.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtSearch_KeyDown);
            // 
            // btnSearch
            // 
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Text = "查询";
            this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
            // 
            // btnArea
            // 
            this.btnArea.Name = "btnArea";
            this.btnArea.Text = "地区筛选";
            this.btnArea.Click += new System.EventHandler(this.btnArea_Click);
            // 
            // btnDownload
            // 
            this.btnDownload.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuDownloadAll,
            this.menuDownloadShop,
            this.menuDownloadRefunds});
            this.btnDownload.Name = "btnDownload";
            this.btnDownload.Text = "下载订单";
            // 
            // menuDownloadAll
            // 
            this.menuDownloadAll.Name = "menuDownloadAll";
            this.menuDownloadAll.Text = "下载全部店铺订单";
            this.menuDownloadAll.Click += new System.EventHandler(this.menuDownloadAll_Click);
            // 
            // menuDownloadShop
            // 
            this.menuDownloadShop.Name = "menuDownloadShop";
            this.menuDownloadShop.Text = "下载当前店铺订单";
            this.menuDownloadShop.Click += new System.EventHandler(this.menuDownloadShop_Click);
            // 
            // menuDownloadRefunds
            // 
            this.menuDownloadRefunds.Name = "menuDownloadRefunds";
            this.menuDownloadRefunds.Text = "下载退款/售后";
            this.menuDownloadRefunds.Click += new System.EventHandler(this.menuDownloadRefunds_Click);
            // 
            // btnPrintExpress
            // 
            this.btnPrintExpress.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuPrintSeparator,
            this.menuPrintTemplate,
            this.menuTbPost,
            this.menuTbPostList,
            this.menuRecycleWaybill,
            this.menuSmartDelivery});
            this.btnPrintExpress.Name = "btnPrintExpress";
            this.btnPrintExpress.Text = "打印快递单";
            this.btnPrintExpress.DropDownOpening += new System.EventHandler(this.btnPrintExpress_DropDownOpening);
            // 
            // menuPrintTemplate
            // 
            this.menuPrintTemplate.Name = "menuPrintTemplate";
            this.menuPrintTemplate.Text = "快递单模板打印";
            this.menuPrintTemplate.Click += new System.EventHandler(this.menuPrintCompany_Click);
            // 
            // menuTbPost
            // 
            this.menuTbPost.Name = "menuTbPost";
            this.menuTbPost.Text = "淘宝寄件";
            this.menuTbPost.Click += new System.EventHandler(this.menuTbPost_Click);
            // 
            // menuTbPostList
            // 
            this.menuTbPostList.Name = "menuTbPostList";
            this.menuTbPostList.Text = "淘宝寄件记录";
            this.menuTbPostList.Click += new System.EventHandler(this.menuTbPostList_Click);
            // 
            // menuRecycleWaybill
            // 
            this.menuRecycleWaybill.Name = "menuRecycleWaybill";
            this.menuRecycleWaybill.Text = "回收电子面单号";
            this.menuRecycleWaybill.Click += new System.EventHandler(this.menuRecycleWaybill_Click);
            // 
            // menuSmartDelivery
            // 
            this.menuSmartDelivery.Name = "menuSmartDelivery";
            this.menuSmartDelivery.Text = "菜鸟智能发货设置";
            this.menuSmartDelivery.Click += new System.EventHandler(this.menuSmartDelivery_Click);
            // 
            // btnPrintReceipt
            // 
            this.btnPrintReceipt.Name = "btnPrintReceipt";
            this.btnPrintReceipt.Text = "打印发货单";
            this.btnPrintReceipt.Click += new System.EventHandler(this.btnPrintReceipt_Click);
            // 
            // btnScanSend
            // 
            this.btnScanSend.Name = "btnScanSend";
            this.btnScanSend.Text = "扫描发货";
            this.btnScanSend.Click += new System.EventHandler(this.btnScanSend_Click);
            // 
            // btnTakeOut
            // 
            this.btnTakeOut.Name = "btnTakeOut";
            this.btnTakeOut.Text = "订单出库";
            this.btnTakeOut.Click += new System.EventHandler(this.btnTakeOut_Click);
            // 
            // btnLogistics
            // 
            this.btnLogistics.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuMatchArea,
            this.menuMatchMemo,
            this.menuDefaultLogistics,
            this.menuLogisticsCompany});
            this.btnLogistics.Name = "btnLogistics";
            this.btnLogistics.Text = "物流";
            // 
            // menuMatchArea
            // 
            this.menuMatchArea.Name = "menuMatchArea";
            this.menuMatchArea.Text = "按地区匹配物流";
            this.menuMatchArea.Click += new System.EventHandler(this.menuMatchArea_Click);
            // 
            // menuMatchMemo
            // 
            this.menuMatchMemo.Name = "menuMatchMemo";
            this.menuMatchMemo.Text = "按留言备注匹配物流";
            this.menuMatchMemo.Click += new System.EventHandler(this.menuMatchArea_Click);
            // 
            // menuDefaultLogistics
            // 
            this.menuDefaultLogistics.Name = "menuDefaultLogistics";
            this.menuDefaultLogistics.Text = "默认物流规则";
            this.menuDefaultLogistics.Click += new System.EventHandler(this.menuDefaultLogistics_Click);
            // 
            // menuLogisticsCompany
            // 
            this.menuLogisticsCompany.Name = "menuLogisticsCompany";
            this.menuLogisticsCompany.Text = "物流公司管理";
            this.menuLogisticsCompany.Click += new System.EventHandler(this.menuLogisticsCompany_Click);
            // 
            // btnAfterSale
            // 
            this.btnAfterSale.Name = "btnAfterSale";
            this.btnAfterSale.Text = "退换货";
            this.btnAfterSale.Click += new System.EventHandler(this.btnAfterSale_Click);
            // 
            // btnSetting
            // 
            this.btnSetting.Name = "btnSetting";
            this.btnSetting.Text = "设置";
            this.btnSetting.Click += new System.EventHandler(this.btnSetting_Click);
            // 
            // splitMain
            // 
            this.splitMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitMain.Name = "splitMain";
            this.splitMain.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitMain.Panel1.Controls.Add(this.tabOrderList);
            this.splitMain.Panel2.Controls.Add(this.grdOrders);
            this.splitMain.Panel2.Controls.Add(this.iconFlag);
            this.splitMain.Panel2.Controls.Add(this.txtDetail);
            this.splitMain.Size = new System.Drawing.Size(1000, 575);
            this.splitMain.SplitterDistance = 360;
            this.splitMain.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.splitMain_SplitterMoved);
            // 
            // tabOrderList
            // 
            this.tabOrderList.Controls.Add(this.tabWaitSended);
            this.tabOrderList.Controls.Add(this.tabSended);
            this.tabOrderList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabOrderList.Name = "tabOrderList";
            this.tabOrderList.SelectedIndexChanged += new System.EventHandler(this.tabOrderList_SelectedIndexChanged);
            // 
            // tabWaitSended
            // 
            this.tabWaitSended.Controls.Add(this.labWaitSended);
            this.tabWaitSended.Controls.Add(this.lvWaitSended);
            this.tabWaitSended.Name = "tabWaitSended";
            this.tabWaitSended.Size = new System.Drawing.Size(992, 334);
            this.tabWaitSended.Tag = "待发货订单({0})";
            this.tabWaitSended.Text = "待发货订单";
            // 
            // labWaitSended
            // 
            this.labWaitSended.Location = new System.Drawing.Point(3, 3);
            this.labWaitSended.Name = "labWaitSended";
            this.labWaitSended.Size = new System.Drawing.Size(600, 16);
            // 
            // lvWaitSended
            // 
            this.lvWaitSended.AllowUserToAddRows = false;
            this.lvWaitSended.AllowUserToDeleteRows = false;
            this.lvWaitSended.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.lvWaitSended.BackgroundColor = System.Drawing.SystemColors.Window;
            this.lvWaitSended.Location = new System.Drawing.Point(0, 22);
            this.lvWaitSended.Name = "lvWaitSended";
            this.lvWaitSended.RowHeadersVisible = false;
            this.lvWaitSended.RowTemplate.Height = 23;
            this.lvWaitSended.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.lvWaitSended.Size = new System.Drawing.Size(992, 312);
            // 
            // tabSended
            // 
            this.tabSended.Controls.Add(this.labSended);
            this.tabSended.Controls.Add(this.lvSended);
            this.tabSended.Name = "tabSended";
            this.tabSended.Size = new System.Drawing.Size(992, 334);
            this.tabSended.Tag = "已发货订单({0})";
            this.tabSended.Text = "已发货订单";
            // 
            // labSended
            // 
            this.labSended.Location = new System.Drawing.Point(3, 3);
            this.labSended.Name = "labSended";
            this.labSended.Size = new System.Drawing.Size(600, 16);
            // 
            // lvSended
            // 
            this.lvSended.AllowUserToAddRows = false;
            this.lvSended.AllowUserToDeleteRows = false;
            this.lvSended.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.lvSended.BackgroundColor = System.Drawing.SystemColors.Window;
            this.lvSended.Location = new System.Drawing.Point(0, 22);
            this.lvSended.Name = "lvSended";
            this.lvSended.RowHeadersVisible = false;
            this.lvSended.RowTemplate.Height = 23;
            this.lvSended.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.lvSended.Size = new System.Drawing.Size(992, 312);
            // 
            // grdOrders
            // 
            this.grdOrders.AllowUserToAddRows = false;
            this.grdOrders.AllowUserToDeleteRows = false;
            this.grdOrders.BackgroundColor = System.Drawing.SystemColors.Window;
            this.grdOrders.ContextMenuStrip = this.menuOrder;
            this.grdOrders.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdOrders.Name = "grdOrders";
            this.grdOrders.ReadOnly = true;
            this.grdOrders.RowHeadersVisible = false;
            this.grdOrders.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            // 
            // txtDetail
            // 
            this.txtDetail.Dock = System.Windows.Forms.DockStyle.Top;
            this.txtDetail.Multiline = true;
            this.txtDetail.Name = "txtDetail";
            this.txtDetail.ReadOnly = true;
            this.txtDetail.Size = new System.Drawing.Size(1000, 86);
            // 
            // iconFlag
            // 
            this.iconFlag.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.iconFlag.Location = new System.Drawing.Point(970, 4);
            this.iconFlag.Name = "iconFlag";
            this.iconFlag.Size = new System.Drawing.Size(20, 20);
            // 
            // menuTrade
            // 
            this.menuTrade.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuMemo,
            this.menuSplitSend,
            this.menuChangeCompanyCode,
            this.menuSmartDeliveryModify,
            this.menuKsAppendWaybill,
            this.menuPddAddress,
            this.menuDecrypt,
            this.menuUnPrinted});
            this.menuTrade.Name = "menuTrade";
            // 
            // menuMemo
            // 
            this.menuMemo.Name = "menuMemo";
            this.menuMemo.Text = "修改备注(可多选)";
            this.menuMemo.Click += new System.EventHandler(this.menuMemo_Click);
            // 
            // menuSplitSend
            // 
            this.menuSplitSend.Name = "menuSplitSend";
            this.menuSplitSend.Text = "拆分发货";
            this.menuSplitSend.Click += new System.EventHandler(this.menuSplitSend_Click);
            // 
            // menuChangeCompanyCode
            // 
            this.menuChangeCompanyCode.Name = "menuChangeCompanyCode";
            this.menuChangeCompanyCode.Text = "修改物流公司和运单号";
            this.menuChangeCompanyCode.Click += new System.EventHandler(this.menuChangeCompanyCode_Click);
            // 
            // menuSmartDeliveryModify
            // 
            this.menuSmartDeliveryModify.Name = "menuSmartDeliveryModify";
            this.menuSmartDeliveryModify.Text = "更换智能发货的物流公司";
            this.menuSmartDeliveryModify.Click += new System.EventHandler(this.menuSmartDeliveryModify_Click);
            // 
            // menuKsAppendWaybill
            // 
            this.menuKsAppendWaybill.Name = "menuKsAppendWaybill";
            this.menuKsAppendWaybill.Text = "快手追加运单号";
            this.menuKsAppendWaybill.Click += new System.EventHandler(this.menuKsAppendWaybill_Click);
            // 
            // menuPddAddress
            // 
            this.menuPddAddress.Name = "menuPddAddress";
            this.menuPddAddress.Text = "修改拼多多收货地址";
            this.menuPddAddress.Click += new System.EventHandler(this.menuPddAddress_Click);
            // 
            // menuDecrypt
            // 
            this.menuDecrypt.Name = "menuDecrypt";
            this.menuDecrypt.Text = "解密收货人";
            this.menuDecrypt.Click += new System.EventHandler(this.menuDecrypt_Click);
            // 
            // menuUnPrinted
            // 
            this.menuUnPrinted.Name = "menuUnPrinted";
            this.menuUnPrinted.Text = "撤销打印标记";
            this.menuUnPrinted.Click += new System.EventHandler(this.menuUnPrinted_Click);
            // 
            // menuOrder
            // 
            this.menuOrder.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuEditSku});
            this.menuOrder.Name = "menuOrder";
            // 
            // menuEditSku
            // 
            this.menuEditSku.Name = "menuEditSku";
            this.menuEditSku.Text = "修改规格属性";
            this.menuEditSku.Click += new System.EventHandler(this.menuEditSku_Click);
            // 
            // FrmImportTaobaoOrder
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1000, 600);
            this.Controls.Add(this.splitMain);
            this.Controls.Add(this.toolBar);
            this.Name = "FrmImportTaobaoOrder";
            this.Text = "订单管理";
            this.Load += new System.EventHandler(this.FrmImportTaobaoOrder_Load);
            this.Shown += new System.EventHandler(this.FrmImportTaobaoOrder_Shown);
            this.toolBar.ResumeLayout(false);
            this.toolBar.PerformLayout();
            this.splitMain.Panel1.ResumeLayout(false);
            this.splitMain.Panel2.ResumeLayout(false);
            this.splitMain.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitMain)).EndInit();
            this.splitMain.ResumeLayout(false);
            this.tabOrderList.ResumeLayout(false);
            this.tabWaitSended.ResumeLayout(false);
            this.tabSended.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.lvWaitSended)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lvSended)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdOrders)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.iconFlag)).EndInit();
            this.menuTrade.ResumeLayout(false);
            this.menuOrder.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.ToolStrip toolBar;
        private System.Windows.Forms.ToolStripComboBox cmbShop;
        private System.Windows.Forms.ToolStripComboBox cmbDateRange;
        private System.Windows.Forms.ToolStripTextBox txtSearch;
        private System.Windows.Forms.ToolStripButton btnSearch;
        private System.Windows.Forms.ToolStripButton btnArea;
        private System.Windows.Forms.ToolStripDropDownButton btnDownload;
        private System.Windows.Forms.ToolStripMenuItem menuDownloadAll;
        private System.Windows.Forms.ToolStripMenuItem menuDownloadShop;
        private System.Windows.Forms.ToolStripMenuItem menuDownloadRefunds;
        private System.Windows.Forms.ToolStripDropDownButton btnPrintExpress;
        private System.Windows.Forms.ToolStripSeparator menuPrintSeparator;
        private System.Windows.Forms.ToolStripMenuItem menuPrintTemplate;
        private System.Windows.Forms.ToolStripMenuItem menuTbPost;
        private System.Windows.Forms.ToolStripMenuItem menuTbPostList;
        private System.Windows.Forms.ToolStripMenuItem menuRecycleWaybill;
        private System.Windows.Forms.ToolStripMenuItem menuSmartDelivery;
        private System.Windows.Forms.ToolStripButton btnPrintReceipt;
        private System.Windows.Forms.ToolStripButton btnScanSend;
        private System.Windows.Forms.ToolStripButton btnTakeOut;
        private System.Windows.Forms.ToolStripDropDownButton btnLogistics;
        private System.Windows.Forms.ToolStripMenuItem menuMatchArea;
        private System.Windows.Forms.ToolStripMenuItem menuMatchMemo;
        private System.Windows.Forms.ToolStripMenuItem menuDefaultLogistics;
        private System.Windows.Forms.ToolStripMenuItem menuLogisticsCompany;
        private System.Windows.Forms.ToolStripButton btnAfterSale;
        private System.Windows.Forms.ToolStripButton btnSetting;
        private System.Windows.Forms.SplitContainer splitMain;
        private System.Windows.Forms.TabControl tabOrderList;
        private System.Windows.Forms.TabPage tabWaitSended;
        private System.Windows.Forms.Label labWaitSended;
        public System.Windows.Forms.DataGridView lvWaitSended;
        private System.Windows.Forms.TabPage tabSended;
        private System.Windows.Forms.Label labSended;
        private System.Windows.Forms.DataGridView lvSended;
        private System.Windows.Forms.DataGridView grdOrders;
        private System.Windows.Forms.TextBox txtDetail;
        private System.Windows.Forms.PictureBox iconFlag;
        private System.Windows.Forms.ContextMenuStrip menuTrade;
        private System.Windows.Forms.ToolStripMenuItem menuMemo;
        private System.Windows.Forms.ToolStripMenuItem menuSplitSend;
        private System.Windows.Forms.ToolStripMenuItem menuChangeCompanyCode;
        private System.Windows.Forms.ToolStripMenuItem menuSmartDeliveryModify;
        private System.Windows.Forms.ToolStripMenuItem menuKsAppendWaybill;
        private System.Windows.Forms.ToolStripMenuItem menuPddAddress;
        private System.Windows.Forms.ToolStripMenuItem menuDecrypt;
        private System.Windows.Forms.ToolStripMenuItem menuUnPrinted;
        private System.Windows.Forms.ContextMenuStrip menuOrder;
        private System.Windows.Forms.ToolStripMenuItem menuEditSku;
    }
}
