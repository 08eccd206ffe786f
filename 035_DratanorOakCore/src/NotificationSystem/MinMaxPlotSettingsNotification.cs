/*
 * Plot-definition notification about min/max plot settings, holding the plot key, a required
 * description and a severity that defaults to Warning.
 */
using Dratanor.Oak.Core.Modification.Modifiers;
using System;

namespace Dratanor.Oak.Core.NotificationSystem
{
	public sealed class MinMaxPlotSettingsNotification : IPageObjectPlotDefinitionNotification, IEquatable<MinMaxPlotSettingsNotification>
	{
		public MinMaxPlotSettingsNotification(PlotDefinitionKey key, string description, NotificationSeverity severity = NotificationSeverity.Warning)
		{
			Severity = severity;
			PlotDefinitionKey = key;
			// A null description throws ArgumentNullException, which lets Equals call
			// Description.Equals without a null check.
			Description = description ?? throw new ArgumentNullException(nameof(description));
		}

		public string Description { get; }
		public NotificationSeverity Severity { get; }
		public PlotDefinitionKey PlotDefinitionKey { get; }

		public bool Equals(IPageObjectNotification? other)
		{
			if (other is not MinMaxPlotSettingsNotification castedOther)
				return false;

			return Equals(castedOther);
		}

		public bool Equals(MinMaxPlotSettingsNotification? other)
		{
			if (ReferenceEquals(this, other))
				return true;

			if (other is null)
				return false;

			if (!other.PlotDefinitionKey.Equals(PlotDefinitionKey))
				return false;

			// String.Equals compares ordinally here, so descriptions that differ only in case are
			// unequal.
			if (!other.Description.Equals(Description))
				return false;

			if (!other.Severity.Equals(Severity))
				return false;

			return true;
		}

		public override bool Equals(object? obj) => obj is MinMaxPlotSettingsNotification castedOther ? Equals(castedOther) : false;

		/// <summary>
		/// Hashes the same three values that Equals compares, so equal instances always hash alike.
		/// </summary>
		public override int GetHashCode() => HashCode.Combine(Description, PlotDefinitionKey, Severity);
	}
}
