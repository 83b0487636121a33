using System;

namespace ValteMex.Orion.NetFlow
{
    /// <summary>
    /// Parameters for InvalidIPAddressWarning event
    /// </summary>
    internal class InvalidIPAddressWarningEventArgs : EventArgs
    {
        /// <summary>
        /// Stored as passed, and may be null if the caller passed null.
        /// </summary>
        private readonly IFlowPDU _flowPDU;

        public IFlowPDU FlowPDU
        {
            get { return _flowPDU; }
        }

        /// <summary>
        /// Constructor for InvalidIPAddressWarningEventArgs class
        /// </summary>
        /// <param name="flowPDU">FlowPDU of Netflow .</param>
        public InvalidIPAddressWarningEventArgs(IFlowPDU flowPDU)
            : base()
        {
            this._flowPDU = flowPDU;
        }
    }
}
