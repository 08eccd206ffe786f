using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using System.Collections.Immutable;
using System.Runtime.CompilerServices;

namespace Dratanor.Oak.Core.PlotRendering.Mapping;

/// <summary>
/// Factory extension providing the 3-line pipeline: main segment, plateau, end run.
/// </summary>
public static class IValueJumpLineMapElementExtensions
{
    /// <summary>
    /// Factory extension for creating the 3 line extents carved out by
    /// the start → plateau-start → plateau-end → end pipeline.
    /// </summary>
    /// <param name="element">The jump line element whose coordinates determine the line segments.</param>
    /// <returns>An immutable array of three rectangles, each inflated by half the line thickness.</returns>
    public static ImmutableArray<Rectangle> CreatePrimitives(
        this IValueJumpLineMapElement element
    ) =>
        element.Auxiliary.LineThickness <= 0
            ? []
            : [
                Rectangle.From([element.Start, element.PlateauStart])
                    .Inflate(element.Auxiliary.LineThickness / 2),
                Rectangle.From([element.PlateauStart, element.PlateauEnd])
                    .Inflate(element.Auxiliary.LineThickness / 2),
                Rectangle.From([element.PlateauEnd, element.End])
                    .Inflate(element.Auxiliary.LineThickness / 2)
            ];
}
