/*
 * Exposes a command to add a template source, whether adding is supported, and an Added event
 * carrying AddedSourceEventArgs.
 */
using Dratanor.Events;
using System.Windows.Input;

namespace Dratanor.Oak.UI.ViewModels
{
    public interface IAddTemplateSourceFacade
    {
        ICommand AddCommand { get; }
        bool IsSupported { get; }
        IEvent<IAddTemplateSourceFacade, AddedSourceEventArgs> Added { get; }
    }
}
