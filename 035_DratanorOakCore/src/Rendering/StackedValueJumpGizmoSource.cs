/*
 * Describes a stacked value-jump gizmo as a path of four points, from start through the two
 * plateau points to end. It also holds bounds, a thickness and optional modifier keys.
 */
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.SyntaxStructure;
using System.Collections.Immutable;
namespace Dratanor.Oak.Core.Rendering;

public sealed class StackedValueJumpGizmoSource : INodeGizmoSource
{
	#region Constructors

	public StackedValueJumpGizmoSource(
		ISyntaxNodePath nodePath,
		Rectangle bounds,
		Point startPoint,
		Point plateauStart,
		Point plateauEnd,
		Point endPoint,
		double thickness,
		ImmutableArray<ModifierAuxiliaryKey>? combinedKeys = null)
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

	#endregion Constructors

	#region Properties

	public Rectangle Bounds
	{
		get;
	}

	/// <summary>
	/// Nullable ImmutableArray: check HasValue before reading, since null means no combined keys
	/// were supplied.
	/// </summary>
	public ImmutableArray<ModifierAuxiliaryKey>? CombinedKeys
	{
		get;
	}

	public Point EndPoint
	{
		get;
	}

	public ISyntaxNodePath NodePath
	{
		get;
	}

	public Point PlateauEnd
	{
		get;
	}

	public Point PlateauStart
	{
		get;
	}

	public Point StartPoint
	{
		get;
	}

	public double Thickness
	{
		get;
	}

	#endregion Properties
}
