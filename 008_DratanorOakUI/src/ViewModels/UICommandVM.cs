using System;
using System.Windows.Input;
using Dratanor.Library.MVVM;
using Dratanor.Library.Serializable.Meta;
using Dratanor.UI.Interfaces;

namespace Dratanor.Oak.UI.ViewModels
{
    /// <summary>
    /// A command as a button or menu shows it: what runs, with which parameter, under which name and
    /// icon.
    /// </summary>
    public class UICommandVM : ViewModelBase, IUICommand
    {
        public UICommandVM(ICommand command, object commandParameter, Name name, Icon icon)
        {
            Command = command ?? throw new ArgumentNullException(nameof(command));
            CommandParameter = commandParameter;
            Name = name ?? throw new ArgumentNullException(nameof(name));
            Icon = icon ?? throw new ArgumentNullException(nameof(icon));
        }

        public UICommandVM(ICommand command, Name name, Icon icon) : this(command, null, name, icon)
        {
        }

        public ICommand Command { get; }

        public object CommandParameter { get; }

        public Icon Icon { get; }

        public Name Name { get; }

        public string Tooltip { get; set; }
    }
}
