/*
 * Computes the plot guides (minimum, origin, maximum and an optional axis-break cut-away) that
 * place a value axis inside the available size. Positions first come from the axis in its own
 * unclipped coordinates. The whole set is then shifted so the axis minimum lands at a margin
 * chosen by where zero lies.
 */
namespace Dratanor.Oak.Core.PlotRendering
{
    using Dratanor.Foundation;
    using Dratanor.Library;
    using Dratanor.Library.Extensions;
    using Dratanor.Oak.Core.Plotting;

    using System;

    public static class PlotControlResources
    {
        public static PlotGuides CalculatePlotGuides(double sizeAvailable, IValueAxis valueAxis, AuxiliarySpacing spacing)
        {
            if (valueAxis.Resolution < 0) throw new ArgumentOutOfRangeException("resolution", "must be greater than or equal to zero");

            var minValue = valueAxis.GetUnclippedPosition(valueAxis.MinValue);
            var maxValue = valueAxis.GetUnclippedPosition(valueAxis.MaxValue);
            var originValue = valueAxis.GetUnclippedPosition(0);

            // if there's an AxisBreak delineate a no-draw (cut-away) region on the axis
            var cutAway = valueAxis.AxisBreak.PipeNullable(axisBreak => new PlotCutAway(valueAxis.GetUnclippedPosition(axisBreak.MinValue), valueAxis.GetUnclippedPosition(axisBreak.MaxValue)));

            var relativePlotGuides = new PlotGuides(minValue, originValue, maxValue, cutAway);

            // The span the axis needs is its extent plus the total auxiliary spacing.
            var width = maxValue - minValue + spacing.Total;
            double availableMargin;
            // An axis starting at zero gets no leading margin, one ending at zero puts all spare
            // space before it, and any other axis splits the spare space evenly. For example, size
            // 200 and width 150 give 0, 50 or 25.
            if (valueAxis.MinValue.IsCloseTo(0))
            {
                availableMargin = 0;
            }
            else if (valueAxis.MaxValue.IsCloseTo(0))
            {
                availableMargin = sizeAvailable - width;
            }
            else
            {
                availableMargin = (sizeAvailable - width) / 2;
            }

            var absoluteMargin = availableMargin + spacing.Minimum;
            // Adding absoluteMargin - minValue to the relative guides places the axis minimum at
            // absoluteMargin.
            return absoluteMargin - minValue + relativePlotGuides;
        }

        public static PlotGuides CalculatePlotGuides(double sizeAvailable, PlotVectorArrangeData vectorArrangeData)
        {
            var valueAxis = vectorArrangeData.ValueAxis;
            var spacing = vectorArrangeData.Spacing;
            return PlotControlResources.CalculatePlotGuides(sizeAvailable, valueAxis, spacing);
        }
    }
}
