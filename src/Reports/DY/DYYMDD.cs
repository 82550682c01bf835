/*
 * Describes the YMDD carrier for Douyin electronic waybills through DYBase. It gives fixed codes
 * and the shared rptExpressDy.xml template, and leaves the product-type map empty. Unlike the
 * single-service carriers here, its service list holds two optional services, cash on delivery and
 * insurance, in that order. ReBuildForm leaves the form as it was.
 */
namespace Evmenia.DranoNo.Windows.Reports.DY
{
    using System;
    using System.Collections.Generic;
    using Evmenia.DranoNo.Windows.Entities;
    using Top.Api.Response;

    public class DYYMDD : DYBase
    {
        /// <summary>
        /// Cache for ServiceTypes, null until its first read.
        /// </summary>
        private Dictionary<string, string> types;
        public override string Code
        {
            get
            {
                return "2744832184_543";
            }
        }

        public override string Name
        {
            get
            {
                return "壹米滴答";
            }
        }

        public override string WpCode
        {
            get { return "yimidida"; }
        }

        /// <summary>
        /// The same text as Code, but written as a separate literal. Editing one does not update
        /// the other.
        /// </summary>
        public override string CpCode
        {
            get { return "2744832184_543"; }
        }

        /// <summary>
        /// 获取报表
        /// </summary>
        public override string GetReportFile()
        {
            return "rptExpressDy.xml";
        }

        public override Dictionary<string, string> ServiceTypes
        {
            get
            {
                // Created once per instance and reused. It stays empty, so no product type can be
                // selected.
                if (types == null)
                {
                    types = new Dictionary<string, string>();
                }
                return types;
            }
        }
        public override List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> ServiceInfos
        {
            get
            {
                // A new list is built on every read. The cash-on-delivery entry comes first and
                // insurance second.
                List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> rs = new List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain>();
                CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain item = new CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain();
                item.Required = false;
                item.ServiceCode = "SVC-COD";
                item.ServiceName = "代收货款";
                item.ServiceAttributes = new System.Collections.Generic.List<CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain>();
                CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain sa = new CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain();
                sa.AttributeCode = "value";
                sa.AttributeName = "代收金额(单位:分)";
                sa.AttributeType = "number";
                // The amount to collect is in fen with a minimum of 0, so collecting 59.90 yuan
                // means entering 5990.
                sa.TypeDesc = "{\"min\":0,\"required\":true,\"type\":\"number\"}";
                item.ServiceAttributes.Add(sa);
                rs.Add(item);
                // item and sa are replaced with new objects here, so the cash-on-delivery entry
                // already added to rs keeps its own settings.
                item = new CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain();
                item.Required = false;
                item.ServiceCode = "SVC-INSURE";
                item.ServiceName = "保价服务";
                item.ServiceAttributes = new System.Collections.Generic.List<CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain>();
                sa = new CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain();
                sa.AttributeCode = "value";
                sa.AttributeName = "保价金额(单位:分)";
                sa.AttributeType = "number";
                // The insured amount uses the same fen rule, so 120 yuan is entered as 12000.
                sa.TypeDesc = "{\"min\":0,\"required\":true,\"type\":\"number\"}";
                item.ServiceAttributes.Add(sa);
                rs.Add(item);
                return rs;
            }
        }
        /// <summary>
        /// 重建form
        /// </summary>
        public override ExpressMessage ReBuildForm(ExpressMessage form)
        {
            // No rebuilding is done, and the form object is returned as it is.
            return form;
        }
    }

}
