// Stands in for Cobainsoft.Windows.Forms.BarcodeControl, the barcode control the label printers draw with. The
// encoding is handed on to ZXing.Net; Draw paints the bars (or QR modules) and the text under them.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ZXing;
using ZXing.Common;

namespace Cobainsoft.Windows.Forms
{
    /// <summary>
    /// Draw converts rect into the page units of the Graphics and encodes Data through Encode. It
    /// then paints from the top down: the Caption line if there is one, then either a square QR
    /// symbol centred in the room left, or full-height bars with the text centred in a line under
    /// them. An encoding failure is drawn as its message unless InvalidDataAction is Exception or
    /// ThrowException, which let it propagate.
    /// </summary>
    public enum BarcodeType
    {
        CODE128,
        Code128B,
        EAN128,
        CODE_EAN_128,
        Code39,
        QrCode
    }

    public enum BarcodeHorizontalAlignment
    {
        Center
    }

    public enum InvalidDataAction
    {
        Default,
        ShowException,
        Exception,
        ThrowException,
        ShowSubstituteImage,
        UseErrorText
    }

    public enum BarcodeDrawFlags
    {
        None = 0,
        Default = 0
    }

    public class BarcodeControl : Control
    {
        public string Data { get; set; }

        public BarcodeType BarcodeType { get; set; }

        public BarcodeHorizontalAlignment HorizontalAlignment { get; set; }

        public InvalidDataAction InvalidDataAction { get; set; }

        public string Caption { get; set; }

        public string CopyRight { get; set; }

        public bool ShowCode39StartStop { get; set; }

        /// <summary>
        /// Draws the barcode into rect, whose numbers count in units of unit times scale; they are turned into the
        /// units g draws in (a bitmap's pixel and a printer's Display unit are taken as 1/100 inch).
        /// </summary>
        public void Draw(Graphics g, Rectangle rect, GraphicsUnit unit, float scale, BarcodeDrawFlags flags, object reserved)
        {
            float factor = scale / PerInch(unit, g) * PerInch(g.PageUnit, g) / g.PageScale;
            RectangleF bounds = new RectangleF(rect.X * factor, rect.Y * factor, rect.Width * factor, rect.Height * factor);
            BitMatrix matrix;
            try
            {
                matrix = Encode();
            }
            catch (Exception ex) when (InvalidDataAction != InvalidDataAction.Exception && InvalidDataAction != InvalidDataAction.ThrowException)
            {
                g.DrawString(ex.Message, Font, Brushes.Black, bounds);
                return;
            }
            float y = bounds.Y;
            if (!string.IsNullOrEmpty(Caption))
            {
                g.DrawString(Caption, Font, Brushes.Black, bounds.X, y);
                y += Font.GetHeight(g);
            }
            if (BarcodeType == BarcodeType.QrCode)
            {
                float side = Math.Min(bounds.Width, bounds.Bottom - y);
                float module = side / matrix.Width;
                float left = bounds.X + (bounds.Width - side) / 2;
                for (int x = 0; x < matrix.Width; x++)
                {
                    for (int row = 0; row < matrix.Height; row++)
                    {
                        if (matrix[x, row])
                        {
                            g.FillRectangle(Brushes.Black, left + x * module, y + row * module, module, module);
                        }
                    }
                }
                return;
            }
            string text = BarcodeType == BarcodeType.Code39 && ShowCode39StartStop ? "*" + Data + "*" : Data;
            // The line's height as drawn: Mono's Font.GetHeight reads a World font's size as pixels (3/4 of it on a page
            // in points), and the number's foot was cut off below it.
            float textHeight = g.MeasureString(text, Font).Height;
            float bar = bounds.Width / matrix.Width;
            for (int x = 0; x < matrix.Width; x++)
            {
                if (matrix[x, 0])
                {
                    g.FillRectangle(Brushes.Black, bounds.X + x * bar, y, bar, bounds.Bottom - y - textHeight);
                }
            }
            using (StringFormat format = new StringFormat { Alignment = StringAlignment.Center })
            {
                g.DrawString(text, Font, Brushes.Black, new RectangleF(bounds.X, bounds.Bottom - textHeight, bounds.Width, textHeight), format);
            }
        }

        private static float PerInch(GraphicsUnit unit, Graphics g)
        {
            switch (unit)
            {
                case GraphicsUnit.Inch:
                    return 1;
                case GraphicsUnit.Millimeter:
                    return 25.4f;
                case GraphicsUnit.Point:
                    return 72;
                case GraphicsUnit.Document:
                    return 300;
                case GraphicsUnit.Pixel:
                    return g.DpiX;
            }
            return 100;
        }

        private BitMatrix Encode()
        {
            Dictionary<EncodeHintType, object> hints = new Dictionary<EncodeHintType, object> { { EncodeHintType.MARGIN, 0 } };
            BarcodeFormat format = BarcodeFormat.CODE_128;
            switch (BarcodeType)
            {
                case BarcodeType.EAN128:
                case BarcodeType.CODE_EAN_128:
                    hints[EncodeHintType.GS1_FORMAT] = true;
                    break;
                case BarcodeType.Code39:
                    format = BarcodeFormat.CODE_39;
                    break;
                case BarcodeType.QrCode:
                    format = BarcodeFormat.QR_CODE;
                    hints[EncodeHintType.CHARACTER_SET] = "UTF-8";
                    break;
            }
            return new MultiFormatWriter().encode(Data ?? string.Empty, format, 0, 0, hints);
        }
    }
}
