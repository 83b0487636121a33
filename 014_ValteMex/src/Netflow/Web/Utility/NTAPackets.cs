/*
 * Wraps a non-null packet-count value and creates a new Packets each time it is read or printed;
 * ToString gives N/A when the value prints as 0.
 */
using System;
using ValteMex.Orion.Web.DisplayTypes;

namespace ValteMex.Netflow.Web.Utility {
    public struct NTAPackets {
        private Object _value;

        public Packets Packets {
            get { return new Packets( _value ) ; }
        }

        public NTAPackets(Object value) {
            if (value == null) {
                throw new ArgumentNullException("value");
            }

            _value = value ;
        
        }

        public override string ToString() {
            if (_value.ToString() == "0") {
                return "N/A";
            }
            return new Packets(_value).ToString() ; 
        }
    }
}
