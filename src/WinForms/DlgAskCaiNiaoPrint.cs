/*
 * Both buttons go through Save, which stores the choice and its persisted setting, stops further
 * asking and closes the dialog.
 */
using System;
using System.Windows.Forms;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 询问菜鸟面单是否使用菜鸟标准模板（180 通用模板），选择后不再询问
    /// </summary>
    public partial class DlgAskCaiNiaoPrint : Form
    {
        public DlgAskCaiNiaoPrint()
        {
            InitializeComponent();
        }

        private void btnYes_Click(object sender, EventArgs e)
        {
            Save(true);
        }

        private void btnNo_Click(object sender, EventArgs e)
        {
            Save(false);
        }

        private void Save(bool useTYMB180)
        {
            UserSetting.UseWLBTYMB180 = useTYMB180;
            UserSetting.SaveSettingValue("UseWLBTYMB180", useTYMB180);
            // Only the choice is written through SaveSettingValue; the ask flag is changed on
            // UserSetting alone.
            UserSetting.AskWLBTYMB180 = false;
            Close();
        }
    }
}
