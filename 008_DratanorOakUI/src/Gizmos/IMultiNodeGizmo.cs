/*
 * Maps a position to the syntax node path found there, if there is one.
 */
using System.Windows;
using Dratanor.Foundation;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.UI.Gizmos
{
    public interface IMultiNodeGizmo
    {
        Maybe<ISyntaxNodePath> GetNodePath(Point position);
    }
}
