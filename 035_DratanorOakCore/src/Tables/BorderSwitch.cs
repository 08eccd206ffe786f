using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Tables;

/// <summary>
/// The on/off toggles of the six borders of a cell range: the four outer edges and the inner lines.
/// </summary>
public sealed record BorderSwitch(bool North, bool East, bool South, bool West, bool InnerVertical, bool InnerHorizontal)
{
	/// <summary>
	/// Gets the switch with every border off.
	/// </summary>
	public static BorderSwitch Default { get; } = new(false, false, false, false, false, false);

	/// <summary>
	/// Gets a value indicating whether any vertical border (west, inner vertical, east) is on.
	/// </summary>
	public bool Vertical => West || InnerVertical || East;

	/// <summary>
	/// Gets a value indicating whether any horizontal border (north, inner horizontal, south) is on.
	/// </summary>
	public bool Horizontal => North || InnerHorizontal || South;

	/// <summary>
	/// Gets a value indicating whether every border is off.
	/// </summary>
	public bool IsNone => !Vertical && !Horizontal;

	/// <summary>
	/// The switches are stored by index; keep the indices stable.
	/// </summary>
	[Serializer<BorderSwitch, Serializer>]
	public sealed class Serializer : CompositeSerializer<BorderSwitch>
	{
		protected override void Configure()
		{
			SkipConstructor = true;
			RegisterMember<bool>(0, nameof(North));
			RegisterMember<bool>(1, nameof(East));
			RegisterMember<bool>(2, nameof(South));
			RegisterMember<bool>(3, nameof(West));
			RegisterMember<bool>(4, nameof(InnerVertical));
			RegisterMember<bool>(5, nameof(InnerHorizontal));
		}
	}
}
