/*
 * Draws text flow artifacts onto a System.Drawing Graphics. The layout box is rotated about the
 * centre of the artifact's bounds, and then blocks, lines and segments are drawn top to bottom and
 * left to right, each segment aligned on its line's baseline. Typeface metrics are stored as
 * per-em ratios and scaled by each font's size. Fonts and typefaces are cached per value in static
 * concurrent dictionaries shared by all threads.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Immutable;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Linq;
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Text;
using Dratanor.Elements.Text.Results;
using Dratanor.Library.Serializable.Typography;
using Dratanor.Oak.Core.Rendering;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint;

public static class TextFlowGraphicsRenderer
{
  /// <summary>
  /// Under contention, GetOrAdd may run the factory more than once, but the dictionary keeps only
  /// one of the results.
  /// </summary>
  private static ConcurrentDictionary<ImmutableFont, FontInfo> s_fontCache = new();

  private static readonly Pen s_penDebugTextContainer = new(Brushes.Blue, 0.01f) { DashPattern = new[] { 2f, 2f } };
  private static readonly Pen s_penDebugTextLine = new(Brushes.Orange, 0.01f) { DashPattern = new[] { 2f, 2f } };
  private static readonly Pen s_penDebugTextSegment = new(Brushes.Green, 0.01f) { DashPattern = new[] { 2f, 2f } };
  /// <summary>
  /// The shared GenericTypographic instance is cloned so that adding MeasureTrailingSpaces does not
  /// alter it. The flag keeps trailing spaces instead of dropping them.
  /// </summary>
  private static Lazy<StringFormat> s_stringFormat = new(() =>
  {
    var stringFormat = (StringFormat)StringFormat.GenericTypographic.Clone();
    stringFormat.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
    return stringFormat;
  });
  private static ConcurrentDictionary<ImmutableTypeface, TypeFaceInfo> s_typefaceCache = new();

  public static void DrawTextFlowArtifact(Graphics graphics, TextFlowArtifact textFlowArtifact, DebugRenderOptions renderOptions)
  {
    var bounds = textFlowArtifact.Bounds.Convert();
    var blocks = textFlowArtifact.TextBlocks;
    var layoutSize = textFlowArtifact.LayoutSize;

    // Save and Restore keep the translations and rotation from leaking into the caller's later
    // drawing.
    var graphicsScope = graphics.Save();

    // The order matters: move the origin to the centre of the bounds, rotate there, then step back
    // by half the layout size. Example: bounds (10,20,100,50) and layout 80x40 put the unrotated
    // top-left at (20,25).
    graphics.TranslateTransform(bounds.X + bounds.Width / 2f, bounds.Y + bounds.Height / 2f);
    graphics.RotateTransform((float)textFlowArtifact.Rotation);
    graphics.TranslateTransform(-(float)layoutSize.Width / 2f, -(float)layoutSize.Height / 2f);
    DrawTextFlowBlocks(graphics, new SizeF((float)layoutSize.Width, (float)layoutSize.Height), blocks, renderOptions);

    graphics.Restore(graphicsScope);
  }

  private static FontInfo CreateFontInfo(ImmutableFont font)
  {
    var typefaceInfo = GetTypefaceInfo(font.Typeface);
    var size = (float)font.Size;
    // The font is built in pixel units, so the size and the cached per-em metrics share one unit.
    return new FontInfo(
      new Font(typefaceInfo.FontFamily, size, typefaceInfo.FontStyle, GraphicsUnit.Pixel),
      typefaceInfo);
  }

  private static TypeFaceInfo CreateTypeFaceInfo(ImmutableTypeface typeface)
  {
    var fontName = typeface.FontFamily.GetName(CultureInfo.InvariantCulture);
    var fontStyle = System.Drawing.FontStyle.Regular;
    if (typeface.Strikethrough)
      fontStyle |= System.Drawing.FontStyle.Strikeout;
    if (typeface.Underline)
      fontStyle |= System.Drawing.FontStyle.Underline;
    if (typeface.FontStyle == FontStyles.Italic)
      fontStyle |= System.Drawing.FontStyle.Italic;
    if (typeface.FontWeight == FontWeights.Bold)
      fontStyle |= System.Drawing.FontStyle.Bold;

    // Size 12 is only a carrier for the family, since the metrics below are divided by the em
    // height. Example: em 2048 and cell ascent 1854 give an ascent ratio of about 0.905.
    var font = new Font(fontName, 12, fontStyle);
    var fontFamily = font.FontFamily;
    var emHeight = fontFamily.GetEmHeight(fontStyle);
    var lineSpacing = fontFamily.GetLineSpacing(fontStyle) / emHeight;
    var ascent = fontFamily.GetCellAscent(fontStyle) / emHeight;

    return new TypeFaceInfo(fontFamily, fontStyle, ascent, lineSpacing);
  }

  /// <summary>
  /// The lines are placed as the SVG renderer places them: each line's own offset (indentation and
  /// list bullets are laid out into it) for left alignment, the free width for right alignment.
  /// </summary>
  private static void DrawTextFlowBlocks(Graphics graphics, SizeF size, ImmutableArray<TextFlowBlock> blocks, DebugRenderOptions renderOptions)
  {
    if (renderOptions.HasFlag(DebugRenderOptions.TextContainer))
      graphics.DrawRectangle(s_penDebugTextContainer, 0, 0, size.Width, size.Height);

    var containerWidth = size.Width;

    var partY = 0f;
    foreach (var block in blocks)
    {
      for (var i = 0; i < block.Lines.Count; i++)
      {
        var line = block.Lines[i];
        // Example for centre alignment: container 200, line width 120 and XOffset 10 give
        // (200-120+10)/2 = 45.
        var partX = block.TextAlignment switch
        {
          TextAlignment.Left => (float)line.XOffset,
          TextAlignment.Right => (float)(containerWidth - line.Width),
          TextAlignment.Center => (float)((containerWidth - line.Width + line.XOffset) / 2d),
          _ => throw new NotSupportedException()
        };

        if (renderOptions.HasFlag(DebugRenderOptions.TextLine))
          graphics.DrawRectangle(s_penDebugTextLine, partX, partY, (float)line.Width, (float)line.Height);

        foreach (var segment in line.Segments)
        {
          var fontInfo = GetFontInfo(segment.Font);
          var text = segment.Text;
          using var brush = new SolidBrush(segment.Color.Convert());
          var marginY = fontInfo.Baseline;
          // Subtracting the font's ascent turns the line's baseline into the top of the text cell,
          // and a positive BaselineOffset raises the segment. Example: partY 30, baseline 16,
          // ascent 18.1 and offset 0 give 27.9.
          var actualSegmentY = partY + (float)line.Baseline - marginY - (float)segment.BaselineOffset;
          graphics.DrawString(text, fontInfo.Font, brush, partX, actualSegmentY, s_stringFormat.Value);
          if (renderOptions.HasFlag(DebugRenderOptions.TextSegment))
            graphics.DrawRectangle(s_penDebugTextSegment, partX, actualSegmentY, (float)segment.Width, (float)segment.TextHeight);
          // The x position advances by the laid-out segment width rather than by a width measured
          // with GDI.
          partX += (float)segment.Width;
        }

        partY += (float)line.Height;
      }

      // Paragraph spacing is added after every block, including the last one.
      partY += (float)block.ParagraphSpacing;
    }
  }

  private static FontInfo GetFontInfo(ImmutableFont font)
    => s_fontCache.GetOrAdd(font, CreateFontInfo);

  private static TypeFaceInfo GetTypefaceInfo(ImmutableTypeface typeface)
    => s_typefaceCache.GetOrAdd(typeface, CreateTypeFaceInfo);

  private record FontInfo(Font Font, TypeFaceInfo FontFamilyInfo)
  {
    /// <summary>
    /// These are the per-em ratios scaled by the font size. Example: a 20 px font with ratio 0.905
    /// has a baseline of 18.1 px.
    /// </summary>
    public float Baseline => Font.Size * FontFamilyInfo.Baseline;
    public float LineSpacing => Font.Size * FontFamilyInfo.LineSpacing;
  }

  private record TypeFaceInfo(FontFamily FontFamily, System.Drawing.FontStyle FontStyle, float Baseline, float LineSpacing);
}
