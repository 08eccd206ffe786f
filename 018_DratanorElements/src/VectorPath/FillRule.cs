/*
 * Even-odd or nonzero winding rule for filling a path's interior.
 */
namespace Dratanor.Elements.VectorPath
{
    public enum FillRule
    {
        EvenOdd,
        Nonzero
    }
}
