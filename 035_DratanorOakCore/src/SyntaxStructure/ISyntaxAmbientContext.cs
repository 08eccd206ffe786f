/*
 * Carries the number-run cache and resolves or validates external references by key, with key and
 * result types chosen by the caller.
 */
using Dratanor.Oak.Core.Services;

namespace Dratanor.Oak.Core.SyntaxStructure;

public interface ISyntaxAmbientContext
{
    INumberRunCache NumberRunCache { get; }

    TResult ResolveExternalReference<TKey, TResult>(TKey key);
    bool ValidateExternalReference<TKey, TResult>(TKey key);
}
