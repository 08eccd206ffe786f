/*
 * Returns an observable of Unit, configured by a show delay.
 */
using System;
using System.Reactive;

namespace Dratanor.Oak.UI.Gizmos
{
    public interface IMouseMoveDelayService
    {
        IObservable<Unit> GetObservable(TimeSpan showDelay);
    }
}
