/*
 * Gathers notifications: callers must keep the collection ReportNotification returns, and ToResult
 * gives the final immutable list.
 */
using Dratanor.Oak.Core.NotificationSystem;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.SyntaxStructure;

public interface IPageObjectNotificationCollection
{
    IPageObjectNotificationCollection ReportNotification(IPageObjectNotification notification);

    ImmutableList<IPageObjectNotification> ToResult();
}
