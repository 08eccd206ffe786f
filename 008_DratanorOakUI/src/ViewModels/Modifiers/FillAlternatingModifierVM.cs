/*
 * Exposes a FillAlternatingModifier's primary color, secondary color, alternation mode and
 * blending mode as four property editors. Each editor starts from the modifier's current value.
 * Its SetValueCommand hands the base class a lambda that builds the updated modifier through the
 * matching With method. UpdateFromModifier pushes the modifier's values back into the same four
 * editors, so edits leave through the commands and changes return through the updates.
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
    public sealed class FillAlternatingModifierVM : ModifierImmutableBaseVM<FillAlternatingModifier>
    {
        /// <summary>
        /// Taken from the shared BlendingModesRepository instance rather than a constructor
        /// argument; it both lists the selectable modes and turns the modifier's stored key into a
        /// definition.
        /// </summary>
        private readonly IBlendingModesRepository _blendingModes;

        public FillAlternatingModifierVM(IColorSwatchSource colorSource,
            FillAlternatingModifier modifier) : base(modifier)
        {
            _blendingModes = BlendingModesRepository.Instance;

            PrimaryColorProperty = new DefaultPropertyEditVM<IColorPointer>
                    (new ColorPointerPropertyEditVM(colorSource, modifier.PrimaryColor))
                {SetValueCommand = ChangeCommand<IColorPointer>((m, v) => m.WithPrimaryColor(v))};

            SecondaryColorProperty = new DefaultPropertyEditVM<IColorPointer>
                    (new ColorPointerPropertyEditVM(colorSource, modifier.SecondaryColor))
                {SetValueCommand = ChangeCommand<IColorPointer>((m, v) => m.WithSecondaryColor(v))};

            ModeProperty = new DefaultPropertyEditVM<AlternationMode>
                    (new EnumPropertyEditVM<AlternationMode>(modifier.Mode))
                {SetValueCommand = ChangeCommand<AlternationMode>((m, v) => m.WithMode(v))};

            // Deferred LINQ query: every enumeration by the select editor re-reads Modes and
            // labels each option with its blending mode's Name.
            IEnumerable<OptionVM<BlendingModeDefinition>> modeItems = _blendingModes.Modes
                .Select(m => OptionVM.Create(m, m.BlendingMode.Name));
            // The modifier stores only a key: ResolveReference maps it to a definition for
            // display, and a selection writes back just the chosen definition's Id.
            BlendingModeProperty = new DefaultPropertyEditVM<BlendingModeDefinition>
                    (new SelectPropertyEditVM<BlendingModeDefinition>(_blendingModes.ResolveReference(modifier.BlendingModeKey),
                        modeItems))
                {SetValueCommand = ChangeCommand<BlendingModeDefinition>((m, v) => m.WithBlendingMode(v.Id))};
        }

        public DefaultPropertyEditVM<BlendingModeDefinition> BlendingModeProperty { get; }

        public DefaultPropertyEditVM<AlternationMode> ModeProperty { get; }

        public DefaultPropertyEditVM<IColorPointer> PrimaryColorProperty { get; }

        public DefaultPropertyEditVM<IColorPointer> SecondaryColorProperty { get; }

        protected override void UpdateFromModifier(FillAlternatingModifier modifier,
            IModifierResult modifierResult)
        {
            ModeProperty.UpdateValue(modifier.Mode);
            PrimaryColorProperty.UpdateValue(modifier.PrimaryColor);
            SecondaryColorProperty.UpdateValue(modifier.SecondaryColor);

            BlendingModeProperty.UpdateValue(_blendingModes.ResolveReference(modifier.BlendingModeKey));
        }
    }
}
