/*
 * Lists input, output or unknown direction of a CBQoS policy, numbered from 1.
 */
using Resources = ValteMex.Netflow.Strings.Resources;

namespace ValteMex.Netflow.Web.DAL.CBQoS
{
    public enum CBQoSPolicyDirection
    {
        Input = 1,
        Output = 2,
        Unknown = 3
    }
}
