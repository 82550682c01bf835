
/*
 * Supplies one carrier's identifiers and label template for the PDD report family, with Code,
 * WpCode and CpCode all reading STO. ReBuildForm passes the form through unchanged.
 */
namespace Evmenia.DranoNo.Windows.Reports.PDD
{
    using Evmenia.DranoNo;
    using Evmenia.DranoNo.DataProviders;
    using Evmenia.DranoNo.DataProviders.Entities;
    using Evmenia.DranoNo.Windows;
    using Evmenia.DranoNo.Windows.Entities;
    using System.Windows.Forms;
    using System.Data.SQLite;
    using FastReport;
    using Top.Api;
    using Top.Api.Response;
    using Top.Api.Domain;

    public class PDDSTO : PDDBase
    {
        public override string Code
        {
            get
            {
                return "STO";
            }
        }

        public override string Name
        {
            get
            {
                return "申通快递";
            }
        }

        public override string WpCode
        {
            get
            {
                // A separate literal, so unlike CpCode it would not follow a change to Code.
                return "STO";
            }
        }

        public override string GetReportFile()
        {
          return "rptExpressPdd.xml";
        }

        public override string CpCode
        {
            get
            {
                return Code;
            }
        }

        public override ExpressMessage ReBuildForm(ExpressMessage form)
        {

          // No per-carrier adjustments; the same instance is returned.
          return form;
        }
    }
}
