using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace ValteMex.Common.Utility
{
    public static class ObjectHelper
    {
        /// <summary>
        /// A deep copy of a [Serializable] object graph, made by binary serialization.
        /// </summary>
        public static object CreateClone(object source)
        {
            if (source == null)
                return null;

            var formatter = new BinaryFormatter();
            using (var stream = new MemoryStream())
            {
                formatter.Serialize(stream, source);
                stream.Position = 0;
                return formatter.Deserialize(stream);
            }
        }
    }
}
