/*
 * Shows one date/time format preset as text. The constructor formats the current time with the
 * preset's format and the given locale, and UpdateValue reformats a supplied time and raises a
 * change notification for FormattedOutput.
 */
using System;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.DocumentManagers;

namespace Dratanor.Oak.UI.ViewModels.PropertyEdits
{
    public class DateTimeFormatPresetVM : ViewModelBase
    {
        private readonly IFormatProvider _formatProvider;
        private readonly DateTimeFormatPreset _preset;
        private string _formattedOutput;

        public DateTimeFormatPresetVM(DateTimeFormatPreset preset, IFormatProvider locale)
        {
            _preset = preset;
            // preset must be non-null, because its Format is read here before any check.
            _formattedOutput = DateTime.Now.ToString(preset.Format, locale);
            _formatProvider = locale ?? throw new ArgumentNullException(nameof(locale));
        }

        public string FormattedOutput
        {
            get { return _formattedOutput; }
        }

        public DateTimeFormatPreset Preset
        {
            get { return _preset; }
        }

        internal void UpdateValue(DateTime dateTime)
        {
            _formattedOutput = dateTime.ToString(_preset.Format, _formatProvider);
            OnPropertyChanged(nameof(FormattedOutput));
        }
    }
}
