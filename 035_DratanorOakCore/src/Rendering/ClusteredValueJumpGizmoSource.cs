/*
 * Holds the geometry of a clustered value-jump gizmo for one syntax node: bounds, a start point, a
 * plateau from PlateauStart to PlateauEnd, an end point and a thickness. It can also carry
 * modifier auxiliary keys.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Library.Geometry;

namespace Dratanor.Oak.Core.Rendering;

public class ClusteredValueJumpGizmoSource : INodeGizmoSource
{
	public ClusteredValueJumpGizmoSource
	(
		ISyntaxNodePath nodePath,
		Rectangle bounds,
		Point startPoint,
		Point plateauStart,
		Point plateauEnd,
		Point endPoint,
		double thickness,

		ImmutableArray<ModifierAuxiliaryKey>? combinedKeys = null
	)
	{
		NodePath = nodePath;
		Bounds = bounds;
		StartPoint = startPoint;
		PlateauStart = plateauStart;
		PlateauEnd = plateauEnd;
		EndPoint = endPoint;
		Thickness = thickness;
		CombinedKeys = combinedKeys;
	}

	public Rectangle Bounds { get; }

	/// <summary>
	/// Null when the caller passes no keys, which is distinct from an empty array.
	/// </summary>
	public ImmutableArray<ModifierAuxiliaryKey>? CombinedKeys { get; }

	public Point EndPoint { get; }

	public ISyntaxNodePath NodePath { get; }

	public Point PlateauEnd { get; }

	public Point PlateauStart { get; }

	public Point StartPoint { get; }

	public double Thickness { get; }

}
