/*
 * Immutable record that pairs a waterfall connector definition and its syntax node path with
 * drawing settings: color, z-order, line thickness and dash style.
 */
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Dratanor.Oak.Core.SyntaxStructure;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.PlotRendering;

public sealed record class WaterfallConnectorData(ISyntaxNodePath NodePath, WaterfallConnectorDefinition Definition, Color Color, int ZOrder, double LineThickness, Line LineDashStyle)
{
}
