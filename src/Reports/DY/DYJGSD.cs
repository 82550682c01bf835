/*
 * Carrier definition for the DY report family that answers DYBase with constant codes, a display
 * name and the common template file. The types field lazily backs an always-empty ServiceTypes
 * dictionary, and ServiceInfos returns a newly built list of two optional services each time it is
 * read. No per-carrier adjustment is made to the express form before printing.
 */
using System.Collections.Generic;

namespace Evmenia.DranoNo.Windows.Reports.DY
{
    public class DYJGSD : DYBase
    {
        /// <summary>
        /// Null until ServiceTypes is first read, then holds that same dictionary.
        /// </summary>
        private Dictionary<string, string> types;

        public override string Code
        {
            get { return "CP449455"; }
        }

        public override string Name
        {
            get { return "京广速递"; }
        }

        public override string WpCode
        {
            get { return "jinguangsudikuaijian"; }
        }

        /// <summary>
        /// Holds a value unrelated to Code, so the two must not be used interchangeably.
        /// </summary>
        public override string CpCode
        {
            get {
                return "DISTRIBUTOR_13462882";
            }
        }

        public override string GetReportFile()
        {
            return "rptExpressDy.xml";
        }

        public override Dictionary<string, string> ServiceTypes
        {
            get
            {
                // Lazy creation; the dictionary is never filled here, so lookups against it find
                // nothing unless a caller adds entries.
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
                // Rebuilt from scratch on each access. Cash on delivery comes first and insurance
                // second; both are optional and carry a single "value" attribute of type number,
                // labelled in fen, whose TypeDesc sets required true and min 0.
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
        /// Pass-through: the form comes back as received.
        /// </summary>
        public override DranoNo.Windows.Entities.ExpressMessage ReBuildForm(Entities.ExpressMessage form)
        {
            return form;
        }
    }
}
