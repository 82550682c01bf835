/*
 * Writes a DataSet as one JSON object with one member per table, named by its TableName. Each
 * table's contents are written by DataTableExporter.ExportTable using the same context and writer.
 */
using System;
using System.Data;
using System.Diagnostics;

namespace Jayrock.Json.Conversion.Converters
{
    public sealed class DataSetExporter : ExporterBase
    {
        /// <summary>
        /// Without an argument the exporter targets DataSet itself. The other constructor accepts
        /// another input type, which ExportValue still casts to DataSet.
        /// </summary>
        public DataSetExporter() : this(typeof(DataSet)) { }

        public DataSetExporter(Type inputType) : base(inputType) { }

        protected override void ExportValue(ExportContext context, object value, JsonWriter writer)
        {
            Debug.Assert(context != null);
            Debug.Assert(value != null);
            Debug.Assert(writer != null);

            ExportDataSet(context, (DataSet)value, writer);
        }

        static private void ExportDataSet(ExportContext context, DataSet dataSet, JsonWriter writer)
        {
            Debug.Assert(context != null);
            Debug.Assert(dataSet != null);
            Debug.Assert(writer != null);

            writer.WriteStartObject();

            foreach (DataTable table in dataSet.Tables)
            {
                writer.WriteMember(table.TableName);
                DataTableExporter.ExportTable(context, table, writer);
            }

            writer.WriteEndObject();
        }
    }
}
