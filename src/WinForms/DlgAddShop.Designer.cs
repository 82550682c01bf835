namespace Evmenia.DranoNo.Windows.WinForms
{
    partial class DlgAddShop
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlButtonBar = new System.Windows.Forms.TableLayoutPanel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.btnRequestAuthCode = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.btnCopy = new System.Windows.Forms.Button();
            this.btnCopyUrl = new System.Windows.Forms.LinkLabel();
            this.label3 = new System.Windows.Forms.Label();
            this.cmbPlatform = new System.Windows.Forms.ComboBox();
            this.pnlCommon = new System.Windows.Forms.Panel();
            this.txtAuthCode = new Evmenia.DranoNo.Windows.WinForms.FormatTextBox();
            this.txtNick = new Evmenia.DranoNo.Windows.WinForms.FormatTextBox();
            this.pnlNoAuthO = new System.Windows.Forms.Panel();
            this.txtAppSecret = new Evmenia.DranoNo.Windows.WinForms.FormatTextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.txtAppKey = new Evmenia.DranoNo.Windows.WinForms.FormatTextBox();
            this.labAppKey = new System.Windows.Forms.Label();
            this.pnlButtonBar.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.pnlCommon.SuspendLayout();
            this.pnlNoAuthO.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlButtonBar
            // 
            this.pnlButtonBar.ColumnCount = 1;
            this.pnlButtonBar.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.pnlButtonBar.Controls.Add(this.flowLayoutPanel1, 0, 0);
            this.pnlButtonBar.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlButtonBar.Location = new System.Drawing.Point(0, 368);
            this.pnlButtonBar.Margin = new System.Windows.Forms.Padding(6);
            this.pnlButtonBar.Name = "pnlButtonBar";
            this.pnlButtonBar.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.pnlButtonBar.RowCount = 1;
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 140F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 140F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 140F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 140F));
            this.pnlButtonBar.Size = new System.Drawing.Size(670, 140);
            this.pnlButtonBar.TabIndex = 3;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.Controls.Add(this.btnOK);
            this.flowLayoutPanel1.Controls.Add(this.btnCancel);
            this.flowLayoutPanel1.Location = new System.Drawing.Point(115, 12);
            this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(6);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(440, 116);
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
            // btnCancel
            // 
            this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnCancel.AutoSize = true;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_undo;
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
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label1.Location = new System.Drawing.Point(36, 100);
            this.label1.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(130, 24);
            this.label1.TabIndex = 7;
            this.label1.Text = "会员账号：";
            // 
            // btnRequestAuthCode
            // 
            this.btnRequestAuthCode.Location = new System.Drawing.Point(140, 4);
            this.btnRequestAuthCode.Margin = new System.Windows.Forms.Padding(6);
            this.btnRequestAuthCode.Name = "btnRequestAuthCode";
            this.btnRequestAuthCode.Size = new System.Drawing.Size(476, 64);
            this.btnRequestAuthCode.TabIndex = 1;
            this.btnRequestAuthCode.Text = "登录淘宝，获取授权码(&G)";
            this.btnRequestAuthCode.UseVisualStyleBackColor = true;
            this.btnRequestAuthCode.Click += new System.EventHandler(this.btnRequestAuthCode_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label2.Location = new System.Drawing.Point(16, 152);
            this.label2.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(130, 24);
            this.label2.TabIndex = 7;
            this.label2.Text = "授 权 码：";
            // 
            // btnCopy
            // 
            this.btnCopy.Location = new System.Drawing.Point(532, 115);
            this.btnCopy.Margin = new System.Windows.Forms.Padding(6);
            this.btnCopy.Name = "btnCopy";
            this.btnCopy.Size = new System.Drawing.Size(102, 98);
            this.btnCopy.TabIndex = 2;
            this.btnCopy.Text = "粘贴↓";
            this.btnCopy.UseVisualStyleBackColor = true;
            this.btnCopy.Click += new System.EventHandler(this.btnCopy_Click);
            // 
            // btnCopyUrl
            // 
            this.btnCopyUrl.AutoSize = true;
            this.btnCopyUrl.Location = new System.Drawing.Point(138, 76);
            this.btnCopyUrl.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.btnCopyUrl.Name = "btnCopyUrl";
            this.btnCopyUrl.Size = new System.Drawing.Size(466, 24);
            this.btnCopyUrl.TabIndex = 9;
            this.btnCopyUrl.TabStop = true;
            this.btnCopyUrl.Text = "如果无法弹出浏览器，请点此复制授权链接";
            this.btnCopyUrl.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.btnCopyUrl_LinkClicked);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label3.Location = new System.Drawing.Point(36, 36);
            this.label3.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(130, 24);
            this.label3.TabIndex = 7;
            this.label3.Text = "店铺平台：";
            // 
            // cmbPlatform
            // 
            this.cmbPlatform.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbPlatform.FormattingEnabled = true;
            this.cmbPlatform.Location = new System.Drawing.Point(160, 30);
            this.cmbPlatform.Margin = new System.Windows.Forms.Padding(6);
            this.cmbPlatform.Name = "cmbPlatform";
            this.cmbPlatform.Size = new System.Drawing.Size(470, 32);
            this.cmbPlatform.TabIndex = 10;
            this.cmbPlatform.SelectedIndexChanged += new System.EventHandler(this.cmbPlatform_SelectedIndexChanged);
            // 
            // pnlCommon
            // 
            this.pnlCommon.Controls.Add(this.btnRequestAuthCode);
            this.pnlCommon.Controls.Add(this.btnCopyUrl);
            this.pnlCommon.Controls.Add(this.txtAuthCode);
            this.pnlCommon.Controls.Add(this.btnCopy);
            this.pnlCommon.Controls.Add(this.label2);
            this.pnlCommon.Location = new System.Drawing.Point(20, 144);
            this.pnlCommon.Margin = new System.Windows.Forms.Padding(6);
            this.pnlCommon.Name = "pnlCommon";
            this.pnlCommon.Size = new System.Drawing.Size(650, 230);
            this.pnlCommon.TabIndex = 11;
            // 
            // txtAuthCode
            // 
            this.txtAuthCode.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.txtAuthCode.ForeColor = System.Drawing.Color.Gray;
            this.txtAuthCode.Location = new System.Drawing.Point(140, 116);
            this.txtAuthCode.Margin = new System.Windows.Forms.Padding(6);
            this.txtAuthCode.Match = "";
            this.txtAuthCode.MatchMessage = "格式错误，请重输";
            this.txtAuthCode.Multiline = true;
            this.txtAuthCode.MustInput = false;
            this.txtAuthCode.Name = "txtAuthCode";
            this.txtAuthCode.NoInputMessage = "请输入";
            this.txtAuthCode.Size = new System.Drawing.Size(376, 100);
            this.txtAuthCode.TabIndex = 1;
            this.txtAuthCode.Text = "请将得到的授权码粘贴进来";
            this.txtAuthCode.TextChanged += new System.EventHandler(this.txtAuthCode_TextChanged);
            this.txtAuthCode.Leave += new System.EventHandler(this.txtAuthCode_Leave);
            this.txtAuthCode.Enter += new System.EventHandler(this.txtAuthCode_Enter);
            // 
            // txtNick
            // 
            this.txtNick.Location = new System.Drawing.Point(160, 92);
            this.txtNick.Margin = new System.Windows.Forms.Padding(6);
            this.txtNick.Match = "";
            this.txtNick.MatchMessage = "格式错误，请重输";
            this.txtNick.MustInput = true;
            this.txtNick.Name = "txtNick";
            this.txtNick.NoInputMessage = "请输入";
            this.txtNick.Size = new System.Drawing.Size(472, 35);
            this.txtNick.TabIndex = 0;
            this.txtNick.TextChanged += new System.EventHandler(this.txtNick_TextChanged);
            // 
            // pnlNoAuthO
            // 
            this.pnlNoAuthO.Controls.Add(this.txtAppSecret);
            this.pnlNoAuthO.Controls.Add(this.label4);
            this.pnlNoAuthO.Controls.Add(this.txtAppKey);
            this.pnlNoAuthO.Controls.Add(this.labAppKey);
            this.pnlNoAuthO.Location = new System.Drawing.Point(20, 144);
            this.pnlNoAuthO.Name = "pnlNoAuthO";
            this.pnlNoAuthO.Size = new System.Drawing.Size(650, 230);
            this.pnlNoAuthO.TabIndex = 10;
            // 
            // txtAppSecret
            // 
            this.txtAppSecret.Location = new System.Drawing.Point(141, 80);
            this.txtAppSecret.Margin = new System.Windows.Forms.Padding(6);
            this.txtAppSecret.Match = "";
            this.txtAppSecret.MatchMessage = "格式错误，请重输";
            this.txtAppSecret.MustInput = true;
            this.txtAppSecret.Name = "txtAppSecret";
            this.txtAppSecret.NoInputMessage = "请输入";
            this.txtAppSecret.Size = new System.Drawing.Size(472, 35);
            this.txtAppSecret.TabIndex = 10;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label4.Location = new System.Drawing.Point(5, 83);
            this.label4.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(142, 24);
            this.label4.TabIndex = 11;
            this.label4.Text = "AppSecret：";
            // 
            // txtAppKey
            // 
            this.txtAppKey.Location = new System.Drawing.Point(141, 16);
            this.txtAppKey.Margin = new System.Windows.Forms.Padding(6);
            this.txtAppKey.Match = "";
            this.txtAppKey.MatchMessage = "格式错误，请重输";
            this.txtAppKey.MustInput = true;
            this.txtAppKey.Name = "txtAppKey";
            this.txtAppKey.NoInputMessage = "请输入";
            this.txtAppKey.Size = new System.Drawing.Size(472, 35);
            this.txtAppKey.TabIndex = 8;
            // 
            // labAppKey
            // 
            this.labAppKey.AutoSize = true;
            this.labAppKey.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labAppKey.Location = new System.Drawing.Point(41, 19);
            this.labAppKey.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.labAppKey.Name = "labAppKey";
            this.labAppKey.Size = new System.Drawing.Size(106, 24);
            this.labAppKey.TabIndex = 9;
            this.labAppKey.Text = "AppKey：";
            // 
            // DlgAddShop
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(12F, 24F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(670, 508);
            this.Controls.Add(this.pnlCommon);
            this.Controls.Add(this.pnlNoAuthO);
            this.Controls.Add(this.cmbPlatform);
            this.Controls.Add(this.txtNick);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.pnlButtonBar);
            this.Icon = global::Evmenia.DranoNo.Windows.Properties.Resources.app;
            this.Margin = new System.Windows.Forms.Padding(6);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgAddShop";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "增加分店铺";
            this.Load += new System.EventHandler(this.DlgAddShop_Load);
            this.pnlButtonBar.ResumeLayout(false);
            this.pnlButtonBar.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.pnlCommon.ResumeLayout(false);
            this.pnlCommon.PerformLayout();
            this.pnlNoAuthO.ResumeLayout(false);
            this.pnlNoAuthO.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        protected System.Windows.Forms.TableLayoutPanel pnlButtonBar;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        protected System.Windows.Forms.Button btnOK;
        protected System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label label1;
        private FormatTextBox txtNick;
        private System.Windows.Forms.Button btnRequestAuthCode;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button btnCopy;
        private FormatTextBox txtAuthCode;
        private System.Windows.Forms.LinkLabel btnCopyUrl;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox cmbPlatform;
        private System.Windows.Forms.Panel pnlCommon;
        private System.Windows.Forms.Panel pnlNoAuthO;
        private FormatTextBox txtAppSecret;
        private System.Windows.Forms.Label label4;
        private FormatTextBox txtAppKey;
        private System.Windows.Forms.Label labAppKey;
    }
}
