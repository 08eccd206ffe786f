/*
 * Maps string filter operators to icons and tests a value against a comparand. Matches hands off
 * to private helpers, passing the value first and the comparand second. The comparison argument
 * sets the case and culture rules for every operator except the two blank checks.
 */
using Dratanor.Library.Meta;

namespace Dratanor.Oak.Core.Enums;

public static class StringComparisonOperatorExtensions
{
    public static AbstractIcons GetIcon(this StringComparisonOperator @operator)
    {
        return @operator switch
        {
            StringComparisonOperator.Equals => AbstractIcons.FeatherCheck,
            StringComparisonOperator.Contains => AbstractIcons.FeatherContains,
            StringComparisonOperator.NotContains => AbstractIcons.FeatherNotContains,
            StringComparisonOperator.StartsWith => AbstractIcons.FeatherStartsWith,
            StringComparisonOperator.EndsWith => AbstractIcons.FeatherEndsWith,
            StringComparisonOperator.NotEqual => AbstractIcons.FeatherForbidden,
            StringComparisonOperator.IsBlank => AbstractIcons.Blank,
            StringComparisonOperator.IsNotBlank => AbstractIcons.FeatherForbidden,
            _ => AbstractIcons.FeatherHelpCircle
        };
    }

    /// <summary>
    /// A null value or comparand makes Equals, Contains, StartsWith and EndsWith false, and so
    /// makes NotEqual and NotContains true. Null against null is therefore not equal. An operator
    /// outside the switch throws, whereas GetIcon falls back to a help icon.
    /// </summary>
    public static bool Matches(this StringComparisonOperator @operator, string? comparand, string? value, StringComparison comparison)
    {
        return @operator switch
        {
            StringComparisonOperator.Equals => AreEqual(value, comparand, comparison),
            StringComparisonOperator.Contains => Contains(value, comparand, comparison),
            StringComparisonOperator.NotContains => NotContains(value, comparand, comparison),
            StringComparisonOperator.StartsWith => StartsWith(value, comparand, comparison),
            StringComparisonOperator.EndsWith => EndsWith(value, comparand, comparison),
            StringComparisonOperator.NotEqual => AreNotEqual(value, comparand, comparison),
            StringComparisonOperator.IsBlank => IsBlank(value),
            StringComparisonOperator.IsNotBlank => IsNotBlank(value),
            _ => throw new InvalidOperationException($"The operator {@operator} is not recognized.")
        };
    }

    private static bool AreEqual(string? first, string? second, StringComparison comparison)
    {
        if (first is null || second is null)
        {
            return false;
        }

        // Both sides are trimmed before the comparison, so ' abc ' equals 'abc'.
        var left = first.Trim();
        var right = second.Trim();

        return string.Compare(left, right, comparison) == 0;
    }

    private static bool AreNotEqual(string? first, string? second, StringComparison comparison)
    {
        return !AreEqual(first, second, comparison);
    }

    private static bool Contains(string? source, string? toCheck, StringComparison comparison)
    {
        if (source is null || toCheck is null)
        {
            return false;
        }

        // Only the text being searched for is trimmed, not the source. Comparand ' foo ' therefore
        // matches value 'a foo b', because the check becomes 'a foo b' contains 'foo'.
        var trimmedToCheck = toCheck.Trim();

        return source.Contains(trimmedToCheck, comparison);
    }

    private static bool EndsWith(string? source, string? comparand, StringComparison comparison)
    {
        if (source is null || comparand is null)
        {
            return false;
        }

        // Unlike Contains, this method trims both sides, as StartsWith does, so value 'abc  ' ends
        // with 'c'.
        var trimmedValue = source.Trim();
        var trimmedComparand = comparand.Trim();

        return trimmedValue.EndsWith(trimmedComparand, comparison);
    }

    private static bool IsBlank(string? source)
    {
        // Nothing is trimmed here, so a string of spaces is not blank; only null or empty is.
        return source is null || source.Length == 0;
    }

    private static bool IsNotBlank(string? source)
    {
        return !IsBlank(source);
    }

    private static bool NotContains(string? source, string? toCheck, StringComparison comparison)
    {
        return !Contains(source, toCheck, comparison);
    }

    private static bool StartsWith(string? source, string? toCheck, StringComparison comparison)
    {
        if (source is null || toCheck is null)
        {
            return false;
        }

        var trimmedValue = source.Trim();
        var trimmedToCheck = toCheck.Trim();

        return trimmedValue.StartsWith(trimmedToCheck, comparison);
    }
}
