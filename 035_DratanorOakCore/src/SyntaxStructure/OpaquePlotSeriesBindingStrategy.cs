/*
 * Takes the colour that PlotSeriesBindingStrategy resolves for the path and makes it fully opaque.
 * Any non-zero alpha becomes 255, while alpha 0 stays fully transparent, so a hidden colour is not
 * made visible. Instances hold no state and all compare equal.
 */
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.SyntaxStructure;

public sealed class OpaquePlotSeriesBindingStrategy :
    IColorBindingStrategy
{
    public Color ResolveValue(
        ISyntaxAmbientContext ambientContext,
        ISyntaxChainedValueResolver<Color> chainedProperty,
        ISyntaxPropertyCollection properties,
        ISyntaxCalculationResultCollection calculations)
    {
        var color = new PlotSeriesBindingStrategy()
            .ResolveColor(ambientContext, chainedProperty.Path, properties, calculations);

        return color.A != 0
            ? color.WithA(255)
            : color;
    }

    public bool Equals(IColorBindingStrategy other)
    {
        return other is OpaquePlotSeriesBindingStrategy;
    }

    public override bool Equals(object? obj)
    {
        return obj is OpaquePlotSeriesBindingStrategy;
    }

    public override int GetHashCode()
    {
        // A fixed hash keeps GetHashCode consistent with Equals, which treats all instances as
        // equal.
        return 20260925;
    }

    public sealed class Serializer :
        CompositeSerializer<OpaquePlotSeriesBindingStrategy>
    {
        protected override void Configure()
        {
            base.SkipConstructor = true;
        }
    }
}
