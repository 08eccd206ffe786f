/*
 * Draws a rectangular plot element against a vertical origin and axis breaks. It asks the shared
 * OriginClipper how the rectangle's horizontal span relates to the origin, and emits artifacts to
 * match. RenderClipped checks the cases in a fixed order. An axis-break cut-away gives break
 * lines, fill polygons and an optional border path. A left or right offset gives a shortened
 * rectangle with a narrow fill behind it. Otherwise it draws a plain rectangle with optional edge
 * strips. ArrangeClipped uses the same description but returns only the break data. Every
 * artifact's z-order is set relative to the caller's zOrder.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Elements;
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Primitives;
using Dratanor.Elements.VectorPath;
using Dratanor.Foundation;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.PlotRendering;

public sealed class VerticalOriginClipper : IOriginClipper
{
    /// <summary>
    /// Every Describe query and every border for a clipped end goes through this instance, and the
    /// two public properties read from it.
    /// </summary>
    private readonly OriginClipper _clipper;
    /// <summary>
    /// Colour of the two break lines drawn by RenderCut.
    /// </summary>
    private readonly Color _axisBreakColor;

    public static VerticalOriginClipper Create(
        PlotGuides plotGuides,
        ICategoryAxisVisual categoryAxis,
        GridlineVisual origoLine,
        Color axisBreakColor)
    {
        // Origin thickness is worked out from the guides, the category axis and the origin
        // gridline before the clipper is built.
        var originThickness = Modules.AxisModule.GetOriginThickness(plotGuides, categoryAxis, origoLine);
        return new VerticalOriginClipper(plotGuides, originThickness, axisBreakColor);
    }

    public VerticalOriginClipper(
        PlotGuides plotGuides,
        double originThickness,
        Color? axisBreakColor = null)
    {
        _clipper = new OriginClipper(plotGuides, originThickness);
        // A null colour falls back to ChartConstants.DefaultAuxiliaryColor.
        _axisBreakColor = axisBreakColor ?? ChartConstants.DefaultAuxiliaryColor;
    }

    public double OriginThickness => _clipper.OriginThickness;

    public PlotGuides PlotGuides => _clipper.PlotGuides;

    private static AxisBreakData ArrangeCut(
        Rectangle bounds,
        PlotCutAway cutAway,
        int zOrder,
        AxisBreakVisual axisBreakVisual)
    {
        // The break spans the cut-away horizontally and the whole bounds vertically; for example,
        // cut-away 40..60 with top 10 and height 100 gives rectangle (40, 10, 20, 100). RenderCut
        // builds the same geometry, so the two stay aligned.
        GeometryModule.PlotBreakGeometry cut = GeometryModule.CalculateVerticalPlotBreak(new Rectangle(
            cutAway.Minimum,
            bounds.Top,
            cutAway.Maximum - cutAway.Minimum,
            bounds.Height));
        // zOrder + 3 puts the break above RenderCut's break lines (+2) and border path (+1).
        return new AxisBreakData(
            axisBreakVisual.NodePath,
            cut,
            zOrder + 3);
    }

    private IEnumerable<IRenderArtifact> RenderClippedEnd(
        Rectangle bounds,
        double offset,
        int zOrder,
        IBrush fill,
        double border,
        Color borderColor)
    {
        // Trims the right side; for example, left 0, width 100 and offset 10 keep 0..90.
        Rectangle clippedBounds = new(bounds.Left, bounds.Top, bounds.Width - offset, bounds.Height);
        // The strip behind reaches 0.25 into the kept part (89.75 to 100 in the same example), so
        // no gap shows where the two meet.
        Rectangle behind = new(bounds.Right - offset - 0.25, bounds.Top, offset + 0.25, bounds.Height);
        // A transparent pen of zero width leaves the fill rectangles without an outline; any
        // border is a separate artifact.
        Pen stroke = Pen.Create(Colors.Transparent, 0.0);

        yield return new RectangleArtifact(clippedBounds, zOrder, fill, stroke);
        yield return new RectangleArtifact(behind, zOrder + OriginClipper.BehindZOrderOffset, fill, stroke);
        if (border.GreaterThan(0))
        {
            // The border is drawn on the untrimmed bounds without its right side, which is the
            // clipped end.
            yield return _clipper.BorderForRectangleArtifact(bounds, zOrder, border, borderColor, BorderSidesEnd());
        }
    }

    private IEnumerable<IRenderArtifact> RenderClippedStart(
        Rectangle bounds,
        double offset,
        int zOrder,
        IBrush fill,
        double border,
        Color borderColor)
    {
        // Mirror of RenderClippedEnd: the left offset is removed and the width shrinks by the same
        // amount.
        Rectangle clippedBounds = new(bounds.Left + offset, bounds.Top, bounds.Width - offset, bounds.Height);
        // The strip behind runs from the left edge and overlaps the kept part by 0.25.
        Rectangle behind = new(bounds.Left, bounds.Top, offset + 0.25, bounds.Height);
        Pen stroke = Pen.Create(Colors.Transparent, 0.0);

        yield return new RectangleArtifact(clippedBounds, zOrder, fill, stroke);
        yield return new RectangleArtifact(behind, zOrder + OriginClipper.BehindZOrderOffset, fill, stroke);
        if (border.GreaterThan(0))
        {
            // Leaves out the left side, which is where this case is clipped.
            yield return _clipper.BorderForRectangleArtifact(
                bounds,
                zOrder,
                border,
                borderColor,
                BorderSidesStart());
        }
    }

    private static PathArtifact RenderCutBorder(
        Rectangle bounds,
        GeometryModule.PlotBreakGeometry cut,
        int zOrder,
        double border,
        Color borderColor,
        Vector pageObjectOffset,
        double? startLift,
        double? endLift)
    {
        // Relative offset so figure points (relative to element origin) map to absolute coordinates.
        Vector offsetFromAbsolute = new(-bounds.Left, -bounds.Top);
        // Each figure is one open stroke run, and all of them share one geometry sized to the
        // bounds.
        ImmutableArray<Figure> figures = [];

        // With an end lift, the right edge is not stroked; two lines join the right edge, moved in
        // by endLift, to the upper cut points.
        if (endLift is not null)
        {
            figures = figures.Add(
                ImmutableArray.Create<ISegment>(
                    new LineSegment(new Point(bounds.Width - endLift.Value, 0.0), cut.UpperStart() + offsetFromAbsolute))
                .Pipe(x => new Figure(false, false, x)));
            figures = figures.Add(
                ImmutableArray.Create<ISegment>(
                    new LineSegment(cut.UpperEnd() + offsetFromAbsolute, new Point(bounds.Width - endLift.Value, bounds.Height)))
                .Pipe(x => new Figure(false, false, x)));
        }
        else
        {
            // Without an end lift, one run goes from the upper cut start around the top-right and
            // bottom-right corners and back to the upper cut end.
            figures = figures.Add(
                new LineSegment[]
                {
                    new LineSegment(cut.UpperStart() + offsetFromAbsolute, new Point(bounds.Width, 0.0)),
                    new LineSegment(new Point(bounds.Width, 0.0), new Point(bounds.Width, bounds.Height)),
                    new LineSegment(new Point(bounds.Width, bounds.Height), cut.UpperEnd() + offsetFromAbsolute)
                }
                .Pipe(x => new Figure(false, false, x.ToImmutableArray<ISegment>())));
        }

        // The start side mirrors the end side, using the lower cut points and the left edge.
        if (startLift is not null)
        {
            figures = figures.Add(
                new LineSegment[]
                {
                    new LineSegment(new Point(startLift.Value, 0.0), cut.LowerStart() + offsetFromAbsolute)
                }
                .Pipe(x => new Figure(false, false, x.ToImmutableArray<ISegment>())));
            figures = figures.Add(
                new LineSegment[]
                {
                    new LineSegment(cut.LowerEnd() + offsetFromAbsolute, new Point(startLift.Value, bounds.Height))
                }
                .Pipe(x => new Figure(false, false, x.ToImmutableArray<ISegment>())));
        }
        else
        {
            figures = figures.Add(
                new LineSegment[]
                {
                    new LineSegment(cut.LowerStart() + offsetFromAbsolute, Point.Zero),
                    new LineSegment(new Point(0, 0), new Point(0, bounds.Height)),
                    new LineSegment(new Point(0, bounds.Height), cut.LowerEnd() + offsetFromAbsolute)
                }
                .Pipe(x => new Figure(false, false, x.ToImmutableArray<ISegment>())));
        }

        // The brush is transparent, so only the border pen shows; the path is placed at the bounds
        // origin plus the page offset, at zOrder + 1.
        PathGeometry pathGeometry = new(FillRule.EvenOdd, figures, bounds.Width, bounds.Height);
        return new PathArtifact(
            bounds.Point + pageObjectOffset,
            1.0,
            zOrder + 1,
            new SolidColorBrush(Colors.Transparent),
            Line.Solid,
            Pen.Create(borderColor, border),
            pathGeometry);
    }

    public AxisBreakData? ArrangeClipped(
        Rectangle bounds,
        int zOrder,
        ImmutableArray<AxisBreakVisual> axisBreakVisuals)
    {
        (_, _, PlotCutAway? cutAway, _, _) = _clipper.Describe(bounds.Left, bounds.Width);
        // Only a cut-away counts here; with no cut-away or no break visuals the result is null,
        // and the first visual supplies the node path.
        if (cutAway is not null && axisBreakVisuals.Any())
        {
            return ArrangeCut(bounds, cutAway.Value, zOrder, axisBreakVisuals.FirstOrDefault());
        }

        return null;
    }

    public static OriginClipper.BorderRenderSide BorderSidesEnd()
    {
        // Leaves out Right, which is the open side in the end-clipped case.
        return OriginClipper.BorderRenderSide.Left | OriginClipper.BorderRenderSide.Top | OriginClipper.BorderRenderSide.Bottom;
    }

    public static OriginClipper.BorderRenderSide BorderSidesStart()
    {
        // Leaves out Left, which is the open side in the start-clipped case.
        return OriginClipper.BorderRenderSide.Top | OriginClipper.BorderRenderSide.Right | OriginClipper.BorderRenderSide.Bottom;
    }

    public IEnumerable<IRenderArtifact> RenderClipped(
        Rectangle bounds,
        int zOrder,
        IBrush fill,
        double border,
        Color borderColor,
        Vector offset)
    {
        (double? leftOffset, double? rightOffset, PlotCutAway? cutAway, bool edgeAtStart, bool edgeAtEnd) = _clipper.Describe(bounds.Left, bounds.Width);
        // A cut-away wins over the offsets. The left and right offsets are passed on as start and
        // end lifts. The bounds stay untranslated because RenderCut adds the offset to each
        // artifact.
        if (cutAway is not null)
        {
            return RenderCut(bounds, cutAway.Value, zOrder, fill, border, borderColor, offset, leftOffset, rightOffset);
        }

        if (leftOffset is not null)
        {
            // In the offset and simple cases, the bounds are moved by the page offset before
            // drawing.
            return RenderClippedStart(bounds.Offset(offset), leftOffset.Value, zOrder, fill, border, borderColor);
        }

        if (rightOffset is not null)
        {
            return RenderClippedEnd(bounds.Offset(offset), rightOffset.Value, zOrder, fill, border, borderColor);
        }

        // edgeAtStart and edgeAtEnd turn on the narrow back-fill strips in RenderSimple.
        return RenderSimple(bounds.Offset(offset), zOrder, fill, border, borderColor, edgeAtStart, edgeAtEnd);
    }

    private IEnumerable<IRenderArtifact> RenderCut(
        Rectangle bounds,
        PlotCutAway cutAway,
        int zOrder,
        IBrush fill,
        double border,
        Color borderColor,
        Vector pageObjectOffset,
        double? startLift,
        double? endLift)
    {
        // This local constant hides the Line type, so the line style below must be written with
        // its full name.
        const double Line = 0.75;
        Color lineColor = _axisBreakColor;
        GeometryModule.PlotBreakGeometry cut = GeometryModule.CalculateVerticalPlotBreak(new Rectangle(
            cutAway.Minimum,
            bounds.Top,
            cutAway.Maximum - cutAway.Minimum,
            bounds.Height));
        (Point tl, Point tr) = cut.UpperLine();
        (Point bl, Point br) = cut.LowerLine();
        // Both break lines sit at zOrder + 2, below the break data from ArrangeCut and above the
        // border path.
        yield return new LineArtifact(
            tl + pageObjectOffset,
            tr + pageObjectOffset,
            zOrder + 2,
            Dratanor.Elements.Primitives.Line.Solid,
            Line,
            lineColor);
        yield return new LineArtifact(
            bl + pageObjectOffset,
            br + pageObjectOffset,
            zOrder + 2,
            Dratanor.Elements.Primitives.Line.Solid,
            Line,
            lineColor);

        // A missing lift counts as 0, so each front polygon then matches the one behind it.
        double startLiftValue = startLift ?? 0.0;
        double endLiftValue = endLift ?? 0.0;
        // Artifact point arrays are absolute coordinates, so layered clipping/fill segments must use absolute bounds.
        yield return GeometryModule.PathArtifactFromPoints(
            pageObjectOffset,
            zOrder + OriginClipper.CutZOrderOffset,
            fill,
            [
                cut.LowerStart(),
                cut.LowerEnd(),
                new Point(bounds.Left + startLiftValue, bounds.Bottom),
                new Point(bounds.Left + startLiftValue, bounds.Top)
            ]);
        yield return GeometryModule.PathArtifactFromPoints(
            pageObjectOffset,
            zOrder + OriginClipper.CutZOrderOffset + OriginClipper.BehindZOrderOffset,
            fill,
            [
                cut.LowerStart(),
                cut.LowerEnd(),
                new Point(bounds.Left, bounds.Bottom),
                new Point(bounds.Left, bounds.Top)
            ]);

        // The end piece runs from the upper cut to the right edge, moved in by the end lift, and
        // again has a full-width copy behind it.
        yield return GeometryModule.PathArtifactFromPoints(
            pageObjectOffset,
            zOrder + OriginClipper.CutZOrderOffset,
            fill,
            [
                new Point(bounds.Right - endLiftValue, bounds.Top),
                new Point(bounds.Right - endLiftValue, bounds.Bottom),
                cut.UpperEnd(),
                cut.UpperStart()
            ]);
        yield return GeometryModule.PathArtifactFromPoints(
            pageObjectOffset,
            zOrder + OriginClipper.CutZOrderOffset + OriginClipper.BehindZOrderOffset,
            fill,
            [
                new Point(bounds.Right, bounds.Top),
                new Point(bounds.Right, bounds.Bottom),
                cut.UpperEnd(),
                cut.UpperStart()
            ]);

        // A transparent rectangle covering the full untrimmed bounds at the base zOrder.
        yield return new RectangleArtifact(
            bounds.Offset(pageObjectOffset),
            zOrder,
            new SolidColorBrush(Colors.Transparent),
            Pen.Create(Colors.Transparent, 0.0));

        if (border.GreaterThan(0))
        {
            yield return RenderCutBorder(bounds, cut, zOrder, border, borderColor, pageObjectOffset, startLift, endLift);
        }
    }

    private static IEnumerable<IRenderArtifact> RenderSimple(
        Rectangle bounds,
        int zOrder,
        IBrush fill,
        double border,
        Color borderColor,
        bool backFillStart,
        bool backFillEnd)
    {
        Pen stroke = Pen.Create(Colors.Transparent, 0.0);
        yield return new RectangleArtifact(bounds, zOrder, fill, stroke);

        // Avoid sub-pixel transparent edges that cause nested renderers to extend past the category axis.
        if (backFillStart && bounds.Height > 1)
        {
            yield return new RectangleArtifact(
                new Rectangle(bounds.Left - 0.25, bounds.Y + 0.5, 0.5, bounds.Height - 1.0),
                zOrder - 1,
                fill,
                stroke);
        }

        if (backFillEnd && bounds.Height > 1)
        {
            yield return new RectangleArtifact(
                new Rectangle(bounds.Right - 0.25, bounds.Y + 0.5, 0.5, bounds.Height - 1.0),
                zOrder - 1,
                fill,
                stroke);
        }

        if (border.GreaterThan(0))
        {
            // zOrder − 2005 + 2006 comes to zOrder + 1, which puts the border stroke just above
            // the fill.
            yield return new Dratanor.Elements.Artifacts.RectangleArtifact(bounds, zOrder - 2005 + 2006, new Dratanor.Elements.Primitives.SolidColorBrush(Colors.Transparent), Pen.Create(borderColor, border));
        }
    }
}
