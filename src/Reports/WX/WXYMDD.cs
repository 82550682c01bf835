/*
 * Printer profile whose Code and CpCode are the same string and whose WpCode is "YMDD". It renders
 * with rptExpressWx.xml, offers no service types, pay methods or service options, and passes forms
 * through unchanged.
 */
using System.Collections.Generic;
using Top.Api.Response;

namespace Evmenia.DranoNo.Windows.Reports.WX
{
    public class WXYMDD : WXBase
    {
        private Dictionary<string, string> types;
        private Dictionary<string, string> payMethods;

        public override string Code
        {
            get { return "2744832184_543"; }
        }

        public override string Name
        {
            get { return "壹米滴答"; }
        }

        public override string WpCode
        {
            get { return "YMDD"; }
        }

        public override string CpCode
        {
            get { return "2744832184_543"; }
        }

        public override string GetReportFile()
        {
            return "rptExpressWx.xml";
        }

        public override Dictionary<string, string> ServiceTypes
        {
            get 
            {
                // Created empty once, then the same instance is returned, so entries a caller adds
                // stay on this object.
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
        /// 获取服务类型对象
        /// </summary>
        public override List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> ServiceInfos
        {
            get
            {
                // A new empty list is built on every read, unlike the cached dictionaries, so
                // additions by a caller are not kept.
                List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> list = new List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain>();

                return list;
            }
        }

        public override Entities.ExpressMessage ReBuildForm(Entities.ExpressMessage form)
        {
            // No carrier-specific rewrite; the same form object is returned.
            return form;
        }
    }
}
