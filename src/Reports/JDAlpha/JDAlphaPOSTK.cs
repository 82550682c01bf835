/*
 * Defines one JD Alpha carrier template with a fixed carrier code that also serves as AlphaCode, a
 * display name, a choice between two report files, and a form change that sets a service label and
 * adds a QR code of form.ExpressCode.
 */
using System.Text;

using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.DataProviders.Entities;
using Jayrock.Json;
using ThoughtWorks.QRCode.Codec;
using System.Drawing.Imaging;
using System.Drawing;

namespace Evmenia.DranoNo.Windows.Reports.JDAlpha
{
    public class JDAlphaPOSTK : JDAlphaBase
    {
        public override string CpCode
        {
            get { return "5000000007756"; }
        }

        public override string Name
        {
            get { return "邮政国内标快"; }
        }

        public override string AlphaCode
        {
            get { return CpCode; }
        }

        public override string GetReportFile()
        {
            // The 130 template is used when the user setting for this carrier code is on.
            if (UserSetting.JDAlphaYLDMB(CpCode))
            {
                return "rptExpressAlpha130POSTK.frx";
            }
            return "rptExpressAlphaPOSTK.frx";
        }

        public override ExpressMessage ReBuildForm(ExpressMessage form)
        {
            form.Extend1 = "国内标快";
            QRCodeEncoder dataCode = new QRCodeEncoder();
            // Version 6, byte mode, low error correction and scale 1 give a small image; the
            // bitmap is disposed once it has been turned into bytes.
            dataCode.QRCodeVersion = 6;
            dataCode.QRCodeEncodeMode = QRCodeEncoder.ENCODE_MODE.BYTE;
            dataCode.QRCodeErrorCorrect = QRCodeEncoder.ERROR_CORRECTION.L;
            dataCode.QRCodeScale = 1;
            using (Bitmap bitmap = dataCode.Encode(form.ExpressCode, Encoding.UTF8))
            {
                form.QRCode = Utility.Bitmap2Byte(bitmap);
            }
            return form;
        }
    }
}
