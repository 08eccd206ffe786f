/*
 * Holds the category labels and point distribution, and builds a CategoryAxis for a plot vector.
 * It first gets the category streaks, then has AxisModule compute category and tick positions from
 * them. Finally it wraps the streaks and the positions in the axis.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.PlotRendering.Modules;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.PlotRendering
{
    public sealed class CategoryAxisDefinition(ImmutableArray<Text> categoryValues, PointDistribution pointDistribution) : ICategoryAxisDefinition
    {
        public ImmutableArray<Text> CategoryValues { get; } = categoryValues;
        public PointDistribution PointDistribution { get; } = pointDistribution;

        public ICategoryAxis CreateAxis(ICategoricalPlotVector plotVector, IMatrixInfoProvider info)
        {
            var categoryStreaks = PlotComponentResources.GetCategoryStreaks(plotVector);
            // The same streaks object feeds both the positioning and the new axis.
            var axisPositioningResult = AxisModule.CalculateCategoryPositions(plotVector, categoryStreaks, PointDistribution, info);
            return new CategoryAxis(categoryStreaks, axisPositioningResult);
        }
    }
}
