/*
 * Describes one carrier for the WX report family, with fixed codes, a display name and the WX
 * layout file. Its ServiceTypes and PayMethods dictionaries are created empty on first read and
 * then cached. ServiceInfos returns a new empty list each time, and ReBuildForm passes the form
 * through unchanged.
 */
using System.Collections.Generic;
using Top.Api.Response;

namespace Evmenia.DranoNo.Windows.Reports.WX
{
    public class WXJGSD : WXBase
    {
        private Dictionary<string, string> types;
        private Dictionary<string, string> payMethods;

        public override string Code
        {
            get { return "DISTRIBUTOR_13462882"; }
        }

        public override string Name
        {
            get { return "京广速递"; }
        }

        public override string WpCode
        {
            get { return "JGSD"; }
        }

        public override string CpCode
        {
            // CpCode differs from both Code and WpCode here, so the three identifiers are not
            // interchangeable.
            get { return "CP449455"; }
        }

        public override string GetReportFile()
        {
            return "rptExpressWx.xml";
        }

        public override Dictionary<string, string> ServiceTypes
        {
            get 
            {
                // Cached after the first read, so later reads and any caller edits share one
                // instance.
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

        public override List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> ServiceInfos
        {
            get
            {
                // No value-added services are listed; callers get an empty list, not null.
                List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> serviceInfos = new List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain>();

                return serviceInfos;
            }
        }

        public override Evmenia.DranoNo.Windows.Entities.ExpressMessage ReBuildForm(Evmenia.DranoNo.Windows.Entities.ExpressMessage form)
        {
            return form;
        }
    }
}
