/*
 * Builds the paragraph style editor's seven properties, each a mode editor that pairs the
 * modifier's modable value with an inner editor seeded from that value's Value. The inner editors
 * differ in kind: an alignment picker, an enum picker for bullet style, a boolean for wrap,
 * integer and number spinners for list level and hanging indentation, and numeric inputs driven by
 * input controllers for paragraph spacing and line height. Each SetValueCommand receives a whole
 * ModableValue, so mode and value reach the With method together. UpdateFromModifier pushes the
 * modifier's current values back into every property.
 */
using Dratanor.Dynamic.Settings;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Meta;
using Dratanor.Library.Serializable;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes.Observers;
using Dratanor.Oak.UI.Controls;
using Dratanor.Oak.UI.ViewModels.PropertyEdits;
using Dratanor.UI.WpfControls;

namespace Dratanor.Oak.UI.ViewModels.Modifiers
{
    /// <summary>
    /// Paragraph style editor. Each property can be Manual or Inherit, and every edit returns a new
    /// modifier through the matching With method.
    /// </summary>
    public sealed class ParagraphStyleModifierVM : ModifierImmutableBaseVM<ParagraphStyleModifier>
    {
        public PropertyModeEditVM<HorizontalAlignment> AlignmentProperty { get; }

        public PropertyModeEditVM<BulletStyle> BulletStyleProperty { get; }

        public PropertyModeEditVM<bool> WrapProperty { get; }

        public PropertyModeEditVM<int> IndentProperty { get; }

        public PropertyModeEditVM<double> BulletSpacingProperty { get; }

        public PropertyModeEditVM<double> ParagraphSpacingProperty { get; }

        public PropertyModeEditVM<DoubleT> LineHeightProperty { get; }

        public ParagraphStyleModifierVM(ParagraphStyleModifier modifier) : base(modifier)
        {
            // The mode editor receives the full modable value for its mode, while the inner
            // alignment editor only sees the plain value.
            AlignmentProperty = new PropertyModeEditVM<HorizontalAlignment>(modifier.Alignment,
                new TextAlignmentPropertyEditVM(modifier.Alignment.Value), new[] { SettingMode.Manual, SettingMode.Inherit })
            {
                // The command is typed to ModableValue rather than the bare enum, so a mode switch
                // and a value change both go through the same WithAlignment call.
                SetValueCommand = this.ChangeCommand<ModableValue<HorizontalAlignment>>(
                    (m, v) => m.WithAlignment(v)),
            };
            BulletStyleProperty = new PropertyModeEditVM<BulletStyle>(modifier.BulletStyle,
                new EnumPropertyEditVM<BulletStyle>(modifier.BulletStyle.Value), new[] { SettingMode.Manual, SettingMode.Inherit })
            {
                SetValueCommand = this.ChangeCommand<ModableValue<BulletStyle>>(
                    (m, v) => m.WithBulletStyle(v)),
            };
            WrapProperty = new PropertyModeEditVM<bool>(modifier.Wrap,
                new BoolPropertyEditVM(modifier.Wrap.Value), new[] { SettingMode.Manual, SettingMode.Inherit })
            {
                SetValueCommand = this.ChangeCommand<ModableValue<bool>>((m, v) => m.WithWrap(v)),
            };
            // Indent level (the list level) runs from 0 to 20 in whole steps.
            var indentEdit = new IntegerPropertyEditVM(modifier.ListLevel.Value)
            {
                SmallChange = 1,
                MinValue = 0,
                MaxValue = 20,
            };

            // The bounds set above apply to the inner editor; the mode editor adds only the choice
            // between Manual and Inherit.
            IndentProperty = new PropertyModeEditVM<int>(modifier.ListLevel, indentEdit, new[] { SettingMode.Manual, SettingMode.Inherit })
            {
                SetValueCommand = this.ChangeCommand<ModableValue<int>>((m, v) => m.WithListLevel(v)),
            };

            // Bullet spacing (the hanging indentation between bullet and text) runs from 0 to 200
            // in steps of 1.
            var bulletSpacingEdit = new NumberPropertyEditVM(modifier.HangingIndentation.Value)
            {
                SmallChange = 1.0,
                MinValue = 0,
                MaxValue = 200,
            };

            BulletSpacingProperty = new PropertyModeEditVM<double>(modifier.HangingIndentation, bulletSpacingEdit, new[] { SettingMode.Manual, SettingMode.Inherit })
            {
                SetValueCommand = this.ChangeCommand<ModableValue<double>>((m, v) => m.WithHangingIndentation(v)),
            };

            // Paragraph spacing input steps by 1 point, or by 6 with the large step, and is
            // limited to 0 through 400 points.
            var pointInputController = new PointInputController(new PointInputSettings
            {
                Step = 1.0,
                LargeStep = 6.0,
                Minimum = 0,
                Maximum = 400.0,
            });

            // The label and icon are shown beside the numeric input.
            var paragraphSpacingVM =
                new NumericInputDoublePropertyEditVM(modifier.ParagraphSpacing.Value, "Paragraph spacing", pointInputController)
                {
                    Icon = AbstractIcons.ParagraphSpacing,
                };

            ParagraphSpacingProperty = new PropertyModeEditVM<double>(modifier.ParagraphSpacing, paragraphSpacingVM, new[] { SettingMode.Manual, SettingMode.Inherit })
            {
                SetValueCommand = this.ChangeCommand<ModableValue<double>>((m, v) => m.WithParagraphSpacing(v)),
            };

            // Line height accepts either points, from 0 to 1400 in steps of 1 or 6, or a
            // percentage, from 0 to 5 in steps of 0.01 or 0.1. Which unit applies is left to the
            // controller.
            var pointPercentageInputController = new PointPercentageInputController(new PointInputSettings
            {
                Step = 1.0,
                LargeStep = 6.0,
                Minimum = 0,
                Maximum = 1400.0,
            }, new PercentageInputSettings
            {
                Step = 0.01,
                LargeStep = 0.1,
                Minimum = 0.0,
                Maximum = 5.0,
            });

            // Line height is a DoubleT rather than a double, so it uses NumericInputPropertyEditVM
            // instead of the double editor used for paragraph spacing.
            var lineHeightVM =
                new NumericInputPropertyEditVM(modifier.LineHeight.Value, "Line height", pointPercentageInputController)
                {
                    Icon = AbstractIcons.Linespacing,
                };

            LineHeightProperty = new PropertyModeEditVM<DoubleT>(modifier.LineHeight, lineHeightVM, new[] { SettingMode.Manual, SettingMode.Inherit })
            {
                SetValueCommand = this.ChangeCommand<ModableValue<DoubleT>>((m, v) => m.WithLineHeight(v)),
            };
        }

        /// <summary>
        /// Refreshes all seven properties with the modifier's modable values, mode included; the
        /// modifier result is not used.
        /// </summary>
        protected override void UpdateFromModifier(ParagraphStyleModifier modifier, IModifierResult modifierResult)
        {
            AlignmentProperty.UpdateValue(modifier.Alignment);
            BulletStyleProperty.UpdateValue(modifier.BulletStyle);
            WrapProperty.UpdateValue(modifier.Wrap);
            IndentProperty.UpdateValue(modifier.ListLevel);
            BulletSpacingProperty.UpdateValue(modifier.HangingIndentation);
            ParagraphSpacingProperty.UpdateValue(modifier.ParagraphSpacing);
            LineHeightProperty.UpdateValue(modifier.LineHeight);
        }
    }
}
