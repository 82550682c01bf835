/*
 * Writes a DataRowView as one JSON object, with one member per column of the view's underlying
 * table, named after the column. Each cell is passed back through the export context, so its value
 * is written by whatever exporter handles its type.
 */
using System;
using System.Diagnostics;
using System.Data;

using Jayrock.Json;

namespace Jayrock.Json.Conversion.Converters
{
	public sealed class DataRowViewExporter : ExporterBase
	{
		/// <summary>
		/// Binds to DataRowView itself; the other constructor lets a derived type register this
		/// exporter.
		/// </summary>
		public DataRowViewExporter() : this(typeof(DataRowView)) {}
		public DataRowViewExporter(Type inputType) : base(inputType) {}

		protected override void ExportValue(ExportContext context, object value, JsonWriter writer)
		{
			Debug.Assert(context != null);
			Debug.Assert(value != null);
			Debug.Assert(writer != null);

			ExportRowView(context, (DataRowView) value, writer);
		}

		private static void ExportRowView(ExportContext context, DataRowView rowView, JsonWriter writer)
		{
			Debug.Assert(context != null);
			Debug.Assert(rowView != null);
			Debug.Assert(writer != null);

			writer.WriteStartObject();

			// Columns come from the underlying table in ordinal order, and each cell is read by
			// its ordinal.
			foreach (DataColumn col in rowView.DataView.Table.Columns)
			{
				writer.WriteMember(col.ColumnName);
				context.Export(rowView[col.Ordinal], writer);
			}

			writer.WriteEndObject();
		}
	}
}
