/*
 * Loads and refreshes IP address groups and looks one up by its ID.
 */
namespace ValteMex.Orion.NetFlow
{
	internal interface IIPAddressGroupCollection
	{
        void Load();
        void Refresh();
        bool TryGetGroupByID(int groupID, out IPAddressGroup group);
    }
}
