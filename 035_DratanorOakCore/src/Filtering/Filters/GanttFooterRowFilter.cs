/*
 * Describes a structure filter for the Gantt footer row. Through AnySelector it combines the
 * global milestone row with the descendants of nodes selected by their PlotCrossAnnotation
 * annotation. The selector and Default are built once in the static constructor and shared. That
 * leaves FilterCore as the only per-instance state, and it is all that equality compares and
 * WithFilterCore replaces.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization.Composites;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Filtering.Filters;

public class GanttFooterRowFilter : IFilter, IModifiableObject, ISyntaxFilter
{
    /// <summary>
    /// Set once by the static constructor; GetSelector returns this same object for every instance.
    /// </summary>
    private static readonly AnySelector s_selector;

    public static GanttFooterRowFilter Default { get; }

    public GanttFooterRowFilter(FilterCore filterCore)
    {
        FilterCore = filterCore;
    }

    public FilterCore FilterCore { get; }
    public AbstractIcons Icon => AbstractIcons.BarsArrowDown;
    public FilterKind Kind => FilterKind.Structure;
    public string Name => "Footer row";

    public ISyntaxNodeSelector GetSelector() => s_selector;

    public bool IsDataEqual(IFilter other)
    {
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        if (other is not GanttFooterRowFilter ganttFooterRowFilter)
        {
            return false;
        }

        // The selector is static, so only the cores can differ between two footer-row filters.
        return FilterCore.IsDataEqual(ganttFooterRowFilter.FilterCore);
    }

    public IFilter WithFilterCore(FilterCore filterCore) => new GanttFooterRowFilter(filterCore);

    static GanttFooterRowFilter()
    {
        // The row is keyed by GanttStructure.GlobalMilestoneRowKey; the second branch reaches
        // nodes below those matched by AnnotationTypeSelector for PlotCrossAnnotation.
        s_selector = AnySelector.Create(
            new RowsSelector(ImmutableHashSet.Create(GanttStructure.GlobalMilestoneRowKey)),
            new DescendantsOfSelector(new AnnotationTypeSelector<PlotCrossAnnotation>()));
        // Default wraps FilterCore.Default; the public constructor builds filters with other
        // cores.
        Default = new GanttFooterRowFilter(FilterCore.Default);
    }

    public sealed class Serializer : CompositeSerializer<GanttFooterRowFilter>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<FilterCore>(0, nameof(FilterCore));
        }
    }
}
