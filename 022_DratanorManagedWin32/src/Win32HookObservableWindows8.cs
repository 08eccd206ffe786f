/*
 * Connectable observable that relays hook callbacks to subscribers without touching thread DPI
 * awareness. Subscribers are kept in an immutable list that Subscribe and its returned disposable
 * swap out, and Connect installs a RawWindowsHook whose callback is Process.
 */
namespace Dratanor.ManagedWin32;

using System;
using System.Collections.Immutable;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Subjects;

internal class Win32HookObservableWindows8 : IConnectableObservable<HookArgs>
{
    private readonly IntPtr _hMod;
    private readonly Win32.HookType _hookType;
    private readonly int _threadId;
    private ImmutableList<IObserver<HookArgs>> _observers = ImmutableList<IObserver<HookArgs>>.Empty;

    public Win32HookObservableWindows8(Win32.HookType hookType, IntPtr hMod, int threadId)
    {
        _hookType = hookType;
        _hMod = hMod;
        _threadId = threadId;
    }

    /// <summary>
    /// The loop walks the list as it was when iteration started, so observers added or removed
    /// during delivery take effect from the next callback.
    /// </summary>
    private void Process(HookArgs args)
    {
        foreach (var observer in _observers)
        {
            observer.OnNext(args);
        }
    }

    private void Unsubscribe(IObserver<HookArgs> observer)
    {
        _observers = _observers.Remove(observer);
    }

    public IDisposable Connect()
    {
        // Each call installs a separate hook feeding Process, so connecting twice delivers every
        // event to the observers twice.
        return new RawWindowsHook(_hookType, _hMod, _threadId, Process);
    }

    public IDisposable Subscribe(IObserver<HookArgs> observer)
    {
        _observers = _observers.Add(observer);
        return Disposable.Create(observer, Unsubscribe);
    }
}
