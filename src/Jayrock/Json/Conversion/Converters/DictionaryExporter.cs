/*
 * Writes any IDictionary as a JSON object: each key becomes a member name through ToString and
 * each value goes back through the export context. Members follow the dictionary's own enumeration
 * order.
 */
using System;
using System.Collections;
using System.Diagnostics;
using Jayrock.Json;

namespace Jayrock.Json.Conversion.Converters
{
    public sealed class DictionaryExporter : ExporterBase
    {
        public DictionaryExporter(Type inputType) 
            : base(inputType) {}

        protected override void ExportValue(ExportContext context, 
            object value, JsonWriter writer)
        {
            Debug.Assert(context != null);
            Debug.Assert(value!= null);
            Debug.Assert(writer != null);

            writer.WriteStartObject();

            IDictionary dictionary = (IDictionary) value;
            
			foreach (DictionaryEntry entry in dictionary)
			{
                // Two distinct keys with the same ToString text produce duplicate member names in
                // the output.
                writer.WriteMember(entry.Key.ToString());
                context.Export(entry.Value, writer);
            }
            
            writer.WriteEndObject();
        }
    }
}
