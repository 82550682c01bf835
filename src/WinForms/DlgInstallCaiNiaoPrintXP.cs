/*
 * A notice shown when the print control is missing, with a link to its download page.
 */
using System;
using System.Windows.Forms;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 本机没有菜鸟打印控件（C:/CaiNiaoPrint/CaiNiaoPrint.ocx）时提示下载安装
    /// </summary>
    public partial class DlgInstallCaiNiaoPrintXP : Form
    {
        public DlgInstallCaiNiaoPrintXP()
        {
            InitializeComponent();
        }

        private void btnDownload_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The address comes from the system setting, and the literal is passed as the default.
            Utility.OpenWebUrl(AppCache.GetSystemSettingValue("CainiaoCloudPrinterUrl", "https://www.cainiao.com/markets/cnwww/print"));
        }
    }
}
