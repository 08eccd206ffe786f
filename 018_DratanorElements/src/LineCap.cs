/*
 * How the ends of a stroked path are finished: flat, square or round.
 */
namespace Dratanor.Elements
{
    public enum LineCap
    {
        Flat,
        Square,
        Round,
    }
}
