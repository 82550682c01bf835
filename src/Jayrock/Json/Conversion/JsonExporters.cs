/*
 * Keeps JSON exporters keyed by the CLR type each one handles, and adds an importer that reads a
 * JSON string as a Guid. KeyFromValue supplies each exporter's InputType as its key.
 */
#region Using
using System;
using System.Diagnostics;
using Jayrock.Json;
using Jayrock.Json.Conversion;
using Jayrock.Json.Conversion.Converters;
using Jayrock.Collections;
#endregion

namespace Jayrock.Json.Conversion
{
    [ Serializable ]
    sealed class ExporterCollection : KeyedCollection
    {
        public IExporter this[Type type]
        {
            get { return (IExporter) GetByKey(type); }
        }

        public void Put(IExporter exporter)
        {
            if (exporter == null)
                throw new ArgumentNullException("exporter");

            // Removing by InputType first makes Put replace any stored exporter for that type
            // instead of adding a second one.
            Remove(exporter.InputType);
            Add(exporter);
        }

        public void Add(IExporter exporter)
        {
            if (exporter == null)
                throw new ArgumentNullException("exporter");

            base.Add(exporter);
        }

        protected override object KeyFromValue(object value)
        {
            return ((IExporter) value).InputType;
        }
    }
}

namespace Jayrock.Json.Conversion.Converters
{
    public sealed class GuidImporter : ImporterBase
    {
        public GuidImporter() : 
            base(typeof(Guid)) {}

        protected override object ImportFromString(ImportContext context, JsonReader reader)
        {
            Debug.Assert(context != null);
            Debug.Assert(reader != null);

            try
            {
                // Trim lets padded text parse, and the Guid is built before ReadReturning runs, so
                // malformed text throws before that call.
                return ReadReturning(reader, 
                    new Guid(reader.Text.Trim()));
            }
            catch (FormatException e)
            {
                // The FormatException becomes the inner exception, and callers see a
                // JsonException.
                throw new JsonException(e.Message, e);
            }
        }
    }
}
