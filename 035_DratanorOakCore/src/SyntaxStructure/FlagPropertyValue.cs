/*
 * A property value that looks up a flag definition by its key through the ambient context and tags
 * the result with the origin given at construction. Validate checks the same key through the same
 * context, so callers can confirm the reference before resolving it.
 */
using Dratanor.Library.Serializable.References;
using Dratanor.Oak.Core.Content;

namespace Dratanor.Oak.Core.SyntaxStructure;

public sealed class FlagPropertyValue : ISyntaxPropertyValidationValue<FlagDefinition>
{
    public FlagPropertyValue(Key flagKey, PropertyOrigin origin)
    {
        _flagKey = flagKey;
        _origin = origin;
    }

    private readonly Key _flagKey;

    private readonly PropertyOrigin _origin;

    /// <summary>
    /// Only the key and the ambient context decide the result. The chained property, the property
    /// collection and the calculations are passed in but not read.
    /// </summary>
    private FlagDefinition ResolveValueCore(ISyntaxAmbientContext ambientContext, ISyntaxChainedValueResolver<FlagDefinition> chainedProperty, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
        => ambientContext.ResolveExternalReference<Key, FlagDefinition>(_flagKey);

    public ITraceableValue<FlagDefinition> ResolveValue(ISyntaxAmbientContext ambientContext, ISyntaxChainedValueResolver<FlagDefinition> chainedProperty, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
        => new TraceableValue<FlagDefinition>(ResolveValueCore(ambientContext, chainedProperty, properties, calculations), _origin);

    public bool Validate(ISyntaxAmbientContext ambientContext)
        => ambientContext.ValidateExternalReference<Key, FlagDefinition>(_flagKey);
}
