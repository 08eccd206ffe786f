/*
 * Blends a base brush that can be validated with the chained color, the same way BlendedColorValue
 * does, and adds validation.
 */
using System;
using Grunt.Chromatics;
using Dratanor.Oak.Core.OptionProviders;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Library.Serializable.References;

namespace Dratanor.Oak.Core.Modification.Helpers
{
    public sealed class ValidatedBlendedColorValue : ISyntaxPropertyValidationValue<Color>
    {
        public ValidatedBlendedColorValue(ISyntaxPropertyValidationValue<Color> baseBrush, Key blendingModeKey)
        {
            BaseBrush = baseBrush ?? throw new ArgumentNullException(nameof(baseBrush));
            BlendingModeKey = blendingModeKey ?? throw new ArgumentNullException(nameof(blendingModeKey));
        }

        public ISyntaxPropertyValidationValue<Color> BaseBrush { get; }
        public Key BlendingModeKey { get; }

        public ITraceableValue<Color> ResolveValue(
            ISyntaxAmbientContext ambientContext,
            ISyntaxChainedValueResolver<Color> chainedProperty,
            ISyntaxPropertyCollection properties,
            ISyntaxCalculationResultCollection calculations)
        {
            // A provider is created and the blending mode is looked up by BlendingModeKey on every
            // resolve.
            var provider = BlendingOptionProvider.Create();
            var blending = provider.GetByID(BlendingModeKey);
            // The chained color is resolved before the base brush. The base color goes first into
            // BlendColors, and the base brush's origin is kept.
            var value = chainedProperty.ResolveValue(ambientContext, calculations);
            var baseBrush = BaseBrush.ResolveValue(ambientContext, chainedProperty, properties, calculations);

            return new TraceableValue<Color>(
                blending.BlendingMode.BlendColors(baseBrush.Value, value),
                baseBrush.Origin);
        }

        /// <summary>
        /// Validation only asks the base brush. The blending mode key is first looked up when the
        /// value resolves.
        /// </summary>
        public bool Validate(ISyntaxAmbientContext ambientContext) => BaseBrush.Validate(ambientContext);
    }
}
