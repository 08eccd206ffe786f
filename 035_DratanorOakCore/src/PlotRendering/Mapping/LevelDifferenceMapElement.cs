/*
 * Holds where a level-difference marker between two points sits, with one constructor per
 * orientation. A horizontal placement info supplies an X, so the track runs at that X from start's
 * Y to end's Y. A vertical placement info supplies a Y, so the track runs at that Y from start's X
 * to end's X. The element reports a zero-size box at the origin and no primitives, so it takes no
 * area of its own in collision checks.
 */
using Dratanor.Elements.Primitives;
using System.Collections.Generic;

using Dratanor.Library;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.PlotRendering.Modules;

namespace Dratanor.Oak.Core.PlotRendering.Mapping;

public sealed class LevelDifferenceMapElement : ICollidablePlotElement
{
  public LevelDifferenceMapElement
    (
    LevelDifferenceAuxiliary auxiliary,
    Rectangle bounds,
    Rectangle spaceBounds,
    Point start,
    Point end,
    HorizontalPlacementInfo placement)
  {
    Auxiliary = auxiliary;
    SpaceBounds = spaceBounds;
    Bounds = bounds.ValidateArgument();
    Start = start.ValidateArgument(nameof(start));
    End = end.ValidateArgument(nameof(end));

    // For example, start (10, 20), end (40, 80) and placement X 60 give TrackStart (60, 20) and
    // TrackEnd (60, 80).
    TrackStart = new(placement.X, start.Y);
    TrackEnd = new(placement.X, end.Y);
    Placement = placement.X;
    Orientation = Orientation.Horizontal;

  }

  public LevelDifferenceMapElement(
    LevelDifferenceAuxiliary auxiliary,
    Rectangle bounds,
    Rectangle spaceBounds,
    Point start,
    Point end,
    VerticalPlacementInfo placement)
  {
    Auxiliary = auxiliary;
    Bounds = bounds;
    SpaceBounds = spaceBounds;
    Start = start;
    End = end;

    TrackStart = new(start.X, placement.Y);
    TrackEnd = new(end.X, placement.Y);
    Placement = placement.Y;
    Orientation = Orientation.Vertical;
  }

  public LevelDifferenceAuxiliary Auxiliary { get; }
  public Rectangle BoundingBox { get => new Rectangle(0, 0, 0, 0); }
  public Rectangle Bounds { get; }
  public Point End { get; }
  public Orientation Orientation { get; }
  public double Placement { get; }
  public IEnumerable<Rectangle> Primitives { get { yield break; } }
  public Rectangle SpaceBounds { get; }
  public Point Start { get; }

  public Point TrackEnd { get; }
  public Point TrackStart { get; }

  public bool IsSame(ICollidablePlotElement other) => other == this;
}
