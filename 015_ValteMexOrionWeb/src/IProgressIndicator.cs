/*
 * Exposes a list of step names and a settable selected step.
 */
using System.Collections.Generic;


namespace ValteMex.Orion.Web
{
    public interface IProgressIndicator
    {
        IList<string> Steps { get; }
        string SelectedStep{ get; set; }
    }
}
