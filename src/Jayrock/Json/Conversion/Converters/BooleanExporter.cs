using System;
using System.Diagnostics;

namespace Jayrock.Json.Conversion.Converters
{
    /// <summary>
    /// Provides an exporter that can export a boolean (System.Boolean).
    /// </summary>

    public sealed class BooleanExporter : ExporterBase
    {
        /// <summary>
        /// Initializes a new instance of <see cref="BooleanExporter"/>.
        /// </summary>

        public BooleanExporter() : 
            base(typeof(bool)) { }

        protected override void ExportValue(ExportContext context, object value, JsonWriter writer)
        {
            Debug.Assert(context != null);
            Debug.Assert(value != null);
            Debug.Assert(writer != null);
            
            // Writes a bare JSON true or false, not a string. Unboxing needs a boxed bool; any
            // other boxed type throws InvalidCastException.
            writer.WriteBoolean((bool)value);
        }
    }
}
