using Dratanor.Data.Infrastructure;
using Dratanor.Data.NumberFormatting;

namespace Dratanor.Oak.Core.SyntaxStructure;

/// <summary>
/// The class used for retrieving the <see cref="TextStyle"/> and <see cref="ICompositeNumberFormat"/> for
/// Value Jumps which involve <see cref="StackedValueJumpAuxiliaryAnnotation"/>.
/// </summary>
public static class ValueJumpLabelStyleFormat
{
    /// <summary>
    /// Gets the Number Format for seperate value segments. Giving preference to the from value segments.
    /// </summary>
    /// <param name="fromNumberRuns">The from value segments.</param>
    /// <param name="toNumberRuns">The to value segments.</param>
    /// <returns>NumberFormat of the desired value segments.</returns>
    public static ICompositeNumberFormat GetFormat(
        IEnumerable<NumberRun> fromNumberRuns,
        IEnumerable<NumberRun> toNumberRuns)
    {
        // The from side wins when it has any segment, so a jump keeps the formatting of its
        // starting point. Any and First may each enumerate the sequence, which is why callers
        // memoize it.
        if (fromNumberRuns.Any())
        {
            return fromNumberRuns.First().Number.CompositeFormat;
        }

        if (toNumberRuns.Any())
        {
            return toNumberRuns.First().Number.CompositeFormat;
        }

        // The default format is used only when neither side has any segment.
        return CompositeNumberFormat.Default;
    }

    /// <summary>
    /// Gets the Number Format for seperate value segments. Giving preference to the from value segments.
    /// </summary>
    /// <param name="fromNumberRun">The from value segment.</param>
    /// <param name="toNumberRun">The to value segment.</param>
    /// <returns>NumberFormat of the desired value segments.</returns>
    public static ICompositeNumberFormat GetFormat(
        NumberRun? fromNumberRun,
        NumberRun? toNumberRun)
    {
        // The from run is preferred whenever it exists, even if the to run is the one that carries
        // the data.
        if (fromNumberRun is not null)
        {
            return fromNumberRun.Number.CompositeFormat;
        }

        if (toNumberRun is not null)
        {
            return toNumberRun.Number.CompositeFormat;
        }

        return CompositeNumberFormat.Default;
    }

    /// <summary>
    /// Gets the Text Style for seperate value segments. Giving preference to the from value segments.
    /// </summary>
    /// <param name="fromNumberRuns">The from value segments.</param>
    /// <param name="toNumberRuns">The to value segments.</param>
    /// <returns>TextStyle of the desired value segments.</returns>
    public static TextStyle GetStyle(
        IEnumerable<NumberRun> fromNumberRuns,
        IEnumerable<NumberRun> toNumberRuns)
    {
        // The style is chosen by the same from-first rule as GetFormat, so the number and its
        // style always come from the same run.
        if (fromNumberRuns.Any())
        {
            return fromNumberRuns.First().TextStyle;
        }

        if (toNumberRuns.Any())
        {
            return toNumberRuns.First().TextStyle;
        }

        // When neither side has a segment, the text is unstyled.
        return TextStyle.Empty;
    }

    /// <summary>
    /// Gets the Text Style for seperate value segments. Giving preference to the from value segments.
    /// </summary>
    /// <param name="fromNumberRun">The from value segment.</param>
    /// <param name="toNumberRun">The to value segment.</param>
    /// <returns>TextStyle of the desired value segments.</returns>
    public static TextStyle GetStyle(
        NumberRun? fromNumberRun,
        NumberRun? toNumberRun)
    {
        // The from run is preferred whenever it exists, matching the single-run GetFormat.
        if (fromNumberRun is not null)
        {
            return fromNumberRun.TextStyle;
        }

        if (toNumberRun is not null)
        {
            return toNumberRun.TextStyle;
        }

        return TextStyle.Empty;
    }
}
