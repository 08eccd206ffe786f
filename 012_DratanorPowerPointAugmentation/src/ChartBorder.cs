using System;
using Dratanor.Office.Augmentation.Types;

namespace Dratanor.PowerPoint.Augmentation
{
    /// <summary>
    /// Represents the line properties of an <see cref="IChart"/>.
    /// </summary>
    internal class ChartBorder : IChartBorder
    {
        private readonly global::Dratanor.PowerPoint.IChartBorder _coreChartBorder;

        /// <summary>
        /// Contructs a new object of <see cref="ChartBorder"/> from a PowerPoint 
        /// <see cref="global::Dratanor.PowerPoint.IChartBorder"/> object.
        /// </summary>
        /// <param name="coreChartBorder">The underlying PowerPoint object that this class wraps.</param>
        public ChartBorder(global::Dratanor.PowerPoint.IChartBorder coreChartBorder)
        {
            _coreChartBorder = coreChartBorder;
        }

        /// <summary>
        /// Gets the color of the parent chart object's border. <c>null</c> if this chart object's border doesn't have a color
        /// </summary>
        public OfficeRGB? Color
        {
            get
            {
                // The host may return DBNull instead of a number when the border has no single
                // color, so the value is kept dynamic until checked.
                dynamic color = _coreChartBorder.Color;
                if (Convert.IsDBNull(color))
                {
                    return null;
                }

                // The host gives the color as a BGR integer, which is converted to OfficeRGB here.
                return OfficeRGB.FromBGR((int) color);
            }
        }

        /// <summary>
        /// Gets the line style of the parent chart object's border.
        /// </summary>
        public ChartBorderLineStyle LineStyle
        {
            // The host's line style value is cast directly, so the ChartBorderLineStyle values
            // must match the host's numbering.
            get { return (ChartBorderLineStyle) _coreChartBorder.LineStyle; }
        }

        /// <summary>
        /// Gets the border weight of the parent chart object's border.
        /// </summary>
        public BorderWeight Weight
        {
            get { return _coreChartBorder.Weight; }
        }
    }
}
