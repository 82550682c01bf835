/*
 * Configures another JDAlpha carrier. The choice between the 130 and the standard .frx file
 * follows the per-carrier UserSetting flag. ReBuildForm adds a QR code of the express code to the
 * form and leaves Extend1 untouched.
 */
using System.Text;
using Top.Api.Response;
using Evmenia.DranoNo.Windows.Entities;
using ThoughtWorks.QRCode.Codec;
using System.Drawing;

namespace Evmenia.DranoNo.Windows.Reports.JDAlpha
{
    public class JDAlphaYTO : JDAlphaBase
    {
        public override string CpCode
        {
            get { return "YTO"; }
        }

        public override string Name
        {
            get { return "圆通速递"; }
        }

        public override string AlphaCode
        {
            get { return this.CpCode; }
        }

        public override string GetReportFile()
        {
            if (UserSetting.JDAlphaYLDMB(this.CpCode))
            {
                return "rptExpressAlpha130YTO.frx";
            }
            else
            {
                return "rptExpressAlphaYTO.frx";
            }
        }

        public override ExpressMessage ReBuildForm(ExpressMessage form)
        {
            // Uses the same encoder settings as JDAlphaUC: version 6, byte mode, low error
            // correction and scale 1. The bitmap only fills form.QRCode and is disposed
            // afterwards.
            QRCodeEncoder encoder = new QRCodeEncoder();
            encoder.QRCodeVersion = 6;
            encoder.QRCodeEncodeMode = QRCodeEncoder.ENCODE_MODE.BYTE;
            encoder.QRCodeErrorCorrect = QRCodeEncoder.ERROR_CORRECTION.L;
            encoder.QRCodeScale = 1;

            using (Bitmap qrcode = encoder.Encode(form.ExpressCode, System.Text.Encoding.UTF8))
            {
                form.QRCode = Utility.Bitmap2Byte(qrcode);
            }
            return form;
        }
    }
}
