using System;
using Grunt.Chromatics;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.PlotRendering;

/// <summary>
/// Represents a value jump within a simple stacked bar, but crossing categories.
/// </summary>
/// <param name="Path">The path to the syntax, which is the originator of this object.</param>
/// <param name="ZOrder">The ZOrder for rendering.</param>
/// <param name="LineColor">The color of the arrow.</param>
/// <param name="LineThickness">The thickness of the arrow.</param>
/// <param name="FromCategoryIndex">The category to go from.</param>
/// <param name="ToCategoryIndex">The category to go to.</param>
/// <remarks>This differs from <see cref="ValueJumpAuxiliary"/> as this is not tied to arrangement.
/// Both serie data points are actually expected to be present during arrangement.</remarks>
public sealed record StackedValueJumpAuxiliary(
    ISyntaxNodePath Path,
    ChartLabel Label,
    int ZOrder,
    int FromCategoryIndex,
    int ToCategoryIndex,
    Color LineColor,
    double LineThickness) : IValueJumpAuxiliary
{
    /// <summary>
    /// Determines whether the direction should be to the right.
    /// </summary>
    /// <returns><c>-1</c> for moving left, <c>1</c> for moving right; and <c>0</c> if moving in place/negative.</returns>
    public int DirectionSign()
    {
        // The sign depends only on the index difference, so equal indices give 0. For example,
        // from 2 to 5 gives 1, and from 5 to 2 gives -1.
        return Math.Sign(ToCategoryIndex - FromCategoryIndex);
    }
}
