/*
 * Reuses DlgPrintPDDV2's whole flow for the given PDDBase server and orders, changing only the
 * window title.
 */
using System.Collections.Generic;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Reports.PDD;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 拼多多快运面单（IsLogistics 的快递公司）：与拼多多电子面单同一套接口
    /// </summary>
    public class DlgPrintPDDLogistics : DlgPrintPDDV2
    {
        public DlgPrintPDDLogistics(PDDBase pddServer, List<ExpressMessage> ds)
            : base(pddServer, ds)
        {
            this.Text = string.Format("{0}拼多多快运面单", pddServer.Name);
        }
    }
}
