/*
 * Supplies JD Express details for Douyin electronic waybills through the DYBase overrides. It
 * gives the codes, the shared rptExpressDy.xml template, and product types borrowed from the
 * Cainiao JD mapping. It also offers one optional insurance service, and ReBuildForm leaves the
 * form unchanged.
 */
using System.Collections.Generic;
using Top.Api.Response;
using Evmenia.DranoNo.Windows.Entities;

namespace Evmenia.DranoNo.Windows.Reports.DY
{
    /// <summary>
    /// 抖音电子面单：京东快递，产品类型同菜鸟京东
    /// </summary>
    public class DYJDKD : DYBase
    {
        public override string Code
        {
            get { return "JDKD"; }
        }

        public override string Name
        {
            get { return "京东快递"; }
        }

        public override string WpCode
        {
            get { return "jd"; }
        }

        /// <summary>
        /// Returns Code, so both values stay equal to "JDKD".
        /// </summary>
        public override string CpCode
        {
            get { return Code; }
        }

        public override string GetReportFile()
        {
            return "rptExpressDy.xml";
        }

        private Dictionary<string, string> types;
        public override Dictionary<string, string> ServiceTypes
        {
            get
            {
                if (types == null)
                {
                    // Stores the same dictionary object as WLB.WlbJDKD.productMap, not a copy, so
                    // an edit made through either one shows in both. If that map is null, it is
                    // looked up again on the next read.
                    types = WLB.WlbJDKD.productMap;
                }
                return types;
            }
        }

        public override List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> ServiceInfos
        {
            get
            {
                // A fresh list is built on each read. Its only entry is an optional insurance
                // service.
                List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> infos = new List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain>();
                CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain insure = new CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain();
                insure.Required = false;
                insure.ServiceCode = "SVC-INSURE";
                insure.ServiceName = "保价服务";
                insure.ServiceAttributes = new List<CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain>();
                CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain attribute = new CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain();
                attribute.AttributeCode = "value";
                attribute.AttributeName = "保价金额(单位:分)";
                attribute.AttributeType = "number";
                // The insured amount is in fen with a minimum of 0, so 80 yuan is entered as 8000.
                attribute.TypeDesc = "{\"min\":0,\"required\":true,\"type\":\"number\"}";
                insure.ServiceAttributes.Add(attribute);
                infos.Add(insure);
                return infos;
            }
        }

        public override ExpressMessage ReBuildForm(ExpressMessage form)
        {
            // The form is returned as given, with no JD-specific changes.
            return form;
        }
    }
}
