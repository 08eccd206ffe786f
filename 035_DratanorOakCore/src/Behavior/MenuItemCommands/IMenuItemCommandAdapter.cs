using Dratanor.Input;
using Dratanor.Library.Meta;
using System.Windows.Input;

namespace Dratanor.Oak.Core.Behavior.MenuItemCommands
{
    /// <summary>
    /// Describes a menu entry and builds the WPF command that runs the given command from it.
    /// </summary>
    public interface IMenuItemCommandAdapter<TCommand>
    {
        string Name { get; }

        AbstractIcons Icon { get; }

        Hotkey Hotkey { get; }

        ICommand CreateCommand(TCommand command);
    }
}
