/*
 * Prints YTO 130 waybills with all of the 180 printer's behaviour, and changes only the report
 * file that is loaded.
 */
using System.Collections.Generic;
using Evmenia.DranoNo.Windows.Entities;

namespace Evmenia.DranoNo.Windows.Reports
{
    /// <summary>
    /// 圆通 130 标准面单：与 180 面单同样处理，换用 rptExpressYtoOfficial130.frx
    /// </summary>
    internal class CustomPrintYTOExtend130 : CustomPrintYTOExtend180
    {
        /// <summary>
        /// Passes the message list to the 180 base unchanged.
        /// </summary>
        public CustomPrintYTOExtend130(List<ExpressMessage> contentList)
            : base(contentList)
        {
        }

        protected override string ReportFile
        {
            get { return "rptExpressYtoOfficial130.frx"; }
        }
    }
}
