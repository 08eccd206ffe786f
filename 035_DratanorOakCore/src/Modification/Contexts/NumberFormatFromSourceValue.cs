/*
 * Chooses a number format from the content the node shows. When the data property at the same path
 * resolves to a NumberRun, that run's own composite format is wrapped in a ProxyNumberFormat.
 * Otherwise the format from further up the chain is used. Either way the result carries the origin
 * given at construction.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts {
    public sealed class NumberFormatFromSourceValue: ISyntaxPropertyValue<INumberFormat> {
        private readonly PropertyOrigin _origin;

        public NumberFormatFromSourceValue(PropertyOrigin origin) {
            _origin = origin;
        }

        private INumberFormat ResolveValueCore(ISyntaxAmbientContext ambientContext, ISyntaxChainedValueResolver<INumberFormat> chainedProperty, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations) {
            // In case of Entry/Data the NumberFormat is decided by the underlying NumberRun

            var resolved = properties.ResolveValue<ITextContent, DataProperty>(chainedProperty.Path, ambientContext, calculations);
            // The switch tests the resolved text content by type. Content that is not a NumberRun,
            // and null, falls through to the chained value, so content without a number keeps the
            // inherited format.
            return resolved switch {
                NumberRun run => new ProxyNumberFormat(run.Number.CompositeFormat),
                _ => chainedProperty.ResolveValue(ambientContext, calculations)
            };
        }
        
        public ITraceableValue<INumberFormat> ResolveValue(
            ISyntaxAmbientContext ambientContext, 
            ISyntaxChainedValueResolver<INumberFormat> chainedProperty, 
            ISyntaxPropertyCollection properties, 
            ISyntaxCalculationResultCollection calculations
        ) {
            // Unlike NumberFormatEnforceLocale, this reports its own origin even when the chained
            // value was used.
            return new TraceableValue<INumberFormat>(this.ResolveValueCore(ambientContext, chainedProperty, properties, calculations), _origin);
        }
    }
}
