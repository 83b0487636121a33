/*
 * Event type codes that start at 1000 and rise by one per member in declaration order.
 */
namespace ValteMex.Netflow.Common
{
    /// <summary>
    /// Types of the events the NetFlow programs write to the Events table.
    /// </summary>
    public enum NetFlowEventType
    {
        /// <summary>
        /// Members without an explicit value count on from here, so DatabaseError is 1001 and
        /// ResetUnknownTrafficNotifications is 1035; inserting or reordering a member shifts the
        /// value of every member after it.
        /// </summary>
        ServiceError = 1000,
        DatabaseError,
        ProcessError,
        ParsingOrSecurityError,
        ServiceStopped,
        ServiceConfigurationChange,
        ListenerStartError,
        WindowsFirewall,
        DiskError,
        DiskClosed,
        DiskSpaceLow,
        ReleasingResources,
        NoSourceData,
        SenderDisabled,
        TrialExpiration,
        ElementLevelLicenseExceeded,
        DbVersionForNta,
        DatabaseReceiverTimeDifferenceError,
        DatabaseReceiverTimeSYnchronized,
        ApplicationCollision,
        DefaultApplicationCollision,
        ApplicationPacketsCollision,
        APPUNMONITOREDIDNOTFOUND,
        TopEntities,
        UnknownIpDetectedFromFlows,
        UnsupportedFlowTypeWarning,
        UnmonitoredInterfaceWarning,
        UnmanagedInterfaceWarning,
        InterfaceAddedAutomatically,
        InterfaceMapSuccess,
        InvalidTemplateWarning,
        NoTemplateWarning,
        NTABadIpAddress,
        NTAFlowIfDisable,
        NotificationResetEvent,
        /// <summary>
        /// Adding new members after this one leaves every existing code unchanged.
        /// </summary>
        ResetUnknownTrafficNotifications
    }
}
