using System.Collections.Generic;

namespace ValteMex.Orion.Web.Charting.v2
{
	/// <summary>
	/// Base interface for Chart editor settings
	/// </summary>
    public interface IChartEditorSettings
    {
        /// <summary>
        /// Called before SaveProperties so the editor knows the chart, resource and net object it
        /// edits.
        /// </summary>
        void Initialize(ChartSettings settings, ResourceInfo resourceInfo, string netObjectId);
        /// <summary>
        /// Writes the edited settings into the caller's properties dictionary, keyed by name.
        /// </summary>
        void SaveProperties(Dictionary<string, object> properties);
    }
}
