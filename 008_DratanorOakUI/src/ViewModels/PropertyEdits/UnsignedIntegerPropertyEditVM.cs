using System;
using System.Windows.Input;
using Dratanor.Library.MVVM;

namespace Dratanor.Oak.UI.ViewModels.PropertyEdits
{
    /// <summary>
    /// Edits a whole number of zero or more within MinValue and MaxValue. A value typed outside the
    /// range is clamped before it is sent through SetValueCommand.
    /// </summary>
    public sealed class UnsignedIntegerPropertyEditVM : ViewModelBase, IPropertyEditVM<uint>
    {
        private uint _maxValue = uint.MaxValue;
        private uint _minValue = uint.MinValue;
        private uint _value;

        public UnsignedIntegerPropertyEditVM(uint value)
        {
            _value = value;
        }

        public uint MaxValue
        {
            get => _maxValue;
            set => SetAndNotifyPropertyChanged(ref _maxValue, value);
        }

        public uint MinValue
        {
            get => _minValue;
            set => SetAndNotifyPropertyChanged(ref _minValue, value);
        }

        public ICommand SetValueCommand { get; set; }

        public uint Value
        {
            get => _value;
            set
            {
                SetAndNotifyPropertyChanged(ref _value, Math.Clamp(value, MinValue, MaxValue));
                SetValueCommand?.Execute(_value);
            }
        }

        public void UpdateValue(uint value)
        {
            SetAndNotifyPropertyChanged(ref _value, value, nameof(Value));
        }
    }
}
