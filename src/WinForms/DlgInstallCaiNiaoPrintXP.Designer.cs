namespace Evmenia.DranoNo.Windows.WinForms
{
    partial class DlgInstallCaiNiaoPrintXP
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.LinkLabel btnDownload;
        private System.Windows.Forms.Button btnOK;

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
            this.btnDownload = new System.Windows.Forms.LinkLabel();
            this.btnOK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Text = "检测到本机尚未安装《菜鸟打印控件》，\r\n请下载安装后再打印菜鸟电子面单。";
            this.label1.Location = new System.Drawing.Point(20, 18);
            this.label1.Size = new System.Drawing.Size(320, 40);
            this.label1.Name = "label1";
            // 
            // btnDownload
            // 
            this.btnDownload.AutoSize = true;
            this.btnDownload.Text = "点此下载安装";
            this.btnDownload.Location = new System.Drawing.Point(20, 82);
            this.btnDownload.Name = "btnDownload";
            this.btnDownload.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.btnDownload_LinkClicked);
            // 
            // btnOK
            // 
            this.btnOK.Text = "知道了";
            this.btnOK.Location = new System.Drawing.Point(250, 76);
            this.btnOK.Size = new System.Drawing.Size(90, 28);
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Name = "btnOK";
            // 
            // DlgInstallCaiNiaoPrintXP
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AcceptButton = this.btnOK;
            this.ClientSize = new System.Drawing.Size(360, 120);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnDownload);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.Name = "DlgInstallCaiNiaoPrintXP";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "欢迎使用菜鸟打印服务";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
