/*
 * Describes one JDAlphaBase carrier. It chooses between two .frx report files by a per-carrier
 * user setting, and ReBuildForm encodes the message's ExpressCode as a QR code whose bytes are
 * stored in form.QRCode.
 */
using System.Text;
using Evmenia.DranoNo.Windows.Entities;
using ThoughtWorks.QRCode.Codec;

namespace Evmenia.DranoNo.Windows.Reports.JDAlpha
{
    public class JDAlphaFAST : JDAlphaBase
    {
        #region 基本信息属性重载
        public override string CpCode
        {
            get { return "FAST"; }
        }

        public override string Name
        {
            get { return "快捷快递"; }
        }

        /// <summary>
        /// AlphaCode here is its own constant, whereas JDAlphaGTO and JDAlphaTTKDEX return CpCode.
        /// </summary>
        public override string AlphaCode
        {
            get { return "KJKD"; }
        }
        #endregion

        #region 获取报表打印文件名称
        /// <summary>
        /// 获取报表打印文件名称
        /// </summary>
        /// <returns></returns>
        public override string GetReportFile()
        {
            // UserSetting.JDAlphaYLDMB is asked on every call with this CpCode, so a settings
            // change applies to the next print. True selects the 130 file.
            return UserSetting.JDAlphaYLDMB(this.CpCode) ? "rptExpressAlpha130FAST.frx" : "rptExpressAlphaFAST.frx";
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
            // The QR code uses version 6 (41 modules per side), byte mode over UTF-8, the lowest
            // error-correction level and scale 1. The bitmap is disposed once Utility.Bitmap2Byte
            // has returned.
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
