/*
 * Comparison operators for levels, each with a fixed value and a Description attribute holding
 * readable text; for example, GreaterThanOrEqual reads "At least".
 */
using System.ComponentModel;

namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

public enum LevelComparisonOperation
{
    [Description("Less than")]
    LessThan = 0,

    [Description("At most")]
    LessThanOrEqual = 1,

    [Description("Exactly")]
    Equal = 2,

    [Description("More than")]
    GreaterThan = 3,

    [Description("At least")]
    GreaterThanOrEqual = 4,
}
