/*
 * Wraps a plot auxiliary as a collidable plot element whose single collision primitive is its
 * validated bounding rectangle.
 */
using Dratanor.Library;
using Dratanor.Library.Geometry;

namespace Dratanor.Oak.Core.PlotRendering;

public sealed class AuxiliaryRootMapElement : ICollidablePlotElement
{
	public AuxiliaryRootMapElement(Rectangle bounds, IPlotAuxiliary auxiliary)
	{
		BoundingBox = bounds.ValidateArgument();
		Auxiliary = auxiliary;
	}

	public IPlotAuxiliary Auxiliary { get; }
	public Rectangle BoundingBox { get; }

	public IEnumerable<Rectangle> Primitives
	{
		get
		{
			yield return BoundingBox;
		}
	}

	/// <summary>
	/// Matches another element of this type that holds the same auxiliary; the bounds are not
	/// compared.
	/// </summary>
	public bool IsSame(ICollidablePlotElement other)
	{
		return other is AuxiliaryRootMapElement otherImpl && Auxiliary == otherImpl.Auxiliary;
	}
}
