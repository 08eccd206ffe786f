/*
 * Returns the text unchanged, or the marker <Null> when it is null.
 */
namespace Dratanor.Data.TextRendering;

public sealed class StringTextRenderer
{
    private const string c_null = "<Null>";

    public string Render(string text)
    {
        return text ?? c_null;
    }
}
