/*
 * Declares a single method taking a DataRow; implementers decide how its columns are used.
 */
using System.Web.UI;
using System.Data;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Web.UI;


namespace ValteMex.Orion.Web.Admin.Engines
{
    public interface IEnginePropertyInterpreter
    {
        void InterpretProperty(DataRow data);
    }
}
