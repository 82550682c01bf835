/*
 * Describes two carriers for the DY report family by overriding DYBase. Each one supplies fixed
 * codes, a display name, the report layout file, a lazily built table of service types and a list
 * of optional value-added services. Both use the same layout file. ReBuildForm hands the express
 * message back unchanged. ServiceTypes caches its dictionary in the types field on first read,
 * while ServiceInfos builds a fresh list on every read.
 */
using System.Collections.Generic;
using Top.Api.Response;

namespace Evmenia.DranoNo.Windows.Reports.DY
{
    /// <summary>
    /// Code and CpCode are two different fixed literals here, unlike DYSTO, where CpCode simply
    /// repeats Code.
    /// </summary>
    public class DYAne56:DYBase
    {
        /// <summary>
        /// Backing store for ServiceTypes; it stays null until the first read.
        /// </summary>
        Dictionary<string, string> types;

       public override string Code
        {
            get { return "DISTRIBUTOR_12017865"; }
        }

        public override string Name
        {
            get { return "安能快递"; }
        }

        public override string WpCode
        {
            get { return "annengwuliu"; }
        }

        public override string CpCode
        {
            get { return "2608021499_235"; }
        }

       public override string GetReportFile()
       {
           return "rptExpressDy.xml";
       }

       public override Dictionary<string, string> ServiceTypes
       {
           get
           {
               // Built once on first access; later reads return the same dictionary, so entries a
               // caller adds or removes stay for the life of this instance.
               if (types == null)
               {
                   types = new Dictionary<string, string>();
                   types[""] = "普通快递";
                   types["24"] = "标准快运";
                   types["546"] = "安心达";
                   types["23"] = "定时达";
                   types["270"] = "普惠达";
                   types["524"] = "MiNi电商小件";
                   types["95"] = "MiNi电商大件";
               }
               return types;
           }
       }

       public override List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> ServiceInfos
       {
           get
           {
               // A new list is made on each read, so a caller can edit it without affecting the
               // next read.
               List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> serviceInfos = new List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain>();

               CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain serviceInfo = new CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain();
               // Required is false, so this cash-on-delivery service is marked optional.
               serviceInfo.Required = false; serviceInfo.ServiceCode = "SVC-COD"; serviceInfo.ServiceName = "代收货款";
               serviceInfo.ServiceAttributes = new List<CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain>();
               CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain sadd = new CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain();
               // The label gives the unit as fen, so an attribute value of 1250 means 12.50 yuan;
               // TypeDesc is a JSON rule for a required number of at least 0.
               sadd.AttributeCode = "value"; sadd.AttributeName = "代收金额(单位:分)";
               sadd.AttributeType = "number"; sadd.TypeDesc = "{\"min\":0,\"required\":true,\"type\":\"number\"}";
               serviceInfo.ServiceAttributes.Add(sadd);
               serviceInfos.Add(serviceInfo);

               // The variables are pointed at new objects; the earlier ones are already in their
               // lists, so they keep their values.
               serviceInfo = new CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain();
               serviceInfo.Required = false; serviceInfo.ServiceCode = "SVC-INSURE"; serviceInfo.ServiceName = "保价服务";
               serviceInfo.ServiceAttributes = new List<CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain>();
               sadd = new CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain();
               sadd.AttributeCode = "value"; sadd.AttributeName = "保价金额(单位:分)";
               sadd.AttributeType = "number"; sadd.TypeDesc = "{\"min\":0,\"required\":true,\"type\":\"number\"}";
               serviceInfo.ServiceAttributes.Add(sadd);
               serviceInfos.Add(serviceInfo);

               return serviceInfos;
           }
       }

       /// <summary>
       /// Returns the same form instance untouched, so printing uses the message as given.
       /// </summary>
       public override Evmenia.DranoNo.Windows.Entities.ExpressMessage ReBuildForm(Evmenia.DranoNo.Windows.Entities.ExpressMessage form)
       {
           return form;
       }

    }

    public class DYSTO : DYBase
    {
        Dictionary<string, string> types;

        public override string Code
        {
            get { return "STO"; }
        }

        public override string Name
        {
            get { return "申通快递"; }
        }

        public override string WpCode
        {
            get { return "shentong"; }
        }

        /// <summary>
        /// CpCode repeats Code, so both give STO.
        /// </summary>
        public override string CpCode
        {
            get { return Code; }
        }

        public override string GetReportFile()
        {
            return "rptExpressDy.xml";
        }

        public override Dictionary<string, string> ServiceTypes
        {
            get
            {
                // Lazily built and cached like the DYAne56 table, but with only two entries.
                if (types == null)
                {
                    types = new Dictionary<string, string>();
                    types[""] = "普通快递";
                    types["FRESH_EXPRESS_TYPE"] = "生鲜件";
                }
                return types;
            }
        }

        public override List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> ServiceInfos
        {
            get
            {
                // Only the cash-on-delivery service is listed; no insurance entry is added, unlike
                // DYAne56.
                List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> serviceInfos = new List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain>();

                CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain serviceInfo = new CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain();
                serviceInfo.Required = false; serviceInfo.ServiceCode = "SVC-COD"; serviceInfo.ServiceName = "代收货款";
                serviceInfo.ServiceAttributes = new List<CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain>();
                CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain sadd = new CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain();
                sadd.AttributeCode = "value"; sadd.AttributeName = "代收金额(单位:分)";
                sadd.AttributeType = "number"; sadd.TypeDesc = "{\"min\":0,\"required\":true,\"type\":\"number\"}";
                serviceInfo.ServiceAttributes.Add(sadd);
                serviceInfos.Add(serviceInfo);

                return serviceInfos;
            }
        }

        public override Evmenia.DranoNo.Windows.Entities.ExpressMessage ReBuildForm(Evmenia.DranoNo.Windows.Entities.ExpressMessage form)
        {
            return form;
        }
        
    }


}
