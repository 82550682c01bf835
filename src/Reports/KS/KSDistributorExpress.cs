/*
 * Defines two carriers for the KS report family, KSZJS and KSZYKD, which differ only in Code, Name
 * and WpCode. Each reuses Code as CpCode, shares one layout file and lazily creates empty
 * ServiceTypes and PayMethods dictionaries. On every read, each builds a list of three optional
 * value-added services: cash on delivery, freight collect and insurance. ReBuildForm passes the
 * express message through unchanged.
 */
using System.Collections.Generic;
using Top.Api.Response;
using System.Web.Services.Protocols;
using System.Web;

namespace Evmenia.DranoNo.Windows.Reports.KS
{
    /// <summary>
    /// Differs from KSZYKD only in Code, Name and WpCode, so a change to shared behavior has to be
    /// made in both classes to keep them alike.
    /// </summary>
    public class KSZJS : KSBase
    {
        /// <summary>
        /// Backing store for ServiceTypes; it stays null until that property is first read.
        /// </summary>
        private Dictionary<string, string> types;
        /// <summary>
        /// Backing store for PayMethods, filled in the same lazy way.
        /// </summary>
        private Dictionary<string, string> payMethods;

        public override string Code
        {
            get { return "ZJS"; }
        }

        public override string Name
        {
            get { return "宅急送"; }
        }

        public override string WpCode
        {
            get { return "ZHAIJISONG"; }
        }

        public override string CpCode
        {
            // Returns Code, so CpCode and Code are both ZJS.
            get { return this.Code; }
        }

        public override string GetReportFile()
        {
            return "rptExpressKs.xml";
        }

        public override Dictionary<string, string> ServiceTypes
        {
            get 
            {
                // Created on first read and never filled here, so the table is empty; later reads
                // return that same instance, and entries a caller adds persist.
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
                // Same lazy pattern as ServiceTypes: one empty dictionary, created once and
                // reused.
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
                // Each read builds a new list holding three services in fixed order: COD,
                // FREIGHT_COLLECT, then SVC-INSURE. Edits to it do not carry over to the next
                // read.
                List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> serviceInfos = new List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain>();

                CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain serviceInfo = new CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain();
                // The cash-on-delivery code is COD here, while the DY carriers use SVC-COD for the
                // same service name.
                serviceInfo.Required = false; serviceInfo.ServiceCode = "COD"; serviceInfo.ServiceName = "代收货款";
                serviceInfo.ServiceAttributes = new List<CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain>();
                CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain sadd = new CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain();
                // The label gives the unit as fen, so a value of 500 means 5.00 yuan; TypeDesc is
                // a JSON rule for a required number of at least 0.
                sadd.AttributeCode = "value"; sadd.AttributeName = "代收金额(单位:分)";
                sadd.AttributeType = "number"; sadd.TypeDesc = "{\"min\":0,\"required\":true,\"type\":\"number\"}";
                serviceInfo.ServiceAttributes.Add(sadd);
                serviceInfos.Add(serviceInfo);

                // serviceInfo and sadd now point to fresh objects, so the entries already added
                // keep their values.
                serviceInfo = new CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain();
                // Freight collect means the receiver pays the freight; its attribute holds that
                // amount, also in fen.
                serviceInfo.Required = false; serviceInfo.ServiceCode = "FREIGHT_COLLECT"; serviceInfo.ServiceName = "运费到付";
                serviceInfo.ServiceAttributes = new List<CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain>();
                sadd = new CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain();
                sadd.AttributeCode = "value"; sadd.AttributeName = "运费金额(单位:分)";
                sadd.AttributeType = "number"; sadd.TypeDesc = "{\"min\":0,\"required\":true,\"type\":\"number\"}";
                serviceInfo.ServiceAttributes.Add(sadd);
                serviceInfos.Add(serviceInfo);

                serviceInfo = new CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain();
                // Insurance keeps the SVC-INSURE code shared with DY; its attribute is the insured
                // amount in fen.
                serviceInfo.Required = false; serviceInfo.ServiceCode = "SVC-INSURE"; serviceInfo.ServiceName = "保价";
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
        /// Returns the same form object, so the express message prints as given.
        /// </summary>
        public override Evmenia.DranoNo.Windows.Entities.ExpressMessage ReBuildForm(Evmenia.DranoNo.Windows.Entities.ExpressMessage form)
        {
            return form;
        }
    }

    /// <summary>
    /// Mirror of KSZJS: only Code, Name and WpCode differ.
    /// </summary>
    public class KSZYKD : KSBase
    {
        private Dictionary<string, string> types;
        private Dictionary<string, string> payMethods;

        public override string Code
        {
            get { return "ZYKD"; }
        }

        public override string Name
        {
            get { return "众邮快递"; }
        }

        public override string WpCode
        {
            get { return "ZHONGYOUKD"; }
        }

        public override string CpCode
        {
            // Returns Code, so CpCode is ZYKD.
            get { return this.Code; }
        }

        public override string GetReportFile()
        {
            return "rptExpressKs.xml";
        }

        public override Dictionary<string, string> ServiceTypes
        {
            get
            {
                // Built empty on first read and then reused, as in KSZJS.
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
                // Also empty, and cached after the first read.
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
                // Builds the same three optional services in the same order as KSZJS, anew on each
                // read.
                List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> serviceInfos = new List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain>();

                CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain serviceInfo = new CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain();
                serviceInfo.Required = false; serviceInfo.ServiceCode = "COD"; serviceInfo.ServiceName = "代收货款";
                serviceInfo.ServiceAttributes = new List<CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain>();
                CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain sadd = new CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain();
                sadd.AttributeCode = "value"; sadd.AttributeName = "代收金额(单位:分)";
                sadd.AttributeType = "number"; sadd.TypeDesc = "{\"min\":0,\"required\":true,\"type\":\"number\"}";
                serviceInfo.ServiceAttributes.Add(sadd);
                serviceInfos.Add(serviceInfo);

                serviceInfo = new CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain();
                serviceInfo.Required = false; serviceInfo.ServiceCode = "FREIGHT_COLLECT"; serviceInfo.ServiceName = "运费到付";
                serviceInfo.ServiceAttributes = new List<CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain>();
                sadd = new CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain();
                sadd.AttributeCode = "value"; sadd.AttributeName = "运费金额(单位:分)";
                sadd.AttributeType = "number"; sadd.TypeDesc = "{\"min\":0,\"required\":true,\"type\":\"number\"}";
                serviceInfo.ServiceAttributes.Add(sadd);
                serviceInfos.Add(serviceInfo);

                serviceInfo = new CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain();
                // Required is false on all three entries, so none of these services is marked
                // mandatory.
                serviceInfo.Required = false; serviceInfo.ServiceCode = "SVC-INSURE"; serviceInfo.ServiceName = "保价";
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
        /// Passes the form through untouched.
        /// </summary>
        public override Evmenia.DranoNo.Windows.Entities.ExpressMessage ReBuildForm(Evmenia.DranoNo.Windows.Entities.ExpressMessage form)
        {
            return form;
        }
    }
}
