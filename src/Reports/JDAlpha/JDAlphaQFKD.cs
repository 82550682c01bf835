/*
 * Prepares QFKD label data. GetReportFile picks the 130 or standard template from a per-courier
 * user setting, and ReBuildForm stamps fixed product text and stores the express code as QR image
 * bytes on the form. Unlike the YUNDA builder, the receiver site is not split and no spaced copy
 * of the code is made.
 */
namespace Evmenia.DranoNo.Windows.Reports.JDAlpha
{
    using System;
    using System.IO;
    using ThoughtWorks.QRCode.Codec;
    using Evmenia.DranoNo.Windows.Entities;

    /// <summary>
    /// Same QR setup as YUNDA, but the code is not grouped into blocks of four and the site is not
    /// split.
    /// </summary>
    public class JDAlphaQFKD : JDAlphaBase
    {
        // Properties
        public override string AlphaCode
        {
            get
            {
                return this.CpCode;
            }
        }
        public override string CpCode
        {
            get
            {
                return "QFKD";
            }
        }
        public override string Name
        {
            get
            {
                return "全峰快递";
            }
        }

        public override string GetReportFile()
        {
            // The setting is keyed by CpCode, so this reads the QFKD switch.
            if (UserSetting.JDAlphaYLDMB(this.CpCode))
            {
                return "rptExpressAlpha130QFKD.frx";
            }
            return "rptExpressAlphaQFKD.frx";
        }

        public override ExpressMessage ReBuildForm(ExpressMessage form)
        {
            // Fixed product text; any incoming Extend1 is overwritten.
            form.Extend1 = "全峰标快";
            // A fixed version 6 with low error correction at one pixel per module keeps the image
            // size constant, so ExpressCode must be non-null and fit that version in byte mode.
            QRCodeEncoder qRCodeEncoder 
                = new QRCodeEncoder
                {QRCodeVersion = 6, 
                    QRCodeEncodeMode = QRCodeEncoder.ENCODE_MODE.BYTE,
                    QRCodeErrorCorrect = QRCodeEncoder.ERROR_CORRECTION.L,
                QRCodeScale = 1 };
            using (System.Drawing.Bitmap bitmap
            = qRCodeEncoder.Encode(form.ExpressCode,System.Text.Encoding.UTF8))
            {
                form.QRCode = Utility.Bitmap2Byte(bitmap);
            }
            return form;
        }
    }
}
