/*
 * Warning that a plot definition's source is unavailable; record equality compares the plot key,
 * and the interface overload applies it only to the same record type.
 */
using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.Core.NotificationSystem
{
	public sealed record PlotDefinitionSourceUnavailableNotification(PlotDefinitionKey PlotKey) : IPageObjectNotification
	{
		public NotificationSeverity Severity => NotificationSeverity.Warning;

		public bool Equals(IPageObjectNotification? other) => other is PlotDefinitionSourceUnavailableNotification castedOther && Equals(castedOther);
	}
}
