namespace Dratanor.Oak.Core.SyntaxStructure;

/// <summary>
/// A structure representing a collection of modifiers that modify a property wit the same type in a chain.
/// </summary>
public interface ISyntaxChainedValueResolver<TValue>
{
    ISyntaxNodePath Path { get; }
    /// <summary>
    /// Resolves a traceable value for Path, bounded by the given origin threshold.
    /// </summary>
    ITraceableValue<TValue> ResolveContainer(
        ISyntaxAmbientContext ambientContext,
        ISyntaxCalculationResultCollection calculations, 
        PropertyOrigin threshold
        );
}
