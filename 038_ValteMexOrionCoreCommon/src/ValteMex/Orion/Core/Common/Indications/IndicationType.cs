namespace ValteMex.Orion.Core.Common.Indications
{
    /// <summary>
    /// The kinds of indication the website publishes.
    /// </summary>
    public enum IndicationType
    {
        IndicationType_System_InstanceModified,
        Modify_InstanceModified,
        Notification_AccountModification,
        System_BlanketNotification
    }
}
