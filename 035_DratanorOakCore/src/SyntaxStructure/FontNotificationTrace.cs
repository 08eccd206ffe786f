/*
 * Records which font could not be found. When a modifier key is present, it raises the
 * modifier-specific notification instead of the general one.
 */
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.NotificationSystem;

namespace Dratanor.Oak.Core.SyntaxStructure;

public sealed record FontNotificationTrace(string FontName, ModifierKey? ModifierKey = default) : INotificationTrace
{
	public IPageObjectNotification? CreateNotification()
	{
		if (ModifierKey is { } modifierKey)
		{
			return new ModifierFontNotAvailableNotification(modifierKey, FontName);
		}
		else
		{
			return new FontNotAvailableNotification(FontName);
		}
	}
}
