/*
 * Gives WlbBase one carrier's CP code, company code and display name, and picks between two report
 * files that share one base name. Forms pass through unchanged.
 */
using Evmenia.DranoNo.DataProviders;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Trans;
using Evmenia.DranoNo.Windows.WinForms;
using Top.Api.Request;
using Top.Api.Response;
using Top.Api.Util;
using Evmenia.DranoNo.Windows.Entities;

namespace Evmenia.DranoNo.Windows.Reports.WLB
{
    public class WlbJIUYE : WlbBase
    {

        public override string CpCode
        {
            get
            {
                return "2383545689_32";
            }
        }
        public override string CompanyCode
        {
            get
            {
                return "DISTRIBUTOR_13323734";
            }
        }
        public override string Name
        {
            get
            {
                return "九曳供应链";
            }
        }
        /// <summary>
        /// Passing false selects the .frx layout and true selects the .cnt layout, both named after
        /// this carrier.
        /// </summary>
        public override string GetReportFile(bool useTYMB180)
        {
            if (useTYMB180==false)
            {
                return "rptExpressJiuYe.frx";
            }

            return "rptExpressJiuYe.cnt";
        }
        /// <summary>
        /// The form is returned unchanged.
        /// </summary>
        public override Entities.ExpressMessage ReBuildForm(Entities.ExpressMessage form)
        {
            return form;
        }
    }
}
