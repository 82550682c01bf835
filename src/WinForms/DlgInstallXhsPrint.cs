/*
 * Shows a dialog that checks every 2.5 seconds for a local print component and closes itself once
 * one answers. On load it picks the download link from Utility.XiaoHongShuBillVer. Each timer tick
 * goes to CheckCaiNiaoPrinter when that value is 0 and to CheckCaiNiaoPrinterV2 otherwise. The
 * cainiaoPrinterOpened flag, set after a passing connection test, stops later ticks, and closing
 * the form disables the timer.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
namespace Evmenia.DranoNo.Windows.WinForms
{
	public class DlgInstallXhsPrint : System.Windows.Forms.Form
	{
        /// <summary>
        /// Set only after Connect and TestConnect both succeed; timer1_Tick then disables the timer
        /// instead of checking again.
        /// </summary>
        private bool cainiaoPrinterOpened = false;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Timer timer1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox txtOauthUrl;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.LinkLabel btnHelp;
		private System.Windows.Forms.LinkLabel btnDownload;

		public DlgInstallXhsPrint()
		{
			//
			// Windows 窗体设计器支持所必需的
			//
			InitializeComponent();
            // The attached handler has an empty body.
            this.Disposed += new System.EventHandler(this.DlgInstallKsPrint_Disposed);
		}

		private void DlgInstallXhsPrint_Load(object sender, EventArgs e)
		{
            // Any positive version replaces the designer's default link in txtOauthUrl, which
            // btnDownload_LinkClicked later opens; a value of 0 or below keeps the default.
            if (Utility.XiaoHongShuBillVer > 0)
            {
                this.txtOauthUrl.Text = "https://ebill.xiaohongshu.com/download";
            }
		}

        /// <summary>
        /// Runs on each tick while the version is 0. If InitLibrary throws, polling stops for good
        /// with no message shown; if Connect returns false, nothing changes and the next tick tries
        /// again.
        /// </summary>
        private void CheckCaiNiaoPrinter()
        {
            Utility.WriteLine("CheckXHSPrinter");
            try
            {
                HSPrinterManager.InitLibrary();
            }
            catch (Exception)
            {
                timer1.Enabled = false;
                return;
            }

            if (HSPrinterManager.Connect())
            {
                // The timer pauses while the message shows and then restarts, so a failed test
                // is retried, and its message shown again, on later ticks.
                if (!HSPrinterManager.TestConnect()) 
                {
                    timer1.Enabled = false;
                    MessageBox.Show("无法连接打印服务，请检查小红书打印组件是否已开启.");
                    timer1.Enabled = true;
                    return;
                }

                cainiaoPrinterOpened = true;
                timer1.Enabled = false;

                // Close is skipped once the form has been disposed.
                if (!this.IsDisposed)
                {
                    this.Close();
                }
            }
        }

        /// <summary>
        /// Follows the same sequence against HSPrinterManagerV2 and runs for any nonzero version;
        /// here a failed TestConnect shows its message without pausing the timer.
        /// </summary>
        private void CheckCaiNiaoPrinterV2()
        {
            Utility.WriteLine("CheckCaiNiaoPrinterV2");
            try
            {
                HSPrinterManagerV2.InitLibrary();
            }
            catch (Exception)
            {
                timer1.Enabled = false;
                return;
            }

            if (HSPrinterManagerV2.Connect())
            {
                if (!HSPrinterManagerV2.TestConnect())
                {
                    MessageBox.Show("无法连接打印服务，请检查小红书打印组件是否已开启.");
                    return;
                }

                cainiaoPrinterOpened = true;
                timer1.Enabled = false;

                if (!this.IsDisposed)
                {
                    this.Close();
                }
            }
        }

		/// <summary>
		/// InitializeComponent enables the timer with a 2500 ms interval, so the first check runs
		/// about 2.5 s after the timer starts.
		/// </summary>
		private void timer1_Tick(object sender, EventArgs e)
		{
            if (cainiaoPrinterOpened)
            {
                timer1.Enabled = false;
                return;
            }

            if (Utility.XiaoHongShuBillVer == 0)
            {
                CheckCaiNiaoPrinter();
            }
            else
            {
                CheckCaiNiaoPrinterV2();
            }
		}

		/// <summary>
		/// Version 0 opens the first help page; any other value opens the second.
		/// </summary>
		private void btnHelp_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
            if (Utility.XiaoHongShuBillVer == 0)
            {
                Utility.OpenWebUrl("https://school.xiaohongshu.com/rule/detail/5d68f4f40000000000000000/64748cef871058001855b9f2?entry=00020002&jumpFrom=ark");
            }
            else
            {
                Utility.OpenWebUrl("https://school.xiaohongshu.com/lesson/normal/ba4395753d134b2c95b2c9b0db0f715f?from=ark");
            }
		}

		private void DlgInstallKsPrint_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			// Stops polling so no tick runs a check while the form is closing.
			timer1.Enabled = false;
		}

		private void DlgInstallKsPrint_Disposed(object sender, System.EventArgs e)
		{
		}

        private void btnDownload_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            MessageBox.Show("将前往浏览器下载打印组件，如无反应，请复制上面链接去手动下载.");
            // Opens whatever txtOauthUrl holds, which is the link chosen on load.
            Utility.OpenWebUrl(txtOauthUrl.Text);
        }

		/// <summary>
		/// components owns timer1, so disposing it also disposes the timer.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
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
			this.label2.Text = "检测到本机尚未安装《小红书云打印组件》";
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
			this.txtOauthUrl.Text = "https://xhswaybill-printer-1251524319.cos.ap-shanghai.myqcloud.com/XHPrintTool/prod/win/xiaohongshu-win.exe";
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
			this.btnHelp.Text = "如有问题，请点击查看小红书帮助手册？";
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
			// DlgInstallXhsPrint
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
			this.Icon = Evmenia.DranoNo.Windows.Properties.Resources.app;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DlgInstallKsPrint";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "欢迎使用小红书打印服务";
			this.Load += new System.EventHandler(this.DlgInstallXhsPrint_Load);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DlgInstallKsPrint_FormClosing);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

    }
}
