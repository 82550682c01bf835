/*
 * Carrier definition for the DY report family whose identifying codes all derive from one
 * constant, with CpCode echoing Code. Unlike the other DY carriers here, its ServiceTypes
 * dictionary is seeded with two service-type keys on first access and cached in the types field.
 * ServiceInfos lists three optional services, the last taking free text instead of a number. The
 * express form is returned as given.
 */
using System.Collections.Generic;

namespace Evmenia.DranoNo.Windows.Reports.DY
{
    public class DYYUNDA : DYBase
    {
        /// <summary>
        /// Null until the first ServiceTypes read; afterwards the seeded dictionary.
        /// </summary>
        private Dictionary<string, string> types;

        public override string Code
        {
            get { return "YUNDA"; }
        }

        public override string Name
        {
            get { return "韵达快递"; }
        }

        public override string WpCode
        {
            get { return "yunda"; }
        }

        /// <summary>
        /// Mirrors Code, so both read "YUNDA" and changing Code changes this too.
        /// </summary>
        public override string CpCode
        {
            get 
            {
                return Code;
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
                // Seeded only once; later reads return the same instance, so the two entries plus
                // anything a caller adds persist.
                if (types == null)
                {
                    types = new Dictionary<string, string>();
                    // Keys byte_pt and byte_tk map to their display labels.
                    types["byte_pt"] = "标快";
                    types["byte_tk"] = "特快";
                }
                return types;
            }
        }

        public override List<Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> ServiceInfos
        {
            get
            {
                // Built anew per read. Order is insurance, then cash on delivery, then home
                // delivery; the first two each have a numeric "value" attribute in fen with
                // TypeDesc min 0 and required true.
                List<Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> infos = new List<Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain>();

                Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain s = new Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain();
                s.Required = false;
                s.ServiceCode = "SVC-INSURE";
                s.ServiceName = "保价服务";
                s.ServiceAttributes = new List<Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain>();
                Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain attr = new Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain();
                attr.AttributeCode = "value";
                attr.AttributeName = "保价金额(单位:分)";
                attr.AttributeType = "number";
                attr.TypeDesc = "{\"min\":0,\"required\":true,\"type\":\"number\"}";
                s.ServiceAttributes.Add(attr);
                infos.Add(s);

                s = new Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain();
                s.Required = false;
                s.ServiceCode = "SVC-COD";
                s.ServiceName = "代收货款";
                s.ServiceAttributes = new List<Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain>();
                attr = new Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain();
                attr.AttributeCode = "value";
                attr.AttributeName = "代收金额(单位:分)";
                attr.AttributeType = "number";
                attr.TypeDesc = "{\"min\":0,\"required\":true,\"type\":\"number\"}";
                s.ServiceAttributes.Add(attr);
                infos.Add(s);

                // Third service's attribute is of type string and has no TypeDesc assigned; its
                // label says the input box may be left blank.
                s = new Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain();
                s.Required = false;
                s.ServiceCode = "SVC-WBHOMEDELIVERY";
                s.ServiceName = "音尊达";
                s.ServiceAttributes = new List<Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain>();
                attr = new Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain();
                attr.AttributeCode = "value";
                attr.AttributeName = "音尊达(文本框空着就可以)";
                attr.AttributeType = "string";
                s.ServiceAttributes.Add(attr);
                infos.Add(s);

                return infos;
            }
        }

        /// <summary>
        /// Returns the incoming form unmodified.
        /// </summary>
        public override DranoNo.Windows.Entities.ExpressMessage ReBuildForm(Entities.ExpressMessage form)
        {
            return form;
        }
    }
}
