/*
 * Turns a failed color lookup into a warning notification for the page object.
 */
using Dratanor.Oak.Core.NotificationSystem;

namespace Dratanor.Oak.Core.SyntaxStructure;

public sealed record ColorNotificationTrace : INotificationTrace
{
	public IPageObjectNotification? CreateNotification()
	{
		return new SimplePageObjectNotification("Failed to get the color referenced", NotificationSeverity.Warning);
	}
}
