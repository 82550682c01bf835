namespace Evmenia.DranoNo.Windows.WinForms {
    partial class FrmExpressInput {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.tabContainer = new System.Windows.Forms.TabControl();
            this.pnlButtonBar = new System.Windows.Forms.Panel();
            this.btnAutoNo = new System.Windows.Forms.Button();
            this.btnDistribution = new System.Windows.Forms.Button();
            this.btnSetting = new System.Windows.Forms.Button();
            this.lstPrinter = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.cmbTemplate = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.btnPrintAll = new System.Windows.Forms.Button();
            this.btnPrint = new System.Windows.Forms.Button();
            this.btnRemove = new System.Windows.Forms.Button();
            this.labCount = new System.Windows.Forms.Label();
            this.pnlTip = new System.Windows.Forms.Panel();
            this.btnCloseTip = new System.Windows.Forms.PictureBox();
            this.btnFeiCaiNiaoHelp = new System.Windows.Forms.LinkLabel();
            this.btnCaiNiaoHelp = new System.Windows.Forms.LinkLabel();
            this.label2 = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.linkLabel2 = new System.Windows.Forms.LinkLabel();
            this.pnlButtonBar.SuspendLayout();
            this.pnlTip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnCloseTip)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // tabContainer
            // 
            this.tabContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabContainer.Location = new System.Drawing.Point(12, 51);
            this.tabContainer.Name = "tabContainer";
            this.tabContainer.SelectedIndex = 0;
            this.tabContainer.Size = new System.Drawing.Size(858, 410);
            this.tabContainer.TabIndex = 0;
            this.tabContainer.SelectedIndexChanged += new System.EventHandler(this.tabContainer_SelectedIndexChanged);
            this.tabContainer.ControlRemoved += new System.Windows.Forms.ControlEventHandler(this.tabContainer_ControlRemoved);
            // 
            // pnlButtonBar
            // 
            this.pnlButtonBar.Controls.Add(this.btnAutoNo);
            this.pnlButtonBar.Controls.Add(this.btnDistribution);
            this.pnlButtonBar.Controls.Add(this.btnSetting);
            this.pnlButtonBar.Controls.Add(this.lstPrinter);
            this.pnlButtonBar.Controls.Add(this.label5);
            this.pnlButtonBar.Controls.Add(this.cmbTemplate);
            this.pnlButtonBar.Controls.Add(this.label1);
            this.pnlButtonBar.Controls.Add(this.btnPrintAll);
            this.pnlButtonBar.Controls.Add(this.btnPrint);
            this.pnlButtonBar.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlButtonBar.Location = new System.Drawing.Point(12, 461);
            this.pnlButtonBar.Name = "pnlButtonBar";
            this.pnlButtonBar.Size = new System.Drawing.Size(858, 46);
            this.pnlButtonBar.TabIndex = 1;
            // 
            // btnAutoNo
            // 
            this.btnAutoNo.Location = new System.Drawing.Point(586, 8);
            this.btnAutoNo.Name = "btnAutoNo";
            this.btnAutoNo.Size = new System.Drawing.Size(95, 29);
            this.btnAutoNo.TabIndex = 11;
            this.btnAutoNo.Text = "批量填单号(&A)";
            this.btnAutoNo.UseVisualStyleBackColor = true;
            this.btnAutoNo.Click += new System.EventHandler(this.btnAutoNo_Click);
            // 
            // btnDistribution
            // 
            this.btnDistribution.Location = new System.Drawing.Point(772, 8);
            this.btnDistribution.Name = "btnDistribution";
            this.btnDistribution.Size = new System.Drawing.Size(80, 29);
            this.btnDistribution.TabIndex = 10;
            this.btnDistribution.Text = "分组配货(&F)";
            this.btnDistribution.UseVisualStyleBackColor = true;
            this.btnDistribution.Click += new System.EventHandler(this.btnDistribution_Click);
            // 
            // btnSetting
            // 
            this.btnSetting.Location = new System.Drawing.Point(687, 8);
            this.btnSetting.Name = "btnSetting";
            this.btnSetting.Size = new System.Drawing.Size(79, 29);
            this.btnSetting.TabIndex = 10;
            this.btnSetting.Text = "偏移校准(&D)";
            this.btnSetting.UseVisualStyleBackColor = true;
            this.btnSetting.Click += new System.EventHandler(this.btnSetting_Click);
            // 
            // lstPrinter
            // 
            this.lstPrinter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.lstPrinter.FormattingEnabled = true;
            this.lstPrinter.Location = new System.Drawing.Point(232, 12);
            this.lstPrinter.Name = "lstPrinter";
            this.lstPrinter.Size = new System.Drawing.Size(138, 20);
            this.lstPrinter.TabIndex = 6;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label5.Location = new System.Drawing.Point(189, 16);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(41, 12);
            this.label5.TabIndex = 7;
            this.label5.Text = "打印机";
            // 
            // cmbTemplate
            // 
            this.cmbTemplate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbTemplate.FormattingEnabled = true;
            this.cmbTemplate.Location = new System.Drawing.Point(69, 12);
            this.cmbTemplate.Name = "cmbTemplate";
            this.cmbTemplate.Size = new System.Drawing.Size(113, 20);
            this.cmbTemplate.TabIndex = 2;
            this.cmbTemplate.SelectedIndexChanged += new System.EventHandler(this.cmbTemplate_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(65, 12);
            this.label1.TabIndex = 1;
            this.label1.Text = "快递单模板";
            // 
            // btnPrintAll
            // 
            this.btnPrintAll.ForeColor = System.Drawing.Color.Navy;
            this.btnPrintAll.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.btn_print16;
            this.btnPrintAll.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnPrintAll.Location = new System.Drawing.Point(482, 8);
            this.btnPrintAll.Name = "btnPrintAll";
            this.btnPrintAll.Size = new System.Drawing.Size(98, 29);
            this.btnPrintAll.TabIndex = 0;
            this.btnPrintAll.Text = "打印全部(&B)";
            this.btnPrintAll.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnPrintAll.UseVisualStyleBackColor = true;
            this.btnPrintAll.Click += new System.EventHandler(this.btnPrintAll_Click);
            // 
            // btnPrint
            // 
            this.btnPrint.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.btn_print16;
            this.btnPrint.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnPrint.Location = new System.Drawing.Point(378, 8);
            this.btnPrint.Name = "btnPrint";
            this.btnPrint.Size = new System.Drawing.Size(98, 29);
            this.btnPrint.TabIndex = 0;
            this.btnPrint.Text = "打印本页(&P)";
            this.btnPrint.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnPrint.UseVisualStyleBackColor = true;
            this.btnPrint.Click += new System.EventHandler(this.btnPrint_Click);
            // 
            // btnRemove
            // 
            this.btnRemove.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRemove.BackColor = System.Drawing.Color.PapayaWhip;
            this.btnRemove.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnRemove.ForeColor = System.Drawing.Color.Brown;
            this.btnRemove.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.btn_close16;
            this.btnRemove.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnRemove.Location = new System.Drawing.Point(783, 77);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new System.Drawing.Size(79, 23);
            this.btnRemove.TabIndex = 2;
            this.btnRemove.Text = "   排除此页";
            this.btnRemove.UseVisualStyleBackColor = false;
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // labCount
            // 
            this.labCount.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.labCount.BackColor = System.Drawing.SystemColors.Window;
            this.labCount.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.labCount.Location = new System.Drawing.Point(699, 78);
            this.labCount.Name = "labCount";
            this.labCount.Size = new System.Drawing.Size(80, 23);
            this.labCount.TabIndex = 20;
            this.labCount.Text = "共1单";
            this.labCount.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // pnlTip
            // 
            this.pnlTip.BackColor = System.Drawing.Color.OldLace;
            this.pnlTip.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlTip.Controls.Add(this.btnCloseTip);
            this.pnlTip.Controls.Add(this.linkLabel2);
            this.pnlTip.Controls.Add(this.btnFeiCaiNiaoHelp);
            this.pnlTip.Controls.Add(this.btnCaiNiaoHelp);
            this.pnlTip.Controls.Add(this.label2);
            this.pnlTip.Controls.Add(this.pictureBox1);
            this.pnlTip.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTip.Location = new System.Drawing.Point(12, 3);
            this.pnlTip.Name = "pnlTip";
            this.pnlTip.Padding = new System.Windows.Forms.Padding(0, 5, 5, 0);
            this.pnlTip.Size = new System.Drawing.Size(858, 48);
            this.pnlTip.TabIndex = 21;
            // 
            // btnCloseTip
            // 
            this.btnCloseTip.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnCloseTip.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnCloseTip.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.btn_close16;
            this.btnCloseTip.Location = new System.Drawing.Point(835, 5);
            this.btnCloseTip.Name = "btnCloseTip";
            this.btnCloseTip.Size = new System.Drawing.Size(16, 41);
            this.btnCloseTip.TabIndex = 3;
            this.btnCloseTip.TabStop = false;
            this.btnCloseTip.Click += new System.EventHandler(this.btnCloseTip_Click);
            // 
            // btnFeiCaiNiaoHelp
            // 
            this.btnFeiCaiNiaoHelp.AutoSize = true;
            this.btnFeiCaiNiaoHelp.Location = new System.Drawing.Point(349, 27);
            this.btnFeiCaiNiaoHelp.Name = "btnFeiCaiNiaoHelp";
            this.btnFeiCaiNiaoHelp.Size = new System.Drawing.Size(137, 12);
            this.btnFeiCaiNiaoHelp.TabIndex = 2;
            this.btnFeiCaiNiaoHelp.TabStop = true;
            this.btnFeiCaiNiaoHelp.Text = "非菜鸟电子面单配置教程";
            this.btnFeiCaiNiaoHelp.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.btnFeiCaiNiaoHelp_LinkClicked);
            // 
            // btnCaiNiaoHelp
            // 
            this.btnCaiNiaoHelp.AutoSize = true;
            this.btnCaiNiaoHelp.Location = new System.Drawing.Point(52, 27);
            this.btnCaiNiaoHelp.Name = "btnCaiNiaoHelp";
            this.btnCaiNiaoHelp.Size = new System.Drawing.Size(125, 12);
            this.btnCaiNiaoHelp.TabIndex = 2;
            this.btnCaiNiaoHelp.TabStop = true;
            this.btnCaiNiaoHelp.Text = "菜鸟电子面单配置教程";
            this.btnCaiNiaoHelp.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.btnCaiNiaoHelp_LinkClicked);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(51, 7);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(485, 12);
            this.label2.TabIndex = 1;
            this.label2.Text = "说明：这里是旧针式多联快递单打印，如果要开通电子面单，请点击下面按钮查看教程配置";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_Information;
            this.pictureBox1.Location = new System.Drawing.Point(13, 7);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(32, 32);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // linkLabel2
            // 
            this.linkLabel2.AutoSize = true;
            this.linkLabel2.Location = new System.Drawing.Point(193, 27);
            this.linkLabel2.Name = "linkLabel2";
            this.linkLabel2.Size = new System.Drawing.Size(137, 12);
            this.linkLabel2.TabIndex = 2;
            this.linkLabel2.TabStop = true;
            this.linkLabel2.Text = "拼多多电子面单配置教程";
            this.linkLabel2.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel2_LinkClicked);
            // 
            // FrmExpressInput
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(882, 519);
            this.Controls.Add(this.labCount);
            this.Controls.Add(this.btnRemove);
            this.Controls.Add(this.tabContainer);
            this.Controls.Add(this.pnlTip);
            this.Controls.Add(this.pnlButtonBar);
            this.Icon = global::Evmenia.DranoNo.Windows.Properties.Resources.app;
            this.MaximizeBox = false;
            this.Name = "FrmExpressInput";
            this.Padding = new System.Windows.Forms.Padding(12, 3, 12, 12);
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "打印针式多联快递单";
            this.Load += new System.EventHandler(this.FrmExpressInput_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FrmExpressInput_FormClosed);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FrmExpressInput_FormClosing);
            this.pnlButtonBar.ResumeLayout(false);
            this.pnlButtonBar.PerformLayout();
            this.pnlTip.ResumeLayout(false);
            this.pnlTip.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnCloseTip)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TabControl tabContainer;
        private System.Windows.Forms.Panel pnlButtonBar;
        private System.Windows.Forms.Button btnPrint;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cmbTemplate;
        private System.Windows.Forms.Button btnPrintAll;
        private System.Windows.Forms.Button btnRemove;
        private System.Windows.Forms.ComboBox lstPrinter;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Button btnSetting;
        private System.Windows.Forms.Button btnAutoNo;
        private System.Windows.Forms.Button btnDistribution;
        private System.Windows.Forms.Label labCount;
        private System.Windows.Forms.Panel pnlTip;
        private System.Windows.Forms.PictureBox btnCloseTip;
        private System.Windows.Forms.LinkLabel btnFeiCaiNiaoHelp;
        private System.Windows.Forms.LinkLabel btnCaiNiaoHelp;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.LinkLabel linkLabel2;
    }
}
