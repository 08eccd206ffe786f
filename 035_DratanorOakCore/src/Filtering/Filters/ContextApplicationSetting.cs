namespace Dratanor.Oak.Core.Filtering.Filters;

/// <summary>
/// Which nodes a rule filter picks: those the rule targets, or those the rule produced.
/// </summary>
public enum ContextApplicationSetting
{
    SameAs,
    ProducedBy,
}
