// Stands in for the Jayrock library's Jayrock.Collections.KeyedCollection, which is not served:
// the vendored ExporterCollection in src/Jayrock derives from it.
using System;
using System.Collections;

namespace Jayrock.Collections
{
    /// <summary>Values looked up by a key each value gives; a second value for a key throws.</summary>
    [Serializable]
    public abstract class KeyedCollection
    {
        private readonly Hashtable _values = new Hashtable();

        protected void Add(object value)
        {
            _values.Add(KeyFromValue(value), value);
        }

        protected object GetByKey(object key)
        {
            return _values[key];
        }

        protected void Remove(object key)
        {
            _values.Remove(key);
        }

        protected abstract object KeyFromValue(object value);
    }
}
