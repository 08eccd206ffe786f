namespace Dratanor.Library.TextInput;

/// <summary>
/// The outcome of parsing a number typed as text: a plain value, a percentage or a failure.
/// </summary>
public interface IDoubleParseResult
{
}
