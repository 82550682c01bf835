// Stands in for the Jayrock JSON library's JsonArray, which is not served: the vendored copy in
// src/Jayrock lacks it.
using System.Collections;
using System.Globalization;
using Jayrock.Json.Conversion;

namespace Jayrock.Json
{
    public class JsonArray : ArrayList, IJsonImportable, IJsonExportable
    {
        public int Length
        {
            get { return Count; }
        }

        public object GetValue(int index)
        {
            return this[index];
        }

        public JsonObject GetObject(int index)
        {
            return (JsonObject)this[index];
        }

        /// <summary>The element's text, so a number element gives its digits; null for a JSON null.</summary>
        public string GetString(int index)
        {
            object value = this[index];
            return value == null ? null : value.ToString();
        }

        public int GetInt32(int index)
        {
            return int.Parse(GetString(index), NumberStyles.Integer, CultureInfo.InvariantCulture);
        }

        public void Import(JsonReader reader)
        {
            Import(new ImportContext(), reader);
        }

        public void Import(ImportContext context, JsonReader reader)
        {
            reader.MoveToContent();
            if (reader.TokenClass != JsonTokenClass.Array)
                throw new JsonException("Expected a JSON array but found " + reader.TokenClass + ".");
            reader.Read();
            while (reader.TokenClass != JsonTokenClass.EndArray)
                Add(context.Import(typeof(object), reader));
            reader.Read();
        }

        public void Export(ExportContext context, JsonWriter writer)
        {
            writer.WriteStartArray();
            foreach (object value in this)
                context.Export(value, writer);
            writer.WriteEndArray();
        }

        public override string ToString()
        {
            JsonTextWriter writer = new JsonTextWriter();
            Export(new ExportContext(), writer);
            return writer.ToString();
        }
    }

    /// <summary>A JSON number kept as its text, so ToString() gives back the digits read.</summary>
    internal sealed class JsonNumber : IJsonExportable
    {
        private readonly string _text;

        public JsonNumber(string text)
        {
            _text = text;
        }

        public override string ToString()
        {
            return _text;
        }

        public void Export(ExportContext context, JsonWriter writer)
        {
            writer.WriteNumber(_text);
        }
    }
}
