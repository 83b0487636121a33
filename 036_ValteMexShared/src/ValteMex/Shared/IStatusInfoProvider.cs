using System.Collections.Generic;

namespace ValteMex.Shared
{
    /// <summary>
    /// Supplies the rows of the status table that <see cref="StatusInfo.Init"/> loads.
    /// </summary>
    public interface IStatusInfoProvider
    {
        IEnumerable<StatusInfo> GetStatusInfo();
    }
}
