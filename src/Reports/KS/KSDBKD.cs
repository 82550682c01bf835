/*
 * Describes one carrier to the KSBase reporting layer: its fixed codes and display name, the
 * shared KS layout file, the product types and payment methods a user can pick, and the optional
 * value-added services offered with a waybill request. ServiceTypes and PayMethods are built
 * lazily into per-instance dictionaries on first read, and the same instances are returned after
 * that, so entries a caller adds stay on this object. ServiceInfos instead builds fresh objects on
 * every read. ReBuildForm hands the form back unchanged.
 */
using System.Collections.Generic;
using Top.Api.Response;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.DataProviders;
using Top.Api.Util;
using Evmenia.DranoNo.Windows.Entities;


namespace Evmenia.DranoNo.Windows.Reports.KS
{
    public class KSDBKD : KSBase
    {
        /// <summary>
        /// Cache behind ServiceTypes; it stays null until that getter is first read.
        /// </summary>
        private Dictionary<string, string> types;
        /// <summary>
        /// Cache behind PayMethods, filled the same lazy way.
        /// </summary>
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
                return "DBKD";
            }
        }
        /// <summary>
        /// The carrier code doubles as the CP code, so changing Code changes both values.
        /// </summary>
        public override string CpCode
        {
            get
            {
                return this.Code;
            }
        }

        /// <summary>
        /// The other KS carrier in this document returns the same layout file, so edits to that
        /// layout affect both carriers.
        /// </summary>
        public override string GetReportFile()
        {
            return "rptExpressKs.xml";
        }
        public override Dictionary<string, string> ServiceTypes
        {
            get
            {
                // Filled only once per instance. The dictionary indexer overwrites a repeated key
                // instead of throwing, so a duplicated key below would quietly keep only the last
                // name.
                if (types == null)
                {
                    types = new Dictionary<string, string>();

                    // Keys are the product codes that get sent; values are the names shown to the
                    // user.
                    types["PACKAGE"] = "标准快递";
                    types["DEAP"]="特准快件";
                    types["TZKJC"]="特快专递";
                    types["TKDR"]="特快当日";
                    types["HKDJC"]="特快次日";
                    types["WXJTH"]="微小件特惠";
                    types["ZYSCZD"]="泡货特惠";
                    types["DSZH"]="重货特惠";
                    types["NZBRH"]="重包入户";
                    types["YTYDS"]="T3精准大票";
                    types["RCP"]="大件快递360";
                    types["XJTK"]="小件特快";
                    types["DJTK"]="大件特快";
                    types["XJBK"]="小件标快";
                    types["DJBK"]="大件标快";
                    types["XJTH"]="小件特惠";
                    types["DJTH"]="大件特惠";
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
                    payMethods = new Dictionary<string, string>();
                    // Payment codes differ between carriers: here "2" is sender pays and "1" is
                    // receiver pays, the reverse of the numbering in KSSF.
                    payMethods["2"] = "寄方付";
                    payMethods["1"] = "收方付(到付)";
                }
                return payMethods;
            }
        }
        /// <summary>
        /// Rebuilt on every read, so each caller gets its own list and objects and can edit them
        /// without affecting later reads.
        /// </summary>
        public override List<Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> ServiceInfos
        {
            get
            {
                List<Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> list = new List<Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain>();
                Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain business = new Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain();
                Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain attr = new Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain();
                //代收货款
                business.Required=false;
                // Each service carries one attribute coded "value"; its TypeDesc is a JSON rule
                // for a required number of at least 0. The label gives the unit as fen, so 12.50
                // yuan is entered as 1250.
                business.ServiceCode="COD";
                business.ServiceName="代收货款";
                business.ServiceAttributes = new List<Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain>();
                attr = new Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain();
                attr.AttributeCode = "value";
                attr.AttributeName = "代收金额(单位:分)";
                attr.AttributeType = "number";
                attr.TypeDesc = "{\"min\":0,\"required\":true,\"type\":\"number\"}";
                business.ServiceAttributes.Add(attr);
                list.Add(business);

                // Freight-collect service, with the same single-attribute shape as the COD entry.
                business = new Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain();
                business.Required = false;
                business.ServiceCode = "toPayment";
                business.ServiceName = "运费到付";
                business.ServiceAttributes = new List<Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain>();
                attr = new Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain();
                attr.AttributeCode = "value";
                attr.AttributeName = "运费金额(单位:分)";
                attr.AttributeType = "number";
                attr.TypeDesc = "{\"min\":0,\"required\":true,\"type\":\"number\"}";
                business.ServiceAttributes.Add(attr);
                list.Add(business);

                //保价
                business = new Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain();
                // All three services set Required to false, so a waybill can be requested with
                // none of them.
                business.Required = false;
                business.ServiceCode = "SVC-INSURE";
                business.ServiceName = "保价";
                business.ServiceAttributes = new List<Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain>();
                attr = new Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain();
                attr.AttributeCode = "value";
                attr.AttributeName = "保价金额(单位:分)";
                attr.AttributeType = "number";
                attr.TypeDesc = "{\"min\":0,\"required\":true,\"type\":\"number\"}";
                business.ServiceAttributes.Add(attr);
                list.Add(business);

                


                // The list always comes back in a fixed order: COD, freight collect, insurance.
                return list;
            }
        }
        /// <summary>
        /// No carrier-specific rewriting happens; the same form object is returned.
        /// </summary>
        public override Entities.ExpressMessage ReBuildForm(Entities.ExpressMessage form)
        {
            return form;
        }
    }
}
