/*
 * Splits one leading newline off text, returning a LineBreak marker and the rest, or null and the
 * unchanged text.
 */
namespace Dratanor.SpreadsheetML;

public sealed record LineBreak : IInline
{
    private const string c_lineBreakCharacter = "\n";

    public static (LineBreak? LineBreak, string Text) Break(string text)
    {
        if (!text.StartsWith(c_lineBreakCharacter))
        {
            return (null, text);
        }

        // Only the first character is dropped, so "\n\nA" gives a break plus "\nA" for the next
        // call.
        return (new(), text[1..]);
    }
}
