/*
 * Looks up plot definitions and value axes on a page object. The object is either a chart carrying
 * one plot definition in its structure or a modifiable object whose modifier tree holds chart or
 * plot-providing modifiers. Each lookup checks the chart's own definition first and then walks the
 * flattened modifier hierarchy, so a match on the chart wins over any modifier. Objects of neither
 * kind yield an empty result.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;
using Dratanor.Oak.Core.PlotRendering;
using System.Collections.Generic;
using System.Linq;

namespace Dratanor.Oak.Core.DocumentModel
{
    public static class IPageObjectExtensions
    {
        /// <summary>
        /// Returns the chart's own definition only when its key matches; otherwise an object that
        /// is also modifiable falls through to the modifier search.
        /// </summary>
        public static Maybe<IPlotDefinition> FindPlotDefinition(this IPageObject self, PlotDefinitionKey plotKey)
        {
            // If it's a chart, we already have it.
            if (self is ChartObject co)
            {
                var pdef = co.Structure.PlotDefinition;
                if (pdef.Key == plotKey)
                {
                    return new Maybe<IPlotDefinition>(pdef);
                }
            }

            // If it's a modifiable object, we can look for it in modifiers.
            if (self is IModifiablePageObject modifiable)
            {
                var mod = modifiable.FindModifier(plotKey);
                if (!mod.HasValue)
                {
                    return Maybe<IPlotDefinition>.Empty;

                }

                // The cast needs the modifier found for a plot key to implement
                // IPlotDefinitionProvider; any other modifier type makes it throw
                // InvalidCastException.
                return new Maybe<IPlotDefinition>(((IPlotDefinitionProvider)mod.Value).PlotDefinition);
            }

            return Maybe<IPlotDefinition>.Empty;
        }

        public static Maybe<ValueAxisSettings> FindValueAxis(
            this IPageObject self,
            ValueAxisKey valueAxisKey)
        {
            // If it's a chart, search the value axes
            if (self is ChartObject co)
            {
                foreach (var valueAxis in co.Structure.PlotDefinition.ValueAxisSettings)
                {
                    if (valueAxis.Key == valueAxisKey)
                    {
                        return (Maybe<ValueAxisSettings>)valueAxis;
                    }
                }
            }

            // If it's a modifiable object, look for value axes in it's modifiers hierarchy.
            if (self is IModifiablePageObject modifiable)
            {
                // Only ChartModifier entries are searched, in flattened order, and the first axis
                // with a matching key is returned.
                foreach (var m in modifiable.Modifiers.Flatten())
                {
                    if (m is ChartModifier cm)
                    {
                        foreach (var valueAxis in cm.PlotDefinition.ValueAxisSettings)
                        {
                            if (valueAxis.Key == valueAxisKey)
                            {
                                return (Maybe<ValueAxisSettings>)valueAxis;
                            }
                        }
                    }
                }
            }

            return Maybe<ValueAxisSettings>.Empty;
        }

        /// <summary>
        /// Runs lazily as an iterator, so nothing is inspected until the caller enumerates. A
        /// chart's own definition is yielded before those of its plot-providing modifiers.
        /// </summary>
        public static IEnumerable<IPlotDefinition> GetPlotDefinitions(this IPageObject self)
        {
            // If it's a chart, return the single plotDefinition.
            if (self is ChartObject co)
            {
                yield return co.Structure.PlotDefinition;
            }

            // if it's a modifiable object, look for PlotDefinitionProvider modifiers
            if (self is IModifiablePageObject modifiable)
            {
                var all = modifiable.Modifiers.Flatten()
                    .OfType<IPlotDefinitionProvider>()
                    .Select(x => x.PlotDefinition);

                foreach (var plot in all)
                {
                    yield return plot;
                }
            }
        }
    }
}
