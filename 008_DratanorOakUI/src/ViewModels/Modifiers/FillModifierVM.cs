/*
 * Exposes a FillModifier's color and blending mode as two property editors. Each starts from the
 * modifier and writes back through a ChangeCommand lambda that calls the matching With method.
 * UpdateFromModifier refreshes both editors from a new modifier in the same way.
 */
using System.Collections.Generic;
using System.Linq;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.OptionProviders;
using Dratanor.Oak.Core.Processes.Observers;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.UI.ViewModels.PropertyEdits;

namespace Dratanor.Oak.UI.ViewModels.Modifiers
{
    public sealed class FillModifierVM : ModifierImmutableBaseVM<FillModifier>
    {
        private readonly IBlendingModesRepository _blendingModes;

        public FillModifierVM(IColorSwatchSource colorSource,
            FillModifier modifier) : base(modifier)
        {
            // The shared repository instance serves both for the option list and for resolving the
            // modifier's stored key.
            _blendingModes = BlendingModesRepository.Instance;

            ColorProperty = new DefaultPropertyEditVM<IColorPointer>
                    (new ColorPointerPropertyEditVM(colorSource, modifier.Color))
                {SetValueCommand = ChangeCommand<IColorPointer>((m, v) => m.WithColor(v))};

            IEnumerable<OptionVM<BlendingModeDefinition>> modeItems = _blendingModes.Modes
                .Select(m => OptionVM.Create(m, m.BlendingMode.Name));
            // Shown as the resolved definition, but a selection stores only its Id back on the
            // modifier, so key and definition must round-trip through the repository.
            BlendingModeProperty = new DefaultPropertyEditVM<BlendingModeDefinition>
                    (new SelectPropertyEditVM<BlendingModeDefinition>(_blendingModes.ResolveReference(modifier.BlendingModeKey),
                        modeItems))
                {SetValueCommand = ChangeCommand<BlendingModeDefinition>((m, v) => m.WithBlendingMode(v.Id))};
        }

        public DefaultPropertyEditVM<BlendingModeDefinition> BlendingModeProperty { get; }

        public DefaultPropertyEditVM<IColorPointer> ColorProperty { get; }

        protected override void UpdateFromModifier(FillModifier modifier,
            IModifierResult modifierResult)
        {
            ColorProperty.UpdateValue(modifier.Color);

            BlendingModeProperty.UpdateValue(_blendingModes.ResolveReference(modifier.BlendingModeKey));
        }
    }
}
