/*
 * An element's display state: visible, hidden or collapsed.
 */
namespace Dratanor.Elements.Primitives
{
    public enum Visibility
    {
        Visible,
        Hidden,
        Collapsed,
    }
}
