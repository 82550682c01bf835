// Stands in for the Jayrock library's Jayrock.Configuration.TypeListSectionHandler, which is not
// served: the vendored ImporterListSectionHandler in src/Jayrock derives from it.
using System;
using System.Collections;
using System.Configuration;
using System.Xml;

namespace Jayrock.Configuration
{
    /// <summary>
    /// Reads a configuration section of &lt;elementName type="..." /&gt; entries into an array of
    /// the types named, each of which must be an expectedType.
    /// </summary>
    public abstract class TypeListSectionHandler : IConfigurationSectionHandler
    {
        private readonly string _elementName;
        private readonly Type _expectedType;

        protected TypeListSectionHandler(string elementName, Type expectedType)
        {
            _elementName = elementName;
            _expectedType = expectedType;
        }

        public object Create(object parent, object configContext, XmlNode section)
        {
            ArrayList types = new ArrayList();
            foreach (XmlNode node in section.ChildNodes)
            {
                if (node.NodeType != XmlNodeType.Element || node.Name != _elementName)
                    continue;
                Type type = Type.GetType(node.Attributes["type"].Value, true);
                if (!_expectedType.IsAssignableFrom(type))
                    throw new ConfigurationErrorsException(type + " is not a " + _expectedType + ".", node);
                types.Add(type);
            }
            return types.ToArray(typeof(Type));
        }
    }
}
