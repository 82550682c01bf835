/*
 * Gives the constants for one KSBase carrier, where Code, WpCode and CpCode are all the same
 * string. It exposes a two-entry service-type map, an empty pay-method map and three optional
 * services whose amounts are in fen. Both dictionaries are created on first read and kept per
 * instance. ReBuildForm returns the message unchanged.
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

namespace Evmenia.DranoNo.Windows.Reports.KS
{
    public class KSSTO : KSBase
    {
        /// <summary>
        /// Filled once, on the first read of ServiceTypes, and then returned as is. Caller edits
        /// persist for this instance.
        /// </summary>
        private Dictionary<string, string> types;
        /// <summary>
        /// Created empty on first read of PayMethods and reused after that.
        /// </summary>
        private Dictionary<string, string> payMethods;

        #region 基本信息属性重载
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
            get { return "STO"; }
        }

        public override string CpCode
        {
            // Returns Code, so changing Code changes CpCode too.
            get { return this.Code; }
        }
        #endregion

        public override string GetReportFile()
        {
            return "rptExpressKs.xml";
        }

        public override Dictionary<string, string> ServiceTypes
        {
            get
            {
                // The entries are added only inside this null check, so they are written once per
                // instance. They are not restored if a caller removes them later.
                if (this.types == null)
                {
                    this.types = new Dictionary<string, string>();
                    // An empty-string key is mapped to 标准快件, so looking up a blank service type
                    // finds an entry.
                    this.types[""] = "标准快件";
                    this.types["FRESH_EXPRESS_TYPE"] = "生鲜件";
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
        /// Builds a new list on each read. The service codes here are COD and FREIGHT_COLLECT, not
        /// the SVC-COD used by the DY carriers, alongside SVC-INSURE. Every value attribute is a
        /// required number of at least 0, in fen; for example, 8 yuan of freight collect is 800.
        /// </summary>
        public override List<Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> ServiceInfos
        {
            get 
            {
                List<Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> result = new List<Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain>();
                Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain si = new Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain();
                si.Required = false;
                si.ServiceCode = "COD";
                si.ServiceName = "代收货款";
                si.ServiceAttributes = new List<Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain>();
                Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain sa = new Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain();
                sa.AttributeCode = "value";
                sa.AttributeName = "代收金额(单位:分)";
                sa.AttributeType = "number";
                sa.TypeDesc = "{\"min\":0,\"required\":true,\"type\":\"number\"}";
                si.ServiceAttributes.Add(sa);
                result.Add(si);

                si = new Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain();
                si.Required = false;
                si.ServiceCode = "FREIGHT_COLLECT";
                si.ServiceName = "运费到付";
                si.ServiceAttributes = new List<Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain>();
                sa = new Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain();
                sa.AttributeCode = "value";
                sa.AttributeName = "运费金额(单位:分)";
                sa.AttributeType = "number";
                sa.TypeDesc = "{\"min\":0,\"required\":true,\"type\":\"number\"}";
                si.ServiceAttributes.Add(sa);
                result.Add(si);

                si = new Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain();
                si.Required = false;
                si.ServiceCode = "SVC-INSURE";
                si.ServiceName = "保价";
                si.ServiceAttributes = new List<Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain>();
                sa = new Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain();
                sa.AttributeCode = "value";
                sa.AttributeName = "保价金额(单位:分)";
                sa.AttributeType = "number";
                sa.TypeDesc = "{\"min\":0,\"required\":true,\"type\":\"number\"}";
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
            // Returns the same message without changes.
            return form;
        }
        #endregion
    }
}
