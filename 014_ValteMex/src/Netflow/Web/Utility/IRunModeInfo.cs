/*
 * Declares one read-only flag that tells whether the program runs in demo mode.
 */
using ValteMex.Netflow.Common;
using ValteMex.Netflow.Reporting.Common;
using ValteMex.Netflow.Reporting.Common.Filters;
using ValteMex.Netflow.Web.DAL.CBQoS;

namespace ValteMex.Netflow.Web.Utility
{
   public interface IRunModeInfo
   {
      bool IsDemo { get; }
   }
}
