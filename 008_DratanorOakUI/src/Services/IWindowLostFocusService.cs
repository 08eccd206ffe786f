/*
 * Supplies window events from the ManagedWin32 layer as an observable stream.
 */
using Dratanor.ManagedWin32;
using System;

namespace Dratanor.Oak.UI.Services
{
    public interface IWindowLostFocusService
    {
        IObservable<IWindowEvent> GetObservable();
    }
}
