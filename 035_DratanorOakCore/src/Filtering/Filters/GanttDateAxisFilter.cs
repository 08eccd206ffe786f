/*
 * Describes a domain filter for a Gantt date axis. Its selector combines, through AllSelector, the
 * Gantt header row with plot-area columns. The selector and Default are built once in the static
 * constructor and shared by every instance, so the only per-instance state is the FilterCore.
 * Equality compares just that core.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.Tables;
using Dratanor.Serialization.Composites;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Filtering.Filters;

public class GanttDateAxisFilter : IFilter, IModifiableObject, ISyntaxFilter
{
    /// <summary>
    /// Assigned in the static constructor, not inline, which fixes its order relative to Default.
    /// </summary>
    private static readonly AllSelector s_selector;

    public static GanttDateAxisFilter Default { get; }

    /// <summary>
    /// Public, so callers can wrap any core directly; Default wraps FilterCore.Default.
    /// </summary>
    public GanttDateAxisFilter(FilterCore filterCore)
    {
        FilterCore = filterCore;
    }

    public FilterCore FilterCore { get; }
    public AbstractIcons Icon => AbstractIcons.ChartStepAfter;
    public FilterKind Kind => FilterKind.Domain;
    public string Name => "Date axis";

    public ISyntaxNodeSelector GetSelector() => s_selector;

    public bool IsDataEqual(IFilter other)
    {
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        if (other is not GanttDateAxisFilter ganttDateAxisFilter)
        {
            return false;
        }

        // The filter has no other state, so matching cores mean equal filters.
        return FilterCore.IsDataEqual(ganttDateAxisFilter.FilterCore);
    }

    public IFilter WithFilterCore(FilterCore filterCore) => new GanttDateAxisFilter(filterCore);

    static GanttDateAxisFilter()
    {
        // The row comes from GanttStructure.HeaderRowKey and the columns from
        // DimensionType.GanttPlotArea; both selectors go into one AllSelector.
        s_selector = new AllSelector(
            new RowsSelector(ImmutableHashSet.Create(GanttStructure.HeaderRowKey)),
            new ColumnTypeSelector(DimensionType.GanttPlotArea));
        Default = new GanttDateAxisFilter(FilterCore.Default);
    }

    public sealed class Serializer : CompositeSerializer<GanttDateAxisFilter>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<FilterCore>(0, nameof(FilterCore));
        }
    }
}
