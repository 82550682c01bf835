/*
 * Declares one PDDBase carrier as constants: Code and CpCode are one value, WpCode is a different
 * string, and the report file is rptExpressPdd.xml. ReBuildForm passes the message through.
 */
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.DataProviders;
using System.Web.Script.Serialization;
using ThoughtWorks.QRCode.Codec;
using System.Data.SqlClient;
using FastReport;
using System.Windows.Forms;

namespace Evmenia.DranoNo.Windows.Reports.PDD
{
    public class PDDPOSTB : PDDBase
    {
        #region 基本信息属性重载
        public override string Code
        {
            get { return "POSTB"; }
        }

        public override string Name
        {
            get { return "邮政快递包裹"; }
        }

        public override string WpCode
        {
            // WpCode is a separate value and is not derived from Code, unlike CpCode below.
            get { return "YZXB"; }
        }

        public override string CpCode
        {
            // Mirrors Code, so the two always match.
            get { return this.Code; }
        }
        #endregion

        public override string GetReportFile()
        {
            return "rptExpressPdd.xml";
        }

        #region 表单重排（快递单解析协议执行后要执行该方法，为各快递公司对表单二次加工用，根据具体业务场景调整）
        /// <summary>
        /// 快递单表单重排（表单二次加工）
        /// </summary>
        /// <param name="form"></param>
        /// <returns></returns>
        public override ExpressMessage ReBuildForm(ExpressMessage form)
        {
            // No post-processing for this carrier; the input instance is returned as is.
            return form;
        }
        #endregion
    }
}
