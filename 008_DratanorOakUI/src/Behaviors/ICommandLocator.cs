/*
 * Exposes a live, observable list of command view models that bindings can follow.
 */
using System.Collections.ObjectModel;
using Dratanor.Oak.UI.ViewModels;

namespace Dratanor.Oak.UI.Behaviors;

public interface ICommandLocator
{
    ObservableCollection<CommandVM> Commands { get; }
}
