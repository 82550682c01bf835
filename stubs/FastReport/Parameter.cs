// Stands in for FastReport.Data.Parameter: a named value a template reads as [Name].
namespace FastReport.Data
{
    public class Parameter
    {
        public Parameter(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public object Value { get; set; }
    }
}
