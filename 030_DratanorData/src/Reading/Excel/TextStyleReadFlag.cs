/*
 * Flags that pick which text style attributes to read, one bit each from bit 0 to bit 15, with
 * named groups for font, bold-italic-underline, alignment and superscript/subscript.
 */
using System;

namespace Dratanor.Data.Reading.Excel;

[Flags]
public enum TextStyleReadFlag {
  None = 0,

  BackgroundColor = 1 << 0,
  ForegroundColor = 1 << 1,
  FontFamily = 1 << 2,
  FontSize = 1 << 3,
  Bold = 1 << 4,
  Italic = 1 << 5,
  Underline = 1 << 6,
  Strikethrough = 1 << 7,
  Subscript = 1 << 8,
  Superscript = 1 << 9,
  HorizontalAlignment = 1 << 10,
  VerticalAlignment = 1 << 11,
  Indentation = 1 << 12,
  Rotation = 1 << 13,
  WrapText = 1 << 14,
  VerticalText = 1 << 15,

  // Aggregated
  Font = FontFamily | FontSize,
  BIU = Bold | Italic | Underline,
  Alignment = HorizontalAlignment | VerticalAlignment,
  SuperSub = Superscript | Subscript,

  /// <summary>
  /// Covers all sixteen single flags, so All equals 65535; a newly added flag must also be listed
  /// here to be included.
  /// </summary>
  All = BackgroundColor | ForegroundColor | Font | BIU | Strikethrough | SuperSub | Alignment | Rotation | Indentation | WrapText | VerticalText
}
