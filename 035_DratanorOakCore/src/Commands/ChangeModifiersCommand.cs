/*
 * Carries one page-object key and an immutable array of modifiers; the handler turns each modifier
 * into its own change process for that key.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;

namespace Dratanor.Oak.Core.Commands;

public sealed class ChangeModifiersCommand
{
    public ChangeModifiersCommand(PageObjectKey pageObjectKey, ImmutableArray<IModifier> newModifiers)
    {
        PageObjectKey = pageObjectKey;
        NewModifiers = newModifiers;
    }

    public ImmutableArray<IModifier> NewModifiers { get; }

    public PageObjectKey PageObjectKey { get; }
}
