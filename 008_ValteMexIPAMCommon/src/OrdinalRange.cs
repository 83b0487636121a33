/*
 * Mutable pair of unsigned start and end ordinals. The constructor and setters store the values as
 * given, with no check of their order.
 */
namespace ValteMex.IPAM.Common
{
    public class OrdinalRange
    {
        private uint startOrdinal;

        public uint StartOrdinal
        {
            get { return startOrdinal; }
            set { startOrdinal = value; }
        }

        private uint endOrdinal;

        public uint EndOrdinal
        {
            get { return endOrdinal; }
            set { endOrdinal = value; }
        }

        public OrdinalRange(uint startOrdinal, uint endOrdinal)
        {
            this.startOrdinal = startOrdinal;
            this.endOrdinal = endOrdinal;
        }
    }
}
