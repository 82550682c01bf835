/*
 * Describes one carrier option for the KS report family by overriding members of KSBase. It gives
 * fixed identifiers, the report layout file, and a form hook that changes nothing. The
 * service-type and pay-method dictionaries are created empty on first read and then kept in
 * fields, so every caller shares one instance per object. ServiceInfos instead builds a fresh list
 * on each read. That list offers three optional services, each with one required numeric amount
 * given in fen.
 */
#region using
using System.Collections.Generic;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.DataProviders;
using Evmenia.DranoNo.DataProviders.Entities;
using ZedGraph;
using Jayrock.Json.Conversion;
using System.Web;
using Top.Api.Domain;
using Top.Api.Response;
using Top.Api.Request;
using System.Data.OleDb;
#endregion

namespace Evmenia.DranoNo.Windows.Reports.KS
{
   public class KSZTO:KSBase
    {
        #region 属性
        /// <summary>
        /// Stays null until ServiceTypes is first read; after that the getter returns this same
        /// dictionary, so entries a caller adds stay for the object's lifetime.
        /// </summary>
        private Dictionary<string, string> types;
        /// <summary>
        /// Lazily created by PayMethods in the same way as types; nothing here fills it, so it
        /// holds only what callers add.
        /// </summary>
        private Dictionary<string, string> payMethods; 
        
        #endregion
        
        #region override
        public override string Code
        {
            get { return "ZTO"; }
        }

        public override string Name
        {
            get { return "中通快递"; }
        }

        public override string WpCode
        {
            get { return "ZTO"; }
        }

        /// <summary>
        /// Returns Code rather than its own literal, so CpCode and Code both yield "ZTO"; editing
        /// Code changes both values.
        /// </summary>
        public override string CpCode
        {
            get { return Code; }
        }

        public override string GetReportFile()
        {
            return "rptExpressKs.xml";
        }

        /// <summary>
        /// 配送类型 key 值必须与 CainiaoWaybillIiSearch.ServiceInfos Code 值一致
        /// </summary>
        public override Dictionary<string, string> ServiceTypes
        {
            get
            {
                // The first read creates the dictionary and later reads reuse it, so this getter
                // never returns null.
                if (types == null)
                {
                    types = new Dictionary<string, string>();
                }
                return types;
            }
        }

        /// <summary>
        /// 付款方式 key 值必乡与 CainiaoWaybillIiSearch.ServiceInfos Code 值一致
        /// </summary>
        public override Dictionary<string, string> PayMethods
        {
            get
            {
                if (payMethods == null)
                {
                    payMethods = new Dictionary<string, string>();
                }
                return payMethods;
            }
        }
        /// <summary>
        /// 物流服务列表
        /// </summary>
        public override List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> ServiceInfos
        {
            get
            {
                // Built anew on every read, so changes a caller makes to the returned list or its
                // items are lost on the next read.
                List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> value = new List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain>();
                CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain s = new CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain();
                // The service itself is optional, but once chosen its "value" attribute is
                // mandatory, as the TypeDesc JSON below states.
                s.Required = false;
                s.ServiceCode = "COD";
                s.ServiceName = "代收货款";
                s.ServiceAttributes = new List<CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain>();
                CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain a = new CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain();
                a.AttributeCode = "value";
                a.AttributeName = "代收金额(单位:分)";
                a.AttributeType = "number";
                // JSON string read as a rule for the amount: a number, required, with a minimum of
                // 0. For example, 12.50 in yuan is entered as 1250 fen.
                a.TypeDesc = "{\"min\":0,\"required\":true,\"type\":\"number\"}";
                s.ServiceAttributes.Add(a);
                value.Add(s);
                // The list holds references, so s and a must point at new instances before being
                // changed; setting fields without new would overwrite the entry that was already
                // added.
                s = new CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain();
                s.Required = false;
                s.ServiceCode = "toPayment";
                s.ServiceName = "运费到付";
                s.ServiceAttributes = new List<CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain>();
                a = new CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain();
                a.AttributeCode = "value";
                a.AttributeName = "运费金额(单位:分)";
                a.AttributeType = "number";
                a.TypeDesc = "{\"min\":0,\"required\":true,\"type\":\"number\"}";
                s.ServiceAttributes.Add(a);
                value.Add(s);
                s = new CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain();
                s.Required = false;
                s.ServiceCode = "SVC-INSURE";
                s.ServiceName = "保价";
                s.ServiceAttributes = new List<CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain>();
                a = new CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain();
                a.AttributeCode = "value";
                a.AttributeName = "保价金额(单位:分)";
                a.AttributeType = "number";
                a.TypeDesc = "{\"min\":0,\"required\":true,\"type\":\"number\"}";
                s.ServiceAttributes.Add(a);
                value.Add(s);

                return value;
            }
        }

        /// <summary>
        /// Returns the same instance it was given, unchanged, so the carrier adds no changes to the
        /// form.
        /// </summary>
        public override ExpressMessage ReBuildForm(ExpressMessage form)
        {
            return form;
        } 
        #endregion
    }
}
