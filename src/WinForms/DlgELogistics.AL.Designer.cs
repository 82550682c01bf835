namespace Evmenia.DranoNo.Windows.WinForms
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using Evmenia.DranoNo.DataProviders.Entities;
    using Evmenia.DranoNo.Windows;
    using Evmenia.DranoNo.Windows.Entities;
    using Evmenia.DranoNo.Windows.Trans;

    partial class DlgELogisticsAL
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
        
        protected TableLayoutPanel pnlButtonBar;
        private FlowLayoutPanel flowLayoutPanel1;
        protected Button btnOK;
        protected Button btnCancel;
        private CheckBox chkUniformIdentity;
        private ComboBox cmbShop;
        private LinkLabel btnHelp;
        private ToolTip toolTip1;
        private GroupBox grpCompany;
        private CheckBox chkCN7000001028572;
        private CheckBox chkCP471906;
        private CheckBox chkLE10576340;
        private CheckBox chkCP449455;
        private Panel pnlLine;
        private CheckBox chkYUNDA;
        private CheckBox chkCP446881;
        private CheckBox chkJDKD;
        private CheckBox chkEMS;
        private CheckBox chkCP443514;
        private CheckBox chkCP468398;
        private CheckBox chk2383545689_32;
        private CheckBox chkCP570969;
        private CheckBox chkFWSY;
        private CheckBox chkEYB;
        private CheckBox chkKYSY;
        private CheckBox chkSURE;
        private CheckBox chkSNWL;
        private CheckBox chkAne56;
        private CheckBox chkPOST_5000000007756;
        private CheckBox chkPOSTB;
        private CheckBox chkFAST;
        private CheckBox chkSTO;
        private CheckBox chkCN7000001021040;
        private CheckBox chk3108002701_1011;
        private CheckBox chkCN7000001000869;
        private CheckBox chkHOAU;
        private CheckBox chk2744832184_543;
        private CheckBox chkLE38288910;
        private CheckBox chkXFWL;
        private CheckBox chkCN7000001009020;
        private CheckBox chkCN7000001017817;
        private CheckBox chkBESTQJT;
        private CheckBox chkHTKY;
        private CheckBox chkDBKD;
        private CheckBox chkTTKDEX;
        private CheckBox chkZTO;
        private CheckBox chkUC;
        private CheckBox chkSF;
        private CheckBox chkZJS;
        private CheckBox chkYTO;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.pnlButtonBar = new System.Windows.Forms.TableLayoutPanel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.chkUniformIdentity = new System.Windows.Forms.CheckBox();
            this.cmbShop = new System.Windows.Forms.ComboBox();
            this.btnHelp = new System.Windows.Forms.LinkLabel();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.grpCompany = new System.Windows.Forms.GroupBox();
            this.chkCN7000001028572 = new System.Windows.Forms.CheckBox();
            this.chkCP471906 = new System.Windows.Forms.CheckBox();
            this.chkLE10576340 = new System.Windows.Forms.CheckBox();
            this.chkCP449455 = new System.Windows.Forms.CheckBox();
            this.pnlLine = new System.Windows.Forms.Panel();
            this.chkYUNDA = new System.Windows.Forms.CheckBox();
            this.chkCP446881 = new System.Windows.Forms.CheckBox();
            this.chkJDKD = new System.Windows.Forms.CheckBox();
            this.chkEMS = new System.Windows.Forms.CheckBox();
            this.chkCP443514 = new System.Windows.Forms.CheckBox();
            this.chkCP468398 = new System.Windows.Forms.CheckBox();
            this.chk2383545689_32 = new System.Windows.Forms.CheckBox();
            this.chkCP570969 = new System.Windows.Forms.CheckBox();
            this.chkFWSY = new System.Windows.Forms.CheckBox();
            this.chkEYB = new System.Windows.Forms.CheckBox();
            this.chkKYSY = new System.Windows.Forms.CheckBox();
            this.chkSURE = new System.Windows.Forms.CheckBox();
            this.chkSNWL = new System.Windows.Forms.CheckBox();
            this.chkAne56 = new System.Windows.Forms.CheckBox();
            this.chkPOST_5000000007756 = new System.Windows.Forms.CheckBox();
            this.chkPOSTB = new System.Windows.Forms.CheckBox();
            this.chkFAST = new System.Windows.Forms.CheckBox();
            this.chkSTO = new System.Windows.Forms.CheckBox();
            this.chkCN7000001021040 = new System.Windows.Forms.CheckBox();
            this.chk3108002701_1011 = new System.Windows.Forms.CheckBox();
            this.chkCN7000001000869 = new System.Windows.Forms.CheckBox();
            this.chkHOAU = new System.Windows.Forms.CheckBox();
            this.chk2744832184_543 = new System.Windows.Forms.CheckBox();
            this.chkLE38288910 = new System.Windows.Forms.CheckBox();
            this.chkXFWL = new System.Windows.Forms.CheckBox();
            this.chkCN7000001009020 = new System.Windows.Forms.CheckBox();
            this.chkCN7000001017817 = new System.Windows.Forms.CheckBox();
            this.chkBESTQJT = new System.Windows.Forms.CheckBox();
            this.chkHTKY = new System.Windows.Forms.CheckBox();
            this.chkDBKD = new System.Windows.Forms.CheckBox();
            this.chkTTKDEX = new System.Windows.Forms.CheckBox();
            this.chkZTO = new System.Windows.Forms.CheckBox();
            this.chkUC = new System.Windows.Forms.CheckBox();
            this.chkSF = new System.Windows.Forms.CheckBox();
            this.chkZJS = new System.Windows.Forms.CheckBox();
            this.chkYTO = new System.Windows.Forms.CheckBox();
            this.pnlButtonBar.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.grpCompany.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlButtonBar
            // 
            this.pnlButtonBar.ColumnCount = 1;
            this.pnlButtonBar.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.pnlButtonBar.Controls.Add(this.flowLayoutPanel1, 0, 0);
            this.pnlButtonBar.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlButtonBar.Location = new System.Drawing.Point(15, 651);
            this.pnlButtonBar.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.pnlButtonBar.Name = "pnlButtonBar";
            this.pnlButtonBar.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.pnlButtonBar.RowCount = 1;
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 122F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 122F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 122F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 122F));
            this.pnlButtonBar.Size = new System.Drawing.Size(689, 122);
            this.pnlButtonBar.TabIndex = 5;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.Controls.Add(this.btnOK);
            this.flowLayoutPanel1.Controls.Add(this.btnCancel);
            this.flowLayoutPanel1.Location = new System.Drawing.Point(143, 10);
            this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(402, 102);
            this.flowLayoutPanel1.TabIndex = 0;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnOK.AutoSize = true;
            this.btnOK.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_Check;
            this.btnOK.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnOK.Location = new System.Drawing.Point(18, 18);
            this.btnOK.Margin = new System.Windows.Forms.Padding(18, 18, 18, 18);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(165, 66);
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
            this.btnCancel.Location = new System.Drawing.Point(219, 18);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(18, 18, 18, 18);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(165, 66);
            this.btnCancel.TabIndex = 12;
            this.btnCancel.TabStop = false;
            this.btnCancel.Text = "取消(&C)";
            this.btnCancel.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // chkUniformIdentity
            // 
            this.chkUniformIdentity.AutoSize = true;
            this.chkUniformIdentity.Checked = true;
            this.chkUniformIdentity.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkUniformIdentity.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.chkUniformIdentity.Location = new System.Drawing.Point(30, 622);
            this.chkUniformIdentity.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkUniformIdentity.Name = "chkUniformIdentity";
            this.chkUniformIdentity.Size = new System.Drawing.Size(168, 25);
            this.chkUniformIdentity.TabIndex = 0;
            this.chkUniformIdentity.Text = "共享电子面单";
            this.chkUniformIdentity.UseVisualStyleBackColor = true;
            // 
            // cmbShop
            // 
            this.cmbShop.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbShop.FormattingEnabled = true;
            this.cmbShop.Location = new System.Drawing.Point(213, 615);
            this.cmbShop.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.cmbShop.Name = "cmbShop";
            this.cmbShop.Size = new System.Drawing.Size(301, 29);
            this.cmbShop.TabIndex = 10;
            this.cmbShop.SelectedIndexChanged += new System.EventHandler(this.cmbShop_SelectedIndexChanged);
            // 
            // btnHelp
            // 
            this.btnHelp.AutoSize = true;
            this.btnHelp.Location = new System.Drawing.Point(528, 621);
            this.btnHelp.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(105, 21);
            this.btnHelp.TabIndex = 11;
            this.btnHelp.TabStop = true;
            this.btnHelp.Text = "如何开通?";
            this.toolTip1.SetToolTip(this.btnHelp, "前往开通京东版电子面单");
            this.btnHelp.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.btnHelp_LinkClicked);
            // 
            // grpCompany
            // 
            this.grpCompany.Controls.Add(this.chkCN7000001028572);
            this.grpCompany.Controls.Add(this.chkCP471906);
            this.grpCompany.Controls.Add(this.chkLE10576340);
            this.grpCompany.Controls.Add(this.chkCP449455);
            this.grpCompany.Controls.Add(this.pnlLine);
            this.grpCompany.Controls.Add(this.chkYUNDA);
            this.grpCompany.Controls.Add(this.chkCP446881);
            this.grpCompany.Controls.Add(this.chkJDKD);
            this.grpCompany.Controls.Add(this.chkEMS);
            this.grpCompany.Controls.Add(this.chkCP443514);
            this.grpCompany.Controls.Add(this.chkCP468398);
            this.grpCompany.Controls.Add(this.chk2383545689_32);
            this.grpCompany.Controls.Add(this.chkCP570969);
            this.grpCompany.Controls.Add(this.chkFWSY);
            this.grpCompany.Controls.Add(this.chkEYB);
            this.grpCompany.Controls.Add(this.chkKYSY);
            this.grpCompany.Controls.Add(this.chkSURE);
            this.grpCompany.Controls.Add(this.chkSNWL);
            this.grpCompany.Controls.Add(this.chkAne56);
            this.grpCompany.Controls.Add(this.chkPOST_5000000007756);
            this.grpCompany.Controls.Add(this.chkPOSTB);
            this.grpCompany.Controls.Add(this.chkFAST);
            this.grpCompany.Controls.Add(this.chkSTO);
            this.grpCompany.Controls.Add(this.chkCN7000001021040);
            this.grpCompany.Controls.Add(this.chk3108002701_1011);
            this.grpCompany.Controls.Add(this.chkCN7000001000869);
            this.grpCompany.Controls.Add(this.chkHOAU);
            this.grpCompany.Controls.Add(this.chk2744832184_543);
            this.grpCompany.Controls.Add(this.chkLE38288910);
            this.grpCompany.Controls.Add(this.chkXFWL);
            this.grpCompany.Controls.Add(this.chkCN7000001009020);
            this.grpCompany.Controls.Add(this.chkCN7000001017817);
            this.grpCompany.Controls.Add(this.chkBESTQJT);
            this.grpCompany.Controls.Add(this.chkHTKY);
            this.grpCompany.Controls.Add(this.chkDBKD);
            this.grpCompany.Controls.Add(this.chkTTKDEX);
            this.grpCompany.Controls.Add(this.chkZTO);
            this.grpCompany.Controls.Add(this.chkUC);
            this.grpCompany.Controls.Add(this.chkSF);
            this.grpCompany.Controls.Add(this.chkZJS);
            this.grpCompany.Controls.Add(this.chkYTO);
            this.grpCompany.Location = new System.Drawing.Point(20, 19);
            this.grpCompany.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.grpCompany.Name = "grpCompany";
            this.grpCompany.Padding = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.grpCompany.Size = new System.Drawing.Size(618, 588);
            this.grpCompany.TabIndex = 12;
            this.grpCompany.TabStop = false;
            this.grpCompany.Text = "请选择要开通电子面单打印的物流公司";
            // 
            // chkCN7000001028572
            // 
            this.chkCN7000001028572.AutoSize = true;
            this.chkCN7000001028572.Location = new System.Drawing.Point(442, 514);
            this.chkCN7000001028572.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkCN7000001028572.Name = "chkCN7000001028572";
            this.chkCN7000001028572.Size = new System.Drawing.Size(120, 25);
            this.chkCN7000001028572.TabIndex = 5;
            this.chkCN7000001028572.Text = "速腾快递";
            this.chkCN7000001028572.UseVisualStyleBackColor = true;
            // 
            // chkCP471906
            // 
            this.chkCP471906.AutoSize = true;
            this.chkCP471906.Location = new System.Drawing.Point(222, 514);
            this.chkCP471906.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkCP471906.Name = "chkCP471906";
            this.chkCP471906.Size = new System.Drawing.Size(120, 25);
            this.chkCP471906.TabIndex = 4;
            this.chkCP471906.Text = "顺心捷达";
            this.chkCP471906.UseVisualStyleBackColor = true;
            // 
            // chkLE10576340
            // 
            this.chkLE10576340.AutoSize = true;
            this.chkLE10576340.Location = new System.Drawing.Point(442, 350);
            this.chkLE10576340.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkLE10576340.Name = "chkLE10576340";
            this.chkLE10576340.Size = new System.Drawing.Size(120, 25);
            this.chkLE10576340.TabIndex = 0;
            this.chkLE10576340.Text = "菜鸟裹裹";
            this.chkLE10576340.UseVisualStyleBackColor = true;
            // 
            // chkCP449455
            // 
            this.chkCP449455.AutoSize = true;
            this.chkCP449455.Location = new System.Drawing.Point(442, 312);
            this.chkCP449455.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkCP449455.Name = "chkCP449455";
            this.chkCP449455.Size = new System.Drawing.Size(120, 25);
            this.chkCP449455.TabIndex = 3;
            this.chkCP449455.Text = "京广速递";
            this.chkCP449455.UseVisualStyleBackColor = true;
            // 
            // pnlLine
            // 
            this.pnlLine.BackColor = System.Drawing.SystemColors.ControlDark;
            this.pnlLine.Location = new System.Drawing.Point(20, 390);
            this.pnlLine.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.pnlLine.Name = "pnlLine";
            this.pnlLine.Size = new System.Drawing.Size(578, 2);
            this.pnlLine.TabIndex = 2;
            // 
            // chkYUNDA
            // 
            this.chkYUNDA.AutoSize = true;
            this.chkYUNDA.Location = new System.Drawing.Point(222, 196);
            this.chkYUNDA.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkYUNDA.Name = "chkYUNDA";
            this.chkYUNDA.Size = new System.Drawing.Size(120, 25);
            this.chkYUNDA.TabIndex = 1;
            this.chkYUNDA.Text = "韵达快递";
            this.chkYUNDA.UseVisualStyleBackColor = true;
            // 
            // chkCP446881
            // 
            this.chkCP446881.AutoSize = true;
            this.chkCP446881.Location = new System.Drawing.Point(26, 196);
            this.chkCP446881.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkCP446881.Name = "chkCP446881";
            this.chkCP446881.Size = new System.Drawing.Size(141, 25);
            this.chkCP446881.TabIndex = 1;
            this.chkCP446881.Text = "平安达腾飞";
            this.chkCP446881.UseVisualStyleBackColor = true;
            // 
            // chkJDKD
            // 
            this.chkJDKD.AutoSize = true;
            this.chkJDKD.Location = new System.Drawing.Point(222, 159);
            this.chkJDKD.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkJDKD.Name = "chkJDKD";
            this.chkJDKD.Size = new System.Drawing.Size(120, 25);
            this.chkJDKD.TabIndex = 0;
            this.chkJDKD.Text = "京东快递";
            this.chkJDKD.UseVisualStyleBackColor = true;
            // 
            // chkEMS
            // 
            this.chkEMS.AutoSize = true;
            this.chkEMS.Location = new System.Drawing.Point(442, 82);
            this.chkEMS.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkEMS.Name = "chkEMS";
            this.chkEMS.Size = new System.Drawing.Size(69, 25);
            this.chkEMS.TabIndex = 0;
            this.chkEMS.Text = "EMS";
            this.chkEMS.UseVisualStyleBackColor = true;
            // 
            // chkCP443514
            // 
            this.chkCP443514.AutoSize = true;
            this.chkCP443514.Location = new System.Drawing.Point(442, 234);
            this.chkCP443514.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkCP443514.Name = "chkCP443514";
            this.chkCP443514.Size = new System.Drawing.Size(120, 25);
            this.chkCP443514.TabIndex = 0;
            this.chkCP443514.Text = "百世云配";
            this.chkCP443514.UseVisualStyleBackColor = true;
            // 
            // chkCP468398
            // 
            this.chkCP468398.AutoSize = true;
            this.chkCP468398.Location = new System.Drawing.Point(222, 273);
            this.chkCP468398.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkCP468398.Name = "chkCP468398";
            this.chkCP468398.Size = new System.Drawing.Size(141, 25);
            this.chkCP468398.TabIndex = 0;
            this.chkCP468398.Text = "承诺达特快";
            this.chkCP468398.UseVisualStyleBackColor = true;
            // 
            // chk2383545689_32
            // 
            this.chk2383545689_32.AutoSize = true;
            this.chk2383545689_32.Location = new System.Drawing.Point(442, 273);
            this.chk2383545689_32.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chk2383545689_32.Name = "chk2383545689_32";
            this.chk2383545689_32.Size = new System.Drawing.Size(120, 25);
            this.chk2383545689_32.TabIndex = 0;
            this.chk2383545689_32.Text = "九曳鲜配";
            this.chk2383545689_32.UseVisualStyleBackColor = true;
            // 
            // chkCP570969
            // 
            this.chkCP570969.AutoSize = true;
            this.chkCP570969.Location = new System.Drawing.Point(222, 312);
            this.chkCP570969.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkCP570969.Name = "chkCP570969";
            this.chkCP570969.Size = new System.Drawing.Size(120, 25);
            this.chkCP570969.TabIndex = 0;
            this.chkCP570969.Text = "丹鸟快递";
            this.chkCP570969.UseVisualStyleBackColor = true;
            // 
            // chkFWSY
            // 
            this.chkFWSY.AutoSize = true;
            this.chkFWSY.Location = new System.Drawing.Point(222, 350);
            this.chkFWSY.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkFWSY.Name = "chkFWSY";
            this.chkFWSY.Size = new System.Drawing.Size(120, 25);
            this.chkFWSY.TabIndex = 0;
            this.chkFWSY.Text = "丰网速运";
            this.chkFWSY.UseVisualStyleBackColor = true;
            // 
            // chkEYB
            // 
            this.chkEYB.AutoSize = true;
            this.chkEYB.Location = new System.Drawing.Point(26, 350);
            this.chkEYB.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkEYB.Name = "chkEYB";
            this.chkEYB.Size = new System.Drawing.Size(162, 25);
            this.chkEYB.TabIndex = 0;
            this.chkEYB.Text = "邮政电商标快";
            this.chkEYB.UseVisualStyleBackColor = true;
            // 
            // chkKYSY
            // 
            this.chkKYSY.AutoSize = true;
            this.chkKYSY.Location = new System.Drawing.Point(26, 312);
            this.chkKYSY.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkKYSY.Name = "chkKYSY";
            this.chkKYSY.Size = new System.Drawing.Size(120, 25);
            this.chkKYSY.TabIndex = 0;
            this.chkKYSY.Text = "跨越速运";
            this.chkKYSY.UseVisualStyleBackColor = true;
            // 
            // chkSURE
            // 
            this.chkSURE.AutoSize = true;
            this.chkSURE.Location = new System.Drawing.Point(442, 441);
            this.chkSURE.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkSURE.Name = "chkSURE";
            this.chkSURE.Size = new System.Drawing.Size(120, 25);
            this.chkSURE.TabIndex = 0;
            this.chkSURE.Text = "速尔快运";
            this.chkSURE.UseVisualStyleBackColor = true;
            // 
            // chkSNWL
            // 
            this.chkSNWL.AutoSize = true;
            this.chkSNWL.Location = new System.Drawing.Point(222, 234);
            this.chkSNWL.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkSNWL.Name = "chkSNWL";
            this.chkSNWL.Size = new System.Drawing.Size(120, 25);
            this.chkSNWL.TabIndex = 0;
            this.chkSNWL.Text = "苏宁快递";
            this.chkSNWL.UseVisualStyleBackColor = true;
            // 
            // chkAne56
            // 
            this.chkAne56.AutoSize = true;
            this.chkAne56.Location = new System.Drawing.Point(26, 273);
            this.chkAne56.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkAne56.Name = "chkAne56";
            this.chkAne56.Size = new System.Drawing.Size(120, 25);
            this.chkAne56.TabIndex = 0;
            this.chkAne56.Text = "安能快递";
            this.chkAne56.UseVisualStyleBackColor = true;
            // 
            // chkPOST_5000000007756
            // 
            this.chkPOST_5000000007756.AutoSize = true;
            this.chkPOST_5000000007756.Location = new System.Drawing.Point(442, 196);
            this.chkPOST_5000000007756.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkPOST_5000000007756.Name = "chkPOST_5000000007756";
            this.chkPOST_5000000007756.Size = new System.Drawing.Size(120, 25);
            this.chkPOST_5000000007756.TabIndex = 0;
            this.chkPOST_5000000007756.Text = "邮政标快";
            this.chkPOST_5000000007756.UseVisualStyleBackColor = true;
            // 
            // chkPOSTB
            // 
            this.chkPOSTB.AutoSize = true;
            this.chkPOSTB.Location = new System.Drawing.Point(222, 121);
            this.chkPOSTB.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkPOSTB.Name = "chkPOSTB";
            this.chkPOSTB.Size = new System.Drawing.Size(162, 25);
            this.chkPOSTB.TabIndex = 0;
            this.chkPOSTB.Text = "邮政包裹快递";
            this.chkPOSTB.UseVisualStyleBackColor = true;
            // 
            // chkFAST
            // 
            this.chkFAST.AutoSize = true;
            this.chkFAST.Location = new System.Drawing.Point(26, 159);
            this.chkFAST.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkFAST.Name = "chkFAST";
            this.chkFAST.Size = new System.Drawing.Size(120, 25);
            this.chkFAST.TabIndex = 0;
            this.chkFAST.Text = "快捷快递";
            this.chkFAST.UseVisualStyleBackColor = true;
            // 
            // chkSTO
            // 
            this.chkSTO.AutoSize = true;
            this.chkSTO.Location = new System.Drawing.Point(26, 44);
            this.chkSTO.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkSTO.Name = "chkSTO";
            this.chkSTO.Size = new System.Drawing.Size(120, 25);
            this.chkSTO.TabIndex = 0;
            this.chkSTO.Tag = "";
            this.chkSTO.Text = "申通快递";
            this.chkSTO.UseVisualStyleBackColor = true;
            // 
            // chkCN7000001021040
            // 
            this.chkCN7000001021040.AutoSize = true;
            this.chkCN7000001021040.Location = new System.Drawing.Point(442, 402);
            this.chkCN7000001021040.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkCN7000001021040.Name = "chkCN7000001021040";
            this.chkCN7000001021040.Size = new System.Drawing.Size(120, 25);
            this.chkCN7000001021040.TabIndex = 0;
            this.chkCN7000001021040.Text = "韵达快运";
            this.chkCN7000001021040.UseVisualStyleBackColor = true;
            // 
            // chk3108002701_1011
            // 
            this.chk3108002701_1011.AutoSize = true;
            this.chk3108002701_1011.Location = new System.Drawing.Point(222, 402);
            this.chk3108002701_1011.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chk3108002701_1011.Name = "chk3108002701_1011";
            this.chk3108002701_1011.Size = new System.Drawing.Size(120, 25);
            this.chk3108002701_1011.TabIndex = 0;
            this.chk3108002701_1011.Text = "中通快运";
            this.chk3108002701_1011.UseVisualStyleBackColor = true;
            // 
            // chkCN7000001000869
            // 
            this.chkCN7000001000869.AutoSize = true;
            this.chkCN7000001000869.Location = new System.Drawing.Point(222, 441);
            this.chkCN7000001000869.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkCN7000001000869.Name = "chkCN7000001000869";
            this.chkCN7000001000869.Size = new System.Drawing.Size(120, 25);
            this.chkCN7000001000869.TabIndex = 0;
            this.chkCN7000001000869.Text = "安能快运";
            this.chkCN7000001000869.UseVisualStyleBackColor = true;
            // 
            // chkHOAU
            // 
            this.chkHOAU.AutoSize = true;
            this.chkHOAU.Location = new System.Drawing.Point(442, 480);
            this.chkHOAU.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkHOAU.Name = "chkHOAU";
            this.chkHOAU.Size = new System.Drawing.Size(120, 25);
            this.chkHOAU.TabIndex = 0;
            this.chkHOAU.Text = "天地华宇";
            this.chkHOAU.UseVisualStyleBackColor = true;
            // 
            // chk2744832184_543
            // 
            this.chk2744832184_543.AutoSize = true;
            this.chk2744832184_543.Location = new System.Drawing.Point(222, 480);
            this.chk2744832184_543.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chk2744832184_543.Name = "chk2744832184_543";
            this.chk2744832184_543.Size = new System.Drawing.Size(120, 25);
            this.chk2744832184_543.TabIndex = 0;
            this.chk2744832184_543.Text = "壹米滴答";
            this.chk2744832184_543.UseVisualStyleBackColor = true;
            // 
            // chkLE38288910
            // 
            this.chkLE38288910.AutoSize = true;
            this.chkLE38288910.Location = new System.Drawing.Point(23, 549);
            this.chkLE38288910.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkLE38288910.Name = "chkLE38288910";
            this.chkLE38288910.Size = new System.Drawing.Size(120, 25);
            this.chkLE38288910.TabIndex = 0;
            this.chkLE38288910.Text = "京东快运";
            this.chkLE38288910.UseVisualStyleBackColor = true;
            // 
            // chkXFWL
            // 
            this.chkXFWL.AutoSize = true;
            this.chkXFWL.Location = new System.Drawing.Point(23, 514);
            this.chkXFWL.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkXFWL.Name = "chkXFWL";
            this.chkXFWL.Size = new System.Drawing.Size(120, 25);
            this.chkXFWL.TabIndex = 0;
            this.chkXFWL.Text = "信丰物流";
            this.chkXFWL.UseVisualStyleBackColor = true;
            // 
            // chkCN7000001009020
            // 
            this.chkCN7000001009020.AutoSize = true;
            this.chkCN7000001009020.Location = new System.Drawing.Point(26, 480);
            this.chkCN7000001009020.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkCN7000001009020.Name = "chkCN7000001009020";
            this.chkCN7000001009020.Size = new System.Drawing.Size(120, 25);
            this.chkCN7000001009020.TabIndex = 0;
            this.chkCN7000001009020.Text = "德邦快运";
            this.chkCN7000001009020.UseVisualStyleBackColor = true;
            // 
            // chkCN7000001017817
            // 
            this.chkCN7000001017817.AutoSize = true;
            this.chkCN7000001017817.Location = new System.Drawing.Point(26, 441);
            this.chkCN7000001017817.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkCN7000001017817.Name = "chkCN7000001017817";
            this.chkCN7000001017817.Size = new System.Drawing.Size(120, 25);
            this.chkCN7000001017817.TabIndex = 0;
            this.chkCN7000001017817.Text = "申通快运";
            this.chkCN7000001017817.UseVisualStyleBackColor = true;
            // 
            // chkBESTQJT
            // 
            this.chkBESTQJT.AutoSize = true;
            this.chkBESTQJT.Location = new System.Drawing.Point(26, 402);
            this.chkBESTQJT.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkBESTQJT.Name = "chkBESTQJT";
            this.chkBESTQJT.Size = new System.Drawing.Size(120, 25);
            this.chkBESTQJT.TabIndex = 0;
            this.chkBESTQJT.Text = "百世快运";
            this.chkBESTQJT.UseVisualStyleBackColor = true;
            // 
            // chkHTKY
            // 
            this.chkHTKY.AutoSize = true;
            this.chkHTKY.Location = new System.Drawing.Point(222, 82);
            this.chkHTKY.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkHTKY.Name = "chkHTKY";
            this.chkHTKY.Size = new System.Drawing.Size(184, 25);
            this.chkHTKY.TabIndex = 0;
            this.chkHTKY.Text = "极兔(菜鸟)快递";
            this.chkHTKY.UseVisualStyleBackColor = true;
            // 
            // chkDBKD
            // 
            this.chkDBKD.AutoSize = true;
            this.chkDBKD.Location = new System.Drawing.Point(26, 234);
            this.chkDBKD.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkDBKD.Name = "chkDBKD";
            this.chkDBKD.Size = new System.Drawing.Size(120, 25);
            this.chkDBKD.TabIndex = 0;
            this.chkDBKD.Text = "德邦快递";
            this.chkDBKD.UseVisualStyleBackColor = true;
            // 
            // chkTTKDEX
            // 
            this.chkTTKDEX.AutoSize = true;
            this.chkTTKDEX.Location = new System.Drawing.Point(442, 159);
            this.chkTTKDEX.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkTTKDEX.Name = "chkTTKDEX";
            this.chkTTKDEX.Size = new System.Drawing.Size(120, 25);
            this.chkTTKDEX.TabIndex = 0;
            this.chkTTKDEX.Text = "天天快递";
            this.chkTTKDEX.UseVisualStyleBackColor = true;
            // 
            // chkZTO
            // 
            this.chkZTO.AutoSize = true;
            this.chkZTO.Location = new System.Drawing.Point(442, 44);
            this.chkZTO.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkZTO.Name = "chkZTO";
            this.chkZTO.Size = new System.Drawing.Size(120, 25);
            this.chkZTO.TabIndex = 0;
            this.chkZTO.Text = "中通快递";
            this.chkZTO.UseVisualStyleBackColor = true;
            // 
            // chkUC
            // 
            this.chkUC.AutoSize = true;
            this.chkUC.Location = new System.Drawing.Point(26, 121);
            this.chkUC.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkUC.Name = "chkUC";
            this.chkUC.Size = new System.Drawing.Size(120, 25);
            this.chkUC.TabIndex = 0;
            this.chkUC.Text = "优速快递";
            this.chkUC.UseVisualStyleBackColor = true;
            // 
            // chkSF
            // 
            this.chkSF.AutoSize = true;
            this.chkSF.Location = new System.Drawing.Point(26, 82);
            this.chkSF.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkSF.Name = "chkSF";
            this.chkSF.Size = new System.Drawing.Size(120, 25);
            this.chkSF.TabIndex = 0;
            this.chkSF.Tag = "";
            this.chkSF.Text = "顺丰速运";
            this.chkSF.UseVisualStyleBackColor = true;
            // 
            // chkZJS
            // 
            this.chkZJS.AutoSize = true;
            this.chkZJS.Location = new System.Drawing.Point(442, 121);
            this.chkZJS.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkZJS.Name = "chkZJS";
            this.chkZJS.Size = new System.Drawing.Size(99, 25);
            this.chkZJS.TabIndex = 0;
            this.chkZJS.Text = "宅急送";
            this.chkZJS.UseVisualStyleBackColor = true;
            // 
            // chkYTO
            // 
            this.chkYTO.AutoSize = true;
            this.chkYTO.Location = new System.Drawing.Point(222, 44);
            this.chkYTO.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkYTO.Name = "chkYTO";
            this.chkYTO.Size = new System.Drawing.Size(120, 25);
            this.chkYTO.TabIndex = 0;
            this.chkYTO.Text = "圆通速递";
            this.chkYTO.UseVisualStyleBackColor = true;
            // 
            // DlgELogisticsAL
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(11F, 21F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(719, 787);
            this.Controls.Add(this.grpCompany);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.cmbShop);
            this.Controls.Add(this.chkUniformIdentity);
            this.Controls.Add(this.pnlButtonBar);
            this.Name = "DlgELogisticsAL";
            this.Padding = new System.Windows.Forms.Padding(15, 14, 15, 14);
            this.Load += new System.EventHandler(this.DlgELogisticsAL_Load);
            this.Text = "阿里电子面单配置";
            this.Icon = global::Evmenia.DranoNo.Windows.Properties.Resources.app;
            this.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.MinimizeBox = false;
            this.MaximizeBox = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.ShowInTaskbar = false;
            this.pnlButtonBar.ResumeLayout(false);
            this.pnlButtonBar.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.grpCompany.ResumeLayout(false);
            this.grpCompany.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
