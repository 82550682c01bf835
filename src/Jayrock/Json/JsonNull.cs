namespace Jayrock.Json
{
    #region Imports

    using System;

    using IObjectReference = System.Runtime.Serialization.IObjectReference;
    using StreamingContext = System.Runtime.Serialization.StreamingContext;

    using IJsonExportable = Jayrock.Json.Conversion.IJsonExportable;

    #endregion

    /// <summary>
    /// Represents the JSON Null value.
    /// </summary>
    [Serializable]
    public sealed class JsonNull : IObjectReference, IJsonExportable
    {
        /// <summary>
        /// Represents the "null" literal as a string.
        /// </summary>

        public const string Text = "null";

        /// <summary>
        /// Singleton value that represents the JSON Null value.
        /// </summary>

        public static readonly JsonNull Value = new JsonNull();

        /// <summary>
        /// Private constructor prevents any other class from instantiating.
        /// </summary>

        private JsonNull() {}

        /// <summary>
        /// Returns the JSON representation of the JSON Null value; that is,
        /// the string "null".
        /// </summary>

        public override string ToString()
        {
            // Lets the value be written into text directly as the JSON literal.
            return Text;
        }

        /// <summary>
        /// Checks whether an object represents the JSON Null value, that is,
        /// whether it is <c>null</c>, equals <see cref="JsonNull.Value"/>
        /// or is a <see cref="DBNull"/>.
        /// </summary>
        /// <remarks>
        /// This method is helpful when handling data coming from an external
        /// component that is not familiar with the architecture of Jayrock.
        /// As a rule, Jayrock represents JSON Null with the <see
        /// cref="Value"/> object when de-serializing to/from JSON format.
        /// Other systems and applications may represent JSON Null as a <see cref="DBNull"/>
        /// or <c>null</c>; this latter option occurs when there is not
        /// mechanism in place to represent it natively in the targeted
        /// system.
        /// </remarks>
        /// <param name="o">
        /// The object that is to be checked.
        /// </param>
        /// <returns>
        /// <c>True</c> if the given object represents the JSON Null value or
        /// <c>false</c> otherwise.
        /// </returns>

        public static bool LogicallyEquals(object o)
        {
            if (o == null)
                return true;

            // Equals is called on o, not on Value, so the answer is decided by o's own Equals.
            // JsonNull itself has one instance, so for it this is a reference match.
            if (o.Equals(Value))
                return true;

            // Treats database nulls the same as JSON Null, so values read from data tables need no
            // separate check.
            if (Convert.IsDBNull(o))
                return true;

            return false;
        }

        void IJsonExportable.Export(Conversion.ExportContext context, JsonWriter writer)
        {
            // Both arguments are checked up front, even though only writer is used, so callers get
            // the same error contract as other exporters.
            if (context == null) throw new ArgumentNullException("context");
            if (writer == null) throw new ArgumentNullException("writer");

            writer.WriteNull();
        }

        /// <summary>
        /// Deserialization builds a new JsonNull. Returning Value swaps it for the singleton, so
        /// reference checks against Value still hold after a round trip.
        /// </summary>
        object IObjectReference.GetRealObject(StreamingContext context) {
            return Value;
        }
    }
}
