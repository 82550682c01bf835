using System;
using System.Diagnostics;
using System.Globalization;

namespace Jayrock.Json.Conversion.Converters
{
    /// <summary>
    /// Provides an exporter that can export a <see cref="DateTime"/>.
    /// </summary>

    public class DateTimeExporter : ExporterBase
    {
        /// <summary>
        /// Initializes a new instance of <see cref="DateTimeExporter"/>.
        /// </summary>
        
        public DateTimeExporter() : 
            base(typeof(DateTime)) { }

        protected override void ExportValue(ExportContext context, object value, JsonWriter writer)
        {
            Debug.Assert(value != null);
            Debug.Assert(writer != null);

            ExportTime((DateTime)value, writer);
        }
        
        private void ExportTime(DateTime localTime, JsonWriter writer)
        {
            Debug.Assert(writer != null);
            
            // Writes seven fractional-second digits and a signed hours:minutes offset. The offset
            // comes from the local time zone even for values of Utc kind. The invariant culture
            // keeps digits and separators the same on every locale.
            writer.WriteString(localTime.ToString("yyyy-MM-ddTHH:mm:ss.fffffffzzzzzz", CultureInfo.InvariantCulture));
        }
    }
}
