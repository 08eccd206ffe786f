/*
 * Exposes three editors for a DateTimeFormatModifier: its localization, its date-time pattern and
 * whether numbers are converted. Each editor's SetValueCommand is built with ChangeCommand around
 * a With... call, so an edit yields a new modifier with only that setting replaced.
 * UpdateFromModifier refreshes all three editors from a later modifier, and the pattern editor
 * also receives the modifier result.
 */
using Dratanor.Data.Localization;
using Dratanor.Data.Parsing;
using Dratanor.Data.TextRendering;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes.Observers;
using Dratanor.Oak.UI.ViewModels.PropertyEdits;

namespace Dratanor.Oak.UI.ViewModels.Modifiers
{
    public sealed class DateTimeFormatModifierVM : ModifierImmutableBaseVM<DateTimeFormatModifier>
    {
        public DateTimeFormatModifierVM(DateTimeFormatModifier modifier, Core.DocumentModel.IPageObject pageObject, IModifierUtilities modifierUtilities) : base(modifier)
        {
            // The localization can be left Automatic or set Manual. The inner editor starts from
            // the current value and is given the utilities' localization info provider.
            LocalizationProperty = new PropertyModeEditVM<LocalizationInfo>(modifier.Localization, new LocalizationInfoPropertyEditVM(modifierUtilities.LocalizationInfoProvider, modifier.Localization.Value), Dratanor.Dynamic.Settings.SettingMode.Automatic, Dratanor.Dynamic.Settings.SettingMode.Manual)
            {
                SetValueCommand = ChangeCommand((DateTimeFormatModifier m, ModableValue<LocalizationInfo> v) => m.WithLocalization(v))
            };
            // The pattern editor takes the whole modifier and the page object, plus a preset
            // generator and an invariant text renderer. It offers the same two modes as the
            // localization editor.
            PatternProperty = new DateTimePatternPropertyEditVM(modifier, pageObject, modifierUtilities.PresetGenerator, new DateTimeInvariantTextRenderer(), Dratanor.Dynamic.Settings.SettingMode.Automatic, Dratanor.Dynamic.Settings.SettingMode.Manual)
            {
                SetValueCommand = ChangeCommand((DateTimeFormatModifier m, ModableValue<string> v) => m.WithPattern(v))
            };
            // ConvertNumbers is a plain bool with no mode, so its editor is wrapped in a
            // DefaultPropertyEditVM.
            var childVM = new BoolPropertyEditVM(modifier.ConvertNumbers);
            ConvertNumbersProperty = new DefaultPropertyEditVM<bool>(childVM)
            {
                SetValueCommand = ChangeCommand((DateTimeFormatModifier m, bool v) => m.WithConvertNumbers(v))
            };
        }

        public DefaultPropertyEditVM<bool> ConvertNumbersProperty { get; }

        public PropertyModeEditVM<LocalizationInfo> LocalizationProperty { get; }

        public DateTimePatternPropertyEditVM PatternProperty { get; }

        protected override void UpdateFromModifier(DateTimeFormatModifier modifier, IModifierResult modifierResult)
        {
            PatternProperty.UpdateValue(modifier, modifierResult);
            ConvertNumbersProperty.UpdateValue(modifier.ConvertNumbers);
            LocalizationProperty.UpdateValue(modifier.Localization);
        }
    }
}
