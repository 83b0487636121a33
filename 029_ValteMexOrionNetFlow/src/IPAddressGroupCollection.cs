using System.Collections.Generic;
using ValteMex.Netflow.Common;

namespace ValteMex.Orion.NetFlow
{
    /// <summary>
    /// The enabled IP address groups, reloaded on Refresh when the LastIPAddressGroupUpdate global setting
    /// (which every change of the groups sets) has changed since the last load.
    /// </summary>
    internal class IPAddressGroupCollection : IIPAddressGroupCollection
    {
        private const string LastUpdateSetting = "LastIPAddressGroupUpdate";

        private readonly IIPAddressGroupDAL _dal;
        private Dictionary<int, IPAddressGroup> _groups = new Dictionary<int, IPAddressGroup>();
        private string _lastUpdate;

        public IPAddressGroupCollection(IIPAddressGroupDAL dal)
        {
            _dal = dal;
        }

        public void Load()
        {
            string lastUpdate = GlobalSettingsDAL.GetAllGlobalSetting().GetString(LastUpdateSetting);
            _groups = _dal.EnumerateGroups(true);
            _lastUpdate = lastUpdate;
        }

        public void Refresh()
        {
            if (_lastUpdate == null || _lastUpdate != GlobalSettingsDAL.GetAllGlobalSetting().GetString(LastUpdateSetting))
                Load();
        }

        public bool TryGetGroupByID(int groupID, out IPAddressGroup group)
        {
            return _groups.TryGetValue(groupID, out group);
        }
    }
}
