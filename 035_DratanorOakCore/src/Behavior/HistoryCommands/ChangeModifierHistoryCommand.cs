/*
 * Names a page object and the modifier that replaces a current one on it. The new modifier must be
 * non-null.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using System;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    public sealed class ChangeModifierHistoryCommand
    {
        public ChangeModifierHistoryCommand(PageObjectKey pageObjectKey, IModifier newModifier)
        {
            PageObjectKey = pageObjectKey;
            NewModifier = newModifier ?? throw new ArgumentNullException(nameof(newModifier));
        }

        public IModifier NewModifier { get; }
        public PageObjectKey PageObjectKey { get; }
    }
}
