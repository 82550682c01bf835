/*
 * Writes boxed numeric values as JSON number tokens. NumberExporterBase checks its arguments, asks
 * the subclass for the text and passes that text to the writer. Each subclass is bound to one CLR
 * type and formats with the invariant culture, so the decimal separator is a dot under any locale.
 */
using System;
using System.Globalization;

namespace Jayrock.Json.Conversion.Converters
{
    public abstract class NumberExporterBase : ExporterBase
    {
        protected NumberExporterBase(Type inputType) : base(inputType)
        {
        }

        protected abstract string ConvertToString(object value);

        /// <summary>
        /// The subclasses unbox, which needs the exact type: a boxed int given to Int64Exporter
        /// throws InvalidCastException. That exception is rethrown as JsonException with the
        /// original kept as the inner exception.
        /// </summary>
        protected override void ExportValue(ExportContext context, object value, JsonWriter writer)
        {
            if (context == null)
                throw new ArgumentNullException("context");
            if (value == null)
                throw new ArgumentNullException("value");
            if (writer == null)
                throw new ArgumentNullException("writer");

            string text;
            try
            {
                text = ConvertToString(value);
            }
            catch (InvalidCastException ex)
            {
                throw new JsonException(ex.Message, ex);
            }
            writer.WriteNumber(text);
        }
    }

    public class ByteExporter : NumberExporterBase
    {
        public ByteExporter() : base(typeof(byte))
        {
        }

        protected override string ConvertToString(object value)
        {
            return ((byte)value).ToString(CultureInfo.InvariantCulture);
        }
    }

    public class Int16Exporter : NumberExporterBase
    {
        public Int16Exporter() : base(typeof(short))
        {
        }

        protected override string ConvertToString(object value)
        {
            return ((short)value).ToString(CultureInfo.InvariantCulture);
        }
    }

    public class Int32Exporter : NumberExporterBase
    {
        public Int32Exporter() : base(typeof(int))
        {
        }

        protected override string ConvertToString(object value)
        {
            return ((int)value).ToString(CultureInfo.InvariantCulture);
        }
    }

    public class Int64Exporter : NumberExporterBase
    {
        public Int64Exporter() : base(typeof(long))
        {
        }

        protected override string ConvertToString(object value)
        {
            return ((long)value).ToString(CultureInfo.InvariantCulture);
        }
    }

    public class SingleExporter : NumberExporterBase
    {
        public SingleExporter() : base(typeof(float))
        {
        }

        protected override string ConvertToString(object value)
        {
            return ((float)value).ToString(CultureInfo.InvariantCulture);
        }
    }

    public class DoubleExporter : NumberExporterBase
    {
        public DoubleExporter() : base(typeof(double))
        {
        }

        protected override string ConvertToString(object value)
        {
            // The R round-trip format gives text that parses back to the same double. The default
            // 15-digit format can drop the last bits.
            return ((double)value).ToString("R", CultureInfo.InvariantCulture);
        }
    }

    public class DecimalExporter : NumberExporterBase
    {
        public DecimalExporter() : base(typeof(decimal))
        {
        }

        protected override string ConvertToString(object value)
        {
            return ((decimal)value).ToString(CultureInfo.InvariantCulture);
        }
    }
}
