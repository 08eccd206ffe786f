/*
 * A host whose RootItemChanged event carries data typed as object.
 */
using Dratanor.Events;
using Dratanor.Library.Events.EventArguments;

namespace Dratanor.Oak.UI.Interfaces
{
    public interface INavigationHost
    {
        IEvent<INavigationHost, DataEventArgs<object>> RootItemChanged { get; }
    }
}
