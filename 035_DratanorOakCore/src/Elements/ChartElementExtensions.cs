/*
 * Installs plots on any ChartElement subtype. Each plot becomes a plot control through
 * PlotControlFactory, and the chart node is rebuilt with those controls and a category count, then
 * returned as the same element type T.
 */
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Elements;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.PlotRendering.Controls;

namespace Dratanor.Oak.Core.Elements
{
    public static class ChartElementExtensions
    {
        public static T WithPlots<T>(
            this T self, 
            ImmutableArray<IPlot> plots)
            where T : ChartElement
        {
            var plotControls = CreatePlotControls(plots);
            
            // n is the largest category count over all categorical plot vectors, falling back to 1
            // when none exist; for example, vectors with 3 and 5 categories give 5.
            var n = plots
                .SelectMany(x => x.PlotVectors)
                .OfType<ICategoricalPlotVector>()
                .Select(x => x.Categories.Length)
                .DefaultIfEmpty(1)
                .Max();
            
            return self.WithNode<T>(self.ChartElementNode.WithPlots(plotControls, n));
        }

        private static ImmutableArray<IPlotControl> CreatePlotControls(ImmutableArray<IPlot> plots)
        {
            return plots.Select(PlotControlFactory.CreatePlotControl).ToImmutableArray();
        }
    }
}
