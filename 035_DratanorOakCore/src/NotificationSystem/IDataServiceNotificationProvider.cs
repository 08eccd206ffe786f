/*
 * Returns an observable stream of immutable notification lists for one page object key.
 */
namespace Dratanor.Oak.Core.NotificationSystem;

using System;
using System.Collections.Immutable;
using Dratanor.Oak.Core.DocumentModel;

public interface IDataServiceNotificationProvider
{
    IObservable<ImmutableList<IPageObjectNotification>> GetNotifications(PageObjectKey pageObjectKey);
}
