/*
 * Error notification that a page object has no rows, so IsError reports it as an error.
 */
using System;

namespace Dratanor.Oak.Core.NotificationSystem
{
	/// <summary>
	/// Has no fields, so all non-null instances are equal.
	/// </summary>
	public sealed class NoRowsNotification : IPageObjectNotification, IEquatable<NoRowsNotification>
	{
		public NotificationSeverity Severity => NotificationSeverity.Error;

		public bool Equals(NoRowsNotification? other)
		{
			if (ReferenceEquals(this, other))
				return true;

			if (other is null)
				return false;

			return true;
		}

		/// <summary>
		/// Only another NoRowsNotification can be equal; null and other types fail the pattern.
		/// </summary>
		public bool Equals(IPageObjectNotification? other)
		{
			if (other is not NoRowsNotification castedOther)
				return false;

			return Equals(castedOther);
		}

		public override bool Equals(object? obj) => obj is NoRowsNotification castedOther && Equals(castedOther);

		/// <summary>
		/// All instances share the type's hash, consistent with equality.
		/// </summary>
		public override int GetHashCode() => typeof(NoRowsNotification).GetHashCode();
	}
}
