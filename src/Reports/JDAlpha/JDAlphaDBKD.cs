/*
 * Carrier definition for the JDAlpha report family whose CpCode and AlphaCode are both "DBKD".
 * GetReportFile picks one of two templates from a per-carrier user setting, and ReBuildForm fills
 * a fixed Extend1 label and a QR code image, as bytes, encoding the express number.
 */
using System.Text;
using ThoughtWorks.QRCode.Codec;

namespace Evmenia.DranoNo.Windows.Reports.JDAlpha
{
    public class JDAlphaDBKD : JDAlphaBase
    {

        public override string CpCode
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

        /// <summary>
        /// Same value as CpCode.
        /// </summary>
        public override string AlphaCode
        {
            get
            {
                return CpCode;
            }
        }


        public override string GetReportFile()
        {
            // The setting is looked up by CpCode; true selects the 130 template variant.
            if (UserSetting.JDAlphaYLDMB(CpCode))
            {
                return "rptExpressAlpha130DBKD.frx";
            }
            else
            {
                return "rptExpressAlphaDBKD.frx";
            }
        }

        public override DranoNo.Windows.Entities.ExpressMessage ReBuildForm(Entities.ExpressMessage form)
        {
            // 德邦快递
            form.Extend1 = "标准快递";

            //生成二维码
            QRCodeEncoder qrEncoder = new QRCodeEncoder();
            //二维码版本号, 1~40, 1时候是21*21的矩阵, 40是177*177
            qrEncoder.QRCodeVersion = 6;
            //编码方式
            qrEncoder.QRCodeEncodeMode = QRCodeEncoder.ENCODE_MODE.BYTE;
            //二维码的纠错码级别
            qrEncoder.QRCodeErrorCorrect = QRCodeEncoder.ERROR_CORRECTION.L;
            //设置二维码每个小格占用的像素数
            qrEncoder.QRCodeScale = 1;
            // Version 6 gives a 41×41 module grid (21 + 4×5), and scale 1 maps each module to one
            // pixel. The using block disposes the bitmap once it has been converted to bytes.
            using (System.Drawing.Bitmap bmp = qrEncoder.Encode(form.ExpressCode, System.Text.UTF8Encoding.UTF8))
            {
                form.QRCode = Utility.Bitmap2Byte(bmp);
            }

            // Same form instance, now carrying Extend1 and QRCode.
            return form;
        }

    }
}
