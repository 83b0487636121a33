using System;
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Orion.Web
{
    /// <summary>
    /// Steps of the add node wizard that a plugin page takes part in.
    /// </summary>
    public interface IAddNodePluginWizard
    {
        void Next();

        void Previous();

        void Cancel();

        /// <summary>
        /// Use IAddNodePluginValidator instead; the attribute only warns at compile time.
        /// </summary>
        [Obsolete("This method is not supported way how to validate data inputed in the control. Use interface IAddNodePluginValidator instead", false)]
        bool ValidateInput();

        string Title { get; }
    }
    
    public interface IAddNodePluginValidator
    {
        /// <summary>
        /// This method is used to validate of user inputs, whether the inputs are valid
        /// (in format etc...) and whether user can proceed to the next step in wizard.
        /// This method is implemented by UI control which is located inside Plugin UI.
        /// </summary>
        /// <returns>Return true if all inputs are valid and user can proceed.</returns>
        bool Validate();
    }
}
