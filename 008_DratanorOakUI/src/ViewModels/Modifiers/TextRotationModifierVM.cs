/*
 * Edits the text rotation of an immutable TextRotationModifier through a mode editor offering
 * Manual and Inherit, with a rotation editor seeded from the current value. A set value arrives as
 * a ModableValue and becomes a new modifier from WithTextRotation.
 */
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes.Observers;
using Dratanor.Oak.UI.ViewModels.PropertyEdits;

namespace Dratanor.Oak.UI.ViewModels.Modifiers
{
    public sealed class TextRotationModifierVM : ModifierImmutableBaseVM<TextRotationModifier>
    {
        #region Constructors

        public TextRotationModifierVM(TextRotationModifier modifier) : base(modifier)
        {
            RotationProperty = new PropertyModeEditVM<double>(modifier.TextRotation,
                    new TextRotationPropertyEditVM(modifier.TextRotation.Value),
                    new[] { Dratanor.Dynamic.Settings.SettingMode.Manual, Dratanor.Dynamic.Settings.SettingMode.Inherit })
                {
                    SetValueCommand = ChangeCommand<Core.Modification.ModableValue<double>>((m, v) => m.WithTextRotation(v))
                };
        }

        #endregion

        #region Properties

        public PropertyModeEditVM<double> RotationProperty { get; }

        #endregion

        #region Methods

        protected override void UpdateFromModifier(TextRotationModifier modifier, IModifierResult modifierResult)
        {
            // Only the modifier's TextRotation is used here, and the modifier result is not read.
            RotationProperty.UpdateValue(modifier.TextRotation);
        }

        #endregion
    }
}
