/*
 * Manual placement anchored to a point in plot space plus a vector offset. Instance returns one
 * shared object at Point.Zero with a zero offset, and the serializer writes VirtualPosition, then
 * Offset.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Library.Geometry;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Plotting.LabelPlacement
{
	public sealed class LabelPlacementManualPlotPosition : ILabelPlacementManual
	{
		public class Serializer : CompositeSerializer<LabelPlacementManualPlotPosition>
		{
			protected override void Configure()
			{
				SkipConstructor = true;
				RegisterMember<Point>(0, nameof(VirtualPosition));
				RegisterMember<Vector>(1, nameof(Offset));
			}
		}

		private static readonly LabelPlacementManualPlotPosition s_instance = new(Point.Zero, Vector.Zero);

		public static LabelPlacementManualPlotPosition Instance => s_instance;

		public LabelPlacementManualPlotPosition(Point virtualPosition, Vector offset)
		{
			VirtualPosition = virtualPosition;
			Offset = offset;
		}

		public string Description => "Manual, Plot-Space Relative";

		public Vector Offset { get; }
		public Point VirtualPosition { get; }

		public bool IsDataEqual(ILabelPlacement other)
		{
			// Checks first that other is this same class, then compares the point and the offset
			// with their types' == operators.
			return other is LabelPlacementManualPlotPosition otherT && VirtualPosition == otherT.VirtualPosition && Offset == otherT.Offset;
		}
	}
}
