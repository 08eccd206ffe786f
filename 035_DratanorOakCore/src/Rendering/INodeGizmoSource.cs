/*
 * Gizmo source tied to the syntax node at a given path.
 */
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Rendering;

public interface INodeGizmoSource : IGizmoSource
{
    ISyntaxNodePath NodePath { get; }
}
