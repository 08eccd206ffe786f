/*
 * Carries the modifier keys to copy to the clipboard together with the key of the page object they
 * come from, both fixed when constructed.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Commands;

public sealed class CopyModifiersToClipboardCommand
{
    public CopyModifiersToClipboardCommand(ImmutableArray<ModifierKey> modifiers, PageObjectKey sourcePageObjectKey)
    {
        Modifiers = modifiers;
        SourcePageObjectKey = sourcePageObjectKey;
    }

    public ImmutableArray<ModifierKey> Modifiers { get; }
    public PageObjectKey SourcePageObjectKey { get; }
}
