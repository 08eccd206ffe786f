/*
 * Edits a size modifier's width and height through two mode-aware size editors. Each is seeded
 * from the modifier and writes back through a command that maps an edited ModableValue to
 * WithWidth or WithHeight. UpdateFromModifier refreshes both editors from a newer modifier.
 */
using Dratanor.Dynamic.Settings;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes.Observers;
using Dratanor.Oak.UI.ViewModels.PropertyEdits;

namespace Dratanor.Oak.UI.ViewModels.Modifiers
{
    public class SizeModifierVM : ModifierImmutableBaseVM<SizeModifier>
    {
        public SizeModifierVM(SizeModifier modifier) : base(modifier)
        {
            // Both dimensions use a numeric range of 1 to 1000, with steps of 1 for a small change
            // and 5 for a large one. The inner editor starts from the plain Value, while the
            // wrapper starts from the whole modable value with its SizeSettingMode.
            WidthProperty = new SizePropertyModeEditVM(modifier.Width, new SizePropertyEditVM(modifier.Width.Value)
            {
                SmallChange = 1,
                LargeChange = 5,
                MinValue = 1,
                MaxValue = 1000
            })
            {
                SetValueCommand =
                    ChangeCommand<ModableValue<double, SizeSettingMode>>((m, v) => m.WithWidth(v))
            };
            HeightProperty =
                new SizePropertyModeEditVM(modifier.Height, new SizePropertyEditVM(modifier.Height.Value)
                {
                    SmallChange = 1,
                    LargeChange = 5,
                    MinValue = 1,
                    MaxValue = 1000
                })
                {
                    SetValueCommand =
                        ChangeCommand<ModableValue<double, SizeSettingMode>>((m, v) =>
                            m.WithHeight(v))
                };
        }

        public SizePropertyModeEditVM HeightProperty { get; }

        public SizePropertyModeEditVM WidthProperty { get; }

        /// <summary>
        /// Only the two editors built in the constructor are refreshed, and modifierResult is not
        /// read.
        /// </summary>
        protected override void UpdateFromModifier(SizeModifier modifier, IModifierResult modifierResult)
        {
            WidthProperty.UpdateValue(modifier.Width);
            HeightProperty.UpdateValue(modifier.Height);
        }
    }
}
