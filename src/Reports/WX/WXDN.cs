/*
 * Describes one carrier option for the WX report family by overriding members of WXBase. It gives
 * fixed Code, WpCode and CpCode strings and the WX report file. The service-type and pay-method
 * dictionaries are created empty on first read and kept for the object's lifetime. ServiceInfos
 * returns a new empty list on each read, so this carrier offers no extra services.
 */
#region using
using System.Collections.Generic;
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
#endregion

namespace Evmenia.DranoNo.Windows.Reports.WX
{
   public class WXDN:WXBase
    {
        /// <summary>
        /// Both fields stay null until their properties are first read, and each is then reused for
        /// every later call on this object.
        /// </summary>
        private Dictionary<string, string> types;
        private Dictionary<string, string> payMethods;

        public override string Code
        {
            get { return "DISTRIBUTOR_13503931"; }
        }

        public override string Name
        {
            get { return "菜鸟/丹鸟快递"; }
        }

        public override string WpCode
        {
            get { return "CNSD"; }
        }

        /// <summary>
        /// CpCode is a separate literal, not derived from Code, so changing one does not affect the
        /// other.
        /// </summary>
        public override string CpCode
        {
            get { return "CP570969"; }
        }

        public override string GetReportFile()
        {
            return "rptExpressWx.xml";
        }

        /// <summary>
        /// 配送类型 key 值必须与 CainiaoWaybillIiSearch.ServiceInfos Code 值一致
        /// </summary>
        public override Dictionary<string, string> ServiceTypes
        {
            get
            {
                if (types == null)
                {
                    // Created only once, so callers share one dictionary; anything they add is
                    // seen by later readers.
                    types = new Dictionary<string, string>();
                }
                return types;
            }
        }

        /// <summary>
        /// 付款方式 key 值必须与 CainiaoWaybillIiSearch.ServiceInfos Code 值一致
        /// </summary>
        public override Dictionary<string, string> PayMethods
        {
            get
            {
                if (payMethods == null)
                {
                    payMethods = new Dictionary<string, string>();
                }
                return payMethods;
            }
        }
        /// <summary>
        /// 物流服务列表
        /// </summary>
        public override List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> ServiceInfos
        {
            get
            {
                // A new empty list on each read, so callers cannot share or keep entries through
                // this property.
                List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> value = new List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain>();

                return value;
            }
        }


        /// <summary>
        /// Passes the form through as the same instance with no changes.
        /// </summary>
        public override ExpressMessage ReBuildForm(ExpressMessage form)
        {
            return form;
        }
    }
}
