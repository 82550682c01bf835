/*
 * Wraps Type.GetType for a case-sensitive lookup by name: FindType returns null when no type
 * matches, GetType throws instead.
 */
namespace Jayrock
{
    #region Imports
        
    using System;

    #endregion

    internal sealed class Compat
    {
        public static Type FindType(string typeName)
        {
            return Type.GetType(typeName, false, false);
        }

        public static Type GetType(string typeName)
        {
            return Type.GetType(typeName, true, false);
        }

        private Compat() // static class
        { 
            // does nothing
        }
    }
}
