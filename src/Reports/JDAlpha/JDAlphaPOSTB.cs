/*
 * Defines the POSTB carrier for the JDAlpha report family. It picks one of two layout files from a
 * per-carrier user setting, and before printing it encodes the waybill number as a QR code image
 * stored on the form.
 */
using System.Text;
using ThoughtWorks.QRCode.Codec;

namespace Evmenia.DranoNo.Windows.Reports.JDAlpha
{
    public class JDAlphaPOSTB:JDAlphaBase
    {
        public override string CpCode
        {
            get { return "POSTB"; }
        }

        public override string Name
        {
            get { return "邮政快递包裹"; }
        }

        public override string GetReportFile()
        {
            // The setting is looked up with this carrier's CpCode; true selects the 130 layout,
            // false the other one.
            if (UserSetting.JDAlphaYLDMB(CpCode))
            {
                return "rptExpressAlpha130POSTB.frx";
            }
            else
            { return "rptExpressAlphaPOSTB.frx"; }
        }

        public override string AlphaCode
        {
            get { return "ZGYZZHDD"; }
        }


        public override Evmenia.DranoNo.Windows.Entities.ExpressMessage ReBuildForm(Evmenia.DranoNo.Windows.Entities.ExpressMessage form)
        {
            QRCodeEncoder creator = new QRCodeEncoder();
            creator.QRCodeVersion = 6;
            creator.QRCodeEncodeMode = QRCodeEncoder.ENCODE_MODE.BYTE;
            creator.QRCodeErrorCorrect = QRCodeEncoder.ERROR_CORRECTION.L;
            creator.QRCodeScale = 1;
            // The bitmap is disposed once it is turned into bytes, so only the byte array stays on
            // the form.
            using (System.Drawing.Bitmap bmp = creator.Encode(form.ExpressCode, Encoding.UTF8))
            {
                form.QRCode = Utility.Bitmap2Byte(bmp);
            }

            return form;
        }

    }


}
