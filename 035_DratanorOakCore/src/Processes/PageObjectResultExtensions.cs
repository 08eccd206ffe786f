/*
 * Looks up a plot auxiliary of a given type and key on the page object in a result. For a chart it
 * searches the chart's own plot definition; for other modifiable objects it searches the plot
 * definitions of all their flattened modifiers. The first match wins, and no match, or an object
 * of neither kind, gives an empty Maybe.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;
using System.Linq;

namespace Dratanor.Oak.Core.Processes
{
    public static class PageObjectResultExtensions
    {
        public static Maybe<T> FindChartAuxiliary<T>(this IPageObjectResult pageObjectResult, ModifierAuxiliaryKey auxiliaryKey)
            where T : class, IModifierAuxiliary
        {
            // Charts are checked first. If a chart object also implements IModifiablePageObject,
            // its modifiers are never searched.
            if (pageObjectResult.PageObject is ChartObject chartObject)
            {
                var auxiliaries = chartObject.Structure.PlotDefinition.Auxiliaries;

                var auxiliary = auxiliaries.OfType<T>().FirstOrDefault(x => x.Key == auxiliaryKey);

                if (auxiliary == null)
                {
                    return Maybe<T>.Empty;
                }

                return auxiliary;
            }

            if (pageObjectResult.PageObject is IModifiablePageObject modifiablePageObject)
            {
                // Modifiers that provide a plot definition contribute their auxiliaries in
                // modifier order, so when two match, the one from the earlier modifier is
                // returned.
                var auxiliary = modifiablePageObject.Modifiers
                    .Flatten()
                    .OfType<PlotRendering.IPlotDefinitionProvider>()
                    .SelectMany(x => x.PlotDefinition.Auxiliaries)
                    .OfType<T>().FirstOrDefault(x => x.Key == auxiliaryKey);

                if (auxiliary == null)
                {
                    return Maybe<T>.Empty;
                }

                return auxiliary;
            }

            return Maybe<T>.Empty;
        }
    }
}
