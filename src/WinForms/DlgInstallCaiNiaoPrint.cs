/*
 * Dialog that waits for the local print component: its timer, enabled at start with a 2500 ms
 * interval, runs CheckCaiNiaoPrinter on each tick until the service connects and answers a test,
 * then the dialog closes itself. The setup button only opens a download page and the help link
 * opens the manual.
 */
using System;
using System.Windows.Forms;

namespace Evmenia.DranoNo.Windows.WinForms
{
	public partial class DlgInstallCaiNiaoPrint : Form
	{
		
		public DlgInstallCaiNiaoPrint()
		{
			//
			// The InitializeComponent() call is required for Windows Forms designer support.
			//
			InitializeComponent();
			
			this.Disposed += new EventHandler(DlgInstallCaiNiaoPrint_Disposed);
		}

		private void DlgInstallCaiNiaoPrint_Load(object sender, EventArgs e)
		{
			
		}
		private void btnSetup_Click(object sender, EventArgs e)
		{
			MessageBox.Show("将前往菜鸟官网手动下载打印组件安装");
			// The address comes from a system setting, with the built-in page used as the default.
			string cainiaoUrl = AppCache.GetSystemSettingValue("CainiaoCloudPrinterUrl","https://www.cainiao.com/markets/cnwww/print");
			Utility.OpenWebUrl(cainiaoUrl);
			return;
		}

		/// <summary>
		/// Set once a test connection succeeds; later ticks then just stop the timer.
		/// </summary>
		private bool cainiaoPrinterOpened = false;
		private void CheckCaiNiaoPrinter() {
			Utility.WriteLine("CheckCaiNiaoPrinter");
			try
			{
				CainiaoPrinterManager.InitLibrary();
			}
			catch (Exception)
			{
				// A failing library load is not retried: the timer stops and DialogResult No ends
				// the dialog when it is shown modally.
				timer1.Enabled = false;
				MessageBox.Show("云打印连接器已损坏，请安装菜鸟打印组件最新版.");
				Utility.OpenWebUrl("https://www.cainiao.com/markets/cnwww/print");
				this.DialogResult = DialogResult.No;
				return;
			}
			// If Connect returns false nothing changes and the next tick tries again.
			if (CainiaoPrinterManager.Connect())
			{
				if (!CainiaoPrinterManager.TestConnect()) {
					// The timer pauses while the message box is open, since its modal loop still
					// delivers ticks that would stack more checks and boxes; polling resumes only
					// if the form was not disposed meanwhile.
					timer1.Enabled = false;
					MessageBox.Show("无法连接打印服务，请检查菜鸟打印组件是否已开启.");
					if (!IsDisposed)
					{
						timer1.Enabled = true;
					}
					//此处会逐次慢慢启动菜鸟打印服务，所以不可关闭
					return;
				}
				cainiaoPrinterOpened = true;
				timer1.Enabled = false;
				if (!IsDisposed)
				{
					Close();
				}
			}
		}

		private void timer1_Tick(object sender, EventArgs e)
		{
			if (!cainiaoPrinterOpened)
			{
				CheckCaiNiaoPrinter();
			}
			else
			{
				timer1.Enabled = false;
			}
		}

		private void btnHelp_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			Utility.OpenWebUrl("https://cdn-cloudprint.cainiao.com/waybill-print/docs/%E6%89%93%E5%8D%B0%E7%BB%84%E4%BB%B6%E5%95%86%E5%AE%B6%E6%93%8D%E4%BD%9C%E6%89%8B%E5%86%8C/CAINIAO%E6%89%93%E5%8D%B0%E7%BB%84%E4%BB%B6%20-%20%E5%95%86%E5%AE%B6%E6%93%8D%E4%BD%9C%E6%89%8B%E5%86%8C10.09.pdf?spm=a21da.8131346.400276.2.79d94e46Zx3QMJ&file=CAINIAO%E6%89%93%E5%8D%B0%E7%BB%84%E4%BB%B6%20-%20%E5%95%86%E5%AE%B6%E6%93%8D%E4%BD%9C%E6%89%8B%E5%86%8C10.09.pdf");
		}

		private void DlgInstallCaiNiaoPrint_FormClosing(object sender, FormClosingEventArgs e)
		{
			timer1.Enabled = false;
		}

		private void DlgInstallCaiNiaoPrint_Disposed(object sender, EventArgs e)
		{
			
		}
	}
}
