namespace Dratanor.Oak.Core.Filtering.Suggestors;

/// <summary>
/// Suggests filters for the current selection; registered for the filter menus.
/// </summary>
public interface IFilterSuggestor
{
}
