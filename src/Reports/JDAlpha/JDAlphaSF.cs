namespace Evmenia.DranoNo.Windows.Reports.JDAlpha
{
	using System;
	using System.IO;
	using System.Text;
	using Evmenia.DranoNo.Windows.Entities;
	using ThoughtWorks.QRCode.Codec;

	/// <summary>
	/// Label builder for YUNDA; the courier code doubles as the alpha code.
	/// </summary>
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

		/// <summary>
		/// The 130 template is used when the user setting for this courier code is on; otherwise
		/// the standard template.
		/// </summary>
		public override string GetReportFile()
		{
			if (UserSetting.JDAlphaYLDMB(this.CpCode))
			{
				return "rptExpressAlpha130YUNDA.frx";
			}
			return "rptExpressAlphaYUNDA.frx";
		}

		public override ExpressMessage ReBuildForm(ExpressMessage form)
		{
            // Fixed product text; any incoming Extend1 is overwritten.
            form.Extend1 = "标准快递";
			string[] strArray;
			// A site of the form "A B" becomes ReceiverSite "A" and Extend9 "B". Null, empty,
			// one-word or three-word values are left alone, and Extend9 is then not touched.
			if (!string.IsNullOrEmpty(form.ReceiverSite))
			{
				strArray = form.ReceiverSite.Split(new char[] { ' ' });
				if (strArray.Length == 2)
				{
					form.ReceiverSite = strArray[0];
					form.Extend9 = strArray[1];
				}
			}
            // ExpressCode must be non-null here. A space follows every fourth character, so
            // "1234567890" prints as "1234 5678 90"; a length that is a multiple of four, such as
            // 12, leaves a trailing space.
            StringBuilder stringBuilder = new StringBuilder();
            for (int i = 0; i < form.ExpressCode.Length; i++)
            {
                stringBuilder.Append(form.ExpressCode[i]);
                if ((i + 1) % 4 == 0)
                {
                    stringBuilder.Append(" ");
                }
            }
            form.Extend10 = stringBuilder.ToString();
            // Version is fixed at 6 (41 by 41 modules) with the lowest error correction and one
            // pixel per module, so the image size does not grow with the code; the code must fit
            // that version in byte mode.
            ThoughtWorks.QRCode.Codec.QRCodeEncoder qRCodeEncoder =
                new ThoughtWorks.QRCode.Codec.QRCodeEncoder { QRCodeVersion = 6, 
                    QRCodeEncodeMode = ThoughtWorks.QRCode.Codec.QRCodeEncoder.ENCODE_MODE.BYTE,
                    QRCodeErrorCorrect = ThoughtWorks.QRCode.Codec.QRCodeEncoder.ERROR_CORRECTION.L,
                    QRCodeScale = 1};
            // The bitmap is disposed when the block ends; only the converted bytes stay on the
            // form.
            using (System.Drawing.Bitmap bitmap = qRCodeEncoder.Encode(form.ExpressCode, Encoding.UTF8))
            {
                form.QRCode = Utility.Bitmap2Byte(bitmap);
            }
			return form;
		}
	}

}

namespace Evmenia.DranoNo.Windows.Reports.JDAlpha
{
    using System;
    using System.Drawing;
    using System.IO;
    using Cobainsoft.Windows.Forms;
    using Jayrock.Json;
    using Evmenia.DranoNo.Windows.Entities;

    /// <summary>
    /// Label builder for SF; the template and the service type both come from the JSON in
    /// SFELogisticsOption.
    /// </summary>
    public class JDAlphaSF : JDAlphaBase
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
                return "SF";
            }
        }
        public override string Name
        {
            get
            {
                return "顺丰速运";
            }
        }

        public override string GetReportFile()
        {
            // Height "136" or "210" picks the matching template. A blank setting, a missing key,
            // any other height, or JSON that fails to parse keeps this default; parse errors are
            // only logged.
            string str = "rptExpressAlphaSF.frx";
            if (!string.IsNullOrEmpty(UserSetting.SFELogisticsOption))
            {
                JsonObject param = new JsonObject();
                try
                {
                    param.Import(new JsonTextReader(new StringReader(UserSetting.SFELogisticsOption)));
                    if ((param != null) && param.Contains("Height"))
                    {
                        if (param["Height"].ToString().Equals("136"))
                        {
                            str = "rptExpressAlphaSF136.frx";
                        }
                        else if (param["Height"].ToString().Equals("210"))
                        {
                            str = "rptExpressAlphaSF210.frx";
                        }
                    }
                }
                catch(Exception ex)
                {
                    Utility.WriteLine(ex.ToString());
                }
            }
            return str;
        }

        /// <summary>
        /// Returns the "Type" value as text, or "1" when the setting is blank, has no "Type", or
        /// fails to parse.
        /// </summary>
        public static string GetServiceTypeCode()
        {
            string reportFile = "1";
            if (!string.IsNullOrEmpty(UserSetting.SFELogisticsOption))
            {
                JsonObject param = new JsonObject();
                try
                {
                    param.Import(new JsonTextReader(new StringReader(UserSetting.SFELogisticsOption)));
                    if ((param != null) && param.Contains("Type"))
                    {
                        reportFile = param["Type"].ToString();
                    }
                }
                catch(Exception ex)
                {
                    Utility.WriteLine(ex.ToString());
                }
            }
            return reportFile;
        }

        public override ExpressMessage ReBuildForm(ExpressMessage form)
        {
            // Fixed payment-method line, overwriting any earlier Extend4.
            form.Extend4 = "付款方式：寄付";
            // When set, ExtendData must be a Dictionary<string, object> holding a string under
            // "expressType"; another type or a missing key throws here.
            if (form.ExtendData != null)
            {
                System.Collections.Generic.Dictionary<string, object> extendData = 
                    form.ExtendData as System.Collections.Generic.Dictionary<string, object>;
                form.Extend1 = SFApi.GetProductName((string)extendData["expressType"]);
            }

            // Code39 with start and stop characters; invalid data draws error text instead of
            // throwing.
            BarcodeControl barcodeControl = new BarcodeControl();
            barcodeControl.Data = form.ExpressCode;
            barcodeControl.BarcodeType = BarcodeType.Code39;
            barcodeControl.HorizontalAlignment = BarcodeHorizontalAlignment.Center;
            barcodeControl.InvalidDataAction = InvalidDataAction.UseErrorText;
            barcodeControl.Caption = null;
            barcodeControl.CopyRight = null;
            barcodeControl.ShowCode39StartStop = true;
            barcodeControl.Font = new Font("Arial", 10, GraphicsUnit.Point);
            // The same control is drawn twice, first at 270 by 70 for the big barcode, then
            // resized to 270 by 55 for the small one, so the resize must stay between the two
            // draws.
            barcodeControl.Size = new System.Drawing.Size(270, 70);
            using(Bitmap image = new Bitmap(barcodeControl.Size.Width, barcodeControl.Size.Height))
            {
                using (Graphics g = Graphics.FromImage(image))
                {
                    var r = barcodeControl.ClientRectangle;
                    // The rectangle is moved to the origin so the barcode is drawn from the
                    // bitmap's top-left corner.
                    r = new Rectangle(0, 0, r.Width, r.Height);
                    barcodeControl.Draw(g, r, GraphicsUnit.Inch, 0.01f, (BarcodeDrawFlags)0, null);
                    form.BarcodeBig = Utility.Bitmap2Byte(image);
                }
            }
            barcodeControl.Font = new Font("Arial", 10, GraphicsUnit.Point);
            barcodeControl.Size = new System.Drawing.Size(270, 55);
            using (Bitmap image = new Bitmap(barcodeControl.Size.Width, barcodeControl.Size.Height))
            {
                using (Graphics g = Graphics.FromImage(image))
                {
                    var r = barcodeControl.ClientRectangle;
                    r = new Rectangle(0, 0, r.Width, r.Height);
                    barcodeControl.Draw(g, r, GraphicsUnit.Inch, 0.01f, (BarcodeDrawFlags)0, null);
                    form.BarcodeSmall = Utility.Bitmap2Byte(image);
                }
            }
            return form;
        }
    }
}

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

namespace Evmenia.DranoNo.Windows.Reports.DY
{
    using System;
    using System.Collections.Generic;
    using Evmenia.DranoNo.Windows.Entities;
    using Top.Api.Response;

    /// <summary>
    /// Waybill type printed with the shared rptExpressDy.xml template, offering cash on delivery
    /// and insurance.
    /// </summary>
    public class DYYMDD : DYBase
    {
        private Dictionary<string, string> types;
        /// <summary>
        /// Code and CpCode return the same literal; keep them in step.
        /// </summary>
        public override string Code
        {
            get
            {
                return "2744832184_543";
            }
        }

        public override string Name
        {
            get
            {
                return "壹米滴答";
            }
        }

        public override string WpCode
        {
            get { return "yimidida"; }
        }

        public override string CpCode
        {
            get { return "2744832184_543"; }
        }

        /// <summary>
        /// 获取报表
        /// </summary>
        public override string GetReportFile()
        {
            return "rptExpressDy.xml";
        }

        /// <summary>
        /// Created on first read and the same dictionary returned afterward, so entries added by
        /// callers stay on this instance.
        /// </summary>
        public override Dictionary<string, string> ServiceTypes
        {
            get
            {
                if (types == null)
                {
                    types = new Dictionary<string, string>();
                }
                return types;
            }
        }
        /// <summary>
        /// A new list is built on each read, so changes to the returned list are not kept. Both
        /// services are optional, but once chosen their value is required and must be at least 0.
        /// </summary>
        public override List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> ServiceInfos
        {
            get
            {
                List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> rs = new List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain>();
                CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain item = new CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain();
                item.Required = false;
                item.ServiceCode = "SVC-COD";
                item.ServiceName = "代收货款";
                item.ServiceAttributes = new System.Collections.Generic.List<CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain>();
                CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain sa = new CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain();
                sa.AttributeCode = "value";
                // Amounts are in fen, so 12.50 yuan is sent as 1250.
                sa.AttributeName = "代收金额(单位:分)";
                sa.AttributeType = "number";
                sa.TypeDesc = "{\"min\":0,\"required\":true,\"type\":\"number\"}";
                item.ServiceAttributes.Add(sa);
                rs.Add(item);
                item = new CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain();
                item.Required = false;
                item.ServiceCode = "SVC-INSURE";
                item.ServiceName = "保价服务";
                item.ServiceAttributes = new System.Collections.Generic.List<CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain>();
                sa = new CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain();
                sa.AttributeCode = "value";
                sa.AttributeName = "保价金额(单位:分)";
                sa.AttributeType = "number";
                sa.TypeDesc = "{\"min\":0,\"required\":true,\"type\":\"number\"}";
                item.ServiceAttributes.Add(sa);
                rs.Add(item);
                return rs;
            }
        }
        /// <summary>
        /// 重建form
        /// </summary>
        public override ExpressMessage ReBuildForm(ExpressMessage form)
        {
            // No label fields are changed for this carrier; the form is returned as is.
            return form;
        }
    }

}

namespace Evmenia.DranoNo.Windows.Reports.DY
{
    using System;
    using System.Collections.Generic;
    using Evmenia.DranoNo.Windows.Entities;
    using Top.Api.Response;

    /// <summary>
    /// Waybill type printed with the shared rptExpressDy.xml template, offering insurance only.
    /// </summary>
    public class DYEYB : DYBase
    {
        private Dictionary<string, string> types;
        public override string Code
        {
            get
            {
                return "EYB";
            }
        }

        public override string Name
        {
            get
            {
                return "邮政电商标快";
            }
        }

        public override string WpCode
        {
            get { return "yzdsbk"; }
        }

        /// <summary>
        /// Same literal as Code; keep them in step.
        /// </summary>
        public override string CpCode
        {
            get { return "EYB"; }
        }
        /// <summary>
        /// 获取报表
        /// </summary>
        public override string GetReportFile()
        {
            return "rptExpressDy.xml";
        }

        public override Dictionary<string, string> ServiceTypes
        {
            get
            {
                if (types == null)
                {
                    types = new Dictionary<string, string>();
                }
                return types;
            }
        }
        /// <summary>
        /// A new list is built on each read, so changes to it are not kept. Insurance is optional,
        /// but once chosen its value in fen is required and must be at least 0.
        /// </summary>
        public override List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> ServiceInfos
        {
            get
            {
                List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> rs = new List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain>();
                CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain item = new CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain();
                item.Required = false;
                item.ServiceCode = "SVC-INSURE";
                item.ServiceName = "保价服务";
                item.ServiceAttributes = new System.Collections.Generic.List<CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain>();
                CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain sa = new CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain();
                sa.AttributeCode = "value";
                sa.AttributeName = "保价金额(单位:分)";
                sa.AttributeType = "number";
                sa.TypeDesc = "{\"min\":0,\"required\":true,\"type\":\"number\"}";
                item.ServiceAttributes.Add(sa);
                rs.Add(item);
                return rs;
            }
        }
        /// <summary>
        /// 重建form
        /// </summary>
        public override ExpressMessage ReBuildForm(ExpressMessage form)
        {
            // No label fields are changed for this carrier; the form is returned as is.
            return form;
        }
    }

}

namespace Evmenia.DranoNo.Windows.Reports.DY
{
    using System;
    using System.Collections.Generic;
    using Evmenia.DranoNo.Windows.Entities;
    using Top.Api.Response;

    /// <summary>
    /// Waybill type printed with the shared rptExpressDy.xml template, offering insurance only.
    /// </summary>
    public class DYUC : DYBase
    {
        private Dictionary<string, string> types;
        public override string Code
        {
            get
            {
                return "UC";
            }
        }

        public override string Name
        {
            get
            {
                return "优速物流";
            }
        }

        public override string WpCode
        {
            get { return "youshuwuliu"; }
        }

        /// <summary>
        /// CpCode follows Code, so the two cannot drift apart.
        /// </summary>
        public override string CpCode
        {
            get { return Code; }
        }
        /// <summary>
        /// 获取报表
        /// </summary>
        public override string GetReportFile()
        {
            return "rptExpressDy.xml";
        }

        /// <summary>
        /// Created on first read and the same dictionary returned afterward, so entries added by
        /// callers stay on this instance.
        /// </summary>
        public override Dictionary<string, string> ServiceTypes
        {
            get
            {
                if (types == null)
                {
                    types = new Dictionary<string, string>();
                }
                return types;
            }
        }
        /// <summary>
        /// A new list is built on each read, so changes to it are not kept. Insurance is optional,
        /// but once chosen its value in fen is required and must be at least 0.
        /// </summary>
        public override List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> ServiceInfos
        {
            get
            {
                List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> rs = new List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain>();
                CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain item = new CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain();
                item.Required = false;
                item.ServiceCode = "SVC-INSURE";
                item.ServiceName = "保价服务";
                item.ServiceAttributes = new System.Collections.Generic.List<CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain>();
                CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain sa = new CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain();
                sa.AttributeCode = "value";
                sa.AttributeName = "保价金额(单位:分)";
                sa.AttributeType = "number";
                sa.TypeDesc = "{\"min\":0,\"required\":true,\"type\":\"number\"}";
                item.ServiceAttributes.Add(sa);
                rs.Add(item);
                return rs;
            }
        }
        /// <summary>
        /// 重建form
        /// </summary>
        public override ExpressMessage ReBuildForm(ExpressMessage form)
        {
            // No label fields are changed for this carrier; the form is returned as is.
            return form;
        }
    }

}

namespace Jayrock.Json.Conversion
{
    using System;
    using System.IO;
    using System.Text;

    /// <summary>
    /// Static-only entry points; the private constructor throws, so no instance can be made even
    /// through reflection.
    /// </summary>
    public sealed class JsonConvert
    {
        // Methods
        public static void Export(object value, JsonWriter writer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }
            // Each call gets a fresh ExportContext, so no state is shared between exports.
            new ExportContext().Export(value, writer);
        }

        public static void Export(object value, TextWriter writer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }
            Export(value, new JsonTextWriter(writer));
        }

        public static void Export(object value, StringBuilder sb)
        {
            if (sb == null)
            {
                throw new ArgumentNullException("sb");
            }
            Export(value, new StringWriter(sb));
        }

        /// <summary>
        /// The whole JSON text is built in memory before it is returned.
        /// </summary>
        public static string ExportToString(object value)
        {
            StringBuilder sb = new StringBuilder();
            Export(value, sb);
            return sb.ToString();
        }

        /// <summary>
        /// A null text throws from StringReader before any parsing starts.
        /// </summary>
        public static object Import(string text)
        {
            return Import(new StringReader(text));
        }

        public static object Import(TextReader reader)
        {
            return Import(new JsonTextReader(reader));
        }

        public static object Import(JsonReader reader)
        {
            // Without a target type, the value is imported as AnyType.
            return Import(AnyType.Value, reader);
        }

        public static object Import(Type type, string text)
        {
            return Import(type, new StringReader(text));
        }

        public static object Import(Type type, TextReader reader)
        {
            return Import(type, new JsonTextReader(reader));
        }

        /// <summary>
        /// Every Import overload ends here, where both arguments are checked.
        /// </summary>
        public static object Import(Type type, JsonReader reader)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }
            return new ImportContext().Import(type, reader);
        }

        private JsonConvert()
        {
            throw new NotSupportedException();
        }
    }
}

namespace Jayrock.Json.Conversion.Converters
{
    using System;
    using System.Diagnostics;
    using global::System.Globalization;

    /// <summary>
    /// Converts any <see cref="Object"/> to its JSON string representation.
    /// </summary>

    public sealed class StringExporter : ExporterBase
    {
        public StringExporter() :
            this(typeof(string)) {}

        public StringExporter(Type type) :
            base(type) {}

        /// <summary>
        /// The asserts run only in debug builds; in release builds a null value fails at ToString.
        /// </summary>
        protected override void ExportValue(ExportContext context, object value, JsonWriter writer)
        {
            Debug.Assert(context != null);
            Debug.Assert(value != null);
            Debug.Assert(writer != null);

            // Every value is written as a JSON string of its ToString() text, so the number 5 is
            // written as "5" in quotes, and culture-sensitive types format by the current culture.
            writer.WriteString(value.ToString());
        }
    }
}
