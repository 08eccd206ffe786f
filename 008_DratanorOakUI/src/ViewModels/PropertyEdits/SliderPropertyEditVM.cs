/*
 * View model for a slider-style numeric property editor: it holds the value plus its range and
 * step sizes, and sends each value the user sets to an externally assigned command. Values coming
 * from outside go through UpdateValue instead, which refreshes the view without running the
 * command.
 */
using System.Windows.Input;
using Dratanor.Library.MVVM;

namespace Dratanor.Oak.UI.ViewModels.PropertyEdits
{
    public sealed class SliderPropertyEditVM : ViewModelBase, IPropertyEditVM<double>
    {
        /// <summary>
        /// Defaults describe a 0 to 1 range, stepping 0.1 for large moves and 0.01 for small ones.
        /// </summary>
        private double _largeChange = 0.1;
        private double _maxValue = 1.0;
        private double _minValue;
        private double _smallChange = 0.01;
        private double _value;

        public SliderPropertyEditVM(double value)
        {
            this._value = value;
        }

        public double LargeChange
        {
            get => _largeChange;
            set => SetAndNotifyPropertyChanged(ref _largeChange, value);
        }

        public double MaxValue
        {
            get => _maxValue;
            set => SetAndNotifyPropertyChanged(ref _maxValue, value);
        }

        public double MinValue
        {
            get => _minValue;
            set => SetAndNotifyPropertyChanged(ref _minValue, value);
        }

        public ICommand SetValueCommand { get; set; }

        public double SmallChange
        {
            get => _smallChange;
            set => SetAndNotifyPropertyChanged(ref _smallChange, value);
        }

        public double Value
        {
            get => _value;
            set
            {
                SetAndNotifyPropertyChanged(ref _value, value);
                // Runs on every assignment, even one that leaves the value unchanged, and does
                // nothing while no command is assigned.
                SetValueCommand?.Execute(_value);
            }
        }

        public void UpdateValue(double value)
        {
            // Raises the Value notification but skips SetValueCommand, so an incoming value is not
            // sent back out.
            SetAndNotifyPropertyChanged(ref _value, value, nameof(Value));
        }
    }
}
