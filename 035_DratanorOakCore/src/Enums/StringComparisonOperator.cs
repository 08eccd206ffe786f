namespace Dratanor.Oak.Core.Enums;

/// <summary>
/// How a text filter compares a text with its comparand.
/// </summary>
public enum StringComparisonOperator
{
    Equals,
    NotEqual,
    Contains,
    NotContains,
    StartsWith,
    EndsWith,
    IsBlank,
    IsNotBlank,
}
