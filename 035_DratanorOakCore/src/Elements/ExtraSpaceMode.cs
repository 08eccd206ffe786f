namespace Dratanor.Oak.Core.Elements;

/// <summary>
/// Whether a space calculation reports only the sides that grew (ExtraOnly) or also how much the
/// others shrank (All).
/// </summary>
public enum ExtraSpaceMode
{
    All,
    ExtraOnly
}
