namespace Dratanor.Oak.Core.Evaluators;

/// <summary>
/// How a count is compared with the required value.
/// </summary>
public enum Quantifier
{
    GreaterThan,
    GreaterThanOrEqual,
    Equal,
    LessThanOrEqual,
    LessThan
}
