/*
 * Immutable record describing one gridline's thickness, color, dash style and z-order, tied to its
 * source syntax node path.
 */
using Dratanor.Elements.Primitives;
using Dratanor.Foundation.Memory;
using Dratanor.Oak.Core.SyntaxStructure;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.PlotRendering;

public sealed record GridlineVisual(
    ISyntaxNodePath NodePath,
    double LineThickness,
    Color LineColor,
    Line LineDashStyle,
    int ZOrder
);
