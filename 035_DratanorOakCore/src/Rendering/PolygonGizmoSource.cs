/*
 * Identifies a polygon gizmo only by its syntax node path, stored unchecked; no vertex data is
 * kept.
 */
using Dratanor.Library.Serializable;
using Dratanor.Oak.Core.SyntaxStructure;
using System.Collections.Immutable;
namespace Dratanor.Oak.Core.Rendering;

public sealed class PolygonGizmoSource : INodeGizmoSource
{
	#region Constructors

	public PolygonGizmoSource(ISyntaxNodePath nodePath)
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
