/*
 * Describes one carrier for the DY report family by overriding DYBase members with fixed values:
 * identifying codes, a display name, the shared report template and the optional services offered.
 * ServiceTypes is cached in the types field and stays empty, while ServiceInfos builds a fresh
 * list on each read. ReBuildForm passes the express form through untouched, so this carrier adds
 * nothing to the printed data.
 */
using System.Collections.Generic;

namespace Evmenia.DranoNo.Windows.Reports.DY
{
    public class DYBNSY : DYBase
    {
        /// <summary>
        /// Backing store for ServiceTypes; null until the first read.
        /// </summary>
        private Dictionary<string, string> types;

        public override string Code
        {
            get { return "DISTRIBUTOR_31595153"; }
        }

        public override string Name
        {
            get { return "笨鸟速运"; }
        }

        public override string WpCode
        {
            get { return "zhejiangbenniao01"; }
        }

        public override string CpCode
        {
            get { return "LE43020550"; }
        }

        /// <summary>
        /// Same template file as the other DY carriers in this folder.
        /// </summary>
        public override string GetReportFile()
        {
            return "rptExpressDy.xml";
        }

        public override Dictionary<string, string> ServiceTypes
        {
            get
            {
                // Created on first read and then reused, so anything a caller adds stays visible
                // to later reads; this carrier puts no entries in it.
                if (types == null)
                {
                    types = new Dictionary<string, string>();
                }
                return types;
            }
        }

        public override List<Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> ServiceInfos
        {
            get
            {
                // New list and new objects on every get, so a caller may change what it receives
                // without affecting later results. Two optional services follow, cash on delivery
                // and then insurance, each with one numeric "value" attribute whose label gives
                // the unit as fen and whose TypeDesc requires a number with a minimum of 0.
                List<Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> infos = new List<Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain>();

                Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain scod = new Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain();
                scod.Required = false;
                scod.ServiceCode = "SVC-COD";
                scod.ServiceName = "代收货款";
                scod.ServiceAttributes = new List<Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain>();
                Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain attr = new Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain();
                attr.AttributeCode = "value";
                attr.AttributeName = "代收金额(单位:分)";
                attr.AttributeType = "number";
                attr.TypeDesc = "{\"min\":0,\"required\":true,\"type\":\"number\"}";
                scod.ServiceAttributes.Add(attr);
                infos.Add(scod);

                scod = new Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain();
                scod.Required = false;
                scod.ServiceCode = "SVC-INSURE";
                scod.ServiceName = "保价服务";
                scod.ServiceAttributes = new List<Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain>();
                attr = new Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain();
                attr.AttributeCode = "value";
                attr.AttributeName = "保价金额(单位:分)";
                attr.AttributeType = "number";
                attr.TypeDesc = "{\"min\":0,\"required\":true,\"type\":\"number\"}";
                scod.ServiceAttributes.Add(attr);
                infos.Add(scod);

                return infos;
            }
        }

        /// <summary>
        /// Returns the same form instance with no changes.
        /// </summary>
        public override DranoNo.Windows.Entities.ExpressMessage ReBuildForm(Entities.ExpressMessage form)
        {
            return form;
        }
    }
}
