/*
 * Resolves or validates a reference by key; contravariant in the key, covariant in the result.
 */
namespace Dratanor.Oak.Core.SyntaxStructure;

public interface ISyntaxExternalReferenceResolver<in TKey, out TResult>
{
    TResult ResolveReference(TKey key);
    bool ValidateReference(TKey key);
}
