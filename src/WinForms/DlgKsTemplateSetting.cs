/*
 * Reuses the template settings dialog, turning its save button into a link that opens the
 * platform's cloud template designer in the browser and its settings button into a hint.
 */
using System;
using System.Windows.Forms;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 快手电子面单的云模板设计入口和打印选项（同拼多多的设置窗口）
    /// </summary>
    public class DlgKsTemplateSetting : DlgPddTemplateSetting
    {
        public DlgKsTemplateSetting()
        {
            btnSave.Text = "快手云模板设计(&D)";
        }

        /// <summary>
        /// 网点类型（快手面单账号的 cpType）
        /// </summary>
        public int CpType { get; set; }

        protected override void btnSave_Click(object sender, EventArgs e)
        {
            // Opening the designer counts as designing a template: the flag is raised and setting
            // DialogResult closes the modal dialog with OK.
            Utility.OpenWebUrl("https://cloudprint.kwaixiaodian.com/page/fangzhou/customTemplate");
            this.HadDesignTemplate = true;
            this.DialogResult = DialogResult.OK;
        }

        protected override void btnConfing_Click(object sender, EventArgs e)
        {
            MessageBox.Show("请打开快手打印组件,在打印机设置里进行偏移与打印选项设置.");
        }
    }
}
