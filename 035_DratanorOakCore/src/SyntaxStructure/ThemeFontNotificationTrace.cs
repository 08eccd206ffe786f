/*
 * Turns an unavailable theme font into its notification; the record carries no data.
 */
using Dratanor.Oak.Core.NotificationSystem;

namespace Dratanor.Oak.Core.SyntaxStructure;

public sealed record ThemeFontNotificationTrace : INotificationTrace
{
	public IPageObjectNotification? CreateNotification()
	{
		return new ThemeFontNotAvailableNotification();
	}
}
