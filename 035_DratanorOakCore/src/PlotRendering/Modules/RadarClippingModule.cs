/*
 * Builds figures along the outer web polygon for the stretches where series vertices are flagged
 * IsAboveMax. Each pair of run vertices on adjacent categories covers part of one outer edge: the
 * whole edge, or the part up to where the series chord crosses it. These per-edge intervals are
 * merged, chained across shared corners and turned into point lists.
 */
using System.Collections.Immutable;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Rendering;

namespace Dratanor.Oak.Core.PlotRendering.Modules;

public static class RadarClippingModule
{
  /// <summary>
  /// Tolerance for treating an edge fraction as 0 or 1, chaining across edges and merging
  /// near-touching intervals.
  /// </summary>
  private const double c_joinEpsilon = 1e-9;

  public readonly record struct RadarClippingVertex(
    int CategoryIndex,
    Point Point,
    bool IsAboveMax);

  public sealed record RadarClippingRun(
    ImmutableArray<RadarClippingVertex> Vertices,
    bool IsClosed);

  /// <summary>
  /// Swaps Minimum and Maximum and keeps every other flag; Minimum becomes Maximum, while a value
  /// with both stays with both.
  /// </summary>
  public static ClippingLocation Invert(ClippingLocation location)
  {
    var inverted = location & ~(ClippingLocation.Minimum | ClippingLocation.Maximum);

    if (location.HasFlag(ClippingLocation.Minimum))
    {
      inverted |= ClippingLocation.Maximum;
    }

    if (location.HasFlag(ClippingLocation.Maximum))
    {
      inverted |= ClippingLocation.Minimum;
    }

    return inverted;
  }

  public static ImmutableArray<RadarWebFigure> CreateClippedBoundaryFigures(
    ImmutableArray<Point> outerVertices,
    IEnumerable<RadarClippingRun> runs)
  {
    var edgeCount = outerVertices.Length;
    // Fewer than three outer vertices form no polygon, so no figure is made.
    if (edgeCount < 3)
    {
      return [];
    }

    // One interval list per outer edge; edge i runs from outer vertex i to vertex i+1, wrapping to
    // 0.
    var edgeIntervals = new List<(double StartT, double EndT)>[edgeCount];
    for (var i = 0; i < edgeCount; i++)
    {
      edgeIntervals[i] = [];
    }

    foreach (var run in runs)
    {
      var vertices = run.Vertices;
      // A closed run also pairs its last vertex with its first; an open run of one vertex yields
      // no pairs.
      var edgeCountInRun = run.IsClosed ? vertices.Length : vertices.Length - 1;
      for (var edge = 0; edge < edgeCountInRun; edge++)
      {
        var first = vertices[edge];
        var second = vertices[(edge + 1) % vertices.Length];
        // Only pairs on consecutive categories lie along one outer edge, with the last category
        // followed by 0.
        if (second.CategoryIndex != (first.CategoryIndex + 1) % edgeCount)
        {
          continue;
        }

        if (!first.IsAboveMax && !second.IsAboveMax)
        {
          continue;
        }

        var start = outerVertices[first.CategoryIndex];
        var end = outerVertices[second.CategoryIndex];

        if (first.IsAboveMax && second.IsAboveMax)
        {
          edgeIntervals[first.CategoryIndex].Add((0, 1));
          continue;
        }

        // Fraction along the outer edge where the chord between the two series points meets it;
        // the side of the flagged vertex is covered.
        var crossing = CrossingParameter(start, end, first.Point, second.Point);
        if (first.IsAboveMax)
        {
          edgeIntervals[first.CategoryIndex].Add((0, crossing));
        }
        else
        {
          edgeIntervals[first.CategoryIndex].Add((crossing, 1));
        }
      }
    }

    var mergedRuns = new List<(int EdgeIndex, double StartT, double EndT)>();
    for (var edgeIndex = 0; edgeIndex < edgeCount; edgeIndex++)
    {
      foreach (var (startT, endT) in Merge(edgeIntervals[edgeIndex]))
      {
        mergedRuns.Add((edgeIndex, startT, endT));
      }
    }

    if (mergedRuns.Count == 0)
    {
      return [];
    }

    // An interval ending at t≈1 continues into one starting at t≈0 on the next edge.
    var combinedRuns = new List<List<(int EdgeIndex, double StartT, double EndT)>>();
    foreach (var run in mergedRuns)
    {
      if (combinedRuns.Count > 0)
      {
        var previous = combinedRuns[^1];
        var last = previous[^1];
        if (Joins(last, run, edgeCount))
        {
          combinedRuns[^1].Add(run);
          continue;
        }
      }

      combinedRuns.Add([run]);
    }

    // A chain ending on the last edge may continue through vertex 0 into the first chain.
    if (combinedRuns.Count > 1)
    {
      var last = combinedRuns[^1];
      var first = combinedRuns[0];
      if (Joins(last[^1], first[0], edgeCount))
      {
        combinedRuns[^1].AddRange(first);
        combinedRuns.RemoveAt(0);
      }
    }

    var figures = ImmutableArray.CreateBuilder<RadarWebFigure>(combinedRuns.Count);
    var vertexBuilder = ImmutableArray.CreateBuilder<Point>();

    foreach (var run in combinedRuns)
    {
      vertexBuilder.Add(Lerp(outerVertices, run[0].EdgeIndex, run[0].StartT, edgeCount));
      foreach (var interval in run)
      {
        var point = Lerp(outerVertices, interval.EdgeIndex, interval.EndT, edgeCount);
        if (point != vertexBuilder[^1])
        {
          vertexBuilder.Add(point);
        }
      }

      // A chain collapsing to one point is doubled so the figure keeps two vertices.
      if (vertexBuilder.Count == 1)
      {
        vertexBuilder.Add(vertexBuilder[0]);
      }

      // Closed only when one chain covers every edge and wraps around; its last point then repeats
      // the first and is dropped.
      var isClosed = combinedRuns.Count == 1
        && run.Count == edgeCount
        && Joins(run[^1], run[0], edgeCount);

      if (isClosed)
      {
        vertexBuilder.RemoveAt(vertexBuilder.Count - 1);
      }

      figures.Add(new RadarWebFigure(vertexBuilder.ToImmutable(), isClosed));
      vertexBuilder.Clear();
    }

    return figures.MoveToImmutable();
  }

  private static bool Joins(
    (int EdgeIndex, double StartT, double EndT) previous,
    (int EdgeIndex, double StartT, double EndT) next,
    int edgeCount) =>
    next.EdgeIndex == (previous.EdgeIndex + 1) % edgeCount
    && previous.EndT >= 1 - c_joinEpsilon
    && next.StartT <= c_joinEpsilon;

  private static Point Lerp(
    ImmutableArray<Point> outerVertices,
    int edge,
    double t,
    int edgeCount)
  {
    var start = outerVertices[edge];
    var end = outerVertices[(edge + 1) % edgeCount];
    // Snapping near-end fractions to exact vertices makes touching intervals give equal points, so
    // repeats are skipped.
    if (t <= c_joinEpsilon)
    {
      return start;
    }

    if (t >= 1 - c_joinEpsilon)
    {
      return end;
    }

    return start + (end - start) * t;
  }

  private static double CrossingParameter(
    Point edgeStart,
    Point edgeEnd,
    Point chordStart,
    Point chordEnd)
  {
    var edge = edgeEnd - edgeStart;
    var chord = chordEnd - chordStart;
    var determinant = Vector.Cross(edge, chord);
    // A parallel edge and chord have no single crossing.
    if (Math.Abs(determinant) < double.Epsilon)
    {
      return 0;
    }

    // Solves for t where the edge line meets the chord line, then clamps it into [0, 1].
    var t = Vector.Cross(chordStart - edgeStart, chord) / determinant;
    return Math.Min(Math.Max(t, 0), 1);
  }

  private static IEnumerable<(double StartT, double EndT)> Merge(
    List<(double StartT, double EndT)> intervals)
  {
    if (intervals.Count == 0)
    {
      yield break;
    }

    // Reversed intervals are dropped; e.g. (0,0.4),(0.3,0.6),(0.8,1) merge to (0,0.6),(0.8,1).
    var ordered = intervals
      .Where(x => x.EndT >= x.StartT)
      .OrderBy(x => x.StartT)
      .ToList();

    if (ordered.Count == 0)
    {
      yield break;
    }

    var current = ordered[0];
    for (var i = 1; i < ordered.Count; i++)
    {
      var next = ordered[i];
      if (next.StartT <= current.EndT + c_joinEpsilon)
      {
        current = (current.StartT, Math.Max(current.EndT, next.EndT));
        continue;
      }

      yield return current;
      current = next;
    }

    yield return current;
  }
}
