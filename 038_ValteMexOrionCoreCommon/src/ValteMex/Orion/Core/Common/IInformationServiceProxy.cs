using System;
using System.Collections.Generic;
using System.Data;

namespace ValteMex.Orion.Core.Common
{
    /// <summary>
    /// Runs SWQL queries against the information service, so that tests can put something else in
    /// its place.
    /// </summary>
    public interface IInformationServiceProxy : IDisposable
    {
        DataTable Query(string query);
        DataTable Query(string query, IDictionary<string, object> parameters);
    }
}
