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
}
