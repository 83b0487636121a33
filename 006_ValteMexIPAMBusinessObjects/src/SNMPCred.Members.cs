using System;

namespace ValteMex.IPAM.BusinessObjects
{
    public partial class SNMPCred
    {
        #region IValidate Members

        /// <summary>
        /// A credential is valid with a display name and, for SNMPv3, a user name or else a community.
        /// </summary>
        public bool IsValid
        {
            get
            {
                return !String.IsNullOrEmpty(this.DisplayName)
                    && !String.IsNullOrEmpty(this.SNMPVersion == 3 ? this.SNMPV3Username : this.Community);
            }
        }

        public void Validate()
        {
            if (!this.IsValid)
                throw new ArgumentException(String.Format("SNMP credential '{0}' needs a display name and a {1}",
                    this.DisplayName, this.SNMPVersion == 3 ? "user name" : "community"));
        }

        #endregion
    }
}
