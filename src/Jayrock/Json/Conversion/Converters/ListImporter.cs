using System.Collections;

namespace Jayrock.Json.Conversion.Converters
{
    /// <summary>
    /// Provides an importer than can take a JSON array and import it in 
    /// terms of a <see cref="IList"/> object.
    /// </summary>
    
    public class ListImporter : ImportAwareImporter
    {
        /// <summary>
        /// Initializes a new instance of <see cref="ListImporter"/>.
        /// </summary>
        
        public ListImporter() : 
            base(typeof(IList)) { }

        /// <summary>
        /// Creates an importable instance which the subclass will convert into 
        /// a concrete object based on the JSON array.
        /// </summary>

        protected override IJsonImportable CreateObject()
        {
            // Each imported JSON array is filled into a JsonArray, and that is what is handed back
            // as the IList.
            return new JsonArray();
        }
    }
}
