/*
 * Plot auxiliary exposing a line colour and a line thickness.
 */
namespace Dratanor.Oak.Core.PlotRendering;

using global::Grunt.Chromatics;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Values;
using Dratanor.Oak.Core.Theming;

public interface ICagrAuxiliary : IPlotAuxiliary
{
    /// <summary>
    /// This is a concrete Color, not a theme IColorPointer as used in the style interfaces.
    /// </summary>
    Color LineColor { get; }
    double LineThickness { get; }
}
