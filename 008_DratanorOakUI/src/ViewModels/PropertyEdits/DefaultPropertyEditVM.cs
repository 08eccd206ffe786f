/*
 * Wraps any property edit view model of the same value type. Values the inner editor emits are
 * forwarded through this wrapper's own SetValueCommand, and UpdateValue passes new values down to
 * the inner editor.
 */
using System.Windows.Input;
using Dratanor.Library.Commands;
using Dratanor.Library.MVVM;

namespace Dratanor.Oak.UI.ViewModels.PropertyEdits
{
    /// <summary>
    /// Used to provide a consistent structure for <see cref="DefaultPropertyEditVM{T}"/>
    /// </summary>
    public abstract class DefaultPropertyEditVM :
    ViewModelBase
    {
    }

    public sealed class DefaultPropertyEditVM<TValue> :
    DefaultPropertyEditVM,
    IPropertyEditVM<TValue>
    {
        public DefaultPropertyEditVM(IPropertyEditVM<TValue> propertyEditVM)
        {
            Content = propertyEditVM
                    ?? throw new System.ArgumentNullException(nameof(propertyEditVM));
            // This replaces any command already set on the inner editor, so the owner must
            // subscribe through this wrapper's SetValueCommand.
            Content.SetValueCommand = new RelayCommand<TValue>(SetValue);
        }

        public IPropertyEditVM<TValue> Content { get; }

        /// <summary>
        /// Gets/sets a command to execute post setting value
        /// </summary>
        public ICommand? SetValueCommand { get; set; }

        private void SetValue(TValue value)
        {
            SetValueCommand?.Execute(value);
        }

        public void UpdateValue(TValue value)
        {
            // The value is delegated unchanged, and this wrapper keeps no copy of it.
            Content.UpdateValue(value);
        }
    }
}
