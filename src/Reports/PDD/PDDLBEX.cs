
/*
 * Supplies one carrier's identifiers and label template for the PDD report family; ReBuildForm
 * returns the form unchanged. CpCode returns Code, so both read LB and change together, while
 * WpCode is set separately.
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

    public class PDDLBEX : PDDBase
    {
        public override string Code
        {
            get
            {
                // Same literal as KSJTSD's Code, under a different base class.
                return "LB";
            }
        }

        public override string Name
        {
            get
            {
                return "龙邦快递";
            }
        }

        public override string WpCode
        {
            get
            {
                return "LBEX";
            }
        }

        public override string CpCode
        {
            get
            {
                return Code;
            }
        }

        public override string GetReportFile()
        {
          // The same template file serves every PDD carrier in this set.
          return "rptExpressPdd.xml";
        }

        public override ExpressMessage ReBuildForm(ExpressMessage form)
        {

          return form;
        }
    }
}
