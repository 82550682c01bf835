/*
 * Edits one printer's print offset. The saved values are shown multiplied by 10, and on OK they
 * are divided by 10, stored under the printer name and saved.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 打印机偏移校准：套打快递单时整体向右、向下移动的距离（毫米，保存为厘米）
    /// </summary>
    public partial class DlgPrinterOffset : Form
    {
        private readonly string printerName;

        public DlgPrinterOffset(string printerName)
        {
            InitializeComponent();
            this.printerName = printerName;
            labPrinter.Text = printerName;
            // Multiplies by 10 for display, so a stored 0.5 shows as 5.0. The controls accept only
            // -100 to 100.
            numLeft.Value = (decimal)UserSetting.ExpressExcursionLeft(printerName) * 10;
            numTop.Value = (decimal)UserSetting.ExpressExcursionTop(printerName) * 10;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // A value of 5.0 entered here is stored as 0.5. Save runs before DialogResult is set,
            // so the dialog closes only after saving.
            UserSetting.ExpressExcursionSet[printerName] = new PointF((float)numLeft.Value / 10, (float)numTop.Value / 10);
            UserSetting.Save();
            DialogResult = DialogResult.OK;
        }
    }
}
