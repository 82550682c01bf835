/*
 * Static entry points to Jayrock's JSON export and import. Each Export overload wraps its target
 * one step closer to a JsonWriter (StringBuilder to StringWriter to JsonTextWriter), and the chain
 * ends in ExportContext. Each Import overload wraps its source the same way (string to
 * StringReader to JsonTextReader), and the chain ends in ImportContext with a target type;
 * AnyType.Value is used when no type is given. The private constructor throws, so the class is
 * never instantiated.
 */
namespace Jayrock.Json.Conversion
{
    using System;
    using System.IO;
    using System.Text;

    public sealed class JsonConvert
    {
        // Methods
        public static void Export(object value, JsonWriter writer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }
            new ExportContext().Export(value, writer);
        }

        public static void Export(object value, TextWriter writer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }
            // The writer is null-checked first, so the JsonTextWriter wrapper is only built around
            // a real TextWriter.
            Export(value, new JsonTextWriter(writer));
        }

        public static void Export(object value, StringBuilder sb)
        {
            if (sb == null)
            {
                throw new ArgumentNullException("sb");
            }
            // StringWriter appends to sb, so any text already in sb is kept and the JSON follows
            // it.
            Export(value, new StringWriter(sb));
        }

        /// <summary>
        /// A fresh StringBuilder per call means nothing is shared between calls.
        /// </summary>
        public static string ExportToString(object value)
        {
            StringBuilder sb = new StringBuilder();
            Export(value, sb);
            return sb.ToString();
        }

        public static object Import(string text)
        {
            // text is not checked here. A null string reaches the StringReader constructor, which
            // throws ArgumentNullException.
            return Import(new StringReader(text));
        }

        public static object Import(TextReader reader)
        {
            return Import(new JsonTextReader(reader));
        }

        public static object Import(JsonReader reader)
        {
            return Import(AnyType.Value, reader);
        }

        public static object Import(Type type, string text)
        {
            return Import(type, new StringReader(text));
        }

        public static object Import(Type type, TextReader reader)
        {
            return Import(type, new JsonTextReader(reader));
        }

        /// <summary>
        /// Both checks run before any reading, so a null argument fails with its parameter name
        /// before ImportContext is created.
        /// </summary>
        public static object Import(Type type, JsonReader reader)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }
            return new ImportContext().Import(type, reader);
        }

        private JsonConvert()
        {
            throw new NotSupportedException();
        }
    }
}
