/*
 * Positional record pairing a center Point with a radius, compared by value.
 */
namespace Dratanor.Library.Geometry
{
    public record Circle(Point Center, double Radius);
}
