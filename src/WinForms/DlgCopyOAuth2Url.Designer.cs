namespace Evmenia.DranoNo.Windows.WinForms
{
    partial class DlgCopyOAuth2Url
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TextBox txtUrl;
        private System.Windows.Forms.Label labMessage;
        private System.Windows.Forms.Button btnCopy;
        private System.Windows.Forms.Button btnClose;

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
            this.txtUrl = new System.Windows.Forms.TextBox();
            this.labMessage = new System.Windows.Forms.Label();
            this.btnCopy = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.SuspendLayout();
            this.txtUrl.Location = new System.Drawing.Point(10, 10);
            this.txtUrl.Multiline = true;
            this.txtUrl.ReadOnly = true;
            this.txtUrl.Size = new System.Drawing.Size(400, 70);
            this.labMessage.Location = new System.Drawing.Point(10, 88);
            this.labMessage.Size = new System.Drawing.Size(400, 16);
            this.labMessage.Text = "如果浏览器没有打开，请复制上面的链接到浏览器中打开";
            this.btnCopy.Location = new System.Drawing.Point(250, 110);
            this.btnCopy.Size = new System.Drawing.Size(75, 25);
            this.btnCopy.Text = "复制(&C)";
            this.btnCopy.Click += new System.EventHandler(this.btnCopy_Click);
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Location = new System.Drawing.Point(335, 110);
            this.btnClose.Size = new System.Drawing.Size(75, 25);
            this.btnClose.Text = "关闭";
            this.CancelButton = this.btnClose;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(420, 145);
            this.Controls.Add(this.txtUrl);
            this.Controls.Add(this.labMessage);
            this.Controls.Add(this.btnCopy);
            this.Controls.Add(this.btnClose);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgCopyOAuth2Url";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "授权链接";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
