using System.Windows.Input;

namespace Dratanor.Library.MVVM
{
    /// <summary>
    /// Handles commands routed to it; handled tells whether it knew the command.
    /// </summary>
    public interface ICommandSink
    {
        bool CanExecuteCommand(ICommand command, object parameter, out bool handled);

        void ExecuteCommand(ICommand command, object parameter, out bool handled);
    }
}
