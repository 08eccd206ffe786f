/*
 * Immutable collection of page-object notifications. ReportNotification returns a new collection
 * with the notification appended and leaves the original untouched, so the shared Empty instance
 * can be reused freely. ToResult hands out the accumulated list.
 */
using System;
using System.Collections.Immutable;
using Dratanor.Oak.Core.NotificationSystem;

namespace Dratanor.Oak.Core.SyntaxStructure;

public class PageObjectModifierNotificationCollection(
    ImmutableList<IPageObjectNotification> notifications
) :
    IPageObjectNotificationCollection
{
    public static readonly PageObjectModifierNotificationCollection Empty = new();

    /// <summary>
    /// A null list is rejected; the parameterless constructor starts from an empty list.
    /// </summary>
    private readonly ImmutableList<IPageObjectNotification> _notifications = notifications ?? throw new ArgumentNullException(nameof(notifications));

    public PageObjectModifierNotificationCollection() : this([])
    {
    }
    
    public PageObjectModifierNotificationCollection ReportNotification(IPageObjectNotification notification)
    {
        return new PageObjectModifierNotificationCollection(_notifications.Add(notification));
    }

    IPageObjectNotificationCollection IPageObjectNotificationCollection.ReportNotification(IPageObjectNotification notification)
    {
        return ReportNotification(notification);
    }

    public ImmutableList<IPageObjectNotification> ToResult() => _notifications;
}
