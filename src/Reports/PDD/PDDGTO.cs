/*
 * Describes one carrier option for the PDD report family through fixed identifier overrides, the
 * PDD report file, and a form hook that returns its input unchanged.
 */
#region using
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.DataProviders;
using Evmenia.DranoNo.DataProviders.Entities;
using ZedGraph;
using Jayrock.Json.Conversion;
using System.Web;

using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Entities;
using Top.Api.Domain;
using Top.Api.Response;
using Top.Api.Request;
using System.Data.OleDb; 
#endregion

namespace Evmenia.DranoNo.Windows.Reports.PDD
{
    public class PDDGTO:PDDBase
    {
        public override string Code
        {
            get { return "GTO"; }
        }

        public override string Name
        {
            get { return "国通快递"; }
        }
        public override string WpCode
        {
            get { return "GTO"; }
        }

        /// <summary>
        /// Mirrors Code, so CpCode and Code both yield "GTO".
        /// </summary>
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
