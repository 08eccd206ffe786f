/*
 * A view model with change notification that exposes an ExecuteCommand.
 */
using System.ComponentModel;
using System.Windows.Input;
using Dratanor.Library.MVVM;

namespace Dratanor.Oak.UI.Interfaces
{
    public interface IExecutable : IViewModel, INotifyPropertyChanged
    {
        ICommand ExecuteCommand { get; }
    }
}
