/*
 * Exposes the settings of a header-underline modifier as editable view-model properties: line
 * width, colour and thickness, font settings, margin and both alignments. The constructor builds
 * one edit per setting from the modifier's current values. Each edit gets a change command whose
 * lambda takes the current modifier and the edited value and returns the matching With call on
 * that modifier. UpdateFromModifier later pushes a newer modifier's values into these same edits,
 * so the edits are created once and refreshed in place.
 */
namespace Dratanor.Oak.UI.ViewModels.Modifiers
{
    using Core.Theming;
    using Core.Modification;
    using Core.Modification.Modifiers;
    using Core.Processes.Observers;
    using PropertyEdits;
    using Core.Resources;

    /// <summary>
    /// ViewModel for a Header Underlined Modifier.
    /// </summary>
    public class HeaderUnderlinedModifierVM : ModifierImmutableBaseVM<HeaderUnderlinedModifier>
    {
        /// <summary>Gets the font settings property.</summary>
        public FontSettingsContainerPropertyEditVM FontSettingsProperty { get; }

        /// <summary>
        /// The horizontal alignment edit.
        /// </summary>
        public PropertyModeEditVM<Elements.Primitives.HorizontalAlignment> HorizontalAlignmentProperty { get; }
        /// <summary>
        /// Gets the line color property.
        /// </summary>
        public PropertyModeEditVM<IColorPointer> LineColorProperty { get; }

        /// <summary>
        /// Gets the line thickness property.
        /// </summary>
        public PropertyModeEditVM<double> LineThicknessProperty { get; }

        /// <summary>
        /// Gets the line width property.
        /// </summary>
        public PropertyModeEditVM<double> LineWidthProperty { get; }

        /// <summary>
        /// Gets the margin property.
        /// </summary>
        public MarginPropertyEditVM MarginProperty { get; }

        /// <summary>
        /// The vertical alignment edit.
        /// </summary>
        public PropertyModeEditVM<Elements.Primitives.VerticalAlignment> VerticalAlignmentProperty { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="HeaderUnderlinedModifierVM"/> class.
        /// </summary>
        /// <param name="modifier">The modifier.</param>
        /// <param name="colorSource">The color source.</param>
        /// <param name="fontRepository">The font repository.</param>
        /// <param name="fontFamilySource">The font family source.</param>
        public HeaderUnderlinedModifierVM(
            HeaderUnderlinedModifier modifier, 
            IColorSwatchSource colorSource,
            IFontRepository fontRepository,
            IFontFamilySource fontFamilySource)
            : base(modifier)
        {
            // The inner numeric editor for line width works on the plain value, while the
            // mode-aware wrapper below holds the full modable value. It allows 5 to 100, with
            // snapping at a tick frequency of 1, so it lands on whole steps. The format string
            // escapes the percent sign, so .NET shows the number as it is rather than multiplying
            // it by 100: a width of 40 previews as "40 %".
            var vm = new NumberPropertyEditVM(modifier.LineWidth.Value)
            {
                SmallChange = 1,
                LargeChange = 5,
                MinValue = 5,
                MaxValue = 100,
                PreviewFormat = "0 \\%",
                IsSnapToTickEnabled = true,
                TickFrequency = 1
            };

            // Width, colour and both alignments accept Inherit as well as Manual, while thickness
            // below is offered only Manual, so the mode list differs per setting on purpose.
            LineWidthProperty = new PropertyModeEditVM<double>(modifier.LineWidth, vm, 
                Dratanor.Dynamic.Settings.SettingMode.Inherit,
                Dratanor.Dynamic.Settings.SettingMode.Manual)
            {
                SetValueCommand = ChangeCommand<ModableValue<double>>(
                (m, v) => m.WithLineWidth(v))
            };

            // The colour editor is built from the swatch source and the current colour pointer, so
            // choices are offered from that source. The pointer, not a resolved colour, is what
            // goes back through WithLineColor.
            LineColorProperty = new PropertyModeEditVM<IColorPointer>(modifier.LineColor, 
                new ColorPointerPropertyEditVM(colorSource, modifier.LineColor.Value), 
                Dratanor.Dynamic.Settings.SettingMode.Inherit,
                Dratanor.Dynamic.Settings.SettingMode.Manual)
            {
                SetValueCommand = ChangeCommand<ModableValue<IColorPointer>>(
                (m, v) => m.WithLineColor(v))
            };

            // Thickness is bounded from 0.1 to 10, with a fine step of 0.1 and a coarse step of 1.
            // From 1.0, one small step gives 1.1 and one large step gives 2.0. No snapping is set
            // here, unlike the width editor, so fractional values in between remain possible.
            var thicknessVm = new NumberPropertyEditVM(modifier.LineThickness.Value)
            {
                SmallChange = 0.1,
                LargeChange = 1,
                MinValue = 0.1,
                MaxValue = 10
            };

            // Wraps the thickness editor with its single allowed mode. The change command maps an
            // edited modable value onto the modifier through WithLineThickness.
            LineThicknessProperty = new PropertyModeEditVM<double>(modifier.LineThickness, thicknessVm,
                Dratanor.Dynamic.Settings.SettingMode.Manual)
            {
                SetValueCommand = ChangeCommand<ModableValue<double>>(
                (m, v) => m.WithLineThickness(v))
            };
            
            // Font settings are edited as one whole container rather than as a modable value with
            // a mode. The colour source, font repository and font family source are handed to this
            // edit, and the edited container replaces the old one through
            // WithFontSettingsContainer.
            FontSettingsProperty = new FontSettingsContainerPropertyEditVM(
                modifier.FontSettingsContainer, 
                colorSource, 
                fontRepository, 
                fontFamilySource)
            {
                SetValueCommand = ChangeCommand<Core.Modification.Modifiers.Settings.FontSettingsContainer>(
                    (m, v) => m.WithFontSettingsContainer(v))
            };

            // The margin edit takes the whole modable thickness directly, with no separate inner
            // editor built here, and writes it back through WithMargin.
            MarginProperty = new MarginPropertyEditVM(modifier.Margin)
            {
                SetValueCommand = ChangeCommand<ModableValue<Elements.Primitives.Thickness>>(
                    (m, v) => m.WithMargin(v))
            };

            // The horizontal alignment edit pairs a dedicated alignment editor, seeded with the
            // current value, with the Inherit and Manual modes.
            HorizontalAlignmentProperty = new PropertyModeEditVM<Elements.Primitives.HorizontalAlignment>(
                modifier.HorizontalAlignment,
                new HorizontalAlignmentPropertyEditVM(modifier.HorizontalAlignment.Value),
                Dratanor.Dynamic.Settings.SettingMode.Inherit,
                Dratanor.Dynamic.Settings.SettingMode.Manual)
            {
                SetValueCommand = ChangeCommand<ModableValue<Elements.Primitives.HorizontalAlignment>>(
                (m, v) => m.WithHorizontalAlignment(v))
            };

            // Same construction as the horizontal alignment, but for the vertical one. It writes
            // back through WithVerticalAlignment.
            VerticalAlignmentProperty = new PropertyModeEditVM<Elements.Primitives.VerticalAlignment>(
                modifier.VerticalAlignment,
                new VerticalAlignmentPropertyEditVM(modifier.VerticalAlignment.Value),
                Dratanor.Dynamic.Settings.SettingMode.Inherit,
                Dratanor.Dynamic.Settings.SettingMode.Manual)
            {
                SetValueCommand = ChangeCommand<ModableValue<Elements.Primitives.VerticalAlignment>>(
                (m, v) => m.WithVerticalAlignment(v))
            };
        }

        /// <inheritdoc />
        protected override void UpdateFromModifier(HeaderUnderlinedModifier modifier, IModifierResult modifierResult)
        {
            // Refreshes every edit from the incoming modifier, covering the same seven settings
            // the constructor built. A setting added to the constructor but not to this list would
            // keep showing its first value after the modifier changes.
            LineColorProperty.UpdateValue(modifier.LineColor);
            LineWidthProperty.UpdateValue(modifier.LineWidth);
            LineThicknessProperty.UpdateValue(modifier.LineThickness);
            FontSettingsProperty.UpdateValue(modifier.FontSettingsContainer);
            MarginProperty.UpdateValue(modifier.Margin);
            HorizontalAlignmentProperty.UpdateValue(modifier.HorizontalAlignment);
            VerticalAlignmentProperty.UpdateValue(modifier.VerticalAlignment);
        }
    }
}
