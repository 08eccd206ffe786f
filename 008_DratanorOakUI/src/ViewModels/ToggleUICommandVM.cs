/*
 * Adds a checked state to UICommandVM for toggle-style commands. IsChecked is a plain notifying
 * property that nothing here links to the command, so its owner must set it.
 */
using Dratanor.Library.Serializable.Meta;
using System.Windows.Input;

namespace Dratanor.Oak.UI.ViewModels
{
    public class ToggleUICommandVM : UICommandVM
    {
        private bool _isChecked;

        public ToggleUICommandVM(ICommand command, object commandParameter, Name name, Icon icon) : base(command, commandParameter, name, icon) { }

        public ToggleUICommandVM(ICommand command, Name name, Icon icon) : base(command, name, icon) { }

        public bool IsChecked
        {
            get => _isChecked;
            set => SetAndNotifyPropertyChanged(ref _isChecked, value);
        }
    }
}
