/*
 * View model for one date/time preset in a dropdown. It holds the preset and the renderer it is
 * given. UpdateValue stores the format of a sample date/time and renders a preview string of it
 * for a culture. Format and Preview stay at their defaults until UpdateValue has been called.
 */
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Data.TextRendering;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.DocumentManagers;
using System.Globalization;

namespace Dratanor.Oak.UI.ViewModels.PropertyEdits
{
    public sealed class DateTimePresetVM : ViewModelBase
    {
        private readonly DateTimePreset _preset;

        private readonly IDateTimeInvariantTextRenderer _renderer;

        /// <summary>
        /// This is replaced on each UpdateValue from the sample's format, and it has no change
        /// notification of its own.
        /// </summary>
        private DateTimeInvariantFormat _format;

        private string _preview;

        public DateTimePresetVM(DateTimePreset preset, IDateTimeInvariantTextRenderer renderer)
        {
            _preset = preset;
            _renderer = renderer;
        }

        public DateTimeInvariantFormat Format => _format;

        public DateTimePreset Preset => _preset;

        public string Preview
        {
            get => _preview;
            private set => SetAndNotifyPropertyChanged(ref _preview, value);
        }

        public void UpdateValue(DateTimeInvariant dateTime, CultureInfo culture)
        {
            _format = dateTime.Format;
            // Setting Preview raises a property change, so a bound preview text refreshes when the
            // culture or the sample changes.
            Preview = _renderer.Render(dateTime, culture);
        }
    }
}
