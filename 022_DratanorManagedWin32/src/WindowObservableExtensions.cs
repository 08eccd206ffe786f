/*
 * Operators that filter a stream of raw window messages by message id and decode each match's
 * wParam and lParam into a typed event. Each operator is a Where on the id followed by a Select,
 * and nothing is kept between events.
 */
namespace Dratanor.ManagedWin32;

using System;
using System.Drawing;
using System.Reactive.Linq;
using System.Runtime.InteropServices;

public static class WindowObservableExtensions
{
    public static IObservable<WindowActivateEvent> Activate(this IObservable<IWindowEvent> observable)
    {
        // Only the low 16 bits of wParam form the state; for example 0x00200002 becomes 2,
        // ClickActivate, and the high word is discarded.
        return observable.Where(x => x.Message == Win32.WM.ACTIVATE)
            .Select(x => new WindowActivateEvent(x.Hwnd, (WindowActivateEventType)((int)x.WParam & 65535)));
    }

    public static IObservable<DpiChangedEvent> DpiChanged(this IObservable<IWindowEvent> observable)
    {
        return observable.Where(x => x.Message == Win32.WM.DPICHANGED)
            .Select(x =>
            {
                var wp = (int)x.WParam;
                // Masking with -65536 keeps the high word, and the uint cast makes the shift
                // logical so a set top bit is not sign-extended; wParam 0x00900078 yields dpiY 144
                // and dpiX 120.
                var dpiY = (uint)(wp & -65536) >> 16;
                var dpiX = (uint)(wp & 65535);
                // lParam points to a native RECT, which is copied out and converted to a
                // Rectangle.
                var bounds = (Rectangle)Marshal.PtrToStructure<Win32.RECT>(x.LParam);

                return new DpiChangedEvent(x.Hwnd, dpiX, dpiY, bounds);
            });
    }

    public static IObservable<SizeEvent> OnSizeMessage(this IObservable<IWindowEvent> observable)
    {
        return observable.Where(x => x.Message == Win32.WM.SIZE)
            .Select(x =>
            {
                var lp = (int) x.LParam;
                // Same split as in DpiChanged: lParam 0x01E00280 gives height 480 from the high
                // word and width 640 from the low word.
                var height = (uint)(lp & -65536) >> 16;
                var width = (uint)(lp & 65535);

                // wParam is passed on unchanged as the resize type.
                return new SizeEvent(x.Hwnd, width, height, (int)x.WParam);
            });
    }

    public static IObservable<WindowPosChangedEvent> OnWindowPosChanged(this IObservable<IWindowEvent> observable)
    {
        return observable
            .Where(x => x.Message == Win32.WM.WINDOWPOSCHANGED)
            .Select(Parse);


        WindowPosChangedEvent Parse(IWindowEvent windowEvent)
        {
            // Reads the WINDOWPOS that lParam points to; only its position and size reach the
            // event, and its other fields are dropped.
            var windowPos = Win32.WINDOWPOS.FromMessage(windowEvent.LParam);
            return new WindowPosChangedEvent(windowEvent.Hwnd, windowPos.x, windowPos.y, windowPos.cx, windowPos.cy);
        }
    }
}
