/*
 * Buffers notifications until a consumer drains them. Push appends a notification and emits on
 * Signal, and Pull hands back everything queued and resets the buffer to empty. The signal is a
 * BehaviorSubject, so a new subscriber is notified at once and should Pull.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Dratanor.Foundation;

namespace Dratanor.Oak.Core.NotificationSystem;

public class AppNotificationSource : IAppNotificationSource
{
  private FunctionalList<AppNotification> _notifications = FunctionalList<AppNotification>.Empty;

  private BehaviorSubject<Unit> _signal = new(default);

  public IObservable<Unit> Signal => _signal.AsObservable();

  public FunctionalList<AppNotification> Pull()
  {
    var current = _notifications;
    _notifications = FunctionalList<AppNotification>.Empty;
    return current;
  }

  public void Push(AppNotification notification)
  {
    _notifications = _notifications.Add(notification);
    _signal.OnNext(Unit.Default);
  }
}
