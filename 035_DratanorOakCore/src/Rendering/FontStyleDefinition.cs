using System;
using System.Text;
using Dratanor.Library.Serializable.Typography;
using Grunt.Chromatics;
using static Dratanor.Library.Extensions.StringBuilderExtentions;

namespace Dratanor.Oak.Core.Rendering;

/// <summary>
///   The <see cref="FontStyleDefinition"/> structure defines
///   a font description.
/// </summary>
public readonly partial struct FontStyleDefinition : IEquatable<FontStyleDefinition>
{
  /// <summary>
  ///   Creates a new <see cref="FontStyleDefinition"/>
  ///   informed by a <see cref="Typeface"/> instance,
  ///   <paramref name="fontSize"/>, and <paramref name="fontColor"/>.
  /// </summary>
  /// <param name="typeface">The typeface for this instance.</param>
  /// <param name="fontSize">The font size for this instance.</param>
  /// <param name="fontColor">The font color for this instance.</param>
  public FontStyleDefinition( ImmutableTypeface typeface, double fontSize, Color fontColor )
  {
    Typeface    = typeface;
    FontSize    = fontSize;
    FontColor   = fontColor;
  }

  /// <summary>
  ///   A <see cref="Color"/> instance defining the font's
  ///   color.
  /// </summary>
  public readonly Color FontColor;

  /// <summary>
  ///   A <see cref="double"/> with the font's size.
  /// </summary>
  public readonly double FontSize;

  /// <summary>
  ///   A <see cref="Typeface"/> instance defining the font's
  ///   various properties.
  /// </summary>
  public readonly ImmutableTypeface Typeface;

  /// <summary>
  ///   Appends a <see cref="string"/> that represents the font
  ///   information for this instance, in the form of a CSS
  ///   rule, to a provided <see cref="StringBuilder"/> instance.
  /// </summary>
  /// <param name="sb">The <see cref="StringBuilder"/> to append to.</param>
  /// <param name="fontName">The name of the font to reference in the rule.</param>
  /// <param name="nonce">The nonce of the enveloping SVG instance.</param>
  /// <param name="fontStyleId">The offset of this font requirement that the plot has.</param>
  public void AppendFontStyle( StringBuilder sb, string fontName, string nonce, int fontStyleId )
  {
    // The nonce is in the class name, so rules from different SVGs on one page cannot clash. Names
    // are built as .f{nonce}{hex id}.
    sb.Append(".f").Append(nonce).AppendHexId(fontStyleId);
    sb.Append('{');
    // The size is scaled by 4 before it is written, so FontSize is not in CSS pixels as given. A
    // size of 10 writes 40px.
    sb.Append("font-size:").AppendGeometry(FontSize * 4);
    // The font name is written as is, without quotes or escaping. Names with spaces or CSS
    // characters must already be in a valid form.
    sb.Append("px;font-family:").Append(fontName);
    sb.Append(";fill:").AppendRgbHex(FontColor);

    // Fully opaque colours leave out fill-opacity. This keeps the rule short; the default opacity
    // is already 1.
    if ( FontColor.A != byte.MaxValue )
      sb.Append(";fill-opacity:").AppendOpacityNormalized(FontColor.A);
    // Only exact Bold and Italic are written. Other weights and styles fall back to the browser
    // defaults.
    if ( Typeface.FontWeight == FontWeights.Bold )
      sb.Append(";font-weight:bold");
    if ( Typeface.FontStyle == FontStyles.Italic )
      sb.Append(";font-style:italic");
    // Each rule ends with a newline so that rules for many font ids can be added one after another
    // into a single style block.
    sb.Append(";}\n");
  }

  /// <summary>
  ///   Returns a value that indicates whether the current instance
  ///   is <b>equal</b> to <paramref name="obj"/>.
  /// </summary>
  /// <param name="obj">An <see cref="object"/> to test for equality.</param>
  /// <returns>
  ///   <b>TRUE</b> if <paramref name="obj"/> is an <see cref="object"/>
  ///   to type <see cref="FontStyleDefinition"/> or <see cref="Nullable{T}"/>
  ///   where T is of type <see cref="FontStyleDefinition"/>; otherwise,
  ///   <b>FALSE</b>.
  /// </returns>
  public override bool Equals( object obj ) => obj is FontStyleDefinition val && Equals(val);

  /// <summary>
  ///   Returns a value that indicates whether two instances
  ///   of type <see cref="FontStyleDefinition"/> are <b>equal</b>.
  /// </summary>
  /// <param name="left">The first of two <see cref="FontStyleDefinition"/> instances to test for equality.</param>
  /// <param name="right">The second of two <see cref="FontStyleDefinition"/> instances to test for equality.</param>
  /// <returns><b>TRUE</b> if both <paramref name="left"/> and <paramref name="right"/> are equal; otherwise, <b>FALSE</b>.</returns>
  public static bool operator == ( FontStyleDefinition left, FontStyleDefinition right ) => left.Equals(right);

  /// <summary>
  ///   Returns a value that indicates whether two instances
  ///   of type <see cref="FontStyleDefinition"/> are not equal.
  /// </summary>
  /// <param name="left">The first of two <see cref="FontStyleDefinition"/> instances to test for non-equality.</param>
  /// <param name="right">The second of two <see cref="FontStyleDefinition"/> instances to test for non-equality.</param>
  /// <returns><b>TRUE</b> if both <paramref name="left"/> and <paramref name="right"/> are not equal; otherwise, <b>FALSE</b>.</returns>
  public static bool operator != ( FontStyleDefinition left, FontStyleDefinition right ) => !left.Equals(right);

  /// <summary>
  ///   Serves as a hash function for a particular type. 
  /// </summary>
  /// <returns>
  ///   A hash code for the current <see cref="object"/>.
  /// </returns>
  public bool Equals( FontStyleDefinition other ) =>
    Typeface.Equals(other.Typeface) && FontSize.Equals(other.FontSize) && FontColor.Equals(other.FontColor);

  public override int GetHashCode() => HashCode.Combine(Typeface, FontSize, FontColor);
}
