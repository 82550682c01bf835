/*
 * Describes one carrier to the WXBase reporting layer: its codes and name all equal the same
 * constant, it uses the WX layout file, and it offers three product types. It offers no payment
 * methods and no value-added services. Dictionaries are created lazily and cached per instance,
 * and forms pass through unchanged.
 */
using System.Collections.Generic;
using Top.Api.Response;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.DataProviders;
using Top.Api.Util;
using Evmenia.DranoNo.Windows.Entities;


namespace Evmenia.DranoNo.Windows.Reports.WX
{
    public class WXEMS : WXBase
    {
        private Dictionary<string, string> types;
        private Dictionary<string, string> payMethods;
        public override string Code
        {
            get
            {
                return "EMS";
            }
        }

        public override string Name
        {
            get
            {
                return "EMS";
            }
        }
        public override string WpCode
        {
            get
            {
                return "EMS";
            }
        }
        public override string CpCode
        {
            get
            {
                // Same value as Code.
                return this.Code;
            }
        }

        public override string GetReportFile()
        {
            return "rptExpressWx.xml";
        }

        public override Dictionary<string, string> ServiceTypes
        {
            get
            {
                // Built once per instance; later reads return this same dictionary.
                if (types == null)
                {
                    types = new Dictionary<string, string>();
                    // Numeric string keys are the product codes; values are display names.
                    types["1"] = "特快专递(EMS)";
                    types["2"] = "快递包裹";
                    types["3"] = "邮政电商标快";
                    
                }
                return types;
            }
        }
        /// <summary>
        /// Always empty, so this carrier offers no payment choice. The same empty instance is
        /// returned each time, so items a caller adds would persist.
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
        /// Returns a new empty list on each read, so no value-added services are offered.
        /// </summary>
        public override List<Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> ServiceInfos
        {
            get {
                List<Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> list = new List<Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain>();
                return list;
            }
        }
        public override Entities.ExpressMessage ReBuildForm(Entities.ExpressMessage form)
        {
            return form;
        }

    }
}
