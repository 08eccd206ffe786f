/*
 * Names a page object and a modifier to add to it. A null ModifierGroupKey means a top-level add;
 * a value names the group to add into. The modifier is not null-checked.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    public sealed class AddModifierHistoryCommand
    {
        public AddModifierHistoryCommand(PageObjectKey pageObjectKey, IModifier modifier, ModifierKey? modifierGroupKey)
        {
            PageObjectKey = pageObjectKey;
            Modifier = modifier;
            ModifierGroupKey = modifierGroupKey;
        }

        public ModifierKey? ModifierGroupKey { get; }
        public IModifier Modifier { get; }
        public PageObjectKey PageObjectKey { get; }
    }
}
