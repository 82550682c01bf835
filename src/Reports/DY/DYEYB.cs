/*
 * Describes the EYB carrier for Douyin electronic waybills as a DYBase subclass. It gives the
 * carrier's fixed codes, uses the shared rptExpressDy.xml template, offers no product types, and
 * has one optional insured-value service. ReBuildForm hands the form back untouched.
 */
namespace Evmenia.DranoNo.Windows.Reports.DY
{
    using System;
    using System.Collections.Generic;
    using Evmenia.DranoNo.Windows.Entities;
    using Top.Api.Response;

    public class DYEYB : DYBase
    {
        /// <summary>
        /// Cache behind ServiceTypes. It stays null until that property is first read.
        /// </summary>
        private Dictionary<string, string> types;
        public override string Code
        {
            get
            {
                return "EYB";
            }
        }

        public override string Name
        {
            get
            {
                return "邮政电商标快";
            }
        }

        public override string WpCode
        {
            get { return "yzdsbk"; }
        }

        /// <summary>
        /// This is its own literal and does not return Code, so changing Code leaves this value as
        /// it is.
        /// </summary>
        public override string CpCode
        {
            get { return "EYB"; }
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
                // The dictionary is created once per instance and then reused. Nothing is ever
                // added to it, so this carrier has no product types to choose from.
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
                // A new list is built on every read, so a change made to one result does not carry
                // over to the next.
                List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> rs = new List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain>();
                CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain item = new CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain();
                item.Required = false;
                item.ServiceCode = "SVC-INSURE";
                item.ServiceName = "保价服务";
                item.ServiceAttributes = new System.Collections.Generic.List<CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain>();
                CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain sa = new CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain();
                sa.AttributeCode = "value";
                sa.AttributeName = "保价金额(单位:分)";
                sa.AttributeType = "number";
                // The amount is in fen and cannot be below 0, so insuring 150 yuan means entering
                // 15000.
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
            // No carrier-specific rebuilding is done, and the same object is returned.
            return form;
        }
    }

}
