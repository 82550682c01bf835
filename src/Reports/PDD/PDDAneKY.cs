/*
 * Describes one carrier option for the PDD report family by overriding members of PDDBase with
 * fixed identifier strings and the PDD report file. It also reports itself as a logistics carrier.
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
   public class PDDAneKY:PDDBase
    {
        public override string Code
        {
            get { return "DISTRIBUTOR_12017865"; }
        }

        public override string Name
        {
            get { return "安能快运"; }
        }
        public override string WpCode
        {
            get { return "ANKY"; }
        }

        public override string CpCode
        {
            // Fixed literal, unlike classes that return Code here, so CpCode and Code differ for
            // this carrier.
            get { return "CN7000001000869"; }
        }

        public override string GetReportFile()
        {
            return "rptExpressPdd.xml";
        }

        public override ExpressMessage ReBuildForm(ExpressMessage form)
        {
            return form;
        }

        /// <summary>
        /// Always true here, whereas PDDGTO does not override it and keeps the base value.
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
