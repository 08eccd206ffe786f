/*
 * Blends the chained property's color over a base color the same way BlendedColorValue does,
 * looking up the blending mode by key and keeping the base color's origin. Unlike
 * BlendedColorValue, it takes a base value that can be validated. Validate only asks the base
 * value; the blending-mode key and the chained color are not checked.
 */
namespace Dratanor.Oak.Core.SyntaxStructure.Values;

using System;
using Dratanor.Library.Serializable.References;
using Dratanor.Oak.Core.OptionProviders;
using Dratanor.Oak.Core.SyntaxStructure;
using global::Grunt.Chromatics;

public sealed class ValidatedBlendedColorValue : ISyntaxPropertyValidationValue<Color>
{
    public ValidatedBlendedColorValue(
        ISyntaxPropertyValidationValue<Color> baseBrush,
        Key blendingModeKey)
    {
        // Both arguments are required, so a null fails here with ArgumentNullException instead of
        // later during resolution or validation.
        ArgumentNullException.ThrowIfNull(baseBrush, nameof(baseBrush));
        ArgumentNullException.ThrowIfNull(blendingModeKey, nameof(blendingModeKey));

        this.BaseBrush = baseBrush;
        this.BlendingModeKey = blendingModeKey;
    }

    public ISyntaxPropertyValidationValue<Color> BaseBrush { get; }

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
        
        // BlendColors takes the base color first and the chained color as the top layer, and the
        // traced origin is the base value's.
        return new TraceableValue<Color>(
            blendingMode.BlendingMode.BlendColors(baseBrush.Value, topColor),
            baseBrush.Origin);
    }

    public Boolean Validate(ISyntaxAmbientContext ambientContext) => this.BaseBrush.Validate(ambientContext);
}
