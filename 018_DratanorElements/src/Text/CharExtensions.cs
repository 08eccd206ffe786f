namespace Dratanor.Elements.Text;

/// <summary>
/// How the text layout treats a character: a line break, a tab, other white space, or part of a word.
/// </summary>
public static class CharExtensions
{
    public enum WhitespaceCategory
    {
        None,
        Whitespace,
        Newline,
        Tab,
        Other,
    }

    public static WhitespaceCategory GetWhitespaceCategory(this char c) => c switch
    {
        '\t' => WhitespaceCategory.Tab,
        '\u000A' or '\u000B' or '\u000D' or '\u0085' or '\u2028' or '\u2029' => WhitespaceCategory.Newline,
        _ when char.IsWhiteSpace(c) => WhitespaceCategory.Whitespace,
        _ when char.IsControl(c) => WhitespaceCategory.None,
        _ => WhitespaceCategory.Other,
    };
}
