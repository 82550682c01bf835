/*
 * Describes one carrier for the KS report family: its identifying codes, the shared KS label
 * template, empty service-type and payment-method tables, and three optional value-added services.
 * Code, WpCode and CpCode are three separate literals, none derived from another. ReBuildForm
 * hands the form back untouched.
 */
using System.Collections.Generic;

namespace Evmenia.DranoNo.Windows.Reports.KS
{
    using Evmenia.DranoNo;
    using Evmenia.DranoNo.DataProviders;
    using Evmenia.DranoNo.DataProviders.Entities;
    using Evmenia.DranoNo.Windows;
    using Evmenia.DranoNo.Windows.Entities;
    using System.Windows.Forms;
    using System.Data.SQLite;
    using FastReport;
    using Top.Api;
    using Top.Api.Response;
    using Top.Api.Domain;

    public class KSDN : KSBase
    {
      /// <summary>
      /// Both dictionaries are created empty on first read and then kept for the life of the
      /// object.
      /// </summary>
      private Dictionary<string, string> types;
        private Dictionary<string, string> payMethods;

        public override string Code
        {
            get
            {
                // An opaque identifier used as is; it is not tied to WpCode or CpCode.
                return "DISTRIBUTOR_13503931";
            }
        }

        public override string Name
        {
            get
            {
                return "丹鸟";
            }
        }

        public override string WpCode
        {
            get
            {
                return "DANNIAO";
            }
        }

        /// <summary>
        /// Not derived from Code, unlike the classes here whose CpCode returns Code.
        /// </summary>
        public override string CpCode
        {
            get
            {
                return "CP570969";
            }
        }

        public override string GetReportFile()
        {
          // Same template file as the other KS carriers in this set.
          return "rptExpressKs.xml";
        }

        public override Dictionary<string, string> ServiceTypes
        {
            get
            {
              // Stays empty unless a caller adds entries; the same instance is returned on every
              // read, so additions persist.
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
              // Created lazily like ServiceTypes and likewise empty.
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
                // Rebuilt on each read, so callers get independent objects; the entries come in
                // the order COD, SVC_EXPENSIVE, VALUE_INSURED.
                List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> list = new List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain>();

                CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain serviceInfo = new CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain();

                //代收货款
                /*{"min":0,"required":true,"type":"number"}*/
                serviceInfo.Required = false;
                // Optional service whose value attribute, once chosen, must be a number of at
                // least 0 in fen, so 1999 means 19.99 yuan.
                serviceInfo.ServiceCode = "COD";
                serviceInfo.ServiceName = "代收货款";
                serviceInfo.ServiceAttributes = new List<CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain>();
                CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain serviceAttr = new CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain();
                serviceAttr.AttributeCode = "value";
                serviceAttr.AttributeName = "代收金额(单位:分)";
                serviceAttr.AttributeType = "number";
                serviceAttr.TypeDesc = "{\"min\":0,\"required\":true,\"type\":\"number\"}";
                serviceInfo.ServiceAttributes.Add(serviceAttr);
                list.Add(serviceInfo);

                // 贵品服务
                serviceInfo = new CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain();
                serviceInfo.Required = false;
                serviceInfo.ServiceCode = "SVC_EXPENSIVE";
                serviceInfo.ServiceName = "贵品";
                serviceInfo.ServiceAttributes = new List<CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain>();
                // A boolean flag with no TypeDesc set, unlike the two amount attributes.
                serviceAttr = new CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain();
                serviceAttr.AttributeCode = "value";
                serviceAttr.AttributeName = "是否贵品";
                serviceAttr.AttributeType = "boolean";
                serviceInfo.ServiceAttributes.Add(serviceAttr);
                list.Add(serviceInfo);

                // 保价服务
                serviceInfo = new CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain();
                serviceInfo.Required = false;
                // Uses a different code from the SVC-INSURE that other carriers here use for the
                // same label.
                serviceInfo.ServiceCode = "VALUE_INSURED";
                serviceInfo.ServiceName = "保价";
                serviceInfo.ServiceAttributes = new List<CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain>();
                serviceAttr = new CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain();
                serviceAttr.AttributeCode = "value";
                serviceAttr.AttributeName = "保价金额(单位:分)";
                serviceAttr.AttributeType = "number";
                serviceAttr.TypeDesc = "{\"min\":0,\"required\":true,\"type\":\"number\"}";
                serviceInfo.ServiceAttributes.Add(serviceAttr);
                list.Add(serviceInfo);

                return list;
            }
        }

        public override ExpressMessage ReBuildForm(ExpressMessage form)
        {

          // Returns the form unchanged.
          return form;
        }
    }
}
