/*
 * Exposes, for each PageObjectKey, an observable of immutable notification lists for that page
 * object.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.NotificationSystem;

namespace Dratanor.Oak.Core.Services;

public interface IPageObjectNotificationProvider
{
    IObservable<ImmutableList<IPageObjectNotification>> Notifications(PageObjectKey pageObjectKey);
}
