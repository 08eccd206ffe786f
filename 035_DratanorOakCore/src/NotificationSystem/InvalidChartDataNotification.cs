/*
 * Error notification for a chart page object, identified by the chart's key and whether its data
 * is embedded; two instances are equal only when both values match.
 */
using Dratanor.Oak.Core.DocumentModel;
using System;

namespace Dratanor.Oak.Core.NotificationSystem
{
	public sealed class InvalidChartDataNotification : IPageObjectNotification, IEquatable<InvalidChartDataNotification>
	{
		public InvalidChartDataNotification(PageObjectKey chartObjectKey, bool isEmbeddedData)
		{
			ChartObjectKey = chartObjectKey;
			IsEmbeddedData = isEmbeddedData;
		}

		public PageObjectKey ChartObjectKey { get; }
		public bool IsEmbeddedData { get; }

		public NotificationSeverity Severity => NotificationSeverity.Error;

		public bool Equals(InvalidChartDataNotification? other)
		{
			if (ReferenceEquals(this, other))
				return true;

			if (other is null)
				return false;

			if (!other.ChartObjectKey.Equals(ChartObjectKey))
				return false;

			if (!other.IsEmbeddedData.Equals(IsEmbeddedData))
				return false;

			return true;
		}

		public bool Equals(IPageObjectNotification? other)
		{
			if (other is not InvalidChartDataNotification castedOther)
				return false;

			return Equals(castedOther);
		}

		/// <summary>
		/// Any page-object notification is routed through the interface overload, which returns
		/// false unless the argument is also an InvalidChartDataNotification; any other object
		/// compares unequal.
		/// </summary>
		public override bool Equals(object? obj) => obj is IPageObjectNotification castedOther ? Equals(castedOther) : false;

		public override int GetHashCode() => HashCode.Combine(ChartObjectKey, IsEmbeddedData);
	}
}
