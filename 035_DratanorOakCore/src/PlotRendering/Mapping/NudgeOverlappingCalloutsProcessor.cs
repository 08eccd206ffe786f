using Vector = Dratanor.Library.Geometry.Vector;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.PlotRendering.Mapping.AuxiliaryShapes;
using System.Numerics;

namespace Dratanor.Oak.Core.PlotRendering.Mapping;

/// <summary>
/// Processor that nudges overlapping callout rectangles away from each other and from anchored labels.
/// This handles cases where cross-axis adjustments don't fully resolve overlaps due to
/// card counter size constraints or multiple overlapping chains.
/// </summary>
public sealed class NudgeOverlappingCalloutsProcessor : IArrangeMapProcessor
{
	private const double c_padding = 4; // Minimum gap between callouts
	private const int c_defaultIterations = 10;

	public NudgeOverlappingCalloutsProcessor(int iterations = c_defaultIterations)
	{
		Iterations = iterations;
	}

	public int Iterations { get; }

	public IPlotArrangeMap Process(IPlotArrangeMap arrangeMap)
	{
		// Fewer than two callouts can still overlap labels, but they are returned untouched.
		var callouts = arrangeMap.OfType<RectangleAuxiliaryShapeMapElement>().ToList();
		if (callouts.Count < 2)
			return arrangeMap;

		// Multiple iterations to handle cascading overlaps
		for (int iteration = 0; iteration < Iterations; iteration++)
		{
			var anyMoved = false;
			var toRemove = new List<(RectangleAuxiliaryShapeMapElement Old, RectangleAuxiliaryShapeMapElement New)>();

			for (int i = 0; i < callouts.Count; i++)
			{
				var callout = callouts[i];
				var totalPushForce = CalculateTotalForce(callout, callouts, arrangeMap, i);
				
				// A callout with no net push is skipped, so it keeps its current element instance.
				if (totalPushForce.LengthSquared().IsCloseTo(0))
					continue;

				anyMoved = true;
				// Calculate new bounding box with the nudge applied
				Point newPoint = callout.BoundingBox.Point + totalPushForce;
				var newCallout = RectangleAuxiliaryShapeMapElement.Create(
					new Vector2((float)newPoint.X, (float)newPoint.Y),
					callout.AuxiliaryShape
				);

				toRemove.Add((callout, newCallout));
				// The new callout is written back at once, so later callouts in this same pass
				// test against the moved position. The order of callouts therefore affects the
				// result.
				callouts[i] = newCallout;
			}

			// Apply replacements
			foreach (var (oldCallout, newCallout) in toRemove)
			{
				// Each replacement needs the old instance to still be present in the map, and each
				// callout is replaced at most once per pass.
				arrangeMap = arrangeMap.Replace(oldCallout, newCallout);
			}

			// Stop if nothing moved in this iteration
			if (!anyMoved)
				break;
		}

		return arrangeMap;
	}

	private static Vector CalculateTotalForce(
		RectangleAuxiliaryShapeMapElement callout,
		List<RectangleAuxiliaryShapeMapElement> allCallouts,
		IPlotArrangeMap map,
		int currentIndex)
	{
		var forces = Vector.Zero;

		// Check against other callouts
		var bounds = callout.BoundingBox.Inflate(2);

		for (int i = 0; i < allCallouts.Count; i++)
		{
			if (i == currentIndex)
				continue; // Don't check against self

			var otherCallout = allCallouts[i];
			var otherBounds = otherCallout.BoundingBox.Inflate(2);


			// Check for overlap with inflated bounds
			if (bounds.IntersectsWith(otherBounds))
			{
				var pushForce = CalculatePushForce(callout.BoundingBox, otherCallout.BoundingBox);
				// The force is halved because the other callout receives the opposite push on its
				// own turn, so the pair separates by roughly the overlap in total.
				forces += pushForce*0.5;
			}
		}
		// Only anchored labels push a callout, and they get the full force because they never
		// move.
		foreach (var other in map.OfType<LabelMapElement>().Where(l=>l.BoundingBox.IntersectsWith(bounds) && l.LabelAnchoring is not null))
		{

			var pushForce = CalculatePushForce(callout.BoundingBox, other.BoundingBox);
			forces += pushForce;
		}


		// PRESERVE directional force: only keep axis-aligned push
		// If horizontal is dominant or only horizontal, keep only horizontal
		// If vertical is dominant or only vertical, keep only vertical
		// This prevents mixing both which causes the callout to get stuck
		if (forces.LengthSquared() > 0)
		{
			// On a tie, such as a diagonal push of (3, 3), the vertical axis wins.
			forces = Math.Abs(forces.X) > Math.Abs(forces.Y)
				? new Vector(forces.X, 0)  // Horizontal dominant - pure horizontal
				: new Vector(0, forces.Y);  // Vertical dominant - pure vertical
		}

		return forces;
	}

	private static Vector CalculatePushForce(Rectangle moving, Rectangle @static)
	{
		// Calculate direction from static to moving callout
		var delta = moving.Center - @static.Center;

		// If perfectly centered (shouldn't happen), push right
		if (delta.LengthSquared().IsCloseTo(0))
			return new Vector(4, 0);

		// Normalize to get direction
		var direction = delta.Normalized();

		// Calculate overlap
		var overlapRect = moving.Inflate(4).Intersect(
			@static.Inflate(4)
		);

		if (overlapRect.IsEmpty)
			return Vector.Zero;

		// Use the larger of width/height overlap for more decisive pushing
		var overlapSize = Math.Max(overlapRect.Width, overlapRect.Height);
		
		// Apply force in the direction away from static callout
		return direction * overlapSize;
	}
}
