/*
 * A coordinate paired with its data value. Its arithmetic uses a self-referencing type parameter,
 * so Add, Subtract and Multiply return the implementing type.
 */
namespace Dratanor.Oak.Core.PlotRendering;

public interface IValueCoordinate<T> where T : IValueCoordinate<T>
{
    double Coordinate { get; }

    double DataValue { get; }

    T Add(T other);

    T Multiply(double scalar);

    T Subtract(T other);
}
