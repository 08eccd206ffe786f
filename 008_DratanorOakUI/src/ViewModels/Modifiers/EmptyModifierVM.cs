/*
 * View model for a modifier with no editable settings; it keeps the base behaviour and ignores
 * updates from the modifier.
 */
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Processes.Observers;

namespace Dratanor.Oak.UI.ViewModels.Modifiers
{
    public sealed class EmptyModifierVM : ModifierImmutableBaseVM<IModifier>
    {
        public EmptyModifierVM(IModifier modifier) : base(modifier)
        {
        }

        protected override void UpdateFromModifier(IModifier modifier, IModifierResult modifierResult)
        {
        }
    }
}
