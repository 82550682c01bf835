/*
 * Fixed identity for one carrier under PDDBase: company code, display name, WP and CP codes, and
 * the shared PDD layout file. Unlike the KS carriers, WpCode and CpCode are separate constants and
 * do not reuse Code. ReBuildForm returns the form unchanged.
 */
using Top.Api.Response;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.DataProviders;
using Top.Api.Util;
using Evmenia.DranoNo.Windows.Entities;


namespace Evmenia.DranoNo.Windows.Reports.PDD
{
    public class PDDKYSY : PDDBase
    {
        public override string Code
        {
            get
            {
                return "DISTRIBUTOR_13211725";
            }
        }

        public override string Name
        {
            get
            {
                return "跨越速运";
            }
        }
        public override string WpCode
        {
            get
            {
                return "KYE";
            }
        }
        public override string CpCode
        {
            get
            {
                return "CN7000001003751";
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
    }
}
