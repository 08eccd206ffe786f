namespace Dratanor.Data.Parsing;

/// <summary>
/// Thrown when a number format pattern cannot be parsed.
/// </summary>
public sealed class InvalidFormatException(string message, string format) : FormatException(message)
{
    public string Format { get; } = format;
}
