/*
 * Divides values by the largest finite magnitude. From {-4, 2, NaN}, Create keeps 4, so
 * Normalize(-2) is -0.5. Non-finite values give null, and an empty or all-zero input stores 0,
 * which makes finite results 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dratanor.Oak.Core.Calculations;

public readonly record struct SignedAbsoluteMaxScale(double MaxMagnitude)
{
    public static SignedAbsoluteMaxScale Create(IEnumerable<double> values)
    {
        return new SignedAbsoluteMaxScale(
            values
                .Where(double.IsFinite)
                .Select(Math.Abs)
                .DefaultIfEmpty(0)
                .Max());
    }

    public double? Normalize(double value)
    {
        if (!double.IsFinite(value))
        {
            return null;
        }

        if (MaxMagnitude == 0)
        {
            return 0;
        }

        return value / MaxMagnitude;
    }
}
