/*
 * Exposes a FillDarknessModifier's Strength as one slider editor whose changes rebuild the
 * modifier through WithStrength, while UpdateFromModifier pushes Strength back into it.
 */
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes.Observers;
using Dratanor.Oak.UI.ViewModels.PropertyEdits;

namespace Dratanor.Oak.UI.ViewModels.Modifiers
{
    public sealed class FillDarknessModifierVM : ModifierImmutableBaseVM<FillDarknessModifier>
    {
        public FillDarknessModifierVM(FillDarknessModifier modifier) : base(modifier)
        {
            // The slider spans 0 to 1 with small steps of 0.01 and large steps of 0.1, so from 0.5
            // one large step gives 0.6.
            StrengthProperty = new DefaultPropertyEditVM<double>
                    (new SliderPropertyEditVM(modifier.Strength)
                    {
                        MinValue = 0.0, MaxValue = 1.0, Value = modifier.Strength, SmallChange = 0.01, LargeChange = 0.1,
                    })
                {SetValueCommand = ChangeCommand<double>((m, v) => m.WithStrength(v))};
        }

        public DefaultPropertyEditVM<double> StrengthProperty { get; }

        protected override void UpdateFromModifier(FillDarknessModifier modifier,
            IModifierResult modifierResult)
        {
            StrengthProperty.UpdateValue(modifier.Strength);
        }
    }
}
