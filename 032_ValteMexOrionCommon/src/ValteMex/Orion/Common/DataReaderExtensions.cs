using System.Data;

namespace ValteMex.Orion.Common
{
    /// <summary>
    /// Reads of a data reader's columns by name, as <see cref="DatabaseFunctions"/> does them.
    /// </summary>
    public static class DataReaderExtensions
    {
        public static string GetString(this IDataReader reader, string column)
        {
            return DatabaseFunctions.GetString(reader, column);
        }
    }
}
