/*
 * Error notification that rendering failed, carrying no data, so any two non-null instances are
 * equal.
 */
using System;

namespace Dratanor.Oak.Core.NotificationSystem
{
	public sealed class RenderFailedPageObjectNotification : IPageObjectNotification, IEquatable<RenderFailedPageObjectNotification>
	{
		public NotificationSeverity Severity => NotificationSeverity.Error;

		/// <summary>
		/// Null or a notification of another type returns false without reaching the typed
		/// overload.
		/// </summary>
		public bool Equals(IPageObjectNotification? other)
		{
			if (other is not RenderFailedPageObjectNotification castedOther)
				return false;

			return Equals(castedOther);
		}

		public bool Equals(RenderFailedPageObjectNotification? other)
		{
			if (ReferenceEquals(this, other))
				return true;

			if (other is null)
				return false;

			return true;
		}

		public override bool Equals(object? obj) => obj is RenderFailedPageObjectNotification castedOther && Equals(castedOther);

		/// <summary>
		/// Type-derived hash shared by all instances, matching equality.
		/// </summary>
		public override int GetHashCode() => typeof(RenderFailedPageObjectNotification).GetHashCode();
	}
}
