namespace Jayrock
{
    #region Imports

    using System;

    #endregion

    /// <summary>
    ///     Provides convenient utility methods for masking valid but "troublesome"
    ///     of a type.
    /// </summary>

    sealed class Mask
    {
        /// <summary>
        ///     Coverts a <c>null</c> <see cref="string"/> to the empty string. If 
        ///     <paramref name="actual"/> is <c>null</c> then the <see cref="string.Empty"/> 
        ///     is returned, otherwise the given string is just returned unchanged.
        /// </summary>

        public static string NullString(string actual)
        {
            // Never returns null. Any non-null string, including an empty one, is returned as is.
            return actual != null ? actual : string.Empty;
        }

        /// <summary>
        ///     Masks a <c>null</c> <see cref="string"/> value as another 
        ///     <see cref="string"/>.
        /// </summary>
        /// <param name="mask">
        ///     The <see cref="string"/> to use when <paramref name="actual"/> is
        ///     <c>null</c>.
        /// </param>

        public static string NullString(string actual, string mask)
        {
            // If mask is itself null and actual is null, the result is null.
            return actual != null ? actual : mask;
        }

        /// <summary>
        ///     Masks a <c>null</c> or empty string value as another <see cref="string"/>.
        /// </summary>
        /// <param name="emptyValue">
        ///     The <see cref="string"/> to use when <paramref name="actual"/> is
        ///     <c>null</c> or empty.
        /// </param>

        public static string EmptyString(string actual, string emptyValue)
        {
            // Only null and the zero-length string are replaced. EmptyString("", "n/a") gives
            // "n/a", but EmptyString(" ", "n/a") returns " " unchanged, since whitespace is kept.
            return NullString(actual).Length == 0 ? emptyValue : actual;
        }

        /// <summary>
        ///     Private constructor prevents any other class from instantiating.
        /// </summary>

        private Mask() { throw new NotSupportedException(); }
    }
}
