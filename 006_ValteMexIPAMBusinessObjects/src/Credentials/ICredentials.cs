using System.Diagnostics.CodeAnalysis;
using System.Threading;
using ValteMex.Logging;

namespace ValteMex.IPAM.BusinessObjects.Credentials
{
    /// <summary>
    /// Base for all credentials
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling"), SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Timeout")]
    public interface ICredentials
    {
        /// <summary>
        /// Indicates if these credentials need to be rescanned
        /// </summary>
        bool IsRescanRequired { get; set; }

        /// <summary>
        /// Gets the ID.
        /// </summary>
        /// <value>The ID.</value>
        int ID { get; }

        /// <summary>
        /// The Name
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Description, can be null
        /// </summary>
        string Description { get; set; }

        /// <summary>
        /// The Owner
        /// </summary>
        string Owner { get; }

        /// <summary>
        /// Gets the user name
        /// </summary>
        /// <value>The user name</value>
        string UserName { get; set; }
    }
}
