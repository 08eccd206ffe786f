/*
 * Replaces the inherited number format with a fixed composite format while keeping the inherited
 * locale. If the chained value is a ProxyNumberFormat, its localization info is applied to the
 * stored format; otherwise the stored format is used with its own localization. The result is
 * always wrapped in a new proxy.
 */
using Dratanor.Data.NumberFormatting;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts {
    public sealed class NumberFormatWithoutLocale: ISyntaxPropertyValue<INumberFormat> {
        private readonly ICompositeNumberFormat _numberFormat;

        public NumberFormatWithoutLocale(ICompositeNumberFormat numberFormat) {
            _numberFormat = numberFormat;
        }
        
        public ITraceableValue<INumberFormat> ResolveValue(
            ISyntaxAmbientContext ambientContext, 
            ISyntaxChainedValueResolver<INumberFormat> chainedProperty, 
            ISyntaxPropertyCollection properties, 
            ISyntaxCalculationResultCollection calculations
        ) {
            var numberFormat = chainedProperty.ResolveValue(ambientContext, calculations);

            var compositeNumberFormat = _numberFormat;
            switch (numberFormat) {
                case ProxyNumberFormat proxy:
                    // Only the localization info is taken from the chained format; nothing else of
                    // it reaches the result.
                    compositeNumberFormat = compositeNumberFormat.WithLocalizationInfo(proxy.NumberFormat.LocalizationInfo);
                    break;
            }
            
            // The reported origin is PropertyOrigin.Default, not the chained origin.
            return new TraceableValue<INumberFormat>(new ProxyNumberFormat(compositeNumberFormat), PropertyOrigin.Default);
        }
    }
}
