namespace Dratanor.Oak.Core.PlotRendering
{
	using System.Collections.Generic;

	using Dratanor.Library.Geometry;

	/// <summary>
	/// Item that allows collision detection for an <see cref="IPlotFrame"/>.
	/// </summary>
	public interface ICollidableChartElement
	{
		/// <summary>
		/// A bounding-box collision detection region for this this chart item.
		/// </summary>
		Rectangle BoundingBox { get; }

		/// <summary>
		/// The primitives that comprises this chart item.
		/// </summary>
		IEnumerable<Rectangle> Primitives { get; }

		/// <summary>
		/// Determines if this <see cref="ICollidableChartElement"/> is the same as the <paramref name="other"/>, i.e. their collision characteristics are the same.
		/// </summary>
		bool IsSame(ICollidableChartElement other);
	}
}
