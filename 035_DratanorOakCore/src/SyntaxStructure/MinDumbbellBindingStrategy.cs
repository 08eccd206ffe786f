/*
 * Gives a dumbbell connector the fill colour of the marker that belongs to its minimum end. From
 * the nearest DumbbellConnectorAnnotation that GetClosest finds on the path, it takes
 * MinDimension. It then searches the whole tree from the root for the first PlotSeriesAnnotation
 * whose Key equals that dimension and resolves FillProperty on that series' first direct
 * PlotMarkerGraphicsAnnotation. ResolveValue only forwards the chained property's path to
 * ResolveColor.
 */
using System.Linq;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.SyntaxStructure;

public sealed class MinDumbbellBindingStrategy :
    IColorBindingStrategy
{
    public Color ResolveColor(
        ISyntaxAmbientContext ambientContext,
        ISyntaxNodePath path,
        ISyntaxPropertyCollection properties,
        ISyntaxCalculationResultCollection calculations)
    {
        var closest = path.GetClosest<DumbbellConnectorAnnotation>();

        if (closest is not null)
        {
            var minDimension = closest.Annotation.MinDimension;

            // Only the first matching series counts; if several series share the key, the rest are
            // ignored.
            var series = path
                .GetRoot()
                .GetDescendents<PlotSeriesAnnotation>()
                .Where(x =>
                    x.Annotation.Key == minDimension)
                .FirstOrDefault();

            var plotMarkerGraphicsAnnotation = series?
                .GetDirectDescendents<PlotMarkerGraphicsAnnotation>()
                .FirstOrDefault();

            if (plotMarkerGraphicsAnnotation is not null)
            {
                return properties.ResolveValue<Color, FillProperty>(
                    plotMarkerGraphicsAnnotation,
                    ambientContext,
                    calculations);
            }
        }

        // Black is the fallback when there is no connector, no matching series or no marker
        // directly under it.
        return Colors.Black;
    }

    public Color ResolveValue(
        ISyntaxAmbientContext ambientContext,
        ISyntaxChainedValueResolver<Color> chainedProperty,
        ISyntaxPropertyCollection properties,
        ISyntaxCalculationResultCollection calculations)
    {
        return ResolveColor(ambientContext, chainedProperty.Path, properties, calculations);
    }

    /// <summary>
    /// The class holds no state, so every instance is equal to every other one.
    /// </summary>
    public bool Equals(IColorBindingStrategy other)
    {
        return other is MinDumbbellBindingStrategy;
    }

    public sealed class Serializer :
        CompositeSerializer<MinDumbbellBindingStrategy>
    {
        protected override void Configure()
        {
            base.SkipConstructor = true;
        }
    }
}
