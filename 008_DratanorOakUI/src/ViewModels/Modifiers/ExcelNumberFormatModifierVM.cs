/*
 * Lets a number-format modifier be edited as a single format string. The constructor renders the
 * modifier's number format to text with CompositeNumberFormatParser. Each edit is parsed back
 * using the localization info captured at construction, then stored through WithNumberFormat.
 */
using Dratanor.Data.Localization;
using Dratanor.Data.NumberFormatting;
using Dratanor.Data.Parsing;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes.Observers;
using Dratanor.Oak.UI.ViewModels.PropertyEdits;

namespace Dratanor.Oak.UI.ViewModels.Modifiers
{
    public class ExcelNumberFormatModifierVM : ModifierImmutableBaseVM<ExcelNumberFormatModifier>
    {
        private readonly NumberFormatLocalizationInfo _localizationInfo;
        /// <summary>
        /// One parser instance serves both directions: rendering in the constructor and parsing in
        /// OnFormatPropertyChanged.
        /// </summary>
        private CompositeNumberFormatParser _parser = new CompositeNumberFormatParser();

        public ExcelNumberFormatModifierVM(ExcelNumberFormatModifier modifier) : base(modifier)
        {
            _localizationInfo = modifier.NumberFormat.LocalizationInfo;
            var formatString = _parser.ToFormatString(modifier.NumberFormat);
            FormatProperty = new StringPropertyEditVM(formatString)
            {
                SetValueCommand = ChangeCommand<string>(OnFormatPropertyChanged)
            };
        }

        public StringPropertyEditVM FormatProperty { get; }

        private ExcelNumberFormatModifier OnFormatPropertyChanged(ExcelNumberFormatModifier modifier, string format)
        {
            CompositeNumberFormat numberFormat = _parser.Parse(format, _localizationInfo);

            return modifier.WithNumberFormat(numberFormat);
        }

        /// <summary>
        /// Leaves the format text as it is when a new modifier arrives.
        /// </summary>
        protected override void UpdateFromModifier(ExcelNumberFormatModifier modifier, IModifierResult modifierResult)
        {
        }
    }
}
