using System.Collections.Immutable;
namespace Dratanor.Oak.Core.Modules;

/// <summary>
/// This module contains functions that perform general calculations.
/// </summary>
public static class CalculationModule
{
    /// <summary>
    /// Returns the fill level for bars with the provided values. Every bar lower than the level is raised to it, so that
    /// the bars add up to the target total. Given the example of 4,10,30 and a target total of 100, the method returns
    /// 33.33, because 33.33 + 33.33 + 33.33 adds up to 100.
    ///
    /// If the values already reach the target total, 0 is returned.
    /// </summary>
    public static double CalculateFillFloor(this ImmutableArray<double> values, double targetTotal)
    {
        // No values means no bars to raise, so there is no level to report.
        if (values.IsEmpty) return 0;

        var sum = values.Sum();
        var rest = targetTotal - sum;
        // When the values already meet or exceed the target there is nothing to distribute, so the
        // level stays 0.
        if (rest <= 0)
            return 0;

        // Sorted ascending and paired with the running sum, each step asks whether the first i+1
        // bars all stay below the level that spreads their sum plus the rest evenly. The smallest
        // bar always passes while rest > 0, so Last() has an element. With 4,10,30 and target 100
        // (rest 56): 4*1 < 60, 10*2 < 70, 30*3 < 100, so all three are raised.
        var last = values.OrderBy(x => x)
                         .Scan((a: 0.0, b: 0.0), (a, x) => (x, a.b + x)).Select((x, i) => (x.a, x.b, i))
                         .TakeWhile((x, i) => x.a * (i + 1) < x.b + rest).Last();
        var count = last.i + 1;
        // The raised bars share their own sum plus the rest: (44 + 56) / 3 = 33.33.
        return (last.b + rest) / count;
    }
}
