/*
 * Lists every header of FrmImportTaobaoOrder.TradeColumnHeaders with a check box, ticked unless
 * UserSetting.TradeColumnUIFilter already names it. On OK it stores the unticked headers back into
 * that setting and saves it.
 */
using System;
using System.Text;
using System.Windows.Forms;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 订单列表显示哪些列：没勾选的列标题存在 UserSetting.TradeColumnUIFilter。
    /// </summary>
    public partial class dlgTradeColumnFilter : Form
    {
        public dlgTradeColumnFilter()
        {
            InitializeComponent();
        }

        private void dlgTradeColumnFilter_Load(object sender, EventArgs e)
        {
            foreach (string header in FrmImportTaobaoOrder.TradeColumnHeaders)
            {
                lstColumns.Items.Add(header, !Utility.ExistsString(UserSetting.TradeColumnUIFilter, header));
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            StringBuilder hidden = new StringBuilder();
            for (int i = 0; i < lstColumns.Items.Count; i++)
            {
                if (!lstColumns.GetItemChecked(i))
                {
                    // Each hidden header is followed by a comma, so unticking A and C of A, B, C
                    // stores "A,C,"; if nothing is unticked, an empty string is stored.
                    hidden.Append(lstColumns.Items[i]).Append(",");
                }
            }
            UserSetting.TradeColumnUIFilter = hidden.ToString();
            UserSetting.SaveSettingValue("TradeColumnUIFilter", UserSetting.TradeColumnUIFilter);
            DialogResult = DialogResult.OK;
        }
    }
}
