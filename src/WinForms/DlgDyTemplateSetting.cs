/*
 * Reuses the DlgPddTemplateSetting window: save opens the cloud template designer page and closes
 * with OK, and the config button only shows a message about the print component.
 */
using System;
using System.Windows.Forms;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 抖店电子面单的云模板设计入口和打印选项（同拼多多的设置窗口）
    /// </summary>
    public class DlgDyTemplateSetting : DlgPddTemplateSetting
    {
        public DlgDyTemplateSetting()
        {
            btnSave.Text = "抖店云模板设计(&D)";
        }

        protected override void btnSave_Click(object sender, EventArgs e)
        {
            Utility.OpenWebUrl("https://cloudprint.douyinec.com");
            // Set before DialogResult so the caller sees it on close.
            this.HadDesignTemplate = true;
            this.DialogResult = DialogResult.OK;
        }

        protected override void btnConfing_Click(object sender, EventArgs e)
        {
            MessageBox.Show("请打开抖店打印组件,在打印机设置里进行偏移与打印选项设置.");
        }
    }
}
