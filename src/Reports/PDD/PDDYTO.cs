/*
 * Declares the Pinduoduo waybill printer for this carrier. Code, WpCode and CpCode all resolve to
 * "YTO", printing uses the shared Pinduoduo layout file, and ReBuildForm leaves the form as it is.
 * Options and account handling come from the base class.
 */
using Evmenia.DranoNo.Windows.Entities;

namespace Evmenia.DranoNo.Windows.Reports.PDD
{
    /// <summary>
    /// 拼多多电子面单：圆通速递
    /// </summary>
    public class PDDYTO : PDDBase
    {
        public override string Code
        {
            get { return "YTO"; }
        }

        public override string Name
        {
            get { return "圆通速递"; }
        }

        public override string WpCode
        {
            get { return "YTO"; }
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
