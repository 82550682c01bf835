/*
 * Declares one WlbBase carrier: a CpCode, a display name, a report file chosen by a flag and
 * IsLogistics set to true. ReBuildForm leaves the message as it is.
 */
using Evmenia.DranoNo.Windows.Entities;

namespace Evmenia.DranoNo.Windows.Reports.WLB
{
    public class WlbHOAU : WlbBase
    {
        #region 基本信息属性重载
        public override string CpCode
        {
            get { return "HOAU"; }
        }

        public override string Name
        {
            get { return "天地华宇"; }
        }
        #endregion

        #region 获取报表打印文件名称
        /// <summary>
        /// 获取报表打印文件名称
        /// </summary>
        /// <param name="useTYMB180">是否使用180单</param>
        /// <returns></returns>
        public override string GetReportFile(bool useTYMB180)
        {
            // Only the extension differs between the two choices: true gives the .cnt file and
            // false gives the .frx file.
            return useTYMB180 ? "rptExpressHOAU.cnt" : "rptExpressHOAU.frx";
        }

        public override bool IsLogistics
        {
            // True here; WlbXFWL returns false.
            get { return true; }
        }
        #endregion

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
