/*
 * Modifier-level warning that a font is unavailable; as a record it compares by modifier key and
 * font name, and the interface overload reuses that record equality.
 */
using Dratanor.Oak.Core.Modification;

namespace Dratanor.Oak.Core.NotificationSystem
{
	public sealed record ModifierFontNotAvailableNotification(ModifierKey ModifierKey, string FontFamilyName) : IPageObjectModifierNotification
	{
		public string Description => $"The selected font is not available: {FontFamilyName}";
		public string SupportLink => "https://support.example/why-is-my-font-not-displayed-correctly";
		public NotificationSeverity Severity => NotificationSeverity.Warning;

		public bool Equals(IPageObjectNotification? other) => other is ModifierFontNotAvailableNotification castedOther && Equals(castedOther);
	}
}
