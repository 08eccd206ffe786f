using System.Windows.Input;
using Dratanor.Library.Serializable.Meta;

namespace Dratanor.UI.Interfaces
{
    /// <summary>
    /// A command as the interface shows it: what runs, with which parameter, under which name and
    /// icon.
    /// </summary>
    public interface IUICommand
    {
        ICommand Command { get; }

        object CommandParameter { get; }

        Name Name { get; }

        Icon Icon { get; }
    }
}
