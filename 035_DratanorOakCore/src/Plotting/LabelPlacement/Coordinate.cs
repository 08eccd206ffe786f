/*
 * Pairs a number with its Mode; record equality compares both, and Zero returns a new 0 in
 * PercentageAcross mode.
 */
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Plotting.LabelPlacement
{
	public record Coordinate(double Value, Mode Mode)
	{
		public class Serializer : CompositeSerializer<Coordinate>
		{
			protected override void Configure()
			{
				SkipConstructor = true;
				RegisterMember<double>(0, nameof(Value));
				RegisterMember<Mode>(1, nameof(Mode));
			}
		}

		public static Coordinate Zero => new(0, Mode.PercentageAcross);
	}
}
