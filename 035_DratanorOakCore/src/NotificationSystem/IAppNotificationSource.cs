namespace Dratanor.Oak.Core.NotificationSystem;

using System;
using System.Reactive;
using Dratanor.Foundation;

/// <summary>
/// Provides asynchronous message passing between threads.
/// </summary>
public interface IAppNotificationSource
{
    /// <summary>
    /// Signal only says that notifications are waiting; the notifications themselves are fetched
    /// with Pull.
    /// </summary>
    IObservable<Unit> Signal { get; }
    
    FunctionalList<AppNotification> Pull();
    void Push(AppNotification notification);
}
