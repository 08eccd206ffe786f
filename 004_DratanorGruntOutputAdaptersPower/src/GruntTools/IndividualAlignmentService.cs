/*
 * Aligns each target on its own to one edge or centre line of a reference rectangle. Every target
 * keeps its width, its height and its position on the other axis. Align picks the anchor
 * coordinate from the rectangle and hands it to one private helper per direction. Each helper maps
 * the targets through WithBounds and returns them in input order, aligned to the given bounds
 * rather than to each other.
 */
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
	public sealed class IndividualAlignmentService : IAlignmentService
	{
		private ImmutableArray<Oak.UI.Controls.IBoundsRepresentation> AlignBottom(double bottomAnchor, ImmutableArray<Oak.UI.Controls.IBoundsRepresentation> targets)
		{
			// Top is set so the bottom edge lands on the anchor: an anchor of 300 and a height of
			// 50 give a top of 250.
			return targets
				.Select(x
					=> x.WithBounds(new Library.Geometry.Rectangle(x.Bounds.Left, bottomAnchor - x.Bounds.Height, x.Bounds.Width, x.Bounds.Height)))
				.ToImmutableArray();
		}

		private ImmutableArray<Oak.UI.Controls.IBoundsRepresentation> AlignCenter(double centerAnchor, ImmutableArray<Oak.UI.Controls.IBoundsRepresentation> targets)
		{
			// Left is shifted back by half the width: an anchor of 100 and a width of 40 give a
			// left of 80, which centres the target horizontally.
			return targets
				.Select(x
					=> x.WithBounds(new Library.Geometry.Rectangle(centerAnchor - (x.Bounds.Width / 2.0), x.Bounds.Top, x.Bounds.Width, x.Bounds.Height)))
				.ToImmutableArray();
		}

		private ImmutableArray<Oak.UI.Controls.IBoundsRepresentation> AlignLeft(double leftAnchor, ImmutableArray<Oak.UI.Controls.IBoundsRepresentation> targets)
		{
			// The left edge is placed exactly on the anchor; top, width and height are carried
			// over.
			return targets
				.Select(x
					=> x.WithBounds(new Library.Geometry.Rectangle(leftAnchor, x.Bounds.Top, x.Bounds.Width, x.Bounds.Height)))
				.ToImmutableArray();
		}

		private ImmutableArray<Oak.UI.Controls.IBoundsRepresentation> AlignMiddle(double middleAnchor, ImmutableArray<Oak.UI.Controls.IBoundsRepresentation> targets)
		{
			// This is the vertical counterpart of AlignCenter: an anchor of 200 and a height of 60
			// give a top of 170.
			return targets
				.Select(x
					=> x.WithBounds(new Library.Geometry.Rectangle(x.Bounds.Left, middleAnchor - (x.Bounds.Height / 2.0), x.Bounds.Width, x.Bounds.Height)))
				.ToImmutableArray();
		}

		private ImmutableArray<Oak.UI.Controls.IBoundsRepresentation> AlignRight(double rightAnchor, ImmutableArray<Oak.UI.Controls.IBoundsRepresentation> targets)
		{
			// The right edge lands on the anchor: an anchor of 500 and a width of 120 give a left
			// of 380.
			return targets
				.Select(x
					=> x.WithBounds(new Library.Geometry.Rectangle(rightAnchor - x.Bounds.Width, x.Bounds.Top, x.Bounds.Width, x.Bounds.Height)))
				.ToImmutableArray();
		}

		private ImmutableArray<Oak.UI.Controls.IBoundsRepresentation> AlignTop(double topAnchor, ImmutableArray<Oak.UI.Controls.IBoundsRepresentation> targets)
		{
			return targets
				.Select(x
					=> x.WithBounds(new Library.Geometry.Rectangle(x.Bounds.Left, topAnchor, x.Bounds.Width, x.Bounds.Height)))
				.ToImmutableArray();
		}

		public ImmutableArray<Oak.UI.Controls.IBoundsRepresentation> Align(Library.Geometry.Rectangle bounds, ImmutableArray<Oak.UI.Controls.IBoundsRepresentation> targets, AlignmentAnchor aligment)
		{
			// An empty input returns an empty array before the alignment value is examined, so
			// even an unknown alignment does not throw in that case.
			if (targets.Length == 0)
				return ImmutableArray<Oak.UI.Controls.IBoundsRepresentation>.Empty;

			switch (aligment)
			{
				case AlignmentAnchor.Left:
					return AlignLeft(bounds.Left, targets);

				case AlignmentAnchor.Right:
					return AlignRight(bounds.Right, targets);

				case AlignmentAnchor.Center:
					return AlignCenter(bounds.CenterX, targets);

				case AlignmentAnchor.Top:
					return AlignTop(bounds.Top, targets);

				case AlignmentAnchor.Bottom:
					return AlignBottom(bounds.Bottom, targets);

				case AlignmentAnchor.Middle:
					return AlignMiddle(bounds.CenterY, targets);

				default:
					throw new System.NotSupportedException($"Unknown alignment direction: [{aligment}]");
			}
		}
	}
}
