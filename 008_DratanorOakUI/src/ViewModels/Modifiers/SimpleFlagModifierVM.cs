/*
 * Builds an editor for a flag modifier, with one property editor for each of five settings: width,
 * height, flag key, placement and margin. Each editor starts from the modifier's current value.
 * Each has a SetValueCommand whose lambda takes the current modifier and the edited value and
 * returns the result of the matching With call. UpdateFromModifier later feeds the modifier's
 * newer values back into the same five editors, so edits go out through the commands and refreshed
 * values come back through UpdateValue.
 */
using System.Reactive.Linq;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Serializable.References;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Content;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes.Observers;
using Dratanor.Oak.UI.Services;
using Dratanor.Oak.UI.ViewModels.ExtraServices;
using Dratanor.Oak.UI.ViewModels.PropertyEdits;

namespace Dratanor.Oak.UI.ViewModels.Modifiers
{
    public sealed class SimpleFlagModifierVM : ModifierImmutableBaseVM<SimpleFlagModifier>
    {
        public SimpleFlagModifierVM(SimpleFlagModifier modifier, IFlagRepository flagRepository,
            IStatefulCommandHandlerContainer commands, IViewModelFactory viewModelFactory) : base(modifier)
        {
            // Width uses a mode-aware wrapper around a numeric editor set to the range 1 to 1000,
            // with a small step of 1 and a large step of 5. The wrapper is seeded with the whole
            // ModableValue, while the inner editor gets only its plain Value.
            WidthProperty = new SizePropertyModeEditVM(modifier.Width, new SizePropertyEditVM(modifier.Width.Value)
            {
                SmallChange = 1,
                LargeChange = 5,
                MinValue = 1,
                MaxValue = 1000
            })
            {
                // The command is typed on the full ModableValue with its SizeSettingMode, not on a
                // bare double, so that whole value is what reaches WithWidth.
                SetValueCommand =
                    ChangeCommand<ModableValue<double, Dratanor.Dynamic.Settings.SizeSettingMode>>(
                        (m, v) => m.WithWidth(v))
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
                        ChangeCommand<ModableValue<double, Dratanor.Dynamic.Settings.SizeSettingMode>>(
                            (m, v) => m.WithHeight(v))
                };
            // The flag editor is built by the view-model factory, so the modifier's key is passed
            // in through the initializer callback instead of a constructor argument.
            var flagEditor = viewModelFactory.Create<FlagPropertyEditVM>(editor => { editor.Set(modifier.FlagKey, false); });
            // The factory-built flag editor is wrapped in a DefaultPropertyEditVM<Key>, which
            // supplies the SetValueCommand slot that routes a chosen key to WithFlagKey.
            FlagProperty = new DefaultPropertyEditVM<Key>(flagEditor)
            {
                SetValueCommand =
                    ChangeCommand<Key>((m, v) => m.WithFlagKey(v))
            };
            var placementEditor = new AdornerPlacementPropertyEditVM(modifier.LayoutPlacementSettings);
            PlacementProperty = new DefaultPropertyEditVM<LayoutPlacementSettings>(placementEditor)
            {
                SetValueCommand =
                    ChangeCommand<LayoutPlacementSettings>(
                        (m, v) => m.WithLayoutPlacementSettings(v))
            };
            MarginProperty = new MarginPropertyEditVM(modifier.Margin)
            {
                SetValueCommand =
                    ChangeCommand<ModableValue<Thickness>>(
                        (m, v) => m.WithMargin(v))
            };
        }

        public DefaultPropertyEditVM<Key> FlagProperty { get; }

        public SizePropertyModeEditVM HeightProperty { get; }

        public MarginPropertyEditVM MarginProperty { get; }

        public SizePropertyModeEditVM WidthProperty { get; }

        public DefaultPropertyEditVM<LayoutPlacementSettings> PlacementProperty { get; }

        /// <summary>
        /// Each of the five editors built in the constructor gets the matching current value here.
        /// A setting added later needs both an editor above and a call here, or that editor is
        /// never given newer values from this method. The modifierResult argument is not read.
        /// </summary>
        protected override void UpdateFromModifier(SimpleFlagModifier modifier, IModifierResult modifierResult)
        {
            WidthProperty.UpdateValue(modifier.Width);
            FlagProperty.UpdateValue(modifier.FlagKey);
            HeightProperty.UpdateValue(modifier.Height);
            MarginProperty.UpdateValue(modifier.Margin);
            PlacementProperty.UpdateValue(modifier.LayoutPlacementSettings);
        }
    }
}
