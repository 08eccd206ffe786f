/*
 * Produces a color by blending a base brush with the value the property chain yields, using a
 * blending mode looked up by key.
 */
using System;
using Grunt.Chromatics;
using Dratanor.Oak.Core.OptionProviders;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Library.Serializable.References;

namespace Dratanor.Oak.Core.Modification.Helpers
{
    public sealed class BlendedColorValue : ISyntaxPropertyValue<Color>
    {
        public BlendedColorValue(ISyntaxPropertyValue<Color> baseBrush, Key blendingModeKey)
        {
            BaseBrush = baseBrush ?? throw new ArgumentNullException(nameof(baseBrush));
            BlendingModeKey = blendingModeKey ?? throw new ArgumentNullException(nameof(blendingModeKey));
        }

        public ISyntaxPropertyValue<Color> BaseBrush { get; }
        public Key BlendingModeKey { get; }

        public ITraceableValue<Color> ResolveValue(
            ISyntaxAmbientContext ambientContext,
            ISyntaxChainedValueResolver<Color> chainedProperty,
            ISyntaxPropertyCollection properties,
            ISyntaxCalculationResultCollection calculations)
        {
            // A new provider is created on every call, and the mode is fetched from it by
            // BlendingModeKey each time the value resolves.
            var provider = BlendingOptionProvider.Create();
            var blending = provider.GetByID(BlendingModeKey);
            // The chained value is resolved first, then the base brush. The blend takes the base
            // color as its first argument and the chained color as its second.
            var value = chainedProperty.ResolveValue(ambientContext, calculations);
            var baseBrush = BaseBrush.ResolveValue(ambientContext, chainedProperty, properties, calculations);

            // The result reports the base brush's origin, not the chained value's.
            return new TraceableValue<Color>(
                blending.BlendingMode.BlendColors(baseBrush.Value, value),
                baseBrush.Origin);
        }
    }
}
