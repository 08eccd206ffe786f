/*
 * Works out how plot shapes are trimmed around the axis origin line and draws rectangle borders
 * that respect it. Describe compares a span with the guides' origin and cut-away, while
 * BorderForRectangleArtifact strokes the chosen rectangle edges; both read only the constructor's
 * guides and origin thickness.
 */
using System;
using System.Collections.Immutable;
using System.Numerics;
using Dratanor.Elements;
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Primitives;
using Dratanor.Elements.VectorPath;
using Dratanor.Library.Geometry;
using Dratanor.Library.Extensions;
using Grunt.Chromatics;
using Vector = Dratanor.Library.Geometry.Vector;

namespace Dratanor.Oak.Core.PlotRendering;

public sealed class OriginClipper(PlotGuides plotGuides, double originThickness)
{
  public static int BehindZOrderOffset => -3;

  public static int CutZOrderOffset => -2;

  public double OriginThickness => originThickness;

  public PlotGuides PlotGuides => plotGuides;

  public PathArtifact BorderForRectangleArtifact(Rectangle bounds, int zOrder, double border, Color borderColor, BorderRenderSide borderRenderSide)
  {
    // Capacity equals the number of set side bits, and each set flag below adds one figure, which
    // MoveToImmutable expects.
    var builder = ImmutableArray.CreateBuilder<Figure>(BitOperations.PopCount((uint)borderRenderSide));
    Vector hBorderOffset = new(0, border/2);
    Vector vBorderOffset = new(border/2, 0);

    var origin = OriginThickness / 2;
    double leftStart = 0, topStart = 0, rightEnd = bounds.Width, bottomEnd = bounds.Height;

    // An undrawn side moves its edge inward by half the origin thickness plus half the border;
    // with thickness 2 and border 4 it moves by 3.
    if (!borderRenderSide.HasFlag(BorderRenderSide.Left))
      leftStart += origin + (border/2);

    if (!borderRenderSide.HasFlag(BorderRenderSide.Top))
      topStart += origin + (border/2);

    if (!borderRenderSide.HasFlag(BorderRenderSide.Right))
      rightEnd -= origin + (border/2);

    if (!borderRenderSide.HasFlag(BorderRenderSide.Bottom))
      bottomEnd -= origin + (border/2);

    var topLeft = new Point(leftStart, topStart);
    var topRight = new Point(rightEnd, topStart);
    var bottomLeft = new Point(leftStart, bottomEnd);
    var bottomRight = new Point(rightEnd, bottomEnd);

    // Horizontal edges are lengthened by half the border along x, and vertical edges along y, so
    // strokes cover the corners.
    if(borderRenderSide.HasFlag(BorderRenderSide.Top))
      builder.Add(Figure.Create(false, false, [new LineSegment(topLeft-vBorderOffset, topRight+vBorderOffset)]));

    if (borderRenderSide.HasFlag(BorderRenderSide.Bottom))
      builder.Add(Figure.Create(false, false, [new LineSegment(bottomLeft-vBorderOffset, bottomRight+vBorderOffset)]));

    if (borderRenderSide.HasFlag(BorderRenderSide.Right))
      builder.Add(Figure.Create(false, false, [new LineSegment(topRight - hBorderOffset, bottomRight + hBorderOffset)]));

    if (borderRenderSide.HasFlag(BorderRenderSide.Left))
      builder.Add(Figure.Create(false, false, [new LineSegment(topLeft - hBorderOffset, bottomLeft + hBorderOffset)]));

    PathGeometry path = new(FillRule.Nonzero, builder.MoveToImmutable(), bounds.Width, bounds.Height);

    // The z-order works out to one above zOrder, and the transparent fill leaves only the pen
    // visible.
    return new PathArtifact(
      bounds.Point, 
      1, 
      zOrder - 2005 + 2006, 
      new SolidColorBrush(Colors.Transparent),
      Line.Solid,
      Pen.Create(borderColor, border),
      path);
  }

  public Description Describe(double start, double size)
  {
    // A zero-size span gets no clipping, no cut-away and no back-fill.
    if (size.IsCloseTo(0))
      return new(null, null, null, false, false);

    PlotCutAway? cutAway = default;
    double? offsetStart = default;
    double? offsetEnd = default;
    bool backFillStart = false;
    bool backFillEnd = false;

    if (PlotGuides.CutAway is not null)
    {
      // These hold the smaller and larger bound respectively; the cut-away is kept only when it
      // lies within the span, allowing for tolerance.
      var cutAwayMax = Math.Min(PlotGuides.CutAway.Value.Minimum, PlotGuides.CutAway.Value.Maximum);
      var cutAwayMin = Math.Max(PlotGuides.CutAway.Value.Minimum, PlotGuides.CutAway.Value.Maximum);

      if (cutAwayMin.IsLessThanOrCloseTo(start + size) && cutAwayMax.IsGreaterThanOrCloseTo(start))
        cutAway = PlotGuides.CutAway.Value;
    }

    // Backfilling is needed since there may not be segments from the origin to a point
    var backFillAmount = Math.Max(OriginThickness / 2, 0.5);
    var end = start + size;

    // Truncation is required to avoid clipping artifacts
    if (end.IsLessThanOrCloseTo(PlotGuides.Origin))
    {
      // With origin 10 and thickness 4 the back-fill is 2, so end 9 gives OffsetEnd 1 and end 7
      // gives -1, which sets BackFillEnd.
      var length = (end - PlotGuides.Origin) + backFillAmount;
      if (length > 0)
        offsetEnd = Math.Min(length, size);
      else
        backFillEnd = true;
    }
    else if (start.IsGreaterThanOrCloseTo(PlotGuides.Origin))
    {
      // This mirrors the case above; a span straddling the origin gets neither offset nor
      // back-fill.
      var length = (PlotGuides.Origin - start) + backFillAmount;
      if (length > 0)
        offsetStart = Math.Min(length, size);
      else
        backFillStart = true;
    }

    return new(offsetStart, offsetEnd, cutAway, backFillStart, backFillEnd);
  }

  /// <summary>
  /// At most one of the offset or back-fill values is set.
  /// </summary>
  public record Description(
    double? OffsetStart,
    double? OffsetEnd,
    PlotCutAway? CutAway,
    bool BackFillStart,
    bool BackFillEnd);

  [Flags]
  public enum BorderRenderSide
  {
    Left = 1, 
    Top = 1 << 1, 
    Right = 1 << 2, 
    Bottom = 1 << 3
  }
}
