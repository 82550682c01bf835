// Stands in for the Jayrock JSON library's conversion contracts and bases (IJsonExportable,
// IJsonImportable, IExporter, IImporter, ExporterBase, ImporterBase, ImportAwareImporter), which
// are not served: the vendored exporters and importers in src/Jayrock build on them.
using System;

namespace Jayrock.Json.Conversion
{
    public interface IJsonExportable
    {
        void Export(ExportContext context, JsonWriter writer);
    }

    public interface IJsonImportable
    {
        void Import(ImportContext context, JsonReader reader);
    }

    public interface IExporter
    {
        Type InputType { get; }
        void Export(ExportContext context, object value, JsonWriter writer);
    }

    public interface IImporter
    {
        Type OutputType { get; }
        object Import(ImportContext context, JsonReader reader);
    }

    public abstract class ExporterBase : IExporter
    {
        protected ExporterBase(Type inputType)
        {
            if (inputType == null)
                throw new ArgumentNullException("inputType");
            InputType = inputType;
        }

        public Type InputType { get; private set; }

        public void Export(ExportContext context, object value, JsonWriter writer)
        {
            if (value == null)
                writer.WriteNull();
            else
                ExportValue(context, value, writer);
        }

        protected abstract void ExportValue(ExportContext context, object value, JsonWriter writer);
    }

    /// <summary>
    /// Imports a value of OutputType from the token the reader is on; a JSON null gives null,
    /// and a kind of value the importer does not take throws a JsonException.
    /// </summary>
    public abstract class ImporterBase : IImporter
    {
        protected ImporterBase(Type outputType)
        {
            if (outputType == null)
                throw new ArgumentNullException("outputType");
            OutputType = outputType;
        }

        public Type OutputType { get; private set; }

        public object Import(ImportContext context, JsonReader reader)
        {
            reader.MoveToContent();
            switch (reader.TokenClass)
            {
                case JsonTokenClass.Null: return ReadReturning(reader, null);
                case JsonTokenClass.String: return ImportFromString(context, reader);
                case JsonTokenClass.Object: return ImportFromObject(context, reader);
                case JsonTokenClass.Array: return ImportFromArray(context, reader);
                default: throw Cannot(reader);
            }
        }

        protected virtual object ImportFromString(ImportContext context, JsonReader reader)
        {
            throw Cannot(reader);
        }

        protected virtual object ImportFromObject(ImportContext context, JsonReader reader)
        {
            throw Cannot(reader);
        }

        protected virtual object ImportFromArray(ImportContext context, JsonReader reader)
        {
            throw Cannot(reader);
        }

        /// <summary>Moves past the value just read and returns the result.</summary>
        protected internal static object ReadReturning(JsonReader reader, object result)
        {
            reader.Read();
            return result;
        }

        private JsonException Cannot(JsonReader reader)
        {
            return new JsonException("Cannot import " + OutputType + " from a JSON " + reader.TokenClass + ".");
        }
    }

    /// <summary>Imports into a new IJsonImportable, which reads the object or array itself.</summary>
    public abstract class ImportAwareImporter : ImporterBase
    {
        protected ImportAwareImporter(Type outputType) : base(outputType) { }

        protected abstract IJsonImportable CreateObject();

        protected override object ImportFromObject(ImportContext context, JsonReader reader)
        {
            return ImportInto(context, reader);
        }

        protected override object ImportFromArray(ImportContext context, JsonReader reader)
        {
            return ImportInto(context, reader);
        }

        private object ImportInto(ImportContext context, JsonReader reader)
        {
            IJsonImportable result = CreateObject();
            result.Import(context, reader);
            return result;
        }
    }
}
