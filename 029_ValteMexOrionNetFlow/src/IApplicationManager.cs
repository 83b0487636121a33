namespace ValteMex.Orion.NetFlow
{
    /// <summary>
    /// A single interface to manage interactions for the collections of
    /// Applications.
    /// </summary>
    internal interface IApplicationManager
    {
        /// <summary>
        /// Gives the application's mapped ID and its priority for the given flow direction; false
        /// when no application matches.
        /// </summary>
        bool TryFindApplication(IFlowPDU flow, ConditionDirection direction, out int appMapTo, out int priority);
        void Refresh();

        /// <summary>
        /// Finds the ApplicationID that matches the ApplicationDefinition.
        /// </summary>
        int GetApplicationID(ApplicationDefinition applicationDefiniton);
    }
}
