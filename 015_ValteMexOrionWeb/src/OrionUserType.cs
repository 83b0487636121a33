namespace ValteMex.Orion.Web
{
    /// <summary>
    /// Kinds of membership user the profile provider tells apart.
    /// </summary>
    public static class OrionUserType
    {
        /// <summary>A user that logs in through a group: its GroupInfo names the group whose settings it has.</summary>
        public const OrionMembershipAccountType IsGroup = OrionMembershipAccountType.LocalGroup_Virtual;
    }
}
