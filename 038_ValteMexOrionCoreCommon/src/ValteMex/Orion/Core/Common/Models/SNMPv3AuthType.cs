/*
 * Lists the SNMPv3 authentication protocols a credential can name; None is 0.
 */
namespace ValteMex.Orion.Core.Common.Models
{
    public enum SNMPv3AuthType
    {
        None,
        MD5,
        SHA1
    }
}
