using System;
using System.Windows.Input;
using Dratanor.Library.Meta;
using Dratanor.Library.MVVM;

namespace Dratanor.Oak.UI.ViewModels
{
    /// <summary>
    /// One way of pasting offered by the paste special list: its command, name, tooltip and icon.
    /// </summary>
    public sealed class PasteOptionVM : ViewModelBase
    {
        public PasteOptionVM(ICommand command, string name, string tooltip, AbstractIcons icon)
        {
            Command = command ?? throw new ArgumentNullException(nameof(command));
            Name = name;
            Tooltip = tooltip;
            Icon = icon;
        }

        public ICommand Command { get; }

        public AbstractIcons Icon { get; }

        public string Name { get; }

        public string Tooltip { get; }
    }
}
