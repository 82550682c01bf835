/*
 * Describes another carrier for the DY report family. It uses the same template as the other DY
 * class, a lazily created empty service type map and no service definitions. ReBuildForm returns
 * the form unchanged.
 */
using System.Collections.Generic;
using Top.Api.Response;
using Evmenia.DranoNo.Windows.Entities;

namespace Evmenia.DranoNo.Windows.Reports.DY
{
    public class DYFWSY : DYBase
    {
        /// <summary>
        /// Created on the first read of ServiceTypes and reused afterwards, so entries added by a
        /// caller persist.
        /// </summary>
        Dictionary<string, string> types;

        public override string Code
        {
            get { return "FWSY"; }
        }

        public override string Name
        {
            get { return "丰网速运"; }
        }

        public override string WpCode
        {
            get { return "fengwang"; }
        }

        public override string CpCode
        {
            get { return this.Code; }
        }

        public override string GetReportFile()
        {
            return "rptExpressDy.xml";
        }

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

        /// <summary>
        /// Returns a new empty list each time, so no extra services are offered for this carrier.
        /// </summary>
        public override List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> ServiceInfos
        {
            get
            {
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
