/*
 * Adds up the Number of each run in a sequence, starting from zero.
 */
namespace Dratanor.Data.Extensions;
using Dratanor.Data.Infrastructure;

public static class IEnumerableExtensions
{
    public static double? SumOfValues(this IEnumerable<NumberRun> self)
        => self.Aggregate(0d, (a, run) => a += run.Number!.Value);
}
