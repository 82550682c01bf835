/*
 * Writer whose every output hook has an empty body, so any objects, arrays, members or scalar
 * values written through it produce no output at all.
 */
namespace Jayrock.Json
{
	/// <summary>
	/// A JSON writer that outputs to nothing.
	/// </summary>

	public sealed class EmptyJsonWriter : JsonWriterBase
	{
		protected override void WriteStartObjectImpl() {}
		protected override void WriteEndObjectImpl() {}
		protected override void WriteMemberImpl(string name) {}
		protected override void WriteStartArrayImpl() {}
		protected override void WriteEndArrayImpl() {}
		protected override void WriteStringImpl(string value) {}
		protected override void WriteNumberImpl(string value) {}
		protected override void WriteBooleanImpl(bool value) {}
		protected override void WriteNullImpl() {}
	}
}
