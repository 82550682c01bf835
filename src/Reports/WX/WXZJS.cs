/*
 * Defines one express carrier for a platform's waybill printing: its codes, its report layout
 * file, and no extra services. ServiceTypes and PayMethods start empty, and ReBuildForm passes the
 * form through unchanged.
 */
using System.Collections.Generic;
using Evmenia.DranoNo.Windows.Entities;

namespace Evmenia.DranoNo.Windows.Reports.WX
{
    public class WXZJS : WXBase
    {
        private Dictionary<string, string> types;
        private Dictionary<string, string> payMethods;

        public override string Code => "ZJS";

        public override string Name => "宅急送";

        public override string WpCode => "ZJS";

        public override string CpCode => "ZJS";

        public override string GetReportFile()
        {
            return "rptExpressWx.xml";
        }

        /// <summary>
        /// Created on first access and then cached, so entries that callers add persist for this
        /// instance.
        /// </summary>
        public override Dictionary<string, string> ServiceTypes
        {
            get
            {
                if (types == null)
                {
                    types = new Dictionary<string, string>();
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

        /// <summary>
        /// Returns a new empty list on every read, so this carrier offers no value-added services
        /// and changes made by callers are not kept.
        /// </summary>
        public override List<Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> ServiceInfos
        {
            get
            {
                List<Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> list = new List<Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain>();
                return list;
            }
        }

        public override ExpressMessage ReBuildForm(ExpressMessage form)
        {
            return form;
        }
    }
}
