
/*
 * Supplies one carrier's identifiers and label template for the PDD report family, and overrides
 * IsLogistics to false. ReBuildForm returns the form unchanged.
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

    public class PDDXFWL : PDDBase
    {
        public override string Code
        {
            get
            {
                return "XFWL";
            }
        }

        public override string Name
        {
            get
            {
                return "信丰物流";
            }
        }

        public override string WpCode
        {
            get
            {
                // All three identifiers read XFWL.
                return "XFWL";
            }
        }

        public override string CpCode
        {
            get
            {
                // Written as its own literal, so Code and CpCode match only while both literals
                // agree.
                return "XFWL";
            }
        }

        public override string GetReportFile()
        {
          return "rptExpressPdd.xml";
        }

        public override bool IsLogistics
        {
            get
            {
                // Set explicitly to false; PDDYMDD sets the same flag to true.
                return false;
            }
        }

        public override ExpressMessage ReBuildForm(ExpressMessage form)
        {

          // Same form object, unchanged.
          return form;
        }
    }
}
