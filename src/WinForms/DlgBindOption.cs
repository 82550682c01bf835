/*
 * A modal dialog that shows which online-shop item a local product is bound to, and edits that
 * product's stock-sync options. On load it reads the product from AppCache and fills the controls
 * from properties the caller sets. It then looks the item up on a background worker, either by id
 * through the main nick or by outer id across the configured shops, and shows the first match. OK
 * posts the sync option and virtual base number to the server and copies them onto the cached
 * product. Unbind posts a cleared binding and closes with DialogResult.No. The refresh button
 * rebuilds the product's specs or SKU items from the found item and posts a Modify. Every server
 * call runs on a BackgroundWorker whose completion handler returns early once the form is
 * disposed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Net;
using Top.Api.Response;
using System.ComponentModel;
using System.Collections.Specialized;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Trans;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Dbase;
using Top.Api.Domain;
using System.IO;
using Jdk = Jd.Api;

namespace Evmenia.DranoNo.Windows.WinForms
{
    public class DlgBindOption : Form
    {
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Holds the virtual base number. The designer caps it at 0, and the Load handler widens it
        /// to the full int range before any value is assigned.
        /// </summary>
        private System.Windows.Forms.NumericUpDown txtTBVirtualNum;
        private System.Windows.Forms.LinkLabel labTitle;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label4;
        /// <summary>
        /// Checked means the product is kept out of automatic stock sync, so its state is the
        /// inverse of EnableSyncStockToTaobao.
        /// </summary>
        private System.Windows.Forms.CheckBox chkSyncStockToTaobao;
        private System.Windows.Forms.LinkLabel btnHelp;
        protected System.Windows.Forms.TableLayoutPanel pnlButtonBar;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnUnbind;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.PictureBox imgPic;
        private System.Windows.Forms.Label labModified;
        private System.Windows.Forms.Label labPrice;
        private System.Windows.Forms.Label labNum;
        private System.Windows.Forms.Label labOuterId;
        private System.Windows.Forms.Button btnBack;
        private System.Windows.Forms.Button btnDownloadProps;
        private System.Windows.Forms.Label labState;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label label2;

        /// <summary>
        /// Standard designer dispose. It releases the components container only when disposing from
        /// managed code, then defers to Form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-generated layout. The Load, FormClosed, click and link handlers wired here
        /// drive all of the dialog's behaviour.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtTBVirtualNum = new System.Windows.Forms.NumericUpDown();
            this.labTitle = new System.Windows.Forms.LinkLabel();
            this.label1 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.chkSyncStockToTaobao = new System.Windows.Forms.CheckBox();
            this.btnHelp = new System.Windows.Forms.LinkLabel();
            this.pnlButtonBar = new System.Windows.Forms.TableLayoutPanel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnUnbind = new System.Windows.Forms.Button();
            this.btnBack = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label2 = new System.Windows.Forms.Label();
            this.imgPic = new System.Windows.Forms.PictureBox();
            this.labModified = new System.Windows.Forms.Label();
            this.labPrice = new System.Windows.Forms.Label();
            this.labNum = new System.Windows.Forms.Label();
            this.labOuterId = new System.Windows.Forms.Label();
            this.btnDownloadProps = new System.Windows.Forms.Button();
            this.labState = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            ((System.ComponentModel.ISupportInitialize)(this.txtTBVirtualNum)).BeginInit();
            this.pnlButtonBar.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgPic)).BeginInit();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // txtTBVirtualNum
            // 
            this.txtTBVirtualNum.Location = new System.Drawing.Point(71, 24);
            this.txtTBVirtualNum.Maximum = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.txtTBVirtualNum.Name = "txtTBVirtualNum";
            this.txtTBVirtualNum.Size = new System.Drawing.Size(44, 21);
            this.txtTBVirtualNum.TabIndex = 1;
            // 
            // labTitle
            // 
            this.labTitle.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.labTitle.Font = new System.Drawing.Font("宋体", 10F);
            this.labTitle.Location = new System.Drawing.Point(128, 20);
            this.labTitle.Name = "labTitle";
            this.labTitle.Size = new System.Drawing.Size(284, 44);
            this.labTitle.TabIndex = 0;
            this.labTitle.TabStop = true;
            this.labTitle.Text = "宝贝标题";
            this.labTitle.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.labTitle_LinkClicked);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(117, 28);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(17, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "件";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(16, 28);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(53, 12);
            this.label4.TabIndex = 0;
            this.label4.Text = "虚拟底数";
            // 
            // chkSyncStockToTaobao
            // 
            this.chkSyncStockToTaobao.AutoSize = true;
            this.chkSyncStockToTaobao.Location = new System.Drawing.Point(19, 26);
            this.chkSyncStockToTaobao.Name = "chkSyncStockToTaobao";
            this.chkSyncStockToTaobao.Size = new System.Drawing.Size(168, 16);
            this.chkSyncStockToTaobao.TabIndex = 1;
            this.chkSyncStockToTaobao.Text = "此产品不参与自动同步库存";
            this.chkSyncStockToTaobao.UseVisualStyleBackColor = true;
            this.chkSyncStockToTaobao.CheckedChanged += new System.EventHandler(this.chkSyncStockToTaobao_CheckedChanged);
            // 
            // btnHelp
            // 
            this.btnHelp.AutoSize = true;
            this.btnHelp.Location = new System.Drawing.Point(371, 73);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(41, 12);
            this.btnHelp.TabIndex = 18;
            this.btnHelp.TabStop = true;
            this.btnHelp.Text = "帮助？";
            this.btnHelp.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.btnHelp_LinkClicked);
            // 
            // pnlButtonBar
            // 
            this.pnlButtonBar.ColumnCount = 1;
            this.pnlButtonBar.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.pnlButtonBar.Controls.Add(this.flowLayoutPanel1, 0, 0);
            this.pnlButtonBar.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlButtonBar.Location = new System.Drawing.Point(0, 258);
            this.pnlButtonBar.Name = "pnlButtonBar";
            this.pnlButtonBar.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.pnlButtonBar.RowCount = 1;
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 70F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 70F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 70F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 70F));
            this.pnlButtonBar.Size = new System.Drawing.Size(424, 70);
            this.pnlButtonBar.TabIndex = 19;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.Controls.Add(this.btnOK);
            this.flowLayoutPanel1.Controls.Add(this.btnUnbind);
            this.flowLayoutPanel1.Controls.Add(this.btnBack);
            this.flowLayoutPanel1.Location = new System.Drawing.Point(56, 9);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(312, 52);
            this.flowLayoutPanel1.TabIndex = 0;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(10, 10);
            this.btnOK.Margin = new System.Windows.Forms.Padding(10);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(84, 32);
            this.btnOK.TabIndex = 13;
            this.btnOK.Text = "确 定(&A)";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnUnbind
            // 
            this.btnUnbind.Location = new System.Drawing.Point(114, 10);
            this.btnUnbind.Margin = new System.Windows.Forms.Padding(10);
            this.btnUnbind.Name = "btnUnbind";
            this.btnUnbind.Size = new System.Drawing.Size(84, 32);
            this.btnUnbind.TabIndex = 14;
            this.btnUnbind.Text = "取消绑定(&U)";
            this.btnUnbind.UseVisualStyleBackColor = true;
            this.btnUnbind.Click += new System.EventHandler(this.btnUnbind_Click);
            // 
            // btnBack
            // 
            this.btnBack.Location = new System.Drawing.Point(218, 10);
            this.btnBack.Margin = new System.Windows.Forms.Padding(10);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new System.Drawing.Size(84, 32);
            this.btnBack.TabIndex = 15;
            this.btnBack.Text = "返回(&C)";
            this.btnBack.UseVisualStyleBackColor = true;
            this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.chkSyncStockToTaobao);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Location = new System.Drawing.Point(19, 130);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(393, 67);
            this.groupBox1.TabIndex = 20;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "自动同步选项";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.ForeColor = System.Drawing.Color.DimGray;
            this.label2.Location = new System.Drawing.Point(17, 47);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(341, 12);
            this.label2.TabIndex = 0;
            this.label2.Text = "(钩选后销售出库、采购入库和退货入库，将不会同步到网店上)";
            // 
            // imgPic
            // 
            this.imgPic.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.imgPic.InitialImage = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_product;
            this.imgPic.Location = new System.Drawing.Point(23, 20);
            this.imgPic.Name = "imgPic";
            this.imgPic.Size = new System.Drawing.Size(90, 90);
            this.imgPic.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.imgPic.TabIndex = 21;
            this.imgPic.TabStop = false;
            // 
            // labModified
            // 
            this.labModified.AutoSize = true;
            this.labModified.ForeColor = System.Drawing.Color.DimGray;
            this.labModified.Location = new System.Drawing.Point(282, 94);
            this.labModified.Name = "labModified";
            this.labModified.Size = new System.Drawing.Size(101, 12);
            this.labModified.TabIndex = 22;
            this.labModified.Text = "修改：2010-01-01";
            // 
            // labPrice
            // 
            this.labPrice.AutoSize = true;
            this.labPrice.ForeColor = System.Drawing.Color.DimGray;
            this.labPrice.Location = new System.Drawing.Point(130, 73);
            this.labPrice.Name = "labPrice";
            this.labPrice.Size = new System.Drawing.Size(47, 12);
            this.labPrice.TabIndex = 22;
            this.labPrice.Text = "单价：0";
            // 
            // labNum
            // 
            this.labNum.AutoSize = true;
            this.labNum.ForeColor = System.Drawing.Color.DimGray;
            this.labNum.Location = new System.Drawing.Point(282, 73);
            this.labNum.Name = "labNum";
            this.labNum.Size = new System.Drawing.Size(47, 12);
            this.labNum.TabIndex = 22;
            this.labNum.Text = "数量：0";
            // 
            // labOuterId
            // 
            this.labOuterId.AutoSize = true;
            this.labOuterId.ForeColor = System.Drawing.Color.DimGray;
            this.labOuterId.Location = new System.Drawing.Point(130, 94);
            this.labOuterId.Name = "labOuterId";
            this.labOuterId.Size = new System.Drawing.Size(65, 12);
            this.labOuterId.TabIndex = 22;
            this.labOuterId.Text = "商家编码：";
            // 
            // btnDownloadProps
            // 
            this.btnDownloadProps.Location = new System.Drawing.Point(282, 110);
            this.btnDownloadProps.Name = "btnDownloadProps";
            this.btnDownloadProps.Size = new System.Drawing.Size(104, 23);
            this.btnDownloadProps.TabIndex = 20;
            this.btnDownloadProps.Text = "刷新规格到本地";
            this.btnDownloadProps.UseVisualStyleBackColor = true;
            this.btnDownloadProps.Click += new System.EventHandler(this.btnDownloadProps_Click);
            // 
            // labState
            // 
            this.labState.AutoSize = true;
            this.labState.ForeColor = System.Drawing.Color.DimGray;
            this.labState.Location = new System.Drawing.Point(130, 114);
            this.labState.Name = "labState";
            this.labState.Size = new System.Drawing.Size(65, 12);
            this.labState.TabIndex = 22;
            this.labState.Text = "在售状态：";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Controls.Add(this.label4);
            this.groupBox2.Controls.Add(this.txtTBVirtualNum);
            this.groupBox2.Location = new System.Drawing.Point(23, 205);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(389, 52);
            this.groupBox2.TabIndex = 23;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "手动同步选项";
            // 
            // DlgBindOption
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(424, 328);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.btnDownloadProps);
            this.Controls.Add(this.labNum);
            this.Controls.Add(this.labState);
            this.Controls.Add(this.labOuterId);
            this.Controls.Add(this.labPrice);
            this.Controls.Add(this.labModified);
            this.Controls.Add(this.imgPic);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.pnlButtonBar);
            this.Controls.Add(this.labTitle);
            this.Icon = global::Evmenia.DranoNo.Windows.Properties.Resources.app;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgBindOption";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "库存同步选项";
            this.Load += new System.EventHandler(this.DlgBindOption_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.DlgBindOption_FormClosed);
            ((System.ComponentModel.ISupportInitialize)(this.txtTBVirtualNum)).EndInit();
            this.pnlButtonBar.ResumeLayout(false);
            this.pnlButtonBar.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgPic)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #region Fields

        /// <summary>
        /// Local product id. It is used to fetch the product from AppCache and is sent as param1 in
        /// every server post.
        /// </summary>
        private int itemId;
        /// <summary>
        /// Id of the bound remote item. A value of 0 or less means no binding: Load hides Unbind,
        /// and the lookup searches by outer id instead.
        /// </summary>
        private long taobaoItemId;
        /// <summary>
        /// Merchant code. It starts as the caller's value and is replaced by the found item's
        /// OuterId, or by empty when that is null, before being sent with the bind and option
        /// posts.
        /// </summary>
        private string outerId = string.Empty;
        /// <summary>
        /// Null means no option is stored. It is sent as an empty string, and the OK handler keeps
        /// it null unless the user checks the box.
        /// </summary>
        private bool? enableSyncStockToTaobao = null;
        /// <summary>
        /// Null means no virtual base number is stored. It stays null on OK only while the box
        /// still reads 0.
        /// </summary>
        private int? tbVirtualNum = null;

        /// <summary>
        /// Product tab that is notified through UpdateProduct after a successful spec refresh. It
        /// may be null.
        /// </summary>
        private TabProductList parent;
        /// <summary>
        /// Cached product loaded in Load. After a successful refresh it points at the replacement
        /// object, so a later OK writes onto the current one.
        /// </summary>
        private Product product;
        /// <summary>
        /// Clone built by the refresh button. It is replaced by the server's parsed copy when the
        /// Modify post succeeds.
        /// </summary>
        private Product newProduct;

        #endregion

        #region Properties

        /// <summary>
        /// Set by the caller before the dialog is shown. TaobaoItemId, OuterId and the two options
        /// are read back after it closes to see the final binding and settings.
        /// </summary>
        public int ItemId { set { itemId = value; } get { return this.itemId; } }
        public long TaobaoItemId { set { taobaoItemId = value; } get { return this.taobaoItemId; } }
        public string OuterId { set { outerId = value; } get { return this.outerId; } }
        public bool? EnableSyncStockToTaobao { set { enableSyncStockToTaobao = value; } get { return this.enableSyncStockToTaobao; } }
        public int? TbVirtualNum { set { tbVirtualNum = value; } get { return this.tbVirtualNum; } }

        #endregion

        #region Constructor

        /// <summary>
        /// Stores the owning tab for refresh notifications. When Enter-for-Tab is enabled,
        /// KeyPreview lets the form see key presses before the focused control does, so
        /// Utility.Form_KeyPress can handle them.
        /// </summary>
        public DlgBindOption(TabProductList parent)
        {
            InitializeComponent();
            this.parent = parent;
            if (UserSetting.UseEnterForTab)
            {
                this.KeyPreview = true;
                this.KeyPress += new KeyPressEventHandler(Utility.Form_KeyPress);
            }
        }
        #endregion

        #region Override Methods

        /// <summary>
        /// Hides Unbind when there is no binding, then loads the product from the cache. If the
        /// product is gone, the dialog shows a message and sets DialogResult to Cancel, which
        /// closes a modal form; it returns before binding controls or starting the lookup.
        /// </summary>
        private void DlgBindOption_Load(object sender, EventArgs e)
        {
            if (TaobaoItemId <= 0)
            {
                btnUnbind.Visible = false;
            }
            product = AppCache.GetProduct(ItemId);

            if (product == null)
            {
                MessageBox.Show("产品已删除");
                this.DialogResult = DialogResult.Cancel;
                return;
            }
            // These must come before BindData. NumericUpDown.Value throws
            // ArgumentOutOfRangeException outside Minimum..Maximum, and the designer range is
            // 0..0, so a stored value such as 5 or -2 would fail.
            txtTBVirtualNum.Maximum = int.MaxValue;
            txtTBVirtualNum.Minimum = int.MinValue;
            BindData();
            RequestItemInfo();
        }

        /// <summary>
        /// Maps the nullable properties onto the controls. A sync flag of null or true leaves the
        /// box unchecked and only false checks it. A null virtual number shows as 0.
        /// </summary>
        private void BindData()
        {
            if (EnableSyncStockToTaobao == null || EnableSyncStockToTaobao == true)
            {
                chkSyncStockToTaobao.Checked = false;
            }
            else
            {
                chkSyncStockToTaobao.Checked = true;
            }

            if (TbVirtualNum == null)
            {
                txtTBVirtualNum.Value = 0;
            }
            else
            {
                txtTBVirtualNum.Value = TbVirtualNum.Value;
            }

            labOuterId.Text = "商家编码：" + OuterId;
        }

        /// <summary>
        /// Shows the wait indicator, which the completion handler cancels, and runs the lookup off
        /// the UI thread. DoWork reads TaobaoItemId and OuterId from the properties rather than
        /// from the worker argument.
        /// </summary>
        private void RequestItemInfo()
        {
            Utility.ShowWait(this, null);

            BackgroundWorker requestItemWorker = new BackgroundWorker();
            requestItemWorker.DoWork += new DoWorkEventHandler(requestItemWorker_DoWork);
            requestItemWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestItemWorker_RunWorkerCompleted);
            requestItemWorker.RunWorkerAsync(TaobaoItemId);
        }

        /// <summary>
        /// The field list covers everything the completion handler displays, plus sku, props_name
        /// and property_alias, which the spec refresh needs later.
        /// </summary>
        private void requestItemWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            e.Result = GetItemDetail(TaobaoItemId, OuterId, "num_iid,nick,title,pic_url,price,num,modified,outer_id,props_name,property_alias,sku,approve_status");
        }

        /// <summary>
        /// Resolves one remote item. A positive id is fetched directly under the main nick.
        /// Otherwise the non-empty outer id is searched in three passes over the shop list, and the
        /// first pass that finds a match wins. Entries with Platform below 2 go first, then
        /// Platform 2 and 3, then Platform 8, 6 and 13. A match in an earlier pass therefore beats
        /// any later one, whatever the list order. It returns null when the outer id is empty or
        /// nothing matches.
        /// </summary>
        public static Item GetItemDetail(long numIid, string outerId, string fields)
        {
            if (numIid > 0)
            {
                return FrmImportTaobao.GetItemDetailPlus(numIid, Utility.TaobaoMainNick, fields);
            }
            else
            {
                if (outerId != null && outerId.Length > 0)
                {
                    // First pass: each entry with Platform below 2 is searched by outer id through
                    // the Top.Api overload below, and the detail link and owning nick are filled
                    // in.
                    foreach (TaobaoStatus nick in AppCache.TaobaoStatusList)
                    {
                        if (nick.Platform < 2)
                        {
                            Item item = GetItemDetail(nick.Nick, outerId, fields);
                            if (item != null)
                            {
                                item.DetailUrl = "http://item.taobao.com/item.htm?id=" + item.NumIid;
                                item.Nick = nick.Nick;
                                return item;
                            }
                        }
                    }


                    // Second pass. Platform 2 entries are queried with the Jd.Api ware search, and
                    // Platform 3 entries through ids that ProductReferenceManager holds for the
                    // nick and outer id.
                    foreach (TaobaoStatus tbs in AppCache.TaobaoStatusList)
                    {
                        if (tbs.Platform == 2)
                        {
                            string session = Utility.GetSessionKey(tbs.Nick);
                            Jdk.Request.WareReadSearchWare4ValidRequest req = new Jdk.Request.WareReadSearchWare4ValidRequest();
                            req.field = "wareId,title,wareStatus,itemNum,logo,jdPrice,stockNum,modified";
                            req.itemNum = outerId;
                            // Only the first page is requested, and only the first ware in it is
                            // used.
                            req.pageNo = 1;
                            Evmenia.DranoNo.Windows.Trans.JdClient client = new Trans.JdClient(session);
                            var jdres = client.Request(req);

                            // A failed call or an error response skips to the next shop rather
                            // than ending the search.
                            if (jdres == null || jdres.IsError)
                            { continue; }
                            var obj = new Jayrock.Json.JsonObject();

                            // The raw response page is parsed as JSON, and it must hold a "data"
                            // array with at least one element before a ware is used.
                            obj.Import(new Jayrock.Json.JsonTextReader(new StringReader(jdres.page)));
                            if (obj == null || !obj.Contains("data"))
                            { continue; }

                            var data = obj["data"] as Jayrock.Json.JsonArray;
                            if (data.Count <= 0)
                            { continue; }

                            var wareInfo = data.GetObject(0);
                            var wareId = JdUtil.GetLongValue(wareInfo["wareId"]);
                            var goodItemStatus = JdUtil.GetStringValue(wareInfo["wareStatus"]);
                            var itemNum = JdUtil.GetStringValue(wareInfo["itemNum"]);

                            var item = new Item
                            {
                                Nick = tbs.Nick,
                                NumIid = wareId,
                                OuterId = itemNum,
                            };
                            // Only ware status "8" is mapped to "onsale". Any other status leaves
                            // ApproveStatus unset, which the display shows as not on sale.
                            if ("8".Equals(goodItemStatus))
                            {
                                item.ApproveStatus = "onsale";
                            }
                            item.Title = JdUtil.GetStringValue(wareInfo["title"]);
                            if (wareInfo.Contains("logo"))
                            {
                                string url = JdUtil.GetStringValue(wareInfo["logo"]);
                                // A relative logo path is prefixed with the image host so the
                                // picture box can load it. A null or absolute URL is kept as is.
                                if (url != null && !url.StartsWith("http"))
                                {
                                    url = "https://img10.360buyimg.com/n0/" + url;
                                }
                                item.PicUrl = url;
                            }
                            item.Num = JdUtil.GetLongValue(wareInfo["stockNum"]);
                            item.Price = JdUtil.GetStringValue(wareInfo["jdPrice"]);
                            item.ItemWeight = JdUtil.GetStringValue(wareInfo["weight"]);
                            // Modified is stored as a "yyyy-MM-dd HH:mm:ss" string so the display
                            // code can parse it the same way as for the other platforms.
                            item.Modified = JdUtil.GetDateTimeValue(wareInfo["modified"]).ToString("yyyy-MM-dd HH:mm:ss");

                            List<Jdk.Domain.Sku> skus = JdUtil.RequesttWareSkusV2(session, wareId);

                            // The detail link is built from the first SKU's id. With no SKUs
                            // returned, the item keeps the ware-level stock and no link.
                            if (skus != null && skus.Count > 0)
                            {
                                item.DetailUrl = string.Format("https://item.jd.com/{0}.html", skus[0].skuId);

                                // A single SKU without sale attributes is treated as a spec-less
                                // item. Skus stays null, which later hides the refresh button, and
                                // stock comes from that SKU.
                                if (skus.Count == 1 && skus[0].saleAttrs == null)
                                {
                                    item.Skus = null;
                                    item.Num = Utility.ParseLong(skus[0].stockNum);
                                }
                                else
                                {
                                    List<Sku> jdSkus = new List<Sku>();
                                    foreach (Jdk.Domain.Sku jds in skus)
                                    {
                                        // Each remote SKU is converted to the Top.Api Sku shape.
                                        // saleAttrs fills both PropertiesName and SkuFeature so
                                        // the import helpers can read either one.
                                        Sku sku = new Sku
                                        {
                                            SkuId = jds.skuId,
                                            NumIid = wareId,
                                            OuterId = jds.outerId,
                                            Price = jds.jdPrice,
                                            PropertiesName = jds.saleAttrs,
                                            Barcode = jds.barCode,
                                            Quantity = Utility.ParseLong(jds.stockNum),
                                            SkuFeature = jds.saleAttrs
                                        };
                                        jdSkus.Add(sku);
                                    }
                                    item.Skus = jdSkus;
                                }
                            }
                            // Once a Platform 2 shop returns a ware, the search ends here even if
                            // no SKUs were found.
                            item.Nick = tbs.Nick;
                            return item;
                        }
                        else if (tbs.Platform == 3)
                        {
                            List<long> itemIds = ProductReferenceManager.FindItemIds(tbs.Nick, outerId);
                            if (itemIds != null && itemIds.Count > 0)
                            {
                                var item = AlibabaUtil.RequestProduct(tbs.SessionKey, itemIds[0]);
                                if (item != null)
                                {
                                    item.Nick = tbs.Nick;
                                    return item;
                                }
                            }
                        }
                    }

                    // Third pass, for Platform 8, 6 and 13. Each helper is queried by outer id and
                    // the first returned item is used.
                    foreach (TaobaoStatus tbs in AppCache.TaobaoStatusList)
                    {
                        if (tbs.Platform == 8)
                        {
                            string pmc = null;
                            List<Item> list = PinDuoDuoUtil.RequestGoods(Utility.GetSessionKey(tbs.Nick), outerId, null, 1, out pmc);
                            if (list.Count > 0)
                            {
                                list[0].Nick = tbs.Nick;
                                return list[0];
                            }
                        }
                        else if (tbs.Platform == 6)
                        {
                            string msg = null;
                            List<Item> list = YouZanUtil.RequestItemsByCode(Utility.GetSessionKey(tbs.Nick), outerId, out msg);
                            if (list.Count > 0)
                            {
                                // The code-based search can return an item without SKUs, so the
                                // full item is fetched to fill Skus and the on-sale state before
                                // returning.
                                if (list[0].Skus == null)
                                {
                                    var productItem = YouZanUtil.RequestItem(Utility.GetSessionKey(tbs.Nick), list[0].NumIid, out msg);
                                    if (productItem != null)
                                    {
                                        list[0].Skus = productItem.Skus;
                                        list[0].ApproveStatus = productItem.ApproveStatus;
                                    }
                                }
                                list[0].Nick = tbs.Nick;
                                return list[0];
                            }
                        }
                        else if (tbs.Platform == 13)
                        {
                            string msg = null;
                            List<Item> list = XiaoHongShuUtil.RequestItemList(Utility.GetSessionKey(tbs.Nick), outerId, 1, out msg);
                            if (list.Count > 0)
                            {
                                list[0].Nick = tbs.Nick;
                                return list[0];
                            }
                        }

                    }
                }
                return null;
            }


        }

        /// <summary>
        /// Looks an outer id up in one shop through Top.Api. Only num_iid is requested, so when the
        /// first item has no Title the full detail is fetched with GetItemDetailPlus. An item that
        /// already has a Title is returned as is. An error response is logged and yields null, as
        /// do a null response and an empty result.
        /// </summary>
        public static Item GetItemDetail(string nickname, string outerId, string fields)
        {
            Top.Api.Request.ItemsCustomGetRequest req = new Top.Api.Request.ItemsCustomGetRequest();
            req.Fields = "num_iid";
            req.OuterId = outerId;
            Evmenia.DranoNo.Windows.Trans.TopClient client = new Trans.TopClient(
                Utility.GetTaobaoAppKey(nickname), Utility.GetTaoBaoAppSecret(nickname), Utility.GetSessionKey(nickname));
            ItemsCustomGetResponse resp = client.Request(req);

            if (resp != null)
            {
                if (!resp.IsError)
                {
                    if (resp.Items != null && resp.Items.Count > 0)
                    {
                        if (resp.Items[0].Title == null)
                        {
                            return FrmImportTaobao.GetItemDetailPlus(resp.Items[0].NumIid, nickname, fields);
                        }
                        else
                        {
                            return resp.Items[0];
                        }
                    }
                }
                else
                {
                    Utility.WriteLine(String.Format("RequestTaobaoItemId with outerid fail[Nick={0}\tOuterId={1}\t Error={2},{3}]",
                        nickname, outerId, resp.SubErrCode, resp.SubErrMsg));
                }
            }
            return null;
        }
        /// <summary>
        /// Runs on the UI thread after the lookup. The IsDisposed check stops it from touching
        /// controls if the dialog closed while the worker was still running.
        /// </summary>
        private void requestItemWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed)
            {
                return;
            }

            Utility.CancelWait(this);

            Item item = e.Result as Item;
            // No match: the title becomes a notice and the link is disabled. Hiding the refresh
            // button keeps it from using an item that does not exist.
            if (item == null)
            {
                labTitle.Text = "查不到宝贝信息，或者商家编码不存在.";
                labTitle.Enabled = false;
                btnDownloadProps.Visible = false;
                return;
            }

            labTitle.Text = "[" + item.Nick + "] " + item.Title;
            // The detail URL is kept in the Tag for the title link's click handler.
            labTitle.Tag = item.DetailUrl;
            imgPic.ImageLocation = item.PicUrl;
            if (!string.IsNullOrEmpty(item.Modified))
            {
                labModified.Text = "修改时间：" + Utility.ParseDateTime(item.Modified).ToString("yyyy-MM-dd");
            }
            else
            {
                labModified.Text = "修改时间：";
            }
            labPrice.Text = "单价：" + item.Price;
            labNum.Text = "数量：" + item.Num;
            labState.Text = "在售状态：" + ("onsale".Equals(item.ApproveStatus) ? "在售中" : "未上架");
            labOuterId.Text = "商家编码：" + item.OuterId;
            // OuterId now follows the found item, so the re-bind below and any later OK send the
            // platform's merchant code.
            if (item.OuterId != null)
            {
                OuterId = item.OuterId;
            }
            else
            {
                OuterId = string.Empty;
            }

            // For a bound product, the binding is posted again with the refreshed OuterId. Its
            // completion only updates the cached product's OuterId on success and shows nothing on
            // failure.
            if (TaobaoItemId > 0)
            {
                BackgroundWorker requestBindWorker = new BackgroundWorker();
                requestBindWorker.DoWork += new DoWorkEventHandler(requestBindWorker_DoWork);
                requestBindWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestBindWorker_RunWorkerCompleted);
                requestBindWorker.RunWorkerAsync(true);
            }
            // The refresh button is offered only when the item has SKUs, and its Tag carries the
            // item to the click handler.
            if (item.Skus != null)
            {
                btnDownloadProps.Visible = true;
                btnDownloadProps.Tag = item;
            }
            else
            {
                btnDownloadProps.Visible = false;
            }
        }

        /// <summary>
        /// Opens the item page stored by the lookup. It does nothing when the lookup failed and the
        /// Tag stayed null.
        /// </summary>
        private void labTitle_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (labTitle.Tag != null)
            {
                Utility.OpenWebUrl(labTitle.Tag.ToString());
            }
        }

        #endregion
        #region 同步库存选项

        /// <summary>
        /// After confirmation, it reuses the bind DoWork with argument false, which posts id 0 and
        /// an empty outer id. Its own completion handler then treats the binding as cleared.
        /// </summary>
        private void btnUnbind_Click(object sender, EventArgs e)
        {
            if (Utility.ShowConfirmDialog("取消绑定后，该产品将无法与淘宝同步库存.\n\n确定取消绑定吗？"))
            {
                Utility.ShowWait(this, null);

                BackgroundWorker requestUnbindWorker = new BackgroundWorker();
                requestUnbindWorker.DoWork += new DoWorkEventHandler(requestBindWorker_DoWork);
                requestUnbindWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestUnbindWorker_RunWorkerCompleted);
                requestUnbindWorker.RunWorkerAsync(false);
            }
        }

        /// <summary>
        /// Posts a ProductService Bind for this product. Argument true sends the current remote id
        /// and outer id; false sends "0" and "" to clear them. The response text and HTTP status
        /// are handed to whichever completion handler started the worker.
        /// </summary>
        private void requestBindWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            MyWebClient client = new MyWebClient();
            client.Encoding = System.Text.Encoding.UTF8;

            NameValueCollection nvc = new NameValueCollection();
            nvc.Add("service", "ProductService");
            nvc.Add("action", "Bind");
            nvc.Add("param1", ItemId.ToString());
            if ((bool)e.Argument)
            {
                nvc.Add("param2", TaobaoItemId.ToString());
                nvc.Add("param3", OuterId);
            }
            else
            {
                nvc.Add("param2", "0");
                nvc.Add("param3", "");
            }

            ResponseResult result = new ResponseResult();
            result.Text = client.Post(Utility.GetHttpServerAddress(), nvc);
            result.Status = client.StatusCode;

            client = null;
            e.Result = result;
        }

        /// <summary>
        /// On an OK status with no parsed error, the body is expected to parse as an integer. The
        /// binding fields are reset and the dialog closes with DialogResult.No, so the caller can
        /// tell an unbind apart from OK and Cancel. Failures are shown and the dialog stays open.
        /// </summary>
        private void requestUnbindWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed)
            {
                return;
            }

            ResponseResult result = e.Result as ResponseResult;
            Utility.CancelWait(this);
            ResponseError error = null;

            if (result.Status.Equals(HttpStatusCode.OK))
            {
                error = Utility.ParseError(result.Text);

                if (error == null)
                {
                    int rc = int.Parse(result.Text);
                    TaobaoItemId = 0;
                    OuterId = string.Empty;
                    this.DialogResult = DialogResult.No;
                }
                else
                {
                    Utility.ShowError(error);
                }
            }
            else
            {
                Utility.ShowError(Utility.ParseError(result.Status));
            }
        }
        /// <summary>
        /// Completion of the silent re-bind started after the lookup. On success it copies OuterId
        /// onto the product fetched again from the cache, and it shows no wait indicator or error.
        /// </summary>
        private void requestBindWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed)
            {
                return;
            }

            ResponseResult result = e.Result as ResponseResult;
            ResponseError error = null;

            if (result.Status.Equals(HttpStatusCode.OK))
            {
                error = Utility.ParseError(result.Text);

                if (error == null)
                {
                    int rc = int.Parse(result.Text);
                    Product product = AppCache.GetProduct(ItemId);
                    if (product != null)
                    {
                        product.OuterId = OuterId;
                    }
                }
            }
        }

        private void btnHelp_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Utility.OpenWebUrl("http://www.stock-help.example/help/syncstock.htm");
        }

        /// <summary>
        /// Turns the controls back into nullable settings so untouched defaults stay unset. For
        /// example, a null flag with the box unchecked stays null; a null flag with the box checked
        /// becomes false; a stored true with the box unchecked stays true. The virtual number works
        /// the same way: null with 0 stays null, null with 5 becomes 5, and 3 with 0 becomes 0.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            if (EnableSyncStockToTaobao == null && !chkSyncStockToTaobao.Checked)
            {
                EnableSyncStockToTaobao = null;
            }
            else
            {
                EnableSyncStockToTaobao = !this.chkSyncStockToTaobao.Checked;
            }
            if (TbVirtualNum == null && (int)txtTBVirtualNum.Value == 0)
            {
                TbVirtualNum = null;
            }
            else
            {
                TbVirtualNum = (int)txtTBVirtualNum.Value;
            }
            SubmitSyncStockInfo();
        }
        /// <summary>
        /// The worker argument is not read. DoWork takes every value from the properties, which the
        /// OK handler has already updated.
        /// </summary>
        private void SubmitSyncStockInfo()
        {
            Utility.ShowWait(this, null);
            BackgroundWorker submitSyncInfoWorker = new BackgroundWorker();
            submitSyncInfoWorker.DoWork += new DoWorkEventHandler(submitSyncInfoWorker_DoWork);
            submitSyncInfoWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(submitSyncInfoWorker_RunWorkerCompleted);
            submitSyncInfoWorker.RunWorkerAsync(itemId);
        }
        /// <summary>
        /// Posts a ProductService BindSyncStockOption with the binding and both options. A null
        /// option is sent as an empty string; otherwise bool.ToString and int.ToString are used,
        /// giving values such as "False" and "5".
        /// </summary>
        private void submitSyncInfoWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            MyWebClient client = new MyWebClient();
            client.Encoding = System.Text.Encoding.UTF8;

            NameValueCollection nvc = new NameValueCollection();
            nvc.Add("service", "ProductService");
            nvc.Add("action", "BindSyncStockOption");
            nvc.Add("param1", ItemId.ToString());
            nvc.Add("param2", TaobaoItemId.ToString());
            nvc.Add("param3", OuterId);
            nvc.Add("param4", EnableSyncStockToTaobao == null ? "" : EnableSyncStockToTaobao.Value.ToString());
            nvc.Add("param5", TbVirtualNum == null ? "" : TbVirtualNum.Value.ToString());

            ResponseResult result = new ResponseResult();
            result.Text = client.Post(Utility.GetHttpServerAddress(), nvc);
            result.Status = client.StatusCode;

            client = null;
            e.Result = result;
        }
        /// <summary>
        /// On an OK status with no parsed error, it copies the binding and options onto the current
        /// product object and closes with DialogResult.OK. HTTP failures and parsed errors are
        /// shown, and the dialog stays open so the user can retry.
        /// </summary>
        private void submitSyncInfoWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed)
            {
                return;
            }

            Utility.CancelWait(this);
            ResponseResult result = e.Result as ResponseResult;
            ResponseError error = null;

            if (result.Status.Equals(HttpStatusCode.OK))
            {
                error = Utility.ParseError(result.Text);

                if (error == null)
                {
                    product.TaobaoId = TaobaoItemId;
                    product.TbVirtualNum = TbVirtualNum;
                    product.SyncStockToTaobao = EnableSyncStockToTaobao;
                    product.OuterId = OuterId;
                    this.DialogResult = DialogResult.OK;
                }
                else
                {
                    Utility.ShowError(error);
                }
            }
            else
            {
                Utility.ShowError(Utility.ParseError(result.Status));
            }
        }
        private void chkSyncStockToTaobao_CheckedChanged(object sender, EventArgs e)
        {

        }
        #endregion

        /// <summary>
        /// Setting DialogResult closes the modal dialog without posting anything.
        /// </summary>
        private void btnBack_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Rebuilds the product's specs from the item the lookup found, working on a clone so the
        /// cached product is left unchanged until the server accepts the Modify. The nick prefix
        /// picks which import helper formats SKU names and properties; any nick without a listed
        /// prefix uses the Top.Api helpers with PropsName and PropertyAlias.
        /// </summary>
        private void btnDownloadProps_Click(object sender, EventArgs e)
        {
            if (Utility.ShowConfirmDialog("刷新规格属性会同时刷新库存，确定继续吗？"))
            {
                Item item = btnDownloadProps.Tag as Item;
                if (item != null && product != null)
                {
                    this.newProduct = product.Clone();


                    // The mode follows the current global setting, not the product's previous
                    // SkuMode.
                    newProduct.SkuMode = Utility.EnableSkuMode ? 1 : 0;

                    if (Utility.EnableSkuMode)
                    {
                        // In SKU mode, spec properties are cleared and SKU items rebuilt. A SKU
                        // without an OuterId is skipped, so three remote SKUs of which one lacks a
                        // code produce two items.
                        newProduct.SpecProps = null;
                        if (item.Skus != null)
                        {
                            newProduct.SkuItems = new List<SkuItem>();

                            foreach (Sku sku in item.Skus)
                            {
                                if (!string.IsNullOrEmpty(sku.OuterId))
                                {
                                    SkuItem skuItem = new SkuItem();
                                    skuItem.SkuCode = sku.OuterId;

                                    if (!string.IsNullOrEmpty(sku.Price))
                                    {
                                        // An empty price leaves Price1 at its default, while a
                                        // non-empty price must parse as a double.
                                        skuItem.Price1 = Double.Parse(sku.Price);
                                    }
                                    if (item.Nick.StartsWith("JD:"))
                                    {
                                        skuItem.SkuName = FrmImportJD.GetSkuText(FrmSkuMode.ParseToJDSku(sku));
                                    }
                                    else if (item.Nick.StartsWith("AL:"))
                                    {
                                        skuItem.SkuName = FrmImportAlibaba.GetSkuText(sku);
                                    }
                                    else if (item.Nick.StartsWith("PD:"))
                                    {
                                        skuItem.SkuName = FrmImportPDD.GetSkuText(sku);
                                    }
                                    else if (item.Nick.StartsWith("YZ:"))
                                    {
                                        skuItem.SkuName = FrmImportYZ.GetSkuText(sku);
                                    }
                                    else if (item.Nick.StartsWith("HS:"))
                                    {
                                        skuItem.SkuName = FrmImportXHS.GetSkuText(sku);
                                    }
                                    else
                                    {
                                        skuItem.SkuName = FrmImportTaobao.GetSkuText(item.PropsName, item.PropertyAlias, sku);
                                    }
                                    if (sku.Barcode != null)
                                    {
                                        skuItem.Barcode = sku.Barcode;
                                    }
                                    skuItem.Stock = (double)sku.Quantity;
                                    newProduct.TaobaoId = product.TaobaoId;
                                    newProduct.SkuItems.Add(skuItem);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Outside SKU mode, the Note records where the product came from. When
                        // there are SKUs, a stock list is appended to it after a colon.
                        if (item.Nick.StartsWith("JD:"))
                        {
                            newProduct.Note = "从京东导入";
                        }
                        else if (item.Nick.StartsWith("AL:"))
                        {
                            newProduct.Note = "从1688导入";
                        }
                        else if (item.Nick.StartsWith("PD:"))
                        {
                            newProduct.Note = "从拼多多导入";
                        }
                        else if (item.Nick.StartsWith("YZ:"))
                        {
                            newProduct.Note = "从有赞导入";
                        }
                        else if (item.Nick.StartsWith("HS:"))
                        {
                            newProduct.Note = "从小红书导入";
                        }
                        else
                        {
                            newProduct.Note = "从淘宝网导入";
                        }

                        if (item.Skus != null)
                        {
                            if (item.Nick.StartsWith("JD:"))
                            {
                                newProduct.SpecProps = FrmImportJD.ParseSaleProps(FrmSkuMode.ParseToJDSkus(item.Skus));
                            }
                            else if (item.Nick.StartsWith("AL:"))
                            {
                                newProduct.SpecProps = FrmImportAlibaba.ParseSaleProps(item.Skus);
                            }
                            else if (item.Nick.StartsWith("PD:"))
                            {
                                newProduct.SpecProps = FrmImportPDD.ParseSaleProps(item.Skus);
                            }
                            else if (item.Nick.StartsWith("YZ:"))
                            {
                                newProduct.SpecProps = FrmImportYZ.ParseSaleProps(item.Skus);
                            }
                            else if (item.Nick.StartsWith("HS:"))
                            {
                                newProduct.SpecProps = FrmImportXHS.ParseSaleProps(item.Skus);
                            }
                            else
                            {
                                newProduct.SpecProps = FrmImportTaobao.ParseSaleProps(item.PropsName, item.PropertyAlias, item.Skus);
                            }
                            // Each SKU adds "warehouse,props,quantity" and entries are joined by
                            // ";". For example, warehouse 1 with quantities 5 and 3 gives
                            // "1,<props>,5;1,<props>,3". All stock goes to the first warehouse in
                            // AppCache.
                            StringBuilder sbStockProps = new StringBuilder();
                            foreach (Sku sku in item.Skus)
                            {
                                if (sbStockProps.Length > 0)
                                {
                                    sbStockProps.Append(";");
                                }
                                if (item.Nick.StartsWith("JD:"))
                                {
                                    sbStockProps.AppendFormat("{0},{1},{2}", AppCache.WareHouseList[0].WareHouseId, FrmImportJD.ParseStockProps(FrmSkuMode.ParseToJDSku(sku)), sku.Quantity);
                                }
                                else if (item.Nick.StartsWith("AL:"))
                                {
                                    sbStockProps.AppendFormat("{0},{1},{2}", AppCache.WareHouseList[0].WareHouseId, FrmImportAlibaba.ParseStockProps(sku), sku.Quantity);
                                }
                                else if (item.Nick.StartsWith("PD:"))
                                {
                                    sbStockProps.AppendFormat("{0},{1},{2}", AppCache.WareHouseList[0].WareHouseId, FrmImportPDD.ParseStockProps(sku), sku.Quantity);
                                }
                                else if (item.Nick.StartsWith("YZ:"))
                                {
                                    sbStockProps.AppendFormat("{0},{1},{2}", AppCache.WareHouseList[0].WareHouseId, FrmImportYZ.ParseStockProps(sku), sku.Quantity);
                                }
                                else if (item.Nick.StartsWith("HS:"))
                                {
                                    sbStockProps.AppendFormat("{0},{1},{2}", AppCache.WareHouseList[0].WareHouseId, FrmImportXHS.ParseStockProps(sku), sku.Quantity);
                                }
                                else
                                {
                                    sbStockProps.AppendFormat("{0},{1},{2}", AppCache.WareHouseList[0].WareHouseId, FrmImportTaobao.ParseStockProps(item.PropsName, item.PropertyAlias, sku), sku.Quantity);
                                }
                            }
                            newProduct.Note = newProduct.Note + ":" + sbStockProps.ToString();
                        }

                        // SKU items are cleared so that only the spec properties and the stock
                        // note describe the product in this mode.
                        newProduct.SkuItems = null;
                    }

                    BackgroundWorker requestWorker = new BackgroundWorker();
                    requestWorker.DoWork += new DoWorkEventHandler(requestWorker_DoWork);
                    requestWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestWorker_RunWorkerCompleted);
                    requestWorker.RunWorkerAsync(this.newProduct.ToJSONString());
                }
            }
        }

        /// <summary>
        /// Posts a ProductService Modify whose single parameter is the JSON of the rebuilt product.
        /// The response body is expected to be the saved product in JSON.
        /// </summary>
        private void requestWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            MyWebClient client = new MyWebClient();
            client.Encoding = System.Text.Encoding.UTF8;

            NameValueCollection nvc = new NameValueCollection();
            nvc.Add("service", "ProductService");
            nvc.Add("action", "Modify");
            nvc.Add("param1", (string)e.Argument);

            ResponseResult result = new ResponseResult();
            result.Text = client.Post(Utility.GetHttpServerAddress(), nvc);
            result.Status = client.StatusCode;

            client = null;
            e.Result = result;
        }

        /// <summary>
        /// On success, the product parsed from the response replaces every cache entry with the
        /// same ItemId. It keeps the old TaobaoId and has SalePropsValidOptions cleared. The parent
        /// tab is told, and the dialog switches to the new object so a later OK updates the right
        /// instance.
        /// </summary>
        private void requestWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed)
            {
                return;
            }

            ResponseResult result = e.Result as ResponseResult;
            Utility.CancelWait(this);
            ResponseError error = null;

            if (result.Status.Equals(HttpStatusCode.OK))
            {
                error = Utility.ParseError(result.Text);

                if (error == null)
                {
                    newProduct = Product.ParseJSON(result.Text);
                    newProduct.SalePropsValidOptions = null;

                    newProduct.TaobaoId = product.TaobaoId;
                    for (int i = 0; i < AppCache.ProductList.Count; i++)
                    {
                        if (AppCache.ProductList[i].ItemId == product.ItemId)
                        {
                            AppCache.ProductList[i] = newProduct;
                        }
                    }
                    if (parent != null)
                    {
                        parent.UpdateProduct(newProduct);
                    }
                    product = newProduct;
                    MessageBox.Show("规格属性刷新成功");
                }
                else
                {
                    Utility.ShowError(error);
                }
            }
            else
            {
                Utility.ShowError(Utility.ParseError(result.Status));
            }
        }

        /// <summary>
        /// Releases the downloaded picture when the dialog closes. The picture box itself is
        /// disposed only when an image was loaded.
        /// </summary>
        private void DlgBindOption_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (imgPic.Image != null)
            {
                imgPic.Image.Dispose();
                imgPic.Image = null;
                imgPic.ImageLocation = null;
                imgPic.Dispose();
            }
        }
    }
}
