using System;
using System.Linq.Expressions;
using ValteMex.IPAM.Common.Security;

namespace ValteMex.IPAM.BusinessObjects
{
    public partial class GroupRole
    {
        #region IValidate Members

        /// <summary>
        /// A role is valid when it names an account and a known role.
        /// </summary>
        public bool IsValid
        {
            get { return !String.IsNullOrEmpty(this.AccountId) && this.Role != AccountRole.Unknown; }
        }

        public void Validate()
        {
            if (String.IsNullOrEmpty(this.AccountId))
                throw new ArgumentException("Account must not be empty", "AccountId");
            if (this.Role == AccountRole.Unknown)
                throw new ArgumentException("Role must be set", "Role");
        }

        #endregion

        #region Change tracking

        // The lambdas of this class's setters give the compiler no TObject to infer; these pin it.
        private void ChangePropertyValue<TProperty>(ref TProperty field, Expression<Func<GroupRole, object>> property, TProperty value)
        {
            ChangePropertyValue<GroupRole, TProperty>(ref field, property, value);
        }

        #endregion
    }
}
