namespace Dratanor.Oak.Core.Enums;

/// <summary>
/// How a number filter compares a value with its comparand.
/// </summary>
public enum NumberValueFilterOperator
{
    Equals,
    NotEquals,
    GreaterThan,
    GreaterThanOrEquals,
    LessThan,
    LessThanOrEquals,
}
