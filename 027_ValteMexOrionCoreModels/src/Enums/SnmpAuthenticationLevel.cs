/*
 * Lists SNMP security levels: neither, authentication only, or authentication plus privacy.
 */
namespace ValteMex.Orion.Core.Models.Enums
{
  public enum SnmpAuthenticationLevel
  {
    NoAuthNoPriv, AuthNoPriv, AuthPriv
  }
}
