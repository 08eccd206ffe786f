/*
 * Connectable observable that fans hook callbacks out to subscribers while running them under the
 * thread DPI awareness that was current when the observable was built. Subscribe only adds to an
 * immutable observer list, and nothing is hooked until Connect creates a RawWindowsHook wired to
 * Process. Each callback then switches the thread's awareness, calls the observers in subscription
 * order, and restores the previous awareness.
 */
namespace Dratanor.ManagedWin32;

using System;
using System.Collections.Immutable;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Subjects;

internal class Win32HookObservableWindows10 : IConnectableObservable<HookArgs>
{
    private readonly IntPtr _hMod;
    private readonly Win32.HookType _hookType;
    /// <summary>
    /// Captured once in the constructor, so the observable must be built on the thread whose DPI
    /// awareness observers are meant to run under.
    /// </summary>
    private readonly Win32.DPI_AWARENESS _threadDpiAwareness;
    private readonly int _threadId;
    /// <summary>
    /// The list is replaced on every subscribe and unsubscribe, so the foreach in Process walks a
    /// snapshot even if an observer unsubscribes during delivery.
    /// </summary>
    private ImmutableList<IObserver<HookArgs>> _observers = ImmutableList<IObserver<HookArgs>>.Empty;

    public Win32HookObservableWindows10(Win32.HookType hookType, IntPtr hMod, int threadId)
    {
        _threadDpiAwareness = Win32.GetThreadDpiAwareness();
        _hookType = hookType;
        _hMod = hMod;
        _threadId = threadId;
    }

    private void Process(HookArgs args)
    {
        var origThreadDpiAwareness = Win32.GetThreadDpiAwareness();
        Win32.SetThreadDpiAwareness(_threadDpiAwareness);
        try
        {
            foreach (var observer in _observers)
            {
                observer.OnNext(args);
            }
        }
        finally
        {
            // Runs even when an observer throws, so the calling thread does not keep the borrowed
            // awareness.
            Win32.SetThreadDpiAwareness(origThreadDpiAwareness);
        }
    }

    private void Unsubscribe(IObserver<HookArgs> observer)
    {
        _observers = _observers.Remove(observer);
    }

    public IDisposable Connect()
    {
        return new RawWindowsHook(_hookType, _hMod, _threadId, Process);
    }

    public IDisposable Subscribe(IObserver<HookArgs> observer)
    {
        _observers = _observers.Add(observer);
        // Disposing the result calls Unsubscribe with this observer; ImmutableList.Remove drops
        // only the first equal entry, so an observer subscribed twice receives each event twice
        // until both subscriptions are disposed.
        return Disposable.Create(observer, Unsubscribe);
    }
}
