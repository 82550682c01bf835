/*
 * Describes one JDAlphaBase carrier, whose AlphaCode equals CpCode. It chooses a report file by
 * user setting. ReBuildForm stamps three fixed Extend fields onto the parsed message and then
 * stores a QR code made from ExpressCode in form.QRCode.
 */
using System.Text;
using Evmenia.DranoNo.Windows.Entities;
using ThoughtWorks.QRCode.Codec;

namespace Evmenia.DranoNo.Windows.Reports.JDAlpha
{
    public class JDAlphaGTO : JDAlphaBase
    {
        #region 基本信息属性重载
        public override string CpCode
        {
            get { return "GTO"; }
        }

        public override string Name
        {
            get { return "国通快递"; }
        }

        public override string AlphaCode
        {
            // Reuses CpCode, so the two codes cannot diverge for this carrier.
            get { return this.CpCode; }
        }
        #endregion

        #region 获取报表打印文件名称
        /// <summary>
        /// 获取报表打印文件名称
        /// </summary>
        /// <returns></returns>
        public override string GetReportFile()
        {
            // True from UserSetting.JDAlphaYLDMB for CpCode selects rptExpressAlpha130GTO.frx;
            // otherwise rptExpressAlphaGTO.frx is used.
            return UserSetting.JDAlphaYLDMB(this.CpCode) ? "rptExpressAlpha130GTO.frx" : "rptExpressAlphaGTO.frx";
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
            // These assignments overwrite whatever the parser put into Extend1, Extend4 and
            // Extend5, on every message.
            form.Extend1 = "国通快递";
            form.Extend4 = "现付";
            form.Extend5 = "否";

            // Version 6, byte mode with UTF-8, error level L and scale 1 produce a
            // 41-module-per-side symbol. The bitmap is released right after its bytes are taken.
            QRCodeEncoder qrcodeGen = new QRCodeEncoder();
            qrcodeGen.QRCodeVersion = 6;
            qrcodeGen.QRCodeEncodeMode = QRCodeEncoder.ENCODE_MODE.BYTE;
            qrcodeGen.QRCodeErrorCorrect = QRCodeEncoder.ERROR_CORRECTION.L;								//元U:  纠错率最低
            qrcodeGen.QRCodeScale = 1;

            using (System.Drawing.Bitmap bmp = qrcodeGen.Encode(form.ExpressCode, System.Text.Encoding.UTF8))
            {
                form.QRCode = Utility.Bitmap2Byte(bmp);
            }

            return form;
        }
        #endregion
    }
}
