/*
 * Reuses the DlgPddTemplateSetting dialog for Xiaohongshu: the save button is relabeled to open
 * the online template designer, and the settings button only shows a hint message.
 */
using System;
using System.Windows.Forms;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 小红书电子面单的云模板设计入口和打印选项（同拼多多的设置窗口）
    /// </summary>
    public class DlgXhsTemplateSetting : DlgPddTemplateSetting
    {
        public DlgXhsTemplateSetting()
        {
            btnSave.Text = "小红书云模板设计(&D)";
        }

        protected override void btnSave_Click(object sender, EventArgs e)
        {
            Utility.OpenWebUrl("https://ebill.xiaohongshu.com/ebill/waybill/template");
            // The form closes with OK and HadDesignTemplate set as soon as the page is opened,
            // without waiting for any design in the browser.
            this.HadDesignTemplate = true;
            this.DialogResult = DialogResult.OK;
        }

        protected override void btnConfing_Click(object sender, EventArgs e)
        {
            MessageBox.Show("请打开小红书打印组件,在打印机设置里进行偏移与打印选项设置.");
        }
    }
}
