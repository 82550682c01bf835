/*
 * Supplies the fixed settings for one carrier built on DYBase: its codes, display name and report
 * file, an empty service-type map, and two optional value-added services. ReBuildForm returns the
 * parsed message as it is. The only state is the service-type dictionary, which is created on
 * first use.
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

namespace Evmenia.DranoNo.Windows.Reports.DY
{
    public class DYDN : DYBase
    {
        /// <summary>
        /// Created on the first read of ServiceTypes and reused after that, so entries a caller
        /// adds stay on this instance. This class adds none.
        /// </summary>
        private Dictionary<string, string> types;

        public override string Code
        {
            get { return "DISTRIBUTOR_13503931"; }
        }

        public override string Name
        {
            get { return "菜鸟速递"; }
        }

        public override string WpCode
        {
            get { return "danniao"; }
        }

        /// <summary>
        /// CpCode is a separate constant from Code here; it is not derived from Code.
        /// </summary>
        public override string CpCode
        {
            get { return "CP570969"; }
        }

        public override string GetReportFile()
        {
            // DYKYSY returns this same report file name.
            return "rptExpressDy.xml";
        }

        public override Dictionary<string, string> ServiceTypes
        {
            get
            {
                if (this.types == null)
                {
                    this.types = new Dictionary<string, string>();
                }
                return this.types;
            }
        }

        /// <summary>
        /// A new list is built on every read, so callers can change the result without affecting
        /// later reads. It offers SVC-COD and SVC-INSURE, both optional. Each has one required
        /// numeric attribute named value, with a minimum of 0 in TypeDesc. The attribute names give
        /// the unit as fen, so 12.50 yuan is sent as 1250.
        /// </summary>
        public override List<Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> ServiceInfos
        {
            get
            {
                List<Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> result = new List<Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain>();
                Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain si = new Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain();
                si.Required = false;
                si.ServiceCode = "SVC-COD";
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
                si.ServiceCode = "SVC-INSURE";
                si.ServiceName = "保价服务";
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
            // Returns the same instance unchanged; no fields are rewritten for this carrier.
            return form;
        }
        #endregion
    }
}
