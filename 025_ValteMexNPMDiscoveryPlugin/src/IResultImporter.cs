/*
 * Defines an importer of discovered interfaces. Its data access, pollers and unit-test flag are
 * injected through write-only properties. Import then takes the interfaces, node captions keyed by
 * ID, and a callback that reports a message with a number.
 */
#region Using Statements

using System;
using System.Collections.Generic;

using ValteMex.Logging;
using ValteMex.NPM.Common.Models.Discovery;
using ValteMex.NPM.DiscoveryPlugin.DAL;
using ValteMex.NPM.BusinessLayer;
using ValteMex.Orion.Core.Common.DALs;
using ValteMex.Orion.Core.Common.Models;

#endregion

namespace ValteMex.NPM.DiscoveryPlugin
{
    public interface IResultImporter
    {
        IImportDAL importDAL { set; }
        IInterfaceDAL interfaceDAL { set; }
        IPollersDAL pollersDAL { set; }
        bool unitTested { set; }

        void Import(List<DiscoveredInterface> interfaces, Dictionary<int, string> nodeCaptions, Action<string, double> resultLog);
    }
}
