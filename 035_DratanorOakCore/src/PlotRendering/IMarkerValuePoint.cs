/*
 * A value point drawn as a marker. It adds a style, a location and a syntax node path to the
 * category and series indices of IValuePoint.
 */
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.PlotRendering;

public interface IMarkerValuePoint : IValuePoint
{
    IMarkerElementStyle Style { get; }

    Point Location { get; }

    ISyntaxNodePath NodePath { get; }
}
