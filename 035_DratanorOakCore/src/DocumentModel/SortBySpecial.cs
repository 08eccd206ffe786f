namespace Dratanor.Oak.Core.DocumentModel;

/// <summary>
/// A sort key other than a series value or the name.
/// </summary>
public enum SortBySpecial
{
    None,
}
