namespace Dratanor.Library.Extensions;

public static class IntExtensions
{
    /// <summary>
    /// The remainder with the sign of the divisor: -1 mod 6 gives 5.
    /// </summary>
    public static int Modulo(this int a, int n)
    {
        var r = a % n;
        return (n > 0 && r < 0) || (n < 0 && r > 0) ? r + n : r;
    }

    /// <summary>
    /// The number with its English ordinal suffix: 1st, 2nd, 3rd, 4th, 11th, 12th, 13th, 21st.
    /// </summary>
    public static string GetOrdinal(this int number)
    {
        var lastTwo = number % 100;
        var suffix = lastTwo is >= 11 and <= 13 ? "th" : (number % 10) switch
        {
            1 => "st",
            2 => "nd",
            3 => "rd",
            _ => "th"
        };
        return number + suffix;
    }
}
