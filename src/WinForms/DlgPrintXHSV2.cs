/*
 * Hands the server and message list straight to the DlgPrintXHS constructor, then changes only the
 * window title and the BillVersion value it reports.
 */
using System.Collections.Generic;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Reports.XHS;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 小红书新版电子面单（billVersion 2）：同旧版窗口，改用新版接口和新版打印组件（HSPrinterManagerV2）
    /// </summary>
    public class DlgPrintXHSV2 : DlgPrintXHS
    {
        public DlgPrintXHSV2(XHSBase xhsServer, List<ExpressMessage> ds)
            : base(xhsServer, ds)
        {
            // Runs after the base constructor, so this title replaces whatever title that
            // constructor set.
            this.Text = string.Format("{0}小红书电子面单(新版)", xhsServer.Name);
        }

        protected override int BillVersion
        {
            get { return 2; }
        }
    }
}
