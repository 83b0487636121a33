/*
 * Abstract base for status icon providers. Subclasses list the entity names they handle and
 * resolve an image path from entity name, status and size, optionally with a hint.
 */
using System.Collections.Generic;

namespace ValteMex.Orion.Web.UI.StatusIcons
{
    public abstract class StatusIconProviderBase : IStatusIconProvider
    {
        public abstract IEnumerable<string> EntityNames { get; }
        public abstract string GetImagePath(string entityName, int entityStatus, StatusIconSize imageSize);
        public abstract string GetImagePath(string entityName, int entityStatus, StatusIconSize imageSize, string hint);
    }
}
