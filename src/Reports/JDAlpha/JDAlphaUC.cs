/*
 * Configures one carrier for the JDAlpha report family. It picks one of two .frx templates from a
 * per-carrier user setting. Before printing, it stamps a fixed service label and a QR code image
 * of the express code onto the form.
 */
using System.Text;
using Top.Api.Response;
using Evmenia.DranoNo.Windows.Entities;
using ThoughtWorks.QRCode.Codec;
using System.Drawing;

namespace Evmenia.DranoNo.Windows.Reports.JDAlpha
{
    public class JDAlphaUC : JDAlphaBase
    {
        public override string CpCode
        {
            get { return "UC"; }
        }

        public override string Name
        {
            get { return "优速快递"; }
        }

        public override string AlphaCode
        {
            get { return this.CpCode; }
        }

        public override string GetReportFile()
        {
            // The setting is looked up by CpCode, so this carrier's choice is independent of other
            // carriers.
            if (UserSetting.JDAlphaYLDMB(this.CpCode))
            {
                return "rptExpressAlpha130UC.frx";
            }
            else
            {
                return "rptExpressAlphaUC.frx";
            }
        }

        public override ExpressMessage ReBuildForm(ExpressMessage form)
        {
            form.Extend1 = "标准快递";
            // Uses version 6, byte mode, low error correction and one pixel per module. The bitmap
            // is converted to bytes before the using block disposes it.
            QRCodeEncoder encoder = new QRCodeEncoder();
            encoder.QRCodeVersion = 6;
            encoder.QRCodeEncodeMode = QRCodeEncoder.ENCODE_MODE.BYTE;
            encoder.QRCodeErrorCorrect = QRCodeEncoder.ERROR_CORRECTION.L;
            encoder.QRCodeScale = 1;

            using (Bitmap qrcode = encoder.Encode(form.ExpressCode, System.Text.Encoding.UTF8))
            {
                form.QRCode = Utility.Bitmap2Byte(qrcode);
            }
            // The same form instance is modified and returned.
            return form;
        }
    }
}
