using System;

namespace ValteMex.Orion.NetFlow
{
    /// <summary>
    /// Event data for an undefined input interface that is going to be processed
    /// </summary>
    internal class UnmonitoredInterfaceWarningEventArgs : EventArgs
    {
        /// <summary>
        /// Both fields are readonly and set only by the constructors, so the event data cannot
        /// change after it is raised.
        /// </summary>
        readonly int _inInterfaceId;
        readonly string _inInterfaceName;

        /// <summary>
        /// Input interface id
        /// </summary>
        public int InputInterfaceId
        {
            get { return _inInterfaceId; }
        }

        /// <summary>
        /// Gets the name of the in interface.
        /// </summary>
        /// <value>The name of the in interface.</value>
        public string InInterfaceName
        {
            get { return _inInterfaceName; }
        }

        /// <summary>
        /// Ctor with proper data
        /// </summary>
        public UnmonitoredInterfaceWarningEventArgs(int inputInterfaceId)
        {
            // When this constructor is used alone, InInterfaceName stays null.
            _inInterfaceId = inputInterfaceId;
        }

        /// <summary>
        /// Ctor with proper data
        /// </summary>
        public UnmonitoredInterfaceWarningEventArgs(int inputInterfaceId, string inputInterfaceName): this(inputInterfaceId)
        {
            // The id is set first by the chained constructor, and the name is then added to it.
            _inInterfaceName = inputInterfaceName;
        }
    }
}
