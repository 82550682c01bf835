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
    public class WlbBSYP : WlbBase
    {

        public override string CpCode
        {
            get
            {
                return "CP443514";
            }
        }
        public override string CompanyCode
        {
            get
            {
                return "DISTRIBUTOR_13468073";
            }
        }
        public override string Name
        {
            get
            {
                return "百世云配";
            }
        }
        /// <summary>
        /// Passing false gives the .frx file and true gives the .cnt file; the base name is the
        /// same either way.
        /// </summary>
        public override string GetReportFile(bool useTYMB180)
        {
            if (useTYMB180 == false)
            {
                return "rptExpressHtky.frx";
            }

            return "rptExpressHtky.cnt";
        }
        /// <summary>
        /// No per-carrier changes are made; the input form is returned.
        /// </summary>
        public override Entities.ExpressMessage ReBuildForm(Entities.ExpressMessage form)
        {
            
            return form;
        }
    }
}
