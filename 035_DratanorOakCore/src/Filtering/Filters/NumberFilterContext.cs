namespace Dratanor.Oak.Core.Filtering.Filters;

/// <summary>
/// What a number filter compares: the value, or whether the data is a number at all.
/// </summary>
public enum NumberFilterContext
{
    Value,
    DataType,
}
