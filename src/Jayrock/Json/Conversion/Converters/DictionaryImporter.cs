/*
 * Imports JSON into the IDictionary target type by handing out a new JsonObject each time an
 * importable object is needed.
 */
namespace Jayrock.Json.Conversion.Converters
{
    #region Imports

    using System.Collections;
    using System.ComponentModel;
    using System.Diagnostics;
    using Component = System.ComponentModel.Component;
    using Debug = System.Diagnostics.Debug;

    #endregion

    /// <summary>
    /// Creates a new <see cref="JsonObject"/> instance as the import
    /// output.
    /// </summary>

    public class DictionaryImporter : ImportAwareImporter
    {
        public DictionaryImporter() :
            base(typeof(IDictionary)) {}

        /// <summary>
        /// A new instance per call, so separate imports never share one object.
        /// </summary>
        protected override IJsonImportable CreateObject()
        {
            return new JsonObject();
        }
    }
}
