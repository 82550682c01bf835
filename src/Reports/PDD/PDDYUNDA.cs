
/*
 * Supplies one carrier's identifiers and label template for the PDD report family, with Code,
 * WpCode and CpCode all reading YUNDA. ReBuildForm returns the form unchanged.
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

    public class PDDYUNDA : PDDBase
    {
        public override string Code
        {
            get
            {
                return "YUNDA";
            }
        }

        public override string Name
        {
            get
            {
                return "韵达快递";
            }
        }

        public override string WpCode
        {
            get
            {
                // An independent literal that happens to equal Code's.
                return "YUNDA";
            }
        }

        public override string CpCode
        {
            get
            {
                // Returns Code, so the two change together.
                return Code;
            }
        }

        public override string GetReportFile()
        {
          return "rptExpressPdd.xml";
        }

        public override ExpressMessage ReBuildForm(ExpressMessage form)
        {

          // Returns the incoming form with no changes.
          return form;
        }
    }
}
