using System.Reactive.Disposables;
using System.Reactive.Linq;

namespace Dratanor.Events;

/// <summary>
/// Turns an event into an observable of its arguments.
/// </summary>
public static class EventObservable
{
    /// <summary>
    /// Each observer gets its own strong subscription, removed when the observer is disposed.
    /// </summary>
    public static IObservable<TArgs> From<TSender, TArgs>(this IEvent<TSender, TArgs> @event) =>
        Observable.Create<TArgs>(observer =>
        {
            EventCallback<TSender, TArgs> callback = (_, args) => observer.OnNext(args);
            @event.Add(callback, weak: false);
            return Disposable.Create(() => @event.Remove(callback));
        });
}
