/*
 * A gizmo tied to one syntax node path.
 */
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.UI.Gizmos
{
    public interface INodeGizmo
    {
        ISyntaxNodePath NodePath { get; }
    }
}
