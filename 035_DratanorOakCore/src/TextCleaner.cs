/*
 * Strips every backspace and vertical tab character from the text.
 */
namespace Dratanor.Oak.Core;

public static class TextCleaner
{
    public static string Clean(string text)
    {
        return text.Replace("\b", "").Replace("\v", "");
    }
}
