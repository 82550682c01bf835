/*
 * Fixed identity for one carrier under PDDBase: company code, name, separate WP and CP codes, and
 * the shared PDD layout file. Forms pass through unchanged.
 */
using Top.Api.Response;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.DataProviders;
using Top.Api.Util;
using Evmenia.DranoNo.Windows.Entities;


namespace Evmenia.DranoNo.Windows.Reports.PDD
{
    public class PDDYUNDAKY : PDDBase
    {
        public override string Code
        {
            get
            {
                return "DISTRIBUTOR_13421750";
            }
        }

        public override string Name
        {
            get
            {
                return "韵达快运";
            }
        }
        public override string WpCode
        {
            get
            {
                return "YDKY";
            }
        }
        public override string CpCode
        {
            get
            {
                return "CN7000001021040";
            }
        }

        public override string GetReportFile()
        {
            return "rptExpressPdd.xml";
        }
        public override Entities.ExpressMessage ReBuildForm(Entities.ExpressMessage form)
        {
            return form;
        }
        /// <summary>
        /// Overridden to return true. PDDKYSY does not override this property, so it keeps whatever
        /// PDDBase returns.
        /// </summary>
        public override bool IsLogistics
        {
            get
            {
                return true;
            }
        }
    }
}
