/*
 * Stateless warning that newer data is available, emitted by the data-service provider when the
 * connection resolver reports NewDataAvailable.
 */
using System;

namespace Dratanor.Oak.Core.NotificationSystem
{
	public sealed class NewDataAvailablePageObjectNotification : IPageObjectNotification, IEquatable<NewDataAvailablePageObjectNotification>
	{
		public NotificationSeverity Severity => NotificationSeverity.Warning;

		public bool Equals(NewDataAvailablePageObjectNotification? other)
		{
			if (ReferenceEquals(this, other))
				return true;

			if (other is null)
				return false;

			return true;
		}

		public bool Equals(IPageObjectNotification? other)
		{
			if (other is not NewDataAvailablePageObjectNotification castedOther)
				return false;

			return Equals(castedOther);
		}

		public override bool Equals(object? obj) => obj is NewDataAvailablePageObjectNotification castedOther && Equals(castedOther);

		/// <summary>
		/// Every instance returns the type's hash, matching an equality under which any two
		/// non-null instances are equal.
		/// </summary>
		public override int GetHashCode() => typeof(NewDataAvailablePageObjectNotification).GetHashCode();
	}
}
