/*
 * Pairs the keys of the crates that supplied templates with a lazily read async stream of their
 * template pointers; Create wraps one crate, and Empty holds neither keys nor pointers.
 */
using System.Collections.Generic;
using System.Linq;

namespace Dratanor.Oak.Core.Templates;

public sealed record MergedTemplatePointerContainer(ICrateKey[] CrateKeys, IAsyncEnumerable<ITemplatePointer> TemmplatePointers)
{
    public static MergedTemplatePointerContainer Create(ICrateKey crateKey, IAsyncEnumerable<ITemplatePointer> templatePointers)
    {
        return new MergedTemplatePointerContainer([crateKey], templatePointers);
    }

    public static MergedTemplatePointerContainer Empty { get; } = new MergedTemplatePointerContainer([], AsyncEnumerable.Empty<ITemplatePointer>());
}
