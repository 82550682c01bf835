/*
 * Describes one carrier for the KS report family with the same three value-added services as KSEYB
 * (COD, toPayment, SVC-INSURE), empty service-type and payment-method tables, and the shared KS
 * template. CpCode returns Code, so the two always match. Code is the literal LB, the same text
 * PDDLBEX uses, so it does not by itself tell carriers apart across report families. ReBuildForm
 * returns the form unchanged.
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

    public class KSJTSD : KSBase
    {
      /// <summary>
      /// Created empty by the two properties below and reused afterwards.
      /// </summary>
      private Dictionary<string, string> types;
        private Dictionary<string, string> payMethods;

        public override string Code
        {
            get
            {
                return "LB";
            }
        }

        public override string Name
        {
            get
            {
                return "极兔速递";
            }
        }

        public override string WpCode
        {
            get
            {
                // Independent of Code and CpCode.
                return "JT";
            }
        }

        public override string CpCode
        {
            get
            {
                // Returns Code, so editing Code's literal changes both.
                return Code;
            }
        }

        /// <summary>
        /// Same template file as KSDN and KSEYB.
        /// </summary>
        public override string GetReportFile()
        {
          return "rptExpressKs.xml";
        }

        public override Dictionary<string, string> ServiceTypes
        {
            get
            {
              // Only creates the dictionary; nothing adds entries here, so an unmodified instance
              // reads as empty.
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
              // Same pattern as ServiceTypes.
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
                // Built anew on each read, so callers get independent lists and entries.
                List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> list = new List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain>();

                CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain serviceInfo = new CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain();

                //代收货款
                /*{"min":0,"required":true,"type":"number"}*/
                serviceInfo.Required = false;
                // Optional service; once chosen, its value must be a number of at least 0 in fen,
                // so 800 stands for 8.00 yuan.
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

                //运费到付
                serviceInfo = new CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain();
                serviceInfo.Required = false;
                // toPayment carries the freight amount, which is required and non-negative, in
                // fen.
                serviceInfo.ServiceCode = "toPayment";
                serviceInfo.ServiceName = "运费到付";
                serviceInfo.ServiceAttributes = new List<CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain>();
                // A fresh attribute object; reusing the previous one would make both services
                // share it.
                serviceAttr = new CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain();
                serviceAttr.AttributeCode = "value";
                serviceAttr.AttributeName = "运费金额(单位:分)";
                serviceAttr.AttributeType = "number";
                serviceAttr.TypeDesc = "{\"min\":0,\"required\":true,\"type\":\"number\"}";
                serviceInfo.ServiceAttributes.Add(serviceAttr);
                list.Add(serviceInfo);

                // 保价
                /*{"min":0,"required":true,"type":"number"}*/
                serviceInfo = new CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain();
                serviceInfo.Required = false;
                // The insurance entry; its amount is in fen like the others.
                serviceInfo.ServiceCode = "SVC-INSURE";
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

          // No reshaping: the given form is returned as is.
          return form;
        }
    }
}
