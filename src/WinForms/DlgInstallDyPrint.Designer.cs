namespace Evmenia.DranoNo.Windows.WinForms
{
    partial class DlgInstallDyPrint
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtUrl;
        private System.Windows.Forms.LinkLabel btnDownload;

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
            this.components = new System.ComponentModel.Container();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.txtUrl = new System.Windows.Forms.TextBox();
            this.btnDownload = new System.Windows.Forms.LinkLabel();
            this.SuspendLayout();
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Interval = 2500;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Text = "检测到本机尚未安装或未开启《抖店打印组件》";
            this.label1.Location = new System.Drawing.Point(20, 18);
            this.label1.Name = "label1";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Text = "请复制下面的链接下载安装，安装并打开后本窗口自动关闭";
            this.label2.Location = new System.Drawing.Point(20, 42);
            this.label2.Name = "label2";
            // 
            // txtUrl
            // 
            this.txtUrl.Location = new System.Drawing.Point(22, 64);
            this.txtUrl.Size = new System.Drawing.Size(340, 21);
            this.txtUrl.ReadOnly = true;
            this.txtUrl.Text = "https://logistics.douyinec.com/davinci/index";
            this.txtUrl.Name = "txtUrl";
            // 
            // btnDownload
            // 
            this.btnDownload.AutoSize = true;
            this.btnDownload.Text = "点此下载安装";
            this.btnDownload.Location = new System.Drawing.Point(20, 96);
            this.btnDownload.Name = "btnDownload";
            this.btnDownload.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.btnDownload_LinkClicked);
            // 
            // DlgInstallDyPrint
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(384, 126);
            this.Controls.Add(this.btnDownload);
            this.Controls.Add(this.txtUrl);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.Name = "DlgInstallDyPrint";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "欢迎使用抖店打印服务";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DlgInstallDyPrint_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
