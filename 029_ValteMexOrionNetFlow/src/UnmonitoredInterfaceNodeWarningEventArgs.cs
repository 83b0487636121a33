/*
 * Warning event data for an unmonitored interface, adding the interface index, the node IP and a
 * stream type to the base interface data. The first constructor passes a fixed resource string to
 * the base; the second passes the interface name the caller supplies. StreamType starts as Netflow
 * and can be changed.
 */
using ValteMex.Netflow.Strings;

namespace ValteMex.Orion.NetFlow
{
    class UnmonitoredInterfaceNodeWarningEventArgs : UnmonitoredInterfaceWarningEventArgs
    {
        private string _streamType = "Netflow";
        private readonly int _interfaceIndex;
        private readonly string _nodeIP;

        public string StreamType
        {
            get { return _streamType; }
            set { _streamType = value; }
        }

        public int InterfaceIndex
        {
            get { return _interfaceIndex; }
        }

        public string NodeIP
        {
            get { return _nodeIP; }
        }

        public UnmonitoredInterfaceNodeWarningEventArgs(int inputInterfaceID, int inputInterfaceIndex,string inputNodeIP) : base(inputInterfaceID, Resources.NTALIBCODE_MM0_35)
        {
            _interfaceIndex = inputInterfaceIndex;
            _nodeIP = inputNodeIP;
        }

        public UnmonitoredInterfaceNodeWarningEventArgs(int inputInterfaceID, int inputInterfaceIndex, string inputNodeIP, string interfaceName) : base(inputInterfaceID, interfaceName)
        {
            _interfaceIndex = inputInterfaceIndex;
            _nodeIP = inputNodeIP;
        }
    }
}
