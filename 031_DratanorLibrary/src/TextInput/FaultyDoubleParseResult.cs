namespace Dratanor.Library.TextInput
{
    /// <summary>
    /// This should not be used by anything outside of string to double parsing.
    /// If you think you should get this outside of parsing, your code is probably using the parser implementation incorrectly
    /// </summary>
    public sealed record FaultyDoubleParseResult : IDoubleParseResult
    {
    }
}
