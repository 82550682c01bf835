/*
 * Printer profile for code "EYB" whose CpCode is Code itself, rendered with rptExpressXhs.xml. It
 * offers two pay methods and one optional cash-on-delivery service with an amount attribute, and
 * returns forms unchanged.
 */
using System.Collections.Generic;
using Top.Api.Response;

namespace Evmenia.DranoNo.Windows.Reports.XHS
{
    public class XHSEYB : XHSBase
    {
        private Dictionary<string, string> types;
        private Dictionary<string, string> payMethods;

        public override string Code
        {
            get { return "EYB"; }
        }

        public override string Name
        {
            get { return "邮政电商标快"; }
        }

        public override string WpCode
        {
            get { return "youzhengbiaokuai"; }
        }

        public override string CpCode
        {
            get { return Code; }
        }

        public override string GetReportFile()
        {
            return "rptExpressXhs.xml";
        }

        public override Dictionary<string, string> ServiceTypes
        {
            get 
            {
                if (types == null)
                {
                    // Created empty once and reused, so this carrier lists no service types.
                    types = new Dictionary<string, string>();
                }

                return types;
            }
        }

        public override Dictionary<string, string> PayMethods
        {
            get
            {
                if (payMethods == null)
                {
                    // Filled once on first read with keys "1" (sender pays) and "2" (pay on
                    // delivery); the same dictionary is returned afterwards.
                    payMethods = new Dictionary<string, string>();
                    payMethods["1"] = "寄付";
                    payMethods["2"] = "到付";
                }

                return payMethods;
            }
        }

        /// <summary>
        /// 获取服务类型对象
        /// </summary>
        public override List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> ServiceInfos
        {
            get
            {
                // Rebuilt on every read: one service, SVC-COD, marked not required, carrying a
                // single numeric attribute "value" for the collected amount in yuan.
                List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> list = new List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain>();
                CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain si = new CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain();
                si.Required = false;
                si.ServiceCode = "SVC-COD";
                si.ServiceName = "代收货款";
                si.ServiceAttributes = new List<CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain>();
                CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain sa = new CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain();
                sa.AttributeCode = "value";
                sa.AttributeName = "代收金额(单位:元)";
                sa.AttributeType = "number";
                // TypeDesc is a JSON constraint meaning the amount is a number of at least 0 and
                // must be filled in when the service is chosen.
                sa.TypeDesc = "{\"min\":0,\"required\":true,\"type\":\"number\"}";
                si.ServiceAttributes.Add(sa);
                list.Add(si);
               
                return list;
            }
        }

        public override Entities.ExpressMessage ReBuildForm(Entities.ExpressMessage form)
        {
            // No carrier-specific rewrite; the form passes through.
            return form;
        }
    }
}
