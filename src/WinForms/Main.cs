/*
 * Runs the MDI main window of the stock program. The constructor enables or hides menu items and
 * toolbar buttons from operation-permission checks and the shop lists in AppCache. Main_Load then
 * shows the welcome child and starts several background workers: a load of shop mail, SKU and
 * stock data that keeps the window disabled until it finishes, a server clock sync, a session
 * keep-alive repeated by a five-minute timer, an announcement check and an SDK init. Stock figures
 * live on the Product objects in AppCache.ProductList; AssignStocks and SumComponentsStock write
 * CurrStock and StockDetail there, and RefreshStocks re-fetches them for given item ids. Two
 * static queues feed long-running static workers, and a queue set to null is what ends its worker,
 * which the close paths in FormClosing and WndProc do.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using System.Management;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.ComponentModel;
using System.Net;
using System.Collections.Specialized;
using LORLARA.MMS.Components.Enumerations;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Dbase;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Properties;
using Evmenia.DranoNo.Windows.Trans;
using Top.Api.Response;
using Top.Api.Request;
using Component = Evmenia.DranoNo.DataProviders.Entities.Component;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// Handlers either open an MDI child with MdiParent = this or a modal dialog owned by this
    /// form; while backstage data loads, this form's Enabled flag is cleared.
    /// </summary>
    public class Main : Form
    {
        /// <summary>
        /// Set to true only at the end of Main_FormClosing, when the close was not cancelled. It is
        /// public and static; this class only writes it.
        /// </summary>
        public static bool IsClosing = false;
        /// <summary>
        /// One worker shared by every RefreshStocks call. It is created on first use and never
        /// replaced, and a refresh requested while it is busy is dropped, not queued.
        /// </summary>
        private static BackgroundWorker requestRefreshStockWorker = null;

        /// <summary>
        /// Nicks for which a QimenTradeUserAddRequest has already been sent in this process. Only
        /// the trace worker thread reads and writes it, so each nick is registered at most once per
        /// run.
        /// </summary>
        private static Dictionary<string, bool> tbTradeTraceUsers = new Dictionary<string, bool>();
        /// <summary>
        /// Filled by PushTBTradeTraceToQueue from any thread and drained by the trace worker. A
        /// null value makes the worker's loop exit; the push method creates a new queue when it
        /// finds null.
        /// </summary>
        private static ThreadSafeQueue<TBTradeTrace> tbTradeTraceQueue = new ThreadSafeQueue<TBTradeTrace>();
        /// <summary>
        /// Started on the first push and never restarted; its DoWork loops for as long as
        /// tbTradeTraceQueue is non-null.
        /// </summary>
        private static BackgroundWorker requestTBTradeTraceWorker = null;
        /// <summary>
        /// Same producer and consumer scheme as the trace queue, drained by
        /// requestTBTradeExpressInfoWorker; null again ends the worker loop.
        /// </summary>
        private static ThreadSafeQueue<TBTradeExpressInfo> tbTradeExpressInfoQueue = new ThreadSafeQueue<TBTradeExpressInfo>();
        /// <summary>
        /// Created lazily by startTBTradeExpressInfoThread; a non-null value keeps later pushes
        /// from starting a second worker.
        /// </summary>
        private static BackgroundWorker requestTBTradeExpressInfoWorker = null;

        #region 窗体设计
        /// <summary>
        /// Container that owns the tooltip, keep-alive timer, tray icon and tray menu, so Dispose
        /// releases them together.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private MenuStrip menuStrip;
        private StatusStrip statusStrip;
        private ToolStripSeparator toolStripSeparator6;
        private ToolStripSeparator toolStripSeparator8;
        private ToolStripStatusLabel stsUser;
        private ToolStripMenuItem aboutToolStripMenuItem;
        private ToolStripMenuItem sysMenu;
        private ToolStripMenuItem exitToolStripMenuItem;
        private ToolStripMenuItem basicdataMenu;
        private ToolStripMenuItem whToolStripMenuItem;
        private ToolStripMenuItem productToolStripMenuItem;
        private ToolStripMenuItem pcToolStripMenuItem;
        private ToolStripMenuItem pbToolStripMenuItem;
        private ToolStripMenuItem stockMenu;
        private ToolStripMenuItem prBarToolStripMenuItem;
        private ToolStripMenuItem srBarToolStripMenuItem;
        private ToolStripMenuItem reportMenu;
        private ToolStripMenuItem kcrbToolStripMenuItem;
        private ToolStripMenuItem helpMenu;
        private ToolStripMenuItem onlineToolStripMenuItem;
        private ToolStripMenuItem questionToolStripMenuItem;
        private ToolTip toolTip;
        private ToolStripStatusLabel stsLoginTime;
        private ToolStripStatusLabel stsFormStatus;
        private ToolStripMenuItem soToolStripMenuItem;
        private ToolStripMenuItem prToolStripMenuItem;
        private ToolStripMenuItem iuToolStripMenuItem;
        private ToolStripMenuItem imToolStripMenuItem;
        private ToolStripMenuItem iiToolStripMenuItem;
        private ToolStripMenuItem ioToolStripMenuItem;
        private ToolStripMenuItem iaToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripMenuItem sale1ToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripMenuItem userToolStripMenuItem;
        private ToolStripMenuItem logoutToolStripMenuItem;
        private ToolStripMenuItem repwdToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripMenuItem personToolStripMenuItem;
        private ToolStripMenuItem toolsToolStripMenuItem;
        private ToolStripMenuItem usersToolStripMenuItem;
        private ToolStripMenuItem settingToolStripMenuItem;
        private ToolStripMenuItem jscToolStripMenuItem;
        private ToolStripMenuItem wnlToolStripMenuItem;
        private Panel panel1;
        private Button btnProducts;
        private ToolStripMenuItem formToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator7;
        private Button btnStockForm;
        private Button btnAdjust;
        private Button btnSale;
        private Button btnBuy;
        private Button btnStock;
        private Button btnTBOrder;
        private ToolStripSeparator toolStripSeparator9;
        private ToolStripMenuItem rebuildToolStripMenuItem;
        private ToolStripMenuItem myformToolStripMenuItem;
        private ToolStripMenuItem stockToolStripMenuItem;
        private Button btnSaleProfit;
        private ToolStripMenuItem sale2ToolStripMenuItem;
        private ToolStripMenuItem sale3ToolStripMenuItem;
        private ToolStripMenuItem kddToolStripMenuItem;
        private ToolStripMenuItem OPToolStripMenuItem;
        private ToolStripMenuItem emtToolStripMenuItem;
        private ToolStripMenuItem printSettingStripMenuItem;
        private ToolStripMenuItem orgToolStripMenuItem;
        private ToolStripMenuItem orderToolStripMenuItem;
        private ToolStripMenuItem sale4ToolStripMenuItem;
        /// <summary>
        /// Filled by ShowWelcome with the first shop's expiry date, or emptied when that shop's
        /// Platform is 2 or higher.
        /// </summary>
        private ToolStripStatusLabel stsValidateDate;
        private Button btnQuit;
        private ToolStripMenuItem payToolStripMenuItem;
        private ToolStripMenuItem receiptToolStripMenuItem;
        private ToolStripMenuItem TbStockQueryToolStripMenuItem;
        /// <summary>
        /// Enabled in the designer with an Interval of 300000 ms (five minutes); every tick checks
        /// for a clock jump and then sends a keep-alive.
        /// </summary>
        private System.Windows.Forms.Timer timerKeepSession;
        private ToolStripMenuItem multiShopToolStripMenuItem;
        private ToolStripMenuItem synctoToolStripMenuItem;
        private ToolStripMenuItem WarningToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator10;
        private ToolStripMenuItem menuPurchaseStatsByDay;
        private ToolStripMenuItem menuPurchaseStatsByMonth;
        private ToolStripMenuItem menuStockSearch;
        private ToolStripMenuItem menuLogisticsManager;
        private ToolStripMenuItem menuPurchasePersonStats;
        private Button btnScanExamineGoods;
        private ToolStripMenuItem menuScanExamineGoods;
        private ToolStripMenuItem menuCompanys;
        private ToolStripMenuItem menuScanTakeOut;
        /// <summary>
        /// Shown only while the backstage load runs; LoadBackstageData shows it and the load's
        /// RunWorkerCompleted handler hides it again.
        /// </summary>
        private ToolStripStatusLabel stsLoadData;
        /// <summary>
        /// Its Maximum is set to 3 to match the three ReportProgress steps of the backstage load,
        /// and its value is set to the step number.
        /// </summary>
        private ToolStripProgressBar stsProgressBar;
        private ToolStripMenuItem menuComponent;
        /// <summary>
        /// Hidden by default. HideAsNotifyIcon shows it when the window goes to the tray, and
        /// ShowMainApp and Main_FormClosed hide it again.
        /// </summary>
        private NotifyIcon notifyIcon1;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem menuShowApp;
        private ToolStripMenuItem menuExit;
        private ToolStripMenuItem sale5ToolStripMenuItem;
        private ToolStripMenuItem menuCustomArea;
        private ToolStripMenuItem menuDeliveryTemplate;
        private ToolStripMenuItem menuReplaceGoods;
        private ToolStripMenuItem reToolScripMenuItem;
        private ToolStripMenuItem menuELogistics;
        private ToolStripMenuItem menuFreightStats;
        private ToolStripMenuItem menuOldELogistics;
        private ToolStripMenuItem menuWLBELogistics;
        private ToolStripMenuItem menuELogisticsLog;
        private ToolStripMenuItem menuWSHelper;
        private ToolStripMenuItem menuPurchaseStatsByProduct;
        private ToolStripMenuItem userLogMenuItem;
        private ToolStripSeparator toolStripSeparator11;
        private Button btnWSHelper;
        private ToolStripMenuItem menuJdElogistics;
        private ToolStripMenuItem menuPddElogistics;
        private ToolStripMenuItem menuAliApp;
        private ToolStripMenuItem menuPublishBranch;
        private ToolStripMenuItem menuPublishBranchManage;
        private ToolStripMenuItem menuPublishBranchApply;
        private ToolStripMenuItem menuWaybillCodeRecord;
        private ToolStripMenuItem sale6ToolStripMenuItem;
        private ToolStripMenuItem menuPurchaseStatsByCompany;
        private ToolStripMenuItem menuDyElogistics;
        private ToolStripMenuItem menuKsElogistics;
        private ToolStripMenuItem menuHsElogistics;
        private ToolStripMenuItem menuWxElogistics;
        private ToolStripMenuItem menuAlElogistics;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The container is released only when disposing is true, that is, on an explicit
            // Dispose rather than finalization.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The base call disposes the child controls and the window handle, so it must run even
            // when components is null.
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Main));
            this.menuStrip = new System.Windows.Forms.MenuStrip();
            this.sysMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.usersToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.multiShopToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.settingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.rebuildToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.userLogMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator11 = new System.Windows.Forms.ToolStripSeparator();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.basicdataMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.whToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.productToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuComponent = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.pcToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pbToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuCompanys = new System.Windows.Forms.ToolStripMenuItem();
            this.menuCustomArea = new System.Windows.Forms.ToolStripMenuItem();
            this.stockMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.prBarToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.soToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuScanTakeOut = new System.Windows.Forms.ToolStripMenuItem();
            this.iaToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.myformToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.formToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.stockToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.TbStockQueryToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.srBarToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.prToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.reToolScripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.iuToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.imToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.iiToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ioToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
            this.synctoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.WarningToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuStockSearch = new System.Windows.Forms.ToolStripMenuItem();
            this.OPToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.orderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.emtToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.printSettingStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.receiptToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.orgToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuLogisticsManager = new System.Windows.Forms.ToolStripMenuItem();
            this.menuDeliveryTemplate = new System.Windows.Forms.ToolStripMenuItem();
            this.menuScanExamineGoods = new System.Windows.Forms.ToolStripMenuItem();
            this.menuReplaceGoods = new System.Windows.Forms.ToolStripMenuItem();
            this.menuELogistics = new System.Windows.Forms.ToolStripMenuItem();
            this.menuWLBELogistics = new System.Windows.Forms.ToolStripMenuItem();
            this.menuJdElogistics = new System.Windows.Forms.ToolStripMenuItem();
            this.menuPddElogistics = new System.Windows.Forms.ToolStripMenuItem();
            this.menuDyElogistics = new System.Windows.Forms.ToolStripMenuItem();
            this.menuKsElogistics = new System.Windows.Forms.ToolStripMenuItem();
            this.menuHsElogistics = new System.Windows.Forms.ToolStripMenuItem();
            this.menuWxElogistics = new System.Windows.Forms.ToolStripMenuItem();
            this.menuAlElogistics = new System.Windows.Forms.ToolStripMenuItem();
            this.menuOldELogistics = new System.Windows.Forms.ToolStripMenuItem();
            this.menuELogisticsLog = new System.Windows.Forms.ToolStripMenuItem();
            this.menuWSHelper = new System.Windows.Forms.ToolStripMenuItem();
            this.menuPublishBranch = new System.Windows.Forms.ToolStripMenuItem();
            this.menuPublishBranchManage = new System.Windows.Forms.ToolStripMenuItem();
            this.menuPublishBranchApply = new System.Windows.Forms.ToolStripMenuItem();
            this.menuWaybillCodeRecord = new System.Windows.Forms.ToolStripMenuItem();
            this.reportMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.kcrbToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.sale1ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sale2ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sale3ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sale6ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sale4ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuFreightStats = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator10 = new System.Windows.Forms.ToolStripSeparator();
            this.sale5ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuPurchaseStatsByDay = new System.Windows.Forms.ToolStripMenuItem();
            this.menuPurchaseStatsByMonth = new System.Windows.Forms.ToolStripMenuItem();
            this.menuPurchaseStatsByProduct = new System.Windows.Forms.ToolStripMenuItem();
            this.menuPurchasePersonStats = new System.Windows.Forms.ToolStripMenuItem();
            this.menuPurchaseStatsByCompany = new System.Windows.Forms.ToolStripMenuItem();
            this.userToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.logoutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.repwdToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.personToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.kddToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.jscToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.wnlToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.onlineToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.questionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.payToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuAliApp = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.stsFormStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.stsUser = new System.Windows.Forms.ToolStripStatusLabel();
            this.stsLoginTime = new System.Windows.Forms.ToolStripStatusLabel();
            this.stsValidateDate = new System.Windows.Forms.ToolStripStatusLabel();
            this.stsLoadData = new System.Windows.Forms.ToolStripStatusLabel();
            this.stsProgressBar = new System.Windows.Forms.ToolStripProgressBar();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnScanExamineGoods = new System.Windows.Forms.Button();
            this.btnWSHelper = new System.Windows.Forms.Button();
            this.btnQuit = new System.Windows.Forms.Button();
            this.btnSaleProfit = new System.Windows.Forms.Button();
            this.btnStock = new System.Windows.Forms.Button();
            this.btnTBOrder = new System.Windows.Forms.Button();
            this.btnStockForm = new System.Windows.Forms.Button();
            this.btnAdjust = new System.Windows.Forms.Button();
            this.btnSale = new System.Windows.Forms.Button();
            this.btnBuy = new System.Windows.Forms.Button();
            this.btnProducts = new System.Windows.Forms.Button();
            this.timerKeepSession = new System.Windows.Forms.Timer(this.components);
            this.notifyIcon1 = new System.Windows.Forms.NotifyIcon(this.components);
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menuShowApp = new System.Windows.Forms.ToolStripMenuItem();
            this.menuExit = new System.Windows.Forms.ToolStripMenuItem();
            this.menuStrip.SuspendLayout();
            this.statusStrip.SuspendLayout();
            this.panel1.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip
            // 
            this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.sysMenu,
            this.basicdataMenu,
            this.stockMenu,
            this.OPToolStripMenuItem,
            this.reportMenu,
            this.userToolStripMenuItem,
            this.toolsToolStripMenuItem,
            this.helpMenu});
            this.menuStrip.Location = new System.Drawing.Point(0, 0);
            this.menuStrip.Name = "menuStrip";
            this.menuStrip.Padding = new System.Windows.Forms.Padding(12, 4, 0, 4);
            this.menuStrip.Size = new System.Drawing.Size(1924, 29);
            this.menuStrip.TabIndex = 0;
            this.menuStrip.Text = "MenuStrip";
            // 
            // sysMenu
            // 
            this.sysMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.usersToolStripMenuItem,
            this.multiShopToolStripMenuItem,
            this.settingToolStripMenuItem,
            this.rebuildToolStripMenuItem,
            this.userLogMenuItem,
            this.toolStripSeparator11,
            this.exitToolStripMenuItem});
            this.sysMenu.ImageTransparentColor = System.Drawing.SystemColors.ActiveBorder;
            this.sysMenu.Name = "sysMenu";
            this.sysMenu.Size = new System.Drawing.Size(83, 21);
            this.sysMenu.Text = "系统管理(&S)";
            // 
            // usersToolStripMenuItem
            // 
            this.usersToolStripMenuItem.Name = "usersToolStripMenuItem";
            this.usersToolStripMenuItem.Size = new System.Drawing.Size(187, 22);
            this.usersToolStripMenuItem.Text = "用户管理(&U)";
            this.usersToolStripMenuItem.Click += new System.EventHandler(this.usersToolStripMenuItem_Click);
            // 
            // multiShopToolStripMenuItem
            // 
            this.multiShopToolStripMenuItem.Name = "multiShopToolStripMenuItem";
            this.multiShopToolStripMenuItem.Size = new System.Drawing.Size(187, 22);
            this.multiShopToolStripMenuItem.Text = "多店铺管理(M)";
            this.multiShopToolStripMenuItem.Click += new System.EventHandler(this.multiShopToolStripMenuItem_Click);
            // 
            // settingToolStripMenuItem
            // 
            this.settingToolStripMenuItem.Name = "settingToolStripMenuItem";
            this.settingToolStripMenuItem.Size = new System.Drawing.Size(187, 22);
            this.settingToolStripMenuItem.Text = "系统设置(&S)";
            this.settingToolStripMenuItem.Click += new System.EventHandler(this.settingToolStripMenuItem_Click);
            // 
            // rebuildToolStripMenuItem
            // 
            this.rebuildToolStripMenuItem.Name = "rebuildToolStripMenuItem";
            this.rebuildToolStripMenuItem.Size = new System.Drawing.Size(187, 22);
            this.rebuildToolStripMenuItem.Text = "系统重建(&R)";
            this.rebuildToolStripMenuItem.Click += new System.EventHandler(this.rebuildToolStripMenuItem_Click);
            // 
            // userLogMenuItem
            // 
            this.userLogMenuItem.Name = "userLogMenuItem";
            this.userLogMenuItem.Size = new System.Drawing.Size(187, 22);
            this.userLogMenuItem.Text = "用户操作日记(&L)";
            this.userLogMenuItem.Click += new System.EventHandler(this.userLogMenuItem_Click);
            // 
            // toolStripSeparator11
            // 
            this.toolStripSeparator11.Name = "toolStripSeparator11";
            this.toolStripSeparator11.Size = new System.Drawing.Size(184, 6);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.F4 | System.Windows.Forms.Keys.Alt)));
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(187, 22);
            this.exitToolStripMenuItem.Text = "安全退出(&Q)";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.ExitToolsStripMenuItem_Click);
            // 
            // basicdataMenu
            // 
            this.basicdataMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.whToolStripMenuItem,
            this.productToolStripMenuItem,
            this.menuComponent,
            this.toolStripSeparator6,
            this.pcToolStripMenuItem,
            this.pbToolStripMenuItem,
            this.menuCompanys,
            this.menuCustomArea});
            this.basicdataMenu.Name = "basicdataMenu";
            this.basicdataMenu.Size = new System.Drawing.Size(84, 21);
            this.basicdataMenu.Text = "基础数据(&B)";
            // 
            // whToolStripMenuItem
            // 
            this.whToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Black;
            this.whToolStripMenuItem.Name = "whToolStripMenuItem";
            this.whToolStripMenuItem.Size = new System.Drawing.Size(181, 22);
            this.whToolStripMenuItem.Text = "仓库资料(&S)";
            this.whToolStripMenuItem.Click += new System.EventHandler(this.whToolStripMenuItem_Click);
            // 
            // productToolStripMenuItem
            // 
            this.productToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Black;
            this.productToolStripMenuItem.Name = "productToolStripMenuItem";
            this.productToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F2;
            this.productToolStripMenuItem.Size = new System.Drawing.Size(181, 22);
            this.productToolStripMenuItem.Text = "产品资料(&P)";
            this.productToolStripMenuItem.Click += new System.EventHandler(this.productToolStripMenuItem_Click);
            // 
            // menuComponent
            // 
            this.menuComponent.Name = "menuComponent";
            this.menuComponent.Size = new System.Drawing.Size(181, 22);
            this.menuComponent.Text = "组合产品资料(&Z)";
            this.menuComponent.Click += new System.EventHandler(this.menuComponent_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(178, 6);
            // 
            // pcToolStripMenuItem
            // 
            this.pcToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Black;
            this.pcToolStripMenuItem.Name = "pcToolStripMenuItem";
            this.pcToolStripMenuItem.Size = new System.Drawing.Size(181, 22);
            this.pcToolStripMenuItem.Text = "产品类别(&C)";
            this.pcToolStripMenuItem.Click += new System.EventHandler(this.pcToolStripMenuItem_Click);
            // 
            // pbToolStripMenuItem
            // 
            this.pbToolStripMenuItem.Name = "pbToolStripMenuItem";
            this.pbToolStripMenuItem.Size = new System.Drawing.Size(181, 22);
            this.pbToolStripMenuItem.Text = "品牌目录(&B)";
            this.pbToolStripMenuItem.Click += new System.EventHandler(this.pbToolStripMenuItem_Click);
            // 
            // menuCompanys
            // 
            this.menuCompanys.Name = "menuCompanys";
            this.menuCompanys.Size = new System.Drawing.Size(181, 22);
            this.menuCompanys.Text = "客户/供应商资料(&K)";
            this.menuCompanys.Click += new System.EventHandler(this.menuCompanys_Click);
            // 
            // menuCustomArea
            // 
            this.menuCustomArea.Name = "menuCustomArea";
            this.menuCustomArea.Size = new System.Drawing.Size(181, 22);
            this.menuCustomArea.Text = "自定义地区(&A)";
            this.menuCustomArea.Click += new System.EventHandler(this.menuCustomArea_Click);
            // 
            // stockMenu
            // 
            this.stockMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.prBarToolStripMenuItem,
            this.soToolStripMenuItem,
            this.menuScanTakeOut,
            this.iaToolStripMenuItem,
            this.toolStripSeparator1,
            this.myformToolStripMenuItem,
            this.formToolStripMenuItem,
            this.stockToolStripMenuItem,
            this.TbStockQueryToolStripMenuItem,
            this.toolStripSeparator7,
            this.srBarToolStripMenuItem,
            this.prToolStripMenuItem,
            this.reToolScripMenuItem,
            this.iuToolStripMenuItem,
            this.imToolStripMenuItem,
            this.toolStripSeparator2,
            this.iiToolStripMenuItem,
            this.ioToolStripMenuItem,
            this.toolStripSeparator9,
            this.synctoToolStripMenuItem,
            this.WarningToolStripMenuItem,
            this.menuStockSearch});
            this.stockMenu.Name = "stockMenu";
            this.stockMenu.Size = new System.Drawing.Size(84, 21);
            this.stockMenu.Text = "库存管理(&K)";
            // 
            // prBarToolStripMenuItem
            // 
            this.prBarToolStripMenuItem.Name = "prBarToolStripMenuItem";
            this.prBarToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F3;
            this.prBarToolStripMenuItem.Size = new System.Drawing.Size(172, 22);
            this.prBarToolStripMenuItem.Text = "采购入库(&C)";
            this.prBarToolStripMenuItem.Click += new System.EventHandler(this.prBarToolStripMenuItem_Click);
            // 
            // soToolStripMenuItem
            // 
            this.soToolStripMenuItem.Name = "soToolStripMenuItem";
            this.soToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F4;
            this.soToolStripMenuItem.Size = new System.Drawing.Size(172, 22);
            this.soToolStripMenuItem.Text = "销售出库(&S)";
            this.soToolStripMenuItem.Click += new System.EventHandler(this.soToolStripMenuItem_Click);
            // 
            // menuScanTakeOut
            // 
            this.menuScanTakeOut.Name = "menuScanTakeOut";
            this.menuScanTakeOut.ShortcutKeys = System.Windows.Forms.Keys.F12;
            this.menuScanTakeOut.Size = new System.Drawing.Size(172, 22);
            this.menuScanTakeOut.Text = "扫描出库";
            this.menuScanTakeOut.Click += new System.EventHandler(this.menuScanTakeOut_Click);
            // 
            // iaToolStripMenuItem
            // 
            this.iaToolStripMenuItem.Name = "iaToolStripMenuItem";
            this.iaToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F5;
            this.iaToolStripMenuItem.Size = new System.Drawing.Size(172, 22);
            this.iaToolStripMenuItem.Text = "库存盘点(&P)";
            this.iaToolStripMenuItem.Click += new System.EventHandler(this.iaToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(169, 6);
            // 
            // myformToolStripMenuItem
            // 
            this.myformToolStripMenuItem.Name = "myformToolStripMenuItem";
            this.myformToolStripMenuItem.Size = new System.Drawing.Size(172, 22);
            this.myformToolStripMenuItem.Text = "我的单据(&M)";
            this.myformToolStripMenuItem.Click += new System.EventHandler(this.myformToolStripMenuItem_Click);
            // 
            // formToolStripMenuItem
            // 
            this.formToolStripMenuItem.Name = "formToolStripMenuItem";
            this.formToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F6;
            this.formToolStripMenuItem.Size = new System.Drawing.Size(172, 22);
            this.formToolStripMenuItem.Text = "单据管理(&F)";
            this.formToolStripMenuItem.Click += new System.EventHandler(this.formToolStripMenuItem_Click);
            // 
            // stockToolStripMenuItem
            // 
            this.stockToolStripMenuItem.Name = "stockToolStripMenuItem";
            this.stockToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F7;
            this.stockToolStripMenuItem.Size = new System.Drawing.Size(172, 22);
            this.stockToolStripMenuItem.Text = "库存查询(Q)";
            this.stockToolStripMenuItem.Click += new System.EventHandler(this.stockToolStripMenuItem_Click);
            // 
            // TbStockQueryToolStripMenuItem
            // 
            this.TbStockQueryToolStripMenuItem.Name = "TbStockQueryToolStripMenuItem";
            this.TbStockQueryToolStripMenuItem.Size = new System.Drawing.Size(172, 22);
            this.TbStockQueryToolStripMenuItem.Text = "淘宝店面库存查询";
            this.TbStockQueryToolStripMenuItem.Visible = false;
            this.TbStockQueryToolStripMenuItem.Click += new System.EventHandler(this.TbStockQueryToolStripMenuItem_Click);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            this.toolStripSeparator7.Size = new System.Drawing.Size(169, 6);
            // 
            // srBarToolStripMenuItem
            // 
            this.srBarToolStripMenuItem.Name = "srBarToolStripMenuItem";
            this.srBarToolStripMenuItem.Size = new System.Drawing.Size(172, 22);
            this.srBarToolStripMenuItem.Text = "退货入库(&T)";
            this.srBarToolStripMenuItem.Click += new System.EventHandler(this.srBarToolStripMenuItem_Click);
            // 
            // prToolStripMenuItem
            // 
            this.prToolStripMenuItem.Name = "prToolStripMenuItem";
            this.prToolStripMenuItem.Size = new System.Drawing.Size(172, 22);
            this.prToolStripMenuItem.Text = "退货返厂(&R)";
            this.prToolStripMenuItem.Click += new System.EventHandler(this.prToolStripMenuItem_Click);
            // 
            // reToolScripMenuItem
            // 
            this.reToolScripMenuItem.Name = "reToolScripMenuItem";
            this.reToolScripMenuItem.Size = new System.Drawing.Size(172, 22);
            this.reToolScripMenuItem.Text = "换货出库";
            this.reToolScripMenuItem.Click += new System.EventHandler(this.reToolScripMenuItem_Click);
            // 
            // iuToolStripMenuItem
            // 
            this.iuToolStripMenuItem.Name = "iuToolStripMenuItem";
            this.iuToolStripMenuItem.Size = new System.Drawing.Size(172, 22);
            this.iuToolStripMenuItem.Text = "报废出库(&B)";
            this.iuToolStripMenuItem.Click += new System.EventHandler(this.iuToolStripMenuItem_Click);
            // 
            // imToolStripMenuItem
            // 
            this.imToolStripMenuItem.Name = "imToolStripMenuItem";
            this.imToolStripMenuItem.Size = new System.Drawing.Size(172, 22);
            this.imToolStripMenuItem.Text = "库存调拨(&D)";
            this.imToolStripMenuItem.Click += new System.EventHandler(this.imToolStripMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(169, 6);
            // 
            // iiToolStripMenuItem
            // 
            this.iiToolStripMenuItem.Name = "iiToolStripMenuItem";
            this.iiToolStripMenuItem.Size = new System.Drawing.Size(172, 22);
            this.iiToolStripMenuItem.Text = "其他入库(O)";
            this.iiToolStripMenuItem.Click += new System.EventHandler(this.iiToolStripMenuItem_Click);
            // 
            // ioToolStripMenuItem
            // 
            this.ioToolStripMenuItem.Name = "ioToolStripMenuItem";
            this.ioToolStripMenuItem.Size = new System.Drawing.Size(172, 22);
            this.ioToolStripMenuItem.Text = "其他出库(&K)";
            this.ioToolStripMenuItem.Click += new System.EventHandler(this.ioToolStripMenuItem_Click);
            // 
            // toolStripSeparator9
            // 
            this.toolStripSeparator9.Name = "toolStripSeparator9";
            this.toolStripSeparator9.Size = new System.Drawing.Size(169, 6);
            // 
            // synctoToolStripMenuItem
            // 
            this.synctoToolStripMenuItem.Name = "synctoToolStripMenuItem";
            this.synctoToolStripMenuItem.Size = new System.Drawing.Size(172, 22);
            this.synctoToolStripMenuItem.Text = "手动同步库存(E)";
            this.synctoToolStripMenuItem.Click += new System.EventHandler(this.synctoToolStripMenuItem_Click);
            // 
            // WarningToolStripMenuItem
            // 
            this.WarningToolStripMenuItem.Name = "WarningToolStripMenuItem";
            this.WarningToolStripMenuItem.Size = new System.Drawing.Size(172, 22);
            this.WarningToolStripMenuItem.Text = "库存警报(W)";
            this.WarningToolStripMenuItem.Click += new System.EventHandler(this.WarningToolStripMenuItem_Click);
            // 
            // menuStockSearch
            // 
            this.menuStockSearch.Name = "menuStockSearch";
            this.menuStockSearch.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.F | System.Windows.Forms.Keys.Control)));
            this.menuStockSearch.Size = new System.Drawing.Size(172, 22);
            this.menuStockSearch.Text = "库存查询";
            this.menuStockSearch.Visible = false;
            this.menuStockSearch.Click += new System.EventHandler(this.menuStockSearch_Click);
            // 
            // OPToolStripMenuItem
            // 
            this.OPToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.orderToolStripMenuItem,
            this.emtToolStripMenuItem,
            this.printSettingStripMenuItem,
            this.receiptToolStripMenuItem,
            this.orgToolStripMenuItem,
            this.menuLogisticsManager,
            this.menuDeliveryTemplate,
            this.menuScanExamineGoods,
            this.menuReplaceGoods,
            this.menuELogistics,
            this.menuWSHelper,
            this.menuPublishBranch});
            this.OPToolStripMenuItem.Name = "OPToolStripMenuItem";
            this.OPToolStripMenuItem.Size = new System.Drawing.Size(86, 21);
            this.OPToolStripMenuItem.Text = "订单管理(&O)";
            // 
            // orderToolStripMenuItem
            // 
            this.orderToolStripMenuItem.Name = "orderToolStripMenuItem";
            this.orderToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F9;
            this.orderToolStripMenuItem.Size = new System.Drawing.Size(185, 22);
            this.orderToolStripMenuItem.Text = "订单管理(&O)";
            this.orderToolStripMenuItem.Click += new System.EventHandler(this.OToolStripMenuItem2_Click);
            // 
            // emtToolStripMenuItem
            // 
            this.emtToolStripMenuItem.Name = "emtToolStripMenuItem";
            this.emtToolStripMenuItem.Size = new System.Drawing.Size(185, 22);
            this.emtToolStripMenuItem.Text = "快递单模板设计(&T)";
            this.emtToolStripMenuItem.Click += new System.EventHandler(this.emtToolStripMenuItem_Click);
            // 
            // printSettingStripMenuItem
            // 
            this.printSettingStripMenuItem.Name = "printSettingStripMenuItem";
            this.printSettingStripMenuItem.Size = new System.Drawing.Size(185, 22);
            this.printSettingStripMenuItem.Text = "打印机偏移校准(&B)";
            this.printSettingStripMenuItem.Click += new System.EventHandler(this.toolStripMenuItem1_Click);
            // 
            // receiptToolStripMenuItem
            // 
            this.receiptToolStripMenuItem.Name = "receiptToolStripMenuItem";
            this.receiptToolStripMenuItem.Size = new System.Drawing.Size(185, 22);
            this.receiptToolStripMenuItem.Text = "发货单模板设计(&R)";
            this.receiptToolStripMenuItem.Click += new System.EventHandler(this.receiptToolStripMenuItem_Click);
            // 
            // orgToolStripMenuItem
            // 
            this.orgToolStripMenuItem.Name = "orgToolStripMenuItem";
            this.orgToolStripMenuItem.Size = new System.Drawing.Size(185, 22);
            this.orgToolStripMenuItem.Text = "公司(寄件人)资料(&G)";
            // 
            // menuLogisticsManager
            // 
            this.menuLogisticsManager.Name = "menuLogisticsManager";
            this.menuLogisticsManager.Size = new System.Drawing.Size(185, 22);
            this.menuLogisticsManager.Text = "物流公司管理(&E)";
            this.menuLogisticsManager.Click += new System.EventHandler(this.menuLogisticsManager_Click);
            // 
            // menuDeliveryTemplate
            // 
            this.menuDeliveryTemplate.Name = "menuDeliveryTemplate";
            this.menuDeliveryTemplate.Size = new System.Drawing.Size(185, 22);
            this.menuDeliveryTemplate.Text = "运费成本模板(&D)";
            this.menuDeliveryTemplate.Click += new System.EventHandler(this.menuDeliveryTemplate_Click);
            // 
            // menuScanExamineGoods
            // 
            this.menuScanExamineGoods.Name = "menuScanExamineGoods";
            this.menuScanExamineGoods.ShortcutKeys = System.Windows.Forms.Keys.F11;
            this.menuScanExamineGoods.Size = new System.Drawing.Size(185, 22);
            this.menuScanExamineGoods.Text = "扫描验货(&S)";
            this.menuScanExamineGoods.Click += new System.EventHandler(this.btnScanExamineGoods_Click);
            // 
            // menuReplaceGoods
            // 
            this.menuReplaceGoods.Name = "menuReplaceGoods";
            this.menuReplaceGoods.Size = new System.Drawing.Size(185, 22);
            this.menuReplaceGoods.Text = "退换货(一站式)(&P)";
            this.menuReplaceGoods.Click += new System.EventHandler(this.menuReplaceGoods_Click);
            // 
            // menuELogistics
            // 
            this.menuELogistics.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuWLBELogistics,
            this.menuJdElogistics,
            this.menuPddElogistics,
            this.menuDyElogistics,
            this.menuKsElogistics,
            this.menuHsElogistics,
            this.menuWxElogistics,
            this.menuAlElogistics,
            this.menuOldELogistics,
            this.menuELogisticsLog});
            this.menuELogistics.Name = "menuELogistics";
            this.menuELogistics.Size = new System.Drawing.Size(185, 22);
            this.menuELogistics.Text = "电子面单(&W)";
            // 
            // menuWLBELogistics
            // 
            this.menuWLBELogistics.Name = "menuWLBELogistics";
            this.menuWLBELogistics.Size = new System.Drawing.Size(209, 22);
            this.menuWLBELogistics.Text = "菜鸟电子面单配置(&W)";
            this.menuWLBELogistics.Click += new System.EventHandler(this.menuWLBELogistics_Click);
            // 
            // menuJdElogistics
            // 
            this.menuJdElogistics.Name = "menuJdElogistics";
            this.menuJdElogistics.Size = new System.Drawing.Size(209, 22);
            this.menuJdElogistics.Text = "京东无界电子面单配置(&J)";
            this.menuJdElogistics.Click += new System.EventHandler(this.menuJdElogistics_Click);
            // 
            // menuPddElogistics
            // 
            this.menuPddElogistics.Name = "menuPddElogistics";
            this.menuPddElogistics.Size = new System.Drawing.Size(209, 22);
            this.menuPddElogistics.Text = "拼多多电子面单配置(&P)";
            this.menuPddElogistics.Click += new System.EventHandler(this.menuPddElogistics_Click);
            // 
            // menuDyElogistics
            // 
            this.menuDyElogistics.Name = "menuDyElogistics";
            this.menuDyElogistics.Size = new System.Drawing.Size(209, 22);
            this.menuDyElogistics.Text = "抖店电子面单配置(&D)";
            this.menuDyElogistics.Click += new System.EventHandler(this.menuDyElogistics_Click);
            // 
            // menuKsElogistics
            // 
            this.menuKsElogistics.Name = "menuKsElogistics";
            this.menuKsElogistics.Size = new System.Drawing.Size(209, 22);
            this.menuKsElogistics.Text = "快手电子面单配置(&K)";
            this.menuKsElogistics.Click += new System.EventHandler(this.menuKsElogistics_Click);
            // 
            // menuHsElogistics
            // 
            this.menuHsElogistics.Name = "menuHsElogistics";
            this.menuHsElogistics.Size = new System.Drawing.Size(209, 22);
            this.menuHsElogistics.Text = "小红书电子面单配置(&H)";
            this.menuHsElogistics.Click += new System.EventHandler(this.menuHsElogistics_Click);
            // 
            // menuWxElogistics
            // 
            this.menuWxElogistics.Name = "menuWxElogistics";
            this.menuWxElogistics.Size = new System.Drawing.Size(209, 22);
            this.menuWxElogistics.Text = "微信电子面单配置(&W)";
            this.menuWxElogistics.Click += new System.EventHandler(this.menuWxElogistics_Click);
            // 
            // menuAlElogistics
            // 
            this.menuAlElogistics.Name = "menuWxElogistics";
            this.menuAlElogistics.Size = new System.Drawing.Size(209, 22);
            this.menuAlElogistics.Text = "阿里电子面单配置(&W)";
            this.menuAlElogistics.Click += new System.EventHandler(this.menuAlElogistics_Click);
            // 
            // menuOldELogistics
            // 
            this.menuOldELogistics.Name = "menuOldELogistics";
            this.menuOldELogistics.Size = new System.Drawing.Size(209, 22);
            this.menuOldELogistics.Text = "非菜鸟电子面单配置(&F)";
            this.menuOldELogistics.Click += new System.EventHandler(this.menuOldELogistics_Click);
            // 
            // menuELogisticsLog
            // 
            this.menuELogisticsLog.Name = "menuELogisticsLog";
            this.menuELogisticsLog.Size = new System.Drawing.Size(209, 22);
            this.menuELogisticsLog.Text = "电子面单对账表(&T)";
            this.menuELogisticsLog.Click += new System.EventHandler(this.menuELogisticsLog_Click);
            // 
            // menuWSHelper
            // 
            this.menuWSHelper.Name = "menuWSHelper";
            this.menuWSHelper.Size = new System.Drawing.Size(185, 22);
            this.menuWSHelper.Text = "微商打单助手(&C)";
            this.menuWSHelper.Click += new System.EventHandler(this.menuWSHelper_Click);
            // 
            // menuPublishBranch
            // 
            this.menuPublishBranch.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuPublishBranchManage,
            this.menuPublishBranchApply,
            this.menuWaybillCodeRecord});
            this.menuPublishBranch.Name = "menuPublishBranch";
            this.menuPublishBranch.Size = new System.Drawing.Size(185, 22);
            this.menuPublishBranch.Text = "超享电子面单(&H)";
            // 
            // menuPublishBranchManage
            // 
            this.menuPublishBranchManage.Name = "menuPublishBranchManage";
            this.menuPublishBranchManage.Size = new System.Drawing.Size(168, 22);
            this.menuPublishBranchManage.Text = "分享网点管理(&M)";
            this.menuPublishBranchManage.Click += new System.EventHandler(this.menuPublishBranchManage_Click);
            // 
            // menuPublishBranchApply
            // 
            this.menuPublishBranchApply.Name = "menuPublishBranchApply";
            this.menuPublishBranchApply.Size = new System.Drawing.Size(168, 22);
            this.menuPublishBranchApply.Text = "我申请的网点(&A)";
            this.menuPublishBranchApply.Click += new System.EventHandler(this.menuPublishBranchApply_Click);
            // 
            // menuWaybillCodeRecord
            // 
            this.menuWaybillCodeRecord.Name = "menuWaybillCodeRecord";
            this.menuWaybillCodeRecord.Size = new System.Drawing.Size(168, 22);
            this.menuWaybillCodeRecord.Text = "面单记录查询(&R)";
            this.menuWaybillCodeRecord.Click += new System.EventHandler(this.menuWaybillCodeRecord_Click);
            // 
            // reportMenu
            // 
            this.reportMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.kcrbToolStripMenuItem,
            this.toolStripSeparator3,
            this.sale1ToolStripMenuItem,
            this.sale2ToolStripMenuItem,
            this.sale3ToolStripMenuItem,
            this.sale6ToolStripMenuItem,
            this.sale4ToolStripMenuItem,
            this.menuFreightStats,
            this.toolStripSeparator10,
            this.sale5ToolStripMenuItem,
            this.menuPurchaseStatsByDay,
            this.menuPurchaseStatsByMonth,
            this.menuPurchaseStatsByProduct,
            this.menuPurchasePersonStats,
            this.menuPurchaseStatsByCompany});
            this.reportMenu.Name = "reportMenu";
            this.reportMenu.Size = new System.Drawing.Size(84, 21);
            this.reportMenu.Text = "统计报表(&R)";
            // 
            // kcrbToolStripMenuItem
            // 
            this.kcrbToolStripMenuItem.Name = "kcrbToolStripMenuItem";
            this.kcrbToolStripMenuItem.Size = new System.Drawing.Size(198, 22);
            this.kcrbToolStripMenuItem.Text = "库存统计(&K)";
            this.kcrbToolStripMenuItem.Click += new System.EventHandler(this.kcrbToolStripMenuItem_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(195, 6);
            // 
            // sale1ToolStripMenuItem
            // 
            this.sale1ToolStripMenuItem.Name = "sale1ToolStripMenuItem";
            this.sale1ToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F10;
            this.sale1ToolStripMenuItem.Size = new System.Drawing.Size(198, 22);
            this.sale1ToolStripMenuItem.Text = "销售利润-按日(&D)";
            this.sale1ToolStripMenuItem.Click += new System.EventHandler(this.sale1ToolStripMenuItem_Click);
            // 
            // sale2ToolStripMenuItem
            // 
            this.sale2ToolStripMenuItem.Name = "sale2ToolStripMenuItem";
            this.sale2ToolStripMenuItem.Size = new System.Drawing.Size(198, 22);
            this.sale2ToolStripMenuItem.Text = "销售利润-按月(&M)";
            this.sale2ToolStripMenuItem.Click += new System.EventHandler(this.sale2ToolStripMenuItem_Click);
            // 
            // sale3ToolStripMenuItem
            // 
            this.sale3ToolStripMenuItem.Name = "sale3ToolStripMenuItem";
            this.sale3ToolStripMenuItem.Size = new System.Drawing.Size(198, 22);
            this.sale3ToolStripMenuItem.Text = "销售利润-按产品(&P)";
            this.sale3ToolStripMenuItem.Click += new System.EventHandler(this.sale3StripMenuItem_Click);
            // 
            // sale6ToolStripMenuItem
            // 
            this.sale6ToolStripMenuItem.Name = "sale6ToolStripMenuItem";
            this.sale6ToolStripMenuItem.Size = new System.Drawing.Size(198, 22);
            this.sale6ToolStripMenuItem.Text = "销售利润-按客户(&C)";
            this.sale6ToolStripMenuItem.Click += new System.EventHandler(this.sale6ToolStripMenuItem_Click);
            // 
            // sale4ToolStripMenuItem
            // 
            this.sale4ToolStripMenuItem.Name = "sale4ToolStripMenuItem";
            this.sale4ToolStripMenuItem.Size = new System.Drawing.Size(198, 22);
            this.sale4ToolStripMenuItem.Text = "员工业绩统计(&Y)";
            this.sale4ToolStripMenuItem.Click += new System.EventHandler(this.sale4ToolStripMenuItem_Click);
            // 
            // menuFreightStats
            // 
            this.menuFreightStats.Name = "menuFreightStats";
            this.menuFreightStats.Size = new System.Drawing.Size(198, 22);
            this.menuFreightStats.Text = "运费统计报表(&F)";
            this.menuFreightStats.Click += new System.EventHandler(this.menuFreightStats_Click);
            // 
            // toolStripSeparator10
            // 
            this.toolStripSeparator10.Name = "toolStripSeparator10";
            this.toolStripSeparator10.Size = new System.Drawing.Size(195, 6);
            // 
            // sale5ToolStripMenuItem
            // 
            this.sale5ToolStripMenuItem.Name = "sale5ToolStripMenuItem";
            this.sale5ToolStripMenuItem.Size = new System.Drawing.Size(198, 22);
            this.sale5ToolStripMenuItem.Text = "补货与滞销预警(&B)";
            this.sale5ToolStripMenuItem.Click += new System.EventHandler(this.sale5ToolStripMenuItem_Click);
            // 
            // menuPurchaseStatsByDay
            // 
            this.menuPurchaseStatsByDay.Name = "menuPurchaseStatsByDay";
            this.menuPurchaseStatsByDay.Size = new System.Drawing.Size(198, 22);
            this.menuPurchaseStatsByDay.Text = "采购统计-按日(&R)";
            this.menuPurchaseStatsByDay.Click += new System.EventHandler(this.menuPurchaseStatsByDay_Click);
            // 
            // menuPurchaseStatsByMonth
            // 
            this.menuPurchaseStatsByMonth.Name = "menuPurchaseStatsByMonth";
            this.menuPurchaseStatsByMonth.Size = new System.Drawing.Size(198, 22);
            this.menuPurchaseStatsByMonth.Text = "采购统计-按月(&Q)";
            this.menuPurchaseStatsByMonth.Click += new System.EventHandler(this.menuPurchaseStatsByMonth_Click);
            // 
            // menuPurchaseStatsByProduct
            // 
            this.menuPurchaseStatsByProduct.Name = "menuPurchaseStatsByProduct";
            this.menuPurchaseStatsByProduct.Size = new System.Drawing.Size(198, 22);
            this.menuPurchaseStatsByProduct.Text = "采购统计-按产品(&I)";
            this.menuPurchaseStatsByProduct.Click += new System.EventHandler(this.menuPurchaseStatsByProduct_Click);
            // 
            // menuPurchasePersonStats
            // 
            this.menuPurchasePersonStats.Name = "menuPurchasePersonStats";
            this.menuPurchasePersonStats.Size = new System.Drawing.Size(198, 22);
            this.menuPurchasePersonStats.Text = "采购统计-按人员(&S)";
            this.menuPurchasePersonStats.Click += new System.EventHandler(this.menuPurchasePersonStats_Click);
            // 
            // menuPurchaseStatsByCompany
            // 
            this.menuPurchaseStatsByCompany.Name = "menuPurchaseStatsByCompany";
            this.menuPurchaseStatsByCompany.Size = new System.Drawing.Size(198, 22);
            this.menuPurchaseStatsByCompany.Text = "采购统计-按供应商(&G)";
            this.menuPurchaseStatsByCompany.Click += new System.EventHandler(this.menuPurchaseStatsByCompany_Click);
            // 
            // userToolStripMenuItem
            // 
            this.userToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.logoutToolStripMenuItem,
            this.toolStripSeparator4,
            this.repwdToolStripMenuItem,
            this.personToolStripMenuItem});
            this.userToolStripMenuItem.ImageTransparentColor = System.Drawing.SystemColors.ActiveBorder;
            this.userToolStripMenuItem.Name = "userToolStripMenuItem";
            this.userToolStripMenuItem.Size = new System.Drawing.Size(61, 21);
            this.userToolStripMenuItem.Text = "用户(&U)";
            // 
            // logoutToolStripMenuItem
            // 
            this.logoutToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Black;
            this.logoutToolStripMenuItem.Name = "logoutToolStripMenuItem";
            this.logoutToolStripMenuItem.Size = new System.Drawing.Size(165, 22);
            this.logoutToolStripMenuItem.Text = "切换用户登录(&H)";
            this.logoutToolStripMenuItem.Click += new System.EventHandler(this.logoutToolStripMenuItem_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(162, 6);
            // 
            // repwdToolStripMenuItem
            // 
            this.repwdToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Black;
            this.repwdToolStripMenuItem.Name = "repwdToolStripMenuItem";
            this.repwdToolStripMenuItem.Size = new System.Drawing.Size(165, 22);
            this.repwdToolStripMenuItem.Text = "修改密码(&C)";
            this.repwdToolStripMenuItem.Click += new System.EventHandler(this.repwdToolStripMenuItem_Click);
            // 
            // personToolStripMenuItem
            // 
            this.personToolStripMenuItem.Name = "personToolStripMenuItem";
            this.personToolStripMenuItem.Size = new System.Drawing.Size(165, 22);
            this.personToolStripMenuItem.Text = "偏好设置(&P)";
            this.personToolStripMenuItem.Click += new System.EventHandler(this.personToolStripMenuItem_Click);
            // 
            // toolsToolStripMenuItem
            // 
            this.toolsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.kddToolStripMenuItem,
            this.jscToolStripMenuItem,
            this.wnlToolStripMenuItem});
            this.toolsToolStripMenuItem.Name = "toolsToolStripMenuItem";
            this.toolsToolStripMenuItem.Size = new System.Drawing.Size(85, 21);
            this.toolsToolStripMenuItem.Text = "实用工具(&G)";
            // 
            // kddToolStripMenuItem
            // 
            this.kddToolStripMenuItem.Name = "kddToolStripMenuItem";
            this.kddToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.kddToolStripMenuItem.Text = "快递单查询(&K)";
            this.kddToolStripMenuItem.Click += new System.EventHandler(this.kddToolStripMenuItem_Click);
            // 
            // jscToolStripMenuItem
            // 
            this.jscToolStripMenuItem.Name = "jscToolStripMenuItem";
            this.jscToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.jscToolStripMenuItem.Text = "计算器(&C)";
            this.jscToolStripMenuItem.Click += new System.EventHandler(this.jscToolStripMenuItem_Click);
            // 
            // wnlToolStripMenuItem
            // 
            this.wnlToolStripMenuItem.Name = "wnlToolStripMenuItem";
            this.wnlToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.wnlToolStripMenuItem.Text = "万年历(&W)";
            this.wnlToolStripMenuItem.Click += new System.EventHandler(this.wnlToolStripMenuItem_Click);
            // 
            // helpMenu
            // 
            this.helpMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.onlineToolStripMenuItem,
            this.questionToolStripMenuItem,
            this.payToolStripMenuItem,
            this.menuAliApp,
            this.toolStripSeparator8,
            this.aboutToolStripMenuItem});
            this.helpMenu.Name = "helpMenu";
            this.helpMenu.Size = new System.Drawing.Size(61, 21);
            this.helpMenu.Text = "帮助(&H)";
            // 
            // onlineToolStripMenuItem
            // 
            this.onlineToolStripMenuItem.Name = "onlineToolStripMenuItem";
            this.onlineToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F1;
            this.onlineToolStripMenuItem.Size = new System.Drawing.Size(163, 22);
            this.onlineToolStripMenuItem.Text = "在线帮助(&O)";
            this.onlineToolStripMenuItem.Click += new System.EventHandler(this.onlineToolStripMenuItem_Click);
            // 
            // questionToolStripMenuItem
            // 
            this.questionToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Black;
            this.questionToolStripMenuItem.Name = "questionToolStripMenuItem";
            this.questionToolStripMenuItem.Size = new System.Drawing.Size(163, 22);
            this.questionToolStripMenuItem.Text = "问题反馈(&F)";
            this.questionToolStripMenuItem.Click += new System.EventHandler(this.questionToolStripMenuItem_Click);
            // 
            // payToolStripMenuItem
            // 
            this.payToolStripMenuItem.Name = "payToolStripMenuItem";
            this.payToolStripMenuItem.Size = new System.Drawing.Size(163, 22);
            this.payToolStripMenuItem.Text = "付费/续费(&P)";
            this.payToolStripMenuItem.Click += new System.EventHandler(this.payToolStripMenuItem_Click);
            // 
            // menuAliApp
            // 
            this.menuAliApp.Name = "menuAliApp";
            this.menuAliApp.Size = new System.Drawing.Size(163, 22);
            this.menuAliApp.Text = "手机小程序(&S)";
            this.menuAliApp.Click += new System.EventHandler(this.menuAliApp_Click);
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            this.toolStripSeparator8.Size = new System.Drawing.Size(160, 6);
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Size = new System.Drawing.Size(163, 22);
            this.aboutToolStripMenuItem.Text = "关于银狐(&A)";
            this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // statusStrip
            // 
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.stsFormStatus,
            this.stsUser,
            this.stsLoginTime,
            this.stsValidateDate,
            this.stsLoadData,
            this.stsProgressBar});
            this.statusStrip.Location = new System.Drawing.Point(0, 1104);
            this.statusStrip.Name = "statusStrip";
            this.statusStrip.Padding = new System.Windows.Forms.Padding(2, 0, 28, 0);
            this.statusStrip.Size = new System.Drawing.Size(1924, 22);
            this.statusStrip.TabIndex = 2;
            this.statusStrip.Text = "StatusStrip";
            // 
            // stsFormStatus
            // 
            this.stsFormStatus.Margin = new System.Windows.Forms.Padding(0, 3, 30, 2);
            this.stsFormStatus.Name = "stsFormStatus";
            this.stsFormStatus.Size = new System.Drawing.Size(56, 17);
            this.stsFormStatus.Text = "表单状态";
            // 
            // stsUser
            // 
            this.stsUser.Margin = new System.Windows.Forms.Padding(0, 3, 30, 2);
            this.stsUser.Name = "stsUser";
            this.stsUser.Size = new System.Drawing.Size(83, 17);
            this.stsUser.Text = "当前用户:测试";
            // 
            // stsLoginTime
            // 
            this.stsLoginTime.Margin = new System.Windows.Forms.Padding(0, 3, 30, 2);
            this.stsLoginTime.Name = "stsLoginTime";
            this.stsLoginTime.Size = new System.Drawing.Size(107, 17);
            this.stsLoginTime.Text = "登录时间:12:03:35";
            // 
            // stsValidateDate
            // 
            this.stsValidateDate.Name = "stsValidateDate";
            this.stsValidateDate.Size = new System.Drawing.Size(127, 17);
            this.stsValidateDate.Text = "软件到期日期:(无限制)";
            // 
            // stsLoadData
            // 
            this.stsLoadData.Margin = new System.Windows.Forms.Padding(30, 3, 0, 2);
            this.stsLoadData.Name = "stsLoadData";
            this.stsLoadData.Size = new System.Drawing.Size(128, 17);
            this.stsLoadData.Text = "请稍候，正在加载数据";
            this.stsLoadData.Visible = false;
            // 
            // stsProgressBar
            // 
            this.stsProgressBar.Name = "stsProgressBar";
            this.stsProgressBar.Size = new System.Drawing.Size(100, 16);
            this.stsProgressBar.Visible = false;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.MenuBar;
            this.panel1.Controls.Add(this.btnScanExamineGoods);
            this.panel1.Controls.Add(this.btnWSHelper);
            this.panel1.Controls.Add(this.btnQuit);
            this.panel1.Controls.Add(this.btnSaleProfit);
            this.panel1.Controls.Add(this.btnStock);
            this.panel1.Controls.Add(this.btnTBOrder);
            this.panel1.Controls.Add(this.btnStockForm);
            this.panel1.Controls.Add(this.btnAdjust);
            this.panel1.Controls.Add(this.btnSale);
            this.panel1.Controls.Add(this.btnBuy);
            this.panel1.Controls.Add(this.btnProducts);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 29);
            this.panel1.Margin = new System.Windows.Forms.Padding(6);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(1924, 50);
            this.panel1.TabIndex = 4;
            // 
            // btnScanExamineGoods
            // 
            this.btnScanExamineGoods.Location = new System.Drawing.Point(1502, 2);
            this.btnScanExamineGoods.Margin = new System.Windows.Forms.Padding(6);
            this.btnScanExamineGoods.Name = "btnScanExamineGoods";
            this.btnScanExamineGoods.Size = new System.Drawing.Size(174, 46);
            this.btnScanExamineGoods.TabIndex = 3;
            this.btnScanExamineGoods.Text = "F11:扫描验货";
            this.btnScanExamineGoods.UseVisualStyleBackColor = true;
            this.btnScanExamineGoods.Click += new System.EventHandler(this.btnScanExamineGoods_Click);
            // 
            // btnWSHelper
            // 
            this.btnWSHelper.BackColor = System.Drawing.Color.Transparent;
            this.btnWSHelper.Location = new System.Drawing.Point(1688, 2);
            this.btnWSHelper.Margin = new System.Windows.Forms.Padding(6);
            this.btnWSHelper.Name = "btnWSHelper";
            this.btnWSHelper.Size = new System.Drawing.Size(174, 46);
            this.btnWSHelper.TabIndex = 2;
            this.btnWSHelper.Text = "微商打单(&C)";
            this.btnWSHelper.UseVisualStyleBackColor = false;
            this.btnWSHelper.Click += new System.EventHandler(this.btnWSHelper_Click);
            // 
            // btnQuit
            // 
            this.btnQuit.BackColor = System.Drawing.Color.Transparent;
            this.btnQuit.Location = new System.Drawing.Point(1874, 2);
            this.btnQuit.Margin = new System.Windows.Forms.Padding(6);
            this.btnQuit.Name = "btnQuit";
            this.btnQuit.Size = new System.Drawing.Size(174, 46);
            this.btnQuit.TabIndex = 2;
            this.btnQuit.Text = "安全退出(&X)";
            this.btnQuit.UseVisualStyleBackColor = false;
            this.btnQuit.Click += new System.EventHandler(this.btnQuit_Click);
            // 
            // btnSaleProfit
            // 
            this.btnSaleProfit.BackColor = System.Drawing.Color.Transparent;
            this.btnSaleProfit.Location = new System.Drawing.Point(1318, 2);
            this.btnSaleProfit.Margin = new System.Windows.Forms.Padding(6);
            this.btnSaleProfit.Name = "btnSaleProfit";
            this.btnSaleProfit.Size = new System.Drawing.Size(174, 46);
            this.btnSaleProfit.TabIndex = 1;
            this.btnSaleProfit.Text = "F10:销售利润";
            this.btnSaleProfit.UseVisualStyleBackColor = false;
            this.btnSaleProfit.Click += new System.EventHandler(this.btnSaleProfit_Click);
            // 
            // btnStock
            // 
            this.btnStock.BackColor = System.Drawing.Color.Transparent;
            this.btnStock.Location = new System.Drawing.Point(912, 2);
            this.btnStock.Margin = new System.Windows.Forms.Padding(6);
            this.btnStock.Name = "btnStock";
            this.btnStock.Size = new System.Drawing.Size(174, 46);
            this.btnStock.TabIndex = 0;
            this.btnStock.Text = "F7:库存查询";
            this.btnStock.UseVisualStyleBackColor = false;
            this.btnStock.Click += new System.EventHandler(this.btnStock_Click);
            // 
            // btnTBOrder
            // 
            this.btnTBOrder.BackColor = System.Drawing.Color.Transparent;
            this.btnTBOrder.Location = new System.Drawing.Point(1092, 2);
            this.btnTBOrder.Margin = new System.Windows.Forms.Padding(6);
            this.btnTBOrder.Name = "btnTBOrder";
            this.btnTBOrder.Size = new System.Drawing.Size(218, 46);
            this.btnTBOrder.TabIndex = 0;
            this.btnTBOrder.Text = "F9:订单管理";
            this.btnTBOrder.UseVisualStyleBackColor = false;
            this.btnTBOrder.Click += new System.EventHandler(this.btnTBOrder_Click);
            // 
            // btnStockForm
            // 
            this.btnStockForm.BackColor = System.Drawing.Color.Transparent;
            this.btnStockForm.Location = new System.Drawing.Point(732, 2);
            this.btnStockForm.Margin = new System.Windows.Forms.Padding(6);
            this.btnStockForm.Name = "btnStockForm";
            this.btnStockForm.Size = new System.Drawing.Size(174, 46);
            this.btnStockForm.TabIndex = 0;
            this.btnStockForm.Text = "F6:单据管理";
            this.btnStockForm.UseVisualStyleBackColor = false;
            this.btnStockForm.Click += new System.EventHandler(this.btnStockForm_Click);
            // 
            // btnAdjust
            // 
            this.btnAdjust.BackColor = System.Drawing.Color.Transparent;
            this.btnAdjust.Location = new System.Drawing.Point(552, 2);
            this.btnAdjust.Margin = new System.Windows.Forms.Padding(6);
            this.btnAdjust.Name = "btnAdjust";
            this.btnAdjust.Size = new System.Drawing.Size(174, 46);
            this.btnAdjust.TabIndex = 0;
            this.btnAdjust.Text = "F5:库存盘点";
            this.btnAdjust.UseVisualStyleBackColor = false;
            this.btnAdjust.Click += new System.EventHandler(this.btnAdjust_Click);
            // 
            // btnSale
            // 
            this.btnSale.BackColor = System.Drawing.Color.Transparent;
            this.btnSale.Location = new System.Drawing.Point(372, 2);
            this.btnSale.Margin = new System.Windows.Forms.Padding(6);
            this.btnSale.Name = "btnSale";
            this.btnSale.Size = new System.Drawing.Size(174, 46);
            this.btnSale.TabIndex = 0;
            this.btnSale.Text = "F4:销售出库";
            this.btnSale.UseVisualStyleBackColor = false;
            this.btnSale.Click += new System.EventHandler(this.btnSale_Click);
            // 
            // btnBuy
            // 
            this.btnBuy.BackColor = System.Drawing.Color.Transparent;
            this.btnBuy.Location = new System.Drawing.Point(192, 2);
            this.btnBuy.Margin = new System.Windows.Forms.Padding(6);
            this.btnBuy.Name = "btnBuy";
            this.btnBuy.Size = new System.Drawing.Size(174, 46);
            this.btnBuy.TabIndex = 0;
            this.btnBuy.Text = "F3:采购入库";
            this.btnBuy.UseVisualStyleBackColor = false;
            this.btnBuy.Click += new System.EventHandler(this.btnBuy_Click);
            // 
            // btnProducts
            // 
            this.btnProducts.BackColor = System.Drawing.Color.Transparent;
            this.btnProducts.Location = new System.Drawing.Point(12, 2);
            this.btnProducts.Margin = new System.Windows.Forms.Padding(6);
            this.btnProducts.Name = "btnProducts";
            this.btnProducts.Size = new System.Drawing.Size(174, 46);
            this.btnProducts.TabIndex = 0;
            this.btnProducts.Text = "F2:产品资料";
            this.btnProducts.UseVisualStyleBackColor = false;
            this.btnProducts.Click += new System.EventHandler(this.btnProducts_Click);
            // 
            // timerKeepSession
            // 
            this.timerKeepSession.Enabled = true;
            this.timerKeepSession.Interval = 300000;
            this.timerKeepSession.Tick += new System.EventHandler(this.timerKeepSession_Tick);
            // 
            // notifyIcon1
            // 
            this.notifyIcon1.BalloonTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            this.notifyIcon1.BalloonTipText = "我只是暂时最小化到这里哦";
            this.notifyIcon1.BalloonTipTitle = "银狐库存管家";
            this.notifyIcon1.ContextMenuStrip = this.contextMenuStrip1;
            this.notifyIcon1.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon1.Icon")));
            this.notifyIcon1.Text = "银狐正在运行中，点击展开主窗口";
            this.notifyIcon1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.notifyIcon1_MouseClick);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuShowApp,
            this.menuExit});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(137, 48);
            // 
            // menuShowApp
            // 
            this.menuShowApp.Name = "menuShowApp";
            this.menuShowApp.Size = new System.Drawing.Size(136, 22);
            this.menuShowApp.Text = "显示主窗口";
            this.menuShowApp.Click += new System.EventHandler(this.menuShowApp_Click);
            // 
            // menuExit
            // 
            this.menuExit.Name = "menuExit";
            this.menuExit.Size = new System.Drawing.Size(136, 22);
            this.menuExit.Text = "退出银狐";
            this.menuExit.Click += new System.EventHandler(this.menuExit_Click);
            // 
            // Main
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(12F, 24F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1924, 1126);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.statusStrip);
            this.Controls.Add(this.menuStrip);
            this.Icon = global::Evmenia.DranoNo.Windows.Properties.Resources.app;
            this.IsMdiContainer = true;
            this.MainMenuStrip = this.menuStrip;
            this.Margin = new System.Windows.Forms.Padding(6);
            this.Name = "Main";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "银狐库存管家系统";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.Main_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Main_FormClosed);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Main_FormClosing);
            this.menuStrip.ResumeLayout(false);
            this.menuStrip.PerformLayout();
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #endregion

        /// <summary>
        /// Local time of the previous keep-alive tick. timerKeepSession_Tick compares the elapsed
        /// time against twice the timer interval to detect sleeps or clock changes.
        /// </summary>
        DateTime lastKeepSessionTime = DateTime.Now;

        /// <summary>
        /// Reads Utility.Ticket.OrganId and AppCache shop lists without a null check, so a ticket
        /// and loaded shop lists must exist before the form is constructed.
        /// </summary>
        public Main()
        {
            // Must come first, because every statement below sets properties on controls that it
            // creates.
            InitializeComponent();

            // Each CheckOperation call takes a numeric operation code; a false result disables the
            // matching entry, so its handler cannot be reached from that menu item.
            settingToolStripMenuItem.Enabled = Utility.CheckOperation(1001);
            usersToolStripMenuItem.Enabled = Utility.CheckOperation(1002);
            // The user log entry has no code of its own and follows whatever the users-management
            // check gave.
            userLogMenuItem.Enabled = usersToolStripMenuItem.Enabled;
            rebuildToolStripMenuItem.Enabled = Utility.CheckOperation(1003);
            repwdToolStripMenuItem.Enabled = Utility.CheckOperation(1004);

            // Needs both operation 1005 and at least one shop in TaobaoStatusList.
            multiShopToolStripMenuItem.Enabled = Utility.CheckOperation(1005) && AppCache.TaobaoStatusList.Count > 0;
            // For these three organization ids the multi-shop, user menu, user management, user
            // log and waybill record entries are hidden, whatever the permission results above.
            if (Utility.Ticket.OrganId.Equals("00043431") || Utility.Ticket.OrganId.Equals("00000003") || Utility.Ticket.OrganId.Equals("00043834"))
            {
                multiShopToolStripMenuItem.Visible = false;
                userToolStripMenuItem.Visible = false;
                usersToolStripMenuItem.Visible = false;
                userLogMenuItem.Visible = false;
                menuWaybillCodeRecord.Visible = false;
            }

            whToolStripMenuItem.Enabled = Utility.CheckOperation(1101);
            // The product menu item, the F2 toolbar button and the combination-product item all
            // use the same code, 1104.
            productToolStripMenuItem.Enabled = Utility.CheckOperation(1104);
            btnProducts.Enabled = Utility.CheckOperation(1104);
            menuComponent.Enabled = Utility.CheckOperation(1104);
            pcToolStripMenuItem.Enabled = Utility.CheckOperation(1102);
            pbToolStripMenuItem.Enabled = Utility.CheckOperation(1103);
            menuCompanys.Enabled = Utility.CheckOperation(1105);

            // One code, 1201, gates every create-document entry for stock in, stock out, transfer
            // and scan-out, plus the F3 and F4 buttons; stocktake is gated separately below.
            if (!Utility.CheckOperation(1201))
            {
                prBarToolStripMenuItem.Enabled = false;
                soToolStripMenuItem.Enabled = false;
                srBarToolStripMenuItem.Enabled = false;
                prToolStripMenuItem.Enabled = false;
                iuToolStripMenuItem.Enabled = false;
                imToolStripMenuItem.Enabled = false;
                iiToolStripMenuItem.Enabled = false;
                ioToolStripMenuItem.Enabled = false;
                reToolScripMenuItem.Enabled = false;
                menuScanTakeOut.Enabled = false;
                btnBuy.Enabled = false;
                btnSale.Enabled = false;
            }

            // The stocktake menu item and its F5 button share code 1204.
            iaToolStripMenuItem.Enabled = Utility.CheckOperation(1204);
            btnAdjust.Enabled = Utility.CheckOperation(1204);

            stockToolStripMenuItem.Enabled = Utility.CheckOperation(1205);
            btnStock.Enabled = Utility.CheckOperation(1205);

            // Requires a non-null TaobaoStatusList, at least one entry in EnableTaobaoStatusList
            // and operation 1206.
            synctoToolStripMenuItem.Enabled = AppCache.TaobaoStatusList != null && AppCache.EnableTaobaoStatusList.Count > 0
                && Utility.CheckOperation(1206);

            // The check is inverted: holding code 1902 disables the all-documents entry.
            // btnStockForm_Click uses the same code to send holders to their own documents
            // instead.
            formToolStripMenuItem.Enabled = !Utility.CheckOperation(1902);

            // Code 1302 on sale1 drives the day, month, product and customer profit reports, the
            // restock warning, freight stats and the F10 button; the staff performance report uses
            // 1303.
            kcrbToolStripMenuItem.Enabled = Utility.CheckOperation(1301);
            sale1ToolStripMenuItem.Enabled = Utility.CheckOperation(1302);
            sale2ToolStripMenuItem.Enabled = sale1ToolStripMenuItem.Enabled;
            sale3ToolStripMenuItem.Enabled = sale1ToolStripMenuItem.Enabled;
            sale6ToolStripMenuItem.Enabled = sale1ToolStripMenuItem.Enabled;
            sale4ToolStripMenuItem.Enabled = Utility.CheckOperation(1303);
            sale5ToolStripMenuItem.Enabled = sale1ToolStripMenuItem.Enabled;
            menuFreightStats.Enabled = sale1ToolStripMenuItem.Enabled;

            btnSaleProfit.Enabled = sale1ToolStripMenuItem.Enabled;

            // Every purchase statistics entry follows the by-day entry, which uses code 1304.
            menuPurchaseStatsByDay.Enabled = Utility.CheckOperation(1304);
            menuPurchaseStatsByMonth.Enabled = menuPurchaseStatsByDay.Enabled;
            menuPurchasePersonStats.Enabled = menuPurchaseStatsByDay.Enabled;
            menuPurchaseStatsByProduct.Enabled = menuPurchaseStatsByDay.Enabled;
            menuPurchaseStatsByCompany.Enabled = menuPurchaseStatsByDay.Enabled;

            // Orders need code 1401 and at least one enabled shop; the F9 button and the
            // return/exchange entry copy this result.
            orderToolStripMenuItem.Enabled = Utility.CheckOperation(1401) && AppCache.EnableTaobaoStatusList.Count > 0;
            // Code 1404 governs the express and receipt template designers, sender info, logistics
            // companies, delivery template and printer offset entries.
            emtToolStripMenuItem.Enabled = Utility.CheckOperation(1404);
            receiptToolStripMenuItem.Enabled = emtToolStripMenuItem.Enabled;
            orgToolStripMenuItem.Enabled = emtToolStripMenuItem.Enabled;
            menuLogisticsManager.Enabled = emtToolStripMenuItem.Enabled;
            menuDeliveryTemplate.Enabled = emtToolStripMenuItem.Enabled;
            // When 1404 is denied, the sender-info entry is also hidden. ProcessShopMails later
            // sets its Enabled to true once shop mails load.
            orgToolStripMenuItem.Visible = emtToolStripMenuItem.Enabled;
            printSettingStripMenuItem.Enabled = emtToolStripMenuItem.Enabled;
            orgToolStripMenuItem.Enabled = emtToolStripMenuItem.Enabled;
            btnTBOrder.Enabled = orderToolStripMenuItem.Enabled;

            menuReplaceGoods.Enabled = orderToolStripMenuItem.Enabled;

            menuScanExamineGoods.Enabled = Utility.CheckOperation(1402); //扫描验货
            menuWSHelper.Enabled = Utility.CheckOperation(1403);//微商助手
            btnWSHelper.Enabled = menuWSHelper.Enabled;
            // Managing shared branches needs both 1001 and 1005; applying for them needs both 1403
            // and 1404.
            menuPublishBranchManage.Enabled = Utility.CheckOperation(1001) && Utility.CheckOperation(1005);
            menuPublishBranchApply.Enabled = Utility.CheckOperation(1403) && Utility.CheckOperation(1404);
            menuWaybillCodeRecord.Enabled = Utility.CheckOperation(1403);

            // With no enabled shop, the whole order menu, the F9 button and return/exchange are
            // turned off and the shop stock query and sync entries are hidden. With shops, the
            // express-query and calendar tools are hidden instead.
            if (AppCache.EnableTaobaoStatusList.Count <= 0)
            {
                TbStockQueryToolStripMenuItem.Visible = false;
                synctoToolStripMenuItem.Visible = false;
                btnTBOrder.Enabled = false;
                OPToolStripMenuItem.Enabled = false;
                menuReplaceGoods.Enabled = false;
            }
            else
            {
                kddToolStripMenuItem.Visible = false;
                wnlToolStripMenuItem.Visible = false;
            }
            // Runs last, so its Visible values override those set above for the same entries;
            // multiShopToolStripMenuItem_Click calls it again after the shop dialog closes.
            BindMenuByShops();
        }

        /// <summary>
        /// Changes only the Visible flags of platform-specific entries, taken from the
        /// Utility.IsJoinIn* checks, and leaves Enabled as the constructor set it.
        /// </summary>
        void BindMenuByShops()
        {
            // The pay entry is hidden when Settings.Default.TopOnlineApp is true; Main_Load skips
            // the expiry check in the same case.
            payToolStripMenuItem.Visible = !Settings.Default.TopOnlineApp;

            // One IsJoinInTop result controls both the return/exchange entry and the WLB waybill
            // configuration entry.
            bool isTopShop = Utility.IsJoinInTop();
            menuReplaceGoods.Visible = isTopShop;
            menuWLBELogistics.Visible = isTopShop;
            menuJdElogistics.Visible = Utility.IsJoinInJD();
            menuDyElogistics.Visible = Utility.IsJoinInDY();
            menuKsElogistics.Visible = Utility.IsJoinInKS();
            menuHsElogistics.Visible = Utility.IsJoinInXHS();
            menuWxElogistics.Visible = Utility.IsJoinInWX();
            menuAlElogistics.Visible = Utility.IsJoinInAlibaba();
        }

        #region 窗体动作

        /// <summary>
        /// Steps run in this order on the UI thread: welcome form, expiry warning, background data
        /// load, clock sync, first keep-alive, announcement check, SDK init.
        /// </summary>
        private void Main_Load(object sender, EventArgs e)
        {
            if (Utility.Ticket != null)
            {
                ShowWelcome();
            }

            if (!Settings.Default.TopOnlineApp)
            {
                // Warns when the first shop expires within 10 days. The dialog is modal, so it
                // blocks the steps after it until the user closes it.
                CheckUserValidate(10);
            }

            // Sets welcomeForm.Enabled, so it relies on ShowWelcome having created the welcome
            // form in the branch above.
            LoadBackstageData();

            CheckSystemTime();

            // Sends the first keep-alive at once; the timer's first tick only comes five minutes
            // later.
            KeepSession();

            // "Home" is the announcement slot name, sent to the server as param1.
            CheckAdShow("Home");

            //PDD SDK init
            PddSecuritySDKInit();
        }

        /// <summary>
        /// Created once and reused, so repeated ShowWelcome calls bring the same child back and
        /// refresh the status labels.
        /// </summary>
        private Welcome welcomeForm = null;
        /// <summary>
        /// Shows the welcome child and fills the user, login time and expiry labels of the status
        /// bar.
        /// </summary>
        public void ShowWelcome()
        {
            if (welcomeForm == null)
            {
                welcomeForm = new Welcome(this);
                // Setting MdiParent before Show makes the welcome form open inside this container.
                welcomeForm.MdiParent = this;
            }

            welcomeForm.Show();
            // Maximized after Show so that it fills the MDI client area.
            welcomeForm.WindowState = FormWindowState.Maximized;

            stsUser.Text = "当前用户:" + Utility.Ticket.UserName;
            // The login time comes from AppCache.SystemTime rather than DateTime.Now.
            stsLoginTime.Text = "登录时间:" + AppCache.SystemTime.ToString("HH:mm:ss");
            // The expiry date is shown only when the first shop's Platform is below 2; for any
            // other value, or with no shops, the label is emptied.
            if (AppCache.TaobaoStatusList.Count > 0 && AppCache.TaobaoStatusList[0].Platform < 2)
            {
                stsValidateDate.Text = "软件到期日期:" + AppCache.TaobaoStatusList[0].InvalidateDate.ToString("yyyy-MM-dd");
            }
            else
            {
                stsValidateDate.Text = string.Empty;
            }
        }

        /// <summary>
        /// Skips the last entry of MdiChildren and activates the nearest earlier child that is not
        /// disposed. With children A, B and C it tries B, then A; with fewer than two children
        /// nothing happens.
        /// </summary>
        public void ShowLastForm()
        {
            for (int i = this.MdiChildren.Length - 2; i >= 0; i--)
            {
                if (!this.MdiChildren[i].IsDisposed)
                {
                    this.MdiChildren[i].WindowState = FormWindowState.Maximized;
                    this.MdiChildren[i].Activate();
                    break;
                }
            }
        }

        /// <summary>
        /// Public so that other forms can write into the status bar's first label.
        /// </summary>
        public void SetFormStatus(string text)
        {
            this.stsFormStatus.Text = text;
        }


        /// <summary>
        /// Starts a logout request on a new worker, whose DoWork calls Application.Exit after
        /// posting. Meanwhile this handler hides the tray icon, clears the cache and ticket,
        /// disposes the printer manager and blocks for 500 ms.
        /// </summary>
        private void Main_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Fire-and-forget: no completion handler is attached, and the result stored in
            // e.Result is never read.
            BackgroundWorker requestLoginWorker = new BackgroundWorker();
            requestLoginWorker.DoWork += new DoWorkEventHandler(requestLoginWorker_DoWork);
            requestLoginWorker.RunWorkerAsync();

            // Hides the tray icon explicitly so it does not stay in the tray after the window is
            // gone.
            this.notifyIcon1.Visible = false;

            // Cleared on the UI thread right after the logout worker has started.
            AppCache.Clear();
            Utility.Ticket = null;

            CainiaoPrinterManager.Dispose();

            // Blocks the UI thread for half a second before the handler returns.
            Thread.Sleep(500);
        }

        /// <summary>
        /// Runs on a pool thread: it posts SecurityService/Logout and then calls Application.Exit
        /// from that thread once Post has returned.
        /// </summary>
        private void requestLoginWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            MyWebClient client = new MyWebClient();
            client.Encoding = Encoding.UTF8;

            NameValueCollection args = new NameValueCollection();
            args.Add("service", "SecurityService");
            args.Add("action", "Logout");

            ResponseResult result = new ResponseResult();
            // The same post pattern is used in this file: the client's Post result becomes Text,
            // and its StatusCode is read afterwards as Status.
            result.Text = client.Post(Utility.GetHttpServerAddress(), args);
            result.Status = client.StatusCode;
            client = null;

            e.Result = result;

            Application.Exit();
        }

        #endregion

        #region 菜单动作

        /// <summary>
        /// Opens the settings dialog on the "tabSystem" page; personToolStripMenuItem opens the
        /// same form on "tabUser".
        /// </summary>
        private void settingToolStripMenuItem_Click(object sender, EventArgs e)
        {
            FrmSetting item = new FrmSetting("tabSystem");
            item.ShowDialog(this);
        }

        /// <summary>
        /// Shops may have been added or removed in the dialog, so platform-specific menu visibility
        /// is recalculated when it closes.
        /// </summary>
        private void multiShopToolStripMenuItem_Click(object sender, EventArgs e)
        {
            FrmMultiShop item = new FrmMultiShop();
            item.ShowDialog(this);
            BindMenuByShops();
        }

        private void usersToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Welcome.ShowFrmUsers(this);
        }

        private void userLogMenuItem_Click(object sender, EventArgs e)
        {
            Welcome.ShowFrmUserLog(this);
        }

        /// <summary>
        /// Close raises FormClosing, where the exit can still be cancelled if queued data remains.
        /// </summary>
        private void ExitToolsStripMenuItem_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// On OK, clears the ticket and cache, tells the user, and relaunches the process through
        /// Application.Restart.
        /// </summary>
        private void rebuildToolStripMenuItem_Click(object sender, EventArgs e)
        {
            FrmReBuild frm = new FrmReBuild();
            if (frm.ShowDialog(this).Equals(DialogResult.OK))
            {
                Utility.Ticket = null;
                AppCache.Clear();
                MessageBox.Show("重建成功，将重新启动应用");
                // Restart shuts the application down through the normal close path, so FormClosing
                // and FormClosed run before the new instance starts.
                Application.Restart();
            }
        }

        private void whToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Welcome.ShowFrmWareHouse(this);
        }

        private void productToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Welcome.ShowFrmProducts(this);
        }

        private void menuComponent_Click(object sender, EventArgs e)
        {
            Welcome.ShowFrmComponents(this);
        }

        private void pcToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Welcome.ShowFrmCategory(this);
        }

        private void pbToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Welcome.ShowFrmBrands(this);
        }

        private void menuCompanys_Click(object sender, EventArgs e)
        {
            Welcome.ShowFrmCompanys(this);
        }

        private void menuCustomArea_Click(object sender, EventArgs e)
        {
            Welcome.ShowFrmCustomAreas(this);
        }

        /// <summary>
        /// Opens a modal purchase-in document (FormType.PI). On OK, the message says the document
        /// took effect only when AutoAudit is on and the user holds operation 1202.
        /// </summary>
        private void prBarToolStripMenuItem_Click(object sender, EventArgs e)
        {
            FrmPutInBasic frm = new FrmPutInBasic(FormType.PI, null, false);

            DialogResult dr = frm.ShowDialog(this);
            if (dr.Equals(DialogResult.OK))
            {
                // The same AutoAudit and 1202 test picks the message in every document handler
                // below; only the document type and the dialog class differ.
                if (Utility.AutoAudit && Utility.CheckOperation(1202))
                {
                    MessageBox.Show("入库单添加成功(已自动审核生效)");
                }
                else
                {
                    MessageBox.Show("入库单添加成功(需审核才生效)");
                }
            }
        }

        /// <summary>
        /// Opens a sale-out document (FormType.SO) and logs a line on success before showing the
        /// message.
        /// </summary>
        private void soToolStripMenuItem_Click(object sender, EventArgs e)
        {
            FrmTakeOut frm = new FrmTakeOut(FormType.SO, null, false);
            DialogResult dr = frm.ShowDialog(this);
            if (dr.Equals(DialogResult.OK))
            {
                Utility.WriteLine("FrmTakeOut create success");
                if (Utility.AutoAudit && Utility.CheckOperation(1202))
                {
                    MessageBox.Show("出库单添加成功(已自动审核生效)");
                }
                else
                {
                    MessageBox.Show("出库单添加成功(需审核才生效)");
                }
            }
        }

        private void iaToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Welcome.ShowFrmStocktake(this);
        }

        private void formToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Welcome.ShowFrmStockForm(this);
        }

        /// <summary>
        /// Same form as the all-documents entry, but passes the current user's id.
        /// </summary>
        private void myformToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Welcome.ShowFrmStockForm(this, Utility.Ticket.UserId);
        }

        private void srBarToolStripMenuItem_Click(object sender, EventArgs e)
        {
            FrmPutInBasic frm = new FrmPutInBasic(FormType.SR, null, false);
            DialogResult dr = frm.ShowDialog(this);
            if (dr.Equals(DialogResult.OK))
            {
                if (Utility.AutoAudit && Utility.CheckOperation(1202))
                {
                    MessageBox.Show("入库单添加成功(已自动审核生效)");
                }
                else
                {
                    MessageBox.Show("入库单添加成功(需审核才生效)");
                }
            }
        }

        private void prToolStripMenuItem_Click(object sender, EventArgs e)
        {
            FrmTakeOut frm = new FrmTakeOut(FormType.PR, null, false);
            DialogResult dr = frm.ShowDialog(this);
            if (dr.Equals(DialogResult.OK))
            {
                Utility.WriteLine("FrmTakeOut create success");
                if (Utility.AutoAudit && Utility.CheckOperation(1202))
                {
                    MessageBox.Show("出库单添加成功(已自动审核生效)");
                }
                else
                {
                    MessageBox.Show("出库单添加成功(需审核才生效)");
                }
            }
        }

        private void iuToolStripMenuItem_Click(object sender, EventArgs e)
        {
            FrmTakeOut frm = new FrmTakeOut(FormType.IU, null, false);
            DialogResult dr = frm.ShowDialog(this);
            if (dr.Equals(DialogResult.OK))
            {
                Utility.WriteLine("FrmTakeOut create success");
                if (Utility.AutoAudit && Utility.CheckOperation(1202))
                {
                    MessageBox.Show("出库单添加成功(已自动审核生效)");
                }
                else
                {
                    MessageBox.Show("出库单添加成功(需审核才生效)");
                }
            }
        }

        /// <summary>
        /// Transfer documents use FrmAllocate, which takes no FormType argument.
        /// </summary>
        private void imToolStripMenuItem_Click(object sender, EventArgs e)
        {
            FrmAllocate frm = new FrmAllocate(null, false);
            DialogResult dr = frm.ShowDialog(this);
            if (dr.Equals(DialogResult.OK))
            {
                if (Utility.AutoAudit && Utility.CheckOperation(1202))
                {
                    MessageBox.Show("调拨单添加成功(已自动审核生效)");
                }
                else
                {
                    MessageBox.Show("调拨单添加成功(需审核才生效)");
                }
            }
        }

        private void iiToolStripMenuItem_Click(object sender, EventArgs e)
        {
            FrmPutInBasic frm = new FrmPutInBasic(FormType.II, null, false);
            DialogResult dr = frm.ShowDialog(this);
            if (dr.Equals(DialogResult.OK))
            {
                if (Utility.AutoAudit && Utility.CheckOperation(1202))
                {
                    MessageBox.Show("入库单添加成功(已自动审核生效)");
                }
                else
                {
                    MessageBox.Show("入库单添加成功(需审核才生效)");
                }
            }
        }

        private void ioToolStripMenuItem_Click(object sender, EventArgs e)
        {
            FrmTakeOut frm = new FrmTakeOut(FormType.IO, null, false);
            DialogResult dr = frm.ShowDialog(this);
            if (dr.Equals(DialogResult.OK))
            {
                Utility.WriteLine("FrmTakeOut create success");
                if (Utility.AutoAudit && Utility.CheckOperation(1202))
                {
                    MessageBox.Show("出库单添加成功(已自动审核生效)");
                }
                else
                {
                    MessageBox.Show("出库单添加成功(需审核才生效)");
                }
            }
        }

        private void reToolScripMenuItem_Click(object sender, EventArgs e)
        {
            FrmTakeOut frm = new FrmTakeOut(FormType.RE, null, false);
            DialogResult dr = frm.ShowDialog(this);
            if (dr.Equals(DialogResult.OK))
            {
                Utility.WriteLine("FrmTakeOut create success");
                if (Utility.AutoAudit && Utility.CheckOperation(1202))
                {
                    MessageBox.Show("出库单添加成功(已自动审核生效)");
                }
                else
                {
                    MessageBox.Show("出库单添加成功(需审核才生效)");
                }
            }
        }

        /// <summary>
        /// Stock query is modal here; the F7 button and the hidden Ctrl+F entry both come through
        /// this handler.
        /// </summary>
        private void stockToolStripMenuItem_Click(object sender, EventArgs e)
        {
            FrmStockQuery frm = new FrmStockQuery();
            frm.ShowDialog(this);
        }

        private void orderToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Welcome.ShowFrmImportTaobaoOrder(this);
        }

        private void synctoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Welcome.ShowFrmSynctotaobao(this);
        }

        /// <summary>
        /// Opens a fresh notify dialog centred on this form; the backstage load's completion
        /// creates it differently, with this form as argument.
        /// </summary>
        private void WarningToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DlgStockNotifyForm frm = new DlgStockNotifyForm();
            frm.StartPosition = FormStartPosition.CenterParent;
            frm.ShowDialog(this);
        }

        private void menuScanTakeOut_Click(object sender, EventArgs e)
        {
            DlgScanTakeOut frm = new DlgScanTakeOut();
            frm.ShowDialog(this);
        }

        /// <summary>
        /// Clears the ticket and cache and restarts without a logout call of its own; the restart's
        /// close path runs Main_FormClosed, which sends the logout.
        /// </summary>
        private void logoutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Utility.Ticket = null;
            AppCache.Clear();
            Application.Restart();
        }

        /// <summary>
        /// Shown modal without an owner, for the currently logged-in user's id and name.
        /// </summary>
        private void repwdToolStripMenuItem_Click(object sender, EventArgs e)
        {
            FrmResetPassword frm = new FrmResetPassword(Utility.Ticket.UserId, Utility.Ticket.UserName, false);
            frm.ShowDialog();
        }

        private void personToolStripMenuItem_Click(object sender, EventArgs e)
        {
            FrmSetting item = new FrmSetting("tabUser");
            item.ShowDialog(this);
        }

        /// <summary>
        /// Opens the online help page through Utility.OpenWebUrl.
        /// </summary>
        private void onlineToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Utility.OpenWebUrl("http://www.stockhelper.example/help");
        }

        private void menuAliApp_Click(object sender, EventArgs e)
        {
            Utility.OpenWebUrl("http://www.stockhelper.example/help/aliapp.htm");
        }

        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Uri server = new Uri(Utility.GetHttpServerAddress());
            if (Settings.Default.TopOnlineApp)
            {
                MessageBox.Show("银狐库存管家 v" + Application.ProductVersion + "\n\n" +
                    "版权所有(C)：示例网络科技" + "\n\n" +
                    "联系邮箱：" + "support@mailbox.example" + "\n\n" + server.Host);
            }
            else
            {
                MessageBox.Show("银狐库存管家 v" + Application.ProductVersion + "\n\n" +
                    "版权所有(C)：示例作者" + "\n\n" +
                    "联系邮箱：" + "support@mailbox.example" + "\n\n" + server.Host);
            }
        }

        /// <summary>
        /// Starts the system calculator through Utility.ProcessStart.
        /// </summary>
        private void jscToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Utility.ProcessStart("calc.exe");
        }

        private void kddToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Utility.OpenWebUrl("http://www.hao123.com/haoserver/kuaidi.htm");
        }


        private void questionToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Utility.OpenWebUrl("https://amos.alicdn.com/getcid.aw?v=3&uid=shop_service&site=cntaobao&s=1&charset=utf-8");
        }

        private void wnlToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Utility.OpenWebUrl("http://www.hao123.com/haoserver/wn.htm");
        }

        #endregion

        #region 面板按钮动作

        /// <summary>
        /// Calls Welcome.ShowFrmProducts directly, the same target as the product menu item.
        /// </summary>
        private void btnProducts_Click(object sender, EventArgs e)
        {
            Welcome.ShowFrmProducts(this);
        }

        /// <summary>
        /// The toolbar buttons reuse the menu handlers, so both paths behave alike; their Enabled
        /// flags are still set separately in the constructor.
        /// </summary>
        private void btnBuy_Click(object sender, EventArgs e)
        {
            prBarToolStripMenuItem_Click(sender, e);
        }

        private void btnSale_Click(object sender, EventArgs e)
        {
            soToolStripMenuItem_Click(sender, e);
        }

        private void btnAdjust_Click(object sender, EventArgs e)
        {
            iaToolStripMenuItem_Click(sender, e);
        }

        /// <summary>
        /// Holders of code 1902 get only their own documents, the same as the "my documents" entry;
        /// everyone else gets all documents.
        /// </summary>
        private void btnStockForm_Click(object sender, EventArgs e)
        {
            if (Utility.CheckOperation(1902))
            {
                myformToolStripMenuItem_Click(sender, e);
            }
            else
            {
                formToolStripMenuItem_Click(sender, e);
            }
        }

        private void btnStock_Click(object sender, EventArgs e)
        {
            stockToolStripMenuItem_Click(sender, e);
        }

        private void btnTBOrder_Click(object sender, EventArgs e)
        {
            orderToolStripMenuItem_Click(sender, e);
        }

        /// <summary>
        /// The tray menu's exit entry also routes here.
        /// </summary>
        private void btnQuit_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void btnWSHelper_Click(object sender, EventArgs e)
        {
            Welcome.ShowFrmWSHelper(this);
        }
        /// <summary>
        /// Passes 1 for the by-day profit view; the by-month handler passes 30. Every click creates
        /// a new child form, even when one is already open.
        /// </summary>
        private void sale1ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            FrmSaleStats frm = new FrmSaleStats(this, 1);
            frm.MdiParent = this;
            frm.Show();
            frm.WindowState = FormWindowState.Maximized;
        }

        private void sale2ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Same form as sale1, with 30 in place of 1.
            FrmSaleStats frm = new FrmSaleStats(this, 30);
            frm.MdiParent = this;
            frm.Show();
            frm.WindowState = FormWindowState.Maximized;
        }

        private void sale3StripMenuItem_Click(object sender, EventArgs e)
        {
            Welcome.ShowFrmSaleProfit(this);
        }

        private void kcrbToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Welcome.ShowFrmStockStats(this);
        }

        /// <summary>
        /// The F10 button builds exactly what sale1ToolStripMenuItem_Click builds, but repeats the
        /// code instead of calling it.
        /// </summary>
        private void btnSaleProfit_Click(object sender, EventArgs e)
        {
            FrmSaleStats frm = new FrmSaleStats(this, 1);
            frm.MdiParent = this;
            frm.Show();
            frm.WindowState = FormWindowState.Maximized;
        }

        private void sale4ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            FrmSalePerformance frm = new FrmSalePerformance(this);
            frm.MdiParent = this;
            frm.Show();
            frm.WindowState = FormWindowState.Maximized;
        }

        private void sale6ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            FrmSaleCompany frm = new FrmSaleCompany(this);
            frm.MdiParent = this;
            frm.Show();
            frm.WindowState = FormWindowState.Maximized;
        }

        private void menuFreightStats_Click(object sender, EventArgs e)
        {
            FrmFreightStats frm = new FrmFreightStats(this);
            frm.MdiParent = this;
            frm.Show();
            frm.WindowState = FormWindowState.Maximized;
        }

        private void sale5ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            FrmStockAnalyse frm = new FrmStockAnalyse(this);
            frm.MdiParent = this;
            frm.Show();
            frm.WindowState = FormWindowState.Maximized;
        }

        /// <summary>
        /// Purchase statistics use the same pair: 1 for the by-day entry and 30 for the by-month
        /// entry.
        /// </summary>
        private void menuPurchaseStatsByDay_Click(object sender, EventArgs e)
        {
            FrmPurchaseStats frm = new FrmPurchaseStats(this, 1);
            frm.MdiParent = this;
            frm.Show();
            frm.WindowState = FormWindowState.Maximized;
        }

        private void menuPurchaseStatsByMonth_Click(object sender, EventArgs e)
        {
            FrmPurchaseStats frm = new FrmPurchaseStats(this, 30);
            frm.MdiParent = this;
            frm.Show();
            frm.WindowState = FormWindowState.Maximized;
        }

        private void menuPurchasePersonStats_Click(object sender, EventArgs e)
        {
            FrmPurchasePersonStats frm = new FrmPurchasePersonStats(this);
            frm.MdiParent = this;
            frm.Show();
            frm.WindowState = FormWindowState.Maximized;
        }

        private void menuPurchaseStatsByProduct_Click(object sender, EventArgs e)
        {
            FrmPurchaseProducts frm = new FrmPurchaseProducts(this);
            frm.MdiParent = this;
            frm.Show();
            frm.WindowState = FormWindowState.Maximized;
        }

        private void menuPurchaseStatsByCompany_Click(object sender, EventArgs e)
        {
            FrmPurchaseCompany frm = new FrmPurchaseCompany(this);
            frm.MdiParent = this;
            frm.Show();
            frm.WindowState = FormWindowState.Maximized;
        }

        private void emtToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Welcome.ShowFrmExpressTemplate(this);
        }

        private void printerStripMenuItem_Click(object sender, EventArgs e)
        {
            DlgLockPrinter dlg = new DlgLockPrinter();
            dlg.ShowDialog(this);
        }

        /// <summary>
        /// Attached by ProcessShopMails to each per-shop submenu item; the top-level sender-info
        /// item has no Click handler of its own.
        /// </summary>
        private void orgToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DlgOrganInfo dlg = new DlgOrganInfo();
            // The submenu item's Tag holds the shop nick that ProcessShopMails stored when it
            // built the submenu.
            dlg.Shop = (string)(sender as ToolStripMenuItem).Tag;
            dlg.ShowDialog(this);
        }

        /// <summary>
        /// The printer offset calibration entry is wired to this handler, which opens a web video
        /// link.
        /// </summary>
        private void toolStripMenuItem1_Click(object sender, EventArgs e)
        {
            Utility.OpenWebUrl("https://cloud.video.taobao.com//play/u/737258836/p/1/e/6/t/1/261980681479.mp4");
        }

        private void receiptToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ShowReceiptDesigner(this);
        }

        /// <summary>
        /// Picks a base template from UserSetting.ReceiptPaperType: "Thermal" gives
        /// rptReceiptThermal, "Thermal130" gives rptReceiptThermal130, and any other value gives
        /// rptReceipt. It then opens the designer on a copy of that template for this organization.
        /// </summary>
        public static void ShowReceiptDesigner(Form form)
        {
            //A4、80mm、95mm三种纸张共用一个报表模板
            string reportTemplate = "rptReceipt";
            if ("Thermal".Equals(UserSetting.ReceiptPaperType))
            {
                reportTemplate = "rptReceiptThermal";
            }
            else if ("Thermal130".Equals(UserSetting.ReceiptPaperType))
            {
                reportTemplate = "rptReceiptThermal130";
            }
            // Per-organization path: for OrganId 42 and an A4 setting this is
            // Reports/rptReceipt_42.frx under the startup folder.
            string templatePath = Application.StartupPath + "/Reports/" + reportTemplate + "_" + Utility.Ticket.OrganId + ".frx";
            if (!File.Exists(templatePath))
            {
                if (!File.Exists(Application.StartupPath + "/Reports/" + reportTemplate + ".frx"))
                {
                    MessageBox.Show("找不到报表模板文件");
                    return;
                }

                // Runs only when the organization copy is missing, so the base file is read on
                // first use and later edits go to the copy.
                File.Copy(Application.StartupPath + "/Reports/" + reportTemplate + ".frx", templatePath);
            }

            // Checked again after the copy step; if the file is still missing, the designer is not
            // opened.
            if (!File.Exists(templatePath))
            {
                MessageBox.Show("无法加载报表文件：" + templatePath);
                return;
            }

            FrmCustomDesigner frm = new FrmCustomDesigner(templatePath);
            frm.ShowDialog(form);
        }

        #endregion

        /// <summary>
        /// Each waybill configuration entry opens its own platform-specific dialog modally;
        /// visibility was set by BindMenuByShops.
        /// </summary>
        private void menuWLBELogistics_Click(object sender, EventArgs e)
        {
            DlgELogisticsWLB dlg = new DlgELogisticsWLB();
            dlg.ShowDialog(this);
        }

        private void menuJdElogistics_Click(object sender, EventArgs e)
        {
            DlgELogisticsJdAlpha dlg = new DlgELogisticsJdAlpha();
            dlg.ShowDialog(this);
        }

        private void menuPddElogistics_Click(object sender, EventArgs e)
        {
            DlgELogisticsPDD dlg = new DlgELogisticsPDD();
            dlg.ShowDialog(this);
        }

        private void menuDyElogistics_Click(object sender, EventArgs e)
        {
            DlgELogisticsDY dlg = new DlgELogisticsDY();
            dlg.ShowDialog(this);
        }

        private void menuKsElogistics_Click(object sender, EventArgs e)
        {
            DlgELogisticsKS dlg = new DlgELogisticsKS();
            dlg.ShowDialog(this);
        }

        private void menuHsElogistics_Click(object sender, EventArgs e)
        {
            DlgELogisticsXHS dlg = new DlgELogisticsXHS();
            dlg.ShowDialog(this);
        }

        private void menuWxElogistics_Click(object sender, EventArgs e)
        {
            DlgELogisticsWX dlg = new DlgELogisticsWX();
            dlg.ShowDialog(this);
        }

        private void menuAlElogistics_Click(object sender, EventArgs e)
        {
            DlgELogisticsAL dlg = new DlgELogisticsAL();
            dlg.ShowDialog(this);
        }

        private void menuOldELogistics_Click(object sender, EventArgs e)
        {
            DlgELogistics dlg = new DlgELogistics();
            dlg.ShowDialog(this);
        }

        /// <summary>
        /// The waybill reconciliation report opens as a maximized MDI child.
        /// </summary>
        private void menuELogisticsLog_Click(object sender, EventArgs e)
        {
            FrmWLBWaybillLog frm = new FrmWLBWaybillLog(this);
            frm.MdiParent = this;
            frm.Show();
            frm.WindowState = FormWindowState.Maximized;
        }

        private void menuWSHelper_Click(object sender, EventArgs e)
        {
            Welcome.ShowFrmWSHelper(this);
        }

        private void menuPublishBranchManage_Click(object sender, EventArgs e)
        {
            FrmPublishBranch frm = new FrmPublishBranch(this);
            frm.MdiParent = this;
            frm.Show();
            frm.WindowState = FormWindowState.Maximized;
        }

        private void menuPublishBranchApply_Click(object sender, EventArgs e)
        {
            FrmPublishBranchMy frm = new FrmPublishBranchMy(this);
            frm.MdiParent = this;
            frm.Show();
            frm.WindowState = FormWindowState.Maximized;
        }

        private void menuWaybillCodeRecord_Click(object sender, EventArgs e)
        {
            FrmWaybillCodeRecordHolder frm = new FrmWaybillCodeRecordHolder(this);
            frm.MdiParent = this;
            // BindData is called before Show, so the child has its data when it first appears.
            frm.BindData();
            frm.Show();
            frm.WindowState = FormWindowState.Maximized;
        }

        /// <summary>
        /// Records the DPI of the paint surface on every paint, truncated to whole numbers: 96.0
        /// gives 96, 144.0 gives 144.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            DPIUtil.Dpi = new System.Drawing.Size((int)e.Graphics.DpiX, (int)e.Graphics.DpiY);
            base.OnPaint(e);
        }

        /// <summary>
        /// The F9 order entry's actual handler; it forwards to orderToolStripMenuItem_Click.
        /// </summary>
        private void OToolStripMenuItem2_Click(object sender, EventArgs e)
        {
            orderToolStripMenuItem_Click(sender, e);
        }

        private void menuLogisticsManager_Click(object sender, EventArgs e)
        {
            DlgLogisticsCompany dlg = new DlgLogisticsCompany();
            dlg.ShowDialog(this);
        }

        private void menuDeliveryTemplate_Click(object sender, EventArgs e)
        {
            Welcome.ShowFrmDeliveryTemplate(this);
        }


        private void menuReplaceGoods_Click(object sender, EventArgs e)
        {
            DlgSelectTBRefund dlg = new DlgSelectTBRefund();
            dlg.ShowDialog(this);
        }

        #region 定时会话动作

        /// <summary>
        /// Returns true when there is no shop or the first shop has more than the given number of
        /// days left. Otherwise it shows the pay dialog and returns false. Expiry 5 days ahead with
        /// days = 10 gives the "5 days left" message.
        /// </summary>
        private bool CheckUserValidate(int days)
        {
            if (AppCache.TaobaoStatusList.Count > 0)
            {
                // Formatting SystemTime to a date and parsing it back drops the time of day, so
                // the span runs from today's midnight to InvalidateDate. A span of 3.5 days is
                // displayed as 3.
                TimeSpan ts = AppCache.TaobaoStatusList[0].InvalidateDate - Utility.ParseDateTime(AppCache.SystemTime.ToString("yyyy-MM-dd"));
                if (ts.TotalDays <= days)
                {
                    string message = "尊敬的用户，您的账号还有" + (int)ts.TotalDays + "天将到期(有效期:" + AppCache.TaobaoStatusList[0].InvalidateDate.ToString("yyyy-MM-dd") + ")，请及时续费!";
                    // An expiry today or already passed gives a span of 0 or less and switches to
                    // the fixed "expires tomorrow" text.
                    if (ts.TotalDays <= 0)
                    {
                        message = "尊敬的用户，您的账号明天将到期，请及时续费!";
                    }

                    DlgToPay dlg = new DlgToPay();
                    dlg.Message = message;
                    // An empty AppKey marks the shop as an online app for the pay dialog.
                    dlg.IsOnlineApp = AppCache.TaobaoStatusList[0].AppKey.Length <= 0;
                    dlg.ShowDialog(this);
                    return false;
                }
            }
            return true;
        }

        private void payToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // int.MaxValue always meets the threshold, so the pay dialog opens whenever at least
            // one shop exists; the return value is ignored.
            CheckUserValidate(int.MaxValue);
        }

        private void TbStockQueryToolStripMenuItem_Click(object sender, EventArgs e)
        {
            FrmTaobaoStockQuery frm = new FrmTaobaoStockQuery();
            frm.ShowDialog(this);
        }

        /// <summary>
        /// If more than twice the interval (600000 ms) has passed since the last tick, the clock is
        /// re-synced first. A 12-minute gap after a sleep gives 720000 and triggers it; Math.Abs
        /// also catches a clock moved backwards.
        /// </summary>
        private void timerKeepSession_Tick(object sender, EventArgs e)
        {
            TimeSpan ts = DateTime.Now - lastKeepSessionTime;
            if (Math.Abs(ts.TotalMilliseconds) > timerKeepSession.Interval * 2)
            {
                Utility.WriteLine("ts.TotalMilliseconds=" + ts.TotalMilliseconds + ", 大于" + timerKeepSession.Interval * 2 + ", 重新对时");
                CheckSystemTime();
            }
            lastKeepSessionTime = DateTime.Now;

            KeepSession();
        }

        /// <summary>
        /// Created once and reused by every keep-alive.
        /// </summary>
        private BackgroundWorker requestSessionWorker;

        /// <summary>
        /// Sends the latest LastAccessTime over all shops, or DateTime.MinValue when there are
        /// none. If the previous request is still running, RunWorkerAsync throws, and the catch
        /// logs it and skips this round.
        /// </summary>
        private void KeepSession()
        {
            if (requestSessionWorker == null)
            {
                requestSessionWorker = new BackgroundWorker();
                requestSessionWorker.DoWork += new DoWorkEventHandler(requestSessionWorker_DoWork);
                requestSessionWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestSessionWorker_RunWorkerCompleted);
            }
            try
            {
                DateTime lastAccessTime = DateTime.MinValue;
                if (AppCache.TaobaoStatusList != null)
                {
                    foreach (TaobaoStatus item in AppCache.TaobaoStatusList)
                    {
                        if (item.LastAccessTime > lastAccessTime)
                        {
                            lastAccessTime = item.LastAccessTime;
                        }
                    }
                }
                // Shops last accessed at 09:00 and 10:30 send 10:30.
                requestSessionWorker.RunWorkerAsync(lastAccessTime);
            }
            catch (Exception ex)
            {
                Utility.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// True until the first keep-alive completes, so the JD login log is sent only after the
        /// first response, and only when that response parses cleanly.
        /// </summary>
        private bool firstRequestSession = true;

        /// <summary>
        /// Posts SecurityService/KeepSessionV3 with the time formatted as yyyy-MM-dd HH:mm:ss;
        /// MinValue goes out as 0001-01-01 00:00:00.
        /// </summary>
        private void requestSessionWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            DateTime lastAccessTime = (DateTime)e.Argument;

            MyWebClient client = new MyWebClient();
            client.Encoding = Encoding.UTF8;

            NameValueCollection args = new NameValueCollection();
            args.Add("service", "SecurityService");
            args.Add("action", "KeepSessionV3");
            args.Add("param1", lastAccessTime.ToString("yyyy-MM-dd HH:mm:ss"));

            ResponseResult result = new ResponseResult();
            result.Text = client.Post(Utility.GetHttpServerAddress(), args);
            result.Status = client.StatusCode;
            client = null;

            e.Result = result;
        }

        private void requestSessionWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed)
            {
                return;
            }

            ResponseResult result = e.Result as ResponseResult;
            ResponseError error = null;

            if (result.Status.Equals(HttpStatusCode.OK))
            {
                // An empty or whitespace-only body is logged as success and leaves every cached
                // value unchanged.
                if (result.Text.Trim().Length <= 0)
                {
                    Utility.WriteLine("KeepSession Success");
                }
                else
                {
                    error = Utility.ParseError(result.Text);
                    if (error == null)
                    {
                        // Split on newline after trimming, so the optional lines are simply absent
                        // when the server sends fewer.
                        string[] args = result.Text.Trim().Split('\n');

                        AppCache.IpAddress = args[0];
                        // Called only on the first keep-alive, when shops are loaded and the
                        // account has joined JD.
                        if (firstRequestSession && AppCache.TaobaoStatusList != null && Utility.IsJoinInJD())
                        {
                            JdUtil.AsyncISVLoginLog(null);
                        }
                        if (args.Length > 1 && !string.IsNullOrEmpty(args[1]))
                        {
                            Utility.ApiServerAddress = "http://" + args[1] + "/apiproxy.aspx";
                            if (args[1].StartsWith("www.") || args[1].StartsWith("api."))
                            {
                                Utility.ApiServerAddress = "https://" + args[1] + "/apiproxy.aspx";
                            }
                        }
                        if (args.Length > 2 && !string.IsNullOrEmpty(args[2]))
                        {
                            Utility.RdsServerAddress = "http://" + args[2];
                            if (args[2].StartsWith("www.") || args[2].StartsWith("api."))
                            {
                                Utility.RdsServerAddress = "https://" + args[2];
                            }
                        }
                        // Texts of 10 characters or fewer, such as "[]", are ignored. A parsed
                        // shop replaces the cached entry with the same Nick; nicks not already
                        // cached are ignored.
                        if (args.Length > 3 && args[3].Length > 10)
                        {
                            List<TaobaoStatus> statusList = TaobaoStatus.ParseJSONArray(args[3]);
                            int pos;
                            foreach (TaobaoStatus item in statusList)
                            {
                                pos = -1;
                                // Linear search by Nick; the first match wins.
                                for (int i = 0; i < AppCache.TaobaoStatusList.Count; i++)
                                {
                                    if (AppCache.TaobaoStatusList[i].Nick.Equals(item.Nick))
                                    {
                                        pos = i;
                                        break;
                                    }
                                }
                                if (pos >= 0)
                                {
                                    AppCache.TaobaoStatusList[pos] = item;
                                }
                            }

                            // Runs after any non-trivial status array, even if no entry was
                            // replaced.
                            AppCache.ClearTopClients();
                        }
                    }
                }
            }
            else
            {
                // A non-OK HTTP status is only logged; the user sees nothing.
                Utility.WriteLine("KeepSession Error:" + Utility.ParseError(result.Status));
            }

            // Cleared on every completion that gets past the IsDisposed check, whether it
            // succeeded or not.
            firstRequestSession = false;
        }

        #endregion

        /// <summary>
        /// Closes the printer manager, then asks for confirmation if either queue still holds
        /// items. Confirming nulls both queues, which ends both workers at their next loop check
        /// and drops the items left in them; declining cancels the close.
        /// </summary>
        private void Main_FormClosing(object sender, FormClosingEventArgs e)
        {
            Utility.WriteLine("Main_FormClosing");
            // Runs before the confirmation, so it also happens when the close is then cancelled.
            CainiaoPrinterManager.Close();

            // Both queues may already be null, for example after WndProc's confirmed close, and
            // then no prompt appears.
            if ((tbTradeTraceQueue != null && tbTradeTraceQueue.Count > 0)
                || (tbTradeExpressInfoQueue != null && tbTradeExpressInfoQueue.Count > 0)
             )
            {
                if (Utility.ShowConfirmDialog("银狐还在保存数据，确定要退出？\n（建议您稍后再退出）"))
                {
                    // Nulling rather than clearing is what stops the worker loops, whose while
                    // conditions test for null.
                    tbTradeTraceQueue = null;
                    tbTradeExpressInfoQueue = null;
                }
                else
                {
                    // Cancelling also skips IsClosing and FormClosed, so the window stays open
                    // with both queues intact.
                    e.Cancel = true;
                    return;
                }
            }
            // Reached only when the close goes ahead.
            IsClosing = true;
        }

        #region 后台加载数据

        /// <summary>
        /// Requests cancellation of a still-busy previous load, then always builds a new worker.
        /// This form and the welcome form stay disabled until the new worker's completion handler
        /// runs.
        /// </summary>
        private void LoadBackstageData()
        {
            // The old worker keeps its handlers and may still report progress into the same
            // methods.
            if (requestBackstageWorker != null && requestBackstageWorker.IsBusy)
            {
                requestBackstageWorker.CancelAsync();
            }
            requestBackstageWorker = new BackgroundWorker();
            requestBackstageWorker.DoWork += new DoWorkEventHandler(requestBackstageWorker_DoWork);
            requestBackstageWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestBackstageWorker_RunWorkerCompleted);
            requestBackstageWorker.WorkerReportsProgress = true;
            requestBackstageWorker.ProgressChanged += new ProgressChangedEventHandler(requestBackstageWorker_ProgressChanged);
            requestBackstageWorker.WorkerSupportsCancellation = true;

            // Both forms are disabled so the user cannot open documents while product and stock
            // data are incomplete.
            this.Enabled = false;
            welcomeForm.Enabled = false;
            stsLoadData.Visible = true;
            stsProgressBar.Visible = true;
            // Three steps: shop mails, SKU items, stocks.
            stsProgressBar.Maximum = 3;

            requestBackstageWorker.RunWorkerAsync();
        }
        private BackgroundWorker requestBackstageWorker;

        /// <summary>
        /// Fetches on the worker thread and hands each raw result to the UI thread through
        /// ReportProgress; the Process* methods do the parsing. Reports are posted in order, so SKU
        /// items are applied before stocks.
        /// </summary>
        private void requestBackstageWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Shop mails are always fetched, even if the form has been disposed since the worker
            // started.
            ResponseResult shopMailResult = GetShopMailList();
            requestBackstageWorker.ReportProgress(1, shopMailResult);

            ResponseError skuItemError = null;
            if (!this.IsDisposed)
            {
                // SKU items are fetched only in SKU mode. Their error, if any, decides whether
                // stocks are loaded at all.
                if (Utility.EnableSkuMode)
                {
                    ResponseResult skuItemResult = LoadSkuItems();
                    if (skuItemResult.Status.Equals(HttpStatusCode.OK))
                    {
                        skuItemError = Utility.ParseError(skuItemResult.Text);
                    }
                    else
                    {
                        skuItemError = Utility.ParseError(skuItemResult.Status);
                    }
                    requestBackstageWorker.ReportProgress(2, skuItemResult);
                }
                else
                {
                    // A null state tells the progress handler to skip SKU processing but still
                    // move the bar to step 2.
                    requestBackstageWorker.ReportProgress(2, null);
                }
            }

            if (!this.IsDisposed)
            {
                // Stocks are loaded only when the SKU step had no error; with SKU mode off,
                // skuItemError stays null and stocks always load.
                if (skuItemError == null)
                {
                    ResponseResult result = LoadStockList();
                    requestBackstageWorker.ReportProgress(3, result);
                }

                // Runs on this worker thread whether or not the stocks were loaded.
                ClearDBHistory();
            }

            e.Result = true;
        }

        /// <summary>
        /// Clears old trade data at most once a day, measured from
        /// UserSetting.LastClearTradeStatusTime. Both calls pass 90, and the trade table is cleared
        /// for each cached shop nick.
        /// </summary>
        private static void ClearDBHistory()
        {
            try
            {
                TimeSpan ts = AppCache.SystemTime - UserSetting.LastClearTradeStatusTime;
                // A last clear 23 hours ago gives about 0.96 days and skips; 25 hours gives about
                // 1.04 and clears.
                if (ts.TotalDays >= 1)
                {
                    //清空过期数据
                    TradeStatusManager.Clear(90);

                    if (AppCache.TaobaoStatusList != null)
                    {
                        foreach (TaobaoStatus item in AppCache.TaobaoStatusList)
                        {
                            //清空淘宝订单表过期数据
                            TBTradeManager.Clear(item.Nick, 90);
                        }
                    }

                    // The time is saved only after every clear succeeded; an exception skips it,
                    // so the next load retries.
                    UserSetting.LastClearTradeStatusTime = AppCache.SystemTime;
                    UserSetting.SaveSettingValue("LastClearTradeStatusTime", UserSetting.LastClearTradeStatusTime.ToString("yyyy-MM-dd HH:mm:ss"));
                }
            }
            catch (Exception ex)
            {
                Utility.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Posts ExpressService/GetShopMailList on the calling thread and returns the raw text and
        /// status; ProcessShopMails parses it.
        /// </summary>
        ResponseResult GetShopMailList()
        {
            MyWebClient client = new MyWebClient();
            client.Encoding = Encoding.UTF8;

            NameValueCollection args = new NameValueCollection();
            args.Add("service", "ExpressService");
            args.Add("action", "GetShopMailList");     

            ResponseResult result = new ResponseResult();
            result.Text = client.Post(Utility.GetHttpServerAddress(), args);
            result.Status = client.StatusCode;
            client = null;

            return result;
        }

        /// <summary>
        /// Posts ProductService/GetComponentList with an empty param1; ProcessComponents parses
        /// this kind of response.
        /// </summary>
        ResponseResult GetComponentList()
        {
            MyWebClient client = new MyWebClient();
            client.Encoding = Encoding.UTF8;

            NameValueCollection args = new NameValueCollection();
            args.Add("service", "ProductService");
            args.Add("action", "GetComponentList");
            args.Add("param1", string.Empty);

            ResponseResult result = new ResponseResult();
            result.Text = client.Post(Utility.GetHttpServerAddress(), args);
            result.Status = client.StatusCode;
            client = null;

            return result;
        }

        /// <summary>
        /// ProgressPercentage is used as a step number, not a percent: 1 is shop mails, 2 is SKU
        /// items, 3 is stocks.
        /// </summary>
        private void requestBackstageWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (!this.IsDisposed)
            {
                switch (e.ProgressPercentage)
                {
                    case 1:
                        ProcessShopMails(e.UserState as ResponseResult);
                        break;
                    case 2:
                        if (e.UserState != null)
                        {
                            ProcessSkuItems(e.UserState as ResponseResult);
                        }
                        break;
                    case 3:
                        ProcessStocks(e.UserState as ResponseResult);
                        break;
                }
                // The bar's Maximum is 3, so step 3 fills it.
                stsProgressBar.Value = e.ProgressPercentage;
            }
        }

        /// <summary>
        /// On success, caches the shop mails and adds one submenu item per cached shop under the
        /// sender-info entry. Errors are only logged, unlike the SKU and stock steps, which show a
        /// dialog.
        /// </summary>
        void ProcessShopMails(ResponseResult result)
        {
            ResponseError error = null;
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                error = Utility.ParseError(result.Text);
                if (error == null)
                {
                    AppCache.ShopMailList = ShopMail.ParseJSONArray(result.Text);

                    // Enabled here whatever the constructor's operation 1404 result was.
                    orgToolStripMenuItem.Enabled = true;
                    foreach (TaobaoStatus item in AppCache.TaobaoStatusList)
                    {
                        // Items are appended, not replaced, so each backstage load adds a further
                        // set of per-shop entries.
                        ToolStripMenuItem subItem = new ToolStripMenuItem();
                        subItem.Text = item.Nick;
                        subItem.Tag = item.Nick;
                        subItem.Click += new EventHandler(orgToolStripMenuItem_Click);
                        orgToolStripMenuItem.DropDownItems.Add(subItem);
                    }
                }
                else
                {
                    Utility.WriteLine("LoadShopMailWorker Error:" + result.Text);
                    return;
                }
            }
            else
            {
                Utility.WriteLine("LoadShopMailWorker Error:" + Utility.ParseError(result.Status));
            }
        }

        /// <summary>
        /// Replaces AppCache.SkuItems with the parsed list; server or HTTP errors are shown to the
        /// user.
        /// </summary>
        void ProcessSkuItems(ResponseResult result)
        {
            ResponseError error = null;
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                error = Utility.ParseError(result.Text);
                if (error == null)
                {
                    AppCache.SkuItems = SkuItem.ParseJSONArray(result.Text);
                }
                else
                {
                    Utility.ShowError(error);
                    return;
                }
            }
            else
            {
                Utility.ShowError(Utility.ParseError(result.Status));
            }
        }

        /// <summary>
        /// Applies stock rows to every product (itemIds null). In SKU mode it then gives products
        /// that have SKUs but a cost of 0 or less the first SKU's cost.
        /// </summary>
        void ProcessStocks(ResponseResult result)
        {
            ResponseError error = null;
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                error = Utility.ParseError(result.Text);
                if (error == null)
                {
                    List<Stock> list = Stock.ParseJSONArray(result.Text);
                    AssignStocks(list, null);

                    // Read once before the loop, so a mode change during the loop has no effect.
                    bool sku = Utility.EnableSkuMode;
                    foreach (Product product in AppCache.ProductList)
                    {
                        // Only products whose cost is still 0 or less are changed; a positive
                        // weighted cost from AssignStocks is kept.
                        if (sku && product.SkuItems != null && product.SkuItems.Count > 0 && product.Cost <= 0)
                        {
                            product.Cost = product.SkuItems[0].Cost;
                        }
                    }
                }
                else
                {
                    Utility.ShowError(error);
                    return;
                }
            }
            else
            {
                Utility.ShowError(Utility.ParseError(result.Status));
            }
        }

        /// <summary>
        /// Attaches each parsed Component row to every product that is a combination (IsComponent
        /// == 1) with the same ItemId.
        /// </summary>
        void ProcessComponents(ResponseResult result)
        {
            ResponseError error = null;
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                error = Utility.ParseError(result.Text);
                if (error == null)
                {
                    List<Component> list = Component.ParseJSONArray(result.Text);
                    if (list != null)
                    {
                        foreach (Component item in list)
                        {
                            foreach (Product product in AppCache.ProductList)
                            {
                                // Matching is by ItemId only, with every product scanned for each
                                // row.
                                if (product.IsComponent == 1 && product.ItemId == item.ItemId)
                                {
                                    if (product.ComponentList == null)
                                    {
                                        product.ComponentList = new List<Component>();
                                    }
                                    // Rows are appended, so processing the same response twice
                                    // would duplicate the parts and double computed costs.
                                    product.ComponentList.Add(item);
                                }
                            }
                        }
                    }
                }
                else
                {
                    Utility.ShowError(error);
                    return;
                }
            }
            else
            {
                Utility.ShowError(Utility.ParseError(result.Status));
            }
        }

        /// <summary>
        /// Runs on the UI thread after all progress steps. It recomputes combination costs when
        /// weighted-average costing is on, re-enables the UI and optionally creates the stock
        /// notify form.
        /// </summary>
        private void requestBackstageWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (!this.IsDisposed)
            {
                // Comes after ProcessStocks has updated the part costs, so the combination costs
                // are built from current values.
                if (Utility.WeightedAverageCost)
                {
                    ComponentDynamicCosts();
                }

                this.Enabled = true;
                welcomeForm.Enabled = true;
                stsLoadData.Visible = false;
                stsProgressBar.Visible = false;

                // Constructs the notify form with this form as argument and immediately calls Hide
                // on it.
                if (UserSetting.ShowStockNotifyForm)
                {
                    DlgStockNotifyForm frm = new DlgStockNotifyForm(this);
                    frm.Hide();
                }
            }
        }

        /// <summary>
        /// 更新组合产品成本
        /// </summary>
        public static void ComponentDynamicCosts()
        {
            // Only combination products with a loaded ComponentList are recalculated; every other
            // product keeps its Cost.
            foreach (Product product in AppCache.ProductList)
            {
                if (product.IsComponent == 1 && product.ComponentList != null)
                {
                    ComponentDynamicCost(product);
                }
            }
        }

        /// <summary>
        /// 计算组合产品成本
        /// </summary>
        /// <param name="product"></param>
        public static void ComponentDynamicCost(Product product)
        {
            // Sums each part's cost times its count. Parts A at 2.5 times 2 and B at 1.0 times 3
            // give 8.0. Parts missing from the cache add nothing, and the total overwrites Cost
            // even when it is 0.
            double cost = 0;
            bool sku = Utility.EnableSkuMode;
            Product tmp;
            SkuItem skuItem;
            foreach (Component item in product.ComponentList)
            {
                tmp = AppCache.GetProduct(item.CompItemId);
                if (tmp != null)
                {
                    // In SKU mode, a part with a SkuCode is costed at that SKU's price; if the SKU
                    // is not found, the part adds nothing rather than falling back to the product
                    // cost.
                    if (sku && !string.IsNullOrEmpty(item.SkuCode))
                    {
                        skuItem = AppCache.FindSkuItem(tmp.SkuItems, item.SkuCode);
                        if (skuItem != null)
                        {
                            cost += skuItem.Cost * item.Count;
                        }
                    }
                    else
                    {
                        cost += tmp.Cost * item.Count;
                    }
                }
            }
            // Assigned unconditionally, so a combination whose parts are all missing ends with a
            // cost of 0.
            product.Cost = cost;
        }

        /// <summary>
        /// Posts ProductService/GetSkuList on the calling thread; the backstage worker calls it in
        /// SKU mode.
        /// </summary>
        public ResponseResult LoadSkuItems()
        {
            MyWebClient client = new MyWebClient();
            client.Encoding = Encoding.UTF8;

            NameValueCollection args = new NameValueCollection();
            args.Add("service", "ProductService");
            args.Add("action", "GetSkuList");
            args.Add("param1", string.Empty);
            // "1" asks for disabled SKUs too, so stock rows for disabled SKUs can still be matched
            // and costed.
            args.Add("param2", "1");  //包括禁用的

            ResponseResult result = new ResponseResult();
            result.Text = client.Post(Utility.GetHttpServerAddress(), args);
            result.Status = client.StatusCode;
            client = null;

            return result;
        }

        /// <summary>
        /// Fetches the stock rows for all products; ProcessStocks applies them through AssignStocks
        /// with itemIds null.
        /// </summary>
        private ResponseResult LoadStockList()
        {
            MyWebClient client = new MyWebClient();
            client.Encoding = Encoding.UTF8;

            NameValueCollection args = new NameValueCollection();
            args.Add("service", "StockService");
            args.Add("action", "GetProductStocksList");

            ResponseResult result = new ResponseResult();
            result.Text = client.Post(Utility.GetHttpServerAddress(), args);
            result.Status = client.StatusCode;
            client = null;

            return result;
        }

        /// <summary>
        /// Sets CurrStock, StockDetail and, in SKU mode, Cost from the stock rows. itemIds == null
        /// refreshes every product. Otherwise itemIds must be a list where every id is followed by
        /// a comma, because the match searches for ",id," with a comma put before the list.
        /// </summary>
        static void AssignStocks(List<Stock> list, string itemIds)
        {
            // Read once, so every product in this call is handled in the same mode.
            bool sku = Utility.EnableSkuMode;
            foreach (Product product in AppCache.ProductList)
            {
                try
                {
                    // For itemIds "12,34," the test searches ",12,34," for ",34,", so item 3 does
                    // not match 34. On a partial refresh, combination products are skipped here
                    // and rebuilt by the second loop.
                    if (itemIds == null || (("," + itemIds).IndexOf(("," + product.ItemId + ",")) >= 0 && product.IsComponent == 0))
                    {
                        double stock = 0;
                        double cost = 0;
                        // Returns a new list, empty when nothing matches, so the null check below
                        // never stops the loop.
                        List<Stock> itemList = FindItemStocks(list, product.ItemId);
                        // Parses sale properties once, only in non-SKU mode and only for products
                        // with SpecProps but no parsed options yet.
                        if (!sku && product.SalePropsValidOptions == null && !string.IsNullOrEmpty(product.SpecProps))
                        {
                            Utility.ParseSaleProps(product);
                        }
                        // Built lazily on the first spec row and reused for the rest of this
                        // product's rows.
                        List<string> specPropsItems = null;

                        // StockDetail gets every row of the item, including rows the checks below
                        // do not count.
                        product.StockDetail = itemList;

                        if (itemList != null)
                        {
                            foreach (Stock item in itemList)
                            {
                                SkuItem skuItem = null;
                                bool valid = false;

                                // SKU mode counts a row when neither the row nor the product has
                                // SKU data, or when the row's SkuCode is found among the product's
                                // SKUs.
                                if (sku ) //开启输入条码时，需要每个产品都有关联的stock
                                {
                                    // A row without SkuCode or SpecProps counts only for a product
                                    // with no SkuItems at all.
                                    if (string.IsNullOrEmpty(item.SkuCode) && string.IsNullOrEmpty(item.SpecProps) && product.SkuItems == null)
                                    {
                                        valid = true;
                                    }
                                    else if (product.SkuItems != null && !string.IsNullOrEmpty(item.SkuCode))
                                    {
                                        skuItem = AppCache.FindSkuItem(product.SkuItems, item.SkuCode);
                                        if (skuItem != null)
                                        {
                                            valid = true;
                                        }
                                    }
                                }
                                else
                                {
                                    // Non-SKU mode counts a row when neither the row nor the
                                    // product has spec properties, or when the row's spec text is
                                    // one of the product's valid tiled options.
                                    if ((string.IsNullOrEmpty(item.SpecProps)) &&  (string.IsNullOrEmpty(item.SkuCode))
                                        && (string.IsNullOrEmpty(product.SpecProps)))
                                    {
                                        valid = true;
                                    }
                                    else if (!string.IsNullOrEmpty(product.SpecProps) && product.SalePropsValidOptions != null && item.SpecProps != null)
                                    {
                                        // Flattened once per product; the argument 1 is passed
                                        // through to Utility.TileSaleProps as given.
                                        if (specPropsItems == null)
                                        {
                                            specPropsItems = Utility.TileSaleProps(product.SalePropsValidOptions, 1);
                                        }

                                        FrmStockQuery.BuildSpecPropsText(item.SpecProps);
                                        // Rows whose spec combination is not among the product's
                                        // current options are left out of CurrStock but stay in
                                        // StockDetail.
                                        if (specPropsItems.Contains(FrmStockQuery.BuildSpecPropsText(item.SpecProps)))
                                        {
                                            valid = true;
                                        }
                                    }
                                }

                                if (valid)
                                {
                                    // EndNum is summed across every warehouse and spec row that
                                    // passed the checks.
                                    stock += item.EndNum;
                                    if (sku && item.SkuCode != null && skuItem != null)
                                    {
                                        cost += item.EndNum * skuItem.Cost;
                                    }
                                }
                            }
                        }
                        // SKU products get a weighted cost: rows of 10 units at 2.0 and 30 at 3.0
                        // give 110 / 40 = 2.75.
                        if (sku && product.SkuItems != null && product.SkuItems.Count > 0)
                        {
                            if (Math.Abs(stock) > 0)
                            {
                                // Rounded to three decimals. Abs keeps the cost positive when
                                // stock and cost are both negative: -5 units totalling -10 give
                                // 2.0.
                                product.Cost = Math.Round(Math.Abs(cost / stock), 3);
                            }
                            else
                            {
                                // With zero counted stock, the first SKU's cost is used.
                                product.Cost = product.SkuItems[0].Cost;
                            }
                        }
                        // Set last, after the cost, so an exception earlier leaves this product's
                        // CurrStock unchanged.
                        product.CurrStock = stock;
                    }
                }
                catch (Exception ex)
                {
                    Utility.WriteLine(ex.ToString());
                }
            }

            //处理组合产品
            foreach (Product product in AppCache.ProductList)
            {
                // Runs for every combination product on every call, partial or full, after all
                // part stocks have been set above.
                if (product.IsComponent == 1 && product.ComponentList != null)
                {
                    List<Stock> calcList = new List<Stock>();
                    List<int> added = new List<int>();
                    if (product.ComponentList != null)
                    {
                        foreach (Component item in product.ComponentList)
                        {
                            Product sub = AppCache.GetProduct(item.CompItemId);
                            // Each part product is added once even if listed several times, so its
                            // rows are not duplicated in calcList.
                            if (sub != null && sub.StockDetail != null && !added.Contains(sub.ItemId))
                            {
                                calcList.AddRange(sub.StockDetail);
                                added.Add(sub.ItemId);
                            }
                        }
                        // The return value is ignored here; SumComponentsStock writes CurrStock
                        // and StockDetail itself.
                        SumComponentsStock(product, calcList);
                    }
                }
            }
        }

        private static List<Stock> FindItemStocks(List<Stock> list, int itemid)
        {
            // Linear filter by ItemId over all rows.
            List<Stock> items = new List<Stock>();
            foreach (Stock item in list)
            {
                if (itemid == item.ItemId)
                {
                    items.Add(item);
                }
            }
            return items;
        }

        /// <summary>
        /// 计算指定组合商品的所有组合子商品库存
        /// </summary>
        /// <param name="product"></param>
        public static double SumComponentsStock(Product product, List<Stock> stockList)
        {
            // Computes how many whole kits each warehouse can assemble: the minimum over the parts
            // of floor(part stock / count). For a kit of 2 A and 1 B, a warehouse with A=7 and B=5
            // gives min(3, 5) = 3; a warehouse with A=4 and no B row gives 0.
            if (product.ComponentList == null)
            {
                return 0;
            }
            // Maps each cached warehouse id to the running minimum for that warehouse.
            Dictionary<int, double> dic = new Dictionary<int, double>();
            foreach (WareHouse wh in AppCache.WareHouseList)
            {
                // int.MaxValue marks a warehouse that no part has lowered yet; it is reset to 0 at
                // the end.
                dic[wh.WareHouseId] = int.MaxValue;
            }
            foreach (Component item in product.ComponentList)
            {
                // Empty SkuCode and SpecProps are turned into null in place on the component
                // entries before they are compared with stock rows.
                if (string.IsNullOrEmpty(item.SkuCode))
                {
                    item.SkuCode = null;
                }
                if (string.IsNullOrEmpty(item.SpecProps))
                {
                    item.SpecProps = null;
                }

                Product sub = AppCache.GetProduct(item.CompItemId);
                // A single missing part, or a null stock list, zeroes the whole combination and
                // returns at once.
                if (sub == null || stockList == null)
                {
                    product.StockDetail = new List<Stock>();
                    product.CurrStock = 0;

                    return 0;
                }

                // Overwrites the part product's own StockDetail with its rows from stockList, a
                // side effect on the part.
                sub.StockDetail = FindItemStocks(stockList, item.CompItemId);
                Dictionary<int, bool> added = new Dictionary<int, bool>();
                foreach (Stock stock in sub.StockDetail)
                {
                    // A row counts only when its warehouse is known and its SKU and spec match the
                    // component entry exactly.
                    if (dic.ContainsKey(stock.WareHouseId) && Utility.Equals(stock.SkuCode, item.SkuCode) && Utility.Equals(stock.SpecProps, item.SpecProps)) //sku/规格产品配置
                    {
                        //检查最小值
                        double min_value = dic[stock.WareHouseId];
                        // With a count of 3, 10 units give floor(3.33) = 3 kits; 2 units give 0,
                        // and any non-positive result sets the warehouse to 0.
                        double stock_item = Math.Floor(stock.EndNum / item.Count);
                        if (stock_item > 0)
                        {
                            if (stock_item < min_value)
                            {
                                dic[stock.WareHouseId] = stock_item;
                            }
                        }
                        else
                        {
                            dic[stock.WareHouseId] = 0;
                        }
                        // Marks that this part has at least one matching row in the warehouse.
                        added[stock.WareHouseId] = true;
                    }
                }
                // A warehouse with no matching row for this part drops to 0, since the kit cannot
                // be built there.
                foreach (WareHouse stock in AppCache.WareHouseList)
                {
                    if (!added.ContainsKey(stock.WareHouseId) || !added[stock.WareHouseId])
                    {
                        dic[stock.WareHouseId] = 0;
                    }
                }
            }

            // Builds one synthetic stock row per warehouse for the combination and sums them into
            // CurrStock.
            double currStock = 0;
            List<Stock> list = new List<Stock>();            
            foreach (WareHouse wareHouse in AppCache.WareHouseList)
            {
                // Only a combination whose ComponentList is empty still holds the sentinel here.
                if (dic[wareHouse.WareHouseId] >= int.MaxValue)
                {
                    dic[wareHouse.WareHouseId] = 0;
                }
                Stock newItemStock = new Stock();
                newItemStock.ItemId = product.ItemId;
                newItemStock.WareHouseId = wareHouse.WareHouseId;
                newItemStock.EndNum = dic[wareHouse.WareHouseId];
                list.Add(newItemStock);

                // CurrStock is the total of the per-warehouse kit counts.
                currStock += dic[wareHouse.WareHouseId];
            }
            //库存为组合子商品的最小库存除以数量
            product.CurrStock = currStock;
            product.StockDetail = list;
            return currStock;
        }

        /// <summary>
        /// The hidden Ctrl+F entry forwards to the stock query.
        /// </summary>
        private void menuStockSearch_Click(object sender, EventArgs e)
        {
            stockToolStripMenuItem_Click(sender, e);
        }

        #endregion

        #region 动态更新库存

        /// <summary>
        /// 刷新库存
        /// </summary>
        /// <param name="itemIds"></param>
        public static void RefreshStocks(string itemIds)
        {
            // Takes comma-separated ids without a trailing comma. An empty string returns at once,
            // and a call made while a refresh is running is dropped.
            if (string.IsNullOrEmpty(itemIds))
            {
                return;
            }

            // Returns before any ids are expanded, so nothing is queued for later.
            if (requestRefreshStockWorker != null && requestRefreshStockWorker.IsBusy)
            {
                return;
            }

            // Combination products are matched against this fixed copy, so part ids appended below
            // are not rescanned. "5,9", where 9 is a combination of items 3 and 4, becomes
            // "5,9,3,4".
            string ids = itemIds + ",";
            foreach (Product product in AppCache.ProductList)
            {
                // Only combination products whose own id is in the list add their parts.
                if (itemIds != null && product.IsComponent == 1 && ("," + ids).IndexOf("," + product.ItemId + ",") >= 0 && product.ComponentList != null)
                {
                    foreach (Component comp in product.ComponentList)
                    {
                        itemIds = itemIds + "," + comp.CompItemId;
                    }
                }
            }

            if (requestRefreshStockWorker == null)
            {
                requestRefreshStockWorker = new BackgroundWorker();
                requestRefreshStockWorker.DoWork += new DoWorkEventHandler(requestRefreshStockWorker_DoWork);
                requestRefreshStockWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestRefreshStockWorker_RunWorkerCompleted);
            }
            // BackgroundWorker raises RunWorkerCompleted on the synchronization context that was
            // current when RunWorkerAsync was called, so calls from the UI thread apply stocks on
            // the UI thread.
            requestRefreshStockWorker.RunWorkerAsync(itemIds);
        }

        /// <summary>
        /// Posts StockService/GetStockListByItemIds with the expanded id list.
        /// </summary>
        static void requestRefreshStockWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            MyWebClient client = new MyWebClient();
            client.Encoding = Encoding.UTF8;

            NameValueCollection args = new NameValueCollection();
            args.Add("service", "StockService");
            args.Add("action", "GetStockListByItemIds");
            args.Add("param1", e.Argument.ToString());

            ResponseResult result = new ResponseResult();
            result.Text = client.Post(Utility.GetHttpServerAddress(), args);
            result.Status = client.StatusCode;
            client = null;

            // Returns the id list together with the response, so completion knows which products
            // to update.
            e.Result = new object[] { e.Argument.ToString(), result };
        }

        /// <summary>
        /// The trailing comma added here meets AssignStocks' rule that every id is followed by a
        /// comma. A non-OK status is ignored silently, and a server error is only logged.
        /// </summary>
        static void requestRefreshStockWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            object[] param = e.Result as object[];
            string itemIds = param[0] as string;
            ResponseResult result = param[1] as ResponseResult;
            ResponseError error = null;
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                error = Utility.ParseError(result.Text);
                if (error == null)
                {
                    List<Stock> list = Stock.ParseJSONArray(result.Text);
                    if (list != null)
                    {
                        // Only the listed products are updated, but every combination is
                        // recomputed by AssignStocks' second loop.
                        AssignStocks(list, itemIds + ",");
                    }
                }
                else
                {
                    Utility.WriteLine(result.Text);
                    return;
                }
            }
        }

        #endregion

        #region 定时对时
        /// <summary>
        /// Creates a new worker each time, so overlapping syncs can run.
        /// </summary>
        private void CheckSystemTime()
        {
            BackgroundWorker requestCheckSystemTimeWorker = new BackgroundWorker();
            requestCheckSystemTimeWorker.DoWork += new DoWorkEventHandler(requestCheckSystemTimeWorker_DoWork);
            requestCheckSystemTimeWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestCheckSystemTimeWorker_RunWorkerCompleted);
            requestCheckSystemTimeWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Stores local time minus server time in milliseconds, plus 2000. With local 10:00:05 and
        /// server 10:00:00 this gives 5000 + 2000 = 7000.
        /// </summary>
        private void requestCheckSystemTimeWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            MyWebClient client = new MyWebClient();
            client.Encoding = Encoding.UTF8;

            NameValueCollection args = new NameValueCollection();
            args.Add("service", "SecurityService");
            args.Add("action", "GetTime");

            ResponseResult result = new ResponseResult();
            result.Text = client.Post(Utility.GetHttpServerAddress(), args);
            result.Status = client.StatusCode;
            client = null;

            if (result.Status == HttpStatusCode.OK)
            {
                Utility.WriteLine("response.Time:{0}", result.Text);
                try
                {
                    DateTime server_time = Utility.ParseDateTime(result.Text);
                    TimeSpan ts = DateTime.Now - server_time;
                    // If parsing fails, the exception is logged and e.Result stays null, so
                    // completion keeps the previous offset.
                    e.Result = (long)ts.TotalMilliseconds + 2000;//网络传输消耗的时间
                }
                catch (Exception ex)
                {
                    Utility.WriteLine(ex);
                }
            }
            else
            {
                e.Result = null;
            }
        }

        /// <summary>
        /// A null result, from a failed request or a failed parse, leaves AppCache.TimeEquationMs
        /// unchanged.
        /// </summary>
        private void requestCheckSystemTimeWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Result != null)
            {
                Utility.WriteLine("TimeEquationMs:{0}", e.Result);
                AppCache.TimeEquationMs = (long)e.Result;
            }
        }

        #endregion

        #region 清除表历史数据

        /// <summary>
        /// Runs ClearDBHistory on its own worker; the completion handler only logs.
        /// </summary>
        private void ClearDBHistoryAsync()
        {
            BackgroundWorker requestClearDBHistory = new BackgroundWorker();
            requestClearDBHistory.DoWork += new DoWorkEventHandler(requestClearDBHistory_DoWork);
            requestClearDBHistory.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestClearDBHistory_RunWorkerCompleted);
            requestClearDBHistory.RunWorkerAsync();
        }

        private static void requestClearDBHistory_DoWork(object sender, DoWorkEventArgs e)
        {
            ClearDBHistory();
        }

        private static void requestClearDBHistory_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Utility.WriteLine("requestClearDBHistory_RunWorkerCompleted");
        }

        #endregion

        #region 淘宝售后通知业务消息

        /// <summary>
        /// Starts the consumer worker on first use, then makes sure a queue exists before
        /// enqueueing.
        /// </summary>
        public static void PushTBTradeTraceToQueue(TBTradeTrace trace)
        {
            if (requestTBTradeTraceWorker == null)
            {
                startTBTradeTraceThread();
            }

            // Creates a new queue when a close path has set it to null.
            if (tbTradeTraceQueue == null)
            {
                tbTradeTraceQueue = new ThreadSafeQueue<TBTradeTrace>();
            }
            tbTradeTraceQueue.Enqueue(trace);

        }
        /// <summary>
        /// Tids may hold one id or several separated by ';'.
        /// </summary>
        public static void PushTBTradeTraceToQueue(string tids, string nick, string status)
        {
            PushTBTradeTraceToQueue(new TBTradeTrace() { Tids = tids, Nick = nick, Status = status });
        }

        /// <summary>
        /// The null check keeps a second consumer from starting.
        /// </summary>
        static void startTBTradeTraceThread()
        {
            if (requestTBTradeTraceWorker == null)
            {
                requestTBTradeTraceWorker = new BackgroundWorker();
                requestTBTradeTraceWorker.DoWork += new DoWorkEventHandler(requestTBTradeTraceWorker_DoWork);
                requestTBTradeTraceWorker.RunWorkerAsync();
            }
        }
        /// <summary>
        /// Loops until the queue field becomes null. When the queue is empty it sleeps 500 ms;
        /// otherwise it handles one trace per pass. Exceptions are logged per item and the loop
        /// continues.
        /// </summary>
        private static void requestTBTradeTraceWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            Utility.WriteLine("start check tbTradeTrace queue");

            // Setting tbTradeTraceQueue to null elsewhere is the only way this loop ends.
            while (tbTradeTraceQueue != null)
            {
                // Polling every 500 ms is what keeps this thread alive while the queue is empty.
                if (tbTradeTraceQueue.Count <= 0)
                {
                    Thread.Sleep(500);
                }
                else if (tbTradeTraceQueue != null)
                {
                    try
                    {
                        TBTradeTrace trace = tbTradeTraceQueue.Dequeue();
                        // A missing session key, or one of 10 characters or fewer, drops the trace
                        // without submitting it.
                        string session = Utility.GetSessionKey(trace.Nick);
                        if (session != null && session.Length > 10)
                        {
                            TopClient client = new TopClient(Settings.Default.TopAppkey, Utility.TOP_APPSECRET, session);
                            // Registers the nick once per run; a failed request throws before the
                            // nick is recorded, so the next trace for it tries again.
                            if (!tbTradeTraceUsers.ContainsKey(trace.Nick))
                            {
                                QimenTradeUserAddRequest req = new QimenTradeUserAddRequest();
                                req.Memo = trace.Nick;
                                QimenTradeUserAddResponse rsp = client.Request(req);
                                Utility.WriteLine(rsp);
                                tbTradeTraceUsers[trace.Nick] = true;
                            }
                            // A single tid is submitted as-is, without chunking.
                            if (trace.Tids.IndexOf(";") < 0)
                            {
                                SubmitQinenEventsProduct(session, trace.Tids, trace.Nick, trace.Status);
                            }
                            else
                            {
                                string[] tmpTids = trace.Tids.Split(';');
                                List<string> all = new List<string>(tmpTids);
                                // Chunks of at most 50: 120 tids become chunks of 50, 50 and 20.
                                int every_count = 50; //淘宝每次50个订单查询限制
                                List<List<string>> all_list = new List<List<string>>();
                                if (all.Count <= every_count)
                                {
                                    all_list.Add(all);
                                }
                                else
                                {
                                    // On the last pass the remaining count is below 50, so
                                    // tmp_count shrinks: i = 100 with 120 tids takes 20.
                                    for (int i = 0; i < all.Count; i = i + every_count)
                                    {
                                        int tmp_count = every_count;
                                        if (all.Count - i < every_count)
                                        {
                                            tmp_count = all.Count - i;
                                        }
                                        List<string> tmp_all = new List<string>();
                                        tmp_all.AddRange(all.GetRange(i, tmp_count));

                                        all_list.Add(tmp_all);
                                    }
                                }

                                foreach (List<string> tmpAll in all_list)
                                {
                                    // Empty entries, such as those from ";;", are skipped while
                                    // joining; a chunk of only empty entries is sent as an empty
                                    // string.
                                    StringBuilder sbTids = new StringBuilder();
                                    foreach (string tid in tmpAll)
                                    {
                                        if (tid.Length > 0)
                                        {
                                            if (sbTids.Length > 0)
                                            {
                                                sbTids.Append(";");
                                            }
                                            sbTids.Append(tid);
                                        }
                                    }

                                    SubmitQinenEventsProduct(session, sbTids.ToString(), trace.Nick, trace.Status);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Utility.WriteLine(ex);
                    }
                }
            }

            e.Result = null;
        }

        /// <summary>
        /// Posts RdsService/QimenEventProduceBatch with the session key encrypted by
        /// Utility.DESEncrypt. The response is discarded, and failures are logged without retry.
        /// </summary>
        static void SubmitQinenEventsProduct(string session, string tids, string nick, string status)
        {
            try
            {
                MyWebClient webClient = new MyWebClient();
                webClient.Encoding = Encoding.UTF8;
                // A 5-second timeout keeps one slow call from holding up the queue for long.
                webClient.Timeout = 5 * 1000;

                NameValueCollection args = new NameValueCollection();
                args.Add("service", "RdsService");
                args.Add("action", "QimenEventProduceBatch");
                // Only the session key is encrypted; tids, nick and status go as plain form
                // values.
                args.Add("param1", Utility.DESEncrypt(session));
                args.Add("param2", tids);
                args.Add("param3", nick);
                args.Add("param4", status);

                ResponseResult result = new ResponseResult();
                result.Text = webClient.Post(Utility.GetHttpServerAddress(), args);
                result.Status = webClient.StatusCode;
                webClient = null;
            }
            catch (Exception ex)
            {
                Utility.WriteLine(ex);
            }
        }
        #endregion

        #region 淘宝订单物流通知业务消息

        /// <summary>
        /// Unlike the trace push, this creates the queue before starting the worker, so the worker
        /// never sees a null queue on its first check.
        /// </summary>
        public static void PushTBTradeExpressInfoToQueue(TBTradeExpressInfo info)
        {
            if (tbTradeExpressInfoQueue == null)
            {
                tbTradeExpressInfoQueue = new ThreadSafeQueue<TBTradeExpressInfo>();
            }

            if (requestTBTradeExpressInfoWorker == null)
            {
                startTBTradeExpressInfoThread();
            }
            tbTradeExpressInfoQueue.Enqueue(info);
        }

        /// <summary>
        /// Wraps the loose fields into a TBTradeExpressInfo and queues it.
        /// </summary>
        public static void PushTBTradeExpressInfoToQueue(long tid, string company, string code, string sellerNick, string buyerNick, string created, string modified)
        {
            PushTBTradeExpressInfoToQueue(new TBTradeExpressInfo() { Tid = tid, CompanyCode = company, ExpressCode = code, SellerNick = sellerNick,
            BuyerNick = buyerNick, Created = created, Modified = modified });
        }

        /// <summary>
        /// The null check keeps a second consumer from starting.
        /// </summary>
        static void startTBTradeExpressInfoThread()
        {
            if (requestTBTradeExpressInfoWorker == null)
            {
                requestTBTradeExpressInfoWorker = new BackgroundWorker();
                requestTBTradeExpressInfoWorker.DoWork += new DoWorkEventHandler(requestTBTradeExpressInfoWorker_DoWork);
                requestTBTradeExpressInfoWorker.RunWorkerAsync();
            }
        }
        /// <summary>
        /// Same polling loop as the trace worker: for each item it makes sure a local trade row
        /// exists, then stores the express company and code on it.
        /// </summary>
        private static void requestTBTradeExpressInfoWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            Utility.WriteLine("start check tbTradeExpressInfo queue");

            while (tbTradeExpressInfoQueue != null)
            {
                if (tbTradeExpressInfoQueue.Count <= 0)
                {
                    Thread.Sleep(500);
                }
                else if (tbTradeExpressInfoQueue != null)
                {
                    try
                    {
                        TBTradeExpressInfo info = tbTradeExpressInfoQueue.Dequeue();
                        // A result of 0 or less means no local trade yet, so one is created from
                        // the message's nicks and times before the express info is saved.
                        if (TradeStatusManager.FindTrade(info.Tid) <= 0)
                        {
                            TradeStatusManager.CreateTrade(info.SellerNick, info.Tid, info.BuyerNick, info.Created, info.Modified);
                        }
                        TradeStatusManager.SaveExpressInfo(info.Tid, info.CompanyCode, info.ExpressCode);
                    }
                    catch (Exception ex)
                    {
                        Utility.WriteLine(ex);
                    }
                }
            }

            e.Result = null;
        }
        #endregion

        #region 显示公告

        /// <summary>
        /// Queries the announcement for the named slot on a new worker; the result is evaluated on
        /// the UI thread.
        /// </summary>
        private void CheckAdShow(string name)
        {
            BackgroundWorker requestCheckAdShowWorker = new BackgroundWorker();
            requestCheckAdShowWorker.DoWork += new DoWorkEventHandler(requestCheckAdShowWorker_DoWork);
            requestCheckAdShowWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestCheckAdShowWorker_RunWorkerCompleted);
            requestCheckAdShowWorker.RunWorkerAsync(name);
        }
        /// <summary>
        /// Sends the slot name, the logistics settings and two waybill counts for the past month:
        /// one for the cached shop nicks and one for the "EX:微商打单助手" key.
        /// </summary>
        private void requestCheckAdShowWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            MyWebClient client = new MyWebClient();
            client.Encoding = Encoding.UTF8;

            NameValueCollection args = new NameValueCollection();
            args.Add("service", "SecurityService");
            args.Add("action", "GetAdShow");
            args.Add("param1", e.Argument.ToString());
            args.Add("WlbELogistics", UserSetting.WlbELogistics);
            args.Add("WlbELogisticsOption", UserSetting.WlbELogisticsOption);
            args.Add("AlwayOnlineLogistics", UserSetting.AlwayOnlineLogistics.ToString());
            args.Add("JdAlphaELogistics", UserSetting.JdAlphaELogistics);
            args.Add("PddELogistics", UserSetting.PDDELogistics);
            // Builds a quoted list: shops x and y give ('x','y'), no shops give (), and a quote
            // inside a nick is doubled, so a'b becomes 'a''b'.
            StringBuilder shops = new StringBuilder("(");
            foreach (TaobaoStatus status in AppCache.TaobaoStatusList)
            {
                if (shops.Length > 1)
                {
                    shops.Append(",");
                }
                shops.AppendFormat("'{0}'", status.Nick.Replace("'", "''"));
            }
            shops.Append(")");
            // Both counts span from one month before AppCache.SystemTime up to SystemTime.
            args.Add("WaybillCodeCount", WlbWaybillCodeV2Manager.GetWlbWaybillCodeCount(shops.ToString(), SqliteHelper.ParseTimeStamp(AppCache.SystemTime.AddMonths(-1)), SqliteHelper.ParseTimeStamp(AppCache.SystemTime)).ToString());

            // The same window is used with the fixed key string in place of the shop list.
            args.Add("WSWaybillCodeCount", WlbWaybillCodeV2Manager.GetWlbWaybillCodeCount("EX:微商打单助手", SqliteHelper.ParseTimeStamp(AppCache.SystemTime.AddMonths(-1)), SqliteHelper.ParseTimeStamp(AppCache.SystemTime)).ToString());

            ResponseResult result = new ResponseResult();
            result.Text = client.Post(Utility.GetHttpServerAddress(), args);
            result.Status = client.StatusCode;
            client = null;

            e.Result = result;
        }

        /// <summary>
        /// Only an OK, non-empty response without a server error is parsed and shown; everything
        /// else is ignored silently.
        /// </summary>
        private void requestCheckAdShowWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed)
            {
                return;
            }

            if (e.Result != null)
            {
                ResponseResult result = e.Result as ResponseResult;
                ResponseError error = null;
                if (result.Status.Equals(HttpStatusCode.OK))
                {
                    if (!string.IsNullOrEmpty(result.Text))
                    {
                        error = Utility.ParseError(result.Text);
                        if (error == null)
                        {
                            AdShow adShow = AdShow.Parse(result.Text);
                            CheckAdShow(adShow);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Per-window flag set whenever any announcement is shown, which limits "time" and null
        /// repeat modes to once per run.
        /// </summary>
        bool adShowed = false;
        /// <summary>
        /// Returns early outside the Begin/End window. Then it picks by Repeat: "time" or null
        /// shows once per run; "day", "week" and "month" compare against the recorded last-shown
        /// date; an unknown mode with a history entry never shows; no history entry always shows.
        /// </summary>
        private void CheckAdShow(AdShow adShow)
        {
            if (adShow != null)
            {
                #region 时间区间判断
                // Both bounds must be present for the window to apply; if either is null, the
                // announcement is time-unlimited.
                if (adShow.BeginTime != null && adShow.EndTime != null)
                {
                    DateTime nowDateTime = AppCache.SystemTime;
                    string now = nowDateTime.ToString("yyyy-MM-dd HH:mm:ss");
                    // Compares as strings, which orders correctly only when BeginTime and EndTime
                    // use the same yyyy-MM-dd HH:mm:ss format.
                    if (now.CompareTo(adShow.BeginTime) < 0 || now.CompareTo(adShow.EndTime) > 0)
                    {
                        //不显示
                        return;
                    }
                }
                #endregion

                // Stays false for an unrecognized Repeat value that has a history entry.
                bool show = false;
                // "time" and null share the same once-per-run rule.
                if ("time".Equals(adShow.Repeat) || adShow.Repeat == null)
                {
                    //反复显示
                    if (!adShowed)
                    {
                        show = true;
                    }
                }
                else
                {
                    //按周期显示
                    if (UserSetting.AdShowHistory.ContainsKey(adShow.Id.ToString()))
                    {
                        // History values must be exactly yyyy-MM-dd; ParseExact throws on any
                        // other format.
                        DateTime lastDateTime = DateTime.ParseExact(UserSetting.AdShowHistory[adShow.Id.ToString()], "yyyy-MM-dd", null);
                        if ("day".Equals(adShow.Repeat))
                        {
                            // "day" shows whenever the recorded date differs from today's date,
                            // even if less than 24 hours have passed.
                            if (!lastDateTime.ToString("yyyy-MM-dd").Equals(AppCache.SystemTime.ToString("yyyy-MM-dd")))
                            {
                                //超过一天
                                show = true;
                            }
                        }
                        else if ("week".Equals(adShow.Repeat))
                        {
                            // lastDateTime is midnight of the recorded day, so an entry recorded 7
                            // calendar days ago gives at least 7.0 days and shows.
                            TimeSpan ts = AppCache.SystemTime - lastDateTime;
                            if (ts.TotalDays >= 7)
                            {
                                //超过一周
                                show = true;
                            }
                        }
                        else if ("month".Equals(adShow.Repeat))
                        {
                            TimeSpan ts = AppCache.SystemTime - lastDateTime;
                            // "month" means 30 days, not a calendar month.
                            if (ts.TotalDays >= 30)
                            {
                                //超过一个月
                                show = true;
                            }
                        }
                    }
                    else
                    {
                        // An announcement never recorded in the history is shown at once.
                        show = true;
                    }
                }

                // The dialog is modal and owned by this form.
                if (show)
                {
                    adShowed = true;
                    DlgAdShow frm = new DlgAdShow(adShow);
                    frm.ShowDialog(this);
                }
            }
        }

        #endregion

        #region PDD SDK

        /// <summary>
        /// Runs the SDK only while no PddPati value is stored, so a successful run is not repeated
        /// on later launches.
        /// </summary>
        void PddSecuritySDKInit()
        {
            if (string.IsNullOrEmpty(UserSetting.PddPati))
            {
                BackgroundWorker pddSecuritySDKInitWorker = new BackgroundWorker();
                pddSecuritySDKInitWorker.DoWork += new DoWorkEventHandler(pddSecuritySDKInitWorker_DoWork);
                pddSecuritySDKInitWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(pddSecuritySDKInitWorker_RunWorkerCompleted);
                pddSecuritySDKInitWorker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Initializes the SDK, waits a fixed 30 seconds, then reads the value as an ANSI string.
        /// Exceptions are logged and leave e.Result null.
        /// </summary>
        void pddSecuritySDKInitWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                string storefile = "";
                // An empty string is passed as the store file path.
                PinDuoDuoUtil.WinSecuritySDK.init(storefile);

                // 60 sleeps of 500 ms give a fixed 30-second wait with no early exit.
                int wait_count = 60;
                int count = 0;
                while (count < wait_count)
                {
                    Thread.Sleep(500);
                    count++;
                }

                // The returned pointer is read with Marshal.PtrToStringAnsi; a zero pointer gives
                // null.
                IntPtr intPtr = PinDuoDuoUtil.WinSecuritySDK.get_pati();
                string res = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(intPtr);

                e.Result = res;
            }
            catch (Exception ex)
            {
                Utility.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Stores and persists the value only when it is exactly 32 characters long; otherwise
        /// nothing is saved and the next launch tries again.
        /// </summary>
        void pddSecuritySDKInitWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed)
            {
                return;
            }
            string result = e.Result as string;
            // Anything other than 32 characters, including null, is discarded.
            if (!string.IsNullOrEmpty(result) && result.Length == 32)
            {
                UserSetting.PddPati = result;
                UserSetting.SaveSettingValue("PddPati", UserSetting.PddPati);
            }
        }

        #endregion

        /// <summary>
        /// Scan examination requires SKU mode; without it, the user is asked whether to open a help
        /// video.
        /// </summary>
        private void btnScanExamineGoods_Click(object sender, EventArgs e)
        {
            if (Utility.EnableSkuMode)
            {
                DlgScanExamineGoods frm = new DlgScanExamineGoods();
                frm.ShowDialog(this);
            }
            else
            {
                if(Utility.ShowQuestionDialog("扫描验货只支持SKU模式，是否前往了解SKU模式相关帮助？"))
                {
                    Utility.OpenWebUrl("https://cloud.video.taobao.com/play/u/737258836/p/1/e/6/t/1/92511129.mp4");
                }
            }
        }

        #region 自定义关闭 当前窗体为主窗体 才可以设置关闭最小化到系统小三角图标
        /// <summary>
        /// Acts only when MinimizeToNotifyIcon is on and the message is WM_SYSCOMMAND (0x112). A
        /// confirmed close nulls both queues and lets the message through; a declined close, or a
        /// minimize from a non-minimized state, hides the window to the tray and swallows the
        /// message.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            try
            {
                // With the setting off, every system command goes straight to base.WndProc.
                if (UserSetting.MinimizeToNotifyIcon && m.Msg == 0x112) //判断是否点击 最小化||关闭按钮
                {
                    // 0xF060 is SC_CLOSE, sent by the title bar's close button and Alt+F4.
                    if ((int)m.WParam == 0xF060) //判断是否点击 关闭"X" 按钮
                    {
                        if (Utility.ShowQuestionDialog("是否要退出银狐？"))
                        {
                            // Clearing and nulling the queues here ends both workers and means
                            // Main_FormClosing's pending-data prompt does not appear on this path.
                            if (tbTradeTraceQueue != null)
                            {
                                tbTradeTraceQueue.Clear();
                                tbTradeTraceQueue = null;
                            }
                            if (tbTradeExpressInfoQueue != null)
                            {
                                tbTradeExpressInfoQueue.Clear();
                                tbTradeExpressInfoQueue = null;
                            }
                        }
                        else
                        {
                            // Declining the exit sends the window to the tray instead of leaving
                            // it on screen.
                            HideAsNotifyIcon();
                            return;
                        }
                    }

                    // 0xF020 is SC_MINIMIZE; an already minimized window falls through to the
                    // default handling.
                    if ((int)m.WParam == 0xF020) //判断是否点击 最小化"-"按钮
                    {
                        //设置关闭最小化到系统小三角图标
                        if (!WindowState.Equals(FormWindowState.Minimized))
                        {
                            // Returning without base.WndProc keeps Windows from performing the
                            // normal minimize.
                            HideAsNotifyIcon();
                            return;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utility.WriteLine(ex.ToString());
            }
            // Reached for every other message, for a confirmed close, and after a caught
            // exception.
            base.WndProc(ref m);
        }

        private void menuShowApp_Click(object sender, EventArgs e)
        {
            ShowMainApp();
        }

        /// <summary>
        /// The tray menu's exit takes the same path as the Quit button.
        /// </summary>
        private void menuExit_Click(object sender, EventArgs e)
        {
            btnQuit_Click(sender, e);
        }

        /// <summary>
        /// Only a left click restores the window; a right click opens the ContextMenuStrip attached
        /// in the designer.
        /// </summary>
        private void notifyIcon1_MouseClick(object sender, MouseEventArgs e)
        {
            Utility.WriteLine("notifyIcon1_MouseClick");
            if (e.Button == MouseButtons.Left)
            {
                ShowMainApp();
            }
        }

        /// <summary>
        /// Without a ticket nothing happens, and WndProc still returns right after, so the close or
        /// minimize request is dropped and the window stays as it is.
        /// </summary>
        private void HideAsNotifyIcon()
        {
            // The ticket is needed because the tray text includes the user name.
            if (notifyIcon1 != null && Utility.Ticket != null)
            {
                notifyIcon1.Visible = true;
                notifyIcon1.Text = string.Format("银狐[{0}]运行中，点击展开主窗口", Utility.Ticket.UserName);
                notifyIcon1.ShowBalloonTip(2000);

                this.Hide();
            }
        }

        /// <summary>
        /// Hides the tray icon, shows the window and brings it to the front; WindowState is left as
        /// it was.
        /// </summary>
        private void ShowMainApp()
        {
            notifyIcon1.Visible = false;
            this.Show();
            this.Activate();
        }
        #endregion
    }
}
