/*
 * Rendering hints; the only one asks that wrapping be prevented.
 */
namespace Dratanor.Elements.Text
{
    public enum RenderingHintKind
    {
        PreventWrapping,
    }
}
