/*
 * Notification tied to both a modifier and a plot definition about min/max settings, with a
 * required description, a severity defaulting to Warning and no support link.
 */
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using System;

namespace Dratanor.Oak.Core.NotificationSystem
{
	public sealed class MinMaxSettingsNotification : IPageObjectPlotDefinitionModifierNotification, IEquatable<MinMaxSettingsNotification>
	{
		public MinMaxSettingsNotification(ModifierKey key, PlotDefinitionKey plotKey, string description, NotificationSeverity severity = NotificationSeverity.Warning)
		{
			Severity = severity;
			ModifierKey = key;
			// Null is rejected here, so Equals can call Description.Equals without a null check.
			Description = description ?? throw new ArgumentNullException(nameof(description));
			PlotDefinitionKey = plotKey;
		}

		public string Description { get; }
		public ModifierKey ModifierKey { get; }
		public PlotDefinitionKey PlotDefinitionKey { get; }
		public NotificationSeverity Severity { get; }
		public string? SupportLink => null;

		public bool Equals(IPageObjectNotification? other)
		{
			if (other is not MinMaxSettingsNotification castedOther)
				return false;

			return Equals(castedOther);
		}

		/// <summary>
		/// Equal only when plot key, description (compared ordinally), modifier key and severity
		/// all match; the same description under another modifier is a different notification.
		/// </summary>
		public bool Equals(MinMaxSettingsNotification? other)
		{
			if (ReferenceEquals(this, other))
				return true;

			if (other is null)
				return false;

			if (!other.PlotDefinitionKey.Equals(PlotDefinitionKey))
				return false;

			if (!other.Description.Equals(Description))
				return false;

			if (!other.ModifierKey.Equals(ModifierKey))
				return false;

			if (!other.Severity.Equals(Severity))
				return false;

			return true;
		}

		public override bool Equals(object? obj) => obj is MinMaxSettingsNotification castedOther ? Equals(castedOther) : false;

		/// <summary>
		/// Combines exactly the four values Equals checks, so equal instances hash alike.
		/// </summary>
		public override int GetHashCode() => HashCode.Combine(Description, ModifierKey, PlotDefinitionKey, Severity);
	}
}
