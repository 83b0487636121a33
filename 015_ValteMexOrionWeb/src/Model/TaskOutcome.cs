using System.Web;

namespace ValteMex.Orion.Web.Model
{
     /// <summary>
     /// Unknown comes first, so it is the default when no outcome has been set.
     /// </summary>
     public enum TaskOutcome
{
    Unknown,
    Success, // task sucessed
    PartialSuccess, // task sucessed but some items had errors
    Unreachable, // task could not be attempted due to lack of connectivity
    Unauthorized, // task could not be attempted due to lack of authorization
    Error // task failed
}
}
