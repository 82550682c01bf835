/*
 * Builds a .NET object from a JSON object by matching each member name to a writable property of
 * the target type and importing the value as that property's type. The properties are gathered
 * once from a type descriptor when the importer is constructed. Each import then creates a fresh
 * instance through a parameterless constructor and fills it member by member.
 */
namespace Jayrock.Json.Conversion.Converters
{
    #region Imports

	using System;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.Reflection;

	using Component = System.ComponentModel.Component;
	using Debug = System.Diagnostics.Debug;

	#endregion

    /// <summary>
    /// Converts a JSON object to a .NET object by converting/deserializing 
    /// all <c>.NET CLS-compliant</c> properties and fields from the input.
    /// </summary>

    public sealed class ComponentImporter : ImporterBase
    {
        private readonly PropertyDescriptorCollection _properties;

        public ComponentImporter(Type type) : this(type, null)
        {
        }

        public ComponentImporter(Type type, ICustomTypeDescriptor typeDescriptor) : base(type)
        {
            if (typeDescriptor == null)
                typeDescriptor = new Conversion.CustomTypeDescriptor(type);

            // Fetched once per importer and reused for every object it imports.
            _properties = typeDescriptor.GetProperties();
        }

        protected override object ImportFromObject(ImportContext context, JsonReader reader)
        {
            Debug.Assert(context != null);
            Debug.Assert(reader != null);

            // Steps past the object's opening token, so for {} the loop ends at once and the new
            // instance keeps its constructor defaults.
            reader.Read();
            object result = Activator.CreateInstance(OutputType);

            while (!reader.TokenClass.Equals(JsonTokenClass.EndObject))
            {
                string name = reader.ReadMember();

                // The lookup ignores case, so member "name" sets property Name. Unknown or
                // read-only members are skipped whole, and a repeated member overwrites the
                // earlier value.
                PropertyDescriptor prop = _properties.Find(name, true);
                if (prop != null && !prop.IsReadOnly)
                    prop.SetValue(result, context.Import(prop.PropertyType, reader));
                else
                    reader.Skip();
            }

            return ReadReturning(reader, result);
        }
    }

}
