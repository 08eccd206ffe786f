/*
 * Takes the number format resolved further up the property chain. When it is a ProxyNumberFormat,
 * it is replaced by a new proxy whose wrapped format carries the localization info given at
 * construction. Other format kinds pass through unchanged, and the chained value's origin is kept.
 */
using Dratanor.Data.NumberFormatting;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts {
    public sealed class NumberFormatEnforceLocale: ISyntaxPropertyValue<INumberFormat> {
        private readonly NumberFormatLocalizationInfo _localizationInfo;

        public NumberFormatEnforceLocale(NumberFormatLocalizationInfo localizationInfo) {
            _localizationInfo = localizationInfo;
        }
        
        public ITraceableValue<INumberFormat> ResolveValue(
            ISyntaxAmbientContext ambientContext,
            ISyntaxChainedValueResolver<INumberFormat> chainedProperty, 
            ISyntaxPropertyCollection properties, 
            ISyntaxCalculationResultCollection calculations
        ) {
            // The container is resolved rather than just the value, so the chained origin can be
            // reported with the result.
            var container = chainedProperty.ResolveContainer(ambientContext, calculations);

            var numberFormat = container.Value;
            // Only the proxy case is rewritten. Any other INumberFormat, including null, matches
            // no case and is returned as is.
            switch (numberFormat) {
                case ProxyNumberFormat proxy:
                    numberFormat = new ProxyNumberFormat(proxy.NumberFormat.WithLocalizationInfo(_localizationInfo));
                    break;
            }
            
            return new TraceableValue<INumberFormat>(numberFormat, container.Origin);
        }
    }
}
