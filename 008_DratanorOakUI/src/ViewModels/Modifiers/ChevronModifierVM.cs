/*
 * Builds all of its editors at once in the constructor from the given modifier, unlike the editors
 * that wait for an observer result. Each editor gets a command from the base ChangeCommand whose
 * lambda calls the matching With method, so editing one setting produces a modifier with only that
 * setting replaced. The fill, border and font editors share one colour swatch source.
 * UpdateFromModifier later pushes every setting of a new modifier into its editor without
 * rebuilding anything.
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
    /// Editor for a chevron: its direction, whether the first one is flat, its skew, colours,
    /// border, size, margin, alignment and font; each edit produces a new modifier through its With
    /// method.
    /// </summary>
    public sealed class ChevronModifierVM : ModifierImmutableBaseVM<ChevronModifier>
    {
        /// <summary>
        /// colorSource goes to three editors, while the font repository and font family source go
        /// only to the font editor.
        /// </summary>
        public ChevronModifierVM(ChevronModifier modifier, IColorSwatchSource colorSource, IFontRepository fontRepository,
            IFontFamilySource fontFamilySource) : base(modifier)
        {
            // The four directions are listed by hand: the enum also holds aliases of them, which
            // would list every direction twice.
            DirectionProperty = new DefaultPropertyEditVM<ShapeDirection>(new EnumPropertyEditVM<ShapeDirection>(modifier.Direction, new[]
            {
                EnumPropertyEditVM.CreateOption(ShapeDirection.LeftToRight),
                EnumPropertyEditVM.CreateOption(ShapeDirection.RightToLeft),
                EnumPropertyEditVM.CreateOption(ShapeDirection.TopToBottom),
                EnumPropertyEditVM.CreateOption(ShapeDirection.BottomToTop)
            }))
            {
                // An edit sends only the chosen direction to WithDirection, and the other settings
                // stay as they are.
                SetValueCommand = ChangeCommand<ShapeDirection>((m, v) => m.WithDirection(v))
            };
            // First flat is a plain on or off value with no setting mode.
            FirstFlatProperty = new DefaultPropertyEditVM<bool>(new BoolPropertyEditVM(modifier.FirstFlat))
            {
                SetValueCommand = ChangeCommand<bool>((m, v) => m.WithFirstFlat(v))
            };
            // Skew can be set by hand or inherited. Its number editor steps by 1 or 5 within 0 to
            // 100, so 0 is allowed here, whereas sizes start at 1.
            SkewProperty = new PropertyModeEditVM<double>(modifier.Skew,
                new NumberPropertyEditVM(modifier.Skew.Value) { SmallChange = 1, LargeChange = 5, MinValue = 0, MaxValue = 100 },
                SettingMode.Manual, SettingMode.Inherit)
            {
                // The command receives the value together with its mode, so switching to Inherit
                // is also sent through WithSkew.
                SetValueCommand = ChangeCommand<ModableValue<double>>((m, v) => m.WithSkew(v))
            };
            // The fill and border colours offer only Manual and Inherit, with no Automatic choice.
            FillColorProperty = new PropertyModeEditVM<IColorPointer>(modifier.FillColor,
                new ColorPointerPropertyEditVM(colorSource, modifier.FillColor.Value), SettingMode.Manual, SettingMode.Inherit)
            {
                SetValueCommand = ChangeCommand<ModableValue<IColorPointer>>((m, v) => m.WithFillColor(v))
            };
            // The border colour is edited separately from the fill but draws from the same swatch
            // source.
            BorderColorProperty = new PropertyModeEditVM<IColorPointer>(modifier.BorderColor,
                new ColorPointerPropertyEditVM(colorSource, modifier.BorderColor.Value), SettingMode.Manual, SettingMode.Inherit)
            {
                SetValueCommand = ChangeCommand<ModableValue<IColorPointer>>((m, v) => m.WithBorderColor(v))
            };
            // Border thickness is a plain number with no setting mode, so it cannot be inherited.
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
                // Width and height use their own mode type, SizeSettingMode, instead of the
                // setting mode the other editors use, so their commands take ModableValue<double,
                // SizeSettingMode>.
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
                // Height repeats the width limits and is written back through WithHeight.
                SetValueCommand = ChangeCommand<ModableValue<double, SizeSettingMode>>((m, v) => m.WithHeight(v))
            };
            // The margin is sent as one whole Thickness value with its mode, so a change to any
            // part replaces the entire margin.
            MarginProperty = new MarginPropertyEditVM(modifier.Margin)
            {
                SetValueCommand = ChangeCommand<ModableValue<Thickness>>((m, v) => m.WithMargin(v))
            };
            // The alignment editors offer Manual and Inherit, as in the alignment modifier editor.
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

        public DefaultPropertyEditVM<ShapeDirection> DirectionProperty { get; }

        public DefaultPropertyEditVM<bool> FirstFlatProperty { get; }

        public PropertyModeEditVM<double> SkewProperty { get; }

        /// <summary>
        /// This method must update every editor built in the constructor; any editor left out would
        /// keep showing the value it was built with.
        /// </summary>
        protected override void UpdateFromModifier(ChevronModifier modifier, IModifierResult modifierResult)
        {
            // The values come from the new modifier alone; nothing from the previous modifier is
            // kept.
            DirectionProperty.UpdateValue(modifier.Direction);
            FirstFlatProperty.UpdateValue(modifier.FirstFlat);
            SkewProperty.UpdateValue(modifier.Skew);
            FillColorProperty.UpdateValue(modifier.FillColor);
            BorderColorProperty.UpdateValue(modifier.BorderColor);
            BorderThicknessProperty.UpdateValue(modifier.BorderThickness);
            WidthProperty.UpdateValue(modifier.Width);
            HeightProperty.UpdateValue(modifier.Height);
            MarginProperty.UpdateValue(modifier.Margin);
            HorizontalAlignmentProperty.UpdateValue(modifier.HorizontalAlignment);
            VerticalAlignmentProperty.UpdateValue(modifier.VerticalAlignment);
            // The font container is replaced as a whole here, which matches how its edits are
            // sent.
            FontSettingsProperty.UpdateValue(modifier.FontSettingsContainer);
        }
    }
}
