/*
 * Manual inner label placement given by two numbers, XAcross and YAcross. Unlike the shared
 * objects of the other manual placements, Instance builds a new zeroed object on every call.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Plotting.LabelPlacement
{
	public class LabelPlacementManualInner : ILabelPlacementManual
	{
		public class Serializer : CompositeSerializer<LabelPlacementManualInner>
		{
			protected override void Configure()
			{
				SkipConstructor = true;
				RegisterMember<double>(0, nameof(XAcross));
				RegisterMember<double>(1, nameof(YAcross));
			}
		}

		public static LabelPlacementManualInner Instance => new(0, 0);

		public LabelPlacementManualInner(double xAcross, double yAcross)
		{
			XAcross = xAcross;
			YAcross = yAcross;
		}

		public string Description => "Manual Inner";
		public double XAcross { get; }
		public double YAcross { get; }

		public bool IsDataEqual(ILabelPlacement other)
		{
			// Doubles compare with ==, so a NaN member makes even a comparison with itself false.
			return other is LabelPlacementManualInner otherT && XAcross == otherT.XAcross && YAcross == otherT.YAcross;
		}
	}
}
