/*
 * Decides whether one value point ranks strictly above another, either by category index or by the
 * X or Y of its location. A point never ranks above an equal point or a null point.
 */
namespace Dratanor.Oak.Core.PlotRendering;

public class ValuePointComparer
{
    public ValuePointComparer(ValuePointOrderingMode orderingMode)
    {
        OrderingMode = orderingMode;
    }

    public ValuePointOrderingMode OrderingMode { get; }

    public bool HasHigherOrder(IValuePoint sourcePoint, IValuePoint comparePoint)
    {
        if (sourcePoint == null || comparePoint == null)
        {
            return false;
        }

        switch (OrderingMode)
        {
            case ValuePointOrderingMode.Category:
                return sourcePoint.CategoryIndex > comparePoint.CategoryIndex;

            // Position modes compare only two LinePoints or two AreaPoints; a mixed pair or any
            // other point type returns false.
            case ValuePointOrderingMode.PositionX:
                if (sourcePoint is LinePoint sr1 && comparePoint is LinePoint cr1)
                {
                    return sr1.Location.X > cr1.Location.X;
                }

                if (sourcePoint is AreaPoint sr2 && comparePoint is AreaPoint cr2)
                {
                    return sr2.Location.X > cr2.Location.X;
                }

                return false;

            case ValuePointOrderingMode.PositionY:
                if (sourcePoint is LinePoint sr3 && comparePoint is LinePoint cr3)
                {
                    return sr3.Location.Y > cr3.Location.Y;
                }

                if (sourcePoint is AreaPoint sr4 && comparePoint is AreaPoint cr4)
                {
                    return sr4.Location.Y > cr4.Location.Y;
                }

                return false;

            default:
                return false;
        }
    }
}
