namespace ValteMex.Orion.Web
{
    /// <summary>
    /// The AccountType column of Accounts, as the membership classes compare it (the numbers
    /// <see cref="DAL.GroupAccountType"/> stores).
    /// </summary>
    public enum OrionMembershipAccountType
    {
        /// <summary>An account made at login for a Windows user from the Windows group it belongs to.</summary>
        LocalGroup_Virtual = 4
    }
}
