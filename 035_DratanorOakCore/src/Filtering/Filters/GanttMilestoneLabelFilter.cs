/*
 * Defines a domain filter for milestone labels. Its shared selector matches nodes annotated with
 * GanttMilestoneLabelAnnotation and the descendants of such nodes. FilterCore is the only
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

public class GanttMilestoneLabelFilter : IFilter, ISyntaxFilter
{
    public static GanttMilestoneLabelFilter Default { get; } = new(FilterCore.Default);

    public GanttMilestoneLabelFilter(FilterCore filterCore)
    {
        FilterCore = filterCore;
    }

    public FilterCore FilterCore { get; }

    public AbstractIcons Icon => AbstractIcons.MilestonesList;
    public FilterKind Kind => FilterKind.Domain;
    public string Name => "Milestone label";

    public ISyntaxNodeSelector GetSelector() => s_selector;

    public bool IsDataEqual(IFilter other)
    {
        // A reference match returns true at once. Any other filter type, including the other
        // milestone filters, is never equal.
        if (ReferenceEquals(this, other)) return true;
        if (other is not GanttMilestoneLabelFilter g) return false;

        return FilterCore.IsDataEqual(g.FilterCore);
    }

    public IFilter WithFilterCore(FilterCore filterCore) => new GanttMilestoneLabelFilter(filterCore);

    /// <summary>
    /// The first entry selects the annotated label node itself and the second selects nodes beneath
    /// it. Built once and shared, since the selection does not depend on FilterCore.
    /// </summary>
    private static readonly AnySelector s_selector
        = AnySelector.Create([
            new AnnotationTypeSelector<GanttMilestoneLabelAnnotation>(),
            new DescendantsOfSelector(
                new AnnotationTypeSelector<GanttMilestoneLabelAnnotation>()
            )
        ]);

    public sealed class Serializer : CompositeSerializer<GanttMilestoneLabelFilter>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            // Only FilterCore is written, at index 0.
            RegisterMember<FilterCore>(0, nameof(FilterCore));
        }
    }
}
