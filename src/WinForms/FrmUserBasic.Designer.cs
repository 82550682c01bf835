namespace Evmenia.DranoNo.Windows.WinForms
{
    partial class FrmUserBasic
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

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.txtName = new FormatTextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.txtNickname = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.txtPassword = new FormatTextBox();
            this.btnRePWD = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.txtEmail = new FormatTextBox();
            this.chkEnable = new System.Windows.Forms.CheckBox();
            this.label5 = new System.Windows.Forms.Label();
            this.txtNote = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.pnlProps = new System.Windows.Forms.Panel();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.pnlProps.SuspendLayout();
            this.SuspendLayout();
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(24, 20);
            this.label1.Text = "用户账号";
            this.txtName.MustInput = true;
            this.txtName.NoInputMessage = "请输入用户账号";
            this.txtName.MaxLength = 30;
            this.txtName.Location = new System.Drawing.Point(90, 16);
            this.txtName.Name = "txtName";
            this.txtName.Size = new System.Drawing.Size(180, 21);
            this.txtName.TabIndex = 0;
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(300, 20);
            this.label2.Text = "用户昵称";
            this.txtNickname.MaxLength = 30;
            this.txtNickname.Location = new System.Drawing.Point(366, 16);
            this.txtNickname.Name = "txtNickname";
            this.txtNickname.Size = new System.Drawing.Size(180, 21);
            this.txtNickname.TabIndex = 1;
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(24, 50);
            this.label3.Text = "登录密码";
            this.txtPassword.MustInput = true;
            this.txtPassword.NoInputMessage = "请输入登录密码";
            this.txtPassword.PasswordChar = '*';
            this.txtPassword.MaxLength = 32;
            this.txtPassword.Location = new System.Drawing.Point(90, 46);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.Size = new System.Drawing.Size(180, 21);
            this.txtPassword.TabIndex = 2;
            this.btnRePWD.Location = new System.Drawing.Point(276, 45);
            this.btnRePWD.Name = "btnRePWD";
            this.btnRePWD.Size = new System.Drawing.Size(75, 23);
            this.btnRePWD.TabIndex = 3;
            this.btnRePWD.Text = "重设密码";
            this.btnRePWD.Click += new System.EventHandler(this.btnRePWD_Click);
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(24, 80);
            this.label4.Text = "电子邮箱";
            this.txtEmail.Match = "email";
            this.txtEmail.MatchMessage = "邮箱格式不正确";
            this.txtEmail.MaxLength = 64;
            this.txtEmail.Location = new System.Drawing.Point(90, 76);
            this.txtEmail.Name = "txtEmail";
            this.txtEmail.Size = new System.Drawing.Size(180, 21);
            this.txtEmail.TabIndex = 4;
            this.chkEnable.AutoSize = true;
            this.chkEnable.Checked = true;
            this.chkEnable.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkEnable.Location = new System.Drawing.Point(366, 78);
            this.chkEnable.Name = "chkEnable";
            this.chkEnable.TabIndex = 5;
            this.chkEnable.Text = "启用";
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(24, 110);
            this.label5.Text = "备　　注";
            this.txtNote.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.txtNote.MaxLength = 128;
            this.txtNote.Location = new System.Drawing.Point(90, 106);
            this.txtNote.Name = "txtNote";
            this.txtNote.Size = new System.Drawing.Size(456, 21);
            this.txtNote.TabIndex = 6;
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(24, 140);
            this.label6.Text = "操作权限";
            this.pnlProps.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlProps.AutoScroll = true;
            this.pnlProps.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlProps.Location = new System.Drawing.Point(24, 158);
            this.pnlProps.Name = "pnlProps";
            this.pnlProps.Size = new System.Drawing.Size(536, 262);
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.Location = new System.Drawing.Point(404, 434);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 25);
            this.btnOK.TabIndex = 7;
            this.btnOK.Text = "确定(&O)";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(485, 434);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 25);
            this.btnCancel.TabIndex = 8;
            this.btnCancel.Text = "取消(&C)";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(584, 471);
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "用户资料";
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtName);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txtNickname);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.txtPassword);
            this.Controls.Add(this.btnRePWD);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.txtEmail);
            this.Controls.Add(this.chkEnable);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.txtNote);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.pnlProps);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Name = "FrmUserBasic";
            this.pnlProps.ResumeLayout(false);
            this.pnlProps.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label label1;
        protected FormatTextBox txtName;
        private System.Windows.Forms.Label label2;
        protected System.Windows.Forms.TextBox txtNickname;
        private System.Windows.Forms.Label label3;
        protected FormatTextBox txtPassword;
        protected System.Windows.Forms.Button btnRePWD;
        private System.Windows.Forms.Label label4;
        protected FormatTextBox txtEmail;
        protected System.Windows.Forms.CheckBox chkEnable;
        private System.Windows.Forms.Label label5;
        protected System.Windows.Forms.TextBox txtNote;
        private System.Windows.Forms.Label label6;
        protected System.Windows.Forms.Panel pnlProps;
        protected System.Windows.Forms.Button btnOK;
        protected System.Windows.Forms.Button btnCancel;
    }
}
