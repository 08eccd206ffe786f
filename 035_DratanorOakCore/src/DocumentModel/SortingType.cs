namespace Dratanor.Oak.Core.DocumentModel;

/// <summary>
/// What the categories of a chart are sorted by: their values or their names.
/// </summary>
public enum SortingType
{
    Value,
    ByName,
}
