/*
 * Presents a dialog where the user picks which courier checkboxes are enabled for electronic
 * waybill printing and whether waybills are shared from one shop, listing only shops whose status
 * entry has Platform 13. The constructor fills the shop list, Load restores saved choices, and OK
 * writes them back. Load reads first from UserSetting and, when that is empty, from AppCache
 * system settings. Checked companies are stored as a comma-joined list of checkbox names with the
 * "chk" prefix removed, and the sharing choice as a JSON object. Short values are also posted to
 * the server on a BackgroundWorker, and its reply replaces the cached system setting with the same
 * key.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using Jayrock.Json;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Trans;
using Evmenia.DranoNo.Windows.Properties;

#endregion

namespace Evmenia.DranoNo.Windows.WinForms
{
    public class DlgELogisticsXHS : Form
    {
        /// <summary>
        /// Comma-terminated company codes taken from checkbox names; for example, checking chkSTO
        /// and chkYTO yields "STO,YTO,".
        /// </summary>
        private string hsELogistics = string.Empty;

        /// <summary>
        /// JSON text holding UniformIdentity and, once sharing was saved, OtherShop and OwnerId.
        /// </summary>
        private string hsELogisticsOption = string.Empty;
        private IContainer components;
        /// <summary>
        /// True when neither the user setting nor the system setting held a company list; on OK
        /// this also sends a bill-version setting of "1".
        /// </summary>
        private bool isNewShop;

        public DlgELogisticsXHS()
        {
            InitializeComponent();
            // Only entries with Platform 13 add their Nick, so the list can end up empty, which
            // Load treats as having no linked shop.
            foreach (var ts in AppCache.TaobaoStatusList)
                if (ts.Platform == 13) cmbShop.Items.Add(ts.Nick);

            if (cmbShop.Items.Count > 0) cmbShop.SelectedIndex = 0;
        }

        /// <summary>
        ///     清理所有正在使用的资源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
                if (components != null)
                    components.Dispose();

            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        ///     设计器支持所需的方法 - 不要
        ///     使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            pnlButtonBar = new TableLayoutPanel();
            flowLayoutPanel1 = new FlowLayoutPanel();
            btnOK = new Button();
            btnCancel = new Button();
            grpCompany = new GroupBox();
            chkCP570969 = new CheckBox();
            chkFWSY = new CheckBox();
            chk2383545689_32 = new CheckBox();
            chkZYKD = new CheckBox();
            chkYUNDA = new CheckBox();
            chkCP449455 = new CheckBox();
            chkJDKD = new CheckBox();
            chkLB = new CheckBox();
            chkEMS = new CheckBox();
            chkAne56 = new CheckBox();
            chkEYB = new CheckBox();
            chkTTKDEX = new CheckBox();
            chkPOSTB = new CheckBox();
            chkFAST = new CheckBox();
            chkSTO = new CheckBox();
            chk2744832184_543 = new CheckBox();
            chkKYSY = new CheckBox();
            chkSF = new CheckBox();
            chkDBKD = new CheckBox();
            chkZTO = new CheckBox();
            chkUC = new CheckBox();
            chkZJS = new CheckBox();
            chkYTO = new CheckBox();
            chkUniformIdentity = new CheckBox();
            cmbShop = new ComboBox();
            btnHelp = new LinkLabel();
            toolTip1 = new ToolTip(components);
            pnlButtonBar.SuspendLayout();
            flowLayoutPanel1.SuspendLayout();
            grpCompany.SuspendLayout();
            SuspendLayout();
            // 
            // pnlButtonBar
            // 
            pnlButtonBar.ColumnCount = 1;
            pnlButtonBar.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            pnlButtonBar.Controls.Add(flowLayoutPanel1, 0, 0);
            pnlButtonBar.Dock = DockStyle.Bottom;
            pnlButtonBar.Location = new System.Drawing.Point(15, 419);
            pnlButtonBar.Margin = new Padding(6, 5, 6, 5);
            pnlButtonBar.Name = "pnlButtonBar";
            pnlButtonBar.RightToLeft = RightToLeft.No;
            pnlButtonBar.RowCount = 1;
            pnlButtonBar.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            pnlButtonBar.RowStyles.Add(new RowStyle(SizeType.Absolute, 122F));
            pnlButtonBar.RowStyles.Add(new RowStyle(SizeType.Absolute, 122F));
            pnlButtonBar.RowStyles.Add(new RowStyle(SizeType.Absolute, 122F));
            pnlButtonBar.RowStyles.Add(new RowStyle(SizeType.Absolute, 122F));
            pnlButtonBar.Size = new System.Drawing.Size(628, 122);
            pnlButtonBar.TabIndex = 5;
            // 
            // flowLayoutPanel1
            // 
            flowLayoutPanel1.Anchor = AnchorStyles.None;
            flowLayoutPanel1.AutoSize = true;
            flowLayoutPanel1.Controls.Add(btnOK);
            flowLayoutPanel1.Controls.Add(btnCancel);
            flowLayoutPanel1.Location = new System.Drawing.Point(113, 10);
            flowLayoutPanel1.Margin = new Padding(6, 5, 6, 5);
            flowLayoutPanel1.Name = "flowLayoutPanel1";
            flowLayoutPanel1.Size = new System.Drawing.Size(402, 102);
            flowLayoutPanel1.TabIndex = 0;
            // 
            // btnOK
            // 
            btnOK.Anchor = AnchorStyles.None;
            btnOK.AutoSize = true;
            btnOK.Image = Resources.icon_Check;
            btnOK.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            btnOK.Location = new System.Drawing.Point(18, 18);
            btnOK.Margin = new Padding(18, 18, 18, 18);
            btnOK.Name = "btnOK";
            btnOK.Size = new System.Drawing.Size(165, 66);
            btnOK.TabIndex = 11;
            btnOK.Text = "确定(&A)";
            btnOK.TextImageRelation = TextImageRelation.ImageBeforeText;
            btnOK.UseVisualStyleBackColor = true;
            btnOK.Click += new System.EventHandler(btnOK_Click);
            // 
            // btnCancel
            // 
            btnCancel.Anchor = AnchorStyles.None;
            btnCancel.AutoSize = true;
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Image = Resources.icon_undo;
            btnCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            btnCancel.Location = new System.Drawing.Point(219, 18);
            btnCancel.Margin = new Padding(18, 18, 18, 18);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new System.Drawing.Size(165, 66);
            btnCancel.TabIndex = 12;
            btnCancel.TabStop = false;
            btnCancel.Text = "取消(&C)";
            btnCancel.TextImageRelation = TextImageRelation.ImageBeforeText;
            btnCancel.UseVisualStyleBackColor = true;
            btnCancel.Click += new System.EventHandler(btnCancel_Click);
            // 
            // grpCompany
            // 
            grpCompany.Controls.Add(chkCP570969);
            grpCompany.Controls.Add(chkFWSY);
            grpCompany.Controls.Add(chk2383545689_32);
            grpCompany.Controls.Add(chkZYKD);
            grpCompany.Controls.Add(chkYUNDA);
            grpCompany.Controls.Add(chkCP449455);
            grpCompany.Controls.Add(chkJDKD);
            grpCompany.Controls.Add(chkLB);
            grpCompany.Controls.Add(chkEMS);
            grpCompany.Controls.Add(chkAne56);
            grpCompany.Controls.Add(chkEYB);
            grpCompany.Controls.Add(chkTTKDEX);
            grpCompany.Controls.Add(chkPOSTB);
            grpCompany.Controls.Add(chkFAST);
            grpCompany.Controls.Add(chkSTO);
            grpCompany.Controls.Add(chk2744832184_543);
            grpCompany.Controls.Add(chkKYSY);
            grpCompany.Controls.Add(chkSF);
            grpCompany.Controls.Add(chkDBKD);
            grpCompany.Controls.Add(chkZTO);
            grpCompany.Controls.Add(chkUC);
            grpCompany.Controls.Add(chkZJS);
            grpCompany.Controls.Add(chkYTO);
            grpCompany.Location = new System.Drawing.Point(20, 19);
            grpCompany.Margin = new Padding(6, 5, 6, 5);
            grpCompany.Name = "grpCompany";
            grpCompany.Padding = new Padding(6, 5, 6, 5);
            grpCompany.Size = new System.Drawing.Size(618, 350);
            grpCompany.TabIndex = 6;
            grpCompany.TabStop = false;
            grpCompany.Text = "请选择要开通电子面单打印的物流公司";
            // 
            // chkCP570969
            // 
            chkCP570969.AutoSize = true;
            chkCP570969.Location = new System.Drawing.Point(442, 273);
            chkCP570969.Margin = new Padding(6, 5, 6, 5);
            chkCP570969.Name = "chkCP570969";
            chkCP570969.Size = new System.Drawing.Size(120, 25);
            chkCP570969.TabIndex = 5;
            chkCP570969.Text = "菜鸟速递";
            chkCP570969.UseVisualStyleBackColor = true;
            // 
            // chkFWSY
            // 
            chkFWSY.AutoSize = true;
            chkFWSY.Enabled = false;
            chkFWSY.Location = new System.Drawing.Point(222, 312);
            chkFWSY.Margin = new Padding(6, 5, 6, 5);
            chkFWSY.Name = "chkFWSY";
            chkFWSY.Size = new System.Drawing.Size(120, 25);
            chkFWSY.TabIndex = 4;
            chkFWSY.Text = "丰网速运";
            chkFWSY.UseVisualStyleBackColor = true;
            // 
            // chk2383545689_32
            // 
            chk2383545689_32.AutoSize = true;
            chk2383545689_32.Enabled = false;
            chk2383545689_32.Location = new System.Drawing.Point(442, 234);
            chk2383545689_32.Margin = new Padding(6, 5, 6, 5);
            chk2383545689_32.Name = "chk2383545689_32";
            chk2383545689_32.Size = new System.Drawing.Size(120, 25);
            chk2383545689_32.TabIndex = 3;
            chk2383545689_32.Text = "九曳鲜配";
            chk2383545689_32.UseVisualStyleBackColor = true;
            // 
            // chkZYKD
            // 
            chkZYKD.AutoSize = true;
            chkZYKD.Enabled = false;
            chkZYKD.Location = new System.Drawing.Point(222, 273);
            chkZYKD.Margin = new Padding(6, 5, 6, 5);
            chkZYKD.Name = "chkZYKD";
            chkZYKD.Size = new System.Drawing.Size(120, 25);
            chkZYKD.TabIndex = 2;
            chkZYKD.Text = "众邮快递";
            chkZYKD.UseVisualStyleBackColor = true;
            // 
            // chkYUNDA
            // 
            chkYUNDA.AutoSize = true;
            chkYUNDA.Location = new System.Drawing.Point(26, 82);
            chkYUNDA.Margin = new Padding(6, 5, 6, 5);
            chkYUNDA.Name = "chkYUNDA";
            chkYUNDA.Size = new System.Drawing.Size(120, 25);
            chkYUNDA.TabIndex = 1;
            chkYUNDA.Text = "韵达快递";
            chkYUNDA.UseVisualStyleBackColor = true;
            // 
            // chkCP449455
            // 
            chkCP449455.AutoSize = true;
            chkCP449455.Enabled = false;
            chkCP449455.Location = new System.Drawing.Point(26, 158);
            chkCP449455.Margin = new Padding(6, 5, 6, 5);
            chkCP449455.Name = "chkCP449455";
            chkCP449455.Size = new System.Drawing.Size(120, 25);
            chkCP449455.TabIndex = 1;
            chkCP449455.Text = "京广速递";
            chkCP449455.UseVisualStyleBackColor = true;
            // 
            // chkJDKD
            // 
            chkJDKD.AutoSize = true;
            chkJDKD.Location = new System.Drawing.Point(222, 234);
            chkJDKD.Margin = new Padding(6, 5, 6, 5);
            chkJDKD.Name = "chkJDKD";
            chkJDKD.Size = new System.Drawing.Size(120, 25);
            chkJDKD.TabIndex = 0;
            chkJDKD.Text = "京东快递";
            chkJDKD.UseVisualStyleBackColor = true;
            // 
            // chkLB
            // 
            chkLB.AutoSize = true;
            chkLB.Location = new System.Drawing.Point(442, 158);
            chkLB.Margin = new Padding(6, 5, 6, 5);
            chkLB.Name = "chkLB";
            chkLB.Size = new System.Drawing.Size(120, 25);
            chkLB.TabIndex = 0;
            chkLB.Text = "极兔速递";
            chkLB.UseVisualStyleBackColor = true;
            // 
            // chkEMS
            // 
            chkEMS.AutoSize = true;
            chkEMS.Location = new System.Drawing.Point(222, 82);
            chkEMS.Margin = new Padding(6, 5, 6, 5);
            chkEMS.Name = "chkEMS";
            chkEMS.Size = new System.Drawing.Size(69, 25);
            chkEMS.TabIndex = 0;
            chkEMS.Text = "EMS";
            chkEMS.UseVisualStyleBackColor = true;
            // 
            // chkAne56
            // 
            chkAne56.AutoSize = true;
            chkAne56.Enabled = false;
            chkAne56.Location = new System.Drawing.Point(222, 196);
            chkAne56.Margin = new Padding(6, 5, 6, 5);
            chkAne56.Name = "chkAne56";
            chkAne56.Size = new System.Drawing.Size(120, 25);
            chkAne56.TabIndex = 0;
            chkAne56.Text = "安能快递";
            chkAne56.UseVisualStyleBackColor = true;
            // 
            // chkEYB
            // 
            chkEYB.AutoSize = true;
            chkEYB.Location = new System.Drawing.Point(442, 119);
            chkEYB.Margin = new Padding(6, 5, 6, 5);
            chkEYB.Name = "chkEYB";
            chkEYB.Size = new System.Drawing.Size(162, 25);
            chkEYB.TabIndex = 0;
            chkEYB.Text = "邮政电商标快";
            chkEYB.UseVisualStyleBackColor = true;
            // 
            // chkTTKDEX
            // 
            chkTTKDEX.AutoSize = true;
            chkTTKDEX.Enabled = false;
            chkTTKDEX.Location = new System.Drawing.Point(442, 82);
            chkTTKDEX.Margin = new Padding(6, 5, 6, 5);
            chkTTKDEX.Name = "chkTTKDEX";
            chkTTKDEX.Size = new System.Drawing.Size(120, 25);
            chkTTKDEX.TabIndex = 0;
            chkTTKDEX.Text = "天天快递";
            chkTTKDEX.UseVisualStyleBackColor = true;
            // 
            // chkPOSTB
            // 
            chkPOSTB.AutoSize = true;
            chkPOSTB.Location = new System.Drawing.Point(222, 119);
            chkPOSTB.Margin = new Padding(6, 5, 6, 5);
            chkPOSTB.Name = "chkPOSTB";
            chkPOSTB.Size = new System.Drawing.Size(162, 25);
            chkPOSTB.TabIndex = 0;
            chkPOSTB.Text = "邮政快递包裹";
            chkPOSTB.UseVisualStyleBackColor = true;
            // 
            // chkFAST
            // 
            chkFAST.AutoSize = true;
            chkFAST.Enabled = false;
            chkFAST.Location = new System.Drawing.Point(222, 158);
            chkFAST.Margin = new Padding(6, 5, 6, 5);
            chkFAST.Name = "chkFAST";
            chkFAST.Size = new System.Drawing.Size(120, 25);
            chkFAST.TabIndex = 0;
            chkFAST.Text = "快捷快递";
            chkFAST.UseVisualStyleBackColor = true;
            // 
            // chkSTO
            // 
            chkSTO.AutoSize = true;
            chkSTO.Location = new System.Drawing.Point(26, 44);
            chkSTO.Margin = new Padding(6, 5, 6, 5);
            chkSTO.Name = "chkSTO";
            chkSTO.Size = new System.Drawing.Size(120, 25);
            chkSTO.TabIndex = 0;
            chkSTO.Tag = "";
            chkSTO.Text = "申通快递";
            chkSTO.UseVisualStyleBackColor = true;
            // 
            // chk2744832184_543
            // 
            chk2744832184_543.AutoSize = true;
            chk2744832184_543.Enabled = false;
            chk2744832184_543.Location = new System.Drawing.Point(26, 312);
            chk2744832184_543.Margin = new Padding(6, 5, 6, 5);
            chk2744832184_543.Name = "chk2744832184_543";
            chk2744832184_543.Size = new System.Drawing.Size(120, 25);
            chk2744832184_543.TabIndex = 0;
            chk2744832184_543.Text = "壹米滴答";
            chk2744832184_543.UseVisualStyleBackColor = true;
            // 
            // chkKYSY
            // 
            chkKYSY.AutoSize = true;
            chkKYSY.Enabled = false;
            chkKYSY.Location = new System.Drawing.Point(26, 273);
            chkKYSY.Margin = new Padding(6, 5, 6, 5);
            chkKYSY.Name = "chkKYSY";
            chkKYSY.Size = new System.Drawing.Size(120, 25);
            chkKYSY.TabIndex = 0;
            chkKYSY.Text = "跨越速运";
            chkKYSY.UseVisualStyleBackColor = true;
            // 
            // chkSF
            // 
            chkSF.AutoSize = true;
            chkSF.Location = new System.Drawing.Point(26, 234);
            chkSF.Margin = new Padding(6, 5, 6, 5);
            chkSF.Name = "chkSF";
            chkSF.Size = new System.Drawing.Size(120, 25);
            chkSF.TabIndex = 0;
            chkSF.Text = "顺丰速递";
            chkSF.UseVisualStyleBackColor = true;
            // 
            // chkDBKD
            // 
            chkDBKD.AutoSize = true;
            chkDBKD.Location = new System.Drawing.Point(26, 196);
            chkDBKD.Margin = new Padding(6, 5, 6, 5);
            chkDBKD.Name = "chkDBKD";
            chkDBKD.Size = new System.Drawing.Size(120, 25);
            chkDBKD.TabIndex = 0;
            chkDBKD.Text = "德邦快递";
            chkDBKD.UseVisualStyleBackColor = true;
            // 
            // chkZTO
            // 
            chkZTO.AutoSize = true;
            chkZTO.Location = new System.Drawing.Point(442, 44);
            chkZTO.Margin = new Padding(6, 5, 6, 5);
            chkZTO.Name = "chkZTO";
            chkZTO.Size = new System.Drawing.Size(120, 25);
            chkZTO.TabIndex = 0;
            chkZTO.Text = "中通快递";
            chkZTO.UseVisualStyleBackColor = true;
            // 
            // chkUC
            // 
            chkUC.AutoSize = true;
            chkUC.Enabled = false;
            chkUC.Location = new System.Drawing.Point(26, 119);
            chkUC.Margin = new Padding(6, 5, 6, 5);
            chkUC.Name = "chkUC";
            chkUC.Size = new System.Drawing.Size(120, 25);
            chkUC.TabIndex = 0;
            chkUC.Text = "优速快递";
            chkUC.UseVisualStyleBackColor = true;
            // 
            // chkZJS
            // 
            chkZJS.AutoSize = true;
            chkZJS.Enabled = false;
            chkZJS.Location = new System.Drawing.Point(442, 196);
            chkZJS.Margin = new Padding(6, 5, 6, 5);
            chkZJS.Name = "chkZJS";
            chkZJS.Size = new System.Drawing.Size(99, 25);
            chkZJS.TabIndex = 0;
            chkZJS.Text = "宅急送";
            chkZJS.UseVisualStyleBackColor = true;
            // 
            // chkYTO
            // 
            chkYTO.AutoSize = true;
            chkYTO.Location = new System.Drawing.Point(222, 44);
            chkYTO.Margin = new Padding(6, 5, 6, 5);
            chkYTO.Name = "chkYTO";
            chkYTO.Size = new System.Drawing.Size(120, 25);
            chkYTO.TabIndex = 0;
            chkYTO.Text = "圆通速递";
            chkYTO.UseVisualStyleBackColor = true;
            // 
            // chkUniformIdentity
            // 
            chkUniformIdentity.AutoSize = true;
            chkUniformIdentity.Checked = true;
            chkUniformIdentity.CheckState = CheckState.Checked;
            chkUniformIdentity.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            chkUniformIdentity.Location = new System.Drawing.Point(28, 389);
            chkUniformIdentity.Margin = new Padding(6, 5, 6, 5);
            chkUniformIdentity.Name = "chkUniformIdentity";
            chkUniformIdentity.Size = new System.Drawing.Size(168, 25);
            chkUniformIdentity.TabIndex = 0;
            chkUniformIdentity.Text = "共享电子面单";
            chkUniformIdentity.UseVisualStyleBackColor = true;
            // 
            // cmbShop
            // 
            cmbShop.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbShop.FormattingEnabled = true;
            cmbShop.Location = new System.Drawing.Point(211, 382);
            cmbShop.Margin = new Padding(6, 5, 6, 5);
            cmbShop.Name = "cmbShop";
            cmbShop.Size = new System.Drawing.Size(301, 29);
            cmbShop.TabIndex = 10;
            cmbShop.SelectedIndexChanged += new System.EventHandler(cmbShop_SelectedIndexChanged);
            // 
            // btnHelp
            // 
            btnHelp.AutoSize = true;
            btnHelp.Location = new System.Drawing.Point(526, 388);
            btnHelp.Margin = new Padding(6, 0, 6, 0);
            btnHelp.Name = "btnHelp";
            btnHelp.Size = new System.Drawing.Size(105, 21);
            btnHelp.TabIndex = 11;
            btnHelp.TabStop = true;
            btnHelp.Text = "如何开通?";
            toolTip1.SetToolTip(btnHelp, "前往开通京东版电子面单");
            btnHelp.LinkClicked += new LinkLabelLinkClickedEventHandler(btnHelp_LinkClicked);
            // 
            // DlgELogisticsXHS
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(11F, 21F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btnCancel;
            ClientSize = new System.Drawing.Size(658, 555);
            Controls.Add(btnHelp);
            Controls.Add(cmbShop);
            Controls.Add(chkUniformIdentity);
            Controls.Add(pnlButtonBar);
            Controls.Add(grpCompany);
            Icon = Resources.app;
            Margin = new Padding(6, 5, 6, 5);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "DlgELogisticsXHS";
            Padding = new Padding(15, 14, 15, 14);
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "小红书电子面单配置";
            Load += new System.EventHandler(DlgELogisticsXHS_Load);
            pnlButtonBar.ResumeLayout(false);
            pnlButtonBar.PerformLayout();
            flowLayoutPanel1.ResumeLayout(false);
            flowLayoutPanel1.PerformLayout();
            grpCompany.ResumeLayout(false);
            grpCompany.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        protected TableLayoutPanel pnlButtonBar;
        private FlowLayoutPanel flowLayoutPanel1;
        protected Button btnOK;
        protected Button btnCancel;
        private GroupBox grpCompany;
        private CheckBox chkZJS;
        private CheckBox chkYTO;
        private CheckBox chkUC;
        private CheckBox chkSTO;
        private CheckBox chkZTO;
        private CheckBox chkEMS;
        private CheckBox chkPOSTB;
        private CheckBox chkFAST;
        private CheckBox chkJDKD;
        private CheckBox chkUniformIdentity;
        private CheckBox chkCP449455;
        private CheckBox chkYUNDA;
        private CheckBox chkLB;
        private CheckBox chkEYB;
        private CheckBox chkAne56;
        private CheckBox chkDBKD;
        private ComboBox cmbShop;
        private LinkLabel btnHelp;
        private ToolTip toolTip1;
        private CheckBox chkSF;
        private CheckBox chkTTKDEX;
        private CheckBox chkKYSY;
        private CheckBox chkZYKD;
        private CheckBox chk2383545689_32;
        private CheckBox chk2744832184_543;
        private CheckBox chkFWSY;
        private CheckBox chkCP570969;

        #endregion

        private void DlgELogisticsXHS_Load(object sender, EventArgs e)
        {
            // With no listed shop the dialog closes at once, before any setting is read.
            if (cmbShop.Items.Count <= 0)
            {
                MessageBox.Show("尚未关联小红书店铺");
                Close();
                return;
            }

            cmbShop.SelectedIndex = 0;

            hsELogistics = UserSetting.HSELogistics;
            hsELogisticsOption = UserSetting.HSELogisticsOption;
            // The system setting is used only when the user's company list is empty, and in that
            // case the option JSON also comes from the system setting.
            if (string.IsNullOrEmpty(hsELogistics))
            {
                hsELogistics = AppCache.GetSystemSettingValue("HSELogistics", string.Empty);
                isNewShop = string.IsNullOrEmpty(hsELogistics);
                hsELogisticsOption = AppCache.GetSystemSettingValue("HSELogisticsOption", string.Empty);
            }

            // A box is ticked when Utility.ExistsString finds its name without "chk" in the stored
            // list; boxes are only ever checked here, and disabled ones can be checked too.
            for (var i = 0; i < grpCompany.Controls.Count; i++)
                if (grpCompany.Controls[i] is CheckBox)
                {
                    var chk = grpCompany.Controls[i] as CheckBox;
                    var company = chk.Name.Replace("chk", string.Empty);
                    if (Utility.ExistsString(hsELogistics, company)) chk.Checked = true;
                }

            // If parsing or bool.Parse throws, the error is logged and the sharing box keeps its
            // designer default of checked.
            if (!string.IsNullOrEmpty(hsELogisticsOption))
            {
                var jsonObject = new JsonObject();
                try
                {
                    jsonObject.Import(new JsonTextReader(new System.IO.StringReader(hsELogisticsOption)));
                    if (jsonObject.Contains("UniformIdentity"))
                    {
                        chkUniformIdentity.Checked = bool.Parse(jsonObject["UniformIdentity"].ToString());
                        if (chkUniformIdentity.Checked)
                            if (jsonObject.Contains("OtherShop"))
                            {
                                var otherShop = jsonObject["OtherShop"].ToString();
                                // An empty or unmatched OtherShop leaves the first shop selected.
                                if (string.IsNullOrEmpty(otherShop))
                                {
                                    cmbShop.SelectedIndex = 0;
                                }
                                else
                                {
                                    var isFound = false;
                                    for (var i = 0; i < cmbShop.Items.Count; i++)
                                        if (otherShop.Equals(cmbShop.Items[i]))
                                        {
                                            cmbShop.SelectedIndex = i;
                                            isFound = true;
                                            break;
                                        }

                                    if (!isFound) cmbShop.SelectedIndex = 0;
                                }
                            }
                    }
                    else
                    {
                        // Option text without UniformIdentity turns sharing off, while empty
                        // option text leaves it on.
                        chkUniformIdentity.Checked = false;
                    }
                }
                catch (Exception ex)
                {
                    Utility.WriteLine(ex.ToString());
                }
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (checkData())
            {
                var value = new StringBuilder();
                var companyList = new List<string>();
                // Controls are visited in the order the designer added them, not in on-screen
                // order. Each checked box adds its code to value and its Text, converted by
                // AppCache.ToStdTopCompanyName, to companyList.
                for (var i = 0; i < grpCompany.Controls.Count; i++)
                    if (grpCompany.Controls[i] is CheckBox)
                    {
                        var chk = grpCompany.Controls[i] as CheckBox;
                        if (chk.Checked)
                        {
                            var company = chk.Name.Replace("chk", string.Empty);
                            value.Append(company);
                            value.Append(",");
                            var elCompany = AppCache.ToStdTopCompanyName(chk.Text);
                            companyList.Add(elCompany);
                        }
                    }

                UserSetting.HSELogistics = value.ToString();
                UserSetting.SaveSettingValue("HSELogistics", UserSetting.HSELogistics);
                // Values of 500 characters or more are saved only locally; shorter ones are also
                // posted. Each SetSetting call starts its own worker and wait indicator.
                if (UserSetting.HSELogistics.Length < 500)
                {
                    SetSetting("HSELogistics", UserSetting.HSELogistics);
                    if (isNewShop) SetSetting("XiaoHongShuBillVer", "1");
                }

                var jsonObject = new JsonObject();
                try
                {
                    // The JSON starts from the saved option text, so OtherShop and OwnerId from an
                    // earlier save remain even when sharing is now off.
                    if (!string.IsNullOrEmpty(UserSetting.HSELogisticsOption))
                        jsonObject.Import(new JsonTextReader(new System.IO.StringReader(UserSetting.HSELogisticsOption)));

                    jsonObject.Put("UniformIdentity", chkUniformIdentity.Checked);
                    if (chkUniformIdentity.Checked)
                    {
                        var shopNick = cmbShop.SelectedItem.ToString();
                        jsonObject.Put("OtherShop", shopNick);
                        // OwnerId is the UserId of the status entry found for the chosen nick; a
                        // selection exists because Load closes the dialog when the list is empty.
                        var shopTs = AppCache.FindTaobaoStatus(shopNick);
                        jsonObject.Put("OwnerId", shopTs.UserId);
                    }

                    UserSetting.HSELogisticsOption = jsonObject.ToString();
                    UserSetting.SaveSettingValue("HSELogisticsOption", UserSetting.HSELogisticsOption);
                    if (UserSetting.HSELogisticsOption.Length < 500)
                        SetSetting("HSELogisticsOption", UserSetting.HSELogisticsOption);
                    // Each company not yet enabled is appended, with a comma added only when the
                    // list is non-empty and lacks a trailing one; for example, "A,B" plus C gives
                    // "A,B,C".
                    if (companyList.Count > 0)
                    {
                        foreach (var s in companyList)
                            if (!UserSetting.EnableLogisticeCompany(s))
                            {
                                if (UserSetting.EnableLogisticeCompanyList.Length > 0 &&
                                    !UserSetting.EnableLogisticeCompanyList.EndsWith(","))
                                    UserSetting.EnableLogisticeCompanyList += ",";
                                UserSetting.EnableLogisticeCompanyList += s;
                            }

                        UserSetting.SaveSettingValue("EnableLogisticeCompanyList",
                            UserSetting.EnableLogisticeCompanyList);
                    }
                }
                catch (Exception ex)
                {
                    Utility.WriteLine(ex.ToString());
                }

                // This message is also reached after an exception in the JSON block, which is only
                // logged.
                MessageBox.Show("设置成功，需重启【订单管理】窗口后生效\n\n使用说明：\n在订单管理窗口，点击【批量打单】按钮，\n将出现所钩选的物流公司电子面单");
                DialogResult = DialogResult.OK;
            }
        }

        /// <summary>
        /// In the shown code this always returns true, so OK always saves.
        /// </summary>
        private bool checkData()
        {
            return true;
        }

        /// <summary>
        /// Shows the wait indicator and passes key and value as a two-element array to a new
        /// worker. Completion is raised on the UI thread, so its handler can update AppCache and
        /// the form.
        /// </summary>
        private void SetSetting(string key, string value)
        {
            Utility.ShowWait(this, null);
            var requestWorker = new System.ComponentModel.BackgroundWorker();
            requestWorker.DoWork += requestWorker_DoWork;
            requestWorker.RunWorkerCompleted += requestWorker_RunWorkerCompleted;
            requestWorker.RunWorkerAsync(new[] {key, value});
        }

        /// <summary>
        /// Posts service, action, key and value as form fields to Utility.GetHttpServerAddress. The
        /// response body and status code go into a ResponseResult for the completion handler.
        /// </summary>
        private void requestWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            var client = new MyWebClient();
            client.Encoding = Encoding.UTF8;
            var reqParams = new System.Collections.Specialized.NameValueCollection();
            reqParams.Add("service", "SecurityService");
            reqParams.Add("action", "SetSettingValue");
            var args = e.Argument as string[];
            reqParams.Add("param1", args[0]);
            reqParams.Add("param2", args[1]);
            var result = new ResponseResult();
            result.Text = client.Post(Utility.GetHttpServerAddress(), reqParams);
            result.Status = client.StatusCode;
            client = null;
            e.Result = result;
        }

        private void requestWorker_RunWorkerCompleted(object sender,
            System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // A reply that arrives after the form is disposed is dropped without cancelling the
            // wait indicator.
            if (IsDisposed) return;
            // A worker exception gives a null result, so nothing is cached. Only an OK status with
            // no parsed error updates AppCache, and the old entry for the returned key is removed
            // first so that the list keeps one entry per key.
            var result = e.Error == null ? e.Result as ResponseResult : null;
            Utility.CancelWait(this);
            ResponseError error = null;
            if (result != null && result.Status.Equals(System.Net.HttpStatusCode.OK))
            {
                error = Utility.ParseError(result.Text);
                if (error == null)
                {
                    var setting = SystemSetting.ParseJSON(result.Text);
                    if (setting != null)
                    {
                        AppCache.RemoveSystemSetting(setting.SettingKey);
                        AppCache.SystemSettingList.Add(setting);
                    }
                }
            }
        }

        /// <summary>
        /// Closes the modal dialog without saving anything; btnCancel already carries
        /// DialogResult.Cancel, which produces the same outcome.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Opens the external setup guide through Utility.OpenWebUrl.
        /// </summary>
        private void btnHelp_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Utility.OpenWebUrl(
                "https://school.xiaohongshu.com/rule/detail/5d68f4f40000000000000000/64748cef871058001855b9f2?entry=00020002&jumpFrom=ark");
        }

        /// <summary>
        /// Changing the selection does nothing; the chosen shop is read only when OK is pressed.
        /// </summary>
        private void cmbShop_SelectedIndexChanged(object sender, EventArgs e)
        {
        }
    }
}
