/*
 * Describes one carrier to the WXBase flow with fixed Code and WpCode values and the shared
 * rptExpressWx.xml template. It reuses WlbJDKD's product table for ServiceTypes and offers no pay
 * methods or services.
 */
using System.Collections.Generic;
using Top.Api.Response;
using Evmenia.DranoNo.Windows.Entities;

namespace Evmenia.DranoNo.Windows.Reports.WX
{
    /// <summary>
    /// 微信小店电子面单：京东快递，产品类型同菜鸟京东
    /// </summary>
    public class WXJDKD : WXBase
    {
        public override string Code
        {
            get { return "JDKD"; }
        }

        public override string Name
        {
            get { return "京东快递"; }
        }

        public override string WpCode
        {
            get { return "JD"; }
        }

        /// <summary>
        /// CpCode mirrors Code, so both return JDKD.
        /// </summary>
        public override string CpCode
        {
            get { return Code; }
        }

        public override string GetReportFile()
        {
            return "rptExpressWx.xml";
        }

        private Dictionary<string, string> types;
        public override Dictionary<string, string> ServiceTypes
        {
            get
            {
                // Assigned on first read to the same dictionary object as WlbJDKD.productMap, not
                // a copy, so any change made through either property is seen by both.
                if (types == null)
                {
                    types = WLB.WlbJDKD.productMap;
                }
                return types;
            }
        }

        private Dictionary<string, string> payMethods;
        public override Dictionary<string, string> PayMethods
        {
            get
            {
                // Starts empty and is cached per instance; entries a caller adds remain for later
                // reads.
                if (payMethods == null)
                {
                    payMethods = new Dictionary<string, string>();
                }
                return payMethods;
            }
        }

        public override List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> ServiceInfos
        {
            get
            {
                // Built fresh and empty on every read, so no extra services are offered and caller
                // edits are discarded.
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
