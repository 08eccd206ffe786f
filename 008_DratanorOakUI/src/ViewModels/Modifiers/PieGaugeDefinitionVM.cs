/*
 * Edits a pie gauge definition. The fill, secondary fill and border colors each get a mode editor
 * that lets them be set manually or inherited, while border thickness is a plain number with no
 * mode. Every edit calls the matching With method on the definition and casts the result back to
 * PieGaugeDefinition. UpdateValue pushes a new definition's values into all four editors.
 */
using Dratanor.Dynamic.Settings;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.UI.ViewModels.PropertyEdits;

namespace Dratanor.Oak.UI.ViewModels.Modifiers
{
    public class PieGaugeDefinitionVM : GaugeDefinitionBaseVM<PieGaugeDefinition>
    {
        public PropertyModeEditVM<IColorPointer> FillColorProperty { get; }

        public PropertyModeEditVM<IColorPointer> SecondaryFillColorProperty { get; }

        public PropertyModeEditVM<IColorPointer> BorderColorProperty { get; }

        public DefaultPropertyEditVM<double> BorderThicknessProperty { get; }

        public PieGaugeDefinitionVM(PieGaugeDefinition definition, IColorSwatchSource colorSource) : base(definition)
        {
            // All three color editors share the same swatch source and are seeded with the current
            // color's Value.
            FillColorProperty = new PropertyModeEditVM<IColorPointer>(definition.FillColor,
                new ColorPointerPropertyEditVM(colorSource, definition.FillColor.Value),
                new[] { SettingMode.Manual, SettingMode.Inherit })
            {
                // The cast narrows the result of WithFillColor to PieGaugeDefinition, the type
                // these change commands produce.
                SetValueCommand = this.ChangeCommand<ModableValue<IColorPointer>>((m, v) => (PieGaugeDefinition)m.WithFillColor(v)),
            };

            SecondaryFillColorProperty = new PropertyModeEditVM<IColorPointer>(definition.SecondaryFillColor,
                new ColorPointerPropertyEditVM(colorSource, definition.SecondaryFillColor.Value),
                new[] { SettingMode.Manual, SettingMode.Inherit })
            {
                SetValueCommand = this.ChangeCommand<ModableValue<IColorPointer>>((m, v) => (PieGaugeDefinition)m.WithSecondaryFillColor(v)),
            };

            BorderColorProperty = new PropertyModeEditVM<IColorPointer>(definition.BorderColor,
                new ColorPointerPropertyEditVM(colorSource, definition.BorderColor.Value),
                new[] { SettingMode.Manual, SettingMode.Inherit })
            {
                SetValueCommand = this.ChangeCommand<ModableValue<IColorPointer>>((m, v) => (PieGaugeDefinition)m.WithBorderColor(v)),
            };

            // Border thickness moves in steps of 0.1, or 1 with the large step, and stays between
            // 0 and 10.
            var borderThicknessProperty = new NumberPropertyEditVM(definition.BorderThickness)
            {
                SmallChange = 0.1,
                LargeChange = 1.0,
                MinValue = 0.0,
                MaxValue = 10.0,
            };

            // DefaultPropertyEditVM wraps the number editor without a mode choice, so the command
            // takes a bare double instead of a ModableValue.
            BorderThicknessProperty = new DefaultPropertyEditVM<double>(borderThicknessProperty)
            {
                SetValueCommand = this.ChangeCommand<double>((m, v) => (PieGaugeDefinition)m.WithBorderThickness(v)),
            };
        }

        /// <summary>
        /// The colors are refreshed with their modable values, so their modes update too; the
        /// thickness is a plain double.
        /// </summary>
        public override void UpdateValue(PieGaugeDefinition definition)
        {
            FillColorProperty.UpdateValue(definition.FillColor);
            SecondaryFillColorProperty.UpdateValue(definition.SecondaryFillColor);
            BorderColorProperty.UpdateValue(definition.BorderColor);
            BorderThicknessProperty.UpdateValue(definition.BorderThickness);
        }
    }
}
