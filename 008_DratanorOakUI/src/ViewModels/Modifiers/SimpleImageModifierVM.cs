/*
 * Builds an editor for an image modifier with five settings: width, height, margin, image key and
 * placement. Each setting gets a property editor seeded from the modifier's current value. Each
 * editor also gets a SetValueCommand whose lambda turns the current modifier and the edited value
 * into the matching With call. UpdateFromModifier later feeds a newer modifier's values back into
 * the same editors. The image editor is the only one that depends on the project pipeline and
 * command container passed to the constructor.
 */
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Observers;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.UI.ViewModels.ExtraServices;
using Dratanor.Oak.UI.ViewModels.PropertyEdits;

namespace Dratanor.Oak.UI.ViewModels.Modifiers
{
    public sealed class SimpleImageModifierVM : ModifierImmutableBaseVM<SimpleImageModifier>
    {
        public SimpleImageModifierVM(SimpleImageModifier modifier, IProjectPipeline projectPipeline,
            IStatefulCommandHandlerContainer commands) : base(modifier)
        {
            // The numeric size editor covers 1 to 1000, with a small step of 1 and a large step of
            // 5. The mode wrapper holds the full ModableValue, so the command passes value and
            // mode together to WithWidth.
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
            // Height is set up exactly like width, except that its command routes through
            // WithHeight.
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
            // The image editor is built from the current ImageKey, a false flag, the project
            // pipeline and the command container. It is then wrapped so that a chosen
            // ResourceItemKey is written back through WithImageKey.
            var imageEditor = new ImagePropertyEditVM(modifier.ImageKey, false, projectPipeline, commands);
            ImageProperty = new DefaultPropertyEditVM<ResourceItemKey>(imageEditor)
            {
                SetValueCommand =
                    ChangeCommand<ResourceItemKey>(
                        (m, v) => m.WithImageKey(v))
            };
            var placementEditor = new AdornerPlacementPropertyEditVM(modifier.LayoutPlacementSettings);
            PlacementProperty = new DefaultPropertyEditVM<LayoutPlacementSettings>(placementEditor)
            {
                SetValueCommand =
                    ChangeCommand<LayoutPlacementSettings>(
                        (m, v) => m.WithLayoutPlacementSettings(v))
            };
        }

        public SizePropertyModeEditVM HeightProperty { get; }

        public DefaultPropertyEditVM<ResourceItemKey> ImageProperty { get; }

        public MarginPropertyEditVM MarginProperty { get; }

        public DefaultPropertyEditVM<LayoutPlacementSettings> PlacementProperty { get; }

        public SizePropertyModeEditVM WidthProperty { get; }

        /// <summary>
        /// Each of the five editors gets the matching value from the newer modifier. The
        /// modifierResult argument is not read.
        /// </summary>
        protected override void UpdateFromModifier(SimpleImageModifier modifier, IModifierResult modifierResult)
        {
            WidthProperty.UpdateValue(modifier.Width);
            HeightProperty.UpdateValue(modifier.Height);
            MarginProperty.UpdateValue(modifier.Margin);
            ImageProperty.UpdateValue(modifier.ImageKey);
            PlacementProperty.UpdateValue(modifier.LayoutPlacementSettings);
        }
    }
}
