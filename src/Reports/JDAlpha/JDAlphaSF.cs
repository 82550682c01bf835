/*
 * Supplies the report layout, service type code and barcode images for one express carrier's
 * waybill print. The layout and service type both come from the JSON text in
 * UserSetting.SFELogisticsOption, which is parsed again on each call. When that text is empty,
 * fails to parse or lacks the key, the default is kept and any parse error is only logged.
 * ReBuildForm fills extra text fields on an ExpressMessage and draws its ExpressCode twice as
 * Code39 barcodes, storing them in BarcodeBig and BarcodeSmall.
 */
namespace Evmenia.DranoNo.Windows.Reports.JDAlpha
{
    using System;
    using System.Drawing;
    using System.IO;
    using Cobainsoft.Windows.Forms;
    using Jayrock.Json;
    using Evmenia.DranoNo.Windows.Entities;

    /// <summary>
    /// AlphaCode returns CpCode, so both properties report the same code.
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

        /// <summary>
        /// Picks the .frx layout by comparing the string form of the option's Height value. For
        /// example, {"Height":136} gives rptExpressAlphaSF136.frx, while a missing or unlisted
        /// height keeps rptExpressAlphaSF.frx.
        /// </summary>
        public override string GetReportFile()
        {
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
        /// Returns the option's Type value as a string, or "1" when there is no option, no Type key
        /// or the JSON fails to parse.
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

        /// <summary>
        /// Changes the given form and returns the same instance.
        /// </summary>
        public override ExpressMessage ReBuildForm(ExpressMessage form)
        {
            form.Extend4 = "付款方式：寄付";
            if (form.ExtendData != null)
            {
                // Expects ExtendData to be a Dictionary<string, object> holding a string under
                // expressType. No exception handling covers the cast or the key lookup.
                System.Collections.Generic.Dictionary<string, object> extendData = 
                    form.ExtendData as System.Collections.Generic.Dictionary<string, object>;
                form.Extend1 = SFApi.GetProductName((string)extendData["expressType"]);
            }

            // One control is set up once and drawn twice. Only its Size changes between the draws,
            // so both images encode the same data with the same settings.
            BarcodeControl barcodeControl = new BarcodeControl();
            barcodeControl.Data = form.ExpressCode;
            barcodeControl.BarcodeType = BarcodeType.Code39;
            barcodeControl.HorizontalAlignment = BarcodeHorizontalAlignment.Center;
            barcodeControl.InvalidDataAction = InvalidDataAction.UseErrorText;
            barcodeControl.Caption = null;
            barcodeControl.CopyRight = null;
            barcodeControl.ShowCode39StartStop = true;
            barcodeControl.Font = new Font("Arial", 10, GraphicsUnit.Point);
            barcodeControl.Size = new System.Drawing.Size(270, 70);
            using(Bitmap image = new Bitmap(barcodeControl.Size.Width, barcodeControl.Size.Height))
            {
                using (Graphics g = Graphics.FromImage(image))
                {
                    // Each bitmap is created at the control's Size, and the barcode is drawn over
                    // that full client area from the origin.
                    var r = barcodeControl.ClientRectangle;
                    r = new Rectangle(0, 0, r.Width, r.Height);
                    barcodeControl.Draw(g, r, GraphicsUnit.Inch, 0.01f, (BarcodeDrawFlags)0, null);
                    form.BarcodeBig = Utility.Bitmap2Byte(image);
                }
            }
            // The second pass is 270 by 55 against 270 by 70 before, giving the shorter barcode
            // for BarcodeSmall.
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
