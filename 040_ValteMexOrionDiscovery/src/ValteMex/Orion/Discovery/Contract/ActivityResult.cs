/*
 * Records one activity's outcome on one element. Activity.GetBasicResult creates it, and
 * DiscoveredElement.AddActivityResult stores it. Private setters fix the values at construction.
 */
using ValteMex.Orion.Discovery.Contract.Enums;

namespace ValteMex.Orion.Discovery.Contract
{
    /// <summary>
    /// How one activity went on one element.
    /// </summary>
    public class ActivityResult
    {
        public ActivityResult(string activityName, DiscoveryOutcome outcome, string message)
        {
            ActivityName = activityName;
            Outcome = outcome;
            Message = message;
        }

        public string ActivityName { get; private set; }

        public DiscoveryOutcome Outcome { get; private set; }

        public string Message { get; private set; }
    }
}
