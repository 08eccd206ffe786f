/*
 * Produces a color by blending the chained property's color over a base color, which is resolved
 * from another property value. The blending mode is looked up by key in the shared repository on
 * each resolve. The result carries the base color's origin, so tracing leads to the base value
 * rather than to the chained one.
 */
namespace Dratanor.Oak.Core.SyntaxStructure.Values;

using System;
using Dratanor.Library.Serializable.References;
using Dratanor.Oak.Core.OptionProviders;
using Dratanor.Oak.Core.SyntaxStructure;
using global::Grunt.Chromatics;

public sealed class BlendedColorValue : ISyntaxPropertyValue<Color>
{
    public BlendedColorValue(
        ISyntaxPropertyValue<Color> baseBrush,
        Key blendingModeKey)
    {
        // Both arguments are required, so a null fails here with ArgumentNullException instead of
        // later during resolution.
        ArgumentNullException.ThrowIfNull(baseBrush, nameof(baseBrush));
        ArgumentNullException.ThrowIfNull(blendingModeKey, nameof(blendingModeKey));

        this.BaseBrush = baseBrush;
        this.BlendingModeKey = blendingModeKey;
    }

    public ISyntaxPropertyValue<Color> BaseBrush { get; }

    public Key BlendingModeKey { get; }

    public ITraceableValue<Color> ResolveValue(
        ISyntaxAmbientContext ambientContext,
        ISyntaxChainedValueResolver<Color> chainedProperty,
        ISyntaxPropertyCollection properties,
        ISyntaxCalculationResultCollection calculations)
    {
        var blendingMode = BlendingModesRepository.Instance.ResolveReference(this.BlendingModeKey);
        var topColor = chainedProperty.ResolveValue(ambientContext, calculations);
        var baseBrush = this.BaseBrush.ResolveValue(ambientContext, chainedProperty, properties, calculations);
        
        // BlendColors takes the base color first and the chained color as the top layer.
        return new TraceableValue<Color>(
            blendingMode.BlendingMode.BlendColors(baseBrush.Value, topColor),
            baseBrush.Origin);
    }
}
