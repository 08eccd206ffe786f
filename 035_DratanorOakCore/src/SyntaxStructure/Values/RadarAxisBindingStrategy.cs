/*
 * Colour binding that takes the fill colour of a category axis node. It searches first below the
 * closest plot-cross node, or below the root if there is none, then across the whole tree. When no
 * category axis exists at all, it returns black. Equality checks only the type and the hash is
 * constant, so all instances are interchangeable.
 */
using Dratanor.Serialization.Composites;
using Grunt.Chromatics;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.Oak.Core.SyntaxStructure.Values;

public sealed class RadarAxisBindingStrategy : IColorBindingStrategy, IEquatable<IColorBindingStrategy>
{
    public bool Equals(IColorBindingStrategy? other) => other is RadarAxisBindingStrategy;
    public override bool Equals(object? obj) => obj is RadarAxisBindingStrategy;
    public override int GetHashCode() => 20261002;

    public Color ResolveValue(ISyntaxAmbientContext ambientContext, ISyntaxChainedValueResolver<Color> chainedProperty, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations) => ResolveColor(ambientContext, chainedProperty.Path, properties, calculations);

    public static Color ResolveColor(ISyntaxAmbientContext ambientContext, ISyntaxNodePath path, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
    {
        var crossPath = path.GetClosest<Annotations.PlotCrossAnnotation>();
        // The first search is limited to the cross, so that cross's own axis wins. The second
        // search, from the root, adds something only when a cross was found but held no axis.
        var axisPath = (crossPath ?? path.GetRoot()).GetDescendents<Annotations.CategoryAxisAnnotation>().FirstOrDefault()
                       ?? path.GetRoot().GetDescendents<Annotations.CategoryAxisAnnotation>().FirstOrDefault();
        if( axisPath is null ) return Colors.Black;

        return properties.ResolveValue<Color, Properties.FillProperty>(axisPath, ambientContext, calculations);
    }

    public sealed class Serializer : CompositeSerializer<RadarAxisBindingStrategy>
    {
        protected override void Configure()
        {
            this.SkipConstructor = true;
        }
    }
}
