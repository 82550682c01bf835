using System;
using System.Management;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;
using Evmenia.DranoNo.Components.Enumerations;
using Evmenia.DranoNo.Windows.Enumerations;
using Evmenia.DranoNo.Windows.Trans;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Properties;
using Top.Api.Domain;
using Evmenia.DranoNo.DataProviders.Entities;

namespace Evmenia.DranoNo.Windows.WinForms {
    partial class DlgReplaceGoods {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.pnlButtonBar = new System.Windows.Forms.TableLayoutPanel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnPrint = new SplitButtonDemo.SplitButton();
            this.menuPrint = new System.Windows.Forms.ContextMenuStrip(this.components);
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
            this.menuPrintZYKD = new System.Windows.Forms.ToolStripMenuItem();
            this.menuPrint2383545689_32 = new System.Windows.Forms.ToolStripMenuItem();
            this.menuPrintXFWL = new System.Windows.Forms.ToolStripMenuItem();
            this.menuPrintFWSY = new System.Windows.Forms.ToolStripMenuItem();
            this.menuPrintLB = new System.Windows.Forms.ToolStripMenuItem();
            this.menuPrintCN7000001003876 = new System.Windows.Forms.ToolStripMenuItem();
            this.menuPrintCP449455 = new System.Windows.Forms.ToolStripMenuItem();
            this.menuPrintCP446881 = new System.Windows.Forms.ToolStripMenuItem();
            this.menuPrintCP471906 = new System.Windows.Forms.ToolStripMenuItem();
            this.menuPrintCN7000001028572 = new System.Windows.Forms.ToolStripMenuItem();
            this.menuPrintLE10576340 = new System.Windows.Forms.ToolStripMenuItem();
            this.menuPrintLE43020550 = new System.Windows.Forms.ToolStripMenuItem();
            this.menuPrintHOAU = new System.Windows.Forms.ToolStripMenuItem();
            this.btnReceipt = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnAddCompany = new System.Windows.Forms.PictureBox();
            this.label1 = new System.Windows.Forms.Label();
            this.txtNode = new System.Windows.Forms.TextBox();
            this.txtDate = new System.Windows.Forms.DateTimePicker();
            this.cmbWareHouse = new System.Windows.Forms.ComboBox();
            this.labNode = new System.Windows.Forms.Label();
            this.labCompany = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.cmbOutWareHouse = new System.Windows.Forms.ComboBox();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabForm = new System.Windows.Forms.TabPage();
            this.txtMaster = new System.Windows.Forms.ComboBox();
            this.cmbCompany = new Evmenia.DranoNo.Windows.WinForms.MyControl.CompanyCombox(this.components);
            this.tabLogistics = new System.Windows.Forms.TabPage();
            this.txtReceiverTown = new FormatTextBox();
            this.txtReceiverCity = new FormatTextBox();
            this.txtReceiverProvince = new FormatTextBox();
            this.cmbShopMail = new System.Windows.Forms.ComboBox();
            this.label7 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.label16 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.txtReceiverMobile = new FormatTextBox();
            this.txtReceiverZipcode = new FormatTextBox();
            this.txtReceiverTel = new FormatTextBox();
            this.txtReceiverOrgan = new FormatTextBox();
            this.txtReceiverAddress = new FormatTextBox();
            this.txtReceiverName = new FormatTextBox();
            this.pnlRows = new System.Windows.Forms.FlowLayoutPanel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.cmbLogisticsCompany = new System.Windows.Forms.ComboBox();
            this.label6 = new System.Windows.Forms.Label();
            this.btnAddRow = new System.Windows.Forms.Button();
            this.txtReplaceFreight = new FormatTextBox();
            this.txtRefundFreight = new FormatTextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.label20 = new System.Windows.Forms.Label();
            this.labTotal = new System.Windows.Forms.Label();
            this.pnlButtonBar.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.menuPrint.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnAddCompany)).BeginInit();
            this.tabControl1.SuspendLayout();
            this.tabForm.SuspendLayout();
            this.tabLogistics.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlButtonBar
            // 
            this.pnlButtonBar.ColumnCount = 1;
            this.pnlButtonBar.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.pnlButtonBar.Controls.Add(this.flowLayoutPanel1, 0, 0);
            this.pnlButtonBar.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlButtonBar.Location = new System.Drawing.Point(20, 778);
            this.pnlButtonBar.Margin = new System.Windows.Forms.Padding(6);
            this.pnlButtonBar.Name = "pnlButtonBar";
            this.pnlButtonBar.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.pnlButtonBar.RowCount = 1;
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 120F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 120F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 120F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 120F));
            this.pnlButtonBar.Size = new System.Drawing.Size(1760, 120);
            this.pnlButtonBar.TabIndex = 5;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.Controls.Add(this.btnOK);
            this.flowLayoutPanel1.Controls.Add(this.btnPrint);
            this.flowLayoutPanel1.Controls.Add(this.btnReceipt);
            this.flowLayoutPanel1.Controls.Add(this.btnCancel);
            this.flowLayoutPanel1.Location = new System.Drawing.Point(402, 6);
            this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(6);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(956, 108);
            this.flowLayoutPanel1.TabIndex = 0;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnOK.AutoSize = true;
            this.btnOK.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_Check;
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
            // btnPrint
            // 
            this.btnPrint.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnPrint.BackgroundImage = global::Evmenia.DranoNo.Windows.Properties.Resources.btn_print;
            this.btnPrint.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.btnPrint.ClickedImage = "SplitButtonClickedImage.gif";
            this.btnPrint.ContextMenuStrip = this.menuPrint;
            this.btnPrint.DisabledImage = "SplitButtonDisabledImage.gif";
            this.btnPrint.FocusedImage = "Focused";
            this.btnPrint.HoverImage = "SplitButtonHoverImage.gif";
            this.btnPrint.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnPrint.ImageKey = "SplitButtonImage.gif";
            this.btnPrint.Location = new System.Drawing.Point(230, 20);
            this.btnPrint.Margin = new System.Windows.Forms.Padding(10);
            this.btnPrint.Name = "btnPrint";
            this.btnPrint.NormalImage = "SplitButtonImage.gif";
            this.btnPrint.Padding = new System.Windows.Forms.Padding(64, 0, 0, 0);
            this.btnPrint.Size = new System.Drawing.Size(246, 76);
            this.btnPrint.TabIndex = 15;
            this.btnPrint.Text = "快递单(&P)";
            this.btnPrint.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnPrint.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
            this.btnPrint.UseVisualStyleBackColor = true;
            this.btnPrint.ButtonClick += new System.EventHandler(this.btnPrint_ButtonClick);
            // 
            // menuPrint
            // 
            this.menuPrint.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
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
            this.menuPrintZYKD,
            this.menuPrint2383545689_32,
            this.menuPrintXFWL,
            this.menuPrintFWSY,
            this.menuPrintLB,
            this.menuPrintCN7000001003876,
            this.menuPrintCP449455,
            this.menuPrintCP446881,
            this.menuPrintCP471906,
            this.menuPrintCN7000001028572,
            this.menuPrintLE10576340,
            this.menuPrintLE38288910,
            this.menuPrintLE43020550,
            this.menuPrintHOAU});
            this.menuPrint.Name = "menuImport";
            this.menuPrint.Size = new System.Drawing.Size(387, 1610);
            // 
            // menuPrintExpress
            // 
            this.menuPrintExpress.Name = "menuPrintExpress";
            this.menuPrintExpress.Size = new System.Drawing.Size(386, 36);
            this.menuPrintExpress.Text = "打印普通快递单(&K)";
            this.menuPrintExpress.Click += new System.EventHandler(this.btnPrint_ButtonClick);
            // 
            // menuPrintYUNDA
            // 
            this.menuPrintYUNDA.Name = "menuPrintYUNDA";
            this.menuPrintYUNDA.Size = new System.Drawing.Size(386, 36);
            this.menuPrintYUNDA.Text = "打印韵达电子面单";
            this.menuPrintYUNDA.Click += new System.EventHandler(this.btnPrint_ButtonClick);
            // 
            // menuPrintSF
            // 
            this.menuPrintSF.Name = "menuPrintSF";
            this.menuPrintSF.Size = new System.Drawing.Size(386, 36);
            this.menuPrintSF.Text = "打印顺丰电子面单";
            this.menuPrintSF.Click += new System.EventHandler(this.btnPrint_ButtonClick);
            // 
            // menuPrintYTO
            // 
            this.menuPrintYTO.Name = "menuPrintYTO";
            this.menuPrintYTO.Size = new System.Drawing.Size(386, 36);
            this.menuPrintYTO.Text = "打印圆通电子面单";
            this.menuPrintYTO.Click += new System.EventHandler(this.btnPrint_ButtonClick);
            // 
            // menuPrintEMS
            // 
            this.menuPrintEMS.Name = "menuPrintEMS";
            this.menuPrintEMS.Size = new System.Drawing.Size(386, 36);
            this.menuPrintEMS.Text = "打印EMS电子面单";
            this.menuPrintEMS.Click += new System.EventHandler(this.btnPrint_ButtonClick);
            // 
            // menuPrintEYB
            // 
            this.menuPrintEYB.Name = "menuPrintEYB";
            this.menuPrintEYB.Size = new System.Drawing.Size(386, 36);
            this.menuPrintEYB.Text = "打印邮政电商标快电子面单";
            this.menuPrintEYB.Click += new System.EventHandler(this.btnPrint_ButtonClick);
            // 
            // menuPrintZTO
            // 
            this.menuPrintZTO.Name = "menuPrintZTO";
            this.menuPrintZTO.Size = new System.Drawing.Size(386, 36);
            this.menuPrintZTO.Text = "打印中通电子面单";
            this.menuPrintZTO.Click += new System.EventHandler(this.btnPrint_ButtonClick);
            // 
            // menuPrintSTO
            // 
            this.menuPrintSTO.Name = "menuPrintSTO";
            this.menuPrintSTO.Size = new System.Drawing.Size(386, 36);
            this.menuPrintSTO.Text = "打印申通电子面单";
            this.menuPrintSTO.Click += new System.EventHandler(this.btnPrint_ButtonClick);
            // 
            // menuPrintQFKD
            // 
            this.menuPrintQFKD.Name = "menuPrintQFKD";
            this.menuPrintQFKD.Size = new System.Drawing.Size(386, 36);
            this.menuPrintQFKD.Text = "打印全峰电子面单";
            this.menuPrintQFKD.Click += new System.EventHandler(this.btnPrint_ButtonClick);
            // 
            // menuPrintTTKDEX
            // 
            this.menuPrintTTKDEX.Name = "menuPrintTTKDEX";
            this.menuPrintTTKDEX.Size = new System.Drawing.Size(386, 36);
            this.menuPrintTTKDEX.Text = "打印天天电子面单";
            this.menuPrintTTKDEX.Click += new System.EventHandler(this.btnPrint_ButtonClick);
            // 
            // menuPrintSNWL
            // 
            this.menuPrintSNWL.Name = "menuPrintSNWL";
            this.menuPrintSNWL.Size = new System.Drawing.Size(386, 36);
            this.menuPrintSNWL.Text = "打印苏宁快递电子面单";
            this.menuPrintSNWL.Click += new System.EventHandler(this.btnPrint_ButtonClick);
            // 
            // menuPrintHTKY
            // 
            this.menuPrintHTKY.Name = "menuPrintHTKY";
            this.menuPrintHTKY.Size = new System.Drawing.Size(386, 36);
            this.menuPrintHTKY.Text = "打印极兔(菜鸟)快递电子面单";
            this.menuPrintHTKY.Click += new System.EventHandler(this.btnPrint_ButtonClick);
            // 
            // menuPrintFAST
            // 
            this.menuPrintFAST.Name = "menuPrintFAST";
            this.menuPrintFAST.Size = new System.Drawing.Size(386, 36);
            this.menuPrintFAST.Text = "打印快捷电子面单";
            this.menuPrintFAST.Click += new System.EventHandler(this.btnPrint_ButtonClick);
            // 
            // menuPrintUC
            // 
            this.menuPrintUC.Name = "menuPrintUC";
            this.menuPrintUC.Size = new System.Drawing.Size(386, 36);
            this.menuPrintUC.Text = "打印优速电子面单";
            this.menuPrintUC.Click += new System.EventHandler(this.btnPrint_ButtonClick);
            // 
            // menuPrintPOSTB
            // 
            this.menuPrintPOSTB.Name = "menuPrintPOSTB";
            this.menuPrintPOSTB.Size = new System.Drawing.Size(386, 36);
            this.menuPrintPOSTB.Text = "打印邮政快递电子面单";
            this.menuPrintPOSTB.Click += new System.EventHandler(this.btnPrint_ButtonClick);
            // 
            // menuPrintPOST_5000000007756
            // 
            this.menuPrintPOST_5000000007756.Name = "menuPrintPOST_5000000007756";
            this.menuPrintPOST_5000000007756.Size = new System.Drawing.Size(386, 36);
            this.menuPrintPOST_5000000007756.Text = "打印邮政标快电子面单";
            this.menuPrintPOST_5000000007756.Click += new System.EventHandler(this.btnPrint_ButtonClick);
            // 
            // menuPrintZJS
            // 
            this.menuPrintZJS.Name = "menuPrintZJS";
            this.menuPrintZJS.Size = new System.Drawing.Size(386, 36);
            this.menuPrintZJS.Text = "打印宅急送电子面单";
            this.menuPrintZJS.Click += new System.EventHandler(this.btnPrint_ButtonClick);
            // 
            // menuPrintGTO
            // 
            this.menuPrintGTO.Name = "menuPrintGTO";
            this.menuPrintGTO.Size = new System.Drawing.Size(386, 36);
            this.menuPrintGTO.Text = "打印国通电子面单";
            this.menuPrintGTO.Click += new System.EventHandler(this.btnPrint_ButtonClick);
            // 
            // menuPrintDBKD
            // 
            this.menuPrintDBKD.Name = "menuPrintDBKD";
            this.menuPrintDBKD.Size = new System.Drawing.Size(386, 36);
            this.menuPrintDBKD.Text = "打印德邦电子面单";
            this.menuPrintDBKD.Click += new System.EventHandler(this.btnPrint_ButtonClick);
            // 
            // menuPrintSURE
            // 
            this.menuPrintSURE.Name = "menuPrintSURE";
            this.menuPrintSURE.Size = new System.Drawing.Size(386, 36);
            this.menuPrintSURE.Text = "打印速尔电子面单";
            this.menuPrintSURE.Click += new System.EventHandler(this.btnPrint_ButtonClick);
            // 
            // menuPrintJDKD
            // 
            this.menuPrintJDKD.Name = "menuPrintJDKD";
            this.menuPrintJDKD.Size = new System.Drawing.Size(386, 36);
            this.menuPrintJDKD.Text = "打印京东快递电子面单";
            this.menuPrintJDKD.Click += new System.EventHandler(this.btnPrint_ButtonClick);
            // 
            // menuPrintLE38288910
            // 
            this.menuPrintLE38288910.Name = "menuPrintLE38288910";
            this.menuPrintLE38288910.Size = new System.Drawing.Size(386, 36);
            this.menuPrintLE38288910.Text = "打印京东快运电子面单";
            this.menuPrintLE38288910.Click += new System.EventHandler(this.btnPrint_ButtonClick);
            // 
            // menuPrintCP443514
            // 
            this.menuPrintCP443514.Name = "menuPrintCP443514";
            this.menuPrintCP443514.Size = new System.Drawing.Size(386, 36);
            this.menuPrintCP443514.Text = "打印百世云配电子面单";
            this.menuPrintCP443514.Click += new System.EventHandler(this.btnPrint_ButtonClick);
            // 
            // menuPrintBESTQJT
            // 
            this.menuPrintBESTQJT.Name = "menuPrintBESTQJT";
            this.menuPrintBESTQJT.Size = new System.Drawing.Size(386, 36);
            this.menuPrintBESTQJT.Text = "打印百世快运电子面单";
            this.menuPrintBESTQJT.Click += new System.EventHandler(this.btnPrint_ButtonClick);
            // 
            // menuPrintAne56
            // 
            this.menuPrintAne56.Name = "menuPrintAne56";
            this.menuPrintAne56.Size = new System.Drawing.Size(386, 36);
            this.menuPrintAne56.Text = "打印安能快递电子面单";
            this.menuPrintAne56.Click += new System.EventHandler(this.btnPrint_ButtonClick);
            // 
            // menuPrintKYSY
            // 
            this.menuPrintKYSY.Name = "menuPrintKYSY";
            this.menuPrintKYSY.Size = new System.Drawing.Size(386, 36);
            this.menuPrintKYSY.Text = "打印跨越电子面单";
            this.menuPrintKYSY.Click += new System.EventHandler(this.btnPrint_ButtonClick);
            // 
            // menuPrintCP468398
            // 
            this.menuPrintCP468398.Name = "menuPrintCP468398";
            this.menuPrintCP468398.Size = new System.Drawing.Size(386, 36);
            this.menuPrintCP468398.Text = "打印承诺达电子面单";
            this.menuPrintCP468398.Click += new System.EventHandler(this.btnPrint_ButtonClick);
            // 
            // menuPrintCN7000001009020
            // 
            this.menuPrintCN7000001009020.Name = "menuPrintCN7000001009020";
            this.menuPrintCN7000001009020.Size = new System.Drawing.Size(386, 36);
            this.menuPrintCN7000001009020.Text = "打印德邦快运电子面单";
            this.menuPrintCN7000001009020.Click += new System.EventHandler(this.btnPrint_ButtonClick);
            // 
            // menuPrint3108002701_1011
            // 
            this.menuPrint3108002701_1011.Name = "menuPrint3108002701_1011";
            this.menuPrint3108002701_1011.Size = new System.Drawing.Size(386, 36);
            this.menuPrint3108002701_1011.Text = "打印中通快运电子面单";
            this.menuPrint3108002701_1011.Click += new System.EventHandler(this.btnPrint_ButtonClick);
            // 
            // menuPrintCN7000001000869
            // 
            this.menuPrintCN7000001000869.Name = "menuPrintCN7000001000869";
            this.menuPrintCN7000001000869.Size = new System.Drawing.Size(386, 36);
            this.menuPrintCN7000001000869.Text = "打印安能快运电子面单";
            this.menuPrintCN7000001000869.Click += new System.EventHandler(this.btnPrint_ButtonClick);
            // 
            // menuPrintCN7000001021040
            // 
            this.menuPrintCN7000001021040.Name = "menuPrintCN7000001021040";
            this.menuPrintCN7000001021040.Size = new System.Drawing.Size(386, 36);
            this.menuPrintCN7000001021040.Text = "打印韵达快运电子面单";
            this.menuPrintCN7000001021040.Click += new System.EventHandler(this.btnPrint_ButtonClick);
            // 
            // menuPrintCN7000001017817
            // 
            this.menuPrintCN7000001017817.Name = "menuPrintCN7000001017817";
            this.menuPrintCN7000001017817.Size = new System.Drawing.Size(386, 36);
            this.menuPrintCN7000001017817.Text = "打印申通快运电子面单";
            this.menuPrintCN7000001017817.Click += new System.EventHandler(this.btnPrint_ButtonClick);
            // 
            // menuPrint2744832184_543
            // 
            this.menuPrint2744832184_543.Name = "menuPrint2744832184_543";
            this.menuPrint2744832184_543.Size = new System.Drawing.Size(386, 36);
            this.menuPrint2744832184_543.Text = "打印壹米滴答电子面单";
            this.menuPrint2744832184_543.Click += new System.EventHandler(this.btnPrint_ButtonClick);
            // 
            // menuPrintCP570969
            // 
            this.menuPrintCP570969.Name = "menuPrintCP570969";
            this.menuPrintCP570969.Size = new System.Drawing.Size(386, 36);
            this.menuPrintCP570969.Text = "打印丹鸟电子面单";
            this.menuPrintCP570969.Click += new System.EventHandler(this.btnPrint_ButtonClick);
            // 
            // menuPrintZYKD
            // 
            this.menuPrintZYKD.Name = "menuPrintZYKD";
            this.menuPrintZYKD.Size = new System.Drawing.Size(386, 36);
            this.menuPrintZYKD.Text = "打印众联电子面单";
            this.menuPrintZYKD.Click += new System.EventHandler(this.btnPrint_ButtonClick);
            // 
            // menuPrint2383545689_32
            // 
            this.menuPrint2383545689_32.Name = "menuPrint2383545689_32";
            this.menuPrint2383545689_32.Size = new System.Drawing.Size(386, 36);
            this.menuPrint2383545689_32.Text = "打印九曳电子面单";
            this.menuPrint2383545689_32.Click += new System.EventHandler(this.btnPrint_ButtonClick);
            // 
            // menuPrintXFWL
            // 
            this.menuPrintXFWL.Name = "menuPrintXFWL";
            this.menuPrintXFWL.Size = new System.Drawing.Size(386, 36);
            this.menuPrintXFWL.Text = "打印信丰电子面单";
            this.menuPrintXFWL.Click += new System.EventHandler(this.btnPrint_ButtonClick);
            // 
            // menuPrintFWSY
            // 
            this.menuPrintFWSY.Name = "menuPrintFWSY";
            this.menuPrintFWSY.Size = new System.Drawing.Size(386, 36);
            this.menuPrintFWSY.Text = "打印丰网电子面单";
            this.menuPrintFWSY.Click += new System.EventHandler(this.btnPrint_ButtonClick);
            // 
            // menuPrintLB
            // 
            this.menuPrintLB.Name = "menuPrintLB";
            this.menuPrintLB.Size = new System.Drawing.Size(386, 36);
            this.menuPrintLB.Text = "打印极兔速递电子面单";
            this.menuPrintLB.Click += new System.EventHandler(this.btnPrint_ButtonClick);
            // 
            // menuPrintCN7000001003876
            // 
            this.menuPrintCN7000001003876.Name = "menuPrintCN7000001003876";
            this.menuPrintCN7000001003876.Size = new System.Drawing.Size(386, 36);
            this.menuPrintCN7000001003876.Text = "打印淘特电子面单";
            this.menuPrintCN7000001003876.Click += new System.EventHandler(this.btnPrint_ButtonClick);
            // 
            // menuPrintCP449455
            // 
            this.menuPrintCP449455.Name = "menuPrintCP449455";
            this.menuPrintCP449455.Size = new System.Drawing.Size(386, 36);
            this.menuPrintCP449455.Text = "打印京广电子面单";
            this.menuPrintCP449455.Click += new System.EventHandler(this.btnPrint_ButtonClick);
            // 
            // menuPrintCP446881
            // 
            this.menuPrintCP446881.Name = "menuPrintCP446881";
            this.menuPrintCP446881.Size = new System.Drawing.Size(386, 36);
            this.menuPrintCP446881.Text = "打印平安达腾飞";
            this.menuPrintCP446881.Click += new System.EventHandler(this.btnPrint_ButtonClick);
            // 
            // menuPrintCP471906
            // 
            this.menuPrintCP471906.Name = "menuPrintCP471906";
            this.menuPrintCP471906.Size = new System.Drawing.Size(386, 36);
            this.menuPrintCP471906.Text = "打印顺心捷达电子面单";
            this.menuPrintCP471906.Click += new System.EventHandler(this.btnPrint_ButtonClick);
            // 
            // menuPrintCN7000001028572
            // 
            this.menuPrintCN7000001028572.Name = "menuPrintCN7000001028572";
            this.menuPrintCN7000001028572.Size = new System.Drawing.Size(386, 36);
            this.menuPrintCN7000001028572.Text = "打印速腾电子面单";
            this.menuPrintCN7000001028572.Click += new System.EventHandler(this.btnPrint_ButtonClick);
            // 
            // menuPrintLE43020550
            // 
            this.menuPrintLE43020550.Name = "menuPrintLE43020550";
            this.menuPrintLE43020550.Size = new System.Drawing.Size(386, 36);
            this.menuPrintLE43020550.Text = "打印笨鸟速运电子面单";
            this.menuPrintLE43020550.Click += new System.EventHandler(this.btnPrint_ButtonClick);
            // 
            // menuPrintLE10576340
            // 
            this.menuPrintLE10576340.Name = "menuPrintLE10576340";
            this.menuPrintLE10576340.Size = new System.Drawing.Size(386, 36);
            this.menuPrintLE10576340.Text = "打印菜鸟裹裹电子面单";
            this.menuPrintLE10576340.Click += new System.EventHandler(this.btnPrint_ButtonClick);
            // 
            // menuPrintHOAU
            // 
            this.menuPrintHOAU.Name = "menuPrintHOAU";
            this.menuPrintHOAU.Size = new System.Drawing.Size(386, 36);
            this.menuPrintHOAU.Text = "打印天地华宇电子面单";
            this.menuPrintHOAU.Click += new System.EventHandler(this.btnPrint_ButtonClick);
            // 
            // btnReceipt
            // 
            this.btnReceipt.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnReceipt.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.btn_receipt;
            this.btnReceipt.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnReceipt.Location = new System.Drawing.Point(506, 20);
            this.btnReceipt.Margin = new System.Windows.Forms.Padding(20);
            this.btnReceipt.Name = "btnReceipt";
            this.btnReceipt.Size = new System.Drawing.Size(210, 76);
            this.btnReceipt.TabIndex = 14;
            this.btnReceipt.Text = "发货单(&R)";
            this.btnReceipt.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnReceipt.UseVisualStyleBackColor = true;
            this.btnReceipt.Click += new System.EventHandler(this.btnReceipt_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnCancel.AutoSize = true;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_undo;
            this.btnCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCancel.Location = new System.Drawing.Point(756, 20);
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
            // btnAddCompany
            // 
            this.btnAddCompany.BackColor = System.Drawing.Color.Transparent;
            this.btnAddCompany.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnAddCompany.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.btn_add16;
            this.btnAddCompany.Location = new System.Drawing.Point(360, 84);
            this.btnAddCompany.Margin = new System.Windows.Forms.Padding(6);
            this.btnAddCompany.Name = "btnAddCompany";
            this.btnAddCompany.Padding = new System.Windows.Forms.Padding(4);
            this.btnAddCompany.Size = new System.Drawing.Size(24, 24);
            this.btnAddCompany.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.btnAddCompany.TabIndex = 24;
            this.btnAddCompany.TabStop = false;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Location = new System.Drawing.Point(504, 92);
            this.label1.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(106, 24);
            this.label1.TabIndex = 21;
            this.label1.Text = "经 办 人";
            // 
            // txtNode
            // 
            this.txtNode.Location = new System.Drawing.Point(136, 138);
            this.txtNode.Margin = new System.Windows.Forms.Padding(6);
            this.txtNode.Name = "txtNode";
            this.txtNode.Size = new System.Drawing.Size(1144, 35);
            this.txtNode.TabIndex = 20;
            // 
            // txtDate
            // 
            this.txtDate.Location = new System.Drawing.Point(1064, 22);
            this.txtDate.Margin = new System.Windows.Forms.Padding(6);
            this.txtDate.Name = "txtDate";
            this.txtDate.Size = new System.Drawing.Size(216, 35);
            this.txtDate.TabIndex = 16;
            // 
            // cmbWareHouse
            // 
            this.cmbWareHouse.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbWareHouse.FormattingEnabled = true;
            this.cmbWareHouse.Location = new System.Drawing.Point(136, 26);
            this.cmbWareHouse.Margin = new System.Windows.Forms.Padding(6);
            this.cmbWareHouse.Name = "cmbWareHouse";
            this.cmbWareHouse.Size = new System.Drawing.Size(216, 32);
            this.cmbWareHouse.TabIndex = 13;
            // 
            // labNode
            // 
            this.labNode.AutoSize = true;
            this.labNode.BackColor = System.Drawing.Color.Transparent;
            this.labNode.Location = new System.Drawing.Point(16, 146);
            this.labNode.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.labNode.Name = "labNode";
            this.labNode.Size = new System.Drawing.Size(106, 24);
            this.labNode.TabIndex = 15;
            this.labNode.Text = "退货原由";
            // 
            // labCompany
            // 
            this.labCompany.AutoSize = true;
            this.labCompany.BackColor = System.Drawing.Color.Transparent;
            this.labCompany.Location = new System.Drawing.Point(16, 92);
            this.labCompany.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.labCompany.Name = "labCompany";
            this.labCompany.Size = new System.Drawing.Size(106, 24);
            this.labCompany.TabIndex = 17;
            this.labCompany.Text = "客户名称";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Location = new System.Drawing.Point(16, 34);
            this.label2.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(106, 24);
            this.label2.TabIndex = 14;
            this.label2.Text = "退货仓库";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.Location = new System.Drawing.Point(944, 30);
            this.label3.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(106, 24);
            this.label3.TabIndex = 11;
            this.label3.Text = "退货日期";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.Location = new System.Drawing.Point(504, 34);
            this.label4.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(106, 24);
            this.label4.TabIndex = 14;
            this.label4.Text = "换货仓库";
            // 
            // cmbOutWareHouse
            // 
            this.cmbOutWareHouse.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbOutWareHouse.FormattingEnabled = true;
            this.cmbOutWareHouse.Location = new System.Drawing.Point(624, 26);
            this.cmbOutWareHouse.Margin = new System.Windows.Forms.Padding(6);
            this.cmbOutWareHouse.Name = "cmbOutWareHouse";
            this.cmbOutWareHouse.Size = new System.Drawing.Size(216, 32);
            this.cmbOutWareHouse.TabIndex = 13;
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabForm);
            this.tabControl1.Controls.Add(this.tabLogistics);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tabControl1.Location = new System.Drawing.Point(20, 536);
            this.tabControl1.Margin = new System.Windows.Forms.Padding(6);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(1760, 242);
            this.tabControl1.TabIndex = 7;
            // 
            // tabForm
            // 
            this.tabForm.Controls.Add(this.txtMaster);
            this.tabForm.Controls.Add(this.btnAddCompany);
            this.tabForm.Controls.Add(this.cmbOutWareHouse);
            this.tabForm.Controls.Add(this.label3);
            this.tabForm.Controls.Add(this.cmbCompany);
            this.tabForm.Controls.Add(this.label2);
            this.tabForm.Controls.Add(this.label1);
            this.tabForm.Controls.Add(this.label4);
            this.tabForm.Controls.Add(this.txtNode);
            this.tabForm.Controls.Add(this.labCompany);
            this.tabForm.Controls.Add(this.txtDate);
            this.tabForm.Controls.Add(this.labNode);
            this.tabForm.Controls.Add(this.cmbWareHouse);
            this.tabForm.Location = new System.Drawing.Point(8, 39);
            this.tabForm.Margin = new System.Windows.Forms.Padding(6);
            this.tabForm.Name = "tabForm";
            this.tabForm.Padding = new System.Windows.Forms.Padding(6);
            this.tabForm.Size = new System.Drawing.Size(1744, 195);
            this.tabForm.TabIndex = 0;
            this.tabForm.Text = "单据信息";
            this.tabForm.UseVisualStyleBackColor = true;
            // 
            // txtMaster
            // 
            this.txtMaster.FormattingEnabled = true;
            this.txtMaster.Location = new System.Drawing.Point(624, 84);
            this.txtMaster.Margin = new System.Windows.Forms.Padding(6);
            this.txtMaster.Name = "txtMaster";
            this.txtMaster.Size = new System.Drawing.Size(216, 32);
            this.txtMaster.TabIndex = 25;
            // 
            // cmbCompany
            // 
            this.cmbCompany.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.cmbCompany.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cmbCompany.CompanyType = 2;
            this.cmbCompany.Location = new System.Drawing.Point(136, 84);
            this.cmbCompany.Margin = new System.Windows.Forms.Padding(6);
            this.cmbCompany.Name = "cmbCompany";
            this.cmbCompany.Size = new System.Drawing.Size(216, 32);
            this.cmbCompany.Sorted = true;
            this.cmbCompany.TabIndex = 18;
            // 
            // tabLogistics
            // 
            this.tabLogistics.Controls.Add(this.txtReceiverTown);
            this.tabLogistics.Controls.Add(this.txtReceiverCity);
            this.tabLogistics.Controls.Add(this.txtReceiverProvince);
            this.tabLogistics.Controls.Add(this.cmbShopMail);
            this.tabLogistics.Controls.Add(this.label7);
            this.tabLogistics.Controls.Add(this.label13);
            this.tabLogistics.Controls.Add(this.label14);
            this.tabLogistics.Controls.Add(this.label15);
            this.tabLogistics.Controls.Add(this.label12);
            this.tabLogistics.Controls.Add(this.label8);
            this.tabLogistics.Controls.Add(this.label16);
            this.tabLogistics.Controls.Add(this.label10);
            this.tabLogistics.Controls.Add(this.txtReceiverMobile);
            this.tabLogistics.Controls.Add(this.txtReceiverZipcode);
            this.tabLogistics.Controls.Add(this.txtReceiverTel);
            this.tabLogistics.Controls.Add(this.txtReceiverOrgan);
            this.tabLogistics.Controls.Add(this.txtReceiverAddress);
            this.tabLogistics.Controls.Add(this.txtReceiverName);
            this.tabLogistics.Location = new System.Drawing.Point(8, 39);
            this.tabLogistics.Margin = new System.Windows.Forms.Padding(6);
            this.tabLogistics.Name = "tabLogistics";
            this.tabLogistics.Padding = new System.Windows.Forms.Padding(6);
            this.tabLogistics.Size = new System.Drawing.Size(1744, 195);
            this.tabLogistics.TabIndex = 1;
            this.tabLogistics.Text = "换货物流信息";
            this.tabLogistics.UseVisualStyleBackColor = true;
            // 
            // txtReceiverTown
            // 
            this.txtReceiverTown.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtReceiverTown.Location = new System.Drawing.Point(572, 74);
            this.txtReceiverTown.Margin = new System.Windows.Forms.Padding(6);
            this.txtReceiverTown.Match = "";
            this.txtReceiverTown.MatchMessage = "格式错误，请重输";
            this.txtReceiverTown.MustInput = false;
            this.txtReceiverTown.Name = "txtReceiverTown";
            this.txtReceiverTown.NoInputMessage = "请输入";
            this.txtReceiverTown.Size = new System.Drawing.Size(118, 35);
            this.txtReceiverTown.TabIndex = 9;
            // 
            // txtReceiverCity
            // 
            this.txtReceiverCity.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtReceiverCity.Location = new System.Drawing.Point(392, 74);
            this.txtReceiverCity.Margin = new System.Windows.Forms.Padding(6);
            this.txtReceiverCity.Match = "";
            this.txtReceiverCity.MatchMessage = "格式错误，请重输";
            this.txtReceiverCity.MustInput = false;
            this.txtReceiverCity.Name = "txtReceiverCity";
            this.txtReceiverCity.NoInputMessage = "请输入";
            this.txtReceiverCity.Size = new System.Drawing.Size(122, 35);
            this.txtReceiverCity.TabIndex = 8;
            // 
            // txtReceiverProvince
            // 
            this.txtReceiverProvince.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtReceiverProvince.Location = new System.Drawing.Point(158, 74);
            this.txtReceiverProvince.Margin = new System.Windows.Forms.Padding(6);
            this.txtReceiverProvince.Match = "";
            this.txtReceiverProvince.MatchMessage = "格式错误，请重输";
            this.txtReceiverProvince.MustInput = false;
            this.txtReceiverProvince.Name = "txtReceiverProvince";
            this.txtReceiverProvince.NoInputMessage = "请输入";
            this.txtReceiverProvince.Size = new System.Drawing.Size(118, 35);
            this.txtReceiverProvince.TabIndex = 10;
            // 
            // cmbShopMail
            // 
            this.cmbShopMail.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbShopMail.FormattingEnabled = true;
            this.cmbShopMail.Location = new System.Drawing.Point(1010, 130);
            this.cmbShopMail.Margin = new System.Windows.Forms.Padding(6);
            this.cmbShopMail.Name = "cmbShopMail";
            this.cmbShopMail.Size = new System.Drawing.Size(236, 32);
            this.cmbShopMail.TabIndex = 24;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(876, 138);
            this.label7.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(130, 24);
            this.label7.TabIndex = 23;
            this.label7.Text = "寄件人资料";
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(410, 30);
            this.label13.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(106, 24);
            this.label13.TabIndex = 14;
            this.label13.Text = "手机号码";
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(900, 20);
            this.label14.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(106, 24);
            this.label14.TabIndex = 13;
            this.label14.Text = "邮政编码";
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(1214, 20);
            this.label15.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(106, 24);
            this.label15.TabIndex = 15;
            this.label15.Text = "固定电话";
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(878, 82);
            this.label12.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(130, 24);
            this.label12.TabIndex = 4;
            this.label12.Text = "收件人单位";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(48, 136);
            this.label8.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(106, 24);
            this.label8.TabIndex = 5;
            this.label8.Text = "街道地址";
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(24, 26);
            this.label16.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(130, 24);
            this.label16.TabIndex = 5;
            this.label16.Text = "收件人姓名";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.BackColor = System.Drawing.Color.Transparent;
            this.label10.Location = new System.Drawing.Point(48, 80);
            this.label10.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(706, 24);
            this.label10.TabIndex = 3;
            this.label10.Text = "收件地址           省/直辖市           地市           县区";
            // 
            // txtReceiverMobile
            // 
            this.txtReceiverMobile.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtReceiverMobile.Location = new System.Drawing.Point(520, 20);
            this.txtReceiverMobile.Margin = new System.Windows.Forms.Padding(6);
            this.txtReceiverMobile.Match = "";
            this.txtReceiverMobile.MatchMessage = "格式错误，请重输";
            this.txtReceiverMobile.MustInput = false;
            this.txtReceiverMobile.Name = "txtReceiverMobile";
            this.txtReceiverMobile.NoInputMessage = "请输入";
            this.txtReceiverMobile.Size = new System.Drawing.Size(218, 35);
            this.txtReceiverMobile.TabIndex = 16;
            // 
            // txtReceiverZipcode
            // 
            this.txtReceiverZipcode.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtReceiverZipcode.Location = new System.Drawing.Point(1010, 12);
            this.txtReceiverZipcode.Margin = new System.Windows.Forms.Padding(6);
            this.txtReceiverZipcode.Match = "";
            this.txtReceiverZipcode.MatchMessage = "格式错误，请重输";
            this.txtReceiverZipcode.MustInput = false;
            this.txtReceiverZipcode.Name = "txtReceiverZipcode";
            this.txtReceiverZipcode.NoInputMessage = "请输入";
            this.txtReceiverZipcode.Size = new System.Drawing.Size(178, 35);
            this.txtReceiverZipcode.TabIndex = 17;
            // 
            // txtReceiverTel
            // 
            this.txtReceiverTel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtReceiverTel.Location = new System.Drawing.Point(1324, 12);
            this.txtReceiverTel.Margin = new System.Windows.Forms.Padding(6);
            this.txtReceiverTel.Match = "";
            this.txtReceiverTel.MatchMessage = "格式错误，请重输";
            this.txtReceiverTel.MustInput = false;
            this.txtReceiverTel.Name = "txtReceiverTel";
            this.txtReceiverTel.NoInputMessage = "请输入";
            this.txtReceiverTel.Size = new System.Drawing.Size(178, 35);
            this.txtReceiverTel.TabIndex = 18;
            // 
            // txtReceiverOrgan
            // 
            this.txtReceiverOrgan.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtReceiverOrgan.Location = new System.Drawing.Point(1010, 74);
            this.txtReceiverOrgan.Margin = new System.Windows.Forms.Padding(6);
            this.txtReceiverOrgan.Match = "";
            this.txtReceiverOrgan.MatchMessage = "格式错误，请重输";
            this.txtReceiverOrgan.MustInput = false;
            this.txtReceiverOrgan.Name = "txtReceiverOrgan";
            this.txtReceiverOrgan.NoInputMessage = "请输入";
            this.txtReceiverOrgan.Size = new System.Drawing.Size(492, 35);
            this.txtReceiverOrgan.TabIndex = 12;
            // 
            // txtReceiverAddress
            // 
            this.txtReceiverAddress.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtReceiverAddress.Location = new System.Drawing.Point(158, 128);
            this.txtReceiverAddress.Margin = new System.Windows.Forms.Padding(6);
            this.txtReceiverAddress.Match = "";
            this.txtReceiverAddress.MatchMessage = "格式错误，请重输";
            this.txtReceiverAddress.MustInput = false;
            this.txtReceiverAddress.Name = "txtReceiverAddress";
            this.txtReceiverAddress.NoInputMessage = "请输入";
            this.txtReceiverAddress.Size = new System.Drawing.Size(580, 35);
            this.txtReceiverAddress.TabIndex = 11;
            // 
            // txtReceiverName
            // 
            this.txtReceiverName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtReceiverName.Location = new System.Drawing.Point(158, 20);
            this.txtReceiverName.Margin = new System.Windows.Forms.Padding(6);
            this.txtReceiverName.Match = "";
            this.txtReceiverName.MatchMessage = "格式错误，请重输";
            this.txtReceiverName.MustInput = false;
            this.txtReceiverName.Name = "txtReceiverName";
            this.txtReceiverName.NoInputMessage = "请输入";
            this.txtReceiverName.Size = new System.Drawing.Size(218, 35);
            this.txtReceiverName.TabIndex = 6;
            // 
            // pnlRows
            // 
            this.pnlRows.AutoScroll = true;
            this.pnlRows.BackColor = System.Drawing.SystemColors.Window;
            this.pnlRows.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlRows.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlRows.Location = new System.Drawing.Point(20, 20);
            this.pnlRows.Margin = new System.Windows.Forms.Padding(6);
            this.pnlRows.Name = "pnlRows";
            this.pnlRows.Size = new System.Drawing.Size(1760, 450);
            this.pnlRows.TabIndex = 8;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.cmbLogisticsCompany);
            this.panel2.Controls.Add(this.label6);
            this.panel2.Controls.Add(this.btnAddRow);
            this.panel2.Controls.Add(this.txtReplaceFreight);
            this.panel2.Controls.Add(this.txtRefundFreight);
            this.panel2.Controls.Add(this.label5);
            this.panel2.Controls.Add(this.label20);
            this.panel2.Controls.Add(this.labTotal);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel2.Location = new System.Drawing.Point(20, 470);
            this.panel2.Margin = new System.Windows.Forms.Padding(6);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(1760, 66);
            this.panel2.TabIndex = 9;
            // 
            // cmbLogisticsCompany
            // 
            this.cmbLogisticsCompany.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.cmbLogisticsCompany.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cmbLogisticsCompany.FormattingEnabled = true;
            this.cmbLogisticsCompany.Location = new System.Drawing.Point(708, 8);
            this.cmbLogisticsCompany.Margin = new System.Windows.Forms.Padding(6);
            this.cmbLogisticsCompany.Name = "cmbLogisticsCompany";
            this.cmbLogisticsCompany.Size = new System.Drawing.Size(166, 32);
            this.cmbLogisticsCompany.TabIndex = 22;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(584, 16);
            this.label6.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(130, 24);
            this.label6.TabIndex = 23;
            this.label6.Text = "换货物流：";
            // 
            // btnAddRow
            // 
            this.btnAddRow.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnAddRow.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.btn_add16;
            this.btnAddRow.Location = new System.Drawing.Point(1688, 6);
            this.btnAddRow.Margin = new System.Windows.Forms.Padding(6);
            this.btnAddRow.Name = "btnAddRow";
            this.btnAddRow.Size = new System.Drawing.Size(54, 46);
            this.btnAddRow.TabIndex = 21;
            this.btnAddRow.UseVisualStyleBackColor = true;
            this.btnAddRow.Click += new System.EventHandler(this.btnAddRow_Click);
            // 
            // txtReplaceFreight
            // 
            this.txtReplaceFreight.Location = new System.Drawing.Point(464, 8);
            this.txtReplaceFreight.Margin = new System.Windows.Forms.Padding(6);
            this.txtReplaceFreight.Match = "num";
            this.txtReplaceFreight.MatchMessage = "格式错误，请重输";
            this.txtReplaceFreight.MustInput = true;
            this.txtReplaceFreight.Name = "txtReplaceFreight";
            this.txtReplaceFreight.NoInputMessage = "请输入";
            this.txtReplaceFreight.Size = new System.Drawing.Size(86, 35);
            this.txtReplaceFreight.TabIndex = 3;
            this.txtReplaceFreight.Text = "0";
            // 
            // txtRefundFreight
            // 
            this.txtRefundFreight.Location = new System.Drawing.Point(174, 8);
            this.txtRefundFreight.Margin = new System.Windows.Forms.Padding(6);
            this.txtRefundFreight.Match = "num";
            this.txtRefundFreight.MatchMessage = "格式错误，请重输";
            this.txtRefundFreight.MustInput = true;
            this.txtRefundFreight.Name = "txtRefundFreight";
            this.txtRefundFreight.NoInputMessage = "请输入";
            this.txtRefundFreight.Size = new System.Drawing.Size(86, 35);
            this.txtRefundFreight.TabIndex = 3;
            this.txtRefundFreight.Text = "0";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(290, 16);
            this.label5.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(178, 24);
            this.label5.TabIndex = 2;
            this.label5.Text = "换货运费成本：";
            // 
            // label20
            // 
            this.label20.AutoSize = true;
            this.label20.Location = new System.Drawing.Point(6, 16);
            this.label20.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(178, 24);
            this.label20.TabIndex = 2;
            this.label20.Text = "退货运费成本：";
            // 
            // labTotal
            // 
            this.labTotal.AutoSize = true;
            this.labTotal.Font = new System.Drawing.Font("宋体", 9F);
            this.labTotal.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
            this.labTotal.Location = new System.Drawing.Point(914, 16);
            this.labTotal.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.labTotal.Name = "labTotal";
            this.labTotal.Size = new System.Drawing.Size(682, 24);
            this.labTotal.TabIndex = 0;
            this.labTotal.Text = "合计：退货数=0    退货金额=0    换货数量=0    换货金额=0";
            // 
            // DlgReplaceGoods
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(12F, 24F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(1800, 898);
            this.Controls.Add(this.pnlRows);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.pnlButtonBar);
            this.Icon = global::Evmenia.DranoNo.Windows.Properties.Resources.app;
            this.Margin = new System.Windows.Forms.Padding(6);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgReplaceGoods";
            this.Padding = new System.Windows.Forms.Padding(20, 20, 20, 0);
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "退换货 - 新建";
            this.Load += new System.EventHandler(this.DlgReplaceGoods_Load);
            this.pnlButtonBar.ResumeLayout(false);
            this.pnlButtonBar.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.menuPrint.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.btnAddCompany)).EndInit();
            this.tabControl1.ResumeLayout(false);
            this.tabForm.ResumeLayout(false);
            this.tabForm.PerformLayout();
            this.tabLogistics.ResumeLayout(false);
            this.tabLogistics.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
        protected TableLayoutPanel pnlButtonBar;
        private FlowLayoutPanel flowLayoutPanel1;
        protected Button btnOK;
        protected Button btnCancel;
        private PictureBox btnAddCompany;
        protected Label label1;
        public TextBox txtNode;
        protected DateTimePicker txtDate;
        protected ComboBox cmbOutWareHouse;
        protected ComboBox cmbWareHouse;
        protected Label labNode;
        protected Label labCompany;
        protected Label label4;
        protected Label label2;
        protected MyControl.CompanyCombox cmbCompany;
        protected Label label3;
        private TabControl tabControl1;
        private TabPage tabForm;
        private TabPage tabLogistics;
        private FormatTextBox txtReceiverTown;
        private FormatTextBox txtReceiverCity;
        private FormatTextBox txtReceiverProvince;
        private FormatTextBox txtReceiverOrgan;
        private FormatTextBox txtReceiverAddress;
        private FormatTextBox txtReceiverName;
        private Label label10;
        private Label label12;
        private Label label16;
        private FormatTextBox txtReceiverMobile;
        private FormatTextBox txtReceiverZipcode;
        private FormatTextBox txtReceiverTel;
        private Label label13;
        private Label label14;
        private Label label15;
        private Button btnReceipt;
        private FlowLayoutPanel pnlRows;
        private Panel panel2;
        private FormatTextBox txtRefundFreight;
        private Label label20;
        private Label labTotal;
        protected Button btnAddRow;
        private ComboBox cmbShopMail;
        private Label label7;
        private FormatTextBox txtReplaceFreight;
        private Label label5;
        private Label label8;
        private ComboBox txtMaster;
        private ComboBox cmbLogisticsCompany;
        private Label label6;
        private SplitButtonDemo.SplitButton btnPrint;
        private ContextMenuStrip menuPrint;
        private ToolStripMenuItem menuPrintExpress;
        private ToolStripMenuItem menuPrintYUNDA;
        private ToolStripMenuItem menuPrintSF;
        private ToolStripMenuItem menuPrintYTO;
        private ToolStripMenuItem menuPrintEMS;
        private ToolStripMenuItem menuPrintEYB;
        private ToolStripMenuItem menuPrintZTO;
        private ToolStripMenuItem menuPrintSTO;
        private ToolStripMenuItem menuPrintQFKD;
        private ToolStripMenuItem menuPrintTTKDEX;
        private ToolStripMenuItem menuPrintHTKY;
        private ToolStripMenuItem menuPrintFAST;
        private ToolStripMenuItem menuPrintUC;
        private ToolStripMenuItem menuPrintPOSTB;
        private ToolStripMenuItem menuPrintZJS;
        private ToolStripMenuItem menuPrintGTO;
        private ToolStripMenuItem menuPrintDBKD;
        private ToolStripMenuItem menuPrintJDKD;
        private ToolStripMenuItem menuPrintLE38288910;
        private ToolStripMenuItem menuPrintBESTQJT;
        private ToolStripMenuItem menuPrintPOST_5000000007756;
        private ToolStripMenuItem menuPrintAne56;
        private ToolStripMenuItem menuPrintKYSY;
        private ToolStripMenuItem menuPrintSNWL;
        private ToolStripMenuItem menuPrintSURE;
        private ToolStripMenuItem menuPrintCP468398;
        private ToolStripMenuItem menuPrintCP443514;
        private ToolStripMenuItem menuPrintCN7000001009020;
        private ToolStripMenuItem menuPrint3108002701_1011;
        private ToolStripMenuItem menuPrintCN7000001000869;
        private ToolStripMenuItem menuPrintCN7000001021040;
        private ToolStripMenuItem menuPrintCN7000001017817;
        private ToolStripMenuItem menuPrint2744832184_543;
        private ToolStripMenuItem menuPrintHOAU;
        private ToolStripMenuItem menuPrintCP570969;
        private ToolStripMenuItem menuPrint2383545689_32;
        private ToolStripMenuItem menuPrintLB;
        private ToolStripMenuItem menuPrintZYKD;
        private ToolStripMenuItem menuPrintXFWL;
        private ToolStripMenuItem menuPrintFWSY;
        private ToolStripMenuItem menuPrintCN7000001003876;
        private ToolStripMenuItem menuPrintCP449455;
        private ToolStripMenuItem menuPrintCP446881;
        private ToolStripMenuItem menuPrintCP471906;
        private ToolStripMenuItem menuPrintCN7000001028572;
        private ToolStripMenuItem menuPrintLE10576340;
        private ToolStripMenuItem menuPrintLE43020550;
    }
}
