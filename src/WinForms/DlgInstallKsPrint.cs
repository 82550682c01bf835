/*
 * Dialog that polls for a local print component and closes itself once a test connection succeeds.
 * The designer-enabled timer calls CheckCaiNiaoPrinter every 2500 ms until cainiaoPrinterOpened is
 * set. A library load failure stops polling. A failed test connection shows a message and then
 * resumes polling, and closing the form stops the timer. The links open a help page or the
 * download address shown in the text box.
 */
using System;
using System.Windows.Forms;
using Newtonsoft.Json;

namespace Evmenia.DranoNo.Windows.WinForms
{
    public partial class DlgInstallKsPrint : Form
    {
        /// <summary>
        /// Set once a test connection succeeds; after that the tick handler stops the timer instead
        /// of checking again.
        /// </summary>
        bool cainiaoPrinterOpened = false;

        public DlgInstallKsPrint()
        {
            InitializeComponent();
            this.Disposed += new System.EventHandler(DlgInstallKsPrint_Disposed);
        }

       private void DlgInstallKsPrint_Load(object sender, EventArgs e)
       {
            
        }

        private void CheckCaiNiaoPrinter()
        {
            Utility.WriteLine("CheckPDDPrinter");
            var r = false;
            try
            {
                KSPrinterManager.InitLibrary();
            }
            catch (Exception)
            {
                // If the library cannot load, polling stops for good and the dialog stays open.
                timer1.Enabled = false;
                return;
            }
            // A false result leaves the timer running, so the next tick tries again.
            r = KSPrinterManager.Connect();
            if (r)
            {
                var state = KSPrinterManager.TestConnect();
                if (!state)
                {
                    // Stopped while the modal box is open, because its message loop would keep
                    // firing ticks and stack more boxes.
                    timer1.Enabled = false;
                    System.Windows.Forms.MessageBox.Show("无法连接打印服务，请检查快手打印组件是否已开启.");
                    // Resumes only if the dialog was not closed or hidden while the message box
                    // was open.
                    timer1.Enabled = !this.IsDisposed && this.Visible;
                    return;
                }
                cainiaoPrinterOpened = true;
                timer1.Enabled = false;
                if (!this.IsDisposed) { this.Close(); }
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
            Utility.OpenWebUrl("https://docs.qingque.cn/d/home/eZQBMOMSj4mJ5D7Xplofq-p4Y");
        }

        private void DlgInstallKsPrint_FormClosing(object sender, FormClosingEventArgs e)
        {
            timer1.Enabled = false;
        }

        private void DlgInstallKsPrint_Disposed(object sender, EventArgs e)
        {

        }

        private void btnDownload_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            System.Windows.Forms.MessageBox.Show("将前往浏览器下载打印组件，如无反应，请复制上面链接去手动下载.");
            Utility.OpenWebUrl(this.txtOauthUrl.Text);
        }
 
    }
}
