namespace Evmenia.DranoNo.Windows.WinForms
{
    partial class DlgOrganInfo
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlButtonBar = new System.Windows.Forms.TableLayoutPanel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.btnBuildQRcode = new System.Windows.Forms.Button();
            this.picQRCode = new System.Windows.Forms.PictureBox();
            this.txtWebsite = new Evmenia.DranoNo.Windows.WinForms.FormatTextBox();
            this.txtTown = new Evmenia.DranoNo.Windows.WinForms.FormatTextBox();
            this.txtCity = new Evmenia.DranoNo.Windows.WinForms.FormatTextBox();
            this.txtProvince = new Evmenia.DranoNo.Windows.WinForms.FormatTextBox();
            this.txtName = new Evmenia.DranoNo.Windows.WinForms.FormatTextBox();
            this.txtAddress = new Evmenia.DranoNo.Windows.WinForms.FormatTextBox();
            this.txtFax = new Evmenia.DranoNo.Windows.WinForms.FormatTextBox();
            this.txtEmail = new Evmenia.DranoNo.Windows.WinForms.FormatTextBox();
            this.txtMobile = new Evmenia.DranoNo.Windows.WinForms.FormatTextBox();
            this.txtPostCode = new Evmenia.DranoNo.Windows.WinForms.FormatTextBox();
            this.txtTel = new Evmenia.DranoNo.Windows.WinForms.FormatTextBox();
            this.txtContactMan = new Evmenia.DranoNo.Windows.WinForms.FormatTextBox();
            this.pnlButtonBar.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picQRCode)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlButtonBar
            // 
            this.pnlButtonBar.ColumnCount = 1;
            this.pnlButtonBar.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.pnlButtonBar.Controls.Add(this.flowLayoutPanel1, 0, 0);
            this.pnlButtonBar.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlButtonBar.Location = new System.Drawing.Point(0, 206);
            this.pnlButtonBar.Name = "pnlButtonBar";
            this.pnlButtonBar.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.pnlButtonBar.RowCount = 1;
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 70F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 70F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 70F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 70F));
            this.pnlButtonBar.Size = new System.Drawing.Size(390, 70);
            this.pnlButtonBar.TabIndex = 5;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.Controls.Add(this.btnOK);
            this.flowLayoutPanel1.Controls.Add(this.btnCancel);
            this.flowLayoutPanel1.Location = new System.Drawing.Point(86, 6);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(218, 58);
            this.flowLayoutPanel1.TabIndex = 0;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnOK.AutoSize = true;
            this.btnOK.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_Check;
            this.btnOK.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnOK.Location = new System.Drawing.Point(10, 10);
            this.btnOK.Margin = new System.Windows.Forms.Padding(10);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(89, 38);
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
            this.btnCancel.Location = new System.Drawing.Point(119, 10);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(10);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(89, 38);
            this.btnCancel.TabIndex = 12;
            this.btnCancel.TabStop = false;
            this.btnCancel.Text = "取消(&C)";
            this.btnCancel.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.Location = new System.Drawing.Point(12, 44);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(359, 12);
            this.label4.TabIndex = 8;
            this.label4.Text = "店面地址           省/直辖市           地市           区/县";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(12, 18);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(53, 12);
            this.label5.TabIndex = 7;
            this.label5.Text = "公司名称";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(12, 125);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(53, 12);
            this.label7.TabIndex = 6;
            this.label7.Text = "手机号码";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(195, 98);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(53, 12);
            this.label8.TabIndex = 9;
            this.label8.Text = "邮政编码";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(194, 125);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(53, 12);
            this.label6.TabIndex = 11;
            this.label6.Text = "联系电话";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(24, 98);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(41, 12);
            this.label2.TabIndex = 10;
            this.label2.Text = "联系人";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 152);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(53, 12);
            this.label1.TabIndex = 6;
            this.label1.Text = "传真号码";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(194, 154);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(53, 12);
            this.label3.TabIndex = 6;
            this.label3.Text = "电子邮件";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(24, 181);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(41, 12);
            this.label9.TabIndex = 21;
            this.label9.Text = "二维码";
            // 
            // btnBuildQRcode
            // 
            this.btnBuildQRcode.Location = new System.Drawing.Point(310, 175);
            this.btnBuildQRcode.Name = "btnBuildQRcode";
            this.btnBuildQRcode.Size = new System.Drawing.Size(60, 23);
            this.btnBuildQRcode.TabIndex = 23;
            this.btnBuildQRcode.Text = "生成";
            this.btnBuildQRcode.UseVisualStyleBackColor = true;
            this.btnBuildQRcode.Click += new System.EventHandler(this.btnBuildQRcode_Click);
            // 
            // picQRCode
            // 
            this.picQRCode.BackColor = System.Drawing.Color.White;
            this.picQRCode.ErrorImage = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_warning_16;
            this.picQRCode.Location = new System.Drawing.Point(148, 204);
            this.picQRCode.Name = "picQRCode";
            this.picQRCode.Size = new System.Drawing.Size(100, 100);
            this.picQRCode.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picQRCode.TabIndex = 24;
            this.picQRCode.TabStop = false;
            this.picQRCode.Visible = false;
            // 
            // txtWebsite
            // 
            this.txtWebsite.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtWebsite.Location = new System.Drawing.Point(67, 177);
            this.txtWebsite.Match = "";
            this.txtWebsite.MatchMessage = "格式错误，请重输";
            this.txtWebsite.MustInput = false;
            this.txtWebsite.Name = "txtWebsite";
            this.txtWebsite.NoInputMessage = "请输入";
            this.txtWebsite.Size = new System.Drawing.Size(237, 21);
            this.txtWebsite.TabIndex = 22;
            // 
            // txtTown
            // 
            this.txtTown.BackColor = System.Drawing.Color.Linen;
            this.txtTown.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtTown.Location = new System.Drawing.Point(274, 41);
            this.txtTown.Match = "";
            this.txtTown.MatchMessage = "格式错误，请重输";
            this.txtTown.MustInput = true;
            this.txtTown.Name = "txtTown";
            this.txtTown.NoInputMessage = "请输入";
            this.txtTown.Size = new System.Drawing.Size(60, 21);
            this.txtTown.TabIndex = 13;
            // 
            // txtCity
            // 
            this.txtCity.BackColor = System.Drawing.Color.Linen;
            this.txtCity.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtCity.Location = new System.Drawing.Point(184, 41);
            this.txtCity.Match = "";
            this.txtCity.MatchMessage = "格式错误，请重输";
            this.txtCity.MustInput = true;
            this.txtCity.Name = "txtCity";
            this.txtCity.NoInputMessage = "请输入";
            this.txtCity.Size = new System.Drawing.Size(62, 21);
            this.txtCity.TabIndex = 16;
            // 
            // txtProvince
            // 
            this.txtProvince.BackColor = System.Drawing.Color.Linen;
            this.txtProvince.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtProvince.Location = new System.Drawing.Point(67, 41);
            this.txtProvince.Match = "";
            this.txtProvince.MatchMessage = "格式错误，请重输";
            this.txtProvince.MustInput = true;
            this.txtProvince.Name = "txtProvince";
            this.txtProvince.NoInputMessage = "请输入";
            this.txtProvince.Size = new System.Drawing.Size(60, 21);
            this.txtProvince.TabIndex = 15;
            // 
            // txtName
            // 
            this.txtName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtName.Location = new System.Drawing.Point(67, 14);
            this.txtName.Match = "";
            this.txtName.MatchMessage = "格式错误，请重输";
            this.txtName.MustInput = false;
            this.txtName.Name = "txtName";
            this.txtName.NoInputMessage = "请输入";
            this.txtName.Size = new System.Drawing.Size(303, 21);
            this.txtName.TabIndex = 14;
            // 
            // txtAddress
            // 
            this.txtAddress.BackColor = System.Drawing.Color.Linen;
            this.txtAddress.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtAddress.Location = new System.Drawing.Point(67, 68);
            this.txtAddress.Match = "";
            this.txtAddress.MatchMessage = "格式错误，请重输";
            this.txtAddress.MustInput = true;
            this.txtAddress.Name = "txtAddress";
            this.txtAddress.NoInputMessage = "请输入";
            this.txtAddress.Size = new System.Drawing.Size(303, 21);
            this.txtAddress.TabIndex = 17;
            // 
            // txtFax
            // 
            this.txtFax.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtFax.Location = new System.Drawing.Point(67, 148);
            this.txtFax.Match = "";
            this.txtFax.MatchMessage = "格式错误，请重输";
            this.txtFax.MustInput = false;
            this.txtFax.Name = "txtFax";
            this.txtFax.NoInputMessage = "请输入";
            this.txtFax.Size = new System.Drawing.Size(121, 21);
            this.txtFax.TabIndex = 20;
            // 
            // txtEmail
            // 
            this.txtEmail.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtEmail.Location = new System.Drawing.Point(249, 150);
            this.txtEmail.Match = "";
            this.txtEmail.MatchMessage = "格式错误，请重输";
            this.txtEmail.MustInput = false;
            this.txtEmail.Name = "txtEmail";
            this.txtEmail.NoInputMessage = "请输入";
            this.txtEmail.Size = new System.Drawing.Size(121, 21);
            this.txtEmail.TabIndex = 20;
            // 
            // txtMobile
            // 
            this.txtMobile.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtMobile.Location = new System.Drawing.Point(67, 121);
            this.txtMobile.Match = "";
            this.txtMobile.MatchMessage = "格式错误，请重输";
            this.txtMobile.MustInput = false;
            this.txtMobile.Name = "txtMobile";
            this.txtMobile.NoInputMessage = "请输入";
            this.txtMobile.Size = new System.Drawing.Size(121, 21);
            this.txtMobile.TabIndex = 20;
            // 
            // txtPostCode
            // 
            this.txtPostCode.BackColor = System.Drawing.SystemColors.Window;
            this.txtPostCode.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtPostCode.Location = new System.Drawing.Point(250, 94);
            this.txtPostCode.Match = "";
            this.txtPostCode.MatchMessage = "格式错误，请重输";
            this.txtPostCode.MustInput = false;
            this.txtPostCode.Name = "txtPostCode";
            this.txtPostCode.NoInputMessage = "请输入";
            this.txtPostCode.Size = new System.Drawing.Size(121, 21);
            this.txtPostCode.TabIndex = 19;
            // 
            // txtTel
            // 
            this.txtTel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtTel.Location = new System.Drawing.Point(249, 121);
            this.txtTel.Match = "";
            this.txtTel.MatchMessage = "格式错误，请重输";
            this.txtTel.MustInput = false;
            this.txtTel.Name = "txtTel";
            this.txtTel.NoInputMessage = "请输入";
            this.txtTel.Size = new System.Drawing.Size(121, 21);
            this.txtTel.TabIndex = 18;
            // 
            // txtContactMan
            // 
            this.txtContactMan.BackColor = System.Drawing.Color.Linen;
            this.txtContactMan.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtContactMan.Location = new System.Drawing.Point(67, 95);
            this.txtContactMan.Match = "";
            this.txtContactMan.MatchMessage = "格式错误，请重输";
            this.txtContactMan.MustInput = true;
            this.txtContactMan.Name = "txtContactMan";
            this.txtContactMan.NoInputMessage = "请输入";
            this.txtContactMan.Size = new System.Drawing.Size(121, 21);
            this.txtContactMan.TabIndex = 12;
            // 
            // DlgOrganInfo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(390, 276);
            this.Controls.Add(this.picQRCode);
            this.Controls.Add(this.btnBuildQRcode);
            this.Controls.Add(this.txtWebsite);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.txtTown);
            this.Controls.Add(this.txtCity);
            this.Controls.Add(this.txtProvince);
            this.Controls.Add(this.txtName);
            this.Controls.Add(this.txtAddress);
            this.Controls.Add(this.txtFax);
            this.Controls.Add(this.txtEmail);
            this.Controls.Add(this.txtMobile);
            this.Controls.Add(this.txtPostCode);
            this.Controls.Add(this.txtTel);
            this.Controls.Add(this.txtContactMan);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.pnlButtonBar);
            this.Icon = global::Evmenia.DranoNo.Windows.Properties.Resources.app;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgOrganInfo";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "店铺:{0} 的寄件方资料";
            this.Load += new System.EventHandler(this.DlgOrganInfo_Load);
            this.Disposed += new System.EventHandler(this.DlgOrganInfo_Disposed);
            this.pnlButtonBar.ResumeLayout(false);
            this.pnlButtonBar.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picQRCode)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        protected System.Windows.Forms.TableLayoutPanel pnlButtonBar;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        protected System.Windows.Forms.Button btnOK;
        protected System.Windows.Forms.Button btnCancel;
        private FormatTextBox txtTown;
        private FormatTextBox txtCity;
        private FormatTextBox txtProvince;
        private FormatTextBox txtName;
        private FormatTextBox txtAddress;
        private FormatTextBox txtMobile;
        private FormatTextBox txtPostCode;
        private FormatTextBox txtTel;
        private FormatTextBox txtContactMan;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private FormatTextBox txtFax;
        private System.Windows.Forms.Label label3;
        private FormatTextBox txtEmail;
        private FormatTextBox txtWebsite;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Button btnBuildQRcode;
        private System.Windows.Forms.PictureBox picQRCode;
    }
}
