namespace Evmenia.DranoNo.Windows.WinForms
{
    partial class DlgTaobaoVerify
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label labMessage;
        private System.Windows.Forms.Button btnVerify;
        private System.Windows.Forms.Button btnDone;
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
            this.labMessage = new System.Windows.Forms.Label();
            this.btnVerify = new System.Windows.Forms.Button();
            this.btnDone = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            this.labMessage.Location = new System.Drawing.Point(15, 15);
            this.labMessage.Size = new System.Drawing.Size(350, 70);
            this.labMessage.Text = "您的淘宝账号（{0}）登录需要安全验证。\n请点“打开验证页面”，在浏览器中完成验证后，再点“验证完成”。";
            this.labMessage.ForeColor = System.Drawing.Color.DarkRed;
            this.labMessage.Font = new System.Drawing.Font("宋体", 10F);
            this.btnVerify.Location = new System.Drawing.Point(15, 110);
            this.btnVerify.Size = new System.Drawing.Size(120, 27);
            this.btnVerify.Text = "打开验证页面(&V)";
            this.btnVerify.Click += new System.EventHandler(this.btnVerify_Click);
            this.btnDone.Location = new System.Drawing.Point(160, 110);
            this.btnDone.Size = new System.Drawing.Size(100, 27);
            this.btnDone.Text = "验证完成(&O)";
            this.btnDone.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnCancel.Location = new System.Drawing.Point(270, 110);
            this.btnCancel.Size = new System.Drawing.Size(95, 27);
            this.btnCancel.Text = "取消(&C)";
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CancelButton = this.btnCancel;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(380, 160);
            this.Controls.Add(this.labMessage);
            this.Controls.Add(this.btnVerify);
            this.Controls.Add(this.btnDone);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgTaobaoVerify";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "淘宝安全验证";
            this.Load += new System.EventHandler(this.DlgTaobaoVerify_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
