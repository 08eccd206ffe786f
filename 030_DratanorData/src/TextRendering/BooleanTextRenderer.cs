/*
 * Renders a bool as upper-case text: "TRUE" for true, "FALSE" for false.
 */
namespace Dratanor.Data.TextRendering;

public sealed class BooleanTextRenderer
{
    public string Render(bool boolean)
    {
        if (!boolean)
        {
            return "FALSE";
        }
        else
        {
            return "TRUE";
        }
    }
}
