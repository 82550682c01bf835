/*
 * Declares one XHSBase carrier: its codes, display name and report file, a fixed map of 14
 * service-type codes to display names, an empty pay-method map, and two optional services. Both
 * dictionaries are built once on first read and then reused. ServiceInfos is rebuilt on every
 * read. ReBuildForm does not change the message.
 */
using System.Collections.Generic;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.DataProviders;
using System.Web.Script.Serialization;
using ThoughtWorks.QRCode.Codec;
using System.Data.SqlClient;
using FastReport;
using System.Windows.Forms;
using Newtonsoft.Json;

namespace Evmenia.DranoNo.Windows.Reports.XHS
{
    public class XHSJDKD : XHSBase
    {
        /// <summary>
        /// Filled with all 14 entries the first time ServiceTypes is read. Later reads return the
        /// same dictionary, including any edits a caller made.
        /// </summary>
        private Dictionary<string, string> types;
        /// <summary>
        /// Created empty on first read of PayMethods and kept for the instance.
        /// </summary>
        private Dictionary<string, string> payMethods;

        #region 基本信息属性重载
        public override string Code
        {
            get { return "JDKD"; }
        }

        public override string Name
        {
            get { return "京东快递"; }
        }

        public override string WpCode
        {
            get { return "jd"; }
        }

        public override string CpCode
        {
            // Returns Code, so CpCode equals "JDKD", while WpCode is a separate value.
            get { return this.Code; }
        }
        #endregion

        public override string GetReportFile()
        {
            return "rptExpressXhs.xml";
        }

        public override Dictionary<string, string> ServiceTypes
        {
            get
            {
                if (this.types == null)
                {
                    // Keys are the service codes and values are the display names. Because the
                    // dictionary indexer is used, a repeated key would overwrite the earlier entry
                    // instead of throwing.
                    this.types = new Dictionary<string, string>();
                    this.types["ed-m-0059"] = "电商特惠";
                    this.types["ed-m-0019"] = "特惠小件";
                    this.types["ed-m-0001"] = "特惠送";
                    this.types["ed-m-0002"] = "特快送";
                    this.types["LL-HD-M"] = "生鲜惠达";
                    this.types["LL-SD-M"] = "生鲜特快";
                    this.types["ed-m-0012"] = "特惠包裹";
                    this.types["fr-m-0017"] = "特惠专配";
                    this.types["fr-m-0004"] = "特快重货";
                    this.types["fr-m-0001"] = "特快零担";
                    this.types["fr-m-0002"] = "特惠重货";
                    this.types["ed-m-0017"] = "函速达";
                    this.types["ll-m-0015"] = "冷链专送";
                    this.types["md-m-0005"] = "医药专送";
                }
                return this.types;
            }
        }

        public override Dictionary<string, string> PayMethods
        {
            get 
            {
                if (this.payMethods == null)
                {
                    this.payMethods = new Dictionary<string, string>();
                }
                return this.payMethods;
            }
        }

        /// <summary>
        /// Returns a new list of two optional services on each read.
        /// </summary>
        public override List<Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> ServiceInfos
        {
            get 
            {
                List<Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> result = new List<Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain>();
                Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain si = new Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain();
                Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain sa = new Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain();

                si = new Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain();
                si.Required = false;
                si.ServiceCode = "SVC-INSURE";
                si.ServiceName = "保价";
                si.ServiceAttributes = new List<Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain>();
                sa = new Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain();
                sa.AttributeCode = "value";
                // Unlike every other carrier shown, which gives insured amounts in fen, this
                // attribute name gives the unit as yuan, so 300 yuan is entered as 300.
                sa.AttributeName = "保价金额(单位:元)";
                sa.AttributeType = "number";
                sa.TypeDesc = "{\"min\":0,\"required\":true,\"type\":\"number\"}";
                si.ServiceAttributes.Add(sa);
                result.Add(si);

                si = new Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain();
                si.Required = false;
                si.ServiceCode = "SVC-FRESH";
                si.ServiceName = "温层服务";
                si.ServiceAttributes = new List<Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain>();
                sa = new Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain();
                sa.AttributeCode = "value";
                sa.AttributeName = "生鲜温层";
                // An enum attribute whose TypeDesc lists eight allowed keys, from usual to
                // medicalUsual, each with its display text. A value is required.
                sa.AttributeType = "enum";
                sa.TypeDesc = "{\"desc\":{\"usual\":\"生鲜常温\",\"common\":\"生鲜普通\",\"alive\":\"生鲜鲜活\",\"control\":\"生鲜控温\",\"cold\":\"生鲜冷藏\",\"freezing\":\"生鲜冷冻\",\"deepCool\":\"生鲜深冷\",\"medicalUsual\":\"医药常温\"},\"required\":true,\"type\":\"enum\"}";
                si.ServiceAttributes.Add(sa);
                result.Add(si);

                return result; 
            }
        }

        #region 表单重排（快递单解析协议执行后要执行该方法，为各快递公司对表单二次加工用，根据具体业务场景调整）
        /// <summary>
        /// 快递单表单重排（表单二次加工）
        /// </summary>
        /// <param name="form"></param>
        /// <returns></returns>
        public override ExpressMessage ReBuildForm(ExpressMessage form)
        {
            // Returns the same instance unchanged.
            return form;
        }
        #endregion
    }
}
