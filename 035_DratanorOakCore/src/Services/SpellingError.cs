namespace Dratanor.Oak.Core.Services;

/// <summary>
/// A word of a checked text that the spell checker's dictionary does not hold.
/// </summary>
public sealed record SpellingError;
