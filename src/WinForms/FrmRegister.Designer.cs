namespace Evmenia.DranoNo.Windows.WinForms
{
    partial class FrmRegister
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtUserName;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtPassword;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox txtPassword2;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox txtMobile;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.txtUserName = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.txtPassword2 = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.txtMobile = new System.Windows.Forms.TextBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            this.label1.Location = new System.Drawing.Point(15, 20);
            this.label1.Size = new System.Drawing.Size(70, 20);
            this.label1.Text = "用户名：";
            this.txtUserName.Location = new System.Drawing.Point(90, 17);
            this.txtUserName.Size = new System.Drawing.Size(210, 21);
            this.label2.Location = new System.Drawing.Point(15, 52);
            this.label2.Size = new System.Drawing.Size(70, 20);
            this.label2.Text = "密码：";
            this.txtPassword.Location = new System.Drawing.Point(90, 49);
            this.txtPassword.Size = new System.Drawing.Size(210, 21);
            this.txtPassword.UseSystemPasswordChar = true;
            this.label3.Location = new System.Drawing.Point(15, 84);
            this.label3.Size = new System.Drawing.Size(70, 20);
            this.label3.Text = "确认密码：";
            this.txtPassword2.Location = new System.Drawing.Point(90, 81);
            this.txtPassword2.Size = new System.Drawing.Size(210, 21);
            this.txtPassword2.UseSystemPasswordChar = true;
            this.label4.Location = new System.Drawing.Point(15, 116);
            this.label4.Size = new System.Drawing.Size(70, 20);
            this.label4.Text = "手机号：";
            this.txtMobile.Location = new System.Drawing.Point(90, 113);
            this.txtMobile.Size = new System.Drawing.Size(210, 21);
            this.btnOK.Location = new System.Drawing.Point(110, 160);
            this.btnOK.Size = new System.Drawing.Size(90, 27);
            this.btnOK.Text = "注册(&R)";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            this.btnCancel.Location = new System.Drawing.Point(210, 160);
            this.btnCancel.Size = new System.Drawing.Size(90, 27);
            this.btnCancel.Text = "取消(&C)";
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(320, 210);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtUserName);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txtPassword);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.txtPassword2);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.txtMobile);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmRegister";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "注册新用户";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
