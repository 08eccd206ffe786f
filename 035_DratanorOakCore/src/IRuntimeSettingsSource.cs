namespace Dratanor.Oak.Core
{
	/// <summary>
	/// Represent a source of settings where settings are configured per-session
	/// </summary>
	public interface IRuntimeSettingsSource
	{
		/// <summary>
		/// Whether or not multi-selection is enabled for native shapes
		/// </summary>
		bool IsMultiSelectionEnabledForNativeShapes { get; set; }

		/// <summary>
		/// Whether or not rotation aware smart selection is enabled where resize handles are transformed onto the shape.
		/// </summary>
		bool IsRotationAwareSmartSelectionEnabledForNativeShapes { get; set; }
	}
}
