/*
 * Colour binding that passes the plot-series annotation type and the series graphics annotation
 * type to LinkedGraphicsColorBinding.Resolve and returns its colour for the node path. It differs
 * from the marker strategy only in that second type. Equality checks only the type and the hash is
 * a constant, so any two instances are interchangeable. The serializer skips the constructor.
 */
using Dratanor.Serialization.Composites;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.SyntaxStructure.Values;

public sealed class RadarOutlineBindingStrategy : IColorBindingStrategy, IEquatable<IColorBindingStrategy>
{
    public bool Equals(IColorBindingStrategy? other) => other is RadarOutlineBindingStrategy;
    public override bool Equals(object? obj) => obj is RadarOutlineBindingStrategy;
    public override int GetHashCode() => 20260928;

    public Color ResolveValue(ISyntaxAmbientContext ambientContext, ISyntaxChainedValueResolver<Color> chainedProperty, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations) => ResolveColor(ambientContext, chainedProperty.Path, properties, calculations);

    public static Color ResolveColor(ISyntaxAmbientContext ambientContext, ISyntaxNodePath path, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
    {
        return LinkedGraphicsColorBinding.Resolve<Annotations.IPlotSeriesAnnotation, PlotSeriesGraphicsAnnotation>(ambientContext, path, properties, calculations);
    }

    public sealed class Serializer : CompositeSerializer<RadarOutlineBindingStrategy>
    {
        protected override void Configure()
        {
            this.SkipConstructor = true;
        }
    }
}
