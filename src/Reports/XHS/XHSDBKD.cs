/*
 * Describes one carrier for the XHS report family: its identifying codes, the XHS label template,
 * a fixed table of seventeen service types, an empty payment-method table, and a single optional
 * insurance service whose amount is in yuan. The service-type keys and labels match DYDBKD's table
 * entry for entry. ReBuildForm returns the form untouched.
 */
namespace Evmenia.DranoNo.Windows.Reports.XHS
{
    using Evmenia.DranoNo;
    using Evmenia.DranoNo.DataProviders;
    using Evmenia.DranoNo.DataProviders.Entities;
    using Evmenia.DranoNo.Windows;
    using Evmenia.DranoNo.Windows.Entities;
    using System.Windows.Forms;
    using System.Collections.Generic;
    using System.Data.SQLite;
    using FastReport;
    using Top.Api;
    using Top.Api.Response;
    using Top.Api.Domain;

    public class XHSDBKD : XHSBase
    {
      /// <summary>
      /// Created on first read by ServiceTypes and PayMethods and kept for this object.
      /// </summary>
      private Dictionary<string, string> types;
        private Dictionary<string, string> payMethods;

        public override string Code
        {
            get
            {
                return "DBKD";
            }
        }

        public override string Name
        {
            get
            {
                return "德邦快递";
            }
        }

        public override string WpCode
        {
            get
            {
                return "debangwuliu";
            }
        }

        public override string CpCode {
            get {
                // Follows Code, so both read DBKD.
                return Code;
            }
        }

        public override string GetReportFile()
        {
          // The XHS template, shared with XHSYTO.
          return "rptExpressXhs.xml";
        }

        public override Dictionary<string, string> ServiceTypes
        {
            get
            {
              // Filled only on the first read; later reads get the same dictionary, so a caller's
              // edits persist across reads.
              if (types == null)
                {
                    types = new Dictionary<string, string>();
                    // The keys are unique; if one were repeated, indexer assignment would
                    // overwrite the earlier entry instead of throwing.
                    types["PACKAGE"] = "标准快递";
                    types["DEAP"] = "特准快件";
                    types["TZKJC"] = "特快专递";
                    types["TKDR"] = "特快当日";
                    types["HKDJC"] = "特快次日";
                    types["WXJTH"] = "微小件特惠";
                    types["ZYSCZD"] = "泡货特惠";
                    types["DSZH"] = "重货特惠";
                    types["NZBRH"] = "重包入户";
                    types["YTYDS"] = "T3精准大票";
                    types["RCP"] = "大件快递360";
                    types["XJTK"] = "小件特快";
                    types["DJTK"] = "大件特快";
                    types["XJBK"] = "小件标快";
                    types["DJBK"] = "大件标快";
                    types["XJTH"] = "小件特惠";
                    types["DJTH"] = "大件特惠";
                }
                return types;
            }
        }

        public override Dictionary<string, string> PayMethods
        {
            get
            {
              // Left empty; it is created so that callers never get null.
              if (payMethods == null)
                {
                    payMethods = new Dictionary<string, string>();
                }
              return payMethods;
            }
        }

        public override List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> ServiceInfos {
            get {
                // Rebuilt on every read, with one entry.
                List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> list = new List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain>();

                // 保价
                /*{"min":0,"required":true,"type":"number"}*/
                CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain info = new CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain();
                CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain attr = new CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain();
                info = new CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain();
                info.Required = false;
                // Uses its own service and attribute codes, insurance and insuranceValue, where
                // the DY and KS classes use codes such as SVC-INSURE with the attribute value.
                info.ServiceCode = "insurance";
                info.ServiceName = "保价";
                info.ServiceAttributes = new List<CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain>();
                attr = new CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain();
                attr.AttributeCode = "insuranceValue";
                // The unit here is yuan, not fen: 50 means 50 yuan, where the fen-based entries
                // elsewhere would need 5000.
                attr.AttributeName = "保价金额(单位:元)";
                attr.AttributeType = "number";
                attr.TypeDesc = "{\"min\":0,\"required\":true,\"type\":\"number\"}";
                info.ServiceAttributes.Add(attr);
                list.Add(info);

                return list;
            }
        }

        public override ExpressMessage ReBuildForm(ExpressMessage form)
        {
            
            // Returns the form as it was passed in.
            return form;
        }
    }
}
