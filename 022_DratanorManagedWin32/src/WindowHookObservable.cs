/*
 * Turns a WH_CALLWNDPROC hook into a stream of window events. The constructor accepts only that
 * hook type and shares the underlying connectable hook observable through RefCount, so the hook is
 * connected on the first subscription and disposed after the last one ends. Each callback's lParam
 * is read as a CWPSTRUCT and mapped into a WindowEvent that also carries the callback's handler.
 */
namespace Dratanor.ManagedWin32;

using System;
using System.Reactive.Linq;
using System.Runtime.InteropServices;

public class WindowHookObservable : IObservable<IWindowEvent>
{
    private readonly IObservable<IWindowEvent> _observable;

    public WindowHookObservable(HookOptions options)
    {
        // A missing HookType defaults to WH_CALLWNDPROC; any other value is rejected on the next
        // line because Transform always reads lParam as a CWPSTRUCT.
        var hookType = (Win32.HookType)(options.HookType.HasValue ? options.HookType.Value : (int)Win32.HookType.WH_CALLWNDPROC);
        if (hookType != Win32.HookType.WH_CALLWNDPROC)
            throw new ArgumentException("Only WH_CALLWNDPROC is supported.", nameof(options));
        _observable = Win32HookObservable.Create(hookType, options.HMod, options.ThreadId)
            .RefCount()
            .Select(Transform);
    }

    private WindowEvent Transform(HookArgs arg)
    {
        // Copies the structure that arg.LParam points to into a managed value before its fields
        // are read.
        var cwpstruct = (Win32.CWPSTRUCT)Marshal.PtrToStructure(arg.LParam, typeof(Win32.CWPSTRUCT));
        return new WindowEvent(cwpstruct.hwnd, (Win32.WM)(uint)cwpstruct.message, cwpstruct.wparam, cwpstruct.lparam, arg.Handler);
    }

    public IDisposable Subscribe(IObserver<IWindowEvent> observer)
    {
        return _observable.Subscribe(observer);
    }
}
