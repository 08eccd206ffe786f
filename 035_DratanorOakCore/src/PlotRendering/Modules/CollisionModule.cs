using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using JetBrains.Annotations;

namespace Dratanor.Oak.Core.PlotRendering.Modules;

/// <summary>
/// Offers capabilities for collision detection between map elements in a plot.
/// </summary>
[PublicAPI]
public static class CollisionModule
{
	/// <summary>
	/// Calculates the required overlap needed by a set of elements to be offset such that they do not overlap with another set of map elements.
	/// </summary>
	/// <param name="map"> The map that stores the bounds of drawn map elements. </param>
	/// <param name="direction"> The direction to offset the set of elements. </param>
	/// <param name="elements"> The elements to test for collisions. </param>
	/// <param name="filter"> Filters out elements that should not be tested for collisions. </param>
	/// <returns>A measurement length that can be used to offset the set of elements, such that they do not overlap with the test elements.</returns>
	public static Vector OffsetToAvoidCollisions(
		this IPlotArrangeMap map,
		Vector direction,
		Func<ICollidablePlotElement, bool>? filter,
		params IEnumerable<ICollidablePlotElement> elements)
	{
		// A null filter means the default filter, which skips axis breaks, gridlines, area plots
		// and line plots.
		filter ??= DefaultOffsetFilter;

		return OffsetToAvoidCollisions(map, direction, elements, filter);
	}

	/// <summary>
	/// Calculates the required overlap needed by a set of elements (defined by bound rectangles) to be offset such that they do not overlap with another set of map elements.
	/// </summary>
	/// <param name="map"> The map that stores the bounds of drawn map elements. </param>
	/// <param name="direction"> The direction to offset the set of elements. </param>
	/// <param name="bounds"> The bounds of the elements to test for collisions. </param>
	/// <param name="filter"> Filters out elements that should not be tested for collisions. </param>
	/// <returns>A measurement length that can be used to offset the set of elements, such that they do not overlap with the test elements.</returns>
	public static Vector OffsetToAvoidCollisions(
		this IPlotArrangeMap map,
		Vector direction,
		Func<ICollidablePlotElement, bool>? filter,
		params Rectangle[] bounds)
	{
		filter ??= DefaultOffsetFilter;

		return OffsetToAvoidCollisions(map, direction, bounds, filter);
	}

	/// <summary>
	/// Calculates the required overlap needed by a set of elements (defined by bound rectangles) to be offset such that they do not overlap with another set of map elements.
	/// </summary>
	/// <param name="map"> The map that stores the bounds of drawn map elements. </param>
	/// <param name="direction"> The direction to offset the set of elements. </param>
	/// <param name="elements"> The elements to test for collisions. </param>
	/// <param name="filter"> Filters out elements that should not be tested for collisions. </param>
	/// <returns>A measurement length that can be used to offset the set of elements, such that they do not overlap with the test elements.</returns>
	public static Vector OffsetToAvoidCollisions(
		this IPlotArrangeMap map,
		Vector direction,
		IEnumerable<ICollidablePlotElement> elements,
		Func<ICollidablePlotElement, bool>? filter = null)
	{
		filter ??= DefaultOffsetFilter;

		return OffsetToAvoidCollisions(
			map,
			direction,
			elements.SelectMany(x => x.Primitives).ToArray(),
			filter);
	}

	/// <summary>
	/// Calculates the required overlap needed by a set of elements (defined by bound rectangles) to be offset such that they do not overlap with another set of map elements.
	/// </summary>
	/// <param name="map"> The map that stores the bounds of drawn map elements. </param>
	/// <param name="direction"> The direction to offset the set of elements. </param>
	/// <param name="bounds"> The bounds of the elements to test for collisions. </param>
	/// <returns>A measurement length that can be used to offset the set of elements, such that they do not overlap with the test elements.</returns>
	public static Vector OffsetToAvoidCollisions(
		this IPlotArrangeMap map,
		Vector direction,
		params Rectangle[] bounds)
	{
		return OffsetToAvoidCollisions(map, direction, bounds, DefaultOffsetFilter);
	}

	/// <summary>
	/// Calculates the required overlap needed by a set of elements (defined by bound rectangles) to be offset such that they do not overlap with another set of map elements.
	/// </summary>
	/// <param name="map"> The map that stores the bounds of drawn map elements. </param>
	/// <param name="direction"> The direction to offset the set of elements. </param>
	/// <param name="bounds"> The bounds of the elements to test for collisions. </param>
	/// <param name="filter"> Filters out elements that should not be tested for collisions. </param>
	/// <returns>A measurement length that can be used to offset the set of elements, such that they do not overlap with the test elements.</returns>
	public static Vector OffsetToAvoidCollisions(
		this IPlotArrangeMap map,
		Vector direction,
		Rectangle[] bounds,
		Func<ICollidablePlotElement, bool> filter)
	{
		// Empty input returns zero before the direction is checked, so a non-unit direction goes
		// unnoticed in that case.
		if (bounds.Length == 0)
			return Vector.Zero;

		var overlapAlgorithm = GetOverlapAlgorithm(direction);

		// Must be a unit vector because the overlap is a length along it: overlap × direction is
		// the step taken.
		if (!direction.LengthSquared().IsCloseTo(1d))
			throw new ArgumentException("Must be a unit vector", nameof(direction));

		var offset = Vector.Zero;
		// Each step can push the bounds into elements that were clear before, so the overlap is
		// re-measured. After 10 passes the offset is returned even if some overlap remains.
		for (var i = 0; i < 10; i++)
		{
			var newOverlap = map.CalculateOverlap(
				overlapAlgorithm,
				filter,
				bounds.Select(x => x.Offset(offset)));

			// Stops once no positive overlap is left; the tolerance keeps rounding noise from
			// adding tiny steps.
			if (newOverlap.IsLessThanOrCloseTo(0d))
				break;

			offset += newOverlap * direction;
		}

		return offset;
	}

	/// <summary>
	/// Returns a vector that needs to be applied to a set of bounds to avoid collision with a set of drawn map elements.
	/// Conditioned on being within a maximum range as defined by something like a Vector(0, DataModule.MaxYOffsetAllowed).
	/// If that offset doesn't pass muster, returns a null vector as the offset
	/// </summary>
	public static Vector? OffsetToAvoidCollisionsWithMax(
		this IPlotArrangeMap map,
		Vector direction,
		Func<ICollidablePlotElement, bool>? filter,
		double maxAllowedLengthSquared,
		params Rectangle[] bounds)
	{
		filter ??= DefaultOffsetFilter;

		return OffsetToAvoidCollisionsWithMax(bounds, map, direction, filter, maxAllowedLengthSquared);
	}

	/// <summary>
	/// Returns false for element types that other elements are allowed to sit on top of, so they
	/// never push anything away.
	/// </summary>
	static bool DefaultOffsetFilter(ICollidablePlotElement element)
	{
		// We don't want to offset away from the things that we are trying to avoid overlapping.
		return element switch
		{
			AxisBreakMapElement => false,
			GridlineMapElement => false,
			AreaPlotMapElement => false,
			LinePlotMapElement => false,
			_ => true
		};
	}

	/// <summary>
	/// Gives the overlap as a distance along the direction. For an orthogonal direction such as (0,
	/// 1) this reduces to collider.Bottom − tester.Top.
	/// </summary>
	static Func<Rectangle, Rectangle, double> GetOverlapAlgorithm(Vector direction)
	{
		if (direction.IsOrthogonal())
		{
			return (collider, tester) =>
			{
				var x = direction.X > 0
					? collider.Right - tester.Left
					: collider.Left - tester.Right;

				var y = direction.Y > 0
					? collider.Bottom - tester.Top
					: collider.Top - tester.Bottom;

				return x * direction.X + y * direction.Y;
			};
		}

		return (collider, tester) => OmniDirectionalOverlap(collider, tester, direction);
	}

	/// <summary>
	/// Same loop as OffsetToAvoidCollisions, but gives up with null once the offset grows past the
	/// limit.
	/// </summary>
	static Vector? OffsetToAvoidCollisionsWithMax(
		Rectangle[] bounds,
		IPlotArrangeMap map,
		Vector direction,
		Func<ICollidablePlotElement, bool> filter,
		double maxAllowedLengthSquared
	)
	{
		if (bounds.Length == 0)
			return Vector.Zero;

		var overlapAlgorithm = GetOverlapAlgorithm(direction);

		if (!direction.LengthSquared().IsCloseTo(1d))
			throw new ArgumentException("Must be a unit vector", nameof(direction));

		var offset = Vector.Zero;
		for (var i = 0; i < 10; i++)
		{
			var newOverlap = map.CalculateOverlap(
				overlapAlgorithm,
				filter,
				bounds.Select(x => x.Offset(offset))
			);

			if (newOverlap.IsLessThanOrCloseTo(0d))
				break;

			offset += newOverlap * direction;

			// The limit is compared with the squared length, so a 20-unit limit must be passed as
			// 400.
			if (offset.LengthSquared() > maxAllowedLengthSquared)
				return null;
		}

		return offset;
	}

	/// <summary>
	/// Leading-corner test: finds the corner of the tester that faces the direction of travel,
	/// works out how far along the direction it must move to pass the collider on each axis, and
	/// keeps the shorter of the two.
	/// </summary>
	static double OmniDirectionalOverlap(Rectangle collider, Rectangle tester, Vector direction)
	{
		if (direction == Vector.Zero)
			return 0;

		Point testerOffset;
		if (direction.X >= 0 && direction.Y >= 0)
			testerOffset = tester.Point;
		else if (direction.X >= 0 && direction.Y < 0)
			testerOffset = new Point(tester.Left, tester.Bottom);
		else if (direction.X < 0 && direction.Y >= 0)
			testerOffset = new Point(tester.Right, tester.Top);
		else
			testerOffset = new Point(tester.Right, tester.Bottom);

		var xDistance = direction.X > 0
			? collider.Right - testerOffset.X
			: collider.Left - testerOffset.X;

		var xScale = xDistance / direction.X;
		// Zero divided by zero gives NaN. It is treated as unbounded so the other axis decides
		// which distance is used.
		if (xScale.IsNaN())
			xScale = double.PositiveInfinity;

		var yDistance = direction.Y > 0
			? collider.Bottom - testerOffset.Y
			: collider.Top - testerOffset.Y;

		var yScale = yDistance / direction.Y;
		if (yScale.IsNaN())
			yScale = double.PositiveInfinity;

		if (Math.Abs(xScale) <= Math.Abs(yScale))
		{
			var xScalar = xDistance / direction.X;

			// Infinite or NaN scalars count as no overlap rather than an unbounded offset.
			if (ScalarIsInvalid(xScalar))
				xScalar = 0;

			var overlapVector = xScalar * direction;

			return overlapVector.Length();
		}

		if (Math.Abs(yScale) < Math.Abs(xScale))
		{
			var yScalar = yDistance / direction.Y;

			if (ScalarIsInvalid(yScalar))
				yScalar = 0;

			var overlapVector = yScalar * direction;

			return overlapVector.Length();
		}

		return 0;
	}

	static bool ScalarIsInvalid(double scalar)
	{
		return scalar.IsNaN() || double.IsInfinity(scalar);
	}
}
