/*
 * Builds the stock-out form: header fields, product grid with a hidden search popup, a totals bar
 * and a print menu.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using XPTable.Models;
using XPTable.Editors;
using FastReport;
using Evmenia.DranoNo.DataProviders.Entities;

namespace Evmenia.DranoNo.Windows.WinForms
{
	public partial class FrmTakeOut : BasicForm
	{
        /// <summary>
        /// Most print menu items share menuPrintYUNDA_Click, so that handler must tell them apart
        /// by its sender.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 =
                new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 =
                new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 =
                new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 =
                new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 =
                new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle8 =
                new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle9 =
                new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle10 =
                new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle11 =
                new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle12 =
                new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle13 =
                new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle14 =
                new System.Windows.Forms.DataGridViewCellStyle();
            this.pnlProductCell = new System.Windows.Forms.Panel();
            this.txtKeyword = new System.Windows.Forms.TextBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.pnlSearchBox = new System.Windows.Forms.Panel();
            this.listView1 = new System.Windows.Forms.ListView();
            this.colCode = new System.Windows.Forms.ColumnHeader();
            this.colPName = new System.Windows.Forms.ColumnHeader();
            this.colPModel = new System.Windows.Forms.ColumnHeader();
            this.colPStocks = new System.Windows.Forms.ColumnHeader();
            this.grdProducts = new System.Windows.Forms.DataGridView();
            this.colName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colProps = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colUnit = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colCount = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colPrice = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colMoney = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colDisRate = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colDisMoney = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colTax = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colDelete = new System.Windows.Forms.DataGridViewButtonColumn();
            this.panel1 = new System.Windows.Forms.Panel();
            this.chkWholesale = new System.Windows.Forms.CheckBox();
            this.txtMaster = new System.Windows.Forms.ComboBox();
            this.btnAddCompany = new System.Windows.Forms.PictureBox();
            this.label1 = new System.Windows.Forms.Label();
            this.txtNode = new System.Windows.Forms.TextBox();
            this.txtDate = new System.Windows.Forms.DateTimePicker();
            this.cmbOrigin = new System.Windows.Forms.ComboBox();
            this.cmbWareHouse = new System.Windows.Forms.ComboBox();
            this.labNode = new System.Windows.Forms.Label();
            this.labCompany = new System.Windows.Forms.Label();
            this.labOrigin = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.cmbCompany = new Evmenia.DranoNo.Windows.WinForms.MyControl.CompanyCombox(this.components);
            this.cmbType = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.labType = new System.Windows.Forms.Label();
            this.pnlButtonBar = new System.Windows.Forms.TableLayoutPanel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnExport = new System.Windows.Forms.Button();
            this.btnImport = new System.Windows.Forms.Button();
            this.btnPrint = new SplitButtonDemo.SplitButton();
            this.menuPrint = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menuPrintForm = new System.Windows.Forms.ToolStripMenuItem();
            this.menuPrintExpress = new System.Windows.Forms.ToolStripMenuItem();
            this.menuPrintYUNDA = new System.Windows.Forms.ToolStripMenuItem();
            this.menuPrintSF = new System.Windows.Forms.ToolStripMenuItem();
            this.menuPrintYTO = new System.Windows.Forms.ToolStripMenuItem();
            this.menuPrintEMS = new System.Windows.Forms.ToolStripMenuItem();
            this.menuPrintEYB = new System.Windows.Forms.ToolStripMenuItem();
            this.menuPrintZTO = new System.Windows.Forms.ToolStripMenuItem();
            this.menuPrintSTO = new System.Windows.Forms.ToolStripMenuItem();
            this.menuPrintQFKD = new System.Windows.Forms.ToolStripMenuItem();
            this.menuPrintTTKDEX = new System.Windows.Forms.ToolStripMenuItem();
            this.menuPrintSNWL = new System.Windows.Forms.ToolStripMenuItem();
            this.menuPrintHTKY = new System.Windows.Forms.ToolStripMenuItem();
            this.menuPrintFAST = new System.Windows.Forms.ToolStripMenuItem();
            this.menuPrintUC = new System.Windows.Forms.ToolStripMenuItem();
            this.menuPrintPOSTB = new System.Windows.Forms.ToolStripMenuItem();
            this.menuPrintPOST_5000000007756 = new System.Windows.Forms.ToolStripMenuItem();
            this.menuPrintZJS = new System.Windows.Forms.ToolStripMenuItem();
            this.menuPrintGTO = new System.Windows.Forms.ToolStripMenuItem();
            this.menuPrintDBKD = new System.Windows.Forms.ToolStripMenuItem();
            this.menuPrintSURE = new System.Windows.Forms.ToolStripMenuItem();
            this.menuPrintJDKD = new System.Windows.Forms.ToolStripMenuItem();
            this.menuPrintLE38288910 = new System.Windows.Forms.ToolStripMenuItem();
            this.menuPrintCP443514 = new System.Windows.Forms.ToolStripMenuItem();
            this.menuPrintBESTQJT = new System.Windows.Forms.ToolStripMenuItem();
            this.menuPrintAne56 = new System.Windows.Forms.ToolStripMenuItem();
            this.menuPrintKYSY = new System.Windows.Forms.ToolStripMenuItem();
            this.menuPrintCP468398 = new System.Windows.Forms.ToolStripMenuItem();
            this.menuPrintCN7000001009020 = new System.Windows.Forms.ToolStripMenuItem();
            this.menuPrint3108002701_1011 = new System.Windows.Forms.ToolStripMenuItem();
            this.menuPrintCN7000001000869 = new System.Windows.Forms.ToolStripMenuItem();
            this.menuPrintCN7000001021040 = new System.Windows.Forms.ToolStripMenuItem();
            this.menuPrintCN7000001017817 = new System.Windows.Forms.ToolStripMenuItem();
            this.menuPrint2744832184_543 = new System.Windows.Forms.ToolStripMenuItem();
            this.menuPrintCP570969 = new System.Windows.Forms.ToolStripMenuItem();
            this.menuPrintHOAU = new System.Windows.Forms.ToolStripMenuItem();
            this.menuPrintZYKD = new System.Windows.Forms.ToolStripMenuItem();
            this.menuPrint2383545689_32 = new System.Windows.Forms.ToolStripMenuItem();
            this.menuPrintXFWL = new System.Windows.Forms.ToolStripMenuItem();
            this.menuPrintFWSY = new System.Windows.Forms.ToolStripMenuItem();
            this.menuPrintCN7000001003876 = new System.Windows.Forms.ToolStripMenuItem();
            this.menuPrintLE10576340 = new System.Windows.Forms.ToolStripMenuItem();
            this.menuPrintLB = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.menuTemplate = new System.Windows.Forms.ToolStripMenuItem();
            this.menuReset = new System.Windows.Forms.ToolStripMenuItem();
            this.btnCancel = new System.Windows.Forms.Button();
            this.pnlMoreAction = new System.Windows.Forms.FlowLayoutPanel();
            this.btnEdit = new System.Windows.Forms.LinkLabel();
            this.btnDel = new System.Windows.Forms.LinkLabel();
            this.btnAudit = new System.Windows.Forms.LinkLabel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.labWeight = new System.Windows.Forms.Label();
            this.cmbLogisticsCompany = new System.Windows.Forms.ComboBox();
            this.txtDiscount = new Evmenia.DranoNo.Windows.WinForms.FormatTextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.txtFreightCost = new Evmenia.DranoNo.Windows.WinForms.FormatTextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.txtFreight = new Evmenia.DranoNo.Windows.WinForms.FormatTextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.txtTaxRate = new Evmenia.DranoNo.Windows.WinForms.FormatTextBox();
            this.labMoney = new System.Windows.Forms.Label();
            this.labTaxRate = new System.Windows.Forms.Label();
            this.labTotalTax = new System.Windows.Forms.Label();
            this.labTotal = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn6 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn7 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn8 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn9 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewButtonColumn1 = new System.Windows.Forms.DataGridViewButtonColumn();
            this.menuPrintCP449455 = new System.Windows.Forms.ToolStripMenuItem();
            this.menuPrintCP446881 = new System.Windows.Forms.ToolStripMenuItem();
            this.menuPrintCP471906 = new System.Windows.Forms.ToolStripMenuItem();
            this.menuPrintCN7000001028572 = new System.Windows.Forms.ToolStripMenuItem();
            this.menuPrintLE43020550 = new System.Windows.Forms.ToolStripMenuItem();
            this.pnlProductCell.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.pnlSearchBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdProducts)).BeginInit();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnAddCompany)).BeginInit();
            this.pnlButtonBar.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.menuPrint.SuspendLayout();
            this.pnlMoreAction.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlProductCell
            // 
            this.pnlProductCell.BackColor = System.Drawing.Color.White;
            this.pnlProductCell.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlProductCell.Controls.Add(this.txtKeyword);
            this.pnlProductCell.Controls.Add(this.pictureBox1);
            this.pnlProductCell.Location = new System.Drawing.Point(234, 298);
            this.pnlProductCell.Margin = new System.Windows.Forms.Padding(6);
            this.pnlProductCell.Name = "pnlProductCell";
            this.pnlProductCell.Padding = new System.Windows.Forms.Padding(4);
            this.pnlProductCell.Size = new System.Drawing.Size(258, 42);
            this.pnlProductCell.TabIndex = 3;
            this.pnlProductCell.Visible = false;
            // 
            // txtKeyword
            // 
            this.txtKeyword.BackColor = System.Drawing.SystemColors.Window;
            this.txtKeyword.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtKeyword.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtKeyword.Font = new System.Drawing.Font("宋体", 10F, System.Drawing.FontStyle.Regular,
                System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.txtKeyword.ForeColor = System.Drawing.SystemColors.WindowFrame;
            this.txtKeyword.Location = new System.Drawing.Point(4, 4);
            this.txtKeyword.Margin = new System.Windows.Forms.Padding(6);
            this.txtKeyword.Name = "txtKeyword";
            this.txtKeyword.Size = new System.Drawing.Size(216, 31);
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
            this.pictureBox1.Image =
                global::Evmenia.DranoNo.Windows.Properties.Resources.btn_search_161;
            this.pictureBox1.Location = new System.Drawing.Point(220, 4);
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
            this.pnlSearchBox.Location = new System.Drawing.Point(234, 340);
            this.pnlSearchBox.Margin = new System.Windows.Forms.Padding(6);
            this.pnlSearchBox.Name = "pnlSearchBox";
            this.pnlSearchBox.Size = new System.Drawing.Size(788, 290);
            this.pnlSearchBox.TabIndex = 4;
            this.pnlSearchBox.Visible = false;
            // 
            // listView1
            // 
            this.listView1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[]
                {this.colCode, this.colPName, this.colPModel, this.colPStocks});
            this.listView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listView1.FullRowSelect = true;
            this.listView1.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listView1.Location = new System.Drawing.Point(0, 0);
            this.listView1.Margin = new System.Windows.Forms.Padding(6);
            this.listView1.MultiSelect = false;
            this.listView1.Name = "listView1";
            this.listView1.ShowGroups = false;
            this.listView1.Size = new System.Drawing.Size(786, 288);
            this.listView1.TabIndex = 0;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = System.Windows.Forms.View.Details;
            this.listView1.Leave += new System.EventHandler(this.listView1_Leave);
            this.listView1.PreviewKeyDown +=
                new System.Windows.Forms.PreviewKeyDownEventHandler(this.listView1_PreviewKeyDown);
            this.listView1.Click += new System.EventHandler(this.listView1_Click);
            // 
            // colCode
            // 
            this.colCode.Text = "编号";
            this.colCode.Width = 70;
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
            // grdProducts
            // 
            this.grdProducts.AllowUserToAddRows = false;
            this.grdProducts.BackgroundColor = System.Drawing.SystemColors.Window;
            this.grdProducts.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[]
            {
                this.colName,
                this.colProps,
                this.colUnit,
                this.colCount,
                this.colPrice,
                this.colMoney,
                this.colDisRate,
                this.colDisMoney,
                this.colTax,
                this.colDelete
            });
            this.grdProducts.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdProducts.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.grdProducts.Location = new System.Drawing.Point(0, 200);
            this.grdProducts.Margin = new System.Windows.Forms.Padding(6);
            this.grdProducts.Name = "grdProducts";
            this.grdProducts.RowTemplate.Height = 23;
            this.grdProducts.Size = new System.Drawing.Size(1638, 520);
            this.grdProducts.TabIndex = 1;
            this.grdProducts.CellValueChanged +=
                new System.Windows.Forms.DataGridViewCellEventHandler(this.grdProducts_CellValueChanged);
            this.grdProducts.Scroll += new System.Windows.Forms.ScrollEventHandler(this.grdProducts_Scroll);
            this.grdProducts.Enter += new System.EventHandler(this.grdProducts_Enter);
            this.grdProducts.RowPostPaint +=
                new System.Windows.Forms.DataGridViewRowPostPaintEventHandler(this.grdProducts_RowPostPaint);
            this.grdProducts.Leave += new System.EventHandler(this.grdProducts_Leave);
            this.grdProducts.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.grdProducts_CellClick);
            this.grdProducts.CellEnter +=
                new System.Windows.Forms.DataGridViewCellEventHandler(this.grdProducts_CellEnter);
            // 
            // colName
            // 
            this.colName.HeaderText = "产品名称";
            this.colName.Name = "colName";
            this.colName.ReadOnly = true;
            this.colName.Width = 208;
            // 
            // colProps
            // 
            this.colProps.HeaderText = "商品规格";
            this.colProps.Name = "colProps";
            this.colProps.ReadOnly = true;
            this.colProps.Width = 138;
            // 
            // colUnit
            // 
            this.colUnit.FillWeight = 50F;
            this.colUnit.HeaderText = "单位";
            this.colUnit.Name = "colUnit";
            this.colUnit.ReadOnly = true;
            this.colUnit.Width = 50;
            // 
            // colCount
            // 
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(251, 241, 158);
            dataGridViewCellStyle1.ForeColor = System.Drawing.Color.Red;
            this.colCount.DefaultCellStyle = dataGridViewCellStyle1;
            this.colCount.FillWeight = 64F;
            this.colCount.HeaderText = "数量";
            this.colCount.Name = "colCount";
            this.colCount.Width = 50;
            this.colCount.ValueType = typeof (double);
            // 
            // colPrice
            // 
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.FromArgb(251, 241, 158);
            dataGridViewCellStyle2.ForeColor = System.Drawing.Color.Red;
            this.colPrice.DefaultCellStyle = dataGridViewCellStyle2;
            this.colPrice.FillWeight = 94F;
            this.colPrice.HeaderText = "单价";
            this.colPrice.Name = "colPrice";
            this.colPrice.Width = 50;
            this.colPrice.ValueType = typeof (double);
            // 
            // colMoney
            // 
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.colMoney.DefaultCellStyle = dataGridViewCellStyle3;
            this.colMoney.FillWeight = 125F;
            this.colMoney.HeaderText = "金额";
            this.colMoney.Name = "colMoney";
            this.colMoney.ReadOnly = true;
            this.colMoney.Width = 60;
            this.colMoney.ValueType = typeof (double);
            // 
            // colDisRate
            // 
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle4.BackColor = System.Drawing.Color.FromArgb(251, 241, 158);
            dataGridViewCellStyle4.ForeColor = System.Drawing.Color.Red;
            this.colDisRate.DefaultCellStyle = dataGridViewCellStyle4;
            this.colDisRate.HeaderText = "折扣率";
            this.colDisRate.Name = "colDisRate";
            this.colDisRate.Width = 50;
            this.colDisRate.ValueType = typeof (double);
            // 
            // colDisMoney
            // 
            dataGridViewCellStyle7.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle7.BackColor = System.Drawing.Color.FromArgb(251, 241, 158);
            dataGridViewCellStyle7.ForeColor = System.Drawing.Color.Red;
            this.colDisMoney.DefaultCellStyle = dataGridViewCellStyle7;
            this.colDisMoney.HeaderText = "折后金额";
            this.colDisMoney.Name = "colDisMoney";
            this.colDisMoney.Width = 70;
            this.colDisMoney.ValueType = typeof (double);
            // 
            // colTax
            // 
            dataGridViewCellStyle8.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.colTax.DefaultCellStyle = dataGridViewCellStyle8;
            this.colTax.HeaderText = "税款";
            this.colTax.Name = "colTax";
            this.colTax.Visible = false;
            this.colTax.Width = 50;
            this.colTax.ValueType = typeof (double);
            // 
            // colDelete
            // 
            this.colDelete.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.colDelete.HeaderText = "";
            this.colDelete.Name = "colDelete";
            this.colDelete.ReadOnly = true;
            this.colDelete.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.colDelete.Text = "删除";
            this.colDelete.Width = 55;
            // 
            // panel1
            // 
            this.panel1.BackgroundImage =
                global::Evmenia.DranoNo.Windows.Properties.Resources.bg_takeout_header;
            this.panel1.Controls.Add(this.chkWholesale);
            this.panel1.Controls.Add(this.txtMaster);
            this.panel1.Controls.Add(this.btnAddCompany);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.txtNode);
            this.panel1.Controls.Add(this.txtDate);
            this.panel1.Controls.Add(this.cmbOrigin);
            this.panel1.Controls.Add(this.cmbWareHouse);
            this.panel1.Controls.Add(this.labNode);
            this.panel1.Controls.Add(this.labCompany);
            this.panel1.Controls.Add(this.labOrigin);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.cmbCompany);
            this.panel1.Controls.Add(this.cmbType);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.labType);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Margin = new System.Windows.Forms.Padding(6);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(1638, 200);
            this.panel1.TabIndex = 0;
            // 
            // chkWholesale
            // 
            this.chkWholesale.AutoSize = true;
            this.chkWholesale.BackColor = System.Drawing.SystemColors.Window;
            this.chkWholesale.Location = new System.Drawing.Point(1414, 148);
            this.chkWholesale.Margin = new System.Windows.Forms.Padding(6);
            this.chkWholesale.Name = "chkWholesale";
            this.chkWholesale.Size = new System.Drawing.Size(114, 28);
            this.chkWholesale.TabIndex = 7;
            this.chkWholesale.Text = "批发价";
            this.toolTip1.SetToolTip(this.chkWholesale, "打钩后，新选的商品才会使用批发价");
            this.chkWholesale.UseVisualStyleBackColor = false;
            this.chkWholesale.Visible = false;
            // 
            // txtMaster
            // 
            this.txtMaster.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.txtMaster.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.txtMaster.Location = new System.Drawing.Point(680, 82);
            this.txtMaster.Margin = new System.Windows.Forms.Padding(6);
            this.txtMaster.Name = "txtMaster";
            this.txtMaster.Size = new System.Drawing.Size(216, 32);
            this.txtMaster.Sorted = true;
            this.txtMaster.TabIndex = 4;
            // 
            // btnAddCompany
            // 
            this.btnAddCompany.BackColor = System.Drawing.Color.Transparent;
            this.btnAddCompany.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnAddCompany.Image =
                global::Evmenia.DranoNo.Windows.Properties.Resources.btn_add16;
            this.btnAddCompany.Location = new System.Drawing.Point(426, 84);
            this.btnAddCompany.Margin = new System.Windows.Forms.Padding(6);
            this.btnAddCompany.Name = "btnAddCompany";
            this.btnAddCompany.Padding = new System.Windows.Forms.Padding(4);
            this.btnAddCompany.Size = new System.Drawing.Size(24, 24);
            this.btnAddCompany.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.btnAddCompany.TabIndex = 10;
            this.btnAddCompany.TabStop = false;
            this.toolTip1.SetToolTip(this.btnAddCompany, "新建客户或供应商资料");
            this.btnAddCompany.Click += new System.EventHandler(this.btnAddCompany_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Location = new System.Drawing.Point(560, 90);
            this.label1.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(106, 24);
            this.label1.TabIndex = 6;
            this.label1.Text = "经 办 人";
            // 
            // txtNode
            // 
            this.txtNode.Location = new System.Drawing.Point(202, 142);
            this.txtNode.Margin = new System.Windows.Forms.Padding(6);
            this.txtNode.Name = "txtNode";
            this.txtNode.Size = new System.Drawing.Size(1336, 35);
            this.txtNode.TabIndex = 6;
            // 
            // txtDate
            // 
            this.txtDate.Location = new System.Drawing.Point(1126, 22);
            this.txtDate.Margin = new System.Windows.Forms.Padding(6);
            this.txtDate.Name = "txtDate";
            this.txtDate.Size = new System.Drawing.Size(288, 35);
            this.txtDate.TabIndex = 2;
            // 
            // cmbOrigin
            // 
            this.cmbOrigin.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbOrigin.FormattingEnabled = true;
            this.cmbOrigin.Items.AddRange(new object[] {"实体店", "淘宝网店", "其他网店"});
            this.cmbOrigin.Location = new System.Drawing.Point(1126, 84);
            this.cmbOrigin.Margin = new System.Windows.Forms.Padding(6);
            this.cmbOrigin.Name = "cmbOrigin";
            this.cmbOrigin.Size = new System.Drawing.Size(288, 32);
            this.cmbOrigin.TabIndex = 5;
            // 
            // cmbWareHouse
            // 
            this.cmbWareHouse.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbWareHouse.FormattingEnabled = true;
            this.cmbWareHouse.Location = new System.Drawing.Point(680, 24);
            this.cmbWareHouse.Margin = new System.Windows.Forms.Padding(6);
            this.cmbWareHouse.Name = "cmbWareHouse";
            this.cmbWareHouse.Size = new System.Drawing.Size(216, 32);
            this.cmbWareHouse.TabIndex = 1;
            // 
            // labNode
            // 
            this.labNode.AutoSize = true;
            this.labNode.BackColor = System.Drawing.Color.Transparent;
            this.labNode.Location = new System.Drawing.Point(82, 150);
            this.labNode.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.labNode.Name = "labNode";
            this.labNode.Size = new System.Drawing.Size(106, 24);
            this.labNode.TabIndex = 2;
            this.labNode.Text = "备　　注";
            // 
            // labCompany
            // 
            this.labCompany.AutoSize = true;
            this.labCompany.BackColor = System.Drawing.Color.Transparent;
            this.labCompany.Location = new System.Drawing.Point(82, 92);
            this.labCompany.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.labCompany.Name = "labCompany";
            this.labCompany.Size = new System.Drawing.Size(106, 24);
            this.labCompany.TabIndex = 2;
            this.labCompany.Text = "客户名称";
            // 
            // labOrigin
            // 
            this.labOrigin.AutoSize = true;
            this.labOrigin.BackColor = System.Drawing.Color.Transparent;
            this.labOrigin.Location = new System.Drawing.Point(1042, 90);
            this.labOrigin.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.labOrigin.Name = "labOrigin";
            this.labOrigin.Size = new System.Drawing.Size(70, 24);
            this.labOrigin.TabIndex = 2;
            this.labOrigin.Text = "来 源";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Location = new System.Drawing.Point(560, 32);
            this.label2.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(106, 24);
            this.label2.TabIndex = 2;
            this.label2.Text = "所在仓库";
            // 
            // cmbCompany
            // 
            this.cmbCompany.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.cmbCompany.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cmbCompany.CompanyType = 1;
            this.cmbCompany.Location = new System.Drawing.Point(202, 84);
            this.cmbCompany.Margin = new System.Windows.Forms.Padding(6);
            this.cmbCompany.Name = "cmbCompany";
            this.cmbCompany.Size = new System.Drawing.Size(216, 32);
            this.cmbCompany.Sorted = true;
            this.cmbCompany.TabIndex = 3;
            // 
            // cmbType
            // 
            this.cmbType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbType.Enabled = false;
            this.cmbType.FormattingEnabled = true;
            this.cmbType.Location = new System.Drawing.Point(202, 26);
            this.cmbType.Margin = new System.Windows.Forms.Padding(6);
            this.cmbType.Name = "cmbType";
            this.cmbType.Size = new System.Drawing.Size(216, 32);
            this.cmbType.TabIndex = 0;
            this.cmbType.SelectedIndexChanged += new System.EventHandler(this.cmbType_SelectedIndexChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.Location = new System.Drawing.Point(1006, 30);
            this.label3.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(106, 24);
            this.label3.TabIndex = 0;
            this.label3.Text = "出库日期";
            // 
            // labType
            // 
            this.labType.AutoSize = true;
            this.labType.BackColor = System.Drawing.Color.Transparent;
            this.labType.Location = new System.Drawing.Point(82, 34);
            this.labType.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.labType.Name = "labType";
            this.labType.Size = new System.Drawing.Size(106, 24);
            this.labType.TabIndex = 0;
            this.labType.Text = "出库类型";
            // 
            // pnlButtonBar
            // 
            this.pnlButtonBar.ColumnCount = 1;
            this.pnlButtonBar.ColumnStyles.Add(
                new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.pnlButtonBar.Controls.Add(this.flowLayoutPanel1, 0, 0);
            this.pnlButtonBar.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlButtonBar.Location = new System.Drawing.Point(0, 772);
            this.pnlButtonBar.Margin = new System.Windows.Forms.Padding(6);
            this.pnlButtonBar.Name = "pnlButtonBar";
            this.pnlButtonBar.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.pnlButtonBar.RowCount = 1;
            this.pnlButtonBar.RowStyles.Add(
                new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.pnlButtonBar.RowStyles.Add(
                new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 140F));
            this.pnlButtonBar.RowStyles.Add(
                new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 140F));
            this.pnlButtonBar.RowStyles.Add(
                new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 140F));
            this.pnlButtonBar.RowStyles.Add(
                new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 140F));
            this.pnlButtonBar.Size = new System.Drawing.Size(1638, 140);
            this.pnlButtonBar.TabIndex = 3;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.Controls.Add(this.btnOK);
            this.flowLayoutPanel1.Controls.Add(this.btnExport);
            this.flowLayoutPanel1.Controls.Add(this.btnImport);
            this.flowLayoutPanel1.Controls.Add(this.btnPrint);
            this.flowLayoutPanel1.Controls.Add(this.btnCancel);
            this.flowLayoutPanel1.Controls.Add(this.pnlMoreAction);
            this.flowLayoutPanel1.Location = new System.Drawing.Point(190, 22);
            this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(6);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(1258, 96);
            this.flowLayoutPanel1.TabIndex = 0;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnOK.AutoSize = true;
            this.btnOK.Image =
                global::Evmenia.DranoNo.Windows.Properties.Resources.icon_Check;
            this.btnOK.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnOK.Location = new System.Drawing.Point(10, 10);
            this.btnOK.Margin = new System.Windows.Forms.Padding(10);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(180, 76);
            this.btnOK.TabIndex = 0;
            this.btnOK.Text = "确定(&A)";
            this.btnOK.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnExport
            // 
            this.btnExport.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnExport.Image =
                global::Evmenia.DranoNo.Windows.Properties.Resources.btn_export;
            this.btnExport.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnExport.Location = new System.Drawing.Point(210, 10);
            this.btnExport.Margin = new System.Windows.Forms.Padding(10);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new System.Drawing.Size(180, 76);
            this.btnExport.TabIndex = 1;
            this.btnExport.Text = "导出(&E)";
            this.btnExport.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnExport.UseVisualStyleBackColor = true;
            this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
            // 
            // btnImport
            // 
            this.btnImport.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnImport.Image =
                global::Evmenia.DranoNo.Windows.Properties.Resources.btn_excel;
            this.btnImport.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnImport.Location = new System.Drawing.Point(410, 10);
            this.btnImport.Margin = new System.Windows.Forms.Padding(10);
            this.btnImport.Name = "btnImport";
            this.btnImport.Size = new System.Drawing.Size(180, 76);
            this.btnImport.TabIndex = 2;
            this.btnImport.Text = "导入(&I)";
            this.btnImport.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnImport.UseVisualStyleBackColor = true;
            this.btnImport.Click += new System.EventHandler(this.btnImport_Click);
            // 
            // btnPrint
            // 
            this.btnPrint.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnPrint.BackgroundImage =
                global::Evmenia.DranoNo.Windows.Properties.Resources.btn_print;
            this.btnPrint.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.btnPrint.ClickedImage = "SplitButtonClickedImage.gif";
            this.btnPrint.ContextMenuStrip = this.menuPrint;
            this.btnPrint.DisabledImage = "SplitButtonDisabledImage.gif";
            this.btnPrint.FocusedImage = "Focused";
            this.btnPrint.HoverImage = "SplitButtonHoverImage.gif";
            this.btnPrint.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnPrint.ImageKey = "SplitButtonImage.gif";
            this.btnPrint.Location = new System.Drawing.Point(610, 10);
            this.btnPrint.Margin = new System.Windows.Forms.Padding(10);
            this.btnPrint.Name = "btnPrint";
            this.btnPrint.NormalImage = "SplitButtonImage.gif";
            this.btnPrint.Padding = new System.Windows.Forms.Padding(64, 0, 0, 0);
            this.btnPrint.Size = new System.Drawing.Size(210, 76);
            this.btnPrint.TabIndex = 3;
            this.btnPrint.Text = "打印(&P)";
            this.btnPrint.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnPrint.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
            this.btnPrint.UseVisualStyleBackColor = true;
            this.btnPrint.ButtonClick += new System.EventHandler(this.btnPrint_ButtonClick);
            // 
            // menuPrint
            // 
            this.menuPrint.Items.AddRange(new System.Windows.Forms.ToolStripItem[]
            {
                this.menuPrintForm,
                this.menuPrintExpress,
                this.menuPrintYUNDA,
                this.menuPrintSF,
                this.menuPrintYTO,
                this.menuPrintEMS,
                this.menuPrintEYB,
                this.menuPrintZTO,
                this.menuPrintSTO,
                this.menuPrintQFKD,
                this.menuPrintTTKDEX,
                this.menuPrintSNWL,
                this.menuPrintHTKY,
                this.menuPrintFAST,
                this.menuPrintUC,
                this.menuPrintPOSTB,
                this.menuPrintPOST_5000000007756,
                this.menuPrintZJS,
                this.menuPrintGTO,
                this.menuPrintDBKD,
                this.menuPrintSURE,
                this.menuPrintJDKD,
                this.menuPrintCP443514,
                this.menuPrintBESTQJT,
                this.menuPrintAne56,
                this.menuPrintKYSY,
                this.menuPrintCP468398,
                this.menuPrintCN7000001009020,
                this.menuPrint3108002701_1011,
                this.menuPrintCN7000001000869,
                this.menuPrintCN7000001021040,
                this.menuPrintCN7000001017817,
                this.menuPrint2744832184_543,
                this.menuPrintCP570969,
                this.menuPrintHOAU,
                this.menuPrintZYKD,
                this.menuPrint2383545689_32,
                this.menuPrintXFWL,
                this.menuPrintFWSY,
                this.menuPrintCN7000001003876,
                this.menuPrintLB,
                this.menuPrintCP449455,
                this.menuPrintCP446881,
                this.menuPrintCP471906,
                this.menuPrintCN7000001028572,
                this.menuPrintLE10576340,
                this.menuPrintLE38288910,
                this.menuPrintLE43020550,
                this.toolStripSeparator1,
                this.menuTemplate,
                this.menuReset
            });
            this.menuPrint.Name = "menuImport";
            this.menuPrint.Size = new System.Drawing.Size(331, 1616);
            // 
            // menuPrintForm
            // 
            this.menuPrintForm.Name = "menuPrintForm";
            this.menuPrintForm.Size = new System.Drawing.Size(330, 36);
            this.menuPrintForm.Text = "打印出库单(&C)";
            this.menuPrintForm.Click += new System.EventHandler(this.btnPrint_ButtonClick);
            // 
            // menuPrintExpress
            // 
            this.menuPrintExpress.Name = "menuPrintExpress";
            this.menuPrintExpress.Size = new System.Drawing.Size(330, 36);
            this.menuPrintExpress.Text = "打印普通快递单(&K)";
            this.menuPrintExpress.Click += new System.EventHandler(this.btnPrintExpress_Click);
            // 
            // menuPrintYUNDA
            // 
            this.menuPrintYUNDA.Name = "menuPrintYUNDA";
            this.menuPrintYUNDA.Size = new System.Drawing.Size(330, 36);
            this.menuPrintYUNDA.Text = "打印韵达电子面单";
            this.menuPrintYUNDA.Click += new System.EventHandler(this.menuPrintYUNDA_Click);
            // 
            // menuPrintSF
            // 
            this.menuPrintSF.Name = "menuPrintSF";
            this.menuPrintSF.Size = new System.Drawing.Size(330, 36);
            this.menuPrintSF.Text = "打印顺丰电子面单";
            this.menuPrintSF.Click += new System.EventHandler(this.menuPrintYUNDA_Click);
            // 
            // menuPrintYTO
            // 
            this.menuPrintYTO.Name = "menuPrintYTO";
            this.menuPrintYTO.Size = new System.Drawing.Size(330, 36);
            this.menuPrintYTO.Text = "打印圆通电子面单";
            this.menuPrintYTO.Click += new System.EventHandler(this.menuPrintYUNDA_Click);
            // 
            // menuPrintEMS
            // 
            this.menuPrintEMS.Name = "menuPrintEMS";
            this.menuPrintEMS.Size = new System.Drawing.Size(330, 36);
            this.menuPrintEMS.Text = "打印EMS电子面单";
            this.menuPrintEMS.Click += new System.EventHandler(this.menuPrintYUNDA_Click);
            // 
            // menuPrintEYB
            // 
            this.menuPrintEYB.Name = "menuPrintEYB";
            this.menuPrintEYB.Size = new System.Drawing.Size(330, 36);
            this.menuPrintEYB.Text = "打印邮政电商标快电子面单";
            this.menuPrintEYB.Click += new System.EventHandler(this.menuPrintYUNDA_Click);
            // 
            // menuPrintZTO
            // 
            this.menuPrintZTO.Name = "menuPrintZTO";
            this.menuPrintZTO.Size = new System.Drawing.Size(330, 36);
            this.menuPrintZTO.Text = "打印中通电子面单";
            this.menuPrintZTO.Click += new System.EventHandler(this.menuPrintYUNDA_Click);
            // 
            // menuPrintSTO
            // 
            this.menuPrintSTO.Name = "menuPrintSTO";
            this.menuPrintSTO.Size = new System.Drawing.Size(330, 36);
            this.menuPrintSTO.Text = "打印申通电子面单";
            this.menuPrintSTO.Click += new System.EventHandler(this.menuPrintYUNDA_Click);
            // 
            // menuPrintQFKD
            // 
            this.menuPrintQFKD.Name = "menuPrintQFKD";
            this.menuPrintQFKD.Size = new System.Drawing.Size(330, 36);
            this.menuPrintQFKD.Text = "打印全峰电子面单";
            this.menuPrintQFKD.Click += new System.EventHandler(this.menuPrintYUNDA_Click);
            // 
            // menuPrintTTKDEX
            // 
            this.menuPrintTTKDEX.Name = "menuPrintTTKDEX";
            this.menuPrintTTKDEX.Size = new System.Drawing.Size(330, 36);
            this.menuPrintTTKDEX.Text = "打印天天电子面单";
            this.menuPrintTTKDEX.Click += new System.EventHandler(this.menuPrintYUNDA_Click);
            // 
            // menuPrintSNWL
            // 
            this.menuPrintSNWL.Name = "menuPrintSNWL";
            this.menuPrintSNWL.Size = new System.Drawing.Size(330, 36);
            this.menuPrintSNWL.Text = "打印苏宁快递电子面单";
            this.menuPrintSNWL.Click += new System.EventHandler(this.menuPrintYUNDA_Click);
            // 
            // menuPrintHTKY
            // 
            this.menuPrintHTKY.Name = "menuPrintHTKY";
            this.menuPrintHTKY.Size = new System.Drawing.Size(330, 36);
            this.menuPrintHTKY.Text = "打印极兔(菜鸟)快递电子面单";
            this.menuPrintHTKY.Click += new System.EventHandler(this.menuPrintYUNDA_Click);
            // 
            // menuPrintFAST
            // 
            this.menuPrintFAST.Name = "menuPrintFAST";
            this.menuPrintFAST.Size = new System.Drawing.Size(330, 36);
            this.menuPrintFAST.Text = "打印快捷电子面单";
            this.menuPrintFAST.Click += new System.EventHandler(this.menuPrintYUNDA_Click);
            // 
            // menuPrintUC
            // 
            this.menuPrintUC.Name = "menuPrintUC";
            this.menuPrintUC.Size = new System.Drawing.Size(330, 36);
            this.menuPrintUC.Text = "打印优速电子面单";
            this.menuPrintUC.Click += new System.EventHandler(this.menuPrintYUNDA_Click);
            // 
            // menuPrintPOSTB
            // 
            this.menuPrintPOSTB.Name = "menuPrintPOSTB";
            this.menuPrintPOSTB.Size = new System.Drawing.Size(330, 36);
            this.menuPrintPOSTB.Text = "打印邮政快递电子面单";
            this.menuPrintPOSTB.Click += new System.EventHandler(this.menuPrintYUNDA_Click);
            // 
            // menuPrintPOST_5000000007756
            // 
            this.menuPrintPOST_5000000007756.Name = "menuPrintPOST_5000000007756";
            this.menuPrintPOST_5000000007756.Size = new System.Drawing.Size(330, 36);
            this.menuPrintPOST_5000000007756.Text = "打印邮政标快电子面单";
            this.menuPrintPOST_5000000007756.Click += new System.EventHandler(this.menuPrintYUNDA_Click);
            // 
            // menuPrintZJS
            // 
            this.menuPrintZJS.Name = "menuPrintZJS";
            this.menuPrintZJS.Size = new System.Drawing.Size(330, 36);
            this.menuPrintZJS.Text = "打印宅急送电子面单";
            this.menuPrintZJS.Click += new System.EventHandler(this.menuPrintYUNDA_Click);
            // 
            // menuPrintGTO
            // 
            this.menuPrintGTO.Name = "menuPrintGTO";
            this.menuPrintGTO.Size = new System.Drawing.Size(330, 36);
            this.menuPrintGTO.Text = "打印国通电子面单";
            this.menuPrintGTO.Click += new System.EventHandler(this.menuPrintYUNDA_Click);
            // 
            // menuPrintDBKD
            // 
            this.menuPrintDBKD.Name = "menuPrintDBKD";
            this.menuPrintDBKD.Size = new System.Drawing.Size(330, 36);
            this.menuPrintDBKD.Text = "打印德邦快递电子面单";
            this.menuPrintDBKD.Click += new System.EventHandler(this.menuPrintYUNDA_Click);
            // 
            // menuPrintSURE
            // 
            this.menuPrintSURE.Name = "menuPrintSURE";
            this.menuPrintSURE.Size = new System.Drawing.Size(330, 36);
            this.menuPrintSURE.Text = "打印速尔电子面单";
            this.menuPrintSURE.Click += new System.EventHandler(this.menuPrintYUNDA_Click);
            // 
            // menuPrintJDKD
            // 
            this.menuPrintJDKD.Name = "menuPrintJDKD";
            this.menuPrintJDKD.Size = new System.Drawing.Size(330, 36);
            this.menuPrintJDKD.Text = "打印京东快递电子面单";
            this.menuPrintJDKD.Click += new System.EventHandler(this.menuPrintYUNDA_Click);
            // 
            // menuPrintLE38288910
            // 
            this.menuPrintLE38288910.Name = "menuPrintLE38288910";
            this.menuPrintLE38288910.Size = new System.Drawing.Size(330, 36);
            this.menuPrintLE38288910.Text = "打印京东快运电子面单";
            this.menuPrintLE38288910.Click += new System.EventHandler(this.menuPrintYUNDA_Click);
            // 
            // menuPrintCP443514
            // 
            this.menuPrintCP443514.Name = "menuPrintCP443514";
            this.menuPrintCP443514.Size = new System.Drawing.Size(330, 36);
            this.menuPrintCP443514.Text = "打印百世云配电子面单";
            this.menuPrintCP443514.Click += new System.EventHandler(this.menuPrintYUNDA_Click);
            // 
            // menuPrintBESTQJT
            // 
            this.menuPrintBESTQJT.Name = "menuPrintBESTQJT";
            this.menuPrintBESTQJT.Size = new System.Drawing.Size(330, 36);
            this.menuPrintBESTQJT.Text = "打印百世快运电子面单";
            this.menuPrintBESTQJT.Click += new System.EventHandler(this.menuPrintYUNDA_Click);
            // 
            // menuPrintAne56
            // 
            this.menuPrintAne56.Name = "menuPrintAne56";
            this.menuPrintAne56.Size = new System.Drawing.Size(330, 36);
            this.menuPrintAne56.Text = "打印安能快递电子面单";
            this.menuPrintAne56.Click += new System.EventHandler(this.menuPrintYUNDA_Click);
            // 
            // menuPrintKYSY
            // 
            this.menuPrintKYSY.Name = "menuPrintKYSY";
            this.menuPrintKYSY.Size = new System.Drawing.Size(330, 36);
            this.menuPrintKYSY.Text = "打印跨越电子面单";
            this.menuPrintKYSY.Click += new System.EventHandler(this.menuPrintYUNDA_Click);
            // 
            // menuPrintCP468398
            // 
            this.menuPrintCP468398.Name = "menuPrintCP468398";
            this.menuPrintCP468398.Size = new System.Drawing.Size(330, 36);
            this.menuPrintCP468398.Text = "打印承诺达电子面单";
            this.menuPrintCP468398.Click += new System.EventHandler(this.menuPrintYUNDA_Click);
            // 
            // menuPrintCN7000001009020
            // 
            this.menuPrintCN7000001009020.Name = "menuPrintCN7000001009020";
            this.menuPrintCN7000001009020.Size = new System.Drawing.Size(330, 36);
            this.menuPrintCN7000001009020.Text = "打印德邦快运电子面单";
            this.menuPrintCN7000001009020.Click += new System.EventHandler(this.menuPrintYUNDA_Click);
            // 
            // menuPrint3108002701_1011
            // 
            this.menuPrint3108002701_1011.Name = "menuPrint3108002701_1011";
            this.menuPrint3108002701_1011.Size = new System.Drawing.Size(330, 36);
            this.menuPrint3108002701_1011.Text = "打印中通快运电子面单";
            this.menuPrint3108002701_1011.Click += new System.EventHandler(this.menuPrintYUNDA_Click);
            // 
            // menuPrintCN7000001000869
            // 
            this.menuPrintCN7000001000869.Name = "menuPrintCN7000001000869";
            this.menuPrintCN7000001000869.Size = new System.Drawing.Size(330, 36);
            this.menuPrintCN7000001000869.Text = "打印安能快运电子面单";
            this.menuPrintCN7000001000869.Click += new System.EventHandler(this.menuPrintYUNDA_Click);
            // 
            // menuPrintCN7000001021040
            // 
            this.menuPrintCN7000001021040.Name = "menuPrintCN7000001021040";
            this.menuPrintCN7000001021040.Size = new System.Drawing.Size(330, 36);
            this.menuPrintCN7000001021040.Text = "打印韵达快运电子面单";
            this.menuPrintCN7000001021040.Click += new System.EventHandler(this.menuPrintYUNDA_Click);
            // 
            // menuPrintCN7000001017817
            // 
            this.menuPrintCN7000001017817.Name = "menuPrintCN7000001017817";
            this.menuPrintCN7000001017817.Size = new System.Drawing.Size(330, 36);
            this.menuPrintCN7000001017817.Text = "打印申通快运电子面单";
            this.menuPrintCN7000001017817.Click += new System.EventHandler(this.menuPrintYUNDA_Click);
            // 
            // menuPrint2744832184_543
            // 
            this.menuPrint2744832184_543.Name = "menuPrint2744832184_543";
            this.menuPrint2744832184_543.Size = new System.Drawing.Size(330, 36);
            this.menuPrint2744832184_543.Text = "打印壹米滴答电子面单";
            this.menuPrint2744832184_543.Click += new System.EventHandler(this.menuPrintYUNDA_Click);
            // 
            // menuPrintCP570969
            // 
            this.menuPrintCP570969.Name = "menuPrintCP570969";
            this.menuPrintCP570969.Size = new System.Drawing.Size(330, 36);
            this.menuPrintCP570969.Text = "打印丹鸟电子面单";
            this.menuPrintCP570969.Click += new System.EventHandler(this.menuPrintYUNDA_Click);
            // 
            // menuPrintHOAU
            // 
            this.menuPrintHOAU.Name = "menuPrintHOAU";
            this.menuPrintHOAU.Size = new System.Drawing.Size(330, 36);
            this.menuPrintHOAU.Text = "打印天地华宇电子面单";
            this.menuPrintHOAU.Click += new System.EventHandler(this.menuPrintYUNDA_Click);
            // 
            // menuPrintZYKD
            // 
            this.menuPrintZYKD.Name = "menuPrintZYKD";
            this.menuPrintZYKD.Size = new System.Drawing.Size(330, 36);
            this.menuPrintZYKD.Text = "打印众联电子面单";
            this.menuPrintZYKD.Click += new System.EventHandler(this.menuPrintYUNDA_Click);
            // 
            // menuPrint2383545689_32
            // 
            this.menuPrint2383545689_32.Name = "menuPrint2383545689_32";
            this.menuPrint2383545689_32.Size = new System.Drawing.Size(330, 36);
            this.menuPrint2383545689_32.Text = "打印九曳电子面单";
            this.menuPrint2383545689_32.Click += new System.EventHandler(this.menuPrintYUNDA_Click);
            // 
            // menuPrintXFWL
            // 
            this.menuPrintXFWL.Name = "menuPrintXFWL";
            this.menuPrintXFWL.Size = new System.Drawing.Size(330, 36);
            this.menuPrintXFWL.Text = "打印信丰电子面单";
            this.menuPrintXFWL.Click += new System.EventHandler(this.menuPrintYUNDA_Click);
            // 
            // menuPrintFWSY
            // 
            this.menuPrintFWSY.Name = "menuPrintFWSY";
            this.menuPrintFWSY.Size = new System.Drawing.Size(330, 36);
            this.menuPrintFWSY.Text = "打印丰网电子面单";
            this.menuPrintFWSY.Click += new System.EventHandler(this.menuPrintYUNDA_Click);
            // 
            // menuPrintCN7000001003876
            // 
            this.menuPrintCN7000001003876.Name = "menuPrintCN7000001003876";
            this.menuPrintCN7000001003876.Size = new System.Drawing.Size(330, 36);
            this.menuPrintCN7000001003876.Text = "打印淘特电子面单";
            this.menuPrintCN7000001003876.Click += new System.EventHandler(this.menuPrintYUNDA_Click);
            // 
            // menuPrintLE10576340
            // 
            this.menuPrintLE10576340.Name = "menuPrintLE10576340";
            this.menuPrintLE10576340.Size = new System.Drawing.Size(330, 36);
            this.menuPrintLE10576340.Text = "打印菜鸟裹裹电子面单";
            this.menuPrintLE10576340.Click += new System.EventHandler(this.menuPrintYUNDA_Click);
            // 
            // menuPrintLB
            // 
            this.menuPrintLB.Name = "menuPrintLB";
            this.menuPrintLB.Size = new System.Drawing.Size(330, 36);
            this.menuPrintLB.Text = "打印极兔速递电子面单";
            this.menuPrintLB.Click += new System.EventHandler(this.menuPrintYUNDA_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(327, 6);
            // 
            // menuTemplate
            // 
            this.menuTemplate.Name = "menuTemplate";
            this.menuTemplate.Size = new System.Drawing.Size(330, 36);
            this.menuTemplate.Text = "设计出库单模板(&D)";
            this.menuTemplate.Click += new System.EventHandler(this.menuTemplate_Click);
            // 
            // menuReset
            // 
            this.menuReset.Name = "menuReset";
            this.menuReset.Size = new System.Drawing.Size(330, 36);
            this.menuReset.Text = "恢复默认模板(&R)";
            this.menuReset.Click += new System.EventHandler(this.menuReset_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnCancel.AutoSize = true;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Image =
                global::Evmenia.DranoNo.Windows.Properties.Resources.icon_undo;
            this.btnCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCancel.Location = new System.Drawing.Point(840, 10);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(10);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(180, 76);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.TabStop = false;
            this.btnCancel.Text = "取消(&C)";
            this.btnCancel.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // pnlMoreAction
            // 
            this.pnlMoreAction.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.pnlMoreAction.AutoSize = true;
            this.pnlMoreAction.Controls.Add(this.btnEdit);
            this.pnlMoreAction.Controls.Add(this.btnDel);
            this.pnlMoreAction.Controls.Add(this.btnAudit);
            this.pnlMoreAction.Location = new System.Drawing.Point(1036, 36);
            this.pnlMoreAction.Margin = new System.Windows.Forms.Padding(6, 6, 0, 6);
            this.pnlMoreAction.Name = "pnlMoreAction";
            this.pnlMoreAction.Size = new System.Drawing.Size(222, 24);
            this.pnlMoreAction.TabIndex = 15;
            this.pnlMoreAction.Visible = false;
            // 
            // btnEdit
            // 
            this.btnEdit.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.btnEdit.AutoSize = true;
            this.btnEdit.Location = new System.Drawing.Point(6, 0);
            this.btnEdit.Margin = new System.Windows.Forms.Padding(6, 0, 10, 0);
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.Size = new System.Drawing.Size(58, 24);
            this.btnEdit.TabIndex = 0;
            this.btnEdit.TabStop = true;
            this.btnEdit.Text = "编辑";
            this.btnEdit.Visible = false;
            this.btnEdit.LinkClicked +=
                new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.btnEdit_LinkClicked);
            // 
            // btnDel
            // 
            this.btnDel.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.btnDel.AutoSize = true;
            this.btnDel.Location = new System.Drawing.Point(80, 0);
            this.btnDel.Margin = new System.Windows.Forms.Padding(6, 0, 10, 0);
            this.btnDel.Name = "btnDel";
            this.btnDel.Size = new System.Drawing.Size(58, 24);
            this.btnDel.TabIndex = 0;
            this.btnDel.TabStop = true;
            this.btnDel.Text = "删除";
            this.btnDel.Visible = false;
            this.btnDel.LinkClicked +=
                new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.btnDel_LinkClicked);
            // 
            // btnAudit
            // 
            this.btnAudit.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.btnAudit.AutoSize = true;
            this.btnAudit.Location = new System.Drawing.Point(154, 0);
            this.btnAudit.Margin = new System.Windows.Forms.Padding(6, 0, 10, 0);
            this.btnAudit.Name = "btnAudit";
            this.btnAudit.Size = new System.Drawing.Size(58, 24);
            this.btnAudit.TabIndex = 0;
            this.btnAudit.TabStop = true;
            this.btnAudit.Text = "审核";
            this.btnAudit.Visible = false;
            this.btnAudit.LinkClicked +=
                new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.btnAudit_LinkClicked);
            // 
            // panel2
            // 
            this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel2.Controls.Add(this.labWeight);
            this.panel2.Controls.Add(this.cmbLogisticsCompany);
            this.panel2.Controls.Add(this.txtDiscount);
            this.panel2.Controls.Add(this.label4);
            this.panel2.Controls.Add(this.txtFreightCost);
            this.panel2.Controls.Add(this.label7);
            this.panel2.Controls.Add(this.label6);
            this.panel2.Controls.Add(this.txtFreight);
            this.panel2.Controls.Add(this.label5);
            this.panel2.Controls.Add(this.txtTaxRate);
            this.panel2.Controls.Add(this.labMoney);
            this.panel2.Controls.Add(this.labTaxRate);
            this.panel2.Controls.Add(this.labTotalTax);
            this.panel2.Controls.Add(this.labTotal);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel2.Location = new System.Drawing.Point(0, 720);
            this.panel2.Margin = new System.Windows.Forms.Padding(6);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(1638, 52);
            this.panel2.TabIndex = 2;
            // 
            // labWeight
            // 
            this.labWeight.AutoSize = true;
            this.labWeight.Location = new System.Drawing.Point(1060, 12);
            this.labWeight.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.labWeight.Name = "labWeight";
            this.labWeight.Size = new System.Drawing.Size(106, 24);
            this.labWeight.TabIndex = 13;
            this.labWeight.Text = "重量=0.0";
            this.labWeight.Visible = false;
            // 
            // cmbLogisticsCompany
            // 
            this.cmbLogisticsCompany.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.cmbLogisticsCompany.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cmbLogisticsCompany.FormattingEnabled = true;
            this.cmbLogisticsCompany.Location = new System.Drawing.Point(520, 4);
            this.cmbLogisticsCompany.Margin = new System.Windows.Forms.Padding(6);
            this.cmbLogisticsCompany.Name = "cmbLogisticsCompany";
            this.cmbLogisticsCompany.Size = new System.Drawing.Size(136, 32);
            this.cmbLogisticsCompany.TabIndex = 2;
            // 
            // txtDiscount
            // 
            this.txtDiscount.Location = new System.Drawing.Point(804, 4);
            this.txtDiscount.Margin = new System.Windows.Forms.Padding(6);
            this.txtDiscount.Match = "num";
            this.txtDiscount.MatchMessage = "格式错误，请重输";
            this.txtDiscount.MustInput = true;
            this.txtDiscount.Name = "txtDiscount";
            this.txtDiscount.NoInputMessage = "请输入";
            this.txtDiscount.Size = new System.Drawing.Size(56, 35);
            this.txtDiscount.TabIndex = 3;
            this.txtDiscount.Text = "0";
            this.txtDiscount.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtDiscount.TextChanged += new System.EventHandler(this.txtDiscount_TextChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(680, 12);
            this.label4.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(130, 24);
            this.label4.TabIndex = 4;
            this.label4.Text = "整单优惠：";
            // 
            // txtFreightCost
            // 
            this.txtFreightCost.Location = new System.Drawing.Point(324, 4);
            this.txtFreightCost.Margin = new System.Windows.Forms.Padding(6);
            this.txtFreightCost.Match = "num+";
            this.txtFreightCost.MatchMessage = "格式错误，请重输";
            this.txtFreightCost.MustInput = true;
            this.txtFreightCost.Name = "txtFreightCost";
            this.txtFreightCost.NoInputMessage = "请输入";
            this.txtFreightCost.Size = new System.Drawing.Size(56, 35);
            this.txtFreightCost.TabIndex = 1;
            this.txtFreightCost.Text = "0";
            this.txtFreightCost.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(400, 10);
            this.label7.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(130, 24);
            this.label7.TabIndex = 2;
            this.label7.Text = "物流公司：";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(202, 12);
            this.label6.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(130, 24);
            this.label6.TabIndex = 2;
            this.label6.Text = "运费成本：";
            // 
            // txtFreight
            // 
            this.txtFreight.Location = new System.Drawing.Point(126, 4);
            this.txtFreight.Margin = new System.Windows.Forms.Padding(6);
            this.txtFreight.Match = "num+";
            this.txtFreight.MatchMessage = "格式错误，请重输";
            this.txtFreight.MustInput = true;
            this.txtFreight.Name = "txtFreight";
            this.txtFreight.NoInputMessage = "请输入";
            this.txtFreight.Size = new System.Drawing.Size(56, 35);
            this.txtFreight.TabIndex = 0;
            this.txtFreight.Text = "0";
            this.txtFreight.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtFreight.TextChanged += new System.EventHandler(this.txtFreight_TextChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(4, 12);
            this.label5.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(130, 24);
            this.label5.TabIndex = 2;
            this.label5.Text = "收取运费：";
            // 
            // txtTaxRate
            // 
            this.txtTaxRate.Location = new System.Drawing.Point(960, 4);
            this.txtTaxRate.Margin = new System.Windows.Forms.Padding(6);
            this.txtTaxRate.Match = "num";
            this.txtTaxRate.MatchMessage = "格式错误，请重输";
            this.txtTaxRate.MustInput = true;
            this.txtTaxRate.Name = "txtTaxRate";
            this.txtTaxRate.NoInputMessage = "请输入";
            this.txtTaxRate.Size = new System.Drawing.Size(56, 35);
            this.txtTaxRate.TabIndex = 4;
            this.txtTaxRate.Text = "0";
            this.txtTaxRate.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtTaxRate.TextChanged += new System.EventHandler(this.txtTaxRate_TextChanged);
            this.txtTaxRate.Leave += new System.EventHandler(this.txtTaxRate_Leave);
            // 
            // labMoney
            // 
            this.labMoney.AutoSize = true;
            this.labMoney.Location = new System.Drawing.Point(1430, 12);
            this.labMoney.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.labMoney.Name = "labMoney";
            this.labMoney.Size = new System.Drawing.Size(130, 24);
            this.labMoney.TabIndex = 0;
            this.labMoney.Text = "合计金额=0";
            // 
            // labTaxRate
            // 
            this.labTaxRate.AutoSize = true;
            this.labTaxRate.Location = new System.Drawing.Point(882, 12);
            this.labTaxRate.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.labTaxRate.Name = "labTaxRate";
            this.labTaxRate.Size = new System.Drawing.Size(166, 24);
            this.labTaxRate.TabIndex = 0;
            this.labTaxRate.Text = "税率：      %";
            // 
            // labTotalTax
            // 
            this.labTotalTax.AutoSize = true;
            this.labTotalTax.Location = new System.Drawing.Point(1054, 12);
            this.labTotalTax.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.labTotalTax.Name = "labTotalTax";
            this.labTotalTax.Size = new System.Drawing.Size(154, 24);
            this.labTotalTax.TabIndex = 0;
            this.labTotalTax.Text = "合计税款=0.0";
            // 
            // labTotal
            // 
            this.labTotal.AutoSize = true;
            this.labTotal.Location = new System.Drawing.Point(1224, 12);
            this.labTotal.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.labTotal.Name = "labTotal";
            this.labTotal.Size = new System.Drawing.Size(130, 24);
            this.labTotal.TabIndex = 0;
            this.labTotal.Text = "合计数量=0";
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.HeaderText = "产品名称";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            this.dataGridViewTextBoxColumn1.Width = 208;
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.HeaderText = "商品规格";
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.ReadOnly = true;
            this.dataGridViewTextBoxColumn2.Width = 138;
            // 
            // dataGridViewTextBoxColumn3
            // 
            this.dataGridViewTextBoxColumn3.FillWeight = 50F;
            this.dataGridViewTextBoxColumn3.HeaderText = "单位";
            this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            this.dataGridViewTextBoxColumn3.ReadOnly = true;
            this.dataGridViewTextBoxColumn3.Width = 50;
            // 
            // dataGridViewTextBoxColumn4
            // 
            dataGridViewCellStyle9.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle9.BackColor = System.Drawing.Color.FromArgb(251, 241, 158);
            dataGridViewCellStyle9.ForeColor = System.Drawing.Color.Red;
            this.dataGridViewTextBoxColumn4.DefaultCellStyle = dataGridViewCellStyle9;
            this.dataGridViewTextBoxColumn4.FillWeight = 64F;
            this.dataGridViewTextBoxColumn4.HeaderText = "数量";
            this.dataGridViewTextBoxColumn4.Name = "dataGridViewTextBoxColumn4";
            this.dataGridViewTextBoxColumn4.Width = 50;
            // 
            // dataGridViewTextBoxColumn5
            // 
            dataGridViewCellStyle10.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle10.BackColor = System.Drawing.Color.FromArgb(251, 241, 158);
            dataGridViewCellStyle10.ForeColor = System.Drawing.Color.Red;
            this.dataGridViewTextBoxColumn5.DefaultCellStyle = dataGridViewCellStyle10;
            this.dataGridViewTextBoxColumn5.FillWeight = 94F;
            this.dataGridViewTextBoxColumn5.HeaderText = "单价";
            this.dataGridViewTextBoxColumn5.Name = "dataGridViewTextBoxColumn5";
            this.dataGridViewTextBoxColumn5.Width = 50;
            // 
            // dataGridViewTextBoxColumn6
            // 
            dataGridViewCellStyle11.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.dataGridViewTextBoxColumn6.DefaultCellStyle = dataGridViewCellStyle11;
            this.dataGridViewTextBoxColumn6.FillWeight = 125F;
            this.dataGridViewTextBoxColumn6.HeaderText = "金额";
            this.dataGridViewTextBoxColumn6.Name = "dataGridViewTextBoxColumn6";
            this.dataGridViewTextBoxColumn6.ReadOnly = true;
            this.dataGridViewTextBoxColumn6.Width = 60;
            // 
            // dataGridViewTextBoxColumn7
            // 
            dataGridViewCellStyle12.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle12.BackColor = System.Drawing.Color.FromArgb(251, 241, 158);
            dataGridViewCellStyle12.ForeColor = System.Drawing.Color.Red;
            this.dataGridViewTextBoxColumn7.DefaultCellStyle = dataGridViewCellStyle12;
            this.dataGridViewTextBoxColumn7.HeaderText = "折扣率";
            this.dataGridViewTextBoxColumn7.Name = "dataGridViewTextBoxColumn7";
            this.dataGridViewTextBoxColumn7.Width = 50;
            // 
            // dataGridViewTextBoxColumn8
            // 
            dataGridViewCellStyle13.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle13.BackColor = System.Drawing.Color.FromArgb(251, 241, 158);
            dataGridViewCellStyle13.ForeColor = System.Drawing.Color.Red;
            this.dataGridViewTextBoxColumn8.DefaultCellStyle = dataGridViewCellStyle13;
            this.dataGridViewTextBoxColumn8.HeaderText = "折后金额";
            this.dataGridViewTextBoxColumn8.Name = "dataGridViewTextBoxColumn8";
            this.dataGridViewTextBoxColumn8.Width = 70;
            // 
            // dataGridViewTextBoxColumn9
            // 
            dataGridViewCellStyle14.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.dataGridViewTextBoxColumn9.DefaultCellStyle = dataGridViewCellStyle14;
            this.dataGridViewTextBoxColumn9.HeaderText = "税款";
            this.dataGridViewTextBoxColumn9.Name = "dataGridViewTextBoxColumn9";
            this.dataGridViewTextBoxColumn9.Visible = false;
            this.dataGridViewTextBoxColumn9.Width = 50;
            // 
            // dataGridViewButtonColumn1
            // 
            this.dataGridViewButtonColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.dataGridViewButtonColumn1.HeaderText = "";
            this.dataGridViewButtonColumn1.Name = "dataGridViewButtonColumn1";
            this.dataGridViewButtonColumn1.ReadOnly = true;
            this.dataGridViewButtonColumn1.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewButtonColumn1.Text = "删除";
            this.dataGridViewButtonColumn1.Width = 55;
            // 
            // menuPrintCP449455
            // 
            this.menuPrintCP449455.Name = "menuPrintCP449455";
            this.menuPrintCP449455.Size = new System.Drawing.Size(330, 36);
            this.menuPrintCP449455.Text = "打印京广电子面单";
            this.menuPrintCP449455.Click += new System.EventHandler(this.menuPrintYUNDA_Click);
            // 
            // menuPrintCP446881
            // 
            this.menuPrintCP446881.Name = "menuPrintCP446881";
            this.menuPrintCP446881.Size = new System.Drawing.Size(330, 36);
            this.menuPrintCP446881.Text = "打印平安达腾飞";
            this.menuPrintCP446881.Click += new System.EventHandler(this.menuPrintYUNDA_Click);
            // 
            // menuPrintCP471906
            // 
            this.menuPrintCP471906.Name = "menuPrintCP471906";
            this.menuPrintCP471906.Size = new System.Drawing.Size(330, 36);
            this.menuPrintCP471906.Text = "打印顺心捷达电子面单";
            this.menuPrintCP471906.Click += new System.EventHandler(this.menuPrintYUNDA_Click);
            // 
            // menuPrintCN7000001028572
            // 
            this.menuPrintCN7000001028572.Name = "menuPrintCN7000001028572";
            this.menuPrintCN7000001028572.Size = new System.Drawing.Size(330, 36);
            this.menuPrintCN7000001028572.Text = "打印速腾电子面单";
            this.menuPrintCN7000001028572.Click += new System.EventHandler(this.menuPrintYUNDA_Click);
            // 
            // menuPrintLE43020550
            // 
            this.menuPrintLE43020550.Name = "menuPrintLE43020550";
            this.menuPrintLE43020550.Size = new System.Drawing.Size(330, 36);
            this.menuPrintLE43020550.Text = "打印笨鸟速运电子面单";
            this.menuPrintLE43020550.Click += new System.EventHandler(this.menuPrintYUNDA_Click);
            // 
            // FrmTakeOut
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(12F, 24F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(1638, 912);
            this.Controls.Add(this.pnlSearchBox);
            this.Controls.Add(this.pnlProductCell);
            this.Controls.Add(this.grdProducts);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.pnlButtonBar);
            this.Controls.Add(this.panel1);
            this.Icon =
                global::Evmenia.DranoNo.Windows.Properties.Resources.app;
            this.Margin = new System.Windows.Forms.Padding(6);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmTakeOut";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "出库单";
            this.Load += new System.EventHandler(this.FrmTakeOut_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FrmTakeOut_FormClosing);
            this.pnlProductCell.ResumeLayout(false);
            this.pnlProductCell.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.pnlSearchBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdProducts)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnAddCompany)).EndInit();
            this.pnlButtonBar.ResumeLayout(false);
            this.pnlButtonBar.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.menuPrint.ResumeLayout(false);
            this.pnlMoreAction.ResumeLayout(false);
            this.pnlMoreAction.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
