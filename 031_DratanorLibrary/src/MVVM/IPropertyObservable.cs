using Dratanor.Events;

namespace Dratanor.Library.MVVM
{
    /// <summary>
    /// An object that reports changes of its properties through a weak-subscribable event.
    /// </summary>
    public interface IPropertyObservable
    {
        IEvent<object, PropertyObservableEventArgs> PropertyChanged { get; }
    }
}
