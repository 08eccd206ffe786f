/*
 * Edits a modifier that holds only a margin. Edits go out through WithMargin, and
 * UpdateFromModifier pushes the margin back into the one editor.
 */
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes.Observers;
using Dratanor.Oak.UI.ViewModels.PropertyEdits;

namespace Dratanor.Oak.UI.ViewModels.Modifiers
{
    /// <summary>
    /// Editor for a modifier that only sets a margin.
    /// </summary>
    public sealed class MarginModifierVM : ModifierImmutableBaseVM<MarginModifier>
    {
        public MarginModifierVM(MarginModifier modifier) : base(modifier)
        {
            // The margin editor takes the modable value, so a change of mode alone also produces a
            // new modifier.
            MarginProperty = new MarginPropertyEditVM(modifier.Margin)
            {
                SetValueCommand = ChangeCommand<ModableValue<Thickness>>((m, v) => m.WithMargin(v))
            };
        }

        public MarginPropertyEditVM MarginProperty { get; }

        protected override void UpdateFromModifier(MarginModifier modifier, IModifierResult modifierResult)
        {
            MarginProperty.UpdateValue(modifier.Margin);
        }
    }
}
