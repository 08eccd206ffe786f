/*
 * Shortcuts over a chained value resolver. The container overload fills in
 * PropertyOrigin.Everything as the threshold. The value overloads resolve the container and return
 * only its Value, dropping the origin trace.
 */
namespace Dratanor.Oak.Core.SyntaxStructure;

public static class ISyntaxChainedValueResolverExtensions {
    public static ITraceableValue<TValue> ResolveContainer<TValue>(this ISyntaxChainedValueResolver<TValue> resolver, ISyntaxAmbientContext ambientContext, ISyntaxCalculationResultCollection calculations) {
        return resolver.ResolveContainer(ambientContext, calculations, PropertyOrigin.Everything);
    }

    public static TValue ResolveValue<TValue>(this ISyntaxChainedValueResolver<TValue> resolver, ISyntaxAmbientContext ambientContext, ISyntaxCalculationResultCollection calculations) {
        // Goes through the two-argument ResolveContainer above, so the threshold is Everything.
        return resolver.ResolveContainer(ambientContext, calculations).Value;
    }

    public static TValue ResolveValue<TValue>(this ISyntaxChainedValueResolver<TValue> resolver, ISyntaxAmbientContext ambientContext, ISyntaxCalculationResultCollection calculations, PropertyOrigin threshold) {
        // Passes the caller's threshold through unchanged.
        return resolver.ResolveContainer(ambientContext, calculations, threshold).Value;
    }
}
