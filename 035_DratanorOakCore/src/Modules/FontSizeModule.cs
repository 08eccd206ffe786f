namespace Dratanor.Oak.Core.Modules;

/// <summary>
/// A module that calculates font sizes in a font size domain that consists of default font sizes for a font, and going
/// upwards in increments of 5 beyond the largest default font size
/// </summary>
public class FontSizeModule
{
    /// <summary>
    /// The default font sizes. Beyond the largest of the <see cref="FontSizes"/> the domain continues with
    /// increments of 5.
    /// Example: 36,41,46,51,56,61,66,71,76,81,86,91,96,101,106,111,116,121,126,131,136,141,146
    /// </summary>
    public static double[] FontSizes => new double[] {8, 9, 10, 11, 12, 14, 16, 18, 20, 24, 28, 32, 36};

    /// <summary>
    /// Returns the next font step based on the <see cref="FontSizes"/> domain.
    /// </summary>
    public static double GetNextFontSize(double input)
    {
        // Anything below 1 is clamped to 1.
        if (input < 1)
            return 1;

        // Below the smallest default size, the step is 1, rounded to a whole number. For example,
        // 6.4 becomes 7.
        if (input < FontSizes[0])
            return Math.Round(input + 1);

        for (var i = 0; i < FontSizes.Length; i++)
        {
            var fs = FontSizes[i];
            // The 0.01 margin treats an input within 0.01 of a default size as that size, so the
            // step moves past it.
            if (fs - 0.01 > input)
                return fs;
        }

        var val = FontSizes[FontSizes.Length - 1];
        // Above the largest default size the sizes run 41, 46, 51 and so on. For example, 36, 37
        // and 40.5 all give 41, and 41 gives 46.
        var mult = Math.Floor((input - val) / 5) + 1;
        return val + (mult * 5);
    }

    /// <summary>
    /// Returns the previous font step based on the <see cref="FontSizes"/> domain.
    /// </summary>
    public static double GetPreviousFontSize(double input)
    {
        if (input < 1)
            return 1;

        var fsVal = FontSizes[FontSizes.Length - 1];
        // An input within 0.01 of 36 steps down to 32.
        if (Math.Abs(fsVal - input) < 0.01) return FontSizes[FontSizes.Length - 2];
        if (input > fsVal)
        {
            // Anything up to 41 drops to 36. Beyond that, 43 gives 41 and 46 gives 41.
            if (input <= fsVal + 5) return fsVal;
            var mult = Math.Ceiling((input - fsVal) / 5);
            return fsVal + ((mult * 5) - 5);
        }

        var fs = FontSizes[0];
        // At or below 8 the step is 1, never going below 1.
        if (input <= fs)
            return Math.Max(input - 1, 1);

        var prevFs = fs;
        foreach (var f in FontSizes)
        {
            // This returns the largest default size below the input. For example, 13 gives 12 and
            // 14 gives 12.
            if (f >= input)
                return prevFs;
            prevFs = f;
        }

        return input;
    }

    /// <summary>
    /// Returns the next or previous font size in the font size domain.
    /// </summary>
    public static double ResolveFontSize(FontSizeChange change, double fontSize)
    {
        // Any value other than Increase decreases the size.
        return change switch
            {
                FontSizeChange.Increase => GetNextFontSize(fontSize),
                _ => GetPreviousFontSize(fontSize)
            };
    }
}
