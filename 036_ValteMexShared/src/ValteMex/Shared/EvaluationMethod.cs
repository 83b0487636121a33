namespace ValteMex.Shared
{
    /// <summary>
    /// How the statuses of a group's members roll up into the group's status.
    /// </summary>
    public enum EvaluationMethod
    {
        Mixed = 0,
        Best = 1,
        Worst = 2
    }
}
