/*
 * Immutable text styling made of a font, a color and a baseline alignment, with a black default
 * and a factory that assembles the font from separate settings.
 */
using Dratanor.Library.Serializable.Typography;

using Grunt.Chromatics;


namespace Dratanor.Elements.Text;

public sealed record CharacterStyle(ImmutableFont Font, Color Color, BaselineAlignment BaselineAlignment)
{
	public static readonly CharacterStyle Default = new CharacterStyle(ImmutableFont.Default, Colors.Black, BaselineAlignment.Default);

	/// <summary>
	/// Wraps the typeface settings into a typeface, then pairs it with fontSize.
	/// </summary>
	public static CharacterStyle Create(ImmutableFontFamily fontFamily, double fontSize, FontWeight fontWeight, FontStyle fontStyle, bool fontUnderline, bool fontStrikethrough, Color color, BaselineAlignment baselineAlignment)
		=> new CharacterStyle(new ImmutableFont(new ImmutableTypeface(fontFamily, fontWeight, fontStyle, fontUnderline, fontStrikethrough), fontSize), color, baselineAlignment);
}
