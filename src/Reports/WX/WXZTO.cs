/*
 * Describes one carrier for the WX express report through fixed codes, a display name and the WX
 * template. It declares no optional services: ServiceTypes and PayMethods are cached empty
 * dictionaries, and ServiceInfos is always an empty list. ReBuildForm returns the form unchanged.
 */
using System.Collections.Generic;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Entities;
using Top.Api.Response;

namespace Evmenia.DranoNo.Windows.Reports.WX
{
    public class WXZTO : WXBase
    {
        public override string Code
        {
            get { return "ZTO"; }
        }

        public override string Name
        {
            get { return "中通快递"; }
        }

        public override string WpCode
        {
            get { return "ZTO"; }
        }

        public override string CpCode
        {
            // Returns Code, so CpCode and Code always match.
            get { return Code; }
        }

        public override string GetReportFile()
        {
            return "rptExpressWx.xml";
        }

        private Dictionary<string, string> types;
        public override Dictionary<string, string>  ServiceTypes
        {
            get
            {
                if (types == null)
                {
                    // Created once on first read and reused, so this never returns null.
                    types = new Dictionary<string, string>();
                }
                return  types;
            }
        }

        private Dictionary<string, string> payMethods;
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
        /// Always a new, empty list, so this carrier shows no selectable services, and anything a
        /// caller adds to the list is lost on the next read.
        /// </summary>
        public override List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> ServiceInfos
        {
            get
            {
                List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> serviceInfos = new List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain>();
                return serviceInfos;
            }
        }

        public override ExpressMessage ReBuildForm(ExpressMessage form)
        {
            return form;
        }
    }
}
