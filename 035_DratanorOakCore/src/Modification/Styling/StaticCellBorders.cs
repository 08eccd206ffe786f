/*
 * Holds one cell's four border styles as an immutable record in which a null side has no border.
 * The With methods return a changed copy, and the Cleared methods return the shared None instance
 * once every side would be null.
 */
namespace Dratanor.Oak.Core.Modification.Styling;

public sealed record StaticCellBorders(StaticBorderStyle Left, StaticBorderStyle Top, StaticBorderStyle Right, StaticBorderStyle Bottom)
{
	public static readonly StaticCellBorders None = new StaticCellBorders(null, null, null, null);

	public bool IsEmpty
		=> Left is null && Top is null && Right is null && Bottom is null;

	public StaticCellBorders WithLeft(StaticBorderStyle updated)
		=> updated.Equals(Left) ? this : this with { Left = updated };
	public StaticCellBorders WithTop(StaticBorderStyle updated)
		=> updated.Equals(Top) ? this : this with { Top = updated };
	public StaticCellBorders WithRight(StaticBorderStyle updated)
		=> updated.Equals(Right) ? this : this with { Right = updated };
	public StaticCellBorders WithBottom(StaticBorderStyle updated)
		=> updated.Equals(Bottom) ? this : this with { Bottom = updated };

	public StaticCellBorders WithLeftCleared()
		=> Right is not null || Top is not null || Bottom is not null ? this with { Left = null } : None;
	public StaticCellBorders WithTopCleared()
		=> Left is not null || Right is not null || Bottom is not null ? this with { Top = null } : None;
	public StaticCellBorders WithRightCleared()
		=> Left is not null || Top is not null || Bottom is not null ? this with { Right = null } : None;
	public StaticCellBorders WithBottomCleared()
		=> Left is not null || Right is not null || Top is not null ? this with { Bottom = null } : None;

	public sealed class Serializer
		: Dratanor.Serialization.Composites.CompositeSerializer<StaticCellBorders>
	{
		protected override void Configure()
		{
			SkipConstructor = true;
			// The members are keyed 0 to 3 as Top, Right, Bottom, Left, an order unlike the
			// record's positional parameters.
			this.RegisterMember<StaticBorderStyle>(0, nameof(Top));
			this.RegisterMember<StaticBorderStyle>(1, nameof(Right));
			this.RegisterMember<StaticBorderStyle>(2, nameof(Bottom));
			this.RegisterMember<StaticBorderStyle>(3, nameof(Left));
		}
	}
}
