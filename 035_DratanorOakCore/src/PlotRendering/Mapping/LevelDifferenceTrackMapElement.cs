/*
 * A drawable line with an arrow head at its end, laid along one axis by a placement info in the
 * same way as LevelDifferenceMapElement. Its collision shape is the line's rectangle widened by
 * half the line thickness across the line. Its bounding box is that shape padded by a further 4
 * across the line. Render draws the line shifted by the offset, or draws nothing when the
 * thickness is not positive.
 */
using System.Collections.Generic;
using System.Linq;

using Dratanor.Elements;
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Primitives;
using Dratanor.Library;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Dratanor.Oak.Core.SyntaxStructure;

using Pen = Dratanor.Elements.Primitives.Pen;

namespace Dratanor.Oak.Core.PlotRendering.Mapping;

public sealed class LevelDifferenceTrackMapElement :
  IRenderableMapElement
{
  public LevelDifferenceTrackMapElement
    (Point start,
    Point end,
    int zOrder,
    global::Grunt.Chromatics.Color color,
    double lineThickness,
    HorizontalPlacementInfo placement)
  {
    start = start.ValidateArgument(nameof(start));
    end = end.ValidateArgument(nameof(end));

    // The placement X replaces both X coordinates, so this overload always yields a vertical line.
    // The vertical-placement overload below does the same with Y and yields a horizontal line.
    Start = new Point(placement.X, start.Y);
    End = new Point(placement.X, end.Y);
    ZOrder = zOrder;
    Color = color;
    LineThickness = lineThickness;
    CollisionPadding = new(4, 0);
    // This is half the thickness on each side across the line; a thickness of 3 gives (1.5, 0).
    LineThicknessPadding = new Size(LineThickness / 2, 0);
  }

  public LevelDifferenceTrackMapElement(
    Point start,
    Point end,
    int zOrder,
    global::Grunt.Chromatics.Color color,
    double lineThickness,
    VerticalPlacementInfo placement)
  {
    Start = new Point(start.X, placement.Y);
    End = new Point(end.X, placement.Y);
    ZOrder = zOrder;
    Color = color;
    LineThickness = lineThickness;
    CollisionPadding = new(0, 4);
    LineThicknessPadding = new Size(0, LineThickness / 2);
  }

  public Rectangle BoundingBox
  {
    // Folds each primitive into a surrounding rectangle seeded with the empty Bounds, then pads
    // the result by CollisionPadding across the line.
    get => Primitives
      .Aggregate(
        Bounds,
        (a, b) => b.SurroundingRectangle(a))
      .Inflate(CollisionPadding);
  }

  public Rectangle Bounds => Rectangle.Empty;
  public Size CollisionPadding { get; }
  public global::Grunt.Chromatics.Color Color { get; }
  public Point End { get; }
  public Size Inflate { get; set; }
  public Size LineThicknessPadding { get; }
  public double LineThickness { get; }
  public IEnumerable<Rectangle> Primitives
  {
    get
    {
      yield return new Rectangle(Start, End).Inflate(LineThicknessPadding);
    }
  }
  public Point Start { get; }
  public ISyntaxNodePath NodePath
  {
    get; init;
  } = null!;

  public int ZOrder { get; }

  public bool IsSame(ICollidablePlotElement other) => other == this;

  public IEnumerable<IRenderArtifact> Render(
    Vector offset,
    Rectangle clipBounds
    )
  {
    // Only the tip at End gets an arrow head; the start has no cap.
    return
      LineThickness > 0
      ? ArrowModule.RenderLineWithArrowHeads(
            Start + offset,
            End + offset,
            Dratanor.Elements.Primitives.Line.Solid,
            LineThickness,
            CapStyle.None,
            CapStyle.ArrowAtTip,
            ZOrder,
            Color)
      : Enumerable.Empty<IRenderArtifact>();
  }
}
