/*
 * Builds an editor for an icon modifier with six settings: fill colour, icon, width, height,
 * margin and placement. Each editor is seeded from the modifier. Each carries a SetValueCommand
 * that maps the current modifier and the edited value to the matching With call. Colour and icon
 * use the generic PropertyModeEditVM with a fixed list of allowed setting modes, width and height
 * use the size-specific mode editor, and margin and placement use plain editors.
 * UpdateFromModifier refreshes all six from a newer modifier.
 */
using Dratanor.Dynamic.Settings;
using System.Reactive.Linq;
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.OptionProviders;
using Dratanor.Oak.Core.Processes.Observers;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.UI.Services;
using Dratanor.Oak.UI.ViewModels.ExtraServices;
using Dratanor.Oak.UI.ViewModels.PropertyEdits;

namespace Dratanor.Oak.UI.ViewModels.Modifiers
{
    public sealed class SimpleIconModifierVM : ModifierImmutableBaseVM<SimpleIconModifier>
    {
        public SimpleIconModifierVM(SimpleIconModifier modifier, IColorSwatchSource colorSource,
            IStatefulCommandHandlerContainer commands) : base(modifier)
        {
            // Fill colour is limited to the Manual and Inherit modes, so the editor offers no
            // other setting modes for it.
            ColorProperty = new PropertyModeEditVM<IColorPointer>(modifier.FillColor,
                new ColorPointerPropertyEditVM(colorSource, modifier.FillColor.Value), new[]
                {
                    SettingMode.Manual, SettingMode.Inherit
                })
            {
                // The command is typed on ModableValue<IColorPointer>, not on the bare colour
                // pointer, so whatever the mode editor produces reaches WithFillColor as one
                // value.
                SetValueCommand =
                    ChangeCommand<ModableValue<IColorPointer>>((m, v) =>
                        m.WithFillColor(v))
            };
            // The icon editor reads from the shared IconRepository.Instance instead of an injected
            // repository. It is the only editor in this class that is given the command container.
            // Like the fill colour, the icon allows only the Manual and Inherit modes.
            IconProperty = new PropertyModeEditVM<IconKey>(modifier.ModableIcon,
                new IconPropertyEditVM(IconRepository.Instance, modifier.ModableIcon.Value, true, commands),
                new[]
                {
                    SettingMode.Manual, SettingMode.Inherit
                })
            {
                SetValueCommand =
                    ChangeCommand<ModableValue<IconKey>>(
                        (m, v) => m.WithIcon(v))
            };
            // Width and height share the same numeric setup as the other size editors in this
            // folder: a range of 1 to 1000, with steps of 1 for a small change and 5 for a large
            // one. The outer wrapper starts from the full modable value and the inner editor from
            // its Value.
            WidthProperty = new SizePropertyModeEditVM(modifier.Width, new SizePropertyEditVM(modifier.Width.Value)
            {
                SmallChange = 1,
                LargeChange = 5,
                MinValue = 1,
                MaxValue = 1000
            })
            {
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
            MarginProperty = new MarginPropertyEditVM(modifier.Margin)
            {
                SetValueCommand =
                    ChangeCommand<ModableValue<Thickness>>(
                        (m, v) => m.WithMargin(v))
            };
            // Placement has no mode list; it is wrapped in a DefaultPropertyEditVM and edited as a
            // single LayoutPlacementSettings value written back through
            // WithLayoutPlacementSettings.
            var placementEditor = new AdornerPlacementPropertyEditVM(modifier.LayoutPlacementSettings);
            PlacementProperty = new DefaultPropertyEditVM<LayoutPlacementSettings>(placementEditor)
            {
                SetValueCommand =
                    ChangeCommand<LayoutPlacementSettings>(
                        (m, v) => m.WithLayoutPlacementSettings(v))
            };
        }

        public PropertyModeEditVM<IColorPointer> ColorProperty { get; }

        public SizePropertyModeEditVM HeightProperty { get; }

        public PropertyModeEditVM<IconKey> IconProperty { get; }

        public MarginPropertyEditVM MarginProperty { get; }

        public DefaultPropertyEditVM<LayoutPlacementSettings> PlacementProperty { get; }

        public SizePropertyModeEditVM WidthProperty { get; }

        /// <summary>
        /// Each editor built in the constructor is given its matching value from the newer
        /// modifier. The calls run in a different order than construction, and modifierResult is
        /// not read.
        /// </summary>
        protected override void UpdateFromModifier(SimpleIconModifier modifier, IModifierResult modifierResult)
        {
            IconProperty.UpdateValue(modifier.ModableIcon);
            ColorProperty.UpdateValue(modifier.FillColor);
            WidthProperty.UpdateValue(modifier.Width);
            HeightProperty.UpdateValue(modifier.Height);
            MarginProperty.UpdateValue(modifier.Margin);
            PlacementProperty.UpdateValue(modifier.LayoutPlacementSettings);
        }
    }
}
