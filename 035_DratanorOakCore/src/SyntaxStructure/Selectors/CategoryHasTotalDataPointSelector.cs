/*
 * Accepts a node only when a plot annotation lies on its path and at least one series directly
 * below that plot resolves its data property, from every property origin, to a waterfall
 * calculation or waterfall flex calculation value. The node's own annotation is never inspected;
 * the closest plot decides for it.
 */
using System.Linq;

using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;

namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

public sealed class CategoryHasTotalDataPointSelector : ISyntaxNodeSelector
{
    public bool Accepts(
        ISyntaxNodePath path,
        ISyntaxAmbientContext ambientContext,
        ISyntaxPropertyResolver propertyResolver)
    {
        var plotPath = path.GetClosest<IPlotSyntaxAnnotation>();
        if (plotPath == null) return false;

        // determine if any data point in any series is a total
        var series = plotPath.GetDirectDescendents<IPlotSeriesAnnotation>();
        // Any stops at the first matching series, so later series are not resolved; a plot with no
        // series yields false.
        var any = series.Select(
                x => propertyResolver.Properties.ResolvePropertyValue<Text, DataProperty>(
                    x, ambientContext, propertyResolver.Calculations, PropertyOrigin.Everything))
            .Any(x => x.PropertyValue is WaterfallCalculationDataPropertyValue
            or WaterfallFlexCalculationDataPropertyValue);

        return any;
    }
}
