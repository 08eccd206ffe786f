/*
 * Colour binding that passes the plot-series annotation type and the marker graphics annotation
 * type to LinkedGraphicsColorBinding.Resolve and returns its colour for the node path. It differs
 * from the outline strategy only in that second type. Equality checks only the type and the hash
 * is a constant, so any two instances are interchangeable. The serializer skips the constructor.
 */
using Dratanor.Serialization.Composites;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.SyntaxStructure.Values;

public sealed class RadarMarkerBindingStrategy : IColorBindingStrategy, IEquatable<IColorBindingStrategy>
{
    public bool Equals(IColorBindingStrategy? other) => other is RadarMarkerBindingStrategy;
    public override bool Equals(object? obj) => obj is RadarMarkerBindingStrategy;
    public override int GetHashCode() => 20260929;

    public Color ResolveValue(ISyntaxAmbientContext ambientContext, ISyntaxChainedValueResolver<Color> chainedProperty, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations) => ResolveColor(ambientContext, chainedProperty.Path, properties, calculations);

    public static Color ResolveColor(ISyntaxAmbientContext ambientContext, ISyntaxNodePath path, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
    {
        return LinkedGraphicsColorBinding.Resolve<Annotations.IPlotSeriesAnnotation, PlotMarkerGraphicsAnnotation>(ambientContext, path, properties, calculations);
    }

    public sealed class Serializer : CompositeSerializer<RadarMarkerBindingStrategy>
    {
        protected override void Configure()
        {
            this.SkipConstructor = true;
        }
    }
}
