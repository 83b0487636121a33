namespace ValteMex.Orion.NetFlow
{
    /// <summary>
    /// Provides an object that we use as a key for comparison and to detect whether
    /// an instance of a service on a particular port & protocol already exists.
    /// </summary>
    internal class ServiceKey
    {
        public int AppNumber
        {
            get { return _appNumber; }
        }

        public bool TCP
        {
            get { return _tcp; }
        }

        public bool UDP
        {
            get { return _udp; }
        }

        public ServiceKey
        (
            int appNumber,
            bool tcp, 
            bool udp
        )
        {
            _appNumber = appNumber;
            _tcp = tcp;
            _udp = udp;
        }

        public override bool Equals(object obj)
        {
            // Only exact runtime type matches compare equal.
            if (!obj.GetType().Equals(GetType())) return false;

            ServiceKey key = obj as ServiceKey;
            
            return 
            (
                AppNumber.Equals(key.AppNumber) && 
                TCP.Equals(key.TCP) && 
                UDP.Equals(key.UDP)
            );
        }

        public override int GetHashCode()
        {
            // The flags flip separate high bits, so keys with the same app number but different
            // protocols hash differently.
            return _appNumber ^ (_tcp ? 0x10000000 : 0) ^ (_udp ? 0x20000000 : 0);
        }

        private readonly int _appNumber; 
        private readonly bool _udp; 
        private readonly bool _tcp;
    }
}
