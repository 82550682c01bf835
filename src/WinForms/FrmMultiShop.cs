/*
 * Shows the shops linked to the signed-in account in a table and lets the user add, remove, clear
 * cached orders for, renew, set permissions on and toggle automatic stock sync for each one. The
 * rows are built from AppCache.TaobaoStatusList, and each row's Tag holds its TaobaoStatus so that
 * every handler can get back to the cached shop. Slow work runs on BackgroundWorker instances.
 * Their DoWork methods only call remote services or the local managers, and their completion
 * handlers update the table and the cache on the UI thread. Loading fills placeholder cells first,
 * then a worker reports each shop's title and expiry date back one shop at a time.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.IO;
using System.Windows.Forms;
using Top.Api;
using Top.Api.Request;
using Top.Api.Response;
using Top.Api.Domain;
using Jd.Api;

using Evmenia.DranoNo.Windows.Dbase;
using Evmenia.DranoNo.Windows.Trans;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.WinForms;
using Evmenia.DranoNo.DataProviders.Entities;
using XPTable.Models;
using XPTable.Editors;
using XPTable.Events;
using Jayrock.Json;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 多店铺管理
    /// </summary>
    public class FrmMultiShop : Form
    {
        /// <summary>
        /// Designer container, released in Dispose together with the components it tracks.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private ToolStrip toolStrip1;
        private ToolStripButton btnAdd;
        private ToolStripButton btnPermission;
        private ToolStripButton btnDelete;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripButton btnBack;
        private ToolStripButton btnHelp;
        private Table grdShops;
        private ColumnModel tbShopCols;
        private TableModel tbShopsRow;
        private ToolStripButton btnClean;
        private ToolStripButton btnAuth;
        /// <summary>
        /// Set to true after a shop is deleted or a dialog adds one, so whoever opened this form
        /// can tell through IsChanged that the shop list was modified.
        /// </summary>
        private bool isChanged = false;   //标记是否修改(新增或删除)
        /// <summary>
        /// Created on first use in LoadShopInfos and reused after that. Its IsBusy flag keeps a
        /// second load from starting while one is running.
        /// </summary>
        private BackgroundWorker requestListWorker; //获取店铺信息
        /// <summary>
        /// Created lazily by btnDelete_Click and reused. A click while it is busy is ignored.
        /// </summary>
        private BackgroundWorker requestDeleteWorker;
        /// <summary>
        /// Created lazily by grdShops_CellButtonClicked and reused for every sync toggle.
        /// </summary>
        private BackgroundWorker requestUpdateSyncWorker;
        /// <summary>
        /// Created lazily by btnClean_Click and reused. A click while it is busy is ignored.
        /// </summary>
        private BackgroundWorker requestCleanWorker;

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
        /// 使用代码编辑器修改此方法的内容
        /// </summary>
        private void InitializeComponent()
        {
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.btnAdd = new System.Windows.Forms.ToolStripButton();
            this.btnAuth = new System.Windows.Forms.ToolStripButton();
            this.btnPermission = new System.Windows.Forms.ToolStripButton();
            this.btnDelete = new System.Windows.Forms.ToolStripButton();
            this.btnClean = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.btnBack = new System.Windows.Forms.ToolStripButton();
            this.btnHelp = new System.Windows.Forms.ToolStripButton();
            this.grdShops = new XPTable.Models.Table();
            this.tbShopCols = new XPTable.Models.ColumnModel();
            this.tbShopsRow = new XPTable.Models.TableModel();
            this.toolStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdShops)).BeginInit();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.ImageScalingSize = new System.Drawing.Size(32, 32);
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnAdd,
            this.btnDelete,
            this.btnClean,
            this.btnPermission,
            this.btnAuth,
            this.toolStripSeparator1,
            this.btnBack,
            this.btnHelp});
            this.toolStrip1.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(660, 56);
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
            this.btnAdd.Size = new System.Drawing.Size(72, 53);
            this.btnAdd.Text = "新增(&A)";
            this.btnAdd.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnAdd.ToolTipText = "新增模板";
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnAuth
            // 
            this.btnAuth.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_money32;
            this.btnAuth.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnAuth.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnAuth.Margin = new System.Windows.Forms.Padding(5, 1, 5, 2);
            this.btnAuth.Name = "btnAuth";
            this.btnAuth.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.btnAuth.Size = new System.Drawing.Size(71, 53);
            this.btnAuth.Text = "续费(&S)";
            this.btnAuth.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnAuth.ToolTipText = "对过期的店铺进行续费";
            this.btnAuth.Click += new System.EventHandler(this.btnAuth_Click);
            // 
            // btnPermission
            // 
            this.btnPermission.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_lockscreen32;
            this.btnPermission.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnPermission.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnPermission.Margin = new System.Windows.Forms.Padding(5, 1, 5, 2);
            this.btnPermission.Name = "btnPermission";
            this.btnPermission.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.btnPermission.Size = new System.Drawing.Size(71, 53);
            this.btnPermission.Text = "权限(&S)";
            this.btnPermission.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnPermission.ToolTipText = "设置店铺的权限";
            this.btnPermission.Click += new System.EventHandler(this.btnPermission_Click);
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
            this.btnDelete.Size = new System.Drawing.Size(73, 53);
            this.btnDelete.Text = "删除(&D)";
            this.btnDelete.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnDelete.ToolTipText = "删除选中店铺";
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // btnClean
            // 
            this.btnClean.Enabled = false;
            this.btnClean.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.btn_clean;
            this.btnClean.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnClean.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnClean.Margin = new System.Windows.Forms.Padding(5, 1, 5, 2);
            this.btnClean.Name = "btnClean";
            this.btnClean.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.btnClean.Size = new System.Drawing.Size(96, 53);
            this.btnClean.Text = "清理缓存(&C)";
            this.btnClean.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnClean.ToolTipText = "清理订单缓存";
            this.btnClean.Click += new System.EventHandler(this.btnClean_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 56);
            // 
            // btnBack
            // 
            this.btnBack.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_Previous;
            this.btnBack.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnBack.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnBack.Margin = new System.Windows.Forms.Padding(5, 1, 5, 2);
            this.btnBack.Name = "btnBack";
            this.btnBack.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.btnBack.Size = new System.Drawing.Size(72, 53);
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
            this.btnHelp.Size = new System.Drawing.Size(73, 53);
            this.btnHelp.Text = "帮助(&H)";
            this.btnHelp.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnHelp.ToolTipText = "在线帮助";
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // grdShops
            // 
            this.grdShops.ColumnModel = this.tbShopCols;
            this.grdShops.EditStartAction = XPTable.Editors.EditStartAction.CustomKey;
            this.grdShops.FullRowSelect = true;
            this.grdShops.GridLines = XPTable.Models.GridLines.Both;
            this.grdShops.Location = new System.Drawing.Point(0, 59);
            this.grdShops.Name = "grdShops";
            this.grdShops.Size = new System.Drawing.Size(743, 333);
            this.grdShops.TabIndex = 5;
            this.grdShops.TableModel = this.tbShopsRow;
            this.grdShops.Text = "table1";
            this.grdShops.CellLostFocus += new XPTable.Events.CellFocusEventHandler(this.grdShops_CellLostFocus);
            this.grdShops.CellGotFocus += new XPTable.Events.CellFocusEventHandler(this.grdShops_CellGotFocus);
            this.grdShops.CellPropertyChanged += new XPTable.Events.CellEventHandler(this.grdShops_CellPropertyChanged);
            this.grdShops.CellButtonClicked += new XPTable.Events.CellButtonEventHandler(this.grdShops_CellButtonClicked);
            // 
            // tbShopsRow
            // 
            this.tbShopsRow.RowHeight = 40;
            // 
            // FrmMultiShop
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(660, 364);
            this.Controls.Add(this.grdShops);
            this.Controls.Add(this.toolStrip1);
            this.Icon = global::Evmenia.DranoNo.Windows.Properties.Resources.app;
            this.MaximizeBox = false;
            this.Name = "FrmMultiShop";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "多店铺管理";
            this.Load += new System.EventHandler(this.FrmMultiShop_Load);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdShops)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        /// <summary>
        /// Lets the caller read, after the form closes, whether shops were added or removed during
        /// this session.
        /// </summary>
        public bool IsChanged
        {
            get { return isChanged; }
            set { isChanged = value; }
        }

        #region 构造方法
        /// <summary>
        /// Adds the columns in a fixed order: 0 icon, 1 nick, 2 title, 3 expiry, 4 sync button.
        /// BuildListItem builds its cells in the same order, and ProgressChanged and the sync
        /// completion handler write to cells by these indexes, so reordering columns means changing
        /// them all.
        /// </summary>
        public FrmMultiShop()
        {
            InitializeComponent();

            var iconColumn = new ImageColumn();

            iconColumn.Width = 40;
            iconColumn.Editable = false;

            this.tbShopCols.Columns.Add(iconColumn);

            //会员账号
            var cnUser = new TextColumn();
            cnUser.Editable = false;
            cnUser.Sortable = false;
            cnUser.Width = 100;
            cnUser.Text = "会员账号";
            this.tbShopCols.Columns.Add(cnUser);

            //店铺标题
            var cnTitle = new TextColumn();
            cnTitle.Editable = false;
            cnTitle.Sortable = false;
            cnTitle.Width = 300;
            cnTitle.Text = "店铺标题";
            this.tbShopCols.Columns.Add(cnTitle);

            //店铺到期时间
            var cnInvalidationDate = new TextColumn();
            cnInvalidationDate.Editable = false;
            cnInvalidationDate.Sortable = false;
            cnInvalidationDate.Text = "有效期";
            cnInvalidationDate.Width = 90;
            cnInvalidationDate.Alignment = ColumnAlignment.Center;
            this.tbShopCols.Columns.Add(cnInvalidationDate);

            //同步
            var cnSync = new ButtonColumn();
            cnSync.Text = "自动同步库存";
            cnSync.Width = 120;
            // The button column must stay editable, or clicking it would not raise
            // CellButtonClicked, which drives the sync toggle.
            cnSync.Editable = true;
            cnSync.Alignment = ColumnAlignment.Center;
            this.tbShopCols.Columns.Add(cnSync);

            // The permission button is enabled only when Utility.CheckOperation allows the
            // operation code passed here. Otherwise btnPermission_Click can never be reached.
            btnPermission.Enabled = Utility.CheckOperation(1002);

        }
        #endregion

        #region 事件处理
        /// <summary>
        /// With no cached shop list there is nothing to show. The form tells the user and closes
        /// before bindList would enumerate a null list.
        /// </summary>
        private void FrmMultiShop_Load(object sender, EventArgs e)
        {
            if (AppCache.TaobaoStatusList == null)
            {
                MessageBox.Show("非淘宝用户，不支持多店铺管理");
                this.Close();
                return;
            }
            this.bindList();

        }

        /// <summary>
        /// Rebuilds the whole table from the cache. Delete and clean are disabled because the old
        /// selection is gone, and they come back through CellGotFocus. The background load is
        /// started last so that it finds every row already in place.
        /// </summary>
        private void bindList()
        {
            this.btnDelete.Enabled = false;
            this.btnClean.Enabled = false;

            this.tbShopsRow.Rows.Clear();

            int index;
            foreach (TaobaoStatus shop in AppCache.TaobaoStatusList)
            {
                index = this.tbShopsRow.Rows.Add(BuildListItem(shop));
                // The Tag is the only link from a row back to its shop. FindRowByUserId,
                // ProgressChanged and every button handler read it.
                this.tbShopsRow.Rows[index].Tag = shop;
            }

            //从淘宝加载信息
            this.LoadShopInfos();

        }

        /// <summary>
        /// Builds one row whose title and expiry cells say "loading" until ProgressChanged replaces
        /// them. The sync cell keeps the raw SyncStock string as its Data, where "1" means sync is
        /// on. The button then offers to turn it off, so "1" shows 关闭同步 and anything else shows
        /// 开启同步.
        /// </summary>
        private Row BuildListItem(TaobaoStatus shop)
        {

            

            var rItem = new Row(
                new Cell[] { 
                            new Cell("", GetIcon(shop.Platform)) ,
                            new Cell(shop.Nick), 

                            //加载状态......
                            new Cell("读取中..."),
                            new Cell("读取中..."),

                            new Cell(shop.SyncStock.Equals("1") ? "关闭同步" : "开启同步",shop.SyncStock)

                       }
            );

            return rItem;
        }

        //平台：

        /*
        PF_TAOBAO=0
        PF_TMALL=1
        PF_JINGDONG=2
        PF_ALIBABA=3
        PF_1688=4
        PF_WEIDIAN=5
        PF_YOUZAN=6
        PF_ZHE800=7
        PF_PINDUODUO=8
        PF_ALISTORE=10
        PF_DOUYIN=11
        PF_KUAISHOU=12
        PF_XHS=13
        PF_WXSHOP=14
        PF_DEWU=15
        */
        private Image GetIcon(int platform)
        {
            // Codes 0 and 1 share one icon, and so do 3 and 10. Any code without a case, such as
            // 4, 5 or 7, gets the generic store icon.
            switch (platform)
            {
                case 0:
                case 1: return Evmenia.DranoNo.Windows.Properties.Resources.icon_taobao;
                case 2: return Evmenia.DranoNo.Windows.Properties.Resources.icon_jdkd32;
                case 3:
                case 10: return Evmenia.DranoNo.Windows.Properties.Resources.icon_alibaba;
                case 6: return Evmenia.DranoNo.Windows.Properties.Resources.icon_yz_32;
                case 8: return Evmenia.DranoNo.Windows.Properties.Resources.icon_pdd32;
                case 11: return Evmenia.DranoNo.Windows.Properties.Resources.icon_douyin32;
                case 12: return Evmenia.DranoNo.Windows.Properties.Resources.icon_kuaishou32;
                case 13: return Evmenia.DranoNo.Windows.Properties.Resources.icon_xhs_32;
                case 14: return Evmenia.DranoNo.Windows.Properties.Resources.icon_wxshop32;
                case 15: return Evmenia.DranoNo.Windows.Properties.Resources.icon_dewu_32;
                default: return Evmenia.DranoNo.Windows.Properties.Resources.icon_store_32;
            }
        }

        /// <summary>
        /// 从淘宝读取店铺实时信息
        /// </summary>
        public void LoadShopInfos()
        {
            // A call made while a load is running returns at once without queuing another load.
            if (requestListWorker != null && requestListWorker.IsBusy) { return; }
            if (requestListWorker == null)
            {
                requestListWorker = new BackgroundWorker();
                requestListWorker.DoWork += new DoWorkEventHandler(requestListWorker_DoWork);
                requestListWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestListWorker_RunWorkerCompleted);
                // Progress reporting must be enabled because each shop's result reaches the UI
                // through ReportProgress. Without it the call would throw.
                requestListWorker.WorkerReportsProgress = true;
                requestListWorker.ProgressChanged += new ProgressChangedEventHandler(requestListWorker_ProgressChanged);
                requestListWorker.WorkerSupportsCancellation = true;
            }

            requestListWorker.RunWorkerAsync();

        }

        /// <summary>
        /// 从淘宝读取店铺实时信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void requestListWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on a worker thread and reads AppCache.TaobaoStatusList by index. For each shop
            // it works out a Shop holding at least a Title and a nullable expiry date, then
            // reports them. A platform code with no branch here leaves topShop null, and the row
            // then shows an empty red title.
            for (int i = 0; i < AppCache.TaobaoStatusList.Count; i++)
            {
                TaobaoStatus shop = AppCache.TaobaoStatusList[i];

                Shop topShop = null;

                // Codes 0 and 1 query the shop through RequestShopInfo. The other codes either
                // call their platform helper with the nick minus its prefix, or just wrap the
                // stripped nick in a new Shop as the title.
                if (shop.Platform <= 1)
                {
                    //读取店铺信息
                    topShop = RequestShopInfo(shop.Nick);
                }
                else if (shop.Platform == 2)
                {
                    // The nick is stored with a "JD:" prefix. The prefix is removed before the
                    // platform call, and false is passed as the helper's third argument.
                    topShop = JdUtil.RequestJdShopInfo(shop.Nick.Replace("JD:", string.Empty), shop.SessionKey, false);
                }
                else if (shop.Platform == 3)
                {
                    //获取阿里巴巴店铺
                    topShop = new Top.Api.Domain.Shop();
                    topShop.Title = shop.Nick.Replace("AL:", string.Empty);
                }
                else if (shop.Platform == 5)
                {
                    //获取微店店铺
                    topShop = new Top.Api.Domain.Shop();
                    topShop.Title = shop.Nick.Replace("WD:", string.Empty);
                }
                else if (shop.Platform == 6)
                {
                    //获取有赞店铺
                    topShop = YouZanUtil.RequestShopInfo(shop.Nick.Replace("YZ:", string.Empty), shop.SessionKey);
                }
                else if (shop.Platform == 7)
                {
                    //获取折800店铺
                    topShop = new Top.Api.Domain.Shop();
                    topShop.Title = shop.Nick.Replace("ZH:", string.Empty);
                }
                else if (shop.Platform == 8)
                {
                    //获取拼多多店铺
                    topShop = PinDuoDuoUtil.RequestShopInfo(shop.Nick.Replace("PD:", string.Empty), shop.SessionKey);
                    // The shop id is overwritten with the cached UserId. The null check matters
                    // because the helper can return null.
                    if (topShop != null) { topShop.Sid = shop.UserId; }
                }
                else if (shop.Platform == 10)
                {
                    //阿里淘工厂
                    topShop = new Top.Api.Domain.Shop();
                    topShop.Title = shop.Nick.Replace("AS:", string.Empty);
                }
                else if(shop.Platform == 11)
                {
                    //获取抖店数据
                    topShop = new Top.Api.Domain.Shop();
                    topShop.Title = shop.Nick.Replace("DY:", string.Empty);
                }
                else if(shop.Platform == 12)
                {
                    //获取快手小店数据
                    topShop = new Top.Api.Domain.Shop();
                    topShop.Title = shop.Nick.Replace("KS:", string.Empty);
                }
                else if(shop.Platform == 13)
                {
                    //获取小红书数据
                    topShop = new Top.Api.Domain.Shop();
                    topShop.Title = shop.Nick.Replace("HS:", string.Empty);
                }
                else if (shop.Platform == 14)
                {
                    //微信小店
                    topShop = new Top.Api.Domain.Shop();
                    topShop.Title = shop.Nick.Replace("WX:", string.Empty);
                }
                else if(shop.Platform == 15)
                {
                    //获取得物数据
                    topShop = new Top.Api.Domain.Shop();
                    // Unlike the other branches, this one swaps the prefix instead of removing it.
                    // For example, "DW:abc" becomes the title "MID:abc".
                    topShop.Title = shop.Nick.Replace("DW:", "MID:");
                }

                // Three outcomes reach the UI. Null shows as expired. DateTime.MinValue shows as
                // unknown. Any later date is shown as that date. A shop with a non-empty AppKey
                // always takes its cached InvalidateDate, whatever its platform.
                DateTime? InvalidationDate = new DateTime?();
                if (shop.AppKey.Length > 0)
                {
                    InvalidationDate = shop.InvalidateDate;
                }
                else if (shop.Platform <= 1)
                {
                    //读取会员信息
                    InvalidationDate = RequestExpiryDate(shop.Nick);
                }
                else if (shop.Platform == 3)
                {
                    // AppSecret is used as the lookup key when it is set. Otherwise a key is built
                    // from the user id, so UserId 123 gives "b2b-123".
                    string seller_email = shop.AppSecret;
                    if (string.IsNullOrEmpty(seller_email))
                    {
                        seller_email = ("b2b-" + shop.UserId);
                    }

                    InvalidationDate = AlibabaUtil.GetTotalDeadLine(seller_email);
                }
                else if (shop.Platform == 2)
                {
                    InvalidationDate = RequestJdExpiryDate(shop.Nick, shop.SessionKey);
                }
                else if (shop.Platform == 8)
                {
                    InvalidationDate = PinDuoDuoUtil.GetTotalDeadLine(shop.UserId);
                }
                else if (shop.Platform == 14)
                {
                    //微信小店
                    string desc;
                    // Any description returned alongside the date turns the result into MinValue,
                    // which shows as unknown in place of the returned date.
                    InvalidationDate = WXUtil.RequestExpiryDate(shop.AppSecret, out desc);
                    if (desc != null)
                    {
                        InvalidationDate = new DateTime?(DateTime.MinValue);
                    }
                }
                else if (shop.Platform == 5 || ///微店
                    shop.Platform == 6 || ///有赞
                    shop.Platform == 7 || ///折800
                    shop.Platform == 8 || ///拼多多
                    shop.Platform == 10 || //阿里巴巴淘工厂
                    shop.Platform == 11 || //抖店
                    shop.Platform == 12 || //快手小店
                    shop.Platform == 13|| //小红书
                    shop.Platform == 15 //得物
                    )
                {
                    //免费店铺
                    InvalidationDate = new DateTime?(DateTime.MinValue);
                }

                // ReportProgress passes this array to the UI thread, where ProgressChanged unpacks
                // it as [Shop or null, long user id, DateTime?]. The percentage argument is only
                // the loop index.
                requestListWorker.ReportProgress(i, new object[] { topShop, shop.UserId, InvalidationDate });
            }
            // RunWorkerCompleted ignores this result.
            e.Result = true;
        }

        /// <summary>
        /// Posts the nick to the application server and reads its reply. An OK reply with no error
        /// and non-empty text is parsed as the date. Empty text returns null, which the list shows
        /// as expired. A server error, or any non-OK status, returns MinValue, which shows as
        /// unknown.
        /// </summary>
        public static DateTime? RequestExpiryDate(string nick)
        {
            //读取页面源码
            MyWebClient wc = new MyWebClient();
            wc.Encoding = Encoding.UTF8;

            NameValueCollection pm = new NameValueCollection();
            pm.Add("service", "SecurityService");
            pm.Add("action", "GetTopMultiShopUserExpiryDate");
            pm.Add("param1", nick);

            ResponseResult rs = new ResponseResult();
            rs.Text = wc.Post(Utility.GetHttpServerAddress(), pm);
            rs.Status = wc.StatusCode;

            wc = null;

            //检查正确性
            ResponseError err = null;
            if (rs.Status.Equals(System.Net.HttpStatusCode.OK))
            {
                err = Utility.ParseError(rs.Text);
                if (err == null)
                {
                    if (rs.Text.Trim().Length > 0)
                    {
                        return Utility.ParseDateTime(rs.Text.Trim());
                    }
                    else { return null; }
                }
                else
                {
                    return DateTime.MinValue;
                }
            }
            else
            {
                return DateTime.MinValue;
            }
        }

        public static Shop RequestShopInfo(string nick)
        {
            ShopGetRequest req = new ShopGetRequest();
            // Only these shop fields are requested. The list itself reads only Title from the
            // result.
            req.Fields = "sid,title,pic_path,used_count,remain_count";
            req.Nick = nick;

            // Uses the main application key and secret together with the session stored for this
            // nick.
            Evmenia.DranoNo.Windows.Trans.TopClient taobao = new Evmenia.DranoNo.Windows.Trans.TopClient(
                Utility.TaoBaoMainAppkey,
                Utility.TaoBaoMainAppSecret,
                Utility.GetSessionKey(nick));
            ShopGetResponse resp = taobao.Request(req);

            // A null response and an error response both give null, which the list shows as an
            // empty red title.
            if (resp != null && !resp.IsError)
            {
                return resp.Shop;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Asks for the seller's type field with the given session. Returns 1 when the type is "B"
        /// and 0 otherwise, including when the request fails or returns no user.
        /// </summary>
        public static int RequestShopType(string nick, string session)
        {
            UserSellerGetRequest req = new UserSellerGetRequest();
            req.Fields = "type";

            Evmenia.DranoNo.Windows.Trans.TopClient taobao = new Evmenia.DranoNo.Windows.Trans.TopClient(
                Utility.TaoBaoMainAppkey,
                Utility.TaoBaoMainAppSecret,
                session);
            UserSellerGetResponse resp = taobao.Request(req);

            if (resp != null && !resp.IsError)
            {
                if (resp.User != null)
                {

                    if ("B".Equals(resp.User.Type)) { return 1; }
                    else { return 0; }
                }
                else
                {
                    return 0;
                }
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Reads the subscription record and parses its ArticleUserSubscribe JSON. It returns the
        /// end_date value as a date. A failed request, a missing end_date or a parse exception
        /// (which is logged) all give null, which the list shows as expired.
        /// </summary>
        public static DateTime? RequestJdExpiryDate(string nick, string session)
        {
            JdClient jd = new JdClient(session);

            Jd.Api.Request.VasSubscribeGetRequest req = new Jd.Api.Request.VasSubscribeGetRequest();

            req.userName = nick;

            Jd.Api.Response.VasSubscribeGetResponse resp = jd.Request(req);
            if (resp != null && !resp.IsError)
            {
                JsonObject jsonRcord = new JsonObject();

                try
                {
                    jsonRcord.Import(new JsonTextReader(new StringReader(resp.ArticleUserSubscribe)));
                    if (jsonRcord.Contains("end_date"))
                    {
                        return Utility.ParseDateTime(jsonRcord["end_date"].ToString());
                    }
                }
                catch (Exception ex)
                {
                    Utility.WriteLine(ex.ToString());
                }
                return null;
            }
            else
            {
                return null;
            }

        }

        /// <summary>
        /// 获取完数据后填充列表信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void requestListWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // The worker can still report after the user closes the form, so updates to a disposed
            // table are skipped.
            if (this.IsDisposed)
                return;

            object[] tmp = e.UserState as object[];

            Shop topShop = tmp[0] as Shop;
            // Unboxes the user id as a long, so the value packed in DoWork must be a boxed long
            // and not an int.
            long userId = (long)(tmp[1]);
            DateTime? Invalidatedate = (DateTime?)tmp[2];

            //更新会员信息
            for (int i = 0; i < this.tbShopsRow.Rows.Count; i++)
            {
                TaobaoStatus shop = this.tbShopsRow.Rows[i].Tag as TaobaoStatus;

                // Only the first row with this user id is updated, and the method returns right
                // after it.
                if (shop.UserId == userId)
                {
                    if (topShop != null)
                    {
                        this.tbShopsRow.Rows[i].Cells[2].Text = topShop.Title;
                    }
                    else
                    {
                        this.tbShopsRow.Rows[i].Cells[2].Text = string.Empty;
                        // A missing shop result clears the title and sets the cell to red, which
                        // stays visible if the title is later replaced.
                        this.tbShopsRow.Rows[i].Cells[2].ForeColor = Color.Red;
                    }

                    //显示服务信息
                    if (!Invalidatedate.HasValue)
                    {
                        this.tbShopsRow.Rows[i].Cells[3].Text = "已过期";
                        this.tbShopsRow.Rows[i].Cells[3].ForeColor = Color.Red;
                        return;
                    }
                    if (Invalidatedate != null && Invalidatedate > DateTime.MinValue)
                    {
                        this.tbShopsRow.Rows[i].Cells[3].Text = Invalidatedate.Value.ToString("yyyy-MM-dd");
                    }
                    else
                    {
                        this.tbShopsRow.Rows[i].Cells[3].Text = "未知(以服务市场为准)";
                    }
                    return;
                }
            }



        }

        private void requestListWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {

        }

        #endregion

        #region 点击事件
        /// <summary>
        /// Needs a selected row. A second delete while one is in flight is ignored. Row 0 is
        /// treated as the main shop and cannot be deleted. After confirmation the shop's UserId is
        /// sent to the server in the background.
        /// </summary>
        private void btnDelete_Click(object sender, EventArgs e)
        {
            if (this.grdShops.SelectedItems.Length > 0)
            {
                if (requestDeleteWorker != null && requestDeleteWorker.IsBusy) { return; }

                if (this.grdShops.SelectedItems[0].Index == 0)
                {
                    MessageBox.Show("不能删除主店");
                    return;
                }

                TaobaoStatus shop = this.grdShops.SelectedItems[0].Tag as TaobaoStatus;
                if (Utility.ShowConfirmDialog("确定将从店“" + shop.Nick + "”移除吗？"))
                {
                    // The wait indicator shown here is closed in
                    // requestDeleteWorker_RunWorkerCompleted.
                    Utility.ShowWait(this, null);
                    if (requestDeleteWorker == null)
                    {
                        requestDeleteWorker = new BackgroundWorker();
                        requestDeleteWorker.DoWork += new DoWorkEventHandler(requestDeleteWorker_DoWork);
                        requestDeleteWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestDeleteWorker_RunWorkerCompleted);
                    }

                    requestDeleteWorker.RunWorkerAsync(shop.UserId);
                }

            }
        }

        //清理订单
        private void btnClean_Click(object sender, EventArgs e)
        {
            // Asks for confirmation, then clears the selected shop's local order data on a worker
            // thread. The confirmation text warns that orders must be downloaded again afterwards.
            if (this.grdShops.SelectedItems.Length > 0)
            {
                if (requestCleanWorker != null && requestCleanWorker.IsBusy) { return; }

                TaobaoStatus shop = this.grdShops.SelectedItems[0].Tag as TaobaoStatus;
                if (Utility.ShowConfirmDialog("确定清理“" + shop.Nick + "”的订单缓存吗？\n\n提示：清理缓存之后，需重新下载订单."))
                {
                    Utility.ShowWait(this, null);
                    if (requestCleanWorker == null)
                    {
                        requestCleanWorker = new BackgroundWorker();
                        requestCleanWorker.DoWork += new DoWorkEventHandler(requestCleanWorker_DoWork);
                        requestCleanWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestCleanWorker_RunWorkerCompleted);
                    }

                    requestCleanWorker.RunWorkerAsync(shop.Nick);
                }
            }
            else
            {
                MessageBox.Show("请选择要清理缓存的店铺");
            }
        }

        /// <summary>
        /// Runs three local clean-ups in order for the nick: trade data, then the last-download
        /// time, then the matched product references. The result carries null on success or the
        /// exception message on failure, and the completion handler branches on that.
        /// </summary>
        private void requestCleanWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            string nick = (string)e.Argument;

            try
            {
                
                //清除订单数据
                TBTradeManager.Clear(nick, -1);
                //清除最后下载时间
                TradeStatusManager.SetTopTradeStatusLastUpdated(nick, AppCache.SystemTime.AddDays(-90));
                //清除匹配过的商品
                ProductReferenceManager.Clear(nick);

                e.Result = null;
            }
            catch (Exception ex)
            {
                e.Result = ex.Message;
            }
        }

        /// <summary>
        /// Closes the wait indicator opened in btnClean_Click, then reports success when the result
        /// is null and the error message otherwise.
        /// </summary>
        private void requestCleanWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed)
                return;

            Utility.CancelWait(this);

            if (e.Result == null)
            {
                MessageBox.Show("清理完毕");
            }
            else
            {
                MessageBox.Show("清理失败：" + e.Result);
            }
        }

        /// <summary>
        /// Posts the delete request for the user id passed in. The raw reply is returned whether or
        /// not it succeeded, and the completion handler decides.
        /// </summary>
        private void requestDeleteWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            MyWebClient wc = new MyWebClient();
            wc.Encoding = Encoding.UTF8;

            NameValueCollection pm = new NameValueCollection();
            pm.Add("service", "SecurityService");
            pm.Add("action", "DeleteTaobaoStatus");
            pm.Add("param1", e.Argument.ToString());

            ResponseResult rs = new ResponseResult();
            rs.Text = wc.Post(Utility.GetHttpServerAddress(), pm);
            rs.Status = wc.StatusCode;

            wc = null;

            e.Result = rs;

        }

        /// <summary>
        /// An OK reply with no parsed error is read as the deleted shop's user id, through
        /// long.Parse on the response text. That row's shop is removed from both
        /// AppCache.TaobaoStatusList and the table. IsChanged is set even when no row matches.
        /// </summary>
        private void requestDeleteWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed)
                return;

            ResponseResult response = e.Result as ResponseResult;
            Utility.CancelWait(this);

            ResponseError err = null;
            if (response.Status.Equals(System.Net.HttpStatusCode.OK))
            {
                err = Utility.ParseError(response.Text);
                if (err == null)
                {
                    XPTable.Models.Row deletedRow = this.FindRowByUserId(long.Parse(response.Text));

                    if (deletedRow != null)
                    {
                        TaobaoStatus deletedShop = deletedRow.Tag as TaobaoStatus;
                        AppCache.TaobaoStatusList.Remove(deletedShop);

                        this.tbShopsRow.Rows.Remove(deletedRow);

                    }
                    this.IsChanged = true;
                    return;

                }
                else
                {
                    Utility.ShowError(err);
                }

            }
            else
            {
                Utility.ShowError(Utility.ParseError(response.Status));
            }


        }

        /// <summary>
        /// Only an OK result from the add dialog rebuilds the table and starts a fresh load. The
        /// form marks itself changed so the caller can react.
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            DlgAddShop dialog = new DlgAddShop();

            if (dialog.ShowDialog().Equals(DialogResult.OK))
            {
                this.bindList();
                this.IsChanged = true;
            }
        }

        /// <summary>
        /// Setting DialogResult on a modal form closes it and returns Cancel to the caller.
        /// </summary>
        private void btnBack_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Opens the online help page in the browser through Utility.OpenWebUrl.
        /// </summary>
        private void btnHelp_Click(object sender, EventArgs e)
        {
            Utility.OpenWebUrl(@"http://www.product-help.example/help/multishop.htm");
        }

        /// <summary>
        /// 续费，显示服务市场
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAuth_Click(object sender, EventArgs e)
        {
            if (this.grdShops.SelectedItems.Length > 0)
            {
                TaobaoStatus shop = this.grdShops.SelectedItems[0].Tag as TaobaoStatus;
                if (shop.Nick.StartsWith("JD:"))
                {
                    //京东
                    Utility.OpenWebUrl(@"https://fw.jd.com/16207.html");
                }
                else if (shop.Nick.StartsWith("WD:"))
                {
                    //微店
                    Utility.OpenWebUrl(@"https://fuwu.open.weidian.com/service_market/detail.do?app_key=623867");
                }
                else if (shop.Nick.StartsWith("YZ:"))
                {
                    //有赞
                    Utility.OpenWebUrl(@"https://app.youzanyun.com/cloud-app-detail/43979");
                }
                else if (shop.Nick.StartsWith("ZH:"))
                {
                    MessageBox.Show("折800商城不用订购");
                }
                else if (shop.Nick.StartsWith("AL:"))
                {
                    //阿里巴巴
                    Utility.OpenWebUrl(@"https://pc.1688.com/product/operate.htm?key=k_10249085");
                }
                else if (shop.Nick.StartsWith("PD:"))
                {
                    //拼多多
                    Utility.OpenWebUrl(@"https://mms.pinduoduo.com/service-market/service-detail?detailId=219");
                }
                else if (shop.Nick.StartsWith("AS:"))
                {
                    MessageBox.Show("阿里淘工厂不用订购");
                }
                else if (shop.Nick.StartsWith("DY:"))
                {
                    //抖音
                    Utility.OpenWebUrl("https://fuwu.jinritemai.com/detail?service_id=40");
                }
                else if (shop.Nick.StartsWith("KS:"))
                {
                    //快手小店
                    Utility.OpenWebUrl("https://fuwu.kwaixiaodian.com/detail?id=667548837690");
                }
                else if (shop.Nick.StartsWith("HS:"))
                {
                    MessageBox.Show("小红书暂时不用订购");
                }
                else if (shop.Nick.StartsWith("WX:"))
                {
                    //微信小店
                    Utility.OpenWebUrl("https://store.weixin.qq.com/shop/servicemarket/detail?serviceId=3300565198508048387");
                }
                else //淘宝
                {
                    Utility.OpenWebUrl(@"https://fuwu.taobao.com/ser/detail.htm?serviceCode=ts-13773&marketKey=FWSPP_MARKETING_URL&activityCode=ACT_737258836_230606105722&itemCode=ts-13773-1&promIds=1008886713&tracelog=marketing-Detail&sign=F4F2E6ECF1E0C079A6B0D92658853F94");
                }
            }
            else
            {
                MessageBox.Show("请选择要续费的店铺");
            }
        }

        /// <summary>
        /// Opens the user-selection dialog preloaded with the shop's current Permission string. On
        /// OK it posts the shop's UserId and the chosen users on a new worker, which is not kept in
        /// a field. The cached Permission changes only after the server accepts it.
        /// </summary>
        private void btnPermission_Click(object sender, EventArgs e)
        {
            //权限设置
            if (this.grdShops.SelectedItems.Length > 0)
            {
                TaobaoStatus shop = this.grdShops.SelectedItems[0].Tag as TaobaoStatus;

                DlgSelectUsers dialog = new DlgSelectUsers();
                dialog.ShopName = shop.Nick;
                dialog.Users = shop.Permission;

                if (dialog.ShowDialog(this).Equals(DialogResult.OK))
                {
                    Utility.ShowWait(this, null);
                    BackgroundWorker updatePermissionWorker = new BackgroundWorker();
                    updatePermissionWorker.DoWork += new DoWorkEventHandler(requestUpdatePermissionWorker_DoWork);
                    updatePermissionWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestUpdatePermissionWorker_RunWorkerCompleted);

                    updatePermissionWorker.RunWorkerAsync(new string[] { shop.UserId.ToString(), dialog.Users });


                }


            }
            else
            {
                MessageBox.Show("请选择要设置权限的店铺");
            }
        }
        #endregion

        #region 库存增量同步设置

        //选项列被选择

        private void grdShops_CellLostFocus(object sender, XPTable.Events.CellFocusEventArgs e)
        {

        }

        private void grdShops_CellPropertyChanged(object sender, XPTable.Events.CellEventArgs e)
        {


        }


        /// <summary>
        /// Cell Data holds the current flag. Turning sync on ("0" now) asks for confirmation, and
        /// turning it off does not. Nick prefixes of platforms without automatic sync are then
        /// rejected with a message. Otherwise the worker receives [userId, new flag, empty base
        /// number, nick]. For example, Data "1" sends "0".
        /// </summary>
        private void grdShops_CellButtonClicked(object sender, XPTable.Events.CellButtonEventArgs e)
        {

            if (e.Cell.Data.ToString().Equals("0"))
            {
                // This confirmation comes before the prefix checks, so a user who confirms for an
                // unsupported shop still gets the rejection message afterwards.
                if (!Utility.ShowConfirmDialog("开启库存增量同步将实现：\n  1)库存联动，店A售出后，会自动减去B店对应库存."
                + "\n  2)交易关闭及未发货退款成功后，淘宝库存自动恢复."
                + "\n  3)采购进货时，自动补进淘宝库存."
                + "\n  4)实体店销售出库时，自动扣除淘宝库存.\n\n  确定要开启同步吗？"))
                {
                    return;
                }
            }

            TaobaoStatus ts = e.Cell.Row.Tag as TaobaoStatus;
            if (ts.Nick.StartsWith("JD:"))
            {
                MessageBox.Show("抱歉，京东暂不支持自动同步库存，但订单下载和手动同步功能不受影响。");
                return;
            }
            if (ts.Nick.StartsWith("AL:"))
            {
                MessageBox.Show("抱歉，阿里巴巴暂不支持自动同步库存，但订单下载和手动同步功能不受影响。");
                return;
            }
            if (ts.Nick.StartsWith("WD:"))
            {
                MessageBox.Show("抱歉，微店暂不支持自动同步库存，但订单下载功能不受影响。");
                return;
            }
            if (ts.Nick.StartsWith("YZ:"))
            {
                MessageBox.Show("抱歉，有赞暂不支持自动同步库存，但订单下载功能不受影响。");
                return;
            }
            if (ts.Nick.StartsWith("ZH:"))
            {
                MessageBox.Show("抱歉，折800商城暂不支持自动同步库存，但订单下载功能不受影响。");
                return;
            }
            if (ts.Nick.StartsWith("PD:"))
            {
                MessageBox.Show("抱歉，拼多多暂不支持自动同步库存，但订单下载功能不受影响。");
                return;
            }
            if (ts.Nick.StartsWith("AS:"))
            {
                MessageBox.Show("抱歉，阿里淘工厂暂不支持自动同步库存，但订单下载功能不受影响。");
                return;
            }
            if (ts.Nick.StartsWith("DY:"))
            {
                MessageBox.Show("抱歉，抖音暂不支持自动同步库存，但订单下载功能不受影响。");
                return;
            }
            if (ts.Nick.StartsWith("KS:"))
            {
                MessageBox.Show("抱歉，快手暂不支持自动同步库存，但订单下载功能不受影响。");
                return;
            }
            if (ts.Nick.StartsWith("HS:"))
            {
                MessageBox.Show("抱歉，小红书暂不支持自动同步库存，但订单下载功能不受影响。");
                return;
            }

            if (ts.Nick.StartsWith("WX:"))
            {
                MessageBox.Show("抱歉，微信小店暂不支持自动同步库存，但订单下载功能不受影响。");
                return;
            }
            // The wait indicator opened here is closed by
            // requestUpdateSyncWorker_RunWorkerCompleted.
            Utility.ShowWait(this, null);
            if (requestUpdateSyncWorker == null)
            {
                requestUpdateSyncWorker = new BackgroundWorker();
                requestUpdateSyncWorker.DoWork += new DoWorkEventHandler(requestUpdateSyncWorker_DoWork);
                requestUpdateSyncWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestUpdateSyncWorker_RunWorkerCompleted);
            }
            requestUpdateSyncWorker.RunWorkerAsync(new string[]{
                    ts.UserId.ToString(),
                    e.Cell.Data.ToString().Equals("1")?"0":"1",
                    string.Empty,ts.Nick});

        }

        /// <summary>
        /// Row 0 is the main shop, so delete is enabled only when a later row gets focus. Clean
        /// works on any row, so it is enabled unconditionally.
        /// </summary>
        private void grdShops_CellGotFocus(object sender, XPTable.Events.CellFocusEventArgs e)
        {
            if (e.Cell.Row.Index > 0)
            {
                this.btnDelete.Enabled = true;
            }
            else
            {
                this.btnDelete.Enabled = false;
            }
            this.btnClean.Enabled = true;

        }


        /// <summary>
        /// Argument layout: 0 user id, 1 new flag ("1" turns sync on), 2 base number, 3 nick. The
        /// check runs only when turning sync on. It fetches one on-sale item just to read
        /// TotalResults. More than 5000 items, or the error code "27", produces a made-up OK reply
        /// with an error body, so the completion handler shows it through ParseError like any
        /// server error.
        /// </summary>
        public static void requestUpdateSyncWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            string[] arg = e.Argument as string[];

            //自动同步 0-关闭 1-打开
            ResponseResult rs = new ResponseResult();
            if (arg[1].Equals("1"))
            {
                //检查在售商品数是否超过5000
                ItemsOnsaleGetRequest req = new ItemsOnsaleGetRequest();
                req.Fields = "num_iid";
                req.PageSize = 1;

                string nick = arg[3];

                var taobao = new Evmenia.DranoNo.Windows.Trans.TopClient(
                    Utility.GetTaobaoAppKey(nick),
                    Utility.GetTaoBaoAppSecret(nick),
                    Utility.GetSessionKey(nick));
                ItemsOnsaleGetResponse resp = taobao.Request(req);

                // Any other failed check is not treated as a refusal. Execution falls through and
                // posts the update to the server anyway.
                if (resp != null && !resp.IsError && resp.Items != null)
                {
                    long count = resp.TotalResults;
                    if (count > 5000)
                    {
                        rs.Status = System.Net.HttpStatusCode.OK;
                        rs.Text = "{\"Error\":\"505\", \"Message\":\"在售宝贝超过5000，无法开启自动同步\"}";
                        // The result array is [reply, arg0, arg1, arg2]. The nick is not
                        // forwarded, and the base number moves to index 3.
                        e.Result = new object[] { rs, arg[0], arg[1], arg[2] };
                        return;
                    }

                }
                else if (resp != null && "27".Equals(resp.ErrCode))
                {
                    rs.Status = System.Net.HttpStatusCode.OK;
                    rs.Text = "{\"Error\":\"505\", \"Message\":\"店铺授权已失效，无法开启自动同步\"}";
                    e.Result = new object[] { rs, arg[0], arg[1], arg[2] };
                    return;
                }

            }

            // Sends the user id, new flag and base number to the application server. The reply is
            // returned as is, for the completion handler to judge.
            MyWebClient wc = new MyWebClient();
            wc.Encoding = Encoding.UTF8;

            NameValueCollection pm = new NameValueCollection();
            pm.Add("service", "SecurityService");
            pm.Add("action", "UpdateSyncStock");
            pm.Add("param1", arg[0].ToString());
            pm.Add("param2", arg[1]);
            pm.Add("param3", arg[2]);

            rs.Text = wc.Post(Utility.GetHttpServerAddress(), pm);
            rs.Status = wc.StatusCode;

            wc = null;

            e.Result = new object[] { rs, arg[0], arg[1], arg[2] };

        }

        /// <summary>
        /// Finds the row by the returned user id. When the server accepts the change, it updates
        /// the cached SyncStock and the button cell's Data and text together, so the next click
        /// toggles from the new state. SyncBaseNum is updated only when a non-empty base number
        /// came through.
        /// </summary>
        private void requestUpdateSyncWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed)
                return;

            object[] returnArg = e.Result as object[];

            // The user id comes back as a string, so it is parsed to a long before the lookup.
            XPTable.Models.Row row = FindRowByUserId(long.Parse(returnArg[1].ToString()));

            if (row == null) { return; }

            TaobaoStatus ts = row.Tag as TaobaoStatus;
            ResponseResult response = returnArg[0] as ResponseResult;
            Utility.CancelWait(this);

            ResponseError err = null;
            if (response.Status.Equals(System.Net.HttpStatusCode.OK))
            {
                err = Utility.ParseError(response.Text);
                if (err == null)
                {
                    if (returnArg[2].ToString().Length > 0)
                    {
                        ts.SyncStock = returnArg[2].ToString();
                        row.Cells[4].Data = returnArg[2].ToString();
                        row.Cells[4].Text = returnArg[2].ToString().Equals("1") ? "关闭同步" : "开启同步";
                    }
                    if (returnArg[3].ToString().Length > 0)
                    {
                        ts.SyncBaseNum = int.Parse(returnArg[3].ToString());
                    }
                    return;

                }
                else
                {
                    Utility.ShowError(err);
                }

            }
            else
            {
                Utility.ShowError(Utility.ParseError(response.Status));
            }

            if (returnArg[3].ToString().Length > 0)
            {

                row.Cells[5].Data = ts.SyncBaseNum;

            }
        }

        #endregion

        /// <summary>
        /// Static so that it touches no form state on the worker thread. It posts the shop's user
        /// id and role string and returns them with the reply, so the completion handler can apply
        /// the roles to the cache.
        /// </summary>
        public static void requestUpdatePermissionWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            string[] arg = e.Argument as string[];//0-userId,1-userRoles
            string userId = arg[0];
            string userRoles = arg[1];

            MyWebClient wc = new MyWebClient();
            wc.Encoding = Encoding.UTF8;

            NameValueCollection pm = new NameValueCollection();
            pm.Add("service", "SecurityService");
            pm.Add("action", "UpdateShopPermission");
            pm.Add("param1", userId);
            pm.Add("param2", userRoles);

            ResponseResult rs = new ResponseResult();
            rs.Text = wc.Post(Utility.GetHttpServerAddress(), pm);
            rs.Status = wc.StatusCode;

            wc = null;

            e.Result = new object[] { rs, userId, userRoles };

        }

        /// <summary>
        /// Looks up the row by user id. Only when the server reply is OK and carries no error does
        /// it confirm to the user and store the new roles in the cached shop's Permission.
        /// Otherwise the server error is shown and the cache keeps its old roles.
        /// </summary>
        private void requestUpdatePermissionWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed)
                return;

            object[] returnArg = e.Result as object[];
            var userId = returnArg[1] as string;
            var userRoles = returnArg[2] as string;

            XPTable.Models.Row row = FindRowByUserId(long.Parse(userId));

            if (row == null) { return; }

            TaobaoStatus ts = row.Tag as TaobaoStatus;
            ResponseResult response = returnArg[0] as ResponseResult;
            Utility.CancelWait(this);

            ResponseError err = null;
            if (response.Status.Equals(System.Net.HttpStatusCode.OK))
            {
                err = Utility.ParseError(response.Text);
                if (err == null)
                {
                    MessageBox.Show("店铺权限设置成功，将在用户下次登录时生效");
                    ts.Permission = userRoles;
                }
                else
                {
                    Utility.ShowError(err);
                }

            }
            else
            {
                Utility.ShowError(Utility.ParseError(response.Status));
            }
        }

        /// <summary>
        /// Linear search over the table rows, comparing each row's Tag user id. Returns the first
        /// match, or null when no row has that id, for example after a row was removed.
        /// </summary>
        private XPTable.Models.Row FindRowByUserId(long userId)
        {
            for (int i = 0; i < this.tbShopsRow.Rows.Count; i++)
            {
                TaobaoStatus ts = this.tbShopsRow.Rows[i].Tag as TaobaoStatus;
                if (ts.UserId == userId)
                {
                    return this.tbShopsRow.Rows[i];
                }
            }

            return null;
        }

    }
}
