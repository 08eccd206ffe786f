/*
 * Pairs an axis position with where, if anywhere, its value was clipped. Adding or subtracting a
 * double moves only the position and keeps the clipping location, and Create marks a position as
 * unclipped. The implicit conversion to double drops the location, so code that needs it must read
 * it before converting.
 */
namespace Dratanor.Oak.Core.PlotRendering;

public record ClippedPosition
{
    public ClippedPosition(double Position, ClippingLocation ClippingLocation)
    { 
        this.Position = Position;
        this.ClippingLocation = ClippingLocation;
    }

    public double Position { get; init; }

    public ClippingLocation ClippingLocation { get; init; }

    public static implicit operator double(ClippedPosition cp) => cp.Position;

    public static ClippedPosition operator +(ClippedPosition clipped, double d) =>
        new ClippedPosition(clipped.Position + d, clipped.ClippingLocation);

    public static ClippedPosition operator -(ClippedPosition clipped, double d) =>
        new ClippedPosition(clipped.Position - d, clipped.ClippingLocation);

    public static ClippedPosition Create(double d) => 
        new ClippedPosition(d, ClippingLocation.None);

    public void Deconstruct(out double Position, out ClippingLocation ClippingLocation)
    {
        Position = this.Position;
        ClippingLocation = this.ClippingLocation;
    }
}
