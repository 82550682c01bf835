/*
 * Describes one carrier to the WXBase flow. Its Code equals WlbKYSY's CompanyCode and its CpCode
 * equals WlbKYSY's CpCode, while WpCode has its own value. It uses the shared rptExpressWx.xml
 * template, has no service types or pay methods, and ReBuildForm returns the form unchanged.
 */
using System.Collections.Generic;
using Top.Api.Response;
using Evmenia.DranoNo.Windows.Entities;

namespace Evmenia.DranoNo.Windows.Reports.WX
{
    /// <summary>
    /// 微信小店电子面单：跨越速运
    /// </summary>
    public class WXKYSY : WXBase
    {
        public override string Code
        {
            get { return "DISTRIBUTOR_13211725"; }
        }

        public override string Name
        {
            get { return "跨越速运"; }
        }

        public override string WpCode
        {
            get { return "KYE"; }
        }

        /// <summary>
        /// Unlike the other WXBase carriers shown, which return Code here, this class returns a
        /// separate literal that matches WlbKYSY.CpCode.
        /// </summary>
        public override string CpCode
        {
            get { return "CN7000001003751"; }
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
                // Created empty on first read and cached, so this carrier offers no product types
                // unless a caller fills the dictionary.
                if (types == null)
                {
                    types = new Dictionary<string, string>();
                }
                return types;
            }
        }

        private Dictionary<string, string> payMethods;
        public override Dictionary<string, string> PayMethods
        {
            get
            {
                // Lazily created and empty, and kept per instance like ServiceTypes.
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
                // A new empty list is returned on each read.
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
