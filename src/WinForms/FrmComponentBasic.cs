/*
 * Provides an editing dialog for a combined product, that is, a product built from other products.
 * The top panel holds the product's own fields, and a grid below lists the component products.
 * Entering the first column of a grid row floats a keyword box over that cell and shows a
 * drop-down of matches from AppCache.FindProducts. Picking a match fills the row directly, or
 * first opens a SKU or properties dialog, and then dynamicCostAndWeight sums the rows into txtCost
 * and txtWeight. Each row keeps its Product in Row.Tag and its SKU code or properties key in
 * Cells[1].Tag. Subclasses supply saving through the empty virtual handlers and then call
 * checkData and GetComponentItems.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Drawing;

using Evmenia.DranoNo.DataProviders;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Components.Enumerations;
using Evmenia.DranoNo.Windows.WinForms.MyControl;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// This is the base form for combined products. The OK, reset and reset-cost handlers are empty
    /// here. Every method reads a row's product from Row.Tag and its variant from Cells[1].Tag, not
    /// from the displayed cell text, so any code that fills a row must set both tags.
    /// </summary>
    public class FrmComponentBasic : Form
    {
        /// <summary>
        /// This container owns the context menu and the tooltip, which are created with it, so
        /// Dispose releases them.
        /// </summary>
        System.ComponentModel.IContainer components;
        protected TableLayoutPanel pnlButtonBar;
        protected FlowLayoutPanel flowLayoutPanel1;
        protected Button btnOK;
        protected Button btnCancel;
        protected FormatTextBox txtName;
        protected FormatTextBox txtCode;
        protected TextBox   txtModel;
        protected TextBox   txtBarcode;
        protected FormatTextBox txtCost;
        protected TextBox   txtNote;
        protected ComboBox  cmbBrand;
        protected CheckBox  chkEnable;
        protected ComboBox  cmbMinStock;
        protected ComboBox  cmbMaxStock;
        protected Label label11;
        protected Label label12;
        protected Label label2;
        protected Label label5;
        protected Label label1;
        protected Label label4;
        protected Label label7;
        protected Label label8;
        protected Label label3;
        protected Label label9;
        protected Label label10;
        /// <summary>
        /// checkData casts this control's Tag to int and treats null, or a value of 2 or less, as
        /// no category chosen.
        /// </summary>
        protected ComboBoxTreeView cmbCatetory;
        protected Button btnResetCost;
        protected Label label14;
        protected Label label15;
        protected FormatTextBox txtPrice2;
        protected FormatTextBox txtPrice1;
        protected ContextMenuStrip contextMenuStrip1;
        protected ToolStripMenuItem menuDelRow;
        protected ToolStripMenuItem menuClearRows;
        /// <summary>
        /// Code addresses the cells by index. Column 0 is the name, 1 the spec or SKU text, 2 the
        /// unit, 3 the quantity (the only editable column), 4 the cost and 5 the retail price.
        /// </summary>
        protected DataGridView grdProducts;
        protected ToolTip toolTip1;
        protected Button btnReset;
        protected Button btnEmpty;
        protected Button btnDel;
        protected Panel pnlSkus;
        protected Label label6;
        protected ComboBox cmbUnit;
        /// <summary>
        /// This is the drop-down of search matches, positioned just under pnlProductCell at
        /// runtime.
        /// </summary>
        protected Panel pnlSearchBox;
        protected ListView listView1;
        protected ColumnHeader columnHeader1;
        protected ColumnHeader colPName;
        protected ColumnHeader colPModel;
        protected ColumnHeader colPStocks;
        /// <summary>
        /// This overlay holds txtKeyword and is moved over the column-0 cell of the current row. It
        /// is added to the form itself, not to the grid, so it can sit anywhere on top.
        /// </summary>
        protected Panel pnlProductCell;
        protected TextBox txtKeyword;
        protected PictureBox pictureBox1;
        protected FormatTextBox txtWeight;
        protected Label label18;
        protected Label label17;
        protected Panel panel1;
        protected Label label16;
        protected TextBox txtShelf;
        protected DataGridViewTextBoxColumn colName;
        protected DataGridViewTextBoxColumn colBarcode;
        protected DataGridViewTextBoxColumn colUnit;
        protected DataGridViewTextBoxColumn colNum;
        protected DataGridViewTextBoxColumn colCost;
        protected DataGridViewTextBoxColumn colPrice1;
        protected Panel panel2;
        protected DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        protected DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        protected DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        protected DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
        protected DataGridViewTextBoxColumn dataGridViewTextBoxColumn5;
        protected DataGridViewTextBoxColumn dataGridViewTextBoxColumn6;
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the form from three docked areas: panel1 for the fields at the top, pnlSkus for
        /// the grid and its side buttons in the middle, and the button bar at the bottom. The two
        /// search panels are added straight to the form and start hidden. btnCancel is the
        /// CancelButton, so Esc closes the dialog. The quantity, cost and price columns are typed
        /// as double. The stock combos offer "不限", which checkData accepts as no limit.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            this.pnlButtonBar = new System.Windows.Forms.TableLayoutPanel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.txtModel = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.txtBarcode = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.cmbBrand = new System.Windows.Forms.ComboBox();
            this.label9 = new System.Windows.Forms.Label();
            this.txtNote = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.chkEnable = new System.Windows.Forms.CheckBox();
            this.cmbMinStock = new System.Windows.Forms.ComboBox();
            this.label11 = new System.Windows.Forms.Label();
            this.cmbMaxStock = new System.Windows.Forms.ComboBox();
            this.label12 = new System.Windows.Forms.Label();
            this.btnResetCost = new System.Windows.Forms.Button();
            this.label14 = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.grdProducts = new System.Windows.Forms.DataGridView();
            this.colName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colBarcode = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colUnit = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colNum = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colCost = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colPrice1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menuDelRow = new System.Windows.Forms.ToolStripMenuItem();
            this.menuClearRows = new System.Windows.Forms.ToolStripMenuItem();
            this.pnlSkus = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.btnReset = new System.Windows.Forms.Button();
            this.btnEmpty = new System.Windows.Forms.Button();
            this.btnDel = new System.Windows.Forms.Button();
            this.pnlProductCell = new System.Windows.Forms.Panel();
            this.txtKeyword = new System.Windows.Forms.TextBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.pnlSearchBox = new System.Windows.Forms.Panel();
            this.listView1 = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.colPName = new System.Windows.Forms.ColumnHeader();
            this.colPModel = new System.Windows.Forms.ColumnHeader();
            this.colPStocks = new System.Windows.Forms.ColumnHeader();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.label6 = new System.Windows.Forms.Label();
            this.cmbUnit = new System.Windows.Forms.ComboBox();
            this.label18 = new System.Windows.Forms.Label();
            this.label17 = new System.Windows.Forms.Label();
            this.txtShelf = new System.Windows.Forms.TextBox();
            this.label16 = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.txtWeight = new FormatTextBox();
            this.txtCode = new FormatTextBox();
            this.txtName = new FormatTextBox();
            this.txtPrice1 = new FormatTextBox();
            this.txtPrice2 = new FormatTextBox();
            this.txtCost = new FormatTextBox();
            this.cmbCatetory = new Evmenia.DranoNo.Windows.WinForms.MyControl.ComboBoxTreeView();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn6 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.pnlButtonBar.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdProducts)).BeginInit();
            this.contextMenuStrip1.SuspendLayout();
            this.pnlSkus.SuspendLayout();
            this.panel2.SuspendLayout();
            this.pnlProductCell.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.pnlSearchBox.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlButtonBar
            // 
            this.pnlButtonBar.ColumnCount = 1;
            this.pnlButtonBar.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.pnlButtonBar.Controls.Add(this.flowLayoutPanel1, 0, 0);
            this.pnlButtonBar.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlButtonBar.Location = new System.Drawing.Point(0, 790);
            this.pnlButtonBar.Margin = new System.Windows.Forms.Padding(6);
            this.pnlButtonBar.Name = "pnlButtonBar";
            this.pnlButtonBar.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.pnlButtonBar.RowCount = 1;
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 140F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 140F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 140F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 140F));
            this.pnlButtonBar.Size = new System.Drawing.Size(1138, 140);
            this.pnlButtonBar.TabIndex = 12;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.Controls.Add(this.btnOK);
            this.flowLayoutPanel1.Controls.Add(this.btnCancel);
            this.flowLayoutPanel1.Location = new System.Drawing.Point(349, 12);
            this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(6);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(440, 116);
            this.flowLayoutPanel1.TabIndex = 0;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnOK.AutoSize = true;
            this.btnOK.Image = Evmenia.DranoNo.Windows.Properties.Resources.icon_Check;
            this.btnOK.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnOK.Location = new System.Drawing.Point(20, 20);
            this.btnOK.Margin = new System.Windows.Forms.Padding(20);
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
            this.btnCancel.Image = Evmenia.DranoNo.Windows.Properties.Resources.icon_undo;
            this.btnCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCancel.Location = new System.Drawing.Point(240, 20);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(20);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(180, 76);
            this.btnCancel.TabIndex = 12;
            this.btnCancel.TabStop = false;
            this.btnCancel.Text = "取消(&C)";
            this.btnCancel.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(76, 82);
            this.label2.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(106, 24);
            this.label2.TabIndex = 5;
            this.label2.Text = "产品名称";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(76, 28);
            this.label5.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(106, 24);
            this.label5.TabIndex = 8;
            this.label5.Text = "所属类别";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(582, 84);
            this.label1.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(106, 24);
            this.label1.TabIndex = 5;
            this.label1.Text = "产品编码";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(582, 134);
            this.label4.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(106, 24);
            this.label4.TabIndex = 4;
            this.label4.Text = "型　　号";
            // 
            // txtModel
            // 
            this.txtModel.BackColor = System.Drawing.SystemColors.Window;
            this.txtModel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtModel.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.txtModel.Location = new System.Drawing.Point(700, 128);
            this.txtModel.Margin = new System.Windows.Forms.Padding(6);
            this.txtModel.MaxLength = 128;
            this.txtModel.Name = "txtModel";
            this.txtModel.Size = new System.Drawing.Size(318, 35);
            this.txtModel.TabIndex = 5;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(582, 350);
            this.label7.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(106, 24);
            this.label7.TabIndex = 4;
            this.label7.Text = "成本均价";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(582, 188);
            this.label8.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(106, 24);
            this.label8.TabIndex = 4;
            this.label8.Text = "条 形 码";
            // 
            // txtBarcode
            // 
            this.txtBarcode.BackColor = System.Drawing.SystemColors.Window;
            this.txtBarcode.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtBarcode.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.txtBarcode.Location = new System.Drawing.Point(700, 180);
            this.txtBarcode.Margin = new System.Windows.Forms.Padding(6);
            this.txtBarcode.MaxLength = 128;
            this.txtBarcode.Name = "txtBarcode";
            this.txtBarcode.Size = new System.Drawing.Size(318, 35);
            this.txtBarcode.TabIndex = 8;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(76, 136);
            this.label3.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(106, 24);
            this.label3.TabIndex = 9;
            this.label3.Text = "品　　牌";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // cmbBrand
            // 
            this.cmbBrand.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.cmbBrand.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cmbBrand.FormattingEnabled = true;
            this.cmbBrand.Location = new System.Drawing.Point(194, 128);
            this.cmbBrand.Margin = new System.Windows.Forms.Padding(6);
            this.cmbBrand.Name = "cmbBrand";
            this.cmbBrand.Size = new System.Drawing.Size(316, 32);
            this.cmbBrand.TabIndex = 4;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(76, 350);
            this.label9.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(106, 24);
            this.label9.TabIndex = 4;
            this.label9.Text = "备　　注";
            // 
            // txtNote
            // 
            this.txtNote.BackColor = System.Drawing.SystemColors.Window;
            this.txtNote.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtNote.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.txtNote.Location = new System.Drawing.Point(194, 342);
            this.txtNote.Margin = new System.Windows.Forms.Padding(6);
            this.txtNote.MaxLength = 128;
            this.txtNote.Name = "txtNote";
            this.txtNote.Size = new System.Drawing.Size(318, 35);
            this.txtNote.TabIndex = 14;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(582, 26);
            this.label10.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(106, 24);
            this.label10.TabIndex = 5;
            this.label10.Text = "启用状态";
            // 
            // chkEnable
            // 
            this.chkEnable.AutoSize = true;
            this.chkEnable.Checked = true;
            this.chkEnable.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkEnable.Location = new System.Drawing.Point(700, 24);
            this.chkEnable.Margin = new System.Windows.Forms.Padding(6);
            this.chkEnable.Name = "chkEnable";
            this.chkEnable.Size = new System.Drawing.Size(138, 28);
            this.chkEnable.TabIndex = 1;
            this.chkEnable.Text = "正常启用";
            this.chkEnable.UseVisualStyleBackColor = true;
            // 
            // cmbMinStock
            // 
            this.cmbMinStock.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.cmbMinStock.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cmbMinStock.FormattingEnabled = true;
            this.cmbMinStock.Items.AddRange(new object[] {
            "0",
            "不限"});
            this.cmbMinStock.Location = new System.Drawing.Point(194, 234);
            this.cmbMinStock.Margin = new System.Windows.Forms.Padding(6);
            this.cmbMinStock.Name = "cmbMinStock";
            this.cmbMinStock.Size = new System.Drawing.Size(130, 32);
            this.cmbMinStock.TabIndex = 9;
            this.cmbMinStock.Text = "0";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(76, 242);
            this.label11.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(106, 24);
            this.label11.TabIndex = 13;
            this.label11.Text = "库存下限";
            // 
            // cmbMaxStock
            // 
            this.cmbMaxStock.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.cmbMaxStock.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cmbMaxStock.FormattingEnabled = true;
            this.cmbMaxStock.Items.AddRange(new object[] {
            "不限"});
            this.cmbMaxStock.Location = new System.Drawing.Point(400, 234);
            this.cmbMaxStock.Margin = new System.Windows.Forms.Padding(6);
            this.cmbMaxStock.Name = "cmbMaxStock";
            this.cmbMaxStock.Size = new System.Drawing.Size(110, 32);
            this.cmbMaxStock.TabIndex = 10;
            this.cmbMaxStock.Text = "不限";
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(334, 242);
            this.label12.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(58, 24);
            this.label12.TabIndex = 15;
            this.label12.Text = "上限";
            // 
            // btnResetCost
            // 
            this.btnResetCost.Location = new System.Drawing.Point(884, 340);
            this.btnResetCost.Margin = new System.Windows.Forms.Padding(6);
            this.btnResetCost.Name = "btnResetCost";
            this.btnResetCost.Size = new System.Drawing.Size(140, 46);
            this.btnResetCost.TabIndex = 16;
            this.btnResetCost.Text = "重设成本";
            this.btnResetCost.UseVisualStyleBackColor = true;
            this.btnResetCost.Visible = false;
            this.btnResetCost.Click += new System.EventHandler(this.btnResetCost_Click);
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(76, 294);
            this.label14.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(106, 24);
            this.label14.TabIndex = 4;
            this.label14.Text = "市 场 价";
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(582, 294);
            this.label15.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(106, 24);
            this.label15.TabIndex = 4;
            this.label15.Text = "批 发 价";
            // 
            // grdProducts
            // 
            this.grdProducts.AllowUserToAddRows = false;
            this.grdProducts.AllowUserToOrderColumns = true;
            this.grdProducts.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
            this.grdProducts.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grdProducts.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colName,
            this.colBarcode,
            this.colUnit,
            this.colNum,
            this.colCost,
            this.colPrice1});
            this.grdProducts.ContextMenuStrip = this.contextMenuStrip1;
            this.grdProducts.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdProducts.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.grdProducts.Location = new System.Drawing.Point(40, 0);
            this.grdProducts.Margin = new System.Windows.Forms.Padding(6);
            this.grdProducts.Name = "grdProducts";
            this.grdProducts.RowTemplate.Height = 23;
            this.grdProducts.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.grdProducts.Size = new System.Drawing.Size(1006, 378);
            this.grdProducts.TabIndex = 18;
            this.grdProducts.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.grdProducts_CellValueChanged);
            this.grdProducts.Scroll += new System.Windows.Forms.ScrollEventHandler(this.grdProducts_Scroll);
            this.grdProducts.CellLeave += new System.Windows.Forms.DataGridViewCellEventHandler(this.grdProducts_CellLeave);
			this.grdProducts.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.grdProducts_CellClick);
			this.grdProducts.CellEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.grdProducts_CellEnter);
            // 
            // colName
            // 
            this.colName.FillWeight = 80F;
            this.colName.HeaderText = "组件产品名称";
            this.colName.Name = "colName";
            this.colName.ReadOnly = true;
            this.colName.Width = 200;
            // 
            // colBarcode
            // 
            this.colBarcode.HeaderText = "规格属性";
            this.colBarcode.Name = "colBarcode";
            this.colBarcode.ReadOnly = true;
            this.colBarcode.Width = 120;
            // 
            // colUnit
            // 
            this.colUnit.FillWeight = 55F;
            this.colUnit.HeaderText = "单位";
            this.colUnit.Name = "colUnit";
            this.colUnit.ReadOnly = true;
            this.colUnit.Width = 55;
            // 
            // colNum
            // 
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.Linen;
            this.colNum.DefaultCellStyle = dataGridViewCellStyle1;
            this.colNum.HeaderText = "数量";
            this.colNum.Name = "colNum";
            this.colNum.Width = 55;
            this.colNum.ValueType = typeof(Double);
            // 
            // colCost
            // 
            this.colCost.HeaderText = "成本价";
            this.colCost.Name = "colCost";
            this.colCost.ReadOnly = true;
            this.colCost.Width = 68;
            this.colCost.ValueType = typeof(Double);
            // 
            // colPrice1
            // 
            this.colPrice1.HeaderText = "零售价";
            this.colPrice1.Name = "colPrice1";
            this.colPrice1.ReadOnly = true;
            this.colPrice1.Width = 68;
            this.colPrice1.ValueType = typeof(Double);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuDelRow,
            this.menuClearRows});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(209, 76);
            // 
            // menuDelRow
            // 
            this.menuDelRow.Name = "menuDelRow";
            this.menuDelRow.Size = new System.Drawing.Size(208, 36);
            this.menuDelRow.Text = "删除行";
            // 
            // menuClearRows
            // 
            this.menuClearRows.Name = "menuClearRows";
            this.menuClearRows.Size = new System.Drawing.Size(208, 36);
            this.menuClearRows.Text = "清空所有行";
            // 
            // pnlSkus
            // 
            this.pnlSkus.Controls.Add(this.grdProducts);
            this.pnlSkus.Controls.Add(this.panel2);
            this.pnlSkus.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlSkus.Location = new System.Drawing.Point(0, 412);
            this.pnlSkus.Margin = new System.Windows.Forms.Padding(6);
            this.pnlSkus.Name = "pnlSkus";
            this.pnlSkus.Padding = new System.Windows.Forms.Padding(40, 0, 24, 0);
            this.pnlSkus.Size = new System.Drawing.Size(1138, 378);
            this.pnlSkus.TabIndex = 19;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.btnReset);
            this.panel2.Controls.Add(this.btnEmpty);
            this.panel2.Controls.Add(this.btnDel);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel2.Location = new System.Drawing.Point(1046, 0);
            this.panel2.Margin = new System.Windows.Forms.Padding(6);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(68, 378);
            this.panel2.TabIndex = 20;
            // 
            // btnReset
            // 
            this.btnReset.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnReset.Image = Evmenia.DranoNo.Windows.Properties.Resources.btn_refresh_16;
            this.btnReset.Location = new System.Drawing.Point(10, 0);
            this.btnReset.Margin = new System.Windows.Forms.Padding(6);
            this.btnReset.Name = "btnReset";
            this.btnReset.Size = new System.Drawing.Size(54, 46);
            this.btnReset.TabIndex = 19;
            this.toolTip1.SetToolTip(this.btnReset, "重置组件列表");
            this.btnReset.UseVisualStyleBackColor = true;
            this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
            // 
            // btnEmpty
            // 
            this.btnEmpty.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnEmpty.Image = Evmenia.DranoNo.Windows.Properties.Resources.btn_empty_16;
            this.btnEmpty.Location = new System.Drawing.Point(10, 118);
            this.btnEmpty.Margin = new System.Windows.Forms.Padding(6);
            this.btnEmpty.Name = "btnEmpty";
            this.btnEmpty.Size = new System.Drawing.Size(54, 46);
            this.btnEmpty.TabIndex = 19;
            this.toolTip1.SetToolTip(this.btnEmpty, "清空所有行");
            this.btnEmpty.UseVisualStyleBackColor = true;
            this.btnEmpty.Click += new System.EventHandler(this.btnEmpty_Click);
            // 
            // btnDel
            // 
            this.btnDel.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnDel.Image = Evmenia.DranoNo.Windows.Properties.Resources.btn_del_16;
            this.btnDel.Location = new System.Drawing.Point(10, 60);
            this.btnDel.Margin = new System.Windows.Forms.Padding(6);
            this.btnDel.Name = "btnDel";
            this.btnDel.Size = new System.Drawing.Size(54, 46);
            this.btnDel.TabIndex = 19;
            this.toolTip1.SetToolTip(this.btnDel, "删除选定行");
            this.btnDel.UseVisualStyleBackColor = true;
            this.btnDel.Click += new System.EventHandler(this.btnDel_Click);
            // 
            // pnlProductCell
            // 
            this.pnlProductCell.BackColor = System.Drawing.Color.White;
            this.pnlProductCell.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlProductCell.Controls.Add(this.txtKeyword);
            this.pnlProductCell.Controls.Add(this.pictureBox1);
            this.pnlProductCell.Location = new System.Drawing.Point(76, 478);
            this.pnlProductCell.Margin = new System.Windows.Forms.Padding(6);
            this.pnlProductCell.Name = "pnlProductCell";
            this.pnlProductCell.Padding = new System.Windows.Forms.Padding(4);
            this.pnlProductCell.Size = new System.Drawing.Size(398, 42);
            this.pnlProductCell.TabIndex = 4;
            this.pnlProductCell.Visible = false;
            // 
            // txtKeyword
            // 
            this.txtKeyword.BackColor = System.Drawing.SystemColors.Window;
            this.txtKeyword.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtKeyword.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtKeyword.Font = new System.Drawing.Font("宋体", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.txtKeyword.ForeColor = System.Drawing.SystemColors.WindowFrame;
            this.txtKeyword.Location = new System.Drawing.Point(4, 4);
            this.txtKeyword.Margin = new System.Windows.Forms.Padding(6);
            this.txtKeyword.Name = "txtKeyword";
            this.txtKeyword.Size = new System.Drawing.Size(356, 31);
            this.txtKeyword.TabIndex = 0;
            this.txtKeyword.TextChanged += new System.EventHandler(this.txtKeyword_TextChanged);
            this.txtKeyword.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtKeyword_KeyDown);
            this.txtKeyword.Leave += new System.EventHandler(this.txtKeyword_Leave);
			this.txtKeyword.Enter += new System.EventHandler(this.txtKeyword_Enter);
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Right;
            this.pictureBox1.Image = Evmenia.DranoNo.Windows.Properties.Resources.btn_search_161;
            this.pictureBox1.Location = new System.Drawing.Point(360, 4);
            this.pictureBox1.Margin = new System.Windows.Forms.Padding(6);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(32, 32);
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // pnlSearchBox
            // 
            this.pnlSearchBox.BackColor = System.Drawing.Color.White;
            this.pnlSearchBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlSearchBox.Controls.Add(this.listView1);
            this.pnlSearchBox.Location = new System.Drawing.Point(76, 522);
            this.pnlSearchBox.Margin = new System.Windows.Forms.Padding(6);
            this.pnlSearchBox.Name = "pnlSearchBox";
            this.pnlSearchBox.Size = new System.Drawing.Size(788, 258);
            this.pnlSearchBox.TabIndex = 20;
            this.pnlSearchBox.Visible = false;
            // 
            // listView1
            // 
            this.listView1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.colPName,
            this.colPModel,
            this.colPStocks});
            this.listView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listView1.FullRowSelect = true;
            this.listView1.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listView1.Location = new System.Drawing.Point(0, 0);
            this.listView1.Margin = new System.Windows.Forms.Padding(6);
            this.listView1.MultiSelect = false;
            this.listView1.Name = "listView1";
            this.listView1.ShowGroups = false;
            this.listView1.Size = new System.Drawing.Size(786, 256);
            this.listView1.TabIndex = 0;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = System.Windows.Forms.View.Details;
            this.listView1.Leave += new System.EventHandler(this.listView1_Leave);
            this.listView1.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.listView1_PreviewKeyDown);
            this.listView1.Click += new System.EventHandler(this.listView1_Click);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "编号";
            this.columnHeader1.Width = 70;
            // 
            // colPName
            // 
            this.colPName.Text = "产品名称";
            this.colPName.Width = 190;
            // 
            // colPModel
            // 
            this.colPModel.Text = "型号";
            this.colPModel.Width = 50;
            // 
            // colPStocks
            // 
            this.colPStocks.Text = "库存";
            this.colPStocks.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(76, 188);
            this.label6.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(106, 24);
            this.label6.TabIndex = 4;
            this.label6.Text = "计量单位";
            // 
            // cmbUnit
            // 
            this.cmbUnit.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.cmbUnit.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cmbUnit.FormattingEnabled = true;
            this.cmbUnit.Items.AddRange(new object[] {
            "组合",
            "件",
            "个",
            "双",
            "箱",
            "只",
            "张",
            "台",
            "部",
            "套",
            "包",
            "条",
            "支",
            "千克",
            "克",
            "吨",
            "米",
            "厘米",
            "平方米"});
            this.cmbUnit.Location = new System.Drawing.Point(194, 180);
            this.cmbUnit.Margin = new System.Windows.Forms.Padding(6);
            this.cmbUnit.Name = "cmbUnit";
            this.cmbUnit.Size = new System.Drawing.Size(130, 32);
            this.cmbUnit.TabIndex = 6;
            this.cmbUnit.Text = "组合";
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.Location = new System.Drawing.Point(480, 190);
            this.label18.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(34, 24);
            this.label18.TabIndex = 22;
            this.label18.Text = "kg";
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(334, 190);
            this.label17.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(58, 24);
            this.label17.TabIndex = 21;
            this.label17.Text = "重量";
            // 
            // txtShelf
            // 
            this.txtShelf.BackColor = System.Drawing.SystemColors.Window;
            this.txtShelf.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtShelf.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.txtShelf.Location = new System.Drawing.Point(700, 232);
            this.txtShelf.Margin = new System.Windows.Forms.Padding(6);
            this.txtShelf.MaxLength = 128;
            this.txtShelf.Name = "txtShelf";
            this.txtShelf.Size = new System.Drawing.Size(318, 35);
            this.txtShelf.TabIndex = 11;
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(582, 240);
            this.label16.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(106, 24);
            this.label16.TabIndex = 24;
            this.label16.Text = "货架编号";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.label5);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.txtShelf);
            this.panel1.Controls.Add(this.label4);
            this.panel1.Controls.Add(this.label16);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.txtWeight);
            this.panel1.Controls.Add(this.label10);
            this.panel1.Controls.Add(this.label18);
            this.panel1.Controls.Add(this.label6);
            this.panel1.Controls.Add(this.label17);
            this.panel1.Controls.Add(this.txtCode);
            this.panel1.Controls.Add(this.label7);
            this.panel1.Controls.Add(this.label8);
            this.panel1.Controls.Add(this.txtName);
            this.panel1.Controls.Add(this.label9);
            this.panel1.Controls.Add(this.txtPrice1);
            this.panel1.Controls.Add(this.txtModel);
            this.panel1.Controls.Add(this.txtPrice2);
            this.panel1.Controls.Add(this.label14);
            this.panel1.Controls.Add(this.btnResetCost);
            this.panel1.Controls.Add(this.txtCost);
            this.panel1.Controls.Add(this.cmbCatetory);
            this.panel1.Controls.Add(this.label15);
            this.panel1.Controls.Add(this.cmbMinStock);
            this.panel1.Controls.Add(this.txtBarcode);
            this.panel1.Controls.Add(this.cmbMaxStock);
            this.panel1.Controls.Add(this.txtNote);
            this.panel1.Controls.Add(this.label12);
            this.panel1.Controls.Add(this.cmbUnit);
            this.panel1.Controls.Add(this.label11);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.chkEnable);
            this.panel1.Controls.Add(this.cmbBrand);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Margin = new System.Windows.Forms.Padding(6);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(1138, 412);
            this.panel1.TabIndex = 26;
            // 
            // txtWeight
            // 
            this.txtWeight.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtWeight.Location = new System.Drawing.Point(400, 182);
            this.txtWeight.Margin = new System.Windows.Forms.Padding(6);
            this.txtWeight.Match = "num+";
            this.txtWeight.MatchMessage = "格式错误，请重输";
            this.txtWeight.MustInput = false;
            this.txtWeight.Name = "txtWeight";
            this.txtWeight.NoInputMessage = "请输入";
            this.txtWeight.Size = new System.Drawing.Size(78, 35);
            this.txtWeight.TabIndex = 7;
            this.txtWeight.Text = "0";
            // 
            // txtCode
            // 
            this.txtCode.BackColor = System.Drawing.Color.Linen;
            this.txtCode.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtCode.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.txtCode.Location = new System.Drawing.Point(700, 74);
            this.txtCode.Margin = new System.Windows.Forms.Padding(6);
            this.txtCode.Match = "";
            this.txtCode.MatchMessage = "格式错误，请重输";
            this.txtCode.MaxLength = 128;
            this.txtCode.MustInput = true;
            this.txtCode.Name = "txtCode";
            this.txtCode.NoInputMessage = "请输入";
            this.txtCode.Size = new System.Drawing.Size(318, 35);
            this.txtCode.TabIndex = 3;
            // 
            // txtName
            // 
            this.txtName.BackColor = System.Drawing.Color.Linen;
            this.txtName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtName.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.txtName.Location = new System.Drawing.Point(194, 74);
            this.txtName.Margin = new System.Windows.Forms.Padding(6);
            this.txtName.Match = "";
            this.txtName.MatchMessage = "格式错误，请重输";
            this.txtName.MaxLength = 128;
            this.txtName.MustInput = true;
            this.txtName.Name = "txtName";
            this.txtName.NoInputMessage = "请输入";
            this.txtName.Size = new System.Drawing.Size(318, 35);
            this.txtName.TabIndex = 2;
            // 
            // txtPrice1
            // 
            this.txtPrice1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtPrice1.Location = new System.Drawing.Point(196, 286);
            this.txtPrice1.Margin = new System.Windows.Forms.Padding(6);
            this.txtPrice1.Match = "num+";
            this.txtPrice1.MatchMessage = "格式错误，请重输";
            this.txtPrice1.MustInput = false;
            this.txtPrice1.Name = "txtPrice1";
            this.txtPrice1.NoInputMessage = "请输入";
            this.txtPrice1.Size = new System.Drawing.Size(316, 35);
            this.txtPrice1.TabIndex = 12;
            this.txtPrice1.Text = "0";
            // 
            // txtPrice2
            // 
            this.txtPrice2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtPrice2.Location = new System.Drawing.Point(702, 286);
            this.txtPrice2.Margin = new System.Windows.Forms.Padding(6);
            this.txtPrice2.Match = "num+";
            this.txtPrice2.MatchMessage = "格式错误，请重输";
            this.txtPrice2.MustInput = false;
            this.txtPrice2.Name = "txtPrice2";
            this.txtPrice2.NoInputMessage = "请输入";
            this.txtPrice2.Size = new System.Drawing.Size(316, 35);
            this.txtPrice2.TabIndex = 13;
            this.txtPrice2.Text = "0";
            // 
            // txtCost
            // 
            this.txtCost.BackColor = System.Drawing.SystemColors.Window;
            this.txtCost.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtCost.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.txtCost.Location = new System.Drawing.Point(700, 342);
            this.txtCost.Margin = new System.Windows.Forms.Padding(6);
            this.txtCost.Match = "num+";
            this.txtCost.MatchMessage = "格式错误，请重输";
            this.txtCost.MaxLength = 128;
            this.txtCost.MustInput = false;
            this.txtCost.Name = "txtCost";
            this.txtCost.NoInputMessage = "请输入";
            this.txtCost.Size = new System.Drawing.Size(178, 35);
            this.txtCost.TabIndex = 15;
            this.txtCost.Text = "0";
            // 
            // cmbCatetory
            // 
            this.cmbCatetory.DropDownHeight = 150;
            this.cmbCatetory.FormattingEnabled = true;
            this.cmbCatetory.IntegralHeight = false;
            this.cmbCatetory.Location = new System.Drawing.Point(194, 22);
            this.cmbCatetory.Margin = new System.Windows.Forms.Padding(6);
            this.cmbCatetory.Name = "cmbCatetory";
            this.cmbCatetory.Size = new System.Drawing.Size(316, 32);
            this.cmbCatetory.TabIndex = 0;
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.FillWeight = 80F;
            this.dataGridViewTextBoxColumn1.HeaderText = "组件产品名称";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            this.dataGridViewTextBoxColumn1.Width = 200;
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.HeaderText = "规格属性";
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.ReadOnly = true;
            this.dataGridViewTextBoxColumn2.Width = 120;
            // 
            // dataGridViewTextBoxColumn3
            // 
            this.dataGridViewTextBoxColumn3.FillWeight = 55F;
            this.dataGridViewTextBoxColumn3.HeaderText = "单位";
            this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            this.dataGridViewTextBoxColumn3.ReadOnly = true;
            this.dataGridViewTextBoxColumn3.Width = 55;
            // 
            // dataGridViewTextBoxColumn4
            // 
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.Linen;
            this.dataGridViewTextBoxColumn4.DefaultCellStyle = dataGridViewCellStyle2;
            this.dataGridViewTextBoxColumn4.HeaderText = "数量";
            this.dataGridViewTextBoxColumn4.Name = "dataGridViewTextBoxColumn4";
            this.dataGridViewTextBoxColumn4.Width = 55;
            // 
            // dataGridViewTextBoxColumn5
            // 
            this.dataGridViewTextBoxColumn5.HeaderText = "成本价";
            this.dataGridViewTextBoxColumn5.Name = "dataGridViewTextBoxColumn5";
            this.dataGridViewTextBoxColumn5.ReadOnly = true;
            this.dataGridViewTextBoxColumn5.Width = 68;
            // 
            // dataGridViewTextBoxColumn6
            // 
            this.dataGridViewTextBoxColumn6.HeaderText = "零售价";
            this.dataGridViewTextBoxColumn6.Name = "dataGridViewTextBoxColumn6";
            this.dataGridViewTextBoxColumn6.ReadOnly = true;
            this.dataGridViewTextBoxColumn6.Width = 68;
            // 
            // FrmComponentBasic
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(12F, 24F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(1138, 930);
            this.Controls.Add(this.pnlProductCell);
            this.Controls.Add(this.pnlSearchBox);
            this.Controls.Add(this.pnlSkus);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.pnlButtonBar);
            this.Icon = global::Evmenia.DranoNo.Windows.Properties.Resources.app;
            this.Margin = new System.Windows.Forms.Padding(6);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmComponentBasic";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "组合产品资料 - 新增加";
            this.Load += new System.EventHandler(this.FrmComponentBasic_Load);
            this.pnlButtonBar.ResumeLayout(false);
            this.pnlButtonBar.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdProducts)).EndInit();
            this.contextMenuStrip1.ResumeLayout(false);
            this.pnlSkus.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.pnlProductCell.ResumeLayout(false);
            this.pnlProductCell.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.pnlSearchBox.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }


        protected ITabProductList parent;
        protected Product product;
        protected ProductCategory category;
        /// <summary>
        /// Set by any component edit (quantity change, pushed product, deleted or cleared rows) and
        /// reset at the end of BindProduct, so loading a product does not count as a change.
        /// </summary>
        protected bool ItemChanged;

        public Product Product {
            get { return this.product; }
            set { this.product = value; }
        }

        /// <summary>
        /// This starts one day before the cached system time and this class never reassigns it. The
        /// one-second guard in grdProducts_CellEnter therefore does not suppress the overlay.
        /// </summary>
        private DateTime setupTime = Evmenia.DranoNo.Windows.AppCache.SystemTime.AddDays(-1);

        //为了判断在执行txtKeyword.leave事件时候是否已经执行了txtKeyword.enter事件
        //如果已经执行了，则不在隐藏商品补全框，因为说明是回车导致txt的焦点被拿走了。
		private DateTime txtKeywordEnterTime = AppCache.SystemTime;

        /// <summary>
        /// Only builds the controls. No rows are added, so the row-indexing methods would find an
        /// empty grid.
        /// </summary>
        public FrmComponentBasic()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Runs InitializeComponent before hooking extra events. It then picks the starting
        /// category, builds the category tree and pre-adds 100 blank rows, because the grid does
        /// not let the user add rows.
        /// </summary>
        public FrmComponentBasic(ITabProductList from, Product product)
        {
            this.parent = from;
            this.product = product;

            this.InitializeComponent();

            if (UserSetting.UseEnterForTab) {
                // KeyPreview lets the form see key presses before the focused control does, so
                // Utility.Form_KeyPress can act on them.
                this.KeyPreview = true;
                this.KeyPress += new KeyPressEventHandler(Utility.Form_KeyPress);
            }

            this.cmbBrand.KeyDown += new KeyEventHandler(Utility.Combobox_KeyDown);
            this.cmbUnit.KeyDown += new KeyEventHandler(Utility.Combobox_KeyDown);
            this.cmbMaxStock.KeyDown += new KeyEventHandler(Utility.Combobox_KeyDown);
            this.cmbMinStock.KeyDown += new KeyEventHandler(Utility.Combobox_KeyDown);

            // With no categories the form closes and returns at once, skipping the category tree
            // and the row setup.
            if (AppCache.ProductCategoryList.Count <= 0) {
                MessageBox.Show("在管理产品前，请先创建产品类别");
                this.Close();
                return;
            }
            // A CategoryId of 1 or less is not looked up. In that case, or when the lookup finds
            // nothing, the first cached category is used.
            if (product != null && product.CategoryId > 1) {
                this.category = AppCache.GetProductCategory(product.CategoryId);
            }

            if (category == null) {
                category = AppCache.ProductCategoryList[0];
            }

            this.BindCategorys();
            // Blank rows must exist before anything is pushed, since the push methods write into
            // the current row instead of adding one. Only PushStockFormItem adds a row, and only
            // when it passes the last one.
            for (int i = 0; i < 100; i++) {
                AddRow();
            }

			// When this check returns true, cost is hidden: the cost column here, and the masked
			// text in BindProduct and dynamicCostAndWeight.
			if (Utility.CheckOperation(SystemOperation.CostPriceView)) {
				this.grdProducts.Columns[4].Visible = false;
			}
        }

		/// <summary>
		/// Installs a fresh CategoryTreeView in the combo and searches from its first root node for
		/// the current category id. If no node matches, the combo's selection is left unchanged.
		/// </summary>
		private void BindCategorys()
		{
			CategoryTreeView ctv = new CategoryTreeView();
			ctv.Dock = DockStyle.Fill;

			this.cmbCatetory.SetTreeView(ctv);
			if (category != null) {
				TreeNode tn = Utility.FindTreeNode(ctv.Nodes[0], (object)category.CategoryId);
				if (tn != null) {
					this.cmbCatetory.SetCurSelected(tn);
				}
			}
		}
 
        /// <summary>
        /// Copies the product's fields into the controls and then loads its components; product
        /// must not be null. Afterwards it hides the overlay, clears the current cell and resets
        /// ItemChanged, so the load is not counted as an edit.
        /// </summary>
        protected void BindProduct()
        {
            this.txtName.Text = product.Name;
            this.txtCode.Text = product.Code;
            this.cmbBrand.Text = product.Brand;
            this.txtModel.Text = product.Model;
            this.cmbUnit.Text = product.Unit;
			if (Utility.WeightedAverageCost) {
				this.btnResetCost.Visible = false;
			}

			if (Utility.CheckOperation(SystemOperation.CostPriceView)) {
				// The real cost is kept in Tag while the box shows the mask. checkData skips
				// format validation for exactly this masked text.
				this.txtCost.Text = "*****";
				this.txtCost.Tag = product.Cost;
				this.btnResetCost.Enabled = false;
			}
			else {
				this.txtCost.Text = product.Cost.ToString();
			}

            // A null limit is shown as "不限", the same text checkData accepts as no limit.
            if (product.MinStock != null) {
                cmbMinStock.Text = product.MinStock.Value.ToString();
            }
            else {
                cmbMinStock.Text = "不限";
            }

            if (product.MaxStock != null) {
                cmbMaxStock.Text = product.MaxStock.Value.ToString();
            }
            else {
                cmbMaxStock.Text = "不限";
            }

            this.txtPrice1.Text = product.Price1.ToString();
            this.txtPrice2.Text = product.Price2.ToString();
            this.txtBarcode.Text = product.Barcode;
			// Going through decimal keeps the output in plain digits, for example 0.00001 instead
			// of the double form 1E-05.
			this.txtWeight.Text = ((decimal)product.Weight).ToString();
			this.txtShelf.Text = product.Shelf;
            this.txtNote.Text = product.Note;
            // Enable is a string flag, and only "1" ticks the box.
            this.chkEnable.Checked = product.Enable.Equals("1");

            BindComponents();

            this.pnlProductCell.Visible = false;
            this.grdProducts.CurrentCell = null;
            ItemChanged = false;
        }


        /// <summary>
        /// Writes ComponentList into rows 0, 1, 2 and so on, using the cached products. The
        /// value-changed handler is detached during the load, so these writes neither recalculate
        /// nor set ItemChanged. A deleted component product leaves Row.Tag null, so the
        /// recalculation, the checks and GetComponentItems all skip that row.
        /// </summary>
        protected void BindComponents()
        {
            if (product.ComponentList != null) {

				bool enableSkuMode = Utility.EnableSkuMode;

                grdProducts.CellValueChanged -= new DataGridViewCellEventHandler(grdProducts_CellValueChanged);

                // After the loop the current cell moves to Rows[i], the row after the last
                // component. The list must therefore be shorter than the number of rows in the
                // grid.
                int i = 0;
                double totalCost = 0;
                foreach (Component component in product.ComponentList) {
                    Product comP = AppCache.GetProduct(component.CompItemId);
                    grdProducts.Rows[i].Cells[0].Value = comP == null ? "<此产品已删除>" : "[" + comP.Code + "]" + comP.Name;
                    grdProducts.Rows[i].Cells[4].Value = comP == null ? 0d : comP.Cost;
                    double subCost = comP == null ? 0 : comP.Cost;
                    grdProducts.Rows[i].Cells[5].Value = comP == null ? 0d : comP.Price1;

					// In SKU mode the SKU's cost and price replace the product's. The SKU code
					// goes into Cells[1].Tag even when the product or SKU no longer exists.
					if (enableSkuMode && !string.IsNullOrEmpty(component.SkuCode)) {
						if (comP != null) {
							SkuItem skuItem = AppCache.FindSkuItem(comP.SkuItems, component.SkuCode);
							if (skuItem != null) {
							    grdProducts.Rows[i].Cells[1].Value = skuItem.SkuName;
                                grdProducts.Rows[i].Cells[4].Value = skuItem.Cost;
                                subCost = skuItem.Cost;
                                grdProducts.Rows[i].Cells[5].Value = skuItem.Price1;
							}
                            else {
                                grdProducts.Rows[i].Cells[1].Value = "<此SKU已删除>";
                                subCost = 0;
                            }
						}
						grdProducts.Rows[i].Cells[1].Tag = component.SkuCode;
					}
                    else if (!string.IsNullOrEmpty(component.SpecProps)) {
                        grdProducts.Rows[i].Cells[1].Value = FrmStockQuery.BuildSpecPropsSimplifyText(component.SpecProps);
						grdProducts.Rows[i].Cells[1].Tag = DlgSelectProps.ParseKeyFromProps(Prop.ParseXml(component.SpecProps));
                    }

                    grdProducts.Rows[i].Cells[2].Value = comP == null ? "件" : comP.Unit;

                    grdProducts.Rows[i].Cells[3].Value = component.Count;
                    // Each component adds unit cost times count. For example, cost 3.5 with count
                    // 2 plus cost 10 with count 1 gives 17.
                    totalCost += subCost * component.Count;

                    grdProducts.Rows[i].Tag = comP;
                    i++;
                }

                this.grdProducts.CurrentCell = grdProducts.Rows[i].Cells[0];
                this.grdProducts.CellValueChanged += new DataGridViewCellEventHandler(grdProducts_CellValueChanged);

                // The summed cost replaces txtCost only under weighted-average costing and only
                // when cost is not hidden.
                if (Utility.WeightedAverageCost && !Utility.CheckOperation(SystemOperation.CostPriceView)) {
                    this.txtCost.Text = totalCost.ToString();
                }
            }
        }


        /// <summary>
        /// Empty here; a subclass must check and save the data.
        /// </summary>
        protected virtual void btnOK_Click(object sender, EventArgs e)
        {

        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Fills the brand combo with the CategoryName of each entry in ProductBrandList.
        /// </summary>
        private void FrmComponentBasic_Load(object sender, EventArgs e)
        {
            if (AppCache.ProductBrandList != null) {
                foreach (ProductCategory pcat in AppCache.ProductBrandList) {
                    this.cmbBrand.Items.Add(pcat.CategoryName);
                }
            }
        }

        protected virtual void btnResetCost_Click(object sender, EventArgs e)
        {
        }

        protected virtual void btnClearProp_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
        }


        /// <summary>
        /// Appends a row of six null cells and returns its index, which PushStockFormItem uses as
        /// the next row to fill.
        /// </summary>
        protected int AddRow()
        {
			return grdProducts.Rows.Add(new object[6]);
        }

        private void grdProducts_CellLeave(object sender, DataGridViewCellEventArgs e)
        {
			Utility.WriteLine("grdProducts_CellLeave");
        }

        private void grdProducts_CellClick(object sender, DataGridViewCellEventArgs e)
        {
			Utility.WriteLine("grdProducts_CellClick");
        }

        /// <summary>
        /// When column 0 is entered, the keyword overlay is placed over that cell. Entering any
        /// other column hides the overlay.
        /// </summary>
        private void grdProducts_CellEnter(object sender, DataGridViewCellEventArgs e)
        {
			Utility.WriteLine("grdProducts_CellEnter ColumnIndex:" + e.ColumnIndex);

			// Nothing happens for a read-only grid, or within one second of setupTime.
			if (this.grdProducts.ReadOnly
				|| (AppCache.SystemTime - setupTime).TotalMilliseconds <= 1000) {
				return;
			}

			if (e.ColumnIndex == 0) {
				// The cell rectangle is relative to the grid, so pnlSkus's position and its left
				// padding are added. For example, a rect at (43, 25) in pnlSkus at (0, 412) with
				// left padding 40 puts the overlay at (83, 437).
				Rectangle rect = grdProducts.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, false);
				pnlProductCell.Left = rect.Left + pnlSkus.Left + pnlSkus.Padding.Left;
                pnlProductCell.Top = rect.Top + this.grdProducts.Top + pnlSkus.Top;
				pnlProductCell.Width = rect.Width;
				this.pnlProductCell.Visible = true;

				this.pnlSearchBox.Left = this.pnlProductCell.Left;
				this.pnlSearchBox.Top = this.pnlProductCell.Top + this.pnlProductCell.Height;

                // The drop-down reopens only if it still holds matches from an earlier search.
                if (listView1.Items.Count > 0) {
                    this.pnlSearchBox.Visible = true;
                }
                else {
                    this.pnlSearchBox.Visible = false;
                }
				
				// A filled row prefills the box with its "[code]name" text. That text equals the
				// cell value, so txtKeyword_TextChanged skips searching for it.
				if (grdProducts.Rows[e.RowIndex].Tag != null) {
					txtKeyword.Text = grdProducts.Rows[e.RowIndex].Cells[0].Value.ToString();
				}
				else {
					txtKeyword.Text = "";
				}
				this.txtKeyword.Focus();
				this.txtKeyword.SelectAll();
			}
			else {
				if (pnlProductCell.Visible) {
					pnlProductCell.Visible = false;
					pnlSearchBox.Visible = false;
				}
			}
        }

        private void grdProducts_Leave(object sender, EventArgs e)
        {
			Utility.WriteLine("grdProducts_Leave");
        }

        /// <summary>
        /// Searching is skipped while the box shows exactly the current cell's value, so only real
        /// typing runs a search.
        /// </summary>
        private void txtKeyword_TextChanged(object sender, EventArgs e)
        {
			Utility.WriteLine("txtKeyword_TextChanged");
			if (this.grdProducts.CurrentCell != null
				&& this.grdProducts.CurrentCell.Value != null
				&& this.grdProducts.CurrentCell.Value.ToString().Equals(this.txtKeyword.Text)) {
				return;
			}
            refreshList();
        }

		private void txtKeyword_Enter(object sender, EventArgs e)
		{
			Utility.WriteLine("txtKeyword_Enter");
			// Entering the box reruns the search for the current text. The time stamp is used by
			// the Leave handler.
			txtKeyword_TextChanged(sender, e);
			this.txtKeywordEnterTime = AppCache.SystemTime;
		}

		private void txtKeyword_Leave(object sender, EventArgs e)
		{
			Utility.WriteLine("txtKeyword_Leave, listView1.Focused:" + listView1.Focused);
			if ((AppCache.SystemTime - this.txtKeywordEnterTime).TotalMilliseconds <= 100) {
				this.txtKeyword.Focus();
				return;
			}
			// The list stays open when focus has moved into it, so the user can pick an item.
			if (!listView1.Focused) {
                pnlSearchBox.Visible = false;
			}
        }

        private void txtKeyword_KeyDown(object sender, KeyEventArgs e)
        {
			Utility.WriteLine("txtKeyword_KeyDown:" + e.KeyCode);
            // The Down arrow moves focus into the list with the first match selected.
            if (e.KeyCode.Equals(Keys.Down) && listView1.Items.Count > 0) {
                ActiveControl = listView1;
                listView1.Items[0].Selected = true;
                pnlSearchBox.Visible = true;
                listView1.Focus();
            }
            else if (e.KeyCode.Equals(Keys.Return) && listView1.Items.Count == 1 && txtKeyword.Text.Trim().Length > 0) {
                

                // This local shadows the product field. Here it is the single match, not the
                // product being edited.
                Product product = listView1.Items[0].Tag as Product;

                if (Utility.MatchBarcode(product.Barcode.ToLower(), this.txtKeyword.Text.Trim().ToLower())) {
                    ///正常输入了商品编码时检查
                    this.txtKeyword.Text = string.Empty;
                    this.pnlSearchBox.Visible = false;

                    bool existed = false;
                    // The && pairs bind before the ||. A product with no SKU items in SKU mode, or
                    // with no SpecProps otherwise, that is already in a row has that row's
                    // quantity raised by 1 (for example 2 becomes 3) instead of getting a new row.
                    if(Utility.EnableSkuMode && product.SkuItems == null
                        || !Utility.EnableSkuMode && string.IsNullOrEmpty(product.SpecProps)){
                        for (int i = 0; i < grdProducts.Rows.Count; i++) {
                            Product p = grdProducts.Rows[i].Tag as Product;
                            if (p != null && p.ItemId == product.ItemId) {
                                grdProducts.Rows[i].Cells[3].Value = Utility.ParseDouble(grdProducts.Rows[i].Cells[3].Value.ToString()) + 1;
                                existed = true;
                                break;
                            }
                        }
                    }
                    // A new product goes through PushProudctToRow, which may still open a SKU or
                    // properties dialog.
                    if (!existed) {
                        PushProudctToRow(product);
                    }
                }
                else if(product.SkuItems!=null)
                {
                    ///用户输入的条码可能不是商品的编码，而是sku条码
                    SkuItem skuItem = AppCache.FindSkuByBarcode(product.SkuItems, this.txtKeyword.Text.Trim());
                    // The keyword matched a SKU barcode. A row with the same product and the same
                    // SKU code gets +1; otherwise a new row with quantity 1 is written.
                    if (skuItem != null) {
                        this.txtKeyword.Text = string.Empty;
                        this.pnlSearchBox.Visible = false;

                        bool existed = false;
                        for (int i = 0; i < grdProducts.Rows.Count; i++) {
                            Product p = grdProducts.Rows[i].Tag as Product;
                            if (p != null && p.ItemId == product.ItemId)
                            {
                                string skuKey = grdProducts.Rows[i].Cells[1].Tag as string;
                                if(skuKey!=null && skuKey.Equals(skuItem.SkuCode)){
                                    grdProducts.Rows[i].Cells[3].Value = Utility.ParseDouble(grdProducts.Rows[i].Cells[3].Value.ToString()) + 1;
                                    existed = true;
                                    break;
                                }
                            }
                        }

                        if(!existed){
                            PushStockFormItem(product, skuItem.SkuCode,BuildSalePropsText(product.SkuItems,skuItem.SkuCode),1);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The overlay's position was computed from the cell's rectangle, so scrolling hides it
        /// instead of leaving it over the wrong row.
        /// </summary>
        private void grdProducts_Scroll(object sender, ScrollEventArgs e)
        {
			Utility.WriteLine("grdProducts_Scroll");
            if (pnlProductCell.Visible) {
                pnlProductCell.Visible = false;
                pnlSearchBox.Visible = false;
            }
        }

        private void grdProducts_Enter(object sender, EventArgs e)
        {
			Utility.WriteLine("grdProducts_Enter");
        }

        /// <summary>
        /// Only edits to the quantity column recalculate the totals and mark the form as changed.
        /// </summary>
        protected void grdProducts_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
			if(e.ColumnIndex == 3){
				dynamicCostAndWeight();
				ItemChanged = true;
			}
        }
		
		/// <summary>
		/// Rebuilds the match list from the keyword and hides it when there is no result list or
		/// the overlay is not showing. The height fits at most five rows: 25 plus 17 per row, so 3
		/// matches give 76, 8 matches give 110 and 0 matches give 25. A horizontal scroll bar adds
		/// 20.
		/// </summary>
		private void refreshList()
		{
            listView1.Items.Clear();
            List<Product> items = AppCache.FindProducts(txtKeyword.Text, 0, 500);
			if (items == null || !pnlProductCell.Visible) {
                pnlSearchBox.Visible = false;
				return;
			}
			this.pnlSearchBox.Visible = true;
			foreach (Product item in items) {
				addItemToList(item);
			}
			int visibleItems = items.Count > 5 ? 5 : items.Count;
			pnlSearchBox.Height = 25 + visibleItems * 17;
			if (FrmPutInBasic.HasHorizontalScroll(this.listView1)) {
				pnlSearchBox.Height += 20;
			}
        }

        /// <summary>
        /// Each item shows code, name, model and current stock. Its Tag carries the Product that
        /// the pick handlers pass to PushProudctToRow.
        /// </summary>
        private void addItemToList(Product item)
        {
            ListViewItem lvi = new ListViewItem(new string[] { item.Code, item.Name, item.Model, item.CurrStock.ToString() });
            lvi.Name = "item_" + item.ItemId;
            lvi.Tag = item;
            listView1.Items.Add(lvi);
        }

        private void listView1_Click(object sender, EventArgs e)
        {
			Utility.WriteLine("listView1_Click");
            // MultiSelect is off, so SelectedItems[0] is the only selection.
            if (listView1.SelectedIndices.Count > 0) {
                PushProudctToRow(listView1.SelectedItems[0].Tag as Product);
            }
        }

        private void listView1_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
			Utility.WriteLine("listView1_PreviewKeyDown:" + e.KeyCode + "," + (int)e.KeyCode);
            if (e.KeyCode == Keys.Return && listView1.SelectedIndices.Count > 0) {
                PushProudctToRow(listView1.SelectedItems[0].Tag as Product);
            }
        }

        private void listView1_Leave(object sender, EventArgs e)
        {
			Utility.WriteLine("listView1_Leave");
            this.pnlSearchBox.Visible = false;
        }

        /// <summary>
        /// Puts a picked product into the current row, or into row 0 when no row is current.
        /// Products with SKU items (SKU mode) or parsed sale properties (otherwise) go through a
        /// dialog. Other products are written with quantity 1, and then the totals are
        /// recalculated.
        /// </summary>
        private void PushProudctToRow(Product product)
        {
			// Sale properties are parsed once and cached on the product before the test below
			// reads SalePropsValidOptions.
			if (!Utility.EnableSkuMode && product.SalePropsValidOptions == null) {
				Utility.ParseSaleProps(product);
			}

			int i = 0;
			if (grdProducts.CurrentRow != null) {
				i = grdProducts.CurrentRow.Index;
			}
            else {
                grdProducts.CurrentCell =  grdProducts.Rows[i].Cells[0];
            }

            if (Utility.EnableSkuMode && product.SkuItems != null
                || !Utility.EnableSkuMode && product.SalePropsValidOptions != null ){
                //SKU模式
                this.pnlSearchBox.Visible = false;

				if (Utility.EnableSkuMode) {
					ShowSkusDialog(product);
				}
				else{
					ShowPropsDialog(product);
				}
            }
            else {
                // The handler is detached so that writing the quantity does not recalculate in the
                // middle of the fill. The single call at the end does it once.
                grdProducts.CellValueChanged -= new DataGridViewCellEventHandler(grdProducts_CellValueChanged);
                grdProducts.CurrentRow.Cells[0].Value = "[" + product.Code + "]" + product.Name;
                grdProducts.CurrentRow.Cells[1].Value = null;
                grdProducts.CurrentRow.Cells[1].Tag = null;
                grdProducts.CurrentRow.Cells[2].Value = product.Unit;
                grdProducts.CurrentRow.Cells[3].Value = 1d;
                grdProducts.CurrentRow.Cells[4].Value = product.Cost;
                grdProducts.CurrentRow.Cells[5].Value = product.Price1;
                grdProducts.EndEdit();
                grdProducts.CurrentRow.Tag = product;

                // Moving to the next row's first cell and entering edit fires CellEnter, which
                // reopens the keyword box there. On the last row focus stays, because this path
                // adds no row.
                if (i < grdProducts.Rows.Count - 1) {
                    grdProducts.CurrentCell = grdProducts.Rows[i + 1].Cells[0];
                    grdProducts.BeginEdit(true);
                }
                ItemChanged = true;
                grdProducts.CellValueChanged += new DataGridViewCellEventHandler(grdProducts_CellValueChanged);
            }

			dynamicCostAndWeight();
        }

        /// <summary>
        /// Opens the properties picker for the current row and returns whether the user pressed OK.
        /// Each chosen key with a positive quantity is pushed, and each push moves the current row
        /// down, so several keys fill consecutive rows.
        /// </summary>
        private bool ShowPropsDialog(Product product)
        {
            if (product == null) {
                return false; ;
            }
            if (product.SalePropsValidOptions == null) {
                return false; ;
            }
            DlgSelectProps dlg = new DlgSelectProps(product, !this.btnOK.Visible);
            dlg.Title = product.Name;
            double usedQty = 0;
            // A row that already has a key preloads the dialog. For example, key K with quantity 3
            // gives Result {K: 3} and Total 3.
            if (grdProducts.CurrentRow.Cells[1].Tag != null) {
                usedQty = Utility.ParseDouble(grdProducts.CurrentRow.Cells[3].Value.ToString());
                Dictionary<string, double> skus = new Dictionary<string, double>();
                skus[(string)grdProducts.CurrentRow.Cells[1].Tag] = usedQty;
                dlg.Result = skus;
            }

            dlg.Total = usedQty;
            dlg.Price = product.Cost;
            dlg.HiddenPrice = Utility.CheckOperation(SystemOperation.CostPriceView);
            dlg.WareHouseId = 0;
            dlg.IoType = StorageIO.Out;
            if (dlg.ShowDialog(this) == DialogResult.OK) {
                grdProducts.CellValueChanged -= new DataGridViewCellEventHandler(grdProducts_CellValueChanged);

                foreach (string key in dlg.Result.Keys) {
                    if (dlg.Result[key] > 0) {
                        PushStockFormItem(product, key, BuildSalePropsText(key), dlg.Result[key]);
                    }
                }

                grdProducts.CellValueChanged += new DataGridViewCellEventHandler(grdProducts_CellValueChanged);
                return true;
            }
            return false;
        }




        /// <summary>
        /// Works like ShowPropsDialog, but its results hold arrays and only element 0, the
        /// quantity, is read back.
        /// </summary>
        private bool ShowSkusDialog(Product product)
        {
            if (product == null) {
                return false; ;
            }
            if (product.SkuItems == null) {
                return false; ;
            }
            DlgSelectSkus dlg = new DlgSelectSkus(product, !this.btnOK.Visible);
            dlg.Title = product.Name;

            double usedQty = 0;
            if (grdProducts.CurrentRow.Cells[1].Tag != null)
            {
                usedQty = Utility.ParseDouble(grdProducts.CurrentRow.Cells[3].Value.ToString());
                Dictionary<string, double[]> skus = new Dictionary<string, double[]>();
                skus[(string)grdProducts.CurrentRow.Cells[1].Tag] = new double[]{usedQty,int.MinValue};
                dlg.Result = skus;
            }

            dlg.TotalNum = usedQty;
            dlg.WareHouseId = 0;
            dlg.IoType = StorageIO.Out;
			dlg.PriceType = 0;
			dlg.HiddenPrice = Utility.CheckOperation(SystemOperation.CostPriceView);
            if (dlg.ShowDialog(this) == DialogResult.OK) {
                foreach (string key in dlg.Result.Keys) {
                    if(dlg.Result[key][0] >0){
						PushStockFormItem(product, key, BuildSalePropsText(product.SkuItems, key), dlg.Result[key][0]);
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Writes one product and variant into the current row and commits the edit. It then moves
        /// the current cell to column 0 of the next row, so repeated calls fill rows one after
        /// another.
        /// </summary>
        private void PushStockFormItem(Product product, string key, string propsText, double quantity)
        {
				grdProducts.CurrentRow.Cells[0].Value = "[" + product.Code + "]" + product.Name;
				grdProducts.CurrentRow.Cells[1].Value = propsText;
				grdProducts.CurrentRow.Cells[1].Tag = key;
				grdProducts.CurrentRow.Cells[2].Value = product.Unit;
				grdProducts.CurrentRow.Cells[3].Value = quantity;
				grdProducts.CurrentRow.Cells[4].Value = product.Cost;
				grdProducts.CurrentRow.Cells[5].Value = product.Price1;

                // In SKU mode, the found SKU's cost and price replace the product's values just
                // written.
                if (Utility.EnableSkuMode && !string.IsNullOrEmpty(key))
                {
                    SkuItem skuItem = AppCache.FindSkuItem(product.SkuItems, key);
                    if (skuItem != null)
                    {
                        grdProducts.CurrentRow.Cells[4].Value = skuItem.Cost;
                        grdProducts.CurrentRow.Cells[5].Value = skuItem.Price1;
                    }
                }

            grdProducts.EndEdit();

            grdProducts.CurrentRow.Tag = product;

            // Focus returns to the grid, since the dialogs or the keyword box may have held it.
            this.ActiveControl = this.grdProducts;

			// Past the last row a new row is appended. For example, on row 99 of 100 the next
			// index is 100, which is not less than the count, so AddRow returns 100.
			int nextIndex = grdProducts.CurrentRow.Cells[0].RowIndex + 1;
			if (nextIndex >= grdProducts.Rows.Count) {
				nextIndex = AddRow();
			}

            grdProducts.CurrentCell = grdProducts.Rows[nextIndex].Cells[0];
            ItemChanged = true;
        }

        /// <summary>
        /// Removes each "name=" part and every double quote, then turns commas into spaces. For
        /// example, color="red",size="L" becomes red L.
        /// </summary>
        private static string BuildSalePropsText(string props)
        {
            Regex regex = new Regex("([^=,]+)=|\"");
            return regex.Replace(props, "").Replace(",", " ");
        }
        /// <summary>
        /// Returns the SKU's display name, or null when the code is not found among the skus.
        /// </summary>
        private static string BuildSalePropsText(List<SkuItem> skus, string skuCode)
        {
            SkuItem sku = AppCache.FindSkuItem(skus, skuCode);
            if (sku == null) return null;
            return sku.SkuName;
        }

		/// <summary>
		/// Sums cost and weight over rows that have a product and a quantity above 0. A SKU code
		/// that is no longer found adds no cost but still adds weight. For example, A (cost 5,
		/// weight 0.2, qty 2) plus B (cost 1.5, weight 0.1, qty 4) gives cost 16 and weight 0.8.
		/// </summary>
		protected void dynamicCostAndWeight()
		{
			double totalCost = 0d;
            double totalWeight = 0d;
			for (int i = 0; i < grdProducts.Rows.Count; i++) {
                if (grdProducts.Rows[i].Tag != null && grdProducts.Rows[i].Cells[3].Value != null) {

                    double qty = Utility.ParseDouble(grdProducts.Rows[i].Cells[3].Value.ToString());
					if(qty >0){
						Product product = grdProducts.Rows[i].Tag as Product;

						if (Utility.EnableSkuMode && !string.IsNullOrEmpty((string)grdProducts.Rows[i].Cells[1].Tag)) {
							string skusKey = (string)grdProducts.Rows[i].Cells[1].Tag;
							SkuItem skuItem = AppCache.FindSkuItem(product.SkuItems, skusKey);
							if (skuItem != null) {
								totalCost += skuItem.Cost * qty;
							}
						}
						else {
							totalCost += product.Cost * qty;
						}
						totalWeight += product.Weight * qty;
					}
                }
			}

			// With cost hidden, the total is stored in Tag behind the mask, as in BindProduct.
			if (Utility.CheckOperation(SystemOperation.CostPriceView)) {
				txtCost.Text = "*****";
				txtCost.Tag = totalCost;
			}
			else {
				txtCost.Text = totalCost.ToString();
			}
            // Converting double to decimal keeps at most 15 significant digits, so a sum such as
            // 0.30000000000000004 prints as 0.3.
            txtWeight.Text = ((decimal)totalWeight).ToString();
		}

        protected virtual void btnReset_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Removes the current row outright, so the grid gets shorter. It then clears the current
        /// cell and recalculates the totals.
        /// </summary>
        protected virtual void btnDel_Click(object sender, EventArgs e)
        {
			if (this.grdProducts.CurrentRow != null) {
				grdProducts.Rows.Remove(grdProducts.CurrentRow);
                ItemChanged = true;
				this.grdProducts.CurrentCell = null;
				dynamicCostAndWeight();
			}
        }

        /// <summary>
        /// Rebuilds the 100 blank rows. Setting the current cell to row 0 fires CellEnter, which
        /// opens the keyword box there.
        /// </summary>
        protected virtual void btnEmpty_Click(object sender, EventArgs e)
        {
			grdProducts.Rows.Clear();
			for (int i = 0; i < 100; i++) {
				AddRow();
			}
            grdProducts.CurrentCell = grdProducts.Rows[0].Cells[0];
            ItemChanged = true;
			dynamicCostAndWeight();
        }

        /// <summary>
        /// Checks the fields in order and stops at the first failure, which gets focus or a tooltip
        /// and makes the method return false. Name and code are required. Weight, cost and prices
        /// are checked only when not empty. Each stock limit must be "不限" or match the "num"
        /// pattern. The component rows are checked next, and a new product whose code already
        /// exists needs the user's confirmation.
        /// </summary>
        protected bool checkData()
        {
			if (this.cmbCatetory.Tag == null || (int)this.cmbCatetory.Tag <= 2) {
                Utility.ShowToolTip(this.cmbCatetory, "请选择类别", ToolTipIcon.Info);
                this.cmbCatetory.Focus();
                return false;
            }

			if (!this.txtName.Validate()) {
				this.txtName.Focus();
				return false;
			}

			if (!this.txtCode.Validate()) {
				this.txtCode.Focus();
				return false;
			}

            if (txtWeight.Text.Length > 0 && !txtWeight.Validate(true)) {
                txtWeight.Focus();
                return false;
            }

            if (cmbMinStock.Text.Length <= 0) {
                Utility.ShowToolTip(cmbMinStock, "请输入", ToolTipIcon.Info);
                cmbMinStock.Focus();
                return false;
            }
            if (!cmbMinStock.Text.Equals("不限")) {
                Regex rx = new Regex(FormatTextBox.matchExpSet["num"]);
                if (!rx.IsMatch(cmbMinStock.Text)) {
                    Utility.ShowToolTip(cmbMinStock, "格式错误", ToolTipIcon.Info);
                    cmbMinStock.Focus();
                    return false;
                }
            }
            if (cmbMaxStock.Text.Length <= 0) {
                Utility.ShowToolTip(cmbMaxStock, "请输入", ToolTipIcon.Info);
                cmbMaxStock.Focus();
                return false;
            }
            if (!cmbMaxStock.Text.Equals("不限")) {
                Regex rx = new Regex(FormatTextBox.matchExpSet["num"]);
                if (!rx.IsMatch(cmbMaxStock.Text)) {
                    Utility.ShowToolTip(cmbMaxStock, "格式错误", ToolTipIcon.Info);
                    cmbMaxStock.Focus();
                    return false;
                }
            }

            // The masked "*****" text bypasses validation only while cost is hidden; any other
            // text must pass the format check.
            if (txtCost.Text.Length > 0) {
                if (!(Utility.CheckOperation(SystemOperation.CostPriceView) 
                     && txtCost.Text.Equals("*****") ) ) {
                        if (!txtCost.Validate(true)) {
                            txtCost.Focus();
                            return false;
                        }
                }
            }

            if (txtPrice1.Text.Length > 0 && !txtPrice1.Validate(true)) {
                txtPrice1.Focus();
                return false;
            }
            if (txtPrice2.Text.Length > 0 && !txtPrice2.Validate(true)) {
                txtPrice2.Focus();
                return false;
            }

			if (!CheckComponentRows()) {
				return false;
			}

			//重名检查
			if (Product == null || Product.ItemId <= 0) {
				Product _product = AppCache.GetProductByCode(txtCode.Text.Trim());
				if (_product != null) {
					if (Utility.ShowConfirmDialog("编码为\"" + txtCode.Text.Trim() + "\"的产品资料已存在，确认要建重复的产品吗？")) {
					    return true;
					}
					return false;
				}
			}

            return true;
        }

		/// <summary>
		/// Every row with a product needs a quantity above 0, and a failing row gets an ErrorText.
		/// At least one valid row is required. For example, rows with quantities 2 and 0 mark the
		/// second row, count 1 valid row and return false.
		/// </summary>
		protected bool CheckComponentRows()
		{
			bool check = true;
			int rows = 0;
			for (int i = 0; i < grdProducts.Rows.Count; i++) {
				if (grdProducts.Rows[i].Tag != null) {
                    if (grdProducts.Rows[i].Cells[3].Value == null) {
                        grdProducts.Rows[i].ErrorText = "请填写数量";
                        check = false;
                    }
                    else if (Utility.ParseDouble(grdProducts.Rows[i].Cells[3].Value.ToString()) <= 0) {
                        grdProducts.Rows[i].ErrorText = "数量格式错误";
                        check = false;
                    } else {
                        rows++;
                    }
				}
			}
			if (rows <= 0) {
				MessageBox.Show("请选择组成产品");
				check = false;
			}
			return check;
		}

		/// <summary>
		/// Builds one Component per row that has a product, with the SKU code in SKU mode or the
		/// properties turned back into XML otherwise. Run CheckComponentRows first, because a
		/// product row with an empty quantity would make Value.ToString() throw.
		/// </summary>
		protected List<Component> GetComponentItems()
		{
			List<Component> items = new List<Component>();
			for (int i = 0; i < this.grdProducts.Rows.Count; i++) {
				if (grdProducts.Rows[i].Tag != null) {
					Product p = grdProducts.Rows[i].Tag as Product;
					Component component = new Component();
                    component.OrganId = Utility.Ticket.OrganId;
                    component.CompItemId = p.ItemId;
                    component.Count = Utility.ParseDouble(grdProducts.Rows[i].Cells[3].Value.ToString());
					if (!string.IsNullOrEmpty((string)grdProducts.Rows[i].Cells[1].Tag)) {
						string propsText = (string)grdProducts.Rows[i].Cells[1].Tag;
						if (Utility.EnableSkuMode) {
							component.SkuCode = propsText;
						}
						else {
							component.SpecProps = Prop.ToXml(DlgSelectProps.ParsePropFromString(propsText));
						}
					}
					items.Add(component);
				}
			}
			return items;
		}
    }
}
