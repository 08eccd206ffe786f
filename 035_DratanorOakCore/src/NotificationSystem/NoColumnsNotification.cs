/*
 * Error notification that a page object has no columns; IsError returns true for it.
 */
using System;

namespace Dratanor.Oak.Core.NotificationSystem
{
	/// <summary>
	/// Has no fields, so any two non-null instances are equal.
	/// </summary>
	public sealed class NoColumnsNotification : IPageObjectNotification, IEquatable<NoColumnsNotification>
	{
		public NotificationSeverity Severity => NotificationSeverity.Error;

		public bool Equals(NoColumnsNotification? other)
		{
			if (ReferenceEquals(this, other))
				return true;

			if (other is null)
				return false;

			return true;
		}

		/// <summary>
		/// Null and other notification types return false before the typed overload is reached.
		/// </summary>
		public bool Equals(IPageObjectNotification? other)
		{
			if (other is not NoColumnsNotification castedOther)
				return false;

			return Equals(castedOther);
		}

		public override bool Equals(object? obj) => obj is NoColumnsNotification castedOther && Equals(castedOther);

		/// <summary>
		/// One hash for every instance, derived from the type, because equality ignores identity.
		/// </summary>
		public override int GetHashCode() => typeof(NoColumnsNotification).GetHashCode();
	}
}
