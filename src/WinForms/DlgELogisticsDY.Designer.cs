namespace Evmenia.DranoNo.Windows.WinForms
{
    partial class DlgELogisticsDY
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.pnlButtonBar = new System.Windows.Forms.TableLayoutPanel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.grpCompany = new System.Windows.Forms.GroupBox();
            this.chkCP570969 = new System.Windows.Forms.CheckBox();
            this.chkCP449455 = new System.Windows.Forms.CheckBox();
            this.chk2383545689_32 = new System.Windows.Forms.CheckBox();
            this.chkZYKD = new System.Windows.Forms.CheckBox();
            this.chkYUNDA = new System.Windows.Forms.CheckBox();
            this.chkLE43020550 = new System.Windows.Forms.CheckBox();
            this.chkJDKD = new System.Windows.Forms.CheckBox();
            this.chkLB = new System.Windows.Forms.CheckBox();
            this.chkEMS = new System.Windows.Forms.CheckBox();
            this.chkAne56 = new System.Windows.Forms.CheckBox();
            this.chkEYB = new System.Windows.Forms.CheckBox();
            this.chkTTKDEX = new System.Windows.Forms.CheckBox();
            this.chkHTKY = new System.Windows.Forms.CheckBox();
            this.chkPOSTB = new System.Windows.Forms.CheckBox();
            this.chkFAST = new System.Windows.Forms.CheckBox();
            this.chkSTO = new System.Windows.Forms.CheckBox();
            this.chk2744832184_543 = new System.Windows.Forms.CheckBox();
            this.chkKYSY = new System.Windows.Forms.CheckBox();
            this.chkSF = new System.Windows.Forms.CheckBox();
            this.chkDBKD = new System.Windows.Forms.CheckBox();
            this.chkZTO = new System.Windows.Forms.CheckBox();
            this.chkUC = new System.Windows.Forms.CheckBox();
            this.chkZJS = new System.Windows.Forms.CheckBox();
            this.chkYTO = new System.Windows.Forms.CheckBox();
            this.chkUniformIdentity = new System.Windows.Forms.CheckBox();
            this.cmbShop = new System.Windows.Forms.ComboBox();
            this.btnHelp = new System.Windows.Forms.LinkLabel();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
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
            this.pnlButtonBar.Location = new System.Drawing.Point(15, 419);
            this.pnlButtonBar.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.pnlButtonBar.Name = "pnlButtonBar";
            this.pnlButtonBar.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.pnlButtonBar.RowCount = 1;
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 122F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 122F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 122F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 122F));
            this.pnlButtonBar.Size = new System.Drawing.Size(628, 122);
            this.pnlButtonBar.TabIndex = 5;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.Controls.Add(this.btnOK);
            this.flowLayoutPanel1.Controls.Add(this.btnCancel);
            this.flowLayoutPanel1.Location = new System.Drawing.Point(113, 10);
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
            this.btnOK.Margin = new System.Windows.Forms.Padding(18);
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
            this.btnCancel.Margin = new System.Windows.Forms.Padding(18);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(165, 66);
            this.btnCancel.TabIndex = 12;
            this.btnCancel.TabStop = false;
            this.btnCancel.Text = "取消(&C)";
            this.btnCancel.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // grpCompany
            // 
            this.grpCompany.Controls.Add(this.chkCP570969);
            this.grpCompany.Controls.Add(this.chkCP449455);
            this.grpCompany.Controls.Add(this.chk2383545689_32);
            this.grpCompany.Controls.Add(this.chkZYKD);
            this.grpCompany.Controls.Add(this.chkYUNDA);
            this.grpCompany.Controls.Add(this.chkLE43020550);
            this.grpCompany.Controls.Add(this.chkJDKD);
            this.grpCompany.Controls.Add(this.chkLB);
            this.grpCompany.Controls.Add(this.chkEMS);
            this.grpCompany.Controls.Add(this.chkAne56);
            this.grpCompany.Controls.Add(this.chkEYB);
            this.grpCompany.Controls.Add(this.chkTTKDEX);
            this.grpCompany.Controls.Add(this.chkHTKY);
            this.grpCompany.Controls.Add(this.chkPOSTB);
            this.grpCompany.Controls.Add(this.chkFAST);
            this.grpCompany.Controls.Add(this.chkSTO);
            this.grpCompany.Controls.Add(this.chk2744832184_543);
            this.grpCompany.Controls.Add(this.chkKYSY);
            this.grpCompany.Controls.Add(this.chkSF);
            this.grpCompany.Controls.Add(this.chkDBKD);
            this.grpCompany.Controls.Add(this.chkZTO);
            this.grpCompany.Controls.Add(this.chkUC);
            this.grpCompany.Controls.Add(this.chkZJS);
            this.grpCompany.Controls.Add(this.chkYTO);
            this.grpCompany.Location = new System.Drawing.Point(20, 19);
            this.grpCompany.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.grpCompany.Name = "grpCompany";
            this.grpCompany.Padding = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.grpCompany.Size = new System.Drawing.Size(618, 350);
            this.grpCompany.TabIndex = 6;
            this.grpCompany.TabStop = false;
            this.grpCompany.Text = "请选择要开通电子面单打印的物流公司";
            // 
            // chkCP570969
            // 
            this.chkCP570969.AutoSize = true;
            this.chkCP570969.Location = new System.Drawing.Point(442, 312);
            this.chkCP570969.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkCP570969.Name = "chkCP570969";
            this.chkCP570969.Size = new System.Drawing.Size(120, 25);
            this.chkCP570969.TabIndex = 5;
            this.chkCP570969.Text = "菜鸟速递";
            this.chkCP570969.UseVisualStyleBackColor = true;
            // 
            // chkCP449455
            // 
            this.chkCP449455.AutoSize = true;
            this.chkCP449455.Location = new System.Drawing.Point(222, 312);
            this.chkCP449455.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkCP449455.Name = "chkCP449455";
            this.chkCP449455.Size = new System.Drawing.Size(120, 25);
            this.chkCP449455.TabIndex = 4;
            this.chkCP449455.Text = "京广速递";
            this.chkCP449455.UseVisualStyleBackColor = true;
            // 
            // chk2383545689_32
            // 
            this.chk2383545689_32.AutoSize = true;
            this.chk2383545689_32.Location = new System.Drawing.Point(442, 273);
            this.chk2383545689_32.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chk2383545689_32.Name = "chk2383545689_32";
            this.chk2383545689_32.Size = new System.Drawing.Size(120, 25);
            this.chk2383545689_32.TabIndex = 3;
            this.chk2383545689_32.Text = "九曳鲜配";
            this.chk2383545689_32.UseVisualStyleBackColor = true;
            // 
            // chkZYKD
            // 
            this.chkZYKD.AutoSize = true;
            this.chkZYKD.Location = new System.Drawing.Point(222, 273);
            this.chkZYKD.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkZYKD.Name = "chkZYKD";
            this.chkZYKD.Size = new System.Drawing.Size(120, 25);
            this.chkZYKD.TabIndex = 2;
            this.chkZYKD.Text = "众邮快递";
            this.chkZYKD.UseVisualStyleBackColor = true;
            // 
            // chkYUNDA
            // 
            this.chkYUNDA.AutoSize = true;
            this.chkYUNDA.Location = new System.Drawing.Point(26, 82);
            this.chkYUNDA.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkYUNDA.Name = "chkYUNDA";
            this.chkYUNDA.Size = new System.Drawing.Size(120, 25);
            this.chkYUNDA.TabIndex = 1;
            this.chkYUNDA.Text = "韵达快递";
            this.chkYUNDA.UseVisualStyleBackColor = true;
            // 
            // chkLE43020550
            // 
            this.chkLE43020550.AutoSize = true;
            this.chkLE43020550.Location = new System.Drawing.Point(26, 312);
            this.chkLE43020550.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkLE43020550.Name = "chkLE43020550";
            this.chkLE43020550.Size = new System.Drawing.Size(120, 25);
            this.chkLE43020550.TabIndex = 1;
            this.chkLE43020550.Text = "笨鸟速运";
            this.chkLE43020550.UseVisualStyleBackColor = true;
            // 
            // chkJDKD
            // 
            this.chkJDKD.AutoSize = true;
            this.chkJDKD.Location = new System.Drawing.Point(222, 234);
            this.chkJDKD.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkJDKD.Name = "chkJDKD";
            this.chkJDKD.Size = new System.Drawing.Size(120, 25);
            this.chkJDKD.TabIndex = 0;
            this.chkJDKD.Text = "京东快递";
            this.chkJDKD.UseVisualStyleBackColor = true;
            // 
            // chkLB
            // 
            this.chkLB.AutoSize = true;
            this.chkLB.Location = new System.Drawing.Point(442, 234);
            this.chkLB.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkLB.Name = "chkLB";
            this.chkLB.Size = new System.Drawing.Size(120, 25);
            this.chkLB.TabIndex = 0;
            this.chkLB.Text = "极兔速递";
            this.chkLB.UseVisualStyleBackColor = true;
            // 
            // chkEMS
            // 
            this.chkEMS.AutoSize = true;
            this.chkEMS.Location = new System.Drawing.Point(442, 119);
            this.chkEMS.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkEMS.Name = "chkEMS";
            this.chkEMS.Size = new System.Drawing.Size(69, 25);
            this.chkEMS.TabIndex = 0;
            this.chkEMS.Text = "EMS";
            this.chkEMS.UseVisualStyleBackColor = true;
            // 
            // chkAne56
            // 
            this.chkAne56.AutoSize = true;
            this.chkAne56.Location = new System.Drawing.Point(222, 196);
            this.chkAne56.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkAne56.Name = "chkAne56";
            this.chkAne56.Size = new System.Drawing.Size(120, 25);
            this.chkAne56.TabIndex = 0;
            this.chkAne56.Text = "安能快递";
            this.chkAne56.UseVisualStyleBackColor = true;
            // 
            // chkEYB
            // 
            this.chkEYB.AutoSize = true;
            this.chkEYB.Location = new System.Drawing.Point(442, 196);
            this.chkEYB.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkEYB.Name = "chkEYB";
            this.chkEYB.Size = new System.Drawing.Size(162, 25);
            this.chkEYB.TabIndex = 0;
            this.chkEYB.Text = "邮政电商标快";
            this.chkEYB.UseVisualStyleBackColor = true;
            // 
            // chkTTKDEX
            // 
            this.chkTTKDEX.AutoSize = true;
            this.chkTTKDEX.Enabled = false;
            this.chkTTKDEX.Location = new System.Drawing.Point(442, 82);
            this.chkTTKDEX.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkTTKDEX.Name = "chkTTKDEX";
            this.chkTTKDEX.Size = new System.Drawing.Size(120, 25);
            this.chkTTKDEX.TabIndex = 0;
            this.chkTTKDEX.Text = "天天快递";
            this.chkTTKDEX.UseVisualStyleBackColor = true;
            // 
            // chkHTKY
            // 
            this.chkHTKY.AutoSize = true;
            this.chkHTKY.Location = new System.Drawing.Point(222, 82);
            this.chkHTKY.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkHTKY.Name = "chkHTKY";
            this.chkHTKY.Size = new System.Drawing.Size(120, 25);
            this.chkHTKY.TabIndex = 0;
            this.chkHTKY.Text = "百世快递";
            this.chkHTKY.UseVisualStyleBackColor = true;
            // 
            // chkPOSTB
            // 
            this.chkPOSTB.AutoSize = true;
            this.chkPOSTB.Location = new System.Drawing.Point(222, 119);
            this.chkPOSTB.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkPOSTB.Name = "chkPOSTB";
            this.chkPOSTB.Size = new System.Drawing.Size(162, 25);
            this.chkPOSTB.TabIndex = 0;
            this.chkPOSTB.Text = "邮政快递包裹";
            this.chkPOSTB.UseVisualStyleBackColor = true;
            // 
            // chkFAST
            // 
            this.chkFAST.AutoSize = true;
            this.chkFAST.Enabled = false;
            this.chkFAST.Location = new System.Drawing.Point(222, 158);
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
            // chk2744832184_543
            // 
            this.chk2744832184_543.AutoSize = true;
            this.chk2744832184_543.Location = new System.Drawing.Point(26, 273);
            this.chk2744832184_543.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chk2744832184_543.Name = "chk2744832184_543";
            this.chk2744832184_543.Size = new System.Drawing.Size(120, 25);
            this.chk2744832184_543.TabIndex = 0;
            this.chk2744832184_543.Text = "壹米滴答";
            this.chk2744832184_543.UseVisualStyleBackColor = true;
            // 
            // chkKYSY
            // 
            this.chkKYSY.AutoSize = true;
            this.chkKYSY.Location = new System.Drawing.Point(26, 234);
            this.chkKYSY.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkKYSY.Name = "chkKYSY";
            this.chkKYSY.Size = new System.Drawing.Size(120, 25);
            this.chkKYSY.TabIndex = 0;
            this.chkKYSY.Text = "跨越速运";
            this.chkKYSY.UseVisualStyleBackColor = true;
            // 
            // chkSF
            // 
            this.chkSF.AutoSize = true;
            this.chkSF.Location = new System.Drawing.Point(26, 195);
            this.chkSF.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkSF.Name = "chkSF";
            this.chkSF.Size = new System.Drawing.Size(120, 25);
            this.chkSF.TabIndex = 0;
            this.chkSF.Text = "顺丰速递";
            this.chkSF.UseVisualStyleBackColor = true;
            // 
            // chkDBKD
            // 
            this.chkDBKD.AutoSize = true;
            this.chkDBKD.Location = new System.Drawing.Point(26, 157);
            this.chkDBKD.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkDBKD.Name = "chkDBKD";
            this.chkDBKD.Size = new System.Drawing.Size(120, 25);
            this.chkDBKD.TabIndex = 0;
            this.chkDBKD.Text = "德邦快递";
            this.chkDBKD.UseVisualStyleBackColor = true;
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
            this.chkUC.Location = new System.Drawing.Point(26, 119);
            this.chkUC.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkUC.Name = "chkUC";
            this.chkUC.Size = new System.Drawing.Size(120, 25);
            this.chkUC.TabIndex = 0;
            this.chkUC.Text = "优速快递";
            this.chkUC.UseVisualStyleBackColor = true;
            // 
            // chkZJS
            // 
            this.chkZJS.AutoSize = true;
            this.chkZJS.Location = new System.Drawing.Point(442, 158);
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
            // chkUniformIdentity
            // 
            this.chkUniformIdentity.AutoSize = true;
            this.chkUniformIdentity.Checked = true;
            this.chkUniformIdentity.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkUniformIdentity.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.chkUniformIdentity.Location = new System.Drawing.Point(28, 389);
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
            this.cmbShop.Location = new System.Drawing.Point(211, 382);
            this.cmbShop.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.cmbShop.Name = "cmbShop";
            this.cmbShop.Size = new System.Drawing.Size(301, 29);
            this.cmbShop.TabIndex = 10;
            this.cmbShop.SelectedIndexChanged += new System.EventHandler(this.cmbShop_SelectedIndexChanged);
            // 
            // btnHelp
            // 
            this.btnHelp.AutoSize = true;
            this.btnHelp.Location = new System.Drawing.Point(526, 388);
            this.btnHelp.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(105, 21);
            this.btnHelp.TabIndex = 11;
            this.btnHelp.TabStop = true;
            this.btnHelp.Text = "如何开通?";
            this.toolTip1.SetToolTip(this.btnHelp, "前往开通京东版电子面单");
            this.btnHelp.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.btnHelp_LinkClicked);
            // 
            // DlgELogisticsDY
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(11F, 21F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(658, 555);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.cmbShop);
            this.Controls.Add(this.chkUniformIdentity);
            this.Controls.Add(this.pnlButtonBar);
            this.Controls.Add(this.grpCompany);
            this.Icon = global::Evmenia.DranoNo.Windows.Properties.Resources.app;
            this.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgELogisticsDY";
            this.Padding = new System.Windows.Forms.Padding(15, 14, 15, 14);
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "抖店电子面单配置";
            this.Load += new System.EventHandler(this.DlgELogisticsDY_Load);
            this.pnlButtonBar.ResumeLayout(false);
            this.pnlButtonBar.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.grpCompany.ResumeLayout(false);
            this.grpCompany.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        protected System.Windows.Forms.TableLayoutPanel pnlButtonBar;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        protected System.Windows.Forms.Button btnOK;
        protected System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.GroupBox grpCompany;
        private System.Windows.Forms.CheckBox chkZJS;
        private System.Windows.Forms.CheckBox chkYTO;
        private System.Windows.Forms.CheckBox chkUC;
        private System.Windows.Forms.CheckBox chkSTO;
        private System.Windows.Forms.CheckBox chkZTO;
        private System.Windows.Forms.CheckBox chkEMS;
        private System.Windows.Forms.CheckBox chkPOSTB;
        private System.Windows.Forms.CheckBox chkFAST;
        private System.Windows.Forms.CheckBox chkJDKD;
        private System.Windows.Forms.CheckBox chkUniformIdentity;
        private System.Windows.Forms.CheckBox chkLE43020550;
        private System.Windows.Forms.CheckBox chkYUNDA;
        private System.Windows.Forms.CheckBox chkLB;
        private System.Windows.Forms.CheckBox chkEYB;
        private System.Windows.Forms.CheckBox chkAne56;
        private System.Windows.Forms.CheckBox chkDBKD;
        private System.Windows.Forms.ComboBox cmbShop;
        private System.Windows.Forms.LinkLabel btnHelp;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.CheckBox chkSF;
        private System.Windows.Forms.CheckBox chkHTKY;
        private System.Windows.Forms.CheckBox chkTTKDEX;
        private System.Windows.Forms.CheckBox chkKYSY;
        private System.Windows.Forms.CheckBox chkZYKD;
        private System.Windows.Forms.CheckBox chk2383545689_32;
        private System.Windows.Forms.CheckBox chk2744832184_543;
        private System.Windows.Forms.CheckBox chkCP449455;
        private System.Windows.Forms.CheckBox chkCP570969;
    }
}
