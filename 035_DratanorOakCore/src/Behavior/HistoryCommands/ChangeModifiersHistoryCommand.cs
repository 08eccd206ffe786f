/*
 * Names a page object and the modifiers that each replace a current one on it. The array is stored
 * without checks.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    public sealed class ChangeModifiersHistoryCommand
    {
        public ChangeModifiersHistoryCommand(PageObjectKey pageObjectKey, ImmutableArray<IModifier> newModifiers)
        {
            PageObjectKey = pageObjectKey;
            NewModifiers = newModifiers;
        }

        public ImmutableArray<IModifier> NewModifiers { get; }
        public PageObjectKey PageObjectKey { get; }
    }
}
