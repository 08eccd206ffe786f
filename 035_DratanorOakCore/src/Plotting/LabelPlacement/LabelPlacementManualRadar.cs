/*
 * Manual radar label placement holding an angle change in degrees and a radial offset, both
 * read-only after construction. Instance returns a single shared zeroed object.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Plotting.LabelPlacement
{
	public sealed class LabelPlacementManualRadar : ILabelPlacementManual
	{
		public class Serializer : CompositeSerializer<LabelPlacementManualRadar>
		{
			protected override void Configure()
			{
				SkipConstructor = true;
				RegisterMember<double>(0, nameof(AngleDeltaDegrees));
				RegisterMember<double>(1, nameof(RadialOffset));
			}
		}

		private static readonly LabelPlacementManualRadar s_instance = new(0, 0);

		public static LabelPlacementManualRadar Instance => s_instance;

		public LabelPlacementManualRadar(double angleDeltaDegrees, double radialOffset)
		{
			AngleDeltaDegrees = angleDeltaDegrees;
			RadialOffset = radialOffset;
		}

		public double AngleDeltaDegrees { get; }
		public string Description => "Manual Radar";
		public double RadialOffset { get; }

		public bool IsDataEqual(ILabelPlacement other)
		{
			// Both doubles must match exactly, so angle deltas of 0 and 360 degrees are not
			// data-equal, and NaN never matches.
			return other is LabelPlacementManualRadar otherT && AngleDeltaDegrees == otherT.AngleDeltaDegrees && RadialOffset == otherT.RadialOffset;
		}
	}
}
