/*
 * Holds a double for a spin-box style editor, with bounds and steps the view can bind to. User
 * input through Value is clamped and sent; UpdateValue stores an incoming size unclamped and sends
 * nothing.
 */
using System;
using System.Windows.Input;
using Dratanor.Library.MVVM;

namespace Dratanor.Oak.UI.ViewModels.PropertyEdits
{
    /// <summary>
    /// Edits a size within MinValue and MaxValue, stepping by SmallChange or LargeChange. A value
    /// typed outside the range is clamped before it is sent through SetValueCommand.
    /// </summary>
    public sealed class SizePropertyEditVM : ViewModelBase, IPropertyEditVM<double>
    {
        private double _largeChange = 10.0;
        private double _maxValue = double.MaxValue;
        /// <summary>
        /// Unlike in the integer editor, the lower bound starts at 0, so negative sizes are cut off
        /// unless an owner lowers MinValue.
        /// </summary>
        private double _minValue = 0.0;
        private double _smallChange = 1.0;
        private double _value;

        public SizePropertyEditVM(double value)
        {
            _value = value;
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
                // With the defaults, a typed -5 is stored and sent as 0. Math.Clamp throws when
                // MinValue exceeds MaxValue, so the bounds must stay ordered.
                SetAndNotifyPropertyChanged(ref _value, Math.Clamp(value, MinValue, MaxValue));
                SetValueCommand?.Execute(_value);
            }
        }

        public void UpdateValue(double value)
        {
            SetAndNotifyPropertyChanged(ref _value, value, nameof(Value));
        }
    }
}
