/*
 * Describes one carrier option for the WX report family by overriding members of WXBase. It gives
 * fixed identifier strings, the WX report file, and a form hook that changes nothing. The
 * service-type and pay-method maps are created empty on first access and cached in fields.
 * ServiceInfos yields a new empty list each time, so no optional services are listed.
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
   public class WXSXJD:WXBase
    {
        /// <summary>
        /// Null until ServiceTypes is first read, then reused, so all callers work on one shared
        /// map.
        /// </summary>
        private Dictionary<string, string> types;
        /// <summary>
        /// Filled by nothing here; it holds only what callers put into it through PayMethods.
        /// </summary>
        private Dictionary<string, string> payMethods;

        public override string Code
        {
            get { return "DISTRIBUTOR_13484485"; }
        }

        public override string Name
        {
            get { return "顺心捷达"; }
        }

        public override string WpCode
        {
            get { return "SXJD"; }
        }

        /// <summary>
        /// Independent literal; Code, WpCode and CpCode all hold different strings for this
        /// carrier.
        /// </summary>
        public override string CpCode
        {
            get { return "CP471906"; }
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
                    // Lazy creation makes the getter return the same non-null dictionary from the
                    // first call on.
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
                // A new list on each read, with no cached field, so callers cannot change what
                // later reads return.
                List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> value = new List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain>();


                return value;
            }
        }

        /// <summary>
        /// Returns the same form object unchanged.
        /// </summary>
        public override ExpressMessage ReBuildForm(ExpressMessage form)
        {
            return form;
        }
    }
}
