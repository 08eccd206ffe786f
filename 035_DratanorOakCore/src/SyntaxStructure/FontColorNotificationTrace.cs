/*
 * Turns a failed font color lookup into a warning notification for the page object.
 */
using Dratanor.Oak.Core.NotificationSystem;

namespace Dratanor.Oak.Core.SyntaxStructure;

public sealed record FontColorNotificationTrace : INotificationTrace
{
	public IPageObjectNotification? CreateNotification()
	{
		return new SimplePageObjectNotification("Failed to get the font color referenced", NotificationSeverity.Warning);
	}
}
