// Stands in for the Jayrock JSON library's ExportContext, ImportContext, CustomTypeDescriptor and
// DataTableExporter, which are not served: JsonConvert and the vendored copy in src/Jayrock use them.
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Reflection;

namespace Jayrock.Json.Conversion
{
    /// <summary>
    /// Writes any value as JSON: null and DBNull as null, IJsonExportable values (JsonObject,
    /// JsonArray, JsonNull) by themselves, strings and chars as strings, numbers in invariant
    /// form, enums by name, dates as the vendored DateTimeExporter writes them, dictionaries as
    /// objects, other collections as arrays, and any other object as an object of its public
    /// fields and properties, nulls and zeros included.
    /// </summary>
    public class ExportContext
    {
        public void Export(object value, JsonWriter writer)
        {
            if (writer == null)
                throw new ArgumentNullException("writer");
            if (value == null || Convert.IsDBNull(value))
            {
                writer.WriteNull();
                return;
            }
            IJsonExportable exportable = value as IJsonExportable;
            if (exportable != null)
            {
                exportable.Export(this, writer);
                return;
            }
            Type type = value.GetType();
            if (type.IsEnum)
            {
                writer.WriteString(value.ToString());
                return;
            }
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Boolean:
                    writer.WriteBoolean((bool)value);
                    return;
                case TypeCode.SByte: case TypeCode.Byte: case TypeCode.Int16: case TypeCode.UInt16:
                case TypeCode.Int32: case TypeCode.UInt32: case TypeCode.Int64: case TypeCode.UInt64:
                case TypeCode.Single: case TypeCode.Double: case TypeCode.Decimal:
                    writer.WriteNumber(Convert.ToString(value, CultureInfo.InvariantCulture));
                    return;
                case TypeCode.DateTime:
                    writer.WriteString(((DateTime)value).ToString("yyyy-MM-ddTHH:mm:ss.fffffffzzzzzz", CultureInfo.InvariantCulture));
                    return;
                case TypeCode.Char:
                case TypeCode.String:
                    writer.WriteString(value.ToString());
                    return;
            }
            IDictionary dictionary = value as IDictionary;
            if (dictionary != null)
            {
                writer.WriteStartObject();
                foreach (DictionaryEntry entry in dictionary)
                {
                    writer.WriteMember(entry.Key.ToString());
                    Export(entry.Value, writer);
                }
                writer.WriteEndObject();
                return;
            }
            IEnumerable items = value as IEnumerable;
            if (items != null)
            {
                writer.WriteStartArray();
                foreach (object item in items)
                    Export(item, writer);
                writer.WriteEndArray();
                return;
            }
            writer.WriteStartObject();
            foreach (PropertyDescriptor property in new CustomTypeDescriptor(type).GetProperties())
            {
                writer.WriteMember(property.Name);
                Export(property.GetValue(value), writer);
            }
            writer.WriteEndObject();
        }
    }

    /// <summary>
    /// Reads a value of the given type. As object: a JSON object gives a JsonObject, an array a
    /// JsonArray, a string a string, a number an object whose ToString() is the number's text,
    /// true/false a bool and null a null. Other types are converted from that value's text.
    /// </summary>
    public class ImportContext
    {
        public object Import(Type type, JsonReader reader)
        {
            if (type == null)
                throw new ArgumentNullException("type");
            reader.MoveToContent();
            object value;
            switch (reader.TokenClass)
            {
                case JsonTokenClass.Object:
                    JsonObject obj = new JsonObject();
                    obj.Import(this, reader);
                    value = obj;
                    break;
                case JsonTokenClass.Array:
                    JsonArray array = new JsonArray();
                    array.Import(this, reader);
                    value = array;
                    break;
                case JsonTokenClass.String:
                    value = ImporterBase.ReadReturning(reader, reader.Text);
                    break;
                case JsonTokenClass.Number:
                    value = ImporterBase.ReadReturning(reader, new JsonNumber(reader.Text));
                    break;
                case JsonTokenClass.Boolean:
                    value = ImporterBase.ReadReturning(reader, reader.Text == "true");
                    break;
                case JsonTokenClass.Null:
                    value = ImporterBase.ReadReturning(reader, null);
                    break;
                default:
                    throw new JsonException("Expected a JSON value but found " + reader.TokenClass + ".");
            }
            if (value == null || type.IsInstanceOfType(value))
                return value;
            return Convert.ChangeType(value.ToString(), type, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>Describes a type by its public instance fields, then its public properties.</summary>
    public sealed class CustomTypeDescriptor : System.ComponentModel.CustomTypeDescriptor
    {
        private readonly PropertyDescriptorCollection _properties;

        public CustomTypeDescriptor(Type type)
        {
            ArrayList properties = new ArrayList();
            foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
                properties.Add(new FieldDescriptor(field));
            foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(type))
                properties.Add(property);
            _properties = new PropertyDescriptorCollection((PropertyDescriptor[])properties.ToArray(typeof(PropertyDescriptor)), true);
        }

        public override PropertyDescriptorCollection GetProperties()
        {
            return _properties;
        }

        private sealed class FieldDescriptor : PropertyDescriptor
        {
            private readonly FieldInfo _field;

            public FieldDescriptor(FieldInfo field) : base(field.Name, null)
            {
                _field = field;
            }

            public override Type ComponentType { get { return _field.DeclaringType; } }
            public override bool IsReadOnly { get { return _field.IsInitOnly; } }
            public override Type PropertyType { get { return _field.FieldType; } }
            public override object GetValue(object component) { return _field.GetValue(component); }
            public override void SetValue(object component, object value) { _field.SetValue(component, value); }
            public override bool CanResetValue(object component) { return false; }
            public override void ResetValue(object component) { throw new NotSupportedException(); }
            public override bool ShouldSerializeValue(object component) { return true; }
        }
    }
}

namespace Jayrock.Json.Conversion.Converters
{
    public static class DataTableExporter
    {
        /// <summary>Writes the table as an array with one object per row, keyed by column name.</summary>
        public static void ExportTable(ExportContext context, DataTable table, JsonWriter writer)
        {
            writer.WriteStartArray();
            foreach (DataRow row in table.Rows)
            {
                writer.WriteStartObject();
                foreach (DataColumn column in table.Columns)
                {
                    writer.WriteMember(column.ColumnName);
                    context.Export(row[column], writer);
                }
                writer.WriteEndObject();
            }
            writer.WriteEndArray();
        }
    }
}
