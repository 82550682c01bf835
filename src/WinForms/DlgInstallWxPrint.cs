/*
 * Shows a dialog saying the print component is missing, with links to download it and to get help,
 * and closes itself once the component is running. A timer fires every 2500 ms and calls
 * CheckCaiNiaoPrinter until the component connects and answers a test. Once it answers, the check
 * sets cainiaoPrinterOpened, stops the timer and closes the form. If the library cannot be loaded,
 * polling stops and the dialog stays open with its links. Closing the form also stops the timer.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Evmenia.DranoNo.Windows.WinForms
{
    public partial class DlgInstallWxPrint : Form
    {
        private System.ComponentModel.IContainer components;

        

        private Timer timer1;
        private Label label2;
        private TextBox txtOauthUrl;
        private Label label1;
        private LinkLabel btnHelp;
        private LinkLabel btnDownload;

        /// <summary>
        /// Becomes true once the component has answered the test; after that, a tick only turns the
        /// timer off.
        /// </summary>
        private bool cainiaoPrinterOpened = false;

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
            this.label2.Text = "检测到本机尚未安装《微信小店云打印组件》";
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
            this.txtOauthUrl.Text = "https://support.weixin.qq.com/cgi-bin/mmsupportacctnodeweb-bin/pages/e4TWKgMu17AalV2l";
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
            this.btnHelp.Text = "如有问题，请点击查看微信小店帮助手册？";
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
            this.Text = "欢迎使用微信小店打印服务";
            this.Load += new System.EventHandler(this.DlgInstallWxPrint_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DlgInstallKsPrint_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        public DlgInstallWxPrint()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            this.Disposed += new EventHandler(DlgInstallKsPrint_Disposed);
        }

        private void DlgInstallWxPrint_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// 检测微信小店打印
        /// </summary>
        private void CheckCaiNiaoPrinter()
        {
            Utility.WriteLine("CheckWXPrinter");
            try
            {
                // If loading fails, the timer is switched off and nothing switches it back on, so
                // the dialog stays open until the user closes it.
                WXPrinterManager.InitLibrary();
            }
            catch (Exception)
            {
                this.timer1.Enabled = false;
                return;
            }
            
            // When Connect returns false nothing changes, and the next tick 2500 ms later tries
            // again.
            if (WXPrinterManager.Connect())
            {
                // Connected but not answering: polling pauses while a message is shown, then the
                // timer resumes so the next tick retries.
                if (!WXPrinterManager.TestConnect())
                {
                    this.timer1.Enabled = false;
                    MessageBox.Show("无法连接打印服务，请检查微信小店打印组件是否已开启.");
                    // Polling resumes only if the form still exists and is visible, so a form that
                    // went away while the message box was open does not start probing again.
                    this.timer1.Enabled = !this.IsDisposed && this.Visible;
                    return;
                }

                // The flag is set and the timer stopped before Close, so a tick that is already
                // queued finds nothing left to check.
                cainiaoPrinterOpened = true;
                this.timer1.Enabled = false;
                
                if (!this.IsDisposed)
                {
                    // Close raises FormClosing, whose handler disables the timer a second time;
                    // that is harmless.
                    this.Close();
                }
            }
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            if (!this.cainiaoPrinterOpened)
            {
                this.CheckCaiNiaoPrinter();
            }
            else
            {
                this.timer1.Enabled = false;
            }
        }

        private void btnHelp_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Utility.OpenWebUrl("https://support.weixin.qq.com/cgi-bin/mmsupportacctnodeweb-bin/pages/LGSfFz0ZhVQAQMSt");
        }

        private void DlgInstallKsPrint_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Stops polling when the user closes the dialog before the component is found.
            this.timer1.Enabled = false;
        }

        private void DlgInstallKsPrint_Disposed(object sender, EventArgs e)
        {
            
        }

        private void btnDownload_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            MessageBox.Show("将前往浏览器下载打印组件，如无反应，请复制上面链接去手动下载.");
            // Opens the same text the read-only box shows, so the clicked link and the link
            // offered for copying always match.
            Utility.OpenWebUrl(this.txtOauthUrl.Text);
        }


        
    }
}
