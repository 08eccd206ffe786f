using Dratanor.Library.Helpers.Exceptions;

namespace Dratanor.Library.Helpers;

/// <summary>
///     A simple implicitly bool convertible int structure.
///     Useful for generating actions that occur every given number of events, for an arbitrary metric.
///     E.g could be used for:
///     write debug info every 120 frames.
///     pick a random path (via weighted probability) every 15 cars.
///     ....
///     AND for other creative things.
/// </summary>
public class ModuloCounter
{
    /// <summary>
    /// Holds the running count; it is changed only through Interlocked, so concurrent callers each
    /// get a distinct count.
    /// </summary>
    private readonly int _divisor;
    private int _dividend;

    /// <param name="divisor">Condition will return true for every nth divisor. Must be greater than 1.</param>
    public ModuloCounter(int divisor)
    {
        if (divisor <= 1)
        {
            throw new ArgumentOutOfRangeException(nameof(divisor));
        }

        _divisor = divisor;
    }

    /// <summary>
    /// Every conversion to bool advances the counter, so testing it twice in one condition uses up
    /// two events.
    /// </summary>
    public static implicit operator bool(ModuloCounter c)
    {
        return c.NextResult();
    }

    public bool NextResult()
    {
        // Subtracting one makes the first call see 0, so true comes on calls 1, n+1, 2n+1 and so
        // on; with divisor 3, calls 1, 4 and 7.
        var value = Interlocked.Increment(ref _dividend) - 1;

        // Once the count passes int.MaxValue it wraps to negative, and the remainder still hits
        // zero every divisor steps.
        return value % _divisor == 0;
    }
}
