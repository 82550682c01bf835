using System;
using System.Diagnostics;

namespace Jayrock.Json.Conversion.Converters
{
    /// <summary>
    /// Provides an exporter that can export a Base64 encoded string representing
    /// a byte array.
    /// </summary>
    
    public sealed class ByteArrayExporter : ExporterBase
    {
        /// <summary>
        /// Initializes a new instance of <see cref="ByteArrayExporter"/>.
        /// </summary>

        public ByteArrayExporter() : 
            base(typeof(byte[])) { }

        protected override void ExportValue(ExportContext context, object value, JsonWriter writer)
        {
            Debug.Assert(context != null);
            Debug.Assert(value != null);
            Debug.Assert(writer != null);
            
            byte[] bytes = (byte[]) value;
            // Base64 uses 4 characters per 3 bytes, rounded up with padding, so 5 bytes become 8
            // characters. An empty array becomes an empty string.
            writer.WriteString(Convert.ToBase64String(bytes));
        }
    }
}
