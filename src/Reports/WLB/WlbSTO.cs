/*
 * Carrier profile for the code STO that also prepares each express form for printing. ReBuildForm
 * sets a fixed label in Extend1, then renders the express code twice as CODE_EAN_128 barcodes with
 * otherwise identical settings. One is a 350×70 image with a 10pt font stored in BarcodeBig, the
 * other a 230×60 image with an 8pt font stored in BarcodeSmall, and both are turned into bytes by
 * Utility.Bitmap2Byte.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Printing;
using System.Drawing.Imaging;
using FastReport;
using Evmenia.DranoNo.Windows;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.DataProviders;
using Evmenia.DranoNo.Windows.Entities;

namespace Evmenia.DranoNo.Windows.Reports.WLB
{
    public class WlbSTO : WlbBase
    {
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

        /// <summary>
        /// useTYMB180 selects the .cnt template; false selects the FastReport .frx template.
        /// </summary>
        public override string GetReportFile(bool useTYMB180)
        {
            if (useTYMB180)
            {
                return "rptExpressSto.cnt";
            }
            else
            {
                return "rptExpressSto.frx";
            }
        }

        public override ExpressMessage ReBuildForm(ExpressMessage form)
        {
            // Extend1 is overwritten unconditionally, replacing whatever the caller had set.
            form.Extend1 = "经济快递";

            {
                Cobainsoft.Windows.Forms.BarcodeControl barcode = new Cobainsoft.Windows.Forms.BarcodeControl();
                // ExpressCode is encoded as it stands. The form passed in is modified in place,
                // not copied.
                barcode.Data = form.ExpressCode;
                barcode.BarcodeType = Cobainsoft.Windows.Forms.BarcodeType.CODE_EAN_128;
                barcode.HorizontalAlignment = Cobainsoft.Windows.Forms.BarcodeHorizontalAlignment.Center;
                barcode.InvalidDataAction = Cobainsoft.Windows.Forms.InvalidDataAction.ShowSubstituteImage;
                barcode.Caption = null;
                barcode.CopyRight = null;
                barcode.ShowCode39StartStop = true;
                barcode.Font = new Font("Arial", 10f, GraphicsUnit.Point);
                barcode.Size = new Size(350, 70);

                // The bitmap takes the control's Size, and bounds are rebased to (0,0) so drawing
                // starts at the bitmap's top-left corner.
                using (Bitmap bitmap = new Bitmap(barcode.Size.Width, barcode.Size.Height))
                {
                    Graphics g = Graphics.FromImage(bitmap);
                    Rectangle bounds = barcode.ClientRectangle;
                    bounds = new Rectangle(0, 0, bounds.Width, bounds.Height);

                    barcode.Draw(
                          g,
                          bounds,
                          GraphicsUnit.Inch,
                          0.01f,
                          (Cobainsoft.Windows.Forms.BarcodeDrawFlags)0,
                          null);

                    // The bitmap is converted to bytes before the using block disposes it.
                    form.BarcodeBig = Utility.Bitmap2Byte(bitmap);
                }
            }

            {
                // Same steps as the large barcode. Only the font size (8pt) and image size
                // (230×60) differ, and the result goes to BarcodeSmall.
                Cobainsoft.Windows.Forms.BarcodeControl barcode = new Cobainsoft.Windows.Forms.BarcodeControl();
                barcode.Data = form.ExpressCode;
                barcode.BarcodeType = Cobainsoft.Windows.Forms.BarcodeType.CODE_EAN_128;
                barcode.HorizontalAlignment = Cobainsoft.Windows.Forms.BarcodeHorizontalAlignment.Center;
                barcode.InvalidDataAction = Cobainsoft.Windows.Forms.InvalidDataAction.ShowSubstituteImage;
                barcode.Caption = null;
                barcode.CopyRight = null;
                barcode.ShowCode39StartStop = true;
                barcode.Font = new Font("Arial", 8f, GraphicsUnit.Point);
                barcode.Size = new Size(230, 60);

                using (Bitmap bitmap = new Bitmap(barcode.Size.Width, barcode.Size.Height))
                {
                    Graphics g = Graphics.FromImage(bitmap);
                    Rectangle bounds = barcode.ClientRectangle;
                    bounds = new Rectangle(0, 0, bounds.Width, bounds.Height);

                    barcode.Draw(
                          g,
                          bounds,
                          GraphicsUnit.Inch,
                          0.01f,
                          (Cobainsoft.Windows.Forms.BarcodeDrawFlags)0,
                          null);

                    form.BarcodeSmall = Utility.Bitmap2Byte(bitmap);
                }
            }
            // Returns the same instance that came in, now carrying both images.
            return form;
        }
    }
}
