/*
 * Collects page-object notifications in an immutable list. ReportNotification leaves the current
 * instance untouched and returns a new collection with the notification appended. Callers must
 * keep the returned value, or the report is lost. ToResult returns the notifications in the order
 * they were reported.
 */
using System;
using System.Collections.Immutable;
using Dratanor.Oak.Core.NotificationSystem;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public class PageObjectModifierNotificationCollection : IPageObjectNotificationCollection
    {
        private readonly ImmutableList<IPageObjectNotification> _notifications;

        public PageObjectModifierNotificationCollection() : this(ImmutableList<IPageObjectNotification>.Empty)
        {

        }

        public PageObjectModifierNotificationCollection(ImmutableList<IPageObjectNotification> notifications)
        {
            // A null list is rejected; the parameterless constructor starts from the empty list.
            _notifications = notifications ?? throw new ArgumentNullException(nameof(notifications));
        }

        public IPageObjectNotificationCollection ReportNotification(IPageObjectNotification notification)
        {
            return new PageObjectModifierNotificationCollection(
                _notifications.Add(notification));
        }

        public ImmutableList<IPageObjectNotification> ToResult()
        {
            return _notifications;
        }
    }
}
