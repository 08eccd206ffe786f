/*
 * Holds one laid-out line of segments and its extents, built by the Create factories, which fold
 * per-segment metrics into line-wide maxima. Height is Top plus Bottom, so the Trim methods
 * shorten a line by replacing Top with Ascent or Bottom with Descent, which zeroes the matching
 * spacing. BuildHash feeds the line's measurements and then each segment into a shared hash
 * builder.
 */
using Dratanor.Library.Extensions;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.Elements.Text.Results;

public sealed class TextFlowLine
{
  /// <summary>
  /// Builds a line with no segments whose whole height sits in Top, so Height equals the given
  /// height and Width is zero.
  /// </summary>
  public static TextFlowLine CreateEmpty(double xOffset, double height)
  {
    var noSegments = ImmutableList.Create<TextFlowSegment>();
    return new(noSegments, xOffset, 0, height, 0, 0, 0);
  }
  public static TextFlowLine Create(double xOffset, params ImmutableList<TextFlowSegment> segments)
  {
    if (segments.IsEmpty)
    {
      return new(segments, xOffset, 0, 0, 0, 0, 0);
    }

    // Each metric is the maximum over all segments: tops 10 and 14 with bottoms 3 and 5 give Top
    // 14, Bottom 5 and Height 19.
    double top = segments[0].LineTop;
    double bottom = segments[0].LineBottom;
    double ascent = segments[0].Ascent;
    double descent = segments[0].Descent;

    for (int i = 1; i < segments.Count; i++)
    {
      TextFlowSegment segment = segments[i];
      top = Math.Max(top, segment.LineTop);
      bottom = Math.Max(bottom, segment.LineBottom);
      ascent = Math.Max(ascent, segment.Ascent);
      descent = Math.Max(descent, segment.Descent);
    }

    double width = CalculateWidth(segments);

    return new(segments, xOffset, width, top, bottom, ascent, descent);
  }

  public static TextFlowLine Create(params ImmutableList<TextFlowSegment> segments)
  {
    return Create(0, segments);
  }

  public TextFlowLine(ImmutableList<TextFlowSegment> segments, double xOffset, double width,
    double top, double bottom, double ascent, double descent)
  {
    Segments = segments;
    XOffset = xOffset;
    Width = width;
    Top = top;
    Bottom = bottom;

    Ascent = ascent;
    Descent = descent;
  }

  public double Ascent { get; }
  public double Baseline => Top;
  public double Bottom { get; }
  public double Descent { get; }
  public double Height => Top + Bottom;
  public bool IsEmpty => this.Segments.IsEmpty || this.Segments.All(x => x.IsEmpty);
  public ImmutableList<TextFlowSegment> Segments { get; }
  public double TextHeight => Ascent + Descent;
  public double Top { get; }
  public double Width { get; }
  public double XOffset { get; }

  /// <summary>
  /// Segments hinted as trailing whitespace or soft line breaks are left out, so they never widen
  /// the line.
  /// </summary>
  private static double CalculateWidth(ImmutableList<TextFlowSegment> source)
  {
    double result = 0.0;
    foreach (var item in source)
    {
      if (item.TypeHint != SegmentTypeHint.TrailingWhitespace && item.TypeHint != SegmentTypeHint.SoftLineBreak)
      {
        result += item.Width;
      }
    }

    return result;
  }

  public double BottomSpacing()
  {
    return this.Bottom - this.Descent;
  }

  public void BuildHash(ArtifactHashBuilder builder)
  {
    builder.Write(Width);
    builder.Write(Height);
    // An offset close to zero writes nothing, so such a line hashes the same as one with an offset
    // of exactly zero.
    if (!XOffset.IsCloseTo(0))
    {
      builder.Write(XOffset);
    }

    foreach (var segment in Segments)
    {
      segment.BuildHash(builder);
    }
  }

  public double TopSpacing()
  {
    return this.Top - this.Ascent;
  }

  public override string ToString()
  {
    int length = Segments.Count == 0 ? 0 : Segments.Sum(x => x.Text.Length);
    System.Text.StringBuilder result = new();
    result.Append($"({length}) ");
    foreach (var segment in Segments)
    {
      result.Append(segment.ToString());
    }

    return result.ToString();
  }

  /// <summary>
  /// Setting Bottom to Descent makes BottomSpacing return zero; TrimTopSpacing does the same for
  /// TopSpacing.
  /// </summary>
  public TextFlowLine TrimBottomSpacing()
  {
    return new(Segments, XOffset, Width, Top, Descent, Ascent, Descent);
  }

  public TextFlowLine TrimTopSpacing()
  {
    return new(Segments, XOffset, Width, Ascent, Bottom, Ascent, Descent);
  }
}
