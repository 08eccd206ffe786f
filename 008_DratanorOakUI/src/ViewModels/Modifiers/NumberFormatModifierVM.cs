/*
 * Exposes a number format modifier's settings through one editor. An edit produces a new modifier
 * through WithNumberFormatSettings, and incoming modifiers refresh the editor's value.
 */
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes.Observers;
using Dratanor.Oak.UI.ViewModels.PropertyEdits;

namespace Dratanor.Oak.UI.ViewModels.Modifiers
{
    public sealed class NumberFormatModifierVM : ModifierImmutableBaseVM<NumberFormatModifier>
    {
        public NumberFormatSettingsContainerPropertyEditVM Property { get; }

        public NumberFormatModifierVM(NumberFormatModifier modifier) : base(modifier)
        {
            // The editor is seeded with the current settings container, and the command maps an
            // edited container v onto modifier m.
            Property = new NumberFormatSettingsContainerPropertyEditVM(modifier.NumberFormatSettings)
            {
                SetValueCommand = this.ChangeCommand<NumberFormatSettingsContainer>((m, v) => m.WithNumberFormatSettings(v)),
            };
        }

        protected override void UpdateFromModifier(NumberFormatModifier modifier, IModifierResult modifierResult)
        {
            // Only the settings are read here; the modifier result is not used.
            Property.UpdateValue(modifier.NumberFormatSettings);
        }
    }
}
