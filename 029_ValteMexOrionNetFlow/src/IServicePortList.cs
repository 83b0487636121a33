namespace ValteMex.Orion.NetFlow
{
    /// <summary>
    /// A list of applications as service ports,
    /// which is used when searching the list of service port numbers.
    /// </summary>
    internal interface IServicePortList
    {
        /// <summary>
        /// The application number is only meaningful when this returns true.
        /// </summary>
        bool ContainsPort(int port, int protocol, out int appNumber);

        /// <summary>
        /// Updates the list with the current collection of Applications.
        /// </summary>
        void Refresh();
    }
}
