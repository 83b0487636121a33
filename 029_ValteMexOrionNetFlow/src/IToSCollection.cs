/*
 * Maps a DSCP value to an id, with load and refresh steps.
 */
using System.Data.SqlClient;

namespace ValteMex.Orion.NetFlow
{
    internal interface IToSCollection
    {
        bool TryFindType(short dscp, out int id);
        void Load();
        void Refresh();
    }
}
