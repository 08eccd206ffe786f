/*
 * Shorthands for chained value resolvers that fill in PropertyOrigin.Everything as the default
 * threshold and, for the ResolveValue forms, drop the trace and return only the resolved value.
 */
using Dratanor.Elements;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public static class ISyntaxChainedValueResolverExtensions
    {
        /// <summary>
        /// Passing Everything as the threshold applies no origin limit, unlike callers that pass a
        /// narrower origin.
        /// </summary>
        public static ITraceableValue<TValue> ResolveContainer<TValue>(this ISyntaxChainedValueResolver<TValue> resolver, ISyntaxAmbientContext ambientContext, ISyntaxCalculationResultCollection calculations)
        {
            return resolver.ResolveContainer(ambientContext, calculations, PropertyOrigin.Everything);
        }

        public static TValue ResolveValue<TValue>(this ISyntaxChainedValueResolver<TValue> resolver, ISyntaxAmbientContext ambientContext, ISyntaxCalculationResultCollection calculations)
        {
            return resolver.ResolveContainer(ambientContext, calculations).Value;
        }

        /// <summary>
        /// Same as the two-argument form, but the caller picks the origin threshold.
        /// </summary>
        public static TValue ResolveValue<TValue>(this ISyntaxChainedValueResolver<TValue> resolver, ISyntaxAmbientContext ambientContext, ISyntaxCalculationResultCollection calculations, PropertyOrigin threshold)
        {
            return resolver.ResolveContainer(ambientContext, calculations, threshold).Value;
        }
    }
}
