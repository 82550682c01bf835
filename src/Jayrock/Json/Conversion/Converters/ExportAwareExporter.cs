using System;
using System.Diagnostics;

namespace Jayrock.Json.Conversion.Converters
{
    /// <summary>
    /// Provides an exporter that is especially primed for exporting 
    /// <see cref="IJsonExportable"/> instances.
    /// </summary>
    
    public sealed class ExportAwareExporter : ExporterBase
    {
        /// <summary>
        /// Initializes a new instance of <see cref="ExportAwareExporter"/> 
        /// given the type of objects it exports.
        /// </summary>
        /// <param name="type">
        /// The <see cref="Type"/> of objects that the exporter handles.
        /// </param>

        public ExportAwareExporter(Type type) : 
            base(type) { }

        /// <summary>
        /// The cast requires value to implement IJsonExportable; any other type throws
        /// InvalidCastException. The asserts run only in debug builds, so in a release build a null
        /// value fails when Export is called.
        /// </summary>
        protected override void ExportValue(ExportContext context, object value, JsonWriter writer)
        {
            Debug.Assert(context != null);
            Debug.Assert(value != null);
            Debug.Assert(writer != null);

            ((IJsonExportable)value).Export(context, writer);
        }
    }
}
