/*
 * Describes one carrier for the WX report family. Codes and name are fixed literals and the
 * rptExpressWx.xml template is used. Service types come from SFApi.productMap, pay methods start
 * as an empty map, no extra services are offered, and forms pass through unchanged.
 */
using System.Collections.Generic;
using Top.Api.Response;
using Evmenia.DranoNo.Windows.Entities;

namespace Evmenia.DranoNo.Windows.Reports.WX
{
    public class WXSF:WXBase
    {
        /// <summary>
        /// Both maps are filled on the first read of their properties and reused afterwards.
        /// </summary>
        Dictionary<string, string> types, payMethods;

        public override string Code
        {
            get { return "SF"; }
        }

        public override string Name
        {
            get { return "顺丰速递"; }
        }

        public override string WpCode
        {
            get { return "SF"; }
        }

        public override string CpCode
        {
            get { return this.Code; }
        }

        public override string GetReportFile()
        {
            return "rptExpressWx.xml";
        }

        public override Dictionary<string, string> ServiceTypes
        {
            get
            {
                if (types == null)
                {
                    // Caches the value SFApi.productMap has on the first read. If that value is
                    // null, the property reads it again on the next call.
                    types = SFApi.productMap;
                }
                return types;
            }
        }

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

        public override List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> ServiceInfos
        {
            get {
                List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> infos = new List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain>();
                return infos;
            }
        }

        public override ExpressMessage ReBuildForm(ExpressMessage form)
        {
            return form;
        }
    }
}
