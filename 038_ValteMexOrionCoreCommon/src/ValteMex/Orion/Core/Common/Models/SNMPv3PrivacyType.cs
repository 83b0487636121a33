/*
 * Lists the SNMPv3 privacy protocols a credential can name; None is 0.
 */
namespace ValteMex.Orion.Core.Common.Models
{
    public enum SNMPv3PrivacyType
    {
        None,
        DES56,
        AES128
    }
}
