/*
 * Formats chart axis labels according to the chart's data type. The constructor picks a format
 * provider once: thousand-based providers for bytes, packets and bit rate, a dimensionless one for
 * connections and any unlisted type, and none for packet rate and visitors. RenderLabel formats
 * through the provider when there is one, and otherwise falls back to per-type text.
 */
namespace ValteMex.Netflow.Web.UI.Charts
{
    using System;

    using DataTypes = ValteMex.Netflow.Web.Chart2.Chart.DataTypes;
    using ValteMex.Netflow.Strings;
    using ValteMex.Orion.Web.DisplayTypes;

    public class UnitsRenderer : Chart2.Chart.BytesRenderer
    {
        private readonly DataTypes dataType;
        private readonly IFormatProvider format;

        public UnitsRenderer(DataTypes dataType)
            : base(dataType)
        {
            this.dataType = dataType;
            this.format = this.GetFormatter(dataType);
        }

        private IFormatProvider GetFormatter(DataTypes dataType)
        {
            switch (dataType)
            {
                case DataTypes.Bytes:
                    return new Byte1000FormatInfo();
                case DataTypes.Packets:
                    return new Packets1000FormatInfo();
                case DataTypes.BitRate:
                    return new Bps1000FormatInfo();
                case DataTypes.PacketsRate:
                case DataTypes.Visitors:
                    return null;
                case DataTypes.Connections:
                    return new DimensionlessFormatInfo();
            }
            return new DimensionlessFormatInfo();
        }

        public override string RenderLabel(object inputData)
        {
            if (format != null)
            {
                return string.Format(format, "{0:0}", inputData);
            }

            var data = Convert.ToDouble(inputData);
            switch (this.dataType)
            {
                case DataTypes.PacketsRate:
                    return new PacketsPerSecond(data).ToString();
                case DataTypes.Visitors:
                    return string.Format(Resources.ChartType_VisitorsUnits, data.ToString("0"));
            }

            throw new InvalidOperationException();
        }
    }
}
