namespace Dratanor.Oak.Core.Filtering.Filters;

/// <summary>
/// Whether an agenda chapter is the one the agenda shows as current.
/// </summary>
public enum AgendaChapterState
{
    Active,
    Inactive,
}
