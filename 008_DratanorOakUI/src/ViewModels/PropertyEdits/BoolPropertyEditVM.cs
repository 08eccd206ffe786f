/*
 * Holds a flag for a two-way editor. The view's Value setter sends each change upward, while
 * UpdateValue shows a value set elsewhere without sending it.
 */
using System.Windows.Input;
using Dratanor.Library.MVVM;

namespace Dratanor.Oak.UI.ViewModels.PropertyEdits
{
    /// <summary>
    /// Edits a yes/no setting; each change is sent through SetValueCommand.
    /// </summary>
    public sealed class BoolPropertyEditVM : ViewModelBase, IPropertyEditVM<bool>
    {
        private bool _value;

        public BoolPropertyEditVM(bool value)
        {
            _value = value;
        }

        public ICommand SetValueCommand { get; set; }

        public bool Value
        {
            get => _value;
            set
            {
                SetAndNotifyPropertyChanged(ref _value, value);
                // The value is sent even when it equals the old one.
                SetValueCommand?.Execute(_value);
            }
        }

        public void UpdateValue(bool value)
        {
            SetAndNotifyPropertyChanged(ref _value, value, nameof(Value));
        }
    }
}
