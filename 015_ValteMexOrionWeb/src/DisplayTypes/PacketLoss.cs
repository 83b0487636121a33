/*
 * Wraps a float as a percentage for display: non-negative values print with up to two decimals,
 * and negative values print as empty text. PacketLoss adds an IFormattable "class" format that
 * maps the value to one of three style names using fixed thresholds.
 */
using System;

namespace ValteMex.Orion.Web.DisplayTypes
{
    public class Percentage
    {
        #region constructor
        public Percentage(float value)
        {
            this.Value = value;
        }
        #endregion
        #region properties

        protected float _value;
        public float Value
        {
            get { return _value; }
            set { _value = value; }
        }
        #endregion
        #region methods
        public override string ToString()
        {
            // A negative value means there is nothing to show. For example, 12.345 prints as 12.35
            // % and -1 prints nothing.
            if (_value >= 0)
                return string.Format("{0:0.##} %", _value);
            return string.Empty;
        }
        #endregion
    }

    public class PacketLoss : Percentage, IFormattable
    {
        #region constructor
        public PacketLoss(float value)
            : base(value)
        {
        }
        #endregion
        #region methods
         public const float ErrorLevel = 40.0f;
        public const float WarningLevel = 30.0f;
        public string ToString(string format, IFormatProvider formatProvider)
        {
            switch (format)
            {   
                case "class" :
                    {
                        // Both thresholds are strict. A value of exactly 40 gets the warning
                        // class, exactly 30 gets the normal class, and 40.5 gets the error class.
                        if (_value > ErrorLevel)
                            return "PacketLoss_Error";
                        if (_value > WarningLevel)
                            return "PacketLoss_Warning";
                        return "PacketLoss_Normal";
                    }
            } 
            // A null format falls back to the plain percentage text. Any other string, including
            // an empty one, throws FormatException.
            if(format == null)
                return this.ToString();
            throw new System.FormatException(string.Format("Invalid format string: '{0}'.", format));
        }
        #endregion
    }
}
