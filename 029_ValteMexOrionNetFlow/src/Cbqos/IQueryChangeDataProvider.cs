/*
 * Runs a SQL query string and returns an IDataReader over its rows.
 */
using System.Data;

namespace ValteMex.Orion.NetFlow.Cbqos
{
    internal interface IQueryChangeDataProvider
    {
        IDataReader GetDataReader(string sqlQuery);
    }
}
