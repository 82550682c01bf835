/*
 * Declares one WXBase carrier. Code and CpCode share one value, while WpCode differs. The
 * service-type and pay-method maps are both created empty on first read and kept per instance, and
 * ServiceInfos is always an empty list. ReBuildForm returns the message unchanged, so this carrier
 * adds nothing to the shared printing path beyond its codes and the rptExpressWx.xml report file.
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

namespace Evmenia.DranoNo.Windows.Reports.WX
{
    public class WXJTSD : WXBase
    {
        /// <summary>
        /// Null until ServiceTypes is read, then one empty dictionary reused for the rest of the
        /// instance's life.
        /// </summary>
        private Dictionary<string, string> types;
        /// <summary>
        /// Works the same way as types, but for PayMethods.
        /// </summary>
        private Dictionary<string, string> payMethods;

        #region 基本信息属性重载
        public override string Code
        {
            get { return "LB"; }
        }

        public override string Name
        {
            get { return "极兔速递"; }
        }

        public override string WpCode
        {
            get { return "JTSD"; }
        }

        public override string CpCode
        {
            // Follows Code, so CpCode is also "LB", while WpCode stays separate.
            get { return this.Code; }
        }
        #endregion

        public override string GetReportFile()
        {
            return "rptExpressWx.xml";
        }

        public override Dictionary<string, string> ServiceTypes
        {
            get { 
                if (this.types == null)
                {
                    this.types = new Dictionary<string, string>();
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
        /// Returns a new, empty list on every read, so this carrier offers no value-added services.
        /// Callers that add to the result do not affect later reads.
        /// </summary>
        public override List<Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> ServiceInfos       
        {
            get 
            {
                List<Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> result = new List<Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain>();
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
            // Returns the parsed message unchanged.
            return form;
        }
        #endregion
    }
}
