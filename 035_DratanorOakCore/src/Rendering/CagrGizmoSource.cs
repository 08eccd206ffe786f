/*
 * Holds the node path, bounds, arrow endpoints and thickness that describe a CAGR arrow gizmo.
 * Every value is set once in the constructor and exposed through get-only properties.
 */
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Rendering
{
    public sealed class CagrGizmoSource : INodeGizmoSource
    {
        public CagrGizmoSource(ISyntaxNodePath nodePath, Rectangle bounds, Point start, Point end, double thickness)
        {
            NodePath = nodePath;
            Bounds = bounds;
            Start = start;
            End = end;
            Thickness = thickness;
        }

        public Rectangle Bounds { get; }
        public Point End { get; }
        public ISyntaxNodePath NodePath { get; }
        public Point Start { get; }
        public double Thickness { get; }
    }
}
