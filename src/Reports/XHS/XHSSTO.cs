/*
 * Describes one carrier to the XHSBase reporting layer: its code and name, a lowercase WP code,
 * the XHS layout file, and three optional waybill services. The product types and payment methods
 * are created as cached empty dictionaries, so the carrier offers neither choice. ServiceInfos
 * builds fresh objects on each read, and ReBuildForm returns the form unchanged.
 */
using System.Collections.Generic;
using Top.Api.Response;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.DataProviders;
using Top.Api.Util;
using Evmenia.DranoNo.Windows.Entities;


namespace Evmenia.DranoNo.Windows.Reports.XHS
{
    public class XHSSTO : XHSBase
    {
        private Dictionary<string, string> types;
        private Dictionary<string, string> payMethods;
        public override string Code
        {
            get
            {
                return "STO";
            }
        }

        public override string Name
        {
            get
            {
                return "申通快递";
            }
        }
        /// <summary>
        /// WpCode is a lowercase name that differs from Code; only CpCode reuses Code.
        /// </summary>
        public override string WpCode
        {
            get
            {
                return "shentong";
            }
        }
        public override string CpCode
        {
            get
            {
                return this.Code;
            }
        }

        public override string GetReportFile()
        {
            return "rptExpressXhs.xml";
        }
        public override Dictionary<string, string> ServiceTypes
        {
            get
            {
                // Created once and never filled here, so the carrier offers no product types. The
                // cached empty instance is returned on every read.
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
                // Also left empty: no payment methods are offered.
                if (payMethods == null)
                {
                    payMethods = new Dictionary<string, string>();
                }
                return payMethods;
            }
        }
        /// <summary>
        /// Each read builds new objects in a fixed order: insurance, then two on/off services.
        /// </summary>
        public override List<Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> ServiceInfos
        {
            get
            {
                List<Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> list = new List<Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain>();
                Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain business = new Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain();
                Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain attr = new Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain();
                //保价
                business = new Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain();
                business.Required = false;
                business.ServiceCode = "SVC-INSURE";
                business.ServiceName = "保价";
                business.ServiceAttributes = new List<Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain>();
                attr = new Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain();
                attr.AttributeCode = "value";
                // This insurance label gives the unit as yuan, while the KS carriers' insurance
                // labels give fen.
                attr.AttributeName = "保价金额(单位:元)";
                attr.AttributeType = "number";
                // The TypeDesc rule requires a number of at least 0.
                attr.TypeDesc = "{\"min\":0,\"required\":true,\"type\":\"number\"}";
                business.ServiceAttributes.Add(attr);
                list.Add(business);

                business = new Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain();
                business.Required = false;
                // This service and the next use a boolean "value" attribute and set no TypeDesc,
                // unlike the numeric insurance entry.
                business.ServiceCode = "SVC-AXPS";
                business.ServiceName = "申咚咚";
                business.ServiceAttributes = new List<Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain>();
                attr = new Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain();
                attr.AttributeCode = "value";
                attr.AttributeName = "申咚咚";
                attr.AttributeType = "boolean";
                business.ServiceAttributes.Add(attr);
                list.Add(business);

                business = new Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain();
                business.Required = false;
                business.ServiceCode = "SVC-FRESH";
                business.ServiceName = "生鲜件";
                business.ServiceAttributes = new List<Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain>();
                attr = new Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain();
                attr.AttributeCode = "value";
                attr.AttributeName = "生鲜件";
                attr.AttributeType = "boolean";
                business.ServiceAttributes.Add(attr);
                list.Add(business);
                // All three entries have Required set to false.
                return list;
            }
        }
        public override Entities.ExpressMessage ReBuildForm(Entities.ExpressMessage form)
        {
            // The form is returned unchanged.
            return form;
        }
    }
}
