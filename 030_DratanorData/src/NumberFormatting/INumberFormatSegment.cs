namespace Dratanor.Data.NumberFormatting;

/// <summary>
/// One piece of a number format section: the value, a text, a sign such as % or the currency symbol.
/// </summary>
public interface INumberFormatSegment
{
}
