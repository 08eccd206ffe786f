/*
 * Edits a shape through child editors built from the first modifier. Each child's command goes
 * through ChangeCommand and the matching With method to produce a new modifier. The font settings
 * are one nested editor that sends a whole container, so a font edit replaces all font fields at
 * once. UpdateFromModifier pushes every field back down, including the font container. The nested
 * font editor does not resend on update, so this causes no loop. The shape editor owns no observer
 * and is not disposable.
 */
using Dratanor.Dynamic.Settings;
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.Processes.Observers;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.UI.ViewModels.PropertyEdits;

namespace Dratanor.Oak.UI.ViewModels.Modifiers
{
    /// <summary>
    /// Editor for a shape: its type, colours, border, size, margin, alignment and font; each edit
    /// produces a new modifier through its With method.
    /// </summary>
    public sealed class ShapeModifierVM : ModifierImmutableBaseVM<ShapeModifier>
    {
        public ShapeModifierVM(ShapeModifier modifier, IColorSwatchSource colorSource, IFontRepository fontRepository,
            IFontFamilySource fontFamilySource) : base(modifier)
        {
            // The obsolete shape types are kept only to read old documents, so they are not offered.
            ShapeTypeProperty = new DefaultPropertyEditVM<ShapeType>(new EnumPropertyEditVM<ShapeType>(modifier.ShapeType, new[]
            {
                EnumPropertyEditVM.CreateOption(ShapeType.Ellipse),
                EnumPropertyEditVM.CreateOption(ShapeType.Rectangle),
                EnumPropertyEditVM.CreateOption(ShapeType.RoundedRectangle),
                EnumPropertyEditVM.CreateOption(ShapeType.Hexagon)
            }))
            {
                // The editor is limited to the four listed types. A shape already stored with
                // another type is still passed in as the initial value.
                SetValueCommand = ChangeCommand<ShapeType>((m, v) => m.WithShapeType(v))
            };
            // Fill and border colours offer Manual and Inherit, and send the modable value.
            FillColorProperty = new PropertyModeEditVM<IColorPointer>(modifier.FillColor,
                new ColorPointerPropertyEditVM(colorSource, modifier.FillColor.Value), SettingMode.Manual, SettingMode.Inherit)
            {
                SetValueCommand = ChangeCommand<ModableValue<IColorPointer>>((m, v) => m.WithFillColor(v))
            };
            BorderColorProperty = new PropertyModeEditVM<IColorPointer>(modifier.BorderColor,
                new ColorPointerPropertyEditVM(colorSource, modifier.BorderColor.Value), SettingMode.Manual, SettingMode.Inherit)
            {
                SetValueCommand = ChangeCommand<ModableValue<IColorPointer>>((m, v) => m.WithBorderColor(v))
            };
            // Border thickness is a plain double with no mode, so it cannot be inherited.
            BorderThicknessProperty = new DefaultPropertyEditVM<double>(new ThicknessPropertyEditVM(modifier.BorderThickness))
            {
                SetValueCommand = ChangeCommand<double>((m, v) => m.WithBorderThickness(v))
            };
            // Same size limits as the other modifiers: a step of 1 or 5, and a range of 1 to 1000.
            WidthProperty = new SizePropertyModeEditVM(modifier.Width, new SizePropertyEditVM(modifier.Width.Value)
            {
                SmallChange = 1,
                LargeChange = 5,
                MinValue = 1,
                MaxValue = 1000
            })
            {
                // Width and height send their size mode along with the value.
                SetValueCommand = ChangeCommand<ModableValue<double, SizeSettingMode>>((m, v) => m.WithWidth(v))
            };
            HeightProperty = new SizePropertyModeEditVM(modifier.Height, new SizePropertyEditVM(modifier.Height.Value)
            {
                SmallChange = 1,
                LargeChange = 5,
                MinValue = 1,
                MaxValue = 1000
            })
            {
                SetValueCommand = ChangeCommand<ModableValue<double, SizeSettingMode>>((m, v) => m.WithHeight(v))
            };
            MarginProperty = new MarginPropertyEditVM(modifier.Margin)
            {
                SetValueCommand = ChangeCommand<ModableValue<Thickness>>((m, v) => m.WithMargin(v))
            };
            // Both alignments offer only Manual and Inherit.
            HorizontalAlignmentProperty = new PropertyModeEditVM<HorizontalAlignment>(modifier.HorizontalAlignment,
                new HorizontalAlignmentPropertyEditVM(modifier.HorizontalAlignment.Value), SettingMode.Manual, SettingMode.Inherit)
            {
                SetValueCommand = ChangeCommand<ModableValue<HorizontalAlignment>>((m, v) => m.WithHorizontalAlignment(v))
            };
            VerticalAlignmentProperty = new PropertyModeEditVM<VerticalAlignment>(modifier.VerticalAlignment,
                new VerticalAlignmentPropertyEditVM(modifier.VerticalAlignment.Value), SettingMode.Manual, SettingMode.Inherit)
            {
                SetValueCommand = ChangeCommand<ModableValue<VerticalAlignment>>((m, v) => m.WithVerticalAlignment(v))
            };
            // Font settings are passed as one container, so a change to any font field replaces
            // the whole container in a single edit.
            FontSettingsProperty = new FontSettingsContainerPropertyEditVM(modifier.FontSettingsContainer, colorSource, fontRepository, fontFamilySource)
            {
                SetValueCommand = ChangeCommand<FontSettingsContainer>((m, v) => m.WithFontSettingsContainer(v))
            };
        }

        public PropertyModeEditVM<IColorPointer> BorderColorProperty { get; }

        public DefaultPropertyEditVM<double> BorderThicknessProperty { get; }

        public PropertyModeEditVM<IColorPointer> FillColorProperty { get; }

        public FontSettingsContainerPropertyEditVM FontSettingsProperty { get; }

        public SizePropertyModeEditVM HeightProperty { get; }

        public PropertyModeEditVM<HorizontalAlignment> HorizontalAlignmentProperty { get; }

        public MarginPropertyEditVM MarginProperty { get; }

        public PropertyModeEditVM<VerticalAlignment> VerticalAlignmentProperty { get; }

        public SizePropertyModeEditVM WidthProperty { get; }

        public DefaultPropertyEditVM<ShapeType> ShapeTypeProperty { get; }

        /// <summary>
        /// The fields are refreshed one by one. None of these calls sends an edit back, so
        /// refreshing cannot produce a new modifier.
        /// </summary>
        protected override void UpdateFromModifier(ShapeModifier modifier, IModifierResult modifierResult)
        {
            ShapeTypeProperty.UpdateValue(modifier.ShapeType);
            FillColorProperty.UpdateValue(modifier.FillColor);
            BorderColorProperty.UpdateValue(modifier.BorderColor);
            BorderThicknessProperty.UpdateValue(modifier.BorderThickness);
            WidthProperty.UpdateValue(modifier.Width);
            HeightProperty.UpdateValue(modifier.Height);
            MarginProperty.UpdateValue(modifier.Margin);
            HorizontalAlignmentProperty.UpdateValue(modifier.HorizontalAlignment);
            VerticalAlignmentProperty.UpdateValue(modifier.VerticalAlignment);
            // The container goes down whole. The font editor stores it, so later font edits build
            // on this container and not on an older one.
            FontSettingsProperty.UpdateValue(modifier.FontSettingsContainer);
        }
    }
}
