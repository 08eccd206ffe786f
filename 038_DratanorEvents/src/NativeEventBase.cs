using System.Reflection;

namespace Dratanor.Events;

/// <summary>
/// Presents a .NET event, given by its add and remove accessors, as an <see cref="IEvent{TSender,TArgs}"/>:
/// each added callback is hooked to it through a handler of its own delegate type.
/// </summary>
public abstract class NativeEventBase<TSender, TArgs, THandler> : IEvent<TSender, TArgs>
    where THandler : Delegate
{
    private static readonly MethodInfo InvokeMethod = typeof(Action<object, TArgs>).GetMethod(nameof(Action.Invoke));

    private readonly Lock _lock = new();
    private readonly List<(CallbackReference<TSender, TArgs> Callback, THandler Handler)> _handlers = new();
    private readonly Action<THandler> _subscribe;
    private readonly Action<THandler> _unsubscribe;

    protected NativeEventBase(Action<THandler> subscribe, Action<THandler> unsubscribe)
    {
        _subscribe = subscribe ?? throw new ArgumentNullException(nameof(subscribe));
        _unsubscribe = unsubscribe ?? throw new ArgumentNullException(nameof(unsubscribe));
    }

    public void Add(EventCallback<TSender, TArgs> callback, bool weak)
    {
        var reference = new CallbackReference<TSender, TArgs>(callback, weak);
        Action<object, TArgs> invoke = (sender, args) =>
        {
            var target = reference.Target;
            if (target != null) target((TSender)sender, args);
            // A weakly held callback that was collected is unhooked from the .NET event.
            else Detach(x => x == reference);
        };
        var handler = (THandler)Delegate.CreateDelegate(typeof(THandler), invoke, InvokeMethod);
        lock (_lock) _handlers.Add((reference, handler));
        _subscribe(handler);
    }

    public void Remove(EventCallback<TSender, TArgs> callback) => Detach(x => x.Holds(callback));

    private void Detach(Predicate<CallbackReference<TSender, TArgs>> match)
    {
        THandler handler;
        lock (_lock)
        {
            int index = _handlers.FindLastIndex(x => match(x.Callback));
            if (index < 0) return;
            handler = _handlers[index].Handler;
            _handlers.RemoveAt(index);
        }

        _unsubscribe(handler);
    }
}
