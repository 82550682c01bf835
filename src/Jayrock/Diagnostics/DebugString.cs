/*
 * Produces short, single-line previews of strings for diagnostics by truncating them to a width
 * and masking control characters.
 */
using System;
using System.Diagnostics;
using System.Text;

namespace Jayrock.Diagnostics
{
    public sealed class DebugString
    {
        public static readonly string Ellipsis = "…";
        public static readonly char ControlReplacement = '?';

        private DebugString()
        {
            throw new NotSupportedException();
        }

        public static string Format(string s)
        {
            return Format(s, 50);
        }

        /// <summary>
        /// Copies at most width characters and replaces control characters with ?. When the input
        /// is longer, the last copied character is swapped for the ellipsis so the result is
        /// exactly width long: width 5 and abcdefg give abcd…. Null gives an empty string.
        /// </summary>
        public static string Format(string s, int width)
        {
            Debug.Assert(width > Ellipsis.Length);

            if (s == null)
                return string.Empty;

            StringBuilder builder = new StringBuilder(width);
            int count = Math.Min(width, s.Length);
            for (int i = 0; i < count; i++)
            {
                builder.Append(char.IsControl(s, i) ? ControlReplacement : s[i]);
            }

            if (s.Length > width)
            {
                builder.Remove(width - Ellipsis.Length, Ellipsis.Length);
                builder.Append(Ellipsis);
            }

            return builder.ToString();
        }
    }
}
