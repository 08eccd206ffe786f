using System;

namespace Dratanor.Oak.Core.NotificationSystem
{
	/// <summary>
	/// Has no fields, so any two non-null instances are equal through IEquatable; object equality
	/// stays by reference.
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

		public bool Equals(IPageObjectNotification? other)
		{
			if (other is not NoColumnsNotification castedOther)
				return false;

			return Equals(castedOther);
		}
	}
}
