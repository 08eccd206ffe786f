/*
 * Draws the fill, border and axis-break artifacts for a plot segment whose extent runs vertically,
 * trimming the segment where it meets the origin or a cut-away range. RenderClipped asks the
 * wrapped OriginClipper to describe the segment's top and height. It then takes one of four paths:
 * a cut-away with break lines, a trim at the top, a trim at the bottom, or a plain rectangle with
 * optional seam strips. ArrangeClipped runs the same description to place the axis-break marker
 * for a cut. The instance holds only the wrapped clipper and the break-line color, so one object
 * can render many segments.
 */
using Dratanor.Elements;
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Primitives;
using Dratanor.Foundation;
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Grunt.Chromatics;
using Dratanor.Library.Geometry;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.PlotRendering;

using Mapping;
using VectorPath = Dratanor.Elements.VectorPath;

/// <summary>
/// Renders plot clipping (axis breaks) for horizontal category axes.
/// </summary>
public sealed class HorizontalOriginClipper : IOriginClipper
{
   /// <summary>
   /// Supplies the origin thickness, the plot guides, the start/end/cut description of each segment
   /// and the border artifact for trimmed ends.
   /// </summary>
   readonly OriginClipper _clipper;
   /// <summary>
   /// Read only by RenderCut, for its two break lines.
   /// </summary>
   readonly Color _axisBreakColor;

   public double OriginThickness => _clipper.OriginThickness;
   
   public PlotGuides PlotGuides => _clipper.PlotGuides;
   
   public static HorizontalOriginClipper Create(PlotGuides plotGuides, ICategoryAxisVisual categoryAxis, GridlineVisual origoLine, Color axisBreakColor)
   {
      // Derives the thickness from the guides, the category axis and the origin gridline, then
      // hands off to the constructor.
      var originThickness = AxisModule.GetOriginThickness(plotGuides, categoryAxis, origoLine);
      return new HorizontalOriginClipper(plotGuides, originThickness, axisBreakColor);
   }

   public HorizontalOriginClipper(PlotGuides plotGuides, double originThickness, Color? axisBreakColor = null)
   {
      _clipper = new OriginClipper(plotGuides, originThickness);
      // A null color falls back to the chart's default auxiliary color.
      _axisBreakColor = axisBreakColor ?? ChartConstants.DefaultAuxiliaryColor;
   }
   
   static AxisBreakData? ArrangeCut(Rectangle bounds, PlotCutAway cutAway, int zOrder, AxisBreakVisual? axisBreakVisual)
   {
      // Maximum is the top edge and Minimum the bottom, so the height is Minimum - Maximum. For
      // example, Maximum 100 and Minimum 130 give a rectangle starting at y 100 that is 30 high.
      // RenderCut builds the same rectangle, so the marker lines up with the drawn break.
      var cutRect = new Rectangle(bounds.Left, cutAway.Maximum, bounds.Width, cutAway.Minimum - cutAway.Maximum);
      var cut = GeometryModule.CalculateHorizontalPlotBreak(cutRect);

      // The marker sits at zOrder + 3, above the break lines at zOrder + 2. Without a visual the
      // result is null, even though the geometry was computed.
      return axisBreakVisual != null ? new AxisBreakData(axisBreakVisual.NodePath, cut, zOrder + 3) : null;
   }

   IEnumerable<IRenderArtifact> RenderClippedEnd(Rectangle bounds, double offset, int zOrder, IBrush? fill, double border, Color borderColor)
   {
      // Keeps the top part and removes offset from the bottom. For example, Y 10, height 50 and
      // offset 5 give a visible part from 10 to 55 and a behind part from 54.75 to 60. The extra
      // 0.25 overlaps the two pieces so no gap shows at the seam.
      var visible = new Rectangle(bounds.X, bounds.Top, bounds.Width, bounds.Height - offset);
      var behind = new Rectangle(bounds.X, bounds.Bottom - offset - 0.25, bounds.Width, offset + 0.25);
      var stroke = Pen.Create(Colors.Transparent, 0);

      yield return new RectangleArtifact(visible, zOrder, fill, stroke);
      yield return new RectangleArtifact(behind, zOrder + OriginClipper.BehindZOrderOffset, fill, stroke);
      
      if (border.GreaterThan(0))
      {
         // The bottom side is left out because that end is trimmed.
         yield return _clipper.BorderForRectangleArtifact(bounds, zOrder, border, borderColor, BorderSidesEnd());
      }
   }

   IEnumerable<IRenderArtifact> RenderClippedStart(Rectangle bounds, double offset, int zOrder, IBrush? fill, double border, Color borderColor)
   {
      // The mirror of RenderClippedEnd: the visible part starts offset below the top, and the
      // behind part covers the top offset plus a 0.25 overlap.
      var visible = new Rectangle(bounds.X, bounds.Top + offset, bounds.Width, bounds.Height - offset);
      var behind = new Rectangle(bounds.X, bounds.Top, bounds.Width, offset + 0.25);
      var stroke = Pen.Create(Colors.Transparent, 0);

      yield return new RectangleArtifact(visible, zOrder, fill, stroke);
      yield return new RectangleArtifact(behind, zOrder + OriginClipper.BehindZOrderOffset, fill, stroke);

      if (border.GreaterThan(0))
      {
         // The top side is left out because that end is trimmed.
         yield return _clipper.BorderForRectangleArtifact(bounds, zOrder, border, borderColor, BorderSidesStart());
      }
   }

   static PathArtifact RenderCutBorder(Rectangle bounds, GeometryModule.PlotBreakGeometry cut, int zOrder, double border,
      Color borderColor, Vector pageObjectOffset, double? startLift, double? endLift)
   {
      // Moves every point into coordinates local to bounds, because the path is later placed at
      // the bounds' top-left corner.
      var offset = new Vector(-bounds.Left, -bounds.Top);

      var figures = ImmutableArray<VectorPath.Figure>.Empty;

      // top horizontal line
      if (startLift != null)
      {
         // With a start lift the top edge is not drawn. Two separate open figures run from the
         // lift height on each side down to the ends of the upper cut line.
         figures = 
            figures.Add(ImmutableArray<VectorPath.ISegment>.Empty
               .Add(new VectorPath.LineSegment(new Point(0, startLift.Value), cut.UpperStart() + offset))
               .Pipe(x => new VectorPath.Figure(false, false, x)));
         figures = 
            figures.Add(ImmutableArray<VectorPath.ISegment>.Empty
               .Add(new VectorPath.LineSegment(cut.UpperEnd() + offset, new Point(bounds.Width, startLift.Value)))
               .Pipe(x => new VectorPath.Figure(false, false, x)));
      }
      else
      {
         // Without a lift, a single figure goes from the upper cut start up the left side, across
         // the top and down the right side to the upper cut end.
         figures =
            figures.Add(new[] { new VectorPath.LineSegment(cut.UpperStart() + offset, new Point(0, 0)),
                   new VectorPath.LineSegment(new Point(0, 0), new Point(bounds.Width, 0)),
                   new VectorPath.LineSegment(new Point(bounds.Width, 0), cut.UpperEnd() + offset) }
               .Pipe(x => new VectorPath.Figure(false, false, [..x])));
      }

      // bottom horizontal line
      if (endLift != null)
      {
         // This mirrors the top case, with the lift measured up from the bottom edge.
         figures = 
            figures.Add(new[] { new VectorPath.LineSegment(new Point(0, bounds.Height - endLift.Value), cut.LowerStart() + offset) }
               .Pipe(x => new VectorPath.Figure(false, false, [..x])));
         figures = 
            figures.Add(new[] { new VectorPath.LineSegment(cut.LowerEnd() + offset, new Point(bounds.Width, bounds.Height - endLift.Value)) }
               .Pipe(x => new VectorPath.Figure(false, false, [..x])));
      }
      else
      {
         figures =
            figures.Add(new[] { new VectorPath.LineSegment(cut.LowerStart() + offset, new Point(0, bounds.Height)),
                   new VectorPath.LineSegment(new Point(0, bounds.Height), new Point(bounds.Width, bounds.Height)),
                   new VectorPath.LineSegment(new Point(bounds.Width, bounds.Height), cut.LowerEnd() + offset) }
               .Pipe(x => new VectorPath.Figure(false, false, [..x])));
      }
      // The cut lines themselves are not part of this geometry; the break LineArtifacts in
      // RenderCut draw them.
      var borderGeometry = new VectorPath.PathGeometry(VectorPath.FillRule.Nonzero, figures, bounds.Width, bounds.Height);

      // The fill is transparent, so only the stroke shows, at zOrder + 1 between the fills and the
      // break lines.
      return new PathArtifact(bounds.Point + pageObjectOffset, 1.0, zOrder + 1,
         new SolidColorBrush(Colors.Transparent), Line.Solid, Pen.Create(borderColor, border), borderGeometry);
   }

   IEnumerable<IRenderArtifact> RenderCut(Rectangle bounds, PlotCutAway cutAway, int zOrder, IBrush? fill,
      double border, Color borderColor, Vector pageObjectOffset, double? startLift, double? endLift)
   {
      var lineThickness = 0.75;
      var lineColor = _axisBreakColor;

      // Bounds are not shifted here: cut points stay in plot coordinates, and pageObjectOffset is
      // added to each artifact separately.
      var cutRect = new Rectangle(bounds.Left, cutAway.Maximum, bounds.Width, cutAway.Minimum - cutAway.Maximum);
      var cut = GeometryModule.CalculateHorizontalPlotBreak(cutRect);

      var (upperLeft, upperRight) = cut.UpperLine();
      var (lowerLeft, lowerRight) = cut.LowerLine();

      // The break lines are drawn at zOrder + 2, above the fill polygons and the border.
      yield return new LineArtifact(upperLeft + pageObjectOffset, upperRight + pageObjectOffset,
         zOrder + 2, Line.Solid, lineThickness, lineColor, LineCap.Flat, LineCap.Flat);
      yield return new LineArtifact(lowerLeft + pageObjectOffset, lowerRight + pageObjectOffset,
         zOrder + 2, Line.Solid, lineThickness, lineColor, LineCap.Flat, LineCap.Flat);

      // lower clip
      if (endLift != null)
      {
         var lift = endLift.Value;

         // With a lift there are two polygons. The front one stops lift above the bottom, and the
         // behind one reaches the full bottom at the behind z-order offset.
         yield return GeometryModule.PathArtifactFromPoints(pageObjectOffset,
            zOrder + OriginClipper.CutZOrderOffset, fill, [
               cut.LowerStart(), cut.LowerEnd(),
               new Point(bounds.Right, bounds.Bottom - lift), new Point(bounds.Left, bounds.Bottom - lift)]);

         yield return GeometryModule.PathArtifactFromPoints(pageObjectOffset,
            zOrder + OriginClipper.CutZOrderOffset + OriginClipper.BehindZOrderOffset, fill, [
               cut.LowerStart(), cut.LowerEnd(), new Point(bounds.Right, bounds.Bottom), new Point(bounds.Left, bounds.Bottom)
            ]);
      }
      else
      {
         // Without a lift, one polygon fills from the lower cut line to the bottom.
         yield return GeometryModule.PathArtifactFromPoints(pageObjectOffset,
            zOrder + OriginClipper.CutZOrderOffset, fill, [
               cut.LowerStart(), cut.LowerEnd(), new Point(bounds.Right, bounds.Bottom), new Point(bounds.Left, bounds.Bottom)]);
      }

      // top clip
      if (startLift != null)
      {
         var lift = startLift.Value;

         // Mirrors the lower clip, with the lift measured down from the top.
         yield return GeometryModule.PathArtifactFromPoints(pageObjectOffset,
            zOrder + OriginClipper.CutZOrderOffset, fill, [
               new Point(bounds.Left, bounds.Top + lift), new Point(bounds.Right, bounds.Top + lift),
               cut.UpperEnd(), cut.UpperStart()]);

         yield return GeometryModule.PathArtifactFromPoints(pageObjectOffset,
            zOrder + OriginClipper.CutZOrderOffset + OriginClipper.BehindZOrderOffset, fill, [
               new Point(bounds.Left, bounds.Top), new Point(bounds.Right, bounds.Top), cut.UpperEnd(), cut.UpperStart()
            ]);
      }
      else
      {
         yield return GeometryModule.PathArtifactFromPoints(pageObjectOffset,
            zOrder + OriginClipper.CutZOrderOffset, fill, [
               new Point(bounds.Left, bounds.Top), new Point(bounds.Right, bounds.Top), cut.UpperEnd(), cut.UpperStart()]);
      }

      // The rectangle has a transparent fill and stroke, so it paints nothing; the visible fill
      // comes only from the polygons above.
      yield return new RectangleArtifact(bounds.Offset(pageObjectOffset), zOrder, new SolidColorBrush(Colors.Transparent), Pen.Create(Colors.Transparent, 0));

      if (border.GreaterThan(0))
      {
         // Both lifts are passed on so the border skips the same lifted edges the fill does.
         yield return RenderCutBorder(bounds, cut, zOrder, border, borderColor, pageObjectOffset, startLift, endLift);
      }
   }

   static IEnumerable<IRenderArtifact> RenderSimple(Rectangle bounds, int zOrder, IBrush? fill, double border,
      Color borderColor, bool backFillStart, bool backFillEnd)
   {
      var stroke = Pen.Create(Colors.Transparent, 0);
      yield return new RectangleArtifact(bounds, zOrder, fill, stroke);

      // Adds a 0.5-high strip centered on the top edge and inset 0.5 on each side, under the main
      // rectangle. For example, X 10, width 20 and top 50 give a strip at x 10.5, y 49.75, 19
      // wide. Segments 1 or less wide get no strip, since the width minus 1 would not be positive.
      if (backFillStart && bounds.Width > 1)
      {
         yield return new RectangleArtifact(new Rectangle(bounds.X + 0.5, bounds.Top - 0.25, bounds.Width - 1.0, 0.5), zOrder - 1, fill, stroke);
      }

      if (backFillEnd && bounds.Width > 1)
      {
         yield return new RectangleArtifact(new Rectangle(bounds.X + 0.5, bounds.Bottom - 0.25, bounds.Width - 1.0, 0.5), zOrder - 1, fill, stroke);
      }

      if (border.GreaterThan(0))
      {
         // The z-order evaluates to zOrder + 1, so the border strokes over the fill.
         yield return new RectangleArtifact(bounds, zOrder - 2005 + 2006,
            new SolidColorBrush(Colors.Transparent), Pen.Create(borderColor, border));
      }
   }

   public AxisBreakData? ArrangeClipped(Rectangle bounds, int zOrder, ImmutableArray<AxisBreakVisual> axisBreakVisuals)
   {
      // Only the cut part of the description matters here, because a marker exists only for a cut.
      var (_, _, cut, _, _) = _clipper.Describe(bounds.Top, bounds.Height);

      return cut.HasValue
         ? ArrangeCut(bounds, cut.Value, zOrder, axisBreakVisuals.FirstOrDefault())
         : null;
   }

   public static OriginClipper.BorderRenderSide BorderSidesEnd()
      => OriginClipper.BorderRenderSide.Left | OriginClipper.BorderRenderSide.Top | OriginClipper.BorderRenderSide.Right;

   public static OriginClipper.BorderRenderSide BorderSidesStart()
      => OriginClipper.BorderRenderSide.Left | OriginClipper.BorderRenderSide.Right | OriginClipper.BorderRenderSide.Bottom;

   public IEnumerable<IRenderArtifact> RenderClipped(Rectangle segmentBounds, int zOrder, IBrush? fill, double border,
      Color borderColor, Vector offset)
   {
      var (clipStart, clipEnd, cut, backFillStart, backFillEnd) = _clipper.Describe(segmentBounds.Top, segmentBounds.Height);

      // A cut takes priority over both trims, and it receives the raw bounds with the offset
      // passed separately.
      if (cut.HasValue)
      {
         return RenderCut(segmentBounds, cut.Value, zOrder, fill, border, borderColor, offset, clipStart, clipEnd);
      }
      
      // Apply offset first
      segmentBounds = segmentBounds.Offset(offset);

      // If both trims are present, the start trim wins. The back-fill flags are used only by the
      // plain path.
      if (clipStart.HasValue)
      {
         return RenderClippedStart(segmentBounds, clipStart.Value, zOrder, fill, border, borderColor);
      }

      if (clipEnd.HasValue)
      {
         return RenderClippedEnd(segmentBounds, clipEnd.Value, zOrder, fill, border, borderColor);
      }

      return RenderSimple(segmentBounds, zOrder, fill, border, borderColor, backFillStart, backFillEnd);
   }


}
