/*
 * Defines a domain filter for process labels. Its shared selector matches nodes annotated with
 * GanttProcessLabelAnnotation and the descendants of such nodes. FilterCore is the only
 * per-instance data, so equality, WithFilterCore and the serializer each handle just that one
 * member.
 */
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization.Composites;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Filtering.Filters;

public class GanttProcessLabelFilter : IFilter, ISyntaxFilter
{
    public static GanttProcessLabelFilter Default { get; } = new(FilterCore.Default);

    public GanttProcessLabelFilter(FilterCore filterCore)
    {
        FilterCore = filterCore;
    }

    public FilterCore FilterCore { get; }

    public AbstractIcons Icon => AbstractIcons.MilestonesList;
    public FilterKind Kind => FilterKind.Domain;
    public string Name => "Process label";

    public ISyntaxNodeSelector GetSelector() => s_selector;

    public bool IsDataEqual(IFilter other)
    {
        // A reference match returns true at once. Any other filter type, including the other
        // process filters, is never equal.
        if (ReferenceEquals(this, other)) return true;
        if (other is not GanttProcessLabelFilter g) return false;

        return FilterCore.IsDataEqual(g.FilterCore);
    }

    public IFilter WithFilterCore(FilterCore filterCore) => new GanttProcessLabelFilter(filterCore);

    /// <summary>
    /// The first entry selects the annotated label node itself and the second selects nodes beneath
    /// it. Built once and shared, since the selection does not depend on FilterCore.
    /// </summary>
    private static readonly AnySelector s_selector
        = AnySelector.Create([
            new AnnotationTypeSelector<GanttProcessLabelAnnotation>(),
            new DescendantsOfSelector(
                new AnnotationTypeSelector<GanttProcessLabelAnnotation>()
            )
        ]);

    public sealed class Serializer : CompositeSerializer<GanttProcessLabelFilter>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            // Only FilterCore is written, at index 0.
            RegisterMember<FilterCore>(0, nameof(FilterCore));
        }
    }
}
