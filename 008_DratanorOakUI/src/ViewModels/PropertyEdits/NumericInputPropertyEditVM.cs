using System;
using System.Windows.Input;
using Dratanor.Library.Meta;
using Dratanor.Library.MVVM;
using Dratanor.Library.Serializable;
using Dratanor.UI.WpfControls;

namespace Dratanor.Oak.UI.ViewModels.PropertyEdits
{
    /// <summary>
    /// Edits a number with a unit hint (such as points or a percentage) through a numeric input
    /// whose controller steps, reads and prints the value; each change is sent through
    /// SetValueCommand.
    /// </summary>
    public sealed class NumericInputPropertyEditVM : ViewModelBase, IPropertyEditVM<DoubleT>
    {
        private DoubleT _value;

        public NumericInputPropertyEditVM(DoubleT value, string name, INumericInputController controller)
        {
            _value = value;
            Name = name;
            Controller = controller ?? throw new ArgumentNullException(nameof(controller));
        }

        public INumericInputController Controller { get; }

        public AbstractIcons Icon { get; set; }

        public string Name { get; }

        public ICommand SetValueCommand { get; set; }

        public DoubleT Value
        {
            get => _value;
            set
            {
                SetAndNotifyPropertyChanged(ref _value, value);
                SetValueCommand?.Execute(_value);
            }
        }

        public void UpdateValue(DoubleT value)
        {
            SetAndNotifyPropertyChanged(ref _value, value, nameof(Value));
        }
    }
}
