/*
 * Holds the syntax node path and chart direction for a gridline gizmo, stored exactly as given
 * with no null checks.
 */
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;
namespace Dratanor.Oak.Core.Rendering;

public sealed class GridlineGizmoSource : IGizmoSource
{
	#region Constructors

	public GridlineGizmoSource(
		ISyntaxNodePath nodePath,
		ChartDirection chartDirection)
	{
		NodePath = nodePath;
		ChartDirection = chartDirection;
	}

	#endregion Constructors

	#region Properties

	public ChartDirection ChartDirection
	{
		get;
	}

	public ISyntaxNodePath NodePath
	{
		get;
	}

	#endregion Properties
}
