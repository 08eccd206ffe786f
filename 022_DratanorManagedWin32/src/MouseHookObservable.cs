namespace Dratanor.ManagedWin32;

using System;
using System.Reactive.Linq;
using System.Runtime.InteropServices;

/// <summary>
/// The mouse messages of a thread, from a mouse hook installed while anyone listens.
/// </summary>
public class MouseHookObservable : IObservable<IMouseEvent>
{
    private readonly IObservable<IMouseEvent> _observable;

    public MouseHookObservable(HookOptions options)
    {
        _observable = Win32HookObservable.Create(Win32.HookType.WH_MOUSE, options.HMod, options.ThreadId)
            .RefCount()
            .Select(Transform);
    }

    private static MouseEvent Transform(HookArgs arg)
    {
        var hookStruct = Marshal.PtrToStructure<Win32.MOUSEHOOKSTRUCT>(arg.LParam);
        return new MouseEvent(hookStruct.hwnd, (Win32.WM)(uint)arg.WParam, hookStruct.pt.X, hookStruct.pt.Y);
    }

    public IDisposable Subscribe(IObserver<IMouseEvent> observer) => _observable.Subscribe(observer);
}
