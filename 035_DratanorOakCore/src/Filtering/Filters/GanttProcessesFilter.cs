/*
 * Defines a domain filter for Gantt processes. Its shared selector picks the descendants of nodes
 * carrying a GanttProcessAnnotation. Unlike the process label filter, it has no entry that matches
 * the annotated node on its own. FilterCore is the only per-instance state, so comparison,
 * WithFilterCore and serialization each cover just that member.
 */
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization.Composites;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Filtering.Filters;

public class GanttProcessesFilter : IFilter, ISyntaxFilter
{
    public static GanttProcessesFilter Default { get; } = new(FilterCore.Default);

    public GanttProcessesFilter(FilterCore filterCore)
    {
        FilterCore = filterCore;
    }

    public FilterCore FilterCore { get; }

    public AbstractIcons Icon => AbstractIcons.MilestonesList;
    public FilterKind Kind => FilterKind.Domain;
    public string Name => "Processes";

    public ISyntaxNodeSelector GetSelector() => s_selector;

    public bool IsDataEqual(IFilter other)
    {
        // Equality needs the same concrete type and equal FilterCore data. A process label filter
        // never equals this one.
        if (ReferenceEquals(this, other)) return true;
        if (other is not GanttProcessesFilter g) return false;

        return FilterCore.IsDataEqual(g.FilterCore);
    }

    public IFilter WithFilterCore(FilterCore filterCore) =>
        new GanttProcessesFilter(filterCore);

    /// <summary>
    /// This is a one-entry AnySelector: a node matches only when DescendantsOfSelector places it
    /// under a process-annotated node.
    /// </summary>
    private static readonly AnySelector s_selector
        = AnySelector.Create([
            new DescendantsOfSelector(
                new AnnotationTypeSelector<GanttProcessAnnotation>()
            )
        ]);

    public sealed class Serializer : CompositeSerializer<GanttProcessesFilter>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            // The selector is static, so FilterCore at index 0 is all that is stored.
            RegisterMember<FilterCore>(0, nameof(FilterCore));
        }
    }
}
