/*
 * Holds the line colour and thickness for drawing axis breaks. Every caller of Default gets the
 * same shared instance, built from a fixed colour and a 0.75 thickness.
 */
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Extensions;
using Grunt.Chromatics;
namespace Dratanor.Oak.Core.PlotRendering;

public sealed class LineBreakStyle
{
    public static LineBreakStyle Default => s_default;

    public LineBreakStyle(Color lineColor, double lineThickness)
    {
        LineColor = lineColor;
        LineThickness = lineThickness;
    }

    public Color LineColor { get; }
    public double LineThickness { get; }
    private static LineBreakStyle s_default = new LineBreakStyle(Color.FromRgb(45, 55, 72), 0.75);
}
