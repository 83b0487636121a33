/*
 * Decides whether a polled entity is handled by a poller by matching the poller's type string
 * against a regex that each subclass supplies through PollerTypeIdentifier. The regex is built
 * once in the constructor as case-insensitive and compiled, and every IsPolledBy overload uses it.
 * The collection overloads test or filter pollers with the single-poller check. GetEntityPoller
 * returns the first match and logs a warning when more than one poller matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Models.DiscoveredObjects;
using System.Text.RegularExpressions;

namespace ValteMex.Orion.Core.Discovery.PolledEntities
{
    public abstract class PolledEntityBase
    {
        protected abstract string PollerTypeIdentifier { get; }
        /// <summary>
        /// IsMatch finds the pattern anywhere in the type string unless the pattern is anchored.
        /// </summary>
        Regex identifier;

        public PolledEntityBase()
        {
            // PollerTypeIdentifier is read during base construction, so an override must not
            // depend on fields that the subclass constructor sets.
            identifier = new Regex(PollerTypeIdentifier, RegexOptions.IgnoreCase | RegexOptions.Compiled);
        }

        #region IPolledEntity

        /// <summary>
        /// A null poller or an empty PollerType throws instead of returning false.
        /// </summary>
        public virtual bool IsPolledBy(DiscoveredPoller discoveredPoller)
        {
            if (discoveredPoller == null)
            {
                throw new ArgumentNullException("poller");
            }

            if (String.IsNullOrEmpty(discoveredPoller.PollerType))
            {
                throw new InvalidOperationException("Poller does not have type defined.");
            }

            return identifier.IsMatch(discoveredPoller.PollerType);
        }

        public virtual bool IsPolledBy(IEnumerable<DiscoveredPoller> disoveredPollers)
        {
            if (disoveredPollers == null)
            {
                throw new ArgumentNullException("disoveredPollers");
            }

            // Any stops at the first match and returns false for an empty sequence. A poller with
            // an empty type throws only if it is reached before a match.
            return disoveredPollers.Any(p => this.IsPolledBy(p));
        }

        public virtual bool IsPolledBy(Poller poller)
        {
            if (poller == null)
            {
                throw new ArgumentNullException("poller");
            }

            if (String.IsNullOrEmpty(poller.PollerType))
            {
                throw new InvalidOperationException("Poller does not have type defined.");
            }

            return identifier.IsMatch(poller.PollerType);
        }

        public virtual bool IsPolledBy(IEnumerable<Poller> pollers)
        {
            if (pollers == null)
            {
                throw new ArgumentNullException("pollers");
            }

            return pollers.Any(p => this.IsPolledBy(p));
        }

        /// <summary>
        /// Keeps the input order, which GetEntityPoller relies on to choose the first match.
        /// </summary>
        public virtual List<DiscoveredPoller> GetEntityPollers(IEnumerable<DiscoveredPoller> pollers)
        {
            return pollers.Where(p => this.IsPolledBy(p)).ToList();
        }

        public virtual List<Poller> GetEntityPollers(IEnumerable<Poller> pollers)
        {
            return pollers.Where(p => this.IsPolledBy(p)).ToList();
        }

        public DiscoveredPoller GetEntityPoller(IEnumerable<DiscoveredPoller> pollers)
        {
            var pollersForEntity = this.GetEntityPollers(pollers);
            if (pollersForEntity == null || pollersForEntity.Count == 0)
            {
                return null;
            }

            // Worked example: if two pollers match, the warning is logged and the one earlier in
            // the input is returned.
            if (pollersForEntity.Count > 1)
            {
                log.WarnFormat("More pollers for entity {0} was found in given list.", this.GetType());
            }

            return pollersForEntity.First();
        }

        public Poller GetEntityPoller(IEnumerable<Poller> pollers)
        {
            var pollersForEntity = this.GetEntityPollers(pollers);
            if (pollersForEntity == null || pollersForEntity.Count == 0)
            {
                return null;
            }

            if (pollersForEntity.Count > 1)
            {
                log.WarnFormat("More pollers for entity {0} was found in given list.", this.GetType());
            }

            return pollersForEntity.First();
        }

        /// <summary>
        /// Returns null when no poller matches; otherwise returns the PollerID of the first
        /// matching poller.
        /// </summary>
        public int? GetPollerId(IEnumerable<Poller> pollers)
        {
            var poller = GetEntityPoller(pollers);
            if (poller == null)
            {
                return null;
            }

            return poller.PollerID;
        }

        #endregion

        /// <summary>
        /// Unlike the other overloads, this one has no null or empty check, so a null string makes
        /// Regex.IsMatch throw.
        /// </summary>
        public bool IsPolledBy(String pollersType)
        {
            return identifier.IsMatch(pollersType);
        }

        private static readonly Log log = new Log();
    }
}
