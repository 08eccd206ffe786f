/*
 * Holds a date for a two-way editor. Setting Value from the view sends it through SetValueCommand,
 * while UpdateValue only refreshes the shown date.
 */
using System;
using System.Windows.Input;
using Dratanor.Library.MVVM;

namespace Dratanor.Oak.UI.ViewModels.PropertyEdits
{
    /// <summary>
    /// Edits a date; each change is sent through SetValueCommand.
    /// </summary>
    public sealed class DatePropertyEditVM : ViewModelBase, IPropertyEditVM<DateTime>
    {
        private DateTime _value;

        public DatePropertyEditVM(DateTime value)
        {
            _value = value;
        }

        public ICommand SetValueCommand { get; set; }

        public DateTime Value
        {
            get => _value;
            set
            {
                SetAndNotifyPropertyChanged(ref _value, value);
                SetValueCommand?.Execute(_value);
            }
        }

        public void UpdateValue(DateTime value)
        {
            // The property name is passed because the change is raised from outside the Value
            // setter; without it, bound views would not refresh.
            SetAndNotifyPropertyChanged(ref _value, value, nameof(Value));
        }
    }
}
