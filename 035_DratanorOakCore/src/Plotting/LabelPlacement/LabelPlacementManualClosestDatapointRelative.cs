/*
 * Manual label placement holding a percentage-across-axis vector and an offset vector, both fixed
 * at construction. Instance hands out one shared instance with both vectors set to zero.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Library.Geometry;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Plotting.LabelPlacement
{
	public sealed class LabelPlacementManualClosestDatapointRelative : ILabelPlacementManual
	{
		public class Serializer : CompositeSerializer<LabelPlacementManualClosestDatapointRelative>
		{
			protected override void Configure()
			{
				SkipConstructor = true;
				RegisterMember<Vector>(0, nameof(PercentageAcrossAxis));
				RegisterMember<Vector>(1, nameof(Offset));
			}
		}

		private static readonly LabelPlacementManualClosestDatapointRelative s_instance = new(new Vector(0, 0), Vector.Zero);

		public static LabelPlacementManualClosestDatapointRelative Instance => s_instance;

		public LabelPlacementManualClosestDatapointRelative(Vector pctAcross, Vector offset)
		{
			PercentageAcrossAxis = pctAcross;
			Offset = offset;
		}

		public string Description => "Manual, Relative to closest point";

		public Vector Offset { get; }
		public Vector PercentageAcrossAxis { get; }

		public bool IsDataEqual(ILabelPlacement other)
		{
			// Matches only another instance of this class whose two vectors are equal under their
			// == operator, so any other placement kind, or null, gives false.
			return other is LabelPlacementManualClosestDatapointRelative otherT && PercentageAcrossAxis == otherT.PercentageAcrossAxis && Offset == otherT.Offset;
		}
	}
}
