namespace Dratanor.Data.TextRendering.DateTime;

/// <summary>
/// Literal text of a date pattern, written out as it stands.
/// </summary>
public readonly record struct PatternSegment(string Text);
