using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;

namespace ValteMex.Orion.Web
{
    /// <summary>
    /// JSON text of data-contract objects, for scripts the pages write.
    /// </summary>
    public static class JsonExtensions
    {
        public static string ToJSON<T>(this T value)
        {
            var serializer = new DataContractJsonSerializer(typeof(T));
            using (var stream = new MemoryStream())
            {
                serializer.WriteObject(stream, value);
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }
    }
}
