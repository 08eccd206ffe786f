using Dratanor.Data.Infrastructure;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Plotting.LabelPlacement
{
	/// <summary>
	/// Manual label position given by two coordinates that are mutable, unlike the other
	/// placements.
	/// </summary>
	public sealed class LabelPlacementManual : ILabelPlacementManual
	{
		public class Serializer : CompositeSerializer<LabelPlacementManual>
		{
			protected override void Configure()
			{
				SkipConstructor = true;
				RegisterMember<Coordinate>(0, nameof(X));
				RegisterMember<Coordinate>(1, nameof(Y));
			}
		}

		/// <summary>
		/// A single default template; Instance returns a fresh copy of it, so a change made through
		/// one copy is not seen by any other user.
		/// </summary>
		private static readonly LabelPlacementManual s_instance = new(Coordinate.Zero, Coordinate.Zero);

		public static LabelPlacementManual Instance => new(s_instance.X, s_instance.Y);

		public LabelPlacementManual(Coordinate x, Coordinate y)
		{
			X = x;
			Y = y;
		}

		public string Description => "Manual";
		/// <summary>
		/// A label counts as outside when either axis is measured in pixels from an edge.
		/// </summary>
		public bool IsOutside => X.Mode == Mode.PixelsFromEdge || Y.Mode == Mode.PixelsFromEdge;
		public Coordinate X { get; set; }
		public Coordinate Y { get; set; }

		public bool IsDataEqual(ILabelPlacement other)
		{
			return other is LabelPlacementManual otherT && X == otherT.X && Y == otherT.Y;
		}
	}
}
