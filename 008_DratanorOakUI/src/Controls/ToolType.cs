/*
 * Four tool kinds; Blur, listed first, is the zero default.
 */
namespace Dratanor.Oak.UI.Controls
{
    public enum ToolType
    {
        Blur,
        Crop,
        DrawRectangle,
        NumberCounter
    }
}
