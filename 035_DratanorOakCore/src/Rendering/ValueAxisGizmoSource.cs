/*
 * Describes a value axis for gizmos through its identifier, bounds, the points for its minimum and
 * maximum, the matching value range, the major tick step and the chart direction.
 */
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;
namespace Dratanor.Oak.Core.Rendering;

public sealed class ValueAxisGizmoSource : INodeGizmoSource, IBoundedGizmoSource
{
	#region Constructors

	public ValueAxisGizmoSource(
		SyntaxNodeIdentifier identifier,
		Rectangle bounds,
		Point minPoint,
		Point maxPoint,
		double minValue,
		double maxValue,
		double majorTick,
		ChartDirection chartDirection)
	{
		// A null identifier throws here, which is what lets NodePath below dereference it without
		// a check.
		Identifier = identifier ?? throw new ArgumentNullException(nameof(identifier));
		Bounds = bounds;
		MinPoint = minPoint;
		MaxPoint = maxPoint;
		MinValue = minValue;
		MaxValue = maxValue;
		MajorTick = majorTick;
		ChartDirection = chartDirection;
	}

	#endregion Constructors

	#region Properties

	public Rectangle Bounds
	{
		get;
	}

	public ChartDirection ChartDirection
	{
		get;
	}

	public SyntaxNodeIdentifier Identifier
	{
		get;
	}

	public double MajorTick
	{
		get;
	}

	public Point MaxPoint
	{
		get;
	}

	public double MaxValue
	{
		get;
	}

	public Point MinPoint
	{
		get;
	}

	public double MinValue
	{
		get;
	}

	/// <summary>
	/// Computed from Identifier.NodeKey on every read instead of being stored, so it always tracks
	/// the identifier.
	/// </summary>
	public ISyntaxNodePath NodePath => Identifier.NodeKey;

	#endregion Properties
}
