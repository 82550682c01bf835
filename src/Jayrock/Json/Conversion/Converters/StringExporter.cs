/*
 * Writes any non-null value to JSON as a string built by its ToString, so a number 5 is written as
 * "5".
 */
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
        /// The asserts run only in debug builds. ToString uses each type's own formatting, which
        /// for types such as double follows the current culture.
        /// </summary>
        protected override void ExportValue(ExportContext context, object value, JsonWriter writer)
        {
            Debug.Assert(context != null);
            Debug.Assert(value != null);
            Debug.Assert(writer != null);

            writer.WriteString(value.ToString());
        }
    }
}
