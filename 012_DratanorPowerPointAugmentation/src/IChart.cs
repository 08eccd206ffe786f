/*
 * Describes a chart object that can also be positioned, flipped and z-ordered, with read-only
 * access to its axes, areas, groups, type and series.
 */
using Dratanor.Office;
using Dratanor.Office.Augmentation;

namespace Dratanor.PowerPoint.Augmentation
{
    public interface IChart : IObject, IFeatureBounds, IFeatureFlip, IFeatureZOrder
    {
        IAxisCollection Axes { get; }

        IChartArea ChartArea { get; }

        IChartGroups ChartGroups { get; }

        ChartType ChartType { get; }

        IPlotArea PlotArea { get; }

        ISeriesCollection SeriesCollection { get; }
    }
}
