/*
 * Warning that a page object has no agenda chapters, with equality decided by type alone.
 */
using System;

namespace Dratanor.Oak.Core.NotificationSystem
{
	/// <summary>
	/// Has no fields, so any two non-null instances compare equal.
	/// </summary>
	public sealed class NoAgendaChaptersNotification : IPageObjectNotification, IEquatable<NoAgendaChaptersNotification>
	{
		public NotificationSeverity Severity => NotificationSeverity.Warning;

		public bool Equals(NoAgendaChaptersNotification? other)
		{
			if (ReferenceEquals(this, other))
				return true;

			if (other is null)
				return false;

			return true;
		}

		/// <summary>
		/// Other notification types, and null, are never equal to this one.
		/// </summary>
		public bool Equals(IPageObjectNotification? other)
		{
			if (other is not NoAgendaChaptersNotification castedOther)
				return false;

			return Equals(castedOther);
		}

		public override bool Equals(object? obj) => obj is NoAgendaChaptersNotification castedOther && Equals(castedOther);

		/// <summary>
		/// The type's hash is shared by every instance, which keeps it consistent with equality.
		/// </summary>
		public override int GetHashCode() => typeof(NoAgendaChaptersNotification).GetHashCode();
	}
}
