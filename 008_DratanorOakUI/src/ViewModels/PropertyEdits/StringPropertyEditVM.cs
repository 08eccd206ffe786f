/*
 * Holds a text for a two-way editor. Setting Value from the view sends it through SetValueCommand,
 * while UpdateValue only refreshes the shown text.
 */
using System.Windows.Input;
using Dratanor.Library.MVVM;

namespace Dratanor.Oak.UI.ViewModels.PropertyEdits
{
    /// <summary>
    /// Edits a text; each change is sent through SetValueCommand.
    /// </summary>
    public sealed class StringPropertyEditVM : ViewModelBase, IPropertyEditVM<string>
    {
        private string _value;

        public StringPropertyEditVM(string value)
        {
            _value = value;
        }

        public ICommand SetValueCommand { get; set; }

        public string Value
        {
            get => _value;
            set
            {
                SetAndNotifyPropertyChanged(ref _value, value);
                // Null is sent as given, and an unchanged text is sent again.
                SetValueCommand?.Execute(_value);
            }
        }

        public void UpdateValue(string value)
        {
            SetAndNotifyPropertyChanged(ref _value, value, nameof(Value));
        }
    }
}
