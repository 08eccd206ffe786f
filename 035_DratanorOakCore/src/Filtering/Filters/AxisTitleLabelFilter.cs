/*
 * Describes a domain filter for axis titles. Its single static selector matches any node carrying
 * AxisTitleLabelAnnotation, together with nodes found through DescendantsOfSelector under such
 * nodes. Only FilterCore varies between instances, and it is the only value compared and
 * serialized.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Filtering.Filters;

public class AxisTitleLabelFilter : IFilter
{
    /// <summary>
    /// AnySelector combines the two selectors so a match by either one counts. The direct
    /// annotation selector covers the annotated node itself, and the wrapped one covers nodes below
    /// it.
    /// </summary>
    private readonly static AnySelector s_selector = AnySelector.Create([
        new AnnotationTypeSelector<AxisTitleLabelAnnotation>(),
        new DescendantsOfSelector(new AnnotationTypeSelector<AxisTitleLabelAnnotation>())
    ]);

    public static AxisTitleLabelFilter Default { get; } = new(FilterCore.Default);

    public AxisTitleLabelFilter(FilterCore filterCore)
    {
        FilterCore = filterCore;
    }

    public FilterCore FilterCore { get; }

    public AbstractIcons Icon
    {
        get => AbstractIcons.Label;
    }

    public FilterKind Kind
    {
        get => FilterKind.Domain;
    }

    public string Name
    {
        get => "Axis title";
    }

    public ISyntaxNodeSelector GetSelector()
        => s_selector;

    public bool IsDataEqual(IFilter? other)
        => ReferenceEquals(this, other)
        || other is AxisTitleLabelFilter td
        && FilterCore.IsDataEqual(td.FilterCore);

    public IFilter WithFilterCore(FilterCore filterCore)
        => new AxisTitleLabelFilter(filterCore);

    /// <summary>
    /// The object is restored without running the constructor, and FilterCore at key 0 is the only
    /// data restored.
    /// </summary>
    public sealed class Serializer : CompositeSerializer<AxisTitleLabelFilter>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember(0, nameof(FilterCore));
        }
    }
}
