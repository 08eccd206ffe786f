using System;
using System.Windows.Input;
using Dratanor.Library.Meta;
using Dratanor.Library.MVVM;
using Dratanor.Library.Serializable;
using Dratanor.UI.WpfControls;

namespace Dratanor.Oak.UI.ViewModels.PropertyEdits
{
    /// <summary>
    /// Edits a plain number through a numeric input whose controller steps, reads and prints it (in
    /// the controller's unit); the input works on the number as a <see cref="DoubleT"/>, and each
    /// change sends the plain number through SetValueCommand.
    /// </summary>
    public sealed class NumericInputDoublePropertyEditVM : ViewModelBase, IPropertyEditVM<double>
    {
        private DoubleT _value;

        public NumericInputDoublePropertyEditVM(double value, string name, INumericInputController controller)
        {
            _value = new DoubleT(value);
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
                SetValueCommand?.Execute(_value.Value);
            }
        }

        public void UpdateValue(double value)
        {
            SetAndNotifyPropertyChanged(ref _value, new DoubleT(value), nameof(Value));
        }
    }
}
