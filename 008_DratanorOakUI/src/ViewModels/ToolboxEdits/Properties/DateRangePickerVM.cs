using System;
using Dratanor.Library.MVVM;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties
{
    /// <summary>
    /// Picks a date range: shows the range its source publishes and sends a range the user picks
    /// back to the source, start and end together.
    /// </summary>
    public sealed class DateRangePickerVM : ViewModelBase, IDisposable
    {
        private readonly IDateRangePropertySource _source;
        private readonly IDisposable _subscription;
        private DateTime _end;
        private DayOfWeek _firstDayOfTheWeek;
        private DateTime _start;

        public DateRangePickerVM(IDateRangePropertySource source)
        {
            _source = source ?? throw new ArgumentNullException(nameof(source));
            _subscription = _source.Observable.Subscribe(OnRangeFromSource);
        }

        public DateTime End
        {
            get => _end;
            set
            {
                if (SetAndNotifyPropertyChanged(ref _end, value))
                {
                    _source.SetRange(_start, _end);
                }
            }
        }

        public DayOfWeek FirstDayOfTheWeek
        {
            get => _firstDayOfTheWeek;
            private set => SetAndNotifyPropertyChanged(ref _firstDayOfTheWeek, value);
        }

        public DateTime Start
        {
            get => _start;
            set
            {
                if (SetAndNotifyPropertyChanged(ref _start, value))
                {
                    _source.SetRange(_start, _end);
                }
            }
        }

        public void Dispose()
        {
            _subscription.Dispose();
        }

        /// <summary>
        /// Writes the fields directly so a range from the source is not sent back to it.
        /// </summary>
        private void OnRangeFromSource((DateTime start, DateTime end, DayOfWeek firstDayOfTheWeek) range)
        {
            SetAndNotifyPropertyChanged(ref _start, range.start, nameof(Start));
            SetAndNotifyPropertyChanged(ref _end, range.end, nameof(End));
            FirstDayOfTheWeek = range.firstDayOfTheWeek;
        }
    }
}
