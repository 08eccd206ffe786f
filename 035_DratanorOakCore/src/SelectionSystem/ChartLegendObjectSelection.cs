/*
 * Immutable selection of a chart legend on a page, pairing its page object key with a plot
 * selection. The one-argument Create fills in a fresh PlotSelection.Create() result.
 * WithPlotSelection returns a new instance that keeps the page object key. No equality members are
 * defined, so instances compare by reference.
 */
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.SelectionSystem
{
    public sealed class ChartLegendObjectSelection : IPlotObjectSelection
    {
        public static ChartLegendObjectSelection Create(PageObjectKey pageObjectKey) => new(pageObjectKey, PlotSelection.Create());
        public static ChartLegendObjectSelection Create(PageObjectKey pageObjectKey, PlotSelection plotSelection) => new(pageObjectKey, plotSelection);

        private ChartLegendObjectSelection(PageObjectKey pageObjectKey, PlotSelection plotSelection)
        {
            PageObjectKey = pageObjectKey;
            PlotSelection = plotSelection;
        }

        public PageObjectKey PageObjectKey { get; }
        public PlotSelection PlotSelection { get; }

        /// <summary>
        /// The interface version forwards to the typed method, so callers going through
        /// IPlotObjectSelection get the same new instance.
        /// </summary>
        IPlotObjectSelection IPlotObjectSelection.WithPlotSelection(PlotSelection plotSelection)
            => WithPlotSelection(plotSelection);

        public ChartLegendObjectSelection WithPlotSelection(PlotSelection plotSelection) => new(PageObjectKey, plotSelection);
    }
}
