namespace Dratanor.Library.Serializable.Typography;

/// <summary>
/// A font family in one weight and style, with or without underline and strikethrough.
/// </summary>
public sealed record ImmutableTypeface(ImmutableFontFamily FontFamily, FontWeight FontWeight, FontStyle FontStyle, bool Underline, bool Strikethrough);
