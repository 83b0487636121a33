/*
 * Represents a filter on flow direction (ingress, egress or both), parsed from identifiers such as
 * FD:Ingress. Unlike the name-based filters, it implements INetflowFilter directly, has no name
 * provider, and throws NotSupportedException from its naming and list-editing members, so only its
 * direction, identifier and title are usable. The nested flags enum and the Contains extension let
 * callers test a direction for ingress or egress, which DirectionTitle uses to pick a resource
 * string.
 */
using System;
using ValteMex.Logging;

namespace ValteMex.Netflow.Reporting.Common.Filters
{
    public class FlowDirectionFilter : INetflowFilter
    {
        #region Private Members

        private const string REGEX_ID = @"[FD:](([Ii][Nn][Gg][Rr][Ee][Ss])|([Ee][Gg][[Rr][Ee][Ss][Ss])|([Bb][Oo][Tt][Hh]))";

        private readonly string _filterID;

        /// <summary>
        /// Maps each named enum value to its identifier text; any other value, such as 0, throws
        /// InvalidOperationException.
        /// </summary>
        public static FlowDirectionFilter CreateFlowDirectionFilterFromEnum(FlowDirectionType flowDirection)
        {
            switch (flowDirection)
            {
                case FlowDirectionType.Ingress:
                    return new FlowDirectionFilter("FD:Ingress");
                case FlowDirectionType.Egress:
                    return new FlowDirectionFilter("FD:Egress");
                case FlowDirectionType.Both:
                    return new FlowDirectionFilter("FD:Both");
                default:
                    throw new InvalidOperationException(String.Format("Flow direction: '{0}' is not supported.", flowDirection));
            }
        }

        private FlowDirectionType _direction;
        public FlowDirectionFilter(string pNewFilterID)
        {
            FiltersNameProvider = null;

            // Uses the ParseFilterID overload without an exclusive flag, and only the first
            // returned element is read, lowercased and compared below.
            string direction = Utils.ParseFilterID(ref pNewFilterID, REGEX_ID, Prefix)[0].ToString().ToLower();

            _filterID = pNewFilterID;

            // The comparison ignores case, and any text other than ingress or egress falls back to
            // Both.
            if (String.Compare(direction, "ingress", StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                _direction = FlowDirectionType.Ingress;
            }
            else if (String.Compare(direction, "egress", StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                _direction = FlowDirectionType.Egress;
            }
            else
            {
                _direction = FlowDirectionType.Both;
            }
        }

        #endregion

        #region INetflowFilter Members
        public IFiltersNameProvider FiltersNameProvider { get; private set; }

        public FlowDirectionType Direction
        {
            get { return _direction; }
        }

        public string DirectionTitle
        {
            // Both (3) contains Ingress and Egress and yields the both title; Ingress (1) or
            // Egress (2) alone yields the matching single title.
            get { return GetFlowDirectionTitle(Direction.Contains(FlowDirectionType.Ingress), Direction.Contains(FlowDirectionType.Egress)); }
        }

        [Flags]
        public enum FlowDirectionType
        {
            Ingress = 1,
            Egress = 2,
            /// <summary>
            /// Both is 3, the union of the two bit values.
            /// </summary>
            Both = Ingress | Egress
        }

        /// <summary>
        /// When neither flag is set it returns the egress title, because only the ingress checks
        /// come first.
        /// </summary>
        public static string GetFlowDirectionTitle(bool ingress, bool egress)
        {
            if (ingress && egress)
                return ValteMex.Netflow.Strings.Resources.FlowDirection_both;
            if (ingress)
                return ValteMex.Netflow.Strings.Resources.FlowDirection_ingress;

            return ValteMex.Netflow.Strings.Resources.FlowDirection_egress;
        }

        /// <summary>
        /// False, whereas the name-based filters return true.
        /// </summary>
        public bool IsViewDefinition
        {
            get { return false; }
        }

        public string FilterID
        {
            get { return this._filterID; }
        }

        /// <summary>
        /// GetName, FilterIDs, IsExclusive, Include and Exclude all throw, so callers must check
        /// for this type before using them.
        /// </summary>
        public string GetName(string id)
        {
            throw new NotSupportedException();
        }

        public string[] FilterIDs
        {
            get { throw new NotSupportedException(); }
        }

        public bool IsExclusive
        {
            get { throw new NotSupportedException(); }
        }

        public bool RequiresCorrelationJoin
        {
            get { return false; }
        }

        public string Prefix
        {
            get { return "FD:"; }
        }

        public void Include(string[] ids)
        {
            throw new NotSupportedException();
        }

        public void Exclude(string[] ids)
        {
            throw new NotSupportedException();
        }
        #endregion
        public bool IsBidirectional
        {
            get { return false; }
        }
    }

    public static class FlowDirectionTypeHelper
    {
        public static bool Contains(this FlowDirectionFilter.FlowDirectionType flowDirectionType, FlowDirectionFilter.FlowDirectionType compareTo)
        {
            // True when every bit of compareTo is set, e.g. Both & Ingress = 1 gives true, while
            // Ingress & Egress = 0 gives false; comparing with 0 is always true.
            return (flowDirectionType & compareTo) == compareTo;
        }
    }
}
