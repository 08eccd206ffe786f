/*
 * Defines a structure filter that picks the Gantt header row. GetSelector returns one shared
 * RowsSelector keyed by GanttStructure.HeaderRowKey, and the per-instance FilterCore carries the
 * remaining filter settings. Instances never change: WithFilterCore builds a new filter instead of
 * altering this one.
 */
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization.Composites;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Filtering.Filters;

public class GanttHeaderRowFilter : IFilter, ISyntaxFilter
{
    public static GanttHeaderRowFilter Default { get; } = new(FilterCore.Default);

    public GanttHeaderRowFilter(FilterCore filterCore)
    {
        FilterCore = filterCore;
    }

    public FilterCore FilterCore { get; }

    public AbstractIcons Icon => AbstractIcons.RowSelect;
    public FilterKind Kind => FilterKind.Structure;
    public string Name => "Header row";

    public ISyntaxNodeSelector GetSelector() => s_selector;

    /// <summary>
    /// Two header-row filters are equal when their FilterCore data match. The selector is static
    /// and the same for every instance, so it needs no comparison.
    /// </summary>
    public bool IsDataEqual(IFilter other)
    {
        if (ReferenceEquals(this, other)) return true;
        if (other is not GanttHeaderRowFilter g) return false;

        return FilterCore.IsDataEqual(g.FilterCore);
    }

    public IFilter WithFilterCore(FilterCore filterCore) => new GanttHeaderRowFilter(filterCore);

    private static readonly RowsSelector s_selector
        = new([GanttStructure.HeaderRowKey]);

    public sealed class Serializer : CompositeSerializer<GanttHeaderRowFilter>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            // FilterCore is the only member written, at index 0. The selector is static, so it has
            // no state to store.
            RegisterMember<FilterCore>(0, nameof(FilterCore));
        }
    }
}
