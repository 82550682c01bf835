/*
 * Exposes typeof(object) as a shared Type value; the class cannot be instantiated.
 */
using System;

namespace Jayrock.Json.Conversion
{
    public sealed class AnyType
    {
        private AnyType() { }

        public static readonly Type Value = typeof(object);
    }
}
