/*
 * Shown while the print component is missing or not running, and polls until it can be reached.
 * The designer timer fires every 2500 ms, and each tick calls CheckPrinter until printerOpened
 * becomes true. A failed Connect keeps waiting, a connection that passes its test closes the form,
 * and a library load exception sets DialogResult.No so the calling print flow can stop.
 */
using System;
using System.Windows.Forms;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 提示安装拼多多打印组件，定时检测，连上后自动关闭；连接器损坏时返回 No（打印窗口随之取消）
    /// </summary>
    public partial class DlgInstallPddPrint : Form
    {
        private bool printerOpened = false;

        public DlgInstallPddPrint()
        {
            InitializeComponent();
        }

        private void CheckPrinter()
        {
            try
            {
                PDDPrinterManager.InitLibrary();
            }
            catch (Exception ex)
            {
                Utility.WriteLine(ex.ToString());
                // Disables the timer first so that no tick runs while the modal message box is up.
                timer1.Enabled = false;
                MessageBox.Show("云打印连接器已损坏，请安装拼多多打印组件最新版.");
                this.DialogResult = DialogResult.No;
                return;
            }
            if (PDDPrinterManager.Connect())
            {
                if (!PDDPrinterManager.TestConnect())
                {
                    timer1.Enabled = false;
                    MessageBox.Show("无法连接打印服务，请检查拼多多打印组件是否已开启.");
                    // Polling restarts only while the dialog is still alive and visible.
                    timer1.Enabled = !IsDisposed && Visible;
                    return;
                }
                printerOpened = true;
                timer1.Enabled = false;
                if (!IsDisposed)
                {
                    // Close on a modal dialog yields Cancel, which callers can distinguish from
                    // the No returned for a broken library.
                    Close();
                }
            }
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            if (!printerOpened)
            {
                CheckPrinter();
            }
            else
            {
                timer1.Enabled = false;
            }
        }

        private void btnDownload_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Utility.OpenWebUrl(txtUrl.Text);
        }

        private void DlgInstallPddPrint_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Prevents any pending tick from checking again after the dialog starts closing.
            timer1.Enabled = false;
        }
    }
}
