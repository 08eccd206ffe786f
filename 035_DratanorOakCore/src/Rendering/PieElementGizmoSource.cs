/*
 * Carries the geometry of one pie segment for its gizmo: start and sweep angles, size, bounds, the
 * explode flag and the offset vector from the segment to the pie center.
 */
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;
namespace Dratanor.Oak.Core.Rendering;

public sealed class PieElementGizmoSource :
	INodeGizmoSource
{
	#region Constructors

	public PieElementGizmoSource(
		ISyntaxNodePath nodePath,
		double startAngle,
		double sweepAngle,
		double size,
		Rectangle bounds,
		bool explode,
		Vector segmentCenterToPieCenter)
	{
		// Only the node path is null-checked; the angles, size and bounds are stored without range
		// checks.
		NodePath = nodePath ?? throw new ArgumentNullException(nameof(nodePath));
		StartAngle = startAngle;
		SweepAngle = sweepAngle;
		Size = size;
		Bounds = bounds;
		Explode = explode;
		// The constructor argument segmentCenterToPieCenter is exposed under the shorter name
		// SegmentToPieCenter.
		SegmentToPieCenter = segmentCenterToPieCenter;
	}

	#endregion Constructors

	#region Properties

	public Rectangle Bounds
	{
		get;
	}

	public bool Explode
	{
		get;
	}

	public ISyntaxNodePath NodePath
	{
		get;
	}

	public Vector SegmentToPieCenter
	{
		get;
	}

	public double Size
	{
		get;
	}

	public double StartAngle
	{
		get;
	}

	public double SweepAngle
	{
		get;
	}

	#endregion Properties
}
