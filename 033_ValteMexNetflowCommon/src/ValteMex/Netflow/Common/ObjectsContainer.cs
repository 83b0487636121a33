using System;
using System.Collections.Generic;

namespace ValteMex.Netflow.Common
{
    /// <summary>
    /// One object per type, looked up by that type.
    /// </summary>
    public class ObjectsContainer
    {
        private readonly Dictionary<Type, object> _objects = new Dictionary<Type, object>();

        /// <summary>Registers the object under the type; it must be of that type.</summary>
        public void InsertObject(Type type, object obj)
        {
            if (!type.IsInstanceOfType(obj))
                throw new ArgumentException(string.Format("The object is not a {0}.", type), "obj");
            lock (_objects)
                _objects[type] = obj;
        }

        public T GetObject<T>()
        {
            object obj;
            lock (_objects)
            {
                if (!_objects.TryGetValue(typeof(T), out obj))
                    throw new KeyNotFoundException(string.Format("No object is registered for {0}.", typeof(T)));
            }
            return (T)obj;
        }
    }
}
