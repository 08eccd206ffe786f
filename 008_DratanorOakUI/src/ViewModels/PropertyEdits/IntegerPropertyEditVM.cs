/*
 * Holds an integer for a spin-box style editor, with bounds and step sizes the view can bind to.
 * Only user input through Value is clamped and sent; UpdateValue stores an incoming value as it
 * is.
 */
using System;
using System.Windows.Input;
using Dratanor.Library.MVVM;

namespace Dratanor.Oak.UI.ViewModels.PropertyEdits
{
    /// <summary>
    /// Edits a whole number within MinValue and MaxValue, stepping by SmallChange or LargeChange. A value
    /// typed outside the range is clamped before it is sent through SetValueCommand.
    /// </summary>
    public sealed class IntegerPropertyEditVM : ViewModelBase, IPropertyEditVM<int>
    {
        /// <summary>
        /// The defaults leave the full int range open, with steps of 1 and 10. Owners narrow them
        /// through the setters, as the decimal count editor does with 0 to 15.
        /// </summary>
        private int _largeChange = 10;
        private int _maxValue = int.MaxValue;
        private int _minValue = int.MinValue;
        private int _smallChange = 1;
        private int _value;

        public IntegerPropertyEditVM(int value)
        {
            _value = value;
        }

        public int LargeChange
        {
            get => _largeChange;
            set => SetAndNotifyPropertyChanged(ref _largeChange, value);
        }

        public int MaxValue
        {
            get => _maxValue;
            set => SetAndNotifyPropertyChanged(ref _maxValue, value);
        }

        public int MinValue
        {
            get => _minValue;
            set => SetAndNotifyPropertyChanged(ref _minValue, value);
        }

        public ICommand SetValueCommand { get; set; }

        public int SmallChange
        {
            get => _smallChange;
            set => SetAndNotifyPropertyChanged(ref _smallChange, value);
        }

        public int Value
        {
            get => _value;
            set
            {
                // With MinValue 0 and MaxValue 15, a typed 20 is stored and sent as 15. Math.Clamp
                // throws when MinValue exceeds MaxValue, so the bounds must stay ordered.
                SetAndNotifyPropertyChanged(ref _value, Math.Clamp(value, MinValue, MaxValue));
                SetValueCommand?.Execute(_value);
            }
        }

        public void UpdateValue(int value)
        {
            SetAndNotifyPropertyChanged(ref _value, value, nameof(Value));
        }
    }
}
