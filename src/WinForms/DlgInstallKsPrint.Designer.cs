namespace Evmenia.DranoNo.Windows.WinForms
{
    partial class DlgInstallKsPrint
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtOauthUrl;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.LinkLabel btnHelp;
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
            this.label2 = new System.Windows.Forms.Label();
            this.txtOauthUrl = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.btnHelp = new System.Windows.Forms.LinkLabel();
            this.btnDownload = new System.Windows.Forms.LinkLabel();
            this.SuspendLayout();
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Interval = 2500;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label2.Location = new System.Drawing.Point(23, 19);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(460, 24);
            this.label2.TabIndex = 13;
            this.label2.Text = "检测到本机尚未安装《快手云打印组件》";
            // 
            // txtOauthUrl
            // 
            this.txtOauthUrl.BackColor = System.Drawing.SystemColors.Window;
            this.txtOauthUrl.Location = new System.Drawing.Point(27, 67);
            this.txtOauthUrl.Multiline = true;
            this.txtOauthUrl.Name = "txtOauthUrl";
            this.txtOauthUrl.ReadOnly = true;
            this.txtOauthUrl.Size = new System.Drawing.Size(334, 40);
            this.txtOauthUrl.TabIndex = 1;
            this.txtOauthUrl.Text = "https://cloudprint.kwaixiaodian.com/rest/pc/scm/ebill/print/installer/download";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label1.Location = new System.Drawing.Point(23, 43);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(310, 24);
            this.label1.TabIndex = 11;
            this.label1.Text = "请复制下面的链接下载安装";
            // 
            // btnHelp
            // 
            this.btnHelp.AutoSize = true;
            this.btnHelp.Location = new System.Drawing.Point(25, 137);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(471, 27);
            this.btnHelp.TabIndex = 2;
            this.btnHelp.TabStop = true;
            this.btnHelp.Text = "如有问题，请点击查看快手帮助手册？";
            this.btnHelp.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.btnHelp_LinkClicked);
            // 
            // btnDownload
            // 
            this.btnDownload.AutoSize = true;
            this.btnDownload.Location = new System.Drawing.Point(25, 115);
            this.btnDownload.Name = "btnDownload";
            this.btnDownload.Size = new System.Drawing.Size(174, 27);
            this.btnDownload.TabIndex = 14;
            this.btnDownload.TabStop = true;
            this.btnDownload.Text = "点此下载安装";
            this.btnDownload.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.btnDownload_LinkClicked);
            // 
            // DlgInstallKsPrint
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(14F, 27F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(373, 171);
            this.Controls.Add(this.btnDownload);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txtOauthUrl);
            this.Controls.Add(this.label1);
            this.Font = new System.Drawing.Font("宋体", 10F);
            this.Icon = global::Evmenia.DranoNo.Windows.Properties.Resources.app;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgInstallKsPrint";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "欢迎使用快手打印服务";
            this.Load += new System.EventHandler(this.DlgInstallKsPrint_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DlgInstallKsPrint_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
