/*
 * Shows a batch of marketplace trades in a grid and turns each one into a stock-out form on the
 * server. The caller sets Trades and optional defaults, then shows the dialog. On load, saved
 * trade status is fetched and BindTrades merges the trades by the chosen option into targetTrades,
 * fills one row per result and computes freight cost from delivery templates. The weight and
 * freight-cost cells can be edited, and those edits update the totals. OK copies the edited values
 * back onto the trade objects and starts a background worker that builds, submits and records each
 * form, then marks trades as taken out and posts status traces.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Dbase;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Enumerations;
using Evmenia.DranoNo.Windows.Trans;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;
using System.Text.RegularExpressions;
using System.Text;
using Top.Api.Domain;
using System.ComponentModel;
using Jayrock.Json;
using Jayrock.Json.Conversion;

namespace Evmenia.DranoNo.Windows.WinForms
{
    public class DlgTakeOutTo : Form
    {
        /// <summary>
        /// Container owned by the form for components such as the tooltip; Dispose releases it
        /// together with the form.
        /// </summary>
        private IContainer components;

        protected ComboBox cmbWareHouse;

        protected Label label2;

        protected TableLayoutPanel pnlButtonBar;

        protected FlowLayoutPanel flowLayoutPanel1;

        protected Button btnOK;

        protected Button btnCancel;

        private GroupBox grpOption;

        private RadioButton rdoSameBuyer;

        private RadioButton rdoNone;

        private RadioButton rdoMergeAll;

        private CheckBox chkUsePayTime;

        protected Label label1;

        private ComboBox cmbMaster;

        private DataGridView grdTrades;

        private Panel panel1;

        private Label labTotalCount;

        private LinkLabel btnTemplate;

        private CheckBox chkAutoMaster;

        private ToolTip toolTip1;

        protected DateTimePicker txtDate;

        protected Label label3;

        /// <summary>
        /// Copied into rdoMergeAll.Enabled in the Load handler, so it only has an effect when set
        /// before the dialog is shown.
        /// </summary>
        private bool canMergeAll = true;

        /// <summary>
        /// These five fields back the public properties. btnOK_Click fills them from the controls
        /// just before the import worker starts, and requestImportWorker_DoWork reads them from
        /// there.
        /// </summary>
        private int wareHouseId;
        private string master;
        private bool autoMaster;
        private int totalCount;
        private bool usePayTime;

        /// <summary>
        /// Trade ids that the worker managed to turn into forms, one per id in a merged memo. The
        /// list is emptied when saving the taken-out status fails, so a caller reading it after the
        /// dialog closes sees only ids whose status was stored.
        /// </summary>
        private List<long> successTradeIds = new List<long>();
        /// <summary>
        /// Source trades supplied by the caller. The Load handler enumerates this list, so it has
        /// to be non-null before the dialog is shown.
        /// </summary>
        private List<Top.Api.Domain.Trade> trades;

        /// <summary>
        /// Local status records keyed by trade id. The Load handler loads them, and BuildListItem
        /// fills in ExpressCompany codes. AutoFreightCost and the weight edit handler read the
        /// company code to price freight, and the worker reads ExpressCode to write the waybill
        /// note.
        /// </summary>
        private Dictionary<long, TopTradeLocal> tradeStatusList = new Dictionary<long, TopTradeLocal>();

        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn8;
        private DataGridViewTextBoxColumn colExplain1;
        private DataGridViewTextBoxColumn colNum;
        private DataGridViewTextBoxColumn colCompany;
        private DataGridViewTextBoxColumn colPostFee;
        private DataGridViewTextBoxColumn colWeight;
        private DataGridViewTextBoxColumn colFreightCost;
        private DataGridViewTextBoxColumn colResult;

        /// <summary>
        /// Trades actually submitted, after merging. Each grid row's Tag points at one of these
        /// objects, and btnOK_Click writes edited values back into them through the Tag.
        /// </summary>
        private List<Top.Api.Domain.Trade> targetTrades = new List<Top.Api.Domain.Trade>();
        private Regex regAutoMaster = new Regex(@"@([a-zA-Z0-9一-龥]+)");
        /// <summary>
        /// Evaluated once when the dialog is built. SetResult uses it to pick which success text to
        /// show.
        /// </summary>
        bool audited = Utility.AutoAudit && Utility.CheckOperation(1202);

        public int WareHouseId
        {
            get { return wareHouseId; }
            set { wareHouseId = value; }
        }

        /// <summary>
        /// When false, the merge-all option is disabled as the dialog loads.
        /// </summary>
        public bool CanMergeAll
        {
            get { return canMergeAll; }
            set { canMergeAll = value; }
        }

        /// <summary>
        /// The value set before showing becomes the initial master combo text. After OK it holds
        /// whatever text the combo contained, and the worker uses it as the default master for each
        /// form.
        /// </summary>
        public string Master
        {
            get { return master; }
            set { master = value; }
        }

        public bool AutoMaster
        {
            get { return autoMaster; }
            set { autoMaster = value; }
        }

        public int TotalCount
        {
            get { return totalCount; }
            set { totalCount = value; }
        }

        public bool UsePayTime
        {
            get { return usePayTime; }
            set { usePayTime = value; }
        }

        /// <summary>
        /// Must be assigned before the dialog is shown. Merging in BindTrades builds targetTrades
        /// from this list and leaves the list itself in place.
        /// </summary>
        public List<Top.Api.Domain.Trade> Trades
        {
            get { return trades; }
            set { trades = value; }
        }

        /// <summary>
        /// Read by the caller after the dialog closes, to learn which trade ids were taken out.
        /// </summary>
        public List<long> SuccessTradeIds
        {
            get { return successTradeIds; }
            set { successTradeIds = value; }
        }

        /// <summary>
        /// Standard form disposal: the component container is released only on an explicit dispose,
        /// and then the base form cleans up its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout. The order of the grid columns fixes their indexes: weight is 7,
        /// freight cost is 8 and result is 9, and the cell event handlers compare against these
        /// numbers. Weight and freight cost are the only editable columns. All three merge radio
        /// buttons share one CheckedChanged handler. rdoSameBuyer is checked before that handler is
        /// attached, so building the form does not trigger a rebind.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            DataGridViewCellStyle numCellStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle postFeeCellStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle weightCellStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle freightCostCellStyle = new DataGridViewCellStyle();
            this.cmbWareHouse = new ComboBox();
            this.label2 = new Label();
            this.pnlButtonBar = new TableLayoutPanel();
            this.flowLayoutPanel1 = new FlowLayoutPanel();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.grpOption = new GroupBox();
            this.btnTemplate = new LinkLabel();
            this.rdoNone = new RadioButton();
            this.rdoMergeAll = new RadioButton();
            this.rdoSameBuyer = new RadioButton();
            this.chkUsePayTime = new CheckBox();
            this.label1 = new Label();
            this.cmbMaster = new ComboBox();
            this.grdTrades = new DataGridView();
            this.dataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn8 = new DataGridViewTextBoxColumn();
            this.colExplain1 = new DataGridViewTextBoxColumn();
            this.colNum = new DataGridViewTextBoxColumn();
            this.colCompany = new DataGridViewTextBoxColumn();
            this.colPostFee = new DataGridViewTextBoxColumn();
            this.colWeight = new DataGridViewTextBoxColumn();
            this.colFreightCost = new DataGridViewTextBoxColumn();
            this.colResult = new DataGridViewTextBoxColumn();
            this.panel1 = new Panel();
            this.labTotalCount = new Label();
            this.chkAutoMaster = new CheckBox();
            this.toolTip1 = new ToolTip(this.components);
            this.txtDate = new DateTimePicker();
            this.label3 = new Label();
            this.pnlButtonBar.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.grpOption.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdTrades)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // cmbWareHouse
            // 
            this.cmbWareHouse.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbWareHouse.FormattingEnabled = true;
            this.cmbWareHouse.Location = new Point(75, 21);
            this.cmbWareHouse.Name = "cmbWareHouse";
            this.cmbWareHouse.Size = new Size(131, 20);
            this.cmbWareHouse.TabIndex = 4;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.BackColor = Color.Transparent;
            this.label2.Location = new Point(15, 25);
            this.label2.Name = "label2";
            this.label2.Size = new Size(53, 12);
            this.label2.TabIndex = 3;
            this.label2.Text = "出货仓库";
            // 
            // pnlButtonBar
            // 
            this.pnlButtonBar.ColumnCount = 1;
            this.pnlButtonBar.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.pnlButtonBar.Controls.Add(this.flowLayoutPanel1, 0, 0);
            this.pnlButtonBar.Dock = DockStyle.Bottom;
            this.pnlButtonBar.Location = new Point(0, 403);
            this.pnlButtonBar.Name = "pnlButtonBar";
            this.pnlButtonBar.RightToLeft = RightToLeft.No;
            this.pnlButtonBar.RowCount = 1;
            this.pnlButtonBar.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            this.pnlButtonBar.RowStyles.Add(new RowStyle(SizeType.Absolute, 70F));
            this.pnlButtonBar.RowStyles.Add(new RowStyle(SizeType.Absolute, 70F));
            this.pnlButtonBar.RowStyles.Add(new RowStyle(SizeType.Absolute, 70F));
            this.pnlButtonBar.RowStyles.Add(new RowStyle(SizeType.Absolute, 70F));
            this.pnlButtonBar.Size = new Size(913, 70);
            this.pnlButtonBar.TabIndex = 5;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Anchor = AnchorStyles.None;
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.Controls.Add(this.btnOK);
            this.flowLayoutPanel1.Controls.Add(this.btnCancel);
            this.flowLayoutPanel1.Location = new Point(335, 6);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new Size(242, 58);
            this.flowLayoutPanel1.TabIndex = 0;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = AnchorStyles.None;
            this.btnOK.AutoSize = true;
            this.btnOK.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_Check;
            this.btnOK.ImageAlign = ContentAlignment.MiddleLeft;
            this.btnOK.Location = new Point(10, 10);
            this.btnOK.Margin = new Padding(10);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(113, 38);
            this.btnOK.TabIndex = 8;
            this.btnOK.Text = "批量出库(&A)";
            this.btnOK.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = AnchorStyles.None;
            this.btnCancel.AutoSize = true;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_undo;
            this.btnCancel.ImageAlign = ContentAlignment.MiddleLeft;
            this.btnCancel.Location = new Point(143, 10);
            this.btnCancel.Margin = new Padding(10);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(89, 38);
            this.btnCancel.TabIndex = 9;
            this.btnCancel.TabStop = false;
            this.btnCancel.Text = "返回(&Q)";
            this.btnCancel.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            // 
            // grpOption
            // 
            this.grpOption.Controls.Add(this.btnTemplate);
            this.grpOption.Controls.Add(this.rdoNone);
            this.grpOption.Controls.Add(this.rdoMergeAll);
            this.grpOption.Controls.Add(this.rdoSameBuyer);
            this.grpOption.Location = new Point(13, 48);
            this.grpOption.Name = "grpOption";
            this.grpOption.Size = new Size(887, 47);
            this.grpOption.TabIndex = 6;
            this.grpOption.TabStop = false;
            this.grpOption.Text = "合并选项";
            // 
            // btnTemplate
            // 
            this.btnTemplate.AutoSize = true;
            this.btnTemplate.Location = new Point(631, 22);
            this.btnTemplate.Name = "btnTemplate";
            this.btnTemplate.Size = new Size(101, 12);
            this.btnTemplate.TabIndex = 17;
            this.btnTemplate.TabStop = true;
            this.btnTemplate.Text = "管理运费成本模板";
            this.btnTemplate.LinkClicked += new LinkLabelLinkClickedEventHandler(this.btnTemplate_LinkClicked);
            // 
            // rdoNone
            // 
            this.rdoNone.AutoSize = true;
            this.rdoNone.Location = new Point(351, 20);
            this.rdoNone.Name = "rdoNone";
            this.rdoNone.Size = new Size(131, 16);
            this.rdoNone.TabIndex = 0;
            this.rdoNone.Tag = "None";
            this.rdoNone.Text = "不合并，各单独出库";
            this.rdoNone.UseVisualStyleBackColor = true;
            this.rdoNone.CheckedChanged += new EventHandler(this.rdoSameBuyer_CheckedChanged);
            // 
            // rdoMergeAll
            // 
            this.rdoMergeAll.AutoSize = true;
            this.rdoMergeAll.Location = new Point(198, 20);
            this.rdoMergeAll.Name = "rdoMergeAll";
            this.rdoMergeAll.Size = new Size(95, 16);
            this.rdoMergeAll.TabIndex = 0;
            this.rdoMergeAll.Tag = "All";
            this.rdoMergeAll.Text = "全部合并出库";
            this.rdoMergeAll.UseVisualStyleBackColor = true;
            this.rdoMergeAll.CheckedChanged += new EventHandler(this.rdoSameBuyer_CheckedChanged);
            // 
            // rdoSameBuyer
            // 
            this.rdoSameBuyer.AutoSize = true;
            this.rdoSameBuyer.Checked = true;
            this.rdoSameBuyer.Location = new Point(9, 20);
            this.rdoSameBuyer.Name = "rdoSameBuyer";
            this.rdoSameBuyer.Size = new Size(131, 16);
            this.rdoSameBuyer.TabIndex = 0;
            this.rdoSameBuyer.TabStop = true;
            this.rdoSameBuyer.Tag = "SameBuyer";
            this.rdoSameBuyer.Text = "相同收件人合并出库";
            this.rdoSameBuyer.UseVisualStyleBackColor = true;
            this.rdoSameBuyer.CheckedChanged += new EventHandler(this.rdoSameBuyer_CheckedChanged);
            // 
            // chkUsePayTime
            // 
            this.chkUsePayTime.AutoSize = true;
            this.chkUsePayTime.Location = new Point(719, 23);
            this.chkUsePayTime.Name = "chkUsePayTime";
            this.chkUsePayTime.Size = new Size(156, 16);
            this.chkUsePayTime.TabIndex = 11;
            this.chkUsePayTime.Text = "以付款时间作为出库时间";
            this.chkUsePayTime.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = Color.Transparent;
            this.label1.Location = new Point(227, 25);
            this.label1.Name = "label1";
            this.label1.Size = new Size(41, 12);
            this.label1.TabIndex = 13;
            this.label1.Text = "经办人";
            // 
            // cmbMaster
            // 
            this.cmbMaster.AutoCompleteMode = AutoCompleteMode.Suggest;
            this.cmbMaster.AutoCompleteSource = AutoCompleteSource.ListItems;
            this.cmbMaster.FormattingEnabled = true;
            this.cmbMaster.ItemHeight = 12;
            this.cmbMaster.Location = new Point(272, 21);
            this.cmbMaster.Name = "cmbMaster";
            this.cmbMaster.Size = new Size(94, 20);
            this.cmbMaster.TabIndex = 14;
            // 
            // grdTrades
            // 
            this.grdTrades.AllowUserToAddRows = false;
            this.grdTrades.AllowUserToDeleteRows = false;
            this.grdTrades.AllowUserToOrderColumns = true;
            this.grdTrades.BackgroundColor = Color.White;
            this.grdTrades.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grdTrades.Columns.AddRange(new DataGridViewColumn[] {
            this.dataGridViewTextBoxColumn1,
            this.dataGridViewTextBoxColumn2,
            this.dataGridViewTextBoxColumn8,
            this.colExplain1,
            this.colNum,
            this.colCompany,
            this.colPostFee,
            this.colWeight,
            this.colFreightCost,
            this.colResult});
            this.grdTrades.Dock = DockStyle.Fill;
            this.grdTrades.EditMode = DataGridViewEditMode.EditOnEnter;
            this.grdTrades.Location = new Point(13, 0);
            this.grdTrades.Name = "grdTrades";
            this.grdTrades.RowHeadersVisible = false;
            this.grdTrades.RowHeadersWidth = 20;
            this.grdTrades.RowTemplate.Height = 23;
            this.grdTrades.SelectionMode = DataGridViewSelectionMode.CellSelect;
            this.grdTrades.Size = new Size(887, 284);
            this.grdTrades.TabIndex = 15;
            this.grdTrades.CellClick += new DataGridViewCellEventHandler(this.grdTrades_CellClick);
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.HeaderText = "订单编号";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.HeaderText = "买家会员名";
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn8
            // 
            this.dataGridViewTextBoxColumn8.HeaderText = "收货人";
            this.dataGridViewTextBoxColumn8.Name = "dataGridViewTextBoxColumn8";
            this.dataGridViewTextBoxColumn8.ReadOnly = true;
            this.dataGridViewTextBoxColumn8.Width = 70;
            // 
            // colExplain1
            // 
            this.colExplain1.HeaderText = "商品清单";
            this.colExplain1.Name = "colExplain1";
            this.colExplain1.ReadOnly = true;
            this.colExplain1.Width = 150;
            // 
            // colNum
            // 
            numCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            this.colNum.DefaultCellStyle = numCellStyle;
            this.colNum.HeaderText = "数量";
            this.colNum.Name = "colNum";
            this.colNum.ReadOnly = true;
            this.colNum.Width = 55;
            this.colNum.ValueType = typeof(double);
            // 
            // colCompany
            // 
            this.colCompany.HeaderText = "物流公司";
            this.colCompany.Name = "colCompany";
            this.colCompany.ReadOnly = true;
            this.colCompany.Width = 80;
            // 
            // colPostFee
            // 
            postFeeCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            this.colPostFee.DefaultCellStyle = postFeeCellStyle;
            this.colPostFee.HeaderText = "邮费";
            this.colPostFee.Name = "colPostFee";
            this.colPostFee.ReadOnly = true;
            this.colPostFee.Width = 55;
            this.colPostFee.ValueType = typeof(double);
            // 
            // colWeight
            // 
            weightCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            weightCellStyle.BackColor = Color.FromArgb(251, 241, 158);
            weightCellStyle.ForeColor = Color.Red;
            this.colWeight.DefaultCellStyle = weightCellStyle;
            this.colWeight.HeaderText = "重量";
            this.colWeight.Name = "colWeight";
            this.colWeight.ToolTipText = "点击可编辑";
            this.colWeight.Width = 55;
            this.colWeight.ValueType = typeof(double);
            // 
            // colFreightCost
            // 
            freightCostCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            freightCostCellStyle.BackColor = Color.FromArgb(251, 241, 158);
            freightCostCellStyle.ForeColor = Color.Red;
            this.colFreightCost.DefaultCellStyle = freightCostCellStyle;
            this.colFreightCost.HeaderText = "运费成本";
            this.colFreightCost.Name = "colFreightCost";
            this.colFreightCost.ToolTipText = "点击可编辑";
            this.colFreightCost.Width = 80;
            this.colFreightCost.ValueType = typeof(double);
            // 
            // colResult
            // 
            this.colResult.AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells;
            this.colResult.HeaderText = "出库结果";
            this.colResult.Name = "colResult";
            this.colResult.ReadOnly = true;
            this.colResult.Width = 78;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.grdTrades);
            this.panel1.Dock = DockStyle.Bottom;
            this.panel1.Location = new Point(0, 99);
            this.panel1.Name = "panel1";
            this.panel1.Padding = new Padding(13, 0, 13, 0);
            this.panel1.Size = new Size(913, 284);
            this.panel1.TabIndex = 16;
            // 
            // labTotalCount
            // 
            this.labTotalCount.Dock = DockStyle.Bottom;
            this.labTotalCount.Font = new Font("宋体", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(134)));
            this.labTotalCount.Location = new Point(0, 383);
            this.labTotalCount.Name = "labTotalCount";
            this.labTotalCount.Padding = new Padding(0, 0, 20, 0);
            this.labTotalCount.Size = new Size(913, 20);
            this.labTotalCount.TabIndex = 10;
            this.labTotalCount.Text = "共{0}个出库单，合计邮费={1}，运费成本={2}";
            this.labTotalCount.TextAlign = ContentAlignment.MiddleRight;
            // 
            // chkAutoMaster
            // 
            this.chkAutoMaster.AutoSize = true;
            this.chkAutoMaster.Location = new Point(572, 23);
            this.chkAutoMaster.Name = "chkAutoMaster";
            this.chkAutoMaster.Size = new Size(144, 16);
            this.chkAutoMaster.TabIndex = 11;
            this.chkAutoMaster.Text = "自动从备注提取经办人";
            this.toolTip1.SetToolTip(this.chkAutoMaster, "备注的经办人以@开头，如：@张三");
            this.chkAutoMaster.UseVisualStyleBackColor = true;
            // 
            // txtDate
            // 
            this.txtDate.Location = new Point(447, 21);
            this.txtDate.Name = "txtDate";
            this.txtDate.Size = new Size(103, 21);
            this.txtDate.TabIndex = 18;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.BackColor = Color.Transparent;
            this.label3.Location = new Point(387, 25);
            this.label3.Name = "label3";
            this.label3.Size = new Size(53, 12);
            this.label3.TabIndex = 17;
            this.label3.Text = "出库日期";
            // 
            // DlgTakeOutTo
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(913, 473);
            this.Controls.Add(this.txtDate);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.cmbMaster);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.labTotalCount);
            this.Controls.Add(this.chkAutoMaster);
            this.Controls.Add(this.chkUsePayTime);
            this.Controls.Add(this.grpOption);
            this.Controls.Add(this.pnlButtonBar);
            this.Controls.Add(this.cmbWareHouse);
            this.Controls.Add(this.label2);
            this.Icon = global::Evmenia.DranoNo.Windows.Properties.Resources.app;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgTakeOutTo";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "批量出库";
            this.Load += new EventHandler(this.DlgTakeOutTo_Load);
            this.pnlButtonBar.ResumeLayout(false);
            this.pnlButtonBar.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.grpOption.ResumeLayout(false);
            this.grpOption.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdTrades)).EndInit();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public DlgTakeOutTo()
        {
            InitializeComponent();

            cmbWareHouse.DataSource = AppCache.WareHouseListAlowOut;
            cmbWareHouse.DisplayMember = "Name";
            cmbWareHouse.ValueMember = "WareHouseId";
            // The general default warehouse wins. The saved default out warehouse is used only
            // when the general one is zero or negative, and btnOK_Click updates that saved value
            // after each submit.
            int selectId = UserSetting.DefaultWarehouse;

            if (selectId <= 0)
                selectId = UserSetting.DefaultOutWarehouse;

            // Selects the first combo item whose id matches. If no id matches, or both settings
            // are zero or negative, the combo keeps whatever selection binding gave it.
            if (selectId > 0)
            {
                for (int i = 0; i < cmbWareHouse.Items.Count; i++)
                {
                    WareHouse wareHouse = cmbWareHouse.Items[i] as WareHouse;
                    if (wareHouse.WareHouseId == selectId)
                    {
                        cmbWareHouse.SelectedIndex = i;
                        break;
                    }
                }
            }

            // The form date defaults to the cached system time. The worker uses it for every trade
            // unless pay-time mode applies to that trade.
            txtDate.Value = AppCache.SystemTime;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Applies options and saved settings, loads local status for all trade ids, then binds the
        /// grid. Focus goes to the grid so that keyboard edits of weight start there.
        /// </summary>
        private void DlgTakeOutTo_Load(object sender, EventArgs e)
        {
            rdoMergeAll.Enabled = CanMergeAll;
            chkAutoMaster.Checked = UserSetting.AutoMasterFromMemo;
            chkUsePayTime.Checked = UserSetting.UsePayTime;
            // Both checkbox handlers are attached only after the saved values have been applied.
            // This keeps the initial assignment from writing the same settings straight back.
            chkAutoMaster.CheckedChanged += new EventHandler(chkAutoMaster_CheckedChanged);
            chkUsePayTime.CheckedChanged += new EventHandler(chkUsePayTime_CheckedChanged);

            // The master combo is filled from the cached list only when operation check 1904
            // fails. Otherwise it is disabled and just shows the preset master text.
            cmbMaster.Enabled = !Utility.CheckOperation(1904);
            if (cmbMaster.Enabled) cmbMaster.DataSource = AppCache.MasterList;
            cmbMaster.Text = master;

            List<long> tids = new List<long>();
            foreach (var item in Trades)
            {
                tids.Add(item.Tid);
            }
            {
                // A single batch lookup for every trade id. Entries are keyed by TradeId, so a
                // repeated id keeps the last record returned.
                List<TopTradeLocal> list = TradeStatusManager.GetTrades(tids);
                foreach (TopTradeLocal item in list)
                {
                    tradeStatusList[item.TradeId] = item;
                }

                BindTrades();
            }

            this.ActiveControl = grdTrades;
            grdTrades.Focus();
        }

        private BackgroundWorker requestMasterWorker;
        /// <summary>
        /// Starts the master-list request unless a request is already running. The worker is
        /// created once and reused, so its handlers are attached only once.
        /// </summary>
        private void LoadMasterList()
        {
            if (requestMasterWorker != null && requestMasterWorker.IsBusy) return;
            if (requestMasterWorker == null)
            {
                requestMasterWorker = new BackgroundWorker();
                requestMasterWorker.DoWork += new DoWorkEventHandler(requestMasterWorker_DoWork);
                requestMasterWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestMasterWorker_RunWorkerCompleted);
            }
            requestMasterWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Runs off the UI thread. It posts a GetMasterList request to the stock service and hands
        /// back the response text and HTTP status as a ResponseResult.
        /// </summary>
        private void requestMasterWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            MyWebClient ws = new MyWebClient();
            ws.Encoding = System.Text.Encoding.UTF8;

            NameValueCollection param = new NameValueCollection();
            param.Add("service", "StockService");
            param.Add("action", "GetMasterList");
            param.Add("param1", "2");
            ResponseResult result = new ResponseResult();
            result.Text = ws.Post(Utility.GetHttpServerAddress(), param);
            result.Status = ws.StatusCode;
            ws = null;

            e.Result = result;
        }

        /// <summary>
        /// Returns at once if the dialog has been disposed while the request was running. Otherwise
        /// it clears the combo and parses any error from an OK response.
        /// </summary>
        private void requestMasterWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed) return;
            cmbMaster.Items.Clear();
            ResponseResult result = e.Result as ResponseResult;
            ResponseError error = null;

            if (result.Status.Equals(HttpStatusCode.OK))
            {
                error = Utility.ParseError(result.Text);
            }
        }

        /// <summary>
        /// Replaces the combo items with the given names, keeping their order.
        /// </summary>
        private void BindMasterList(List<string> list)
        {
            cmbMaster.Items.Clear();
            foreach (string item in list)
            {
                cmbMaster.Items.Add(item);
            }
        }

        /// <summary>
        /// Rebuilds targetTrades and the grid for the selected merge mode. Same-buyer and merge-all
        /// delegate to the merge helpers, and the none mode takes the trades as they are. Freight
        /// cost is then computed at once if templates are cached, or after they have been
        /// downloaded.
        /// </summary>
        private void BindTrades()
        {
            targetTrades.Clear();
            // The handler is detached while rows are rebuilt, so filling cells does not trigger
            // per-row freight recalculation or weight saving. AutoFreightCost attaches it again,
            // which keeps it attached exactly once after each rebind.
            grdTrades.CellValueChanged -= new DataGridViewCellEventHandler(grdTrades_CellValueChanged);

            if (rdoSameBuyer.Checked)
            {
                targetTrades.AddRange(FrmImportTaobaoOrder.MergeSameBuyerAndReceiverTrades(Trades));
            }
            else if (rdoMergeAll.Checked)
            {
                Top.Api.Domain.Trade trade = FrmImportTaobaoOrder.MergeAllTrades(Trades);
                targetTrades.Add(trade);
            }
            else
            {
                targetTrades.AddRange(Trades);
            }

            // Each row's Tag holds its trade object. Later handlers use the Tag to find the trade,
            // its Tid and its receiver state.
            grdTrades.Rows.Clear();
            foreach (Top.Api.Domain.Trade trade in targetTrades)
            {
                int i = grdTrades.Rows.Add(BuildListItem(trade));
                grdTrades.Rows[i].Tag = trade;
            }

            // Until a template download succeeds, the value-changed handler stays detached, so
            // edits to weight or cost are not recalculated or summed.
            if (AppCache.DeliveryTemplates != null)
            {
                AutoFreightCost();
            }
            else
            {
                LoadDeliveryTemplates();
            }
        }

        /// <summary>
        /// Produces the ten cell values in grid column order. These are the id or merged memo,
        /// buyer, receiver, item list, quantity, company, post fee, weight, freight cost starting
        /// at 0 and an empty result.
        /// </summary>
        private object[] BuildListItem(Top.Api.Domain.Trade trade)
        {
            object[] item = new object[10];
            // A non-empty BuyerMemo is shown in place of the Tid. The worker splits this memo on
            // commas into trade ids, so for merged trades the row shows the list of ids it covers.
            if (string.IsNullOrEmpty(trade.BuyerMemo))
            {
                item[0] = trade.Tid;
            }
            else
            {
                item[0] = trade.BuyerMemo;
            }
            item[1] = trade.BuyerNick;
            item[2] = trade.ReceiverName;

            StringBuilder explainBuilder = new StringBuilder();
            long totalNum = 0;
            for (int j = 0; j < trade.Orders.Count; j++)
            {
                Top.Api.Domain.Order order = trade.Orders[j];
                // Orders closed by the platform are left out of the item list and the quantity. A
                // closed order is left out only when it has no logistics.
                if ("TRADE_CLOSED_BY_TAOBAO".Equals(order.Status))
                {
                    continue;
                }
                else if ("TRADE_CLOSED".Equals(order.Status) && !FrmImportTaobaoOrder.HasLogistics(order))
                {
                    continue;
                }

                if (explainBuilder.Length > 0) explainBuilder.AppendLine();

                // For trades whose TradeFrom is "JD" and that have no SKU property text, the outer
                // SKU id is used as the SKU label. Otherwise the label is derived from the
                // property text, with the distribution flag passed when Type is "fenxiao".
                string skuName = null;
                if ("JD".Equals(trade.TradeFrom) && order.SkuPropertiesName == null)
                {
                    skuName = order.OuterSkuId;
                }
                else
                {
                    skuName = TopUtil.GetSkuName(order.SkuPropertiesName, "fenxiao".Equals(trade.Type));
                }
                explainBuilder.Append(string.Format("{0} {1} {2}件;", FrmImportTaobaoOrder.GetProductNameForPrint(order.NumIid, order.Title, order.Snapshot, order.OuterIid, order.OuterSkuId), 
                    skuName, order.Num));
                totalNum += order.Num;
            }
            item[3] = explainBuilder.ToString();
            item[4] = totalNum;
            // Company lookup order: first an order's own logistics company name. If there is none,
            // the name for the ExpressCompany code saved in tradeStatusList is used. When the name
            // comes from an order, its code is written into tradeStatusList so that freight
            // pricing can find it.
            item[5] = GetTradeLogisticsCompany(trade);
            if (item[5] == null)
            {
                if (tradeStatusList.ContainsKey(trade.Tid))
                {
                    string logisticsCompanyCode = tradeStatusList[trade.Tid].ExpressCompany;
                    string logisticsCompanyName = AppCache.GetLogisticsCompanyName(logisticsCompanyCode, false);
                    if (!string.IsNullOrEmpty(logisticsCompanyName)) item[5] = logisticsCompanyName;
                }
            }
            else
            {
                if (!tradeStatusList.ContainsKey(trade.Tid))
                    tradeStatusList[trade.Tid] = new TopTradeLocal();
                tradeStatusList[trade.Tid].ExpressCompany = AppCache.GetLogisticsCompanyCode(item[5] as string);
            }
            // Weight is read from AvailableConfirmFee. The worker later writes freight cost into
            // SellerPhone and the company into AlipayWarnMsg, so these trade fields carry local
            // values, not their usual meaning.
            item[6] = Utility.ParseDouble(trade.PostFee);
            item[7] = Utility.ParseDouble(trade.AvailableConfirmFee);
            item[8] = 0.0d;
            item[9] = string.Empty;

            return item;
        }

        /// <summary>
        /// Returns the first order's company name longer than one character, or null when no order
        /// has one. Names of one character are ignored.
        /// </summary>
        public static string GetTradeLogisticsCompany(Top.Api.Domain.Trade trade)
        {
            foreach (Top.Api.Domain.Order order in trade.Orders)
            {
                if (!string.IsNullOrEmpty(order.LogisticsCompany) && order.LogisticsCompany.Length > 1)
                {
                    return order.LogisticsCompany;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first non-empty invoice number across the orders, or null. The worker uses
        /// it as the waybill number when the local status has no express code.
        /// </summary>
        public static string GetTradeLogisticsInvoiceNo(Top.Api.Domain.Trade trade)
        {
            foreach (Top.Api.Domain.Order order in trade.Orders)
            {
                if (!string.IsNullOrEmpty(order.InvoiceNo))
                {
                    return order.InvoiceNo;
                }
            }
            return null;
        }

        /// <summary>
        /// Fills freight cost for each row whose trade has a company code, using the row's weight
        /// cell, which BuildListItem set to a number. Rows without a code keep their current cost.
        /// The totals are then recomputed and the edit handler is attached again.
        /// </summary>
        private void AutoFreightCost()
        {
            for (int i = 0; i < grdTrades.Rows.Count; i++)
            {
                Top.Api.Domain.Trade trade = grdTrades.Rows[i].Tag as Top.Api.Domain.Trade;
                if (tradeStatusList.ContainsKey(trade.Tid))
                {
                    string company = tradeStatusList[trade.Tid].ExpressCompany;
                    if (!string.IsNullOrEmpty(company))
                    {
                        // The quantity passed is trade.Num truncated to int. Weight comes from the
                        // grid, so edited weights are used, and receiver state selects the
                        // template region.
                        double cost = GetFreightCost((int)trade.Num, Utility.ParseDouble(grdTrades.Rows[i].Cells["colWeight"].Value.ToString()), company, trade.ReceiverState);
                        grdTrades.Rows[i].Cells["colFreightCost"].Value = cost;
                    }
                }
            }
            SumGridView();
            grdTrades.CellValueChanged += new DataGridViewCellEventHandler(grdTrades_CellValueChanged);
        }

        /// <summary>
        /// Adds up post fee, quantity and freight cost over all rows and writes the totals label. A
        /// null freight cost cell counts as zero.
        /// </summary>
        private void SumGridView()
        {
            Double sum = 0.0d;
            Double costSum = 0.0d;
            Double countSum = 0.0d;
            for (int i = 0; i < grdTrades.Rows.Count; i++)
            {
                sum = sum + Utility.ParseDouble(grdTrades.Rows[i].Cells["colPostFee"].Value.ToString());
                countSum = countSum + Utility.ParseDouble(grdTrades.Rows[i].Cells["colNum"].Value.ToString());
                if (grdTrades.Rows[i].Cells["colFreightCost"].Value != null)
                {
                    costSum = costSum + Utility.ParseDouble(grdTrades.Rows[i].Cells["colFreightCost"].Value.ToString());
                }
            }
            labTotalCount.Text = string.Format("共{0}个出库单，合计数量={1}，邮费={2}，运费成本={3}", grdTrades.Rows.Count, countSum, sum, costSum);
        }

        /// <summary>
        /// Without a selected warehouse it only shows a message. Otherwise it copies control values
        /// into the properties the worker reads, pushes each row's edited values onto its trade,
        /// and starts the import.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            if (cmbWareHouse.SelectedItem != null)
            {
                WareHouseId = (Int32)cmbWareHouse.SelectedValue;
                UsePayTime = chkUsePayTime.Checked;
                Master = cmbMaster.Text;
                AutoMaster = chkAutoMaster.Checked;

                for (int i = 0; i < grdTrades.Rows.Count; i++)
                {
                    Top.Api.Domain.Trade trade = grdTrades.Rows[i].Tag as Top.Api.Domain.Trade;
                    if (grdTrades.Rows[i].Cells["colFreightCost"].Value != null)
                    {
                        double cost = Utility.ParseDouble(grdTrades.Rows[i].Cells["colFreightCost"].Value.ToString());
                        // Freight cost travels to the worker as the string form of a double in
                        // SellerPhone, and requestImportWorker_DoWork parses it back into
                        // FreightCost.
                        trade.SellerPhone = cost.ToString();
                    }
                    if (grdTrades.Rows[i].Cells["colCompany"].Value != null)
                    {
                        // The displayed company name travels in AlipayWarnMsg and becomes the
                        // form's LogisticsCompany.
                        trade.AlipayWarnMsg = grdTrades.Rows[i].Cells["colCompany"].Value.ToString();
                    }
                }

                ImportTrade(targetTrades);

                // Saved right after the import has started, not after it finishes, so the chosen
                // warehouse becomes the default even if every trade fails.
                UserSetting.DefaultOutWarehouse = (Int32)cmbWareHouse.SelectedValue;
                UserSetting.SaveSettingValue("DefaultOutWarehouse", UserSetting.DefaultOutWarehouse);
            }
            else
            {
                MessageBox.Show("请选择出货的仓库");
            }
        }

        #region 批量出库

        /// <summary>
        /// Shows a progress bar sized to the trade count and starts the background import over the
        /// given list.
        /// </summary>
        private void ImportTrade(List<Top.Api.Domain.Trade> trades)
        {
            Utility.ShowProgressBar(this, trades.Count, "正在准备...");

            // The merge options must stay disabled while the worker runs: choosing one calls
            // BindTrades, which clears targetTrades, the same list the worker is enumerating.
            // btnOK is not enabled again in this class, so each dialog submits at most once.
            rdoMergeAll.Enabled = false;
            rdoNone.Enabled = false;
            rdoSameBuyer.Enabled = false;
            btnOK.Enabled = false;

            // The worker is created on first use with progress reporting on. Its handlers are
            // attached once and kept for the life of the dialog.
            if (requestImportWorker == null)
            {
                requestImportWorker = new BackgroundWorker();
                requestImportWorker.DoWork += new DoWorkEventHandler(requestImportWorker_DoWork);
                requestImportWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestImportWorker_RunWorkerCompleted);
                requestImportWorker.WorkerReportsProgress = true;
                requestImportWorker.ProgressChanged += new ProgressChangedEventHandler(requestImportWorker_ProgressChanged);
            }
            // Product ids touched by successful forms, gathered without duplicates and reset on
            // each run. The completion handler sends them for a stock refresh.
            refreshProductIds = new List<int>();
            requestImportWorker.RunWorkerAsync(trades);
        }

        /// <summary>
        /// Runs off the UI thread. For each trade it builds form lines, fills the header, submits
        /// it and records local taken-out entries, and reports progress after every trade. After
        /// the loop it saves taken-out status in one batch, queues trace pushes per shop and
        /// records confirmations for "DY:" trades.
        /// </summary>
        private void requestImportWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            int count = 0;
            int successCount = 0;

            List<Top.Api.Domain.Trade> trades = e.Argument as List<Top.Api.Domain.Trade>;
            List<TopTradeLocal> tradeLocalList = new List<TopTradeLocal>();
            foreach (Top.Api.Domain.Trade trade in trades)
            {
                // Stays 0 unless submission returns an id. The progress handler passes this value
                // to SetResult, and it is the form id opened when a result cell is clicked.
                int stockFormId = 0;

                Evmenia.DranoNo.DataProviders.Entities.StockForm stockForm = new Evmenia.DranoNo.DataProviders.Entities.StockForm();
                string error = string.Empty;
                double refundFee = 0.0;
                double refundPartMjzDiscount = 0.0;
                // GetItems returns null on the first order that cannot be matched, with error set.
                // It returns an empty list when every order was skipped. It also sums the refund
                // totals for closed, refunded orders.
                stockForm.Items = GetItems(trade.SellerNick, trade.Orders, ref error, ref refundFee, ref refundPartMjzDiscount, "fenxiao".Equals(trade.Type));
                if (stockForm.Items != null && stockForm.Items.Count > 0)
                {
                    // The code is the SO type name followed by the six-digit year-month of the
                    // system time. Month holds the same digits as an int.
                    stockForm.Code = LORLARA.MMS.Components.Enumerations.FormType.SO.ToString() + AppCache.SystemTime.ToString("yyyyMM");
                    stockForm.SBCID = 3;
                    stockForm.SBCName = EnumCollection.GetFormTypeName(LORLARA.MMS.Components.Enumerations.FormType.SO);
                    stockForm.OrganId = Utility.Ticket.OrganId;
                    stockForm.TradeType = 1;
                    stockForm.IOType = 2;
                    stockForm.Month = int.Parse(AppCache.SystemTime.ToString("yyyyMM"));
                    // Pay-time mode applies only to trades that have a PayTime. Trades without one
                    // fall back to the date picker value.
                    if (UsePayTime && trade.PayTime != null)
                    {
                        stockForm.CreateDate = Utility.ParseDateTime(trade.PayTime);
                    }
                    else
                    {
                        stockForm.CreateDate = txtDate.Value;
                    }
                    stockForm.TargetWAID = this.WareHouseId;
                    stockForm.Company = trade.BuyerNick;

                    // The waybill number is taken first from the saved local status, then from the
                    // first order invoice number. The note is written only when one of them is
                    // found.
                    string expressCode = null;
                    if (tradeStatusList.ContainsKey(trade.Tid))
                        expressCode = tradeStatusList[trade.Tid].ExpressCode;
                    if (string.IsNullOrEmpty(expressCode))
                        expressCode = GetTradeLogisticsInvoiceNo(trade);

                    if (!string.IsNullOrEmpty(expressCode))
                        stockForm.Note = "运单号:" + expressCode;
                    // A nick that starts with one of the listed three-character prefixes gets that
                    // source's fixed label in Note1, and OrderSource drops the prefix, so "P:shop"
                    // becomes "shop". Any other nick gets the default label and is kept whole.
                    if (trade.SellerNick.StartsWith("JD:"))
                    {
                        stockForm.Note1 = "京东网店";
                        stockForm.OrderSource = trade.SellerNick.Remove(0, 3);
                    }
                    else if (trade.SellerNick.StartsWith("AL:"))
                    {
                        stockForm.Note1 = "阿里巴巴";
                        stockForm.OrderSource = trade.SellerNick.Remove(0, 3);
                    }
                    else if (trade.SellerNick.StartsWith("AS:"))
                    {
                        stockForm.Note1 = "阿里淘工厂";
                        stockForm.OrderSource = trade.SellerNick.Remove(0, 3);
                    }
                    else if (trade.SellerNick.StartsWith("WD:"))
                    {
                        stockForm.Note1 = "微店网店";
                        stockForm.OrderSource = trade.SellerNick.Remove(0, 3);
                    }
                    else if (trade.SellerNick.StartsWith("YZ:"))
                    {
                        stockForm.Note1 = "有赞网店";
                        stockForm.OrderSource = trade.SellerNick.Remove(0, 3);
                    }
                    else if (trade.SellerNick.StartsWith("ZH:"))
                    {
                        stockForm.Note1 = "折800商城";
                        stockForm.OrderSource = trade.SellerNick.Remove(0, 3);
                    }
                    else if (trade.SellerNick.StartsWith("PD:"))
                    {
                        stockForm.Note1 = "拼多多";
                        stockForm.OrderSource = trade.SellerNick.Remove(0, 3);
                    }
                    else if (trade.SellerNick.StartsWith("DY:"))
                    {
                        stockForm.Note1 = "抖音";
                        stockForm.OrderSource = trade.SellerNick.Remove(0, 3);
                    }
                    else if (trade.SellerNick.StartsWith("KS:"))
                    {
                        stockForm.Note1 = "快手";
                        stockForm.OrderSource = trade.SellerNick.Remove(0, 3);
                    }
                    else if (trade.SellerNick.StartsWith("HS:"))
                    {
                        stockForm.Note1 = "小红书";
                        stockForm.OrderSource = trade.SellerNick.Remove(0, 3);
                    }
                    else if (trade.SellerNick.StartsWith("WX:"))
                    {
                        stockForm.Note1 = "微信小店";
                        stockForm.OrderSource = trade.SellerNick.Remove(0, 3);
                    }
                    else
                    {
                        stockForm.Note1 = "淘宝网店";
                        stockForm.OrderSource = trade.SellerNick;
                    }
                    stockForm.Note2 = "无";
                    // The external order id comes from a different trade field depending on
                    // TradeFrom. For "YZ" it is AlipayNo, for "PD" and "HS" it is TradeMemo, and
                    // for all others it is the Tid.
                    if ("YZ".Equals(trade.TradeFrom))
                    {
                        stockForm.OrderSourceId = trade.AlipayNo;
                    }
                    else if ("PD".Equals(trade.TradeFrom))
                    {
                        stockForm.OrderSourceId = trade.TradeMemo;
                    }
                    else if ("HS".Equals(trade.TradeFrom))
                    {
                        stockForm.OrderSourceId = trade.TradeMemo;
                    }
                    else
                    {
                        stockForm.OrderSourceId = trade.Tid.ToString();
                    }
                    // A memo that contains a comma after its first character marks a merged trade.
                    // Its id list is added to the note, after the waybill part and separated from
                    // it by a comma.
                    if (!string.IsNullOrEmpty(trade.BuyerMemo) && trade.BuyerMemo.IndexOf(",") > 0)
                    {
                        if (!string.IsNullOrEmpty(stockForm.Note)) stockForm.Note += ",";
                        stockForm.Note = stockForm.Note + "订单号:" + trade.BuyerMemo;
                    }
                    // Money is Payment less the refunded fees, never below zero. For example,
                    // payment 100 and refund 120 give 0.
                    stockForm.Money = Utility.ParseDouble(trade.Payment);
                    if (refundFee > 0.0)
                    {
                        stockForm.Money -= refundFee;
                        if (stockForm.Money < 0)
                            stockForm.Money = 0;
                    }

                    stockForm.Freight = Utility.ParseDouble(trade.PostFee);
                    stockForm.FreightCost = Utility.ParseDouble(trade.SellerPhone);
                    stockForm.LogisticsCompany = trade.AlipayWarnMsg;

                    // The discount leaves out the per-order promotion discount already booked
                    // against refunded orders. For example, DiscountFee 15 with 5 refunded gives
                    // 10.
                    stockForm.Discount = Utility.ParseDouble(trade.DiscountFee) - refundPartMjzDiscount;
                    // The VAT setting is a percentage rounded to four places, so "13" gives 0.13
                    // and a missing setting gives 0.
                    stockForm.TaxRate = Math.Round(Utility.ParseDouble(AppCache.GetSystemSettingValue("VATRate", "0")) * 0.01, 4);

                    // Distribution trades use the buyer nick as master. For other trades, auto
                    // mode first picks the first cached master name found anywhere in the seller
                    // memo, then tries the @name pattern, and otherwise keeps the dialog's master
                    // text.
                    if ("fenxiao".Equals(trade.Type))
                    {
                        stockForm.Master = trade.BuyerNick;
                    }
                    else
                    {
                        string master = Master;
                        if (AutoMaster && !string.IsNullOrEmpty(trade.SellerMemo))
                        {
                            bool findMaster = false;
                            foreach (var item in AppCache.MasterList)
                            {
                                if (trade.SellerMemo.IndexOf(item) >= 0)
                                {
                                    master = item;
                                    findMaster = true;
                                    break;
                                }
                            }

                            if (!findMaster)
                            {
                                Match match = regAutoMaster.Match(trade.SellerMemo);
                                if (match.Success)
                                {
                                    master = match.Groups[1].Value;
                                }
                            }
                        }
                        stockForm.Master = master;
                    }
                    
                    stockForm.OperatorId = Utility.Ticket.UserId;
                    // Returns the new form id, or 0 with error set. Only a positive id counts as a
                    // success for product refresh, status records and successCount.
                    stockFormId = SubmitStockForm(stockForm, ref error);
                    if (stockFormId > 0)
                    {
                        foreach (StockFormDetail item in stockForm.Items)
                        {
                            if (!refreshProductIds.Contains(item.ItemId))
                            {
                                refreshProductIds.Add(item.ItemId);
                            }
                        }

                        // 多个订单合并出库，修改相应淘宝订单状态
                        string[] memos = null;
                        // One taken-out record is produced for each id in a merged memo, or just
                        // the Tid when there is no memo. Empty pieces from doubled commas are
                        // skipped, and every other piece must parse as a long.
                        if (trade.BuyerMemo != null && trade.BuyerMemo.Length > 0)
                            memos = trade.BuyerMemo.Split(',');
                        else
                        {
                            memos = new string[] { trade.Tid.ToString() };
                        }

                        foreach (string memo in memos)
                        {
                            if (memo.Length > 0)
                            {
                                TopTradeLocal tradeLocal = new TopTradeLocal();
                                tradeLocal.TradeId = Int64.Parse(memo);
                                tradeLocal.SellerNick = trade.SellerNick;
                                tradeLocal.BuyerNick = trade.BuyerNick;
                                tradeLocal.CreateTime = AppCache.SystemTime;
                                tradeLocal.ModifyTime = AppCache.SystemTime;
                                // Create and modify times default to the system time and are
                                // replaced by the trade's own values when present.
                                if (trade.Created != null)
                                {
                                    tradeLocal.CreateTime = Utility.ParseDateTime(trade.Created);
                                }
                                if (trade.Modified != null)
                                {
                                    tradeLocal.ModifyTime = Utility.ParseDateTime(trade.Modified);
                                }

                                tradeLocal.IsTakeOut = 1;
                                tradeLocal.StockFormId = stockFormId;

                                tradeLocalList.Add(tradeLocal);

                                successTradeIds.Add(tradeLocal.TradeId);
                            }
                        }

                        // Counts forms, not trade ids, so a merged trade adds one however many ids
                        // it covers.
                        successCount++;
                    }
                }
                else if (string.IsNullOrEmpty(error))
                {
                    // An empty item list with no error means every order was skipped as closed or
                    // refunded, so the row gets that explanation in place of a blank.
                    error = "订单已关闭或已退款成功，无需出库";
                }

                count++;
                // The progress value is the running count, not a percentage. The bar was created
                // with trades.Count as its range. UserState carries error, trade and form id for
                // SetResult, and the success count for the progress text.
                this.requestImportWorker.ReportProgress(count, new object[] { error, trade, stockFormId, successCount });                
            }

            // 批量出库，修改淘宝订单状态
            if (tradeLocalList.Count > 0)
            {
                // A single save for every record from the run. A result of zero or less drops the
                // whole success list, even though the forms were already created.
                int ret = TradeStatusManager.SaveTakedOutStatus(tradeLocalList);
                if (ret <= 0)
                {
                    successTradeIds.Clear();
                }
            }

            // 七麦回传状态
            Dictionary<string, List<long>> dict = new Dictionary<string, List<long>>();
            // Groups trade ids by shop nick for trade trace pushes. Nicks that contain a colon
            // after their first character are excluded, and merged memos are expanded into their
            // separate ids.
            foreach (Top.Api.Domain.Trade trade in trades)
            {
                if (trade.SellerNick.IndexOf(":") <= 0)
                {
                    if (!dict.ContainsKey(trade.SellerNick)) dict[trade.SellerNick] = new List<long>();
                    if (trade.BuyerMemo != null && trade.BuyerMemo.Length > 0)
                    {
                        string[] subTids = trade.BuyerMemo.Split(',');
                        foreach (string subTid in subTids)
                        {
                            if (subTid.Length > 0) dict[trade.SellerNick].Add(long.Parse(subTid));
                        }
                    }
                    else
                    {
                        dict[trade.SellerNick].Add(trade.Tid);
                    }
                }
            }

            // Each shop gets one queued push, with its ids joined by semicolons, for example
            // "11;12;13".
            foreach (string key in dict.Keys)
            {
                StringBuilder sb = new StringBuilder();
                foreach (long tm in dict[key])
                {
                    if (sb.Length > 0) sb.Append(";");
                    sb.Append(tm);
                }
                if (sb.Length > 0)
                {
                    Main.PushTBTradeTraceToQueue(sb.ToString(), key, "QIMEN_CP_OUT");
                }
            }

            // Runs only when at least one id succeeded. It then records every "DY:" trade in the
            // batch, not just those that succeeded.
            if (successTradeIds.Count > 0)
            {
                // 记录抖音订单出库
                List<Top.Api.Domain.Trade> dyTrades = new List<Top.Api.Domain.Trade>();
                foreach (Top.Api.Domain.Trade trade in trades)
                {
                    if (trade.SellerNick.StartsWith("DY:")) dyTrades.Add(trade);
                }
                if (dyTrades.Count > 0)
                {
                    DouYinUtil.TraceBatchRecord(dyTrades, "CONFIRM");
                }
            }

            // Total trades and successful forms. The completion handler works out the failure
            // count from these two.
            e.Result = new object[] { trades.Count, successCount };
        }

        /// <summary>
        /// Runs on the UI thread and unpacks the array built in DoWork. SetResult marks the row,
        /// and the progress bar advances to the running count.
        /// </summary>
        private void requestImportWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            object[] data = e.UserState as object[];
            string error = (string)data[0];
            Top.Api.Domain.Trade trade = data[1] as Top.Api.Domain.Trade;
            int stockFormId = (int)data[2];

            SetResult(trade.Tid, error, stockFormId);

            Utility.SetProgressBar(this, e.ProgressPercentage, "正在出库，已成功 " + data[3] + " 个...");
        }

        /// <summary>
        /// The dialog may have been closed while the worker ran, so nothing is touched after
        /// disposal. Otherwise it closes the progress bar, enables the merge options again,
        /// refreshes stock and shows a summary.
        /// </summary>
        private void requestImportWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (!this.IsDisposed)
            {
                Utility.CancelProgressBar(this);
                rdoMergeAll.Enabled = true;
                rdoNone.Enabled = true;
                rdoSameBuyer.Enabled = true;

                if (e.Result != null)
                {
                    object[] result = e.Result as object[];
                    int tradeCount = (int)result[0];
                    int successCount = (int)result[1];

                    // Stock refresh is requested only when some form succeeded and the operation
                    // check 1202 passes. The ids are sent as a comma-joined string such as
                    // "4,9,12".
                    if (successCount > 0 && this.refreshProductIds.Count > 0 && Utility.CheckOperation(1202))
                    {
                        StringBuilder builder = new StringBuilder();
                        foreach (int itemId in refreshProductIds)
                        {
                            if (builder.Length > 0) builder.Append(",");
                            builder.Append(itemId.ToString());
                        }
                        Main.RefreshStocks(builder.ToString());
                    }

                    string info = string.Empty;
                    if (successCount > 0)
                    {
                        info += "成功转化 " + successCount + " 个出库单\n";
                        if (successCount < tradeCount)
                        {
                            info += "失败 " + (tradeCount - successCount) + " 个";
                            // Scrolls to the last grid column, which is the result column, so that
                            // the failure reasons are visible.
                            grdTrades.FirstDisplayedScrollingColumnIndex = grdTrades.Columns.Count - 1;
                        }
                    }
                    else
                    {
                        info = "批量出库失败";
                        grdTrades.FirstDisplayedScrollingColumnIndex = grdTrades.Columns.Count - 1;
                    }
                    MessageBox.Show(info);
                }
            }
        }

        /// <summary>
        /// Converts a trade's orders into form lines by matching each order to a local product, and
        /// where needed to a SKU or spec combination. Orders that are closed by the platform,
        /// refunded, or "JD:" zero-price items without codes are skipped. The first order that
        /// cannot be matched ends the call with a null result and error set.
        /// </summary>
        public static List<StockFormDetail> GetItems(string nick, List<Top.Api.Domain.Order> orders, ref string error, ref double refundFee, ref double refundPartMjzDiscount, bool isFenXiao)
        {
            List<StockFormDetail> list = new List<StockFormDetail>();
            foreach (Top.Api.Domain.Order order in orders)
            {
                // An order is kept only if its NumIid is above 1000 or its outer id matches a
                // product code. Other orders are skipped silently, with no error.
                if (!(order.NumIid > 1000 || (!string.IsNullOrEmpty(order.OuterIid) && AppCache.GetProductByCode(order.OuterIid) != null)))
                    continue;
                if ("TRADE_CLOSED_BY_TAOBAO".Equals(order.Status))
                {
                    continue;
                }
                else if ("SUCCESS".Equals(order.RefundStatus))
                {
                    // A refunded order that is closed or finished and has no logistics company is
                    // dropped. Its total less its promotion discount goes into refundFee, and the
                    // discount itself goes into refundPartMjzDiscount. For example, total 50 with
                    // discount 5 adds 45 and 5.
                    if ("TRADE_CLOSED".Equals(order.Status) || "TRADE_FINISHED".Equals(order.Status))
                    {
                        if (string.IsNullOrEmpty(order.LogisticsCompany))
                        {
                            // order已关闭，订单已退款
                            refundFee += Utility.ParseDouble(order.TotalFee) - Utility.ParseDouble(order.PartMjzDiscount);
                            refundPartMjzDiscount += Utility.ParseDouble(order.PartMjzDiscount);
                            continue;
                        }
                    }
                }

                // 京东特价商品
                if (nick.StartsWith("JD:") && string.IsNullOrEmpty(order.OuterIid) && string.IsNullOrEmpty(order.OuterSkuId) && Utility.ParseDecimal(order.Price) <= 0)
                {
                    continue;
                }

                StockFormDetail item = new StockFormDetail();
                Evmenia.DranoNo.DataProviders.Entities.Product product = AppCache.GetProductByCode(order.OuterIid, order.OuterSkuId);
                // Picks the error text by cause: no outer id, no SKU data, or in SKU mode a
                // missing or unmatched SKU code. Each case returns null at once, so the whole
                // trade fails.
                if (product == null)
                {
                    if (string.IsNullOrEmpty(order.OuterIid))
                    {
                        error = "[" + order.Title + "] 缺少商家编码";
                        return null;
                    }
                    else if (order.SkuId == null || order.SkuPropertiesName == null)
                    {
                        error = "[" + order.Title + "] 编码不匹配";
                        return null;
                    }
                    else
                    {
                        if (Utility.EnableSkuMode)
                        {
                            if (string.IsNullOrEmpty(order.OuterSkuId))
                            {
                                error = "[" + order.Title + "] 缺少SKU编码";
                                return null;
                            }
                            else
                            {
                                error = "[" + order.Title + "] SKU编码不匹配";
                                return null;
                            }
                        }
                        else
                        {
                            error = "[" + order.Title + "] 编码不匹配";
                            return null;
                        }
                    }
                }
                if (Utility.EnableSkuMode)
                {
                    // Component products, or products without SKU items, take no SKU code.
                    // Otherwise the order's outer SKU id is tried first and its outer id second,
                    // and finding neither fails the trade.
                    if (product.SkuItems != null && product.IsComponent != 1 && product.SkuItems != null)
                    {
                        SkuItem sku = AppCache.FindSkuItem(product.SkuItems, order.OuterSkuId);
                        if (sku == null)
                        {
                            sku = AppCache.FindSkuItem(product.SkuItems, order.OuterIid);
                        }
                        if (sku != null)
                        {
                            item.SkuCode = sku.SkuCode;
                        }
                        else
                        {
                            error = "[" + order.Title + "] SKU编码不匹配";
                            return null;
                        }
                    }
                }
                else if (!string.IsNullOrEmpty(product.SpecProps) && product.IsComponent != 1)
                {
                    // The order names its spec, so each allowed property combination is tried
                    // until one fully matches the order's property text. The first match becomes
                    // the line's SpecProps XML.
                    if (!string.IsNullOrEmpty(order.SkuPropertiesName))
                    {
                        if (product.SalePropsValidOptions == null)
                        {
                            Utility.ParseSaleProps(product);
                        }

                        // Each entry is parsed as a JSON object of property name to value. A null
                        // list means no combination can be checked, and the trade fails.
                        List<string> dsps = Utility.TileSaleProps(product.SalePropsValidOptions, 2);
                        if (dsps == null)
                        {
                            error = "[" + order.Title + "] 规格不匹配";
                            return null;
                        }

                        foreach (string dsp in dsps)
                        {
                            JsonObject jo = JsonConvert.Import(dsp) as JsonObject;

                            bool found = false;
                            List<string> subProps = new List<string>();
                            foreach (string key in jo.Names)
                            {
                                // Each value becomes ":value;", the way a "name:value;" segment in
                                // the property text ends. For example, {"c":"red","s":"L"} gives
                                // ":red;" and ":L;".
                                subProps.Add(":" + jo[key] + ";");
                            }
                            // The order text is escaped and given a trailing ';' so that its last
                            // segment also ends with ';'. When that does not match and the text
                            // contains '[', it is tried again after level prefixes are cleared.
                            found = FuzzyMatchProperties(FrmImportTaobao.escapeProps(order.SkuPropertiesName) + ";", subProps);
                            // 对三级分销，要清除前面的level 0/1
                            if (!found && order.SkuPropertiesName.IndexOf("[") > 0)
                            {
                                found = FuzzyMatchProperties(FrmImportTaobao.escapeProps(FrmImportTaobao.ClearTbOrderProps(order.SkuPropertiesName)) + ";", subProps);
                            }
                            if (found)
                            {
                                StringBuilder builder = new StringBuilder("<SaleProps>");
                                foreach (string key in jo.Names)
                                {
                                    builder.AppendFormat("<Prop Name=\"{0}\" Value=\"{1}\" />", key, jo[key]);
                                }
                                builder.Append("</SaleProps>");
                                item.SpecProps = builder.ToString();
                                break;
                            }
                        }

                        // No combination matched the order's properties, so the trade fails.
                        if (string.IsNullOrEmpty(item.SpecProps))
                        {
                            error = "[" + order.Title + "] 规格不匹配";
                            return null;
                        }
                    }
                    else if (product.SpecProps != null)
                    {
                        // The order has no property text. This works only when the product allows
                        // exactly one combination, which is then used as is.
                        if (product.SalePropsValidOptions == null)
                        {
                            Utility.ParseSaleProps(product);
                        }

                        List<string> dsps = Utility.TileSaleProps(product.SalePropsValidOptions, 2);
                        if (dsps != null && dsps.Count == 1)
                        {
                            JsonObject jo = JsonConvert.Import(dsps[0]) as JsonObject;
                            StringBuilder builder = new StringBuilder("<SaleProps>");
                            foreach (string key in jo.Names)
                            {
                                builder.AppendFormat("<Prop Name=\"{0}\" Value=\"{1}\" />", key, jo[key]);
                            }
                            builder.Append("</SaleProps>");
                            item.SpecProps = builder.ToString();
                        }
                        else
                        {
                            error = "[" + order.Title + "] 规格不匹配";
                            return null;
                        }
                    }
                    else
                    {
                        error = "[" + order.Title + "] 规格不匹配";
                        return null;
                    }
                }

                item.ItemId = product.ItemId;
                item.ItemName = product.Name;
                item.Num = order.Num;
                item.Price = Utility.ParseDouble(order.Price);
                // Worked example: Num 2, Price 50, TotalFee 90 gives Money 100, DiscountMoney 90,
                // DiscountPrice 45, DiscountValue 10 and DiscountRate 0.9.
                item.Money = Math.Round(item.Num * item.Price, 2);
                item.IsComponent = product.IsComponent;
                item.DiscountMoney = Utility.ParseDouble(order.TotalFee);

                // A zero quantity would divide by zero, so the list price is used as the discount
                // price.
                if (item.Num > 0.0)
                {
                    item.DiscountPrice = Math.Round(item.DiscountMoney / item.Num, 2);
                }
                else
                {
                    item.DiscountPrice = item.Price;
                }
                item.DiscountValue = item.Money - item.DiscountMoney;
                if (item.Money > 0.0) item.DiscountRate = Math.Round(item.DiscountMoney / item.Money, 3);

                // Tax on the paid amount, at the VAT percentage setting, rounded to cents. For
                // example, 13 percent of 90 gives 11.7.
                item.DiscountPM = Math.Round(Utility.ParseDouble(AppCache.GetSystemSettingValue("VATRate", "0")) * 0.01 * item.DiscountMoney, 2);
                item.Note = product.Code;
                list.Add(item);
            }

            return list;
        }

        // 某字符串作为父串，看是否匹配所有的subPorps
        public static bool FuzzyMatchProperties(string parentProps, List<string> subPorps)
        {
            // Checks that every sub-pattern occurs in the parent string. Each match is cut out
            // before the next search, so one segment cannot satisfy two patterns. For example,
            // "c:red;s:L;" becomes "cs:L;" after ":red;" is removed, and ":L;" is then found. An
            // empty pattern list returns true.
            bool findAll = true;
            foreach (string subProps in subPorps)
            {
                int p = parentProps.IndexOf(subProps);
                if (p < 0)
                {
                    findAll = false;
                    break;
                }
                parentProps = parentProps.Substring(0, p) +
                    parentProps.Substring(p + subProps.Length, parentProps.Length - p - subProps.Length);
            }
            return findAll;
        }

        /// <summary>
        /// Posts the form JSON gzip-compressed to the stock service. An OK response without an
        /// error is parsed as the new form id. Any other outcome sets errorMessage and returns 0.
        /// </summary>
        public static int SubmitStockForm(StockForm stockForm, ref string errorMessage)
        {
            MyWebClient ws = new MyWebClient();
            ws.Encoding = System.Text.Encoding.UTF8;

            NameValueCollection param = new NameValueCollection();
            param.Add("service", "StockService");
            param.Add("action", "CreateStockFormWithGzipV2");
            param.Add("param1", GZipWrapper.Compress(stockForm.ToJSONString(), System.Text.Encoding.UTF8));
            ResponseResult result = new ResponseResult();
            result.Text = ws.Post(Utility.GetHttpServerAddress(), param);
            result.Status = ws.StatusCode;
            ws = null;

            ResponseError error = null;

            if (result.Status.Equals(HttpStatusCode.OK))
            {
                error = Utility.ParseError(result.Text);
                if (error == null)
                {
                    return Int32.Parse(result.Text);
                }
                else
                {
                    // A fixed prefix is removed from the server's error text before it is shown in
                    // the result column.
                    errorMessage = error.Message.Replace("新增失败：", string.Empty);
                }
            }
            else
            {
                // For non-OK HTTP statuses, the error is built from the status code rather than
                // from the body.
                error = Utility.ParseError(result.Status);
                errorMessage = error.Message;
            }

            return 0;
        }

        /// <summary>
        /// Finds the first row whose trade Tid equals tradeId and writes the outcome into its
        /// result cell. On success the form id is stored in the cell Tag, which the click handler
        /// uses to open the form. On failure the Tag is cleared.
        /// </summary>
        private void SetResult(long tradeId, string error, int formId)
        {
            for (int i = 0; i < grdTrades.Rows.Count; i++)
            {
                Top.Api.Domain.Trade trade = grdTrades.Rows[i].Tag as Top.Api.Domain.Trade;
                if (tradeId == trade.Tid)
                {
                    if (string.IsNullOrEmpty(error))
                    {
                        grdTrades.Rows[i].Cells["colResult"].Value = "成功:" + (audited ? "已审核生效" : "未审核");
                        grdTrades.Rows[i].Cells["colResult"].Tag = formId;
                        grdTrades.Rows[i].Cells["colResult"].Style.ForeColor = Color.Blue;
                        grdTrades.Rows[i].Cells["colResult"].ToolTipText = "点击可查看单据";
                    }
                    else
                    {
                        grdTrades.Rows[i].Cells["colResult"].Value = "失败:" + error;
                        grdTrades.Rows[i].Cells["colResult"].Tag = null;
                        grdTrades.Rows[i].Cells["colResult"].Style.ForeColor = Color.Red;
                        grdTrades.Rows[i].Cells["colResult"].ToolTipText = null;
                    }
                    break;
                }
            }
        }

        #endregion

        /// <summary>
        /// Shared by all three merge options. Changing the selection raises the event for both the
        /// option being unchecked and the one being checked, and only the checked one rebinds.
        /// </summary>
        private void rdoSameBuyer_CheckedChanged(object sender, EventArgs e)
        {
            RadioButton rdoType = (RadioButton)sender;
            if (rdoType.Checked)
            {
                BindTrades();
            }
        }

        private List<int> refreshProductIds;
        private BackgroundWorker requestImportWorker;

        /// <summary>
        /// Column index 9 is the result column. These indexes come from the order in which columns
        /// were added, and dragging columns to a new order changes DisplayIndex, not Index. Only
        /// cells whose Tag holds a form id open it.
        /// </summary>
        private void grdTrades_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0 && e.ColumnIndex == 9)
            {
                if (grdTrades.Rows[e.RowIndex].Cells[e.ColumnIndex].Tag != null)
                {
                    LoadStockForm((int)grdTrades.Rows[e.RowIndex].Cells[e.ColumnIndex].Tag);
                }
            }
        }

        /// <summary>
        /// Column 7 is weight. A weight edit recomputes freight cost when the trade has a company
        /// code. For rows that are not merged it saves the new weight for the trade id, then
        /// updates the totals. Column 8 is freight cost, and an edit there only updates the totals.
        /// </summary>
        private void grdTrades_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0)
            {
                if (e.ColumnIndex == 7)
                {
                    if (grdTrades.Rows[e.RowIndex].Cells["colWeight"].Value != null)
                    {
                        Top.Api.Domain.Trade trade = grdTrades.Rows[e.RowIndex].Tag as Top.Api.Domain.Trade;

                        double weight = Utility.ParseDouble(grdTrades.Rows[e.RowIndex].Cells["colWeight"].Value.ToString());

                        if (tradeStatusList.ContainsKey(trade.Tid))
                        {
                            string company = tradeStatusList[trade.Tid].ExpressCompany;
                            if (!string.IsNullOrEmpty(company))
                            {
                                double cost = GetFreightCost((int)trade.Num, weight, company, trade.ReceiverState);
                                grdTrades.Rows[e.RowIndex].Cells["colFreightCost"].Value = cost;
                            }
                        }

                        // 单个订单编辑重量，需要保存
                        if (trade.BuyerMemo == null || trade.BuyerMemo.IndexOf(",") < 0)
                        {
                            // Rows whose memo contains a comma stand for merged trades, so their
                            // weight is not saved against a single trade id.
                            Dictionary<long, double> weightList = new Dictionary<long, double>();
                            weightList[trade.Tid] = weight;
                            TBTradeManager.SaveTradeWeight(weightList);                           
                        }

                        SumGridView();
                    }
                }
                else if (e.ColumnIndex == 8)
                {
                    SumGridView();
                }
            }
        }

        /// <summary>
        /// Prices freight from the template that matches company, region, count and weight. Returns
        /// 0 when no template matches. Valuation 0 charges by item count and any other value by
        /// weight.
        /// </summary>
        public static double GetFreightCost(int count, double totalWeight, string logisticsCompany, string receiverState)
        {
            DeliveryTemplate template = AppCache.MatchDeliveryTemplate(logisticsCompany, receiverState, count, totalWeight);
            if (template != null)
            {
                double cost = 0.0;
                if (template.Valuation == 0)
                {
                    cost = template.StartFees;
                    double addCount = count - template.StartStandards;
                    if (addCount > 0)
                    {
                        // Each started extra step is charged in full. Example: StartFees 10,
                        // StartStandards 1, AddStandards 1, AddFees 2 and count 3 give 10 +
                        // ceil(2/1)*2 = 14.
                        cost += Math.Round(Math.Ceiling(addCount / template.AddStandards) * template.AddFees, 2);
                    }
                }
                else
                {
                    // A zero or negative weight is charged the start fee. Example: weight 2.3,
                    // start 1, step 0.5, fee 3 give start + ceil(2.6)*3 = start + 9.
                    if (totalWeight <= 0.0) return template.StartFees;
                    cost = template.StartFees;
                    double addWeight = totalWeight - template.StartStandards;
                    if (addWeight > 0)
                    {
                        cost += Math.Round(Math.Ceiling(addWeight / template.AddStandards) * template.AddFees, 2);
                    }
                }
                return cost;
            }

            return 0;
        }

        /// <summary>
        /// Returns the stored weight in AvailableConfirmFee unless reweight is set or no weight is
        /// stored. Otherwise it sums product weight times quantity, skipping the same orders that
        /// GetItems skips.
        /// </summary>
        public static double GetTradeWeight(Top.Api.Domain.Trade trade, bool reweight)
        {
            if (trade.AvailableConfirmFee != null && !reweight) return Utility.ParseDouble(trade.AvailableConfirmFee);
            double weight = 0.0;
            foreach (Top.Api.Domain.Order order in trade.Orders)
            {
                if (!(order.NumIid > 1000 || (!string.IsNullOrEmpty(order.OuterIid) && AppCache.GetProductByCode(order.OuterIid) != null)))
                    continue;
                if ("TRADE_CLOSED_BY_TAOBAO".Equals(order.Status))
                {
                    continue;
                }
                else if ("SUCCESS".Equals(order.RefundStatus) && ("TRADE_CLOSED".Equals(order.Status) || "TRADE_FINISHED".Equals(order.Status)))
                {
                    continue;
                }

                double productWeight = 0.0;
                Evmenia.DranoNo.DataProviders.Entities.Product product = AppCache.GetProductByCode(order.OuterIid, order.OuterSkuId);
                if (product != null)
                {
                    productWeight = product.Weight;
                    // A SKU weight above zero overrides the product weight. Example: product 0.5
                    // and SKU 0.8 with Num 3 add 2.4. Products with zero weight add nothing.
                    if (product.SkuItems != null)
                    {
                        SkuItem sku = AppCache.FindSkuItem(product.SkuItems, order.OuterSkuId);
                        if (sku == null)
                        {
                            sku = AppCache.FindSkuItem(product.SkuItems, order.OuterIid);
                        }
                        if (sku != null && sku.Weight > 0)
                        {
                            productWeight = sku.Weight;
                        }
                    }
                    if (productWeight > 0)
                    {
                        weight += productWeight * order.Num;
                    }
                }                
            }
            return weight;
        }

        #region 读写运费模板
        /// <summary>
        /// Shows a wait indicator and fetches templates on a new worker. The completion handler
        /// caches them in AppCache and then runs AutoFreightCost.
        /// </summary>
        public void LoadDeliveryTemplates()
        {
            Utility.ShowWait(this, null);

            BackgroundWorker requestListWorker = new BackgroundWorker();
            requestListWorker.DoWork += new DoWorkEventHandler(requestListWorker_DoWork);
            requestListWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestListWorker_RunWorkerCompleted);
            requestListWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Runs off the UI thread. It posts a GetList request to the delivery template service and
        /// returns the raw response.
        /// </summary>
        private void requestListWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            MyWebClient ws = new MyWebClient();
            ws.Encoding = System.Text.Encoding.UTF8;

            NameValueCollection param = new NameValueCollection();
            param.Add("service", "DeliveryTemplateService");
            param.Add("action", "GetList");
            ResponseResult result = new ResponseResult();
            result.Text = ws.Post(Utility.GetHttpServerAddress(), param);
            result.Status = ws.StatusCode;
            ws = null;

            e.Result = result;
        }

        /// <summary>
        /// Templates are cached only when the response is OK and carries no error. Otherwise the
        /// error is shown and freight costs stay at their initial values.
        /// </summary>
        private void requestListWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed) return;

            ResponseResult result = e.Result as ResponseResult;
            Utility.CancelWait(this);

            ResponseError error = null;

            if (result.Status.Equals(HttpStatusCode.OK))
            {
                error = Utility.ParseError(result.Text);
                if (error == null)
                {
                    AppCache.DeliveryTemplates = DeliveryTemplate.ParseJSONArray(result.Text);
                    AutoFreightCost();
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
        #endregion

        #region 加载出库单详情
        /// <summary>
        /// Shows a wait indicator and fetches the form with the given id on a new worker.
        /// </summary>
        private void LoadStockForm(int sbid)
        {
            Utility.ShowWait(this, null);

            BackgroundWorker requestStockFormWorker = new BackgroundWorker();
            requestStockFormWorker.DoWork += new DoWorkEventHandler(requestStockFormWorker_DoWork);
            requestStockFormWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestStockFormWorker_RunWorkerCompleted);
            requestStockFormWorker.RunWorkerAsync(sbid);
        }

        /// <summary>
        /// Runs off the UI thread. It posts a GetStockForm request with the id as param1 and
        /// returns the raw response.
        /// </summary>
        private void requestStockFormWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            MyWebClient ws = new MyWebClient();
            ws.Encoding = System.Text.Encoding.UTF8;

            NameValueCollection param = new NameValueCollection();
            param.Add("service", "StockService");
            param.Add("action", "GetStockForm");
            param.Add("param1", e.Argument.ToString());
            ResponseResult result = new ResponseResult();
            result.Text = ws.Post(Utility.GetHttpServerAddress(), param);
            result.Status = ws.StatusCode;
            ws = null;

            e.Result = result;
        }

        private void requestStockFormWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed) return;

            ResponseResult result = e.Result as ResponseResult;
            Utility.CancelWait(this);

            ResponseError error = null;

            if (result.Status.Equals(HttpStatusCode.OK))
            {
                error = Utility.ParseError(result.Text);
                if (error == null)
                {
                    // The parsed form opens in a modal form window, with the SO type and the third
                    // argument set to true.
                    StockForm stockForm = StockForm.ParseJSON(result.Text);
                    FrmTakeOut frmTakeOut = new FrmTakeOut(LORLARA.MMS.Components.Enumerations.FormType.SO, stockForm, true);
                    frmTakeOut.ShowDialog(this);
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
        #endregion

        /// <summary>
        /// Closes this dialog with Cancel before opening template management. Nothing from this
        /// dialog is submitted in that case.
        /// </summary>
        private void btnTemplate_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Welcome.ShowFrmDeliveryTemplate(Utility.MainWindow);
        }

        /// <summary>
        /// Writes the setting only when it actually changes, so that value carries over to later
        /// dialogs.
        /// </summary>
        private void chkAutoMaster_CheckedChanged(object sender, EventArgs e)
        {
            if (UserSetting.AutoMasterFromMemo != chkAutoMaster.Checked)
            {
                UserSetting.AutoMasterFromMemo = chkAutoMaster.Checked;
                UserSetting.SaveSettingValue("AutoMasterFromMemo", chkAutoMaster.Checked);
            }
        }

        /// <summary>
        /// The date picker is disabled in pay-time mode, because the worker uses each trade's
        /// PayTime. Trades without a pay time still take the picker's value.
        /// </summary>
        private void chkUsePayTime_CheckedChanged(object sender, EventArgs e)
        {
            txtDate.Enabled = !chkUsePayTime.Checked;
            UserSetting.UsePayTime = chkUsePayTime.Checked;
            UserSetting.SaveSettingValue("UsePayTime", UserSetting.UsePayTime);
        }
    }
}
