/*
 * An immutable command that carries a modifier to add, the page object to jump to, an optional
 * modifier group key and a flag for AI modifiers. A null modifier is rejected when the command is
 * built.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;

namespace Dratanor.Oak.Core.Commands
{
    public sealed class AddAndJumpToModifierCommand
    {
        /// <summary>
        /// Leaves the group key null and the AI flag false.
        /// </summary>
        public AddAndJumpToModifierCommand(IModifier modifier, PageObjectKey pageObjectKey)
            : this(modifier, pageObjectKey, null)
        {   
        }

        public AddAndJumpToModifierCommand(IModifier modifier, PageObjectKey pageObjectKey, ModifierKey? modifierGroupKey, bool isAiModifier = false)
        {
            Modifier = modifier ?? throw new ArgumentNullException(nameof(modifier));
            PageObjectKey = pageObjectKey;
            ModifierGroupKey = modifierGroupKey;
            IsAiModifier = isAiModifier;
        }
        
        public ModifierKey? ModifierGroupKey { get; }

        public IModifier Modifier { get; }

        public PageObjectKey PageObjectKey { get; }

        public bool IsAiModifier { get; }
    }
}
