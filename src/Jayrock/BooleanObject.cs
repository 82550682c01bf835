namespace Jayrock
{
    #region Imports

    using System;

    #endregion

    /// <summary>
    ///     Provides global cached representations for <see cref="bool"/> object boxing.
    /// </summary>

    sealed class BooleanObject
    {
        /// <summary>Boxed <c>true</c></summary>

        public static readonly object True = (object) true;

        /// <summary>Boxed <c>false</c></summary>

        public static readonly object False = (object) false;

        /// <summary>
        ///     Returns a shared, boxed copy of a <see cref="bool"/> value.
        /// </summary>

        public static object Box(bool value)
        {
            // Returns one of two shared boxes, so boxing allocates nothing, and equal inputs give
            // the same object, which can be compared by reference.
            return value ? True : False;
        }

        /// <summary>
        ///     Private constructor prevents any other class from instantiating.
        /// </summary>

        private BooleanObject() { throw new NotSupportedException(); }
    }
}
