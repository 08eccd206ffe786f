namespace Dratanor.Oak.Core.Filtering;

/// <summary>
/// Groups filters: included filters of one kind are ORed, different kinds ANDed.
/// </summary>
public enum FilterKind
{
    Structure,
    Data,
    Domain,
    Series,
    Categories,
    Modifier,
    Pattern,
}
