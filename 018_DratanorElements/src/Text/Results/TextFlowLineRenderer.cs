/*
 * Lays out one line of text from a document iterator. RenderLine computes the start offset and
 * available width and places a list bullet on the first line. BuildLine then alternates skip and
 * box chunks until the line fills, a line break appears or the data ends. Each committed chunk is
 * queued in the segment accumulator as the iterator moves past it, while an immutable
 * LineMeasureState records the width used. A box that does not fit is left for the next line,
 * committed whole or split by characters, and a trimmer picked for the last line shapes the queue
 * into a TextFlowLine.
 */
using Grunt.Chromatics;
using Dratanor.Library.Serializable;
using Dratanor.Library.Serializable.Typography;
using Dratanor.Elements.Primitives;

namespace Dratanor.Elements.Text.Results;

public sealed class TextFlowLineRenderer
{
  public enum OperationResult
  {
    Continue,
    LineIsCompleted
  }

  /// <summary>
  /// Bounds for ListDefinition.BulletSize, read as a percentage of the text font size.
  /// </summary>
  private const double c_maxBulletSizePercent = 400;
  private const double c_minBulletSizePercent = 25;
  /// <summary>
  /// Collects the segments of the line being built; its IsEmpty decides whether an overflowing box
  /// must still be forced onto this line.
  /// </summary>
  private readonly SegmentAccumulator _builder = new();
  private readonly IDocumentIterator _iterator;
  private readonly ITextMeasurer _textMeasurer;
  private readonly TextTrimming _textTrimming;
  private readonly Dratanor.Elements.Primitives.TextWrapping _textWrapping;

  private TextFlowLineRenderer(ITextMeasurer textMeasurer, IDocumentIterator iterator,
    Dratanor.Elements.Primitives.TextWrapping textWrapping, TextTrimming textTrimming)
  {
    _textMeasurer = textMeasurer;
    _iterator = iterator;
    _textWrapping = textWrapping;
    _textTrimming = textTrimming;
  }

  /// <summary>
  /// Subscript and superscript text is measured at two thirds of the font size, so a 12-point run
  /// is measured at 8 points.
  /// </summary>
  internal static CharacterStyle AdjustStyleForBaseline(CharacterStyle input)
  {
    return input.BaselineAlignment switch
    {
      BaselineAlignment.Subscript or BaselineAlignment.Superscript =>
        input with
        {
          Font = input.Font.WithSize(input.Font.Size * 2.0 / 3.0),
        },
      _ => input,
    };
  }

  /// <summary>
  /// The vertical shift is derived from the measured ascent: with ascent 8, superscript gets 3.36
  /// and subscript gets -2.
  /// </summary>
  internal static double BaselineOffset(TextMeasureResult measure, BaselineAlignment baselineAlignment) =>
    baselineAlignment switch
    {
      BaselineAlignment.Subscript => -measure.Ascent * 0.25,
      BaselineAlignment.Superscript => measure.Ascent * 0.42,
            _ => 0.0,
    };

  /// <summary>
  /// Shrinks the font for subscript and superscript before measuring, so the returned ChunkStyle
  /// carries the adjusted style, its metrics and the baseline shift.
  /// </summary>
  internal static ChunkStyle Measure(ITextMeasurer textMeasurer, ReadOnlySpan<char> input, CharacterStyle style)
  {
    style = AdjustStyleForBaseline(style);

    TextMeasureResult measure = textMeasurer.Measure(input, style.Font);
    double baselineOffset = BaselineOffset(measure, style.BaselineAlignment);
    return new(measure, style, baselineOffset);
  }

  /// <summary>
  /// A new renderer is created on each call, so queued segments never carry over between lines; a
  /// bullet is considered only when isFirstLine is true.
  /// </summary>
  public static TextFlowLine RenderLine(
    IDocumentIterator iterator, TextBlockRenderSettings settings,
    TextRuler ruler, DoubleT lineHeight, Dratanor.Elements.Primitives.TextWrapping textWrapping,
    ITextMeasurer textMeasurer,
    ListDefinition listDefinition, ListItemIndex currentListIndex,
    bool isFirstLine, bool isLastLine, bool isInVerticalClippingMode)
  {
    LineMeasureState state = LineMeasureState.Create(ruler, settings, isFirstLine);

    TextFlowLineRenderer renderer = new(textMeasurer, iterator, textWrapping, settings.TextTrimming);
    if (isFirstLine)
    {
      state = renderer.RenderBullet(listDefinition, currentListIndex, ruler, state);
    }

    return renderer.BuildLine(state, isLastLine, isInVerticalClippingMode, lineHeight);
  }

  /// <summary>
  /// Returns the input unchanged when the length already matches; otherwise it remeasures the first
  /// length characters with the chunk's character style and recomputes the baseline offset.
  /// </summary>
  internal static BoxChunk SplitBoxByLength(ITextMeasurer textMeasurer, BoxChunk input, int length)
  {
    if (input.Chunk.Length == length)
    {
      return input;
    }

    ContentChunk c1 = input.Chunk.Take(length);
    CharacterStyle style = input.Style.CharacterStyle;
    TextMeasureResult measure = textMeasurer.Measure(c1.GetText(), style.Font);
    ChunkStyle s1 = new(measure, style, BaselineOffset(measure, style.BaselineAlignment));
    return new BoxChunk(c1, s1);
  }

  private TextFlowLine BuildLine(LineMeasureState state, bool isLastLine, bool isInVerticalClippingMode,
    DoubleT lineHeight)
  {
    // Each pass consumes at most one skip chunk and then one box, and either step can end the
    // line.
    OperationResult result = OperationResult.Continue;
    while (_iterator.HasMoreData && (result == OperationResult.Continue))
    {
      (result, state) = RenderSkip(state, isLastLine);
      if (result == OperationResult.Continue)
      {
        (result, state) = RenderBox(state, isLastLine);
      }
    }

    // The last line counts as clipped when text remains after it, so ellipsis and clipping
    // trimmers are built in clipping mode whenever text is left over or vertical clipping is on.
    bool isInClippingMode = isInVerticalClippingMode || (isLastLine && _iterator.HasMoreData);
    ILineTrimmer trimmer = TextFlowLineRenderer.CreateTrimmer(_textMeasurer, state, _textTrimming, isLastLine, isInClippingMode);

    // Trimming happens only here, after all chunks are queued, so the width checks in the loop use
    // untrimmed measurements.
    var line = _builder.CreateSegments(trimmer, lineHeight);
    return TextFlowLine.Create(state.XOffset, line);
  }

  /// <summary>
  /// A limit of -1 commits every segment; otherwise only the first limit segments are committed,
  /// which lets SplitBoxesToFit commit just the boxes that fit.
  /// </summary>
  private LineMeasureState CommitBoxes(List<BoxChunk> segments,
    LineMeasureState state, int limit = -1)
  {
    if (segments.Count == 0)
    {
      return state;
    }

    if (limit == -1)
    {
      limit = segments.Count;
    }

    for (int i = 0; i < segments.Count && i < limit; i++)
    {
      BoxChunk segment = segments[i];
      state = CommitBox(segment, state);
    }

    return state;
  }

  /// <summary>
  /// Queueing the chunk, advancing the iterator by its length and adding its width happen together,
  /// so builder, iterator position and measured width stay in step; chunks that are only peeked are
  /// read again for the next line.
  /// </summary>
  private LineMeasureState CommitBox(BoxChunk input, LineMeasureState state)
  {
    _builder.Enqueue(input);
    _iterator.MoveForward(input.Chunk.Length);
    return state.AddXCurrent(input.Style.TextWidth);
  }

  private static ILineTrimmer CreateTrimmer(ITextMeasurer textMeasurer, LineMeasureState state, TextTrimming textTrimming,
    bool isLastLine, bool isInClippingMode)
  {
    // Lines before the last are never trimmed, whatever the trimming mode.
    if (!isLastLine)
    {
      return NoneTrimmer.Instance;
    }

    return textTrimming switch
    {
      TextTrimming.WordEllipsis => new WordEllipsisTrimmer(textMeasurer, state.AvailableWidth, isInClippingMode),
      TextTrimming.CharacterEllipsis => new CharacterEllipsisTrimmer(textMeasurer, state.AvailableWidth, isInClippingMode),
      TextTrimming.WordClipping => new WordClippingTrimmer(state.AvailableWidth),
      TextTrimming.CharacterClipping => new CharacterClippingTrimmer(textMeasurer, state.AvailableWidth),
      _ => NoneTrimmer.Instance,
    };
  }

  private static (ImmutableFont font, Color color) ExtractBulletStyle(ListDefinition listDefinition, ContentChunk chunk)
  {
    CharacterStyle initialStyle = chunk.CalculateInitialStyle();
    ImmutableFont result = initialStyle.Font;
    var color = listDefinition.BulletColor ?? initialStyle.Color;
    var weight = FontWeights.Normal;
    var style = FontStyles.Normal;

    // Bullet, CircleOpen and Square keep the text's weight and style. Every other bullet style uses
    // normal weight and style.
    switch (listDefinition.BulletStyle)
    {
      case BulletStyle.Bullet:
      case BulletStyle.CircleOpen:
      case BulletStyle.Square:
      {
        weight = result.Typeface.FontWeight;
        style = result.Typeface.FontStyle;
        break;
      }
    }

    // The size is a clamped percentage of the text size: with 12-point text, a BulletSize of 500
    // clamps to 400 and gives 48, and 10 clamps to 25 and gives 3; with no BulletSize the bullet
    // stays at 12.
    double size = listDefinition.BulletSize is null
      ? result.Size
      : (result.Size * Math.Clamp(listDefinition.BulletSize!.Value,
          TextFlowLineRenderer.c_minBulletSizePercent,
          TextFlowLineRenderer.c_maxBulletSizePercent)) / 100.0;

    // Only the font family, weight and style are carried over from the text typeface.
    result = new(new(result.Typeface.FontFamily, weight, style, false, false), size);
    return (result, color);
  }

  private static string GetBullet(Dratanor.Elements.Primitives.BulletStyle bulletStyle,
    ListItemIndex listIndex)
  {
    return BulletGlyphs.GetGlyph(bulletStyle, listIndex);
  }

  private ChunkStyle Measure(ReadOnlySpan<char> input, CharacterStyle style)
  {

    return TextFlowLineRenderer.Measure(_textMeasurer, input, style);
  }

  private (OperationResult result, LineMeasureState state) RenderBox(LineMeasureState state, bool isLastLine)
  {
    // The box is only peeked; the iterator moves only when boxes are committed, so returning
    // LineIsCompleted leaves the box for the next line.
    ContentChunk chunk = _iterator.PeekNextBox();
    if (chunk.Length == 0)
    {
      return (OperationResult.Continue, state);
    }

    // A full line ends before measuring, unless wrapping is off or nothing is queued yet, in which
    // case the box is still processed.
    if ((state.RemainingWidth <= 0) && (_textWrapping != Dratanor.Elements.Primitives.TextWrapping.NoWrap) &&
         !_builder.IsEmpty)
    {
      return (OperationResult.LineIsCompleted, state);
    }

    List<BoxChunk> segments = new();
    double chunkWidth = 0;
    // Each single-style piece is measured separately, and their widths are summed to decide
    // whether the whole box fits.
    foreach (ContentChunk subchunk in chunk.ConstrainToSingleStyles())
    {
      var initialStyle = subchunk.CalculateInitialStyle();
      ChunkStyle measure = Measure(subchunk.GetText(), initialStyle);
      chunkWidth += measure.TextWidth;

      segments.Add(new BoxChunk(subchunk, measure));
    }

    // The 0.001 tolerance absorbs rounding, so a box measuring exactly the remaining width still
    // fits; on the last line or with NoWrap the box is committed even if it overflows, and the
    // excess is left to the trimmer.
    if (_textWrapping == Dratanor.Elements.Primitives.TextWrapping.NoWrap || isLastLine || chunkWidth <= state.RemainingWidth + 0.001)
    {
      state = CommitBoxes(segments, state);
      return (OperationResult.Continue, state);
    }

    // A box that does not fit on an empty line, or at the very start of the text, must be placed
    // here so layout advances: with WrapWithOverflow or a wrap-preventing chunk it overflows
    // whole, and otherwise it is cut to the remaining width.
    if (_builder.IsEmpty || _iterator.Index == 0)
    {
      state = _textWrapping == Dratanor.Elements.Primitives.TextWrapping.WrapWithOverflow || chunk.IsPreventWrapping()
        ? CommitBoxes(segments, state)
        : SplitBoxesToFit(segments, state);

      return (OperationResult.Continue, state);
    }

    return (OperationResult.LineIsCompleted, state);
  }

  private LineMeasureState RenderBullet(ListDefinition listDefinition, ListItemIndex currentListIndex, TextRuler ruler,
    LineMeasureState state)
  {
    // No bullet is drawn when the list style is None, the item index is none, or there is no text
    // to take the bullet's style from.
    if (listDefinition.BulletStyle == Dratanor.Elements.Primitives.BulletStyle.None || currentListIndex.IsNone || !_iterator.HasMoreData)
    {
      return state;
    }

    // Peek to be able to extract the appropriate styles and such
    ContentChunk firstChunk = _iterator.PeekNextCharacter();

    var bullet = TextFlowLineRenderer.GetBullet(listDefinition.BulletStyle, currentListIndex);

    var (font, color) = ExtractBulletStyle(listDefinition, firstChunk);
    TextMeasureResult bulletMeasure = _textMeasurer.Measure(bullet, font);
    double offset = state.XOffset;
    // The bullet width reaches the next tab stop after its glyph: with offset 10, a glyph 6 wide
    // and the next stop after 16 at 36, the bullet takes 26, so the text starts on the tab stop.
    double bulletWidth = TabStopCalculator.GetTabStopAfter(ruler, offset + bulletMeasure.TextWidth, true).Position - offset;

    ChunkStyle bulletStyle = new(bulletMeasure, new(font, color, BaselineAlignment.Default), 0);
    BulletChunk bulletSegment = new(bullet, bulletWidth, bulletStyle, currentListIndex.Index.IsActive);

    _builder.Enqueue(bulletSegment);

    return state.AddXCurrent(bulletSegment.Width);
  }

  private (OperationResult result, LineMeasureState state) RenderSkip(LineMeasureState state, bool isLastLine)
  {
    // The skip chunk is cut at the first style change and consumed at once, unlike boxes, so it
    // always belongs to this line.
    ContentChunk chunk = _iterator.PeekNextSkip().ConstrainToSingleStyle();
    _iterator.MoveForward(chunk.Length);
    if (chunk.Length == 0)
    {
      OperationResult result = OperationResult.Continue;

      // With trimming on and no width left, an empty skip ends the line, except on the last line
      // at index 0 with data still pending, where the loop goes on to RenderBox.
      if ((_textTrimming != TextTrimming.None) && (state.RemainingWidth <= 0))
      {
        if (!isLastLine || (_iterator.Index != 0) || !_iterator.HasMoreData)
        {
          result = OperationResult.LineIsCompleted;
        }
      }

      return (result, state);
    }

    CharacterStyle style = chunk.CalculateInitialStyle();
    ReadOnlySpan<char> input = chunk.GetText();

    ChunkStyle measure = Measure(input, style);

    // A line break is queued as a soft line break segment and ends the line; TextFlowLine later
    // leaves its width out.
    if (chunk.IsLineBreak())
    {
      _builder.Enqueue(new SoftLineBreakChunk(chunk, measure));
      state = state.AddXCurrent(measure.TextWidth);
      return (OperationResult.LineIsCompleted, state);
    }

    _builder.Enqueue(new SkipChunk(chunk, measure));
    state = state.AddXCurrent(measure.TextWidth);
    return (OperationResult.Continue, state);
  }

  private BoxChunk SplitBoxByLength(BoxChunk input, int length)
  {
    return TextFlowLineRenderer.SplitBoxByLength(_textMeasurer, input, length);
  }

  private LineMeasureState SplitBoxesToFit(List<BoxChunk> segments,
    LineMeasureState state)
  {
    if (segments.Count == 0)
    {
      return state;
    }

    // Counts the leading segments whose running width stays within the remaining width: widths 30,
    // 40 and 50 with 80 remaining commit the first two boxes and split the third into the 10 that
    // are left.
    int chunIndex = 0;
    double chunkWidth = 0;
    for (; chunIndex < segments.Count; chunIndex++)
    {
      if (chunkWidth + segments[chunIndex].Style.TextWidth > state.RemainingWidth)
      {
        break;
      }

      chunkWidth += segments[chunIndex].Style.TextWidth;
    }

    state = CommitBoxes(segments, state, chunIndex);
    if (chunIndex < segments.Count)
    {
      state = SplitBoxToFit(segments[chunIndex], state);
    }

    return state;
  }

  private LineMeasureState SplitBoxToFit(BoxChunk input, LineMeasureState state)
  {
    if (input.Chunk.Length == 0)
    {
      return state;
    }

    // Finds how many characters of the box fit into the remaining width.
    int maxCharacterAmount = LineTrimmer.FindCharacterLength(input.Chunk.GetText(), input.Style.CharacterStyle,
      state.RemainingWidth, _textMeasurer);
    // When no character fits, a line that is still empty takes one character anyway so layout
    // always advances; otherwise the box waits for the next line.
    if (maxCharacterAmount == 0)
    {
      if (_builder.IsEmpty)
      {
        maxCharacterAmount = 1;
      }
      else
      {
        return state;
      }
    }

    BoxChunk boxChunk = SplitBoxByLength(input, maxCharacterAmount);
    return CommitBox(boxChunk, state);
  }

  /// <summary>
  /// Immutable width bookkeeping for one line: XOffset is where content starts, XCurrent is the
  /// width used after it, and AvailableWidth is the total allowed from XOffset.
  /// </summary>
  private readonly struct LineMeasureState
  {
    public static LineMeasureState Create(TextRuler ruler, TextBlockRenderSettings settings, bool isFirstLine)
    {
      // With width 200, right indent 10, left indent 20 and first-line indent 15, content starts
      // at 35 and 155 is available; a negative result is clamped to 0.
      double availableWidth = settings.AvailableSize.Width - ruler.Indentation.RightIndentation;
      double x = ruler.Indentation.LeftIndentation + (isFirstLine ? ruler.Indentation.FirstLineIndentation : ruler.Indentation.HangingIndentation);
      availableWidth -= x;
      availableWidth = Math.Max(0, availableWidth);
      return new LineMeasureState(availableWidth, x, 0);
    }


    public LineMeasureState(double availableWidth, double xOffset, double xCurrent)
    {
      AvailableWidth = availableWidth;
      XOffset = xOffset;
      XCurrent = xCurrent;
    }

    public double AvailableWidth { get; }
    /// <summary>
    /// RemainingWidth never drops below zero, so an overflowing commit simply reads as a full line.
    /// </summary>
    public double RemainingWidth => Math.Max(0, AvailableWidth - XCurrent);
    public double XCurrent { get; }
    public double XOffset { get; }

    public LineMeasureState AddXCurrent(double width)
    {
      return new LineMeasureState(AvailableWidth, XOffset, XCurrent + width);
    }

    public LineMeasureState WithXOffset(double xOffset)
    {
      return new LineMeasureState(AvailableWidth, xOffset, XCurrent);
    }
  }
}
