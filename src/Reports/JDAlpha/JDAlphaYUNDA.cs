/*
 * Prepares JD Alpha waybills for one carrier. It picks one of two report layouts from a
 * per-carrier user setting. Before printing, it fills extra form fields with a fixed service
 * label, a split receiver site, a spaced tracking number and a QR image of that number.
 */
namespace Evmenia.DranoNo.Windows.Reports.JDAlpha
{
	using System;
	using System.IO;
	using System.Text;
	using Evmenia.DranoNo.Windows.Entities;
	using ThoughtWorks.QRCode.Codec;

	public class JDAlphaYUNDA : JDAlphaBase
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
				return "YUNDA";
			}
		}
		public override string Name
		{
			get
			{
				return "韵达快递";
			}
		}

		public override string GetReportFile()
		{
			// When this setting returns true for the carrier code, the alternative 130 layout is
			// used.
			if (UserSetting.JDAlphaYLDMB(this.CpCode))
			{
				return "rptExpressAlpha130YUNDA.frx";
			}
			return "rptExpressAlphaYUNDA.frx";
		}

		public override ExpressMessage ReBuildForm(ExpressMessage form)
		{
            form.Extend1 = "标准快递";
			string[] strArray;
			if (!string.IsNullOrEmpty(form.ReceiverSite))
			{
				// Only a value with exactly one single space is split: "A B" gives ReceiverSite
				// "A" and Extend9 "B". Values such as "A", "A B C" or "A  B" are left as they are.
				strArray = form.ReceiverSite.Split(new char[] { ' ' });
				if (strArray.Length == 2)
				{
					form.ReceiverSite = strArray[0];
					form.Extend9 = strArray[1];
				}
			}
            StringBuilder stringBuilder = new StringBuilder();
            // Adds a space after every fourth character, so "1234567890" becomes "1234 5678 90"
            // and a 12-character code ends with a space. ExpressCode must not be null here.
            for (int i = 0; i < form.ExpressCode.Length; i++)
            {
                stringBuilder.Append(form.ExpressCode[i]);
                if ((i + 1) % 4 == 0)
                {
                    stringBuilder.Append(" ");
                }
            }
            form.Extend10 = stringBuilder.ToString();
            // A fixed version 6 symbol (41×41 modules) with low error correction, drawn at one
            // pixel per module.
            ThoughtWorks.QRCode.Codec.QRCodeEncoder qRCodeEncoder =
                new ThoughtWorks.QRCode.Codec.QRCodeEncoder { QRCodeVersion = 6, 
                    QRCodeEncodeMode = ThoughtWorks.QRCode.Codec.QRCodeEncoder.ENCODE_MODE.BYTE,
                    QRCodeErrorCorrect = ThoughtWorks.QRCode.Codec.QRCodeEncoder.ERROR_CORRECTION.L,
                    QRCodeScale = 1};
            using (System.Drawing.Bitmap bitmap = qRCodeEncoder.Encode(form.ExpressCode, Encoding.UTF8))
            {
                form.QRCode = Utility.Bitmap2Byte(bitmap);
            }
			return form;
		}
	}

}
