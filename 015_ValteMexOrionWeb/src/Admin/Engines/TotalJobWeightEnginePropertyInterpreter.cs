/*
 * Overrides the default per-row step so that the property-name column of the given row is filled
 * with a fixed string from Resources.
 */
using System.Data;
using ValteMex.Orion.Core.Strings;

namespace ValteMex.Orion.Web.Admin.Engines
{
    public class TotalJobWeightEnginePropertyInterpreter : DefaultEnginePropertyInterpreter
    {
        #region IEnginePropertyInterpreter Members
        protected override void InterpretPropertyInternal(DataRow data)
        {
            data[PropertyNameColumn] = Resources.WEBCODE_TP0_1;
        }
        #endregion
    }
}
