/*
 * Declares the Pinduoduo waybill printer for this carrier. Code, WpCode and CpCode all resolve to
 * "SF", printing uses the shared Pinduoduo layout file, and ReBuildForm returns the form
 * unchanged. All settings handling comes from the base class.
 */
using Evmenia.DranoNo.Windows.Entities;

namespace Evmenia.DranoNo.Windows.Reports.PDD
{
    /// <summary>
    /// 拼多多电子面单：顺丰速运
    /// </summary>
    public class PDDSF : PDDBase
    {
        public override string Code
        {
            get { return "SF"; }
        }

        public override string Name
        {
            get { return "顺丰速运"; }
        }

        public override string WpCode
        {
            get { return "SF"; }
        }

        public override string CpCode
        {
            get { return Code; }
        }

        public override string GetReportFile()
        {
            return "rptExpressPdd.xml";
        }

        public override ExpressMessage ReBuildForm(ExpressMessage form)
        {
            return form;
        }
    }
}
