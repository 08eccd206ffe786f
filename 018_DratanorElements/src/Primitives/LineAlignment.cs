/*
 * Top, centre or bottom placement, with no stretch option.
 */
namespace Dratanor.Elements.Primitives
{
    public enum LineAlignment
    {
        Top,
        Center,
        Bottom,
    }
}
