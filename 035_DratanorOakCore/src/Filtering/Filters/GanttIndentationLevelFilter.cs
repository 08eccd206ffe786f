/*
 * Defines a structure filter that selects Gantt rows at one indentation level. The level is held
 * as an int next to the FilterCore settings. The constructor builds a GanttIndentLevelSelector for
 * that level, and GetSelector returns it, creating it again if it is null. Equality and
 * serialization both cover the core and the level.
 */
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Filtering.Filters;

public class GanttIndentationLevelFilter : IFilter, ISyntaxFilter
{
    /// <summary>
    /// These are two ready-made instances for levels 1 and 0. Because the name adds one to the
    /// level, they show as "Lvl. 2 activities" and "Lvl. 1 activities".
    /// </summary>
    public static GanttIndentationLevelFilter DefaultOne { get; } = new(FilterCore.Default, 1);
    public static GanttIndentationLevelFilter DefaultZero { get; } = new(FilterCore.Default, 0);

    public GanttIndentationLevelFilter(FilterCore filterCore, int indentationLevel)
    {
        FilterCore = filterCore;
        IndentationLevel = indentationLevel;
        _selector = new(IndentationLevel);
    }

    public FilterCore FilterCore { get; }

    private GanttIndentLevelSelector _selector { get; set; }

    public AbstractIcons Icon => AbstractIcons.RowSelect;
    public int IndentationLevel { get; }
    public FilterKind Kind => FilterKind.Structure;
    public string Name => $"Lvl. {IndentationLevel + 1} activities";

    /// <summary>
    /// If _selector is null, for example when the constructor did not run, the selector is rebuilt
    /// from IndentationLevel and cached for later calls.
    /// </summary>
    public ISyntaxNodeSelector GetSelector() => 
        _selector ??= new(IndentationLevel);

    public bool IsDataEqual(IFilter other)
    {
        if (ReferenceEquals(this, other))
            return true;

        if (other is not GanttIndentationLevelFilter l)
            return false;

        // Both the core data and the level must match, so two filters on the same core but at
        // levels 0 and 1 are not equal.
        return FilterCore.IsDataEqual(l.FilterCore)
            && IndentationLevel == l.IndentationLevel;
    }

    public IFilter WithFilterCore(FilterCore filterCore) =>
        new GanttIndentationLevelFilter(filterCore, IndentationLevel);

    public sealed class Serializer : CompositeSerializer<GanttIndentationLevelFilter>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<FilterCore>(0, nameof(FilterCore));
            // The selector is not stored. GetSelector rebuilds it from IndentationLevel whenever
            // it is missing.
            RegisterMember<int>(1, nameof(IndentationLevel));
        }
    }
}
