/*
 * Layout direction: horizontal or vertical.
 */
namespace Dratanor.Elements.Primitives
{
    public enum Orientation
    {
        Horizontal,
        Vertical
    }
}
