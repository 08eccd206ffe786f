/*
 * Identifies a line gizmo solely by its syntax node path, with no geometry attached.
 */
using Dratanor.Oak.Core.SyntaxStructure;
namespace Dratanor.Oak.Core.Rendering;

public sealed class LineGizmoSource : IGizmoSource
{
	#region Constructors

	public LineGizmoSource(ISyntaxNodePath nodePath)
	{
		NodePath = nodePath;
	}

	#endregion Constructors

	#region Properties

	public ISyntaxNodePath NodePath
	{
		get;
	}

	#endregion Properties
}
