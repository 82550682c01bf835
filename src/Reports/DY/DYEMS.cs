/*
 * Describes one carrier for the DY report family: fixed codes and display name, the
 * rptExpressDy.xml template, a lazily created empty service type map, and one optional insurance
 * service definition. ReBuildForm passes the form through unchanged.
 */
using System.Collections.Generic;
using Top.Api.Response;
using Evmenia.DranoNo.Windows.Entities;

namespace Evmenia.DranoNo.Windows.Reports.DY
{
    public class DYEMS : DYBase
    {
        /// <summary>
        /// Cached by ServiceTypes, so every caller gets the same dictionary instance and entries a
        /// caller adds persist.
        /// </summary>
        Dictionary<string, string> types;

        public override string Code
        {
            get { return "EMS"; }
        }

        public override string Name
        {
            get { return "EMS"; }
        }

        public override string WpCode
        {
            get { return "ems"; }
        }

        /// <summary>
        /// Mirrors Code, so both properties return the same string.
        /// </summary>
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
        /// Builds a new list on each read with one optional service, SVC-INSURE. Its single numeric
        /// attribute "value" takes an amount in fen, and its TypeDesc sets a minimum of 0 and marks
        /// it required.
        /// </summary>
        public override List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> ServiceInfos
        {
            get
            {
                List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> infos = new List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain>();
                CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain insuredService = new CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain();
                insuredService.Required = false;
                insuredService.ServiceCode = "SVC-INSURE";
                insuredService.ServiceName = "保价服务";
                insuredService.ServiceAttributes = new List<CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain>();
                CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain attribute = new CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain();
                attribute.AttributeCode = "value";
                attribute.AttributeName = "保价金额(单位:分)";
                attribute.AttributeType = "number";
                attribute.TypeDesc = "{\"min\":0,\"required\":true,\"type\":\"number\"}";
                insuredService.ServiceAttributes.Add(attribute);
                infos.Add(insuredService);
                return infos;
            }
        }

        public override ExpressMessage ReBuildForm(ExpressMessage form)
        {
            return form;
        }
    }
}
