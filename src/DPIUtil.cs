/*
 * Converts lengths between centimetres, inches and device pixels using a shared static DPI, and
 * converts millimetres to printer points. All pixel conversions read the static Dpi, so it must be
 * set to the target device's resolution before any of them are called. The overloads without a
 * direction flag use the horizontal DPI (Dpi.Width).
 */
using System;
using System.Drawing;

namespace Evmenia.DranoNo.Windows
{
    class DPIUtil
    {
        /// <summary>
        /// Starts as 0 by 0. Until it is assigned, INToPx returns 0 for every input.
        /// </summary>
        private static Size dpi = new Size(0, 0);

        public static Size Dpi
        {
            get { return DPIUtil.dpi; }
            set { DPIUtil.dpi = value; }
        }
        /// <summary>
        /// Centimetres per inch. Dividing by it turns centimetres into inches, and multiplying
        /// turns inches back into centimetres.
        /// </summary>
        private const float factor = 2.54f;

        /// <summary>
        /// Converts through inches. For example, 1 cm at a horizontal DPI of 96 is 0.3937 in × 96 =
        /// 37.8, which rounds up to 38 px.
        /// </summary>
        public static int CMToPx(float cm, bool horizontal)
        {
            return INToPx(cm / factor, horizontal);
        }
        public static int CMToPx(float cm)
        {
            return INToPx(cm / factor);
        }

        public static int INToPx(float inch, bool horizontal)
        {
            // A zero length returns 0 straight away, without reading Dpi.
            if (inch == 0)
            {
                return 0;
            }
            int d = 1;
            if (horizontal)
                d = Dpi.Width;
            else
                d = Dpi.Height;
            // Math.Ceiling rounds up, so any fractional pixel becomes a whole extra pixel.
            return (int)Math.Ceiling(inch * d);
        }

        public static int INToPx(float inch)
        {
            return INToPx(inch, true);
        }

        public static float PxToIN(int px, bool horizontal)
        {
            if (px == 0)
            {
                return 0;
            }
            int d = 1;
            if (horizontal)
                d = Dpi.Width;
            else
                d = Dpi.Height;
            // Casting to float avoids integer division. For example, 48 px at 96 DPI gives 0.5 in,
            // not 0.
            return px / (float)d;
        }

        public static float PxToIN(int px)
        {
            return PxToIN(px, true);
        }

        public static float PxToCM(int px, bool horizontal)
        {
            // For example, 96 px at 96 DPI is 1 in, which is 2.54 cm.
            return PxToIN(px, horizontal) * factor;
        }

        public static float PxToCM(int px)
        {
            return PxToCM(px, true);
        }

        public static float CMToIN(float cm)
        {
            return cm / factor;
        }

        public static float INToCM(float iN)
        {
            return iN * factor;
        }

        /// <summary>
        /// A position in millimetres as points, for text drawn with the page unit in points: Mono's
        /// printer graphics place text in points whatever the page unit.
        /// </summary>
        public static PointF MMToPt(float x, float y)
        {
            // There are 72 points per inch and 25.4 mm per inch, so 25.4 mm becomes 72 pt.
            return new PointF(x * 72 / 25.4f, y * 72 / 25.4f);
        }

        public static RectangleF MMToPt(RectangleF mm)
        {
            // The size is scaled by the same factor as the position, so the whole rectangle stays
            // in one unit.
            return new RectangleF(MMToPt(mm.X, mm.Y), new SizeF(mm.Width * 72 / 25.4f, mm.Height * 72 / 25.4f));
        }

        public static Point PointFromFloat(float x, float y)
        {
            // Rounds up instead of truncating. For example, (1.2, 3.7) becomes (2, 4), and -1.5
            // becomes -1.
            return new Point((int)Math.Ceiling(x), (int)Math.Ceiling(y)); //修复float转int时bug
        }
    }
}
