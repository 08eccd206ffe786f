/*
 * Maps each numeric filter operator to an icon and tests a value against a comparand with it. Both
 * switches cover the same six operators. A value outside them gets a help icon from GetIcon but
 * makes Matches throw InvalidOperationException.
 */
using Dratanor.Library.Extensions;
using Dratanor.Library.Meta;

namespace Dratanor.Oak.Core.Enums;

public static class NumberValueFilterOperatorExtensions
{
    public static AbstractIcons GetIcon(this NumberValueFilterOperator @operator)
    {
        return @operator switch
        {
            NumberValueFilterOperator.Equals => AbstractIcons.FeatherEqualSign,
            NumberValueFilterOperator.NotEquals => AbstractIcons.FeatherForbidden,
            NumberValueFilterOperator.GreaterThan => AbstractIcons.FeatherGreaterThan,
            NumberValueFilterOperator.GreaterThanOrEquals => AbstractIcons.FeatherGreaterThanOrEquals,
            NumberValueFilterOperator.LessThan => AbstractIcons.FeatherLessThan,
            NumberValueFilterOperator.LessThanOrEquals => AbstractIcons.FeatherLessThanOrEquals,
            _ => AbstractIcons.FeatherHelpCircle
        };
    }

    /// <summary>
    /// Equality uses IsCloseTo instead of ==, and the inclusive operators pair a strict comparison
    /// with that same check, so any value that Equals accepts also passes GreaterThanOrEquals and
    /// LessThanOrEquals. The value is the left operand: GreaterThan with comparand 5 and value 7 is
    /// true.
    /// </summary>
    public static bool Matches(this NumberValueFilterOperator @operator, double comparand, double value)
    {
        return @operator switch
        {
            NumberValueFilterOperator.Equals => value.IsCloseTo(comparand),
            NumberValueFilterOperator.NotEquals => !value.IsCloseTo(comparand),
            NumberValueFilterOperator.GreaterThan => value > comparand,
            NumberValueFilterOperator.GreaterThanOrEquals => value > comparand || value.IsCloseTo(comparand),
            NumberValueFilterOperator.LessThan => value < comparand,
            NumberValueFilterOperator.LessThanOrEquals => value < comparand || value.IsCloseTo(comparand),
            _ => throw new InvalidOperationException($"The operator {@operator} is not recognized.")
        };
    }
}
