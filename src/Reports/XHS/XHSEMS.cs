/*
 * Describes one carrier to the XHSBase waybill flow. Code and Name are EMS, WpCode is the
 * lowercase ems, CpCode equals Code, and printing uses the shared rptExpressXhs.xml template.
 * Service types and pay methods are empty per-instance dictionaries. ServiceInfos offers a single
 * optional insurance service whose one attribute is a numeric amount in yuan.
 */
using System.Collections.Generic;
using Top.Api.Response;
using Evmenia.DranoNo.Windows.Entities;

namespace Evmenia.DranoNo.Windows.Reports.XHS
{
    /// <summary>
    /// 小红书电子面单：EMS
    /// </summary>
    public class XHSEMS : XHSBase
    {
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
        /// CpCode returns Code, so both are EMS.
        /// </summary>
        public override string CpCode
        {
            get { return Code; }
        }

        public override string GetReportFile()
        {
            return "rptExpressXhs.xml";
        }

        private Dictionary<string, string> types;
        public override Dictionary<string, string> ServiceTypes
        {
            get
            {
                // Lazily created empty and cached, so no product types are offered.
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
                // Also empty and cached per instance.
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
                // Every read builds new objects, so a caller that edits the returned list or its
                // entries does not affect the next read.
                List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> infos = new List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain>();
                CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain insure = new CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain();
                // Required is false, so the insurance service itself is optional.
                insure.Required = false;
                insure.ServiceCode = "SVC-INSURE";
                insure.ServiceName = "保价服务";
                // The service is given a new attribute list, which then receives exactly one
                // attribute.
                insure.ServiceAttributes = new List<CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain>();
                CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain attribute = new CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain();
                attribute.AttributeCode = "value";
                attribute.AttributeName = "保价金额(单位:元)";
                attribute.AttributeType = "number";
                // This JSON describes the amount field: a number with a minimum of 0 that is
                // required. Once insurance is chosen, an amount of 0 or more must be entered,
                // while a negative amount such as -1 is outside the range.
                attribute.TypeDesc = "{\"min\":0,\"required\":true,\"type\":\"number\"}";
                insure.ServiceAttributes.Add(attribute);
                infos.Add(insure);
                return infos;
            }
        }

        /// <summary>
        /// Returns the same form object without changes.
        /// </summary>
        public override ExpressMessage ReBuildForm(ExpressMessage form)
        {
            return form;
        }
    }
}
