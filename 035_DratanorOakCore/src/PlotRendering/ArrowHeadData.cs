/*
 * Stores an arrow head's three points relative to their own bounding box, so the points stay fixed
 * while only the box is moved.
 */
#region Namespaces

using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;

#endregion

namespace Dratanor.Oak.Core.PlotRendering;

public sealed class ArrowHeadData
{
	public static ArrowHeadData Create(Point tip, Point rightHandPoint, Point leftHandPoint)
	{
		var boundingBox =
			Rectangle.From([tip, rightHandPoint, leftHandPoint]);
		// Negating the box corner moves it to the origin; for example, with the box at (5,3), a
		// tip at (7,4) becomes (2,1).
		var offset = -(Vector)boundingBox.Point;

		tip += offset;
		rightHandPoint += offset;
		leftHandPoint += offset;

		return new ArrowHeadData(boundingBox, tip, rightHandPoint, leftHandPoint);
	}

	private ArrowHeadData(Rectangle boundingBox, Point tip, Point rightHand, Point leftHand)
	{
		BoundingBox = boundingBox;
		Tip = tip;
		RightHandPoint = rightHand;
		LeftHandPoint = leftHand;
	}

	public Rectangle BoundingBox { get; }

	public Point LeftHandPoint { get; }

	public Point RightHandPoint { get; }

	public Point Tip { get; }

	public Point TopLeft => BoundingBox.Point;

	private ArrowHeadData WithBoundingBox(Rectangle boundingBox)
	{
		return new ArrowHeadData(boundingBox, Tip, RightHandPoint, LeftHandPoint);
	}

	public ArrowHeadData Offset(Vector offset)
	{
		// The points are left as they are, since they stay relative to TopLeft.
		return WithBoundingBox(BoundingBox.Offset(offset));
	}
}
