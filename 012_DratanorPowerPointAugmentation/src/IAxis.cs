/*
 * Read-only chart axis: border, scale limits, major unit, gridlines, tick marks and labels, plus a
 * collection to look axes up.
 */
using Dratanor.Office;

namespace Dratanor.PowerPoint.Augmentation
{
    public interface IAxis
    {
        IChartBorder Border { get; }

        CategoryType CategoryType { get; }
        IChartFormat Format { get; }

        bool HasMajorGridlines { get; }

        IGridlines MajorGridlines { get; }

        TickMark MajorTickMark { get; }

        double MajorUnit { get; }

        double MaximumScale { get; }

        double MinimumScale { get; }

        ITickLabels TickLabels { get; }
    }

    public interface IAxisCollection : System.Collections.Generic.IEnumerable<IAxis>
    {
        /// <summary>
        /// The group defaults to primary, so a caller giving only a type gets the primary axis.
        /// </summary>
        IAxis GetAxis(AxisType axisType, AxisGroup axisGroup = AxisGroup.Primary);
    }
}
