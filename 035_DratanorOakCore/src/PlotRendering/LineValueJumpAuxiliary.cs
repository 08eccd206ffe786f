using Dratanor.Oak.Core.SyntaxStructure;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.PlotRendering;

/// <summary>
/// Jump line between two endpoint rippers in the same line group's clustered fill scope.
/// </summary>
public sealed record LineValueJumpAuxiliary(
    ISyntaxNodePath Path,
    ChartLabel Label,
    int ZOrder,
    int FromCategoryIndex,
    int ToCategoryIndex,
    int FromSeriesIndex,
    int ToSeriesIndex,
    Color LineColor,
    double LineThickness) : IValueJumpAuxiliary
{
    /// <summary>
    /// Returns -1, 0 or 1; category order decides first, and series order breaks the tie. Example:
    /// categories 2 to 2, series 3 to 1 gives -1.
    /// </summary>
    public int DirectionSign()
    {
        // Subtracting the indices can overflow for extreme int values.
        var sc = Math.Sign(ToCategoryIndex - FromCategoryIndex);
        return sc != 0 ? sc : Math.Sign(ToSeriesIndex - FromSeriesIndex);
    }
}
