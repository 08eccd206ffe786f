/*
 * Pairs an ICommand with display state a view can bind to: icon, name, tooltip and visibility.
 * Each of these raises a change notification through the base class when it is set, while the
 * command itself is fixed at construction.
 */
using Dratanor.Library.Meta;
using Dratanor.Library.MVVM;
using System;
using System.Windows.Input;

namespace Dratanor.Oak.UI.ViewModels
{
    public class CommandVM : ViewModelBase
    {
        private AbstractIcons _icon;
        private bool _isVisible;
        private string _name;
        private string _tooltip;

        [Obsolete]
        public CommandVM(ICommand command)
        {
            // A null command is rejected up front. New instances start visible, and icon, name and
            // tooltip keep their defaults until assigned.
            if (command == null) throw new ArgumentNullException("command");

            Command = command;
            _isVisible = true;
        }

        public string AutomationId { get; }
        public ICommand Command { get; }

        public AbstractIcons Icon
        {
            get => _icon;
            set => SetAndNotifyPropertyChanged(ref _icon, value);
        }

        public bool IsVisible
        {
            get => _isVisible;
            set => SetAndNotifyPropertyChanged(ref _isVisible, value);
        }

        public string Name
        {
            get => _name;
            set => SetAndNotifyPropertyChanged(ref _name, value);
        }

        public string Tooltip
        {
            get => _tooltip;
            set => SetAndNotifyPropertyChanged(ref _tooltip, value);
        }
    }
}
