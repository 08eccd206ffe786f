/*
 * Turns an event exposed through add and remove delegates into an observable.
 */
using System;
using System.Reactive.Joins;
using System.Reactive.Linq;

namespace Dratanor.Office.Modules
{
    public static class EventModule
    {
        public static IObservable<TOutput> FromEvent<THandler, TOutput>(
            Func<Action<TOutput>, THandler> conversion, 
            Action<THandler> addHandler, 
            Action<THandler> removeHandler)
        {
            // Attaching happens when the observable is subscribed and detaching when the
            // subscription ends. The immediate scheduler runs both on the calling thread, and any
            // exception they throw is rethrown in the form ExceptionWrapper gives it.
            return Observable.FromEvent(
                conversion,
                (x) => {
                    try {
                        addHandler(x);
                    }
                    catch (System.Exception exception) {
                        throw ExceptionWrapper.WrapException(exception);
                    }
                },
                (x) => {
                    try {
                        removeHandler(x);
                    }
                    catch (System.Exception exception) {
                        throw ExceptionWrapper.WrapException(exception);
                    }
                },
                System.Reactive.Concurrency.Scheduler.Immediate);
        }
    }
}
