/*
 * Names a page object and the modifiers to append to it together. The array is stored as given,
 * without checks.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    public sealed class AddModifiersHistoryCommand
    {
        public AddModifiersHistoryCommand(PageObjectKey pageObjectKey, ImmutableArray<IModifier> modifiers)
        {
            PageObjectKey = pageObjectKey;
            Modifiers = modifiers;
        }

        public ImmutableArray<IModifier> Modifiers { get; }
        public PageObjectKey PageObjectKey { get; }
    }
}
