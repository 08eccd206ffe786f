/*
 * How stroked segments meet at corners: miter, bevel or round.
 */
namespace Dratanor.Elements.Primitives
{
    public enum PenLineJoin
    {
        Miter,
        Bevel,
        Round
    }
}
