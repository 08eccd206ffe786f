using System.Text.Json.Serialization;
using Dratanor.Oak.Core.Tables;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.MigrationTypes;

/// <summary>
/// Represents a border configuration with optional styling.
/// </summary>
/// <param name="Switch">Border state.</param>
/// <param name="Style">Optional border style configuration.</param>
[Obsolete("Exists only as a migration type")]
public record LegacyBorderValue(BorderSwitch Switch, LegacyBorderStyle Style)
{
	/// <summary>
	/// Custom serializer for <see cref="LegacyBorderValue"/>.
	/// </summary>
	public sealed class Serializer : CompositeSerializer<LegacyBorderValue>
	{
		/// <summary>
		/// Slot indices are part of the stored format; keep them unchanged so saved borders still
		/// map to Switch and Style.
		/// </summary>
		protected override void Configure()
		{
			// Loading bypasses the primary constructor, so a stored null Style is kept as read.
			this.SkipConstructor = true;

			this.RegisterMember<BorderSwitch>(0, "Switch");
			this.RegisterMember<LegacyBorderStyle>(1, "Style");
		}
	}
}
