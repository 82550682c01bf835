/*
 * Holds the settings and label preparation for one JD Alpha carrier. It has fixed codes and a
 * display name, and it picks one of two report layouts from a user setting keyed by the carrier
 * code. Its form rewrite puts fixed text into Extend1 and renders the express code as a QR bitmap,
 * which it stores on the form as bytes.
 */
using System.Text;
using ThoughtWorks.QRCode.Codec;

namespace Evmenia.DranoNo.Windows.Reports.JDAlpha
{
    /// <summary>
    /// 京东Alpha微小联报表
    /// </summary>
    public class JDAlphaSTO:JDAlphaBase
    {
        #region override
        public override string CpCode
        {
            get
            {
                return "STO";
            }
        }
        public override string Name
        {
            get
            {
                return "申通快递";
            }
        }
        public override string AlphaCode
        {
            get
            {
                // AlphaCode reuses CpCode, so both always return "STO" together.
                return CpCode;
            }
        }
        public override string GetReportFile()
        {
            // When the user setting for "STO" is true the alternate layout file is returned;
            // otherwise the standard one is.
            if (UserSetting.JDAlphaYLDMB(CpCode))
            {
                return "rptExpressAlpha130STO.frx";
            }
            return "rptExpressAlphaSTO.frx";
        }


        public override Evmenia.DranoNo.Windows.Entities.ExpressMessage ReBuildForm(Entities.ExpressMessage form)
        {
            // The form is changed in place, and the same instance is returned.
            form.Extend1="经济快递";
            var qrCodeEncoder=new QRCodeEncoder();
            qrCodeEncoder.QRCodeVersion=6;
            qrCodeEncoder.QRCodeEncodeMode=QRCodeEncoder.ENCODE_MODE.BYTE;
            qrCodeEncoder.QRCodeErrorCorrect=QRCodeEncoder.ERROR_CORRECTION.L;
            qrCodeEncoder.QRCodeScale=1;
            // The bitmap is disposed once it has been converted, so only the byte array stays on
            // the form.
            using (var map = qrCodeEncoder.Encode(form.ExpressCode, Encoding.UTF8))
            {
                form.QRCode = Utility.Bitmap2Byte(map);
            }
            return form;
        }
        #endregion

    }
}
