/*
 * Manual outer radial placement stored as an Angle and an Offset, both set once in the
 * constructor. Instance returns one shared zero-valued object.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Plotting.LabelPlacement
{
	public sealed class LabelPlacementManualOuterRadial : ILabelPlacementManual
	{
		public class Serializer : CompositeSerializer<LabelPlacementManualOuterRadial>
		{
			protected override void Configure()
			{
				SkipConstructor = true;
				RegisterMember<double>(0, nameof(Angle));
				RegisterMember<double>(1, nameof(Offset));
			}
		}

		private static readonly LabelPlacementManualOuterRadial s_instance = new(0, 0);

		public static LabelPlacementManualOuterRadial Instance => s_instance;

		public LabelPlacementManualOuterRadial(double angle, double offset)
		{
			Angle = angle;
			Offset = offset;
		}

		public double Angle { get; }
		public string Description => "Manual Outer";
		public double Offset { get; }

		public bool IsDataEqual(ILabelPlacement other)
		{
			// Equal only to another outer radial placement with exactly the same Angle and Offset,
			// so angles of 0 and 360 count as different.
			return other is LabelPlacementManualOuterRadial otherT && Angle == otherT.Angle && Offset == otherT.Offset;
		}
	}
}
