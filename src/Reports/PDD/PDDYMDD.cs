
/*
 * Supplies one carrier's identifiers and label template for the PDD report family, and overrides
 * IsLogistics to true. ReBuildForm returns the form unchanged.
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

    public class PDDYMDD : PDDBase
    {
        public override string Code
        {
            get
            {
                // Code and CpCode repeat the same opaque literal separately; a change to one must
                // be copied to the other to keep them equal.
                return "2744832184_543";
            }
        }

        public override string Name
        {
            get
            {
                return "壹米滴答";
            }
        }

        public override string WpCode
        {
            get
            {
                // A short text code, set independently of the two identifiers above and below.
                return "YMDD";
            }
        }

        public override string CpCode
        {
            get
            {
                return "2744832184_543";
            }
        }

        public override string GetReportFile()
        {
          return "rptExpressPdd.xml";
        }

        public override ExpressMessage ReBuildForm(ExpressMessage form)
        {

          // No reshaping; the same instance goes back.
          return form;
        }

        public override bool IsLogistics
        {
            get
            {
                return true;//使用拼多多物流
            }
        }
    }
}
