// Stands in for the Jayrock JSON library's JsonObject, which is not served: the vendored copy in
// src/Jayrock lacks it.
using System.Collections;
using System.Collections.Specialized;
using Jayrock.Json.Conversion;

namespace Jayrock.Json
{
    /// <summary>
    /// A JSON object that keeps its members in the order they were first put. A missing name
    /// reads as null, and so does a member read from a JSON null. ToString() gives compact JSON.
    /// </summary>
    public class JsonObject : OrderedDictionary, IJsonImportable, IJsonExportable
    {
        /// <summary>Sets the member, keeping its place when the name is already there.</summary>
        public void Put(string name, object value)
        {
            this[name] = value;
        }

        /// <summary>A copy of the member names, so members may be removed while walking it.</summary>
        public string[] Names
        {
            get
            {
                string[] names = new string[Count];
                Keys.CopyTo(names, 0);
                return names;
            }
        }

        public bool HasMembers
        {
            get { return Count > 0; }
        }

        public void Import(JsonReader reader)
        {
            Import(new ImportContext(), reader);
        }

        public void Import(ImportContext context, JsonReader reader)
        {
            reader.MoveToContent();
            if (reader.TokenClass != JsonTokenClass.Object)
                throw new JsonException("Expected a JSON object but found " + reader.TokenClass + ".");
            reader.Read();
            while (reader.TokenClass != JsonTokenClass.EndObject)
            {
                string name = reader.ReadMember();
                this[name] = context.Import(typeof(object), reader);
            }
            reader.Read();
        }

        public void Export(ExportContext context, JsonWriter writer)
        {
            writer.WriteStartObject();
            foreach (DictionaryEntry member in this)
            {
                writer.WriteMember((string)member.Key);
                context.Export(member.Value, writer);
            }
            writer.WriteEndObject();
        }

        public override string ToString()
        {
            JsonTextWriter writer = new JsonTextWriter();
            Export(new ExportContext(), writer);
            return writer.ToString();
        }
    }
}
