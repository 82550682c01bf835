/*
 * Configuration section handler for a list of "importer" type entries tied to IImporter.
 */
namespace Jayrock.Json.Conversion
{
    using Jayrock.Configuration;
    
    internal sealed class ImporterListSectionHandler : TypeListSectionHandler
    {
        public ImporterListSectionHandler() : base("importer", typeof(IImporter)) 
        {}
    }
}
